namespace AppFrameWork
{
    partial class BRIVATRAScopeSetup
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
            this.grpScopeSetup = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.tblpMain = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.txtScopeFileLocation = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.BtnLocationBrowser = new DevComponents.DotNetBar.ButtonX();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelDuration = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.rBtnSetMaxRecordLength = new System.Windows.Forms.RadioButton();
            this.txtBoduration = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbBoxduration = new System.Windows.Forms.ComboBox();
            this.rBtnDuration = new System.Windows.Forms.RadioButton();
            this.panelSampleRate = new System.Windows.Forms.Panel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.rBtnSampleRateAutoCalculate = new System.Windows.Forms.RadioButton();
            this.txtBoxSampleRate = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label2 = new System.Windows.Forms.Label();
            this.comBoxSampleRate = new System.Windows.Forms.ComboBox();
            this.rBtnSampleRateManual = new System.Windows.Forms.RadioButton();
            this.rbtnAutoSet = new System.Windows.Forms.RadioButton();
            this.rBtnRecallSetup = new System.Windows.Forms.RadioButton();
            this.ScopeSetupLocationBrowser = new System.Windows.Forms.OpenFileDialog();
            this.grpScopeSetup.SuspendLayout();
            this.tblpMain.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelDuration.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelSampleRate.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpScopeSetup
            // 
            this.grpScopeSetup.BackColor = System.Drawing.Color.Transparent;
            this.grpScopeSetup.CanvasColor = System.Drawing.SystemColors.Control;
            this.grpScopeSetup.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.grpScopeSetup.Controls.Add(this.tblpMain);
            this.grpScopeSetup.DisabledBackColor = System.Drawing.Color.Empty;
            this.grpScopeSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpScopeSetup.Location = new System.Drawing.Point(0, 0);
            this.grpScopeSetup.Name = "grpScopeSetup";
            this.grpScopeSetup.Size = new System.Drawing.Size(468, 194);
            this.grpScopeSetup.Style.BackColor = System.Drawing.Color.Transparent;
            this.grpScopeSetup.Style.BackColor2 = System.Drawing.Color.Transparent;
            this.grpScopeSetup.Style.BackColorGradientAngle = 90;
            this.grpScopeSetup.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpScopeSetup.Style.BorderBottomWidth = 1;
            this.grpScopeSetup.Style.BorderColor = System.Drawing.Color.Maroon;
            this.grpScopeSetup.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpScopeSetup.Style.BorderLeftWidth = 1;
            this.grpScopeSetup.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpScopeSetup.Style.BorderRightWidth = 1;
            this.grpScopeSetup.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpScopeSetup.Style.BorderTopWidth = 1;
            this.grpScopeSetup.Style.CornerDiameter = 4;
            this.grpScopeSetup.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.grpScopeSetup.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.grpScopeSetup.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.grpScopeSetup.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.grpScopeSetup.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpScopeSetup.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpScopeSetup.TabIndex = 34;
            this.grpScopeSetup.Text = "Oscilloscope Setup";
            // 
            // tblpMain
            // 
            this.tblpMain.ColumnCount = 2;
            this.tblpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblpMain.Controls.Add(this.flowLayoutPanel2, 1, 1);
            this.tblpMain.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tblpMain.Controls.Add(this.rbtnAutoSet, 0, 0);
            this.tblpMain.Controls.Add(this.rBtnRecallSetup, 0, 1);
            this.tblpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblpMain.Location = new System.Drawing.Point(0, 0);
            this.tblpMain.Name = "tblpMain";
            this.tblpMain.RowCount = 2;
            this.tblpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblpMain.Size = new System.Drawing.Size(462, 173);
            this.tblpMain.TabIndex = 5;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.txtScopeFileLocation);
            this.flowLayoutPanel2.Controls.Add(this.BtnLocationBrowser);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(92, 143);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(370, 27);
            this.flowLayoutPanel2.TabIndex = 67;
            // 
            // txtScopeFileLocation
            // 
            this.txtScopeFileLocation.Border.BorderColor = System.Drawing.Color.Maroon;
            this.txtScopeFileLocation.Border.Class = "TextBoxBorder";
            this.txtScopeFileLocation.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtScopeFileLocation.Location = new System.Drawing.Point(3, 6);
            this.txtScopeFileLocation.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.txtScopeFileLocation.Name = "txtScopeFileLocation";
            this.txtScopeFileLocation.PreventEnterBeep = true;
            this.txtScopeFileLocation.Size = new System.Drawing.Size(304, 20);
            this.txtScopeFileLocation.TabIndex = 59;
            this.txtScopeFileLocation.WatermarkText = "<FileLocation>";
            // 
            // BtnLocationBrowser
            // 
            this.BtnLocationBrowser.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnLocationBrowser.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.BtnLocationBrowser.Dock = System.Windows.Forms.DockStyle.Right;
            this.BtnLocationBrowser.Location = new System.Drawing.Point(313, 3);
            this.BtnLocationBrowser.Name = "BtnLocationBrowser";
            this.BtnLocationBrowser.Size = new System.Drawing.Size(30, 23);
            this.BtnLocationBrowser.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.BtnLocationBrowser.Symbol = "\uF07C";
            this.BtnLocationBrowser.SymbolColor = System.Drawing.Color.Maroon;
            this.BtnLocationBrowser.SymbolSize = 15F;
            this.BtnLocationBrowser.TabIndex = 66;
            this.BtnLocationBrowser.Click += new System.EventHandler(this.BtnReportLocationSelect_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panelDuration);
            this.flowLayoutPanel1.Controls.Add(this.panelSampleRate);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(92, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(370, 143);
            this.flowLayoutPanel1.TabIndex = 35;
            // 
            // panelDuration
            // 
            this.panelDuration.BackColor = System.Drawing.Color.Transparent;
            this.panelDuration.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDuration.Controls.Add(this.tableLayoutPanel2);
            this.panelDuration.Location = new System.Drawing.Point(3, 3);
            this.panelDuration.Name = "panelDuration";
            this.panelDuration.Padding = new System.Windows.Forms.Padding(3);
            this.panelDuration.Size = new System.Drawing.Size(361, 66);
            this.panelDuration.TabIndex = 7;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 79.6034F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.61473F));
            this.tableLayoutPanel2.Controls.Add(this.rBtnSetMaxRecordLength, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.txtBoduration, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbBoxduration, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.rBtnDuration, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(353, 58);
            this.tableLayoutPanel2.TabIndex = 6;
            // 
            // rBtnSetMaxRecordLength
            // 
            this.rBtnSetMaxRecordLength.AutoSize = true;
            this.tableLayoutPanel2.SetColumnSpan(this.rBtnSetMaxRecordLength, 3);
            this.rBtnSetMaxRecordLength.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rBtnSetMaxRecordLength.Location = new System.Drawing.Point(3, 41);
            this.rBtnSetMaxRecordLength.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.rBtnSetMaxRecordLength.Name = "rBtnSetMaxRecordLength";
            this.rBtnSetMaxRecordLength.Size = new System.Drawing.Size(350, 17);
            this.rBtnSetMaxRecordLength.TabIndex = 61;
            this.rBtnSetMaxRecordLength.Text = "    Set Max Record Length";
            this.rBtnSetMaxRecordLength.UseVisualStyleBackColor = true;
            // 
            // txtBoduration
            // 
            this.txtBoduration.Border.BorderColor = System.Drawing.Color.Maroon;
            this.txtBoduration.Border.Class = "TextBoxBorder";
            this.txtBoduration.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtBoduration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBoduration.Location = new System.Drawing.Point(34, 17);
            this.txtBoduration.Name = "txtBoduration";
            this.txtBoduration.PreventEnterBeep = true;
            this.txtBoduration.Size = new System.Drawing.Size(274, 20);
            this.txtBoduration.TabIndex = 58;
            this.txtBoduration.WatermarkText = "<Duration>";
            this.txtBoduration.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoduration_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel2.SetColumnSpan(this.label1, 3);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(350, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Duration of Capture";
            // 
            // cmbBoxduration
            // 
            this.cmbBoxduration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbBoxduration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxduration.FormattingEnabled = true;
            this.cmbBoxduration.Items.AddRange(new object[] {
            "ms",
            "µs",
            "s"});
            this.cmbBoxduration.Location = new System.Drawing.Point(314, 17);
            this.cmbBoxduration.Name = "cmbBoxduration";
            this.cmbBoxduration.Size = new System.Drawing.Size(36, 21);
            this.cmbBoxduration.TabIndex = 59;
            // 
            // rBtnDuration
            // 
            this.rBtnDuration.AutoSize = true;
            this.rBtnDuration.Checked = true;
            this.rBtnDuration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rBtnDuration.Location = new System.Drawing.Point(3, 17);
            this.rBtnDuration.Name = "rBtnDuration";
            this.rBtnDuration.Size = new System.Drawing.Size(25, 21);
            this.rBtnDuration.TabIndex = 60;
            this.rBtnDuration.TabStop = true;
            this.rBtnDuration.UseVisualStyleBackColor = true;
            this.rBtnDuration.CheckedChanged += new System.EventHandler(this.rBtnDuration_CheckedChanged);
            // 
            // panelSampleRate
            // 
            this.panelSampleRate.BackColor = System.Drawing.Color.Transparent;
            this.panelSampleRate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSampleRate.Controls.Add(this.tableLayoutPanel3);
            this.panelSampleRate.Location = new System.Drawing.Point(3, 75);
            this.panelSampleRate.Name = "panelSampleRate";
            this.panelSampleRate.Padding = new System.Windows.Forms.Padding(3);
            this.panelSampleRate.Size = new System.Drawing.Size(361, 67);
            this.panelSampleRate.TabIndex = 8;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 9F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 77.05383F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14.16431F));
            this.tableLayoutPanel3.Controls.Add(this.rBtnSampleRateAutoCalculate, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.txtBoxSampleRate, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.comBoxSampleRate, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.rBtnSampleRateManual, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 3;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(353, 59);
            this.tableLayoutPanel3.TabIndex = 6;
            // 
            // rBtnSampleRateAutoCalculate
            // 
            this.rBtnSampleRateAutoCalculate.AutoSize = true;
            this.tableLayoutPanel3.SetColumnSpan(this.rBtnSampleRateAutoCalculate, 3);
            this.rBtnSampleRateAutoCalculate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rBtnSampleRateAutoCalculate.Location = new System.Drawing.Point(3, 42);
            this.rBtnSampleRateAutoCalculate.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.rBtnSampleRateAutoCalculate.Name = "rBtnSampleRateAutoCalculate";
            this.rBtnSampleRateAutoCalculate.Size = new System.Drawing.Size(350, 17);
            this.rBtnSampleRateAutoCalculate.TabIndex = 61;
            this.rBtnSampleRateAutoCalculate.Text = "    Calculate Automatically";
            this.rBtnSampleRateAutoCalculate.UseVisualStyleBackColor = true;
            // 
            // txtBoxSampleRate
            // 
            this.txtBoxSampleRate.Border.BorderColor = System.Drawing.Color.Maroon;
            this.txtBoxSampleRate.Border.Class = "TextBoxBorder";
            this.txtBoxSampleRate.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtBoxSampleRate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBoxSampleRate.Location = new System.Drawing.Point(34, 18);
            this.txtBoxSampleRate.Name = "txtBoxSampleRate";
            this.txtBoxSampleRate.PreventEnterBeep = true;
            this.txtBoxSampleRate.Size = new System.Drawing.Size(265, 20);
            this.txtBoxSampleRate.TabIndex = 58;
            this.txtBoxSampleRate.WatermarkText = "<SampleRate>";
            this.txtBoxSampleRate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxSampleRate_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.tableLayoutPanel3.SetColumnSpan(this.label2, 3);
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(350, 15);
            this.label2.TabIndex = 0;
            this.label2.Text = "Sample Rate";
            // 
            // comBoxSampleRate
            // 
            this.comBoxSampleRate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comBoxSampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comBoxSampleRate.FormattingEnabled = true;
            this.comBoxSampleRate.Items.AddRange(new object[] {
            "GS/s",
            "MS/s"});
            this.comBoxSampleRate.Location = new System.Drawing.Point(305, 18);
            this.comBoxSampleRate.Name = "comBoxSampleRate";
            this.comBoxSampleRate.Size = new System.Drawing.Size(45, 21);
            this.comBoxSampleRate.TabIndex = 59;
            // 
            // rBtnSampleRateManual
            // 
            this.rBtnSampleRateManual.AutoSize = true;
            this.rBtnSampleRateManual.Checked = true;
            this.rBtnSampleRateManual.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rBtnSampleRateManual.Location = new System.Drawing.Point(3, 18);
            this.rBtnSampleRateManual.Name = "rBtnSampleRateManual";
            this.rBtnSampleRateManual.Size = new System.Drawing.Size(25, 21);
            this.rBtnSampleRateManual.TabIndex = 60;
            this.rBtnSampleRateManual.TabStop = true;
            this.rBtnSampleRateManual.UseVisualStyleBackColor = true;
            this.rBtnSampleRateManual.CheckedChanged += new System.EventHandler(this.rBtnSampleRateManual_CheckedChanged);
            // 
            // rbtnAutoSet
            // 
            this.rbtnAutoSet.AutoSize = true;
            this.rbtnAutoSet.Checked = true;
            this.rbtnAutoSet.Location = new System.Drawing.Point(3, 10);
            this.rbtnAutoSet.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.rbtnAutoSet.Name = "rbtnAutoSet";
            this.rbtnAutoSet.Size = new System.Drawing.Size(78, 17);
            this.rbtnAutoSet.TabIndex = 6;
            this.rbtnAutoSet.TabStop = true;
            this.rbtnAutoSet.Text = "Auto Setup";
            this.rbtnAutoSet.UseVisualStyleBackColor = true;
            this.rbtnAutoSet.CheckedChanged += new System.EventHandler(this.rbtnAutoSet_CheckedChanged);
            // 
            // rBtnRecallSetup
            // 
            this.rBtnRecallSetup.AutoSize = true;
            this.rBtnRecallSetup.Location = new System.Drawing.Point(3, 153);
            this.rBtnRecallSetup.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.rBtnRecallSetup.Name = "rBtnRecallSetup";
            this.rBtnRecallSetup.Size = new System.Drawing.Size(86, 17);
            this.rBtnRecallSetup.TabIndex = 60;
            this.rBtnRecallSetup.Text = "Recall Setup";
            this.rBtnRecallSetup.UseVisualStyleBackColor = true;
            // 
            // ScopeSetupLocationBrowser
            // 
            this.ScopeSetupLocationBrowser.FileName = "openFileDialog1";
            // 
            // BRIVATRAScopeSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpScopeSetup);
            this.Name = "BRIVATRAScopeSetup";
            this.Size = new System.Drawing.Size(468, 194);
            this.grpScopeSetup.ResumeLayout(false);
            this.tblpMain.ResumeLayout(false);
            this.tblpMain.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panelDuration.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panelSampleRate.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);

        }

        private DevComponents.DotNetBar.Controls.GroupPanel grpScopeSetup;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tblpMain;
        private System.Windows.Forms.RadioButton rbtnAutoSet;
        private DevComponents.DotNetBar.Controls.TextBoxX txtBoduration;
        private System.Windows.Forms.ComboBox cmbBoxduration;
        private System.Windows.Forms.Panel panelDuration;
        private System.Windows.Forms.RadioButton rBtnSetMaxRecordLength;
        private System.Windows.Forms.RadioButton rBtnDuration;
        private System.Windows.Forms.Panel panelSampleRate;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.RadioButton rBtnSampleRateAutoCalculate;
        private DevComponents.DotNetBar.Controls.TextBoxX txtBoxSampleRate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comBoxSampleRate;
        private System.Windows.Forms.RadioButton rBtnSampleRateManual;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.RadioButton rBtnRecallSetup;
        private DevComponents.DotNetBar.Controls.TextBoxX txtScopeFileLocation;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private DevComponents.DotNetBar.ButtonX BtnLocationBrowser;
        private System.Windows.Forms.OpenFileDialog ScopeSetupLocationBrowser;
    }
}
