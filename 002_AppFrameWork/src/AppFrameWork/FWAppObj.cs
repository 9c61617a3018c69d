using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AppFrameWork.DebugConsole;
using AppFrameWork.EventPanelObj;
using AppFrameWork.RunTestObj;
using AppFrameWork.TCPIPServer;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.TestListObj;

namespace AppFrameWork
{
    /// <summary>
    /// The framework's global object: the host, the active module, the application folders,
    /// properties and run variables, the run state and messages to the user. The host form sets
    /// FWHost once it has created the Host; SetAppPath is called when a project is loaded.
    /// </summary>
    public static class FWAppObj
    {
        #region Framework objects
        public static Host FWHost = null;

        /// <summary>
        /// The module loaded by the module manager, null while none is loaded.
        /// </summary>
        public static BaseBRIVATRAModule FWCurrentAppModule
        {
            get
            {
                if (FWHost == null || FWHost.ModuleManager == null)
                    return null;
                return FWHost.ModuleManager.ActiveModule as BaseBRIVATRAModule;
            }
        }

        public static AppMode AppMode = AppMode.User;
        public static bool LoadingProperties = false;
        public static bool ManualTestSequence = false;

        public static TestTree TestTree = new TestTree();
        public static TestConditionsObj.TestConditionContainer TestConditionContainer = new TestConditionsObj.TestConditionContainer();
        public static ReportModuleObj.ReportConfig ReportConfig = null;
        public static EquimentTable EquipmentTable = new EquimentTable();
        public static FWPythonEventHandler PythonEventHandler = new FWPythonEventHandler();
        public static List<FWEventHandler> listEvenHandler = new List<FWEventHandler>();
        public static List<Type> lCustomStepModule = new List<Type>();
        public static global::AppFrameWork.RemoteClients.Setup.RemoteClients RemoteClients = new global::AppFrameWork.RemoteClients.Setup.RemoteClients();
        #endregion

        #region Distributed run
        /// <summary>"Master" or "Secondary".</summary>
        public static string DistributedRole = "";
        public static bool EnableDistributedRun = false;
        public static string DistributedRemoteIP = "";
        public static string DistributedRemotePort = "";
        public static string MasterRemoteIP = "";
        public static string MasterRemotePort = "";
        public static string CurrentTCPServerIP = "";
        public static int CurrentTCPServerPort = 0;
        #endregion

        #region Application folders
        private static string m_AppPath = @"C:\BRIVATRA";

        /// <summary>
        /// The folder of the loaded project (project path + project name).
        /// </summary>
        public static void SetAppPath(string strPath)
        {
            m_AppPath = strPath;
        }

        [RunScriptAttribute(true)]
        [MethodDescription("GetAppPath", "", new string[] { "Gets the folder of the application project." })]
        public static string GetAppPath()
        {
            return m_AppPath;
        }

        [RunScriptAttribute(true)]
        [MethodDescription("GetAppAppDataPath", "", new string[] { "Gets the AppData folder of the application project." })]
        public static string GetAppAppDataPath()
        {
            return GetAppPath() + "\\AppData";
        }

        [RunScriptAttribute(true)]
        [MethodDescription("GetAppConfigPath", "", new string[] { "Gets the folder of the application configuration files." })]
        public static string GetAppConfigPath()
        {
            return GetAppAppDataPath() + "\\Config";
        }

        [RunScriptAttribute(true)]
        [MethodDescription("GetAppReportPath", "", new string[] { "Gets the report folder of the application project." })]
        public static string GetAppReportPath()
        {
            return GetAppAppDataPath() + "\\Report";
        }

        [RunScriptAttribute(true)]
        [MethodDescription("GetAppScriptPath", "", new string[] { "Gets the script folder of the application project." })]
        public static string GetAppScriptPath()
        {
            return GetAppPath() + "\\scripts";
        }

        /// <summary>
        /// The framework's install folder: the program runs from its bin folder, so this is the
        /// folder above it (bin\EquipmentLib, AppData\ActiveApp.ini, Help\ are found from here).
        /// </summary>
        public static string GetBRIVATRAFrameworkPath()
        {
            string strBin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            DirectoryInfo oParent = Directory.GetParent(strBin);
            return oParent == null ? strBin : oParent.FullName;
        }

