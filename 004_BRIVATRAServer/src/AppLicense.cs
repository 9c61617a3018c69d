/*
 * Tracks an application's license state (type, lock, dates, allowed and used days and runs, serial
 * number, server ID) and stores it as two encrypted records under the current user's registry
 * hive. When the license lives on a USB dongle, the registry helpers return without touching the
 * registry. The constructors load and check both records through ReadAndValidateLicense. A fresh
 * demo starts when neither record exists, and the license expires when only one does.
 * ConsumeTrialAndCheckLicense counts each run, ValidateLicense applies date, run and
 * clock-rollback limits, and ActivateLicense applies a decrypted activation key whose serial
 * number exceeds the stored one. Each record is a registry value name made of "AppX" plus Base64
 * Triple-DES text and is found again by its decrypted "AN:" field, so writers and readers depend
 * on Encrypt and Decrypt using the same key.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Globalization;
using System.Net.Http;
using Newtonsoft.Json;
using System.Runtime.InteropServices;


namespace BRIVATRA.Server
{
    public class AppLicense
    {
        #region LicConstant
        /// <summary>
        /// Demo length in days; also used as the days-completed value when a license with only one
        /// record is forced to EXPIRED.
        /// </summary>
        const int DEMO_DAYS = 10;
        /// <summary>
        /// Demo run count; also the runs-completed value for a forced EXPIRED license.
        /// </summary>
        const int DEMO_TRIALS = 12;
        /// <summary>
        /// Base path to which the constructor appends the app name to form m_RegistryInstallKey.
        /// </summary>
        const string INSTALLED_APP_KEY = @"Software\Bluefield Instruments";
        /// <summary>
        /// Current-user subkey whose value names hold the encrypted license record for every app
        /// sharing it; records are told apart by their AN: field.
        /// </summary>
        const string APP_LICENSE_KEY = @"SOFTWARE\CLASSES\.gazw1\OpenWithProgids";
        /// <summary>
        /// Subkey holding the encrypted usage record (days and runs completed, serial, last update
        /// date), kept apart from the license record; ReadAndValidateLicense expires a license that
        /// has only one of the two.
        /// </summary>
        const string APP_SECURITY_KEY = @"SOFTWARE\CLASSES\.lak9\OpenWithProgids";

        /// <summary>
        /// Trimmed app name; written as the AN: field of both records and used to pick this app's
        /// record among others in the same subkey.
        /// </summary>
        string m_AppLicenseName;
        /// <summary>
        /// When true, the license comes from a USB dongle, and the registry read, write and
        /// validate methods return early.
        /// </summary>
        bool m_USBDongleLicense;
        string m_AppDisplayName;
        #endregion
        #region Registry Names

        /// <summary>
        /// Passphrase for both registry records; Encrypt and Decrypt hash it with MD5 into a
        /// Triple-DES key, so changing it stops existing records from being matched to this app.
        /// </summary>
        const string REGISTRY_ENCRIPTION = "REGISTRY_KEY_PLACEHOLDER";
        const string LICENSE_UP_ENCRIPTION = "LICENSE_UP_KEY_PLACEHOLDER";
        /// <summary>
        /// Passphrase ActivateLicense uses to decrypt incoming activation keys.
        /// </summary>
        const string LICENSE_DN_ENCRIPTION = "LICENSE_DN_KEY_PLACEHOLDER";

        string m_RegistryInstallKey;
        const string DISPLAY_NAME_KEY = "DisplayName";
        const string VERSION_NUMBER = "Version";
        /// <summary>
        /// Day the license or demo began; days completed are counted from here.
        /// </summary>
        DateTime m_StartDate;
        /// <summary>
        /// ValidateLicense expires DEMO, EVAL and SUBSCRIPTION licenses once more than this many
        /// days have passed since m_StartDate.
        /// </summary>
        int m_NumberOfDaysAllowed;
        /// <summary>
        /// A value of -1 means no run limit in both ConsumeTrialAndCheckLicense and
        /// ValidateLicense.
        /// </summary>
        int m_NumberOfRunsAllowed;
        string m_LicVersion;
        bool m_IsInstalled;
        /// <summary>
        /// Date read from the LUP field; ValidateLicense expires non-permanent licenses when this
        /// lies after the current time.
        /// </summary>
        DateTime m_LastUpdatedDate;
        /// <summary>
        /// Serial of the last applied activation key; ActivateLicense accepts only a strictly
        /// larger serial.
        /// </summary>
        int m_SerialNumber;
        string m_BoardID;
        #endregion

        #region Local Variables

        /// <summary>
        /// Stored as an integer in the LKT field of the license record.
        /// </summary>
        LicenseLock m_LicenseLock;
        /// <summary>
        /// Starts as EXPIRED until the registry read or a constructor replaces it.
        /// </summary>
        LicenseType m_License;
        /// <summary>
        /// ValidateLicense expires the license once today is later than this date.
        /// </summary>
        DateTime m_EndDate;
        int m_NumberOfDaysCompleted;
        int m_NumberOfRunsCompleted;
        /// <summary>
        /// Carried through the SID field and reported by GetKey.
        /// </summary>
        int m_ServerID;

        #endregion

        #region Accessors

        public string AppLicenseName
        {
            get { return m_AppLicenseName; }
            set { m_AppLicenseName = value; }
        }

        public string AppDisplayName
        {
            get {
                // Returns the license name when the display name is an empty string.
                if (m_AppDisplayName == "")
                {
                    return m_AppLicenseName;
                }
                else
                    return m_AppDisplayName;
            }
            set
            {
                // Setting a display name also marks the app as installed.
                m_IsInstalled = true;
                m_AppDisplayName = value;
            }
        }

        public DateTime StartDate
        {
            get {  return m_StartDate; }
            set {  m_StartDate = value; }
        }

        public int NumberOfDaysAllowed
        {
            get { return m_NumberOfDaysAllowed; }
            set { m_NumberOfDaysAllowed = value; }
        }

        public bool IsInstalled
        {
            get { return m_IsInstalled; }
            set { m_IsInstalled = value; }
        }

        public string LicVersion
        {
            get { return m_LicVersion; }
            set { m_LicVersion = value; }
        }

        public int SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Non USB dongle license constructor
        /// </summary>
        /// <param name="boardID"></param>
        /// <param name="appLicenseName"></param>
        public AppLicense(string boardID, string appLicenseName)
        {
            m_LicenseLock = LicenseLock.SYSTEM;
            m_License = LicenseType.EXPIRED;
            m_EndDate = System.DateTime.Now;
            // These defaults exceed DEMO_DAYS and DEMO_TRIALS by one, so NumberOfDaysLeft and
            // NumberOfTrialsLeft read -1 until ReadAndValidateLicense loads real counts.
            m_NumberOfDaysCompleted = 11;
            m_NumberOfRunsCompleted = 13;
            m_ServerID = 0;

            m_SerialNumber = 0;
            m_USBDongleLicense = false;

            // Trimmed because record lookups compare against the trimmed AN: field.
            m_AppLicenseName = appLicenseName.Trim();
            m_IsInstalled = false;

            m_StartDate = System.DateTime.Today;
            m_NumberOfDaysAllowed = DEMO_DAYS;
            m_NumberOfRunsAllowed = DEMO_TRIALS;
            m_LicVersion = "1";

            m_RegistryInstallKey = INSTALLED_APP_KEY + "\\" + appLicenseName;

            m_BoardID = boardID;

            // Must run after all fields are set, since when records are missing it overwrites
            // fields and writes both records from them.
            ReadAndValidateLicense(appLicenseName);

        }

        /// <summary>
        /// USB dongle licensed App only use when there is a USB dongle and the entire license is saved
        /// on the USB dongle.
        /// </summary>
        /// <param name="usbLicense"></param>
        /// <param name="appLicenseName"></param>
        public AppLicense(bool usbLicense, string appLicenseName)
        {

            // With usbLicense true the registry is not touched and the license is PERM; dates and
            // limits keep their default values.
            m_USBDongleLicense = usbLicense;
            m_LicenseLock = LicenseLock.USB;

            m_AppLicenseName = appLicenseName.Trim();
            m_IsInstalled = false;

            m_License = LicenseType.PERM;

            m_BoardID = "";

            // Returns at once when usbLicense is true; when false it reads the registry like the
            // other constructor.
            ReadAndValidateLicense(appLicenseName);
        }

        #endregion

        /// <summary>
        /// Called in each to identify if the App can run after decrieng the number of sessions
        /// </summary>
        /// <returns></returns>
        public bool ConsumeTrialAndCheckLicense()
        {
            // Permanent licenses neither count runs nor expire here.
            if (m_License == LicenseType.PERM)
                return true;

            if (m_License == LicenseType.PERM_DEVELOPER)
                return true;

                // Each call counts one run and immediately writes it to the usage record.
                m_NumberOfRunsCompleted = m_NumberOfRunsCompleted + 1;
            UpdateSecurityKey();

            // Only these three types are held to the run limit here; other types fall through and
            // return true.
            if (m_License == LicenseType.DEMO || m_License == LicenseType.EVAL || m_License == LicenseType.SUBSCRIPTION)
            {
                // With 12 runs allowed and a fresh count of 0, calls 1 to 11 return true, and call
                // 12 reaches 12 <= 12, sets EXPIRED, rewrites both records and returns false.
                if (m_NumberOfRunsAllowed != -1 && m_NumberOfRunsAllowed <= m_NumberOfRunsCompleted)
                {
                    m_License = LicenseType.EXPIRED;
                    UpdateAllRegistry();
                    return false;   // The App trial has expired
                }
            }
            return true;
        }

        private bool UpdateAllRegistry()
        {
            // Writes the license record, then the usage record; a false result from either becomes
            // an exception rather than a false return.
            if (UpdateLicenseKey() ==false)
                throw new Exception("In sufficient permission to run the application");

            if (UpdateSecurityKey() == false)
                throw new Exception("In sufficient permission to run the application");

                return true;
        }

        /// <summary>
        /// Updates the security part of the Key
        /// </summary>
        /// <returns></returns>
        private bool UpdateSecurityKey()
        {
            // Days completed is recomputed from m_StartDate rather than incremented; for example,
            // a start of 1 March and today 5 March give NDC 4.
            TimeSpan span = DateTime.Today - m_StartDate;
            m_NumberOfDaysCompleted = span.Days;
            // LUP is written as month/day/year without padding, the form ReadSecurityKey parses
            // with en-US rules first.
            string now = System.DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() + "/" + DateTime.Now.Year.ToString();
            // Record layout is AN, NDC, NRC, SN, LUP as comma-separated name:value pairs;
            // ReadSecurityKey needs all five to accept it.
            string securityValue = "AN:" + m_AppLicenseName + ",";
            securityValue = securityValue + "NDC:" + m_NumberOfDaysCompleted.ToString() + ",";
            securityValue = securityValue + "NRC:" + m_NumberOfRunsCompleted.ToString() + ",";
            securityValue = securityValue + "SN:" + m_SerialNumber.ToString() + ",";
            securityValue = securityValue + "LUP:" + now;

            RegistryUpdateHelper(APP_SECURITY_KEY, securityValue); // Update the value

            return true;
        }

        private bool UpdateLicenseKey()
        {
            // Dates are written as M/D/YYYY without padding so ReadLicenseKey's en-US parse reads
            // them back.
            string startDate = m_StartDate.Month.ToString() + "/" + m_StartDate.Day.ToString() + "/" + m_StartDate.Year.ToString();
            string EndDate = m_EndDate.Month.ToString() + "/" + m_EndDate.Day.ToString() + "/" + m_EndDate.Year.ToString();
            string licValue = "AN:" + m_AppLicenseName.Trim() + ",";
            // Lock and type are stored as enum integers, unlike activation keys, which carry enum
            // names.
            licValue = licValue + "LKT:" + ((int)m_LicenseLock).ToString() + ",";
            licValue = licValue + "LCT:" + ((int)m_License).ToString() + ",";
            licValue = licValue + "SD:" + startDate + ",";
            licValue = licValue + "LD:" + m_NumberOfDaysAllowed.ToString() + ",";
            licValue = licValue + "LR:" + m_NumberOfRunsAllowed.ToString() + ",";
            licValue = licValue + "ED:" + EndDate + ",";
            // LV is the only optional field; ReadLicenseKey needs 8 of the other nine.
            licValue = licValue + "LV:" + m_LicVersion + ",";
            licValue = licValue + "SN:" + m_SerialNumber.ToString() + ",";
            licValue = licValue + "SID:" + m_ServerID.ToString();

            RegistryUpdateHelper(APP_LICENSE_KEY, licValue); // Update the value

            return true;
        }

        /// <summary>
        /// Clears all values with AppX4 in the key and inserts a new value
        /// </summary>
        /// <param name="location"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool RegistryUpdateHelper(string location, string value)
        {
            // Dongle licenses keep nothing in the registry.
            if (m_USBDongleLicense == true)
            {
                return true;
            }

            // CreateSubKey makes sure the subkey exists so the OpenSubKey calls below return a
            // key; the names are captured and the handle is closed before any writing.
            RegistryKey localMachine = Registry.CurrentUser.CreateSubKey(location);
            string[] nameList = localMachine.GetValueNames();
            localMachine.Close();

            // The whole record lives in the value name as AppX plus Base64 ciphertext, with a
            // dummy data value of 0; ECB with a fixed key gives an unchanged record the identical
            // name.
            string value_Encripted = Encrypt(value, true, REGISTRY_ENCRIPTION);
            string valueName = "AppX" + value_Encripted;
            for (int i = 0; i < nameList.Length; i++)
            {
                string name = nameList[i].Trim();

                // An identical name means the stored record already matches.
                if (valueName == name)
                {
                    return true; // Do nothing; We did not have to write since it is there already
                }

                if (name.StartsWith("AppX") == true)  // Update registries
                {
                    string encStr = name.Remove(0, 4);
                    string decStr = Decrypt(encStr, true, REGISTRY_ENCRIPTION);
                    // A different record for this app is replaced by deleting the old name and
                    // adding the new one, keeping one record per app in each subkey.
                    if (decStr.StartsWith("AN:" + m_AppLicenseName.Trim() + ",") == true) // We found the App, so update it
                    {
                        localMachine = Registry.CurrentUser.OpenSubKey(location, true);
                        localMachine.DeleteValue(name, false);
                        localMachine.SetValue(valueName, 0);
                        localMachine.Close();
                        return true;
                    }
                        
                }
            }

            // No record for this app exists yet, so a new value is added.
            localMachine = Registry.CurrentUser.OpenSubKey(location, true);
            localMachine.SetValue(valueName, 0);
            localMachine.Close();
            return true;

        }

        /// <summary>
        /// Read the values
        /// </summary>
        /// <param name="location"></param>
        /// <param name="value"></param>
        private bool RegistryReadHelper(string location, ref string value)
        {
            // Cleared first so callers see empty text on any false return.
            value = "";
            if (m_USBDongleLicense == true)
            {
                return true;
            }
            RegistryKey localMachine = Registry.CurrentUser.CreateSubKey(location);
            string[] nameList = localMachine.GetValueNames();
            localMachine.Close();

            for (int i = 0; i < nameList.Length; i++)
            {
                string name = nameList[i].Trim();
                if (name.StartsWith("AppX") == true)
                {
                    string encStr = name.Remove(0, 4);
                    string decStr = Decrypt(encStr, true, REGISTRY_ENCRIPTION);
                    string[] parameter = decStr.Split(new char[] { ',' });
                    if (parameter.Length == 0)
                        continue;

                    // Only the first field is compared, and it must equal AN: plus the name
                    // exactly, so an app whose name merely contains this one is not matched.
                    if (parameter[0].Trim() == ("AN:" + m_AppLicenseName).Trim().ToString())
                    {
                        value = decStr;
                        return true;
                    }
                }
            }
            // False tells the caller this app has no record in this subkey.
            return false;
        }

        /// <summary>
        /// Writes a registy value in the selected key
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="name"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        private bool SetRegistryValue(string Key, string name, string Value)
        {
            try
            {
                // Writes a plain string value; any exception becomes a false return.
                RegistryKey localMachine = Registry.CurrentUser.CreateSubKey(Key);
                localMachine.SetValue(name, Value, RegistryValueKind.String);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the local registry license key for all Apps in this computer
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        private bool ReadAndValidateLicense(string appName)
        {
            // Dongle licenses skip the registry entirely.
            if (m_USBDongleLicense == true)
                return true;
            bool bLicenseRead = false;
            bool bSecurityRead = false;
            // Both reads always run, so each record's fields are loaded before the outcome is
            // judged.
            bLicenseRead = ReadLicenseKey();
            bSecurityRead = ReadSecurityKey();
            if (bLicenseRead == false || bSecurityRead == false)
            {
                // With neither record present, a fresh demo starts today with DEMO_DAYS days and
                // DEMO_TRIALS runs.
                if (bLicenseRead == false && bSecurityRead == false) // Boh are false
                {
                    m_License = LicenseType.DEMO;
                    m_LicenseLock = LicenseLock.SYSTEM;
                    m_NumberOfDaysCompleted = 0;
                    m_NumberOfRunsCompleted = 0;
                    m_StartDate = DateTime.Today;

                    // The end date adds DEMO_TRIALS (12) days to today, while the day limit set
                    // below is DEMO_DAYS (10).
                    m_EndDate = m_StartDate.AddDays(DEMO_TRIALS);
                    m_NumberOfDaysAllowed = DEMO_DAYS;
                    m_NumberOfRunsAllowed = DEMO_TRIALS;
                }
                else
                {
                    // With only one record present, the license is set to EXPIRED with both
                    // counters at their limits, so NumberOfDaysLeft and NumberOfTrialsLeft read 0.
                    m_License = LicenseType.EXPIRED;
                    m_LicenseLock = LicenseLock.SYSTEM;
                    m_NumberOfDaysCompleted = DEMO_DAYS;
                    m_NumberOfRunsCompleted = DEMO_TRIALS;
                    m_StartDate = DateTime.Today;
                    m_EndDate = DateTime.Today;
                    m_NumberOfDaysAllowed = DEMO_DAYS;
                    m_NumberOfRunsAllowed = DEMO_TRIALS;
                }

                // Both records are rewritten from the values just set.
                if (UpdateAllRegistry() == false)
                    throw new Exception("In sufficient permission to run the application");

                // Reads again so the fields come from the stored records; when both read back,
                // this nested call takes no branch and returns true.
                ReadAndValidateLicense(appName); // If we cant update we have no permission
            }

            return true;
        }

        private bool ReadLicenseKey()
        {
            if (m_USBDongleLicense == true)
                return true;
            string licValue = "";

            bool hasLicKey = RegistryReadHelper(APP_LICENSE_KEY, ref licValue);

            if (hasLicKey == false)
                return false;
            else
            {
                // now we read the value
                string[] keyValues = licValue.Split(new char[] { ',' });
                int valueCount = 0;
                for (int i = 0; i < keyValues.Length; i++)
                {
                    try
                    {
                        string[] pair = keyValues[i].Split(new char[] { ':' });
                        if (pair.Length < 2)
                            continue;
                        // AN counts only when it names this app exactly.
                        if (pair[0].StartsWith("AN") == true)
                        {
                            if (pair[1] == m_AppLicenseName)
                                valueCount = valueCount + 1;
                        }
                        else if (pair[0].StartsWith("LKT") == true)
                        {
                            // LKT and LCT hold enum integers; an unparseable value leaves the
                            // current lock or type unchanged but still counts.
                            int lkt = 0;
                            if (int.TryParse(pair[1], out lkt) == true)
                                m_LicenseLock = (LicenseLock)lkt;

                            valueCount = valueCount + 1;
                        }
                        else if (pair[0].StartsWith("LCT") == true)
                        {
                            int lct = 0;
                            if (int.TryParse(pair[1], out lct) == true)
                                m_License = (LicenseType)lct;
                            valueCount = valueCount + 1;
                        }

                        else if (pair[0].StartsWith("SD") == true)
                        {
                            // SD is parsed with en-US rules; a failure throws to the per-field
                            // catch, so SD then does not count.
                            IFormatProvider enProvider = new CultureInfo("en-US", true);
                            m_StartDate = System.Convert.ToDateTime(pair[1], enProvider);
                            valueCount = valueCount + 1;
                        }
                        else if (pair[0].StartsWith("LD") == true)
                        {
                            // Unparseable limits become 0 but still count.
                            if (int.TryParse(pair[1], out m_NumberOfDaysAllowed) == false)
                            {
                                m_NumberOfDaysAllowed = 0;
                            }
                            valueCount = valueCount + 1; ;
                        }
                        else if (pair[0].StartsWith("LR") == true)
                        {
                            if (int.TryParse(pair[1], out m_NumberOfRunsAllowed) == false)
                            {
                                m_NumberOfRunsAllowed = 0;
                            }
                            valueCount = valueCount + 1;
                        }
                        else if (pair[0].StartsWith("ED") == true)
                        {
                            // ED tries en-US, then d/M/yyyy, then falls back to now; it counts in
                            // every case.
                            try
                            {
                                // Sample US Date " 2007-08-11 00:00:00.000"
                                IFormatProvider enProvider = new CultureInfo("en-US", true);
                                m_EndDate = System.Convert.ToDateTime(pair[1], enProvider);
                            }
                            catch (System.Exception)
                            {
                                CultureInfo provider = CultureInfo.InvariantCulture;
                                try
                                {
                                    m_EndDate = System.DateTime.ParseExact(pair[1], "d/M/yyyy", provider);
                                }
                                catch (System.Exception)
                                {
                                    m_EndDate = System.DateTime.Now;
                                }
                            }

                            valueCount = valueCount + 1;

                        }
                        else if (pair[0].StartsWith("LV") == true)
                        {
                            // LV is optional and is not counted.
                            m_LicVersion = pair[1];
                            continue;                       // Do not increment the valueCount it may not be there and this is an optional value
                        }

                        else if (pair[0].StartsWith("SN") == true)
                        {
                            if (int.TryParse(pair[1], out m_SerialNumber) == false)
                            {
                                m_SerialNumber = 0;
                            }
                            valueCount = valueCount + 1; ;
                        }

                        else if (pair[0].StartsWith("SID") == true)
                        {
                            if (int.TryParse(pair[1], out m_ServerID) == false)
                            {
                                m_ServerID = 0;
                            }

                            valueCount = valueCount + 1;
                        }
                    }
                    catch (System.Exception)
                    {


                    }
                }

                // Nine fields can count (AN, LKT, LCT, SD, LD, LR, ED, SN, SID) and at least 8 are
                // needed, so one missing or failed field is tolerated, such as an SD that failed
                // to parse.
                if (valueCount < 8)
                {
                    return false;
                }
                return true;
            }
        }

        private bool ReadSecurityKey()
        {
            if (m_USBDongleLicense == true)
                return true;
            string securityValue = "";
            bool hasLicKey = RegistryReadHelper(APP_SECURITY_KEY, ref securityValue);
            if (hasLicKey == false)
                return false;
            else
            {
                // now we will read the value
                string[] keyValues = securityValue.Split(new char[] { ',' });
                int valueCount = 0;
                for (int i = 0; i < keyValues.Length; i++)
                {
                    string[] pair = keyValues[i].Split(new char[] { ':' });
                    if (pair.Length < 2)
                        continue;
                    if (pair[0].StartsWith("AN") == true)
                    {
                        // Here AN counts when the stored name contains this app's name;
                        // RegistryReadHelper has already matched the first field exactly.
                        if (pair[1].Contains(m_AppLicenseName))
                            valueCount++;
                        continue;
                    }

                    else if (pair[0].StartsWith("NDC") == true)
                    {
                        // An unparseable NDC or NRC is set to the allowed count, leaving no days
                        // or runs.
                        if (int.TryParse(pair[1], out m_NumberOfDaysCompleted) == false)
                        {
                            m_NumberOfDaysCompleted = m_NumberOfDaysAllowed;
                        }
                        valueCount++;

                    }
                    else if (pair[0].StartsWith("NRC") == true)
                    {
                        if (int.TryParse(pair[1], out m_NumberOfRunsCompleted) == false)
                        {
                            m_NumberOfRunsCompleted = m_NumberOfRunsAllowed;
                        }
                        valueCount++;

                    }
                    else if (pair[0].StartsWith("SN") == true)
                    {
                        if (int.TryParse(pair[1], out m_SerialNumber) == false)
                        {
                            m_SerialNumber = 0;
                        }
                        valueCount++;

                    }
                    else if (pair[0].StartsWith("LUP") == true)
                    {
                        // Uses the same three-step date parse as ED in ReadLicenseKey.
                        try
                        {
                            // Sample US Date " 2007-08-11 00:00:00.000"
                             IFormatProvider enProvider = new CultureInfo("en-US", true);
                            m_LastUpdatedDate = System.Convert.ToDateTime(pair[1], enProvider);
                        }
                        catch (System.Exception)
                        {
                            CultureInfo provider = CultureInfo.InvariantCulture;
                            try
                            {
                                m_LastUpdatedDate = System.DateTime.ParseExact(pair[1], "d/M/yyyy", provider);
                            }
                            catch (System.Exception)
                            {
                                m_LastUpdatedDate = System.DateTime.Now;
                            }
                        }
                        valueCount++;
                        continue;
                    }
                    else
                    {
                        // Any field with an unknown name resets the last-updated date to now,
                        // including one that follows LUP.
                        m_LastUpdatedDate = System.DateTime.Now;
                    }
                }

                // All five fields (AN, NDC, NRC, SN, LUP) must count.
                if (valueCount < 5)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Validates the license and updates the registry
        /// </summary>
        /// <returns></returns>
        public bool ValidateLicense()
        {
            if(m_USBDongleLicense == true)
            {
                // Dongle licenses are always permanent and skip the registry.
                m_License = LicenseType.PERM;
                return true;
            }

            if (m_License == LicenseType.PERM)
            {
                 return UpdateAllRegistry();
            }

            if (m_License == LicenseType.PERM_DEVELOPER)
            {
                return UpdateAllRegistry();
            }

            // Catches any other type whose name contains PERM; permanent types rewrite both
            // records and skip the limit checks.
            if (m_License.ToString().Contains("PERM") == true)
            {
                return UpdateAllRegistry();
            }

            // Is the license an Eval licencs in which case we have to check we are withing the expiration period
            if (m_LastUpdatedDate > System.DateTime.Now) // We may have been hacked
            {
                // A last-update date later than now means the clock reads earlier than at the last
                // write, so the license expires; the checks below then skip because the type is no
                // longer DEMO, EVAL or SUBSCRIPTION.
                m_License = LicenseType.EXPIRED;
            }

            if (m_License == LicenseType.DEMO || m_License == LicenseType.EVAL || m_License == LicenseType.SUBSCRIPTION)
            {
                // The end date is compared with today's date, so the license stays valid through
                // the whole end day.
                if (DateTime.Today > m_EndDate)
                {
                    m_License = LicenseType.EXPIRED;
                }

                TimeSpan span = DateTime.Today - m_StartDate;

                // The span must exceed the limit: with 10 days from 1 March, 11 March (span 10)
                // still passes and 12 March (span 11) expires.
                if (span.Days > m_NumberOfDaysAllowed)
                {
                    m_License = LicenseType.EXPIRED;
                }

                // This is the same run check as in ConsumeTrialAndCheckLicense, without counting a
                // run.
                if (m_NumberOfRunsAllowed != -1 && m_NumberOfRunsAllowed <= m_NumberOfRunsCompleted)
                {
                    m_License = LicenseType.EXPIRED;
                }
            }

                // Every non-dongle path ends by writing both records, including any expiry set
                // above.
                return UpdateAllRegistry();
        }

        public LicenseLock LicenseLockType
        {
            get { return m_LicenseLock; }
            // Choosing USB also switches on dongle mode so the registry helpers stop writing;
            // choosing another lock does not switch it off.
            set { m_LicenseLock = value;
                if (m_LicenseLock == LicenseLock.USB)
                    m_USBDongleLicense = true;
            }
        }

        public LicenseType License
        {
            get { return m_License; }
            set { m_License = value; }
        }

        public DateTime EndDate
        {
            get { return m_EndDate; }
            set { m_EndDate = value; }
        }

        public int NumberOfDaysLeft
        {
            get
            {
                // Can go negative; with 10 allowed and 4 completed it returns 6.
                return m_NumberOfDaysAllowed - m_NumberOfDaysCompleted;
            }
        }

        public int NumberOfTrialsLeft
        {
            get
            {
                // Gives 7 for 12 allowed and 5 completed; with the -1 unlimited marker the result
                // is negative.
                return m_NumberOfRunsAllowed - m_NumberOfRunsCompleted;
            }
        }

        public int ServerID
        {
            get { return m_ServerID; }
            set { m_ServerID = value; }
        }

        #region Encryption/Decryption

        /// <summary>
        /// Encrypt
        /// </summary>
        /// <param name="ToEncrypt"></param>
        /// <param name="useHasing"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        private string Encrypt(string ToEncrypt, bool useHasing, string Key)
        {
            byte[] keyArray;
            // Text is encoded as UTF-8 through the UTF8 property that ASCIIEncoding inherits from
            // Encoding.
            byte[] TextToEncrypt = ASCIIEncoding.UTF8.GetBytes(ToEncrypt);

            if (useHasing)
            {
                // With hashing, MD5 turns any passphrase into the 16 bytes a two-key Triple-DES
                // key needs; without it, the passphrase bytes must already be a valid key length.
                MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();
                keyArray = hashMD5.ComputeHash(ASCIIEncoding.UTF8.GetBytes(Key));
                hashMD5.Clear();
            }
            else
            {
                keyArray = ASCIIEncoding.UTF8.GetBytes(Key);
            }

            TripleDESCryptoServiceProvider m_Encryptor = new TripleDESCryptoServiceProvider();

            m_Encryptor.Key = keyArray;
            // ECB uses no IV, so the output depends only on the text and key, which
            // RegistryUpdateHelper relies on to spot an unchanged record by name.
            m_Encryptor.Mode = CipherMode.ECB;
            m_Encryptor.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = m_Encryptor.CreateEncryptor();

            byte[] resultBytes = cTransform.TransformFinalBlock(TextToEncrypt, 0, TextToEncrypt.Length);
            m_Encryptor.Clear();
            // Base64 output can be placed directly after the AppX prefix in a registry value name.
            return Convert.ToBase64String(resultBytes, 0, resultBytes.Length);
        }

        /// <summary>
        /// Decrypt
        /// </summary>
        /// <param name="cypherString"></param>
        /// <param name="useHasing"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string Decrypt(string cypherString, bool useHasing, string key)
        {
            byte[] keyArray;
            // Throws FormatException when the text is not Base64, before any decryption.
            byte[] Bytedata = Convert.FromBase64String(cypherString);

            // Key derivation must mirror Encrypt exactly, or decryption fails or yields different
            // bytes.
            if (useHasing)
            {
                MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();
                keyArray = hashMD5.ComputeHash(ASCIIEncoding.UTF8.GetBytes(key));
                hashMD5.Clear();
            }
            else
            {
                keyArray = ASCIIEncoding.UTF8.GetBytes(key);
            }

            TripleDESCryptoServiceProvider decryptor = new TripleDESCryptoServiceProvider();

            decryptor.Key = keyArray;
            decryptor.Mode = CipherMode.ECB;
            decryptor.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = decryptor.CreateDecryptor();

            try
            {
                // A wrong key usually shows up as a padding exception, which is rethrown to the
                // caller.
                byte[] resultArray = cTransform.TransformFinalBlock(Bytedata, 0, Bytedata.Length);
                decryptor.Clear();

                return ASCIIEncoding.UTF8.GetString(resultArray, 0, resultArray.Length);
            }
            catch (System.Exception excep)
            {
                throw excep;
            }
        }

        #endregion

        #region ActivateLicense

        /// <summary>
        /// Activates a new key and updates the registry
        /// </summary>
        /// <param name="activationKey"></param>
        /// <returns></returns>
        public string ActivateLicense(string activationKey)
        {
            // Dongle licenses cannot be activated by key.
            if (m_USBDongleLicense == true)
                return m_AppDisplayName + ": USB Dongle License";

            // Activation keys are decrypted with their own passphrase; a key that is not Base64 or
            // fails to decrypt throws out of this method.
            string localKey = Decrypt(activationKey, true, LICENSE_DN_ENCRIPTION);
            string[] keyValues = localKey.Split(new char[] { ',' });
            
            // Defaults apply for any field the key omits: EXPIRED type, SYSTEM lock, zero limits
            // and an end date of now.
            string appName = "";
            int serialNumber = 0;
            LicenseLock licLockT = LicenseLock.SYSTEM;
            LicenseType licTypeT = LicenseType.EXPIRED;
            int numberOfDays = 0;
            int numberOfTrials = 0;
            DateTime endDateT = System.DateTime.Now;
            int serverID = 0;

            for (int i = 0; i < keyValues.Length; i++)
            {
                string[] pair = keyValues[i].Split(new char[] { ':' });
                if (pair.Length < 2)
                    continue;

                // Field names are matched by substring in this order, so the first matching test
                // wins.
                if (pair[0].Contains("AN") == true)
                {
                    appName = pair[1];
                    continue;
                }

                else if (pair[0].Contains("SN") == true)
                {
                    int.TryParse(pair[1], out serialNumber);
                    continue;
                }

                else if (pair[0].Contains("LKT") == true)
                {
                    // Unlike the registry record, activation keys name the lock and type as text;
                    // unknown lock text maps to SYSTEM.
                    if (pair[1].Contains(LicenseLock.SYSTEM.ToString()))
                        licLockT = LicenseLock.SYSTEM;

                    else if (pair[1].Contains(LicenseLock.INST.ToString()))
                        licLockT = LicenseLock.INST;

                    else if (pair[1].Contains(LicenseLock.USB.ToString()))
                        licLockT = LicenseLock.USB;

                    else if (pair[1].Contains(LicenseLock.VOLATILE.ToString()))
                        licLockT = LicenseLock.VOLATILE;

                    else
                        licLockT = LicenseLock.SYSTEM;

                    continue;
                }


                else if (pair[0].Contains("LCT") == true)
                {
                    // DEMO, PERM, PERM_DEVELOPER and SUBSCRIPTION need an exact match, so
                    // DEMO_DEVELOPER is not taken as DEMO and PERM_DEVELOPER is not taken as PERM;
                    // the other types match by substring, and unknown text gives EXPIRED.
                    if (pair[1] == LicenseType.DEMO.ToString())
                        licTypeT = LicenseType.DEMO;

                    else if (pair[1].Contains(LicenseType.EVAL.ToString()))
                        licTypeT = LicenseType.EVAL;

                    else if (pair[1].Contains(LicenseType.EXPIRED.ToString()))
                        licTypeT = LicenseType.EXPIRED;

                    else if (pair[1] == LicenseType.PERM.ToString())
                        licTypeT = LicenseType.PERM;

                    else if (pair[1] == LicenseType.PERM_DEVELOPER.ToString())
                        licTypeT = LicenseType.PERM_DEVELOPER;

                    else if (pair[1].Contains(LicenseType.DEMO_DEVELOPER.ToString()))   
                        licTypeT = LicenseType.DEMO_DEVELOPER;
                    
                        else if (pair[1] == LicenseType.SUBSCRIPTION.ToString())
                            licTypeT = LicenseType.SUBSCRIPTION;

                    else
                        licTypeT = LicenseType.EXPIRED;

                    continue;
                }
                else if (pair[0].Contains("LD") == true)
                {
                    int.TryParse(pair[1], out numberOfDays);
                    continue;
                }
                else if (pair[0].Contains("LR") == true)
                {
                    int.TryParse(pair[1], out numberOfTrials);
                    continue;
                }
                else if (pair[0].Contains("ED") == true)
                {
                    try
                    {
                        // An unparseable end date stops activation with an error message and
                        // leaves the license unchanged.
                        bool success = ParseRequestDate(pair[1], out endDateT);
                        if(success == false)
                        {
                            PrintLog("Cannot parse: " + pair[0] + ":" + pair[1]);
                            return m_AppDisplayName + " : Invalid License DateTime";
                        }

                    }
                    catch (System.Exception)
                    {

                    }
                    continue;
                }

                else if (pair[0].Contains("SID") == true)
                {
                    int.TryParse(pair[1], out serverID);
                    continue;
                }
            }


            // Serials must rise: with 3 stored, a key with serial 4 is applied and a repeat of
            // serial 3 is rejected.
            if (serialNumber > m_SerialNumber)
            {
                // The key replaces every limit and restarts both counters and the start date at
                // the moment of activation.
                m_AppLicenseName = appName.Trim();
                m_NumberOfDaysAllowed = numberOfDays;
                m_NumberOfRunsAllowed = numberOfTrials;
                m_NumberOfDaysCompleted = 0;
                m_NumberOfRunsCompleted = 0;
                m_EndDate = endDateT;
                m_StartDate = System.DateTime.Now;
                m_LicenseLock = licLockT;
                m_License = licTypeT;
                m_SerialNumber = serialNumber;
                m_ServerID = serverID;
                m_LastUpdatedDate = System.DateTime.Now; // Used to identify if the system clock is saved and reverted to an older date
                // ValidateLicense applies the new limits and writes both records under the app
                // name taken from the key.
                if (ValidateLicense() == true)
                    return m_AppLicenseName + ": Updated to " + LicenseManager.GetLicenseTypeString(m_License);
                else
                    return m_AppLicenseName + " : Not updated";
            }
            else
            {
                return m_AppDisplayName + " : Invalid License";  // App name and serial number mismatch
            }
        }

        /// <summary>
        /// Summer time may cause problems, hence we remove the time and then create the date time
        /// </summary>
        /// <param name="pcDateTime"></param>
        /// <param name="dateTimeOut"></param>
        /// <returns></returns> 
        public bool ParseRequestDate(string pcDateTime, out System.DateTime dateTimeOut)
        {
            // en-US is used for the exact-format fallbacks below.
            CultureInfo provider = new CultureInfo("en-US");
            string dateText = pcDateTime.Trim();
            // A colon marks a time part, which is cut off at the last space before it; for
            // 8/11/2007 12:00:00 AM the first cut drops AM and the second drops 12:00:00, leaving
            // 8/11/2007, and for 2007-08-11 00:00:00.000 one cut leaves 2007-08-11.
            if (dateText.IndexOf(":") >= 0)
            {
                try
                {
                    int firstLoc = dateText.IndexOf(":");
                    int lastPart = dateText.LastIndexOf(" ");
                    if (lastPart > firstLoc)
                    {
                        dateText = dateText.Substring(0, lastPart);
                        lastPart = dateText.LastIndexOf(" ");
                    }

                    dateText = dateText.Substring(0, lastPart); // Remove the time part

                }
                catch (System.Exception)
                {
                    // With no space, LastIndexOf gives -1 and Substring throws, so the whole
                    // original text is kept.
                    dateText = pcDateTime;
                }

            }

            dateText = dateText.Trim();
            try
            {
                IFormatProvider enProvider = new CultureInfo("en-US", true);
                // en-US general parsing runs first and reads slash dates month first.
                dateTimeOut = System.Convert.ToDateTime(dateText, enProvider);
                return true;
            }
            catch (System.Exception)
            {

                // The fallbacks try the current culture, then fixed patterns in order; the first
                // success wins.
                if (DateTime.TryParse(dateText, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "MM/dd/yyyy", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "dd/MM/yyyy", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "dd/M/yyyy", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "yyyy-MM-dd", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "yyyy-dd-MM", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "dd-MM-YYYY", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "MM-dd-YYYY", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

                if (DateTime.TryParseExact(dateText, "dd MMMM yyyy", provider, DateTimeStyles.None, out dateTimeOut) == true)
                {
                    return true;
                }

            }

            // Every failure is logged before returning false.
            PrintLog("Cannot parse: " + dateText);

            return false;
        }

        public void PrintLog(string str)
        {
            try
            {
                // Appends to a fixed log file; any I/O error is ignored so logging cannot stop
                // licensing.
                StreamWriter f = new StreamWriter(@"C:\Temp\License.log", true);

                string ts = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                f.WriteLine(ts + ": " + str);
                f.Close();
            }
            catch (System.Exception)
            {

            }
        }
        #endregion

        #region GetKey
        /// <summary>
        /// Builds an unencrypted plain-text summary of the current license; DL comes from
        /// NumberOfDaysLeft, and SD uses the same M/D/YYYY form as the records.
        /// </summary>
        public string GetKey()
        {
            string activationKey = "AN:" + m_AppLicenseName;
            activationKey = activationKey + ",LIC:" + m_License.ToString();
            activationKey = activationKey + ",SN:" + m_SerialNumber.ToString();
            activationKey = activationKey + ",DU:" + m_NumberOfDaysAllowed.ToString();
            activationKey = activationKey + ",DL:" + NumberOfDaysLeft.ToString();
            activationKey = activationKey + ",SD:" + m_StartDate.Month.ToString() + "/" + m_StartDate.Day.ToString() + "/" + m_StartDate.Year.ToString();
            activationKey = activationKey + ",SID:" + m_ServerID.ToString();

            return activationKey;
        }
        #endregion

    }
}
