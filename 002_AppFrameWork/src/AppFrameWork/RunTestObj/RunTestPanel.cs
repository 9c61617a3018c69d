/*
 * Runs the tests selected in the framework's test tree on a background thread and reports progress
 * through a run dialog. A button click, or a RunTest or RunStressTest call, prepares the
 * distributed settings and result options, starts RunTest_Thread and disables the surrounding UI.
 * The thread checks the licence, then loops over stress conditions, group precedences and
 * condition iterations. It hands each batch to a runner that dispatches every test by type, fires
 * event-handler and script hooks, and saves results. In manual sequence mode it instead drains
 * queues filled by AddTestToRun, locally and, for a master, on a remote process.
 */
using AppFrameWork.ConnectionDiagramPanelObj;
using AppFrameWork.ControlObjects;
using AppFrameWork.DebugConsole;
using AppFrameWork.EventPanelObj;
using AppFrameWork.PVTModuleObj;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.TCPIPServer;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.TestImplementation;
using AppFrameWork.TestListObj;
using RunScript;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace AppFrameWork.RunTestObj
{
    /// <summary>
    /// UI class for the Run Test master panel.
    /// </summary>
    public class RunTestPanel : BaseBRIVATRAPanel, IAppPanel
    {
        /// <summary>
        /// The thread for Running Tests
        /// </summary>
        private Thread RunThread = null;

        /// <summary>
        /// Progress window for a run. RunTest creates a fresh one for each run and registers it in
        /// RunCommand.RunTestDialog. The runners set its title for each test and minimise it while
        /// a connection diagram is shown. The run thread's finally closes it unless it is already
        /// disposed.
        /// </summary>
        private DlgRunTestDialog dlgRun = new DlgRunTestDialog();
        /// <summary>
        /// Window that lists the manual-sequence queues. lstTestList1 holds the primary queue and
        /// lstTestList2 the secondary one, one row per queued test with the columns number, test
        /// name, condition tag and status. The status text lives in sub-item 3. RunTest_Thread
        /// creates a new one at the start of each manual run.
        /// </summary>
        private TestSequences dlgSequence1 = new TestSequences();

        /// <summary>
        /// True from the start of a run thread until its finally block ends. IsBusy reports it so
        /// callers can tell that a run is in progress.
        /// </summary>
        private bool IsPanelBusy = false;
        /// <summary>
        /// Compared with each node's ConnectionTag before a connection diagram is looked up. Both
        /// run threads reset it to empty at the start of a run.
        /// </summary>
        private string strCurrentConnectionTag = "";
        /// <summary>
        /// Connection text plus tag of the last diagram shown to the user. A diagram dialog opens
        /// only when a test's diagram differs from it, so a series of tests sharing one wiring
        /// setup prompts once. Example: tests A, B and C with diagrams X, X and Y show X before A
        /// and Y before C.
        /// </summary>
        private string strCurrentConnectionDescription = "";

        /// <summary>
        /// Event handler for the python script.
        /// </summary>
        public static FWPythonEventHandler PythonEventHandler = new FWPythonEventHandler();

        /// <summary>
        /// Work list for RunTestNodeManual. That method takes nodes from the front of this list,
        /// under the boolQueSelectedTests_1 lock, until it is empty; it does not read the list
        /// passed in as its argument.
        /// </summary>
        public List<TestNode> lstSelectedTests_1 { get; set; } = new List<TestNode>();
        public List<TestNode> lstSelectedTests_2 { get; set; } = new List<TestNode>();

        /// <summary>
        /// Primary queue for manual sequence runs. AddTestToRun enqueues into it with Sequence 1,
        /// and RunTestNodePrimary dequeues from it on the run thread; both take
        /// boolQueSelectedTests_1 around the queue operation. Each entry pairs a node with its
        /// condition tag and its force-run and delete flags.
        /// </summary>
        public Queue<TestNodePair> dictSelectedTests_1 { get; set; } = new Queue<TestNodePair>();
        /// <summary>
        /// Secondary queue. AddTestToRun fills it with Sequence 2 only when this app's distributed
        /// role is Master. RunTestNodeSecondary drains it on its own thread and runs each entry on
        /// the remote process, guarded by boolQueSelectedTests_2.
        /// </summary>
        public Queue<TestNodePair> dictSelectedTests_2 { get; set; } = new Queue<TestNodePair>();

        private Button btnRun;
        private CustPanel custPanel1;
        /// <summary>
        /// Hidden at design time. When checked, RunTest asks for confirmation and deletes the
        /// existing result files before the run starts.
        /// </summary>
        private RadioButton DeleteResults;
        /// <summary>
        /// The three options sit together in custPanel1 as radio buttons, so checking one clears
        /// the other two. This one is checked by default, so the runners skip tests that already
        /// have a result other than Untested.
        /// </summary>
        private RadioButton SkipTestIfResultExist;
        /// <summary>
        /// When checked, each runner drops an existing result before running the test. Outside
        /// stress runs the container is removed from AllResults; inside stress runs it is reset to
        /// Untested with its items cleared.
        /// </summary>
        private RadioButton ReplaceIfResultExist;

        /// <summary>
        /// Disposed in Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Message text for the current test's external process. The runners clear it before each
        /// test. When the process exits with -1 or 255 and this is non-empty, it becomes the
        /// exception message.
        /// </summary>
        public static string ErrorMessage = "";

        /// <summary>
        /// Lock objects for the primary and secondary work collections. They are held only around
        /// single enqueue, dequeue or remove-first operations; the Count checks in the runner loops
        /// read outside the lock.
        /// </summary>
        public static object boolQueSelectedTests_1 = new object();
        public static object boolQueSelectedTests_2 = new object();

        /// <summary>
        /// State of the secondary runner as seen by the run thread: empty before it starts, RUNNING
        /// while it works, then ERROR or COMPLETED. RunTest_Thread polls it after the primary queue
        /// finishes and throws when it reads ERROR.
        /// </summary>
        public string SecondaryRunStatus = "";

        /// <summary>
        /// Static, so every panel instance and every run thread sees the same flag. Stop,
        /// KillThread and the runners set it. The runners check it after each test and in their
        /// waiting loops, and the run thread's finally clears it for the next run.
        /// </summary>
        private static bool m_bStopTest = false;
        /// <summary>
        /// Set by PauseTest. Cleared by ResumeTest, by KillThread, and at the start and end of each
        /// run. This class only exposes it through IsPaused.
        /// </summary>
        private static bool m_bPauseTest = false;

        /// <summary>
        /// Check if the Test is Running. Returns <c>true</c> for running test.
        /// </summary>
        public override bool IsBusy()
        {
            // Reads the flag that the run thread sets on entry and clears in its finally block.
            return IsPanelBusy;
        }

        /// <summary>
        /// Check if the Test is Paused. Returns <c>true</c> for pause test.
        /// </summary>
        public static bool IsPaused()
        {
            // No loop in this class waits on the flag, so code that wants to pause has to poll
            // this.
            return m_bPauseTest;
        }

        /// <summary>
        /// Check if the Test is stopped. Returns <c>true</c> for stop test.
        /// </summary>
        public static bool IsStopped()
        {
            // Reads the shared flag. The run thread clears it while the OnRunEnded handlers run
            // and restores it afterwards, so during those handlers this returns false.
            return m_bStopTest;
        }

        /// <summary>
        /// Cancel user stop.
        /// </summary>
        public static void CancelStop()
        {
            // Clears only the flag; handlers that already received OnUserStopped are not told. A
            // new run clears it on start anyway.
            m_bStopTest = false;
        }

        /// <summary>
        /// To stop user's test.
        /// </summary>
        public static void Stop()
        {
            // The flag is set before the handlers are notified, so any handler that calls
            // IsStopped from OnUserStopped already sees true.
            m_bStopTest = true;

            // The handler list can be null when no handler is registered. An exception from a
            // handler leaves the loop and reaches the caller; KillThread swallows it, other
            // callers do not.
            if (FWAppObj.listEvenHandler != null)
            {
                foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                {
                    pyH.OnUserStopped();
                }
            }
        }

        /// <summary>
        /// To pause user's test.
        /// </summary>
        public static void PauseTest()
        {
            // Only records the request. The running test decides whether and where to honour it,
            // through IsPaused.
            m_bPauseTest = true;
        }

        /// <summary>
        /// To resume user's test.
        /// </summary>
        public static void ResumeTest()
        {
            // Clears the pause request. KillThread does the same as part of stopping.
            m_bPauseTest = false;
        }

        /// <summary>
        /// Create the Run Test master panel.
        /// </summary>
        public RunTestPanel()
        {
            // Marks the panel as the RUN panel and sets its icon and display name. HostRef starts
            // out null.
            AppPanelType = PanelType.RUN;
            Icon = Properties.Resources.Run2;
            HostRef = null;
            DisplayName = "Run Tests";
            PanelName = "RUN";
            // Creates the buttons and run-option radio buttons that RunTest and the runners read,
            // so it must run before any of them is used.
            InitializeComponent();
        }

        /// <summary>
        /// To update the properties in UI. Returns true if successfully updated.
        /// </summary>
        bool IAppPanel.UpdateProperties()
        {
            bool bRet = true;
            try
            {
            }
            catch (Exception)
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// To update the UI. Returns true if successfully updated. 
        /// </summary>
        bool IAppPanel.UpdateUI()
        {
            // Returns false only when one of the checks below throws. The stress-test button then
            // keeps whatever visibility it had reached.
            bool bRet = true;
            try
            {
                // Hidden first, so the button shows only when every check below passes.
                btnRunStressTests.Visible = false;

                // The stress button depends on a PVT configuration panel existing. That panel's
                // visibility is checked once a stress-capable test is found.
                Control c = FWAppObj.GetPanel("PVTConfiguration");
                if (c != null)
                {
                    if (PVTStressTestPlan.PVTConditionCollection != null)
                    {
                        // The stress conditions must yield at least one combination before stress
                        // runs are offered.
                        List<ConditionIteration> CNew = PVTStressTestPlan.GetAllPossibleConditions();
                        if (CNew != null)
                        {
                            if (CNew.Count != 0)
                            {
                                if (FWAppObj.TestTree.Node != null)
                                {
                                    // Scans every test in the tree, not only the selected ones.
                                    List<TestNode> lstTest = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                                    foreach (TestNode t in lstTest)
                                    {
                                        // The first stress-test item decides: the button appears
                                        // if the PVT panel is visible, and the scan stops either
                                        // way. Example: a tree with test A (not stress) and test B
                                        // (stress) and a visible PVT panel shows the button when
                                        // the scan reaches B.
                                        if (t.IsStressTestItem)
                                        {
                                            if (c.Visible)
                                            {
                                                btnRunStressTests.Visible = true;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                bRet = false;
            }

            return bRet;
        }

        private void GenerateToRunTestList()
        {
        }

        /// <summary>
        /// Writes the completion time into the result report after a test, unless a
        /// SkipTimeStamp.txt marker exists in the app config folder. Only the file's presence is
        /// checked. The time uses en-US formatting whatever the machine culture: two-digit day,
        /// full English month name, four-digit year, 24-hour time and an AM/PM designator.
        /// </summary>
        public void WriteCompletedTimeStamp()
        {
            if (!File.Exists(FWAppObj.GetAppConfigPath() + "\\SkipTimeStamp.txt"))
            {
                DateTime d = DateTime.Now;
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                string s = d.ToString("dd MMMM yyyy H:mm:ss tt", provider);

                // Stored as a text item named Test completed time, written again on every call.
                ResultReport.WriteText("Test completed time", s);
            }
        }


        /// <summary>
        /// Stop the user's test.
        /// </summary>
        public void KillThread()
        {
            try
            {
                // Stops a run cooperatively. The run thread is not aborted; it sees the flag at
                // its next check, usually after the current test finishes. Pause is cleared as
                // well, so a paused test polling IsPaused gets false.
                m_bStopTest = true;
                m_bPauseTest = false;
                // Stop sets the flag again and notifies the event handlers. Any exception they
                // raise is swallowed here.
                Stop();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs one batch of selected tests for one condition iteration, in list order.
        /// iterarionCondition is null when no conditions are defined, and lPermutation holds that
        /// iteration's variables. Each test goes through condition matching, the replace or skip
        /// result rules, the change and start events, a connection-diagram prompt, dispatch by
        /// TestType, result cleanup, the end events and saving. C# tests that return
        /// TestStatus.Wait are collected and awaited after the loop. Any exception ends the batch
        /// and reaches RunTest_Thread; the finally refreshes the module UI.
        /// </summary>
        private void RunTestNode(List<TestNode> lSelectedTests, ConditionIteration iterarionCondition, List<TestVar> lPermutation)
        {
            try
            {
                // Every C# test instance created in this batch, kept so the method can wait after
                // the loop until none still reports TestStatus.Wait. Each instance is cast to
                // TestWrapper.
                List<TestWrapper> bgWork = new List<TestWrapper>();
                // Group of the previously run test. Starting empty makes the first test with a
                // non-empty GroupTag fire the group-changed events; a test whose group equals the
                // previous one fires nothing.
                string strLastTestGroup = "";

                // Reset for each batch, so scripts read NULL until a group change below sets it.
                FWAppObj.SetProperty("CurrentTestGroup", "NULL");

                int i = -1;
                foreach (TestNode oNode in lSelectedTests)
                {
                    i = i + 1;

                    // Cleared for each test so that a message left by an earlier process is not
                    // reported for this one.
                    ErrorMessage = "";

                    // Group nodes only organise the tree; only leaf tests are run.
                    if (oNode.IsGroup)
                    {
                        continue;
                    }

                    // During a stress run, tests not flagged as stress items are skipped without
                    // any event.
                    if (PVTStressTestPlan.IsRunStressTest)
                    {
                        if (oNode.IsStressTestItem == false)
                        {
                            continue;
                        }
                    }

                    // Set before anything else runs, so event handlers, scripts and the error path
                    // in RunTest_Thread can read which test is current.
                    FWAppObj.SetProperty("CurrentTestName", oNode.TestNodeName);
                    FWAppObj.SetProperty("CurrentTestTag", oNode.Tag);
                    try
                    {
                        // Errors from updating the dialog title are ignored; the test runs
                        // regardless.
                        dlgRun.Text = "Run Test - " + oNode.TestNodeName;
                    }
                    catch (Exception)
                    {
                    }

                    bool bITExist = false;
                    // Iterations this node supports. For a non-conditional node the list is
                    // replaced below when conditions exist.
                    List<ConditionIteration> oITrationcol = FWAppObj.TestConditionContainer.GetSupportedIterationsbyTestNode(oNode);

                    // Set to the batch's iteration first, because the clone below reads it back.
                    // It is replaced by the per-test iteration afterwards.
                    TestConditionContainer.CurrentConditionInteration = iterarionCondition;

                    // A non-conditional test still gets exactly one iteration when conditions
                    // exist. Every condition is set to Highest, or to Lowest for a pre-conditional
                    // test, and the result is passed through GetPermutationVar. The test then runs
                    // only in the outer iteration that compares equal to that one. Example:
                    // conditions Temp and Volt give {Temp: Highest, Volt: Highest} for an ordinary
                    // test.
                    if (oNode.IsConditional == false)
                    {
                        if (iterarionCondition != null)
                        {
                            var oTempIteration = new ConditionIteration()
                            {
                                lTestVars = new List<TestVar>()
                            };

                            // One variable per defined condition, in lTestConditon order.
                            foreach (TestCondition col in FWAppObj.TestConditionContainer.lTestConditon)
                            {
                                TestVar oTempVar = new TestVar();
                                oTempVar.ParentVar = col.ConditionTag;

                                if (oNode.IsPreConditionalTest == false)
                                {
                                    oTempVar.Variable = "Highest";
                                }
                                else
                                {
                                    oTempVar.Variable = "Lowest";
                                }

                                oTempIteration.lTestVars.Add(oTempVar);
                            }

                            // The computed iteration replaces the supported list, so it is the
                            // only one matched below.
                            oITrationcol = new List<ConditionIteration>();
                            oITrationcol.Add(FWAppObj.TestConditionContainer.GetPermutationVar(oTempIteration));
                        }
                    }

                    ConditionIteration oCurrentITration = null;

                    // With conditions defined, the test runs only if one of its iterations
                    // compares equal to the batch permutation. Otherwise it is skipped before any
                    // event fires.
                    if (iterarionCondition != null)
                    {
                        foreach (ConditionIteration oIteration in oITrationcol)
                        {
                            // Wraps lPermutation in an iteration object so that Compare can be
                            // used.
                            ConditionIteration oTestIteration = new ConditionIteration();
                            oTestIteration.lTestVars = lPermutation;

                            if (oIteration.Compare(oTestIteration))
                            {
                                bITExist = true;
                                break;
                            }
                        }
                        if (bITExist == false)
                        {
                            continue;
                        }

                        // The per-test iteration is taken from Clone() of the batch iteration, and
                        // the Any overrides below are written to it.
                        oCurrentITration = TestConditionContainer.CurrentConditionInteration.Clone();
                        // Where the test declares a condition as Any, the matching variable of the
                        // current iteration is renamed Any and takes the test's Selected flag, so
                        // result lookups for this test use Any for that condition. Example: the
                        // test has Temp=Any and the batch is Temp=Hot, Volt=Low; the current
                        // iteration becomes Temp=Any, Volt=Low.
                        foreach (ConditionIteration temp1 in oNode.TestConditions)
                        {
                            foreach (TestVar var in temp1.lTestVars)
                            {
                                if (var.Variable == "Any")
                                {
                                    // An iteration without variables has nothing to override.
                                    if (oCurrentITration.lTestVars == null)
                                    {
                                        continue;
                                    }

                                    foreach (TestVar temp2 in oCurrentITration.lTestVars)
                                    {
                                        if (temp2.ParentVar == var.ParentVar)
                                        {
                                            temp2.Variable = "Any";
                                            temp2.Description = "Any";
                                            temp2.Selected = var.Selected;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Null when no conditions are defined. The replace and skip lookups below then
                    // use the tag alone.
                    TestConditionContainer.CurrentConditionInteration = oCurrentITration;

                    // Replace option: find this test's existing result container. A conditional
                    // test with an iteration is looked up by tag and iteration, any other test by
                    // tag alone. During stress runs the lookup is made in the current stress
                    // condition's result list.
                    if (ReplaceIfResultExist.Checked)
                    {
                        ResultsContainer rc = null;
                        if (oNode.IsConditional && TestConditionContainer.CurrentConditionInteration != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                // Stress results are grouped per stress condition, keyed by the
                                // condition's descriptive string.
                                StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                                rc = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, TestConditionContainer.CurrentConditionInteration);
                            }
                        }
                        else
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }
                        }

                        // A stress result is reset in place to Untested with its items cleared. A
                        // normal result is removed from AllResults entirely, so the test writes a
                        // new one.
                        if (rc != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc.Result = ResultValue.Untested;
                                if (rc.listResultItem != null)
                                {
                                    rc.listResultItem.Clear();
                                }
                            }
                            else
                            {
                                if (ResultReport.AllResults.listResults != null)
                                {
                                    ResultReport.AllResults.listResults.Remove(rc);
                                }
                            }
                        }
                    }

                    // Skip option: an existing result other than Untested skips the test. An
                    // Untested one has its leftover items cleared and the test runs. No result at
                    // all also means the test runs.
                    if (SkipTestIfResultExist.Checked)
                    {
                        ResultsContainer rc = null;
                        if (oNode.IsConditional && oCurrentITration != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                                // Unlike the replace lookup, a missing stress result list is
                                // checked for here; the container then stays null and the test
                                // runs.
                                if (sr != null)
                                {
                                    rc = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                                }
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, oCurrentITration);
                            }
                        }
                        else
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }
                        }

                        if (rc != null)
                        {
                            if (rc.Result != ResultValue.Untested)
                            {
                                continue;
                            }
                            else
                            {
                                if (rc.listResultItem != null)
                                {
                                    rc.listResultItem.Clear();
                                }
                            }
                        }
                    }

                    // Condition-changed events fire when CurrentTestCondition differs from the
                    // PreCondition variable. RunTest_Thread clears PreCondition before each
                    // iteration, so the first test of every iteration fires them and later tests
                    // in the same iteration do not.
                    if (FWAppObj.GetVar("PreCondition") != FWAppObj.GetProperty("CurrentTestCondition"))
                    {
                        PythonEventHandler.ExecutScriptEvent("OnTestConditionChanged");
                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestConditionChanged();
                            }
                        }

                        // Records the condition just announced, so the next test compares against
                        // it.
                        FWAppObj.SetVar("PreCondition", FWAppObj.GetProperty("CurrentTestCondition"));
                    }

                    // Group-changed events fire whenever this test's GroupTag differs from that of
                    // the previously run test. They go to the script handler and to each
                    // registered handler.
                    if (oNode.GroupTag != strLastTestGroup)
                    {
                        FWAppObj.SetProperty("CurrentTestGroup", oNode.GroupTag);
                        PythonEventHandler.OnTestGroupChanged(oNode.GroupTag);
                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestGroupChanged(oNode.GroupTag);
                            }
                        }
                    }

                    // Connection prompt, only for tests with a real tag (not null, empty or None)
                    // that differs from strCurrentConnectionTag. A missing diagram shows an error,
                    // but the test still runs.
                    if (strCurrentConnectionTag != oNode.ConnectionTag)
                    {
                        if (oNode.ConnectionTag != null)
                        {
                            if (oNode.ConnectionTag != "" && oNode.ConnectionTag != "None")
                            {
                                ConnectionDescription cd = ConnectionDiagramPanel.ConnectionDiagram.GetConnectionDiagram(oNode);
                                if (cd == null)
                                {
                                    FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                }
                                else
                                {
                                    // The dialog opens only when the diagram's text and tag differ
                                    // from the last one shown; the new value is stored before the
                                    // dialog opens.
                                    if (strCurrentConnectionDescription != cd.GetModConnectionText() + cd.Tag)
                                    {
                                        strCurrentConnectionDescription = cd.GetModConnectionText() + cd.Tag;
                                        if (cd == null)
                                        {
                                            FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                        }
                                        else
                                        {
                                            RuntimeConnectionDiagramDlg connectionDia = new RuntimeConnectionDiagramDlg();

                                            // The run dialog is minimised on the UI thread while
                                            // the diagram dialog is up, and restored after any
                                            // answer other than Cancel.
                                            this.Invoke((MethodInvoker)delegate()
                                            {
                                                dlgRun.WindowState = FormWindowState.Minimized;
                                            });

                                            // Cancel sets the stop flag and throws a user-stop
                                            // exception. That ends this batch and makes
                                            // RunTest_Thread report the stop.
                                            if (connectionDia.ShowConnection(cd) == System.Windows.Forms.DialogResult.Cancel)
                                            {
                                                m_bStopTest = true;
                                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                                            }

                                            this.Invoke((MethodInvoker)delegate()
                                            {
                                                dlgRun.WindowState = FormWindowState.Normal;
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Updated only for tests that reach this point, so skipped tests do not change
                    // the group tracked for events.
                    strLastTestGroup = oNode.GroupTag;

                    // Log line marking the test start, in the [TestInfo][name][tag] form the run
                    // thread also writes.
                    FWDebug.PrintLine("[TestInfo][" + oNode.TestNodeName + "][" + oNode.Tag + "] Begin");
                    // The script event fires first, then each registered handler receives the test
                    // tag.
                    PythonEventHandler.ExecutScriptEvent("OnTestStarted");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnTestStarted(oNode.Tag);
                        }
                    }

                    // Stays Completed unless a C# test's RunTestNew returns something else. Wait
                    // defers the timestamp and result saving for this test.
                    TestStatus tsStatus = TestStatus.Completed;

                    switch (oNode.TestType)
                    {
                        case TestType.Python:
                            FWAppObj.SetCheckCancelPoint();

                            // Holds the test's name, tag and command. RunTest on it runs only
                            // after the external process has finished with an accepted exit code.
                            RunPythonCode runpy = new RunPythonCode();
                            runpy.CurrTest = oNode.TestNodeName;
                            runpy.Tag = oNode.Tag;
                            runpy.Command = oNode.RunCommad;

                            // Default launch: the Python interpreter on <script
                            // path>\<command>.py, with the script path quoted so that spaces
                            // survive, and TestParam appended unquoted.
                            ProcessStartInfo start = new ProcessStartInfo();
                            string fullpath = @"C:\Python27\python.exe";
                            start.FileName = fullpath;
                            start.Arguments = "\"" + FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py\" " + oNode.TestParam;

                            bool bPythonExist = false;
                            bool bExeExist = false;
                            bool bPythonUse = true;

                            // These two checks look in the app path's scripts and bin folders. The
                            // final existence check for the script uses GetAppScriptPath.
                            if (File.Exists(FWAppObj.GetAppPath() + "\\scripts\\" + runpy.Command + ".py"))
                            {
                                bPythonExist = true;
                            }

                            if (File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe"))
                            {
                                bExeExist = true;
                            }

                            // Choosing script or executable: in User mode with both files present
                            // the user is asked, and No selects the executable. In User mode with
                            // only the script, the script is used. In every other case bPythonUse
                            // is false.
                            if (FWAppObj.AppMode == AppMode.User && bPythonExist && bExeExist)
                            {
                                bPythonUse = true;

                                if (FWAppObj.ShowMessage("Both exe and Python script file with same name exist. Would you like to run tests with python script file?", "File Conflict", "YesNo") == "No")
                                {
                                    bPythonUse = false;
                                }
                            }
                            else if (FWAppObj.AppMode == AppMode.User && bPythonExist && !bExeExist)
                            {
                                bPythonUse = true;
                            }
                            else
                            {
                                bPythonUse = false;
                            }

                            // The executable runs only when the script was not chosen and the app
                            // is either in User mode or has the UserRunMode property reading TRUE
                            // in any letter case. Otherwise the interpreter launch above is kept,
                            // even though bPythonUse is false. Example: Developer mode with
                            // UserRunMode False runs the script; with UserRunMode True it runs
                            // bin\<command>.exe.
                            if (!bPythonUse && (FWAppObj.AppMode == AppMode.User || FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE"))
                            {
                                // The executable gets TestParam as its whole argument string.
                                fullpath = FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe";
                                start.FileName = fullpath;
                                start.Arguments = oNode.TestParam;

                                FWDebug.Print("Running " + fullpath + "\n");

                                // Missing file: Yes sets the stop flag and breaks out of the
                                // switch only, so this test still passes through the post-run
                                // steps and the stop check at the end of the loop ends the batch.
                                // No skips straight to the next test, without OnTestEnded.
                                if (!File.Exists(fullpath))
                                {
                                    if (FWAppObj.ShowMessage(fullpath + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py"))
                                {
                                    if (FWAppObj.ShowMessage(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }

                            // Output redirection needs UseShellExecute set to false. No console
                            // window is created, and output lines arrive through the two handlers
                            // instead.
                            start.UseShellExecute = false;
                            start.RedirectStandardOutput = true;
                            start.RedirectStandardError = true;
                            start.CreateNoWindow = true;
                            start.Verb = "runas";

                            // The handlers are attached before the asynchronous reads begin, so no
                            // early lines are lost. The run thread then blocks until the process
                            // exits, and a stop request takes effect only after that.
                            Process p = Process.Start(start);
                            p.OutputDataReceived += new DataReceivedEventHandler(OutputDataReceived);
                            p.ErrorDataReceived += new DataReceivedEventHandler(ErrorDataReceived);
                            p.BeginOutputReadLine();
                            p.BeginErrorReadLine();
                            p.WaitForExit();
                            Thread.Sleep(10);

                            // Exit code -1 or 255 fails the run with ErrorMessage, or with
                            // '<command> exit with error.' when ErrorMessage is empty. The
                            // exception leaves the batch, and RunTest_Thread shows it and ends the
                            // run.
                            if (p.ExitCode == -1 || p.ExitCode == 255)
                            {
                                if (ErrorMessage != "")
                                {
                                    throw new AppFrameworkException(ErrorMessage);
                                }

                                throw new AppFrameworkException(runpy.Command + " exit with error.");
                            }

                            // Exit code 2 is treated as a user cancel. The stop flag is not set
                            // here, so RunTest_Thread reports it through its error branch with
                            // this message.
                            if (p.ExitCode == 2)
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }

                            Thread.Sleep(10);

                            // Any other exit code, 0 or not, counts as a finished process, and the
                            // result handling in RunTest follows.
                            runpy.RunTest();

                            break;

                        case TestType.CSharp:
                            bool tpState = false;
                            // A null command, or no loaded test classes, lets the user either
                            // abort (stop flag set, switch left) or skip this test.
                            if (oNode.RunCommad == null || TestMethodCollections.TestListCollections == null)
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            if (oNode.RunCommad == "")
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            // Matches loaded test classes by the last dot-separated part of the
                            // type name against the trimmed command; for example,
                            // Tests.Power.PowerOnTest matches PowerOnTest. The loop does not stop
                            // at a match, so every type with that class name runs.
                            foreach (var type in TestMethodCollections.TestListCollections)
                            {
                                string[] arrstr = type.ToString().Split(new char[] { '.' });
                                if (arrstr.Length != 0)
                                {
                                    if (arrstr[arrstr.Length - 1].Trim() == oNode.RunCommad.Trim())
                                    {
                                        // Activator needs a public parameterless constructor. The
                                        // instance is recorded for the wait after the batch, then
                                        // RunTest and RunTestNew run in that order. RunTestNew's
                                        // status is the one this method keeps; with several
                                        // matches the last one wins.
                                        ITestImpl test = (ITestImpl)Activator.CreateInstance(type);
                                        test.Arguments = oNode.TestParam;
                                        bgWork.Add((TestWrapper)test);
                                        test.RunTest();
                                        tsStatus = test.RunTestNew();

                                        tpState = true;
                                    }
                                }
                            }

                            // No class found: Yes sets the stop flag. No lets the test carry on
                            // through the post-run steps with nothing having run.
                            if (!tpState)
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                }
                            }

                            break;

                        case TestType.Visual:
                            // Visual scripts are XML files named after the command, in the app's
                            // visualscripts folder.
                            string strVisualScriptFile = FWAppObj.GetAppPath() + "\\visualscripts\\" + oNode.RunCommad + ".xml";

                            Main d = new Main(strVisualScriptFile, "");
                            // TestParams is assigned only when non-empty. The script-args variable
                            // below is always set, possibly to null or empty.
                            if (!String.IsNullOrEmpty(oNode.TestParam))
                            {
                                d.TestParams = oNode.TestParam;
                            }

                            FWAppObj.SetVar("BRIVATRAVscriptArgs", oNode.TestParam);

                            // Only the first usrStepStart among the routines under the &_Main_&
                            // key is run; the other routines under that key are not started here.
                            foreach (var routine in d.StateOperation.dictOverallRoutine["&_Main_&"])
                            {
                                if (routine.Value.GetType() == typeof(RunScript.usrStepStart))
                                {
                                    //the first main routine should be the usrStepStart itself, which is the necessary one.
                                    ((RunScript.usrStepStart)(routine.Value)).Run();
                                    break;
                                }
                            }

                            // Disposed as soon as the start step returns.
                            d.Dispose();
                            break;

                        case TestType.Module:
                            // Custom modules: the first registered type that derives from
                            // CustomTestStepModule and whose full name contains CustomModuleName
                            // is created. It is filled with the test's tag, command, module name
                            // and node, then LoadStep and RunStep run in that order. The name
                            // check is a substring test, so a module name of Pow would also match
                            // PowerModule. No match runs nothing and shows no message.
                            for (int ii = 0; ii < FWAppObj.lCustomStepModule.Count; ii++)
                            {
                                Type typ = FWAppObj.lCustomStepModule[ii];
                                if (typ.IsSubclassOf(typeof(CustomTestStepModule)))
                                {
                                    if (typ.ToString().Contains(oNode.CustomModuleName))
                                    {
                                        CustomTestStepModule module = (CustomTestStepModule)Activator.CreateInstance(typ);
                                        module.CreateObject();
                                        module.TestTag = oNode.Tag;
                                        module.ScriptName = oNode.RunCommad;
                                        module.ModuleName = oNode.CustomModuleName;
                                        module.oTestNode = oNode;
                                        module.LoadStep();
                                        module.RunStep();
                                        break;
                                    }
                                }
                            }

                            break;
                    }

                    // Skipped for a C# test that is still in Wait.
                    if (tsStatus != TestStatus.Wait)
                        WriteCompletedTimeStamp();

                    // After the test, a result still marked Untested has its items cleared, so
                    // partial items do not stay with an untested result. The lookup follows the
                    // same tag, iteration and stress rules as the replace and skip options.
                    ResultsContainer rc1 = null;
                    if (oNode.IsConditional)
                    {
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                            rc1 = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                        }
                        else
                        {
                            rc1 = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, oCurrentITration);
                        }
                    }
                    else
                    {
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            rc1 = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                        }
                        else
                        {
                            rc1 = ResultReport.GetResultContainerByTag(oNode.Tag);
                        }
                    }

                    if (rc1 != null)
                    {
                        if (rc1.Result == ResultValue.Untested)
                        {
                            if (rc1.listResultItem != null)
                            {
                                rc1.listResultItem.Clear();
                            }
                        }
                    }

                    // The end events fire after the result cleanup, script handler first.
                    PythonEventHandler.ExecutScriptEvent("OnTestEnded");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnTestEnded(oNode.Tag);
                        }
                    }

                    // Results are written after every test, not only at the end, unless the test
                    // is still waiting. Stress runs save the stress results and their CSV; normal
                    // runs write the CSV and the XML.
                    if (tsStatus != TestStatus.Wait)
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            ResultReport.SaveStressTestResults();
                            ResultReport.WriteStressResultsToCSV();
                        }
                        else
                        {
                            ResultReport.WriteResultsToCSV();
                            ResultReport.SaveResultsToXML();
                        }

                    FWDebug.Print("Ending Test\n");

                    //Refresh the UI with result
                    this.Invoke((MethodInvoker)delegate()
                    {
                        FWAppObj.FWCurrentAppModule.UpdateUI();
                    });

                    // A stop is honoured only between tests; a stop requested during a test lets
                    // that test finish and be saved first.
                    if (m_bStopTest)
                    {
                        FWDebug.Print("Stop Test\n");
                        break;
                    }
                }

                bool hasRunTest = true; // set to true to enable all pending test complete
                // The wait happens only when C# tests were created in this batch. It polls once a
                // second until no collected test reports Wait, and a stop returns at once without
                // waiting. Example: with two tests, one in Wait, the loop repeats until that test
                // changes state, then one more pass with a final one-second sleep ends it.
                if (bgWork.Count > 0)
                {
                    FWDebug.Print("Pending All Test Complete..\n");

                    while (hasRunTest)
                    {
                        if (m_bStopTest)
                        {
                            FWDebug.Print("Stop Test\n");
                            return;
                        }

                        hasRunTest = false;

                        foreach (var test in bgWork)
                        {
                            if (test.testStatus == TestStatus.Wait)
                            {
                                hasRunTest = true;
                            }
                        }

                        System.Threading.Thread.Sleep(1000);
                    }
                }

                //WAIT ALL TESTS
                if (m_bStopTest)
                {
                    FWDebug.Print("Stop Test\n");
                    return;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The UI refresh in the finally runs on success, error or stop. A failure there,
                // such as a disposed panel, is ignored so that the original exception still
                // propagates.
                try
                {
                    //Refresh the UI with result
                    this.Invoke((MethodInvoker)delegate()
                    {
                        FWAppObj.FWCurrentAppModule.UpdateUI();
                    });
                }
                catch (Exception ex3)
                {
                }
            }
        }

        /// <summary>
        /// Variant of RunTestNode that takes its tests one at a time from the front of
        /// lstSelectedTests_1 instead of walking lSelectedTests. It applies the same condition
        /// matching, replace and skip options, events and connection prompt. Its dispatch and
        /// follow-up differ: C# tests only get RunTest, nothing waits for tests in Wait, the
        /// timestamp and results are always written, and the UI is refreshed only in the finally.
        /// </summary>
        private void RunTestNodeManual(List<TestNode> lSelectedTests, ConditionIteration iterarionCondition, List<TestVar> lPermutation)
        {
            try
            {
                string strLastTestGroup = "";

                FWAppObj.SetProperty("CurrentTestGroup", "NULL");

                // Loops until the list is empty, each pass removing the front item under the lock.
                // Items other code adds meanwhile are picked up by the same loop.
                while (lstSelectedTests_1.Count > 0)
                {
                    TestNode oNode = null;

                    lock (boolQueSelectedTests_1)
                    {
                        oNode = lstSelectedTests_1[0];
                        lstSelectedTests_1.RemoveAt(0);
                    }

                    // Cleared for each item, so only this test's process can supply the exit-error
                    // message.
                    ErrorMessage = "";

                    if (oNode.IsGroup)
                    {
                        continue;
                    }

                    if (PVTStressTestPlan.IsRunStressTest)
                    {
                        if (oNode.IsStressTestItem == false)
                        {
                            continue;
                        }
                    }

                    FWAppObj.SetProperty("CurrentTestName", oNode.TestNodeName);
                    FWAppObj.SetProperty("CurrentTestTag", oNode.Tag);

                    // The Begin line is logged before the condition and skip-option decisions
                    // here, so tests skipped by them still appear as started in the log.
                    FWDebug.PrintLine("[TestInfo][" + oNode.TestNodeName + "][" + oNode.Tag + "] Begin");

                    try
                    {
                        // The dialog title is changed through Invoke on the UI thread, and an
                        // error doing so is ignored.
                        this.Invoke((MethodInvoker)delegate()
                        {
                            dlgRun.Text = "Run Test - " + oNode.TestNodeName;
                        });
                    }
                    catch (Exception)
                    {
                    }

                    bool bITExist = false;
                    // Same supported-iteration rule as RunTestNode: a non-conditional test gets a
                    // single Highest or Lowest iteration when conditions exist.
                    List<ConditionIteration> oITrationcol = FWAppObj.TestConditionContainer.GetSupportedIterationsbyTestNode(oNode);

                    TestConditionContainer.CurrentConditionInteration = iterarionCondition;

                    if (oNode.IsConditional == false)
                    {
                        if (iterarionCondition != null)
                        {
                            var oTempIteration = new ConditionIteration()
                            {
                                lTestVars = new List<TestVar>()
                            };

                            foreach (TestCondition col in FWAppObj.TestConditionContainer.lTestConditon)
                            {
                                TestVar oTempVar = new TestVar();
                                oTempVar.ParentVar = col.ConditionTag;

                                if (oNode.IsPreConditionalTest == false)
                                {
                                    oTempVar.Variable = "Highest";
                                }
                                else
                                {
                                    oTempVar.Variable = "Lowest";
                                }

                                oTempIteration.lTestVars.Add(oTempVar);
                            }

                            oITrationcol = new List<ConditionIteration>();
                            oITrationcol.Add(FWAppObj.TestConditionContainer.GetPermutationVar(oTempIteration));
                        }
                    }

                    ConditionIteration oCurrentITration = null;

                    // Tests whose supported iterations do not include the batch permutation are
                    // skipped here.
                    if (iterarionCondition != null)
                    {
                        foreach (ConditionIteration oIteration in oITrationcol)
                        {
                            ConditionIteration oTestIteration = new ConditionIteration();
                            oTestIteration.lTestVars = lPermutation;

                            if (oIteration.Compare(oTestIteration))
                            {
                                bITExist = true;
                                break;
                            }
                        }
                        if (bITExist == false)
                        {
                            continue;
                        }

                        // Per-test copy of the batch iteration, with the test's Any overrides
                        // applied below.
                        oCurrentITration = TestConditionContainer.CurrentConditionInteration.Clone();
                        foreach (ConditionIteration temp1 in oNode.TestConditions)
                        {
                            foreach (TestVar var in temp1.lTestVars)
                            {
                                if (var.Variable == "Any")
                                {
                                    if (oCurrentITration.lTestVars == null)
                                    {
                                        continue;
                                    }

                                    foreach (TestVar temp2 in oCurrentITration.lTestVars)
                                    {
                                        if (temp2.ParentVar == var.ParentVar)
                                        {
                                            temp2.Variable = "Any";
                                            temp2.Description = "Any";
                                            temp2.Selected = var.Selected;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The per-test iteration, null without conditions, is what the result lookups
                    // and scripts see.
                    TestConditionContainer.CurrentConditionInteration = oCurrentITration;

                    // Replace option, with the same lookup rules as RunTestNode.
                    if (ReplaceIfResultExist.Checked)
                    {
                        ResultsContainer rc = null;
                        if (oNode.IsConditional && TestConditionContainer.CurrentConditionInteration != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                                rc = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, TestConditionContainer.CurrentConditionInteration);
                            }
                        }
                        else
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }
                        }

                        // Stress results are reset in place; normal results are removed from
                        // AllResults.
                        if (rc != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc.Result = ResultValue.Untested;
                                if (rc.listResultItem != null)
                                {
                                    rc.listResultItem.Clear();
                                }
                            }
                            else
                            {
                                if (ResultReport.AllResults.listResults != null)
                                {
                                    ResultReport.AllResults.listResults.Remove(rc);
                                }
                            }
                        }
                    }

                    // Skip option: a recorded result other than Untested skips the test, and
                    // Untested leftovers are cleared.
                    if (SkipTestIfResultExist.Checked)
                    {
                        ResultsContainer rc = null;
                        if (oNode.IsConditional && oCurrentITration != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                                if (sr != null)
                                {
                                    rc = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                                }
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, oCurrentITration);
                            }
                        }
                        else
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }
                        }

                        // No container at all means the test has never run, so it runs.
                        if (rc != null)
                        {
                            if (rc.Result != ResultValue.Untested)
                            {
                                continue;
                            }
                            else
                            {
                                if (rc.listResultItem != null)
                                {
                                    rc.listResultItem.Clear();
                                }
                            }
                        }
                    }

                    // Fires once per change of CurrentTestCondition, tracked through the
                    // PreCondition variable.
                    if (FWAppObj.GetVar("PreCondition") != FWAppObj.GetProperty("CurrentTestCondition"))
                    {
                        PythonEventHandler.ExecutScriptEvent("OnTestConditionChanged");

                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestConditionChanged();
                            }
                        }

                        FWAppObj.SetVar("PreCondition", FWAppObj.GetProperty("CurrentTestCondition"));
                    }

                    // Group change announced to the script handler and each registered handler.
                    if (oNode.GroupTag != strLastTestGroup)
                    {
                        FWAppObj.SetProperty("CurrentTestGroup", oNode.GroupTag);
                        PythonEventHandler.OnTestGroupChanged(oNode.GroupTag);
                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestGroupChanged(oNode.GroupTag);
                            }
                        }
                    }

                    // Connection prompt. Cancelling the diagram stops the run through a user-stop
                    // exception, as in RunTestNode.
                    if (strCurrentConnectionTag != oNode.ConnectionTag)
                    {
                        if (oNode.ConnectionTag != null)
                        {
                            if (oNode.ConnectionTag != "" && oNode.ConnectionTag != "None")
                            {
                                ConnectionDescription cd = ConnectionDiagramPanel.ConnectionDiagram.GetConnectionDiagram(oNode);
                                if (cd == null)
                                {
                                    FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                }
                                else
                                {
                                    if (strCurrentConnectionDescription != cd.GetModConnectionText() + cd.Tag)
                                    {
                                        strCurrentConnectionDescription = cd.GetModConnectionText() + cd.Tag;
                                        if (cd == null)
                                        {
                                            FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                        }
                                        else
                                        {
                                            // The diagram dialog is shown from the run thread; the
                                            // run dialog is minimised around it through Invoke.
                                            RuntimeConnectionDiagramDlg connectionDia = new RuntimeConnectionDiagramDlg();

                                            this.Invoke((MethodInvoker)delegate()
                                            {
                                                dlgRun.WindowState = FormWindowState.Minimized;
                                            });

                                            if (connectionDia.ShowConnection(cd) == System.Windows.Forms.DialogResult.Cancel)
                                            {
                                                m_bStopTest = true;
                                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                                            }

                                            this.Invoke((MethodInvoker)delegate()
                                            {
                                                dlgRun.WindowState = FormWindowState.Normal;
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    strLastTestGroup = oNode.GroupTag;

                    // Start events: script handler first, then each registered handler with the
                    // tag.
                    PythonEventHandler.ExecutScriptEvent("OnTestStarted");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnTestStarted(oNode.Tag);
                        }
                    }

                    // Dispatch by TestType. The Python, Visual and Module branches match
                    // RunTestNode; the C# branch calls only RunTest, so no status is collected and
                    // nothing waits afterwards.
                    switch (oNode.TestType)
                    {
                        case TestType.Python:
                            FWAppObj.SetCheckCancelPoint();

                            RunPythonCode runpy = new RunPythonCode();
                            runpy.CurrTest = oNode.TestNodeName;
                            runpy.Tag = oNode.Tag;
                            runpy.Command = oNode.RunCommad;

                            // Interpreter launch by default, replaced by the executable under the
                            // same conditions as in RunTestNode.
                            ProcessStartInfo start = new ProcessStartInfo();
                            string fullpath = @"C:\Python27\python.exe";
                            start.FileName = fullpath;
                            start.Arguments = "\"" + FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py\" " + oNode.TestParam;

                            bool bPythonExist = false;
                            bool bExeExist = false;
                            bool bPythonUse = true;

                            if (File.Exists(FWAppObj.GetAppPath() + "\\scripts\\" + runpy.Command + ".py"))
                            {
                                bPythonExist = true;
                            }

                            if (File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe"))
                            {
                                bExeExist = true;
                            }

                            // User mode with both files asks the user; User mode with only the
                            // script uses it; any other case leaves bPythonUse false.
                            if (FWAppObj.AppMode == AppMode.User && bPythonExist && bExeExist)
                            {
                                bPythonUse = true;

                                if (FWAppObj.ShowMessage("Both exe and Python script file with same name exist. Would you like to run tests with python script file?", "File Conflict", "YesNo") == "No")
                                {
                                    bPythonUse = false;
                                }
                            }
                            else if (FWAppObj.AppMode == AppMode.User && bPythonExist && !bExeExist)
                            {
                                bPythonUse = true;
                            }
                            else
                            {
                                bPythonUse = false;
                            }

                            // The executable is used only in User mode or with UserRunMode set to
                            // TRUE; otherwise the interpreter runs the script.
                            if (!bPythonUse && (FWAppObj.AppMode == AppMode.User || FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE"))
                            {
                                fullpath = FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe";
                                start.FileName = fullpath;
                                start.Arguments = oNode.TestParam;

                                FWDebug.Print("Running " + fullpath + "\n");

                                // As in RunTestNode, Yes aborts by setting the stop flag and
                                // leaving the switch, and No moves on to the next test.
                                if (!File.Exists(fullpath))
                                {
                                    if (FWAppObj.ShowMessage(fullpath + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py"))
                                {
                                    if (FWAppObj.ShowMessage(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }

                            // The process runs without a window, and its output and error lines
                            // are forwarded to the debug console.
                            start.UseShellExecute = false;
                            start.RedirectStandardOutput = true;
                            start.RedirectStandardError = true;
                            start.CreateNoWindow = true;
                            start.Verb = "runas";

                            // Blocks until the process exits; output lines reach the debug console
                            // through the handlers meanwhile.
                            Process p = Process.Start(start);
                            p.OutputDataReceived += new DataReceivedEventHandler(OutputDataReceived);
                            p.ErrorDataReceived += new DataReceivedEventHandler(ErrorDataReceived);
                            p.BeginOutputReadLine();
                            p.BeginErrorReadLine();
                            p.WaitForExit();
                            Thread.Sleep(10);

                            // Exit codes -1 and 255 raise an error, and 2 raises a user cancel,
                            // both ending the batch as in RunTestNode.
                            if (p.ExitCode == -1 || p.ExitCode == 255)
                            {
                                if (ErrorMessage != "")
                                {
                                    throw new AppFrameworkException(ErrorMessage);
                                }

                                throw new AppFrameworkException(runpy.Command + " exit with error.");
                            }

                            if (p.ExitCode == 2)
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }

                            Thread.Sleep(10);

                            runpy.RunTest();

                            break;

                        case TestType.CSharp:
                            // Missing, empty or unloadable class names let the user abort or skip,
                            // as in RunTestNode.
                            bool tpState = false;
                            if (oNode.RunCommad == null || TestMethodCollections.TestListCollections == null)
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            if (oNode.RunCommad == "")
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            foreach (var type in TestMethodCollections.TestListCollections)
                            {
                                string[] arrstr = type.ToString().Split(new char[] { '.' });
                                if (arrstr.Length != 0)
                                {
                                    // Every loaded class whose short name equals the command runs;
                                    // there is no TestWrapper tracking here.
                                    if (arrstr[arrstr.Length - 1].Trim() == oNode.RunCommad.Trim())
                                    {
                                        ITestImpl test = (ITestImpl)Activator.CreateInstance(type);
                                        test.Arguments = oNode.TestParam;
                                        test.RunTest();
                                        tpState = true;
                                    }
                                }
                            }

                            if (!tpState)
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                }
                            }

                            break;

                        // Visual scripts run their first usrStepStart routine and are then
                        // disposed.
                        case TestType.Visual:
                            string strVisualScriptFile = FWAppObj.GetAppPath() + "\\visualscripts\\" + oNode.RunCommad + ".xml";

                            Main d = new Main(strVisualScriptFile, "");
                            if (!String.IsNullOrEmpty(oNode.TestParam))
                            {
                                d.TestParams = oNode.TestParam;
                            }

                            FWAppObj.SetVar("BRIVATRAVscriptArgs", oNode.TestParam);

                            foreach (var routine in d.StateOperation.dictOverallRoutine["&_Main_&"])
                            {
                                if (routine.Value.GetType() == typeof(RunScript.usrStepStart))
                                {
                                    //the first main routine should be the usrStepStart itself, which is the necessary one.
                                    ((RunScript.usrStepStart)(routine.Value)).Run();
                                    break;
                                }
                            }

                            d.Dispose();
                            break;

                        // First registered module whose type name contains the module name is
                        // loaded and run.
                        case TestType.Module:
                            for (int i = 0; i < FWAppObj.lCustomStepModule.Count; i++)
                            {
                                Type typ = FWAppObj.lCustomStepModule[i];
                                if (typ.IsSubclassOf(typeof(CustomTestStepModule)))
                                {
                                    if (typ.ToString().Contains(oNode.CustomModuleName))
                                    {
                                        CustomTestStepModule module = (CustomTestStepModule)Activator.CreateInstance(typ);
                                        module.CreateObject();
                                        module.TestTag = oNode.Tag;
                                        module.ScriptName = oNode.RunCommad;
                                        module.ModuleName = oNode.CustomModuleName;
                                        module.oTestNode = oNode;
                                        module.LoadStep();
                                        module.RunStep();
                                        break;
                                    }
                                }
                            }
                            break;
                    }

                    // Written after every test here; there is no Wait status to defer it.
                    WriteCompletedTimeStamp();

                    // Untested results left by the test lose their partial items.
                    ResultsContainer rc1 = null;
                    if (oNode.IsConditional)
                    {
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                            rc1 = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                        }
                        else
                        {
                            rc1 = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, oCurrentITration);
                        }
                    }
                    else
                    {
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            rc1 = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                        }
                        else
                        {
                            rc1 = ResultReport.GetResultContainerByTag(oNode.Tag);
                        }
                    }

                    if (rc1 != null)
                    {
                        if (rc1.Result == ResultValue.Untested)
                        {
                            if (rc1.listResultItem != null)
                            {
                                rc1.listResultItem.Clear();
                            }
                        }
                    }

                    // End events after the result cleanup.
                    PythonEventHandler.ExecutScriptEvent("OnTestEnded");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnTestEnded(oNode.Tag);
                        }
                    }

                    // Saved after every test, stress and normal results alike.
                    if (PVTStressTestPlan.IsRunStressTest)
                    {
                        ResultReport.SaveStressTestResults();
                        ResultReport.WriteStressResultsToCSV();
                    }
                    else
                    {
                        ResultReport.WriteResultsToCSV();
                        ResultReport.SaveResultsToXML();
                    }

                    FWDebug.Print("Ending Test\n");

                    // A stop set during the test ends the loop after its results are saved; the
                    // remaining items stay in lstSelectedTests_1.
                    if (m_bStopTest)
                    {
                        FWDebug.Print("Stop Test\n");
                        break;
                    }
                }

                // A stop logs Return Test before the finally refreshes the UI.
                if (m_bStopTest)
                {
                    FWDebug.Print("Return Test\n");
                    return;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally refreshes the UI on every exit path, ignoring errors from the
                // refresh.
                try
                {
                    //Refresh the UI with result
                    this.Invoke((MethodInvoker)delegate()
                    {
                        FWAppObj.FWCurrentAppModule.UpdateUI();
                    });
                }
                catch (Exception ex3)
                {
                }
            }
        }

        /// <summary>
        /// Runs the primary queue of a manual sequence on the run thread. It first lists every
        /// queued test in the sequence window, then dequeues one at a time. For each entry it
        /// resolves the condition tag to an iteration, lets a master's last handler gate the start,
        /// applies the replace and skip options keyed by the tag, fires the usual events,
        /// dispatches by type, saves results and marks the row Done. Errors in one test are logged
        /// and the queue goes on; only a user cancel, or a failure outside the per-test block,
        /// escapes as a Master Run Error.
        /// </summary>
        private void RunTestNodePrimary()
        {
            try
            {
                string strLastTestGroup = "";

                FWAppObj.SetProperty("CurrentTestGroup", "NULL");

                // The list is rebuilt from scratch on the UI thread.
                this.Invoke((MethodInvoker)delegate()
                {
                    dlgSequence1.lstTestList1.Items.Clear();
                });

                int iTestNo = 1;

                // The queue is only enumerated here, not drained. Each entry becomes a row with
                // number, test name, condition tag and a '-' status.
                foreach (TestNodePair t in dictSelectedTests_1)
                {
                    // Invoke runs the delegate synchronously, so it reads iTestNo before the
                    // increment below.
                    this.Invoke((MethodInvoker)delegate()
                    {
                        ListViewItem itmNode = new ListViewItem(iTestNo.ToString());
                        itmNode.SubItems.Add(t.t.TestNodeName);
                        itmNode.SubItems.Add(t.ConditionTag);
                        itmNode.SubItems.Add("-");

                        dlgSequence1.lstTestList1.Items.Add(itmNode);
                    });

                    iTestNo++;
                }

                // Row index of the entry being run. It is advanced in the finally, so it moves on
                // after every dequeue, including skips, continues and errors. Entries queued after
                // the list was built have no row; the status updates for them fail and are
                // ignored.
                int iLoop = 0;
                // Count is read outside the lock; only the dequeue takes it.
                while (dictSelectedTests_1.Count > 0)
                {
                    try
                    {
                        TestNode oNode = null;
                        TestNodePair d = null;

                        // Dequeued under the same lock that AddTestToRun takes for Sequence 1.
                        lock (boolQueSelectedTests_1)
                        {
                            d = dictSelectedTests_1.Dequeue();
                        }

                        ConditionIteration oCurrentITration = null;

                        oNode = d.t;
                        string strConditionTag = d.ConditionTag;

                        // Condition tag to iteration: the tag is split on commas, and the first of
                        // the test's iterations whose comma-split descriptive string contains
                        // every tag value as an exact token is chosen. Order does not matter and
                        // tokens are not trimmed. Example: tag Hot,Low against iteration
                        // Hot,Low,Fast gives two hits out of two and matches; tag "Hot, Low" with
                        // a space finds only one hit and that iteration is passed over. No match
                        // leaves the iteration null.
                        if (strConditionTag != "")
                        {
                            // Only the test's own declared iterations are searched.
                            List<ConditionIteration> oITrationcol = oNode.TestConditions;

                            foreach (ConditionIteration temp1 in oITrationcol)
                            {
                                string strI = temp1.ToDescriptiveString();

                                string[] iA = strConditionTag.Split(new char[] { ',' });
                                bool[] bFound = new bool[iA.Length];

                                int t = 0;
                                int t2 = 0;
                                foreach (string temp2 in iA)
                                {
                                    string[] iB = strI.Split(new char[] { ',' });
                                    foreach (string temp3 in iB)
                                    {
                                        if (temp3 == temp2)
                                        {
                                            bFound[t] = true;
                                            // Counts how many tag values were found; each value
                                            // counts at most once per iteration because of the
                                            // break.
                                            t2++;
                                            break;
                                        }
                                    }

                                    t++;
                                }

                                // Every tag value was found in this iteration's string.
                                if (t2 == iA.Length)
                                {
                                    oCurrentITration = temp1;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            List<ConditionIteration> oITrationcol = FWAppObj.TestConditionContainer.GetAllPossibleConditions();
                            // An empty condition tag falls back to the first possible condition,
                            // or runs with no condition when none is defined.
                            if (oITrationcol.Count > 0) oCurrentITration = oITrationcol[0];
                        }

                        // CurrentTestCondition is the raw tag, so the condition-changed check
                        // below compares tags, not iterations.
                        TestConditionContainer.CurrentConditionInteration = oCurrentITration;
                        FWAppObj.SetProperty("CurrentTestName", oNode.TestNodeName);
                        FWAppObj.SetProperty("CurrentTestTag", oNode.Tag);
                        FWAppObj.SetProperty("CurrentTestCondition", strConditionTag);

                        try
                        {
                            // The row shows Wait during gating and until the test starts. Errors
                            // updating it, for example for an entry without a row, are ignored.
                            this.Invoke((MethodInvoker)delegate()
                            {
                                dlgSequence1.lstTestList1.Items[iLoop].SubItems[3].Text = "[Wait..]";
                            });
                        }
                        catch (Exception)
                        {
                        }

                        // Master role: before each test, the last registered handler's
                        // OnDistributedBeforeRun is asked every two seconds until it returns true.
                        // Without handlers the test starts at once. A stop only ends the wait; the
                        // test still runs, and the stop check after it ends the queue.
                        if (FWAppObj.DistributedRole == "Master")
                        {
                            while (true)
                            {
                                if (FWAppObj.listEvenHandler != null)
                                {
                                    if (FWAppObj.listEvenHandler[FWAppObj.listEvenHandler.Count - 1].OnDistributedBeforeRun("Master", oNode.Tag, strConditionTag))
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }

                                System.Threading.Thread.Sleep(2000);

                                if (m_bStopTest)
                                {
                                    FWDebug.Print("Stop Test\n");
                                    break;
                                }
                            }
                        }

                        // ErrorMessage is cleared for each entry.
                        ErrorMessage = "";

                        // The group and stress-item checks come after the gating wait, so such
                        // entries still wait for the gate and keep their Wait status.
                        if (oNode.IsGroup)
                        {
                            continue;
                        }

                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            if (oNode.IsStressTestItem == false)
                            {
                                continue;
                            }
                        }

                        try
                        {
                            // The title and the row's Running status change together on the UI
                            // thread.
                            this.Invoke((MethodInvoker)delegate()
                            {
                                dlgRun.Text = "Run Test - " + oNode.TestNodeName;
                                dlgSequence1.lstTestList1.Items[iLoop].SubItems[3].Text = "[Running..]";
                            });
                        }
                        catch (Exception)
                        {
                        }

                        // Replace option: a conditional test with a tag is looked up by tag and
                        // condition string, any other by tag alone, and only outside stress runs,
                        // so during a stress run nothing is reset here.
                        if (ReplaceIfResultExist.Checked)
                        {
                            ResultsContainer rc = null;
                            if (oNode.IsConditional && strConditionTag != "")
                            {
                                if (!PVTStressTestPlan.IsRunStressTest)
                                    rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, strConditionTag);
                            }
                            else
                            {
                                if (!PVTStressTestPlan.IsRunStressTest)
                                    rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }

                            // Outside stress runs a found result is removed from AllResults before
                            // the test runs.
                            if (rc != null)
                            {
                                if (PVTStressTestPlan.IsRunStressTest)
                                {
                                    rc.Result = ResultValue.Untested;
                                    if (rc.listResultItem != null)
                                    {
                                        rc.listResultItem.Clear();
                                    }
                                }
                                else
                                {
                                    if (ResultReport.AllResults.listResults != null)
                                    {
                                        ResultReport.AllResults.listResults.Remove(rc);
                                    }
                                }
                            }
                        }

                        // Skip option: an existing result other than Untested skips the entry and
                        // marks its row Skip, unless the entry forces a run. A forced run removes
                        // the old result from AllResults, then the test runs. DeleteResultIfExist
                        // is not consulted here. In stress runs only non-conditional tests, or
                        // entries without a tag, are looked up.
                        if (SkipTestIfResultExist.Checked)
                        {
                            ResultsContainer rc = null;
                            if (oNode.IsConditional && strConditionTag != "")
                            {
                                if (!PVTStressTestPlan.IsRunStressTest)
                                    rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, strConditionTag);
                            }
                            else
                            {
                                if (PVTStressTestPlan.IsRunStressTest)
                                    rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                                else
                                    rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }

                            if (rc != null)
                            {
                                if (rc.Result != ResultValue.Untested)
                                {
                                    // ForceRun comes from AddTestToRun's ForceTestRun argument.
                                    if (d.ForceRun == false)
                                    {
                                        this.Invoke((MethodInvoker)delegate()
                                        {
                                            try
                                            {
                                                dlgSequence1.lstTestList1.Items[iLoop].SubItems[3].Text = "[Skip]";
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        });

                                        continue;
                                    }
                                    else
                                    {
                                        if (ResultReport.AllResults.listResults != null)
                                        {
                                            ResultReport.AllResults.listResults.Remove(rc);
                                        }
                                    }
                                }
                                else
                                {
                                    if (rc.listResultItem != null)
                                    {
                                        rc.listResultItem.Clear();
                                    }
                                }
                            }
                        }

                        // PreCondition holds the tag announced last, so consecutive entries with
                        // the same tag fire the event once.
                        if (FWAppObj.GetVar("PreCondition") != FWAppObj.GetProperty("CurrentTestCondition"))
                        {
                            PythonEventHandler.ExecutScriptEvent("OnTestConditionChanged");

                            if (FWAppObj.listEvenHandler != null)
                            {
                                foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                                {
                                    pyH.OnTestConditionChanged();
                                }
                            }

                            FWAppObj.SetVar("PreCondition", FWAppObj.GetProperty("CurrentTestCondition"));
                        }

                        // Group change announced when the group differs from the previous test's.
                        if (oNode.GroupTag != strLastTestGroup)
                        {
                            FWAppObj.SetProperty("CurrentTestGroup", oNode.GroupTag);
                            PythonEventHandler.OnTestGroupChanged(oNode.GroupTag);
                            if (FWAppObj.listEvenHandler != null)
                            {
                                foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                                {
                                    pyH.OnTestGroupChanged(oNode.GroupTag);
                                }
                            }
                        }

                        // Connection prompt as in the other runners. A cancel throws the user-stop
                        // exception that the per-test catch rethrows.
                        if (strCurrentConnectionTag != oNode.ConnectionTag)
                        {
                            if (oNode.ConnectionTag != null)
                            {
                                if (oNode.ConnectionTag != "" && oNode.ConnectionTag != "None")
                                {
                                    ConnectionDescription cd = ConnectionDiagramPanel.ConnectionDiagram.GetConnectionDiagram(oNode);
                                    if (cd == null)
                                    {
                                        FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                    }
                                    else
                                    {
                                        if (strCurrentConnectionDescription != cd.GetModConnectionText() + cd.Tag)
                                        {
                                            strCurrentConnectionDescription = cd.GetModConnectionText() + cd.Tag;
                                            if (cd == null)
                                            {
                                                FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                            }
                                            else
                                            {
                                                RuntimeConnectionDiagramDlg connectionDia = new RuntimeConnectionDiagramDlg();

                                                this.Invoke((MethodInvoker)delegate()
                                                {
                                                    dlgRun.WindowState = FormWindowState.Minimized;
                                                });

                                                if (connectionDia.ShowConnection(cd) == System.Windows.Forms.DialogResult.Cancel)
                                                {
                                                    m_bStopTest = true;
                                                    throw new AppFrameworkUserStopException("User has cancelled the test.");
                                                }

                                                this.Invoke((MethodInvoker)delegate()
                                                {
                                                    dlgRun.WindowState = FormWindowState.Normal;
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        strLastTestGroup = oNode.GroupTag;

                        // Logged as Started here, with a matching Ended line after the test.
                        FWDebug.PrintLine("[TestInfo][" + oNode.TestNodeName + "][" + oNode.Tag + "] Started");

                        PythonEventHandler.ExecutScriptEvent("OnTestStarted");
                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestStarted(oNode.Tag);
                            }
                        }

                        // Dispatch by TestType as in RunTestNodeManual. A continue in these
                        // branches goes to the next queued entry, and the finally still advances
                        // the row index.
                        switch (oNode.TestType)
                        {
                            case TestType.Python:
                                FWAppObj.SetCheckCancelPoint();

                                RunPythonCode runpy = new RunPythonCode();
                                runpy.CurrTest = oNode.TestNodeName;
                                runpy.Tag = oNode.Tag;
                                runpy.Command = oNode.RunCommad;

                                // Interpreter launch unless the executable is chosen below.
                                ProcessStartInfo start = new ProcessStartInfo();
                                string fullpath = @"C:\Python27\python.exe";
                                start.FileName = fullpath;
                                start.Arguments = "\"" + FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py\" " + oNode.TestParam;

                                bool bPythonExist = false;
                                bool bExeExist = false;
                                bool bPythonUse = true;

                                if (File.Exists(FWAppObj.GetAppPath() + "\\scripts\\" + runpy.Command + ".py"))
                                {
                                    bPythonExist = true;
                                }

                                if (File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe"))
                                {
                                    bExeExist = true;
                                }

                                // Same script-or-executable choice as the other runners.
                                if (FWAppObj.AppMode == AppMode.User && bPythonExist && bExeExist)
                                {
                                    bPythonUse = true;

                                    if (FWAppObj.ShowMessage("Both exe and Python script file with same name exist. Would you like to run tests with python script file?", "File Conflict", "YesNo") == "No")
                                    {
                                        bPythonUse = false;
                                    }
                                }
                                else if (FWAppObj.AppMode == AppMode.User && bPythonExist && !bExeExist)
                                {
                                    bPythonUse = true;
                                }
                                else
                                {
                                    bPythonUse = false;
                                }

                                if (!bPythonUse && (FWAppObj.AppMode == AppMode.User || FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE"))
                                {
                                    fullpath = FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe";
                                    start.FileName = fullpath;
                                    start.Arguments = oNode.TestParam;

                                    FWDebug.Print("Running " + fullpath + "\n");

                                    // Missing executable: Yes sets the stop flag and leaves the
                                    // switch, No moves on to the next queued entry.
                                    if (!File.Exists(fullpath))
                                    {
                                        if (FWAppObj.ShowMessage(fullpath + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                        {
                                            m_bStopTest = true;
                                            break;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py"))
                                    {
                                        if (FWAppObj.ShowMessage(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                        {
                                            m_bStopTest = true;
                                            break;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }

                                start.UseShellExecute = false;
                                start.RedirectStandardOutput = true;
                                start.RedirectStandardError = true;
                                start.CreateNoWindow = true;
                                start.Verb = "runas";

                                // Blocks this thread until the process exits, with output going to
                                // the debug console.
                                Process p = Process.Start(start);
                                p.OutputDataReceived += new DataReceivedEventHandler(OutputDataReceived);
                                p.ErrorDataReceived += new DataReceivedEventHandler(ErrorDataReceived);
                                p.BeginOutputReadLine();
                                p.BeginErrorReadLine();
                                p.WaitForExit();
                                Thread.Sleep(10);

                                // Exit codes -1 and 255 become an error for this entry alone,
                                // which is logged before the next entry. Exit code 2 becomes a
                                // user cancel that ends the queue.
                                if (p.ExitCode == -1 || p.ExitCode == 255)
                                {
                                    if (ErrorMessage != "")
                                    {
                                        throw new AppFrameworkException(ErrorMessage);
                                    }

                                    throw new AppFrameworkException(runpy.Command + " exit with error.");
                                }

                                if (p.ExitCode == 2)
                                {
                                    throw new AppFrameworkUserStopException("User has cancelled the test.");
                                }

                                Thread.Sleep(10);

                                runpy.RunTest();

                                break;

                            // Runs every matching class with RunTest only.
                            case TestType.CSharp:
                                bool tpState = false;
                                if (oNode.RunCommad == null || TestMethodCollections.TestListCollections == null)
                                {
                                    if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }

                                if (oNode.RunCommad == "")
                                {
                                    if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }

                                foreach (var type in TestMethodCollections.TestListCollections)
                                {
                                    string[] arrstr = type.ToString().Split(new char[] { '.' });
                                    if (arrstr.Length != 0)
                                    {
                                        if (arrstr[arrstr.Length - 1].Trim() == oNode.RunCommad.Trim())
                                        {
                                            ITestImpl test = (ITestImpl)Activator.CreateInstance(type);
                                            test.Arguments = oNode.TestParam;
                                            test.RunTest();
                                            tpState = true;
                                        }
                                    }
                                }

                                if (!tpState)
                                {
                                    if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                    }
                                }

                                break;

                            // The visual script object is named vsMain here because d already
                            // holds the dequeued pair.
                            case TestType.Visual:
                                string strVisualScriptFile = FWAppObj.GetAppPath() + "\\visualscripts\\" + oNode.RunCommad + ".xml";

                                Main vsMain = new Main(strVisualScriptFile, "");
                                if (!String.IsNullOrEmpty(oNode.TestParam))
                                {
                                    vsMain.TestParams = oNode.TestParam;
                                }

                                FWAppObj.SetVar("BRIVATRAVscriptArgs", oNode.TestParam);

                                foreach (var routine in vsMain.StateOperation.dictOverallRoutine["&_Main_&"])
                                {
                                    if (routine.Value.GetType() == typeof(RunScript.usrStepStart))
                                    {
                                        //the first main routine should be the usrStepStart itself, which is the necessary one.
                                        ((RunScript.usrStepStart)(routine.Value)).Run();
                                        break;
                                    }
                                }

                                vsMain.Dispose();
                                break;

                            // First module type whose name contains the module name is created and
                            // run.
                            case TestType.Module:
                                for (int i = 0; i < FWAppObj.lCustomStepModule.Count; i++)
                                {
                                    Type typ = FWAppObj.lCustomStepModule[i];
                                    if (typ.IsSubclassOf(typeof(CustomTestStepModule)))
                                    {
                                        if (typ.ToString().Contains(oNode.CustomModuleName))
                                        {
                                            CustomTestStepModule module = (CustomTestStepModule)Activator.CreateInstance(typ);
                                            module.CreateObject();
                                            module.TestTag = oNode.Tag;
                                            module.ScriptName = oNode.RunCommad;
                                            module.ModuleName = oNode.CustomModuleName;
                                            module.oTestNode = oNode;
                                            module.LoadStep();
                                            module.RunStep();
                                            break;
                                        }
                                    }
                                }
                                break;
                        }

                        // Timestamp written for every test that reaches this point.
                        WriteCompletedTimeStamp();

                        ResultsContainer rc1 = null;
                        // Untested leftovers are cleared only outside stress runs, since no
                        // container is looked up during them.
                        if (oNode.IsConditional)
                        {
                            if (!PVTStressTestPlan.IsRunStressTest)
                                rc1 = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, strConditionTag);
                        }
                        else
                        {
                            if (!PVTStressTestPlan.IsRunStressTest)
                                rc1 = ResultReport.GetResultContainerByTag(oNode.Tag);
                        }

                        if (rc1 != null)
                        {
                            if (rc1.Result == ResultValue.Untested)
                            {
                                if (rc1.listResultItem != null)
                                {
                                    rc1.listResultItem.Clear();
                                }
                            }
                        }

                        // End events after the result cleanup.
                        PythonEventHandler.ExecutScriptEvent("OnTestEnded");
                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestEnded(oNode.Tag);
                            }
                        }

                        // Results are saved to disk before the row is marked Done.
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            ResultReport.SaveStressTestResults();
                            ResultReport.WriteStressResultsToCSV();
                        }
                        else
                        {
                            ResultReport.WriteResultsToCSV();
                            ResultReport.SaveResultsToXML();
                        }

                        // Row status set to Done; a failure to update the row is ignored.
                        this.Invoke((MethodInvoker)delegate()
                        {
                            try
                            {
                                dlgSequence1.lstTestList1.Items[iLoop].SubItems[3].Text = "[Done]";
                            }
                            catch (Exception)
                            {
                            }
                        });

                        FWDebug.Print("Ending Test\n");
                        // Closing log line that matches the Started line.
                        FWDebug.PrintLine("[TestInfo][" + oNode.TestNodeName + "][" + oNode.Tag + "] Ended");

                        // A stop ends the queue after the current test; the remaining entries stay
                        // queued.
                        if (m_bStopTest)
                        {
                            FWDebug.Print("Stop Test\n");
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only a user cancellation escapes the per-test catch. Any other exception
                        // is logged and the next queued test runs.
                        if (ex.Message == "User has cancelled the test.")
                        {
                            throw new AppFrameworkUserStopException("User has cancelled the test.");
                        }

                        // Other errors leave the row unchanged. They go to the debug log and the
                        // run statistics, and then the next entry runs.
                        FWDebug.PrintLine("Primary test error: " + ex.Message + "\n");
                        FWAppObj.UpdateRunStats("Test error: " + ex.Message + "\n");
                    }
                    finally
                    {
                        // Also runs after continue and after errors, keeping iLoop in step with
                        // the dequeued entries.
                        iLoop++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception reaching here, including a user cancel, becomes a Master Run
                // Error. RunTest_Thread then shows the stop message if the stop flag is set, as
                // after a cancelled connection diagram, or an error message otherwise.
                FWDebug.PrintLine("Master run Error: " + ex.Message + "\n");

                throw new AppFrameworkException("Master Run Error");
            }
        }

        /// <summary>
        /// Runs the secondary queue on its own thread by remote-controlling another app instance at
        /// DistributedRemoteIP and DistributedRemotePort. Each entry is listed, filtered by the
        /// replace and skip options against local results, and gated by the master's last handler.
        /// It is then executed remotely through a fixed command sequence. Its result and result
        /// items are fetched back, image and table files are copied, results are saved, and
        /// handlers get OnRemoteRunEnded. SecondaryRunStatus ends as COMPLETED unless an exception,
        /// such as a rethrown user cancel, reaches the outer catch.
        /// </summary>
        private void RunTestNodeSecondary()
        {
            try
            {
                SecondaryRunStatus = "RUNNING";

                this.Invoke((MethodInvoker)delegate()
                {
                    dlgSequence1.lstTestList2.Items.Clear();
                });

                int iTestNo = 1;

                // Lists the secondary queue without draining it, one row per entry.
                foreach (TestNodePair t in dictSelectedTests_2)
                {
                    // Synchronous Invoke, so each row gets the current number.
                    this.Invoke((MethodInvoker)delegate()
                    {
                        ListViewItem itmNode = new ListViewItem(iTestNo.ToString());
                        itmNode.SubItems.Add(t.t.TestNodeName);
                        itmNode.SubItems.Add(t.ConditionTag);
                        itmNode.SubItems.Add("-");

                        dlgSequence1.lstTestList2.Items.Add(itmNode);
                    });

                    iTestNo++;
                }

                // Row index into lstTestList2, advanced in the finally for every dequeued entry.
                int iLoop = 0;

                // Remote variables are cleared once, before the first entry, and only when there
                // is something to run. A failure is logged and the run continues.
                if (dictSelectedTests_2.Count > 0)
                {
                    try
                    {
                        // Sent as the list FWAppObj, ClearVars after splitting on semicolons.
                        SendDistributedRemoteCommand("FWAppObj;ClearVars");
                        Thread.Sleep(1000);
                    }
                    catch (Exception)
                    {
                        FWDebug.Print("Secondary: Error Clear Vars\n");
                    }
                }

                // Loops while entries remain; only the dequeue takes the lock.
                while (dictSelectedTests_2.Count > 0)
                {
                    try
                    {
                        TestNode oNode = null;
                        TestNodePair t = null;

                        lock (boolQueSelectedTests_2)
                        {
                            // Dequeued under the lock that AddTestToRun uses for Sequence 2.
                            t = dictSelectedTests_2.Dequeue();
                        }

                        string strConditionTag = t.ConditionTag;
                        oNode = t.t;

                        // The Remote* properties are set here, not the Current* ones that the
                        // primary runner uses on the run thread.
                        FWAppObj.SetProperty("RemoteTestName", oNode.TestNodeName);
                        FWAppObj.SetProperty("RemoteTestTag", oNode.Tag);
                        FWAppObj.SetProperty("RemoteTestCondition", strConditionTag);

                        FWDebug.Print("Running Secondary: " + oNode.TestNodeName + ", Condition: " + strConditionTag + "\n");

                        // Replace option against the local results, with the same rules as the
                        // primary runner; nothing is reset during stress runs.
                        if (ReplaceIfResultExist.Checked)
                        {
                            ResultsContainer rc = null;
                            if (oNode.IsConditional && strConditionTag != "")
                            {
                                if (!PVTStressTestPlan.IsRunStressTest)
                                    rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, strConditionTag);
                            }
                            else
                            {
                                if (!PVTStressTestPlan.IsRunStressTest)
                                    rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }

                            if (rc != null)
                            {
                                if (PVTStressTestPlan.IsRunStressTest)
                                {
                                    rc.Result = ResultValue.Untested;
                                    if (rc.listResultItem != null)
                                    {
                                        rc.listResultItem.Clear();
                                    }
                                }
                                else
                                {
                                    if (ResultReport.AllResults.listResults != null)
                                    {
                                        ResultReport.AllResults.listResults.Remove(rc);
                                    }
                                }
                            }
                        }

                        // Skip option: an existing result other than Untested skips the entry
                        // unless it forces a run. A forced entry removes the old result only when
                        // DeleteResultIfExist is set; otherwise the old result is kept.
                        if (SkipTestIfResultExist.Checked)
                        {
                            ResultsContainer rc = null;
                            if (oNode.IsConditional && strConditionTag != "")
                            {
                                if (!PVTStressTestPlan.IsRunStressTest)
                                    rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, strConditionTag);
                            }
                            else
                            {
                                if (PVTStressTestPlan.IsRunStressTest)
                                {
                                    rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                                }
                                else
                                {
                                    rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                                }
                            }

                            if (rc != null)
                            {
                                if (rc.Result != ResultValue.Untested)
                                {
                                    if (t.ForceRun == false)
                                    {
                                        this.Invoke((MethodInvoker)delegate()
                                        {
                                            try
                                            {
                                                dlgSequence1.lstTestList2.Items[iLoop].SubItems[3].Text = "[Skip]";
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        });

                                        continue;
                                    }
                                    else
                                    {
                                        if (ResultReport.AllResults.listResults != null)
                                        {
                                            if (t.DeleteResultIfExist)
                                                ResultReport.AllResults.listResults.Remove(rc);
                                        }
                                    }
                                }
                                else
                                {
                                    if (rc.listResultItem != null)
                                    {
                                        rc.listResultItem.Clear();
                                    }
                                }
                            }
                        }

                        try
                        {
                            // Row shows Wait until gating passes.
                            this.Invoke((MethodInvoker)delegate()
                            {
                                dlgSequence1.lstTestList2.Items[iLoop].SubItems[3].Text = "[Wait..]";
                            });
                        }
                        catch (Exception)
                        {
                        }

                        // Master gating as in the primary runner, but asked with the role
                        // Secondary. A stop during this wait returns from the method, and the
                        // finally blocks still mark the runner COMPLETED.
                        if (FWAppObj.DistributedRole == "Master")
                        {
                            while (true)
                            {
                                if (FWAppObj.listEvenHandler != null)
                                {
                                    if (FWAppObj.listEvenHandler[FWAppObj.listEvenHandler.Count - 1].OnDistributedBeforeRun("Secondary", oNode.Tag, strConditionTag))
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }

                                System.Threading.Thread.Sleep(2000);

                                if (m_bStopTest)
                                {
                                    FWDebug.Print("Stop Test\n");
                                    return;
                                }
                            }
                        }

                        // Row shows Running once the remote run begins.
                        try
                        {
                            this.Invoke((MethodInvoker)delegate()
                            {
                                dlgSequence1.lstTestList2.Items[iLoop].SubItems[3].Text = "[Running..]";
                            });
                        }
                        catch (Exception)
                        {
                        }

                        // Remote run, one command per second: enable remote calls, deselect all
                        // tests, clear the remote runtime list, add this test, then start the run.
                        // The added test carries its tag, its condition tag, sequence 1, the
                        // ForceRun flag written as True or False, and true. The first status poll
                        // comes ten seconds after the start.
                        try
                        {
                            SendDistributedRemoteCommand("FWAppObj;EnableRemoteCall;True");
                            Thread.Sleep(1000);
                            SendDistributedRemoteCommand("FWAppObj;DeSelectAllTests");
                            Thread.Sleep(1000);
                            SendDistributedRemoteCommand("FWAppObj;DeleteRuntimeList");
                            Thread.Sleep(1000);
                            // Fields are joined with semicolons, so a tag or condition containing
                            // one would be split into extra fields by
                            // SendDistributedRemoteCommand.
                            SendDistributedRemoteCommand("FWAppObj;AddRuntimeTest;" + oNode.Tag + ";" + strConditionTag + ";1;" + t.ForceRun + ";true");
                            Thread.Sleep(1000);
                            SendDistributedRemoteCommand("FWAppObj;RunTests");
                            FWDebug.Print(oNode.TestNodeName + ", " + strConditionTag + " Start Run\n");
                            Thread.Sleep(10000);


                            // Polls once a second until the reply contains False anywhere; IndexOf
                            // is case-sensitive, so only that spelling counts. While the stop flag
                            // is set, StopTest is sent on every poll until the remote reports that
                            // it is no longer running.
                            while (true)
                            {
                                string strB = SendDistributedRemoteCommand("FWAppObj;IsTestRunning");
                                if (strB.IndexOf("False") >= 0)
                                {
                                    break;
                                }

                                if (m_bStopTest)
                                {
                                    SendDistributedRemoteCommand("FWAppObj;StopTest");
                                }

                                Thread.Sleep(1000);
                            }

                            // After a stop, remote calls are disabled and the queue ends without
                            // fetching this test's result.
                            if (m_bStopTest)
                            {
                                SendDistributedRemoteCommand("FWAppObj;EnableRemoteCall;False");
                                Thread.Sleep(1000);
                                FWDebug.Print("Stop Test\n");
                                break;
                            }

                            FWDebug.Print(oNode.TestNodeName + ", " + strConditionTag + " Test End\n");
                        }
                        catch (Exception ex)
                        {
                            SendDistributedRemoteCommand("FWAppObj;EnableRemoteCall;False");
                            Thread.Sleep(1000);
                            FWDebug.Print(oNode.TestNodeName + ", " + strConditionTag + " Remote Test Error\n");
                            break;
                        }

                        try
                        {
                            // Result value: the text between the first [ and the next ] of the
                            // reply, then its first double-quoted token. Example: a reply of
                            // {"r":["Pass"]} gives "Pass", then Pass. A reply without a quoted
                            // token throws and is reported as a Get Result Error.
                            string xmlContent = SendDistributedRemoteCommand("ResultReport;GetResult;" + oNode.Tag + ";" + strConditionTag);
                            string strResultValue = GetStringBetweenCharacters(xmlContent, '[', ']');
                            strResultValue = SplitQuote(strResultValue)[0];
                            ResultReport.WriteResultByCondition(oNode.Tag, strConditionTag, strResultValue);
                            // Result items: every quoted token between the brackets is one item,
                            // split on commas into at least five fields and written with field 2
                            // as the type and fields 0, 1, 3 and 4 after it. Example:
                            // A,B.png,Image,C,D becomes an Image item with B.png in field 1. A
                            // token with fewer than five fields throws and only that item is
                            // skipped.
                            xmlContent = SendDistributedRemoteCommand("ResultReport;GetResultParams;" + oNode.Tag + ";" + strConditionTag);
                            string test = GetStringBetweenCharacters(xmlContent, '[', ']');
                            List<string> resultItem = SplitQuote(test);
                            foreach (string strresult in resultItem)
                            {
                                try
                                {
                                    if (strresult != "")
                                    {
                                        string[] strValue = strresult.Split(new char[] { ',' });
                                        ResultReport.WriteResultItemByCondition(oNode.Tag, strConditionTag, strValue[2], strValue[0], strValue[1], strValue[3], strValue[4]);

                                        // Image and table items name a file under the app data
                                        // Report folder. It is fetched from the remote host to the
                                        // same path, but only when the resolved path stays inside
                                        // that folder, so a name like ..\x.png is not copied. The
                                        // type check ignores case.
                                        if (strValue[2].ToLower() == "image")
                                        {
                                            string strBase = FWAppObj.GetAppAppDataPath() + "\\Report\\Image\\";
                                            string s = strBase + strValue[1];
                                            if (IsPathInsideFolder(strBase, s))
                                            {
                                                // The same path is used on both hosts.
                                                FWAppObj.CopyRemoteFile(FWAppObj.DistributedRemoteIP, FWAppObj.DistributedRemotePort, s, s);
                                            }
                                        }
                                        if (strValue[2].ToLower() == "table")
                                        {
                                            string strBase = FWAppObj.GetAppAppDataPath() + "\\Report\\Table\\";
                                            string s = strBase + strValue[1];
                                            if (IsPathInsideFolder(strBase, s))
                                            {
                                                FWAppObj.CopyRemoteFile(FWAppObj.DistributedRemoteIP, FWAppObj.DistributedRemotePort, s, s);
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                            // Local results are saved once all items of this test have been
                            // written.
                            ResultReport.WriteResultsToCSV();
                            ResultReport.SaveResultsToXML();
                        }
                        catch (Exception)
                        {
                            FWDebug.Print(oNode.TestNodeName + ", " + strConditionTag + " Get Result Error\n");
                        }

                        // Remote calls are disabled after every test, matching the enable at the
                        // start of the sequence.
                        SendDistributedRemoteCommand("FWAppObj;EnableRemoteCall;False");
                        Thread.Sleep(1000);

                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                // Handlers hear about each finished remote test with its tag and
                                // condition.
                                pyH.OnRemoteRunEnded(oNode.Tag, strConditionTag);
                            }
                        }

                        try
                        {
                            this.Invoke((MethodInvoker)delegate()
                            {
                                dlgSequence1.lstTestList2.Items[iLoop].SubItems[3].Text = "[Done]";
                            });
                        }
                        catch (Exception)
                        {
                        }

                        // A stop ends the queue after this entry.
                        if (m_bStopTest)
                        {
                            FWDebug.Print("Stop Test\n");
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A user cancel reaches the outer catch and sets ERROR, which
                        // RunTest_Thread turns into a Secondary Run Error. Other errors are logged
                        // and the next entry runs.
                        if (ex.Message == "User has cancelled the test.")
                        {
                            throw new AppFrameworkUserStopException("User has cancelled the test.");
                        }

                        FWDebug.PrintLine("Secondary test error: " + ex.Message + "\n");
                        FWAppObj.UpdateRunStats("Test error: " + ex.Message + "\n");
                    }
                    finally
                    {
                        iLoop++;
                    }
                }
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Secondary run Error: " + ex.Message + "\n");

                SecondaryRunStatus = "ERROR";
            }
            finally
            {
                // Keeps ERROR, otherwise reports COMPLETED, including after the early return
                // during gating.
                if (SecondaryRunStatus != "ERROR")
                    SecondaryRunStatus = "COMPLETED";
            }
        }

        /// <summary>
        /// True when path, after GetFullPath resolves . and .. segments, starts with the base
        /// folder followed by a separator, ignoring case. The separator is appended after trimming
        /// trailing slashes, so the base D:\R\Image accepts D:\R\Image\a.png but not
        /// D:\R\ImageX\a.png or D:\R\Image\..\a.png.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sends a semicolon-separated command to the distributed remote as a JSON command list and
        /// returns the reply text. Example: FWAppObj;EnableRemoteCall;True becomes the
        /// three-element list FWAppObj, EnableRemoteCall, True. Empty fields, such as an empty
        /// condition tag, stay as empty strings.
        /// </summary>
        private string SendDistributedRemoteCommand(string commands)
        {
            TCPIPCommand jsonTXRX = new TCPIPCommand();
            jsonTXRX.Command = new List<object>();

            string[] arrStr = commands.Split(new char[] { ';' });

            foreach (string s in arrStr)
            {
                jsonTXRX.Command.Add(s);
            }

            return FWAppObj.SendJSONCommandToRemoteServer(FWAppObj.DistributedRemoteIP, FWAppObj.DistributedRemotePort, jsonTXRX);
        }

        /// <summary>
        /// Returns the text inside each pair of double quotes, left to right, with no escape
        /// handling. Example: "a","b",c gives a and b; a string without quotes gives an empty list.
        /// The lazy group never spans a closing quote.
        /// </summary>
        public List<string> SplitQuote(string theExpression)
        {
            Regex regex = new Regex("\"([^\"]*?)\"");
            List<string> list = new List<string>();

            MatchCollection matches = regex.Matches(theExpression);
            foreach (Match match in matches)
            {
                // match.Groups[1].Value is a token, without the quotation marks
                string result = match.Groups[1].Value;
                list.Add(result);
            }
            return list;
        }

        /// <summary>
        /// Text strictly between the first charFrom and the first charTo after it, or empty when
        /// either is missing. Example: x[ab]c] with [ and ] gives ab, and the nested [[a]] gives
        /// [a.
        /// </summary>
        public string GetStringBetweenCharacters(string input, char charFrom, char charTo)
        {
            int posFrom = input.IndexOf(charFrom);
            if (posFrom != -1) //if found char
            {
                int posTo = input.IndexOf(charTo, posFrom + 1);
                if (posTo != -1) //if found char
                {
                    return input.Substring(posFrom + 1, posTo - posFrom - 1);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Queues a test for the manual-sequence runners. Sequence 1 always goes to the primary
        /// queue. Sequence 2 goes to the secondary queue only when this app is a Master; any other
        /// case is ignored. Each entry gets an empty ConditionIteration, and the runners resolve
        /// its tag when they dequeue it. Enqueue errors are swallowed.
        /// </summary>
        public void AddTestToRun(TestNode testNodeToRun, string testCondition, int index = -1, int Sequence = 1, bool ForceTestRun = false, bool DeleteResultIfExist = true)
        {
            if (Sequence == 1)
            {
                lock (boolQueSelectedTests_1)
                {
                    // Logs the node through string concatenation, that is through its ToString
                    // form.
                    FWDebug.Print("Add Test to Sequence 1: " + testNodeToRun + ", Condition: " + testCondition + "\n");

                    try
                    {
                        dictSelectedTests_1.Enqueue(new TestNodePair() { t = testNodeToRun, ConditionTag = testCondition, conditionIteration = new ConditionIteration(), ForceRun = ForceTestRun, DeleteResultIfExist = DeleteResultIfExist });
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            else if (Sequence == 2 && FWAppObj.DistributedRole == "Master")
            {
                lock (boolQueSelectedTests_2)
                {
                    FWDebug.Print("Add Test to Sequence 2: " + testNodeToRun + ", Condition: " + testCondition + "\n");

                    try
                    {
                        dictSelectedTests_2.Enqueue(new TestNodePair() { t = testNodeToRun, ConditionTag = testCondition, conditionIteration = new ConditionIteration(), ForceRun = ForceTestRun, DeleteResultIfExist = DeleteResultIfExist });
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Empties both queues. A runner looping on a queue stops after its current test, because
        /// the count is then zero.
        /// </summary>
        public void DeleteRuntimeList()
        {
            dictSelectedTests_1.Clear();
            dictSelectedTests_2.Clear();
        }

        /// <summary>
        /// Another batch runner over lSelectedTests in list order, following RunTestNode's
        /// condition, replace, skip, event and connection logic. It does not set the dialog title,
        /// runs C# tests with RunTest only, waits for nothing, always writes the timestamp and
        /// results, and refreshes the UI only in its finally.
        /// </summary>
        private void RunTestNode_Existing(List<TestNode> lSelectedTests, ConditionIteration iterarionCondition, List<TestVar> lPermutation)
        {
            try
            {
                string strLastTestGroup = "";

                FWAppObj.SetProperty("CurrentTestGroup", "NULL");

                // Walks the given list in order; group and non-stress nodes are skipped below.
                foreach (TestNode oNode in lSelectedTests)
                {
                    ErrorMessage = "";

                    if (oNode.IsGroup)
                    {
                        continue;
                    }

                    if (PVTStressTestPlan.IsRunStressTest)
                    {
                        if (oNode.IsStressTestItem == false)
                        {
                            continue;
                        }
                    }

                    // Current test name and tag are published before anything else happens for
                    // this test.
                    FWAppObj.SetProperty("CurrentTestName", oNode.TestNodeName);
                    FWAppObj.SetProperty("CurrentTestTag", oNode.Tag);

                    bool bITExist = false;
                    List<ConditionIteration> oITrationcol = FWAppObj.TestConditionContainer.GetSupportedIterationsbyTestNode(oNode);

                    // Batch iteration first, replaced by the per-test copy after matching.
                    TestConditionContainer.CurrentConditionInteration = iterarionCondition;

                    // A non-conditional test gets one Highest or Lowest iteration when conditions
                    // exist, as in RunTestNode.
                    if (oNode.IsConditional == false)
                    {
                        if (iterarionCondition != null)
                        {
                            var oTempIteration = new ConditionIteration()
                            {
                                lTestVars = new List<TestVar>()
                            };

                            foreach (TestCondition col in FWAppObj.TestConditionContainer.lTestConditon)
                            {
                                TestVar oTempVar = new TestVar();
                                oTempVar.ParentVar = col.ConditionTag;

                                if (oNode.IsPreConditionalTest == false)
                                {
                                    oTempVar.Variable = "Highest";
                                }
                                else
                                {
                                    oTempVar.Variable = "Lowest";
                                }

                                oTempIteration.lTestVars.Add(oTempVar);
                            }

                            oITrationcol = new List<ConditionIteration>();
                            oITrationcol.Add(FWAppObj.TestConditionContainer.GetPermutationVar(oTempIteration));
                        }
                    }

                    ConditionIteration oCurrentITration = null;

                    // The test runs only when one of its iterations equals the batch permutation.
                    if (iterarionCondition != null)
                    {
                        foreach (ConditionIteration oIteration in oITrationcol)
                        {
                            ConditionIteration oTestIteration = new ConditionIteration();
                            oTestIteration.lTestVars = lPermutation;

                            if (oIteration.Compare(oTestIteration))
                            {
                                bITExist = true;
                                break;
                            }
                        }

                        if (bITExist == false)
                        {
                            continue;
                        }

                        // Per-test clone carrying the Any overrides.
                        oCurrentITration = TestConditionContainer.CurrentConditionInteration.Clone();
                        foreach (ConditionIteration temp1 in oNode.TestConditions)
                        {
                            foreach (TestVar var in temp1.lTestVars)
                            {
                                if (var.Variable == "Any")
                                {
                                    if (oCurrentITration.lTestVars == null)
                                    {
                                        continue;
                                    }

                                    foreach (TestVar temp2 in oCurrentITration.lTestVars)
                                    {
                                        if (temp2.ParentVar == var.ParentVar)
                                        {
                                            temp2.Variable = "Any";
                                            temp2.Description = "Any";
                                            temp2.Selected = var.Selected;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    TestConditionContainer.CurrentConditionInteration = oCurrentITration;

                    // Replace option: stress results are reset in place, normal results removed.
                    if (ReplaceIfResultExist.Checked)
                    {
                        ResultsContainer rc = null;
                        if (oNode.IsConditional && TestConditionContainer.CurrentConditionInteration != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                                rc = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, TestConditionContainer.CurrentConditionInteration);
                            }
                        }
                        else
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }
                        }

                        if (rc != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc.Result = ResultValue.Untested;
                                if (rc.listResultItem != null)
                                {
                                    rc.listResultItem.Clear();
                                }
                            }
                            else
                            {
                                if (ResultReport.AllResults.listResults != null)
                                {
                                    ResultReport.AllResults.listResults.Remove(rc);
                                }
                            }
                        }
                    }

                    // Skip option: finished results skip the test, and Untested leftovers are
                    // cleared.
                    if (SkipTestIfResultExist.Checked)
                    {
                        ResultsContainer rc = null;
                        if (oNode.IsConditional && oCurrentITration != null)
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                                if (sr != null)
                                {
                                    rc = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                                }
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, oCurrentITration);
                            }
                        }
                        else
                        {
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                            }
                            else
                            {
                                rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            }
                        }

                        if (rc != null)
                        {
                            if (rc.Result != ResultValue.Untested)
                            {
                                continue;
                            }
                            else
                            {
                                if (rc.listResultItem != null)
                                {
                                    rc.listResultItem.Clear();
                                }
                            }
                        }
                    }

                    // Condition change announced once per new CurrentTestCondition.
                    if (FWAppObj.GetVar("PreCondition") != FWAppObj.GetProperty("CurrentTestCondition"))
                    {
                        PythonEventHandler.ExecutScriptEvent("OnTestConditionChanged");

                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestConditionChanged();
                            }
                        }

                        FWAppObj.SetVar("PreCondition", FWAppObj.GetProperty("CurrentTestCondition"));
                    }

                    // Group change announced when the group differs from the previous test's.
                    if (oNode.GroupTag != strLastTestGroup)
                    {
                        FWAppObj.SetProperty("CurrentTestGroup", oNode.GroupTag);
                        PythonEventHandler.OnTestGroupChanged(oNode.GroupTag);
                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                            {
                                pyH.OnTestGroupChanged(oNode.GroupTag);
                            }
                        }
                    }

                    // Connection prompt; a Cancel throws the user-stop exception out of the batch.
                    if (strCurrentConnectionTag != oNode.ConnectionTag)
                    {
                        if (oNode.ConnectionTag != null)
                        {
                            if (oNode.ConnectionTag != "" && oNode.ConnectionTag != "None")
                            {
                                ConnectionDescription cd = ConnectionDiagramPanel.ConnectionDiagram.GetConnectionDiagram(oNode);
                                if (cd == null)
                                {
                                    FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                }
                                else
                                {
                                    if (strCurrentConnectionDescription != cd.GetModConnectionText() + cd.Tag)
                                    {
                                        strCurrentConnectionDescription = cd.GetModConnectionText() + cd.Tag;
                                        if (cd == null)
                                        {
                                            FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.", "Connection Diagram Error", "OK");
                                        }
                                        else
                                        {
                                            RuntimeConnectionDiagramDlg connectionDia = new RuntimeConnectionDiagramDlg();

                                            this.Invoke((MethodInvoker)delegate()
                                            {
                                                dlgRun.WindowState = FormWindowState.Minimized;
                                            });

                                            if (connectionDia.ShowConnection(cd) == System.Windows.Forms.DialogResult.Cancel)
                                            {
                                                m_bStopTest = true;
                                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                                            }

                                            this.Invoke((MethodInvoker)delegate()
                                            {
                                                dlgRun.WindowState = FormWindowState.Normal;
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    strLastTestGroup = oNode.GroupTag;

                    // Start events: script handler, then registered handlers.
                    PythonEventHandler.ExecutScriptEvent("OnTestStarted");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnTestStarted(oNode.Tag);
                        }
                    }

                    // Dispatch by TestType; the C# branch calls RunTest only.
                    switch (oNode.TestType)
                    {
                        case TestType.Python:
                            FWAppObj.SetCheckCancelPoint();

                            RunPythonCode runpy = new RunPythonCode();
                            runpy.CurrTest = oNode.TestNodeName;
                            runpy.Tag = oNode.Tag;
                            runpy.Command = oNode.RunCommad;

                            ProcessStartInfo start = new ProcessStartInfo();
                            string fullpath = @"C:\Python27\python.exe";
                            start.FileName = fullpath;
                            start.Arguments = "\"" + FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py\" " + oNode.TestParam;

                            bool bPythonExist = false;
                            bool bExeExist = false;
                            bool bPythonUse = true;

                            if (File.Exists(FWAppObj.GetAppPath() + "\\scripts\\" + runpy.Command + ".py"))
                            {
                                bPythonExist = true;
                            }

                            if (File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe"))
                            {
                                bExeExist = true;
                            }

                            if (FWAppObj.AppMode == AppMode.User && bPythonExist && bExeExist)
                            {
                                bPythonUse = true;

                                if (FWAppObj.ShowMessage("Both exe and Python script file with same name exist. Would you like to run tests with python script file?", "File Conflict", "YesNo") == "No")
                                {
                                    bPythonUse = false;
                                }
                            }
                            else if (FWAppObj.AppMode == AppMode.User && bPythonExist && !bExeExist)
                            {
                                bPythonUse = true;
                            }
                            else
                            {
                                bPythonUse = false;
                            }

                            // Executable in User mode or with UserRunMode TRUE; otherwise the
                            // interpreter runs the script.
                            if (!bPythonUse && (FWAppObj.AppMode == AppMode.User || FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE"))
                            {
                                fullpath = FWAppObj.GetAppPath() + "\\bin\\" + runpy.Command + ".exe";
                                start.FileName = fullpath;
                                start.Arguments = oNode.TestParam;

                                FWDebug.Print("Running " + fullpath + "\n");

                                if (!File.Exists(fullpath))
                                {
                                    if (FWAppObj.ShowMessage(fullpath + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py"))
                                {
                                    if (FWAppObj.ShowMessage(FWAppObj.GetAppScriptPath() + "\\" + runpy.Command + ".py is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                    {
                                        m_bStopTest = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }

                            start.UseShellExecute = false;
                            start.RedirectStandardOutput = true;
                            start.RedirectStandardError = true;
                            start.CreateNoWindow = true;
                            start.Verb = "runas";

                            // Waits for the process with no timeout; its output goes to the debug
                            // console.
                            Process p = Process.Start(start);
                            p.OutputDataReceived += new DataReceivedEventHandler(OutputDataReceived);
                            p.ErrorDataReceived += new DataReceivedEventHandler(ErrorDataReceived);
                            p.BeginOutputReadLine();
                            p.BeginErrorReadLine();
                            p.WaitForExit();
                            Thread.Sleep(10);

                            // -1 and 255 raise an error and 2 raises a user cancel, both leaving
                            // the batch.
                            if (p.ExitCode == -1 || p.ExitCode == 255)
                            {
                                if (ErrorMessage != "")
                                {
                                    throw new AppFrameworkException(ErrorMessage);
                                }

                                throw new AppFrameworkException(runpy.Command + " exit with error.");
                            }

                            if (p.ExitCode == 2)
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }

                            Thread.Sleep(10);

                            runpy.RunTest();

                            break;

                        case TestType.CSharp:
                            bool tpState = false;
                            if (oNode.RunCommad == null || TestMethodCollections.TestListCollections == null)
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            if (oNode.RunCommad == "")
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            // Every loaded class with the command as its short name runs.
                            foreach (var type in TestMethodCollections.TestListCollections)
                            {
                                string[] arrstr = type.ToString().Split(new char[] { '.' });
                                if (arrstr.Length != 0)
                                {
                                    if (arrstr[arrstr.Length - 1].Trim() == oNode.RunCommad.Trim())
                                    {
                                        ITestImpl test = (ITestImpl)Activator.CreateInstance(type);
                                        test.Arguments = oNode.TestParam;
                                        test.RunTest();
                                        tpState = true;
                                    }
                                }
                            }

                            if (!tpState)
                            {
                                if (FWAppObj.ShowMessage("Test class " + oNode.RunCommad + " is not found. Would you like to abort test?", "Error", "YesNo") == "Yes")
                                {
                                    m_bStopTest = true;
                                }
                            }

                            break;

                        case TestType.Visual:
                            string strVisualScriptFile = FWAppObj.GetAppPath() + "\\visualscripts\\" + oNode.RunCommad + ".xml";

                            Main d = new Main(strVisualScriptFile, "");
                            if (!String.IsNullOrEmpty(oNode.TestParam))
                            {
                                d.TestParams = oNode.TestParam;
                            }

                            FWAppObj.SetVar("BRIVATRAVscriptArgs", oNode.TestParam);

                            foreach (var routine in d.StateOperation.dictOverallRoutine["&_Main_&"])
                            {
                                if (routine.Value.GetType() == typeof(RunScript.usrStepStart))
                                {
                                    //the first main routine should be the usrStepStart itself, which is the necessary one.
                                    ((RunScript.usrStepStart)(routine.Value)).Run();
                                    break;
                                }
                            }

                            d.Dispose();
                            break;

                        // First module type whose name contains the module name is loaded and run.
                        case TestType.Module:
                            for (int i = 0; i < FWAppObj.lCustomStepModule.Count; i++)
                            {
                                Type typ = FWAppObj.lCustomStepModule[i];
                                if (typ.IsSubclassOf(typeof(CustomTestStepModule)))
                                {
                                    if (typ.ToString().Contains(oNode.CustomModuleName))
                                    {
                                        CustomTestStepModule module = (CustomTestStepModule)Activator.CreateInstance(typ);
                                        module.CreateObject();
                                        module.TestTag = oNode.Tag;
                                        module.ScriptName = oNode.RunCommad;
                                        module.ModuleName = oNode.CustomModuleName;
                                        module.oTestNode = oNode;
                                        module.LoadStep();
                                        module.RunStep();
                                        break;
                                    }
                                }
                            }

                            break;
                    }

                    // The timestamp is written for every test that reaches this point.
                    WriteCompletedTimeStamp();

                    // Untested results lose their partial items after the test.
                    ResultsContainer rc1 = null;
                    if (oNode.IsConditional)
                    {
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                            rc1 = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oCurrentITration.ToDescriptiveString());
                        }
                        else
                        {
                            rc1 = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, oCurrentITration);
                        }
                    }
                    else
                    {
                        if (PVTStressTestPlan.IsRunStressTest)
                        {
                            rc1 = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                        }
                        else
                        {
                            rc1 = ResultReport.GetResultContainerByTag(oNode.Tag);
                        }
                    }

                    if (rc1 != null)
                    {
                        if (rc1.Result == ResultValue.Untested)
                        {
                            if (rc1.listResultItem != null)
                            {
                                rc1.listResultItem.Clear();
                            }
                        }
                    }

                    // End events after cleanup.
                    PythonEventHandler.ExecutScriptEvent("OnTestEnded");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnTestEnded(oNode.Tag);
                        }
                    }

                    // Results saved after every test.
                    if (PVTStressTestPlan.IsRunStressTest)
                    {
                        ResultReport.SaveStressTestResults();
                        ResultReport.WriteStressResultsToCSV();
                    }
                    else
                    {
                        ResultReport.WriteResultsToCSV();
                        ResultReport.SaveResultsToXML();
                    }

                    FWDebug.Print("Ending Test\n");

                    // A stop ends the batch after the current test.
                    if (m_bStopTest)
                    {
                        FWDebug.Print("Stop Test\n");
                        break;
                    }
                }

                if (m_bStopTest)
                {
                    FWDebug.Print("Return Test\n");
                    return;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally refreshes the UI and ignores any failure doing so.
                try
                {
                    //Refresh the UI with result
                    this.Invoke((MethodInvoker)delegate()
                    {
                        FWAppObj.FWCurrentAppModule.UpdateUI();
                    });
                }
                catch (Exception ex3)
                {
                }
            }
        }

        /// <summary>
        /// Body of every run started by RunTest. It resets the per-run state and checks the licence
        /// and app names. It then either runs the manual sequence (primary queue here, secondary on
        /// another thread for a master) or loops over stress conditions, group precedences and
        /// condition iterations, calling a batch runner for each. Errors end the run with a
        /// message. The finally fires the run-ended events, reports completion unless stopped,
        /// saves logs, closes the dialogs and re-enables the UI.
        /// </summary>
        private void RunTest_Thread()
        {
            // Takes the app's script event handler for this run, replacing the panel's own
            // instance.
            PythonEventHandler = FWAppObj.PythonEventHandler;

            // Connection tracking is cleared, so the first test with a diagram prompts again.
            strCurrentConnectionTag = "";
            strCurrentConnectionDescription = "";
            // Flags left by a previous run, or by a stop between runs, are cleared before anything
            // checks them.
            m_bStopTest = false;
            m_bPauseTest = false;
            // The panel reports busy from here until the finally block.
            IsPanelBusy = true;

            if (FWAppObj.FWCurrentAppModule != null)
            {
                // General run information is generated before the licence checks when a module is
                // active.
                FWAppObj.FWCurrentAppModule.GenerateGeneralInfo();
            }

            try
            {
                {
                    // All stress condition combinations, used only when this is a stress run.
                    List<ConditionIteration> CNew = PVTStressTestPlan.GetAllPossibleConditions();
                    // Number of outer passes: 1 for a normal run, one per stress condition
                    // otherwise; for example, three stress combinations give three passes.
                    int iRNo = 1;
                    AppLicense license = null;

                    // The licence and identity checks apply only when a test tree is loaded. Each
                    // failure returns early; the finally below still runs, closing the dialogs and
                    // re-enabling the UI.
                    if (FWAppObj.TestTree != null)
                    {
                        // Any validation result other than the success string blocks the run with
                        // error L1.
                        if (FWAppObj.FWCurrentAppModule.ValidateLicense() != "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL")
                        {
                            FWAppObj.ShowMessage("Error Code L1: Tests cannot be executed.\nError in validating application license.\nPlease retrieve the latest installer from BRIVATRA if this is not intended.", "Invalid License", "OK");
                            return;
                        }

                        if (FWAppObj.FWCurrentAppModule.ValidateLicense() == "BRIVATRA_LICENSE_INVALID")
                        {
                            return;
                        }

                        // The tree must have been created for this application (L2) and for this
                        // licence name (L3).
                        if (FWAppObj.TestTree.AppName != FWAppObj.GetAppName())
                        {
                            FWAppObj.ShowMessage("Error Code L2: Tests cannot be executed.\nError in validating application license.\nPlease retrieve the latest installer from BRIVATRA if this is not intended.", "Invalid License", "OK");
                            return;
                        }

                        if (FWAppObj.TestTree.AppLicenseName != FWAppObj.GetAppLicenseName())
                        {
                            FWAppObj.ShowMessage("Error Code L3: Tests cannot be executed.\nError in validating application license.\nPlease retrieve the latest installer from BRIVATRA if this is not intended.", "Invalid License", "OK");
                            return;
                        }

                        // A run that passes the checks above uses one trial run of the active
                        // application's licence: a manual sequence here, any other run once it is
                        // past the "No tests are being selected" check below. The run that uses
                        // the last one leaves the licence expired (ConsumeTrialAndCheckLicense
                        // returns false), and the checks refuse every run after it.
                        license = FWAppObj.FWHost.LicenseManager.AppLicenseList.FirstOrDefault(l => l.AppLicenseName == FWAppObj.GetAppLicenseName());
                        if (license != null && FWAppObj.ManualTestSequence)
                            license.ConsumeTrialAndCheckLicense();
                    }

                    // A stress run gets one pass per condition. A normal run clears the
                    // stress-condition variable, so scripts see no stress condition.
                    if (PVTStressTestPlan.IsRunStressTest)
                    {
                        if (CNew != null)
                        {
                            if (CNew.Count != 0)
                            {
                                iRNo = CNew.Count;
                            }
                        }
                    }
                    else
                    {
                        FWAppObj.SetVar("BRIVATRAStressTestCondition", "");
                    }

                    // Start lines in the debug log, including the software revision property.
                    DebugConsole.FWDebug.PrintLine("[TestInfo][][] Started");
                    DebugConsole.FWDebug.PrintLine("[RunInfo][App Version: " + FWAppObj.GetProperty("SoftwareRevision") + "]");

                    // Start notifications go first to the registered handlers, then to the script
                    // handler once it is attached to this panel.
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnRunStarted();
                        }
                    }

                    // The panel is passed to the script handler before its first script event of
                    // the run.
                    PythonEventHandler.AttachRunPanel(this);
                    PythonEventHandler.ExecutScriptEvent("OnRunStarted");
                    // The start time is written to both the run statistics and the debug log.
                    FWAppObj.UpdateRunStats("Test session started at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                    FWDebug.PrintLine("Test session started at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");

                    // Manual sequence: a new sequence window is shown, the secondary runner starts
                    // on its own thread only for a master (otherwise its status is COMPLETED at
                    // once), and the primary queue runs on this thread.
                    if (FWAppObj.ManualTestSequence)
                    {
                        dlgSequence1 = new TestSequences();
                        this.Invoke((MethodInvoker)delegate()
                        {
                            dlgSequence1.Show();
                            dlgSequence1.Show();
                        });

                        // Cleared so that a status left by the previous run does not satisfy the
                        // wait below.
                        SecondaryRunStatus = "";

                        if (FWAppObj.DistributedRole == "Master")
                        {
                            Thread oThread2 = new Thread(new ThreadStart(RunTestNodeSecondary));
                            oThread2.Start();
                        }
                        else
                        {
                            SecondaryRunStatus = "COMPLETED";
                        }

                        // The primary queue runs to completion, or until it throws, before the
                        // secondary status is checked.
                        RunTestNodePrimary();

                        // After the primary queue, waits for the secondary runner, checking once a
                        // second; ERROR becomes a Secondary Run Error here. An exception from the
                        // primary runner skips this wait.
                        while (SecondaryRunStatus != "COMPLETED")
                        {
                            if (SecondaryRunStatus == "ERROR")
                            {
                                throw new AppFrameworkException("Secondary Run Error");
                            }

                            Thread.Sleep(1000);
                        }
                    }
                    else
                    {
                        // ToString of the last stress condition whose change was announced. A
                        // repeat of the same condition skips the change check and runs directly.
                        string strLastCond = "";

                        // One pass per stress condition, or a single pass for a normal run.
                        for (int i = 0; i < iRNo; i++)
                        {

                            bool bConditionChanged = false;

                            // Each pass selects the next stress condition, exposes it as a
                            // variable, and sets one property per stress variable to its value. A
                            // null variable ends the run with Condition is not defined!.
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                PVTStressTestPlan.CurrStressTestCondition = CNew[i];
                                FWAppObj.SetVar("BRIVATRAStressTestCondition", PVTStressTestPlan.CurrStressTestCondition.ToString());

                                if (CNew != null)
                                {
                                    if (CNew[i] != null)
                                    {
                                        if (CNew[i].lTestVars != null)
                                        {
                                            foreach (TestVar v in CNew[i].lTestVars)
                                            {
                                                if (v != null)
                                                {
                                                    FWAppObj.SetProperty(v.ParentVar, v.Variable);
                                                }
                                                else
                                                {
                                                    throw new System.Exception("Condition is not defined!");
                                                }
                                            }
                                        }
                                    }
                                }

                                if (CNew != null)
                                {
                                    if (CNew[i] != null)
                                    {
                                        // For a new stress condition, decide whether any selected
                                        // stress test still needs it. Without the skip option the
                                        // first selected stress test decides yes. With it, a test
                                        // needs the condition when a result is missing or
                                        // Untested: per supported iteration for conditional tests,
                                        // by tag otherwise. Untested leftovers are cleared. If no
                                        // test needs it, the whole pass is skipped and no change
                                        // event fires.
                                        if (strLastCond != CNew[i].ToString())
                                        {
                                            // The selection is read from the tree, so only checked
                                            // tests decide whether the pass runs.
                                            List<TestNode> lsttests = FWAppObj.TestTree.GetSelectedTests(FWAppObj.TestTree.Node);
                                            if (lsttests != null)
                                            {
                                                for (int iSt = 0; iSt < lsttests.Count; iSt++)
                                                {
                                                    if (lsttests[iSt] != null)
                                                    {
                                                        if (lsttests[iSt].IsStressTestItem)
                                                        {
                                                            if (SkipTestIfResultExist.Checked)
                                                            {
                                                                TestNode oNode = lsttests[iSt];
                                                                ResultsContainer rc = null;
                                                                if (lsttests[iSt].IsConditional)
                                                                {
                                                                    // Every iteration the conditional test supports is
                                                                    // checked within this stress condition.
                                                                    List<ConditionIteration> oITrationcol = FWAppObj.TestConditionContainer.GetSupportedIterationsbyTestNode(oNode);
                                                                    if (oITrationcol != null)
                                                                    {
                                                                        for (int i2 = 0; i2 < oITrationcol.Count; i2++)
                                                                        {
                                                                            if (oITrationcol != null)
                                                                            {
                                                                                if (PVTStressTestPlan.IsRunStressTest)
                                                                                {
                                                                                    StressTestResult sr = ResultReport.GetStressResultList(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
                                                                                    if (sr != null)
                                                                                    {
                                                                                        rc = ResultReport.GetResultContainerByTagAndCondition(sr, oNode.Tag, oITrationcol[i2].ToDescriptiveString());
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, oITrationcol[i2]);
                                                                                }

                                                                                if (rc == null)
                                                                                {
                                                                                    bConditionChanged = true;
                                                                                }
                                                                                else if (rc != null)
                                                                                {
                                                                                    if (rc.Result != ResultValue.Untested)
                                                                                    {
                                                                                        // A finished result for this iteration needs no
                                                                                        // rerun; the next iteration is checked.
                                                                                        continue;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        bConditionChanged = true;
                                                                                        if (rc.listResultItem != null)
                                                                                        {
                                                                                            rc.listResultItem.Clear();
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // A non-conditional test is checked by tag alone.
                                                                    if (PVTStressTestPlan.IsRunStressTest)
                                                                    {
                                                                        rc = ResultReport.GetStressResultContainer(PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), oNode.Tag);
                                                                    }
                                                                    else
                                                                    {
                                                                        rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                                                                    }

                                                                    if (rc == null)
                                                                    {
                                                                        bConditionChanged = true;
                                                                    }
                                                                    else if (rc != null)
                                                                    {
                                                                        if (rc.Result != ResultValue.Untested)
                                                                        {
                                                                            // A finished result: move on to the next selected
                                                                            // test.
                                                                            continue;
                                                                        }
                                                                        else
                                                                        {
                                                                            bConditionChanged = true;
                                                                            if (rc.listResultItem != null)
                                                                            {
                                                                                rc.listResultItem.Clear();
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Without the skip option, any stress test forces
                                                                // the pass.
                                                                bConditionChanged = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Logs whether this stress condition will run.
                                            DebugConsole.FWDebug.PrintLine("Stressed chanage=" + bConditionChanged.ToString());

                                            // The change is announced to the handlers first, then
                                            // to the script handler re-attached to this panel.
                                            if (bConditionChanged)
                                            {
                                                if (FWAppObj.listEvenHandler != null)
                                                {
                                                    foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                                                    {
                                                        pyH.OnStressTestConditionChanged();
                                                    }
                                                }
                                                PythonEventHandler.AttachRunPanel(this);
                                                PythonEventHandler.ExecutScriptEvent("OnStressTestConditionChanged");
                                            }
                                            else
                                            {
                                                // Nothing is left to run under this stress
                                                // condition.
                                                continue;
                                            }

                                            // Recorded only after the change was announced.
                                            strLastCond = CNew[i].ToString();
                                        }
                                    }
                                }
                            }


                            // Stop and pause are cleared at the start of each stress condition. A
                            // stop already raised ends the session here instead.
                            if (m_bStopTest)
                            {
                                break;
                            }

                            m_bStopTest = false;
                            m_bPauseTest = false;

                            // Short pause before the groups run; a stop during it ends the run.
                            Thread.Sleep(500);

                            if (m_bStopTest)
                            {
                                break;
                            }

                            // Distinct group precedences in ascending order decide the batch
                            // order. Example: groups with precedences 2, 1 and 2 give batches 1,
                            // then 2.
                            List<TestNode> lstGroups = FWAppObj.TestTree.GetAllGroupsName(FWAppObj.TestTree.Node);
                            List<int> lstGPrecedance = new List<int>();

                            foreach (TestNode gs in lstGroups)
                            {
                                if (!lstGPrecedance.Contains(gs.GroupPrecedance))
                                {
                                    lstGPrecedance.Add(gs.GroupPrecedance);
                                }
                            }

                            // Becomes true once any precedence has selected tests.
                            bool bSelectedTest = false;

                            lstGPrecedance.Sort();
                            for (int iGp = 0; iGp < lstGPrecedance.Count; iGp++)
                            {
                                // The selection is read from the tree again for every precedence.
                                List<TestNode> lSelectedTests = FWAppObj.TestTree.GetSelectedTests(FWAppObj.TestTree.Node);
                                List<TestNode> lSelectedTests2 = null;

                                // Tests join a batch through their group node's precedence; a test
                                // without a group node is never run.
                                foreach (TestNode oNode in lSelectedTests)
                                {
                                    if (FWAppObj.TestTree != null)
                                    {
                                        if (FWAppObj.TestTree.GetGroupNode(oNode) == null)
                                        {
                                            continue;
                                        }

                                        if (FWAppObj.TestTree.GetGroupNode(oNode).GroupPrecedance == lstGPrecedance[iGp])
                                        {
                                            if (lSelectedTests2 == null)
                                            {
                                                lSelectedTests2 = new List<TestNode>();
                                            }

                                            lSelectedTests2.Add(oNode);
                                        }
                                    }
                                }

                                // An empty batch is skipped silently, unless it is the last one
                                // and no batch had tests, which shows the no-tests message. If the
                                // tree has no groups at all, the loop does not run and the pass
                                // ends without a message.
                                if (lSelectedTests2 == null)
                                {
                                    if (iGp == lstGPrecedance.Count - 1)
                                    {
                                        if (!bSelectedTest)
                                        {
                                            FWAppObj.ShowMessage("No tests are being selected. Test exit now.", "Run Test", "OK");
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    bSelectedTest = true;
                                    // The licence trial is consumed at most once per run: the
                                    // reference is cleared afterwards, so later batches and stress
                                    // passes do not use another.
                                    if (license != null)
                                        license.ConsumeTrialAndCheckLicense();
                                    license = null;

                                    TestConditionContainer oTestConditionContainer = FWAppObj.TestConditionContainer;

                                    // With no condition combinations the batch runs once with no
                                    // iteration; the loop below then has nothing to do.
                                    List<ConditionIteration> oITrationcol = FWAppObj.TestConditionContainer.GetAllPossibleConditions();

                                    if (oITrationcol.Count == 0)
                                    {
                                        if (FWAppObj.ManualTestSequence)
                                        {
                                            RunTestNodeManual(lSelectedTests2, null, null);
                                        }
                                        else
                                        {
                                            RunTestNode(lSelectedTests2, null, null);
                                        }
                                    }

                                    // Each combination first copies its values into properties
                                    // named after their conditions, then runs only if every
                                    // variable in it is selected. Example: a combination of two
                                    // variables with one selected is skipped, but its values stay
                                    // in the properties.
                                    foreach (ConditionIteration oIteration in oITrationcol)
                                    {
                                        List<TestVar> oTestcol = oIteration.lTestVars;
                                        int iSelect = 0;

                                        foreach (TestVar oVar in oTestcol)
                                        {
                                            if (oVar.Selected)
                                            {
                                                iSelect++;
                                            }

                                            // The condition owning the value is found from the
                                            // value itself; an unknown value ends the run with
                                            // Condition is not defined!.
                                            TestCondition oP = FWAppObj.TestConditionContainer.GetConditionParentVar(oVar.Variable);
                                            if (oP != null)
                                            {
                                                FWAppObj.SetProperty(oP.ConditionTag, oVar.Variable);
                                            }
                                            else
                                            {
                                                throw new System.Exception("Condition is not defined!");
                                            }
                                        }

                                        if (iSelect != oTestcol.Count)
                                        {
                                            continue;
                                        }

                                        // CurrentTestCondition is built from the property of every
                                        // defined condition, trimmed and comma-joined; for
                                        // example, Hot and Low give Hot,Low.
                                        string strIterationCondition = "";

                                        foreach (TestCondition pCol in FWAppObj.TestConditionContainer.lTestConditon)
                                        {
                                            strIterationCondition = strIterationCondition + FWAppObj.GetProperty(pCol.ConditionTag).Trim() + ",";
                                        }

                                        if (strIterationCondition != "")
                                        {
                                            // Drops the trailing comma left by the join.
                                            strIterationCondition = strIterationCondition.Remove(strIterationCondition.Length - 1);
                                        }

                                        // PreCondition is cleared so that the first test of this
                                        // combination fires the condition-changed events.
                                        FWAppObj.SetVar("PreCondition", "");
                                        FWAppObj.SetProperty("CurrentTestCondition", strIterationCondition);

                                        if (lSelectedTests2 != null)
                                        {
                                            if (lSelectedTests2.Count == 0)
                                            {
                                                continue;
                                            }
                                        }


                                        // The batch runs with this combination and its variable
                                        // list as the permutation to match.
                                        if (FWAppObj.ManualTestSequence)
                                        {
                                            RunTestNodeManual(lSelectedTests2, oIteration, oTestcol);
                                        }
                                        else
                                        {
                                            RunTestNode(lSelectedTests2, oIteration, oTestcol);
                                        }

                                        // A stop leaves this batch's combinations.
                                        if (m_bStopTest)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            // No batch had tests, so the pass loop ends.
                            if (bSelectedTest == false)
                            {
                                break;
                            }

                            // A stop ends the remaining stress passes.
                            if (m_bStopTest)
                            {
                                break;
                            }

                            // A finished stress pass is announced to the script handler, then to
                            // each handler.
                            if (PVTStressTestPlan.IsRunStressTest)
                            {
                                PythonEventHandler.ExecutScriptEvent("OnStressConditionRunEnded");
                                if (FWAppObj.listEvenHandler != null)
                                {
                                    foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                                    {
                                        pyH.OnStressConditonRunEnded();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Stop path: the stopping time and current test are logged. If the stop flag was
                // already set, the user sees the stopped-by-user message. Otherwise the flag is
                // set, so the finally treats the run as stopped, and the user sees Test stopped
                // due to unexpected behavior for messages mentioning Object and reference, or the
                // error text for anything else.
                DebugConsole.FWDebug.PrintLine("Test session stopped at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");

                string strCurrentTestName = FWAppObj.GetProperty("CurrentTestName");
                string strCurrentTestTag = FWAppObj.GetProperty("CurrentTestTag");

                DebugConsole.FWDebug.PrintLine("[TestInfo][" + strCurrentTestName + "][" + strCurrentTestTag + "] Test Stopped");

                FWAppObj.UpdateRunStats("Test session stopped at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                if (m_bStopTest)
                {
                    FWAppObj.ShowMessage("Test is being stopped by user.", "Run Test", "OK");
                }
                else
                {
                    m_bStopTest = true;
                    if (ex.Message.Contains("Object") && ex.Message.Contains("reference"))
                    {
                        FWAppObj.ShowMessage("Test stopped due to unexpected behavior", "Run Test", "OK");
                    }
                    else
                    {
                        FWAppObj.ShowMessage("Error: " + ex.Message, "Run Test", "OK");
                    }
                }
            }
            finally
            {
                // The stop state is remembered and cleared while the run-ended events fire, then
                // restored to choose between the completed and stopped endings.
                bool bUserStop = m_bStopTest;

                m_bStopTest = false;

                try
                {
                    // A failing run-ended handler shows a message but does not stop the cleanup.
                    PythonEventHandler.ExecutScriptEvent("OnRunEnded");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnRunEnded();
                        }
                    }
                }
                catch (Exception)
                {
                    FWAppObj.ShowMessage("Error in Run ended Event", "Run Ended", "OK");
                }

                string strCurrentTestName = FWAppObj.GetProperty("CurrentTestName");
                string strCurrentTestTag = FWAppObj.GetProperty("CurrentTestTag");
                
                m_bStopTest = bUserStop;

                // Only a run that was not stopped logs completion and shows the All Tests are
                // completed! message.
                if (m_bStopTest == false)
                {
                    FWAppObj.UpdateRunStats("Test session completed at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");

                    FWDebug.PrintLine("Test session completed at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                    FWDebug.PrintLine("[TestInfo][" + strCurrentTestName + "][" + strCurrentTestTag + "] Ended");

                    FWAppObj.ShowMessage("All Tests are completed!", "Tests completed", "OK");
                }
                else
                {
                    // A stopped run logs only its Ended line.
                    FWDebug.PrintLine("[TestInfo][" + strCurrentTestName + "][" + strCurrentTestTag + "] Ended");
                }

                // Flags cleared for the next run.
                m_bStopTest = false;
                m_bPauseTest = false;

                // The run dialog's log is saved if the dialog is still visible.
                if (RunCommand.RunTestDialog != null)
                {
                    if (RunCommand.RunTestDialog.Visible)
                    {
                        RunCommand.RunTestDialog.SaveAsLogFile();
                    }
                }

                try
                {
                    // The debug log is saved on the UI thread.
                    this.Invoke((MethodInvoker)delegate()
                    {
                        FWDebug.SaveToLog();
                    });

                    // The dialogs are closed and the parent UI re-enabled only while dlgRun is not
                    // disposed; if it is, these steps, including EnableParent, are skipped.
                    if (dlgRun.IsDisposed == false)
                    {
                        this.Invoke((MethodInvoker)dlgRun.Close);
                        this.Invoke((MethodInvoker)dlgSequence1.Close);
                        this.Invoke((MethodInvoker)EnableParent);

                        RunThread = null;
                    }

                    // Busy is cleared and stress mode reset, so the next run is a normal one
                    // unless a stress entry point sets the flag again.
                    IsPanelBusy = false;

                    PVTStressTestPlan.IsRunStressTest = false;
                }
                catch(Exception ex)
                {
                    FWAppObj.ShowMessage(ex.Message, "Warning","OK");
                }
            }
        }

        /// <summary>
        /// Run body for a pure manual-sequence run. It performs the same reset and licence checks
        /// as RunTest_Thread, without consuming a trial. The secondary runner then always starts on
        /// its own thread, the primary queue runs here, and the thread polls every 200 ms until the
        /// secondary status is COMPLETED. The catch and finally follow RunTest_Thread.
        /// </summary>
        private void RunTest_Thread_Manual()
        {
            PythonEventHandler = FWAppObj.PythonEventHandler;

            strCurrentConnectionTag = "";
            strCurrentConnectionDescription = "";
            m_bStopTest = false;
            m_bPauseTest = false;
            IsPanelBusy = true;

            if (FWAppObj.FWCurrentAppModule != null)
            {
                FWAppObj.FWCurrentAppModule.GenerateGeneralInfo();
            }

            try
            {
                {
                    List<ConditionIteration> CNew = PVTStressTestPlan.GetAllPossibleConditions();
                    int iRNo = 1;

                    if (FWAppObj.TestTree != null)
                    {
                        if (FWAppObj.FWCurrentAppModule.ValidateLicense() != "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL")
                        {
                            FWAppObj.ShowMessage("Error Code L1: Tests cannot be executed.\nError in validating application license.\nPlease retrieve the latest installer from BRIVATRA if this is not intended.", "Invalid License", "OK");
                            return;
                        }

                        if (FWAppObj.FWCurrentAppModule.ValidateLicense() == "BRIVATRA_LICENSE_INVALID")
                        {
                            return;
                        }

                        if (FWAppObj.TestTree.AppName != FWAppObj.GetAppName())
                        {
                            FWAppObj.ShowMessage("Error Code L2: Tests cannot be executed.\nError in validating application license.\nPlease retrieve the latest installer from BRIVATRA if this is not intended.", "Invalid License", "OK");
                            return;
                        }

                        if (FWAppObj.TestTree.AppLicenseName != FWAppObj.GetAppLicenseName())
                        {
                            FWAppObj.ShowMessage("Error Code L3: Tests cannot be executed.\nError in validating application license.\nPlease retrieve the latest installer from BRIVATRA if this is not intended.", "Invalid License", "OK");
                            return;
                        }
                    }

                    if (PVTStressTestPlan.IsRunStressTest)
                    {
                        if (CNew != null)
                        {
                            if (CNew.Count != 0)
                            {
                                iRNo = CNew.Count;
                            }
                        }
                    }
                    else
                    {
                        FWAppObj.SetVar("BRIVATRAStressTestCondition", "");
                    }

                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnRunStarted();
                        }
                    }

                    PythonEventHandler.AttachRunPanel(this);
                    PythonEventHandler.ExecutScriptEvent("OnRunStarted");
                    FWAppObj.UpdateRunStats("Test session started at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                    FWDebug.PrintLine("Test session started at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");

                    // Started regardless of the distributed role.
                    Thread oThread2 = new Thread(new ThreadStart(RunTestNodeSecondary));
                    oThread2.Start();

                    RunTestNodePrimary();

                    // Polls the secondary runner's status every 200 ms until it reads COMPLETED.
                    while (SecondaryRunStatus != "COMPLETED")
                    {
                        System.Threading.Thread.Sleep(200);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugConsole.FWDebug.PrintLine("Test session stopped at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                FWAppObj.UpdateRunStats("Test session stopped at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                if (m_bStopTest)
                {
                    FWAppObj.ShowMessage("Test is being stopped by user.", "Run Test", "OK");
                }
                else
                {
                    m_bStopTest = true;
                    if (ex.Message.Contains("Object") && ex.Message.Contains("reference"))
                    {
                        FWAppObj.ShowMessage("Test stopped due to unexpected behavior", "Run Test", "OK");
                    }
                    else
                    {
                        FWAppObj.ShowMessage("Error: " + ex.Message, "Run Test", "OK");
                    }
                }
            }
            finally
            {
                bool bUserStop = m_bStopTest;

                m_bStopTest = false;

                try
                {
                    PythonEventHandler.ExecutScriptEvent("OnRunEnded");
                    if (FWAppObj.listEvenHandler != null)
                    {
                        foreach (FWEventHandler pyH in FWAppObj.listEvenHandler)
                        {
                            pyH.OnRunEnded();
                        }
                    }
                }
                catch (Exception)
                {
                    FWAppObj.ShowMessage("Error in Run ended Event", "Run Ended", "OK");
                }

                m_bStopTest = bUserStop;

                // Completion is reported only when the run was not stopped.
                if (m_bStopTest == false)
                {
                    FWAppObj.UpdateRunStats("Test session completed at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                    FWDebug.PrintLine("Test session completed at " + string.Format("{0:HH:mm:ss tt}", DateTime.Now) + "\n");
                    FWAppObj.ShowMessage("All Tests are completed!", "Tests completed", "OK");
                }
                m_bStopTest = false;
                m_bPauseTest = false;

                if (RunCommand.RunTestDialog != null)
                {
                    if (RunCommand.RunTestDialog.Visible)
                    {
                        RunCommand.RunTestDialog.SaveAsLogFile();
                    }
                }

                try
                {
                    this.Invoke((MethodInvoker)delegate()
                    {
                        FWDebug.SaveToLog();
                    });

                    if (dlgRun.IsDisposed == false)
                    {
                        this.Invoke((MethodInvoker)dlgRun.Close);
                        this.Invoke((MethodInvoker)dlgSequence1.Close);
                        this.Invoke((MethodInvoker)EnableParent);

                        RunThread = null;
                    }

                    IsPanelBusy = false;

                    PVTStressTestPlan.IsRunStressTest = false;
                }
                catch (Exception ex)
                {
                    FWAppObj.ShowMessage(ex.Message, "Warning", "OK");
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread at the end of a run. It re-enables the parent control, the test
        /// selection panel and the configuration controls. A failure after the parent is enabled,
        /// such as a test panel of another type, is ignored.
        /// </summary>
        private void EnableParent()
        {
            this.Parent.Enabled = true;

            try
            {
                ((StdPanelTestSelection)FWAppObj.FWCurrentAppModule.mTestPanel).EnableUI(true);
                EnableConfigParent(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enables or disables the input controls under the panel's parent, two levels deep. Each
        /// direct child of the parent is itself set enabled. The listed control types inside it,
        /// and inside its panels, table layouts, tab pages, trees and tab panels, get isEnable.
        /// Types are compared exactly, so a subclass of Button is not touched unless it is listed.
        /// Errors are swallowed.
        /// </summary>
        private void EnableConfigParent(bool isEnable)
        {
            try
            {
                //Pass 1 - Main all controls
                int index = 0;

                // index tracks the child's position, so Parent.Controls[index] is the current
                // ctrl.
                foreach (System.Windows.Forms.Control ctrl in this.Parent.Controls)
                {
                    // A child owned by another thread is handled through its Invoke, with the same
                    // body as the direct branch below. Invoke is synchronous, so the captured
                    // index is still the current one.
                    if (ctrl.InvokeRequired)
                    {
                        ctrl.Invoke((MethodInvoker)delegate ()
                        {
                            // The child itself is always enabled, even when isEnable is false;
                            // only its contents follow isEnable.
                            this.Parent.Controls[index].Enabled = true;
                            Control.ControlCollection iTempCol1 = this.Parent.Controls[index].Controls;
                            System.Windows.Forms.Control myContainer = ctrl.Controls.Owner;
                            foreach (object pTemp in iTempCol1)
                            {
                                if (pTemp.GetType().Equals(typeof(Button)))
                                {
                                    Button temp = (Button)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(CheckBox)))
                                {
                                    CheckBox temp = (CheckBox)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                {
                                    System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(System.Windows.Forms.Label)))
                                {
                                    System.Windows.Forms.Label temp = (System.Windows.Forms.Label)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(RadioButton)))
                                {
                                    RadioButton temp = (RadioButton)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(CustFWTextBox)))
                                {
                                    CustFWTextBox temp = (CustFWTextBox)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(CustFWCheckBox)))
                                {
                                    CustFWCheckBox temp = (CustFWCheckBox)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(CustFWListBox)))
                                {
                                    CustFWListBox temp = (CustFWListBox)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(CustEquipmentListBox)))
                                {
                                    CustEquipmentListBox temp = (CustEquipmentListBox)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(CustEquipmentButton)))
                                {
                                    CustEquipmentButton temp = (CustEquipmentButton)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(CustFWButton)))
                                {
                                    CustFWButton temp = (CustFWButton)pTemp;
                                    temp.Enabled = isEnable;
                                }
                                else if (pTemp.GetType().Equals(typeof(System.Windows.Forms.Panel)))
                                {
                                    // Plain panels: only their direct children of the listed types
                                    // are changed.
                                    System.Windows.Forms.Panel pan1 = (System.Windows.Forms.Panel)pTemp;
                                    foreach (object pTemp1 in pan1.Controls)
                                    {
                                        if (pTemp1.GetType().Equals(typeof(Button)))
                                        {
                                            Button temp = (Button)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CheckBox)))
                                        {
                                            CheckBox temp = (CheckBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                        {
                                            System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.Label)))
                                        {
                                            System.Windows.Forms.Label temp = (System.Windows.Forms.Label)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CustFWTextBox)))
                                        {
                                            CustFWTextBox temp = (CustFWTextBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CustFWCheckBox)))
                                        {
                                            CustFWCheckBox temp = (CustFWCheckBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CustFWButton)))
                                        {
                                            CustFWButton temp = (CustFWButton)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                    }
                                }
                                else if (pTemp.GetType().Equals(typeof(TableLayoutPanel)))
                                {
                                    // Table layout panels: the custom and text input controls
                                    // inside them are changed.
                                    TableLayoutPanel pan = (TableLayoutPanel)pTemp;
                                    if (pan != null)
                                    {
                                        Control.ControlCollection iTempCol11 = pan.Controls;
                                        int index1 = 0;

                                        foreach (object pTemp_1 in iTempCol11)
                                        {
                                            if (pTemp_1.GetType().Equals(typeof(CustFWTextBox)))
                                            {
                                                CustFWTextBox temp = (CustFWTextBox)pTemp_1;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_1.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                            {
                                                System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp_1;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_1.GetType().Equals(typeof(CustFWListBox)))
                                            {
                                                CustFWListBox temp = (CustFWListBox)pTemp_1;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_1.GetType().Equals(typeof(CustEquipmentListBox)))
                                            {
                                                CustEquipmentListBox temp = (CustEquipmentListBox)pTemp_1;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_1.GetType().Equals(typeof(CustEquipmentButton)))
                                            {
                                                CustEquipmentButton temp = (CustEquipmentButton)pTemp_1;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_1.GetType().Equals(typeof(CustFWButton)))
                                            {
                                                CustFWButton temp = (CustFWButton)pTemp_1;
                                                temp.Enabled = isEnable;
                                            }
                                        }
                                    }
                                }
                                else if (pTemp.GetType().Equals(typeof(TabControl)))
                                {
                                    // Tab controls: the controls on every tab page are changed,
                                    // not the tab control's own.
                                    TabControl tabSys = (TabControl)pTemp;

                                    if (tabSys.TabPages != null)
                                    {
                                        Control.ControlCollection iTempCol11 = tabSys.Controls;
                                        int index1 = 0;

                                        for (int j = 0; j < tabSys.TabPages.Count; j++)
                                        {
                                            TabPage.TabPageControlCollection iTempCol = (TabPage.TabPageControlCollection)tabSys.TabPages[j].Controls;

                                            foreach (object pTemp_0 in iTempCol)
                                            {
                                                if (pTemp_0.GetType().Equals(typeof(CustFWTextBox)))
                                                {
                                                    CustFWTextBox temp = (CustFWTextBox)pTemp_0;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp_0.GetType().Equals(typeof(CustFWListBox)))
                                                {
                                                    CustFWListBox temp = (CustFWListBox)pTemp_0;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp_0.GetType().Equals(typeof(CustFWCheckBox)))
                                                {
                                                    CustFWCheckBox temp = (CustFWCheckBox)pTemp_0;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp_0.GetType().Equals(typeof(CustConditionCheckBox)))
                                                {
                                                    CustConditionCheckBox temp = (CustConditionCheckBox)pTemp_0;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp_0.GetType().Equals(typeof(CustFWButton)))
                                                {
                                                    CustFWButton temp = (CustFWButton)pTemp_0;
                                                    temp.Enabled = isEnable;
                                                }
                                            }
                                        }


                                    }
                                }
                                else if (pTemp.GetType().Equals(typeof(DevComponents.AdvTree.AdvTree)))
                                {
                                    // Tree controls: only the custom input controls hosted
                                    // directly in the tree are changed.
                                    DevComponents.AdvTree.AdvTree mytree1 = (DevComponents.AdvTree.AdvTree)pTemp;
                                    Control.ControlCollection iTempCol = mytree1.Controls;

                                    foreach (object pTemp_0 in iTempCol)
                                    {
                                        if (pTemp_0.GetType().Equals(typeof(CustFWTextBox)))
                                        {
                                            CustFWTextBox temp = (CustFWTextBox)pTemp_0;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_0.GetType().Equals(typeof(CustFWListBox)))
                                        {
                                            CustFWListBox temp = (CustFWListBox)pTemp_0;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_0.GetType().Equals(typeof(CustFWCheckBox)))
                                        {
                                            CustFWCheckBox temp = (CustFWCheckBox)pTemp_0;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_0.GetType().Equals(typeof(CustFWButton)))
                                        {
                                            CustFWButton temp = (CustFWButton)pTemp_0;
                                            temp.Enabled = isEnable;
                                        }
                                    }
                                }
                                else if (pTemp.GetType().Equals(typeof(DevComponents.DotNetBar.TabControl)))
                                {
                                    // Tab panels of this tab control type are walked one level
                                    // down.
                                    DevComponents.DotNetBar.TabControl tabControl1 = (DevComponents.DotNetBar.TabControl)pTemp;
                                    Control.ControlCollection iTempCol = tabControl1.Controls;

                                    foreach (object pTemp_0 in iTempCol)
                                    {
                                        if (pTemp_0.GetType().Equals(typeof(DevComponents.DotNetBar.TabControlPanel)))
                                        {
                                            DevComponents.DotNetBar.TabControlPanel inthisPanel = (DevComponents.DotNetBar.TabControlPanel)pTemp_0;
                                            Control.ControlCollection iTempCol2 = inthisPanel.Controls;

                                            foreach (object pTemp2 in iTempCol2)
                                            {
                                                if (pTemp2.GetType().Equals(typeof(Button)))
                                                {
                                                    Button temp = (Button)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp2.GetType().Equals(typeof(CheckBox)))
                                                {
                                                    CheckBox temp = (CheckBox)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp2.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                                {
                                                    System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp2.GetType().Equals(typeof(CustFWTextBox)))
                                                {
                                                    CustFWTextBox temp = (CustFWTextBox)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp2.GetType().Equals(typeof(CustFWListBox)))
                                                {
                                                    CustFWListBox temp = (CustFWListBox)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp2.GetType().Equals(typeof(CustFWCheckBox)))
                                                {
                                                    CustFWCheckBox temp = (CustFWCheckBox)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp2.GetType().Equals(typeof(CustConditionCheckBox)))
                                                {
                                                    CustConditionCheckBox temp = (CustConditionCheckBox)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                                else if (pTemp2.GetType().Equals(typeof(CustFWButton)))
                                                {
                                                    CustFWButton temp = (CustFWButton)pTemp2;
                                                    temp.Enabled = isEnable;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (pTemp.GetType().Equals(typeof(CustPanel)))
                                {
                                    // CustPanel children are changed, and nested plain panels are
                                    // set directly rather than walked.
                                    CustPanel targetPanel = (CustPanel)pTemp;
                                    foreach (object pTemp1 in targetPanel.Controls)
                                    {
                                        if (pTemp1.GetType().Equals(typeof(Button)))
                                        {
                                            Button temp = (Button)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CheckBox)))
                                        {
                                            CheckBox temp = (CheckBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                        {
                                            System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.Label)))
                                        {
                                            System.Windows.Forms.Label temp = (System.Windows.Forms.Label)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(RadioButton)))
                                        {
                                            RadioButton temp = (RadioButton)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CustFWTextBox)))
                                        {
                                            CustFWTextBox temp = (CustFWTextBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CustFWCheckBox)))
                                        {
                                            CustFWCheckBox temp = (CustFWCheckBox)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(CustFWButton)))
                                        {
                                            CustFWButton temp = (CustFWButton)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.Panel)))
                                        {
                                            System.Windows.Forms.Panel temp = (System.Windows.Forms.Panel)pTemp1;
                                            temp.Enabled = isEnable;
                                        }
                                    }
                                }
                            }
                        });
                    }
                    else
                    {
                        // Direct branch for children created on this thread; the child itself is
                        // always enabled.
                        this.Parent.Controls[index].Enabled = true;
                        Control.ControlCollection iTempCol1 = this.Parent.Controls[index].Controls;
                        System.Windows.Forms.Control myContainer = ctrl.Controls.Owner;
                        foreach (object pTemp in iTempCol1)
                        {
                            if (pTemp.GetType().Equals(typeof(Button)))
                            {
                                Button temp = (Button)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(CheckBox)))
                            {
                                CheckBox temp = (CheckBox)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                            {
                                System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(System.Windows.Forms.Label)))
                            {
                                System.Windows.Forms.Label temp = (System.Windows.Forms.Label)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(RadioButton)))
                            {
                                RadioButton temp = (RadioButton)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(CustFWTextBox)))
                            {
                                CustFWTextBox temp = (CustFWTextBox)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(CustFWCheckBox)))
                            {
                                CustFWCheckBox temp = (CustFWCheckBox)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(CustFWListBox)))
                            {
                                CustFWListBox temp = (CustFWListBox)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(CustEquipmentListBox)))
                            {
                                CustEquipmentListBox temp = (CustEquipmentListBox)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(CustEquipmentButton)))
                            {
                                CustEquipmentButton temp = (CustEquipmentButton)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(CustFWButton)))
                            {
                                CustFWButton temp = (CustFWButton)pTemp;
                                temp.Enabled = isEnable;
                            }
                            else if (pTemp.GetType().Equals(typeof(System.Windows.Forms.Panel)))
                            {
                                // Plain panel: its direct children of the listed types take
                                // isEnable.
                                System.Windows.Forms.Panel pan1 = (System.Windows.Forms.Panel)pTemp;
                                foreach (object pTemp1 in pan1.Controls)
                                {
                                    if (pTemp1.GetType().Equals(typeof(Button)))
                                    {
                                        Button temp = (Button)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CheckBox)))
                                    {
                                        CheckBox temp = (CheckBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                    {
                                        System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.Label)))
                                    {
                                        System.Windows.Forms.Label temp = (System.Windows.Forms.Label)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CustFWTextBox)))
                                    {
                                        CustFWTextBox temp = (CustFWTextBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CustFWCheckBox)))
                                    {
                                        CustFWCheckBox temp = (CustFWCheckBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CustFWButton)))
                                    {
                                        CustFWButton temp = (CustFWButton)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                }
                            }
                            else if (pTemp.GetType().Equals(typeof(TableLayoutPanel)))
                            {
                                // Table layout: its custom and text input controls take isEnable.
                                TableLayoutPanel pan = (TableLayoutPanel)pTemp;
                                if (pan != null)
                                {
                                    Control.ControlCollection iTempCol11 = pan.Controls;
                                    int index1 = 0;

                                    foreach (object pTemp_1 in iTempCol11)
                                    {
                                        if (pTemp_1.GetType().Equals(typeof(CustFWTextBox)))
                                        {
                                            CustFWTextBox temp = (CustFWTextBox)pTemp_1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_1.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                        {
                                            System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp_1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_1.GetType().Equals(typeof(CustFWListBox)))
                                        {
                                            CustFWListBox temp = (CustFWListBox)pTemp_1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_1.GetType().Equals(typeof(CustEquipmentListBox)))
                                        {
                                            CustEquipmentListBox temp = (CustEquipmentListBox)pTemp_1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_1.GetType().Equals(typeof(CustEquipmentButton)))
                                        {
                                            CustEquipmentButton temp = (CustEquipmentButton)pTemp_1;
                                            temp.Enabled = isEnable;
                                        }
                                        else if (pTemp_1.GetType().Equals(typeof(CustFWButton)))
                                        {
                                            CustFWButton temp = (CustFWButton)pTemp_1;
                                            temp.Enabled = isEnable;
                                        }
                                    }
                                }
                            }
                            else if (pTemp.GetType().Equals(typeof(TabControl)))
                            {
                                // Tab control: the controls on every page take isEnable.
                                TabControl tabSys = (TabControl)pTemp;

                                if (tabSys.TabPages != null)
                                {
                                    Control.ControlCollection iTempCol11 = tabSys.Controls;
                                    int index1 = 0;

                                    for (int j = 0; j < tabSys.TabPages.Count; j++)
                                    {
                                        TabPage.TabPageControlCollection iTempCol = (TabPage.TabPageControlCollection)tabSys.TabPages[j].Controls;

                                        foreach (object pTemp_0 in iTempCol)
                                        {
                                            if (pTemp_0.GetType().Equals(typeof(CustFWTextBox)))
                                            {
                                                CustFWTextBox temp = (CustFWTextBox)pTemp_0;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_0.GetType().Equals(typeof(CustFWListBox)))
                                            {
                                                CustFWListBox temp = (CustFWListBox)pTemp_0;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_0.GetType().Equals(typeof(CustFWCheckBox)))
                                            {
                                                CustFWCheckBox temp = (CustFWCheckBox)pTemp_0;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_0.GetType().Equals(typeof(CustConditionCheckBox)))
                                            {
                                                CustConditionCheckBox temp = (CustConditionCheckBox)pTemp_0;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp_0.GetType().Equals(typeof(CustFWButton)))
                                            {
                                                CustFWButton temp = (CustFWButton)pTemp_0;
                                                temp.Enabled = isEnable;
                                            }
                                        }
                                    }


                                }
                            }
                            else if (pTemp.GetType().Equals(typeof(DevComponents.AdvTree.AdvTree)))
                            {
                                // Tree: the custom input controls it hosts take isEnable.
                                DevComponents.AdvTree.AdvTree mytree1 = (DevComponents.AdvTree.AdvTree)pTemp;
                                Control.ControlCollection iTempCol = mytree1.Controls;

                                foreach (object pTemp_0 in iTempCol)
                                {
                                    if (pTemp_0.GetType().Equals(typeof(CustFWTextBox)))
                                    {
                                        CustFWTextBox temp = (CustFWTextBox)pTemp_0;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp_0.GetType().Equals(typeof(CustFWListBox)))
                                    {
                                        CustFWListBox temp = (CustFWListBox)pTemp_0;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp_0.GetType().Equals(typeof(CustFWCheckBox)))
                                    {
                                        CustFWCheckBox temp = (CustFWCheckBox)pTemp_0;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp_0.GetType().Equals(typeof(CustFWButton)))
                                    {
                                        CustFWButton temp = (CustFWButton)pTemp_0;
                                        temp.Enabled = isEnable;
                                    }
                                }
                            }
                            else if (pTemp.GetType().Equals(typeof(DevComponents.DotNetBar.TabControl)))
                            {
                                // Tab panels of this tab control type: their input controls take
                                // isEnable.
                                DevComponents.DotNetBar.TabControl tabControl1 = (DevComponents.DotNetBar.TabControl)pTemp;
                                Control.ControlCollection iTempCol = tabControl1.Controls;

                                foreach (object pTemp_0 in iTempCol)
                                {
                                    if (pTemp_0.GetType().Equals(typeof(DevComponents.DotNetBar.TabControlPanel)))
                                    {
                                        DevComponents.DotNetBar.TabControlPanel inthisPanel = (DevComponents.DotNetBar.TabControlPanel)pTemp_0;
                                        Control.ControlCollection iTempCol2 = inthisPanel.Controls;

                                        foreach (object pTemp2 in iTempCol2)
                                        {
                                            if (pTemp2.GetType().Equals(typeof(Button)))
                                            {
                                                Button temp = (Button)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp2.GetType().Equals(typeof(CheckBox)))
                                            {
                                                CheckBox temp = (CheckBox)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp2.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                            {
                                                System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp2.GetType().Equals(typeof(CustFWTextBox)))
                                            {
                                                CustFWTextBox temp = (CustFWTextBox)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp2.GetType().Equals(typeof(CustFWListBox)))
                                            {
                                                CustFWListBox temp = (CustFWListBox)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp2.GetType().Equals(typeof(CustFWCheckBox)))
                                            {
                                                CustFWCheckBox temp = (CustFWCheckBox)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp2.GetType().Equals(typeof(CustConditionCheckBox)))
                                            {
                                                CustConditionCheckBox temp = (CustConditionCheckBox)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                            else if (pTemp2.GetType().Equals(typeof(CustFWButton)))
                                            {
                                                CustFWButton temp = (CustFWButton)pTemp2;
                                                temp.Enabled = isEnable;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (pTemp.GetType().Equals(typeof(CustPanel)))
                            {
                                // CustPanel: its inputs take isEnable, and nested panels are
                                // switched as a whole.
                                CustPanel targetPanel = (CustPanel)pTemp;
                                foreach (object pTemp1 in targetPanel.Controls)
                                {
                                    if (pTemp1.GetType().Equals(typeof(Button)))
                                    {
                                        Button temp = (Button)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CheckBox)))
                                    {
                                        CheckBox temp = (CheckBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.TextBox)))
                                    {
                                        System.Windows.Forms.TextBox temp = (System.Windows.Forms.TextBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.Label)))
                                    {
                                        System.Windows.Forms.Label temp = (System.Windows.Forms.Label)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(RadioButton)))
                                    {
                                        RadioButton temp = (RadioButton)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CustFWTextBox)))
                                    {
                                        CustFWTextBox temp = (CustFWTextBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CustFWCheckBox)))
                                    {
                                        CustFWCheckBox temp = (CustFWCheckBox)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(CustFWButton)))
                                    {
                                        CustFWButton temp = (CustFWButton)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                    else if (pTemp1.GetType().Equals(typeof(System.Windows.Forms.Panel)))
                                    {
                                        System.Windows.Forms.Panel temp = (System.Windows.Forms.Panel)pTemp1;
                                        temp.Enabled = isEnable;
                                    }
                                }
                            }
                        }
                    }

                    // Advanced after each child, so the next index matches the next control.
                    index++;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Called for each line the test process writes to standard output, on a thread other than
        /// the UI thread. A null line marks the end of the stream and is ignored. The line, with
        /// CRLF added, is printed to the debug console through a synchronous Invoke, so the reader
        /// waits until it is shown.
        /// </summary>
        public void OutputDataReceived(Object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string strOut = e.Data.ToString() + "\r\n";
                this.Invoke((MethodInvoker)delegate()
                {
                    FWDebug.Print(strOut);
                });
            }
        }

        /// <summary>
        /// Same as OutputDataReceived, but for standard error, printed as error text.
        /// </summary>
        public void ErrorDataReceived(Object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string strOut = e.Data.ToString() + "\r\n";
                this.Invoke((MethodInvoker)delegate()
                {
                    FWDebug.PrintErr(strOut);
                });
            }
        }

        /// <summary>
        /// Starts a run. It saves the properties, settles the distributed configuration, optionally
        /// shows the debug console, sets the skip-completed variable and handles the delete-results
        /// option. It then starts RunTest_Thread, shows a new run dialog and disables the test and
        /// configuration UI. Callers set PVTStressTestPlan.IsRunStressTest first to choose a stress
        /// run.
        /// </summary>
        public void RunTest(object sender, EventArgs e)
        {
            // Current properties are written to PropertyFile.ini in the app data folder before
            // anything reads them.
            FWAppObj.FWHost.PropertyBag.SaveProperty(FWAppObj.GetAppAppDataPath() + "//PropertyFile.ini");

            // Distribution is off only when the property is exactly False; that also turns off
            // manual sequencing.
            if (FWAppObj.GetProperty("distribution_enable") == "False")
            {
                FWAppObj.ManualTestSequence = false;
                FWAppObj.EnableDistributedRun = false;
            }

            if (FWAppObj.ManualTestSequence && FWAppObj.EnableDistributedRun)
            {
                // A master talks to the secondary at the configured IP and port.
                if (FWAppObj.DistributedRole == "Master")
                {
                    FWAppObj.DistributedRemoteIP = FWAppObj.GetProperty("distributed_secondary_IP");
                    FWAppObj.DistributedRemotePort = FWAppObj.GetProperty("distributed_secondary_port");
                }
                else if (FWAppObj.DistributedRole == "Secondary")
                {
                    // A secondary registers exactly one remote client, RC1, pointing at the
                    // master, with working folder DistributedMaster. Message redirection follows
                    // the property and is on only for exactly True.
                    FWAppObj.MasterRemoteIP = FWAppObj.GetProperty("distributed_master_IP");
                    FWAppObj.MasterRemotePort = FWAppObj.GetProperty("distributed_master_port");

                    FWAppObj.RemoteClients.Clients.Clear();
                    RemoteClients.Setup.Client c = new RemoteClients.Setup.Client("RC1",
                                           FWAppObj.MasterRemoteIP, FWAppObj.MasterRemotePort);

                    c.WorkingDir = "DistributedMaster";

                    if (FWAppObj.GetProperty("distributed_secondary_redirect_message") == "True")
                    {
                        //Redirect message to remote debug console
                        c.RedirectMessage = true;
                    }
                    else
                    {
                        c.RedirectMessage = false;
                    }

                    c.RedirectScriptName = "";
                    FWAppObj.RemoteClients.Clients.Add(c);
                }
                else
                {
                    // Any other role falls back to a normal run.
                    FWAppObj.ManualTestSequence = false;
                    FWAppObj.EnableDistributedRun = false;
                    FWAppObj.RemoteClients.Clients.Clear();
                }
            }
            else
            {
                // Without manual distributed runs, no remote clients are kept.
                FWAppObj.RemoteClients.Clients.Clear();
            }

            // Developer mode shows the debug console on the UI thread first.
            if (GetMode() == AppMode.Developer)
            {
                this.Invoke((MethodInvoker)delegate()
                {
                    DebugConsole.FWDebug.ShowDebugConsole();
                });
                System.Threading.Thread.Sleep(50);
            }

            System.Threading.Thread.Sleep(1);

            // FWSkipCompletedTest is False when results are deleted or replaced, and True
            // otherwise, that is for the skip option.
            if (DeleteResults.Checked || ReplaceIfResultExist.Checked)
            {
                FWAppObj.SetVar("FWSkipCompletedTest", "False");
            }
            else
            {
                FWAppObj.SetVar("FWSkipCompletedTest", "True");
            }

            // Delete option: Cancel returns before any run starts. After OK, and only when a
            // result list exists, every Data and Image item's file is deleted; a value without a
            // colon is taken as relative to the report path, so img\a.png becomes <report
            // path>\img\a.png. The result list is then cleared and saved, the files in Data\CSV
            // are deleted, and every subfolder of the report path is removed recursively.
            if (DeleteResults.Checked)
            {
                string strR = FWAppObj.ShowMessage("All results will be deleted by continuing. Would you like to continue?", "Result", "OKCancel");
                if (strR == "Cancel")
                {
                    return;
                }

                //Delete all the result in memory and on hard drive

                if (ResultReport.AllResults.listResults != null)
                {
                    //Delete image and csv folder
                    if (ResultReport.AllResults != null)
                    {
                        if (ResultReport.AllResults.listResults != null)
                        {
                            foreach (ResultsContainer rc in ResultReport.AllResults.listResults)
                            {
                                foreach (ResultItem ri in rc.listResultItem)
                                {
                                    if (ri.ItemType == ReportItemType.Data ||
                                        ri.ItemType == ReportItemType.Image)
                                    {
                                        string strValue = ri.Value;
                                        if (strValue.Contains(":") == false)
                                            strValue = FWAppObj.GetAppReportPath() + "\\" + strValue;

                                        if (File.Exists(strValue))
                                        {
                                            File.Delete(strValue);
                                        }
                                    }
                                }
                            }

                            // Cleared and saved, so the run starts from an empty result set.
                            ResultReport.AllResults.listResults.Clear();
                            ResultReport.SaveResultsToXML();
                        }
                    }

                    if (Directory.Exists(FWAppObj.GetAppReportPath() + "\\Data\\CSV\\"))
                    {
                        string[] strFileName = Directory.GetFiles(FWAppObj.GetAppReportPath() + "\\Data\\CSV\\");
                        if (strFileName != null)
                        {
                            foreach (string s in strFileName)
                            {
                                File.Delete(s);
                            }
                        }
                    }

                    if (Directory.Exists(FWAppObj.GetAppReportPath()))
                    {
                        string[] strDirName = Directory.GetDirectories(FWAppObj.GetAppReportPath());
                        if (strDirName != null)
                        {
                            foreach (string s in strDirName)
                            {
                                Directory.Delete(s, true);
                            }
                        }
                    }
                }
            }

            // The run thread starts here; the new run dialog is created and registered right
            // after.
            RunThread = new Thread(new ThreadStart(RunTest_Thread));
            RunThread.Start();

            dlgRun = new DlgRunTestDialog();
            dlgRun.RunPanel = this;
            RunCommand.RunTestDialog = dlgRun;
            dlgRun.Show();

            // Test selection and configuration controls are disabled for the run, and EnableParent
            // undoes this. Errors are ignored.
            try
            {
                ((StdPanelTestSelection)FWAppObj.FWCurrentAppModule.mTestPanel).EnableUI(false);
                EnableConfigParent(false);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Refuses to run with an expired licence or from a distributed secondary. Otherwise it
        /// clears the app variables, selects a normal run and calls RunTest.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            // Uses reflection to check whether the module base type offers
            // GetFrameworkLicenses(string). If it does, neither its answer for the active module's
            // licence name nor the module's own licence may be expired; otherwise only the module
            // licence is checked.
            Type t = typeof(BaseBRIVATRAModule);
            var m = t.GetMethod("GetFrameworkLicenses", new Type[] { typeof(string) });

            if (m != null)
            {
                var lEmail = ((BaseBRIVATRAModule)FWAppObj.FWHost.ModuleManager.ActiveModule).GetFrameworkLicenses(FWAppObj.FWHost.ModuleManager.ActiveModule.AppLicenseName);
                if (lEmail == LicenseType.EXPIRED || FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.EXPIRED)
                {
                    FWAppObj.ShowMessage("License Expired. Current feature is not available", "App Error", "OK");
                    return;
                }
            }
            else
            {
                if (FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.EXPIRED)
                {
                    FWAppObj.ShowMessage("License Expired. Current feature is not available", "App Error", "OK");
                    return;
                }
            }

            // A secondary in a manual distributed setup cannot start a run from its own button.
            if (FWAppObj.ManualTestSequence && FWAppObj.EnableDistributedRun && FWAppObj.DistributedRole == "Secondary")
            {
                FWAppObj.ShowMessage("Test cannot be run from this App. It is configured as Secondary Process.", "Secondary", "OK");
            }
            else
            {
                // Variables are cleared and stress mode turned off before the run.
                FWAppObj.ClearVars();
                PVTStressTestPlan.IsRunStressTest = false;
                RunTest(sender, e);
            }
        }

        private void DeleteResults_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void RunTestPanel_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// In dock style the two run buttons follow the option panel's right edge with a 20-pixel
        /// gap; with the designer sizes, a panel at X 25 and 418 wide puts them at X 463. Their Y
        /// stays the same. Layout errors are ignored.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    btnRun.Location = new Point((custPanel1.Width + custPanel1.Location.X + 20), btnRun.Location.Y);
                    btnRunStressTests.Location = new Point((custPanel1.Width + custPanel1.Location.X + 20), btnRunStressTests.Location.Y);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private Button btnRunStressTests;

        /// <summary>
        /// Stress entry point: the same secondary-role guard, no licence check, and stress mode
        /// switched on before RunTest.
        /// </summary>
        private void btnRunStressTests_Click(object sender, EventArgs e)
        {
            if (FWAppObj.ManualTestSequence && FWAppObj.EnableDistributedRun && FWAppObj.DistributedRole == "Secondary")
            {
                FWAppObj.ShowMessage("Test cannot be run from this App. It is configured as Secondary Process.", "Secondary", "OK");
            }
            else
            {
                FWAppObj.ClearVars();
                PVTStressTestPlan.IsRunStressTest = true;
                RunTest(sender, e);
            }
        }

        /// <summary>
        /// Programmatic normal run: no licence or role check and no ClearVars. RunTest runs on the
        /// caller's thread.
        /// </summary>
        public void RunTest()
        {
            PVTStressTestPlan.IsRunStressTest = false;
            RunTest(null, null);
        }

        /// <summary>
        /// Programmatic stress run, with the same lack of checks as RunTest().
        /// </summary>
        public void RunStressTest()
        {
            PVTStressTestPlan.IsRunStressTest = true;
            RunTest(null, null);
        }

        /// <summary>
        /// Selects the run option from text. A value that starts with SKIP or REPLACE after
        /// trimming, in any letter case, checks that radio button; for example, " skip_existing"
        /// selects skip. Anything else leaves the current option.
        /// </summary>
        public void SetRunTestOption(string strOption)
        {
            if(strOption.ToUpper().Trim().StartsWith("SKIP"))
            {
                SkipTestIfResultExist.Checked = true;
            }
            else if (strOption.ToUpper().Trim().StartsWith("REPLACE"))
            {
                ReplaceIfResultExist.Checked = true;
            }
        }

        /// <summary>
        /// Disposes the designer container when present, then the base panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the Run and Run-with-PVT buttons sit beside a Run Option panel that
        /// holds the three radio buttons. Skip is checked by default and Delete is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRun = new System.Windows.Forms.Button();
            this.custPanel1 = new AppFrameWork.ControlObjects.CustPanel();
            this.ReplaceIfResultExist = new System.Windows.Forms.RadioButton();
            this.DeleteResults = new System.Windows.Forms.RadioButton();
            this.SkipTestIfResultExist = new System.Windows.Forms.RadioButton();
            this.btnRunStressTests = new System.Windows.Forms.Button();
            this.custPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(22, 222);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(320, 24);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // btnRun
            // 
            this.btnRun.BackColor = System.Drawing.Color.White;
            this.btnRun.Location = new System.Drawing.Point(543, 52);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(148, 38);
            this.btnRun.TabIndex = 0;
            this.btnRun.Text = "Run Tests";
            this.btnRun.UseVisualStyleBackColor = false;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // custPanel1
            // 
            this.custPanel1.BackColor = System.Drawing.Color.White;
            this.custPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.custPanel1.Controls.Add(this.ReplaceIfResultExist);
            this.custPanel1.Controls.Add(this.DeleteResults);
            this.custPanel1.Controls.Add(this.SkipTestIfResultExist);
            this.custPanel1.ForeTextColor = System.Drawing.Color.Black;
            this.custPanel1.iGradientSide = 2;
            this.custPanel1.Location = new System.Drawing.Point(25, 12);
            this.custPanel1.Name = "custPanel1";
            this.custPanel1.Size = new System.Drawing.Size(418, 130);
            this.custPanel1.TabIndex = 1;
            this.custPanel1.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.custPanel1.TitleBackGradientColor = System.Drawing.SystemColors.ButtonFace;
            this.custPanel1.TitleText = "Run Option";
            this.custPanel1.TitleTextAlign = false;
            // 
            // ReplaceIfResultExist
            // 
            this.ReplaceIfResultExist.AutoSize = true;
            this.ReplaceIfResultExist.Location = new System.Drawing.Point(25, 60);
            this.ReplaceIfResultExist.Name = "ReplaceIfResultExist";
            this.ReplaceIfResultExist.Size = new System.Drawing.Size(137, 17);
            this.ReplaceIfResultExist.TabIndex = 3;
            this.ReplaceIfResultExist.Text = "Replace If Result Exists";
            this.ReplaceIfResultExist.UseVisualStyleBackColor = true;
            // 
            // DeleteResults
            // 
            this.DeleteResults.AutoSize = true;
            this.DeleteResults.Location = new System.Drawing.Point(25, 91);
            this.DeleteResults.Name = "DeleteResults";
            this.DeleteResults.Size = new System.Drawing.Size(176, 17);
            this.DeleteResults.TabIndex = 2;
            this.DeleteResults.Text = "(Restart) Delete Existing Results";
            this.DeleteResults.UseVisualStyleBackColor = true;
            this.DeleteResults.Visible = false;
            this.DeleteResults.CheckedChanged += new System.EventHandler(this.DeleteResults_CheckedChanged);
            // 
            // SkipTestIfResultExist
            // 
            this.SkipTestIfResultExist.AutoSize = true;
            this.SkipTestIfResultExist.Checked = true;
            this.SkipTestIfResultExist.Location = new System.Drawing.Point(25, 34);
            this.SkipTestIfResultExist.Name = "SkipTestIfResultExist";
            this.SkipTestIfResultExist.Size = new System.Drawing.Size(142, 17);
            this.SkipTestIfResultExist.TabIndex = 1;
            this.SkipTestIfResultExist.TabStop = true;
            this.SkipTestIfResultExist.Text = "Skip Test If Result Exists";
            this.SkipTestIfResultExist.UseVisualStyleBackColor = true;
            // 
            // btnRunStressTests
            // 
            this.btnRunStressTests.BackColor = System.Drawing.Color.White;
            this.btnRunStressTests.Location = new System.Drawing.Point(543, 95);
            this.btnRunStressTests.Name = "btnRunStressTests";
            this.btnRunStressTests.Size = new System.Drawing.Size(148, 38);
            this.btnRunStressTests.TabIndex = 2;
            this.btnRunStressTests.Text = "Run Tests with PVT";
            this.btnRunStressTests.UseVisualStyleBackColor = false;
            this.btnRunStressTests.Click += new System.EventHandler(this.btnRunStressTests_Click);
            // 
            // RunTestPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Controls.Add(this.btnRunStressTests);
            this.Controls.Add(this.custPanel1);
            this.Controls.Add(this.btnRun);
            this.Name = "RunTestPanel";
            this.Size = new System.Drawing.Size(849, 203);
            this.Load += new System.EventHandler(this.RunTestPanel_Load);
            this.Controls.SetChildIndex(this.btnRun, 0);
            this.Controls.SetChildIndex(this.custPanel1, 0);
            this.Controls.SetChildIndex(this.btnRunStressTests, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            this.custPanel1.ResumeLayout(false);
            this.custPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