        /// <summary>
        /// The application name of the loaded project, else the display name of the active module.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetAppName", "", new string[] { "Gets the name of the application." })]
        public static string GetAppName()
        {
            IModule oModule = GetActiveModule();
            if (oModule == null)
                return "";
            if (oModule.ProjectInfo != null && !string.IsNullOrEmpty(oModule.ProjectInfo.AppName))
                return oModule.ProjectInfo.AppName;
            return oModule.AppDisplayName;
        }

        /// <summary>
        /// The licence name of the loaded project, else that of the active module.
        /// </summary>
        public static string GetAppLicenseName()
        {
            IModule oModule = GetActiveModule();
            if (oModule == null)
                return "";
            if (oModule.ProjectInfo != null && !string.IsNullOrEmpty(oModule.ProjectInfo.AppLicenseName))
                return oModule.ProjectInfo.AppLicenseName;
            return oModule.AppLicenseName;
        }
        #endregion

        #region Properties and variables
        private static ConcurrentDictionary<string, string> m_Vars = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The value of a property of the property bag; "" when there is none.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetProperty", "strName:string", new string[] { "Gets the value of an application property." })]
        public static string GetProperty(string strName)
        {
            if (FWHost == null || FWHost.PropertyBag == null)
                return "";
            return FWHost.PropertyBag.GetValue(strName);
        }

        /// <summary>
        /// Sets a property of the property bag; a name not there yet is added as a string property.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("SetProperty", "strName:string, strValue:string", new string[] { "Sets the value of an application property." })]
        public static void SetProperty(string strName, string strValue)
        {
            if (FWHost == null || FWHost.PropertyBag == null)
                return;
            if (FWHost.PropertyBag.IsExists(strName))
                FWHost.PropertyBag.UpdateProperty(strName, strValue);
            else
                FWHost.PropertyBag.AddProperty(strName, new AppProperty(strName, strValue, PropertyType.STRING, false, null));
        }

        /// <summary>
        /// A run variable; "" when it is not set.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetVar", "strName:string", new string[] { "Gets the value of a run variable." })]
        public static string GetVar(string strName)
        {
            string strValue;
            if (strName != null && m_Vars.TryGetValue(strName, out strValue))
                return strValue;
            return "";
        }

        [RunScriptAttribute(true)]
        [MethodDescription("SetVar", "strName:string, strValue:string", new string[] { "Sets the value of a run variable." })]
        public static void SetVar(string strName, string strValue)
        {
            if (strName == null)
                return;
            m_Vars[strName] = strValue;
        }

        [RunScriptAttribute(true)]
        [MethodDescription("ClearVars", "", new string[] { "Clears all run variables." })]
        public static void ClearVars()
        {
            m_Vars.Clear();
        }

        /// <summary>
        /// Replaces each "{name}" in the text by the value of that property; a name that is no
        /// property stays as written.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("Evaluate", "strText:string", new string[] { "Replaces each {property} in the text by its value." })]
        public static string Evaluate(string strText)
        {
            if (string.IsNullOrEmpty(strText))
                return strText;
            return Regex.Replace(strText, @"\{([^{}]+)\}", delegate (Match m)
            {
                string strName = m.Groups[1].Value.Trim();
                if (FWHost != null && FWHost.PropertyBag != null && FWHost.PropertyBag.IsExists(strName))
                    return FWHost.PropertyBag.GetValue(strName);
                return m.Value;
            });
        }

        public static Control GetFWControl(string strName)
        {
            if (FWHost == null || FWHost.PropertyBag == null)
                return null;
            return FWHost.PropertyBag.GetFWControl(strName);
        }
        #endregion

        #region Test conditions
        public static string GetConditionVarReportField(string strVariable)
        {
            TestConditionsObj.TestVar oVar = FindConditionVar(strVariable);
            if (oVar != null && !string.IsNullOrEmpty(oVar.ReportField))
                return oVar.ReportField;
            return strVariable;
        }

        public static string GetConditionVarDescription(string strVariable)
        {
            TestConditionsObj.TestVar oVar = FindConditionVar(strVariable);
            if (oVar != null && !string.IsNullOrEmpty(oVar.Description))
                return oVar.Description;
            return strVariable;
        }

