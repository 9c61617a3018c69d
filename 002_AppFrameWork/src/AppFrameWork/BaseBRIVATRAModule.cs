using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AppFrameWork.ProjectInfo;
using AppFrameWork.ReportModuleObj;

namespace AppFrameWork
{
    /// <summary>
    /// Base of every application module: the IModule members, the panels and the module's view
    /// of the framework licences (through the host's licence manager).
    /// </summary>
    public abstract class BaseBRIVATRAModule : IModule
    {
        /// <summary>
        /// Key of the encoded licence list read by DlgAddEquipment (the same placeholder it holds).
        /// </summary>
        private const string LICENSE_LIST_KEY = "LICENSE_KEY_PLACEHOLDER";

        public Host HostRef = null;
        public DevComponents.DotNetBar.Bar MainDock = null;   // the dock bar of the module's panels
        public BaseBRIVATRAPanel mTestPanel = null;
        public bool ShowRunButton = true;
        public DelegateModuleEventMessage DelegateModuleMessage = null;

        protected BaseBRIVATRAModule()
        {
            Panels = new List<IAppPanel>();
            OverlayList = new List<int>();
            License = LicenseType.EXPIRED;
            AppLicenseName = "";
            AppDisplayName = "";
            AppVersion = "";
            AppDataFolder = "";
            HelpFileLocation = "";
        }

        #region IModule properties
        public virtual bool EnableRunWithoutAuq { get; set; }
        public virtual ProjectInfoContainer ProjectInfo { get; set; }
        public virtual string AppLicenseName { get; set; }
        public virtual string AppDisplayName { get; set; }
        public virtual string HelpFileLocation { get; set; }
        public virtual int PanelCount { get; set; }
        public virtual List<IAppPanel> Panels { get; set; }
        public virtual LicenseType License { get; set; }
        public virtual string AppVersion { get; set; }
        public virtual string AppDataFolder { get; set; }
        public virtual int SignalPlotWidth { get; set; }
        public virtual int SignalPlotHeight { get; set; }
        public virtual bool ShowLogger { get; set; }
        public virtual bool ShowSignalWindow { get; set; }
        public virtual bool ShowProgressPanel { get; set; }
        public virtual bool ShowThumbNailViewer { get; set; }
        public virtual bool ShowFlashResultTable { get; set; }
        public virtual bool IsOverlayEnabled { get; set; }
        public virtual bool IsAnnotationEnabled { get; set; }
        public virtual List<int> OverlayList { get; set; }
        public virtual bool ShowTestSelectDockAfterRun { get; set; }
        public virtual bool Is_Contains_Flash_SuperGrid { get; set; }
        #endregion

        #region IModule methods
        public virtual FWEventHandler GetEventHandler()
        {
            return null;
        }

        public virtual string GetFileExtention()
        {
            return "";
        }

        public virtual List<string> GetOptionMenu()
        {
            return new List<string>();
        }

        public virtual IAppPanel GetPanel(string name)
        {
            if (Panels == null)
                return null;
            return Panels.FirstOrDefault(p => p != null && p.PanelName == name);
        }

        public virtual IAppPanel GetPanel(PanelType pType)
        {
            if (Panels == null)
                return null;
            return Panels.FirstOrDefault(p => p != null && p.AppPanelType == pType);
        }

        /// <summary>
        /// Keeps the host and initialises every panel with it.
        /// </summary>
        public virtual bool Initiaize(Host host)
        {
            HostRef = host;
            return AllPanels(panel => panel.Initiaize(host));
        }

        /// <summary>
        /// True unless the module's licence has expired.
        /// </summary>
        public virtual bool CheckLicense()
        {
            return LicenseState() != LicenseType.EXPIRED;
        }

        public virtual bool WorkerMethod()
        {
            return true;
        }

        /// <summary>
        /// Drops the panels; saving is SaveProject's.
        /// </summary>
        public virtual bool UnLoad()
        {
            if (Panels != null)
            {
                Panels.Clear();
            }
            mTestPanel = null;
            return true;
        }

        public virtual List<Color> UpdateBusdiagramColor()
        {
            return new List<Color>();
        }

        public virtual bool PrepareExecute()
        {
            return true;
        }

        /// <summary>
        /// The licence the licence manager found for this module.
        /// </summary>
        public virtual LicenseType LicenseState()
        {
            Host host = GetHost();
            if (host != null && host.ModuleManager != null && host.ModuleManager.Modules != null)
            {
                string strName = GetActiveLicenseName();
                foreach (ModuleInfo info in host.ModuleManager.Modules)
                {
                    if (info.AppLicenseName == strName)
                        return info.License;
                }
            }
            return License;
        }

