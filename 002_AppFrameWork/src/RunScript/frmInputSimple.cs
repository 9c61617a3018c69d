using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Edits the text of a menu item or tool strip box in place: an operation ("%X%=%X%+1") or a
    /// condition ("%X% &gt; 3"). OK writes the text back into the item, Cancel leaves it as it was.
    /// A right click on the box lists the routine's variables as %name%.
    /// </summary>
    public class frmInputSimple : Form
    {
        public enum enumType
        {
            Operation,
            Condition
        }

        private Main myParent = null;
        private ToolStripItem objItem = null;
        private Label lblTitle;
        private TextBox txtInput;
        private Button btnOK;
        private Button btnCancel;
        private ContextMenuStrip contextMenuVar;
        private System.ComponentModel.IContainer components = null;

        public frmInputSimple(Main Parent, ToolStripItem Item)
            : this(Parent, Item, enumType.Operation)
        {
        }

        /// <summary>
        /// Edit mode: confirming an empty text tells the caller to remove the item.
        /// </summary>
        public frmInputSimple(Main Parent, ToolStripItem Item, bool Edit)
            : this(Parent, Item, enumType.Operation)
        {
            if (Edit) this.Text = "Edit Operation";
        }

        public frmInputSimple(Main Parent, ToolStripItem Item, enumType Type)
        {
            myParent = Parent;
            objItem = Item;
            InitializeComponent();
            txtInput.Text = Item.Text;
            if (Type == enumType.Condition)
            {
                this.Text = "Condition";
                lblTitle.Text = "Condition, for example %X% > 3 && %Y% == 1";
                txtInput.Multiline = true;
                txtInput.Height = 60;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            objItem.Text = txtInput.Text;
            DialogResult = DialogResult.OK;
        }

        private void contextMenuVar_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            contextMenuVar.Items.Clear();
            foreach (KeyValuePair<string, usrStepVariable> varObj in myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName])
            {
                ToolStripMenuItem item = new ToolStripMenuItem('%' + varObj.Value.VarName + '%');
                item.Click += new EventHandler(VariableItem_Click);
                contextMenuVar.Items.Add(item);
            }
            e.Cancel = contextMenuVar.Items.Count == 0;
        }

        private void VariableItem_Click(object sender, EventArgs e)
        {
            int pos = txtInput.SelectionStart;
            string strVar = ((ToolStripMenuItem)sender).Text;
            txtInput.Text = txtInput.Text.Insert(pos, strVar);
            txtInput.SelectionStart = pos + strVar.Length;
            txtInput.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.contextMenuVar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(360, 18);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Operation, for example %X%=%X%+1";
            // 
            // txtInput
            // 
            this.txtInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInput.ContextMenuStrip = this.contextMenuVar;
            this.txtInput.Location = new System.Drawing.Point(12, 30);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(360, 20);
            this.txtInput.TabIndex = 1;
            // 
            // contextMenuVar
            // 
            this.contextMenuVar.Name = "contextMenuVar";
            this.contextMenuVar.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuVar_Opening);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(216, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmInputSimple
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 135);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInputSimple";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Operation";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
