/*
 * Dialog that turns one switch expression and a list of case values into condition strings,
 * appended to a list the caller supplies. The switch box is read-only and is filled from a
 * right-click menu of the current step's user variables. Cases are typed and added with Enter or
 * the Enter button; OK then checks the input and writes one equality string per case into that
 * list before closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RunScript;

namespace RunScript
{
    public class frmSwitchCase : Form
    {
        /// <summary>
        /// This is the same list object the caller passed in, so entries added by OK are visible to
        /// the caller after the dialog closes.
        /// </summary>
        private List<string> SCList;
        private TextBox tt_Temp;
        public Main myParent;
        public string SwitchCaseNameInForm;

        private Label label1;
        private Label label2;
        private TextBox textBox1;
        private Label label3;
        private Button btnOK;
        private Button btnCancel;
        private ContextMenuStrip contextMenuStrip1;
        private TextBox txtboxCase;
        private ComboBox CaseList;
        private Button btnEnter;
        private Button btnRemove;
        private System.ComponentModel.IContainer components = null;

        public frmSwitchCase(Main Parent, List<string> SwitchCaseList)
        {
            InitializeComponent();
            myParent = Parent;
            SCList = SwitchCaseList;
        }

        /// <summary>
        /// Example: switch %x% with cases 1 and 2 appends "%x%" == "1" and "%x%" == "2". Either
        /// empty check returns before the list is touched, but a case that is blank after trimming
        /// clears the whole shared list, including anything it held before.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (textBox1.Text.Length == 0)
            {
                MessageBox.Show("Please enter a switch condition");
                return;
            }

            if (CaseList.Items.Count < 1)
            {
                MessageBox.Show("Case list is empty. Please insert minimum one case");
                return;
            }

            List<string> strArr = new List<string>();
            foreach (object strData in CaseList.Items)
            {
                strArr.Add(strData.ToString());
            }

            foreach (string str in strArr)
            {
                string temp = str.Trim();
                if (temp.Length == 0)
                {
                    MessageBox.Show("Please make sure that the conditions are properly entered");
                    SCList.Clear();
                    return;
                }
                SwitchCaseNameInForm = textBox1.Text;
                SCList.Add('"' + textBox1.Text + '"' + " == " + '"' + temp + '"');
            }
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tt_Temp = textBox1;
            ToolStripMenuItem objToolItem = null;

            contextMenuStrip1.Items.Clear();

            ToolStripMenuItem objLblTemp = new ToolStripMenuItem("User Defined Variable");
            objLblTemp.Enabled = false;
            ToolStripSeparator objUsrSep = new ToolStripSeparator();

            contextMenuStrip1.Items.Add(objLblTemp);
            contextMenuStrip1.Items.Add(objUsrSep);

            // The menu is cleared and rebuilt on every opening from the variables stored for the
            // current step name, so it shows them as they are at that moment; each variable
            // becomes a %name% item wired to HandleVariableOpClick.
            foreach (KeyValuePair<string, usrStepVariable> varObj in myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName])
            {
                usrStepVariable item = varObj.Value;
                objToolItem = new ToolStripMenuItem('%' + item.VarName + '%');
                objToolItem.Click += new EventHandler(HandleVariableOpClick);
                contextMenuStrip1.Items.Add(objToolItem);
            }
        }

        private void HandleVariableOpClick(object Sender, EventArgs e)
        {
            ToolStripMenuItem SenderObj = (ToolStripMenuItem)Sender;

            // Clearing first puts the caret at 0, so the chosen variable replaces the whole switch
            // text instead of being inserted into it.
            textBox1.Text = "";
            string strBuf;
            int intSSPos = textBox1.SelectionStart;
            strBuf = textBox1.Text;
            strBuf = strBuf.Insert(intSSPos, SenderObj.Text);

            textBox1.Text = strBuf;

            textBox1.SelectionStart = SenderObj.Text.Length + intSSPos;
            textBox1.Focus();
        }

        private void txtboxCase_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                if (txtboxCase.Text.Trim().Length > 0)
                {
                    AddItemsToCaseList();
                }
            }
        }

        private void AddItemsToCaseList()
        {
            CaseList.Items.Add(txtboxCase.Text);
            txtboxCase.Text = "";
            RefreshCaseList();
        }

        /// <summary>
        /// Selecting the newest item makes the drop-down show the case just added.
        /// </summary>
        private void RefreshCaseList()
        {
            if (CaseList.Items.Count > 0)
            {
                CaseList.SelectedIndex = CaseList.Items.Count - 1;
            }
        }

        private void btnEnter_Click(object sender, EventArgs e)
        {
            if (txtboxCase.Text.Trim().Length > 0)
            {
                AddItemsToCaseList();
            }
        }

        /// <summary>
        /// Removes the selected case, then selects the last one so a selection exists for the next
        /// removal.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (CaseList.Items.Count > 0)
            {
                CaseList.Items.RemoveAt(CaseList.SelectedIndex);
                RefreshCaseList();
            }
        }

        /// <summary>
        /// Blocks the quote key so a case cannot contain the double quote that OK wraps around each
        /// value.
        /// </summary>
        private void txtboxCase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.OemQuotes)
            {
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Opens the variable menu on any click, not only a right-click, since the read-only box
        /// cannot be filled any other way.
        /// </summary>
        private void textBox1_MouseClick(object sender, MouseEventArgs e)
        {
            textBox1.ContextMenuStrip.Show(this, e.Location);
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
            this.label1 = new Label();
            this.label2 = new Label();
            this.textBox1 = new TextBox();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.label3 = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.txtboxCase = new TextBox();
            this.CaseList = new ComboBox();
            this.btnEnter = new Button();
            this.btnRemove = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Switch:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Case:";
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.textBox1.ContextMenuStrip = this.contextMenuStrip1;
            this.textBox1.Location = new System.Drawing.Point(63, 16);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(221, 20);
            this.textBox1.TabIndex = 4;
            this.textBox1.MouseClick += new MouseEventHandler(this.textBox1_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(304, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(142, 52);
            this.label3.TabIndex = 6;
            this.label3.Text = "For case, please hit ENTER \r\nto insert each case. For \r\nswitch condition, right \r\nclick for variables";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(305, 87);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 28);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(379, 87);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(65, 28);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // txtboxCase
            // 
            this.txtboxCase.Location = new System.Drawing.Point(63, 51);
            this.txtboxCase.Name = "txtboxCase";
            this.txtboxCase.Size = new System.Drawing.Size(154, 20);
            this.txtboxCase.TabIndex = 9;
            this.txtboxCase.KeyDown += new KeyEventHandler(this.txtboxCase_KeyDown);
            this.txtboxCase.KeyPress += new KeyPressEventHandler(this.txtboxCase_KeyPress);
            // 
            // CaseList
            // 
            this.CaseList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CaseList.FormattingEnabled = true;
            this.CaseList.Location = new System.Drawing.Point(63, 87);
            this.CaseList.Name = "CaseList";
            this.CaseList.Size = new System.Drawing.Size(154, 21);
            this.CaseList.TabIndex = 10;
            // 
            // btnEnter
            // 
            this.btnEnter.Location = new System.Drawing.Point(223, 51);
            this.btnEnter.Name = "btnEnter";
            this.btnEnter.Size = new System.Drawing.Size(61, 20);
            this.btnEnter.TabIndex = 11;
            this.btnEnter.Text = "Enter";
            this.btnEnter.UseVisualStyleBackColor = true;
            this.btnEnter.Click += new EventHandler(this.btnEnter_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(223, 87);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(61, 21);
            this.btnRemove.TabIndex = 12;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // frmSwitchCase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(456, 129);
            this.ControlBox = false;
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnEnter);
            this.Controls.Add(this.CaseList);
            this.Controls.Add(this.txtboxCase);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "frmSwitchCase";
            this.Text = "Switch Case";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
