/*
 * Main window of the test host: the constructor creates the framework Host, publishes it to
 * FWAppObj, routes the Host's callbacks to the status bar, logger and thumbnail strip, and docks
 * the bars around a central module panel. Nothing is loaded until the first tick of
 * timerSplashScreen calls StartUp. StartUp initialises equipment, discovers modules, then reopens
 * the saved project or active application, or else shows the module list. ReLoadModule is the one
 * path that swaps the hosted module, used by start-up, the module list and ProjectSetup's
 * commands. Host callbacks may arrive on worker threads, so every UI change they make goes through
 * Ui.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using BRIVATRA.Server;
using BRIVATRA.Server.UserAccountNew;
using System.Collections.Concurrent;

namespace HostApplication
{
    #region HostProperty
    /// <summary>Defines the store indexes for host properties.</summary>
    public enum HostPropertyItem
    {
        /// <summary>
        /// SaveProperty uses this member's name, "ACTIVE_APP", as the property-bag key, so renaming
        /// it changes the stored key.
        /// </summary>
        ACTIVE_APP = 0,
        NONE
    }
    
    #endregion

    #region Delegate
    /// <summary>A user's delegate for RxTESTErrorCallback</summary> 
    public delegate void DelegateOnProcessComplete();
    /// <summary>A user's delegate for RxTESTStatusCallback</summary> 
    public delegate void DelegateStatus();
    #endregion

   

    /// <summary>The program's main window: starts the framework's Host, lists the installed
    /// application modules and hosts the active one, with the menu bar, status bar, progress bar
    /// and the cineloop strip of test thumbnails.</summary>
    public partial class HostApplication : Form
    {
        /// <summary>
        /// Shared with the framework through FWAppObj.FWHost; all module loading, logging and run
        /// state go through it.
        /// </summary>
        Host m_Host = null;
        DevComponents.DotNetBar.DotNetBarManager m_BarManager = null;
        /// <summary>
        /// Created with the form; its HostApplication back-reference is set in the constructor
        /// before any menu handler can run.
        /// </summary>
        ProjectSetup.ProjectSetup m_ProjectSetup = new ProjectSetup.ProjectSetup();
        ListBox m_ModuleList = null;
        Panel m_ModulePanel = null;
        FlowLayoutPanel m_FilmStrip = null;
        DevComponents.DotNetBar.ButtonItem m_OptionMenu = null;
        /// <summary>
        /// Frames in arrival order; a frame's FrameNumber is its position plus one, and OnThumbNail
        /// finds it again by its Tag, the image location.
        /// </summary>
        List<ProgressImage> m_Frames = new List<ProgressImage>();
        /// <summary>
        /// How many of the newest frames LayoutFilmStrip leaves visible; the window menu items set
        /// it to 1 through 8.
        /// </summary>
        int m_WindowSize = 8;
        /// <summary>
        /// Frame size step, 1 through 9 from the frame menu items; LayoutFilmStrip turns it into a
        /// height of 40 + 20 * step, so the default 3 gives 100 pixels.
        /// </summary>
        int m_FrameSize = 3;
        /// <summary>
        /// Guards StartUp so it runs once even if the splash timer ticks again.
        /// </summary>
        bool m_StartUpDone = false;

        public HostApplication()
        {
            InitializeComponent();
            m_Host = new Host();
            FWAppObj.FWHost = m_Host;
            AppFrameWork.TCPIPServer.FrameworkTCPIPServer.StartServer();
            m_Host.DelegateStatus = OnStatusMessage;
            m_Host.DelegateLogger = OnStatusLogger;
            m_Host.DelegateTestResultLogger = OnTestResultLog;
            m_Host.DelegateThumbNailLocation = OnThumbNail;
            m_Host.DelegateWFPlotFormatChange = OnPlotFormatChange;
            // Starts as an empty handler; btnStartTest_Click invokes it before each run.
            m_Host.DelegateRunButtonClick = delegate { };

            m_BarManager = new DevComponents.DotNetBar.DotNetBarManager();
            m_BarManager.ParentForm = this;
            // The dock manager is bound to a bar manager whose ParentForm is already this form.
            m_Host.DockManager.Initialize(m_BarManager);

            m_ProjectSetup.HostApplication = this;
            // Runs after m_ProjectSetup.HostApplication is set, because the project commands it
            // wires call back into this form.
            PlaceMenuItems();

            // The film strip fills the lower expandable panel and scrolls sideways, since wrapping
            // is off.
            m_FilmStrip = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, WrapContents = false };
            expandablePanel1.Controls.Add(m_FilmStrip);
            m_FilmStrip.BringToFront();
            m_ModulePanel = new Panel { Dock = DockStyle.Fill };
            TBar1.Dock = DockStyle.Top;
            NotificationBar.Dock = DockStyle.Bottom;
            expandablePanel2.Dock = DockStyle.Bottom;
            expandablePanel1.Dock = DockStyle.Bottom;
            // WinForms docks controls from the back of the z-order to the front, so bringing the
            // Fill panel to the front makes it take only the space the top and bottom bars leave.
            Controls.Add(m_ModulePanel);
            m_ModulePanel.BringToFront();

            m_Host.Create_ScreenShot_Resutls_Table();
            // Each resize restarts the timer, so the film strip and dock layout are redone once,
            // after resizing pauses.
            Resize += delegate { timerResize.Stop(); timerResize.Start(); };
            FormClosing += HostApplication_FormClosing;
            Shown += delegate { new SplashScreen(m_Host).Show(this); };
            // The progress timer polls the Host's ProgressValue; the splash timer's first tick
            // starts StartUp.
            timerProgressBar.Start();
            timerSplashScreen.Start();
        }

        #region Menu
        /// <summary>Places the items the designer creates but does not place, and wires every Click.</summary>
        private void PlaceMenuItems()
        {
            // Fixed positions 0 to 6 put these items before any others on the bar; BuildOptionMenu
            // later inserts the Options menu right after btnPrefex.
            TBar1.Items.Insert(0, btnStartTest);
            TBar1.Items.Insert(1, btnStopTest);
            TBar1.Items.Insert(2, btnNewTest);
            TBar1.Items.Insert(3, btnBrowse);
            TBar1.Items.Insert(4, buttonItem1);
            TBar1.Items.Insert(5, btnSetting);
            TBar1.Items.Insert(6, btnPrefex);
            buttonItem1.Text = "Save";

            btnStartTest.Click += btnStartTest_Click;
            // Sets the Host's stop flag for the run sequence and also asks the framework to stop
            // the test.
            btnStopTest.Click += delegate { m_Host.StopRunSequence = true; FWAppObj.StopTest(); };
            btnNewTest.Click += (s, e) => RunProjectCommand(m_ProjectSetup.OnNewProject, s, e);
            btnBrowse.Click += (s, e) => RunProjectCommand(m_ProjectSetup.OnLoadProject, s, e);
            buttonItem1.Click += (s, e) => RunProjectCommand(m_ProjectSetup.OnSaveProject, s, e);
            btnSetting.Click += delegate { ShowModuleList(); };
            btnDesignAnalysis.Click += delegate
            {
                // ShowDock brings the dock sites in front of the module's panel; HideDock sends them behind it.
                if (Controls.GetChildIndex(m_ModulePanel) > 0)
                    m_Host.HideDock();
                else
                    m_Host.ShowDock();
            };
            btnDisplayReport.Click += delegate { GetActiveModule().GenerateReport(); };
            btnAbout.Click += btnAbout_Click;

            DevComponents.DotNetBar.ButtonItem[] windows = { btnWindow1, btnWindow2, btnWindow3, btnWindow4, btnWindow5, btnWindow6, btnWindow7, btnWindow8 };
            for (int i = 0; i < windows.Length; i++)
            {
                // Copied per iteration so each handler captures its own value; capturing i
                // directly would give every handler the loop's final value, 8.
                int size = i + 1;
                windows[i].Click += delegate { m_WindowSize = size; LayoutFilmStrip(); };
            }
            DevComponents.DotNetBar.ButtonItem[] frames = { btnFarmeSize1, btnFrameSize2, btnFrameSize3, btnFrameSize4, btnFrameSize5, btnFrameSize6, btnFrameSize7, btnFrameSize8, btnFrameSize9 };
            for (int i = 0; i < frames.Length; i++)
            {
                // Same per-iteration copy: the nine frame items set sizes 1 to 9.
                int size = i + 1;
                frames[i].Click += delegate { m_FrameSize = size; LayoutFilmStrip(); };
            }
        }

        /// <summary>
        /// Project commands read ProjectSetup.ModuleObj, so it is set to the current active module
        /// before each command; any exception is logged with a "Project:" prefix and shown to the
        /// user.
        /// </summary>
        private void RunProjectCommand(EventHandler command, object sender, EventArgs e)
        {
            try
            {
                m_ProjectSetup.ModuleObj = GetActiveModule();
                command(sender, e);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Project: " + ex.Message);
                MessageBox.Show(ex.Message, Text);
            }
        }

        /// <summary>The module's option menu: "A > B" strings become sub-menus; a leaf goes to OnMenuStripClick.</summary>
        private void BuildOptionMenu()
        {
            // The previous module's menu is removed first, so reloading a module never stacks two
            // Options menus.
            if (m_OptionMenu != null)
                TBar1.Items.Remove(m_OptionMenu);
            m_OptionMenu = null;
            List<string> options = GetActiveModule().GetOptionMenu();
            if (options == null || options.Count == 0)
                return;
            m_OptionMenu = new DevComponents.DotNetBar.ButtonItem("btnOptions", "Options");
            foreach (string option in options)
            {
                DevComponents.DotNetBar.ButtonItem parent = m_OptionMenu;
                // An option such as "View > Zoom > In" splits into three parts, each trimmed,
                // nested as View, Zoom, In; parts with matching text are reused, so "View > A" and
                // "View > B" share one View sub-menu.
                string[] path = option.Split('>');
                foreach (string part in path)
                {
                    string text = part.Trim();
                    DevComponents.DotNetBar.ButtonItem item = null;
                    // The search does not stop at a match, so the last sub-item with that text
                    // wins; a match that is not a ButtonItem leaves item null and a new one is
                    // added.
                    foreach (DevComponents.DotNetBar.BaseItem sub in parent.SubItems)
                        if (sub.Text == text)
                            item = sub as DevComponents.DotNetBar.ButtonItem;
                    if (item == null)
                    {
                        item = new DevComponents.DotNetBar.ButtonItem("btn" + text, text);
                        parent.SubItems.Add(item);
                        // Only a newly created item for the path's final part gets a Click, and it
                        // passes the module just that trimmed text, such as "In", not the full
                        // path.
                        if (part == path[path.Length - 1])
                            item.Click += delegate { GetActiveModule().OnMenuStripClick(text); };
                    }
                    parent = item;
                }
            }
            TBar1.Items.Insert(TBar1.Items.IndexOf(btnPrefex) + 1, m_OptionMenu);
        }

        private void btnStartTest_Click(object sender, EventArgs e)
        {
            IModule module = GetActiveModule();
            // The licence check comes before the running check, so an unlicensed module is
            // reported even during a run.
            if (!module.CheckLicense())
            {
                MessageBox.Show("No valid licence for " + module.AppDisplayName + ".", Text);
                return;
            }
            if (m_Host.HostState == HostState.RUNNING)
                return;
            m_Host.DelegateRunButtonClick?.Invoke();
            m_Host.StopRunSequence = false;
            // State becomes RUNNING before PrepareExecute, so a second click while preparing
            // returns at the check above; a failed preparation puts it back to READY.
            m_Host.HostState = HostState.RUNNING;
            if (!module.PrepareExecute())
            {
                m_Host.HostState = HostState.READY;
                return;
            }
            // Execute runs on a background thread so the window keeps processing messages; the
            // finally block returns the state to READY even when Execute throws, and IsBackground
            // lets the process exit without waiting for it.
            Thread worker = new Thread(() =>
            {
                try
                {
                    m_Host.ModuleManager.Execute();
                }
                catch (Exception ex)
                {
                    m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Run: " + ex.Message);
                }
                finally
                {
                    m_Host.HostState = HostState.READY;
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            List<AppVersionInfo> versions = new List<AppVersionInfo>();
            // One entry per installed module, with version and licence type looked up by name; the
            // remaining-duration field is left empty.
            foreach (ModuleInfo info in m_Host.ModuleManager.Modules)
                versions.Add(new AppVersionInfo { appName = info.AppLicenseName, currentVersion = m_Host.ModuleManager.GetVersionInfo(info.AppDisplayName), license = BRIVATRALicenseManager.GetLicenseTypeString(info.License), license_duration_remaining = "" });
            new MainLicenseManagement(LicensePage.About, versions).ShowDialog(this);
        }
        #endregion

        #region Host delegates
        private void OnStatusMessage(bool newMsg)
        {
            // The flag is not used; the bar always shows the Host's current StatusMessage.
            Ui(() => NotificationBar.Text = m_Host.StatusMessage);
        }

        private void OnStatusLogger(bool hold, string message)
        {
            m_Host.WriteToDebugLogger(DebugModeType.STATUS, message);
            Ui(() => NotificationBar.Text = message);
        }

        private void OnTestResultLog(string logMessage)
        {
            m_Host.WriteToDebugLogger(DebugModeType.STATUS, logMessage);
        }

        private void OnPlotFormatChange(BusDisplayFormat format)
        {
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Plot format: " + format);
        }

        /// <summary>Adds a frame to the cineloop strip, or updates the one already showing that location.</summary>
        private void OnThumbNail(bool visible, string location, TestResult result, string testinfo, string description)
        {
            Ui(() =>
            {
                ProgressImage frame = m_Frames.Find(f => (string)f.Tag == location);
                if (frame == null)
                {
                    frame = new ProgressImage { Tag = location, FrameNumber = m_Frames.Count + 1 };
                    m_Frames.Add(frame);
                    m_FilmStrip.Controls.Add(frame);
                }
                // The file is read into a copied Bitmap and the loaded Image is disposed, so the
                // file is not held open afterwards; a missing file leaves the frame's previous
                // image.
                if (File.Exists(location))
                    using (Image image = Image.FromFile(location))
                        frame.SetImage = new Bitmap(image);
                frame.FrameDescription = description;
                frame.UpdateToolTip(testinfo);
                frame.Visible = visible;
                LayoutFilmStrip();
            });
        }

        /// <summary>
        /// Calls from another thread are queued with BeginInvoke, so a worker is not blocked
        /// waiting for the UI; once the form is disposed the action is dropped.
        /// </summary>
        private void Ui(Action action)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
        #endregion

        #region Timers
        private void timerProgressBar_Tick(object sender, EventArgs e)
        {
            // The Host value is clamped to the bar's range: with Maximum 100, a value of 130 shows
            // as 100 and a negative one as Minimum. The label shows only strictly between empty
            // and full.
            int value = Math.Max(progressbar1.Minimum, Math.Min(progressbar1.Maximum, m_Host.ProgressValue));
            progressbar1.Value = value;
            txtProgressBar.Visible = value > 0 && value < progressbar1.Maximum;
        }

        private void timerResize_Tick(object sender, EventArgs e)
        {
            // Stopped at once so the timer acts as a one-shot after the last resize.
            timerResize.Stop();
            LayoutFilmStrip();
            m_Host.ResumeDockLayout();
        }

        /// <summary>Start-up runs once the window shows: module discovery, then the last active application.</summary>
        private void timerSplashScreen_Tick(object sender, EventArgs e)
        {
            // Stopped before the guard, so the timer never fires StartUp again.
            timerSplashScreen.Stop();
            if (m_StartUpDone)
                return;
            m_StartUpDone = true;
            StartUp();
        }
        #endregion

        #region Start-up and modules
        private void StartUp()
        {
            try
            {
                // The framework's drivers, built in and from bin\EquipmentLib, registered once per process.
                if (AppFrameWork.TestEquipmentObj.Equipment.EquipmentDictionary.Count == 0)
                    AppFrameWork.TestEquipmentObj.Equipment.Initialize();
                // Modules are discovered in the Modules folder beside the executable.
                m_Host.ModuleManager.Initialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules"));
                ProjectInfoContainer project = null;
                // A saved project file that exists wins; otherwise the saved active application is
                // used only if that module is installed; with neither, the module list is shown.
                // Any failure is logged and also ends at the module list.
                string projectFile = m_Host.PropertyBag.GetProjectInfo().Trim();
                if (projectFile != "" && File.Exists(projectFile))
                    project = ProjectInfoContainer.Load(projectFile);
                string activeApp = m_Host.PropertyBag.GetActiveApp();
                if (project == null && m_Host.ModuleManager.Modules.Exists(m => m.AppDisplayName == activeApp))
                    project = new ProjectInfoContainer { AppName = activeApp, BaseAppName = activeApp, Path = "", ProjectName = "" };
                if (project != null)
                    ReLoadModule(project);
                else
                    ShowModuleList();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Start-up: " + ex.Message);
                ShowModuleList();
            }
            // Set whether start-up succeeded or not.
            m_Host.IsAppLoaded = true;
        }

        /// <summary>The installed modules, by display name; double-click (or Enter) loads one.</summary>
        private void ShowModuleList()
        {
            if (m_ModuleList == null)
            {
                // Built once; its handlers are attached only here, so later calls do not attach
                // them twice.
                m_ModuleList = new ListBox { Dock = DockStyle.Fill, Name = "lstModules", Font = new Font(Font.FontFamily, 12f) };
                m_ModuleList.DoubleClick += delegate { LoadSelectedModule(); };
                m_ModuleList.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) LoadSelectedModule(); };
            }
            // Clearing the panel also removes the current module's tab control.
            m_ModulePanel.Controls.Clear();
            m_ModulePanel.Controls.Add(m_ModuleList);
            m_ModuleList.Items.Clear();
            foreach (ModuleInfo info in m_Host.ModuleManager.Modules)
                m_ModuleList.Items.Add(info.AppDisplayName);
            m_Host.StatusMessage = m_ModuleList.Items.Count + " application(s) installed: double-click one to start it";
        }

        private void LoadSelectedModule()
        {
            string name = m_ModuleList.SelectedItem as string;
            // Nothing happens when no item is selected.
            if (name == null)
                return;
            // The outgoing application's properties are saved in its own folder first, as the project commands do.
            SaveProperty();
            // An empty ProjectName makes ReLoadModule use the application's own folder under
            // C:\BRIVATRA.
            ReLoadModule(new ProjectInfoContainer { AppName = name, BaseAppName = name, Path = "", ProjectName = "" });
        }

        public IModule GetActiveModule()
        {
            return m_Host.ModuleManager.ActiveModule;
        }

        public void SetApplicationTitle(string title)
        {
            Text = title;
        }

        /// <summary>Stores the active application and its project, and the framework properties.</summary>
        public void SaveProperty()
        {
            IModule module = GetActiveModule();
            // When the active module is a DummyModule, which ReLoadModule treats as a failed load,
            // nothing is stored.
            if (module is DummyModule)
                return;
            string key = HostPropertyItem.ACTIVE_APP.ToString();
            if (m_Host.PropertyBag.IsExists(key))
                m_Host.PropertyBag.UpdateProperty(key, module.AppDisplayName);
            else
                m_Host.PropertyBag.AddProperty(key, new AppProperty(key, module.AppDisplayName, PropertyType.STRING, false, null));
            ProjectInfoContainer project = module.ProjectInfo;
            // Only a project that has a name is saved as the active project; otherwise null is
            // passed.
            m_Host.PropertyBag.SaveActiveApp(project != null && !string.IsNullOrEmpty(project.ProjectName) ? project : null);
            m_Host.PropertyBag.SaveProperty(FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini");
        }

        /// <summary>Unloads the active module and loads the project's base application in its place.</summary>
        public void ReLoadModule(ProjectInfoContainer projectInfo)
        {
            ModuleManager manager = m_Host.ModuleManager;
            // The outgoing module is unloaded and its dock windows and panel content are removed
            // before the new one loads.
            manager.UnLoadModule(manager.GetActiveApp());
            m_Host.DockManager.ClearDockWindow();
            m_ModulePanel.Controls.Clear();

            // The folder is set first, as loading reads its TestMethodDll. With no project, each
            // application keeps its own folder, C:\BRIVATRA\<display name>; its config folder is
            // made for the panels, which write into it.
            FWAppObj.SetAppPath(string.IsNullOrEmpty(projectInfo.ProjectName) ? @"C:\BRIVATRA\" + projectInfo.BaseAppName : projectInfo.Path + "\\" + projectInfo.ProjectName);
            Directory.CreateDirectory(FWAppObj.GetAppConfigPath());
            manager.LoadModule(projectInfo.BaseAppName);
            IModule module = manager.ActiveModule;
            // A DummyModule means the load did not give a real module, so the user is sent back to
            // the module list.
            if (module is DummyModule)
            {
                ShowModuleList();
                return;
            }
            // ProjectInfo is assigned before Initiaize so the module sees its project while
            // initialising.
            module.ProjectInfo = projectInfo;
            module.Initiaize(m_Host);
            // Both dock styles let the module build its own dock windows; any other style puts
            // each panel that is a Control into its own tab, and panels that are not Controls are
            // skipped.
            if (m_Host.FrameworkStyle == FrameworkStyle.DockStyle || m_Host.FrameworkStyle == FrameworkStyle.dockingStyle)
            {
                module.GenerateModuleDocks();
                m_Host.ShowDock();
            }
            else
            {
                System.Windows.Forms.TabControl tabs = new System.Windows.Forms.TabControl { Dock = DockStyle.Fill };
                foreach (IAppPanel panel in module.Panels)
                {
                    Control control = panel as Control;
                    if (control == null)
                        continue;
                    TabPage page = new TabPage(panel.PanelName);
                    control.Dock = DockStyle.Fill;
                    page.Controls.Add(control);
                    tabs.TabPages.Add(page);
                }
                m_ModulePanel.Controls.Add(tabs);
            }
            module.UpdateUI();
            BuildOptionMenu();
            // The licence dialog opens if either the module itself or the module manager reports
            // the licence as expired.
            if (module.LicenseState() == AppFrameWork.LicenseType.EXPIRED || manager.GetLicenseStatus(module.AppLicenseName) == (int)AppFrameWork.LicenseType.EXPIRED)
                m_Host.LicenseManager.ShowLicense(false, true);
            // Only a null AppName falls back to the module's display name.
            SetApplicationTitle(projectInfo.AppName ?? module.AppDisplayName);
            m_Host.IsAppLoaded = true;
        }

        private void HostApplication_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Failures while saving or unloading are logged only; closing is not cancelled.
            try
            {
                SaveProperty();
                m_Host.ModuleManager.UnLoadModule(m_Host.ModuleManager.GetActiveApp());
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Closing: " + ex.Message);
            }
        }

        /// <summary>Shows the last frames of the cineloop strip: Window Size frames, each Frame Size steps large.</summary>
        private void LayoutFilmStrip()
        {
            // With m_FrameSize 3, frames are 100 high and 133 wide and the panel is 130 high; with
            // no frames it shrinks to 40.
            int height = 40 + 20 * m_FrameSize;
            expandablePanel1.Height = m_Frames.Count == 0 ? 40 : height + 30;
            Size size = new Size(height * 4 / 3, height);
            for (int i = 0; i < m_Frames.Count; i++)
            {
                // The scale factors are relative to each frame's current size, so every frame ends
                // up at the same target size whatever size it had before.
                m_Frames[i].Scale(new SizeF((float)size.Width / m_Frames[i].Width, (float)size.Height / m_Frames[i].Height));
                // Only the newest m_WindowSize frames stay visible: with 10 frames and a window of
                // 8, indices 2 to 9 show.
                m_Frames[i].Visible = i >= m_Frames.Count - m_WindowSize;
            }
        }
        #endregion
    }
}
