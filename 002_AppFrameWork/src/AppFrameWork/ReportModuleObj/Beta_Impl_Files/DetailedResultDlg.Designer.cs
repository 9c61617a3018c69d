namespace AppFrameWork.ReportModuleObj.Beta_Impl_Files
{
    partial class DetailedResultDlg
    {
        private System.ComponentModel.IContainer components = null;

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
            this.tabResults = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // tabResults
            // 
            this.tabResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabResults.Location = new System.Drawing.Point(0, 0);
            this.tabResults.Name = "tabResults";
            this.tabResults.SelectedIndex = 0;
            this.tabResults.Size = new System.Drawing.Size(748, 516);
            this.tabResults.TabIndex = 0;
            this.tabResults.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tabResults_MouseClick);
            // 
            // DetailedResultDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 516);
            this.Controls.Add(this.tabResults);
            this.Name = "DetailedResultDlg";
            this.Text = "Detailed Result";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabResults;
    }
}
