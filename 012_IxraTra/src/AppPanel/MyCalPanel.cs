using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ControlObjects;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.TestListObj;

namespace IxraTra.AppPanel
{
    /// <summary>
    /// Calibration panel: one tab (CustCalPage) per test with calibration settings, nested tabs per
    /// test condition. Each tab holds the setting boxes the calibration methods read as properties:
    /// &lt;Tag&gt;[_&lt;condition with "__"&gt;]_CalSettingInt, _Target, _MinLimit, _MaxLimit, _Gain
    /// (and _Unit and _CalMethod, set as plain properties). The settings are saved as CalSettings.xml in the
    /// application's config folder. Counterpart of MarginSearchTestPannel.
    /// </summary>
    public class MyCalPanel : BaseBRIVATRAPanel, IAppPanel
    {
        private ComboBox comboBoxAllTestsCalTab;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnDefine;
        private Button btnSave;
        private CustFWCheckBox DefaultCalValue;

        private TabControl oTabControl = new TabControl();
        private CalSettingContainer CalConfigurationSetting = new CalSettingContainer();

        public MyCalPanel()
        {
            InitializeComponent();
            base.AppPanelType = PanelType.SEARCH;
            base.Icon = global::IxraTra.Properties.Resources.ArrowDirLeft;

            base.HostRef = null;
            base.DisplayName = "Calibration";
            base.PanelName = "CALIBRATION";

            oTabControl.Location = new Point(0, 0);
            oTabControl.Multiline = true;
            this.Controls.Add(oTabControl);
            oTabControl.SelectedIndexChanged += oTabControl_SelectedIndexChanged;
        }

        /// <summary>
        /// Hides the editing buttons and the test picker so the values can only be changed in the
        /// tabs.
        /// </summary>
        public override void DoUserMode()
        {
            btnAdd.Visible = false;
            btnDefine.Visible = false;
            btnSave.Visible = false;
            btnRemove.Visible = false;
            comboBoxAllTestsCalTab.Visible = false;

            if (oTabControl.TabPages.Count > 0)
            {
                oTabControl.SelectedIndex = 0;
            }
            base.DoUserMode();
        }

        void oTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (oTabControl.SelectedIndex == -1)
                return;

