/*
 * Keeps an application's license state and stores it in the current user's registry as two
 * encrypted records: a license record (type, lock, dates, limits, serial) and a security record
 * (days and runs used, last update). Each record is the name of a registry value. That name is
 * AppX plus the Base64 TripleDES ciphertext of comma-separated key:value fields, and it is found
 * again by decrypting names until one starts with the application's name. Construction loads both
 * records and writes a demo or expired state when either is missing. ConsumeTrialAndCheckLicense
 * counts runs, ValidateLicense applies the limits and rewrites both records, and ActivateLicense
 * loads a new state from a key.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AppFrameWork
{

    /// <summary>
    /// Two instances with the same application name read and rewrite the same registry records, so
    /// the last write of each record wins.
    /// </summary>
    public class AppLicense
    {
        /// <summary>
        /// Days a fresh demo may run. ValidateLicense expires it once more whole days than this
        /// have passed since the start date.
        /// </summary>
        readonly int DEMO_DAYS = 10;

        /// <summary>
        /// Runs a fresh demo may count. With 12, ConsumeTrialAndCheckLicense returns true for runs
        /// 1 to 11 and expires on the 12th, because it expires when allowed &lt;= completed.
        /// </summary>
        readonly int DEMO_TRIALS = 12;

        readonly int DEMO_TRIALS_180 = 180;

        const string INSTALLED_APP_KEY = @"Software\Fabrikam Instruments";

        /// <summary>
        /// Subkey under the current user that holds the license record as an encrypted value name.
        /// The value data written by RegistryUpdateHelper is always 0.
        /// </summary>
        const string APP_LICENSE_KEY = @"SOFTWARE\CLASSES\.gazw1\OpenWithProgids";

        /// <summary>
        /// Subkey for the security record (completed days and runs, last update). It is kept apart
        /// from the license record, so losing only one of the two is detected at load and forces
        /// EXPIRED.
        /// </summary>
        const string APP_SECURITY_KEY = @"SOFTWARE\CLASSES\.lak9\OpenWithProgids";

        string m_AppLicenseName;

        /// <summary>
        /// When true, every registry read and write helper returns at once without touching the
        /// registry, and ValidateLicense reports PERM.
        /// </summary>
        private bool m_USBDongleLicense;
        private string m_AppDisplayName;

        // The same keys as BRIVATRALicenseManager, which reads and writes these records too.
        const string REGISTRY_ENCRIPTION = "REGISTRY_KEY_PLACEHOLDER";
        const string LICENSE_UP_ENCRIPTION = "LICENSE_UP_KEY_PLACEHOLDER";
        /// <summary>
        /// Decrypts activation keys in ActivateLicense. Registry records use REGISTRY_ENCRIPTION
        /// instead.
        /// </summary>
        const string LICENSE_DN_ENCRIPTION = "LICENSE_DN_KEY_PLACEHOLDER";

        private string m_RegistryInstallKey;
        const string DISPLAY_NAME_KEY = "DisplayName";
        const string VERSION_NUMBER = "Version";

        /// <summary>
        /// Start of the license period. The license record stores only month/day/year, so after a
        /// reload this holds midnight of that day.
        /// </summary>
        private DateTime m_StartDate;

        private int m_NumberOfDaysAllowed;
        /// <summary>
        /// A run limit of -1 means no run limit, in both ConsumeTrialAndCheckLicense and
        /// ValidateLicense.
        /// </summary>
        private int m_NumberOfRunsAllowed;

        private string m_LicVersion;
        private bool m_IsInstalled;
        /// <summary>
        /// Date of the last security write, read back from the LUP field. ValidateLicense expires a
        /// non-permanent license when this lies after the current time.
        /// </summary>
        private DateTime m_LastUpdatedDate;
        /// <summary>
        /// Activation serial. ActivateLicense accepts only a key whose serial is strictly greater
        /// than this value.
        /// </summary>
        private int m_SerialNumber;
        private int m_ServerID;
        private string m_BoardID;

        private LicenseLock m_LicenseLock;
        private LicenseType m_License;
        private DateTime m_EndDate;
        /// <summary>
        /// Counters kept in the security record. Days completed is recomputed from the start date
        /// on every security write.
        /// </summary>
        private int m_NumberOfDaysCompleted;
        private int m_NumberOfRunsCompleted;

        public String AppLicenseName
        {
            get { return m_AppLicenseName; }
            set { m_AppLicenseName = value; }
        }

        public string AppDisplayName
        {
            // An empty display name falls back to the license name. No constructor sets the field,
            // so until the setter runs the getter returns null.
            get
            {
                if (m_AppDisplayName == "")
                {
                    return m_AppLicenseName;
                }
                else
                    return m_AppDisplayName;
            }
            set
            {
                // Assigning a display name also marks the application as installed.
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

        public int ServerID
        {
            get { return m_ServerID; }
            set { m_ServerID = value; }
        }

        /// <summary>
        /// Starts from expired defaults; ReadAndValidateLicense then replaces them from the
        /// registry or writes a new demo or expired state. The constructor may therefore write to
        /// the registry, and exceptions from registry access or decryption reach the caller.
        /// </summary>
        public AppLicense(string boardID, string appLicenseName)
        {
            m_USBDongleLicense = false;

            m_LicenseLock = LicenseLock.SYSTEM;
            m_License = LicenseType.EXPIRED;
            m_EndDate = DateTime.Now;
            m_NumberOfDaysCompleted = 11;
            m_NumberOfRunsCompleted = 13;
            m_NumberOfDaysAllowed = DEMO_DAYS;
            m_NumberOfRunsAllowed = DEMO_TRIALS;

            m_SerialNumber = 0;

            m_AppLicenseName = appLicenseName.Trim();
            m_IsInstalled = false;
            m_StartDate = DateTime.Today;
            m_LicVersion = "1";
            m_RegistryInstallKey = INSTALLED_APP_KEY + @"\" + appLicenseName;

            m_BoardID = boardID;

            ReadAndValidateLicense(appLicenseName);
        }

        /// <summary>
        /// Dongle constructor. With usbLicense true, the registry read returns at once and the
        /// state stays PERM with a USB lock. With false, it reads the registry like the board
        /// constructor, and fields such as the start date and limits stay at their defaults unless
        /// the read sets them.
        /// </summary>
        public AppLicense(bool usbLicense, string appLicenseName)
        {
            m_USBDongleLicense = usbLicense;
            m_LicenseLock = LicenseLock.USB;
            m_License = LicenseType.PERM;
            m_AppLicenseName = appLicenseName.Trim();
            m_IsInstalled = false;
            m_BoardID = "";
            ReadAndValidateLicense(appLicenseName);
        }

        /// <summary>
        /// Builds the state from the arguments alone. Nothing is read from or written to the
        /// registry until a method such as ValidateLicense stores it.
        /// </summary>
        public AppLicense(string boardID, string appLicenseName, LicenseLock lLockType, LicenseType lType, DateTime EndDate, int NumberOfDaysAllowed)
        {
            m_USBDongleLicense = false;
            m_LicenseLock = lLockType;
            m_License = lType;
            m_EndDate = DateTime.Now;
            m_NumberOfDaysCompleted = 0;
            m_NumberOfRunsCompleted = 13;
            m_NumberOfDaysAllowed = NumberOfDaysAllowed ;
            m_NumberOfRunsAllowed = DEMO_TRIALS;
            m_SerialNumber = 0;

            m_AppLicenseName = appLicenseName.Trim();
            m_IsInstalled = false;
            m_StartDate = DateTime.Today;
            m_LicVersion = "1";
            m_RegistryInstallKey = INSTALLED_APP_KEY + @"\" + appLicenseName;

            m_BoardID = boardID;
        }

        /// <summary>
        /// Counts one run and reports whether the program may continue. PERM and PERM_DEVELOPER
        /// return before counting, so permanent licenses never write the counter. Other types first
        /// increment the run count and write the security record. Only DEMO, EVAL and SUBSCRIPTION
        /// are then checked against the run limit, so true from this method does not by itself mean
        /// the license is valid.
        /// </summary>
        public bool ConsumeTrialAndCheckLicense()
        {
            if (m_License == LicenseType.PERM)
            {
                return true;
            }

            if (m_License == LicenseType.PERM_DEVELOPER)
            {
                return true;
            }

            m_NumberOfRunsCompleted++;
            UpdateSecurityKey();

            if ((m_License == LicenseType.DEMO) ||
                (m_License == LicenseType.EVAL) ||
                (m_License == LicenseType.SUBSCRIPTION))
            {
                if (m_NumberOfRunsAllowed != -1)
                {
                    // Example: 12 runs allowed and 11 already completed. The increment makes 12,
                    // and 12 <= 12 holds, so this run is refused and EXPIRED is written.
                    if (m_NumberOfRunsAllowed <= m_NumberOfRunsCompleted)
                    {
                        m_License = LicenseType.EXPIRED;
                        // Both records are rewritten so the EXPIRED type is stored. The security
                        // record was already written above with the new count.
                        UpdateAllRegistry();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the license record, then the security record. A registry exception from either
        /// helper propagates to the caller instead of becoming false.
        /// </summary>
        private bool UpdateAllRegistry()
        {
            if (!UpdateLicenseKey())
            {
                throw new Exception("In sufficient permission to run the application");
            }
            if (!UpdateSecurityKey())
            {
                throw new Exception("In sufficient permission to run the application");
            }
            return true;
        }

        private bool UpdateSecurityKey()
        {
            // Whole days between the start date and today. A start date with a time of day, as set
            // by ActivateLicense, truncates. For example, a start at 15:00 leaves 9 hours at the
            // next midnight, which gives 0 days.
            TimeSpan ts = DateTime.Today - m_StartDate;
            m_NumberOfDaysCompleted = ts.Days;

            // Month/day/year without zero padding, which ReadSecurityKey reads back with an en-US
            // conversion.
            string today = DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() + "/" + DateTime.Now.Year.ToString();
            // AN must stay the first field, because RegistryUpdateHelper and RegistryReadHelper
            // identify the record by its leading AN:name field.
            string lics = "AN:" + m_AppLicenseName + ",NDC:" + m_NumberOfDaysCompleted.ToString() +
                            ",NRC:" + m_NumberOfRunsCompleted.ToString() + ",SN:" + m_SerialNumber.ToString() +
                            ",LUP:" + today;

            RegistryUpdateHelper(APP_SECURITY_KEY, lics);
            return true;
        }

        private bool UpdateLicenseKey()
        {
            // Dates are written as month/day/year so they read back through ParseRequestDate's
            // en-US conversion.
            string stDate = m_StartDate.Month.ToString() + "/" + m_StartDate.Day.ToString() + "/" + m_StartDate.Year.ToString();
            string edDate = m_EndDate.Month.ToString() + "/" + m_EndDate.Day.ToString() + "/" + m_EndDate.Year.ToString();

            // Lock and type are written as integer enum values, which ReadLicenseKey casts back,
            // while activation keys spell them by name. LV and SID are written but do not count
            // toward ReadLicenseKey's required fields.
            string lics = "AN:" + m_AppLicenseName.Trim() +",LKT:" + ((int)(m_LicenseLock)).ToString() +",LCT:" + ((int)(m_License)).ToString() +",SD:" + stDate +
                          ",LD:" + m_NumberOfDaysAllowed.ToString() + ",LR:" + m_NumberOfRunsAllowed.ToString() + ",ED:" + edDate + ",LV:" + m_LicVersion + 
                         ",SN:" + m_SerialNumber.ToString() + ",SID:" + m_ServerID.ToString();

            RegistryUpdateHelper(APP_LICENSE_KEY, lics);

            return true;
        }

        /// <summary>
        /// Stores value as a registry value name under location. Encrypt is deterministic (ECB with
        /// a fixed key), so an unchanged record yields the same name and nothing is written.
        /// Otherwise, the first AppX name that decrypts to a record for this application is deleted
        /// and replaced. With no match, a new name is added. An AppX name that is not valid
        /// ciphertext makes Decrypt throw out of this method.
        /// </summary>
        private bool RegistryUpdateHelper(string location, string value)
        {
            if (m_USBDongleLicense)
            {
                return true;
            }

            // CreateSubKey opens or creates the subkey, so the first write works with no setup.
            // The key is closed here and reopened writable below.
            RegistryKey mKey = Registry.CurrentUser.CreateSubKey(location);
            string[] valueNames = mKey.GetValueNames();
            mKey.Close();

            string encryptedValue = Encrypt(value, true, REGISTRY_ENCRIPTION);
            // The prefix marks this class's values, so names from other programs under the same
            // subkey are skipped when scanning.
            string RegName = "AppX" + encryptedValue;
            for (int i = 0; i < valueNames.Length; i++)
            {
                string eName = valueNames[i].Trim();
                if (RegName == eName)
                {
                    return true;
                }

                if (eName.StartsWith("AppX"))
                {
                    string fEname = eName.Remove(0, 4);
                    string decrypted = Decrypt(fEname, true, REGISTRY_ENCRIPTION);
                    if ((decrypted).StartsWith("AN:" + m_AppLicenseName.Trim() + ","))
                    {
                        mKey = Registry.CurrentUser.OpenSubKey(location, true);
                        mKey.DeleteValue(eName, false);
                        // Only the name carries the record. The stored data is 0.
                        mKey.SetValue(RegName, 0);
                        mKey.Close();

                        return true;
                    }
                }
            }

            mKey = Registry.CurrentUser.OpenSubKey(location, true);
            mKey.SetValue(RegName, 0);
            mKey.Close();

            return true;
        }

        /// <summary>
        /// Finds this application's record by decrypting each AppX value name and comparing its
        /// trimmed first comma field with AN:name. The first match is returned in value. It returns
        /// false with value empty when none matches, which both record readers treat as a missing
        /// record. The dongle path returns true with an empty value.
        /// </summary>
        private bool RegistryReadHelper(string location, ref string value)
        {
            value = "";
            if (m_USBDongleLicense)
            {
                return true;
            }

            RegistryKey mKey = Registry.CurrentUser.CreateSubKey(location);
            string[] valueNames = mKey.GetValueNames();
            mKey.Close();

            for (int i = 0; i < valueNames.Length; i++)
            {
                string eName = valueNames[i].Trim();
                if (eName.StartsWith("AppX"))
                {
                    string fEname = eName.Remove(0, 4);
                    string decrypted = Decrypt(fEname, true, REGISTRY_ENCRIPTION);
                    string[] decryRes = decrypted.Split(new char[] { ',' });
                    if (decryRes.Length > 0)
                    {
                        // Exact comparison, so a record for a name that only begins with this name
                        // is not taken.
                        if (decryRes[0].Trim() == ("AN:" + m_AppLicenseName).Trim().ToString())
                        {
                            value = decrypted;
                            return (true);
                        }
                    }
                }
            }
            return (false);
        }

        /// <summary>
        /// Writes a named string value under a current-user subkey. Any exception, such as denied
        /// access, is turned into false.
        /// </summary>
        private bool SetRegistryValue(string Key, string name, string Value)
        {
            try
            {
                RegistryKey Reg_Key = Registry.CurrentUser.CreateSubKey(Key);
                Reg_Key.SetValue(name, Value, RegistryValueKind.String);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads both records and, when either is missing or incomplete, replaces the state and
        /// stores it. Both missing starts a demo. Exactly one missing forces EXPIRED with the demo
        /// counters used up. After writing, the method calls itself so the fields are loaded back
        /// from what was just stored. Once both records read back complete, that second pass
        /// returns without writing.
        /// </summary>
        private bool ReadAndValidateLicense(string appName)
        {
            if (m_USBDongleLicense)
            {
                return true;
            }

            bool lkey = false;
            bool skey = false;

            lkey = ReadLicenseKey();
            skey = ReadSecurityKey();         
            if (!lkey || !skey)
            {
                if (!lkey && !skey)
                {
                    m_License = LicenseType.DEMO;
                    m_LicenseLock = LicenseLock.SYSTEM;

                    m_NumberOfDaysCompleted = 0;
                    m_NumberOfRunsCompleted = 0;
                    m_StartDate = DateTime.Today;
                    // The end date is the start plus DEMO_TRIALS (12) days while the day limit is
                    // DEMO_DAYS (10), so ValidateLicense's day-count check expires a demo before
                    // its end-date check does.
                    m_EndDate = m_StartDate.AddDays(DEMO_TRIALS);
                    m_NumberOfDaysAllowed = DEMO_DAYS;
                    m_NumberOfRunsAllowed = DEMO_TRIALS;

                }
                else
                {
                    m_License = LicenseType.EXPIRED;
                    m_LicenseLock = LicenseLock.SYSTEM;
                    
                    // Completed equals allowed, so NumberOfDaysLeft and NumberOfTrialsLeft both
                    // report 0.
                    m_NumberOfDaysCompleted = DEMO_DAYS;
                    m_NumberOfRunsCompleted = DEMO_TRIALS;
                    m_StartDate = DateTime.Today;
                    m_EndDate = DateTime.Today;
                    m_NumberOfDaysAllowed = DEMO_DAYS;
                    m_NumberOfRunsAllowed = DEMO_TRIALS;

                    PrintLog("Expired : License Key != Security Key " + lkey.ToString() + ", " + skey.ToString());
                }
                if (!UpdateAllRegistry())
                {
                    throw new Exception("In sufficient permission to run the application");
                }
                ReadAndValidateLicense(appName);
            }
           
            return true;
        }

        /// <summary>
        /// Parses the license record into the fields. Eight fields count toward validity: AN, only
        /// when its value equals the license name exactly, plus LKT, LCT, SD, LD, LR, ED and SN.
        /// Fewer than 8 returns false. LV and SID are read but not counted. Fields are matched by
        /// prefix, a repeated field counts again, and values are assigned as they are read, so an
        /// incomplete record still leaves its parsed values in place.
        /// </summary>
        private bool ReadLicenseKey()
        {
            if (m_USBDongleLicense)
            {
                return true;
            }

            string ldata = "";
            if (!RegistryReadHelper(APP_LICENSE_KEY, ref ldata))
            {
                return false;
            } 

            string[] lics = ldata.Split(new char[] { ',' });
            int count = 0;
            for (int i = 0; i < lics.Length; i++)
            {
                // Splitting on ':' keeps only the text up to the next colon in it[1], so a value
                // containing a colon is cut short.
                String[] it = lics[i].Split(new char[] { ':' });
                if (it.Length < 2)
                {
                    continue;
                }
                else if (it[0].StartsWith("AN"))
                {
                    if (it[1] == m_AppLicenseName)
                        count++;
                }
                else if (it[0].StartsWith("LKT"))
                {
                    int ival = 0;
                    // A non-numeric lock leaves the current lock in place but still counts the
                    // field. The LCT branch below behaves the same way.
                    if (int.TryParse(it[1], out ival))
                    {
                        m_LicenseLock = (LicenseLock)ival;
                    }
                    count++;
                }
                else if (it[0].StartsWith("LCT"))
                {
                    int ival = 0;
                    if (int.TryParse(it[1], out ival))
                    {
                        m_License = (LicenseType)ival;
                    }
                    count++;
                }
                else if (it[0].StartsWith("SD"))
                {
                    // Tries ParseRequestDate, then a plain en-US conversion, and finally the short
                    // date string of the default DateTime. The field is counted once the chain has
                    // assigned a value.
                    IFormatProvider format = new CultureInfo("en-US", true);
                    try
                    {
                        try
                        {
                            if (!ParseRequestDate(it[1], out m_StartDate))
                            {
                                try
                                {
                                    m_StartDate = Convert.ToDateTime(it[1], format);
                                }
                                catch (Exception)
                                {
                                    m_StartDate = Convert.ToDateTime(new DateTime().ToShortDateString(), format);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            m_StartDate = Convert.ToDateTime(it[1], format);
                        }
                    }
                    catch (Exception)
                    {
                        m_StartDate = Convert.ToDateTime(new DateTime().ToShortDateString(), format);
                    }
                    count++;
                }
                else if (it[0].StartsWith("LD"))
                {
                    // A non-numeric day limit becomes 0, so ValidateLicense expires a DEMO, EVAL
                    // or SUBSCRIPTION license after its first whole day.
                    if (!int.TryParse(it[1], out m_NumberOfDaysAllowed))
                    {
                        m_NumberOfDaysAllowed = 0;
                    }
                    count++;
                }
                else if (it[0].StartsWith("LR"))
                {
                    // A non-numeric run limit becomes 0, not the unlimited -1, so ValidateLicense
                    // expires a run-limited type at once because 0 <= any completed count.
                    if (!int.TryParse(it[1], out m_NumberOfRunsAllowed))
                    {
                        m_NumberOfRunsAllowed = 0;
                    }
                    count++;
                }
                else if (it[0].StartsWith("ED"))
                {
                    // Same fallback chain as SD. The inner and outer failure paths both end at the
                    // default DateTime's short date string.
                    IFormatProvider format = new CultureInfo("en-US", true);
                    try
                    {
                        bool ok = ParseRequestDate(it[1], out m_EndDate);
                        if (!ok)
                        {
                            try
                            {
                                m_EndDate = Convert.ToDateTime(it[1], format);
                            }
                            catch (Exception)
                            {
                                m_EndDate = Convert.ToDateTime(new DateTime().ToShortDateString(), format);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        try
                        {
                            m_EndDate = Convert.ToDateTime(it[1], format);
                        }
                        catch (Exception)
                        {
                            m_EndDate = Convert.ToDateTime(new DateTime().ToShortDateString(), format);
                        }
                    }
                    count++;
                }
                else if (it[0].StartsWith("LV"))
                {
                    // The version is kept as text and is not counted.
                    m_LicVersion = it[1];
                }
                else if (it[0].StartsWith("SN"))
                {
                    if (!int.TryParse(it[1], out m_SerialNumber))
                    {
                        m_SerialNumber = 0;
                    }
                    count++;
                }else if (it[0].StartsWith("SID"))
                {
                    // The server ID is not counted toward the eight required fields.
                    if (!int.TryParse(it[1], out m_ServerID))
                    {
                        m_ServerID = 0;
                    }
                }

            }

            if (count < 8)
            {
                return false;
            }

            else
                return true;
        }

        /// <summary>
        /// Appends one timestamped line to a fixed log file. Any failure, including a missing
        /// folder, is swallowed, so logging never interrupts a license check.
        /// </summary>
        public void PrintLog(string str)
        {
            try
            {
                String filepath = @"C:\BRIVATRA\AppData\License.log";
                StreamWriter sw = new StreamWriter(filepath, true);
                // Day/month/year with a 12-hour clock and an AM/PM marker.
                string dt = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                sw.WriteLine(dt + ": " + str);
                sw.Close();
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Converts a stored date string, dropping any time part, and returns false only when every
        /// attempt fails. The en-US conversion is tried first, then the current culture, then the
        /// fixed formats in order. For text that reads both as month/day and as day/month, the
        /// month/day reading wins.
        /// </summary>
        public bool ParseRequestDate(string pcDateTime, out DateTime dateTimeOut)
        {
            CultureInfo enUS = new CultureInfo("en-US");

            string pcDateTimeTmp = pcDateTime;
            // With a time present, the text is cut before the time. For "m/d/yyyy h:mm:ss AM" the
            // last space follows the first colon, so the marker is cut first and then the time,
            // leaving "m/d/yyyy". Without a marker, a single cut suffices.
            if (pcDateTimeTmp.IndexOf(":") >= 0)
            {
                try
                {
                    int firstIndex = pcDateTimeTmp.IndexOf(":");
                    int lastIndex = pcDateTimeTmp.LastIndexOf(" ");
                    if (lastIndex > firstIndex)
                    {
                        pcDateTimeTmp = pcDateTimeTmp.Substring(0, lastIndex);
                        lastIndex = pcDateTimeTmp.LastIndexOf(" ");
                    }
                    // With a colon but no space, lastIndex is -1 and Substring throws. The catch
                    // then restores the original text.
                    pcDateTimeTmp = pcDateTimeTmp.Substring(0, lastIndex);
                }
                catch (Exception)
                {
                    pcDateTimeTmp = pcDateTime;
                }
            }

            try
            {
                IFormatProvider culUS = new System.Globalization.CultureInfo("en-US", true);
               dateTimeOut = Convert.ToDateTime(pcDateTimeTmp, culUS);
                return true;
            }
            catch (Exception)
            {
                // Retried in the machine's current culture before the fixed formats.
                if (DateTime.TryParse(pcDateTimeTmp, out dateTimeOut))
                {
                    return true;
                }
                else
                    if (DateTime.TryParseExact(pcDateTimeTmp, "MM/dd/yyyy", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        // format culured US, MM/dd/yyyy
                        return true;
                    }
                    else if (DateTime.TryParseExact(pcDateTimeTmp, "dd/MM/yyyy", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        // format culture dd/mm/yyyy
                        return true;
                    }
                    else if (DateTime.TryParseExact(pcDateTimeTmp, "dd/M/yyyy", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        return true;
                    }
                    else if (DateTime.TryParseExact(pcDateTimeTmp, "yyyy-MM-dd", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        return true;
                    }
                    else if (DateTime.TryParseExact(pcDateTimeTmp, "yyyy-dd-MM", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        return true;
                    }
                    else if (DateTime.TryParseExact(pcDateTimeTmp, "dd-MM-yyyy", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        return true;
                    }
                    else if (DateTime.TryParseExact(pcDateTimeTmp, "MM-dd-yyyy", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        return true;
                    }
                    else if (DateTime.TryParseExact(pcDateTimeTmp, "dd MMMM yyyy", enUS, DateTimeStyles.None, out dateTimeOut))
                    {
                        return true;
                    }

                    else
                    {
                        // The failure is logged, and the SD and ED readers fall back to their own
                        // conversions.
                        PrintLog("Cannot parse: " + pcDateTimeTmp);
                        return false;
                    }
            }
        }
        /// <summary>
        /// Parses the security record. Five fields are needed: AN when its value contains the
        /// license name, plus NDC, NRC, SN and LUP. Unparsable counters are set to their allowed
        /// limits, leaving nothing to use. An unparsable LUP date throws from Convert.ToDateTime to
        /// the caller.
        /// </summary>
        private bool ReadSecurityKey()
        {
            if (m_USBDongleLicense)
            {
                return true;
            }

            string ldata = "";
            if (!RegistryReadHelper(APP_SECURITY_KEY, ref ldata))
            {
                return false;
            }

            string[] lics = ldata.Split(new char[] { ',' });
            int count = 0;
            for (int i = 0; i < lics.Length; i++)
            {
                String[] it = lics[i].Split(new char[] { ':' });
                if (it.Length < 2)
                {
                    continue;
                }
                else if (it[0].StartsWith("AN"))
                {
                    // Unlike ReadLicenseKey, this uses Contains instead of equality, so an AN
                    // value that includes the name also counts.
                    if (it[1].Contains(m_AppLicenseName))
                        count++;
                }
                else if (it[0].StartsWith("NDC"))
                {
                    if (!int.TryParse(it[1], out m_NumberOfDaysCompleted))
                    {
                        m_NumberOfDaysCompleted = m_NumberOfDaysAllowed;
                    }
                    count++;
                }
                else if (it[0].StartsWith("NRC"))
                {
                    if (!int.TryParse(it[1], out m_NumberOfRunsCompleted))
                    {
                        m_NumberOfRunsCompleted = m_NumberOfRunsAllowed;
                    }
                    count++;
                }
                else if (it[0].StartsWith("SN"))
                {
                    if (!int.TryParse(it[1], out m_SerialNumber))
                    {
                        m_SerialNumber = 0;
                    }
                    count++;
                }
                else if (it[0].StartsWith("LUP"))
                {
                    IFormatProvider format = new CultureInfo("en-US", true);
                    m_LastUpdatedDate = Convert.ToDateTime((it[1]), format);
                    count++;
                }
                else
                {
                    // Any other field with a value resets the last-update date to now. Records
                    // written by UpdateSecurityKey contain no such field.
                    m_LastUpdatedDate = DateTime.Now;
                }

            }

            if (count < 5)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Re-checks the loaded state and rewrites both records. The dongle path reports PERM with
        /// no registry access. Any type whose name contains PERM is rewritten unchanged. For other
        /// types, a last-update date after now expires the license. DEMO, EVAL and SUBSCRIPTION
        /// also expire past the end date, after more whole days than allowed, or when a run limit
        /// is reached, and each cause is logged. The return value is the write result, not
        /// validity, so read License afterwards.
        /// </summary>
        public bool ValidateLicense()
        {
            if (m_USBDongleLicense)
            {
                m_License = LicenseType.PERM;
                return true;
            }

            if (m_License == LicenseType.PERM)
            {
                return(UpdateAllRegistry());
            }
            else if (m_License == LicenseType.PERM_DEVELOPER)
            {
                return (UpdateAllRegistry());
            }

            else if (m_License.ToString().Contains("PERM"))
            {
                return (UpdateAllRegistry());
            }
            else
            {
                if (m_LastUpdatedDate > DateTime.Now)
                {
                    m_License = LicenseType.EXPIRED;
                    PrintLog("Expired : m_LastUpdatedDate > DateTime.Now: " + m_LastUpdatedDate.ToString() + ", " + DateTime.Now.ToString());
                }
                if ((m_License == LicenseType.DEMO) || (m_License == LicenseType.EVAL) || 
                    (m_License == LicenseType.SUBSCRIPTION))
                {
                    if (DateTime.Today > m_EndDate)
                    {
                        m_License = LicenseType.EXPIRED;
                        PrintLog("Expired : DateTime.Today > m_EndDate: " + DateTime.Today.ToString() + ", " + m_EndDate.ToString());
                    }
                    TimeSpan ts = DateTime.Today - m_StartDate;
                    // Example: with 10 days allowed, on the 10th day after the start ts.Days is
                    // 10, which is not above 10, so the license passes. The 11th day expires it.
                    if (ts.Days > m_NumberOfDaysAllowed)
                    {
                        m_License = LicenseType.EXPIRED;
                        PrintLog("Expired : ts.Days > m_NumberOfDaysAllowed: " + ts.Days.ToString() + ", " + m_NumberOfDaysAllowed.ToString());
                    }
                    // -1 skips the run check, matching ConsumeTrialAndCheckLicense.
                    if (m_NumberOfRunsAllowed != -1 && m_NumberOfRunsAllowed <= m_NumberOfRunsCompleted)
                    {
                        m_License = LicenseType.EXPIRED;
                        PrintLog("Expired : m_NumberOfRunsAllowed <= m_NumberOfRunsCompleted: " + m_NumberOfRunsAllowed.ToString() + ", " + m_NumberOfRunsCompleted.ToString());
                    }
                }
                return (UpdateAllRegistry());
            }
        }

        public LicenseLock LicenseLockType
        {
            get { return m_LicenseLock; }
            // Setting USB also turns on the dongle flag, after which registry reads and writes are
            // skipped. Setting another lock does not turn the flag off.
            set 
            { 
                m_LicenseLock = value; 
                if (m_LicenseLock == LicenseLock.USB)
                {
                    m_USBDongleLicense = true;
                }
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
                // Goes negative once days completed exceeds the allowed count. Days completed is
                // refreshed only by a security write or read.
                return m_NumberOfDaysAllowed - m_NumberOfDaysCompleted;
            }
        }

        public int NumberOfTrialsLeft
        {
            get
            {
                // Also goes negative once runs pass the limit. With -1 (no limit) it gives -1
                // minus the runs completed.
                return m_NumberOfRunsAllowed - m_NumberOfRunsCompleted;
            }
        }

        /// <summary>
        /// Encrypts UTF-8 text with TripleDES in ECB mode with PKCS7 padding and returns Base64.
        /// With hashing, the key is the 16-byte MD5 of the key text, which TripleDES accepts as a
        /// two-part key. Without hashing, the UTF-8 key bytes must be a valid TripleDES key length
        /// or the Key setter throws. Equal inputs give equal outputs, which RegistryUpdateHelper
        /// relies on to detect an unchanged record.
        /// </summary>
        private string Encrypt(string ToEncrypt, bool useHasing, string Key)
        {
            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(ToEncrypt);

            if (useHasing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(Key));
                hashmd5.Clear();
            }
            else
            {
                keyArray = UTF8Encoding.UTF8.GetBytes(Key);
            }
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Inverse of Encrypt. Text that is not Base64 fails in FromBase64String before any key is
        /// built. A wrong key or damaged ciphertext normally fails the padding check, and that
        /// exception is thrown on to the caller.
        /// </summary>
        private string Decrypt(string cypherString, bool useHasing, string key)
        {
            byte[] keyArray;
            byte[] toDecryptArray = Convert.FromBase64String(cypherString);

            if (useHasing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
            {
                keyArray = UTF8Encoding.UTF8.GetBytes(key);
            }
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            try
            {
                byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0,toDecryptArray.Length);
                tdes.Clear();
                return UTF8Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Applies an encrypted activation key. The key decrypts with LICENSE_DN_ENCRIPTION into
        /// comma-separated name:value fields matched by substring, so the order of the checks
        /// decides which branch a field name takes. The new state is applied only when its SN is
        /// strictly greater than the stored serial. It then resets the counters, starts the period
        /// now and calls ValidateLicense, which rewrites both records under the AN name from the
        /// key.
        /// </summary>
        public string ActivateLicense(string activationKey)
        {
            if (m_USBDongleLicense)
            {
                // Messages concatenate m_AppDisplayName directly, so an unset display name appears
                // as empty text.
                return (m_AppDisplayName + ": USB Dongle License");
            }

            string actDecrypt = "";
            actDecrypt = Decrypt(activationKey, true, LICENSE_DN_ENCRIPTION);
            string[] actKeys = actDecrypt.Split(new char[] { ',' });

            string appName = "";
            int licSrNum = 0;
            LicenseLock licLock = LicenseLock.SYSTEM;
            LicenseType licType = LicenseType.EXPIRED;
            int demoDays = 0;
            int demoRuns = 0;
            DateTime endDate = DateTime.Now;
            int licSrvID = 0;
            // Fields absent from the key keep these defaults: EXPIRED, SYSTEM lock, zero limits
            // and serial, and an end date of now.
            for (int i = 0; i < actKeys.Length; i++)
            {
                String[] it = actKeys[i].Split(new char[] { ':' });
                if (it.Length < 2)
                {
                    continue;
                }
                else if (it[0].Contains("AN"))
                {
                    appName = it[1];
                }
                else if (it[0].Contains("SN"))
                {
                    int.TryParse(it[1], out licSrNum);
                }
                else if (it[0].Contains("LKT"))
                {
                    if (it[1].Contains(LicenseLock.SYSTEM.ToString()))
                    {
                        licLock = LicenseLock.SYSTEM;
                    }
                    else if (it[1].Contains(LicenseLock.INST.ToString()))
                    {
                        licLock = LicenseLock.INST;
                    }
                    else if (it[1].Contains(LicenseLock.USB.ToString()))
                    {
                        licLock = LicenseLock.USB;
                    }
                    else if (it[1].Contains(LicenseLock.VOLATILE.ToString()))
                    {
                        licLock = LicenseLock.VOLATILE;
                    }
                    else
                    {
                        licLock = LicenseLock.SYSTEM;
                    }
                }
                else if (it[0].Contains("LCT"))
                {
                    // DEMO and PERM are compared exactly because DEMO_DEVELOPER and PERM_DEVELOPER
                    // contain them. The other names are matched by substring, and an unknown name
                    // becomes EXPIRED.
                    if (it[1] == LicenseType.DEMO.ToString())
                    {
                        licType = LicenseType.DEMO;
                    }
                    else if (it[1].Contains(LicenseType.EVAL.ToString()))
                    {
                        licType = LicenseType.EVAL;
                    }
                    else if (it[1].Contains(LicenseType.EXPIRED.ToString()))
                    {
                        licType = LicenseType.EXPIRED;
                    }
                    else if (it[1] == LicenseType.PERM.ToString())
                    {
                        licType = LicenseType.PERM;
                    }
                    else if (it[1] == LicenseType.PERM_DEVELOPER.ToString())
                    {
                        licType = LicenseType.PERM_DEVELOPER;
                    }
                    else if (it[1].Contains(LicenseType.DEMO_DEVELOPER.ToString()))
                    {
                        licType = LicenseType.DEMO_DEVELOPER;
                    }
                    else
                    {
                        licType = LicenseType.EXPIRED;
                    }
                }
                else if (it[0].Contains("LD"))
                {
                    int.TryParse(it[1], out demoDays);
                }
                else if (it[0].Contains("LR"))
                {
                    int.TryParse(it[1], out demoRuns);
                }
      
                else if (it[0].Contains("ED"))
                {
                    IFormatProvider format = new CultureInfo("en-US", true);
                    // en-US is tried first, then en-IN. Failing both throws before any field is
                    // assigned, so the stored state is left unchanged.
                    if (!DateTime.TryParse(it[1], format, DateTimeStyles.None, out endDate))
                    {
                        format = new CultureInfo("en-IN", true);
                        if (!DateTime.TryParse(it[1], format, DateTimeStyles.None, out endDate))
                        {
                            throw new Exception("Invalid DateTime format passed in Activation key");
                        }
                    }
                }
                else if (it[0].Contains("SID"))
                {
                    int.TryParse(it[1], out licSrvID);
                }
            }

            // Example: with a stored serial of 3, a key with SN 4 is applied, while keys with SN 3
            // or lower return Invalid License.
            if (licSrNum > m_SerialNumber)
            {
                m_AppLicenseName = appName.Trim();
                m_NumberOfDaysAllowed = demoDays;
                m_NumberOfRunsAllowed = demoRuns;
                m_NumberOfDaysCompleted = 0;
                m_NumberOfRunsCompleted = 0;
                m_EndDate = endDate;
                // Now rather than Today, so the period starts with a time of day until a reload
                // stores only the date.
                m_StartDate = DateTime.Now;
                m_LicenseLock = licLock;
                m_License = licType;
                m_SerialNumber = licSrNum;
                m_ServerID = licSrvID;

                // Set to now so that ValidateLicense's last-update check does not act on a later
                // date left from the old record.
                m_LastUpdatedDate = DateTime.Now;

                // ValidateLicense may still mark the new state EXPIRED, for example when the end
                // date has already passed. It returns true anyway, so the message then reports
                // that type.
                if (ValidateLicense())
                {
                    return (m_AppDisplayName + ": Updated to " + BRIVATRALicenseManager.GetLicenseTypeString(m_License));
                }
                else
                    return (m_AppDisplayName + " : Not updated");
            }
            else
            {
                return (m_AppDisplayName + " : Invalid License");
            }
        }

        /// <summary>
        /// Plain-text summary of name, type name and serial in the same key:value form as the
        /// records. It is not encrypted.
        /// </summary>
        public string GetKey()
        {
            string key = "AN:" + m_AppLicenseName;
            key = key + ",LIC:" + m_License.ToString();
            key = key + ",SN:" + m_SerialNumber.ToString();
            return key;
        }

    };

}
