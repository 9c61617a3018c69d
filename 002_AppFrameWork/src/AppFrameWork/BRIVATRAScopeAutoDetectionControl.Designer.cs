using AppFrameWork.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork
{
    partial class BRIVATRAScopeAutoDetectionControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labInstrumentInfo = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxInstrumentList = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.BtnTestConnection = new DevComponents.DotNetBar.ButtonX();
            this.BtnRefresh = new DevComponents.DotNetBar.ButtonX();
            this.lblAliasTitle = new System.Windows.Forms.Label();
            this.PicBoxConnectionStatus = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxConnectionStatus)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labInstrumentInfo
            // 
            this.labInstrumentInfo.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.labInstrumentInfo, 2);
            this.labInstrumentInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labInstrumentInfo.Font = new System.Drawing.Font("Arial", 9.75F);
            this.labInstrumentInfo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labInstrumentInfo.Location = new System.Drawing.Point(129, 35);
            this.labInstrumentInfo.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.labInstrumentInfo.Name = "labInstrumentInfo";
            this.labInstrumentInfo.Size = new System.Drawing.Size(470, 20);
            this.labInstrumentInfo.TabIndex = 48;
            this.labInstrumentInfo.Text = "Select VISA Alias Name and Click \"Test Connection\" to display IDN";
            this.labInstrumentInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.Location = new System.Drawing.Point(8, 30);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(121, 25);
            this.label3.TabIndex = 47;
            this.label3.Text = "IDN:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxInstrumentList
            // 
            this.comboBoxInstrumentList.DisplayMember = "Text";
            this.comboBoxInstrumentList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxInstrumentList.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboBoxInstrumentList.FormattingEnabled = true;
            this.comboBoxInstrumentList.ItemHeight = 16;
            this.comboBoxInstrumentList.Location = new System.Drawing.Point(132, 8);
            this.comboBoxInstrumentList.Name = "comboBoxInstrumentList";
            this.comboBoxInstrumentList.Size = new System.Drawing.Size(220, 22);
            this.comboBoxInstrumentList.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.comboBoxInstrumentList.TabIndex = 46;
            this.comboBoxInstrumentList.WatermarkText = "Select Instrument";
            this.comboBoxInstrumentList.SelectedIndexChanged += new EventHandler(comboBoxInstrumentList_SelectedIndexChanged);
            this.comboBoxInstrumentList.Leave += new EventHandler(comboBoxInstrumentList_Leave);
            // 
            // BtnTestConnection
            // 
            this.BtnTestConnection.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnTestConnection.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.BtnTestConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnTestConnection.Location = new System.Drawing.Point(132, 58);
            this.BtnTestConnection.Margin = new System.Windows.Forms.Padding(3, 3, 40, 3);
            this.BtnTestConnection.Name = "BtnTestConnection";
            this.BtnTestConnection.Padding = new System.Windows.Forms.Padding(5);
            this.BtnTestConnection.Size = new System.Drawing.Size(183, 19);
            this.BtnTestConnection.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.BtnTestConnection.Symbol = "\uF0EC";
            this.BtnTestConnection.SymbolColor = System.Drawing.Color.Maroon;
            this.BtnTestConnection.TabIndex = 45;
            this.BtnTestConnection.TabStop = false;
            this.BtnTestConnection.Text = "Test Connection";
            this.BtnTestConnection.TextColor = System.Drawing.Color.Maroon;
            this.BtnTestConnection.Click += new EventHandler(BtnTestConnectionClick);
            // 
            // BtnRefresh
            // 
            this.BtnRefresh.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnRefresh.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.BtnRefresh.Dock = System.Windows.Forms.DockStyle.Left;
            this.BtnRefresh.Location = new System.Drawing.Point(358, 8);
            this.BtnRefresh.Name = "BtnRefresh";
            this.BtnRefresh.Size = new System.Drawing.Size(80, 19);
            this.BtnRefresh.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.BtnRefresh.Symbol = "\uF021";
            this.BtnRefresh.SymbolColor = System.Drawing.Color.Maroon;
            this.BtnRefresh.SymbolSize = 15F;
            this.BtnRefresh.TabIndex = 44;
            this.BtnRefresh.TabStop = false;
            this.BtnRefresh.Text = "Refresh";
            this.BtnRefresh.TextColor = System.Drawing.Color.Maroon;
            this.BtnRefresh.Click += new EventHandler(BtnRefreshClick);
            // 
            // lblAliasTitle
            // 
            this.lblAliasTitle.AutoSize = true;
            this.lblAliasTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAliasTitle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAliasTitle.Location = new System.Drawing.Point(5, 5);
            this.lblAliasTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblAliasTitle.Name = "lblAliasTitle";
            this.lblAliasTitle.Size = new System.Drawing.Size(124, 25);
            this.lblAliasTitle.TabIndex = 42;
            this.lblAliasTitle.Text = "VISA Alias Name:";
            this.lblAliasTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PicBoxConnectionStatus
            // 
            this.PicBoxConnectionStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.PicBoxConnectionStatus.Dock = System.Windows.Forms.DockStyle.Left;
            this.PicBoxConnectionStatus.ErrorImage = AppFrameWork.Properties.Resources.ConnectionFail;
            this.PicBoxConnectionStatus.InitialImage = AppFrameWork.Properties.Resources.ConnectionPass;
            this.PicBoxConnectionStatus.Location = new System.Drawing.Point(355, 55);
            this.PicBoxConnectionStatus.Margin = new System.Windows.Forms.Padding(0);
            this.PicBoxConnectionStatus.Name = "PicBoxConnectionStatus";
            this.PicBoxConnectionStatus.Size = new System.Drawing.Size(25, 25);
            this.PicBoxConnectionStatus.TabIndex = 43;
            this.PicBoxConnectionStatus.TabStop = false;
            this.PicBoxConnectionStatus.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 226F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 244F));
            this.tableLayoutPanel1.Controls.Add(this.lblAliasTitle, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.PicBoxConnectionStatus, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.BtnTestConnection, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labInstrumentInfo, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxInstrumentList, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.BtnRefresh, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(5, 5);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(5);
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(604, 256);
            this.tableLayoutPanel1.TabIndex = 49;
            this.tableLayoutPanel1.Paint += new PaintEventHandler(tableLayoutPanel1_Paint);
            // 
            // BRIVATRAScopeAutoDetectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "BRIVATRAScopeAutoDetectionControl";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(614, 266);
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxConnectionStatus)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labInstrumentInfo;
        private System.Windows.Forms.Label label3;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboBoxInstrumentList;
        private DevComponents.DotNetBar.ButtonX BtnTestConnection;
        private DevComponents.DotNetBar.ButtonX BtnRefresh;
        private Label lblAliasTitle;
        private PictureBox PicBoxConnectionStatus;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
