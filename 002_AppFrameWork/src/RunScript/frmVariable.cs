using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Side panel listing the routine's variables; Main fills pnlVariable with the variable tiles
    /// and hosts the form inside its own variable panel. Closing only hides it, like the command
    /// console, so Main can show it again.
    /// </summary>
    public class frmVariable : Form
    {
        private Main myParent = null;
        public Panel pnlVariable;
        private System.ComponentModel.IContainer components = null;

        public frmVariable(Main Parent)
        {
            myParent = Parent;
            InitializeComponent();
        }

        private void frmVariable_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && !myParent.IsDisposed && !myParent.Disposing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlVariable = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlVariable
            // 
            this.pnlVariable.AutoScroll = true;
            this.pnlVariable.BackColor = System.Drawing.Color.White;
            this.pnlVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlVariable.Location = new System.Drawing.Point(0, 0);
            this.pnlVariable.Name = "pnlVariable";
            this.pnlVariable.Size = new System.Drawing.Size(220, 400);
            this.pnlVariable.TabIndex = 0;
            // 
            // frmVariable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(220, 400);
            this.Controls.Add(this.pnlVariable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "frmVariable";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Variables";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmVariable_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
