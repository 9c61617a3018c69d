/*
 * Shows stored test results in a report panel: a main Result tab lists every tested entry of
 * ResultReport.AllResults, and a Stress Results tab is built at run time with one inner tab per
 * stress condition from ResultReport.StressTestResults. UpdateUI reloads both collections from XML
 * and calls UpdateResultList, which rebuilds the main list and then calls UpdateStressResultLists.
 * Each row is linked back to its ResultsContainer through ListViewControlItem, and the delete and
 * report handlers use that reference to turn selected rows into result objects. Deletions remove
 * the result's files on disk and its list entry, save the XML, and then refresh all panels with
 * bSelfUpdate set so this panel rebuilds from memory instead of reloading. The report
 * configuration is read by LoadTemplate, edited through the Configure dialog and written by
 * SavePanel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using AppFrameWork.ControlObjects;
using AppFrameWork.PVTModuleObj;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.TestListObj;
using DevComponents.DotNetBar;
using AppFrameWork.Properties;
using System.Text.RegularExpressions;

namespace AppFrameWork.ReportModuleObj
{
    /// <summary>
    /// Report panel of type REPORT; it keeps no result data of its own and reads and changes the
    /// static ResultReport collections, so whatever it deletes is gone for every other user of
    /// those collections too.
    /// </summary>
    public class ReportModulePanel : BaseBRIVATRAPanel, IAppPanel
    {
        #region Members

        /// <summary>
        /// Placeholder columns attached to listViewReport in InitializeComponent; UpdateResultList
        /// clears all columns before building its own, so these show only until the first rebuild.
        /// </summary>
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private Button btnGenerateReport;
        private Button btnDelete;
        private Button btnDeleteAll;
        /// <summary>
        /// Configure and Save are shown only in developer mode; DoUserMode hides them again.
        /// </summary>
        private Button btnConfigure;
        private Button btnSavePanel;

        /// <summary>
        /// Report configuration in use. It starts as a default instance, is replaced by
        /// LoadTemplate when a ReportConfig file exists, is edited in place by btnConfigure_Click
        /// and is written by SavePanel; LoadTemplate also publishes it as FWAppObj.ReportConfig.
        /// </summary>
        private ReportConfig ReportConfigObj = new ReportConfig();

        /// <summary>
        /// The fixed Result tab. Its Name "TabResult" is the value the delete, delete-all and
        /// report handlers compare against to decide that the main list is the one in view.
        /// </summary>
        private DevComponents.DotNetBar.TabItem TabResult;
        /// <summary>
        /// Outer tab strip holding the Result tab and, once stress results exist, a tab named
        /// "StressResults" that contains a nested tab control.
        /// </summary>
        public DevComponents.DotNetBar.TabControl TabResults;
        private TabControlPanel tabResultPanel;

        /// <summary>
        /// Fixed leading columns of every result list, paired by index with lResultHeaderSize; both
        /// lists must keep the same length because the column loops index the width list with the
        /// header count. The five widths add up to 550 pixels.
        /// </summary>
        private List<string> lResultHeader = new List<string>() { "No", "Test Name", "Result", "Limits", "Value" };
        private List<int> lResultHeaderSize = new List<int>() { 50, 200, 80, 100, 120 };
        /// <summary>
        /// Maps each test condition's ConditionTag to its column index as a string and is rebuilt
        /// every time a list's columns are built. The condition cells of each row are added by
        /// enumerating its keys, and its Count is compared with a result's number of condition
        /// variables. Two conditions with the same tag make Add throw.
        /// </summary>
        private Dictionary<string, string> lConditionFieldMap = new Dictionary<string, string>();
        /// <summary>
        /// Main result list on the Result tab; its rows come from ResultReport.AllResults.
        /// </summary>
        public DoubleBufferListView listViewReport;

        public bool NormalSort = true;

        /// <summary>
        /// Lock taken by oTabControl_SelectedTabChanged for the whole focus search.
        /// </summary>
        object oObject = new object();
        /// <summary>
        /// Lock held by btnDelete_Click for the whole delete and refresh.
        /// </summary>
        private object lockObject = new object();
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets the panel's identity, builds the controls, then empties the shared result lists and
        /// replaces the stress result container with a new empty one, so results held in memory are
        /// gone until UpdateUI loads them back from XML. The tab change handler is attached only
        /// after InitializeComponent because TabResults is created there.
        /// </summary>
        public ReportModulePanel()
        {
            AppPanelType = PanelType.REPORT;
            HostRef = null;
            DisplayName = "Report";
            PanelName = "REPORT";
            InitializeComponent();

            // Memory cleanup
            if (ResultReport.AllResults != null)
            {
                if (ResultReport.AllResults.listResults != null)
                {
                    ResultReport.AllResults.listResults.Clear();
                }
            }

            if (ResultReport.StressTestResults != null)
            {
                if (ResultReport.StressTestResults.listStressTestsResult != null)
                {
                    ResultReport.StressTestResults.listStressTestsResult.Clear();
                }
            }

            // A fresh container is assigned even when one already existed; the Clear above empties
            // the old list for any code still holding a reference to it.
            ResultReport.StressTestResults = new StressTestResults();
            this.TabResults.SelectedTabChanged += new DevComponents.DotNetBar.TabStrip.SelectedTabChangedEventHandler(oTabControl_SelectedTabChanged);
        }
        #endregion

        #region Developer mode
        /// <summary>
        /// Shows the Configure and Save buttons before the base class applies its own developer
        /// mode changes.
        /// </summary>
        public override void DoDeveloperMode()
        {
            btnSavePanel.Visible = true;
            btnConfigure.Visible = true;

            base.DoDeveloperMode();
        }
        #endregion

        #region UserModeLimitations
        /// <summary>
        /// Hides the Configure and Save buttons, so the report configuration can be neither edited
        /// nor saved from this panel in user mode.
        /// </summary>
        public override void DoUserMode()
        {
            btnSavePanel.Visible = false;
            btnConfigure.Visible = false;
            base.DoUserMode();
        }
        #endregion

        #region UpdateProperties
        /// <summary>
        /// The try block is empty, so this always returns true.
        /// </summary>
        bool IAppPanel.UpdateProperties()
        {
            bool bSuccess = true;
            try
            {

            }
            catch (System.Exception Ex)
            {
                bSuccess = false;
            }
            return bSuccess;
        }
        #endregion

        #region UpdateUI
        /// <summary>
        /// Set by the delete handlers while they ask the module to refresh all panels. While it is
        /// true, UpdateUI rebuilds the lists from the in-memory collections and skips reloading
        /// them from XML.
        /// </summary>
        bool bSelfUpdate = false;
        /// <summary>
        /// Hides the tab strip while the lists are rebuilt and shows it again afterwards. Outside a
        /// self update it loads the main and then the stress results from XML before rebuilding,
        /// and any exception there, including the AppFrameworkException raised by UpdateResultList,
        /// makes it return false. On the self update path exceptions from UpdateResultList pass out
        /// of this method.
        /// </summary>
        bool IAppPanel.UpdateUI()
        {
            bool bSuccess = true;

            TabResults.Visible = false;
            if (bSelfUpdate)
            {
                UpdateResultList();
                TabResults.Visible = true;
                return true;
            }

            try
            {
                // SuspendLayout is paired with ResumeLayout in the finally block, so layout
                // resumes even when loading fails.
                SuspendLayout();
                ResultReport.LoadResultsFromXML();
                ResultReport.LoadStressResultsFromXML();
                UpdateResultList();
            }
            catch (System.Exception Ex)
            {
                bSuccess = false;
            }
            finally
            {
                ResumeLayout();
            }
            TabResults.Visible = true;
            return bSuccess;
        }
        #endregion

        #region OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        #endregion

        #region PopulateStressResultList
        /// <summary>
        /// Rebuilds the Stress Results tab from ResultReport.StressTestResults. It finds the tab by
        /// its text or creates it, clears its panel and adds a new inner tab control with one tab
        /// per stress result, each holding an owner-drawn list laid out like the main list plus a
        /// filler column. Each inner tab's ItemData holds its StressTestResult and its icon shows
        /// whether any row failed. Entries whose condition lies outside the PVT plan are removed
        /// from the shared list after the loop.
        /// </summary>
        public void UpdateStressResultLists()
        {
            if (ResultReport.StressTestResults != null)
            {
                string stressTabName = "Stress Results";

                if (ResultReport.StressTestResults.listStressTestsResult != null)
                {
                    // With no stress results the method returns before touching the tabs, so an
                    // existing Stress Results tab keeps whatever it showed before.
                    if (ResultReport.StressTestResults.listStressTestsResult.Count == 0) return;
                    bool bExist = false;

                    TabControlPanel stressTabConPanel = null;
                    // The existing tab is found by its Text, while the delete handlers look for
                    // its Name "StressResults"; both are set together when the tab is created.
                    for (int n = 0; n < TabResults.Tabs.Count; n++)
                    {
                        if (TabResults.Tabs[n].Text == stressTabName)
                        {
                            bExist = true;
                            stressTabConPanel = (TabControlPanel)TabResults.Tabs[n].AttachedControl;
                            // An existing panel is resized to the current outer tab size, 5 pixels
                            // narrower and 20 pixels shorter.
                            stressTabConPanel.Size = new Size(TabResults.Width - 5, TabResults.Height - 20);
                            break;
                        }
                    }

                    if (!bExist)
                    {
                        TabItem newTabStress = TabResults.CreateTab(stressTabName);
                        newTabStress.Name = "StressResults";
                        newTabStress.Text = stressTabName;
                        stressTabConPanel = (TabControlPanel)newTabStress.AttachedControl;
                        stressTabConPanel.AutoScroll = true;
                    }

                    if (stressTabConPanel != null)
                    {
                        // All previous content, including the old inner tab control and its lists,
                        // is dropped, so every call rebuilds the stress view from scratch.
                        stressTabConPanel.Controls.Clear();
                    }
                    else
                    {
                        return;
                    }

                    // Inner tab control sized from the stress panel, 5 pixels narrower and 10
                    // shorter; it shares the selection handler with the outer tabs so switching
                    // inner tabs moves focus to that tab's list.
                    DevComponents.DotNetBar.TabControl subTabControl = new DevComponents.DotNetBar.TabControl();
                    subTabControl.BackColor = Color.White;
                    subTabControl.CanReorderTabs = true;
                    subTabControl.SelectedTabIndex = 0;
                    subTabControl.Style = DevComponents.DotNetBar.eTabStripStyle.SimulatedTheme;
                    subTabControl.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.MultiLine;
                    subTabControl.TabIndex = 16;
                    subTabControl.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
                    subTabControl.Size = new Size(stressTabConPanel.Size.Width - 5, stressTabConPanel.Size.Height - 10);
                    stressTabConPanel.Controls.Add(subTabControl);
                    subTabControl.Location = new Point(2, 0);
                    subTabControl.SelectedTabChanged += new DevComponents.DotNetBar.TabStrip.SelectedTabChangedEventHandler(oTabControl_SelectedTabChanged);

                    // Entries to drop are collected here and removed after the loop, because
                    // removing from listStressTestsResult while enumerating it with foreach would
                    // throw.
                    List<StressTestResult> removeLists = new List<StressTestResult>();
                    foreach (StressTestResult stressResult in ResultReport.StressTestResults.listStressTestsResult)
                    {
                        // Entries with no results get no tab and stay in the shared list.
                        if (stressResult.TestResult == null) continue;
                        if (stressResult.TestResult.listResults == null) continue;
                        if (stressResult.TestResult.listResults.Count == 0) continue;

                        // An entry without a PVT condition is skipped but kept; one whose
                        // condition iteration is outside the PVT plan is queued for removal and
                        // gets no tab.
                        if (stressResult.PVTCondition != null)
                        {
                            if (!PVTStressTestPlan.IsConditionIterWithinPVTPlan(stressResult.PVTCondition.lTestVars))
                            {
                                removeLists.Add(stressResult);
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }

                        // The tab text is the condition's ToString, and the Name replaces commas
                        // with double underscores and adds "_Item": a condition text "25C,3.3V"
                        // gives the name "25C__3.3V_Item". ItemData keeps the StressTestResult so
                        // DeleteSingleStressResult can find the entry behind the selected tab.
                        TabItem newTabInner = subTabControl.CreateTab(stressResult.PVTCondition.ToString());
                        newTabInner.Name = stressResult.PVTCondition.ToString().Replace(",", "__") + "_Item";
                        newTabInner.ItemData = stressResult;
                        TabControlPanel innerTabControlPanel = (TabControlPanel)newTabInner.AttachedControl;

                        // A plain ListView is used here; oTabControl_SelectedTabChanged and
                        // DeleteSingleStressResult find it by comparing GetType() with
                        // typeof(ListView) exactly, so a derived list type placed here would not
                        // be found.
                        ListView listStressViewReport = new ListView();
                        listStressViewReport.MultiSelect = true;
                        listStressViewReport.FullRowSelect = true;
                        listStressViewReport.View = System.Windows.Forms.View.Details;
                        innerTabControlPanel.Controls.Add(listStressViewReport);
                        innerTabControlPanel.Size = new Size(subTabControl.Size.Width - 5, subTabControl.Size.Height - 20);
                        listStressViewReport.Location = new Point(2, 0);
                        listStressViewReport.Size = new Size(innerTabControlPanel.Size.Width - 5, innerTabControlPanel.Size.Height - 5);
                        // Owner drawing uses the same handlers as the main list, so Result cells
                        // get the pass, fail or info-only image and headers get the same look.
                        listStressViewReport.OwnerDraw = true;
                        listStressViewReport.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewReport_DrawSubItem);
                        listStressViewReport.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewReport_DrawColumnHeader);

                        // The map is cleared and refilled for every inner tab; the condition
                        // columns come from the same container each time.
                        lConditionFieldMap.Clear();
                        int nColumnHeaderCtr = 0;
                        int nColumnWidthTotal = 0;
                        for (int i = 0; i < lResultHeader.Count; i++)
                        {
                            listStressViewReport.Columns.Add(lResultHeader[i], lResultHeaderSize[i]);
                            nColumnWidthTotal += lResultHeaderSize[i];
                            nColumnHeaderCtr++;
                        }

                        // One column per test condition, nine pixels wide per character of its
                        // description: a description of 11 characters gives a 99-pixel column.
                        // Each tag maps to the column index after the fixed ones, so with five
                        // fixed columns the first condition maps to "5".
                        for (int i = 0; i < FWAppObj.TestConditionContainer.lTestConditon.Count; i++)
                        {
                            int nSize = FWAppObj.TestConditionContainer.lTestConditon[i].Description.Length * 9;
                            listStressViewReport.Columns.Add(FWAppObj.TestConditionContainer.lTestConditon[i].Description, nSize);
                            nColumnWidthTotal += nSize;

                            lConditionFieldMap.Add(FWAppObj.TestConditionContainer.lTestConditon[i].ConditionTag, nColumnHeaderCtr.ToString());
                            nColumnHeaderCtr++;
                        }

                        // When the columns are narrower than the list, a blank filler column takes
                        // up the rest: a 900-pixel list with 700 pixels of columns gets a
                        // 200-pixel filler ahead of Completed Date.
                        if ((listStressViewReport.Size.Width - nColumnWidthTotal) > 0)
                        {
                            listStressViewReport.Columns.Add("", (listStressViewReport.Size.Width - nColumnWidthTotal));
                        }
                        listStressViewReport.Columns.Add("Completed Date", 100);

                        int itemCounter = 1;

                        if (stressResult.TestResult == null) continue;
                        if (stressResult.TestResult.listResults.Count == 0) continue;

                        // Once a Fail is seen the value stays 1; a Pass sets 2 only when no Fail
                        // came before, and rows that are neither leave it unchanged, so a tab
                        // without either keeps 0 and no icon.
                        int nFailcounter = 0; // 0 = none, 1 = fail, 2 = pass
                        foreach (ResultsContainer resultObj in stressResult.TestResult.listResults)
                        {
                            // Untested results get no row and do not advance the row number, so
                            // numbering stays continuous.
                            if (resultObj.Result == ResultValue.Untested) continue;

                            ListViewItem oneItem;
                            oneItem = new ListViewItem();
                            oneItem.Text = itemCounter.ToString();
                            // Needed so the colours set on each subitem are used instead of the
                            // item's own style.
                            oneItem.UseItemStyleForSubItems = false;
                            oneItem.SubItems.Add(resultObj.TestName);
                            // Every result other than Fail, not only Pass, gets a green Result
                            // cell.
                            Color textBgColor = Color.Green;
                            if (resultObj.Result == ResultValue.Fail)
                            {
                                textBgColor = Color.Red;
                                nFailcounter = 1;
                            }
                            else if (resultObj.Result == ResultValue.Pass)
                            {
                                if (nFailcounter != 1)
                                {
                                    nFailcounter = 2;
                                }
                            }
                            // The Result cell's text is the enum name; listViewReport_DrawSubItem
                            // replaces the texts PASS, FAIL and INFOONLY, in any letter case, with
                            // an image.
                            ListViewItem.ListViewSubItem MinMaxItem = new ListViewItem.ListViewSubItem();
                            MinMaxItem.BackColor = textBgColor;
                            MinMaxItem.ForeColor = Color.White;
                            MinMaxItem.Text = resultObj.Result.ToString();

                            oneItem.SubItems.Add(MinMaxItem);

                            ListViewItem.ListViewSubItem ValueItem = new ListViewItem.ListViewSubItem();
                            ValueItem.BackColor = Color.White;
                            ValueItem.ForeColor = Color.Black;

                            // The Limits column shows N/A for info-only results, the limit
                            // description for true/false limits that are not to be reported as
                            // true/false, and otherwise the limits' own text.
                            if (resultObj.IsInfoOnly)
                            {
                                ValueItem.Text = "N/A";
                            }
                            else
                            {
                                if ((resultObj.Limits.LimitType == LimitType.TrueFalse) && !resultObj.Limits.ReportTrueFalse)
                                {
                                    ValueItem.Text = resultObj.Limits.LimitDescription;
                                }
                                else
                                {
                                    ValueItem.Text = resultObj.Limits.ToString();
                                }
                            }
                            oneItem.SubItems.Add(ValueItem);

                            ListViewItem.ListViewSubItem TemperatureItem = new ListViewItem.ListViewSubItem();
                            TemperatureItem.BackColor = Color.White;
                            TemperatureItem.ForeColor = Color.Black;

                            // The Value column appends the unit, with a space only when the value
                            // string ends in a digit: "3.30" and "V" give "3.30 V", "OPEN" with no
                            // unit gives "OPEN", and the Trim drops the space when a numeric value
                            // has no unit, so "12" stays "12". The value string's last character
                            // is read, so it must not be empty.
                            Regex checkRegex = new Regex("[0-9]+");
                            TemperatureItem.Text = (resultObj.ReportValueString() + ((checkRegex.IsMatch(resultObj.ReportValueString()[resultObj.ReportValueString().Length - 1].ToString()) ? " " : "") + resultObj.Limits.Unit)).Trim();

                            oneItem.SubItems.Add(TemperatureItem);
                            // One cell per condition column. The cell is N/A when the result has
                            // no condition, is not conditional, or has a different number of
                            // condition variables than there are condition columns.
                            foreach (string sConditionTag in lConditionFieldMap.Keys)
                            {
                                bool bProceed = false;
                                if (resultObj.Condition == null)
                                {
                                    bProceed = true;
                                }

                                if (resultObj.Condition != null)
                                {
                                    if (resultObj.Condition.lTestVars.Count != lConditionFieldMap.Count)
                                    {
                                        bProceed = true;
                                    }

                                    if (!resultObj.IsConditional)
                                    {
                                        bProceed = true;
                                    }
                                }

                                if (bProceed)
                                {
                                    MinMaxItem = new ListViewItem.ListViewSubItem();
                                    MinMaxItem.BackColor = Color.White;
                                    MinMaxItem.ForeColor = Color.Black;
                                    MinMaxItem.Text = "N/A";
                                    oneItem.SubItems.Add(MinMaxItem);
                                }
                                else
                                {
                                    // Otherwise the variable whose ParentVar equals the column's
                                    // tag supplies the description; when the loop reaches the last
                                    // variable without a match, N/A is added so the row keeps one
                                    // cell per column.
                                    foreach (TestVar condVar in resultObj.Condition.lTestVars)
                                    {
                                        if (condVar.ParentVar == sConditionTag)
                                        {
                                            MinMaxItem = new ListViewItem.ListViewSubItem();
                                            MinMaxItem.BackColor = Color.White;
                                            MinMaxItem.ForeColor = Color.Black;
                                            MinMaxItem.Text = condVar.Description;
                                            oneItem.SubItems.Add(MinMaxItem);
                                            break;
                                        }
                                        else if (object.ReferenceEquals(condVar, resultObj.Condition.lTestVars.Last()))
                                        {
                                            MinMaxItem = new ListViewItem.ListViewSubItem();
                                            MinMaxItem.BackColor = Color.White;
                                            MinMaxItem.ForeColor = Color.Black;
                                            MinMaxItem.Text = "N/A";
                                            oneItem.SubItems.Add(MinMaxItem);
                                        }
                                    }
                                }
                            }

                            // Completed Date defaults to "-". The result item described as "test
                            // completed time", compared in lower case, supplies the value; when
                            // TryParseWithCulture can read it, it is shown as dd/MM/yyyy HH:mm:ss,
                            // otherwise as stored. SingleOrDefault throws when two items match,
                            // and the catch then adds "-".
                            String oTestCompletedTime = "-";
                            try
                            {
                                if (resultObj.listResultItem.Count > 0)
                                {
                                    ResultItem oTestCompleted = resultObj.listResultItem.Where(x => x.Description.ToLower() == "test completed time").SingleOrDefault();
                                    if (oTestCompleted != null)
                                    {
                                        oTestCompletedTime = oTestCompleted.Value;

                                        DateTime oDateTime;
                                        if (TryParseWithCulture(oTestCompletedTime, out oDateTime))
                                        {
                                            oTestCompletedTime = oDateTime.ToString("dd/MM/yyyy HH:mm:ss");
                                        }
                                    }
                                }
                                oneItem.SubItems.Add(oTestCompletedTime);
                            }
                            catch (Exception Exc)
                            {
                                oneItem.SubItems.Add(oTestCompletedTime);
                            }
                            // This reference is how the delete handlers map a selected row back to
                            // its result.
                            resultObj.ListViewControlItem = oneItem;
                            listStressViewReport.Items.Add(oneItem);
                            itemCounter++;
                        }

                        // The inner tab's icon shows fail, pass or nothing according to
                        // nFailcounter.
                        switch (nFailcounter)
                        {
                            case 0: newTabInner.Image = null; break;
                            case 1: newTabInner.Image = Resources.StressTestFail; break;
                            case 2: newTabInner.Image = Resources.StressTestPass; break;
                        }
                    }

                    for (int i = 0; i < removeLists.Count; i++)
                    {
                        ResultReport.StressTestResults.listStressTestsResult.Remove(removeLists[i]);
                    }
                }
            }
        }
        #endregion

        #region TabControlSelectedIndexChange
        /// <summary>
        /// Moves keyboard focus to the list inside the newly selected tab, under oObject. Each
        /// ListView that is a direct child of the selected tab's panel is focused; oListView is set
        /// from the panel itself cast to ListView, and the nested tab control search below runs
        /// only when that cast gives a list.
        /// </summary>
        private void oTabControl_SelectedTabChanged(object sender, TabStripTabChangedEventArgs e)
        {
            lock (oObject)
            {
                DevComponents.DotNetBar.TabControl oTabControl = (DevComponents.DotNetBar.TabControl)sender;
                ListView oListView = null;

                if (oTabControl.SelectedTab == null)
                {
                    return;
                }

                // The match is on the exact type, so the main list, a DoubleBufferListView, is not
                // focused here.
                for (int i = 0; i < oTabControl.SelectedTab.AttachedControl.Controls.Count; i++)
                {
                    if (oTabControl.SelectedTab.AttachedControl.Controls[i].GetType() == typeof(ListView))
                    {
                        oTabControl.SelectedTab.AttachedControl.Controls[i].Focus();
                        oListView = oTabControl.SelectedTab.AttachedControl as ListView;
                    }
                }

                if (oListView != null)
                {
                    if (oTabControl.SelectedTab == null)
                    {
                        return;
                    }

                    if (oTabControl.SelectedTab.AttachedControl == null)
                    {
                        return;
                    }

                    if (oTabControl.SelectedTab.AttachedControl.Controls == null)
                    {
                        return;
                    }

                    // Descends into an inner tab control on the selected panel, when there is one,
                    // and repeats the focus step on its selected tab.
                    for (int i = 0; i < oTabControl.SelectedTab.AttachedControl.Controls.Count; i++)
                    {
                        if (oTabControl.SelectedTab.AttachedControl.Controls[i].GetType() == typeof(DevComponents.DotNetBar.TabControl))
                        {
                            oTabControl = oTabControl.SelectedTab.AttachedControl.Controls[i] as DevComponents.DotNetBar.TabControl;
                        }
                    }

                    if (oTabControl == null)
                    {
                        return;
                    }

                    if (oTabControl.SelectedTab == null)
                    {
                        return;
                    }

                    if (oTabControl.SelectedTabIndex <= -1)
                    {
                        return;
                    }

                    for (int i = 0; i < oTabControl.SelectedTab.AttachedControl.Controls.Count; i++)
                    {
                        if (oTabControl.SelectedTab.AttachedControl.Controls[i].GetType() == typeof(ListView))
                        {
                            oTabControl.SelectedTab.AttachedControl.Controls[i].Focus();
                            oListView = oTabControl.SelectedTab.AttachedControl as ListView;
                        }
                    }
                }
            }
        }
        #endregion

        #region UpdateResultList
        /// <summary>
        /// Rebuilds the main result list from ResultReport.AllResults and then calls
        /// UpdateStressResultLists. Registered event handlers are told first, with the event name
        /// "OnUpdateResultList" and the results, and their exceptions are ignored. The list is
        /// sized from the current module's height and rebuilt with the fixed columns, one column
        /// per test condition and Completed Date. Any exception in the rebuild is rethrown as an
        /// AppFrameworkException carrying only the original message.
        /// </summary>
        public void UpdateResultList()
        {
            try
            {
                for (int i = 0; i < FWAppObj.listEvenHandler.Count; i++)
                {
                    FWAppObj.listEvenHandler[i].OnCustomEvent("OnUpdateResultList", ResultReport.AllResults);
                }
            }
            catch
            {

            }
            // Heights follow the module: a module height of 600 gives a 570-pixel tab strip and a
            // 520-pixel list.
            TabResults.Height = FWAppObj.FWCurrentAppModule.GetHeight() - 30;
            listViewReport.Size = new Size(listViewReport.Size.Width, FWAppObj.FWCurrentAppModule.GetHeight() - 80);

            try
            {
                try
                {
                    // In the docked frame style the heights come from the panel instead: a
                    // 500-pixel panel gives a 440-pixel tab strip and a 380-pixel list. Errors
                    // reading the frame style are ignored.
                    if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                    {
                        TabResults.Height = this.Height - 60;
                        listViewReport.Height = TabResults.Height - 60;
                    }
                }
                catch (Exception Ex)
                {

                }
                // Columns, rows and the condition map are cleared before rebuilding, which also
                // removes the placeholder columns and sample rows added in InitializeComponent.
                listViewReport.Columns.Clear();
                listViewReport.Items.Clear();
                lConditionFieldMap.Clear();
                int nColumnHeaderCtr = 0;
                int nColumnWidthTotal = 0;
                for (int i = 0; i < lResultHeader.Count; i++)
                {
                    listViewReport.Columns.Add(lResultHeader[i], lResultHeaderSize[i]);
                    nColumnWidthTotal += lResultHeaderSize[i];
                    nColumnHeaderCtr++;
                }

                // Same width rule and tag mapping as in the stress lists; the main list gets no
                // filler column, so Completed Date follows the last condition column.
                for (int i = 0; i < FWAppObj.TestConditionContainer.lTestConditon.Count; i++)
                {
                    int nSize = FWAppObj.TestConditionContainer.lTestConditon[i].Description.Length * 9;
                    listViewReport.Columns.Add(FWAppObj.TestConditionContainer.lTestConditon[i].Description, nSize);
                    nColumnWidthTotal += nSize;

                    lConditionFieldMap.Add(FWAppObj.TestConditionContainer.lTestConditon[i].ConditionTag, nColumnHeaderCtr.ToString());
                    nColumnHeaderCtr++;
                }

                listViewReport.Columns.Add("Completed Date", 100);

                // After this increment nColumnHeaderCtr equals the total column count: five fixed
                // columns, two conditions and Completed Date give 8.
                nColumnHeaderCtr++;
                int itemCounter = 1;

                if (ResultReport.AllResults != null)
                {
                    if (ResultReport.AllResults.listResults != null)
                    {
                        foreach (ResultsContainer resultObj in ResultReport.AllResults.listResults)
                        {
                            // Counts the cells added to the current row, the item's own text
                            // included, so the padding below can place Completed Date in the last
                            // column.
                            int nColumnSubItemCtr = 0;

                            // Untested results are skipped and do not use up a row number.
                            if (resultObj.Result != ResultValue.Untested)
                            {

                                ListViewItem oneItem;
                                oneItem = new ListViewItem();
                                oneItem.Text = itemCounter.ToString();
                                oneItem.UseItemStyleForSubItems = false;
                                nColumnSubItemCtr++;
                                oneItem.SubItems.Add(resultObj.TestName);
                                nColumnSubItemCtr++;
                                Color textBgColor = Color.Green;
                                if (resultObj.Result == ResultValue.Fail)
                                {
                                    textBgColor = Color.Red;
                                }

                                ListViewItem.ListViewSubItem MinMaxItem = new ListViewItem.ListViewSubItem();
                                MinMaxItem.BackColor = textBgColor;
                                MinMaxItem.ForeColor = Color.White;
                                MinMaxItem.Text = resultObj.Result.ToString();

                                oneItem.SubItems.Add(MinMaxItem);
                                nColumnSubItemCtr++;

                                ListViewItem.ListViewSubItem ValueItem = new ListViewItem.ListViewSubItem();
                                ValueItem.BackColor = Color.White;
                                ValueItem.ForeColor = Color.Black;
                                if (resultObj.IsInfoOnly)
                                {
                                    ValueItem.Text = "N/A";
                                }
                                else
                                {
                                    // If reading the limits throws, the Limits cell stays empty
                                    // and the row is still added.
                                    try
                                    {
                                        if ((resultObj.Limits.LimitType == LimitType.TrueFalse) && !resultObj.Limits.ReportTrueFalse)
                                        {
                                            ValueItem.Text = resultObj.Limits.LimitDescription;

                                        }
                                        else
                                        {
                                            ValueItem.Text = resultObj.Limits.ToString();
                                        }
                                    }
                                    catch (Exception ExS)
                                    {

                                    }
                                }
                                oneItem.SubItems.Add(ValueItem);
                                nColumnSubItemCtr++;
                                ListViewItem.ListViewSubItem TemperatureItem = new ListViewItem.ListViewSubItem();
                                TemperatureItem.BackColor = Color.White;
                                TemperatureItem.ForeColor = Color.Black;
                                // Same unit rule as in the stress lists, with the same need for a
                                // non-empty value string.
                                Regex checkRegex = new Regex("[0-9]+");
                                TemperatureItem.Text = (resultObj.ReportValueString() + ((checkRegex.IsMatch(resultObj.ReportValueString()[resultObj.ReportValueString().Length - 1].ToString()) ? " " : "") + resultObj.Limits.Unit)).Trim();

                                oneItem.SubItems.Add(TemperatureItem);
                                nColumnSubItemCtr++;
                                // Condition cells follow the stress list rules for N/A. Unlike
                                // there, a conditional result with no variable matching a column
                                // adds no cell for it; the padding before Completed Date then
                                // makes up the count.
                                foreach (string sConditionTag in lConditionFieldMap.Keys)
                                {
                                    bool bBlankField = false;
                                    if (resultObj.Condition == null)
                                    {
                                        bBlankField = true;
                                    }

                                    if (resultObj.Condition != null)
                                    {
                                        if (resultObj.Condition.lTestVars.Count != lConditionFieldMap.Count)
                                        {
                                            bBlankField = true;
                                        }

                                        if (!resultObj.IsConditional)
                                        {
                                            bBlankField = true;
                                        }
                                    }

                                    if (bBlankField)
                                    {
                                        MinMaxItem = new ListViewItem.ListViewSubItem();
                                        MinMaxItem.BackColor = Color.White;
                                        MinMaxItem.ForeColor = Color.Black;
                                        MinMaxItem.Text = "N/A";
                                        oneItem.SubItems.Add(MinMaxItem);
                                        nColumnSubItemCtr++;
                                    }
                                    else
                                    {
                                        foreach (TestVar condVar in resultObj.Condition.lTestVars)
                                        {
                                            if (condVar.ParentVar == sConditionTag)
                                            {
                                                MinMaxItem = new ListViewItem.ListViewSubItem();
                                                MinMaxItem.BackColor = Color.White;
                                                MinMaxItem.ForeColor = Color.Black;
                                                // The description comes from
                                                // FWAppObj.GetConditionVarDescription for the
                                                // variable, falling back to the variable's own
                                                // description when that call throws, and "Any" is
                                                // shown as N/A.
                                                String sDescription = condVar.Description;
                                                try
                                                {
                                                    sDescription = FWAppObj.GetConditionVarDescription(condVar.Variable);
                                                }
                                                catch (Exception ExP)
                                                {

                                                }
                                                if (sDescription == "Any")
                                                {
                                                    sDescription = "N/A";
                                                }
                                                MinMaxItem.Text = sDescription;
                                                oneItem.SubItems.Add(MinMaxItem);
                                                nColumnSubItemCtr++;
                                                break;
                                            }
                                        }
                                    }
                                }

                                String oTestCompletedTime = "-";
                                try
                                {
                                    if (resultObj.listResultItem.Count > 0)
                                    {
                                        ResultItem oTestCompleted = resultObj.listResultItem.Where(x => x.Description.ToLower() == "test completed time").SingleOrDefault();
                                        if (oTestCompleted != null)
                                        {
                                            oTestCompletedTime = oTestCompleted.Value;

                                            DateTime oDateTime;
                                            if (TryParseWithCulture(oTestCompletedTime, out oDateTime))
                                            {
                                                oTestCompletedTime = oDateTime.ToString("dd/MM/yyyy HH:mm:ss");
                                            }
                                        }
                                    }
                                    // Blank cells are added until one column is left, so Completed
                                    // Date always lands in the last column: with 8 columns and a
                                    // row of 6 cells, one blank is added and the date becomes the
                                    // eighth cell. The catch does the same padding with whatever
                                    // time value was reached.
                                    while (((nColumnHeaderCtr - nColumnSubItemCtr) > 1))
                                    {
                                        oneItem.SubItems.Add("");
                                        nColumnSubItemCtr++;
                                    }
                                    oneItem.SubItems.Add(oTestCompletedTime);
                                }
                                catch (Exception Exc)
                                {
                                    while (((nColumnHeaderCtr - nColumnSubItemCtr) > 1))
                                    {
                                        oneItem.SubItems.Add("");
                                        nColumnSubItemCtr++;
                                    }
                                    oneItem.SubItems.Add(oTestCompletedTime);
                                }

                                // Stores the row on the result so later deletes and report
                                // generation can map selected rows back to results.
                                resultObj.ListViewControlItem = oneItem;
                                listViewReport.Items.Add(oneItem);
                                itemCounter++;
                            }

                        }
                    }
                }
                // The stress view is rebuilt on every main list rebuild.
                UpdateStressResultLists();
            }
            catch (Exception ExUpdate)
            {
                throw new AppFrameworkException(ExUpdate.Message);
            }

        }
        #endregion

        /// <summary>
        /// Reads a completed time written in one of several regional formats. It tries general
        /// parsing with the zh-CN, zh-TW, ja-JP and zh-HK cultures in that order and returns on the
        /// first success; otherwise it swaps the listed markers for AM and PM, removes two further
        /// markers and tries the exact formats below with the invariant culture. If anything
        /// throws, such as a culture that cannot be created, plain invariant-culture parsing of the
        /// input decides the result.
        /// </summary>
        private bool TryParseWithCulture(string input, out DateTime result)
        {
            bool success;

            try
            {
                // The out value is set up front so it holds default(DateTime) on a path that
                // fails.
                result = default(DateTime);

                // Try parsing with Chinese (Simplified) culture
                if (DateTime.TryParse(input, new CultureInfo("zh-CN"), DateTimeStyles.None, out result))
                {
                    // The successful parse is repeated with the same culture, and that second
                    // call's outcome and value are what is returned.
                    success = DateTime.TryParse(input, new CultureInfo("zh-CN"), DateTimeStyles.None, out result);
                    return success;
                }

                // Try parsing with Chinese (Traditional) culture
                if (DateTime.TryParse(input, new CultureInfo("zh-TW"), DateTimeStyles.None, out result))
                {
                    success = DateTime.TryParse(input, new CultureInfo("zh-TW"), DateTimeStyles.None, out result);
                    return success;
                }

                // Try parsing with Japanese culture
                if (DateTime.TryParse(input, new CultureInfo("ja-JP"), DateTimeStyles.None, out result))
                {
                    success = DateTime.TryParse(input, new CultureInfo("ja-JP"), DateTimeStyles.None, out result);
                    return success;
                }

                // Try parsing with Chinese (Hong Kong SAR) culture
                if (DateTime.TryParse(input, new CultureInfo("zh-HK"), DateTimeStyles.None, out result))
                {
                    success = DateTime.TryParse(input, new CultureInfo("zh-HK"), DateTimeStyles.None, out result);
                    return success;
                }

                // Try parsing with custom Chinese format
                string[] dateFormatsChinese = new string[] {
                "dd/MM/yyyy hh:mm:ss.fff tt",
                "dd/MM/yyyy HH:mm:ss.fff tt",
                "MM/dd/yyyy hh:mm:ss.fff tt",
                "MM/dd/yyyy HH:mm:ss.fff tt",
                "dd/MM/yyyy hh:mm:ss",
                "dd/MM/yyyy HH:mm:ss",
                "MM/dd/yyyy hh:mm:ss",
                "MM/dd/yyyy HH:mm:ss",
                "dd/MM/yyyy hh:mm:ss tt",
                "dd/MM/yyyy HH:mm:ss tt",
                "MM/dd/yyyy hh:mm:ss tt",
                "MM/dd/yyyy HH:mm:ss tt",
                "dd-MM-yyyy hh:mm:ss.fff tt",
                "dd MMMM yyyy h:mm:ss tt",
                "dd MMMM yyyy hh:mm:ss tt",
                "dd MMMM yyyy H:mm:ss tt",
                "dd MMMM yyyy HH:mm:ss tt",
                "dd/MMMM/yyyy h:mm:ss tt",
                "dd/MMMM/yyyy hh:mm:ss tt",
                "dd/MMMM/yyyy H:mm:ss tt",
                "dd/MMMM/yyyy HH:mm:ss tt",
                "dd M月 yyyy HH:mm:ss tt",
                "dd M月 yyyy H:mm:ss tt",
                "dd M月 yyyy hh:mm:ss tt",
                "dd M月 yyyy h:mm:ss tt",
                "yyyy M月 dd HH:mm:ss tt",
                "yyyy M月 dd yyyy H:mm:ss tt",
                "yyyy M月 dd hh:mm:ss tt",
                "yyyy M月 dd h:mm:ss tt"
            };
                // Markers are normalised before exact parsing because, with the invariant culture,
                // the tt pattern accepts only its AM and PM designators.
                input = input.Replace("午前", "AM") // Morning
                         .Replace("午後", "PM") // Afternoon
                         .Replace("上午", "AM") // Morning
                         .Replace("下午", "PM") // Afternoon
                         .Replace("晚上", "PM") // Evening
                         .Replace("中午", "PM") // Noon
                         .Replace("年", "")
                         .Replace("日", "");

                // Formats are tried in array order and the first that matches the whole string
                // wins; DateTimeStyles.None allows no white space beyond what a format contains.
                success = DateTime.TryParseExact(input, dateFormatsChinese, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            }
            catch (Exception)
            {
                // Try parsing with standard invariant culture as a fallback
                success = DateTime.TryParse(input, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            }

            return success;
        }
        #region DeleteResult
        /// <summary>
        /// Deletes the rows selected in the main list. It acts only while the Result tab is
        /// selected, maps selected rows to results through ListViewControlItem, deletes each
        /// result's data and image files and its CSV file, calls the DeleteItem hook, removes the
        /// result from ResultReport.AllResults, then rebuilds the list and saves the results XML.
        /// </summary>
        private void DeleteSingleResult(object sender, EventArgs e)
        {

            TabItem oTabItem = TabResults.SelectedTab;
            if (oTabItem.Name != "TabResult")
            {
                return;
            }

            List<ListViewItem> listDeleteItem = new List<ListViewItem>();
            if (listViewReport.Items == null)
            {
                return;
            }

            if (listViewReport.Items.Count == 0)
            {
                return;
            }

            // Selected rows are collected before anything changes, so the row references stay
            // valid while results are removed.
            foreach (int nListViewUniqueID in listViewReport.SelectedIndices)
            {
                listDeleteItem.Add(listViewReport.Items[nListViewUniqueID]);
            }

            List<ResultsContainer> deleteResultObj = new List<ResultsContainer>();
            foreach (ResultsContainer oResultCtr in ResultReport.AllResults.listResults)
            {
                foreach (ListViewItem oListViewItem in listDeleteItem)
                {
                    if (oResultCtr.ListViewControlItem == oListViewItem)
                    {
                        deleteResultObj.Add(oResultCtr);
                    }
                }
            }

            foreach (ResultsContainer resultObj in deleteResultObj)
            {
                foreach (ResultItem item in resultObj.listResultItem)
                {
                    // Item values without a colon are taken as paths relative to the report
                    // folder, images under its Image subfolder: an image value "shot1.png" becomes
                    // the report path plus Image\shot1.png. Values with a colon are used as full
                    // paths, with each doubled backslash collapsed to one.
                    if (item.ItemType == ReportItemType.Data || item.ItemType == ReportItemType.Image)
                    {
                        string sValue = item.Value;
                        string sValueFullPath = sValue;
                        sValueFullPath = sValueFullPath.Replace("\\\\", "\\");

                        if (!sValue.Contains(":"))
                        {
                            if (item.ItemType == ReportItemType.Image)
                            {
                                sValueFullPath = (FWAppObj.GetAppReportPath() + "\\" + "Image" + "\\" + sValue);
                            }
                            else
                            {
                                sValueFullPath = (FWAppObj.GetAppReportPath() + "\\" + sValue);
                            }
                        }

                        if (File.Exists(sValueFullPath))
                        {
                            File.Delete(sValueFullPath);
                        }
                    }
                }

                // The CSV name is the test tag, prefixed for conditional results by the condition
                // text with commas turned into double underscores: condition "25C,3.3V" and tag
                // "T1" give Data\CSV\25C__3.3V_T1.csv under the report path.
                String TestTag = resultObj.TestTag;
                if (resultObj.IsConditional)
                {
                    if (resultObj.Condition != null)
                    {
                        if (resultObj.Condition.ToString() != "")
                        {
                            TestTag = resultObj.Condition.ToString().Replace(",", "__") + "_" + resultObj.TestTag;
                        }
                    }
                }

                String localCSVPath = FWAppObj.GetAppReportPath() + "\\" + "Data" + "\\" + "CSV" + "\\" + TestTag + ".csv";
                if (File.Exists(localCSVPath))
                {
                    File.Delete(localCSVPath);
                }

                // DeleteItem runs before the result leaves the list, so an override still finds it
                // in AllResults.
                if (resultObj != null)
                {
                    // method for sub classing
                    DeleteItem(resultObj);
                }

                ResultReport.AllResults.listResults.Remove(resultObj);
            }

            // Update result list.
            UpdateResultList();
            // The XML is saved after the rebuild, so the file on disk matches what the list now
            // shows.
            ResultReport.SaveResultsToXML();
        }
        #endregion

        /// <summary>
        /// Deletes the rows selected in the list of the selected inner stress tab. It acts only
        /// while the StressResults tab is selected, takes the StressTestResult from the inner tab's
        /// ItemData, deletes each selected result's files, CSV and entry as the main delete does,
        /// removes the rows from the list directly instead of rebuilding, and saves the stress
        /// results. When an entry has no results left, its inner tab and the entry itself are
        /// removed.
        /// </summary>
        private void DeleteSingleStressResult(object sender, EventArgs e)
        {
            if (TabResults.SelectedTabIndex < 0) return;
            TabItem oTabItem = TabResults.SelectedTab;
            if (oTabItem.Name != "StressResults") return;
            if (oTabItem.AttachedControl == null) return;

            TabItem oSelectedTabItem = null;
            DevComponents.DotNetBar.TabControl subTabControl = null;
            // If the panel held more than one tab control the last one found would be used;
            // UpdateStressResultLists puts exactly one there.
            for (int n = 0; n < oTabItem.AttachedControl.Controls.Count; n++)
            {
                if (oTabItem.AttachedControl.Controls[n].GetType() == typeof(DevComponents.DotNetBar.TabControl))
                {
                    subTabControl = (DevComponents.DotNetBar.TabControl)oTabItem.AttachedControl.Controls[n];
                    oSelectedTabItem = subTabControl.SelectedTab;
                }
            }

            if (oSelectedTabItem == null) return;
            if (subTabControl.SelectedTabIndex < 0) return;

            ListView listYieldResult = null;
            for (int n = 0; n < oSelectedTabItem.AttachedControl.Controls.Count; n++)
            {
                if (oSelectedTabItem.AttachedControl.Controls[n].GetType() == typeof(ListView))
                {
                    listYieldResult = (ListView)oSelectedTabItem.AttachedControl.Controls[n];
                    break;
                }
            }

            if (listYieldResult == null) return;

            List<ListViewItem> listDeleteItem = new List<ListViewItem>();
            if (listYieldResult.Items == null) return;
            if (listYieldResult.Items.Count == 0) return;

            foreach (int nListViewUniqueID in listYieldResult.SelectedIndices)
            {
                listDeleteItem.Add(listYieldResult.Items[nListViewUniqueID]);
            }

            List<ResultsContainer> deleteResultObj = new List<ResultsContainer>();
            StressTestResult stressTestResult = (StressTestResult)oSelectedTabItem.ItemData;
            if (stressTestResult == null) return;
            if (stressTestResult.TestResult == null) return;
            if (stressTestResult.TestResult.listResults == null) return;

            foreach (ResultsContainer oResultCtr in stressTestResult.TestResult.listResults)
            {
                foreach (ListViewItem oListViewItem in listDeleteItem)
                {
                    if (oResultCtr.ListViewControlItem == oListViewItem)
                    {
                        deleteResultObj.Add(oResultCtr);
                    }
                }
            }

            foreach (ResultsContainer resultObj in deleteResultObj)
            {
                foreach (ResultItem item in resultObj.listResultItem)
                {
                    // Unlike the main delete, relative values resolve straight under the report
                    // folder for both data and images, and doubled backslashes are left as they
                    // are.
                    if (item.ItemType == ReportItemType.Data || item.ItemType == ReportItemType.Image)
                    {
                        string sValue = item.Value;
                        if (!sValue.Contains(":"))
                        {
                            sValue = (FWAppObj.GetAppReportPath() + "\\" + sValue);
                        }

                        if (File.Exists(sValue))
                        {
                            File.Delete(sValue);
                        }
                    }
                }

                String TestTag = resultObj.TestTag;
                if (resultObj.IsConditional)
                {
                    if (resultObj.Condition != null)
                    {
                        if (resultObj.Condition.ToString() != "")
                        {
                            TestTag = resultObj.Condition.ToString().Replace(",", "__") + "_" + resultObj.TestTag;
                        }
                    }
                }

                String localCSVPath = FWAppObj.GetAppReportPath() + "\\" + "Data" + "\\" + "CSV" + "\\" + TestTag + ".csv";
                if (File.Exists(localCSVPath))
                {
                    File.Delete(localCSVPath);
                }

                if (resultObj != null)
                {
                    // method for sub classing
                    DeleteItem(resultObj);
                }

                stressTestResult.TestResult.listResults.Remove(resultObj);
            }

            // Rows are removed from the list directly, so row numbers in this tab keep their gaps
            // until the next rebuild.
            foreach (ListViewItem item in listDeleteItem)
            {
                listYieldResult.Items.Remove(item);
            }

            // When the last result is gone, the inner tab and its panel are removed and the entry
            // leaves the shared list, so the next rebuild does not recreate it.
            if (stressTestResult.TestResult.listResults.Count == 0)
            {
                oSelectedTabItem.AttachedControl.Controls.Clear();
                subTabControl.Tabs.Remove(oSelectedTabItem);

                oTabItem.AttachedControl.Controls.Remove(oSelectedTabItem.AttachedControl);
                ResultReport.StressTestResults.listStressTestsResult.Remove(stressTestResult);
            }
            ResultReport.SaveStressTestResults();
        }

        #region RecordDeleteEvent
        /// <summary>
        /// Handles Delete. It runs under lockObject, checks the license, disables both delete
        /// buttons, runs the main and the stress delete in turn and then refreshes all panels with
        /// bSelfUpdate set. Each delete routine returns early unless its own tab is selected, so
        /// only one of them acts, and exceptions from either are swallowed.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            lock (lockObject)
            {
                // Throw not licensed for app message.
                try
                {
                    // The license check looks up a public GetFrameworkLicenses(string) method on
                    // BaseBRIVATRAModule by reflection. When it exists, both the active module's
                    // framework license and its own License are checked for EXPIRED; otherwise
                    // only License is. Here any exception during the check ends the handler
                    // without deleting, whereas the report and delete-all handlers carry on.
                    Type appType = typeof(BaseBRIVATRAModule);
                    System.Reflection.MethodInfo mif = appType.GetMethod("GetFrameworkLicenses", new Type[] { typeof(String) });

                    if (mif != null)
                    {
                        LicenseType? licenseType = ((BaseBRIVATRAModule)FWAppObj.FWHost.ModuleManager.ActiveModule).GetFrameworkLicenses(FWAppObj.FWHost.ModuleManager.ActiveModule.AppLicenseName);
                        if ((licenseType != null && licenseType == LicenseType.EXPIRED) ||
                            FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.EXPIRED)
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
                }
                catch (Exception ext)
                {
                    return;
                }

                // Both delete buttons stay disabled until the refresh has finished.
                btnDelete.Enabled = false;
                btnDeleteAll.Enabled = false;

                try
                {
                    SuspendLayout();
                    try
                    {
                        DeleteSingleResult(sender, e);
                    }
                    catch (Exception Exc)
                    {

                    }

                    try
                    {
                        DeleteSingleStressResult(sender, e);
                    }
                    catch (Exception Exc)
                    {

                    }
                }
                finally
                {
                    try
                    {
                        // bSelfUpdate makes UpdateUI rebuild from memory during UpdateAllPanels,
                        // and the inner finally clears it even when the refresh throws. The lists
                        // are then rebuilt again directly, with errors there ignored.
                        bSelfUpdate = true;
                        ((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).UpdateAllPanels(this);
                        try
                        {
                            UpdateResultList();
                            UpdateStressResultLists();
                        }
                        catch (Exception EEx)
                        {

                        }
                        ResumeLayout();
                    }
                    finally
                    {
                        bSelfUpdate = false;
                    }
                }
                btnDelete.Enabled = true;
                btnDeleteAll.Enabled = true;
            }
        }
        #endregion

        #region Lis
        private void listViewReport_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        #endregion


        #region ListView_DrawSubItem
        /// <summary>
        /// Draws an image over any cell whose text is PASS, FAIL or INFOONLY in any letter case,
        /// stretched to the cell bounds, and leaves all other cells to default drawing. The test is
        /// on text only, so a cell in any column holding one of these texts is drawn as the image.
        /// </summary>
        private void listViewReport_DrawSubItem(object sender, System.Windows.Forms.DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            if (e.SubItem.Text.ToUpper() == "PASS")
            {
                e.DrawDefault = false;
                e.Graphics.DrawImage(Properties.Resources.Pass, e.SubItem.Bounds);
            }
            else if (e.SubItem.Text.ToUpper() == "FAIL")
            {
                e.DrawDefault = false;
                e.Graphics.DrawImage(Properties.Resources.Fail, e.SubItem.Bounds);
            }
            else if (e.SubItem.Text.ToUpper() == "INFOONLY")
            {
                e.DrawDefault = false;
                e.Graphics.DrawImage(Properties.Resources.InfoOnly, e.SubItem.Bounds);
            }
            else
            {
                e.DrawDefault = true;
            }
        }
        #endregion

        #region ListView_DrawColumnHeader
        /// <summary>
        /// Draws each header as a gray rectangle overlaid by a white one two pixels shorter, which
        /// leaves a two-pixel gray line along the bottom: a 24-pixel header gets 22 white pixels.
        /// The header text is drawn in bold in the panel's font at the top-left corner.
        /// </summary>
        private void listViewReport_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = false;
            Rectangle recHeader = e.Bounds;
            e.Graphics.FillRectangles(new SolidBrush(Color.Gray), new Rectangle[] { recHeader });
            SolidBrush fillBrush = new SolidBrush(Color.White);
            Rectangle recHeaderFill = recHeader;
            recHeaderFill.Height = e.Bounds.Height - 2;
            e.Graphics.FillRectangles(fillBrush, new Rectangle[] { recHeaderFill });
            SolidBrush brush = new SolidBrush(Color.Black);
            e.Graphics.DrawString(e.Header.Text, new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold), brush, new Point(e.Bounds.X, e.Bounds.Y));
            brush.Dispose();
            fillBrush.Dispose();
        }
        #endregion

        #region RecordGenerateReportEvent
        /// <summary>
        /// Handles Generate Report. After the license check, where errors are ignored, it acts only
        /// while the Result tab is selected. With rows selected the user picks Yes for a report on
        /// those rows, No for all results or Cancel to stop; with nothing selected all results are
        /// reported. The wait cursor is shown during generation and restored in finally, and
        /// failures are rethrown as AppFrameworkException with the original message.
        /// </summary>
        private void btnGenerateReport_Click(object sender, EventArgs e)
        {
            // Throw not licensed for app message.
            try
            {
                Type appType = typeof(BaseBRIVATRAModule);
                System.Reflection.MethodInfo mif = appType.GetMethod("GetFrameworkLicenses", new Type[] { typeof(String) });

                if (mif != null)
                {
                    LicenseType? licenseType = ((BaseBRIVATRAModule)FWAppObj.FWHost.ModuleManager.ActiveModule).GetFrameworkLicenses(FWAppObj.FWHost.ModuleManager.ActiveModule.AppLicenseName);
                    if ((licenseType != null && licenseType == LicenseType.EXPIRED) ||
                        FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.EXPIRED)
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
            }
            catch (Exception ext)
            {
            }

            #region HideStressTest
            TabItem oTabItem = TabResults.SelectedTab;
            if (oTabItem.Name != "TabResult")
            {
                return;
            }
            #endregion HideStressTest

            List<ListViewItem> listTestValidationItem = new List<ListViewItem>();

            if (listViewReport.Items != null &&
               listViewReport.Items.Count > 0 &&
               listViewReport.SelectedIndices.Count > 0)
            {
                // ask user if user wantt to generate report for all entry
                String userresponse = FWAppObj.ShowMessage("You have selected individual tests.\nClick Yes to generate report on selected test, No to generate all tests. or Cancel", "Generate Report", "YesNoCancel");
                if (userresponse == "Yes")
                {
                    Cursor cursor = Cursor.Current;
                    this.Cursor = Cursors.WaitCursor;
                    try
                    {
                        foreach (int nListViewUniqueID in listViewReport.SelectedIndices)
                        {
                            listTestValidationItem.Add(listViewReport.Items[nListViewUniqueID]);
                        }

                        // Results are collected in AllResults order, not selection order, by
                        // matching each result's stored row against the selected rows.
                        List<ResultsContainer> selectedResultObj = new List<ResultsContainer>();
                        foreach (ResultsContainer oResultCtr in ResultReport.AllResults.listResults)
                        {
                            foreach (ListViewItem oListViewItem in listTestValidationItem)
                            {
                                if (oResultCtr.ListViewControlItem == oListViewItem)
                                {
                                    selectedResultObj.Add(oResultCtr);
                                }
                            }
                        }

                        FWAppObj.FWCurrentAppModule.GenerateSelectedTestReport(selectedResultObj);
                    }
                    catch (System.Exception Ex)
                    {
                        throw new AppFrameworkException(Ex.Message);
                    }
                    finally
                    {
                        this.Cursor = cursor;
                    }
                }
                else
                if (userresponse == "No")
                {
                    Cursor cursor = Cursor.Current;
                    this.Cursor = Cursors.WaitCursor;
                    try
                    {
                        FWAppObj.FWCurrentAppModule.GenerateReport();
                    }
                    catch (System.Exception Ex)
                    {
                        throw new AppFrameworkException(Ex.Message);
                    }
                    finally
                    {
                        this.Cursor = cursor;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                Cursor cursor = Cursor.Current;
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    FWAppObj.FWCurrentAppModule.GenerateReport();
                }
                catch (System.Exception Ex)
                {
                    throw new AppFrameworkException(Ex.Message);
                }
                finally
                {
                    this.Cursor = cursor;
                }
            }
            
        }
        #endregion

        #region ReportModulePanel_Load
        private void ReportModulePanel_Load(object sender, EventArgs e)
        {

        }
        #endregion

        #region OnGotFocus
        protected override void OnGotFocus(EventArgs e)
        {
        }
        #endregion

        #region users specific polymorphism

        /// <summary>
        /// Override to clean up extra data for a deleted result. It is called once per deleted
        /// result, after its files and CSV are deleted and before it is removed from its list.
        /// </summary>
        protected virtual void DeleteItem(ResultsContainer reportObj)
        {

        }

        #endregion

        #region Delete Stress Result
        /// <summary>
        /// Deletes every stress result: each result item's data and image files, with values
        /// without a colon resolved under the report folder, then the entries, then the
        /// StressResults tab and its panel, and finally saves the stress results. Nothing is done
        /// when the container itself is null; the save still runs when only its list is null.
        /// </summary>
        protected virtual void DeleteStressResults()
        {
            if (ResultReport.StressTestResults != null)
            {
                if (ResultReport.StressTestResults.listStressTestsResult != null)
                {
                    foreach (StressTestResult item in ResultReport.StressTestResults.listStressTestsResult)
                    {
                        if (item != null)
                        {
                            if (item.TestResult != null)
                            {
                                if (item.TestResult.listResults != null)
                                {
                                    foreach (ResultsContainer oResult in item.TestResult.listResults)
                                    {
                                        foreach (ResultItem reportItem in oResult.listResultItem)
                                        {
                                            if (reportItem.ItemType == ReportItemType.Data ||
                                                reportItem.ItemType == ReportItemType.Image)
                                            {
                                                string sValue = reportItem.Value;
                                                if (!sValue.Contains(":"))
                                                {
                                                    sValue = (FWAppObj.GetAppReportPath() + "\\" + sValue);
                                                }

                                                if (File.Exists(sValue))
                                                {
                                                    File.Delete(sValue);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    ResultReport.StressTestResults.listStressTestsResult.Clear();

                    // The tab is found by its Name; its controls are cleared and its panel taken
                    // off the outer tab control, so a later rebuild creates a new one.
                    for (int i = 0; i < TabResults.Tabs.Count; i++)
                    {
                        if (TabResults.Tabs[i].Name == "StressResults")
                        {
                            TabItem newTabStress = TabResults.Tabs[i];
                            TabResults.Tabs.Remove(newTabStress);
                            newTabStress.AttachedControl.Controls.Clear();
                            TabResults.Controls.Remove(newTabStress.AttachedControl);
                            break;
                        }
                    }
                }
                ResultReport.SaveStressTestResults();
            }
        }
        #endregion

        #region DeleteResult
        /// <summary>
        /// Deletes all main results: each result item's data and image files, then the entries,
        /// saving the now empty results XML. It then deletes every file in the report folder's
        /// Data\CSV folder, clears listViewReport and deletes every subdirectory of the report
        /// folder recursively, whatever results its files belong to. Files directly in the report
        /// folder are not touched by that last step.
        /// </summary>
        protected virtual void DeleteResults()
        {
            // Memory cleanup
            if (ResultReport.AllResults != null)
            {
                if (ResultReport.AllResults.listResults != null)
                {
                    foreach (ResultsContainer oResultCtr in ResultReport.AllResults.listResults)
                    {
                        foreach (ResultItem item in oResultCtr.listResultItem)
                        {
                            if (item.ItemType == ReportItemType.Data ||
                                item.ItemType == ReportItemType.Image)
                            {
                                string sValue = item.Value;
                                if (!sValue.Contains(":"))
                                {
                                    sValue = (FWAppObj.GetAppReportPath() + "\\" + sValue);
                                }

                                if (File.Exists(sValue))
                                {
                                    File.Delete(sValue);
                                }
                            }
                        }
                    }

                    ResultReport.AllResults.listResults.Clear();
                    ResultReport.SaveResultsToXML();
                }
            }

            //Delete all CSV in folder here
            String localCSVPath = FWAppObj.GetAppReportPath() + "\\" + "Data" + "\\" + "CSV" + "\\";
            if (System.IO.Directory.Exists(localCSVPath))
            {
                String[] csvFile = System.IO.Directory.GetFiles(localCSVPath);
                if (csvFile != null)
                {
                    foreach (String eachFile in csvFile)
                    {
                        System.IO.File.Delete(eachFile);
                    }
                }
            }

            // Clear removes columns as well as rows; the next UpdateResultList recreates them.
            listViewReport.Clear();

            // Memory cleanup in folder
            if (System.IO.Directory.Exists(FWAppObj.GetAppReportPath()))
            {
                String[] sFolders = System.IO.Directory.GetDirectories(FWAppObj.GetAppReportPath());
                if (sFolders != null)
                {
                    foreach (String folder in sFolders)
                    {
                        System.IO.Directory.Delete(folder, true);
                    }
                }
            }
        }
        #endregion

        #region Delete All Record
        /// <summary>
        /// Handles Delete All. After the license check, where errors are ignored, both delete
        /// buttons are disabled and the selected tab's Name picks which set to delete after a
        /// Yes/No confirmation: TabResult for main results, StressResults for stress results. All
        /// panels are then refreshed with bSelfUpdate set, and the buttons are enabled again in
        /// finally.
        /// </summary>
        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            // Throw not licensed for app message.
            try
            {
                Type appType = typeof(BaseBRIVATRAModule);
                System.Reflection.MethodInfo mif = appType.GetMethod("GetFrameworkLicenses", new Type[] { typeof(String) });

                if (mif != null)
                {
                    LicenseType? licenseType = ((BaseBRIVATRAModule)FWAppObj.FWHost.ModuleManager.ActiveModule).GetFrameworkLicenses(FWAppObj.FWHost.ModuleManager.ActiveModule.AppLicenseName);
                    if ((licenseType != null && licenseType == LicenseType.EXPIRED) ||
                        FWAppObj.FWHost.ModuleManager.ActiveModule.License == LicenseType.EXPIRED)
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
            }
            catch (Exception ext)
            {

            }

            {
                btnDelete.Enabled = false;
                btnDeleteAll.Enabled = false;
                if (TabResults.SelectedTab.Name == "TabResult")
                {
                    #region delete all test result
                    if (FWAppObj.ShowMessage("Would you like to delete all test results?\nClick Yes to continue, No to cancel.", "Result", "YesNo") == "Yes")
                    {
                        DeleteResults();
                    }
                    #endregion

                }
                else
                {
                    #region delete all stress result
                    if (TabResults.SelectedTab.Name == "StressResults")
                    {
                        if (FWAppObj.ShowMessage("Would you like to delete all stress test results?\nClick Yes to continue, No to cancel.", "Result", "YesNo") == "Yes")
                        {
                            DeleteStressResults();
                        }
                    }
                    #endregion
                }

            }
            bSelfUpdate = true;
            try
            {
                ((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).UpdateAllPanels(this);
            }
            finally
            {
                bSelfUpdate = false;
                btnDelete.Enabled = true;
                btnDeleteAll.Enabled = true;
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Loads the report configuration before the base initialisation runs. The method is
        /// declared without override, so only calls made through a ReportModulePanel reference
        /// reach it.
        /// </summary>
        public bool Initiaize(Host FWHost)
        {
            LoadTemplate();

            return base.Initiaize(FWHost);
        }
        #endregion

        #region LoadTemplate
        /// <summary>
        /// Reads the report configuration when either file exists and publishes it as
        /// FWAppObj.ReportConfig; with neither file the current object is published. A
        /// configuration whose EncodeKey equals SuperDeveloperID, as SavePanel writes on a
        /// developer machine, switches the panel to user mode on any machine whose developer hash
        /// key differs.
        /// </summary>
        public void LoadTemplate()
        {
            // Either the plain or the BRIVATRACrypt file enables loading. The plain path is the one
            // passed to DeSerialize.
            if (File.Exists(FWAppObj.GetAppConfigPath() + "\\" + "ReportConfig.xml") ||
                File.Exists(FWAppObj.GetAppConfigPath() + "\\" + "ReportConfig.xml.BRIVATRACrypt"))
            {
                XmlEncription xmlEncObj = new XmlEncription();
                // The cast uses as, so a file that does not deserialize to a ReportConfig leaves
                // ReportConfigObj null.
                ReportConfigObj = xmlEncObj.DeSerialize(FWAppObj.GetAppConfigPath() + "\\" + "ReportConfig.xml", typeof(ReportConfig)) as ReportConfig;
            }
            FWAppObj.ReportConfig = ReportConfigObj;

            if (FWAppObj.ReportConfig.EncodeKey == SuperDeveloperID)
            {
                String tmpDevID;
                tmpDevID = GetDeveloperHashKey();
                if (tmpDevID != SuperDeveloperID)
                {
                    this.DoUserMode(); // user mode
                }
            }
        }
        #endregion

        #region SavePanel
        /// <summary>
        /// Writes ReportConfigObj to ReportConfig.xml through XmlEncription. On a machine whose
        /// developer hash key equals SuperDeveloperID the object's EncodeKey is set to that ID
        /// first, which LoadTemplate later uses to switch other machines to user mode.
        /// </summary>
        public override void SavePanel()
        {
            XmlEncription xmlEncObj = new XmlEncription();
            if (ReportConfigObj != null)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    ReportConfigObj.EncodeKey = SuperDeveloperID;
                }
            }
            xmlEncObj.Serialize(ReportConfigObj, FWAppObj.GetAppConfigPath() + "\\" + "ReportConfig.xml");
        }
        #endregion

        #region RecordConfigureEvent
        /// <summary>
        /// Opens the configuration dialog filled from the current configuration and, on OK, copies
        /// the dialog's values back, creating the object first if it is null. The change stays in
        /// memory until SavePanel writes it.
        /// </summary>
        private void btnConfigure_Click(object sender, EventArgs e)
        {
            ReportConfigurationDlg configurationDlg = new ReportConfigurationDlg();
            if (ReportConfigObj != null)
            {
                configurationDlg.DownloadInfo(ReportConfigObj);
            }

            if (configurationDlg.ShowDialog() == DialogResult.OK)
            {
                if (ReportConfigObj == null)
                {
                    ReportConfigObj = new ReportConfig();
                }
                configurationDlg.UploadInfo(ref ReportConfigObj);
            }
        }
        #endregion

        #region RecordSavePanelEvent
        /// <summary>
        /// Saves the configuration; the button is visible only in developer mode.
        /// </summary>
        private void btnSavePanel_Click(object sender, EventArgs e)
        {
            SavePanel();
        }
        #endregion

        #region Image Validation
        /// <summary>
        /// Deletes every main-list row that has a cell whose text equals WhichCondition exactly,
        /// with the same file, CSV, hook and list steps as DeleteSingleResult, then rebuilds the
        /// list and saves the results XML. It acts only while the Result tab is selected.
        /// </summary>
        private void DeleteConditionedItem(String WhichCondition)
        {
            TabItem oTabItem = TabResults.SelectedTab;
            if (oTabItem.Name != "TabResult")
            {
                return;
            }

            List<ListViewItem> listDeleteItem = new List<ListViewItem>();
            if (listViewReport.Items == null)
            {
                return;
            }

            if (listViewReport.Items.Count == 0)
            {
                return;
            }

            // Every cell is compared, including row number, test name, result and date, so a value
            // that also appears in another column matches too.
            foreach (ListViewItem oViewItem in listViewReport.Items)
            {
                foreach (ListViewItem.ListViewSubItem subItem in oViewItem.SubItems)
                {
                    if (subItem.Text == WhichCondition)
                    {
                        listDeleteItem.Add(oViewItem);
                    }
                }
            }

            List<ResultsContainer> deleteResultObj = new List<ResultsContainer>();
            foreach (ResultsContainer oResultCtr in ResultReport.AllResults.listResults)
            {
                foreach (ListViewItem oListViewItem in listDeleteItem)
                {
                    if (oResultCtr.ListViewControlItem == oListViewItem)
                    {
                        deleteResultObj.Add(oResultCtr);
                    }
                }
            }

            foreach (ResultsContainer resultObj in deleteResultObj)
            {
                foreach (ResultItem item in resultObj.listResultItem)
                {
                    if (item.ItemType == ReportItemType.Data || item.ItemType == ReportItemType.Image)
                    {
                        string sValue = item.Value;
                        string sValueFullPath = sValue;
                        sValueFullPath = sValueFullPath.Replace("\\\\", "\\");

                        if (!sValue.Contains(":"))
                        {
                            if (item.ItemType == ReportItemType.Image)
                            {
                                sValueFullPath = (FWAppObj.GetAppReportPath() + "\\" + "Image" + "\\" + sValue);
                            }
                            else
                            {
                                sValueFullPath = (FWAppObj.GetAppReportPath() + "\\" + sValue);
                            }
                        }

                        if (File.Exists(sValueFullPath))
                        {
                            File.Delete(sValueFullPath);
                        }
                    }
                }


                String TestTag = resultObj.TestTag;
                if (resultObj.IsConditional)
                {
                    if (resultObj.Condition != null)
                    {
                        if (resultObj.Condition.ToString() != "")
                        {
                            TestTag = resultObj.Condition.ToString().Replace(",", "__") + "_" + resultObj.TestTag;
                        }
                    }
                }

                String localCSVPath = FWAppObj.GetAppReportPath() + "\\" + "Data" + "\\" + "CSV" + "\\" + TestTag + ".csv";
                if (File.Exists(localCSVPath))
                {
                    File.Delete(localCSVPath);
                }

                if (resultObj != null)
                {
                    //method for sub classing
                    DeleteItem(resultObj);
                }

                ResultReport.AllResults.listResults.Remove(resultObj);
            }

            // Update result list.
            UpdateResultList();

            ResultReport.SaveResultsToXML();
        }
        #endregion

        private void ReportModulePanel_Resize(object sender, EventArgs e)
        {

        }

        #region OnResize
        /// <summary>
        /// In the docked frame style the panel fills its parent's client area and lays out its
        /// children: with a 1000-pixel wide panel and 144-pixel buttons, the tab strip is 816
        /// pixels wide, the list 766, and the button column starts at 836, with Configure placed 10
        /// pixels right of Save. Errors here, for example from a missing parent, are ignored and
        /// base.OnResize still runs.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            try
            {

                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    tabResultPanel.AutoScroll = false;
                    this.Size = this.Parent.ClientRectangle.Size;
                    TabResults.Size = new Size(this.Width - 40 - btnDelete.Width, this.Height - 60);
                    listViewReport.Size = new Size(TabResults.Width - 50, TabResults.Height - 100);

                    int isWidth = this.Width - btnDelete.Width - 20;
                    btnDelete.Left = isWidth;
                    btnDeleteAll.Left = isWidth;
                    btnGenerateReport.Left = isWidth;

                    btnSavePanel.Left = isWidth;
                    btnConfigure.Left = isWidth + btnSavePanel.Width + 10;
                }
            }
            catch (Exception Ex)
            {

            }
            base.OnResize(e);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the component container when disposing, then lets the base class release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Creates and lays out the child controls. listViewReport starts with three placeholder
        /// columns and three sample rows that UpdateResultList clears; the buttons sit in a column
        /// to the right of the tab strip, and the Result tab's panel fills the strip and holds
        /// listViewReport. Because SetChildIndex with 0 is called for each control in turn, the
        /// last one, checkBoxIncludePanel, ends up at the front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] { "frfr", "frfrfr" }, -1);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("frfr");
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("frfr");
            this.listViewReport = new AppFrameWork.ControlObjects.DoubleBufferListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.btnGenerateReport = new System.Windows.Forms.Button();
            this.btnSavePanel = new System.Windows.Forms.Button();
            this.TabResults = new DevComponents.DotNetBar.TabControl();
            this.tabResultPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.TabResult = new DevComponents.DotNetBar.TabItem(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.TabResults)).BeginInit();
            this.TabResults.SuspendLayout();
            this.tabResultPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(22, 222);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(320, 24);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // listViewReport
            // 
            this.listViewReport.BackColor = System.Drawing.Color.White;
            this.listViewReport.BackgroundImageTiled = true;
            this.listViewReport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewReport.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listViewReport.FullRowSelect = true;
            this.listViewReport.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3});
            this.listViewReport.Location = new System.Drawing.Point(26, 8);
            this.listViewReport.Name = "listViewReport";
            this.listViewReport.OwnerDraw = true;
            this.listViewReport.Size = new System.Drawing.Size(627, 160);
            this.listViewReport.TabIndex = 0;
            this.listViewReport.UseCompatibleStateImageBehavior = false;
            this.listViewReport.View = System.Windows.Forms.View.Details;
            this.listViewReport.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewReport_DrawColumnHeader);
            this.listViewReport.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewReport_DrawSubItem);
            this.listViewReport.SelectedIndexChanged += new System.EventHandler(this.listViewReport_SelectedIndexChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.White;
            this.btnDelete.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnDelete.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnDelete.Image = global::AppFrameWork.Properties.Resources.DeleteReport;
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new System.Drawing.Point(682, 50);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(144, 37);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.BackColor = System.Drawing.Color.White;
            this.btnDeleteAll.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnDeleteAll.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnDeleteAll.Image = global::AppFrameWork.Properties.Resources.DeleteAllReport;
            this.btnDeleteAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteAll.Location = new System.Drawing.Point(682, 86);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(144, 37);
            this.btnDeleteAll.TabIndex = 3;
            this.btnDeleteAll.Text = "Delete All";
            this.btnDeleteAll.UseVisualStyleBackColor = false;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // 
            // btnConfigure
            // 
            this.btnConfigure.BackColor = System.Drawing.Color.White;
            this.btnConfigure.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnConfigure.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnConfigure.Location = new System.Drawing.Point(682, 123);
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Size = new System.Drawing.Size(76, 37);
            this.btnConfigure.TabIndex = 4;
            this.btnConfigure.Text = "Configure";
            this.btnConfigure.UseVisualStyleBackColor = false;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // btnGenerateReport
            // 
            this.btnGenerateReport.BackColor = System.Drawing.Color.White;
            this.btnGenerateReport.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnGenerateReport.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnGenerateReport.Image = global::AppFrameWork.Properties.Resources.NewReport;
            this.btnGenerateReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnGenerateReport.Location = new System.Drawing.Point(682, 13);
            this.btnGenerateReport.Name = "btnGenerateReport";
            this.btnGenerateReport.Size = new System.Drawing.Size(144, 37);
            this.btnGenerateReport.TabIndex = 1;
            this.btnGenerateReport.Text = "Generate Report";
            this.btnGenerateReport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnGenerateReport.UseVisualStyleBackColor = false;
            this.btnGenerateReport.Click += new System.EventHandler(this.btnGenerateReport_Click);
            // 
            // btnSavePanel
            // 
            this.btnSavePanel.BackColor = System.Drawing.Color.White;
            this.btnSavePanel.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSavePanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSavePanel.Location = new System.Drawing.Point(765, 123);
            this.btnSavePanel.Name = "btnSavePanel";
            this.btnSavePanel.Size = new System.Drawing.Size(76, 37);
            this.btnSavePanel.TabIndex = 5;
            this.btnSavePanel.Text = "Save";
            this.btnSavePanel.UseVisualStyleBackColor = false;
            this.btnSavePanel.Click += new System.EventHandler(this.btnSavePanel_Click);
            // 
            // TabResults
            // 
            this.TabResults.BackColor = System.Drawing.Color.White;
            this.TabResults.CanReorderTabs = true;
            this.TabResults.Controls.Add(this.tabResultPanel);
            this.TabResults.Location = new System.Drawing.Point(3, 3);
            this.TabResults.Name = "TabResults";
            this.TabResults.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.TabResults.SelectedTabIndex = 0;
            this.TabResults.Size = new System.Drawing.Size(657, 197);
            this.TabResults.Style = DevComponents.DotNetBar.eTabStripStyle.SimulatedTheme;
            this.TabResults.TabIndex = 17;
            this.TabResults.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.TabResults.Tabs.Add(this.TabResult);
            this.TabResults.Text = "ResultTabControl";
            // 
            // tabResultPanel
            // 
            this.tabResultPanel.AutoScroll = true;
            this.tabResultPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.tabResultPanel.Controls.Add(this.listViewReport);
            this.tabResultPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabResultPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabResultPanel.Location = new System.Drawing.Point(0, 26);
            this.tabResultPanel.Name = "tabResultPanel";
            this.tabResultPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabResultPanel.Size = new System.Drawing.Size(657, 171);
            this.tabResultPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(250)))), ((int)(((byte)(247)))));
            this.tabResultPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabResultPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
            this.tabResultPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabResultPanel.Style.GradientAngle = 90;
            this.tabResultPanel.TabIndex = 1;
            this.tabResultPanel.TabItem = this.TabResult;
            // 
            // TabResult
            // 
            this.TabResult.AttachedControl = this.tabResultPanel;
            this.TabResult.Name = "TabResult";
            this.TabResult.Text = "Result";
            // 
            // ReportModulePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Controls.Add(this.TabResults);
            this.Controls.Add(this.btnSavePanel);
            this.Controls.Add(this.btnConfigure);
            this.Controls.Add(this.btnDeleteAll);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnGenerateReport);
            this.Name = "ReportModulePanel";
            this.Size = new System.Drawing.Size(851, 205);
            this.Load += new System.EventHandler(this.ReportModulePanel_Load);
            this.Resize += new System.EventHandler(this.ReportModulePanel_Resize);
            this.Controls.SetChildIndex(this.btnGenerateReport, 0);
            this.Controls.SetChildIndex(this.btnDelete, 0);
            this.Controls.SetChildIndex(this.btnDeleteAll, 0);
            this.Controls.SetChildIndex(this.btnConfigure, 0);
            this.Controls.SetChildIndex(this.btnSavePanel, 0);
            this.Controls.SetChildIndex(this.TabResults, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.TabResults)).EndInit();
            this.TabResults.ResumeLayout(false);
            this.tabResultPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region IAppPanel Members
        /// <summary>
        /// Explicit IAppPanel size members forward to the control's own Width and Height, so
        /// setting them resizes the panel and runs its resize handling.
        /// </summary>
        int IAppPanel.Width
        {
            get { return Width; }
            set { Width = value; }
        }
        int IAppPanel.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        #endregion
    }
}
