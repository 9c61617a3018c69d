/*
 * Builds and keeps the list of application licences for this machine, a machine ID and a "licensed
 * to" name, and decides the licence state of each host module. Initialize must run first: it reads
 * the stored owner name, loads licence names from encrypted registry value names, merges licences
 * read from a USB dongle through CL32.DLL, drops entries that share a display name, and then sets
 * each module's state through GetLicenseStatus. GetSystemID and GetSystemKey turn the current list
 * into an encrypted outgoing string. ActivateLicense takes an encrypted reply, checks it against
 * this machine's ID, saves the owner name and activates each licence entry. All strings use the
 * same 3DES-over-Base64 scheme, with a separate key for the registry, outgoing and incoming data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;


using System.Runtime.InteropServices;
using System.Management;


namespace AppFrameWork
{
    public class BRIVATRALicenseManager
    {
        /// <summary>
        /// Native functions of the dongle library. The DLL is only loaded on the first call, so a
        /// machine without it gets an exception at that call; Initialize catches this for cl_login
        /// and treats it as "no dongle".
        /// </summary>
        const string dll_COPYLOCK = "CL32.DLL";

        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_login(String name);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_get_model([MarshalAs(UnmanagedType.LPArray)] byte[] dModel);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_lock_ok();
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_get_id([MarshalAs(UnmanagedType.LPArray)] byte[] dID, String rPass);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_get_batch([MarshalAs(UnmanagedType.LPArray)] byte[] dBatch, String rPass);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_set_sign(String dSign, String wPass);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_get_sign([MarshalAs(UnmanagedType.LPArray)] byte[] dSign, String rPass);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_set_osign(String dSign, String wPass);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_get_osign([MarshalAs(UnmanagedType.LPArray)] byte[] dSign, String rPass);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_write_block(String dBuf, String wPass, Int32 BlockNo, Int32 StPos, Int32 Count);
        /// <summary>
        /// Fills the caller's byte array with Count bytes from block BlockNo, starting at StPos;
        /// the array must be at least Count bytes long.
        /// </summary>
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_read_block([MarshalAs(UnmanagedType.LPArray)] byte[] dBuf, String rPass, Int32 BlockNo, Int32 StPos, Int32 Count);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_write_word(Int32 dWord, String wPass, Int32 BlockNo, Int32 StPos);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_read_word(ref Int32 dWord, String rPass, Int32 BlockNo, Int32 StPos);
        [DllImport(dll_COPYLOCK)]
        public static extern Int32 cl_logout();

        //An array of application information needed to update the license
        private string m_BoardID;
        /// <summary>
        /// Set to "Not Available" by the constructor, replaced by ReadSysInfo from the registry,
        /// and by ActivateLicense from the LICTO field of a key.
        /// </summary>
        private string m_LicensedTo;
        /// <summary>
        /// Filled by Initialize, GetModuleDisplayNameAndUpdate and ActivateLicense. Initialize
        /// replaces the list object during de-duplication, so references taken earlier point to the
        /// old list.
        /// </summary>
        private List<AppLicense> m_AppLicenseList;
        /// <summary>
        /// The list object the host passes to Initialize, not a copy, so the License values written
        /// here show up in the host's list.
        /// </summary>
        private List<ModuleInfo> m_AppModuleInfo;

        /// <summary>
        /// Registry paths under HKEY_CURRENT_USER. Data is stored in the value names ("AppX" plus
        /// Base64 ciphertext) and each value's data is just 0. CreateSubKey is used before reading,
        /// so a missing key is created and simply has no names.
        /// </summary>
        private const string APP_LICENSE_KEY = @"SOFTWARE\CLASSES\.gazw1\OpenWithProgids";
        private const string APP_SECURITY_KEY = @"SOFTWARE\CLASSES\.lak9\OpenWithProgids";
        private const string APP_SYSINFO_KEY = @"SOFTWARE\CLASSES\.jqr1\OpenWithProgids";

        /// <summary>
        /// Keys for the three encryption uses: registry value names, strings built for upload
        /// (GetSystemID, GetSystemKey), and activation keys coming back (ActivateLicense).
        /// </summary>
        private const string REGISTRY_ENCRIPTION = "REGISTRY_KEY_PLACEHOLDER";
        private const string LICENSE_UP_ENCRIPTION = "LICENSE_UP_KEY_PLACEHOLDER";
        private const string LICENSE_DN_ENCRIPTION = "LICENSE_DN_KEY_PLACEHOLDER";

        
        /// <summary>
        /// Owner name shown by the licence screens. It is only correct after ReadSysInfo or
        /// ActivateLicense has run.
        /// </summary>
        public string LicensedTo
        {
            get { return m_LicensedTo; }
        }

        // The first manager made (the host's) is the one the licence screens read.
        public static BRIVATRALicenseManager Instance { get; private set; }

        /// <summary>
        /// The live list, not a copy; callers that change it change the manager's state.
        /// </summary>
        public List<AppLicense> AppLicenseList
        {
            get { return m_AppLicenseList; }  
        }

        /// <summary>
        /// Returns a display label that starts with a space, e.g. LicenseType.PERM gives "
        /// Permanent". Any value outside the enum gives " Unknown". The starting value " Demo " is
        /// replaced on every path.
        /// </summary>
        public static string GetLicenseTypeString(LicenseType objLicenseType)
        {
            string str = " Demo ";
            switch (objLicenseType)
            {
                case LicenseType.DEMO:
                    str = " Demo";
                    break;
                case LicenseType.DEMO_DEVELOPER:
                    str = " Demo Developer";
                    break;
                case LicenseType.EXPIRED:
                    str = " Expired";
                    break;
                case LicenseType.PERM:
                    str = " Permanent";
                    break;
                case LicenseType.EVAL:
                    str = " Evaluation";
                    break;
                case LicenseType.PERM_DEVELOPER:
                    str = " Permanent Developer";
                    break;
                case LicenseType.SUBSCRIPTION:
                    str = " Subscription";
                    break;
                default:
                    str = " Unknown";
                    break;

            }
            return str;
        }

        /// <summary>
        /// Reads the machine ID right away through WMI, so creating the object costs a WMI query.
        /// Instance is only set if it is still null, so later managers never replace the first one.
        /// </summary>
        public BRIVATRALicenseManager()
        {
            m_AppLicenseList = new List<AppLicense>();
            m_AppModuleInfo = new List<ModuleInfo>();
            m_BoardID = GetBoardID();
            m_LicensedTo = "Not Available";
            if (Instance == null)
                Instance = this;
            
        }

        /// <summary>
        /// Returns the ID cached at construction, or the one refreshed by ActivateLicense; it does
        /// not query the hardware again.
        /// </summary>
        public string GetBoardId()
        {
            return m_BoardID;
        }

        /// <summary>
        /// Machine ID is the baseboard serial number followed directly by the processor ID,
        /// trimmed. For example "AB12.3" + "BFEB" becomes "AB12_3BFEB". '#', ',' and '.' become
        /// '_', so the ID cannot contain the "##" marker or the ',' separator used in the licence
        /// strings. Any exception makes the ID "ERROR".
        /// </summary>
        private string GetBoardID()
        {
            //Returns the serial number - mother_board and processor
            string str = "";
            try
            {
                str += RunQuery("BaseBoard", "SerialNumber");
                str += RunQuery("Processor", "ProcessorId");

                str = str.Trim();
                str = str.Replace('#', '_');
                str = str.Replace(',', '_');
                str = str.Replace('.', '_');
            }
            catch (Exception)
            {
                str = "ERROR";
            }
            return str;
        }

        /// <summary>
        /// Queries every instance of the WMI class Win32_&lt;TableName&gt; and returns the named
        /// property of the first instance that reads without throwing. A null property throws on
        /// ToString, is skipped, and the next instance is tried. With no usable instance it returns
        /// "". Errors from the query itself are rethrown and become "ERROR" in GetBoardID.
        /// </summary>
        private string RunQuery(string TableName, string MethodName)
        {
            string MyStringHolder = "";
            try
            {
                ManagementObjectSearcher MOS = new ManagementObjectSearcher("Select * from Win32_" + TableName);
                foreach (ManagementObject getserial in MOS.Get())
                {
                    try
                    {
                        String ClassPath = getserial.Path.ToString();
                        PropertyDataCollection moProperties = getserial.Properties;
                        return getserial[MethodName].ToString();
                    }
                    catch (Exception)
                    {
                    }

                }
            }
            catch
            {
                throw;
            }
            return MyStringHolder;
        }


        /// <summary>
        /// Sets License on the module whose AppLicenseName equals moduleLicenseName, using every
        /// licence entry whose name contains it as a substring. With no required-licence groups,
        /// the entry's own state is used, or EXPIRED if it does not validate.
        /// </summary>
        public void GetLicenseStatus(string moduleLicenseName)
        {
            ModuleInfo mInfo = null;
            //Get the module info
            for (int i = 0; i < m_AppModuleInfo.Count; i++)
            {
                if (m_AppModuleInfo[i].AppLicenseName == moduleLicenseName)
                {
                    mInfo = m_AppModuleInfo[i];
                    break;
                }
            }
            // Substring match, so several entries can apply; each one rewrites mInfo.License and
            // the last one wins.
            for (int j = 0; j < m_AppLicenseList.Count; j++)
            {
                if (m_AppLicenseList[j].AppLicenseName.Contains(moduleLicenseName))
                {
                    bool singleModuleAccess = false;
                    if (mInfo.RequiredLicenseNames == null)
                    {
                        singleModuleAccess = true;
                    }
                    if (!singleModuleAccess)
                    {
                        if (mInfo.RequiredLicenseNames.Count == 0)
                        {
                            singleModuleAccess = true;
                        }
                    }
                    if (singleModuleAccess)
                    {
                        if (m_AppLicenseList[j].ValidateLicense())
                        {
                            mInfo.License = m_AppLicenseList[j].License;
                        }
                        else
                        {
                            mInfo.License = LicenseType.EXPIRED;
                        }

                    }
                    else
                    {
                        //Here we can have license dependency or multiple license dependency.  If at least one license exists then we will give a full access.
                        List<LicenseType> isRequiredAccessAvailable = new List<LicenseType>();
                        for (int mAccessIndex = 0; mAccessIndex < mInfo.RequiredLicenseNames.Count; mAccessIndex++)
                        {
                            List<string> thisAccessReq = mInfo.RequiredLicenseNames[mAccessIndex];
                            isRequiredAccessAvailable.Add(LicenseType.EXPIRED);
                            if (thisAccessReq != null)
                            {
                                if (thisAccessReq.Count > 0)
                                {
                                    List<LicenseType> licState = new List<LicenseType>();
                                    // One state per required name, EXPIRED by default. Every entry
                                    // with that exact name is checked: a valid one copies its
                                    // state, and the first invalid one forces EXPIRED and stops
                                    // the search.
                                    for (int llAccessCount = 0; llAccessCount < thisAccessReq.Count; llAccessCount++)
                                    {
                                        licState.Add(LicenseType.EXPIRED);
                                        foreach (AppLicense appL in m_AppLicenseList)
                                        {
                                            if (appL.AppLicenseName == thisAccessReq[llAccessCount])
                                            {
                                                if (appL.ValidateLicense())
                                                {
                                                    licState[llAccessCount] = appL.License;
                                                }
                                                else
                                                {
                                                    licState[llAccessCount] = LicenseType.EXPIRED;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Rules applied in order: a developer state is taken, then
                                    // DEMO if any DEMO (EXPIRED if any member expired), then
                                    // SUBSCRIPTION in the same way, and all-PERM wins outright.
                                    // Example: [PERM, DEMO] gives DEMO; [PERM, EXPIRED] stays
                                    // EXPIRED; [DEMO, SUBSCRIPTION] ends as SUBSCRIPTION.
                                    int permCount = 0;
                                    int demoCount = 0;
                                    int evalCount = 0;
                                    int noCount = 0;
                                    int subscription = 0;
                                    mInfo.License = LicenseType.EXPIRED;
                                    for (int lCount = 0; lCount < licState.Count; lCount++)
                                    {
                                        if (licState[lCount] == LicenseType.PERM_DEVELOPER || licState[lCount] == LicenseType.DEMO_DEVELOPER)
                                        {
                                            mInfo.License = licState[lCount];
                                        }
                                        if (licState[lCount] == LicenseType.PERM)
                                        {
                                            permCount++;
                                        }
                                        if (licState[lCount] == LicenseType.DEMO)
                                        {
                                            demoCount++;
                                        }
                                        if (licState[lCount] == LicenseType.EVAL)
                                        {
                                            evalCount++;
                                        }
                                        if (licState[lCount] == LicenseType.EXPIRED)
                                        {
                                            noCount++;
                                        }
                                        if (licState[lCount] == LicenseType.SUBSCRIPTION)
                                        {
                                            subscription++;
                                        }
                                    }
                                    // This all-PERM check also runs before the DEMO and
                                    // SUBSCRIPTION rules, so the result is the same as the later
                                    // check at 312.
                                    if (permCount != 0)
                                    {
                                        if (permCount == licState.Count)
                                        {
                                            mInfo.License = LicenseType.PERM;
                                            return;
                                        }
                                    }
                                    if (demoCount != 0)
                                    {
                                        if (noCount > 0)
                                        {
                                            mInfo.License = LicenseType.EXPIRED;
                                        }
                                        else
                                        {
                                            mInfo.License = LicenseType.DEMO;
                                        }
                                    }
                                    if (subscription != 0)
                                    {
                                        if (noCount > 0)
                                        {
                                            mInfo.License = LicenseType.EXPIRED;
                                        }
                                        else
                                        {
                                            mInfo.License = LicenseType.SUBSCRIPTION;
                                        }
                                    }
                                    if (permCount != 0)
                                    {
                                        if (permCount == licState.Count)
                                        {
                                            mInfo.License = LicenseType.PERM;
                                            return;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Must be called before the other members give useful results. It keeps the caller's
        /// module list and updates its License values directly. It returns true on every path that
        /// finishes; a registry, decryption or dongle read error throws instead.
        /// </summary>
        public bool Initialize(ref List<ModuleInfo> mInfo)
        {
            m_AppModuleInfo = mInfo;
            // Loads the owner name first, and creates an empty owner record if none exists yet.
            ReadSysInfo();
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(APP_LICENSE_KEY);
            string[] regValueNames = regKey.GetValueNames();
            regKey.Close();
            for (int i = 0; i < regValueNames.Length; i++)
            {
                string aKey = regValueNames[i].Trim();
                // A usable name is "AppX" plus Base64 text that decrypts to "AN:<name>,..." with
                // at least three comma-separated fields. <name> must be longer than two
                // characters. Other names are skipped, but a Base64 error in Decrypt is not caught
                // here.
                if (aKey.StartsWith("AppX"))
                {
                    string kStr = aKey.Remove(0, 4);
                    string decStr = Decrypt(kStr, true, REGISTRY_ENCRIPTION);
                    if (decStr.StartsWith("AN:"))
                    {
                        string[] tokenParts = decStr.Split(new char[] { ',' });
                        if (tokenParts.Length < 3)
                        {
                            continue;
                        }
                        string name = tokenParts[0].Remove(0, 3);
                        if (name.Length > 2)
                        {
                            AppLicense lic = new AppLicense(m_BoardID, name);
                            lic.AppDisplayName = name;
                            m_AppLicenseList.Add(lic);
                        }
                    }
                }
            }
            
            // cl_login returns 1 when the dongle session opens. If the native call throws (for
            // example because the DLL is missing), dongleRead stays 0, so the message logs 0 and
            // the dongle branch is skipped.
            int dongleRead = 0;
            try
            {
                dongleRead = cl_login("DONGLE_LOGIN_PLACEHOLDER");
            }
            catch (System.Exception )
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "No License Dongle found - " + dongleRead);
            }
            if (dongleRead == 1)
            {
                // Reads 100 bytes from block 1, offset 1, with the read password. All 100 bytes
                // are decoded as ASCII, so any zero bytes left in the buffer stay in the string.
                // The result is split on ',' into licence pieces.
                byte[] buffer = new byte[100];
                string badge = "";
                string NetLicStat = "DONGLE_READ_PASSWORD_PLACEHOLDER";
                int NBlock = 1;
                int StartPos = 1;
                int NByt = 100;
                dongleRead = cl_read_block(buffer, NetLicStat, NBlock, StartPos, NByt);
                badge = System.Text.Encoding.ASCII.GetString(buffer, 0, 100);

                string[] dongleLicenses = badge.Split(new char[] { ',' });
                if (!(dongleLicenses.Length < 1))
                {
                    // Stops one piece short, so the text after the last comma, such as zero-byte
                    // padding, is never handled.
                    for (int i = 0; i < dongleLicenses.Length - 1; i++)
                    {
                        //Check for expiration date
                        string[] dongleLine = dongleLicenses[i].Split(new char[] { ';' });
                        if (dongleLine.Length > 1)
                        {
                            for (int k = 0; k < dongleLine.Length; k++)
                            {
                                if (dongleLine[k].Contains("EXP:"))
                                {
                                    try
                                    {
                                        string expirationDate = dongleLine[k].Substring(4);
                                        System.DateTime dateTimeVar = Convert.ToDateTime(expirationDate);
                                        LicenseType licenseTypeVar = LicenseType.EXPIRED;
                                        if (dateTimeVar > System.DateTime.Now)
                                        {
                                            licenseTypeVar = LicenseType.DEMO;
                                        }
                                        AppLicense lic = new AppLicense(m_BoardID, dongleLine[0].Replace("-","_"), LicenseLock.USB, licenseTypeVar, dateTimeVar, dateTimeVar.Subtract(System.DateTime.Now).Days);
                                        lic.AppDisplayName = dongleLine[0].Replace("-", "_");
                                        m_AppLicenseList.Add(lic);
                                    }
                                    catch (System.Exception )
                                    {
                                    }
                                    // Only the first "EXP:" field is used. A date that cannot be
                                    // parsed drops this piece without a message.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A piece with no ';' is either a bare licence name or an "EXP:date"
                            // piece. Substring(4) assumes the piece starts with "EXP:".
                            bool isExpired = false;
                            if (dongleLicenses[i].Contains("EXP:"))
                            {
                                try
                                {
                                    string expirationDate = dongleLicenses[i].Substring(4);
                                    // The date is parsed with the current culture, unlike the
                                    // en-US parse used below for BRIVATRA-ALL.
                                    DateTime susDatetempVar = DateTime.Parse(expirationDate);
                                    System.DateTime dateTimeVar = Convert.ToDateTime(expirationDate);

                                    if (dateTimeVar < System.DateTime.Now)
                                    {
                                        isExpired = true;
                                    }
                                }
                                catch (System.Exception )
                                {
                                    // This break leaves the whole dongle loop, not just this
                                    // piece, so any pieces after an unreadable date are ignored.
                                    break;
                                }
                            }
                            // For BRIVATRA-ALL the pieces after it are scanned for the first
                            // "EXP:" date (parsed as en-US). If that date has passed, a message
                            // box is shown and the index stays past the scanned pieces, so nothing
                            // is granted. Otherwise i goes back to the ALL piece and it is applied
                            // below.
                            if (dongleLicenses[i].Contains("BRIVATRA-ALL"))
                            {
                                int indexIs = i;
                                i++;
                                for (; i < dongleLicenses.Length - 1; i++)
                                {
                                    if (dongleLicenses[i].Contains("EXP:"))
                                    {
                                        string expirationDate = dongleLicenses[i].Substring(4);
                                        IFormatProvider culture = new System.Globalization.CultureInfo("en-US", true);
                                        System.DateTime dateTimeVar = Convert.ToDateTime(expirationDate, culture);

                                        if (dateTimeVar < System.DateTime.Now)
                                        {
                                            isExpired = true;
                                            MessageBox.Show("USB License Expired, \nContact Bluestone Test Systems for License renewal.", "BRIVATRA Automated Software Applications", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        }
                                        break;
                                    }
                                }
                                if (!isExpired)
                                {
                                    i = indexIs;
                                }
                            }

                            // Example: pieces "BRIVATRA-ALL", "EXP:12/31/2030" with a future date:
                            // i returns to 0 and BRIVATRA-ALL is passed on, which sets every
                            // module and licence entry to PERM.
                            if (!isExpired)
                            {
                                string displayName = GetModuleDisplayNameAndUpdate(ref mInfo, dongleLicenses[i]);
                                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, displayName + ": Updated USB License");
                            }
                        }
                    }
                }
            }
            else
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "No License Dongle found - " + dongleRead);
            }
            //Remove the DemoX duplicates
            List<AppLicense> appLL = new List<AppLicense>();
            for (int i = 0; i < m_AppLicenseList.Count; i++)
            {
                bool isDuplicate = false;
                for (int j = 0; j < m_AppLicenseList.Count; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                        if (m_AppLicenseList[i].AppDisplayName == m_AppLicenseList[j].AppDisplayName)
                        {
                            isDuplicate = true;
                        }
                }
                if (!isDuplicate)
                {
                    appLL.Add(m_AppLicenseList[i]);
                }
            }

            //A list that determines the unused licenses?
            List<int> useLicLast =  new List<int>();
            m_AppLicenseList = appLL;
            for (int i = 0; i < m_AppModuleInfo.Count; i++)
            {
                string mainLicName = m_AppModuleInfo[i].AppLicenseName;
                // The module's licence names, or its own licence name when GetAllLicense returns
                // null or an empty list.
                List<string> combined = m_AppModuleInfo[i].GetAllLicense();
                if (combined == null)
                {
                    combined = new List<string>();
                }
                if (combined.Count == 0)
                {
                    combined.Add(m_AppModuleInfo[i].AppLicenseName);
                }

                for (int j = 0; j < combined.Count; j++)
                {
                    bool exists = false;
                    // Every entry with exactly this name is marked installed and renamed. The
                    // module's License comes from the last matching entry, and GetLicenseStatus at
                    // the end of the module recalculates it.
                    for (int k = 0; k < m_AppLicenseList.Count; k++)
                    {
                        if (m_AppLicenseList[k].AppLicenseName == combined[j])
                        {
                            exists = true;
                            if (!useLicLast.Contains(k))
                            {
                                useLicLast.Add(k);
                            }
                            if (combined[j] == m_AppModuleInfo[i].AppLicenseName)
                            {
                                m_AppLicenseList[k].AppDisplayName = m_AppModuleInfo[i].AppDisplayName;
                            }
                            else
                            {
                                m_AppLicenseList[k].AppDisplayName = combined[j];
                            }
                            m_AppLicenseList[k].IsInstalled = true;
                            if (m_AppLicenseList[k].ValidateLicense())
                            {
                                m_AppModuleInfo[i].License = m_AppLicenseList[k].License;
                            }
                            else
                            {
                                m_AppModuleInfo[i].License = LicenseType.EXPIRED;
                            }
                        }
                    }
                    //A new license is found
                    if (!exists)
                    {
                        AppLicense aLic = new AppLicense( m_BoardID, combined[j]);
                        aLic.ValidateLicense();

                        // Display names of three characters or fewer are replaced by the licence
                        // name.
                        if (!(m_AppModuleInfo[i].AppDisplayName.Length > 3))
                        {
                            m_AppModuleInfo[i].AppDisplayName = m_AppModuleInfo[i].AppLicenseName;
                        }

                        if (combined[j] == m_AppModuleInfo[i].AppLicenseName)
                        {
                            aLic.AppDisplayName = m_AppModuleInfo[i].AppDisplayName;
                        }
                        else
                        {
                            aLic.AppDisplayName = combined[j];
                        }
                        aLic.IsInstalled = true;
                        m_AppLicenseList.Add(aLic);
                    }
                }
                GetLicenseStatus(m_AppModuleInfo[i].AppLicenseName);
            }

            for (int i = 0; i < m_AppLicenseList.Count; i++)
            {
                if (!useLicLast.Contains(i))
                {
                    m_AppLicenseList[i].ValidateLicense();
                }
            }
            return true;
        }

        /// <summary>
        /// Applies one dongle licence name. Modules and entries with that exact name become PERM,
        /// and entries are also marked USB-locked. The name BRIVATRA-ALL matches everything.
        /// Returns the matched module's display name, or the licence name itself if no module
        /// matched.
        /// </summary>
        private string GetModuleDisplayNameAndUpdate(ref List<ModuleInfo> mInfo, string LicenseName)
        {
            string str = LicenseName;
            bool auxFound = false;
            for (int innerLoop = 0; innerLoop < mInfo.Count; innerLoop++)
            {
                if (mInfo[innerLoop].AppLicenseName == LicenseName || LicenseName == "BRIVATRA-ALL")
                {
                    mInfo[innerLoop].License = LicenseType.PERM;
                    str = mInfo[innerLoop].AppDisplayName;
                }
            }
            for (int innerLoop = 0; innerLoop < m_AppLicenseList.Count; innerLoop++)
            {
                if (m_AppLicenseList[innerLoop].AppLicenseName == LicenseName || LicenseName == "BRIVATRA-ALL")
                {
                    m_AppLicenseList[innerLoop].License = LicenseType.PERM;
                    m_AppLicenseList[innerLoop].LicenseLockType = LicenseLock.USB;
                    auxFound = true;
                }

            }
            // Some dongle names are bundles: each one maps to display-name substrings, and every
            // entry whose display name contains one of them becomes PERM and USB-locked.
            // BRIVATRA-AN-ALL matches by several broader substrings instead.
            for (int innerLoop = 0; innerLoop < m_AppLicenseList.Count; innerLoop++)
            {
                List<string> lnAccesNames = new List<string>();
                if (LicenseName == "BRIVATRA-PCIE4-CEM-RXA")
                {
                    lnAccesNames.Add("Anritsu PCIe CEM 4.0 Rx Test");
                    lnAccesNames.Add("Anritsu PCIe CEM 3.0 Rx Test");
                }
                if (LicenseName == "BRIVATRA-PCIE4-BASE-RXA")
                {
                    lnAccesNames.Add("Anritsu PCIe 3.0 Base Rx Test");
                    lnAccesNames.Add("Anritsu PCIe 4.0 Base Rx Test");
                }
                if (LicenseName == "BRIVATRA-PCIE4-RXA")
                {
                    lnAccesNames.Add("Anritsu PCIe CEM 4.0 Rx Test");
                    lnAccesNames.Add("Anritsu PCIe CEM 3.0 Rx Test");
                    lnAccesNames.Add("Anritsu PCIe 3.0 Base Rx Test");
                    lnAccesNames.Add("Anritsu PCIe 4.0 Base Rx Test");
                }
                if (LicenseName == "BRIVATRA-PCIE5-RXA")
                {
                    lnAccesNames.Add("Anritsu PCIe 5.0 Base Rx Test");
                    lnAccesNames.Add("Anritsu PCIe CEM 5.0 Rx Test");
                }
                if (LicenseName == "BRIVATRA-USB32-RXA")
                {
                    lnAccesNames.Add("Anritsu USB 3.1 Rx Test");
                }
                if (LicenseName == "BRIVATRA-SAS3-RXA")
                {
                    lnAccesNames.Add("Anritsu SAS Rx Test");
                }
                if (LicenseName == "Anritsu SAS 12G Rx Test")
                {
                    lnAccesNames.Add("Anritsu SAS Rx Test");
                }
                if (LicenseName == "BRIVATRA-SAS4-RXA")
                {
                    lnAccesNames.Add("Anritsu SAS 4 Rx Test");
                }
                if (LicenseName == "BRIVATRA-SAS34-RXA")
                {
                    lnAccesNames.Add("Anritsu SAS 4 Rx Test");
                    lnAccesNames.Add("Anritsu SAS 12G Rx Test");
                }
                if (lnAccesNames.Count > 0)
                {
                    for (int perLicExp = 0; perLicExp < lnAccesNames.Count; perLicExp++)
                    {
                        if (m_AppLicenseList[innerLoop].AppDisplayName.Contains(lnAccesNames[perLicExp]))
                        {
                            m_AppLicenseList[innerLoop].License = LicenseType.PERM;
                            m_AppLicenseList[innerLoop].LicenseLockType = LicenseLock.USB;
                            auxFound = false;
                        }
                    }
                }
                if (LicenseName == "BRIVATRA-AN-ALL")
                {
                    if (m_AppLicenseList[innerLoop].AppDisplayName.ToUpper().Contains("ANRITSU"))
                    {
                        m_AppLicenseList[innerLoop].License = LicenseType.PERM;
                        m_AppLicenseList[innerLoop].LicenseLockType = LicenseLock.USB;
                        auxFound = false;
                    }
                    if (m_AppLicenseList[innerLoop].AppDisplayName.Contains("Rx Test Solution"))
                    {
                        m_AppLicenseList[innerLoop].License = LicenseType.PERM;
                        m_AppLicenseList[innerLoop].LicenseLockType = LicenseLock.USB;
                        auxFound = false;
                    }
                    if (m_AppLicenseList[innerLoop].AppDisplayName.Contains("Framework Test Solution"))
                    {
                        m_AppLicenseList[innerLoop].License = LicenseType.PERM;
                        m_AppLicenseList[innerLoop].LicenseLockType = LicenseLock.USB;
                        auxFound = false;
                    }
                }
            }
            // auxFound is true only after an exact or ALL entry match at 591. A bundle match in
            // the loop above sets it back to false. Whenever it ends false, a new entry named
            // after the dongle licence is added with the returned display name.
            if (!auxFound) //this means that the current module is not found in m_AppLicenseList, add it to the list
            {
                AppLicense appLic = new AppLicense(true, LicenseName);
                appLic.AppDisplayName = str;
                m_AppLicenseList.Add(appLic);
            }

            return str;
        }

        /// <summary>
        /// String encryption
        /// </summary>
        /// <param name="toEncrypt">String to be encrypted</param>
        /// <param name="useHasing">
        /// true - if you going to use the key as a pass key
        /// false - if you going to decrypt the string later on with the same EncryptionKey
        /// </param>
        /// <returns>Encrypted String</returns> 
        private string Encrypt(string ToEncrypt, bool useHasing, string Key)
        {
            // Turns text into Base64 3DES ciphertext. With hashing, the key is the 16-byte MD5 of
            // the key text, which TripleDES uses as a two-key key. Without hashing, the UTF-8 key
            // bytes must already be a valid 3DES key size, or setting Key throws. ECB with a fixed
            // key gives the same output for the same input every time, and RegistryUpdateHelper
            // depends on that to spot an existing value.
            byte[] keyArray;
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(ToEncrypt);
            if (useHasing)
            {
                //if hasing was used get the hash code with regards to your EncryptionKey
                System.Security.Cryptography.MD5CryptoServiceProvider hashmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Key));
                hashmd5.Clear();
            }
            else
                //if hasing was not implemented get the byte code of the key
                keyArray = System.Text.Encoding.UTF8.GetBytes(Key);
            System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
            //set the secret key for the tripleDES algorithm
            tdes.Key = keyArray;
            //mode of operation. there are other 4 modes. we choose ECB(Electronic code Book)
            tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
            //padding mode(if any extra byte added)
            tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            System.Security.Cryptography.ICryptoTransform cTransform = tdes.CreateEncryptor();
            //transform the specified region of bytes array to resultArray
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            //Release resources held by TripleDes Encryptor
            tdes.Clear();
            //Return the encrypted data into unreadable string format
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Decryption process
        /// </summary>
        /// <param name="cypherString">String to be decrypted</param>
        /// <param name="useHasing">
        /// true - if you going to use the key as a pass key
        /// false - if you going to decrypt the String previously encrypted with the same EncryptionKey</param>
        private string Decrypt(string cypherString, bool useHasing, string key)
        {
            // Reverses Encrypt with the same key handling. Input that is not Base64 throws
            // FormatException before any decryption, and a wrong key or bad padding throws during
            // TransformFinalBlock. Every error reaches the caller.
            byte[] keyArray;
            //get the byte code of the string
            byte[] toEncryptArray = Convert.FromBase64String(cypherString);
            if (useHasing)
            {
                //if hashing was used get the hash code with key
                System.Security.Cryptography.MD5CryptoServiceProvider hashmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
                //if hashing was not implemented get the byte code of the key
                keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
            //set the secret key for the tripleDES algorithm
            tdes.Key = keyArray;
            //mode of operation. there are other 4 modes. we choose ECB(Electronic code Book)
            tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
            //padding mode(if any extra byte added)
            tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            
            System.Security.Cryptography.ICryptoTransform cTransform = tdes.CreateDecryptor();
            try
            {
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                //Release resources held by TripleDes Encryptor                
                tdes.Clear();
                //return the Clear decrypted TEXT
                return System.Text.Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds "BID:&lt;id&gt;" followed by one
        /// ";AN:&lt;name&gt;,LL:&lt;lock&gt;,LT:&lt;state&gt;,SN:&lt;serial&gt;,VER:&lt;version&gt;,INS:&lt;True|False&gt;"
        /// per licence, with enums written as integers, and encrypts it with the upload key.
        /// Example: one entry gives "BID:X;AN:Foo,LL:1,LT:5,SN:7,VER:2,INS:True" before encryption.
        /// </summary>
        public string GetSystemID()
        {
            string sysIDStr = "BID:" + m_BoardID;
            
            for (int i =0; i < m_AppLicenseList.Count; i ++)
            {
                string lic = "AN:" + m_AppLicenseList[i].AppLicenseName +
                    ",LL:" + ((int)m_AppLicenseList[i].LicenseLockType).ToString() +
                    ",LT:" + ((int)m_AppLicenseList[i].License).ToString() +
                    ",SN:" + m_AppLicenseList[i].SerialNumber.ToString() +
                    ",VER:" + m_AppLicenseList[i].LicVersion +
                    ",INS:" +m_AppLicenseList[i].IsInstalled.ToString() ;
                sysIDStr += ";" + lic;
            }
            string sysID = Encrypt(sysIDStr, true, LICENSE_UP_ENCRIPTION);
            return sysID;
        }

        /// <summary>
        /// Returns one message line per licence, each starting with "\n", or a single error text.
        /// The decrypted key must be ';'-separated: parts[0] or the last part contains "##",
        /// parts[1] is "BID..." containing this machine's ID, parts[2] is "LICTO:&lt;owner&gt;".
        /// Licence parts follow, and the last part is not read as a licence.
        /// </summary>
        public string ActivateLicense(string activationKey)
        {
            string retVal = "";
            try
            {
                if (activationKey.Length < 10)
                {
                    return "Not a valid license key (NE0001)";
                }
                string licStr = Decrypt(activationKey, true, LICENSE_DN_ENCRIPTION);

                string[] parts = licStr.Split(new char[] { ';' });
                if (parts.Length <= 2)
                {
                    retVal = "Not a valid license key (E0001)";
                    return retVal;
                }
                if (!parts[parts.Length - 1].Contains("##") && !parts[0].Contains("##"))
                {
                    retVal = "Not a valid license key (E0002)";
                    return retVal;
                }
                //Need to get the current Board ID
                m_BoardID = GetBoardID();
                if (parts[1].StartsWith("BID"))
                {
                    string sName = parts[1];
                    if (!sName.Contains(m_BoardID))
                    {
                        retVal = "Not a valid license key (E0003)";
                        return retVal;
                    }
                }
                else
                {
                    retVal = "Not a valid license key (E0004)";
                    return retVal;
                }
                if (parts[2].StartsWith("LICTO"))
                {
                    // Substring(6) skips "LICTO:", e.g. "LICTO:Lab 3" gives "Lab 3". The owner
                    // name is stored and saved to the registry before any licence is processed, so
                    // it stays changed even if a later part throws.
                    string sName = parts[2].Substring(6);
                    m_LicensedTo = sName;
                }
                else
                {
                    retVal = "Not a valid license key (E0005)";
                    return retVal;
                }
                UpdateSysInfo();


                for (int i = 3; i < parts.Length - 1; i++)
                {
                    string lic = parts[i];
                    bool found = false;
                    for (int j = 0; j < m_AppLicenseList.Count; j++)
                    {
                        // A part matches an entry when it contains "AN:<name>,". The part is
                        // encrypted again with the incoming key because AppLicense.ActivateLicense
                        // takes an encrypted string.
                        if (lic.Contains("AN:" + m_AppLicenseList[j].AppLicenseName + ","))
                        {
                            retVal += "\n" + m_AppLicenseList[j].ActivateLicense(Encrypt(lic, true, LICENSE_DN_ENCRIPTION));
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        // An unmatched part takes its name from the first ':' field whose label
                        // contains "AN". newApp is always true, so every unmatched part adds a new
                        // entry, even one with an empty name.
                        string[] appInfoList = lic.Split(new char[] { ',' });
                        bool newApp = true;
                        string appName = "";
                        for (int j = 0; j < appInfoList.Length; j++)
                        {
                            string[] appInfo = appInfoList[j].Split(new char[] { ':' });
                            if (appInfo.Length < 2)
                            {
                            }
                            else
                            {
                                if (appInfo[0].Contains("AN"))
                                {
                                    appName = appInfo[1];
                                    newApp = true;
                                    break;
                                }
                            }
                        }
                        if (newApp)
                        {
                            AppLicense aLic = new AppLicense(m_BoardID, appName);
                            retVal += "\n" + aLic.ActivateLicense(Encrypt(lic, true, LICENSE_DN_ENCRIPTION));
                            m_AppLicenseList.Add(aLic);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return "Error in intepreting license key";
            }

            return retVal;
        }

        /// <summary>
        /// Opens the licence dialog for this manager; the two flags are passed through to the
        /// dialog unchanged.
        /// </summary>
        public void ShowLicense(bool calledFromRun = false, bool expired = false)
        {
            LicenseDialog ld = new LicenseDialog(this);
            ld.ShowLicense(calledFromRun, expired);
        }

        //Where do we read user name from
        //LIC_TO:
        //SOFTWARE\\CLASSES\\.jqr1\\OpenWithProgids
        public bool UpdateSysInfo()
        {
            return RegistryUpdateHelper(APP_SYSINFO_KEY, "LIC_TO:" + m_LicensedTo, "LIC_TO:");         
        }

        /// <summary>
        /// Reads the owner name back from the sys-info key. If the key has no values, it writes an
        /// "AppX"-prefixed encrypted "LIC_TO:&lt;current name&gt;" value and returns false; on a
        /// first run this stores "Not Available". Otherwise each "AppX" name is decrypted and split
        /// on ':'. Only exactly two parts are accepted, so a name containing ':' is ignored.
        /// Returns true if at least one name was read, and the last one read wins.
        /// </summary>
        public bool ReadSysInfo()
        {
            bool ret = false;
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(APP_SYSINFO_KEY);
            string[] regValueNames = regKey.GetValueNames();
            regKey.Close();
            if (regValueNames.Length == 0)
            {
                string newValueStr = "LIC_TO:" + m_LicensedTo.Trim();
                string encodedStr = Encrypt(newValueStr, true, REGISTRY_ENCRIPTION);
                string correctedValue = "AppX" + encodedStr;
                regKey = Registry.CurrentUser.OpenSubKey(APP_SYSINFO_KEY, true);
                regKey.SetValue(correctedValue, 0);
                regKey.Close();
                return false;
            }
            for (int i = 0; i < regValueNames.Length; i++)
            {
                string aKey = regValueNames[i];
                if (aKey.StartsWith("AppX"))
                {
                    string kStr = aKey.Remove(0, 4);
                    string decStr = Decrypt(kStr, true, REGISTRY_ENCRIPTION);
                    string[] parts = decStr.Split(new char[] { ':' });
                    if (parts.Length == 2)
                    {
                        m_LicensedTo = parts[1];
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <param name="startWith"> if new info starts with this string,and another entry exists in the system, remove it.</param>
        private bool RegistryUpdateHelper(string location, string value, string startWith)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(location);
            string[] regValueNames = regKey.GetValueNames();
            regKey.Close();

            string encodedStr = Encrypt(value, true, REGISTRY_ENCRIPTION);
            string correctedValue = "AppX" + encodedStr;
            for (int i = 0; i < regValueNames.Length; i++)
            {
                string aKey = regValueNames[i].Trim();
                if (correctedValue == aKey)
                {
                    return true;
                }
                if (aKey.StartsWith("AppX"))
                {
                    string kStr = aKey.Remove(0, 4);
                    // A non-Base64 "AppX" name makes Decrypt throw, and the exception goes to the
                    // caller of UpdateSysInfo.
                    string decStr = Decrypt(kStr, true, REGISTRY_ENCRIPTION);
                    if (decStr.StartsWith(startWith))
                    {
                        regKey = Registry.CurrentUser.OpenSubKey(location, true);
                        regKey.DeleteValue(aKey, false);
                        regKey.SetValue(correctedValue, 0);
                        regKey.Close();
                        return true;
                    }
                }

            }
            regKey = Registry.CurrentUser.OpenSubKey(location, true);
            regKey.SetValue(correctedValue, 0);
            regKey.Close();
            return true;
        }

        /// <summary>
        /// Builds "##;BRID:&lt;id&gt;;LICTO:&lt;owner&gt;;&lt;entry key&gt;...;##" from each
        /// entry's GetKey text and encrypts it with the upload key. The "##" at both ends are the
        /// markers that ActivateLicense looks for.
        /// </summary>
        public string GetSystemKey()
        {
            string licenseKeyStr = "##";
            licenseKeyStr += ";BRID:" + m_BoardID;
            licenseKeyStr += ";LICTO:" + m_LicensedTo;
            for (int i = 0; i < m_AppLicenseList.Count; i++)
            {
                licenseKeyStr += ";" + m_AppLicenseList[i].GetKey();
            }
            licenseKeyStr += ";##";
            string key = Encrypt(licenseKeyStr, true, LICENSE_UP_ENCRIPTION);
            return key;
        }
    }
}