        private static TestConditionsObj.TestVar FindConditionVar(string strVariable)
        {
            if (TestConditionContainer == null || TestConditionContainer.lTestConditon == null)
                return null;
            foreach (TestConditionsObj.TestCondition oCondition in TestConditionContainer.lTestConditon)
            {
                if (oCondition == null || oCondition.lTestVars == null)
                    continue;
                foreach (TestConditionsObj.TestVar oVar in oCondition.lTestVars)
                {
                    if (oVar != null && oVar.Variable == strVariable)
                        return oVar;
                }
            }
            return null;
        }
        #endregion

        #region Run state
        [RunScriptAttribute(true)]
        [MethodDescription("GetCurrentTestTag", "", new string[] { "Gets the tag of the running test." })]
        public static string GetCurrentTestTag()
        {
            return GetProperty("CurrentTestTag");
        }

        [RunScriptAttribute(true)]
        [MethodDescription("GetCurrentTestName", "", new string[] { "Gets the name of the running test." })]
        public static string GetCurrentTestName()
        {
            return GetProperty("CurrentTestName");
        }

        [RunScriptAttribute(true)]
        [MethodDescription("GetCurrentTestCondition", "", new string[] { "Gets the condition of the running test." })]
        public static string GetCurrentTestCondition()
        {
            return GetProperty("CurrentTestCondition");
        }

        public static string GetCurrentStressTestCondition()
        {
            if (PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition == null)
                return "";
            return PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToString();
        }

        /// <summary>
        /// A point where a test can be stopped: throws AppFrameworkUserStopException once the user
        /// has pressed Stop, and waits here while the run is paused.
        /// </summary>
        public static bool SetCheckCancelPoint()
        {
            while (RunTestPanel.IsPaused() && !RunTestPanel.IsStopped())
            {
                Thread.Sleep(100);
            }
            if (RunTestPanel.IsStopped())
            {
                throw new AppFrameworkUserStopException("User has cancelled the test.");
            }
            return false;
        }

        [RunScriptAttribute(true)]
        [MethodDescription("CheckIfStopButtonPressed", "", new string[] { "True once the user has pressed Stop." })]
        public static bool CheckIfStopButtonPressed()
        {
            return RunTestPanel.IsStopped();
        }

        [RunScriptAttribute(true)]
        [MethodDescription("StopTest", "", new string[] { "Stops the test run." })]
        public static void StopTest()
        {
            RunTestPanel.Stop();
        }

        public static void CancelStopTestAction()
        {
            RunTestPanel.CancelStop();
        }

        /// <summary>
        /// True while the run panel of the active module is running tests.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("IsTestRunning", "", new string[] { "True while tests are running." })]
        public static bool IsTestRunning()
        {
            IModule oModule = GetActiveModule();
            if (oModule == null || oModule.Panels == null)
                return false;
            foreach (IAppPanel oPanel in oModule.Panels)
            {
                if (oPanel != null && oPanel.AppPanelType == PanelType.RUN && oPanel.IsBusy())
                    return true;
            }
            return false;
        }

        [RunScriptAttribute(true)]
        [MethodDescription("Sleep", "iMilliSeconds:int", new string[] { "Waits the given time." })]
        public static void Sleep(int iMilliSeconds)
        {
            Thread.Sleep(iMilliSeconds);
        }

        /// <summary>
        /// Shows or hides a test of the test tree, by its tag.
        /// </summary>
        public static void HideTest(string strTag, bool bHide)
        {
            if (TestTree == null || TestTree.Node == null)
                return;
            TestNode oNode = TestTree.GetNode(TestTree.Node, strTag, "Tag");
            if (oNode == null)
                return;
            oNode.Hide = bHide;
            UpdateTestPanel();
        }

        /// <summary>
        /// Clears the selection of every test of the test tree.
        /// </summary>
        public static void DeSelectAllTests()
        {
            foreach (TestNode oNode in TestTree.GetSelectedTests(TestTree.Node))
                oNode.TestSelected = false;
            UpdateTestPanel();
        }

