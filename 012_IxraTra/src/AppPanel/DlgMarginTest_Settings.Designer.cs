namespace IxraTra.AppPanel
{
    partial class DlgMarginTest_Settings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControls = new System.Windows.Forms.Panel();
            this.btnDefineDefault = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panelControls
            // 
            this.panelControls.Location = new System.Drawing.Point(69, 28);
            this.panelControls.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(383, 263);
            this.panelControls.TabIndex = 0;
            // 
            // btnDefineDefault
            // 
            this.btnDefineDefault.Location = new System.Drawing.Point(460, 111);
            this.btnDefineDefault.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnDefineDefault.Name = "btnDefineDefault";
            this.btnDefineDefault.Size = new System.Drawing.Size(135, 39);
            this.btnDefineDefault.TabIndex = 1;
            this.btnDefineDefault.Text = "Define Default";
            this.btnDefineDefault.UseVisualStyleBackColor = true;
            this.btnDefineDefault.Click += new System.EventHandler(this.btnDefineDefault_Click);
            // 
            // DlgMarginTest_Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(611, 342);
            this.Controls.Add(this.btnDefineDefault);
            this.Controls.Add(this.panelControls);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "DlgMarginTest_Settings";
            this.ShowIcon = false;
            this.Text = "Calibration Settings";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelControls;
        private System.Windows.Forms.Button btnDefineDefault;
    }
}
