/*
 * Defines an empty, fixed-size tool-window dialog for remote API configuration; the constructor
 * builds its layout, and Dispose releases any designer components before base disposal.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvoDex.RemoteAPI
{
    public class RemoteAPIDlg : Form
    {
        private IContainer components = null;

        public RemoteAPIDlg()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(441, 131);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "RemoteAPIDlg";
            this.ShowIcon = false;
            this.Text = "Remote API Config";
            this.ResumeLayout(false);
        }
    }
}
