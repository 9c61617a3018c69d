namespace IxraTra.AppPanel
{
    partial class DlgCalibration_Settings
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
            this.panelControls = new System.Windows.Forms.Panel();
            this.btnDefineDefault = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panelControls
            // 
            this.panelControls.Location = new System.Drawing.Point(52, 24);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(287, 228);
            this.panelControls.TabIndex = 0;
            // 
            // btnDefineDefault
            // 
            this.btnDefineDefault.Location = new System.Drawing.Point(345, 96);
            this.btnDefineDefault.Name = "btnDefineDefault";
            this.btnDefineDefault.Size = new System.Drawing.Size(101, 34);
            this.btnDefineDefault.TabIndex = 1;
            this.btnDefineDefault.Text = "Define Default";
            this.btnDefineDefault.UseVisualStyleBackColor = true;
            this.btnDefineDefault.Click += new System.EventHandler(this.btnDefineDefault_Click);
            // 
            // DlgCalibration_Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(458, 296);
            this.Controls.Add(this.btnDefineDefault);
            this.Controls.Add(this.panelControls);
            this.Name = "DlgCalibration_Settings";
            this.ShowIcon = false;
            this.Text = "Calibration Settings";
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panelControls;
        private System.Windows.Forms.Button btnDefineDefault;
    }
}