        private static void UpdateTestPanel()
        {
            BaseBRIVATRAModule oModule = FWCurrentAppModule;
            if (oModule != null && oModule.mTestPanel != null)
            {
                RunOnUIThread(oModule.mTestPanel, delegate () { ((IAppPanel)oModule.mTestPanel).UpdateUI(); });
            }
        }
        #endregion

        #region Run list
        /// <summary>
        /// Set by a Master station around its remote run of a test on this station.
        /// </summary>
        public static bool RemoteCallEnabled = false;

        public static void EnableRemoteCall(bool bEnable)
        {
            RemoteCallEnabled = bEnable;
        }

        /// <summary>
        /// Empties both run sequences of the RUN panel.
        /// </summary>
        public static void DeleteRuntimeList()
        {
            RunTestPanel oPanel = GetRunPanel();
            if (oPanel != null)
                oPanel.DeleteRuntimeList();
        }

        /// <summary>
        /// Adds the test of that tag, under that condition, to run sequence iSequence (1, or 2 on
        /// a Master) of the RUN panel.
        /// </summary>
        public static void AddRuntimeTest(string strTag, string strCondition, int iSequence, bool bForceRun, bool bDeleteResultIfExist)
        {
            RunTestPanel oPanel = GetRunPanel();
            TestNode oNode = TestTree.GetNode(TestTree.Node, strTag, "Tag");
            if (oPanel == null || oNode == null)
                throw new AppFrameworkException("No test " + strTag + " to run.");
            oPanel.AddTestToRun(oNode, strCondition, -1, iSequence, bForceRun, bDeleteResultIfExist);
        }

        /// <summary>
        /// Starts a run of the RUN panel, as its Run button does, and returns at once.
        /// </summary>
        public static void RunTests()
        {
            RunTestPanel oPanel = GetRunPanel();
            if (oPanel != null)
                oPanel.BeginInvoke((MethodInvoker)delegate () { oPanel.RunTest(); });
        }

        private static RunTestPanel GetRunPanel()
        {
            IModule oModule = GetActiveModule();
            if (oModule == null || oModule.Panels == null)
                return null;
            return oModule.Panels.OfType<RunTestPanel>().FirstOrDefault();
        }

        /// <summary>
        /// Runs a script of the application's script folder in the shared Python process.
        /// </summary>
        public static void LaunchPythonProcess(string strPythonScript, string Arguments)
        {
            PythonEventHandler.LaunchPythonProcess(strPythonScript, Arguments);
        }
        #endregion

        #region Panels
        /// <summary>
        /// A panel of the active module by its panel name; null when there is none.
        /// </summary>
        public static Control GetPanel(string strPanelName)
        {
            IModule oModule = GetActiveModule();
            if (oModule == null || oModule.Panels == null)
                return null;
            foreach (IAppPanel oPanel in oModule.Panels)
            {
                if (oPanel != null && oPanel.PanelName == strPanelName)
                    return oPanel as Control;
            }
            return null;
        }

        public static void ShowPanel(string strPanelName, bool bShow)
        {
            Control oPanel = GetPanel(strPanelName);
            if (oPanel == null)
                return;
            RunOnUIThread(oPanel, delegate () { oPanel.Visible = bShow; });
        }
        #endregion

