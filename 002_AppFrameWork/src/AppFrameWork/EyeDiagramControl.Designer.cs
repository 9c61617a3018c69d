namespace AppFrameWork
{
    partial class EyeDiagramControl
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labYAxis = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picBoxEyeDiagram = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panXaxisLables = new System.Windows.Forms.Panel();
            this.labXaxisPoint1 = new System.Windows.Forms.Label();
            this.labXaxisPoint2 = new System.Windows.Forms.Label();
            this.labXaxisPoint3 = new System.Windows.Forms.Label();
            this.labXaxisPoint7 = new System.Windows.Forms.Label();
            this.labXaxisPoint6 = new System.Windows.Forms.Label();
            this.labXaxisPoint4 = new System.Windows.Forms.Label();
            this.labXaxisPoint5 = new System.Windows.Forms.Label();
            this.panYaxisLab = new System.Windows.Forms.Panel();
            this.labYaxisMaxMaskVoltage = new System.Windows.Forms.Label();
            this.labYaxisMinMaskVoltage = new System.Windows.Forms.Label();
            this.labYaxisMinSignalVoltage = new System.Windows.Forms.Label();
            this.labYaxisMidSignalVoltage = new System.Windows.Forms.Label();
            this.labYaxisMaxSignalVoltage = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labTitle = new System.Windows.Forms.Label();
            this.BtnScreepopup = new DevComponents.DotNetBar.ButtonX();
            this.screenCapture = new AppFrameWork.ScreenCapture();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxEyeDiagram)).BeginInit();
            this.panXaxisLables.SuspendLayout();
            this.panYaxisLab.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labYAxis, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.panXaxisLables, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.panYaxisLab, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(494, 280);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labYAxis
            // 
            this.labYAxis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labYAxis.Location = new System.Drawing.Point(3, 30);
            this.labYAxis.Name = "labYAxis";
            this.labYAxis.Size = new System.Drawing.Size(14, 230);
            this.labYAxis.TabIndex = 3;
            this.labYAxis.Text = "Vol tage";
            this.labYAxis.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.picBoxEyeDiagram);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(23, 33);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(468, 224);
            this.panel1.TabIndex = 5;
            // 
            // picBoxEyeDiagram
            // 
            this.picBoxEyeDiagram.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picBoxEyeDiagram.Location = new System.Drawing.Point(0, 0);
            this.picBoxEyeDiagram.Name = "picBoxEyeDiagram";
            this.picBoxEyeDiagram.Size = new System.Drawing.Size(468, 224);
            this.picBoxEyeDiagram.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxEyeDiagram.TabIndex = 0;
            this.picBoxEyeDiagram.TabStop = false;
            this.picBoxEyeDiagram.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picBoxEyeDiagram_MouseMove);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(23, 260);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(468, 20);
            this.label1.TabIndex = 6;
            this.label1.Text = "Unit Interval";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panXaxisLables
            // 
            this.panXaxisLables.Controls.Add(this.labXaxisPoint1);
            this.panXaxisLables.Controls.Add(this.labXaxisPoint2);
            this.panXaxisLables.Controls.Add(this.labXaxisPoint3);
            this.panXaxisLables.Controls.Add(this.labXaxisPoint7);
            this.panXaxisLables.Controls.Add(this.labXaxisPoint6);
            this.panXaxisLables.Controls.Add(this.labXaxisPoint4);
            this.panXaxisLables.Controls.Add(this.labXaxisPoint5);
            this.panXaxisLables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panXaxisLables.Location = new System.Drawing.Point(23, 263);
            this.panXaxisLables.Name = "panXaxisLables";
            this.panXaxisLables.Size = new System.Drawing.Size(468, 1);
            this.panXaxisLables.TabIndex = 7;
            this.panXaxisLables.SizeChanged += new System.EventHandler(this.panXaxisLables_SizeChanged);
            // 
            // labXaxisPoint1
            // 
            this.labXaxisPoint1.AutoSize = true;
            this.labXaxisPoint1.Location = new System.Drawing.Point(3, 0);
            this.labXaxisPoint1.Name = "labXaxisPoint1";
            this.labXaxisPoint1.Size = new System.Drawing.Size(31, 13);
            this.labXaxisPoint1.TabIndex = 8;
            this.labXaxisPoint1.Text = "-0.75";
            // 
            // labXaxisPoint2
            // 
            this.labXaxisPoint2.AutoSize = true;
            this.labXaxisPoint2.Location = new System.Drawing.Point(87, 0);
            this.labXaxisPoint2.Name = "labXaxisPoint2";
            this.labXaxisPoint2.Size = new System.Drawing.Size(13, 13);
            this.labXaxisPoint2.TabIndex = 7;
            this.labXaxisPoint2.Text = "0";
            // 
            // labXaxisPoint3
            // 
            this.labXaxisPoint3.AutoSize = true;
            this.labXaxisPoint3.Location = new System.Drawing.Point(181, 0);
            this.labXaxisPoint3.Name = "labXaxisPoint3";
            this.labXaxisPoint3.Size = new System.Drawing.Size(28, 13);
            this.labXaxisPoint3.TabIndex = 5;
            this.labXaxisPoint3.Text = "0.25";
            // 
            // labXaxisPoint7
            // 
            this.labXaxisPoint7.AutoSize = true;
            this.labXaxisPoint7.Location = new System.Drawing.Point(418, 0);
            this.labXaxisPoint7.Name = "labXaxisPoint7";
            this.labXaxisPoint7.Size = new System.Drawing.Size(28, 13);
            this.labXaxisPoint7.TabIndex = 4;
            this.labXaxisPoint7.Text = "1.25";
            // 
            // labXaxisPoint6
            // 
            this.labXaxisPoint6.AutoSize = true;
            this.labXaxisPoint6.Location = new System.Drawing.Point(366, 0);
            this.labXaxisPoint6.Name = "labXaxisPoint6";
            this.labXaxisPoint6.Size = new System.Drawing.Size(22, 13);
            this.labXaxisPoint6.TabIndex = 3;
            this.labXaxisPoint6.Text = "1.0";
            // 
            // labXaxisPoint4
            // 
            this.labXaxisPoint4.AutoSize = true;
            this.labXaxisPoint4.Location = new System.Drawing.Point(233, 0);
            this.labXaxisPoint4.Name = "labXaxisPoint4";
            this.labXaxisPoint4.Size = new System.Drawing.Size(22, 13);
            this.labXaxisPoint4.TabIndex = 2;
            this.labXaxisPoint4.Text = "0.5";
            // 
            // labXaxisPoint5
            // 
            this.labXaxisPoint5.AutoSize = true;
            this.labXaxisPoint5.Location = new System.Drawing.Point(303, 0);
            this.labXaxisPoint5.Name = "labXaxisPoint5";
            this.labXaxisPoint5.Size = new System.Drawing.Size(28, 13);
            this.labXaxisPoint5.TabIndex = 1;
            this.labXaxisPoint5.Text = "0.75";
            // 
            // panYaxisLab
            // 
            this.panYaxisLab.Controls.Add(this.labYaxisMaxMaskVoltage);
            this.panYaxisLab.Controls.Add(this.labYaxisMinMaskVoltage);
            this.panYaxisLab.Controls.Add(this.labYaxisMinSignalVoltage);
            this.panYaxisLab.Controls.Add(this.labYaxisMidSignalVoltage);
            this.panYaxisLab.Controls.Add(this.labYaxisMaxSignalVoltage);
            this.panYaxisLab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panYaxisLab.Location = new System.Drawing.Point(23, 33);
            this.panYaxisLab.Name = "panYaxisLab";
            this.panYaxisLab.Size = new System.Drawing.Size(1, 224);
            this.panYaxisLab.TabIndex = 8;
            // 
            // labYaxisMaxMaskVoltage
            // 
            this.labYaxisMaxMaskVoltage.AutoSize = true;
            this.labYaxisMaxMaskVoltage.Location = new System.Drawing.Point(-3, 43);
            this.labYaxisMaxMaskVoltage.Name = "labYaxisMaxMaskVoltage";
            this.labYaxisMaxMaskVoltage.Size = new System.Drawing.Size(35, 13);
            this.labYaxisMaxMaskVoltage.TabIndex = 4;
            this.labYaxisMaxMaskVoltage.Text = "label6";
            this.labYaxisMaxMaskVoltage.Visible = false;
            // 
            // labYaxisMinMaskVoltage
            // 
            this.labYaxisMinMaskVoltage.AutoSize = true;
            this.labYaxisMinMaskVoltage.Location = new System.Drawing.Point(-3, 116);
            this.labYaxisMinMaskVoltage.Name = "labYaxisMinMaskVoltage";
            this.labYaxisMinMaskVoltage.Size = new System.Drawing.Size(35, 13);
            this.labYaxisMinMaskVoltage.TabIndex = 3;
            this.labYaxisMinMaskVoltage.Text = "label5";
            this.labYaxisMinMaskVoltage.Visible = false;
            // 
            // labYaxisMinSignalVoltage
            // 
            this.labYaxisMinSignalVoltage.AutoSize = true;
            this.labYaxisMinSignalVoltage.Location = new System.Drawing.Point(-1, 154);
            this.labYaxisMinSignalVoltage.Name = "labYaxisMinSignalVoltage";
            this.labYaxisMinSignalVoltage.Size = new System.Drawing.Size(35, 13);
            this.labYaxisMinSignalVoltage.TabIndex = 2;
            this.labYaxisMinSignalVoltage.Text = "label4";
            // 
            // labYaxisMidSignalVoltage
            // 
            this.labYaxisMidSignalVoltage.AutoSize = true;
            this.labYaxisMidSignalVoltage.Location = new System.Drawing.Point(-3, 81);
            this.labYaxisMidSignalVoltage.Name = "labYaxisMidSignalVoltage";
            this.labYaxisMidSignalVoltage.Size = new System.Drawing.Size(35, 13);
            this.labYaxisMidSignalVoltage.TabIndex = 1;
            this.labYaxisMidSignalVoltage.Text = "label3";
            // 
            // labYaxisMaxSignalVoltage
            // 
            this.labYaxisMaxSignalVoltage.AutoSize = true;
            this.labYaxisMaxSignalVoltage.Location = new System.Drawing.Point(-3, 10);
            this.labYaxisMaxSignalVoltage.Name = "labYaxisMaxSignalVoltage";
            this.labYaxisMaxSignalVoltage.Size = new System.Drawing.Size(35, 13);
            this.labYaxisMaxSignalVoltage.TabIndex = 0;
            this.labYaxisMaxSignalVoltage.Text = "label2";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Controls.Add(this.labTitle, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.BtnScreepopup, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(20, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(474, 30);
            this.tableLayoutPanel2.TabIndex = 9;
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labTitle.Location = new System.Drawing.Point(0, 0);
            this.labTitle.Margin = new System.Windows.Forms.Padding(0);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(440, 30);
            this.labTitle.TabIndex = 1;
            this.labTitle.Text = "Title";
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BtnScreepopup
            // 
            this.BtnScreepopup.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnScreepopup.BackColor = System.Drawing.Color.Transparent;
            this.BtnScreepopup.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.BtnScreepopup.Dock = System.Windows.Forms.DockStyle.Right;
            this.BtnScreepopup.Location = new System.Drawing.Point(440, 0);
            this.BtnScreepopup.Margin = new System.Windows.Forms.Padding(0);
            this.BtnScreepopup.Name = "BtnScreepopup";
            this.BtnScreepopup.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.BtnScreepopup.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.BtnScreepopup.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            this.BtnScreepopup.Size = new System.Drawing.Size(34, 30);
            this.BtnScreepopup.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.BtnScreepopup.Symbol = "\uF030";
            this.BtnScreepopup.SymbolColor = System.Drawing.Color.Maroon;
            this.BtnScreepopup.SymbolSize = 16F;
            this.BtnScreepopup.TabIndex = 53;
            this.BtnScreepopup.TextColor = System.Drawing.Color.White;
            this.BtnScreepopup.Tooltip = "Capture screen";
            this.BtnScreepopup.Click += new System.EventHandler(this.BtnScreepopup_Click);
            // 
            // screenCapture
            // 
            this.screenCapture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.screenCapture.Location = new System.Drawing.Point(0, 0);
            this.screenCapture.Name = "screenCapture";
            this.screenCapture.Size = new System.Drawing.Size(494, 280);
            this.screenCapture.TabIndex = 54;
            // 
            // EyeDiagramControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.screenCapture);
            this.Name = "EyeDiagramControl";
            this.Size = new System.Drawing.Size(494, 280);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxEyeDiagram)).EndInit();
            this.panXaxisLables.ResumeLayout(false);
            this.panXaxisLables.PerformLayout();
            this.panYaxisLab.ResumeLayout(false);
            this.panYaxisLab.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.PictureBox picBoxEyeDiagram;
        private System.Windows.Forms.Label labYAxis;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panXaxisLables;
        private System.Windows.Forms.Label labXaxisPoint1;
        private System.Windows.Forms.Label labXaxisPoint2;
        private System.Windows.Forms.Label labXaxisPoint3;
        private System.Windows.Forms.Label labXaxisPoint7;
        private System.Windows.Forms.Label labXaxisPoint6;
        private System.Windows.Forms.Label labXaxisPoint4;
        private System.Windows.Forms.Label labXaxisPoint5;
        private System.Windows.Forms.Panel panYaxisLab;
        private System.Windows.Forms.Label labYaxisMaxMaskVoltage;
        private System.Windows.Forms.Label labYaxisMinMaskVoltage;
        private System.Windows.Forms.Label labYaxisMinSignalVoltage;
        private System.Windows.Forms.Label labYaxisMidSignalVoltage;
        private System.Windows.Forms.Label labYaxisMaxSignalVoltage;
        private System.Windows.Forms.Label labTitle;
        private ScreenCapture screenCapture;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevComponents.DotNetBar.ButtonX BtnScreepopup;
    }
}
