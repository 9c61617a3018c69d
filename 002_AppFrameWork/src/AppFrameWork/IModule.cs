/*
 * Defines what an application module exposes to its host. This includes names, version, license
 * and data folder, panels looked up by name or by PanelType, and flags for docked windows and plot
 * features. It also covers project creation and saving, reports, menu clicks and sub-app listing.
 * Initiaize receives the Host and returns a bool, as do the license check, the worker method,
 * unloading and the prepare and update calls.
 */
using System.Collections.Generic;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using System.Drawing;

namespace AppFrameWork
{
    public interface IModule
    {
        FWEventHandler GetEventHandler();
        string GetFileExtention();
        List<string> GetOptionMenu();
        bool EnableRunWithoutAuq { get; set; }
        ProjectInfoContainer ProjectInfo { set; get; }
        string AppLicenseName { get; set; }
        string AppDisplayName { get; set; }
        string HelpFileLocation { get; set; }
        /// <summary>
        /// PanelCount and Panels are separate settable properties, so the interface does not keep
        /// the count equal to the list length.
        /// </summary>
        int PanelCount { get; set; }
        List<IAppPanel> Panels { get; set; }
        LicenseType License { get; set; }
        string AppVersion { get; set; }
        string AppDataFolder { get; set; }
        int SignalPlotWidth { get; set; }
        int SignalPlotHeight { get; set; }
        bool ShowLogger { get; set; }
        bool ShowSignalWindow { get; set; }
        bool ShowProgressPanel { get; set; }
        bool ShowThumbNailViewer { set; get; }
        bool ShowFlashResultTable { set; get; }
        bool IsOverlayEnabled { get; set; }
        bool IsAnnotationEnabled { set; get; }
        List<int> OverlayList { get; set; }
        bool ShowTestSelectDockAfterRun { set; get; }
        bool Is_Contains_Flash_SuperGrid { set; get; }
        IAppPanel GetPanel(string name);
        IAppPanel GetPanel(PanelType pType);
        bool Initiaize(Host host);
        bool CheckLicense();
        bool WorkerMethod();
        bool UnLoad();
        List<Color> UpdateBusdiagramColor();
        bool PrepareExecute();
        LicenseType LicenseState();
        bool UpdateProperties();
        bool UpdateUI();
        bool Customizable();
        /// <summary>
        /// CreateNewProject takes a ProjectInfoContainer, the same type as the ProjectInfo
        /// property.
        /// </summary>
        bool CreateNewProject(ProjectInfoContainer ProjectInfo);
        void SaveProject();
        List<ModuleInfo> GetSubApps();
        void OnMenuStripClick(string strMenuItem);
        void GenerateModuleDocks();
        void GenerateReport();
        /// <summary>
        /// Selected-test reports take a list of ReportModuleObj.ResultsContainer, while
        /// GenerateReport takes nothing.
        /// </summary>
        void GenerateSelectedTestReport(List<ReportModuleObj.ResultsContainer> lReportToGenerate);
        int GetHeight();
    }
}
