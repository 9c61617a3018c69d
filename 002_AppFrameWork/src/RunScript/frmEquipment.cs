using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Floating window listing the equipment IDs the routine uses; Main fills pnlVariable with one
    /// tile per equipment. Closing only hides it, like the command console, so Main can show it
    /// again.
    /// </summary>
    public class frmEquipment : Form
    {
        private Main myParent = null;
        public Panel pnlVariable;
        private System.ComponentModel.IContainer components = null;

        public frmEquipment(Main Parent)
        {
            myParent = Parent;
            InitializeComponent();
        }

        private void frmEquipment_FormClosing(object sender, FormClosingEventArgs e)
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
            // frmEquipment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(220, 400);
            this.Controls.Add(this.pnlVariable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "frmEquipment";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Equipment";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEquipment_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