        #region Messages
        /// <summary>
        /// Shows a message box; strButtons names the MessageBoxButtons ("OK", "OKCancel", "YesNo",
        /// ...). Returns the name of the button pressed ("OK", "Cancel", "Yes", "No", ...).
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("ShowMessage", "strMessage:string, strTitle:string, strButtons:string", new string[] { "Shows a message and returns the button pressed (OK, Cancel, Yes, No ...)." })]
        public static string ShowMessage(string strMessage, string strTitle, string strButtons = "OK")
        {
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            try
            {
                buttons = (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), strButtons, true);
            }
            catch (Exception)
            {
            }
            // Shown on the UI thread: a box drawn on a run thread while the UI thread draws too
            // dead-locks Mono's X11 driver.
            string strPressed = "";
            RunOnUIThread(null, delegate () { strPressed = MessageBox.Show(strMessage, strTitle, buttons).ToString(); });
            return strPressed;
        }

        /// <summary>
        /// Asks the user for a text (AskDialog) and returns it.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("Ask", "strQuestion:string, strTitle:string", new string[] { "Asks the user for a value and returns it." })]
        public static string Ask(string strQuestion, string strTitle)
        {
            // On the UI thread, as ShowMessage's box.
            string strAnswer = "";
            RunOnUIThread(null, delegate ()
            {
                using (AskDialog oDlg = new AskDialog())
                {
                    oDlg.Text = strTitle;
                    oDlg.txtQuestionBox.Text = strQuestion;
                    oDlg.ShowDialog();
                    strAnswer = oDlg.txtAnswer.Text;
                }
            });
            return strAnswer;
        }

        /// <summary>
        /// Adds a text to the run status of the running test (the run dialog); with no run dialog
        /// open it goes to the debug console.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("UpdateRunStats", "strText:string", new string[] { "Adds a text to the run status." })]
        public static void UpdateRunStats(string strText)
        {
            DlgRunTestDialog oDlg = RunCommand.RunTestDialog;
            if (oDlg != null && !oDlg.IsDisposed)
                oDlg.UpdateRunStats(strText);
            else
                FWDebug.Print(strText);
        }

        public static void WriteToDebugLogger(DebugModeType objMode, string strText)
        {
            if (FWHost != null)
                FWHost.WriteToDebugLogger(objMode, strText);
        }

        public static void WriteToDebugLogger(DebugModeType objMode, string strText, Exception exp)
        {
            if (FWHost != null)
                FWHost.WriteToDebugLogger(objMode, strText, exp);
        }

        [RunScriptAttribute(true)]
        [MethodDescription("WriteErrorMessage", "strText:string", new string[] { "Writes an error to the debug console and the debug log." })]
        public static void WriteErrorMessage(string strText)
        {
            FWDebug.PrintErrLine(strText);
            WriteToDebugLogger(DebugModeType.STATUS, strText);
        }
        #endregion

        #region Live update windows
        private static Dictionary<string, Form> m_LiveWindows = new Dictionary<string, Form>();

        /// <summary>
        /// Shows an image file in the live window of that title (created on first use).
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("LiveUpdateImage", "strTitle:string, strFile:string", new string[] { "Shows an image in a live result window." })]
        public static void LiveUpdateImage(string strTitle, string strFile)
        {
            if (!File.Exists(strFile))
                return;
            Image oImage;
            using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(strFile)))
            {
                oImage = new Bitmap(Image.FromStream(ms));
            }
            PictureBox oPicture = new PictureBox();
            oPicture.Image = oImage;
            oPicture.SizeMode = PictureBoxSizeMode.Zoom;
            LiveUpdateFormControl(strTitle, oPicture);
        }

        /// <summary>
        /// Shows a control in the live window of that title, in place of what it showed before;
        /// no control (a plot that could not be drawn) leaves the window as it is.
        /// </summary>
        public static void LiveUpdateFormControl(string strTitle, Control oControl)
        {
            if (oControl == null)
                return;
            RunOnUIThread(null, delegate ()
            {
                Form oForm;
                lock (m_LiveWindows)
                {
                    if (!m_LiveWindows.TryGetValue(strTitle, out oForm) || oForm.IsDisposed)
                    {
                        oForm = new Form();
                        oForm.Text = strTitle;
                        oForm.Size = new Size(640, 480);
                        m_LiveWindows[strTitle] = oForm;
                    }
                }
                oForm.Controls.Clear();
                oControl.Dock = DockStyle.Fill;
                oForm.Controls.Add(oControl);
                if (!oForm.Visible)
                    oForm.Show();
                oForm.BringToFront();
            });
        }

        public static void ClearLiveUpdateWindows()
        {
            List<Form> lForms;
            lock (m_LiveWindows)
            {
                lForms = m_LiveWindows.Values.ToList();
                m_LiveWindows.Clear();
            }
            foreach (Form oForm in lForms)
            {
                if (oForm.IsDisposed)
                    continue;
                RunOnUIThread(oForm, delegate () { oForm.Close(); });
            }
        }
        #endregion

        #region Remote server
        /// <summary>
        /// Answers a command of the framework's TCP/IP server: Command[1] names a public method of
        /// this class, the rest are its parameters.
        /// </summary>
        public static string SendCommand(TCPIPCommand oCommand)
        {
            return ReportModuleObj.ResultReport.SendCommand(oCommand, typeof(FWAppObj).GetMethods());
        }

        /// <summary>
        /// Sends a command to a framework TCP server (one JSON command per connection) and returns
        /// its reply; the server ends the reply by closing the connection.
        /// </summary>
        public static string SendJSONCommandToRemoteServer(string strIP, string strPort, TCPIPCommand oCommand)
        {
            return Encoding.ASCII.GetString(SendToRemoteServer(strIP, strPort, TCPIPCommand.SerializeCommand(oCommand)));
        }

        /// <summary>
        /// Copies a file of the remote framework to the local path, in chunks of 5 000 000 bytes.
        /// </summary>
        public static string CopyRemoteFile(string strIP, string strPort, string strSourceFile, string strDestinationFile)
        {
            TCPIPCommand oSize = new TCPIPCommand();
            oSize.Command = new List<object> { "BRIVATRAFileCommand", "GetFileSize", strSourceFile };
            long lFileSize = 0;
            long.TryParse(SendJSONCommandToRemoteServer(strIP, strPort, oSize).Trim(), out lFileSize);
            if (lFileSize <= 0)
            {
                throw new AppFrameworkException("Unable to copy remote file " + strSourceFile);
            }
            string strDir = Path.GetDirectoryName(strDestinationFile);
            if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
                Directory.CreateDirectory(strDir);
            const long CHUNK = 5000000;
            using (FileStream fs = new FileStream(strDestinationFile, FileMode.Create))
            {
                for (long lStart = 0; lStart < lFileSize; lStart += CHUNK)
                {
                    TCPIPCommand oChunk = new TCPIPCommand();
                    oChunk.Command = new List<object> { "BRIVATRAFileCommand", "GetFileBuffer", strSourceFile, lStart, Math.Min(CHUNK, lFileSize - lStart) };
                    byte[] buffer = SendToRemoteServer(strIP, strPort, TCPIPCommand.SerializeCommand(oChunk));
                    fs.Write(buffer, 0, buffer.Length);
                }
            }
            return strDestinationFile;
        }

        private static byte[] SendToRemoteServer(string strIP, string strPort, string strCommand)
        {
            using (TcpClient oClient = new TcpClient())
            {
                oClient.Connect(strIP, int.Parse(strPort));
                NetworkStream oStream = oClient.GetStream();
                byte[] request = Encoding.ASCII.GetBytes(strCommand);
                oStream.Write(request, 0, request.Length);
                oStream.ReadTimeout = 20000;
                MemoryStream oReply = new MemoryStream();
                byte[] buffer = new byte[400000];
                int iRead;
                while ((iRead = oStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    oReply.Write(buffer, 0, iRead);
                }
                return oReply.ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Clears what the previous application left: event handlers, custom step modules, run
        /// variables, live windows, the per-application tables and the distribution role (the
        /// DISTRIBUTE panel sets it only when its saved values change the boxes).
        /// </summary>
        public static void DisposeFWAppObj()
        {
            EnableDistributedRun = false;
            ManualTestSequence = false;
            DistributedRole = "";
            listEvenHandler.Clear();
            lCustomStepModule.Clear();
            ClearVars();
            ClearLiveUpdateWindows();
            TestTree = new TestTree();
            TestConditionContainer = new TestConditionsObj.TestConditionContainer();
            EquipmentTable = new EquimentTable();
            RemoteClients = new global::AppFrameWork.RemoteClients.Setup.RemoteClients();
        }

        private static IModule GetActiveModule()
        {
            if (FWHost == null || FWHost.ModuleManager == null)
                return null;
            return FWHost.ModuleManager.ActiveModule;
        }

        /// <summary>
        /// Runs an action on the UI thread: that of the given control, else of the first open form.
        /// </summary>
        private static void RunOnUIThread(Control oControl, MethodInvoker action)
        {
            if (oControl == null && Application.OpenForms.Count > 0)
                oControl = Application.OpenForms[0];
            if (oControl != null && oControl.IsHandleCreated && oControl.InvokeRequired)
                oControl.Invoke(action);
            else
                action();
        }
    }
}
