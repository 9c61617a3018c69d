/*
 * Hosts a panel that attaches margin search settings to tests from the framework's test tree, lets
 * the user edit them, and stores them in MarginSettings.xml under the app config path. All edits
 * go through MarginConfigurationSetting, whose listMarginConfiguration holds one
 * MarginConfiguration per test tag. Loading, Add, Remove and Define each change that list and then
 * call CreateMarginControls, which rebuilds every tab page from it. Initiaize needs the calls in
 * this order: LoadTemplate, then InitializePanel to fill the test combo, then base initialization,
 * then a last rebuild. Text boxes are named tag plus condition path plus a field suffix, and
 * DefaultMarginParameters and EnableControls rebuild those same names to push default values and
 * toggle the boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.TestListObj;
using System.Security.Permissions;
using System.IO;
using System.Runtime.InteropServices;
using AppFrameWork.ControlObjects;


namespace IxraTra.AppPanel
{
    /// <summary>
    /// The panel derives from the framework panel base and also implements IAppPanel explicitly.
    /// The host reaches it through GetUI, UpdateProperties and UpdateUI, while Initiaize is public.
    /// </summary>
    public class MarginSearchTestPannel : BaseBRIVATRAPanel, IAppPanel
    {
        /// <summary>
        /// Items are TestNode objects. Add, Remove and Define act on the selected test, and the tab
        /// selection handler keeps this selection in step with the visible tab.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxAllTestsMarginTab;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnDefine;
        private System.Windows.Forms.Button btnSave;
        /// <summary>
        /// When checked, this box disables the generated text boxes and, outside property loading,
        /// pushes the stored defaults into framework properties.
        /// </summary>
        private CustFWCheckBox DefaultMarginValue;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Holds one page per test that has a configuration. CreateMarginControls clears and
        /// refills it on every change, so references to its pages do not survive a rebuild.
        /// </summary>
        private TabControl oTabControl = new TabControl();
        /// <summary>
        /// This is the single in-memory model. LoadTemplate replaces the instance when a saved file
        /// exists, and SavePanel serializes whatever instance is current.
        /// </summary>
        private MarginSettingContainer MarginConfigurationSetting = new MarginSettingContainer();

        /// <summary>
        /// This native call is only used with WM_SETREDRAW, to stop painting while
        /// CreateMarginControls tears down and rebuilds the tabs.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);
        /// <summary>
        /// This is the standard Win32 redraw message: a wParam of false suspends painting of the
        /// window and true resumes it.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;
        // user32 (SendMessage) exists only on Windows; elsewhere the tabs are rebuilt without it.
        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;


        /// <summary>
        /// The constructor runs the designer setup and sets the panel's identity. It adds the tab
        /// control after the designer controls, so in the z-order it sits behind them.
        /// </summary>
        public MarginSearchTestPannel()
        {
            InitializeComponent();
            base.AppPanelType = PanelType.FrequencySearchPanel;
            base.Icon = global::IxraTra.Properties.Resources.ArrowDirLeft;

            base.HostRef = null;
            base.DisplayName = "Margin Test";
            base.PanelName = "MARGINTEST";

            // This location is provisional; InitializePanel later moves the tab control to (20,
            // 40) and sets its size according to the mode.
            oTabControl.Location = new Point(0, 0);
            oTabControl.Multiline = true;
            this.Controls.Add(oTabControl);
            // This wiring is one way only. Choosing a tab updates the combo, but changing the
            // combo does not change the tab.
            oTabControl.SelectedIndexChanged += oTabControl_SelectedIndexChanged;
        }

        /// <summary>
        /// Hides every editing control and the test combo, which leaves only the tabs and their
        /// text boxes. LoadTemplate calls this when a saved file carries SuperDeveloperID and the
        /// current developer key differs from it.
        /// </summary>
        public override void DoUserMode()
        {
            btnAdd.Visible = false;
            btnDefine.Visible = false;
            btnSave.Visible = false;
            btnRemove.Visible = false;
            comboBoxAllTestsMarginTab.Visible = false;
           
            // This only selects a page when at least one exists.
            if (oTabControl.TabPages.Count > 0)
            {
                oTabControl.SelectedIndex = 0;
            }
            base.DoUserMode();

        }
        /// <summary>
        /// The handler matches the tab to a combo item by text. It builds "Text(Name)", which is
        /// the test name followed by the tag in parentheses; for example, page Text "Rx" with Name
        /// "T1" gives "Rx(T1)". That string must equal a combo item's ToString exactly, or the
        /// combo keeps its old selection.
        /// </summary>
        void oTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 while the pages are cleared during a rebuild, and it has no page
            // to index then.
            if (oTabControl.SelectedIndex == -1)
                return;

            for (int i = 0; i < comboBoxAllTestsMarginTab.Items.Count; i++)
            {
                if (oTabControl.TabPages[oTabControl.SelectedIndex].Text + "(" + oTabControl.TabPages[oTabControl.SelectedIndex].Name + ")" == comboBoxAllTestsMarginTab.Items[i].ToString())
                {
                    comboBoxAllTestsMarginTab.SelectedIndex = i;
                    break;
                }
            }
        }

        private void MarginSearchTestPannel_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Enabling is always the inverse of the check state, so unchecking re-enables the boxes
        /// without pushing any values.
        /// </summary>
        private void DefaultMarginValue_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls(!DefaultMarginValue.Checked);
            if (DefaultMarginValue.Checked)
            {
                // Defaults are pushed only when a current module exists and that module reports
                // that it is not loading properties. Restoring a saved check state therefore does
                // not overwrite the properties.
                if (FWAppObj.FWCurrentAppModule != null)
                {
                    // The module is cast through object to the concrete module type, so any other
                    // module type throws here.
                    if (!((FenvoDex.FenvoDex)(object)FWAppObj.FWCurrentAppModule).IsLoadingProperty())
                    {
                        DefaultMarginParameters();
                        if (FWAppObj.listEvenHandler != null)
                        {
                            // After the defaults are written, every registered framework handler
                            // receives the "DefaultCalPanel" custom event with no payload.
                            foreach (FWEventHandler oHandler in FWAppObj.listEvenHandler)
                            {
                                oHandler.OnCustomEvent("DefaultCalPanel", null);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds or creates the configuration for the selected test and opens the condition dialog.
        /// It then reconciles listConfiguration with the conditions chosen there: unchosen settings
        /// are dropped, new settings are added, and all are put in selection order. Last, any entry
        /// with the same TestTag is replaced. The tabs are rebuilt even when the dialog is
        /// cancelled.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The dialog is created before the selection guard. With no test selected, the method
            // returns without showing the dialog or rebuilding the tabs.
            ConditionalMarginDlg dlg = new ConditionalMarginDlg();


            if (comboBoxAllTestsMarginTab.SelectedIndex == -1)
            {
                return;
            }

            TestNode testNode = (TestNode)comboBoxAllTestsMarginTab.Items[comboBoxAllTestsMarginTab.SelectedIndex];

            MarginConfiguration MarginConfigurationNode = null;
            // Entries are matched on the Tag of their resolved TestNode. An entry whose node did
            // not resolve on load is skipped, so that test gets a fresh configuration instead.
            foreach (MarginConfiguration TestNodeMarginCheck in MarginConfigurationSetting.listMarginConfiguration)
            {
                if (TestNodeMarginCheck.TestNode == null)
                {
                    continue;
                }
                if (testNode.Tag == TestNodeMarginCheck.TestNode.Tag)
                {
                    MarginConfigurationNode = TestNodeMarginCheck;
                    break;
                }
            }
            if (MarginConfigurationNode == null)
            {
                // This new configuration is not in the list yet. It is appended only on OK, so a
                // cancelled dialog leaves the model untouched.
                MarginConfigurationNode = new MarginConfiguration();
                MarginConfigurationNode.TestNode = testNode;
            }
            dlg.MarginConfigurationNode = MarginConfigurationNode;

            if (MarginConfigurationNode != null)
            {
                dlg.checkBoxAllowOverlap.Checked = MarginConfigurationNode.AllowOverLap;
            }

            // Conditions are identified only by their ToString text, both here and in
            // CreateConditionPage.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                List<ConditionIteration> listNodes = dlg.GetSelectedNode();
                if (MarginConfigurationNode.listConfiguration == null)
                {
                    MarginConfigurationNode.listConfiguration = new List<MarginSetting>();
                }


                // Settings whose condition text matches none of the selected conditions are
                // collected first and removed in a second loop. Removing items from a List while a
                // foreach runs over it would throw InvalidOperationException.
                List<MarginSetting> listRemove = new List<MarginSetting>();
                foreach (MarginSetting oSetting in MarginConfigurationNode.listConfiguration)
                {
                    bool bFound = false;
                    foreach (ConditionIteration oCond in listNodes)
                    {
                        if (oSetting.MarginCondition.ToString() == oCond.ToString())
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        listRemove.Add(oSetting);
                    }
                }
                foreach (MarginSetting oSetting in listRemove)
                {
                    MarginConfigurationNode.listConfiguration.Remove(oSetting);
                }


                // iCount is the position of the current condition in the dialog's selection order.
                // The reorder loop below moves the matching setting to that index.
                int iCount = 0;
                foreach (ConditionIteration oCond2 in listNodes)
                {
                    MarginSetting MarginNode = null;

                    int iFind = 0;
                    foreach (MarginSetting Settings in MarginConfigurationNode.listConfiguration)
                    {
                        if (oCond2.ToString() == Settings.MarginCondition.ToString())
                        {
                            MarginNode = Settings;
                            MarginNode.MarginDefaultConfig = Settings.MarginDefaultConfig;
                                
                            break;
                        }
                    }
                    // A new setting copies its defaults field by field from the first setting in
                    // the list only, because the loop breaks after one pass. For example, with [A
                    // (defaults X), B] and a new condition C, C gets its own copy of X. With an
                    // empty list, or a first setting that has no defaults, C gets none.
                    if (MarginNode == null)
                    {
                        MarginNode = new MarginSetting();

                        foreach (MarginSetting Settings in MarginConfigurationNode.listConfiguration)
                        {
                            if (Settings.MarginDefaultConfig != null)
                            {
                                // This is a fresh MarginConfigDefault rather than a shared
                                // reference, so a later Define on one condition cannot change the
                                // values of another.
                                MarginNode.MarginDefaultConfig = new MarginConfigDefault();
                                MarginNode.MarginDefaultConfig.DefaultMarginStartValue = Settings.MarginDefaultConfig.DefaultMarginStartValue;
                                MarginNode.MarginDefaultConfig.DefaultMarginStepSize = Settings.MarginDefaultConfig.DefaultMarginStepSize;
                                MarginNode.MarginDefaultConfig.DefaultMaxMarginError = Settings.MarginDefaultConfig.DefaultMaxMarginError;
                                MarginNode.MarginDefaultConfig.DefaultMarginTestDuration = Settings.MarginDefaultConfig.DefaultMarginTestDuration;
                                MarginNode.MarginDefaultConfig.DefaultMarginStepCount = Settings.MarginDefaultConfig.DefaultMarginStepCount;
                                MarginNode.MarginDefaultConfig.SearchMethod = Settings.MarginDefaultConfig.SearchMethod;
                                MarginNode.MarginDefaultConfig.MaxErrorUnit = Settings.MarginDefaultConfig.MaxErrorUnit;
                                MarginNode.MarginDefaultConfig.JitterSettingUnit = Settings.MarginDefaultConfig.JitterSettingUnit;
                                MarginNode.MarginDefaultConfig.lMarginStepSizeUnit = Settings.MarginDefaultConfig.lMarginStepSizeUnit;
                            }
                            break;
                        }


                        
                        MarginNode.MarginCondition = oCond2;
                        // The new setting is tagged with its test's tag and appended. The loop
                        // that follows then moves it into position.
                        MarginNode.Tag = MarginConfigurationNode.TestTag;

                        MarginConfigurationNode.listConfiguration.Add(MarginNode);
                    }

                    // iFind rises with iCount2, so it is the index of the setting being checked. A
                    // match found at a different index is swapped into position iCount. For
                    // example, with [B, A] and selection [A, B], iCount 0 finds A at 1 and swaps,
                    // giving [A, B]; iCount 1 then finds B already at 1. This assumes the selected
                    // condition strings are distinct.
                    for (int iCount2 = 0; iCount2 < MarginConfigurationNode.listConfiguration.Count; iCount2++)
                    {
                        MarginSetting Margin = MarginConfigurationNode.listConfiguration[iCount2];
                        if (oCond2.ToString() == Margin.MarginCondition.ToString())
                        {
                            if (iCount != iFind)
                            {
                                MarginSetting temp = MarginConfigurationNode.listConfiguration[iFind];
                                MarginConfigurationNode.listConfiguration[iFind] = MarginConfigurationNode.listConfiguration[iCount];
                                MarginConfigurationNode.listConfiguration[iCount] = temp;


                            }
                        }
                        iFind++;
                    }



                    iCount++;
                }
                // Every entry with this TestTag, including the one edited here, is collected and
                // removed before the edited node is appended once, so the list holds one entry per
                // tag. Removal is again deferred until after the scan.
                if (MarginConfigurationSetting.listMarginConfiguration != null)
                {
                    List<MarginConfiguration> listMarginConfiguration = new List<MarginConfiguration>();
                    for (int i = 0; i < MarginConfigurationSetting.listMarginConfiguration.Count; i++)
                    {
                        if (MarginConfigurationSetting.listMarginConfiguration[i] != null)
                        {
                            if (MarginConfigurationSetting.listMarginConfiguration[i].TestTag == MarginConfigurationNode.TestTag)
                            {
                                listMarginConfiguration.Add(MarginConfigurationSetting.listMarginConfiguration[i]);
                            }
                        }
                    }

                    for (int i = 0; i < listMarginConfiguration.Count; i++)
                    {
                        MarginConfigurationSetting.listMarginConfiguration.Remove(listMarginConfiguration[i]);
                    }
                }

                // The edited test moves to the end of the list. Tab order does not change, because
                // CreateMarginControls walks the test tree rather than this list.
                MarginConfigurationSetting.listMarginConfiguration.Add(MarginConfigurationNode);
            }
            // The rebuild also runs after Cancel.
            CreateMarginControls();

        }
        /// <summary>
        /// Lays out a right-hand column of buttons 20 px past the tab control, and makes the tab
        /// control 80 px shorter than the panel. Any exception, such as a missing Parent or host
        /// during early layout, is swallowed and leaves the layout partly applied.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            oTabControl.Height = Height - 80;
            bool bResize = true;
            try
            {
                // In the one framework style checked here, test mode stretches the panel to its
                // parent's client height. It widens the tabs to the panel width minus 50 and
                // aligns the checkbox with the tab control's left edge instead of the right
                // column.
                if (FWAppObj.FWHost.FrameworkStyle == AppFrameWork.FrameworkStyle.AUIXPowerTool)
                {
                    if (FWAppObj.AppMode == AppMode.ModeTest)
                    {
                        // Setting Height here can raise OnResize again, which repeats the same
                        // layout with the same values.
                        this.Height = this.Parent.ClientRectangle.Height;

                        oTabControl.Height = Height - 80;
                        oTabControl.Width = Width - 50;
                        DefaultMarginValue.Location = new Point(oTabControl.Location.X + 20, DefaultMarginValue.Location.Y);

                        // This flag stops the checkbox from being moved back into the right column
                        // further down.
                        bResize = false;
                    }
                    else
                    {
                        // In other modes the tabs leave 180 px for the button column.
                        oTabControl.Width = Width - 180;
                    }
                }



                btnAdd.Location = new Point(oTabControl.Location.X + oTabControl.Size.Width + 20, btnAdd.Location.Y);
                btnRemove.Location = new Point(oTabControl.Location.X + oTabControl.Size.Width + 20, btnRemove.Location.Y);
                btnDefine.Location = new Point(oTabControl.Location.X + oTabControl.Size.Width + 20, btnDefine.Location.Y);
                btnSave.Location = new Point(oTabControl.Location.X + oTabControl.Size.Width + 20, btnSave.Location.Y);
                if (bResize)
                {
                    DefaultMarginValue.Location = new Point(oTabControl.Location.X + oTabControl.Size.Width + 20, DefaultMarginValue.Location.Y);
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds every test tab from the model, walking the tests in tree order and skipping
        /// tests with no configuration. Painting is suspended throughout, and the finally block
        /// always turns painting back on and refreshes, even after the early return when there are
        /// no tests.
        /// </summary>
        private void CreateMarginControls()
        {
            if (IsWindows) SendMessage(this.Handle, WM_SETREDRAW, false, 0);

            try
            {
                // The combo index is remembered before the clear. It is reapplied to the tabs by
                // position afterwards, when at least that many pages exist.
                int iSelectedIndex = comboBoxAllTestsMarginTab.SelectedIndex;
                oTabControl.TabPages.Clear();

                List<TestNode> listTests = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                if (listTests == null)
                    return;

                foreach (TestNode oNode in listTests)
                {
                    MarginConfiguration configuration = null;
                    foreach (MarginConfiguration MarginConfigurationNode in MarginConfigurationSetting.listMarginConfiguration)
                    {
                        // A test matches by the same TestNode reference or by equal non-null
                        // TestTag. The tag match covers configurations whose node was re-resolved
                        // or not set.
                        if (MarginConfigurationNode.TestNode == oNode || (MarginConfigurationNode.TestTag != null && MarginConfigurationNode.TestTag == oNode.Tag))
                        {
                            configuration = MarginConfigurationNode;
                            break;
                        }
                    }
                    if (configuration == null)
                    {
                        continue;
                    }

                    CustMarginPage oPage = new CustMarginPage();
                    oPage.AutoScroll = false;
                    oPage.BackColor = Color.White;
                    // The page Name is the tag and the Text is the test name; the selection
                    // handler rebuilds "Text(Name)" from these two values.
                    oPage.Name = oNode.Tag;
                    oPage.Text = oNode.TestNodeName;

                    // Owner and the default block are read back by Define, so editing at test
                    // level writes into this configuration object.
                    oPage.Owner = configuration;
                    oPage.oMarginConfigDefault = configuration.MarginDefaultConfig;
                    oTabControl.TabPages.Add(oPage);

                    CreateConditionPage(oPage, configuration);


                }
                // The selection is restored only when the old index still fits. Otherwise the tab
                // control keeps its default selection after the refill.
                if (oTabControl.TabPages.Count > iSelectedIndex && iSelectedIndex != -1)
                {
                    oTabControl.SelectedIndex = iSelectedIndex;
                }

            }
            finally
            {
                if (IsWindows) SendMessage(this.Handle, WM_SETREDRAW, true, 0);
                Refresh();
            }
        }

        #region Interface definition
        /// <summary>
        /// LoadTemplate has to run before InitializePanel, because the combo is filled from the
        /// loaded configurations. A thrown exception or a failed base initialization returns false
        /// before any tabs are built. When a file exists the tabs are built twice, once in
        /// LoadTemplate and once here.
        /// </summary>
        public bool Initiaize(AppFrameWork.Host host)
        {
            try
            {
                LoadTemplate();
                InitializePanel();

                if (!base.Initiaize(host))
                {
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }


            CreateMarginControls();

            return true;
        }


        /// <summary>
        /// The panel serves as its own UI object.
        /// </summary>
        AppFrameWork.IAppPanel AppFrameWork.IAppPanel.GetUI()
        {
            return this;
        }

        /// <summary>
        /// The try block is empty, so this always returns true.
        /// </summary>
        bool AppFrameWork.IAppPanel.UpdateProperties()
        {
            bool bSuccessful = true;
            try
            {


            }
            catch (Exception)
            {
                bSuccessful = false;
            }
            return bSuccessful;
        }

        /// <summary>
        /// Re-runs InitializePanel and reports false only when that call throws.
        /// </summary>
        bool AppFrameWork.IAppPanel.UpdateUI()
        {
            bool bSuccessful = true;

            try
            {
                InitializePanel();
            }
            catch (Exception)
            {
                bSuccessful = false;
            }

            return bSuccessful;
        }
        #endregion

        /// <summary>
        /// Positions the tab control and sizes it according to the mode. In the special framework
        /// style outside test mode, the size is left to OnResize. It then refills the combo: in
        /// PropertyTemplate mode with every test, otherwise only with tests whose resolved
        /// configuration node shares their Tag.
        /// </summary>
        public void InitializePanel()
        {
            if (base.GetMode() == AppMode.ModeTest)
            {
                oTabControl.Location = new Point(20, 40);
                oTabControl.Multiline = true;
                oTabControl.Size = new System.Drawing.Size(850, 215);

            }
            else
            {

                oTabControl.Location = new Point(20, 40);
                oTabControl.Multiline = true;
                if (FWAppObj.FWHost.FrameworkStyle != AppFrameWork.FrameworkStyle.AUIXPowerTool)
                {
                    oTabControl.Size = new System.Drawing.Size(600, 215);
                }
            }

            // The combo selection is cleared before the early returns, so with a null or empty
            // test list the old items stay but none is selected.
            comboBoxAllTestsMarginTab.SelectedIndex = -1;

            List<TestNode> listTests = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
            if (listTests == null)
            {
                return;
            }
            if (listTests.Count == 0)
                return;

            comboBoxAllTestsMarginTab.Items.Clear();
            foreach (TestNode oNode in listTests)
            {
                bool bAdd = false;

                if (base.GetMode() == AppMode.PropertyTemplate)
                {
                    bAdd = true;
                }
                else
                {
                    // This matches on the resolved TestNode only. A configuration whose tag did
                    // not resolve on load gets no combo entry, even though CreateMarginControls
                    // can still give it a tab by TestTag.
                    foreach (MarginConfiguration MarginConfigurationNode in MarginConfigurationSetting.listMarginConfiguration)
                    {
                        if (MarginConfigurationNode.TestNode != null)
                        {
                            if (MarginConfigurationNode.TestNode.Tag == oNode.Tag)
                            {
                                bAdd = true;
                            }
                        }
                    }
                }

                if (bAdd)
                {
                    comboBoxAllTestsMarginTab.Items.Add(oNode);
                }
            }



            // The first test is selected when any test was added to the combo.
            if (comboBoxAllTestsMarginTab.Items.Count > 0)
            {
                comboBoxAllTestsMarginTab.SelectedIndex = 0;
            }
            // This only selects the first tab when one exists; the combo does not follow, because
            // setting the index here does not go through the tab handler.
            if (oTabControl.TabPages.Count > 0)
            {
                oTabControl.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Removes the first configuration whose resolved node has the selected test's Tag, then
        /// rebuilds. The combo is not refilled, so the test stays selectable and can be added
        /// again.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (comboBoxAllTestsMarginTab.SelectedIndex == -1)
            {
                return;
            }

            TestNode testNode = (TestNode)comboBoxAllTestsMarginTab.Items[comboBoxAllTestsMarginTab.SelectedIndex];

            MarginConfiguration MarginConfigurationNode = null;
            foreach (MarginConfiguration TestNodeMarginCheck in MarginConfigurationSetting.listMarginConfiguration)
            {
                if (TestNodeMarginCheck.TestNode == null)
                {
                    continue;
                }
                if (testNode.Tag == TestNodeMarginCheck.TestNode.Tag)
                {
                    MarginConfigurationNode = TestNodeMarginCheck;
                    break;
                }
            }
            if (MarginConfigurationNode != null)
            {
                MarginConfigurationSetting.listMarginConfiguration.Remove(MarginConfigurationNode);
            }



            CreateMarginControls();
        }

        /// <summary>
        /// Finds the page the user is looking at and opens the definition dialog on that page's
        /// default block. On OK, the values are copied into the block, a new block is created if
        /// there was none, and it is attached to the page's Owner before the tabs are rebuilt.
        /// </summary>
        private void btnDefine_Click(object sender, EventArgs e)
        {

            MarginConfigDefault oMarginConfig = null;

            if (comboBoxAllTestsMarginTab.SelectedIndex == -1 || oTabControl.SelectedIndex == -1)
                return;

            CustMarginPage oPage = oTabControl.TabPages[oTabControl.SelectedIndex] as CustMarginPage;
            if (oPage == null)
                return;

            // Find the deepest tab control that has been selected
            for (int k = 0; k < 10; k++)
            {
                TabControl oMarginTabControl = null;
                foreach (Control oCont in oPage.Controls)
                {
                    TabControl page = oCont as TabControl;
                    if (page != null)
                    {
                        oMarginTabControl = page;
                        break;
                    }
                }

                if (oMarginTabControl != null && oMarginTabControl.SelectedIndex != -1)
                {
                    oPage = oMarginTabControl.TabPages[oMarginTabControl.SelectedIndex] as CustMarginPage;
                    if (oPage == null)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }



            // Only test-level pages have oMarginTabControl set, so after the descent to a nested
            // page this takes that page's own default block.
            if (oPage.oMarginTabControl == null || oPage.oMarginTabControl.SelectedIndex == -1)
            {
                oMarginConfig = oPage.oMarginConfigDefault;
            }
            else
            {
                CustMarginPage oPageSelected = oPage.oMarginTabControl.TabPages[oPage.oMarginTabControl.SelectedIndex] as CustMarginPage;
                MarginConfigDefault oMarginConfigPage = (oPageSelected == null) ? null : oPageSelected.oMarginConfigDefault;
                if (oMarginConfigPage == null)
                {
                    oMarginConfigPage = oPage.oMarginConfigDefault;
                }
                oMarginConfig = oMarginConfigPage;
                if (oPageSelected != null)
                    oPage = oPageSelected;
            }

            // The dialog edits the same MarginConfigDefault object that the page and its setting
            // share. CopyTo on OK therefore changes the model in place.
            DlgMarginDefinition dlg = new DlgMarginDefinition();
            dlg.MarginConfig = oMarginConfig;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (oMarginConfig == null)
                {
                    oMarginConfig = new MarginConfigDefault();
                }
                dlg.CopyTo(oMarginConfig);
                // An intermediate page's Owner is the setting that first created it, so Define on
                // an intermediate tab writes into that setting's defaults.
                MarginSetting setting = oPage.Owner as MarginSetting;
                if (setting != null)
                    setting.MarginDefaultConfig = oMarginConfig;
                else
                {
                    MarginConfiguration conf = oPage.Owner as MarginConfiguration;
                    if (conf != null)
                        conf.MarginDefaultConfig = oMarginConfig;
                }


                CreateMarginControls();
            }
        }


        #region PropertySerialize
        /// <summary>
        /// Serializes the whole container to MarginSettings.xml. When the current developer key
        /// equals SuperDeveloperID, the file is stamped with that key so later loads by other
        /// developer keys switch to user mode. Otherwise EncodeKey keeps whatever value was loaded.
        /// </summary>
        public override void SavePanel()
        {
             XmlEncription xml = new XmlEncription();
         
            
            if (MarginConfigurationSetting != null)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    MarginConfigurationSetting.EncodeKey = SuperDeveloperID;
                }
            }
            xml.Serialize(MarginConfigurationSetting, FWAppObj.GetAppConfigPath() + "\\MarginSettings.xml");

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }



        /// <summary>
        /// Loads the saved settings, accepting either the plain file or its ".BRIVATRACrypt" form.
        /// It then re-resolves each TestNode from its saved TestTag, because object references are
        /// not stored in the XML.
        /// </summary>
        private void LoadTemplate()
        {

            // The file counts as present in either form, but only the plain path is passed to
            // DeSerialize.
            string strTemplate = FWAppObj.GetAppConfigPath() + "\\MarginSettings.xml";
            if (File.Exists(strTemplate) || File.Exists(strTemplate + ".BRIVATRACrypt"))
            {

                XmlEncription xml = new XmlEncription();
                MarginConfigurationSetting = xml.DeSerialize(FWAppObj.GetAppConfigPath() + "\\MarginSettings.xml", typeof(MarginSettingContainer)) as MarginSettingContainer;
                // A file stamped by SuperDeveloperID puts the panel into user mode when the
                // current developer key differs.
                if (MarginConfigurationSetting.EncodeKey == SuperDeveloperID)
                {
                    if (GetDeveloperHashKey() != SuperDeveloperID)
                    {
                        DoUserMode();
                    }
                }

                foreach (MarginConfiguration MarginConfigurationNode in MarginConfigurationSetting.listMarginConfiguration)
                {
                    MarginConfigurationNode.TestNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, MarginConfigurationNode.TestTag, "Tag");
                }

                // Keeps the first entry for each TestTag. For each i, every later j with the same
                // tag is collected and then removed. For example, with tags [T1, T2, T1, T1], i=0
                // collects the entries at 2 and 3, and i=2 collects the one at 3 again.
                // List.Remove deletes the first equal element and returns false when none is left,
                // so the result is [T1, T2].
                if (MarginConfigurationSetting != null)
                {
                    if (MarginConfigurationSetting.listMarginConfiguration != null)
                    {
                        List<MarginConfiguration> listMarginConfiguration = new List<MarginConfiguration>();
                        for (int i = 0; i < MarginConfigurationSetting.listMarginConfiguration.Count; i++)
                        {
                            for (int j = i + 1; j < MarginConfigurationSetting.listMarginConfiguration.Count; j++)
                            {
                                if (MarginConfigurationSetting.listMarginConfiguration[i] != null)
                                {
                                    if (MarginConfigurationSetting.listMarginConfiguration[i].TestTag == MarginConfigurationSetting.listMarginConfiguration[j].TestTag)
                                    {
                                        listMarginConfiguration.Add(MarginConfigurationSetting.listMarginConfiguration[j]);
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < listMarginConfiguration.Count; i++)
                        {
                            MarginConfigurationSetting.listMarginConfiguration.Remove(listMarginConfiguration[i]);
                        }
                    }
                }


                CreateMarginControls();
            }
        }
        #endregion
    



        #region Create_UI_CONTROLS
        /// <summary>
        /// Fills one test page. With no condition settings, a single block of fields goes directly
        /// on the page, and the test's MaxErrorUnit is published as "tag_MaxErrorUnit". Otherwise a
        /// nested tab tree is built from the comma-separated condition strings, and each leaf page
        /// gets its own block of fields.
        /// </summary>
        public void CreateConditionPage(CustMarginPage oPage, MarginConfiguration oConfigNode)
        {
            // This guard checks the whole container, not this configuration.
            if (MarginConfigurationSetting.listMarginConfiguration == null ||
                MarginConfigurationSetting.listMarginConfiguration.Count == 0)
                return;

            string strTestTag = oConfigNode.TestTag;
            if (oConfigNode.listConfiguration.Count == 0)
            {
                if (oPage.oMarginConfigDefault != null)
                {
                    AddMarginSettingControls(oPage, strTestTag, "", oPage.oMarginConfigDefault);
                    FWAppObj.SetProperty(strTestTag + "_MaxErrorUnit", oPage.oMarginConfigDefault.MaxErrorUnit);
                }
            }
            else
            {
                this.DoubleBuffered = true;
                TabControl tabControlStart = new TabControl();
                tabControlStart.Name = oPage.Name;
                tabControlStart.Multiline = true;
                tabControlStart.HotTrack = false;
                oPage.oMarginTabControl = tabControlStart;
                oPage.AutoScroll = true;
                // The page's existing controls are cleared before the root inner tab control is
                // added.
                oPage.Controls.Clear();
                oPage.Controls.Add(tabControlStart);
                tabControlStart.Location = new Point(20, 3);
                tabControlStart.Size = new Size(800, 300);
                tabControlStart.Visible = true;

                // The nested tree is built only when the tag still resolves in the test tree.
                // Otherwise the page stays with just the empty root tab control.
                TestNode node = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, strTestTag, "Tag");
                if (node != null)
                {
                    Dictionary<string, TabControl> dictPageCreted = new Dictionary<string, TabControl>();
                    for (int i = 0; i <= oConfigNode.listConfiguration.Count - 1; i++)
                    {
                        ConditionIteration condition = oConfigNode.listConfiguration[i].MarginCondition;
                        // Each comma part becomes one tab level. For "A,B,C", the code creates or
                        // reuses page "A" and page "A_B", then creates the leaf "A_B_C". The key
                        // joins the parts of the path with "_".
                        string[] strCondition = condition.ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                        TabControl oTabControl = tabControlStart;
                        string strFullName = "";
                        CustMarginPage oParentPage = oPage;
                        CustMarginPage oAddPage = null;
                        for (int j = 0; j < strCondition.Length; j++)
                        {
                            string strName = strCondition[j];
                            strFullName = (strFullName == "") ? strName : strFullName + "_" + strName;
                            TabControl oCurrent = null;

                            if (!dictPageCreted.ContainsKey(strFullName))
                            {
                                CustMarginPage oCustPageAdd = new CustMarginPage();
                                oCustPageAdd.BackColor = Color.White;

                                oCustPageAdd.Name = strFullName;
                                oCustPageAdd.Text = strName;
                                oCustPageAdd.Owner = oConfigNode.listConfiguration[i];
                                oCustPageAdd.oMarginConfigDefault = oConfigNode.listConfiguration[i].MarginDefaultConfig;
                                oCustPageAdd.Visible = true;


                                oTabControl.TabPages.Add(oCustPageAdd);





                                // Only non-leaf pages get an inner TabControl, and only those are
                                // stored in the dictionary. A later condition with the same prefix
                                // reuses them, while a leaf page is never looked up again.
                                if (j < strCondition.Length - 1)
                                {
                                    oCurrent = new TabControl();
                                    oCurrent.Dock = DockStyle.Fill;
                                    oCurrent.Multiline = true;
                                    oCustPageAdd.Controls.Add(oCurrent);
                                    dictPageCreted.Add(strFullName, oCurrent);
                                }
                                oAddPage = oCustPageAdd;

                            }
                            else
                            {
                                // When the page already exists, the walk continues into its inner
                                // tab control, and that tab control's parent page becomes the
                                // current page.
                                oCurrent = dictPageCreted[strFullName];
                                oAddPage = oCurrent.Parent as CustMarginPage;

                            }

                            if (oCurrent != null)
                            {
                                oTabControl = oCurrent;
                            }

                        }
                        MarginConfigDefault oConfigDefault = oConfigNode.listConfiguration[i].MarginDefaultConfig;

                        // The block goes on the last page that was reached. The jitter unit
                        // property key puts the condition before the tag; for example, "A,B" on
                        // tag T1 gives "A__B_T1_JitterSettingUnit".
                        if (oConfigDefault != null && oAddPage != null)
                        {
                            string strConditionName = condition.ToString().Replace(",", "__");
                            AddMarginSettingControls(oAddPage, strTestTag, strConditionName, oConfigDefault);

                            string strKey2 = strConditionName + "_" + strTestTag;
                            FWAppObj.SetProperty(strKey2 + "_JitterSettingUnit", oAddPage.oMarginConfigDefault.JitterSettingUnit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds five labelled text boxes to the page: start value, step size, max error, test
        /// duration and max step count. Their rows are 25 px apart, starting at y=15. Labels sit at
        /// x=5 and are 120 px wide, the boxes at x=125, and the unit labels at x=225.
        /// </summary>
        private void AddMarginSettingControls(TabPage oPage, string strTag, string strCondition, MarginConfigDefault oConfigDefault)
        {
            // The suffix is normalized to "_" plus the condition with commas replaced by "__". For
            // example, "A__B" becomes "__A__B" and then "_A__B", so a box is named
            // "T1_A__B_MarginStartValue". An empty condition gives "T1_MarginStartValue". Both
            // match the keys used in DefaultMarginParameters and EnableControls.
            if (strCondition != "")
            {
                strCondition = "__" + strCondition;
            }
            strCondition = strCondition.Replace(",", "__");
            if (strCondition != "")
            {
                strCondition = strCondition.Substring(1, strCondition.Length - 1);
            }

           
            
            
            int ioffsetDown = 10;
            int iheight = 20;
            int iLabelWidth = 80;
            int iLabelLeft = 5;
            int iEditboxLeft = 120;









            Label oLabel;

            oLabel = new Label();
            oLabel.Text = "Jitter Initial Value: ";
            oLabel.Location = new Point(iLabelLeft, ioffsetDown+5);
            oLabel.Size = new Size(iLabelWidth + 40, iheight);
            oPage.Controls.Add(oLabel);

            // The jitter unit label is added only when that unit has text. Step size and max error
            // always get a unit label, test duration always shows "sec", and step count has none.
            if (!string.IsNullOrEmpty(oConfigDefault.JitterSettingUnit))
            {
                Label oLabelStartValueUnit = new Label();
                oLabelStartValueUnit.Text = oConfigDefault.JitterSettingUnit;
                oLabelStartValueUnit.Location = new Point(iLabelLeft + iEditboxLeft + 100, ioffsetDown + 5);
                oPage.Controls.Add(oLabelStartValueUnit);
            }
            CustFWTextBox oTxtBoxStartValue = new CustFWTextBox();
            oTxtBoxStartValue.Name = strTag + strCondition + "_MarginStartValue";
            oTxtBoxStartValue.Text = oConfigDefault.DefaultMarginStartValue;
            oTxtBoxStartValue.Location = new Point(iLabelLeft + iEditboxLeft, ioffsetDown+5);
            oPage.Controls.Add(oTxtBoxStartValue);


            oLabel = new Label();
            oLabel.Text = "Margin Step Size: ";
            oLabel.Location = new Point(iLabelLeft, ioffsetDown + 30);
            oLabel.Size = new Size(iLabelWidth + 40, iheight);
            oPage.Controls.Add(oLabel);

            CustFWTextBox oTxtBoxStepSize = new CustFWTextBox();
            oTxtBoxStepSize.Name = strTag + strCondition + "_MarginStepSize";
            oTxtBoxStepSize.Text = oConfigDefault.DefaultMarginStepSize;

            oTxtBoxStepSize.Location = new Point(iLabelLeft + iEditboxLeft, ioffsetDown + 30);

            oPage.Controls.Add(oTxtBoxStepSize);

            Label oLabelStepSizeUnit = new Label();
            oLabelStepSizeUnit.Text = oConfigDefault.lMarginStepSizeUnit;
            oLabelStepSizeUnit.Location = new Point(iLabelLeft + iEditboxLeft + 100, ioffsetDown + 30);
            oPage.Controls.Add(oLabelStepSizeUnit);




            oLabel = new Label();
            oLabel.Text = "Margin Max Error: ";
            oLabel.Location = new Point(iLabelLeft, ioffsetDown + 55);
            oLabel.Size = new Size(iLabelWidth + 40, iheight);
            oPage.Controls.Add(oLabel);


            CustFWTextBox oTxtBoxMaxError = new CustFWTextBox();
            oTxtBoxMaxError.Name = strTag + strCondition + "_MarginMaxError";
            oTxtBoxMaxError.Text = oConfigDefault.DefaultMaxMarginError;
            oTxtBoxMaxError.Location = new Point(iLabelLeft + iEditboxLeft, ioffsetDown + 55);
            oPage.Controls.Add(oTxtBoxMaxError);

            Label oLabelMaxErrorUnit = new Label();
            oLabelMaxErrorUnit.Text = oConfigDefault.MaxErrorUnit;
            oLabelMaxErrorUnit.Location = new Point(iLabelLeft + iEditboxLeft+100, ioffsetDown + 55);
            oPage.Controls.Add(oLabelMaxErrorUnit);



            oLabel = new Label();
            oLabel.Text = "Margin Test Duration: ";
            oLabel.Location = new Point(iLabelLeft, ioffsetDown + 80);
            oLabel.Size = new Size(iLabelWidth + 40, iheight);

            oPage.Controls.Add(oLabel);



            CustFWTextBox oTxtBoxTestDuration = new CustFWTextBox();
            oTxtBoxTestDuration.Name = strTag + strCondition + "_MarginTestDuration";
            oTxtBoxTestDuration.Text = oConfigDefault.DefaultMarginTestDuration;
            oTxtBoxTestDuration.Location = new Point(iLabelLeft + iEditboxLeft, ioffsetDown + 80);
            oPage.Controls.Add(oTxtBoxTestDuration);

            
            Label oLabelTestDurationUnit = new Label();
            oLabelTestDurationUnit.Text = "sec";
            oLabelTestDurationUnit.Location = new Point(iLabelLeft + iEditboxLeft +100, ioffsetDown + 80);
            oPage.Controls.Add(oLabelTestDurationUnit);

            oLabel = new Label();
            oLabel.Text = "Margin Max Step Count: ";
            oLabel.Location = new Point(iLabelLeft, ioffsetDown + 105);
            oLabel.Size = new Size(iLabelWidth + 40, iheight);

            oPage.Controls.Add(oLabel);



            CustFWTextBox oTxtBoxMaxStepCount = new CustFWTextBox();
            oTxtBoxMaxStepCount.Name = strTag + strCondition + "_MarginMaxStepCount";
            oTxtBoxMaxStepCount.Text = oConfigDefault.DefaultMarginStepCount;
            oTxtBoxMaxStepCount.Location = new Point(iLabelLeft + iEditboxLeft, ioffsetDown + 105);
            oPage.Controls.Add(oTxtBoxMaxStepCount);
        }

        #endregion

        #region ParaProperties
        /// <summary>
        /// Writes every stored default into framework properties, using keys that match the text
        /// box names. Test-level blocks use "tag_suffix" and condition blocks use
        /// "tag_condition_suffix", with the commas in the condition turned into "__". The
        /// half-second Sleep runs on the calling thread, which is the UI thread when the checkbox
        /// triggers it.
        /// </summary>
        private void DefaultMarginParameters()
        {
            System.Threading.Thread.Sleep(500);

            if (MarginConfigurationSetting != null)
            {
                if (MarginConfigurationSetting.listMarginConfiguration != null)
                {
                    foreach (MarginConfiguration MarginConfigurationNode in MarginConfigurationSetting.listMarginConfiguration)
                    {
                        // Configurations without a tag are skipped, since their keys would have no
                        // prefix.
                        if (MarginConfigurationNode.TestTag == null)
                            continue;
                        if (MarginConfigurationNode.MarginDefaultConfig != null)
                        {
                            FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_MarginStartValue", MarginConfigurationNode.MarginDefaultConfig.DefaultMarginStartValue);
                            FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_MarginStepSize", MarginConfigurationNode.MarginDefaultConfig.DefaultMarginStepSize);
                            FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_MarginMaxError", MarginConfigurationNode.MarginDefaultConfig.DefaultMaxMarginError);
                            FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_MarginTestDuration", MarginConfigurationNode.MarginDefaultConfig.DefaultMarginTestDuration);
                            FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_MarginMaxStepCount", MarginConfigurationNode.MarginDefaultConfig.DefaultMarginStepCount);
                        }
                        if (MarginConfigurationNode.listConfiguration != null)
                        {
                            foreach (MarginSetting MarginNode in MarginConfigurationNode.listConfiguration)
                            {
                                if (MarginNode.MarginCondition != null)
                                {
                                    if (MarginNode.MarginDefaultConfig != null)
                                    {
                                        FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginStartValue", MarginNode.MarginDefaultConfig.DefaultMarginStartValue);
                                        FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginStepSize", MarginNode.MarginDefaultConfig.DefaultMarginStepSize);
                                        FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginMaxError", MarginNode.MarginDefaultConfig.DefaultMaxMarginError);

                                        FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginTestDuration", MarginNode.MarginDefaultConfig.DefaultMarginTestDuration);
                                        FWAppObj.SetProperty(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginMaxStepCount", MarginNode.MarginDefaultConfig.DefaultMarginStepCount);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables the generated text boxes, finding each by name. Configurations whose
        /// tag no longer resolves in the test tree are skipped when a tree exists.
        /// </summary>
        private void EnableControls(bool bEnable)
        {
            if (MarginConfigurationSetting != null)
            {
                if (MarginConfigurationSetting.listMarginConfiguration != null)
                {
                    foreach (MarginConfiguration MarginConfigurationNode in MarginConfigurationSetting.listMarginConfiguration)
                    {
                        if (FWAppObj.TestTree != null)
                        {
                            if (FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, MarginConfigurationNode.TestTag, "Tag") == null)
                            {
                                continue;
                            }
                        }
                        if (MarginConfigurationNode.TestTag == null)
                            continue;
                        if (MarginConfigurationNode.MarginDefaultConfig != null)
                        {
                            // Test-level boxes exist only on pages built flat, with no conditions.
                            // Checking for the start value box first skips configurations whose
                            // page holds nested tabs instead.
                            if (FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_MarginStartValue") != null)
                            {

                                FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_MarginStartValue").SetEnabled(bEnable);
                                FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_MarginStepSize").SetEnabled(bEnable);
                                FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_MarginMaxError").SetEnabled(bEnable);
                                FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_MarginTestDuration").SetEnabled(bEnable);
                                FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_MarginMaxStepCount").SetEnabled(bEnable);

                            }
                        }
                        if (MarginConfigurationNode.listConfiguration != null)
                        {
                            foreach (MarginSetting MarginNode in MarginConfigurationNode.listConfiguration)
                            {
                                if (MarginNode.MarginCondition != null)
                                {
                                    if (MarginNode.MarginDefaultConfig != null)
                                    {
                                        FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginStartValue").SetEnabled(bEnable);
                                        FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginStepSize").SetEnabled(bEnable);
                                        FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginMaxError").SetEnabled(bEnable);
                                        FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginTestDuration").SetEnabled(bEnable);
                                        FWAppControl.GetControl(MarginConfigurationNode.TestTag + "_" + MarginNode.MarginCondition.ToString().Replace(",", "__") + "_MarginMaxStepCount").SetEnabled(bEnable);

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer component container and then runs the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This is the designer layout. The inherited include-panel checkbox is placed at x=-280,
        /// partly off the left edge. Each SetChildIndex(…, 0) call moves that control to the front,
        /// so btnSave ends up frontmost. The buttons and checkbox start at x≈867 until OnResize
        /// moves them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboBoxAllTestsMarginTab = new System.Windows.Forms.ComboBox();
            this.DefaultMarginValue = new CustFWCheckBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnDefine = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(-280, 225);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(300, 24);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // comboBoxAllTestsMarginTab
            // 
            this.comboBoxAllTestsMarginTab.FormattingEnabled = true;
            this.comboBoxAllTestsMarginTab.Location = new System.Drawing.Point(48, 3);
            this.comboBoxAllTestsMarginTab.Name = "comboBoxAllTestsMarginTab";
            this.comboBoxAllTestsMarginTab.Size = new System.Drawing.Size(399, 23);
            this.comboBoxAllTestsMarginTab.TabIndex = 1;
            // 
            // DefaultMarginValue
            // 
            this.DefaultMarginValue.AppMode = AppFrameWork.AppMode.ModeTest;
            this.DefaultMarginValue.AutoSize = true;
            this.DefaultMarginValue.DebugOnly = false;
            this.DefaultMarginValue.DefaultValue = "";
            this.DefaultMarginValue.HintDescription = "";
            this.DefaultMarginValue.HintLabel = "";
            this.DefaultMarginValue.Location = new System.Drawing.Point(867, 3);
            this.DefaultMarginValue.Name = "DefaultMarginValue";
            this.DefaultMarginValue.PropertyName = "";
            this.DefaultMarginValue.RaiseControlChangedEvent = true;
            this.DefaultMarginValue.Size = new System.Drawing.Size(133, 19);
            this.DefaultMarginValue.TabIndex = 2;
            this.DefaultMarginValue.Text = "Use Default Value";
            this.DefaultMarginValue.UseVisualStyleBackColor = true;
            this.DefaultMarginValue.CheckedChanged += new System.EventHandler(this.DefaultMarginValue_CheckedChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(867, 48);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(132, 34);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(867, 88);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(132, 34);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnDefine
            // 
            this.btnDefine.Location = new System.Drawing.Point(868, 128);
            this.btnDefine.Name = "btnDefine";
            this.btnDefine.Size = new System.Drawing.Size(132, 34);
            this.btnDefine.TabIndex = 5;
            this.btnDefine.Text = "Define";
            this.btnDefine.UseVisualStyleBackColor = true;
            this.btnDefine.Click += new System.EventHandler(this.btnDefine_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(870, 168);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(132, 34);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // MarginSearchTestPannel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDefine);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.DefaultMarginValue);
            this.Controls.Add(this.comboBoxAllTestsMarginTab);
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MarginSearchTestPannel";
            this.Size = new System.Drawing.Size(899, 198);
            this.Load += new System.EventHandler(this.MarginSearchTestPannel_Load);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            this.Controls.SetChildIndex(this.comboBoxAllTestsMarginTab, 0);
            this.Controls.SetChildIndex(this.DefaultMarginValue, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.btnDefine, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


    }
}
