/*
 * A WinForms panel that lets a user build, edit, reorder, delete and save "test conditions", each
 * shown as a tab of check boxes. The condition list is shared through
 * FWAppObj.TestConditionContainer, and each condition tag and test variable is kept in the host's
 * property bag. Initiaize clears the tabs and the shared list, then LoadTemplate reads
 * TestConditions.xml and calls UpdateTestConditions, which rebuilds every tab from the list. Every
 * edit changes the list first and then calls UpdateTestConditions again. SavePanel writes the list
 * and the test tree back to the app config folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using Microsoft.Win32;
using System.IO;

namespace AppFrameWork.TestConditionsObj
{
    public class TestConditionPanel : BaseBRIVATRAPanel, IAppPanel
    {
        /// <summary>
        /// Holds one tab per condition. The designer's two placeholder pages are cleared by
        /// Initiaize and UpdateTestConditions.
        /// </summary>
        private TabControl tabTestCondition;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button btnAddCondition;
        private Button btnSave;
        private Button btnDeleteTab;
        private Button btnRenameTab;
        private Button btnEditTab;
        private Button btnLeft;
        private Button btnRight;
        /// <summary>
        /// Shared tooltip; oButton_MouseHover sets each tab's tooltip text when the mouse rests on
        /// its tag button.
        /// </summary>
        ToolTip ToolTipText = new ToolTip();
        /// <summary>
        /// The same object as FWAppObj.TestConditionContainer once the constructor or LoadTemplate
        /// has run. All list edits in this panel go through it.
        /// </summary>
        public TestConditionContainer TestConditions = null;
        private System.ComponentModel.IContainer components = null;
        public TestConditionPanel()
        {
            TestConditions = null;
            InitializeComponent();
            AppPanelType = PanelType.TEST_CONDITION;
            this.Icon = global::AppFrameWork.Properties.Resources.ConditionPanelIcon;
            HostRef = null;
            DisplayName = "Conditions";
            PanelName = "CONDTIONS";
            // Taken after InitializeComponent, so it picks up whatever container the framework
            // already holds. LoadTemplate may later replace both references.
            TestConditions = FWAppObj.TestConditionContainer;
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Read-only view: hides all editing and reordering buttons and grows the tab control to
        /// the panel size less 20 pixels in each direction, placed at (5,5).
        /// </summary>
        public override void DoUserMode()
        {
            btnAddCondition.Visible = false;
            btnDeleteTab.Visible = false;
            btnEditTab.Visible = false;
            btnSave.Visible = false;
            btnRenameTab.Visible = false;

            tabTestCondition.Size = new Size(Size.Width - 20, Size.Height - 20);
            tabTestCondition.Location = new Point(5, 5);
            btnLeft.Visible = false;
            btnRight.Visible = false;
            base.DoUserMode();
        }
        /// <summary>
        /// Returns false if clearing or loading throws. When no conditions file exists, the panel
        /// is left with no tabs and an empty shared list.
        /// </summary>
        public bool Initiaize(Host host)
        {
            try
            {
                tabTestCondition.TabPages.Clear();
                if (FWAppObj.TestConditionContainer != null)
                {
                    if (FWAppObj.TestConditionContainer.lTestConditon != null)
                    {
                        // The shared list is emptied before loading so that stale conditions do
                        // not survive when the file is missing.
                        FWAppObj.TestConditionContainer.lTestConditon.Clear();
                    }
                }
                LoadTemplate();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The tab control is sized to the panel height less 50. In DockStyle the panel first takes
        /// its parent's client height, and the tab control then gets 80 less. The empty catch
        /// absorbs failures such as a missing Parent.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            tabTestCondition.Height = Height - 50;
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    Height = this.Parent.ClientRectangle.Height;

                    tabTestCondition.Height = Height - 80;
                }
            }
            catch (Exception)
            {
            }

            base.OnResize(e);
        }
        /// <summary>
        /// Handler for "Add Condition". The dialog fills a new condition through the ref argument,
        /// which is added only when its tag is not blank, and its property is seeded with "None".
        /// The tabs are rebuilt even when the dialog is cancelled.
        /// </summary>
        private void btnGenerateConditions_Click(object sender, EventArgs e)
        {

            TestConditionDlg dlg = new TestConditionDlg();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                TestCondition condition = null;
                dlg.UpdateConditionFromDialog(ref condition);
                if (condition != null)
                {
                    if (!string.IsNullOrWhiteSpace(condition.ConditionTag))
                    {
                        if (TestConditions.lTestConditon == null)
                        {
                            TestConditions.lTestConditon = new List<TestCondition>();
                        }
                        TestConditions.lTestConditon.Add(condition);
                        FWAppObj.SetProperty(condition.ConditionTag, "None");
                    }
                }
            }

            UpdateTestConditions();
        }
        /// <summary>
        /// Rebuilds every tab from the list in list order, skipping null entries. Each tab is named
        /// by ConditionTag, which the delete, edit and move handlers match against. Its check boxes
        /// sit at x=60, y=20+20·n, so the third variable (n=2) lands at y=60.
        /// </summary>
        public void UpdateTestConditions()
        {
            tabTestCondition.TabPages.Clear();
            foreach (TestCondition condition in TestConditions.lTestConditon)
            {
                if (condition == null)
                {
                    continue;
                }

                if (condition.ConditionTag != null)
                {
                    // Each rebuild resets the condition's property to "None", whatever state it
                    // had before.
                    FWAppObj.SetProperty(condition.ConditionTag, "None");
                }
                TabPage tab = new TabPage();
                tab.Name = condition.ConditionTag;
                tab.Text = condition.Description;
                tab.BackColor = Color.White;
                tab.AutoScroll = true;
                tabTestCondition.TabPages.Add(tab);
                int yMargin = 60;
                int yMarginM = 20;
                int oflset = 20;
                int checkCount = 0;
                foreach (TestVar var in condition.lTestVars)
                {
                    CustConditionCheckBox ocheck = new CustConditionCheckBox();
                    ocheck.Text = var.Description;
                    ocheck.Name = var.Variable;
                    ocheck.Size = new Size(300, ocheck.Height);
                    ocheck.Location = new Point(yMargin, checkCount * oflset + yMarginM);
                    ocheck.TestVariable = var;
                    // The handler is attached before Checked is set from var.Selected. A variable
                    // that loads as selected therefore raises CheckedChanged during the rebuild.
                    ocheck.CheckedChanged += new EventHandler(OCheckBox_CheckedChanged);
                    tab.Controls.Add(ocheck);
                    ocheck.Checked = var.Selected;
                    ocheck.IsTestCondition = true;
                    ocheck.Visible = true;
                    checkCount++;
                }

                // This small button carries the tooltip. Its name is "ToolTip" plus the
                // description, and oButton_MouseHover strips that prefix to look the condition up.
                Button tip = new Button();
                tip.Name = "ToolTip" + condition.Description;
                tip.Size = new Size(20, 10);
                tip.Location = new Point(5, 5);
                tip.Font = new Font(FontFamily.GenericSerif, 0.2f);
                tip.MouseHover += new EventHandler(oButton_MouseHover);
                tip.Text = "....";
                tab.Controls.Add(tip);
                if (!string.IsNullOrEmpty(condition.NoteDescription))
                {
                    TextBox tbDescription = new TextBox();
                    // The note box takes the right 30% of the tab: for a width of 200 it starts at
                    // x=140 and is 55 wide.
                    tbDescription.Location = new Point(tab.Width - (int)(tab.Width * 0.3), 10);
                    tab.Controls.Add(tbDescription);
                    tbDescription.Multiline = true;
                    tbDescription.BackColor = Color.LightYellow;
                    tbDescription.Width = (int)(tab.Width * 0.3) - 5;
                    tbDescription.Height = tab.ClientSize.Height - 20;
                    // CRLF is first collapsed to LF so that the second Replace turns every line
                    // break into exactly one CRLF, which a multiline TextBox needs to show line
                    // breaks.
                    tbDescription.Text = condition.NoteDescription.Replace("\r\n", "\n").Replace("\n", "\r\n");
                    tbDescription.BringToFront();
                }
            }
        }

        private void OCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// In DockStyle, any tick change asks the current module's test panel to refresh its UI.
        /// Without a host or a current module, nothing happens.
        /// </summary>
        private void OCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FWAppObj.FWHost != null)
            {
                if (FWAppObj.FWCurrentAppModule != null)
                {
                    if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                    {
                        ((IAppPanel)((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).mTestPanel).UpdateUI();
                    }
                }
            }
        }

        private void oButton_MouseHover(object sender, EventArgs e)
        {

            string tooltip;
            // Every "ToolTip" in the name is removed and the rest is passed to GetCondition, so
            // the lookup key is the condition's Description, not its tag.
            tooltip = "Condition Tag: " + TestConditions.GetCondition(((Control)sender).Name.Replace("ToolTip", "")).ConditionTag;
            ToolTipText.SetToolTip(((Control)sender), tooltip);
        }

        /// <summary>
        /// Same refresh as a check box change. Returns false if the host, module or panel lookup
        /// throws.
        /// </summary>
        bool IAppPanel.UpdateProperties()
        {
            bool bret = true;
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    ((IAppPanel)((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).mTestPanel).UpdateUI();

                }
            }
            catch (Exception)
            {
                bret = false;
            }
            return bret;
        }

        bool IAppPanel.UpdateUI()
        {
            bool bret = true;
            try
            {
            }
            catch (Exception)
            {
                bret = false;
            }
            base.UpdateUI();
            return bret;
        }

        /// <summary>
        /// Asks for confirmation, then removes the selected condition from the list, removes its
        /// variables and tag from the property bag, and adjusts the test tree. Finally it drops the
        /// selected tab without a full rebuild.
        /// </summary>
        private void btnDeleteTab_Click(object sender, EventArgs e)
        {
            if (tabTestCondition.TabPages == null || tabTestCondition.SelectedTab == null)
            {
                return;
            }
            DialogResult result = MessageBox.Show("Would you like to remove test condition " + tabTestCondition.SelectedTab.Text, "Delete Condition", MessageBoxButtons.OKCancel);

            if (result == DialogResult.OK)
            {
                foreach (TestCondition con in TestConditions.lTestConditon)
                {
                    if (con.ConditionTag == tabTestCondition.SelectedTab.Name)
                    {
                        TestConditions.lTestConditon.Remove(con);
                        //Remove vars
                        if (con.lTestVars != null)
                        {
                            for (int i = 0; i < con.lTestVars.Count; i++)
                            {
                                if (FWAppObj.FWHost.PropertyBag.IsExists(con.lTestVars[i].Variable))
                                {
                                    FWAppObj.FWHost.PropertyBag.RemoveProperty(con.lTestVars[i].Variable);
                                }
                            }
                        }

                        if (FWAppObj.FWHost.PropertyBag.IsExists(con.ConditionTag))
                        {
                            FWAppObj.FWHost.PropertyBag.RemoveProperty(con.ConditionTag);
                        }

                        if (FWAppObj.TestTree != null)
                        {
                            FWAppObj.TestTree.AdjustTreeNodeWhenConditionRemoved(con);
                        }
                        // Breaking right after Remove keeps the foreach from advancing over a list
                        // it has just changed.
                        break;
                    }
                }
                tabTestCondition.TabPages.RemoveAt(tabTestCondition.SelectedIndex);
            }
        }
        /// <summary>
        /// When the current developer hash key equals SuperDeveloperID, that ID is stamped into
        /// EncodeKey. LoadTemplate then switches any other user to the read-only mode. The test
        /// tree is saved alongside, after its app and license names are refreshed.
        /// </summary>
        public override void SavePanel()
        {
            XmlEncription xmlEncript = new XmlEncription();
            if (TestConditions != null)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    TestConditions.EncodeKey = SuperDeveloperID;
                }

            }
            // Written even when TestConditions is null. Only the EncodeKey stamp depends on the
            // null check.
            xmlEncript.Serialize(TestConditions, FWAppObj.GetAppConfigPath() + "\\TestConditions.xml");

            if (FWAppObj.TestTree != null)
            {
                XmlEncription xmlTestTreeEncript = new XmlEncription();
                FWAppObj.TestTree.AppName = FWAppObj.GetAppName();
                FWAppObj.TestTree.AppLicenseName = FWAppObj.GetAppLicenseName();

                xmlTestTreeEncript.Serialize(FWAppObj.TestTree, FWAppObj.GetAppConfigPath() + "\\TestTree.xml");
            }

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }
        /// <summary>
        /// Replaces the panel's and the framework's container with the loaded one, so every later
        /// edit works on the loaded object.
        /// </summary>
        private void LoadTemplate()
        {
            // Either the plain file or its ".BRIVATRACrypt" form triggers a load. DeSerialize is
            // always given the plain path.
            if (File.Exists(FWAppObj.GetAppConfigPath() + "\\TestConditions.xml") || File.Exists(FWAppObj.GetAppConfigPath() + "\\TestConditions.xml.BRIVATRACrypt"))
            {
                XmlEncription xmlEncript = new XmlEncription();
                TestConditions = xmlEncript.DeSerialize(FWAppObj.GetAppConfigPath() + "\\TestConditions.xml", typeof(TestConditionContainer)) as TestConditionContainer;
                FWAppObj.TestConditionContainer = TestConditions;
                if (FWAppObj.TestConditionContainer.EncodeKey == SuperDeveloperID)
                {
                    if (GetDeveloperHashKey() != SuperDeveloperID)
                    {
                        DoUserMode();
                    }
                }
                UpdateTestConditions();
            }


        }

        /// <summary>
        /// Finds the condition behind the selected tab. If none matches, the dialog edits a new,
        /// unattached TestCondition. On OK, the old variable and tag properties are removed before
        /// the dialog writes its changes back, and the rebuild seeds the tag with "None" again.
        /// </summary>
        private void btnEditTab_Click(object sender, EventArgs e)
        {
            TestConditionDlg dlg = new TestConditionDlg();
            dlg.bEdit = true;
            //find the condition
            TestCondition modifiedcondition = new TestCondition();
            foreach (TestCondition condition in TestConditions.lTestConditon)
            {
                if (condition.ConditionTag == tabTestCondition.TabPages[tabTestCondition.SelectedIndex].Name)
                {
                    modifiedcondition = condition;
                    break;
                }
            }
            dlg.UpdateDialogFromCondition(modifiedcondition);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (modifiedcondition != null)
                {
                    if (modifiedcondition.lTestVars != null)
                    {
                        for (int i = 0; i < modifiedcondition.lTestVars.Count; i++)
                        {
                            if (FWAppObj.FWHost.PropertyBag.IsExists(modifiedcondition.lTestVars[i].Variable))
                            {
                                FWAppObj.FWHost.PropertyBag.RemoveProperty(modifiedcondition.lTestVars[i].Variable);
                            }
                        }
                    }
                    FWAppObj.FWHost.PropertyBag.RemoveProperty(modifiedcondition.ConditionTag);
                }
                dlg.UpdateConditionFromDialog(ref modifiedcondition);
            }
            UpdateTestConditions();
        }

        /// <summary>
        /// Swaps the selected condition with the one before it in the list, rebuilds, and keeps the
        /// moved tab selected. With [A,B,C] and C selected (index 2), the list becomes [A,C,B] and
        /// index 1 is selected.
        /// </summary>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            if (TestConditions == null)
            {
                return;
            }
            
            if (TestConditions.lTestConditon == null)
            {
                return;
            }
            
            int index = tabTestCondition.SelectedIndex;
            // The first tab cannot move further left.
            if(index == 0)
            {
                return;
            }

            for (int i = 0; i<TestConditions.lTestConditon.Count ; i++)
            {
                TestCondition con = TestConditions.lTestConditon[i];
                if (con.ConditionTag == tabTestCondition.TabPages[tabTestCondition.SelectedIndex].Name)
                {
                    if (i != 0)
                    {
                        TestCondition temp = TestConditions.lTestConditon[i-1];
                        TestConditions.lTestConditon[i - 1] = con;
                        TestConditions.lTestConditon[i] = temp;
                    }
                    break;
                }
            }
            UpdateTestConditions();
            if (index - 1 >= 0)
            {
                tabTestCondition.SelectedIndex = index - 1;
            }

        }

        /// <summary>
        /// Mirror of btnLeft_Click: with [A,B,C] and A selected (index 0), the list becomes [B,A,C]
        /// and index 1 is selected. The last tab returns early.
        /// </summary>
        private void btnRight_Click(object sender, EventArgs e)
        {
            if (TestConditions == null)
            {
                return;
            }

            if (TestConditions.lTestConditon == null)
            {
                return;
            }

            int index = tabTestCondition.SelectedIndex;
            if(index == tabTestCondition.TabPages.Count -1)
            {
                return;
            }

            for (int i = 0; i < TestConditions.lTestConditon.Count; i++)
            {
                TestCondition con = TestConditions.lTestConditon[i];
                if (con.ConditionTag == tabTestCondition.TabPages[tabTestCondition.SelectedIndex].Name)
                {
                    if (i < TestConditions.lTestConditon.Count - 1)
                    {
                        TestCondition temp = TestConditions.lTestConditon[i + 1];
                        TestConditions.lTestConditon[i + 1] = con;
                        TestConditions.lTestConditon[i] = temp;
                    }
                    break;
                }
            }
            UpdateTestConditions();
            if (index + 1 < tabTestCondition.TabPages.Count)
            {
                tabTestCondition.SelectedIndex = index + 1;
            }
        }

        private void btnRenameTab_Click(object sender, EventArgs e)
        {

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Generated designer code
        /// <summary>
        /// Designer layout. checkBoxIncludePanel is not declared here and is placed as an inherited
        /// control. Each SetChildIndex(…, 0) call moves that control to the front, so the last one
        /// called, checkBoxIncludePanel, ends up in front and the tab control furthest back.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabTestCondition = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.btnAddCondition = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDeleteTab = new System.Windows.Forms.Button();
            this.btnRenameTab = new System.Windows.Forms.Button();
            this.btnEditTab = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.tabTestCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(20, 225);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(300, 24);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // tabTestCondition
            // 
            this.tabTestCondition.Controls.Add(this.tabPage1);
            this.tabTestCondition.Controls.Add(this.tabPage2);
            this.tabTestCondition.Location = new System.Drawing.Point(49, 46);
            this.tabTestCondition.Name = "tabTestCondition";
            this.tabTestCondition.SelectedIndex = 0;
            this.tabTestCondition.Size = new System.Drawing.Size(397, 156);
            this.tabTestCondition.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(389, 130);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabTestConditions";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(389, 130);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // btnAddCondition
            // 
            this.btnAddCondition.BackColor = System.Drawing.Color.White;
            this.btnAddCondition.Location = new System.Drawing.Point(49, 10);
            this.btnAddCondition.Name = "btnAddCondition";
            this.btnAddCondition.Size = new System.Drawing.Size(127, 30);
            this.btnAddCondition.TabIndex = 3;
            this.btnAddCondition.Text = "Add Condition";
            this.btnAddCondition.UseVisualStyleBackColor = false;
            this.btnAddCondition.Click += new System.EventHandler(this.btnGenerateConditions_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(482, 148);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(123, 39);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDeleteTab
            // 
            this.btnDeleteTab.BackColor = System.Drawing.Color.White;
            this.btnDeleteTab.Location = new System.Drawing.Point(482, 68);
            this.btnDeleteTab.Name = "btnDeleteTab";
            this.btnDeleteTab.Size = new System.Drawing.Size(123, 34);
            this.btnDeleteTab.TabIndex = 5;
            this.btnDeleteTab.Text = "Delete Tab";
            this.btnDeleteTab.UseVisualStyleBackColor = false;
            this.btnDeleteTab.Click += new System.EventHandler(this.btnDeleteTab_Click);
            // 
            // btnRenameTab
            // 
            this.btnRenameTab.BackColor = System.Drawing.Color.White;
            this.btnRenameTab.Location = new System.Drawing.Point(482, 26);
            this.btnRenameTab.Name = "btnRenameTab";
            this.btnRenameTab.Size = new System.Drawing.Size(123, 36);
            this.btnRenameTab.TabIndex = 6;
            this.btnRenameTab.Text = "Rename Tab";
            this.btnRenameTab.UseVisualStyleBackColor = false;
            this.btnRenameTab.Visible = false;
            this.btnRenameTab.Click += new System.EventHandler(this.btnRenameTab_Click);
            // 
            // btnEditTab
            // 
            this.btnEditTab.BackColor = System.Drawing.Color.White;
            this.btnEditTab.Location = new System.Drawing.Point(482, 108);
            this.btnEditTab.Name = "btnEditTab";
            this.btnEditTab.Size = new System.Drawing.Size(123, 34);
            this.btnEditTab.TabIndex = 7;
            this.btnEditTab.Text = "Edit";
            this.btnEditTab.UseVisualStyleBackColor = false;
            this.btnEditTab.Click += new System.EventHandler(this.btnEditTab_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Location = new System.Drawing.Point(444, 38);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(16, 23);
            this.btnLeft.TabIndex = 8;
            this.btnLeft.Text = "<";
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // btnRight
            // 
            this.btnRight.Location = new System.Drawing.Point(460, 38);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(16, 23);
            this.btnRight.TabIndex = 9;
            this.btnRight.Text = ">";
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // TestConditionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.btnLeft);
            this.Controls.Add(this.btnEditTab);
            this.Controls.Add(this.btnRenameTab);
            this.Controls.Add(this.btnDeleteTab);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnAddCondition);
            this.Controls.Add(this.tabTestCondition);
            this.Name = "TestConditionPanel";
            this.Size = new System.Drawing.Size(796, 206);
            this.Controls.SetChildIndex(this.tabTestCondition, 0);
            this.Controls.SetChildIndex(this.btnAddCondition, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnDeleteTab, 0);
            this.Controls.SetChildIndex(this.btnRenameTab, 0);
            this.Controls.SetChildIndex(this.btnEditTab, 0);
            this.Controls.SetChildIndex(this.btnLeft, 0);
            this.Controls.SetChildIndex(this.btnRight, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            this.tabTestCondition.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Explicit IAppPanel size members that forward to the control's own Width and Height.
        /// </summary>
        int IAppPanel.Width { get => this.Width; set => this.Width = value; }
        int IAppPanel.Height { get => this.Height; set => this.Height = value; }
    }
}
