/*
 * A dialog for editing one group node of the shared test tree: its name, tag, connection tag,
 * group precedence, parent group and lock state. The constructor fills the parent combo with every
 * group under the tree root. SetMode then fills the lock-state list for the application mode.
 * UpdateInfoFromTestNode copies a node into the controls, and DownloadInfoToTestNode writes the
 * edited values back into a node. The tag is checked when the form loads and on every edit, and
 * the OK button is enabled only while the tag matches the naming pattern and no other node in the
 * tree uses it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace AppFrameWork.TestListObj
{
    public class DlgTestGroupDefiniion : Form
    {
        private System.Windows.Forms.TextBox TextTestGroup;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox ComboBoxAddToGroup;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtTestGroupTag;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtConnectionTag;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Integer group precedence; the designer sets its range to 0 through 10000000.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericPrecedance;
        private System.Windows.Forms.ComboBox comboLockState;
        private System.Windows.Forms.Label lblLockState;
        private System.Windows.Forms.ErrorProvider errorProviderTestGroupTag;

        public void UpdateInfoFromTestNode(ref TestNode oNode)
        {
            // currNode must be set before the tag text is written below. That write raises
            // TextChanged, and validateText uses currNode to accept the node's own tag as
            // non-conflicting.
            currNode = oNode;
            comboLockState.SelectedIndex = 0;
            ComboBoxAddToGroup.Visible = true;
            label2.Visible = true;
            /*
            * The root node has no parent, so the 'add to' combo box is hidden for it. For any other node, the node itself
            * is removed from the 'add to' combo box to avoid recursion.
            */
            if (oNode != null)
            {
                numericPrecedance.Minimum = (decimal)0.0;
                {
                    if (oNode == TestTree.Node )
                    {                        
                        TextTestGroup.Text = oNode.TestNodeName;
                        ComboBoxAddToGroup.Visible = false;
                        label2.Visible = false;                       
                    }
                    else
                    {
                        TextTestGroup.Text = oNode.TestNodeName;

                        // A node cannot be moved into itself, so it is taken out of its own parent
                        // choices. The removal lasts as long as this dialog's combo.
                        if (ComboBoxAddToGroup.Items.IndexOf(oNode) != -1)
                        {
                            ComboBoxAddToGroup.Items.RemoveAt(ComboBoxAddToGroup.Items.IndexOf(oNode));
                        }

                        int index_value = 0;
                        TestNode parent_node = TestTree.GetGroupNode(oNode);
                        if (parent_node == null)
                        {
                            ;        // This is the root node
                        }
                        else
                        {
                            index_value = ComboBoxAddToGroup.Items.IndexOf(parent_node);
                        }
                        // Math.Max maps -1 to the first entry, for example when the parent is not
                        // in the list.
                        ComboBoxAddToGroup.SelectedIndex = Math.Max(0, index_value);

                        if (parent_node != null)
                        {
                            numericPrecedance.Value = (Decimal)parent_node.GroupPrecedance;
                        }
                    }//  Root
                    // This runs for root and non-root nodes alike, so the precedence shown is the
                    // node's own and replaces any parent value set above.
                    numericPrecedance.Value = (Decimal)oNode.GroupPrecedance;
                }
            }
            else
            {
                // With no node, the fields get new-group defaults: the first group as parent and
                // precedence 0.
                ComboBoxAddToGroup.SelectedIndex = 0;
                numericPrecedance.Value = (Decimal)0.0;
            }
            if (oNode != null)
            {
                txtTestGroupTag.Text = oNode.Tag;
                txtConnectionTag.Text = oNode.ConnectionTag;
                // IndexOf returns -1 when the lock state is not among the items SetMode left,
                // which clears the selection; DownloadInfoToTestNode then keeps the node's lock
                // state.
                comboLockState.SelectedIndex = comboLockState.Items.IndexOf(oNode.LockState.ToString());
            }
        }

        public void DownloadInfoToTestNode(ref TestNode oNode)
        {
            if (oNode == null)
            {
                return;
            }
            // if the info is for user group node, the combobox gives the parent node name
            // if the info is for user test, the combobox gives the parent group node name
            // Root is special because it has no parent
            if(oNode.TestNodeName != "Root")
            {
                if (oNode.GroupName != "Root")
                {
                    if (ComboBoxAddToGroup.Items.Count != 0)
                    {
                        oNode.GroupName = ((TestNode)ComboBoxAddToGroup.Items[ComboBoxAddToGroup.SelectedIndex]).TestNodeName;
                        oNode.GroupTag = ((TestNode)ComboBoxAddToGroup.Items[ComboBoxAddToGroup.SelectedIndex]).Tag;
                    }
                }
            }
            else
            {
            }
            oNode.TestNodeName = TextTestGroup.Text;
            oNode.Tag = txtTestGroupTag.Text;
            oNode.ConnectionTag = txtConnectionTag.Text;

            // The cast truncates toward zero; with the designer's default of zero decimal places
            // the value is already whole.
            oNode.GroupPrecedance = (Int32)numericPrecedance.Value;
            // update your dependents
            List<TestNode> list = TestTree.GetAllGroupsName(oNode);
            foreach(TestNode node in list)
            {
                if(node.GroupPrecedance < numericPrecedance.Value)
                {
                    node.GroupPrecedance = (Int32)numericPrecedance.Value;
                }
            }

            if (comboLockState.SelectedIndex != -1)
            {
                // The parse ignores case, and the item text is one of the names SetMode or the
                // designer put in the list.
                oNode.LockState = (LockState)Enum.Parse(typeof(LockState), comboLockState.Items[comboLockState.SelectedIndex].ToString(), true);
            }
        }


        /// <summary>
        /// Call this before UpdateInfoFromTestNode, which looks the node's lock state up in these
        /// items. Each known mode lists only the lock states at or below it. "User" hides the
        /// control but leaves the items it already had, and any other string changes only AppMode.
        /// </summary>
        public void SetMode(string strAppMode)
        {
            AppMode = strAppMode;
            if (AppMode == "SuperDeveloper")
            {
                comboLockState.Items.Clear();
                comboLockState.Items.Add("SuperDeveloper");
                comboLockState.Items.Add("Developer");
                comboLockState.Items.Add("User");
                comboLockState.Visible = true;
                lblLockState.Visible = true;
            }
            else if (AppMode == "Developer")
            {
                comboLockState.Items.Clear();
                comboLockState.Items.Add("Developer");
                comboLockState.Items.Add("User");
                comboLockState.Visible = true;
                lblLockState.Visible = true;
            }
            else if (AppMode == "User")
            {
                comboLockState.Visible = false;
                lblLockState.Visible = false;
            }
            comboLockState.SelectedIndex = 0;
        }
        private void InitializeTestGroupItem()
        {
            // The field initializer runs before the constructor body, so TestTree already holds
            // FWAppObj.TestTree here; a new tree is made only if that was null.
            if (TestTree == null)
            {
                TestTree = new TestTree();
            }

            // The combo items are TestNode objects, so IndexOf in UpdateInfoFromTestNode matches
            // nodes, not names.
            List<TestNode> list = TestTree.GetAllGroupsName(TestTree.Node);

            if (list != null)
            {
                ComboBoxAddToGroup.Items.Clear();
                foreach (TestNode node in list)
                {
                    ComboBoxAddToGroup.Items.Add(node);
                }
            }

            if (ComboBoxAddToGroup.Items.Count > 0)
            {
                ComboBoxAddToGroup.SelectedIndex = 0;
            }
        }
        #region Constructor
        private TestTree TestTree = FWAppObj.TestTree;
        public string AppMode = "User";
        /// <summary>
        /// This is the node being edited, set by UpdateInfoFromTestNode; while it is null, any
        /// existing node with the same tag counts as a conflict.
        /// </summary>
        private TestNode currNode=null;
        private System.ComponentModel.IContainer components = null;
        
        public DlgTestGroupDefiniion()
        {
            InitializeComponent();
            InitializeTestGroupItem();
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // Validation runs on load so the OK button reflects the tag already in the box before
            // the user types anything.
            base.OnLoad(e);
            validateText();
        }

        #region Public readonly
        public string TestGroupAdded
        {
            get
            {
                return TextTestGroup.Text;
            }
        }

        public string TestGroupParent
        {
            get
            {
                // This is the display text of the selected group, or empty when nothing is
                // selected.
                return ComboBoxAddToGroup.Text;
            }
        }
        #endregion

        /// <summary>
        /// btnOK has DialogResult set to OK, so clicking it closes a modal dialog even though this
        /// handler does nothing.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Valid name  
        /// </summary>
        bool validateText()
        {
            bool isNameValid = true, isTextOK = true;

            // The pattern accepts a letter followed by letters or digits, optionally followed by
            // groups made of an underscore and at least one letter or digit. "Temp_1" and "A_b_c"
            // pass, while "_x", "x_", "x__y" and an empty string fail.
            Regex NameRegex = new Regex(@"((^([a-zA-Z][a-zA-Z0-9]*(_[a-zA-Z0-9]+)+)$))|(^[a-zA-Z]+[a-zA-Z0-9]*$)");
            if (!NameRegex.IsMatch(txtTestGroupTag.Text))
            {
                errorProviderTestGroupTag.SetError(txtTestGroupTag, "Test Tag must start with a letter and contain only letters, underscore or numbers. example: Temperature, Temp_1");
                isNameValid = false;
            }
            else
            {
                errorProviderTestGroupTag.SetError(txtTestGroupTag, "");
                isNameValid = true;
            }


            // Check if currTag conflicts with other tags
            if (FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, txtTestGroupTag.Text, "Tag") != null && (FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, txtTestGroupTag.Text, "Tag") != currNode))
            { 
                errorProviderTestGroupTag.SetError(txtTestGroupTag, "Test Tag conflicts with other test tag name. Please choose a different name.");
                isNameValid = false;
            }
            else
            {
                if (isNameValid)
                {
                    errorProviderTestGroupTag.SetError(txtTestGroupTag, "");
                    isNameValid = true;
                }
            }

            if (isTextOK && isNameValid)
            {
                btnOK.Enabled = true;
            }
            else
            {
                btnOK.Enabled = false;
            }
            // The method always returns true; its only effect that matters is the error marker and
            // the OK button state.
            return true;
        }
        private void txtTestGroupTag_TextChanged(object sender, EventArgs e)
        {
            validateText();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TextTestGroup = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ComboBoxAddToGroup = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtTestGroupTag = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtConnectionTag = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numericPrecedance = new System.Windows.Forms.NumericUpDown();
            this.comboLockState = new System.Windows.Forms.ComboBox();
            this.lblLockState = new System.Windows.Forms.Label();
            this.errorProviderTestGroupTag = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericPrecedance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTestGroupTag)).BeginInit();
            this.SuspendLayout();
            // 
            // TextTestGroup
            // 
            this.TextTestGroup.Location = new System.Drawing.Point(57, 25);
            this.TextTestGroup.Name = "TextTestGroup";
            this.TextTestGroup.Size = new System.Drawing.Size(288, 20);
            this.TextTestGroup.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(57, 311);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(102, 34);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(54, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "New Test Group Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(54, 106);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Add To:";
            // 
            // ComboBoxAddToGroup
            // 
            this.ComboBoxAddToGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxAddToGroup.FormattingEnabled = true;
            this.ComboBoxAddToGroup.Location = new System.Drawing.Point(57, 131);
            this.ComboBoxAddToGroup.Name = "ComboBoxAddToGroup";
            this.ComboBoxAddToGroup.Size = new System.Drawing.Size(288, 21);
            this.ComboBoxAddToGroup.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(54, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Tag:";
            // 
            // txtTestGroupTag
            // 
            this.txtTestGroupTag.Location = new System.Drawing.Point(57, 74);
            this.txtTestGroupTag.Name = "txtTestGroupTag";
            this.txtTestGroupTag.Size = new System.Drawing.Size(288, 20);
            this.txtTestGroupTag.TabIndex = 1;
            this.txtTestGroupTag.TextChanged += new System.EventHandler(this.txtTestGroupTag_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(61, 201);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(86, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Connection Tag:";
            this.label4.Visible = false;
            // 
            // txtConnectionTag
            // 
            this.txtConnectionTag.Location = new System.Drawing.Point(64, 217);
            this.txtConnectionTag.Name = "txtConnectionTag";
            this.txtConnectionTag.Size = new System.Drawing.Size(293, 20);
            this.txtConnectionTag.TabIndex = 12;
            this.txtConnectionTag.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(61, 170);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Group Precedance:";
            // 
            // numericPrecedance
            // 
            this.numericPrecedance.Location = new System.Drawing.Point(174, 170);
            this.numericPrecedance.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numericPrecedance.Name = "numericPrecedance";
            this.numericPrecedance.Size = new System.Drawing.Size(128, 20);
            this.numericPrecedance.TabIndex = 14;
            // 
            // comboLockState
            // 
            this.comboLockState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLockState.FormattingEnabled = true;
            this.comboLockState.Items.AddRange(new object[] {
            "User",
            "Developer",
            "SuperDeveloper"});
            this.comboLockState.Location = new System.Drawing.Point(154, 269);
            this.comboLockState.Name = "comboLockState";
            this.comboLockState.Size = new System.Drawing.Size(129, 21);
            this.comboLockState.TabIndex = 15;
            // 
            // lblLockState
            // 
            this.lblLockState.AutoSize = true;
            this.lblLockState.Location = new System.Drawing.Point(64, 272);
            this.lblLockState.Name = "lblLockState";
            this.lblLockState.Size = new System.Drawing.Size(62, 13);
            this.lblLockState.TabIndex = 16;
            this.lblLockState.Text = "Lock State:";
            // 
            // errorProviderTestGroupTag
            // 
            this.errorProviderTestGroupTag.ContainerControl = this;
            // 
            // DlgTestGroupDefiniion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(544, 357);
            this.Controls.Add(this.lblLockState);
            this.Controls.Add(this.comboLockState);
            this.Controls.Add(this.numericPrecedance);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtConnectionTag);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtTestGroupTag);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ComboBoxAddToGroup);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.TextTestGroup);
            this.Name = "DlgTestGroupDefiniion";
            this.ShowIcon = false;
            this.Text = "Add Test Group";
            ((System.ComponentModel.ISupportInitialize)(this.numericPrecedance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTestGroupTag)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
