using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalriRio
{
    public class DlgStatusLog : Form
    {
        private System.ComponentModel.IContainer components = null;

        public DlgStatusLog()
        {
            InitializeComponent();
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rtbDebugLog = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // rtbDebugLog
            // 
            this.rtbDebugLog.Location = new System.Drawing.Point(2, 1);
            this.rtbDebugLog.Name = "rtbDebugLog";
            this.rtbDebugLog.Size = new System.Drawing.Size(522, 258);
            this.rtbDebugLog.TabIndex = 0;
            this.rtbDebugLog.Text = "";
            // 
            // DlgStatusLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(528, 261);
            this.Controls.Add(this.rtbDebugLog);
            this.Name = "DlgStatusLog";
            this.ShowIcon = false;
            this.Text = "Status Log";
            this.ResumeLayout(false);
        }

        #endregion 
        public RichTextBox rtbDebugLog;     
    }
}