            TabPage oPage = oTabControl.TabPages[oTabControl.SelectedIndex];
            for (int i = 0; i < comboBoxAllTestsCalTab.Items.Count; i++)
            {
                if (oPage.Text + "(" + oPage.Name + ")" == comboBoxAllTestsCalTab.Items[i].ToString())
                {
                    comboBoxAllTestsCalTab.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Checking the box disables editing and resets the values to their defaults, then notifies
        /// the event handlers ("DefaultCalPanel"); not while a property file is loading.
        /// </summary>
        private void DefaultCalValue_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls(!DefaultCalValue.Checked);
            if (DefaultCalValue.Checked)
            {
                if (FWAppObj.FWCurrentAppModule != null)
                {
                    if (!((FenvoDex.FenvoDex)(object)FWAppObj.FWCurrentAppModule).IsLoadingProperty())
                    {
                        DefaultCalParameters();
                        if (FWAppObj.listEvenHandler != null)
                        {
                            foreach (FWEventHandler oHandler in FWAppObj.listEvenHandler)
                            {
                                oHandler.OnCustomEvent("DefaultCalPanel", null);
                            }
                        }
                    }
                }
            }
        }

        private CalConfiguration FindConfiguration(TestNode testNode)
        {
            foreach (CalConfiguration oConfig in CalConfigurationSetting.listCalConfiguration)
            {
                if (oConfig.TestNode != null && oConfig.TestNode.Tag == testNode.Tag)
                {
                    return oConfig;
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses the conditions of the selected test that get their own calibration settings
        /// (ConditionalCalDlg); a new condition copies the first condition's settings.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (comboBoxAllTestsCalTab.SelectedIndex == -1)
            {
                return;
            }

            TestNode testNode = (TestNode)comboBoxAllTestsCalTab.Items[comboBoxAllTestsCalTab.SelectedIndex];

            CalConfiguration CalConfigurationNode = FindConfiguration(testNode);
            if (CalConfigurationNode == null)
            {
                CalConfigurationNode = new CalConfiguration();
                CalConfigurationNode.TestNode = testNode;
            }

            ConditionalCalDlg dlg = new ConditionalCalDlg();
            dlg.CalConfigurationNode = CalConfigurationNode;
            dlg.checkBoxAllowOverlap.Checked = CalConfigurationNode.AllowOverLap;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                CalConfigurationNode.AllowOverLap = dlg.checkBoxAllowOverlap.Checked;
                List<ConditionIteration> listNodes = dlg.GetSelectedNode();
                List<CalSetting> listOld = CalConfigurationNode.listConfiguration ?? new List<CalSetting>();
                List<CalSetting> listNew = new List<CalSetting>();

                // The settings follow the dialog's order; conditions no longer selected are dropped.
                foreach (ConditionIteration oCond in listNodes)
                {
                    CalSetting oSetting = listOld.Find(s => s.CalCondition != null && s.CalCondition.ToString() == oCond.ToString());
                    if (oSetting == null)
                    {
                        oSetting = new CalSetting();
                        oSetting.CalCondition = oCond;
                        oSetting.Tag = CalConfigurationNode.TestTag;
                        if (listOld.Count > 0 && listOld[0].CalDefaultConfig != null)
                        {
                            oSetting.CalDefaultConfig = CopyConfig(listOld[0].CalDefaultConfig);
                        }
                    }
                    listNew.Add(oSetting);
                }
                CalConfigurationNode.listConfiguration = listNew;

                // One configuration per test.
                CalConfigurationSetting.listCalConfiguration.RemoveAll(c => c != null && c.TestTag == CalConfigurationNode.TestTag);
                CalConfigurationSetting.listCalConfiguration.Add(CalConfigurationNode);
            }
            CreateCalControls();
        }

        private static CalConfigDefault CopyConfig(CalConfigDefault oSource)
        {
            CalConfigDefault oCopy = new CalConfigDefault();
            oCopy.DefaultCalInput = oSource.DefaultCalInput;
            oCopy.DefaultControlGain = oSource.DefaultControlGain;
            oCopy.DefaultErrorTolerance = oSource.DefaultErrorTolerance;
            oCopy.DefaultTargetValue = oSource.DefaultTargetValue;
            oCopy.DefaultMinLimit = oSource.DefaultMinLimit;
            oCopy.DefaultMaxLimit = oSource.DefaultMaxLimit;
            oCopy.TolType = oSource.TolType;
            oCopy.Unit = oSource.Unit;
            oCopy.CalMethod = oSource.CalMethod;
            oCopy.BERTSettingUnit = oSource.BERTSettingUnit;
            return oCopy;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            try
            {
                oTabControl.Height = Height - 80;
                int iLeft = oTabControl.Location.X + oTabControl.Size.Width + 20;
                btnAdd.Location = new Point(iLeft, btnAdd.Location.Y);
                btnRemove.Location = new Point(iLeft, btnRemove.Location.Y);
                btnDefine.Location = new Point(iLeft, btnDefine.Location.Y);
                btnSave.Location = new Point(iLeft, btnSave.Location.Y);
                DefaultCalValue.Location = new Point(iLeft, DefaultCalValue.Location.Y);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds every test tab from CalConfigurationSetting. Tests with no configuration get no
        /// tab.
        /// </summary>
        private void CreateCalControls()
        {
            if (FWAppObj.TestTree == null)
                return;

            SuspendLayout();
            try
            {
                int iSelectedIndex = oTabControl.SelectedIndex;
                oTabControl.TabPages.Clear();

                List<TestNode> listTests = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                if (listTests == null)
                    return;

                foreach (TestNode oNode in listTests)
                {
                    CalConfiguration configuration = CalConfigurationSetting.listCalConfiguration.Find(c =>
                        c.TestNode == oNode || (c.TestTag != null && c.TestTag == oNode.Tag));
                    if (configuration == null)
                    {
                        continue;
                    }

                    CustCalPage oPage = new CustCalPage();
                    oPage.BackColor = Color.White;
                    oPage.Name = oNode.Tag;
                    oPage.Text = oNode.TestNodeName;
                    oPage.Owner = configuration;
                    oPage.oCalConfigDefault = configuration.CalDefaultConfig;
                    oTabControl.TabPages.Add(oPage);

                    CreateConditionPage(oPage, configuration);
                }
                if (oTabControl.TabPages.Count > iSelectedIndex && iSelectedIndex != -1)
                {
                    oTabControl.SelectedIndex = iSelectedIndex;
                }
            }
            finally
            {
                ResumeLayout();
                Refresh();
            }
        }

        #region Interface definition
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

            CreateCalControls();
            return true;
        }

        AppFrameWork.IAppPanel AppFrameWork.IAppPanel.GetUI()
        {
            return this;
        }

        bool AppFrameWork.IAppPanel.UpdateProperties()
        {
            return true;
        }

        bool AppFrameWork.IAppPanel.UpdateUI()
        {
            try
            {
                InitializePanel();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Fills the test picker: every test in template mode, otherwise the tests that already have
        /// calibration settings.
        /// </summary>
        public void InitializePanel()
        {
            oTabControl.Location = new Point(20, 40);
            oTabControl.Multiline = true;
            oTabControl.Size = new Size(600, 215);

            comboBoxAllTestsCalTab.SelectedIndex = -1;
            if (FWAppObj.TestTree == null)
                return;

            List<TestNode> listTests = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
            if (listTests == null || listTests.Count == 0)
                return;

            comboBoxAllTestsCalTab.Items.Clear();
            foreach (TestNode oNode in listTests)
            {
                if (base.GetMode() == AppMode.PropertyTemplate || FindConfiguration(oNode) != null)
                {
                    comboBoxAllTestsCalTab.Items.Add(oNode);
                }
            }

            if (comboBoxAllTestsCalTab.Items.Count > 0)
                comboBoxAllTestsCalTab.SelectedIndex = 0;
            if (oTabControl.TabPages.Count > 0)
                oTabControl.SelectedIndex = 0;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (comboBoxAllTestsCalTab.SelectedIndex == -1)
            {
                return;
            }

            TestNode testNode = (TestNode)comboBoxAllTestsCalTab.Items[comboBoxAllTestsCalTab.SelectedIndex];
            CalConfiguration CalConfigurationNode = FindConfiguration(testNode);
            if (CalConfigurationNode != null)
            {
                CalConfigurationSetting.listCalConfiguration.Remove(CalConfigurationNode);
            }
            CreateCalControls();
        }

        /// <summary>
        /// Edits the defaults of the deepest selected tab (a test or one of its conditions) with
        /// DlgCalDefinition.
        /// </summary>
        private void btnDefine_Click(object sender, EventArgs e)
        {
            if (comboBoxAllTestsCalTab.SelectedIndex == -1 || oTabControl.SelectedIndex == -1)
                return;

            CustCalPage oPage = oTabControl.TabPages[oTabControl.SelectedIndex] as CustCalPage;
            if (oPage == null)
                return;

            // Find the deepest tab control that has been selected
            while (oPage.oCalTabControl != null && oPage.oCalTabControl.SelectedIndex != -1)
            {
                CustCalPage oChild = oPage.oCalTabControl.TabPages[oPage.oCalTabControl.SelectedIndex] as CustCalPage;
                if (oChild == null)
                    break;
                oPage = oChild;
            }

            CalConfigDefault oCalConfig = oPage.oCalConfigDefault;

            DlgCalDefinition dlg = new DlgCalDefinition();
            dlg.CalConfig = oCalConfig;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (oCalConfig == null)
                {
                    oCalConfig = new CalConfigDefault();
                }
                oCalConfig.DefaultCalInput = dlg.txtInitialCalSettingInput.Text;
                oCalConfig.DefaultControlGain = dlg.txtDefaultGain.Text;
                oCalConfig.DefaultErrorTolerance = dlg.txtDefaultTol.Text;
                oCalConfig.DefaultTargetValue = dlg.txtDefaultTargetValue.Text;
                oCalConfig.DefaultMinLimit = dlg.txtMinLimit.Text;
                oCalConfig.DefaultMaxLimit = dlg.txtMaxLimit.Text;
                oCalConfig.Unit = dlg.txtUnit.Text;
                oCalConfig.BERTSettingUnit = dlg.BertSettingUnits.Text;
                oCalConfig.TolType = dlg.comboTolType.Text;
                oCalConfig.CalMethod = dlg.comboBoxCalMethod.Text;

                CalSetting setting = oPage.Owner as CalSetting;
                if (setting != null)
                    setting.CalDefaultConfig = oCalConfig;
                else
                {
                    CalConfiguration conf = oPage.Owner as CalConfiguration;
                    if (conf != null)
                        conf.CalDefaultConfig = oCalConfig;
                }

                CreateCalControls();
            }
        }

        #region PropertySerialize
        private string GetTemplatePath()
        {
            return FWAppObj.GetAppConfigPath() + "\\CalSettings.xml";
        }

        public override void SavePanel()
        {
            XmlEncription xml = new XmlEncription();

            if (GetDeveloperHashKey() == SuperDeveloperID)
            {
                CalConfigurationSetting.EncodeKey = SuperDeveloperID;
            }
            xml.Serialize(CalConfigurationSetting, GetTemplatePath());
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        /// <summary>
        /// Loads the saved settings (plain or ".BRIVATRACrypt"), resolves each TestNode again from
        /// its tag and keeps the first configuration of each tag.
        /// </summary>
        private void LoadTemplate()
        {
            string strTemplate = GetTemplatePath();
            if (!File.Exists(strTemplate) && !File.Exists(strTemplate + ".BRIVATRACrypt"))
                return;

            XmlEncription xml = new XmlEncription();
            CalSettingContainer oLoaded = xml.DeSerialize(strTemplate, typeof(CalSettingContainer)) as CalSettingContainer;
            if (oLoaded == null)
                return;
            CalConfigurationSetting = oLoaded;
            if (CalConfigurationSetting.listCalConfiguration == null)
                CalConfigurationSetting.listCalConfiguration = new List<CalConfiguration>();

            // Saved by the super developer: other keys get the user mode.
            if (CalConfigurationSetting.EncodeKey == SuperDeveloperID && GetDeveloperHashKey() != SuperDeveloperID)
            {
                DoUserMode();
            }

            List<CalConfiguration> listUnique = new List<CalConfiguration>();
            foreach (CalConfiguration oConfig in CalConfigurationSetting.listCalConfiguration)
            {
                if (oConfig == null || listUnique.Exists(c => c.TestTag == oConfig.TestTag))
                    continue;
                if (FWAppObj.TestTree != null)
                    oConfig.TestNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, oConfig.TestTag, "Tag");
                listUnique.Add(oConfig);
            }
            CalConfigurationSetting.listCalConfiguration = listUnique;

            CreateCalControls();
        }
        #endregion

        #region Create_UI_CONTROLS
        /// <summary>
        /// Builds the contents of one test tab: the fields directly on the page when the test has no
        /// conditions, otherwise one path of nested tabs per condition ("A,B" gives tab A holding
        /// tab B) with the fields on the last one.
        /// </summary>
        public void CreateConditionPage(CustCalPage oPage, CalConfiguration oConfigNode)
        {
            string strTestTag = oConfigNode.TestTag;
            if (oConfigNode.listConfiguration == null || oConfigNode.listConfiguration.Count == 0)
            {
                if (oPage.oCalConfigDefault != null)
                {
                    AddCalSettingControls(oPage, strTestTag, "", oPage.oCalConfigDefault);
                }
                return;
            }

            TabControl tabControlStart = new TabControl();
            tabControlStart.Name = oPage.Name;
            tabControlStart.Multiline = true;
            tabControlStart.Location = new Point(20, 3);
            tabControlStart.Size = new Size(800, 300);
            oPage.oCalTabControl = tabControlStart;
            oPage.AutoScroll = true;
            oPage.Controls.Clear();
            oPage.Controls.Add(tabControlStart);

            // Maps a path such as "A_B" to the inner TabControl of that page, so conditions that
            // share a leading part reuse the same tab.
            Dictionary<string, TabControl> dictPageCreated = new Dictionary<string, TabControl>();
            foreach (CalSetting oSetting in oConfigNode.listConfiguration)
            {
                if (oSetting.CalCondition == null)
                    continue;
                string[] strCondition = oSetting.CalCondition.ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                TabControl oCurrentTab = tabControlStart;
                string strFullName = "";
                CustCalPage oAddPage = null;
                for (int j = 0; j < strCondition.Length; j++)
                {
                    strFullName = (strFullName == "") ? strCondition[j] : strFullName + "_" + strCondition[j];
                    TabControl oInner;
                    if (!dictPageCreated.TryGetValue(strFullName, out oInner))
                    {
                        CustCalPage oCustPageAdd = new CustCalPage();
                        oCustPageAdd.BackColor = Color.White;
                        oCustPageAdd.Name = strFullName;
                        oCustPageAdd.Text = strCondition[j];
                        oCustPageAdd.Owner = oSetting;
                        oCustPageAdd.oCalConfigDefault = oSetting.CalDefaultConfig;
                        oCurrentTab.TabPages.Add(oCustPageAdd);

                        // Only pages that are not the last level get an inner TabControl.
                        if (j < strCondition.Length - 1)
                        {
                            oInner = new TabControl();
                            oInner.Dock = DockStyle.Fill;
                            oInner.Multiline = true;
                            oCustPageAdd.Controls.Add(oInner);
                            oCustPageAdd.oCalTabControl = oInner;
                            dictPageCreated.Add(strFullName, oInner);
                        }
                        oAddPage = oCustPageAdd;
                    }
                    else
                    {
                        oAddPage = oInner.Parent as CustCalPage;
                    }

                    if (oInner != null)
                    {
                        oCurrentTab = oInner;
                    }
                }

                if (oSetting.CalDefaultConfig != null && oAddPage != null)
                {
                    // Commas become double underscores in control names and property keys.
                    AddCalSettingControls(oAddPage, strTestTag, oSetting.CalCondition.ToString().Replace(",", "__"), oSetting.CalDefaultConfig);
                }
            }
        }

        private static string GetControlPrefix(string strTag, string strCondition)
        {
            return (strCondition == "") ? strTag : strTag + "_" + strCondition;
        }

        /// <summary>
        /// Adds the setting fields to a page; the text boxes are named tag[_condition]_field and so
        /// become the properties the calibration methods read. The unit is set as a property.
        /// </summary>
        private void AddCalSettingControls(TabPage oPage, string strTag, string strCondition, CalConfigDefault oConfigDefault)
        {
            string strPrefix = GetControlPrefix(strTag, strCondition);
            int iRow = 15;
            AddSettingRow(oPage, "Initial Setting: ", strPrefix + "_CalSettingInt", oConfigDefault.DefaultCalInput, oConfigDefault.BERTSettingUnit, ref iRow);
            AddSettingRow(oPage, "Control Gain: ", strPrefix + "_Gain", oConfigDefault.DefaultControlGain, "", ref iRow);
            AddSettingRow(oPage, "Target Value: ", strPrefix + "_Target", oConfigDefault.DefaultTargetValue, oConfigDefault.Unit, ref iRow);
            AddSettingRow(oPage, "Min Limit: ", strPrefix + "_MinLimit", oConfigDefault.DefaultMinLimit, oConfigDefault.Unit, ref iRow);
            AddSettingRow(oPage, "Max Limit: ", strPrefix + "_MaxLimit", oConfigDefault.DefaultMaxLimit, oConfigDefault.Unit, ref iRow);

            FWAppObj.SetProperty(strPrefix + "_Unit", oConfigDefault.Unit);
            FWAppObj.SetProperty(strPrefix + "_CalMethod", oConfigDefault.CalMethod);
        }

        private void AddSettingRow(TabPage oPage, string strLabel, string strName, string strValue, string strUnit, ref int iRow)
        {
            Label oLabel = new Label();
            oLabel.Text = strLabel;
            oLabel.Location = new Point(5, iRow);
            oLabel.Size = new Size(120, 20);
            oPage.Controls.Add(oLabel);

            CustFWTextBox oTxtBox = new CustFWTextBox();
            oTxtBox.Name = strName;
            oTxtBox.Text = strValue;
            oTxtBox.Location = new Point(125, iRow);
            oPage.Controls.Add(oTxtBox);

            if (!string.IsNullOrEmpty(strUnit))
            {
                Label oUnit = new Label();
                oUnit.Text = strUnit;
                oUnit.Location = new Point(225, iRow);
                oPage.Controls.Add(oUnit);
            }
            iRow += 25;
        }
        #endregion

        #region ParaProperties
        private IEnumerable<KeyValuePair<string, CalConfigDefault>> GetAllSettings()
        {
            foreach (CalConfiguration oConfig in CalConfigurationSetting.listCalConfiguration)
            {
                if (oConfig.TestTag == null)
                    continue;
                if (oConfig.CalDefaultConfig != null)
                    yield return new KeyValuePair<string, CalConfigDefault>(oConfig.TestTag, oConfig.CalDefaultConfig);
                if (oConfig.listConfiguration == null)
                    continue;
                foreach (CalSetting oSetting in oConfig.listConfiguration)
                {
                    if (oSetting.CalCondition != null && oSetting.CalDefaultConfig != null)
                        yield return new KeyValuePair<string, CalConfigDefault>(
                            GetControlPrefix(oConfig.TestTag, oSetting.CalCondition.ToString().Replace(",", "__")), oSetting.CalDefaultConfig);
                }
            }
        }

        /// <summary>
        /// Pushes the stored defaults into the properties the setting boxes stand for.
        /// </summary>
        private void DefaultCalParameters()
        {
            foreach (KeyValuePair<string, CalConfigDefault> oItem in GetAllSettings())
            {
                FWAppObj.SetProperty(oItem.Key + "_CalSettingInt", oItem.Value.DefaultCalInput);
                FWAppObj.SetProperty(oItem.Key + "_Gain", oItem.Value.DefaultControlGain);
                FWAppObj.SetProperty(oItem.Key + "_Target", oItem.Value.DefaultTargetValue);
                FWAppObj.SetProperty(oItem.Key + "_MinLimit", oItem.Value.DefaultMinLimit);
                FWAppObj.SetProperty(oItem.Key + "_MaxLimit", oItem.Value.DefaultMaxLimit);
            }
        }

        /// <summary>
        /// Enables or disables the setting boxes, found by property name.
        /// </summary>
        private void EnableControls(bool bEnable)
        {
            foreach (KeyValuePair<string, CalConfigDefault> oItem in GetAllSettings())
            {
                foreach (string strField in new string[] { "_CalSettingInt", "_Gain", "_Target", "_MinLimit", "_MaxLimit" })
                {
                    Control oControl = FWAppControl.GetControl(oItem.Key + strField);
                    if (oControl != null)
                        oControl.SetEnabled(bEnable);
                }
            }
        }
        #endregion

        private void InitializeComponent()
        {
            this.comboBoxAllTestsCalTab = new ComboBox();
            this.DefaultCalValue = new CustFWCheckBox();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.btnDefine = new Button();
            this.btnSave = new Button();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new Point(-280, 225);
            this.checkBoxIncludePanel.Size = new Size(300, 24);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // comboBoxAllTestsCalTab
            // 
            this.comboBoxAllTestsCalTab.FormattingEnabled = true;
            this.comboBoxAllTestsCalTab.Location = new Point(48, 3);
            this.comboBoxAllTestsCalTab.Name = "comboBoxAllTestsCalTab";
            this.comboBoxAllTestsCalTab.Size = new Size(399, 23);
            this.comboBoxAllTestsCalTab.TabIndex = 1;
            // 
            // DefaultCalValue: its name is the property "DefaultCalValue" (SinkTestAppEvent)
            // 
            this.DefaultCalValue.AppMode = AppFrameWork.AppMode.ModeTest;
            this.DefaultCalValue.AutoSize = true;
            this.DefaultCalValue.DebugOnly = false;
            this.DefaultCalValue.DefaultValue = "";
            this.DefaultCalValue.HintDescription = "";
            this.DefaultCalValue.HintLabel = "";
            this.DefaultCalValue.Location = new Point(867, 3);
            this.DefaultCalValue.Name = "DefaultCalValue";
            this.DefaultCalValue.PropertyName = "";
            this.DefaultCalValue.RaiseControlChangedEvent = true;
            this.DefaultCalValue.Size = new Size(133, 19);
            this.DefaultCalValue.TabIndex = 2;
            this.DefaultCalValue.Text = "Use Default Value";
            this.DefaultCalValue.UseVisualStyleBackColor = true;
            this.DefaultCalValue.CheckedChanged += new EventHandler(this.DefaultCalValue_CheckedChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new Point(867, 48);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(132, 34);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new Point(867, 88);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(132, 34);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnDefine
            // 
            this.btnDefine.Location = new Point(867, 128);
            this.btnDefine.Name = "btnDefine";
            this.btnDefine.Size = new Size(132, 34);
            this.btnDefine.TabIndex = 5;
            this.btnDefine.Text = "Define";
            this.btnDefine.UseVisualStyleBackColor = true;
            this.btnDefine.Click += new EventHandler(this.btnDefine_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(867, 168);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(132, 34);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // MyCalPanel
            // 
            this.AutoScaleDimensions = new SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDefine);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.DefaultCalValue);
            this.Controls.Add(this.comboBoxAllTestsCalTab);
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Margin = new Padding(4);
            this.Name = "MyCalPanel";
            this.Size = new Size(899, 198);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
