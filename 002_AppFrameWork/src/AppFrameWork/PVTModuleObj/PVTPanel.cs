/*
 * Hosts the editor for PVT stress conditions: a tab control with one tab per condition, each
 * listing its variables as a check box and a value box, plus buttons to add, edit, delete, save
 * and reload conditions. The condition list lives in PVTStressTestPlan.PVTConditionCollection and
 * is reached through the PVTConditions property, so other code shares the same list. LoadTemplate
 * reads PVTConfig.xml and TestTree.xml from the app config folder, and SavePanel writes them back.
 * Every path that changes the list ends with UpdateTestConditions, which discards and rebuilds all
 * tabs from it. Condition names and variable names are also kept as keys in the host property bag,
 * and edit and delete remove those keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Drawing.Text;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.ControlObjects;
using AppFrameWork.TestListObj;



namespace AppFrameWork.PVTModuleObj
{
    /// <summary>
    /// Panel shown by the host through IAppPanel; the Width and Height members of that interface
    /// map directly onto the control's own size.
    /// </summary>
    public class PVTPanel : BaseBRIVATRAPanel, IAppPanel
    {
        private System.Windows.Forms.Button btnAddCondition;
        private System.Windows.Forms.Button btnRight;
        private System.Windows.Forms.Button btnLeft;
        private System.Windows.Forms.Button btnEditTab;
        private System.Windows.Forms.Button btnDeleteTab;
        private System.Windows.Forms.Button btnSave;
        /// <summary>
        /// Rebuilt by UpdateTestConditions; each tab's Name holds its condition's ConditionName,
        /// which edit and delete use to find the condition.
        /// </summary>
        private DevComponents.DotNetBar.TabControl tabPVTCondition;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel1;
        private DevComponents.DotNetBar.TabItem tabItem1;
        private System.Windows.Forms.Button btnApplyToTest;
        private Button btnRestoreDefault;
        /// <summary>
        /// One ToolTip shared by all per-tab hover buttons; its text is set on each hover in
        /// oButton_MouseHover.
        /// </summary>
        private ToolTip toolTipStressCondition;

        /// <summary>
        /// Forwards to the shared collection on PVTStressTestPlan instead of a field, so assigning
        /// here replaces the list for every user of that collection. It may be null until a file is
        /// loaded or a condition is added.
        /// </summary>
        public PVTContainers PVTConditions
        {
            get
            {
                return PVTStressTestPlan.PVTConditionCollection;
            }
            set
            {
                PVTStressTestPlan.PVTConditionCollection = value;
            }
        }

        public PVTPanel()
        {
            // Designer setup must run first because the lines below touch tabPVTCondition.
            InitializeComponent();
            HostRef = null;
            DisplayName = "PVT Configuration";
            PanelName = "PVTConfiguration";
            AppPanelType = PanelType.CUSTOM;
            Icon = AppFrameWork.Properties.Resources.PVTIcon;
               // Hide the default PVTStress but it still use for defining temperture and voltage.
            tabPVTCondition.Visible = false;
        }

        /*
         * Purpose:
         *  Initialize which loads the conditions from PVTConfig.xml
         */
        public bool Initiaize(Host host)
        {
            // Any exception from loading or building the tabs is swallowed and reported only as a
            // false return.
            try
            {
                LoadTemplate();
                UpdateTestConditions();
            }
            catch (Exception)
            {

                return false;
            }

            return true;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Invalidates before the base handler so the whole surface repaints after a resize;
            // the tab control's height is recalculated only in UpdateTestConditions, not here.
            this.Invalidate();
            base.OnSizeChanged(e);
        }

        public void LoadTemplate()
        {
            // When neither the plain nor the encrypted config file exists, nothing is loaded and
            // the current list stays as it is.
            if (System.IO.File.Exists(FWAppObj.GetAppConfigPath() + "\\PVTConfig.xml")
                || System.IO.File.Exists(FWAppObj.GetAppConfigPath() + "\\PVTConfig.xml.BRIVATRACrypt"))
            {
                XmlEncription xmlFile = new XmlEncription();
                // The file check accepts either the plain PVTConfig.xml or its .BRIVATRACrypt form,
                // but the plain path is always the one passed to DeSerialize.
                PVTConditions = xmlFile.DeSerialize(FWAppObj.GetAppConfigPath() + "\\PVTConfig.xml", typeof(PVTContainers)) as PVTContainers;
                if (System.IO.File.Exists(FWAppObj.GetAppConfigPath() + "\\PVTConfig.xml")
                    || System.IO.File.Exists(FWAppObj.GetAppConfigPath() + "\\PVTConfig.xml.BRIVATRACrypt"))
                {
                    xmlFile = new XmlEncription();
                    // TestTree.xml is read from the same folder and replaces FWAppObj.TestTree,
                    // which SavePanel writes back.
                    FWAppObj.TestTree = xmlFile.DeSerialize(FWAppObj.GetAppConfigPath() + "\\TestTree.xml", typeof(TestTree)) as TestTree;
                    UpdateTestConditions();
                }
            }
        }

        public override void SavePanel()
        {
            // Writes the condition list and the test tree to the plain file names in the config
            // folder, replacing whatever was saved before.
            XmlEncription xmlFile = new XmlEncription();
            xmlFile.Serialize(PVTConditions, FWAppObj.GetAppConfigPath() + "\\PVTConfig.xml");
            xmlFile.Serialize(FWAppObj.TestTree, FWAppObj.GetAppConfigPath() + "\\TestTree.xml");
        }

        private void btnAddCondition_Click(object sender, EventArgs e)
        {
            PVTConditionDlg oCondition = new PVTConditionDlg();
            // On OK the dialog fills newObj through the ref argument; a null result or a blank
            // name adds nothing.
            var result = oCondition.ShowDialog();
            if (result == DialogResult.OK)
            {
                PVTCondition newObj = null;
                oCondition.UpdateConditionFromDialog(ref newObj);
                if (newObj != null)
                {
                    if (!String.IsNullOrWhiteSpace(newObj.ConditionName))
                    {
                        // Container and list are created on demand so a first condition can be
                        // added even when no config file was loaded.
                        if (PVTConditions == null)
                        {
                            PVTConditions = new PVTContainers();
                        }

                        if (PVTConditions.lPVTConditions == null)
                        {
                            PVTConditions.lPVTConditions = new List<PVTCondition>();
                        }
                        PVTConditions.lPVTConditions.Add(newObj);

                        // Registers the new condition name in the property bag with the value
                        // "None".
                        FWAppObj.SetProperty(newObj.ConditionName, "None");
                    }
                }
            }

            // Runs on cancel too, so the tabs always reflect the list.
            UpdateTestConditions();
        }

        /*
         * Purpose:
         *  Based on test condition it would like to stress Power, voltage, Temperature etc above
         * compare to phone operation. This function update check box which would like to stress
         */
        public void UpdateTestConditions()
        {
            // All tabs, including the designer's placeholder tabItem1, are discarded and recreated
            // on every call, so controls never pile up across calls.
            tabPVTCondition.Tabs.Clear();

            // A missing container, a missing list or an empty list each hide the tab control and
            // leave it without tabs.
            if (PVTConditions == null)
            {
                tabPVTCondition.Visible = false;
                return;

            }

            if (PVTConditions.lPVTConditions == null)
            {
                tabPVTCondition.Visible = false;
                return;
            }

            if (PVTConditions.lPVTConditions.Count == 0)
            {
                tabPVTCondition.Visible = false;
                return;
            }

            // Keeps the width and stretches the height to the panel height minus 20; for example,
            // a 202-pixel panel gives 182.
            tabPVTCondition.Size = new System.Drawing.Size(tabPVTCondition.Size.Width, this.Height - 20);
            foreach (PVTCondition oPVTCondition in PVTConditions.lPVTConditions)
            {
                if (oPVTCondition == null)
                {
                    continue;
                }

                // Resets the condition's bag entry to "None" on every rebuild, overwriting any
                // value it held.
                if (oPVTCondition.ConditionName != null)
                {
                    FWAppObj.SetProperty(oPVTCondition.ConditionName, "None");
                }


                // Tab text is the Description while Name is the ConditionName; edit and delete
                // match on Name.
                var oReference = tabPVTCondition.CreateTab(oPVTCondition.Description);
                oReference.Name = oPVTCondition.ConditionName;
                oReference.Text = oPVTCondition.Description;

                // Rows put the check box at x = 60 and the value box at x = 300, starting at y =
                // 20 and stepping 20 pixels; the third variable (i = 2) sits at y = 60.
                int z_axis = 60;
                int y_axis = 20;
                int item_padding = 20;
                int i = 0;
                var oTabControlPanel = (DevComponents.DotNetBar.TabControlPanel)oReference.AttachedControl;
                oTabControlPanel.AutoScroll = true;
                // Each variable gets a check box named Variable and a text box named Variable +
                // "_PVTValue", the same suffix that edit and delete remove from the property bag.
                foreach (TestVar oVar in oPVTCondition.lPVTVar)
                {
                    CustConditionCheckBox oCheckBox = new CustConditionCheckBox();
                    oCheckBox.Text = oVar.Description;
                    oCheckBox.Name = oVar.Variable;
                    oCheckBox.AutoSize = true;
                    oCheckBox.Location = new Point(z_axis, i * item_padding + y_axis);
                    oCheckBox.BackColor = Color.White;
                    oCheckBox.TestVariable = oVar;
                    // The handler is attached before Checked is set, so restoring Selected = true
                    // raises CheckStateChanged; the handler ignores checked boxes, so this has no
                    // effect.
                    oCheckBox.CheckStateChanged += new EventHandler(oCheckBox_CheckStateChanged);
                    oTabControlPanel.Controls.Add(oCheckBox);
                    oCheckBox.Checked = oVar.Selected;
                    oCheckBox.IsTestCondition = true;

                    // Add textbox value.
                    CustFWTextBox oTextBox = new CustFWTextBox();
                    oTextBox.Text = oVar.MappedValue;
                    // The value box is 100 pixels wide and as tall as the auto-sized check box
                    // beside it.
                    oTextBox.Size = new System.Drawing.Size(100, oCheckBox.Height);
                    oTextBox.Location = new Point(300, i * item_padding + y_axis);
                    oTextBox.Name = oVar.Variable + "_PVTValue";
                    oTabControlPanel.Controls.Add(oTextBox);


                    i++;
                }

                // Add Tool Tips for Button
                var oToolTipButton = new Button();
                // A small button in the tab's top-left corner whose Tag carries the condition, so
                // the hover handler can show its ConditionName.
                oToolTipButton.Name = "ToolTip" + oPVTCondition.Description;
                oToolTipButton.Size = new Size(20, 10);
                oToolTipButton.Tag = oPVTCondition;
                oToolTipButton.Location = new Point(5, 5);
                oToolTipButton.Font = new Font(FontFamily.GenericSerif, 0.2F);
                oToolTipButton.MouseHover += oButton_MouseHover;
                oToolTipButton.Text = "....";
                oTabControlPanel.Controls.Add(oToolTipButton);
            }
            // show serverial tab for each condition
            tabPVTCondition.Visible = true;
        }

        private void oCheckBox_CheckStateChanged(object sender, EventArgs e)
        {

            CheckBox oControl = (CheckBox)sender;
            // Only unchecking is handled: it is undone unless some variable of the same condition
            // has the property-bag value "TRUE" in any letter case.
            if (!oControl.Checked)
            {
                // Finds the owning condition from the check box Name, which is the variable's
                // Variable; when none is found, the uncheck stands.
                PVTCondition oTestCondition = PVTStressTestPlan.GetParent(oControl.Name);
                if (oTestCondition != null)
                {
                    if (oTestCondition.lPVTVar != null)
                    {
                        foreach (TestVar oVar in oTestCondition.lPVTVar)
                        {
                            if (FWAppObj.GetProperty(oVar.Variable).ToUpper() == "TRUE")
                            {
                                return;
                            }
                        }
                    }
                    // Setting Checked back to true raises this handler again, which returns at
                    // once because the box is now checked.
                    oControl.Checked = true;

                }
            }


        }
        private void oButton_MouseHover(object sender, EventArgs e)
        {
            if (sender != null)
            {
                System.Windows.Forms.Button oButtonControl = sender as System.Windows.Forms.Button;
                if (oButtonControl.Tag != null)
                {
                    var oPVTTestStresss = oButtonControl.Tag as PVTCondition;

                    // The tooltip text is built at hover time from the Tag's ConditionName.
                    string strDescriptionToolTip = "Stress Condition Tag: " + oPVTTestStresss.ConditionName;
                    toolTipStressCondition.SetToolTip((Control)sender, strDescriptionToolTip);
                }
            }

        }

        private void btnEditTab_Click(object sender, EventArgs e)
        {
            // Nothing happens when no conditions are loaded.
            if (PVTConditions == null || PVTConditions.lPVTConditions == null)
            {
                return;
            }
            // Edit the selected condition.
            PVTConditionDlg oCondition = new PVTConditionDlg();
            oCondition.bEdit = true;

            // Starts with a new PVTCondition, so when no condition name matches the selected tab,
            // the dialog edits an object that is not in the list.
            PVTCondition oPVTCondition = new PVTCondition();
            foreach (PVTCondition oPVTTemp in PVTConditions.lPVTConditions)
            {
                // Matches on the tab's Name, which UpdateTestConditions set to ConditionName.
                if (oPVTTemp.ConditionName == tabPVTCondition.SelectedTab.Name)
                {
                    oPVTCondition = oPVTTemp;
                    break;
                }
            }

            oCondition.UpdateDialogFromCondition(oPVTCondition);
            var result = oCondition.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Remove variable in bag first

                if (oPVTCondition != null)
                {
                    // Keys are removed under the old names before the dialog writes its values
                    // back; otherwise a renamed variable would leave its old keys behind.
                    if (oPVTCondition.lPVTVar != null)
                    {
                        for (int j = 0; j < oPVTCondition.lPVTVar.Count; j++)
                        {
                            if (FWAppObj.FWHost.PropertyBag.IsExists(oPVTCondition.lPVTVar[j].Variable))
                            {
                                FWAppObj.FWHost.PropertyBag.RemoveProperty(oPVTCondition.lPVTVar[j].Variable);
                            }

                            if (FWAppObj.FWHost.PropertyBag.IsExists(oPVTCondition.lPVTVar[j].Variable + "_PVTValue"))
                            {
                                FWAppObj.FWHost.PropertyBag.RemoveProperty(oPVTCondition.lPVTVar[j].Variable + "_PVTValue");
                            }
                        }
                    }


                    FWAppObj.FWHost.PropertyBag.RemoveProperty(oPVTCondition.ConditionName);

                }

                // Copies the dialog's values into the condition; the rebuild below then puts the
                // condition name back into the bag as "None".
                oCondition.UpdateConditionFromDialog(ref oPVTCondition);

            }

            //  update tabcontrol
            UpdateTestConditions();
        }

        private void tabControlPanel1_Click(object sender, EventArgs e)
        {

        }

        private void btnRenameTab_Click(object sender, EventArgs e)
        {

        }

        private void btnDeleteTab_Click(object sender, EventArgs e)
        {
            // Does nothing when no tab is selected.
            if (tabPVTCondition.Tabs == null || tabPVTCondition.SelectedTab == null)
            {
                return;
            }
            if (MessageBox.Show("Would you like to remove test condition " + tabPVTCondition.SelectedTab.Text, "Delete Condition", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                foreach (PVTCondition oPVTCondition in PVTConditions.lPVTConditions)
                {
                    if (oPVTCondition.ConditionName == tabPVTCondition.SelectedTab.Name)
                    {
                        // Removing an item from the list inside its own foreach works only because
                        // the loop breaks right after; continuing would make the enumerator throw
                        // on its next step.
                        PVTConditions.lPVTConditions.Remove(oPVTCondition);
                        // Clears the same bag keys as edit does: each Variable, each Variable +
                        // "_PVTValue", and the condition name.
                        if (oPVTCondition.lPVTVar != null)
                        {
                            for (int j = 0; j < oPVTCondition.lPVTVar.Count; j++)
                            {
                                if (FWAppObj.FWHost.PropertyBag.IsExists(oPVTCondition.lPVTVar[j].Variable))
                                {
                                    FWAppObj.FWHost.PropertyBag.RemoveProperty(oPVTCondition.lPVTVar[j].Variable);
                                }

                                if (FWAppObj.FWHost.PropertyBag.IsExists(oPVTCondition.lPVTVar[j].Variable + "_PVTValue"))
                                {
                                    FWAppObj.FWHost.PropertyBag.RemoveProperty(oPVTCondition.lPVTVar[j].Variable + "_PVTValue");
                                }
                            }
                        }


                        if (FWAppObj.FWHost.PropertyBag.IsExists(oPVTCondition.ConditionName))
                        {
                            FWAppObj.FWHost.PropertyBag.RemoveProperty(oPVTCondition.ConditionName);
                        }

                        break;
                    }
                }
                // The selected tab and its attached panel are removed directly, before the full
                // rebuild below.
                var oReference = tabPVTCondition.SelectedTab;
                tabPVTCondition.Tabs.Remove(oReference);
                tabPVTCondition.Controls.Remove(oReference.AttachedControl);
            }
            // Runs even when the user cancels the confirmation.
            UpdateTestConditions();
        }

        private void btnApplyToTest_Click(object sender, EventArgs e)
        {
            // Opens DefinePVTTestPlan as a modal dialog.
            DefinePVTTestPlan oApplyTest = new DefinePVTTestPlan();
            var result = oApplyTest.ShowDialog();
            if (result == DialogResult.OK)
            {

            }
        }


        private void btnSave_Click(object sender, EventArgs e)
        {
            // "Save As Default" writes the current in-memory list and test tree over the config
            // files.
            SavePanel();
        }

        private void RestoreDefault()
        {
            // When a config file exists, this replaces in-memory changes with the saved data; with
            // no file, the current list stays. Unlike Initiaize, load errors are not caught here.
            LoadTemplate();
            UpdateTestConditions();
        }

        private void btnRestoreDefault_Click(object sender, EventArgs e)
        {
            RestoreDefault();
        }

        /// <summary>
        /// Holds the ToolTip created with it in InitializeComponent, so Dispose releases it along
        /// with the panel.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer layout: the action buttons form a column at x = 646, and tabPVTCondition starts
        /// with one placeholder tab that the first rebuild clears. The inherited
        /// checkBoxIncludePanel is placed at x = -280, so most of it lies outside the panel. Each
        /// SetChildIndex(..., 0) moves a control to the front, so checkBoxIncludePanel, set last,
        /// ends on top and btnAddCondition, set first, ends last in the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnAddCondition = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.btnEditTab = new System.Windows.Forms.Button();
            this.btnDeleteTab = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.tabPVTCondition = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabItem1 = new DevComponents.DotNetBar.TabItem(this.components);
            this.btnApplyToTest = new System.Windows.Forms.Button();
            this.btnRestoreDefault = new System.Windows.Forms.Button();
            this.toolTipStressCondition = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tabPVTCondition)).BeginInit();
            this.tabPVTCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(-280, 225);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(300, 24);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // btnAddCondition
            // 
            this.btnAddCondition.BackColor = System.Drawing.Color.White;
            this.btnAddCondition.Location = new System.Drawing.Point(646, 3);
            this.btnAddCondition.Name = "btnAddCondition";
            this.btnAddCondition.Size = new System.Drawing.Size(104, 32);
            this.btnAddCondition.TabIndex = 4;
            this.btnAddCondition.Text = "Add Condition";
            this.btnAddCondition.UseVisualStyleBackColor = false;
            this.btnAddCondition.Click += new System.EventHandler(this.btnAddCondition_Click);
            // 
            // btnRight
            // 
            this.btnRight.Location = new System.Drawing.Point(593, 12);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(16, 23);
            this.btnRight.TabIndex = 15;
            this.btnRight.Text = ">";
            this.btnRight.UseVisualStyleBackColor = true;
            // 
            // btnLeft
            // 
            this.btnLeft.Location = new System.Drawing.Point(571, 12);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(16, 23);
            this.btnLeft.TabIndex = 14;
            this.btnLeft.Text = "<";
            this.btnLeft.UseVisualStyleBackColor = true;
            // 
            // btnEditTab
            // 
            this.btnEditTab.BackColor = System.Drawing.Color.White;
            this.btnEditTab.Location = new System.Drawing.Point(646, 65);
            this.btnEditTab.Name = "btnEditTab";
            this.btnEditTab.Size = new System.Drawing.Size(104, 29);
            this.btnEditTab.TabIndex = 13;
            this.btnEditTab.Text = "Edit";
            this.btnEditTab.UseVisualStyleBackColor = false;
            this.btnEditTab.Click += new System.EventHandler(this.btnEditTab_Click);
            // 
            // btnDeleteTab
            // 
            this.btnDeleteTab.BackColor = System.Drawing.Color.White;
            this.btnDeleteTab.Location = new System.Drawing.Point(646, 35);
            this.btnDeleteTab.Name = "btnDeleteTab";
            this.btnDeleteTab.Size = new System.Drawing.Size(104, 30);
            this.btnDeleteTab.TabIndex = 11;
            this.btnDeleteTab.Text = "Delete Condition";
            this.btnDeleteTab.UseVisualStyleBackColor = false;
            this.btnDeleteTab.Click += new System.EventHandler(this.btnDeleteTab_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(646, 128);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(104, 28);
            this.btnSave.TabIndex = 10;
            this.btnSave.Text = "Save As Default";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tabPVTCondition
            // 
            this.tabPVTCondition.BackColor = System.Drawing.Color.White;
            this.tabPVTCondition.CanReorderTabs = true;
            this.tabPVTCondition.Controls.Add(this.tabControlPanel1);
            this.tabPVTCondition.Location = new System.Drawing.Point(19, 17);
            this.tabPVTCondition.Name = "tabPVTCondition";
            this.tabPVTCondition.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabPVTCondition.SelectedTabIndex = 0;
            this.tabPVTCondition.Size = new System.Drawing.Size(549, 164);
            this.tabPVTCondition.Style = DevComponents.DotNetBar.eTabStripStyle.SimulatedTheme;
            this.tabPVTCondition.TabIndex = 16;
            this.tabPVTCondition.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FitContainer;
            this.tabPVTCondition.Tabs.Add(this.tabItem1);
            this.tabPVTCondition.Text = "tabControl1";
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.AutoScroll = true;
            this.tabControlPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.tabControlPanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel1.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel1.Size = new System.Drawing.Size(549, 138);
            this.tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(250)))), ((int)(((byte)(247)))));
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
            this.tabControlPanel1.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabIndex = 1;
            this.tabControlPanel1.TabItem = this.tabItem1;
            this.tabControlPanel1.Click += new System.EventHandler(this.tabControlPanel1_Click);
            // 
            // tabItem1
            // 
            this.tabItem1.AttachedControl = this.tabControlPanel1;
            this.tabItem1.Name = "tabItem1";
            this.tabItem1.Text = "tabItem1";
            // 
            // btnApplyToTest
            // 
            this.btnApplyToTest.BackColor = System.Drawing.Color.White;
            this.btnApplyToTest.Location = new System.Drawing.Point(646, 95);
            this.btnApplyToTest.Name = "btnApplyToTest";
            this.btnApplyToTest.Size = new System.Drawing.Size(104, 32);
            this.btnApplyToTest.TabIndex = 17;
            this.btnApplyToTest.Text = "Apply To Tests";
            this.btnApplyToTest.UseVisualStyleBackColor = false;
            this.btnApplyToTest.Click += new System.EventHandler(this.btnApplyToTest_Click);
            // 
            // btnRestoreDefault
            // 
            this.btnRestoreDefault.BackColor = System.Drawing.Color.White;
            this.btnRestoreDefault.Location = new System.Drawing.Point(646, 155);
            this.btnRestoreDefault.Name = "btnRestoreDefault";
            this.btnRestoreDefault.Size = new System.Drawing.Size(104, 28);
            this.btnRestoreDefault.TabIndex = 18;
            this.btnRestoreDefault.Text = "Restore Default";
            this.btnRestoreDefault.UseVisualStyleBackColor = false;
            this.btnRestoreDefault.Click += new System.EventHandler(this.btnRestoreDefault_Click);
            // 
            // PVTPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Controls.Add(this.btnRestoreDefault);
            this.Controls.Add(this.btnApplyToTest);
            this.Controls.Add(this.tabPVTCondition);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.btnLeft);
            this.Controls.Add(this.btnEditTab);
            this.Controls.Add(this.btnDeleteTab);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnAddCondition);
            this.Name = "PVTPanel";
            this.Size = new System.Drawing.Size(792, 202);
            this.Controls.SetChildIndex(this.btnAddCondition, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnDeleteTab, 0);
            this.Controls.SetChildIndex(this.btnEditTab, 0);
            this.Controls.SetChildIndex(this.btnLeft, 0);
            this.Controls.SetChildIndex(this.btnRight, 0);
            this.Controls.SetChildIndex(this.tabPVTCondition, 0);
            this.Controls.SetChildIndex(this.btnApplyToTest, 0);
            this.Controls.SetChildIndex(this.btnRestoreDefault, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.tabPVTCondition)).EndInit();
            this.tabPVTCondition.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Explicit IAppPanel members that forward to the control's own Width and Height.
        /// </summary>
        int IAppPanel.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        int IAppPanel.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }
    }
}