        public virtual bool UpdateProperties()
        {
            return AllPanels(panel => panel.UpdateProperties());
        }

        public virtual bool UpdateUI()
        {
            return AllPanels(panel => panel.UpdateUI());
        }

        /// <summary>
        /// Hands the call to every panel; true unless a panel answers false (the panels after it
        /// are still called).
        /// </summary>
        private bool AllPanels(Func<IAppPanel, bool> call)
        {
            bool bResult = true;
            if (Panels != null)
            {
                foreach (IAppPanel panel in Panels)
                {
                    if (panel != null && !call(panel))
                        bResult = false;
                }
            }
            return bResult;
        }

        public virtual bool Customizable()
        {
            return false;
        }

        /// <summary>
        /// Keeps the project and writes its file, Path\ProjectName\ProjectName.extension.
        /// </summary>
        public virtual bool CreateNewProject(ProjectInfoContainer ProjectInfo)
        {
            this.ProjectInfo = ProjectInfo;
            ProjectInfo.FileExtension = GetFileExtention();
            ProjectInfo.Save(ProjectInfo.Path + "\\" + ProjectInfo.ProjectName + "\\" + ProjectInfo.ProjectName + "." + ProjectInfo.FileExtension);
            return true;
        }

        /// <summary>
        /// Saves every panel, the project file and the application properties.
        /// </summary>
        public virtual void SaveProject()
        {
            if (Panels != null)
            {
                foreach (IAppPanel panel in Panels)
                {
                    if (panel != null)
                        panel.SavePanel();
                }
            }
            if (ProjectInfo != null && !string.IsNullOrEmpty(ProjectInfo.ProjectName))
            {
                ProjectInfo.Save(ProjectInfo.Path + "\\" + ProjectInfo.ProjectName + "\\" + ProjectInfo.ProjectName + "." + ProjectInfo.FileExtension);
            }
            Host host = GetHost();
            if (host != null && host.PropertyBag != null)
            {
                host.PropertyBag.SaveProperty(FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini");
            }
        }

        public virtual List<ModuleInfo> GetSubApps()
        {
            return null;
        }

        public virtual void OnMenuStripClick(string strMenuItem)
        {
        }

        public virtual void GenerateModuleDocks()
        {
        }

        public virtual void GenerateReport()
        {
        }

        /// <summary>The PDF of the results selected in the REPORT panel, as IxraTra writes it less its plot filter.</summary>
        public virtual void GenerateSelectedTestReport(List<ResultsContainer> lReportToGenerate)
        {
            GenerateGeneralInfo();
            FWReporter oReporter = new FWReporter();
            oReporter.CreateNewReport();
            oReporter.GenerateGeneralItemsSimpleReport(oReporter.GetPdfWriter());
            oReporter.GenerateSelectedTestReport(lReportToGenerate);
            oReporter.CompleteAndViewReport();
        }

        public virtual int GetHeight()
        {
            return 0;
        }
        #endregion

        #region Module members
        /// <summary>
        /// General information of the report (DUT, test set-up); modules add theirs.
        /// </summary>
        public virtual void GenerateGeneralInfo()
        {
        }

        public virtual List<string> GetCompatibleFileExtension()
        {
            return new List<string>() { GetFileExtention() };
        }

        /// <summary>
        /// Asks every panel but the caller to update.
        /// </summary>
        public virtual void UpdateAllPanels(IAppPanel oCaller)
        {
            if (Panels == null)
                return;
            foreach (IAppPanel panel in Panels)
            {
                if (panel != null && panel != oCaller)
                    panel.UpdateUI();
            }
        }

        /// <summary>
        /// Developer mode with a developer licence of this application, else user mode; passed
        /// on to FWAppObj and to every panel.
        /// </summary>
        public virtual void SetAppMode()
        {
            AppMode mode = AppMode.User;
            LicenseType? license = GetFrameworkLicenses(AppLicenseName);
            if (license == LicenseType.DEMO_DEVELOPER || license == LicenseType.PERM_DEVELOPER)
            {
                mode = AppMode.Developer;
            }
            FWAppObj.AppMode = mode;
            if (Panels == null)
                return;
            foreach (IAppPanel panel in Panels)
            {
                if (panel is BaseBRIVATRAPanel)
                    ((BaseBRIVATRAPanel)panel).SetMode(mode.ToString());
            }
        }
        #endregion

        #region Licences
        /// <summary>
        /// "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL" while the module and its framework licence are
        /// valid, else "BRIVATRA_LICENSE_INVALID".
        /// </summary>
        public virtual string ValidateLicense()
        {
            LicenseType state = LicenseState();
            LicenseType? framework = GetFrameworkLicenses(GetActiveLicenseName());
            if (state == LicenseType.EXPIRED || framework == null || framework == LicenseType.EXPIRED)
            {
                return "BRIVATRA_LICENSE_INVALID";
            }
            return "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL";
        }

        /// <summary>
        /// The licence the licence manager holds under that name; null when it holds none.
        /// </summary>
        public virtual LicenseType? GetFrameworkLicenses(string strLicenseName)
        {
            BRIVATRALicenseManager manager = GetLicenseManager();
            if (manager == null || manager.AppLicenseList == null)
                return null;
            AppLicense license = manager.AppLicenseList.FirstOrDefault(l => l.AppLicenseName == strLicenseName);
            if (license == null)
                return null;
            return license.License;
        }

        /// <summary>
        /// Every licence the licence manager holds, by name.
        /// </summary>
        public virtual Dictionary<string, LicenseType> GetInstalledLicenses()
        {
            Dictionary<string, LicenseType> licenses = new Dictionary<string, LicenseType>();
            BRIVATRALicenseManager manager = GetLicenseManager();
            if (manager == null || manager.AppLicenseList == null)
                return licenses;
            foreach (AppLicense license in manager.AppLicenseList)
            {
                licenses[license.AppLicenseName] = license.License;
            }
            return licenses;
        }

        /// <summary>
        /// The optional licences of this application that are installed and not expired.
        /// </summary>
        public virtual List<string> GetAllLicenseOptions()
        {
            List<string> options = new List<string>();
            Dictionary<string, LicenseType> installed = GetInstalledLicenses();
            List<string> optional = GetOptionalLicenseOption();
            Host host = GetHost();
            if (host != null && host.ModuleManager != null && host.ModuleManager.Modules != null)
            {
                foreach (ModuleInfo info in host.ModuleManager.Modules)
                {
                    if (info.AppLicenseName == AppLicenseName && info.OptionalLicenses != null)
                        optional.AddRange(info.OptionalLicenses);
                }
            }
            foreach (string name in optional.Distinct())
            {
                if (installed.ContainsKey(name) && installed[name] != LicenseType.EXPIRED)
                    options.Add(name);
            }
            return options;
        }

        /// <summary>
        /// Groups of licences of which one group must be held to run this application (from the
        /// project); empty means the application's own licence.
        /// </summary>
        public virtual List<List<string>> GetRequiredLicenseOption()
        {
            if (ProjectInfo != null && ProjectInfo.GetRequiredLicenseOption() != null)
                return ProjectInfo.GetRequiredLicenseOption();
            return new List<List<string>>();
        }

        public virtual List<string> GetOptionalLicenseOption()
        {
            if (ProjectInfo != null && ProjectInfo.GetOptionalLicenseOption() != null)
                return new List<string>(ProjectInfo.GetOptionalLicenseOption());
            return new List<string>();
        }

        /// <summary>
        /// The installed licences, name and type each encoded as DlgAddEquipment reads them.
        /// </summary>
        public virtual Dictionary<string, string> GetEndcodedLS()
        {
            Dictionary<string, string> encoded = new Dictionary<string, string>();
            foreach (KeyValuePair<string, LicenseType> pair in GetInstalledLicenses())
            {
                encoded[EncodeString(pair.Key)] = EncodeString(pair.Value.ToString());
            }
            return encoded;
        }

        private static string EncodeString(string strValue)
        {
            List<string> bytes = new List<string>();
            for (int i = 0; i < strValue.Length; i++)
            {
                short c = (short)(strValue[i] + LICENSE_LIST_KEY[i % LICENSE_LIST_KEY.Length]);
                bytes.Add(((byte)(c >> 8)).ToString("X2"));
                bytes.Add(((byte)c).ToString("X2"));
            }
            return string.Join("-", bytes);
        }

        /// <summary>
        /// The licence name of the loaded project, else that of the module.
        /// </summary>
        private string GetActiveLicenseName()
        {
            if (ProjectInfo != null && !string.IsNullOrEmpty(ProjectInfo.AppLicenseName))
                return ProjectInfo.AppLicenseName;
            return AppLicenseName;
        }

        private Host GetHost()
        {
            return HostRef != null ? HostRef : FWAppObj.FWHost;
        }

        private BRIVATRALicenseManager GetLicenseManager()
        {
            Host host = GetHost();
            return host == null ? null : host.LicenseManager;
        }
        #endregion
    }
}
