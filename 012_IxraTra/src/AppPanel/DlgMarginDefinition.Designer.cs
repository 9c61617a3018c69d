namespace IxraTra.AppPanel
{
    partial class DlgMarginDefinition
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
            this.lMarginTestStartValue = new System.Windows.Forms.Label();
            this.lMarginStepSize = new System.Windows.Forms.Label();
            this.lMarginStepSizeUnit = new System.Windows.Forms.Label();
            this.lMaxErrorUnit = new System.Windows.Forms.Label();
            this.lMarginMaxError = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtMarginTestStartValue = new System.Windows.Forms.TextBox();
            this.txtMaxErrorUnit = new System.Windows.Forms.TextBox();
            this.txtMarginStepSize = new System.Windows.Forms.TextBox();
            this.txtMarginStepSizeUnits = new System.Windows.Forms.TextBox();
            this.txtMarginMaxError = new System.Windows.Forms.TextBox();
            this.lMarginTestDuration = new System.Windows.Forms.Label();
            this.txtMarginTestDuration = new System.Windows.Forms.TextBox();
            this.lMarginTestDurationUnit = new System.Windows.Forms.Label();
            this.txtMarginTestDurationUnit = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbMarginSearchMethod = new System.Windows.Forms.ComboBox();
            this.txtJitterSettingUnits = new System.Windows.Forms.TextBox();
            this.lJitterSettingUnits = new System.Windows.Forms.Label();
            this.txtMaginMaxStepCount = new System.Windows.Forms.TextBox();
            this.lMarginTestMaxSetpCount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lMarginTestStartValue
            // 
            this.lMarginTestStartValue.AutoSize = true;
            this.lMarginTestStartValue.Location = new System.Drawing.Point(34, 61);
            this.lMarginTestStartValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lMarginTestStartValue.Name = "lMarginTestStartValue";
            this.lMarginTestStartValue.Size = new System.Drawing.Size(115, 15);
            this.lMarginTestStartValue.TabIndex = 0;
            this.lMarginTestStartValue.Text = "JItter Initial Value:";
            // 
            // txtMarginTestStartValue
            // 
            this.txtMarginTestStartValue.Location = new System.Drawing.Point(208, 54);
            this.txtMarginTestStartValue.Margin = new System.Windows.Forms.Padding(4);
            this.txtMarginTestStartValue.Name = "txtMarginTestStartValue";
            this.txtMarginTestStartValue.Size = new System.Drawing.Size(124, 25);
            this.txtMarginTestStartValue.TabIndex = 7;
            this.txtMarginTestStartValue.Text = "80";
            // 
            // lJitterSettingUnits
            // 
            this.lJitterSettingUnits.AutoSize = true;
            this.lJitterSettingUnits.Location = new System.Drawing.Point(351, 61);
            this.lJitterSettingUnits.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lJitterSettingUnits.Name = "lJitterSettingUnits";
            this.lJitterSettingUnits.Size = new System.Drawing.Size(117, 15);
            this.lJitterSettingUnits.TabIndex = 26;
            this.lJitterSettingUnits.Text = "Jitter Settings Unit:";
            // 
            // txtJitterSettingUnits
            // 
            this.txtJitterSettingUnits.Location = new System.Drawing.Point(486, 58);
            this.txtJitterSettingUnits.Margin = new System.Windows.Forms.Padding(4);
            this.txtJitterSettingUnits.Name = "txtJitterSettingUnits";
            this.txtJitterSettingUnits.Size = new System.Drawing.Size(124, 25);
            this.txtJitterSettingUnits.TabIndex = 27;
            this.txtJitterSettingUnits.Text = "UI";
            // 
            // lMarginStepSize
            // 
            this.lMarginStepSize.AutoSize = true;
            this.lMarginStepSize.Location = new System.Drawing.Point(34, 101);
            this.lMarginStepSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lMarginStepSize.Name = "lMarginStepSize";
            this.lMarginStepSize.Size = new System.Drawing.Size(110, 15);
            this.lMarginStepSize.TabIndex = 1;
            this.lMarginStepSize.Text = "Margin Step Size:";
            // 
            // txtMarginStepSize
            // 
            this.txtMarginStepSize.Location = new System.Drawing.Point(208, 98);
            this.txtMarginStepSize.Margin = new System.Windows.Forms.Padding(4);
            this.txtMarginStepSize.Name = "txtMarginStepSize";
            this.txtMarginStepSize.Size = new System.Drawing.Size(124, 25);
            this.txtMarginStepSize.TabIndex = 9;
            this.txtMarginStepSize.Text = "0.9";
            // 
            // lMarginStepSizeUnit
            // 
            this.lMarginStepSizeUnit.AutoSize = true;
            this.lMarginStepSizeUnit.Location = new System.Drawing.Point(351, 101);
            this.lMarginStepSizeUnit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lMarginStepSizeUnit.Name = "lMarginStepSizeUnit";
            this.lMarginStepSizeUnit.Size = new System.Drawing.Size(124, 15);
            this.lMarginStepSizeUnit.TabIndex = 4;
            this.lMarginStepSizeUnit.Text = "Margin Step Size Unit:";
            // 
            // txtMarginStepSizeUnits
            // 
            this.txtMarginStepSizeUnits.Location = new System.Drawing.Point(486, 98);
            this.txtMarginStepSizeUnits.Margin = new System.Windows.Forms.Padding(4);
            this.txtMarginStepSizeUnits.Name = "txtMarginStepSizeUnits";
            this.txtMarginStepSizeUnits.Size = new System.Drawing.Size(124, 25);
            this.txtMarginStepSizeUnits.TabIndex = 11;
            this.txtMarginStepSizeUnits.Text = "%";
            // 
            // lMarginMaxError
            // 
            this.lMarginMaxError.AutoSize = true;
            this.lMarginMaxError.Location = new System.Drawing.Point(34, 142);
            this.lMarginMaxError.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lMarginMaxError.Name = "lMarginMaxError";
            this.lMarginMaxError.Size = new System.Drawing.Size(118, 15);
            this.lMarginMaxError.TabIndex = 3;
            this.lMarginMaxError.Text = "Margin Max Error:";
            // 
            // txtMarginMaxError
            // 
            this.txtMarginMaxError.Location = new System.Drawing.Point(208, 139);
            this.txtMarginMaxError.Margin = new System.Windows.Forms.Padding(4);
            this.txtMarginMaxError.Name = "txtMarginMaxError";
            this.txtMarginMaxError.Size = new System.Drawing.Size(124, 25);
            this.txtMarginMaxError.TabIndex = 10;
            this.txtMarginMaxError.Text = "1";
            // 
            // lMaxErrorUnit
            // 
            this.lMaxErrorUnit.AutoSize = true;
            this.lMaxErrorUnit.Location = new System.Drawing.Point(351, 141);
            this.lMaxErrorUnit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lMaxErrorUnit.Name = "lMaxErrorUnit";
            this.lMaxErrorUnit.Size = new System.Drawing.Size(71, 15);
            this.lMaxErrorUnit.TabIndex = 2;
            this.lMaxErrorUnit.Text = "Max Error Unit:";
            // 
            // txtMaxErrorUnit
            // 
            this.txtMaxErrorUnit.Location = new System.Drawing.Point(486, 138);
            this.txtMaxErrorUnit.Margin = new System.Windows.Forms.Padding(4);
            this.txtMaxErrorUnit.Name = "txtMaxErrorUnit";
            this.txtMaxErrorUnit.Size = new System.Drawing.Size(124, 25);
            this.txtMaxErrorUnit.TabIndex = 8;
            this.txtMaxErrorUnit.Text = "No.";
            // 
            // lMarginTestDuration
            // 
            this.lMarginTestDuration.AutoSize = true;
            this.lMarginTestDuration.Location = new System.Drawing.Point(34, 186);
            this.lMarginTestDuration.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lMarginTestDuration.Name = "lMarginTestDuration";
            this.lMarginTestDuration.Size = new System.Drawing.Size(135, 15);
            this.lMarginTestDuration.TabIndex = 12;
            this.lMarginTestDuration.Text = "Margin Test Duration:";
            // 
            // txtMarginTestDuration
            // 
            this.txtMarginTestDuration.Location = new System.Drawing.Point(208, 178);
            this.txtMarginTestDuration.Margin = new System.Windows.Forms.Padding(4);
            this.txtMarginTestDuration.Name = "txtMarginTestDuration";
            this.txtMarginTestDuration.Size = new System.Drawing.Size(124, 25);
            this.txtMarginTestDuration.TabIndex = 14;
            this.txtMarginTestDuration.Text = "5";
            // 
            // lMarginTestDurationUnit
            // 
            this.lMarginTestDurationUnit.AutoSize = true;
            this.lMarginTestDurationUnit.Location = new System.Drawing.Point(351, 181);
            this.lMarginTestDurationUnit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lMarginTestDurationUnit.Name = "lMarginTestDurationUnit";
            this.lMarginTestDurationUnit.Size = new System.Drawing.Size(158, 15);
            this.lMarginTestDurationUnit.TabIndex = 15;
            this.lMarginTestDurationUnit.Text = "Margin Test Duration Unit:";
            // 
            // txtMarginTestDurationUnit
            // 
            this.txtMarginTestDurationUnit.Location = new System.Drawing.Point(519, 178);
            this.txtMarginTestDurationUnit.Margin = new System.Windows.Forms.Padding(4);
            this.txtMarginTestDurationUnit.Name = "txtMarginTestDurationUnit";
            this.txtMarginTestDurationUnit.Size = new System.Drawing.Size(91, 25);
            this.txtMarginTestDurationUnit.TabIndex = 16;
            this.txtMarginTestDurationUnit.Text = "sec";
            // 
            // lMarginTestMaxSetpCount
            // 
            this.lMarginTestMaxSetpCount.AutoSize = true;
            this.lMarginTestMaxSetpCount.Location = new System.Drawing.Point(35, 233);
            this.lMarginTestMaxSetpCount.Name = "lMarginTestMaxSetpCount";
            this.lMarginTestMaxSetpCount.Size = new System.Drawing.Size(178, 15);
            this.lMarginTestMaxSetpCount.TabIndex = 29;
            this.lMarginTestMaxSetpCount.Text = "Margin Test Max Step Count:";
            // 
            // txtMaginMaxStepCount
            // 
            this.txtMaginMaxStepCount.Location = new System.Drawing.Point(234, 230);
            this.txtMaginMaxStepCount.Name = "txtMaginMaxStepCount";
            this.txtMaginMaxStepCount.Size = new System.Drawing.Size(98, 25);
            this.txtMaginMaxStepCount.TabIndex = 28;
            this.txtMaginMaxStepCount.Text = "10";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(38, 360);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(115, 48);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(279, 360);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(109, 48);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(34, 16);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(143, 15);
            this.label6.TabIndex = 24;
            this.label6.Text = "Margin Search Method:";
            // 
            // cbMarginSearchMethod
            // 
            this.cbMarginSearchMethod.FormattingEnabled = true;
            this.cbMarginSearchMethod.Items.AddRange(new object[] {
            "AppDefined",
            "Binary_Tree",
            "Binary_Linear",
            "Linear"});
            this.cbMarginSearchMethod.Location = new System.Drawing.Point(208, 16);
            this.cbMarginSearchMethod.Margin = new System.Windows.Forms.Padding(4);
            this.cbMarginSearchMethod.Name = "cbMarginSearchMethod";
            this.cbMarginSearchMethod.Size = new System.Drawing.Size(150, 23);
            this.cbMarginSearchMethod.TabIndex = 25;
            // 
            // DlgMarginDefinition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(665, 437);
            this.Controls.Add(this.cbMarginSearchMethod);
            this.Controls.Add(this.lMarginTestStartValue);
            this.Controls.Add(this.txtMarginTestStartValue);
            this.Controls.Add(this.lJitterSettingUnits);
            this.Controls.Add(this.txtJitterSettingUnits);
            this.Controls.Add(this.lMarginStepSize);
            this.Controls.Add(this.txtMarginStepSize);
            this.Controls.Add(this.lMarginStepSizeUnit);
            this.Controls.Add(this.txtMarginStepSizeUnits);
            this.Controls.Add(this.lMarginMaxError);
            this.Controls.Add(this.txtMarginMaxError);
            this.Controls.Add(this.lMaxErrorUnit);
            this.Controls.Add(this.txtMaxErrorUnit);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lMarginTestDurationUnit);
            this.Controls.Add(this.txtMarginTestDurationUnit);
            this.Controls.Add(this.lMarginTestDuration);
            this.Controls.Add(this.txtMarginTestDuration);
            this.Controls.Add(this.lMarginTestMaxSetpCount);
            this.Controls.Add(this.txtMaginMaxStepCount);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DlgMarginDefinition";
            this.ShowIcon = false;
            this.Text = "Define Margin Test";
            this.Load += new System.EventHandler(this.DlgMarginDefinition_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lMarginTestStartValue;
        private System.Windows.Forms.Label lMarginStepSize;
        private System.Windows.Forms.Label lMaxErrorUnit;
        private System.Windows.Forms.Label lMarginStepSizeUnit;
        private System.Windows.Forms.Label lMarginTestDurationUnit;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.TextBox txtMarginTestStartValue;
        internal System.Windows.Forms.TextBox txtMaxErrorUnit;
        internal System.Windows.Forms.TextBox txtMarginStepSize;
        internal System.Windows.Forms.TextBox txtMarginStepSizeUnits;
        internal System.Windows.Forms.TextBox txtMarginMaxError;
        internal System.Windows.Forms.TextBox txtMarginTestDurationUnit;
        private System.Windows.Forms.Label lMarginTestDuration;
        internal System.Windows.Forms.TextBox txtMarginTestDuration;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.ComboBox cbMarginSearchMethod;
        internal System.Windows.Forms.TextBox txtJitterSettingUnits;
        private System.Windows.Forms.Label lJitterSettingUnits;
        private System.Windows.Forms.Label lMarginTestMaxSetpCount;
        internal System.Windows.Forms.TextBox txtMaginMaxStepCount;
        internal System.Windows.Forms.Label lMarginMaxError;
    }
}
