namespace AppFrameWork
{
    partial class ReferenceSetup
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReferenceSetup));
            this.grpReference = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.refControlTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panelHysteresis = new System.Windows.Forms.Panel();
            this.comboHysUnit = new System.Windows.Forms.ComboBox();
            this.panelVolt = new System.Windows.Forms.Panel();
            this.comboVoltUnit = new System.Windows.Forms.ComboBox();
            this.chkAutoFind = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.txtBoxVoltage = new System.Windows.Forms.TextBox();
            this.txtBoxHys = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboType = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.errorProviderForVoltage = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderForHysteresis = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpReference.SuspendLayout();
            this.refControlTableLayoutPanel.SuspendLayout();
            this.panelHysteresis.SuspendLayout();
            this.panelVolt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForVoltage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForHysteresis)).BeginInit();
            this.SuspendLayout();
            // 
            // grpReference
            // 
            this.grpReference.BackColor = System.Drawing.Color.Transparent;
            this.grpReference.CanvasColor = System.Drawing.Color.Transparent;
            this.grpReference.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.grpReference.Controls.Add(this.refControlTableLayoutPanel);
            this.grpReference.DisabledBackColor = System.Drawing.Color.Empty;
            this.grpReference.Location = new System.Drawing.Point(0, 0);
            this.grpReference.Name = "grpReference";
            this.grpReference.Size = new System.Drawing.Size(259, 124);
            this.grpReference.Style.BackColor = System.Drawing.Color.Transparent;
            this.grpReference.Style.BackColor2 = System.Drawing.Color.Transparent;
            this.grpReference.Style.BackColorGradientAngle = 90;
            this.grpReference.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpReference.Style.BorderBottomWidth = 1;
            this.grpReference.Style.BorderColor = System.Drawing.Color.Maroon;
            this.grpReference.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpReference.Style.BorderLeftWidth = 1;
            this.grpReference.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpReference.Style.BorderRightWidth = 1;
            this.grpReference.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpReference.Style.BorderTopWidth = 1;
            this.grpReference.Style.CornerDiameter = 4;
            this.grpReference.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.grpReference.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.grpReference.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.grpReference.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.grpReference.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpReference.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpReference.TabIndex = 0;
            this.grpReference.Text = "Reference";
            // 
            // refControlTableLayoutPanel
            // 
            this.refControlTableLayoutPanel.ColumnCount = 4;
            this.refControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.refControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.refControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.refControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.refControlTableLayoutPanel.Controls.Add(this.panelHysteresis, 3, 3);
            this.refControlTableLayoutPanel.Controls.Add(this.panelVolt, 3, 2);
            this.refControlTableLayoutPanel.Controls.Add(this.chkAutoFind, 0, 0);
            this.refControlTableLayoutPanel.Controls.Add(this.txtBoxVoltage, 1, 2);
            this.refControlTableLayoutPanel.Controls.Add(this.txtBoxHys, 1, 3);
            this.refControlTableLayoutPanel.Controls.Add(this.label1, 0, 1);
            this.refControlTableLayoutPanel.Controls.Add(this.label2, 0, 2);
            this.refControlTableLayoutPanel.Controls.Add(this.label3, 0, 3);
            this.refControlTableLayoutPanel.Controls.Add(this.comboType, 1, 1);
            this.refControlTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.refControlTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.refControlTableLayoutPanel.Name = "refControlTableLayoutPanel";
            this.refControlTableLayoutPanel.RowCount = 4;
            this.refControlTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.refControlTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.refControlTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.refControlTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.refControlTableLayoutPanel.Size = new System.Drawing.Size(253, 103);
            this.refControlTableLayoutPanel.TabIndex = 0;
            // 
            // panelHysteresis
            // 
            this.panelHysteresis.Controls.Add(this.comboHysUnit);
            this.panelHysteresis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHysteresis.Location = new System.Drawing.Point(209, 77);
            this.panelHysteresis.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.panelHysteresis.Name = "panelHysteresis";
            this.panelHysteresis.Size = new System.Drawing.Size(44, 26);
            this.panelHysteresis.TabIndex = 47;
            // 
            // comboHysUnit
            // 
            this.comboHysUnit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboHysUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboHysUnit.FormattingEnabled = true;
            this.comboHysUnit.Items.AddRange(new object[] {
            "V",
            "mV"});
            this.comboHysUnit.Location = new System.Drawing.Point(0, 0);
            this.comboHysUnit.Name = "comboHysUnit";
            this.comboHysUnit.Size = new System.Drawing.Size(44, 21);
            this.comboHysUnit.TabIndex = 1;
            // 
            // panelVolt
            // 
            this.panelVolt.Controls.Add(this.comboVoltUnit);
            this.panelVolt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelVolt.Location = new System.Drawing.Point(209, 52);
            this.panelVolt.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.panelVolt.Name = "panelVolt";
            this.panelVolt.Size = new System.Drawing.Size(44, 23);
            this.panelVolt.TabIndex = 46;
            // 
            // comboVoltUnit
            // 
            this.comboVoltUnit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboVoltUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVoltUnit.FormattingEnabled = true;
            this.comboVoltUnit.Items.AddRange(new object[] {
            "V",
            "mV"});
            this.comboVoltUnit.Location = new System.Drawing.Point(0, 0);
            this.comboVoltUnit.Name = "comboVoltUnit";
            this.comboVoltUnit.Size = new System.Drawing.Size(44, 21);
            this.comboVoltUnit.TabIndex = 1;
            // 
            // chkAutoFind
            // 
            this.chkAutoFind.BackColor = System.Drawing.Color.Transparent;
            this.chkAutoFind.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAutoFind.BackgroundStyle.MarginBottom = 2;
            this.chkAutoFind.BackgroundStyle.TextShadowColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarCaptionInactiveBackground2;
            this.chkAutoFind.CheckBoxImageChecked = ((System.Drawing.Image)(resources.GetObject("chkAutoFind.CheckBoxImageChecked")));
            this.chkAutoFind.CheckBoxImageUnChecked = global::AppFrameWork.Properties.Resources.Unchecked;
            this.refControlTableLayoutPanel.SetColumnSpan(this.chkAutoFind, 4);
            this.chkAutoFind.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkAutoFind.FocusCuesEnabled = false;
            this.chkAutoFind.ForeColor = System.Drawing.Color.Black;
            this.chkAutoFind.Location = new System.Drawing.Point(4, 2);
            this.chkAutoFind.Margin = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.chkAutoFind.Name = "chkAutoFind";
            this.chkAutoFind.Size = new System.Drawing.Size(249, 21);
            this.chkAutoFind.TabIndex = 45;
            this.chkAutoFind.Text = "Auto Find";
            this.chkAutoFind.TextColor = System.Drawing.Color.Black;
            this.chkAutoFind.CheckedChanged += new System.EventHandler(this.chkAutoFind_CheckedChanged);
            // 
            // txtBoxVoltage
            // 
            this.txtBoxVoltage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBoxVoltage.Location = new System.Drawing.Point(67, 53);
            this.txtBoxVoltage.Name = "txtBoxVoltage";
            this.txtBoxVoltage.Size = new System.Drawing.Size(95, 20);
            this.txtBoxVoltage.TabIndex = 1;
            this.txtBoxVoltage.TextChanged += new System.EventHandler(this.txtBoxVoltage_TextChanged);
            this.txtBoxVoltage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxVoltage_KeyPress);
            this.txtBoxVoltage.Leave += new System.EventHandler(this.txtBoxVoltage_Leave);
            this.txtBoxVoltage.MouseHover += new System.EventHandler(this.txtBoxVoltage_MouseHover);
            // 
            // txtBoxHys
            // 
            this.txtBoxHys.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBoxHys.Location = new System.Drawing.Point(67, 78);
            this.txtBoxHys.Name = "txtBoxHys";
            this.txtBoxHys.Size = new System.Drawing.Size(95, 20);
            this.txtBoxHys.TabIndex = 2;
            this.txtBoxHys.TextChanged += new System.EventHandler(this.txtBoxHys_TextChanged);
            this.txtBoxHys.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxHys_KeyPress);
            this.txtBoxHys.Leave += new System.EventHandler(this.txtBoxHys_Leave);
            this.txtBoxHys.MouseHover += new System.EventHandler(this.txtBoxHys_MouseHover);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 30);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Type:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 55);
            this.label2.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Voltage:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 80);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Hysteresis:";
            // 
            // comboType
            // 
            this.refControlTableLayoutPanel.SetColumnSpan(this.comboType, 2);
            this.comboType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboType.FormattingEnabled = true;
            this.comboType.Items.AddRange(new object[] {
            "Absolute",
            "Percentage"});
            this.comboType.Location = new System.Drawing.Point(67, 28);
            this.comboType.Name = "comboType";
            this.comboType.Size = new System.Drawing.Size(139, 21);
            this.comboType.TabIndex = 0;
            this.comboType.SelectedIndexChanged += new System.EventHandler(this.comboType_SelectedIndexChanged);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 0;
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 0;
            this.toolTip.ReshowDelay = 0;
            // 
            // errorProviderForVoltage
            // 
            this.errorProviderForVoltage.ContainerControl = this;
            // 
            // errorProviderForHysteresis
            // 
            this.errorProviderForHysteresis.ContainerControl = this;
            // 
            // ReferenceSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpReference);
            this.MinimumSize = new System.Drawing.Size(259, 124);
            this.Name = "ReferenceSetup";
            this.Size = new System.Drawing.Size(259, 124);
            this.grpReference.ResumeLayout(false);
            this.refControlTableLayoutPanel.ResumeLayout(false);
            this.refControlTableLayoutPanel.PerformLayout();
            this.panelHysteresis.ResumeLayout(false);
            this.panelVolt.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForVoltage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderForHysteresis)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.Controls.GroupPanel grpReference;
        private System.Windows.Forms.TableLayoutPanel refControlTableLayoutPanel;
        private System.Windows.Forms.TextBox txtBoxVoltage;
        private System.Windows.Forms.TextBox txtBoxHys;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboType;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkAutoFind;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ErrorProvider errorProviderForVoltage;
        private System.Windows.Forms.ErrorProvider errorProviderForHysteresis;
        private System.Windows.Forms.Panel panelHysteresis;
        private System.Windows.Forms.ComboBox comboHysUnit;
        private System.Windows.Forms.Panel panelVolt;
        private System.Windows.Forms.ComboBox comboVoltUnit;
    }
}
