/*
 * Always-on-top window that lists watched variables as a two-column grid of names and editable
 * values. The caller fills VariableControls and calls InitializeStartingTable to rebuild the grid.
 * Pressing Enter in a value box writes its text into the variable that the row's usrStepVariable
 * maps to, and Reset asks every listed variable to reset itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using RunScript;

namespace RunScript
{
    public class frmWatchlistVariable : Form
    {
        Main myParent = null;
        TableLayoutPanel Table;

        /// <summary>
        /// The constructor builds the grid while this list is still empty, so only the header row
        /// shows until InitializeStartingTable runs again after the list is filled.
        /// </summary>
        public List<usrStepVariable> VariableControls;

        private Panel pnlTop;
        private Button btnMinimize;
        public Panel pnlVariable;
        private Button btnReset;
        private System.ComponentModel.IContainer components = null;

        public frmWatchlistVariable(Main Parent)
        {
            myParent = Parent;
            VariableControls = new List<usrStepVariable>();
            InitializeComponent();

            InitializeStartingTable();
        }

        /// <summary>
        /// Rebuilds from scratch on each call: clearing the panel removes the old table, and the
        /// new one gets row 0 for the headers and then one row per variable. It is sized to the
        /// panel, which also caps how far it can grow.
        /// </summary>
        public void InitializeStartingTable()
        {
            pnlVariable.Controls.Clear();

            Table = null;
            if (Table == null)
            {
                Table = new TableLayoutPanel();
            }

            Table.AutoScroll = true;
            Table.AutoSize = true;
            Table.RowCount = 1;
            Table.ColumnCount = 2;

            ColumnStyle colStyle = new ColumnStyle(SizeType.AutoSize);
            Table.ColumnStyles.Add(colStyle);
            Table.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Label lblName = new Label();
            lblName.Text = "Name";
            lblName.BorderStyle = BorderStyle.FixedSingle;
            lblName.BackColor = Color.WhiteSmoke;
            lblName.TextAlign = ContentAlignment.MiddleCenter;
            lblName.Margin = new Padding(0);

            Label lblValue = new Label();
            lblValue.Text = "Value";
            lblValue.BorderStyle = BorderStyle.FixedSingle;
            lblValue.BackColor = Color.WhiteSmoke;
            lblValue.TextAlign = ContentAlignment.MiddleCenter;
            lblValue.Margin = new Padding(0);
            lblValue.AutoSize = true;

            Table.Controls.Add(lblName, 0, 0);
            Table.Controls.Add(lblValue, 1, 0);

            CreateOtherRows();

            Table.Size = pnlVariable.Size;
            Table.MaximumSize = pnlVariable.Size;
            pnlVariable.Controls.Add(Table);
        }

        void CreateOtherRows()
        {
            if (Table != null)
            {
                foreach (usrStepVariable varCtrl in VariableControls)
                {
                    // RowCount is raised before the controls are placed, so RowCount - 1 is the
                    // new row: with two variables they land in rows 1 and 2, leaving RowCount at
                    // 3.
                    Table.RowCount += 1;
                    Table.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                    Label lblName = new Label();
                    lblName.Text = varCtrl.VarName;
                    lblName.BorderStyle = BorderStyle.FixedSingle;
                    lblName.BackColor = Color.WhiteSmoke;
                    lblName.TextAlign = ContentAlignment.MiddleCenter;
                    lblName.Margin = new Padding(0);

                    TextBox lblValue = new TextBox();
                    lblValue.ReadOnly = false;
                    lblValue.Text = varCtrl.VarValue;
                    // The Tag carries the variable so the key handler can find it from the sender
                    // alone.
                    lblValue.Tag = varCtrl;
                    lblValue.TextChanged += new EventHandler(ValueLabel_TextChanged);
                    lblValue.KeyPress += new KeyPressEventHandler(ValueLabel_KeyPress);
                    lblValue.BorderStyle = BorderStyle.None;
                    lblValue.BackColor = Color.WhiteSmoke;
                    lblValue.Margin = new Padding(0);

                    Table.Controls.Add(lblName, 0, Table.RowCount - 1);
                    Table.Controls.Add(lblValue, 1, Table.RowCount - 1);
                }
            }
        }

        /// <summary>
        /// Only Enter commits a value; text typed without pressing Enter is not written back. The
        /// value goes to the variable returned by GetMappedVariable, not to the one held in the
        /// Tag.
        /// </summary>
        void ValueLabel_KeyPress(object sender, KeyPressEventArgs e)
        {
            if(e.KeyChar == '\r')
            {
                TextBox varData = (TextBox)sender;
                usrStepVariable objVariableInCtrl = varData.Tag as usrStepVariable;
                usrStepVariable objVariableInDictOverallVars = objVariableInCtrl.GetMappedVariable();
                objVariableInDictOverallVars.VarValue = varData.Text;
            }
        }

        void ValueLabel_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hides the form instead of closing it, so the form and its rows stay alive and can be
        /// shown again.
        /// </summary>
        private void btnMinimize_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            pnlVariable.BringToFront();
            base.OnVisibleChanged(e);
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            foreach (usrStepVariable uservarCtrl in VariableControls)
            {
                uservarCtrl.ResetVariable();
            }
        }

        private void pnlVariable_Resize(object sender, EventArgs e)
        {
            if (Table != null)
            {
                Table.Size = pnlVariable.Size;
            }
        }

        /// <summary>
        /// Resizing the form resizes the panel, and the panel's own Resize handler then sizes the
        /// table to match.
        /// </summary>
        private void frmWatchlistVariable_Resize(object sender, EventArgs e)
        {
            pnlVariable.Size = this.Size;
            pnlVariable.BringToFront();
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
            this.pnlTop = new Panel();
            this.btnReset = new Button();
            this.btnMinimize = new Button();
            this.pnlVariable = new Panel();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = Color.FromArgb(229, 229, 216);
            this.pnlTop.BorderStyle = BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.btnReset);
            this.pnlTop.Controls.Add(this.btnMinimize);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Margin = new Padding(2);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(233, 38);
            this.pnlTop.TabIndex = 0;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnReset.Location = new Point(10, 7);
            this.btnReset.Margin = new Padding(2);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new Size(151, 24);
            this.btnReset.TabIndex = 3;
            this.btnReset.Text = "Reset Variables";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new EventHandler(this.btnReset_Click);
            // 
            // btnMinimize
            // 
            this.btnMinimize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnMinimize.Location = new Point(200, 7);
            this.btnMinimize.Margin = new Padding(2);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new Size(24, 24);
            this.btnMinimize.TabIndex = 0;
            this.btnMinimize.Text = "_";
            this.btnMinimize.UseVisualStyleBackColor = true;
            this.btnMinimize.Click += new EventHandler(this.btnMinimize_Click);
            // 
            // pnlVariable
            // 
            this.pnlVariable.AutoScroll = true;
            this.pnlVariable.AutoSize = true;
            this.pnlVariable.BackColor = SystemColors.ControlDark;
            this.pnlVariable.Dock = DockStyle.Fill;
            this.pnlVariable.Location = new Point(0, 38);
            this.pnlVariable.Margin = new Padding(2);
            this.pnlVariable.Name = "pnlVariable";
            this.pnlVariable.Size = new Size(233, 409);
            this.pnlVariable.TabIndex = 1;
            this.pnlVariable.Resize += new EventHandler(this.pnlVariable_Resize);
            // 
            // frmWatchlistVariable
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(233, 447);
            this.ControlBox = false;
            this.Controls.Add(this.pnlVariable);
            this.Controls.Add(this.pnlTop);
            this.Margin = new Padding(2);
            this.MinimizeBox = false;
            this.Name = "frmWatchlistVariable";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Running Variables";
            this.TopMost = true;
            this.Resize += new EventHandler(this.frmWatchlistVariable_Resize);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
