/*
 * Drives a test application inside a host framework. Initiaize resets the shared FWAppObj state
 * and calls AddEvenHandler, which scans the TestMethodDll folder for event handlers and a license
 * plug-in. It then builds the panel list, initializes the panels, drops those the project does not
 * include, and recalls the saved properties. After that, menu clicks and framework event messages
 * are routed to property, session and import actions, and the event handlers are notified before
 * and after each one. Session files hold length-prefixed header strings followed by a zip of the
 * app data folder. Report generation walks the test tree and the stress results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
using AppFrameWork;
using AppFrameWork.TestListObj;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.TestImplementation;
using AppFrameWork.ConnectionDiagramPanelObj;
using AppFrameWork.PVTModuleObj;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.RunTestObj;
using AppFrameWork.RemoteClients.Setup;
using AppFrameWork.DistributedProcessObj;
using AppFrameWork.DebugConsole;
using AppFrameWork.ComplianceLimitsPanelObj;
using AppFrameWork.CustomPanelObj;
using AppFrameWork.EventPanelObj;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.SwitchObj;
using System.Xml.Serialization;
using FenvoDex.KeysightTxImport;
using FenvoDex.KeysightRxImport;
using FenvoDex.AppPanels;


namespace FenvoDex
{
    /// <summary>
    /// The module the host creates. It keeps its panels in Panels, its license plug-in in Plugin,
    /// and reaches the host through HostRef once Initiaize has run. Most of its state sits in the
    /// static FWAppObj, so event handlers and panels see the same test tree, handler list and
    /// remote clients.
    /// </summary>
    [Browsable(true)]
    public class FenvoDex : BaseBRIVATRAModule, IModule
    {
        /// <summary>
        /// True only while LoadProperty is inside RecallProperty, because the flag is reset in a
        /// finally block. Callers can use it to tell a recall from a file apart from an edit made
        /// by the user.
        /// </summary>
        public bool IsLoadingProperty()
        {
            return bLoadProperty;
        }
        /// <summary>
        /// Null until AddEvenHandler runs. It then holds the last FrameworkPlugin subclass found in
        /// TestMethodDll, or GetDefaultPlugin's result if none was found. ValidateLicense,
        /// UpdateInfo and GetAppPanels check it for null. SaveSession and GenerateGeneralInfo call
        /// it directly, so they need AddEvenHandler to have run first.
        /// </summary>
        public FrameworkPlugin Plugin = null;
        private List<string> LicenseList = new List<string>();
        /// <summary>
        /// Set and cleared only by the two LoadProperty overloads. It is read through
        /// IsLoadingProperty.
        /// </summary>
        private bool bLoadProperty = false;
        /// <summary>
        /// Compared with the string that GetDeveloperHashKey reads back. A match unlocks the import
        /// menu entries, the remote-clients entry and renaming a project in SaveProject. DecodeKey
        /// writes its encoded form.
        /// </summary>
        private string SuperDeveloperID = "<SUPER_DEVELOPER_ID>";
        /// <summary>
        /// The offset sequence for the registry value. The character at index n is shifted by
        /// KeyID[n % KeyID.Length], so the key repeats over strings longer than itself. Both
        /// directions must use the same KeyID.
        /// </summary>
        private string KeyID = "<KEY_ID>";

        /// <summary>
        /// HostRef stays null and Panels stays empty until Initiaize runs. PanelCount is set twice
        /// here, and Initiaize overwrites it later with the real Panels.Count.
        /// </summary>
        public FenvoDex()
            : base()
        {
            AppDisplayName = "Framework Test Solution";
            AppLicenseName = "Framework Test Solution";
            // Writes to the host object shared through FWAppObj during construction, so the debug
            // mode applies to the whole host and not just to this module.
            FWAppObj.FWHost.DebugMode = DebugModeType.modOff;
            PanelCount = 6;
            License = LicenseType.LicenseOnly;
            HostRef = null;
            Panels = new List<IAppPanel>();
            PanelCount = 6;
        }
        /// <summary>
        /// Linear search by PanelName that skips null entries. The first match wins when names
        /// repeat. It returns null when no panel matches or when Panels itself is null.
        /// </summary>
        public IAppPanel GetPanel(string PanelName)
        {
            if (Panels != null)
            {
                for (int i = 0; i < Panels.Count; i++)
                {
                    if (Panels[i] != null)
                    {
                        if (Panels[i].PanelName == PanelName)
                        {
                            return Panels[i];
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Encodes SuperDeveloperID and stores it in a per-user registry value, the one
        /// GetDeveloperHashKey reads. Each character is taken as a byte, offset by a KeyID
        /// character, and written as a 16-bit value in two hex bytes. For example, character code
        /// 0x41 with key character 0x42 gives 0x0083, which is stored as "00-83".
        /// </summary>
        protected void DecodeKey()
        {
            string str = SuperDeveloperID;
            List<byte> bytes = new List<byte>();
            int Idx = 0;
            foreach (byte c in str)
            {
                short encryptByte = (short)(c + (short)KeyID[Idx % KeyID.Length]);   //encode the string character into a ASCII value
                // High byte first, then low byte. GetDeveloperHashKey rebuilds each value as
                // (bytes[i] << 8) + bytes[i + 1], so this order must match.
                bytes.Add((byte)(encryptByte >> 8));
                bytes.Add((byte)(encryptByte));
                Idx++;
            }
            string strEncode = "";
            for (int i = 0; i < bytes.Count; i++)
            {
                // Every byte becomes two upper-case hex digits followed by a dash. A two-character
                // input gives four pairs, such as "00-83-00-85-".
                strEncode += bytes[i].ToString("X2") + "-";
            }
            // Drops the final dash, so the value splits back into exactly one field per byte.
            strEncode = strEncode.Remove(strEncode.Length - 1);

            // CreateSubKey opens the key if it exists and creates it otherwise. Calling this again
            // overwrites Pid.
            Microsoft.Win32.RegistryKey ckey =
               Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CLASSES\.GspdmL");
            if (ckey == null)
            {
                FWAppObj.ShowMessage("Error in Registering", "error", "OKCancel");
            }
            ckey.SetValue("Pid", strEncode);

        }
        /// <summary>
        /// Reverses DecodeKey. It returns an empty string when the key or the Pid value is absent
        /// or empty. It also returns an empty string when anything throws, such as a field that is
        /// not hex or an odd byte count that overruns bytes[i + 1]. Callers only compare the result
        /// with SuperDeveloperID, so any failure simply means no developer rights.
        /// </summary>
        protected string GetDeveloperHashKey()
        {
            try
            {
                RegistryKey oldkey =
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CLASSES\.GspdmL");
                if (oldkey == null)
                {
                    return "";
                }
                string PKey = (string)oldkey.GetValue("Pid");
                if (PKey == null)
                {
                    return "";
                }
                if (PKey == "")
                {
                    return "";
                }
                // Each dash-separated field is one hex byte, so "00-83" yields the bytes 0x00 and
                // 0x83.
                string[] strKeyArray = PKey.Split(new char[] { '-' });
                if (strKeyArray == null)
                {
                    return "";
                }
                if (strKeyArray.Length == 0)
                {
                    return "";
                }
                List<byte> bytes = new List<byte>();
                for (int i = 0; i < strKeyArray.Length; i++)
                {
                    bytes.Add(Convert.ToByte(strKeyArray[i], 16));
                }
                string str = "";
                // Steps two bytes at a time, and i / 2 is the character index used for the KeyID
                // offset. Tracing "00-83" with key character 0x42: 0x0083 - 0x42 = 0x41, which
                // gives back the original character.
                for (int i = 0; i < bytes.Count; i += 2)
                {
                    short Decodeterbyte = (short)((bytes[i] << 8) + (bytes[i + 1]));
                    str += ((char)(Decodeterbyte - KeyID[(i / 2) % KeyID.Length])).ToString();
                }
                return str;
            }
            catch (Exception e)
            {
            }
            return "";
        }
        public override int GetHeight()
        {
            return 480;
        }

        /// <summary>
        /// AddEvenHandler uses this factory only when no DLL in TestMethodDll supplied a
        /// FrameworkPlugin subclass. Subclasses can override it to supply their own default.
        /// </summary>
        protected virtual FrameworkPlugin GetDefaultPlugin()
        {
            return new FrameworkPlugin();
        }

        /// <summary>
        /// Delegates to the plug-in when there is one, and otherwise falls back to the base
        /// module's check.
        /// </summary>
        public override string ValidateLicense()
        {
            if (Plugin != null)
            {
                // The plug-in judges the licences as they stand now: a run may have used up the trial.
                Plugin.SetLicenseType(GetInstalledLicenses());
                return Plugin.ValidateLicense();
            }
            return (base.ValidateLicense());
        }
        /// <summary>
        /// Registers the two step-module types with FWAppObj. AddEvenHandler calls it first. This
        /// method only appends, so each call adds the types again to whatever the list already
        /// holds.
        /// </summary>
        public virtual void AddCustomModule()
        {
            FWAppObj.lCustomStepModule.Add(typeof(FWCustomStepModule.StandardMeasurementStepModule));
            FWAppObj.lCustomStepModule.Add(typeof(global::FenvoDex.FWCustomStepModule.StandardSigtestMeasurementStepModule.SigTestMeasurementStepModule));
        }

        /// <summary>
        /// Builds the handler list and chooses Plugin, then checks the license mode and sets the
        /// help file path. Initiaize calls it before HostRef is assigned, so nothing reached from
        /// here may rely on HostRef.
        /// </summary>
        public virtual void AddEvenHandler()
        {

            AddCustomModule();
            // The list is emptied so that handlers from an earlier initialization do not stay
            // registered. ScopeAppEventHandler is always added first, so it receives every
            // broadcast before any handler loaded from a DLL.
            FWAppObj.listEvenHandler.Clear();
            FWAppObj.listEvenHandler.Add(new ScopeAppEventHandler());
            // Only files whose upper-cased name ends in "DLL" are loaded. The check is on the
            // suffix alone, so "a.dll" and "a.DLL" both pass.
            if (System.IO.Directory.Exists(FWAppObj.GetAppPath() + "\\TestMethodDll"))
            {
                string[] files = System.IO.Directory.GetFiles(FWAppObj.GetAppPath() + "\\TestMethodDll");
                foreach (string str in files)
                {
                    if (!str.ToUpper().EndsWith("DLL"))
                    {
                        continue;
                    }
                    // No try block surrounds the load or GetTypes. A DLL that cannot be loaded
                    // stops the scan and propagates to Initiaize, which shows the message and
                    // rethrows.
                    Assembly oLoad = Assembly.LoadFrom(str);
                    Type[] oType = oLoad.GetTypes();
                    foreach (Type t in oType)
                    {
                        // Every FWEventHandler subclass found is created through its parameterless
                        // constructor and appended in file and type order. That order is the order
                        // in which later broadcasts reach them.
                        if (t.IsSubclassOf(typeof(FWEventHandler)))
                        {
                            FWEventHandler handler = System.Activator.CreateInstance(t) as FWEventHandler;
                            FWAppObj.listEvenHandler.Add(handler);
                        }
                        // Each FrameworkPlugin subclass found replaces the previous one. With
                        // several plug-ins, the last one enumerated becomes Plugin.
                        if (t.IsSubclassOf(typeof(FrameworkPlugin)))
                        {
                            Plugin = System.Activator.CreateInstance(t) as FrameworkPlugin;
                            Plugin.oFramework = this;
                        }
                    }
                }
            }
            // Ensures Plugin is never null after this method, whatever the folder contained.
            if (Plugin == null)
            {
                Plugin = GetDefaultPlugin();
                Plugin.oFramework = this;
            }

            // The plug-in receives the installed licenses before GetLicenseMode is queried below.
            Plugin.SetLicenseType(GetInstalledLicenses());

            try
            {
                // The license is looked up under the active module's base app name. FirstOrDefault
                // gives null when the host holds no license of that name, which leads to the else
                // branch.
                string fwName = FWAppObj.FWHost.ModuleManager.ActiveModule.ProjectInfo.BaseAppName;
                AppLicense matchAppLicense = FWAppObj.FWHost.LicenseManager.AppLicenseList.Where(x => x.AppLicenseName == fwName).FirstOrDefault();
                if (matchAppLicense != null)
                {
                    // An expired host license for this name, or an expired license on the active
                    // module, only shows a warning. The plug-in's mode is then not consulted.
                    if (matchAppLicense.License == LicenseType.Expired || FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.Expired)
                    {
                        FWAppObj.ShowMessage("License for selected application / framework has expired.\nSome feature will be limited to you.",
                            "Invalid License", "OK");
                    }
                    else
                    {
                        // The modes are plain string comparisons. DEMO_ONLY shows a notice and
                        // SUBSCRIPTION_ONLY does nothing.
                        if (Plugin.GetLicenseMode() == "DEMO_ONLY")
                        {
                            FWAppObj.ShowMessage("You are running demo version of " + FWAppObj.GetAppName() + ".\nPress OK to Continue.", "Invalid License", "OK");
                        }
                        if (Plugin.GetLicenseMode() == "SUBSCRIPTION_ONLY")
                        {
                        }
                        if (Plugin.GetLicenseMode() == "LICENSE_EXPIRED")
                        {
                            throw new AppFrameworkException("Exception: license expired. Application won't load");
                        }
                    }
                }
                else
                {
                    // Same mode handling as above, used when the host has no license entry under
                    // the base app name.
                    if (Plugin.GetLicenseMode() == "DEMO_ONLY")
                    {
                        FWAppObj.ShowMessage("You are running demo version of " + FWAppObj.GetAppName() + ".\nPress OK to Continue.", "Invalid License", "OK");
                    }
                    if (Plugin.GetLicenseMode() == "SUBSCRIPTION_ONLY")
                    {
                    }
                    if (Plugin.GetLicenseMode() == "LICENSE_EXPIRED")
                    {
                        throw new AppFrameworkException("Exception: license expired. Application won't load");
                    }
                }
            }
            catch (Exception ex)
            { }

            // The framework start guide is used when this module is the running app itself, or
            // when the project launches as the base app. Otherwise the guide is "<app name> SW
            // Guide.pdf" in the app's own Help folder.
            if (AppDisplayName == FWAppObj.GetAppName())
            {
                HelpFileLocation = FWAppObj.GetBRIVATRAFrameworkPath() + "\\Help\\BRIVATRA Framework Start Guide.pdf";
            }
            else
            {
                if (ProjectInfo.LaunchAsBaseApp)
                {
                    HelpFileLocation = FWAppObj.GetBRIVATRAFrameworkPath() + "\\Help\\BRIVATRA Framework Start Guide.pdf";
                }
                else
                {
                    HelpFileLocation = FWAppObj.GetAppPath() + "\\Help\\" + FWAppObj.GetAppName() + " SW Guide.pdf";
                }

            }

        }
        /// <summary>
        /// Looks for a LAUNCHASFRAMEWORK key in AppConfig.cfg next to the executable. The key is
        /// matched case-insensitively after trimming, and its value is ignored. For example,
        /// "LaunchAsFramework = 0" returns true. "LaunchAsFramework=" splits into one field with
        /// RemoveEmptyEntries, so the scan stops and the method returns false. A missing file or a
        /// read error also gives false.
        /// </summary>
        public bool IsLaunchAsFramework()
        {
            try
            {
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\AppConfig.cfg"))
                {
                    StreamReader IReader = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "\\AppConfig.cfg");
                    try
                    {
                        while (IReader.Peek() != -1)
                        {
                            string strLine = IReader.ReadLine();
                            string[] txtItems = strLine.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                            // Stops at the first line that is not a single key=value pair, such as
                            // a blank line or a comment. Keys below that line are never seen.
                            if (txtItems.Length != 2)
                                break;
                            if (txtItems[0].ToUpper().Trim() == "LAUNCHASFRAMEWORK")
                            {
                                IReader.Close();
                                return true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                    IReader.Close();
                }
            }
            catch (Exception e)
            {
            }
            return false;
        }
        /// <summary>
        /// Lists the child applications under a fixed folder that is named after AppDisplayName. It
        /// returns null when that folder is absent or when AppConfig.cfg asks to launch as
        /// framework. Otherwise it returns a list, which may be empty.
        /// </summary>
        public override List<ModuleInfo> GetSubApps()
        {
            List<ModuleInfo> lsSubmodule = new List<ModuleInfo>();
            string ChildFolder = "C:\\BRIVATRA\\" + AppDisplayName + "\\Applications\\";
            if (!System.IO.Directory.Exists(ChildFolder))
                return null;
            if (IsLaunchAsFramework())
                return null;
            string[] Folders = System.IO.Directory.GetDirectories(ChildFolder);
            foreach (string strFolder in Folders)
            {
                try
                {
                    string FolderName = System.IO.Path.GetFileName(strFolder);
                    // A sub-app folder counts only if it holds a project file named after the
                    // folder itself. For example, folder "Alpha" needs "Alpha." plus
                    // GetFileExtention() inside it.
                    string FilePath = strFolder + "\\" + FolderName + "." + GetFileExtention();
                    if (!File.Exists(FilePath))
                        continue;
                    AppFrameWork.ProjectInfo.ProjectInfoContainer info = AppFrameWork.ProjectInfo.ProjectInfoContainer.Load(FilePath);
                    info.Path = FilePath;
                    info.FileExtension = GetFileExtention();
                    // Projects with an empty AppName are skipped. An empty license name falls back
                    // to the app name, so ModuleInfo always gets a non-empty license key.
                    if (info.AppName != "")
                    {
                        if (info.AppLicenseName == null || info.AppLicenseName == "")
                            info.AppLicenseName = info.AppName;
                        ModuleInfo Mod = new ModuleInfo(info.AppLicenseName, info.AppName, FilePath, info.Version, true);
                        Mod.ParentMenuName = info.ParentAppName;
                        Mod.AddRequireLicenses(info.GetRequiredLicenseOption());
                        Mod.AddOptionalLicenses(info.GetOptionalLicenseOption());
                        // Every sub-app also accepts the stress test plan license as optional, on
                        // top of the options its project file lists.
                        Mod.AddOptionalLicenses(new List<string>() { "BRIVATRA_STRESS_TEST_PLAN" });
                        Mod.IsSubApp = true;
                        Mod.ModuleObj = this;

                        lsSubmodule.Add(Mod);
                    }
                }
                catch (Exception e)
                {
                }
            }
            return (lsSubmodule);
        }

        public override bool Customizable()
        {
            return true;
        }
        /// <summary>
        /// Used for sub-app lookup, project creation and ProjectInfo.FileExtension. Changing it
        /// means GetSubApps no longer finds projects saved under the old extension.
        /// </summary>
        public override string GetFileExtention()
        {
            return "BRIVATRAProj";
        }
        /// <summary>
        /// Builds the option menu. The five session and property entries are always present, and
        /// the rest depend on build mode and licenses. OnMenuStripClick compares against the text
        /// after "&gt; ", such as "Remote Clients", so names changed here must also change there.
        /// </summary>
        public override List<string> GetOptionMenu()
        {
            List<string> Menulist = new List<string>();

            Menulist.Add("Save App Property");
            Menulist.Add("Load App Property");
            Menulist.Add("New Session");
            Menulist.Add("Save Session");
            Menulist.Add("Load Session");

            bool bSetup = false;

            try
            {
                // The import entries exist only in AppAssembly builds. The developer key adds both
                // of them. Without it, each one needs its own license option, and an option listed
                // twice adds its entry twice.
                if (FWAppObj.AppMode == AppBuildMode.AppAssembly)
                {
                    List<string> lOptionList = GetAllLicenseOptions();
                    if (GetDeveloperHashKey() == SuperDeveloperID)
                    {
                        Menulist.Add("Import > Keysight Tx Application");
                        Menulist.Add("Import > Keysight Rx Application");
                    }
                    else
                    {
                        for (int i = 0; i < lOptionList.Count; i++)
                        {
                            if (lOptionList[i] == "Keysight Tx Import")
                            {
                                Menulist.Add("Import > Keysight Tx Application");
                            }
                            else if (lOptionList[i] == "Keysight Rx Import")
                            {
                                Menulist.Add("Import > Keysight Rx Application");
                            }
                        }
                    }
                    // In AppAssembly mode the remote-clients entry is always allowed. In other
                    // modes it appears only once at least one remote client is configured.
                    bSetup = true;
                }
                else
                {
                    if (FWAppObj.RemoteClients != null)
                        if (FWAppObj.RemoteClients.Clients != null)
                            if (FWAppObj.RemoteClients.Clients.Count > 0)
                                bSetup = true;
                }
                // The remote API license passes as a subscription, full or beta license. The Rx
                // test license passes only as a beta or full license, not as a subscription. The
                // developer key passes regardless.
                bool RemoteAPILicensePass = false;
                if (GetInstalledLicenses().ContainsKey("BRIVATRA_Remote_API"))
                {
                    if (GetInstalledLicenses()["BRIVATRA_Remote_API"] == LicenseType.SubscriptionOnly ||
                        GetInstalledLicenses()["BRIVATRA_Remote_API"] == LicenseType.LicenseOnly ||
                        GetInstalledLicenses()["BRIVATRA_Remote_API"] == LicenseType.BetaLicense)
                    {
                        RemoteAPILicensePass = true;
                    }
                }

                if (GetInstalledLicenses().ContainsKey("PCIe 3.0 Base Rx Test"))
                {
                    if (GetInstalledLicenses()["PCIe 3.0 Base Rx Test"] == LicenseType.BetaLicense ||
                        GetInstalledLicenses()["PCIe 3.0 Base Rx Test"] == LicenseType.LicenseOnly)
                    {
                        RemoteAPILicensePass = true;
                    }
                }

                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    RemoteAPILicensePass = true;
                }
                if (bSetup || RemoteAPILicensePass)
                    Menulist.Add("Setup > Remote Clients");
            }
            catch (Exception e)
            {
            }

            return Menulist;
        }

        /// <summary>
        /// ClearAdditionalInfo runs first. The software revision property is then set from the
        /// plug-in, unless the SESSION_INFO panel is excluded.
        /// </summary>
        public virtual void UpdateInfo()
        {

            ClearAdditionalInfo();
            bool includePanel = true;
            foreach (IAppPanel panel in Panels)
            {
                if (panel.PanelName == "SESSION_INFO")
                {
                    // This cast requires the SESSION_INFO panel to derive from BaseBRIVATRAPanel.
                    // Any other type throws here.
                    if (!((BaseBRIVATRAPanel)panel).IncludePanel)
                    {
                        // The expression reduces to License being LicenseOnly, SubscriptionOnly or
                        // BetaLicense. An excluded panel under an Expired license still lets the
                        // update go ahead.
                        if (!(License != LicenseType.LicenseOnly && License != LicenseType.SubscriptionOnly) || License == LicenseType.BetaLicense)
                        {
                            includePanel = false;
                        }
                    }
                }
            }

            if (!includePanel)
            {
                return;
            }

            if (Plugin != null)
            {
                FWAppObj.SetProperty("SoftwareRevision", Plugin.AppVersion());
            }
        }

        /// <summary>
        /// Lets the property bag write the raw file, reads it back, and rewrites it wrapped in
        /// Header and Property sections that LoadProperty checks. Any failure ends in a message box
        /// rather than an exception.
        /// </summary>
        protected void SaveProperty(string strPropertyFile)
        {
            try
            {
                HostRef.PropertyBag.SaveProperty(strPropertyFile);
                StreamReader IReader = new StreamReader(strPropertyFile);
                string strContent = IReader.ReadToEnd();
                IReader.Close();

                StreamWriter IWriter = new StreamWriter(strPropertyFile);
                // Header entries use the form "name,value". LoadProperty splits them on commas, so
                // a display or short name that contains a comma will not match on load.
                IWriter.WriteLine("####Header####");
                IWriter.WriteLine("Framework version," + Application.ProductVersion);
                IWriter.WriteLine("App Display Name," + AppDisplayName);
                IWriter.WriteLine("App Short Name," + AppLicenseName);
                IWriter.WriteLine("####HeaderEnd####");
                IWriter.WriteLine("####Property####");
                IWriter.WriteLine(strContent);
                IWriter.WriteLine("####PropertyEnd####");
                IWriter.Close();
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Unable to save property file " + strPropertyFile, "Save property", "OK");
            }
        }
        /// <summary>
        /// The same file layout as the overload above. Here the write is not wrapped in a try
        /// block, so I/O errors go back to OnMenuStripClick.
        /// </summary>
        protected void SaveProperty()
        {
            SaveFileDialog sfileDialog = new SaveFileDialog();
            sfileDialog.Filter = "Property files (*.prop) | *.prop";
            if (sfileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                HostRef.PropertyBag.SaveProperty(sfileDialog.FileName);
                StreamReader IReader = new StreamReader(sfileDialog.FileName);
                string strContent = IReader.ReadToEnd();
                IReader.Close();

                StreamWriter IWriter = new StreamWriter(sfileDialog.FileName);
                IWriter.WriteLine("####Header####");
                IWriter.WriteLine("Framework version," + Application.ProductVersion);
                IWriter.WriteLine("App Display Name," + AppDisplayName);
                IWriter.WriteLine("App Short Name," + AppLicenseName);
                IWriter.WriteLine("####HeaderEnd####");
                IWriter.WriteLine("####Property####");
                IWriter.WriteLine(strContent);
                IWriter.WriteLine("####PropertyEnd####");
                IWriter.Close();
            }
        }
        /// <summary>
        /// Copies the lines of the Property section to a temporary file, checks that the header
        /// names match this module, and recalls the temporary file into the property bag. Blank
        /// lines are dropped and every line is trimmed before it is copied.
        /// </summary>
        public void LoadProperty(string strPropertyFile)
        {
            if (!File.Exists(strPropertyFile))
            {
                FWAppObj.ShowMessage("Error: File not found", "Warning", "OK");
                return; //Error file not found
            }
            string section = "";
            using (StreamReader sReader = new StreamReader(strPropertyFile))
            {
                using (StreamWriter tempfile = new StreamWriter(FWAppObj.GetAppAppDataPath() + "//Tempfile"))
                {

                    while (sReader.Peek() != -1)
                    {
                        string strLine = sReader.ReadLine().Trim();
                        if (strLine == "")
                        {
                        }
                        else if (strLine.StartsWith("###"))
                        {
                            // Every '#' is removed, so "####Property####" becomes "Property" and
                            // "####PropertyEnd####" becomes "PropertyEnd". Only lines between
                            // those two markers are copied.
                            section = strLine.Replace("#", "");
                        }
                        else
                        {
                            if (section == "Property")
                            {
                                tempfile.WriteLine(strLine);
                            }
                            if (section == "Header")
                            {
                                string[] split = strLine.Split(new char[] { ',' });
                                // A mismatch in the display name or the short name aborts before
                                // anything is recalled. The property bag is left as it was.
                                if (split[0] == "App Display Name")
                                {
                                    if (split[1] != AppDisplayName)
                                    {
                                        sReader.Close();
                                        sReader.Dispose();
                                        FWAppObj.ShowMessage("Unable to load property. mismatched file format", "Warning", "OK");
                                        return;
                                    }
                                }
                                if (split[0] == "App Short Name")
                                {
                                    if (split[1] != AppLicenseName)
                                    {
                                        sReader.Close();
                                        sReader.Dispose();
                                        FWAppObj.ShowMessage("Unable to load property. mismatched file format", "Warning", "OK");
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // After a well-formed file, section ends as "PropertyEnd", which is non-empty. Only a
            // file with no "###" line at all reaches the mismatch message below.
            if (section != "")
            {
                try
                {
                    // The flag is raised only around the recall, and the finally block clears it
                    // even when RecallProperty throws. The temporary file is deleted only on
                    // success.
                    bLoadProperty = true;
                    HostRef.PropertyBag.RecallProperty(FWAppObj.GetAppAppDataPath() + "//Tempfile");
                    File.Delete(FWAppObj.GetAppAppDataPath() + "//Tempfile");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    bLoadProperty = false;
                }
            }
            if (section == "")
            {
                FWAppObj.ShowMessage("Unable to load property. mismatched file format", "Warning", "OK");
            }
        }
        /// <summary>
        /// Dialog-driven twin of LoadProperty(string), with the same section and header rules. It
        /// reports problems through MessageBox instead of FWAppObj.ShowMessage.
        /// </summary>
        protected void LoadProperty()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "Property files (*.prop) | *.prop";
            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!File.Exists(openFile.FileName))
                {
                    MessageBox.Show("Error: File not found");
                    return; //Error file not found
                }

                string section = "";
                using (StreamReader sReader = new StreamReader(openFile.FileName))
                {
                    using (StreamWriter tempfile = new StreamWriter(FWAppObj.GetAppAppDataPath() + "//Tempfile"))
                    {

                        while (sReader.Peek() != -1)
                        {
                            string strLine = sReader.ReadLine().Trim();
                            if (strLine == "")
                            {
                            }
                            else if (strLine.StartsWith("###"))
                            {
                                section = strLine.Replace("#", "");
                            }
                            else
                            {
                                if (section == "Property")
                                {
                                    tempfile.WriteLine(strLine);
                                }
                                if (section == "Header")
                                {
                                    string[] split = strLine.Split(new char[] { ',' });
                                    if (split[0] == "App Display Name")
                                    {
                                        if (split[1] != AppDisplayName)
                                        {
                                            sReader.Close();
                                            sReader.Dispose();
                                            MessageBox.Show("Unable to load property. mismatched file format");
                                            return;
                                        }
                                    }
                                    if (split[0] == "App Short Name")
                                    {
                                        if (split[1] != AppLicenseName)
                                        {
                                            sReader.Close();
                                            sReader.Dispose();
                                            MessageBox.Show("Unable to load property. mismatched file format");
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (section != "")
                {
                    try
                    {
                        bLoadProperty = true;
                        HostRef.PropertyBag.RecallProperty(FWAppObj.GetAppAppDataPath() + "//Tempfile");
                        File.Delete(FWAppObj.GetAppAppDataPath() + "//Tempfile");
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        bLoadProperty = false;
                    }
                }
                if (section == "")
                {
                    MessageBox.Show("Unable to load property. mismatched file format");
                }

            }
        }
        /// <summary>
        /// Wipes the app data folder and rebuilds the in-memory session. Handlers get
        /// "OnNewSession" before the delete. After the rebuild they get OnAppStarted and
        /// "AfterNewSession". Declining the confirmation does nothing.
        /// </summary>
        public virtual void NewSession()
        {
            if (FWAppObj.ShowMessage("Starting a new session would delete all data from current session\n. Would you like to continue?", "", "OKCancel") == "OK")
            {
                if (FWAppObj.listEvenHandler != null)
                {
                    foreach (FWEventHandler tt in FWAppObj.listEvenHandler)
                    {
                        if (tt != null)
                        {
                            tt.OnCustomEvent("OnNewSession", null);
                        }
                    }
                }

                // Up to three delete attempts with a prompt between them. On each failure, i == 0
                // and i == 1 ask the user, and "No" returns. The third failure (i == 2) shows a
                // final message and returns. Success breaks out immediately.
                int i = 0;
                while (i < 3)
                {
                    try
                    {
                        Directory.Delete(FWAppObj.GetAppAppDataPath(), true);
                    }
                    catch (Exception e)
                    {
                        if (i == 2)
                        {
                            FWAppObj.ShowMessage("Unable to delete " + FWAppObj.GetAppAppDataPath() + " after 3 attempts.\nNew session cannot be created.", "New Session", "OK");
                            return;
                        }
                        else
                        {
                            if (FWAppObj.ShowMessage("Unable to delete directory " + FWAppObj.GetAppAppDataPath() + ".\nPlease make sure nothing in the directory including report files are being accessed and click Yes to try again.\n", "New Session", "YesNo") == "No")
                            {
                                return;
                            }

                            i++;
                            continue;
                        }
                    }
                    break;
                }
                // CreateDirectory also creates every missing parent, so the deleted tree is
                // rebuilt as far as the config path needs it.
                Directory.CreateDirectory(FWAppObj.GetAppConfigPath());
                ResultReport.DeleteAllResults();
                //clear TestTree
                FWAppObj.TestTree = new TestTree();
                for (int x = 0; x < Panels.Count; x++)
                {
                    Panels[x].Initiaize(FWAppObj.FWHost);
                    // A panel that cannot be shown is skipped, and the remaining panels are still
                    // shown.
                    try
                    {
                        FWAppObj.ShowPanel(Panels[x].PanelName, true);
                    }
                    catch (Exception e)
                    {
                    }
                }
                if (FWAppObj.listEvenHandler != null)
                {
                    foreach (FWEventHandler tt in FWAppObj.listEvenHandler)
                    {
                        if (tt != null)
                        {
                            tt.OnAppStarted();
                            tt.OnCustomEvent("AfterNewSession", null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves properties and the test list into the app data folder first, so that the zip
        /// includes them. It then writes a header and the zip bytes to strSessionFile. Any failure
        /// is rethrown as a generic AppFrameworkException, and the temporary folder is left in
        /// place in that case.
        /// </summary>
        public virtual void SaveSession(string strSessionFile)
        {
            try
            {
                HostRef.PropertyBag.SaveProperty(FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini");
                try
                {
                    // A failed test-list save is ignored, so a session can be saved without
                    // TestListStats.ini.
                    HostRef.PropertyBag.SaveTestList(FWAppObj.GetAppAppDataPath() + "//TestListStats.ini");
                }
                catch (Exception e)
                {
                    //session TestList maybe null
                }
                System.IO.Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\Temp_project_compress");
                ZipCompressor.CompressDirectory(FWAppObj.GetAppAppDataPath(), FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress");

                System.IO.FileStream oFStream = new System.IO.FileStream(strSessionFile, System.IO.FileMode.Create);
                System.IO.FileStream oTempStream = new System.IO.FileStream(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress", System.IO.FileMode.OpenOrCreate);

                System.IO.BinaryWriter oBWriter = new BinaryWriter(oFStream);
                System.IO.BinaryReader oBReader = new BinaryReader(oTempStream);
                // BinaryWriter.Write(string) prefixes each string with its length, which is why
                // LoadSession reads the header with ReadString. For example,
                // "StartOfSessionContents\n" has 23 characters and is stored as the byte 23
                // followed by those characters.
                oBWriter.Write("AppName = " + ProjectInfo.BaseAppName + "\n");
                oBWriter.Write("AppVersion = " + Plugin.AppVersion() + "\n");


                oBWriter.Write("StartOfSessionContents\n"); //this is like sending a header
                // The header is flushed before the zip bytes are copied straight onto the
                // underlying stream, keeping the order header then zip.
                oBWriter.Flush();

                // The temporary stream was just opened at position zero, so the whole zip is
                // appended after the header.
                oBReader.BaseStream.CopyTo(oBWriter.BaseStream);
                oBWriter.Close();
                oBWriter.Dispose();
                oBReader.Close();
                oBReader.Dispose();

                System.IO.Directory.Delete(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\", true);
            }
            catch (Exception ex)
            {
                throw new AppFrameworkException("Error in Saving Session File");
            }
        }

        /// <summary>
        /// Dialog-driven twin of SaveSession(string). The properties and test list are written into
        /// the data folder before the dialog opens, so they are refreshed even if the user cancels.
        /// Nothing here catches I/O errors.
        /// </summary>
        public virtual void SaveSession()
        {
            SaveFileDialog sfileDialog = new SaveFileDialog();
            sfileDialog.Filter = "Test session (*.ses) | *.ses";
            HostRef.PropertyBag.SaveProperty(FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini");
            try
            {
                HostRef.PropertyBag.SaveTestList(FWAppObj.GetAppAppDataPath() + "//TestListStats.ini");
            }
            catch (Exception e)
            {
                //session TestList maybe null
            }

            if (sfileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.IO.Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\Temp_project_compress");
                ZipCompressor.CompressDirectory(FWAppObj.GetAppAppDataPath(), FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress");

                System.IO.FileStream oFStream = new System.IO.FileStream(sfileDialog.FileName, System.IO.FileMode.Create);
                System.IO.FileStream oTempStream = new System.IO.FileStream(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress", System.IO.FileMode.OpenOrCreate);

                System.IO.BinaryWriter oBWriter = new BinaryWriter(oFStream);
                System.IO.BinaryReader oBReader = new BinaryReader(oTempStream);
                oBWriter.Write("AppName = " + ProjectInfo.BaseAppName + "\n");
                oBWriter.Write("AppVersion = " + Plugin.AppVersion() + "\n");
                oBWriter.Write("StartOfSessionContents\n"); //this is like sending a header
                oBWriter.Flush();

                oBReader.BaseStream.CopyTo(oBWriter.BaseStream);
                oBWriter.Close();
                oBWriter.Dispose();
                oBReader.Close();
                oBReader.Dispose();

                System.IO.Directory.Delete(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\", true);

            }
        }
        /// <summary>
        /// Puts the data folder that a failed load moved aside back in place.
        /// </summary>
        private void RestoreAppDataBackup()
        {
            try
            {
                // Any partly extracted data is removed first, because Directory.Move fails when
                // the target already exists. Errors are swallowed, so a failed restore leaves the
                // folders as they are.
                if (System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath()))
                    System.IO.Directory.Delete(FWAppObj.GetAppAppDataPath(), true);
                System.IO.Directory.Move(FWAppObj.GetAppPath() + "\\" + "temp_project_Backup", FWAppObj.GetAppAppDataPath());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Replaces the app data folder with the contents of a session file. The current folder is
        /// kept as temp_project_Backup until the next load deletes it. After a successful
        /// extraction, the panels are reinitialized, the properties are recalled, handlers get
        /// OnAppStarted, and the saved test-list state is restored.
        /// </summary>
        public virtual void LoadSession(string strSession)
        {
            if (FWAppObj.ShowMessage("Current test session will be overwritten if you proceed. Would you like to continue?", "", "OKCancel") == "OK")
            {
                bool bMovedAppData = false;
                try
                {
                    FWDebug.PrintLine("Checking Temp Diretory");
                    // Only one backup is kept. An older one is deleted so that the Move below has
                    // a free target.
                    if (System.IO.Directory.Exists(FWAppObj.GetAppPath() + "\\" + "temp_project_Backup"))
                    {
                        System.IO.Directory.Delete(FWAppObj.GetAppPath() + "\\" + "temp_project_Backup", true);
                    }
                    System.IO.Directory.Move(FWAppObj.GetAppAppDataPath(), FWAppObj.GetAppPath() + "\\" + "temp_project_Backup");
                    // Set only after the Move succeeds. If the Move itself failed, the original
                    // data folder is still in place and must not be replaced by a restore.
                    bMovedAppData = true;


                    FWDebug.PrintLine("Generating Temp Diretory");
                    System.IO.FileStream oFStream = new System.IO.FileStream(strSession, System.IO.FileMode.OpenOrCreate);
                    System.IO.BinaryReader oBReader = new BinaryReader(oFStream);
                    FWDebug.PrintLine("Loading Project");
                    string StrReadLine = "";
                    // Skips the length-prefixed header strings until the marker string. A file
                    // without the marker runs into the end of the stream, and the catch below
                    // restores the backup.
                    while (true)
                    {
                        StrReadLine = oBReader.ReadString();
                        // The marker was written as its own string, so it is always a whole
                        // record. EndsWith also accepts a record that carries extra text before
                        // it.
                        if (StrReadLine.EndsWith("StartOfSessionContents\n"))
                            break;
                    }

                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\Temp_project_compress");
                    System.IO.FileStream oFStreamWrite = new System.IO.FileStream(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress", System.IO.FileMode.Create);
                    System.IO.BinaryWriter oBWriter = new BinaryWriter(oFStreamWrite);
                    // Everything after the header is the zip that SaveSession appended. It is
                    // copied into a temporary file for the decompressor.
                    oBReader.BaseStream.CopyTo(oBWriter.BaseStream);

                    Thread.Sleep(500);
                    oBReader.Close();
                    oBReader.Dispose();
                    Thread.Sleep(500);
                    oBWriter.Close();
                    oBWriter.Dispose();

                    // The data folder was moved away above, so the zip is extracted into an empty
                    // location.
                    ZipCompressor.DecompressToDirectory(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress", FWAppObj.GetAppAppDataPath());
                    FWDebug.PrintLine("DeCompressing done");

                    System.IO.Directory.Delete(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\", true);
                    FWDebug.PrintLine("Temp Directory  deleted");
                }
                catch (Exception e)
                {
                    FWAppObj.ShowMessage("Unble to load session. This might be due to:\n" +
                        "1. This action required windows administrator right. Please relaunch application with administrator's right and try again.\n" +
                        "2. Incompatible file format, please ensure that you are loading the right file.", "Load Session", "OK");
                    if (bMovedAppData)
                        RestoreAppDataBackup();
                    return;
                }
            }
            else
            {
                return;
            }

            // The order is: panels, then global properties, then handler start notices, then the
            // test-list state. Errors in the final step are rethrown as AppFrameworkException.
            for (int x = 0; x < Panels.Count; x++)
            {
                Panels[x].Initiaize(FWAppObj.FWHost);
            }

            Thread.Sleep(1000);
            //Load Global properties
            HostRef.PropertyBag.RecallProperty(FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini");
            //Notify event hanlders, panel and modules
            if (FWAppObj.listEvenHandler != null)
            {
                foreach (FWEventHandler tt in FWAppObj.listEvenHandler)
                {
                    if (tt != null)
                    {
                        tt.OnAppStarted();
                    }
                }
            }

            try
            {
                HostRef.PropertyBag.RecallSavedTestListState(FWAppObj.GetAppAppDataPath() + "//TestListStats.ini");
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.dockingStyle)
                    ((IAppPanel)mTestPanel).UpdateUI();
            }
            catch (Exception e)
            {
                throw new AppFrameworkException("Error in Loading session file");
            }

        }
        /// <summary>
        /// Dialog-driven twin of LoadSession(string), with an extra existence check on the chosen
        /// file. Unlike the path overload, a failure while restoring the test-list state is ignored
        /// here.
        /// </summary>
        public virtual void LoadSession()
        {
            OpenFileDialog ofileDialog = new OpenFileDialog();
            ofileDialog.Filter = "Test session (*.ses) | *.ses";
            if (ofileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                if (!File.Exists(ofileDialog.FileName))
                {
                    MessageBox.Show("Error: File not found");
                    return; //Error file not found
                }
                if (FWAppObj.ShowMessage("Current test session will be overwritten if you proceed. Would you like to continue?", "", "OKCancel") == "OK")
                {
                    bool bMovedAppData = false;
                    try
                    {
                        FWDebug.PrintLine("Checking Temp Diretory");
                        if (System.IO.Directory.Exists(FWAppObj.GetAppPath() + "\\" + "temp_project_Backup"))
                        {
                            System.IO.Directory.Delete(FWAppObj.GetAppPath() + "\\" + "temp_project_Backup", true);
                        }
                        System.IO.Directory.Move(FWAppObj.GetAppAppDataPath(), FWAppObj.GetAppPath() + "\\" + "temp_project_Backup");
                        bMovedAppData = true;


                        FWDebug.PrintLine("Generating Temp Diretory");
                        System.IO.FileStream oFStream = new System.IO.FileStream(ofileDialog.FileName, System.IO.FileMode.OpenOrCreate);
                        System.IO.BinaryReader oBReader = new BinaryReader(oFStream);
                        FWDebug.PrintLine("Loading Project");
                        string StrReadLine = "";
                        while (true)
                        {
                            StrReadLine = oBReader.ReadString();
                            if (StrReadLine.EndsWith("StartOfSessionContents\n"))
                                break;
                        }

                        System.IO.Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\Temp_project_compress");
                        System.IO.FileStream oFStreamWrite = new System.IO.FileStream(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress", System.IO.FileMode.Create);
                        System.IO.BinaryWriter oBWriter = new BinaryWriter(oFStreamWrite);
                        oBReader.BaseStream.CopyTo(oBWriter.BaseStream);

                        Thread.Sleep(500);
                        oBReader.Close();
                        oBReader.Dispose();
                        Thread.Sleep(500);
                        oBWriter.Close();
                        oBWriter.Dispose();

                        ZipCompressor.DecompressToDirectory(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\project_compress", FWAppObj.GetAppAppDataPath());
                        FWDebug.PrintLine("DeCompressing done");

                        System.IO.Directory.Delete(FWAppObj.GetAppPath() + "\\Temp_project_compress" + "\\", true);
                        FWDebug.PrintLine("Temp Directory  deleted");
                    }
                    catch (Exception e)
                    {
                        FWAppObj.ShowMessage("Unble to load session. This might be due to:\n" +
                            "1. This action required windows administrator right. Please relaunch application with administrator's right and try again.\n" +
                            "2. Incompatible file format, please ensure that you are loading the right file.", "Load Session", "OK");
                        if (bMovedAppData)
                            RestoreAppDataBackup();
                        return;
                    }
                }
                else
                {
                    return;
                }

                for (int x = 0; x < Panels.Count; x++)
                {
                    Panels[x].Initiaize(FWAppObj.FWHost);
                }

                Thread.Sleep(1000);
                //Load Global properties
                HostRef.PropertyBag.RecallProperty(FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini");
                //Notify event hanlders, panel and modules
                if (FWAppObj.listEvenHandler != null)
                {
                    foreach (FWEventHandler tt in FWAppObj.listEvenHandler)
                    {
                        if (tt != null)
                        {
                            tt.OnAppStarted();
                        }
                    }
                }

                try
                {
                    HostRef.PropertyBag.RecallSavedTestListState(FWAppObj.GetAppAppDataPath() + "//TestListStats.ini");
                    if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.dockingStyle)
                        ((IAppPanel)mTestPanel).UpdateUI();
                }
                catch (Exception e)
                {
                }


            }
        }
        /// <summary>
        /// Broadcasts the clicked text to every handler, runs the module's own action, calls the
        /// base handler, and then broadcasts "&lt;text&gt; Completed". Each broadcast loop sits
        /// inside a single try block, so a handler that throws stops delivery to the handlers after
        /// it.
        /// </summary>
        public override void OnMenuStripClick(string strMenuItem)
        {
            try
            {
                if (FWAppObj.listEvenHandler != null)
                {
                    foreach (FWEventHandler tt in FWAppObj.listEvenHandler)
                    {
                        if (tt != null)
                        {
                            tt.OnCustomEvent(strMenuItem, null); //pass an application level call to event handler
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }


            // The checks are independent ifs. Each menu text matches at most one of them, and
            // every text still reaches the base handler afterwards.
            if (strMenuItem == "Save App Property")
            {
                SaveProperty();
            }
            if (strMenuItem == "Load App Property")
            {
                LoadProperty();
            }
            if (strMenuItem == "Save Session")
            {
                SaveSession();
            }
            if (strMenuItem == "Load Session")
            {
                LoadSession();
            }
            if (strMenuItem == "New Session")
            {
                NewSession();
            }
            if (strMenuItem == "Debug Console")
            {
                FWDebug.ShowDebugConsole();
            }
            // The child part of the "Setup > Remote Clients" entry built in GetOptionMenu.
            if (strMenuItem == "Remote Clients")
            {
                DlgRemoteClients dlgRemoteClients = new DlgRemoteClients();
                ((Form)dlgRemoteClients).ShowDialog();
            }
            if (strMenuItem == "Remote API Configuration")
            {

            }
            // Import actions run only in AppAssembly builds, the same mode in which GetOptionMenu
            // offers them.
            if (FWAppObj.AppMode == AppBuildMode.AppAssembly)
            {
                if (strMenuItem == "Keysight Tx Application")
                {
                    //import scopeApp 
                    try
                    {
                        // The shared entity is created on first use and loaded from storage before
                        // the dialog fills in from it. It is saved after the dialog closes,
                        // whatever the dialog returned, and then all panels are refreshed.
                        if (ScopeAppImport.ScopeAppProjEntity == null)
                            ScopeAppImport.ScopeAppProjEntity = new ScopeAppEntity();
                        ScopeAppImport.LoadScopeAppEntity();
                        KeysightTxImportDlg importDLg = new KeysightTxImportDlg();
                        importDLg.GetInfoFromScopeEntity(ScopeAppImport.ScopeAppProjEntity);
                        importDLg.ShowDialog();
                        ScopeAppImport.SaveScopeAppEntity();
                        UpdateAllPanels(null);
                    }
                    catch (Exception e)
                    {
                        FWAppObj.ShowMessage("error in importing module:" + e.Message, "Error", "OK");
                    }
                }
                // Same flow as the Tx import, but without a try block, so an error here propagates
                // to the caller of OnMenuStripClick.
                if (strMenuItem == "Keysight Rx Application")
                {
                    if (RxAppImport.RxAppProjEntity == null)
                        RxAppImport.RxAppProjEntity = new RxAppEntity();
                    RxAppImport.LoadRxAppEntity();
                    KeysightRxImportDlg importDLg = new KeysightRxImportDlg();
                    importDLg.GetInfoFromRxEntity(RxAppImport.RxAppProjEntity);
                    importDLg.ShowDialog();
                    RxAppImport.SaveRxAppEntity();
                    UpdateAllPanels(null);


                }
            }
            base.OnMenuStripClick(strMenuItem);
            try
            {
                if (FWAppObj.listEvenHandler != null)
                {
                    foreach (FWEventHandler tt in FWAppObj.listEvenHandler)
                    {
                        if (tt != null)
                        {
                            tt.OnCustomEvent(strMenuItem + " Completed", null); //pass an application level call to event handler
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }

        }
        /// <summary>
        /// Returns the fourteen standard panels in a fixed order. Initiaize adds them to Panels in
        /// that order, and GenerateModuleDocks places them in the same order.
        /// </summary>
        public virtual List<IAppPanel> GetAppPanels()
        {
            List<IAppPanel> panellist = new List<IAppPanel>();
            IAppPanel Setup = new PanelEquipmentSetup();
            panellist.Add(Setup);
            IAppPanel panelbuildInfo = new SessionInfoPanel();
            panellist.Add(panelbuildInfo);
            IAppPanel panelEvent = new AppFrameWork.EventPanelObj.EventPanel();
            panellist.Add(panelEvent);
            IAppPanel panelconnection = new AppFrameWork.ConnectionDiagramPanelObj.ConnectionDiagramPanel();
            panellist.Add(panelconnection);
            IAppPanel panelPVT = new AppFrameWork.PVTModuleObj.PVTPanel();
            panellist.Add(panelPVT);
            IAppPanel panelSwitch = new AppFrameWork.SwitchObj.SwitchPanel();
            panellist.Add(panelSwitch);
            IAppPanel TestConditionsPanel = new AppFrameWork.TestConditionsObj.TestConditionPanel();
            panellist.Add(TestConditionsPanel);
            IAppPanel panelCustomControl = new AppFrameWork.CustomPanelObj.CustomControPanel();
            panellist.Add(panelCustomControl);
            IAppPanel panelTest = new AppFrameWork.TestListObj.StdPanelTestSelection();
            panellist.Add(panelTest);
            IAppPanel ConfigPanel = new ConfigVarPanel();
            panellist.Add(ConfigPanel);
            IAppPanel panelComplianceLimits = new AppFrameWork.ComplianceLimitsPanelObj.PanelComplianceLimits();
            panellist.Add(panelComplianceLimits);
            IAppPanel distrubbedProcess = new AppFrameWork.DistributedProcessObj.DistributedProcessPanel();
            panellist.Add(distrubbedProcess);
            IAppPanel panelTestRun = new AppFrameWork.RunTestObj.RunTestPanel();
            panellist.Add(panelTestRun);
            IAppPanel panelReport = new AppFrameWork.ReportModuleObj.ReportModulePanel();
            panellist.Add(panelReport);

            if (Plugin != null)
            {
                if (Plugin.GetAppPanels() != null)
                {
                    Dictionary<int, IAppPanel> dict = Plugin.GetAppPanels();
                }
            }

            return (panellist);
        }
        /// <summary>
        /// Registered in Initiaize as the module's message delegate. Each event name maps to the
        /// overload that takes a file path, so no file dialog opens. NewSession and LoadSession
        /// still ask for confirmation. Exceptions are swallowed, and the result is always the empty
        /// string.
        /// </summary>
        public virtual string ProcessEventMessageFromFramework(string strEvent, string strMessage)
        {
            string ReturnMessage = "";

            try
            {
                if (strEvent == "SaveAppProperty")
                {
                    SaveProperty(strMessage);
                }
                if (strEvent == "LoadAppProperty")
                {
                    LoadProperty(strMessage);
                }
                if (strEvent == "SaveSession")
                {
                    SaveSession(strMessage);
                }
                if (strEvent == "LoadSession")
                {
                    LoadSession(strMessage);
                }
                if (strEvent == "NewSession")
                {
                    NewSession();
                }
            }
            catch (Exception e)
            {

            }
            return ReturnMessage;
        }

        /// <summary>
        /// Start-up sequence. It clears the property bag, picks the docking style, resets FWAppObj,
        /// loads handlers and the plug-in, builds and initializes the panels, prunes them by the
        /// project, and recalls properties. It then loads the remote client list and the scope
        /// import entity. Errors inside the main block are shown and rethrown.
        /// </summary>
        public bool Initiaize(Host host)
        {
            DelegateModuleMessage = new DelegateModuleEventMessage(ProcessEventMessageFromFramework);
            bool result = true;
            FWAppObj.FWHost.PropertyBag.ClearPropertyBag();
            //read setting
            if (ProjectInfo.DockMode == "Dock")
            {
                FWAppObj.FWHost.FrameworkStyle = FrameworkStyle.dockingStyle;
            }
            else
            {
                FWAppObj.FWHost.FrameworkStyle = FrameworkStyle.messageStyle;
            }

            try
            {
                // Shared state is reset before AddEvenHandler fills the handler list, and HostRef
                // is assigned only afterwards.
                FWAppObj.DisposeFWAppObj();
                AddEvenHandler();
                HostRef = host;

                ShowRunButton = false;

                // Panels is not cleared here, so the new panels are appended to whatever the list
                // already holds.
                List<IAppPanel> PanelList = GetAppPanels();
                foreach (IAppPanel panel in PanelList)
                {
                    Panels.Add(panel);
                }
                SetAppMode();
                // The test panel is recorded only in docking style. If several panels report
                // TestListPanel, the last one wins.
                foreach (IAppPanel panel in PanelList)
                {
                    if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.dockingStyle)
                    {
                        if (panel.AppPanelType == PanelType.TestListPanel)
                        {
                            mTestPanel = (BaseBRIVATRAPanel)panel;
                        }
                    }
                }

                // The PVT panel is initialized only under one of the two Rx test app licenses, a
                // beta stress test plan license, or an AppAssembly build. Both of the last two can
                // hold at once, so it can be initialized twice. Every other panel is initialized
                // once.
                foreach (IAppPanel panel in Panels)
                {
                    if (panel.GetType() == typeof(PVTPanel))
                    {
                        if (FWAppObj.GetAppLicenseName() == "PCIe 3.0 Base Rx Test" || FWAppObj.GetAppLicenseName() == "Beltara PCIe 4.0 Base Rx Test")
                        {
                            panel.Initiaize(HostRef);
                        }
                        else
                        {
                            if (GetInstalledLicenses().ContainsKey("BRIVATRA_STRESS_TEST_PLAN"))
                            {
                                if (GetInstalledLicenses()["BRIVATRA_STRESS_TEST_PLAN"] == LicenseType.BetaLicense)
                                {
                                    panel.Initiaize(HostRef);
                                }
                            }


                            if (FWAppObj.AppMode == AppBuildMode.AppAssembly)
                            {
                                panel.Initiaize(HostRef);
                            }

                        }
                    }
                    else
                        panel.Initiaize(HostRef);
                }

                // Pruning runs only when the project lists its included panels, matched by
                // DisplayName. A matched panel is marked IncludePanel. Unmatched panels are
                // collected for removal, and an unmatched distributed-process panel also turns off
                // distributed runs and manual sequencing.
                if (ProjectInfo != null)
                {
                    ProjectInfo.FileExtension = GetFileExtention();
                    if (ProjectInfo.lIncludedPanels != null)
                    {
                        List<IAppPanel> removelist = new List<IAppPanel>();
                        foreach (IAppPanel panel in Panels)
                        {
                            bool panelfound = false;
                            foreach (string strPanelName in ProjectInfo.lIncludedPanels)
                            {
                                if (panel.DisplayName == strPanelName)
                                {
                                    if (panel.GetType().IsSubclassOf(typeof(BaseBRIVATRAPanel)))
                                        ((BaseBRIVATRAPanel)panel).IncludePanel = true;
                                    panelfound = true;

                                    if (panel.GetType() == typeof(PVTPanel))
                                    {
                                        if (FWAppObj.GetAppLicenseName() == "PCIe 3.0 Base Rx Test" || FWAppObj.GetAppLicenseName() == "Beltara PCIe 4.0 Base Rx Test")
                                        {
                                            //if main license is PCIe3.0 Base Rx Test, keep PVTPanel
                                            panelfound = true;
                                        }
                                        else
                                        {
                                            // Outside the two Rx test app licenses, an included
                                            // PVT panel is dropped when no stress test plan
                                            // license of any type is installed. Otherwise it is
                                            // initialized again here.
                                            if (!GetInstalledLicenses().ContainsKey("BRIVATRA_STRESS_TEST_PLAN"))
                                            {
                                                ((BaseBRIVATRAPanel)panel).IncludePanel = false;
                                                //remove from TestPanel List
                                                panelfound = false;
                                                continue;
                                            }
                                        }
                                        if (panelfound)
                                        {
                                            //if panelfound = false means it has been removed above
                                            panel.Initiaize(HostRef);
                                        }
                                    }
                                }
                            }
                            if (!panelfound)
                            {
                                removelist.Add(panel);
                                if (panel.AppPanelType == PanelType.DistributedProcessPanel)
                                {
                                    FWAppObj.EnableDistributedRun = false;
                                    FWAppObj.ManualTestSequence = false;
                                }
                            }
                        }
                        // Collected panels are removed only under these four license types. Under
                        // any other type every panel stays, though unmatched ones are not marked
                        // IncludePanel.
                        if (License == LicenseType.Expired || License == LicenseType.BetaLicense || License == LicenseType.SubscriptionOnly || License == LicenseType.LicenseOnly)
                        {
                            foreach (IAppPanel panel in removelist)
                            {
                                Panels.Remove(panel);
                            }
                        }
                    }
                }
                // PanelCount now follows the pruned list, replacing the 6 set in the constructor.
                PanelCount = Panels.Count;
                ClearAdditionalInfo();
                LoadProperties(); //load app properties at the end of the cycle
                // Handlers get OnAppStarted only after the properties have been recalled, so they
                // see the restored values.
                if (FWAppObj.listEvenHandler != null)
                {
                    foreach (FWEventHandler tt in FWAppObj.listEvenHandler)
                    {
                        tt.OnAppStarted();
                    }
                }

            }
            catch (Exception e)
            {
                // The message is shown and the exception rethrown. The caller gets the exception
                // rather than a false result.
                MessageBox.Show(e.Message);
                result = false;
                throw e;
            }
            UpdateAllPanels(null);
            //load client native ip configuration
            FWAppObj.RemoteClients = new RemoteClients();
            // A fresh client list replaces any previous one. It is then read from disk if either
            // the plain or the encrypted file exists. The deserializer is given the plain file
            // name in both cases.
            if (File.Exists(FWAppObj.GetAppConfigPath() + "\\RemoteClientList.xml") || File.Exists(FWAppObj.GetAppConfigPath() + "\\RemoteClientList.xml.BRIVATRACrypt"))
            {
                XmlEncription x = new XmlEncription();
                FWAppObj.RemoteClients =
                    x.DeSerialize(FWAppObj.GetAppConfigPath() + "\\RemoteClientList.xml", (typeof(RemoteClients))) as RemoteClients;
            }
            try
            {
                // A failed load of the scope import entity is only logged and does not fail
                // initialization.
                ScopeAppImport.LoadScopeAppEntity();
            }
            catch (Exception e)
            {
                //do not load non-existant scopeappEntity to remote client
                FWDebug.PrintErr("Error in importing additional Entity");
            }
            return result;
        }
        private bool LoadProperties(string absPath)
        {
            bool result = true;
            try
            {
                AppProperty oProperty = new AppProperty();
            }
            catch (Exception e)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Recalls properties and the ticked tests from the same PropertyFile.ini in the app data
        /// folder, then refreshes the panel named "SELECT". The result is that of RecallProperty.
        /// Any exception is wrapped as "Property error" and rethrown.
        /// </summary>
        public bool LoadProperties()
        {
            bool result = true;
            try
            {
                // The properties and the tests ticked in SELECT, as the last close or run saved them.
                string strPropertyFile = FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini";
                result = HostRef.PropertyBag.RecallProperty(strPropertyFile);
                HostRef.PropertyBag.RecallSavedTestListState(strPropertyFile);
                foreach (IAppPanel panel in Panels)
                {
                    if (panel.PanelName == "SELECT")
                        panel.UpdateUI();
                }
            }
            catch (Exception e)
            {
                result = false;
                throw new System.Exception("Property error", e);
            }
            return result;
        }

        /// <summary>
        /// Asks each panel, in list order, to push its values into the properties. An exception
        /// from any panel stops the loop and propagates to PrepareExecute.
        /// </summary>
        public bool UpdateProperties()
        {
                for (int i = 0; i < Panels.Count; i++)
                {
                    IAppPanel panel = Panels[i];
                    panel.UpdateProperties();
                }
            return true;
        }

        /// <summary>
        /// Turns a failure in UpdateProperties into a false result and writes it to the host's
        /// debug log.
        /// </summary>
        public bool PrepareExecute()
        {
            bool result = true;
            try
            {
                UpdateProperties();
            }
            catch (Exception e)
            {
                HostRef.WriteToDebugLogger(DebugModeType.modOff, "PrepareExecute() : ", e);
                result = false;
            }
            return result;
        }

        public bool UnLoad()
        {
            bool result = true;
            try
            {
            }
            catch (Exception e)
            {
                result = false;
            }
            return result;
        }
        public bool UnLoadProperties()
        {
            bool result = true;
            try
            {
            }
            catch (Exception e)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Runs RUN panel's test through Control.Invoke, which executes RunTest on the panel's UI
        /// thread and waits for it to return. The method then polls IsTestRunning every 200 ms, so
        /// the calling thread is blocked until the run ends. Without a RunTestPanel, the null
        /// reference is caught and the method returns false.
        /// </summary>
        public bool WorkerMethod()
        {
            bool success = true;
            try
            {
                // The host's Start runs the RUN panel's tests and returns when the run ends.
                RunTestPanel runPanel = (RunTestPanel)Panels.Find(p => p is RunTestPanel);
                runPanel.Invoke((MethodInvoker)runPanel.RunTest);
                while (FWAppObj.IsTestRunning())
                    Thread.Sleep(200);
            }
            catch (Exception e)
            {
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Stamps fixed base and project versions and saves the project as
        /// "&lt;Path&gt;\&lt;Name&gt;\&lt;Name&gt;." plus GetFileExtention(). For example, Path
        /// "C:\P" and name "Demo" give "C:\P\Demo\Demo." followed by the extension.
        /// </summary>
        public override bool CreateNewProject(AppFrameWork.ProjectInfo.ProjectInfoContainer ProjectInfo)
        {
            this.ProjectInfo = ProjectInfo;

            ProjectInfo.BaseVersion = "1.0.0.0";
            ProjectInfo.Version = "0.0.0.1";
            ProjectInfo.FileExtension = GetFileExtention();

            string sFileName = ProjectInfo.Path + "\\" + ProjectInfo.ProjectName + "\\" + ProjectInfo.ProjectName + "." + GetFileExtention();
            ProjectInfo.Save(sFileName);

            return true;
        }

        /// <summary>
        /// Adds general info, then writes AggregratedReport.csv when stress results exist. It then
        /// builds the single app report, including report methods found in the TestMethodDll DLLs,
        /// and finally one stress report per stress result.
        /// </summary>
        public override void GenerateReport()
        {
            GenerateGeneralInfo();

            StressTestResults stResults = ResultReport.StressTestResults;
            if (FWAppObj.TestTree != null)
            {
                if (FWAppObj.TestTree.Node != null)
                {
                    if (stResults != null)
                    {
                        if (stResults.listStressTestsResult != null)
                        {
                            if (stResults.listStressTestsResult.Count != 0)
                            {
                                //export aggregrate report for stress test
                                List<TestNode> ls = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                                // Test-condition iterations come from the condition container, and
                                // experiments come from the stress test plan. A CSV row covers one
                                // test and one iteration, with one column per experiment.
                                List<ConditionIteration> lIterations = FWAppObj.TestConditionContainer.GetAllPossibleConditions();
                                List<ConditionIteration> lExperiments = PVTStressTestPlan.GetAllPossibleConditions();
                                List<List<TestVar>> dataset_AllExperiments = new List<List<TestVar>>(); //merging test conditions and environmental conditions

                                string strFile = "AggregratedReport.csv";
                                StreamWriter oWriter = null;
                                try
                                {
                                    oWriter = new StreamWriter(FWAppObj.GetAppReportPath() + "\\" + strFile);
                                    for (int i = 0; i < lIterations.Count; i++)
                                    {
                                        for (int x = 0; x < lExperiments.Count; x++)
                                        {
                                            List<TestVar> experiment = new List<TestVar>();
                                            List<TestVar> iteration = new List<TestVar>();
                                            iteration.AddRange(lIterations[i].lTestVars);
                                            experiment.AddRange(lExperiments[x].lTestVars);
                                            dataset_AllExperiments = new List<List<TestVar>>() { iteration, experiment };
                                        }
                                    }

                                    // After the five fixed columns, each experiment gets a column
                                    // named by its text, with commas replaced by "__" so the name
                                    // stays in one cell. For example, "T=25,V=1" becomes
                                    // "T=25__V=1".
                                    oWriter.Write("Test Item, TestTag, Test Name, Test Conditions, Limits");
                                    for (int n = 0; n < lExperiments.Count; n++)
                                    {
                                        oWriter.Write("," + lExperiments[n].ToString().Replace(",", "__"));
                                    }
                                    oWriter.WriteLine();
                                    int itemNumber = 0;
                                    foreach (TestNode tn in ls)
                                    {
                                        for (int i = 0; i < lIterations.Count; i++)
                                        {
                                            // A test that is not conditional skips every iteration
                                            // here and is written once, in the block after this
                                            // loop.
                                            if (!tn.IsConditional)
                                            {
                                                continue;
                                            }
                                            bool bPass = false;//skipped non applicable test
                                            bool hasResult = false;//only print line if postprocess result is available
                                            ResultsContainer StressResultContainerMatched = null;
                                            // The row is written only if at least one experiment
                                            // has a result for this test and iteration. The last
                                            // matching container supplies the Limits column.
                                            for (int x = 0; x < lExperiments.Count; x++)
                                            {
                                                ResultsContainer r = ResultReport.GetStressResultContainer(lExperiments[x].ToDescriptiveString(), tn.Tag, lIterations[i].ToDescriptiveString());
                                                if (r != null)
                                                {
                                                    StressResultContainerMatched = r;
                                                    hasResult = true;
                                                }

                                            }
                                            if (!hasResult)
                                            {
                                                continue;
                                            }
                                            if (StressResultContainerMatched == null)
                                            {
                                                break;
                                            }
                                            itemNumber++;
                                            oWriter.Write(itemNumber + "," + tn.Tag + ",\"" + tn.TestNodeName + "\",");
                                            oWriter.Write(lIterations[i].ToString().Replace(",", "__"));

                                            oWriter.Write("," + StressResultContainerMatched.Limits);
                                            // One cell per experiment, in header order. Each cell
                                            // holds the value with its unit, or "NA" where that
                                            // experiment has no result, so the columns stay
                                            // aligned.
                                            for (int x = 0; x < lExperiments.Count; x++)
                                            {
                                                ResultsContainer r = ResultReport.GetStressResultContainer(lExperiments[x].ToDescriptiveString(), tn.Tag, lIterations[i].ToDescriptiveString());
                                                if (r == null)
                                                {
                                                    oWriter.Write(",NA");
                                                    bPass = false;
                                                }
                                                else
                                                {
                                                    oWriter.Write("," + r.ReportValueString() + r.Limits.Unit);
                                                    bPass = true;
                                                }
                                            }
                                            oWriter.WriteLine();
                                        }
                                        if (!tn.IsConditional)
                                        {
                                            bool bPass = false;//skipped non applicable test
                                            bool hasResult = false;//only print line if postprocess result is available
                                            ResultsContainer StressResultContainerMatched = null;
                                            for (int x = 0; x < lExperiments.Count; x++)
                                            {
                                                // Non-conditional results are looked up without an
                                                // iteration key. A test with no result in any
                                                // experiment goes straight to the next test.
                                                ResultsContainer r = ResultReport.GetStressResultContainer(lExperiments[x].ToDescriptiveString(), tn.Tag);
                                                if (r != null)
                                                {
                                                    StressResultContainerMatched = r;
                                                    hasResult = true;
                                                }

                                            }
                                            if (!hasResult)
                                            {
                                                continue;
                                            }
                                            if (StressResultContainerMatched == null)
                                            {
                                                break;
                                            }
                                            itemNumber++;
                                            // The name is followed by "," and then ",Limits". For
                                            // example, "3,TAG,"Name",,Limits" leaves the Test
                                            // Conditions cell empty for a non-conditional test.
                                            oWriter.Write(itemNumber + "," + tn.Tag + ",\"" + tn.TestNodeName + "\",");
                                            oWriter.Write("," + StressResultContainerMatched.Limits);
                                            for (int x = 0; x < lExperiments.Count; x++)
                                            {
                                                ResultsContainer r = ResultReport.GetStressResultContainer(lExperiments[x].ToDescriptiveString(), tn.Tag);
                                                if (r == null)
                                                {
                                                    oWriter.Write(",NA");
                                                    bPass = false;
                                                }
                                                else
                                                {
                                                    oWriter.Write("," + r.ReportValueString() + r.Limits.Unit);
                                                    bPass = true;
                                                }
                                            }
                                            oWriter.WriteLine();
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    // The message mentions closing old reports because an open
                                    // copy of the CSV makes the writer fail.
                                    FWAppObj.ShowMessage("Error in generating data aggregration report. Please close all reports generated previously", "Report Error", "OK");
                                }
                                finally
                                {
                                    // The finally block closes the writer and opens the CSV with
                                    // its associated program, even after a write error.
                                    if (oWriter != null)
                                        oWriter.Close();
                                    try
                                    {
                                        System.Diagnostics.Process.Start(FWAppObj.GetAppReportPath() + "\\" + strFile);
                                    }
                                    catch (Exception)
                                    {
                                        FWAppObj.ShowMessage("Error in generating data aggregration report. Please close all reports generated previously", "Report Error", "OK");
                                    }

                                }

                            }
                        }
                    }
                }
            }

            //generate single app report
            FWReporter f = new FWReporter();
            // The general items and the result table are written before the DLL report methods
            // run, so their additions follow them in the report.
            f.CreateNewReport();
            f.GenerateGeneralItemsReport(f.GetPdfWriter());
            f.GenerateResultTable();
            Assembly[] Assmeblies = AppDomain.CurrentDomain.GetAssemblies();
            if (System.IO.Directory.Exists(FWAppObj.GetAppPath() + "\\" + "TestMethodDll"))
            {
                string[] files = System.IO.Directory.GetFiles(FWAppObj.GetAppPath() + "\\" + "TestMethodDll");
                if (files != null)
                    foreach (string str in files)
                    {
                        if (!str.ToUpper().EndsWith("DLL"))
                            continue;
                        // The DLLs are loaded again here. Each BaseReportMethod subclass is
                        // created with a parameterless constructor and given the shared reporter.
                        // The cast to IReportImpl requires every such subclass to implement that
                        // interface.
                        Assembly oLoad = Assembly.LoadFrom(str);
                        Type[] oType = oLoad.GetTypes();
                        foreach (Type t in oType)
                        {
                            if (t.IsSubclassOf(typeof(BaseReportMethod)))
                            {
                                BaseReportMethod test = (BaseReportMethod)System.Activator.CreateInstance(t);
                                test.FWReporter = f; //assign report for framework
                                ((IReportImpl)test).GenerateReport();
                            }
                        }
                    }
            }
            f.GenerateReport();
            f.CompleteAndViewReport();

            if (stResults != null)
            {
                if (stResults.listStressTestsResult != null)
                {
                    // Each stress result gets its own reporter, created, filled, completed and
                    // opened in turn.
                    foreach (StressTestResult stressResult in stResults.listStressTestsResult)
                    {
                        f = new FWReporter();
                        f.CreateNewStressReport(stressResult);
                        f.GenerateStressTestResultTable(stressResult);
                        f.GenerateStressTestReport(stressResult);
                        f.CompleteStressTestReport(stressResult);
                        f.ViewStressTestReport(stressResult);
                    }
                }
            }
        }     
    
        public virtual void AppendAdditionalInfo(string strDescriptor, string strValue)
        {
        }
        public virtual void ClearAdditionalInfo()
        {
            if (FWAppObj.GetFWControl("OtherInfo") != null)
            {
            }
        }
        /// <summary>
        /// In docking style, all panels are placed in one holder control docked on the right, and
        /// the test panel is docked on the left, but only when mTestPanel is set. Otherwise
        /// MainDock stays null. The debug log is then docked at the bottom relative to MainDock, in
        /// both styles.
        /// </summary>
        public virtual void GenerateModuleDocks()
        {
            Panel oPanelHolder = new Panel();
            HostRef.DockManager.ClearDockWindow();
            MainDock = null;
            if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.dockingStyle)
            {
                foreach (IAppPanel p in Panels)
                {
                    oPanelHolder.SizeChanged += oPanelHolder_SizeChanged;
                    // Adding a control to the holder makes it the holder's child. These casts
                    // require every panel to be a UserControl.
                    oPanelHolder.Controls.Add((Control)p);
                    ((UserControl)p).BorderStyle = BorderStyle.FixedSingle;

                }
                if (mTestPanel != null)
                {
                    HostRef.DockManager.AddDock(HostRef.DockManager.BarManager, "Test List", DevComponents.DotNetBar.eDockSide.Left, 0, true, 240, 150, true, (Control)mTestPanel, null);
                    MainDock = HostRef.DockManager.AddDock(HostRef.DockManager.BarManager, "Panel", DevComponents.DotNetBar.eDockSide.Right, 2, true, 200, 650, true, (Control)oPanelHolder, null).WindowHandel;
                }


            }
            FWAppObj.FWHost.HideDock();//can put anywhere before showing of if first

            FWDebug.InitDebugView();
            if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.dockingStyle)
            {
                BRIVATRADockingWindow DockingDLC = HostRef.DockManager.AddDock(HostRef.DockManager.BarManager, "Debug Log", DevComponents.DotNetBar.eDockSide.Bottom, 4, false, 60, 200, false, (Control)FWDebug.DebugView, MainDock);
                DockingDLC.WindowHandel.AcceptDropItems = true;
            }
            else
            {
                BRIVATRADockingWindow DockingDLC = HostRef.DockManager.AddDock(HostRef.DockManager.BarManager, "Debug Log", DevComponents.DotNetBar.eDockSide.Bottom, 1, false, 80, 160, true, (Control)FWDebug.DebugView, MainDock);
                DockingDLC.WindowHandel.AcceptDropItems = true;
            }

            HostRef.DockManager.SetLayoutForBars();
            if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.dockingStyle)
            {
                FWAppObj.FWHost.ShowDock();
            }
            else
            {
                //docking bars and test panels are completed before debug panel is shown
                FWAppObj.FWHost.ShowDock();
                // In message style the debug log bar is set to 360 pixels high and then hidden, so
                // it is only sized now and shown later.
                FWAppObj.FWHost.DockManager.BarManager.BottomDockSite.GetDocumentUIManager().SetBarHeight(FWAppObj.FWHost.DockManager.GetBar("Debug Log"), 360);
                FWAppObj.FWHost.DockManager.hideform("Debug Log");
            }
        }
        /// <summary>
        /// Forwards the holder's new size to every panel. The cast requires each panel to derive
        /// from BaseBRIVATRAPanel.
        /// </summary>
        void oPanelHolder_SizeChanged(object sender, EventArgs e)
        {
            if (Panels != null)
            {
                for (int i = 0; i < Panels.Count; i++)
                {
                    ((BaseBRIVATRAPanel)Panels[i]).OnDockSizeChanged((Panel)sender);
                }

            }
        }
        /// <summary>
        /// A save is refused only when all three conditions hold: the tree's app name differs from
        /// the running app, the registry does not yield the developer ID, and the tree's highest
        /// user right is "SuperDeveloper". Every other case goes to the base save.
        /// </summary>
        public override void SaveProject()
        {
            if (FWAppObj.TestTree.AppName != FWAppObj.GetAppName())
            {
                //compare whether the dev versions are the same. if cannot decode the vlaue, not equal
                if (GetDeveloperHashKey() != SuperDeveloperID)
                {
                    if (FWAppObj.TestTree.GetMaxUserRights() == "SuperDeveloper")
                    {
                        FWAppObj.ShowMessage("You do not have super developer rights to overwrite project name!", "User Access Error", "OK");
                        return;
                    }
                }
            }
            base.SaveProject();
        }
        /// <summary>
        /// Uses the same SESSION_INFO gate as UpdateInfo, then adds eight fixed items from the
        /// properties. During a run it first refreshes the revision and then adds one item per line
        /// of the plug-in's equipment info.
        /// </summary>
        public override void GenerateGeneralInfo()
        {
            bool includePanel = true;
            foreach (IAppPanel panel in Panels)
            {
                if (panel.PanelName == "SESSION_INFO")
                {
                    if (!((BaseBRIVATRAPanel)panel).IncludePanel)
                    {
                        if (!(License != LicenseType.LicenseOnly && License != LicenseType.SubscriptionOnly) || License == LicenseType.BetaLicense)
                        {
                            includePanel = false;
                        }
                    }
                }
            }

            if (!includePanel)
            {
                return;
            }

            if (FWAppObj.IsTestRunning()) {
                UpdateInfo();
            }

            ResultReport.AddGeneralItem("DUT Information", "DUT Manufacturer", FWAppObj.GetProperty("DUTManufacturer"));
            ResultReport.AddGeneralItem("DUT Information", "DUT Model Number", FWAppObj.GetProperty("DUTModelNumber"));
            ResultReport.AddGeneralItem("DUT Information", "DUT Serial Number", FWAppObj.GetProperty("DUTSerialNumber"));
            ResultReport.AddGeneralItem("DUT Information", "DUT Comments", FWAppObj.GetProperty("DUTComments"));
            ResultReport.AddGeneralItem("Test Information", "Test Lab", FWAppObj.GetProperty("TestLab"));
            ResultReport.AddGeneralItem("Test Information", "Test Operator", FWAppObj.GetProperty("TestOperator"));
            ResultReport.AddGeneralItem("Test Information", "Test Date", FWAppObj.GetProperty("TestDate"));
            ResultReport.AddGeneralItem("Software Version", "Software Revision", FWAppObj.GetProperty("SoftwareRevision"));

            if (FWAppObj.IsTestRunning())
            {
                string strInfo = Plugin.GetEquipmentInfo();

                if (strInfo != "")
                {
                    // Lines are separated by CRLF, and each one is split on ':'. For example,
                    // "Scope: M1" adds "Scope" with "M1", while "Addr: 10:20" keeps only "10"
                    // because the later parts are dropped. Lines without a colon are skipped.
                    string[] infos = strInfo.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (infos != null)
                    {
                        foreach (string strSubInfo in infos)
                        {
                            string[] strInfoItem = strSubInfo.Trim().Split(new char[] { ':' });
                            if (strInfoItem.Length >= 2)
                            {
                                ResultReport.AddGeneralItem("Software Version", strInfoItem[0].Trim(), strInfoItem[1].Trim());
                            }
                        }
                    }
                }
            }
        }

    }
}
