namespace IxraTra.AppPanel
{
    partial class DlgCalDefinition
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtDefaultTarget = new System.Windows.Forms.Label();
            this.txtCalUnit = new System.Windows.Forms.Label();
            this.txtDefaultTolerance = new System.Windows.Forms.Label();
            this.txtDefaultPIDControlGain = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtInitialCalSettingInput = new System.Windows.Forms.TextBox();
            this.txtUnit = new System.Windows.Forms.TextBox();
            this.txtDefaultTargetValue = new System.Windows.Forms.TextBox();
            this.txtDefaultTol = new System.Windows.Forms.TextBox();
            this.txtDefaultGain = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtMinLimit = new System.Windows.Forms.TextBox();
            this.txtMaxLimit = new System.Windows.Forms.TextBox();
            this.CustomLimit = new System.Windows.Forms.CheckBox();
            this.btnCalculateLimits = new System.Windows.Forms.Button();
            this.numericTolerance = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboTolType = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBoxCalMethod = new System.Windows.Forms.ComboBox();
            this.BertSettingUnits = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericTolerance)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(151, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Default BertScope Initial Input:";
            // 
            // txtDefaultTarget
            // 
            this.txtDefaultTarget.AutoSize = true;
            this.txtDefaultTarget.Location = new System.Drawing.Point(27, 81);
            this.txtDefaultTarget.Name = "txtDefaultTarget";
            this.txtDefaultTarget.Size = new System.Drawing.Size(108, 13);
            this.txtDefaultTarget.TabIndex = 1;
            this.txtDefaultTarget.Text = "Default Target Value:";
            // 
            // txtCalUnit
            // 
            this.txtCalUnit.AutoSize = true;
            this.txtCalUnit.Location = new System.Drawing.Point(281, 81);
            this.txtCalUnit.Name = "txtCalUnit";
            this.txtCalUnit.Size = new System.Drawing.Size(96, 13);
            this.txtCalUnit.TabIndex = 2;
            this.txtCalUnit.Text = "Measurement Unit:";
            // 
            // txtDefaultTolerance
            // 
            this.txtDefaultTolerance.AutoSize = true;
            this.txtDefaultTolerance.Location = new System.Drawing.Point(27, 114);
            this.txtDefaultTolerance.Name = "txtDefaultTolerance";
            this.txtDefaultTolerance.Size = new System.Drawing.Size(120, 13);
            this.txtDefaultTolerance.TabIndex = 3;
            this.txtDefaultTolerance.Text = "Default Error Tolerance:";
            this.txtDefaultTolerance.Visible = false;
            // 
            // txtDefaultPIDControlGain
            // 
            this.txtDefaultPIDControlGain.AutoSize = true;
            this.txtDefaultPIDControlGain.Location = new System.Drawing.Point(27, 215);
            this.txtDefaultPIDControlGain.Name = "txtDefaultPIDControlGain";
            this.txtDefaultPIDControlGain.Size = new System.Drawing.Size(126, 13);
            this.txtDefaultPIDControlGain.TabIndex = 4;
            this.txtDefaultPIDControlGain.Text = "Default PID Control Gain:";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(30, 288);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(92, 38);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(223, 288);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 38);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtInitialCalSettingInput
            // 
            this.txtInitialCalSettingInput.Location = new System.Drawing.Point(166, 43);
            this.txtInitialCalSettingInput.Name = "txtInitialCalSettingInput";
            this.txtInitialCalSettingInput.Size = new System.Drawing.Size(100, 20);
            this.txtInitialCalSettingInput.TabIndex = 7;
            this.txtInitialCalSettingInput.Text = "80";
            // 
            // txtUnit
            // 
            this.txtUnit.Location = new System.Drawing.Point(389, 78);
            this.txtUnit.Name = "txtUnit";
            this.txtUnit.Size = new System.Drawing.Size(100, 20);
            this.txtUnit.TabIndex = 8;
            this.txtUnit.Text = "UI";
            // 
            // txtDefaultTargetValue
            // 
            this.txtDefaultTargetValue.Location = new System.Drawing.Point(166, 78);
            this.txtDefaultTargetValue.Name = "txtDefaultTargetValue";
            this.txtDefaultTargetValue.Size = new System.Drawing.Size(100, 20);
            this.txtDefaultTargetValue.TabIndex = 9;
            this.txtDefaultTargetValue.Text = "0.9";
            // 
            // txtDefaultTol
            // 
            this.txtDefaultTol.Location = new System.Drawing.Point(166, 111);
            this.txtDefaultTol.Name = "txtDefaultTol";
            this.txtDefaultTol.Size = new System.Drawing.Size(100, 20);
            this.txtDefaultTol.TabIndex = 10;
            this.txtDefaultTol.Text = "0.005";
            this.txtDefaultTol.Visible = false;
            // 
            // txtDefaultGain
            // 
            this.txtDefaultGain.Location = new System.Drawing.Point(166, 212);
            this.txtDefaultGain.Name = "txtDefaultGain";
            this.txtDefaultGain.Size = new System.Drawing.Size(100, 20);
            this.txtDefaultGain.TabIndex = 11;
            this.txtDefaultGain.Text = "1000";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 149);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Min Limit:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 177);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Max Limit:";
            // 
            // txtMinLimit
            // 
            this.txtMinLimit.Location = new System.Drawing.Point(166, 142);
            this.txtMinLimit.Name = "txtMinLimit";
            this.txtMinLimit.Size = new System.Drawing.Size(100, 20);
            this.txtMinLimit.TabIndex = 14;
            this.txtMinLimit.Text = "0.005";
            // 
            // txtMaxLimit
            // 
            this.txtMaxLimit.Location = new System.Drawing.Point(166, 174);
            this.txtMaxLimit.Name = "txtMaxLimit";
            this.txtMaxLimit.Size = new System.Drawing.Size(100, 20);
            this.txtMaxLimit.TabIndex = 15;
            this.txtMaxLimit.Text = "0.005";
            // 
            // CustomLimit
            // 
            this.CustomLimit.AutoSize = true;
            this.CustomLimit.Location = new System.Drawing.Point(284, 114);
            this.CustomLimit.Name = "CustomLimit";
            this.CustomLimit.Size = new System.Drawing.Size(85, 17);
            this.CustomLimit.TabIndex = 16;
            this.CustomLimit.Text = "Custom Limit";
            this.CustomLimit.UseVisualStyleBackColor = true;
            this.CustomLimit.Visible = false;
            // 
            // btnCalculateLimits
            // 
            this.btnCalculateLimits.Location = new System.Drawing.Point(337, 195);
            this.btnCalculateLimits.Name = "btnCalculateLimits";
            this.btnCalculateLimits.Size = new System.Drawing.Size(75, 23);
            this.btnCalculateLimits.TabIndex = 17;
            this.btnCalculateLimits.Text = "Calculate Limits";
            this.btnCalculateLimits.UseVisualStyleBackColor = true;
            this.btnCalculateLimits.Click += new System.EventHandler(this.btnCalculateLimits_Click);
            // 
            // numericTolerance
            // 
            this.numericTolerance.Location = new System.Drawing.Point(337, 174);
            this.numericTolerance.Name = "numericTolerance";
            this.numericTolerance.Size = new System.Drawing.Size(80, 20);
            this.numericTolerance.TabIndex = 21;
            this.numericTolerance.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(273, 177);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Tolerance:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(277, 149);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(52, 13);
            this.label5.TabIndex = 22;
            this.label5.Text = "Tol Type:";
            // 
            // comboTolType
            // 
            this.comboTolType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTolType.FormattingEnabled = true;
            this.comboTolType.Items.AddRange(new object[] {
            "Absolute",
            "Percent"});
            this.comboTolType.Location = new System.Drawing.Point(337, 147);
            this.comboTolType.Name = "comboTolType";
            this.comboTolType.Size = new System.Drawing.Size(75, 21);
            this.comboTolType.TabIndex = 23;
            this.comboTolType.SelectedIndexChanged += new System.EventHandler(this.comboTolType_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(30, 13);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(98, 13);
            this.label6.TabIndex = 24;
            this.label6.Text = "Calibration Method:";
            // 
            // comboBoxCalMethod
            // 
            this.comboBoxCalMethod.FormattingEnabled = true;
            this.comboBoxCalMethod.Items.AddRange(new object[] {
            "AppDefined",
            "CalTable",
            "Binary_Tree",
            "Binary_Linear",
            "Linear"});
            this.comboBoxCalMethod.Location = new System.Drawing.Point(166, 13);
            this.comboBoxCalMethod.Name = "comboBoxCalMethod";
            this.comboBoxCalMethod.Size = new System.Drawing.Size(121, 21);
            this.comboBoxCalMethod.TabIndex = 25;
            // 
            // BertSettingUnits
            // 
            this.BertSettingUnits.Location = new System.Drawing.Point(389, 46);
            this.BertSettingUnits.Name = "BertSettingUnits";
            this.BertSettingUnits.Size = new System.Drawing.Size(100, 20);
            this.BertSettingUnits.TabIndex = 27;
            this.BertSettingUnits.Text = "UI";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(281, 49);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(102, 13);
            this.label7.TabIndex = 26;
            this.label7.Text = "BERT Settings Unit:";
            // 
            // DlgCalDefinition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(527, 338);
            this.Controls.Add(this.BertSettingUnits);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.comboBoxCalMethod);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.comboTolType);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numericTolerance);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnCalculateLimits);
            this.Controls.Add(this.CustomLimit);
            this.Controls.Add(this.txtMaxLimit);
            this.Controls.Add(this.txtMinLimit);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtDefaultGain);
            this.Controls.Add(this.txtDefaultTol);
            this.Controls.Add(this.txtDefaultTargetValue);
            this.Controls.Add(this.txtUnit);
            this.Controls.Add(this.txtInitialCalSettingInput);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtDefaultPIDControlGain);
            this.Controls.Add(this.txtDefaultTolerance);
            this.Controls.Add(this.txtCalUnit);
            this.Controls.Add(this.txtDefaultTarget);
            this.Controls.Add(this.label1);
            this.Name = "DlgCalDefinition";
            this.ShowIcon = false;
            this.Text = "Define Calibration";
            this.Load += new System.EventHandler(this.DlgCalDefinition_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericTolerance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label txtDefaultTarget;
        private System.Windows.Forms.Label txtCalUnit;
        private System.Windows.Forms.Label txtDefaultTolerance;
        private System.Windows.Forms.Label txtDefaultPIDControlGain;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.TextBox txtInitialCalSettingInput;
        internal System.Windows.Forms.TextBox txtUnit;
        internal System.Windows.Forms.TextBox txtDefaultTargetValue;
        internal System.Windows.Forms.TextBox txtDefaultTol;
        internal System.Windows.Forms.TextBox txtDefaultGain;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        internal System.Windows.Forms.TextBox txtMinLimit;
        internal System.Windows.Forms.TextBox txtMaxLimit;
        private System.Windows.Forms.CheckBox CustomLimit;
        private System.Windows.Forms.Button btnCalculateLimits;
        private System.Windows.Forms.NumericUpDown numericTolerance;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.ComboBox comboTolType;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.ComboBox comboBoxCalMethod;
        internal System.Windows.Forms.TextBox BertSettingUnits;
        private System.Windows.Forms.Label label7;
    }
}
