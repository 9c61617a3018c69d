namespace HostApplication
{
    partial class HostApplication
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HostApplication));
            this.TBar1 = new DevComponents.DotNetBar.Bar();
            this.contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
            this.btnStartTest = new DevComponents.DotNetBar.ButtonItem();
            this.btnStopTest = new DevComponents.DotNetBar.ButtonItem();
            this.btnNewTest = new DevComponents.DotNetBar.ButtonItem();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonItem();
            this.btnPrefex = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindowSize = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow2 = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow3 = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow4 = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow5 = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow6 = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow7 = new DevComponents.DotNetBar.ButtonItem();
            this.btnWindow8 = new DevComponents.DotNetBar.ButtonItem();
            this.btnDesignAnalysis = new DevComponents.DotNetBar.ButtonItem();
            this.btnSetting = new DevComponents.DotNetBar.ButtonItem();
            this.btnAbout = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize = new DevComponents.DotNetBar.ButtonItem();
            this.btnFarmeSize1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize2 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize3 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize4 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize5 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize6 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize7 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize8 = new DevComponents.DotNetBar.ButtonItem();
            this.btnFrameSize9 = new DevComponents.DotNetBar.ButtonItem();
            this.btnDisplayReport = new DevComponents.DotNetBar.ButtonItem();
            this.btnReportHome = new DevComponents.DotNetBar.ButtonItem();
            this.btnReportTilte1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnReportFirstPage = new DevComponents.DotNetBar.ButtonItem();
            this.btnReportNext = new DevComponents.DotNetBar.ButtonItem();
            this.btnReportPervious = new DevComponents.DotNetBar.ButtonItem();
            this.btnReportLastPage = new DevComponents.DotNetBar.ButtonItem();
            this.NotificationBar = new DevComponents.DotNetBar.Bar();
            this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
            this.expandablePanel1 = new DevComponents.DotNetBar.ExpandablePanel();
            this.label1 = new System.Windows.Forms.Label();
            this.expandablePanel2 = new DevComponents.DotNetBar.ExpandablePanel();
            this.progressbar1 = new System.Windows.Forms.ProgressBar();
            this.txtProgressBar = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.timerProgressBar = new System.Windows.Forms.Timer(this.components);
            this.timerResize = new System.Windows.Forms.Timer(this.components);
            this.timerSplashScreen = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.TBar1)).BeginInit();
            this.expandablePanel1.SuspendLayout();
            this.expandablePanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // TBar1
            // 
            this.TBar1.AccessibleDescription = "DotNetBar Bar (TBar1)";
            this.TBar1.AccessibleName = "DotNetBar Bar";
            this.TBar1.AccessibleRole = System.Windows.Forms.AccessibleRole.MenuBar;
            this.TBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TBar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(140)))), ((int)(((byte)(235)))));
            this.TBar1.CanDockBottom = false;
            this.TBar1.CanDockLeft = false;
            this.TBar1.CanDockRight = false;
            this.TBar1.CanDockTab = false;
            this.TBar1.CanHide = true;
            this.TBar1.CanUndock = false;
            this.TBar1.DockOrderTopToBottom = 1;
            this.TBar1.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.TBar1.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Far;
            this.TBar1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.TBar1.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.Caption;
            this.TBar1.Guid = new System.Guid("fc27bbf4-85e0-4e1a-8642-9a99911e9e5b");
            this.TBar1.ImageScaling = false;
            this.TBar1.IsMaximized = false;
            this.TBar1.IsMaximizedBeforeFullScreen = false;
            this.TBar1.ItemSpacing = 20;
            this.TBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnDesignAnalysis,
            this.btnAbout,
            this.btnDisplayReport,
            this.btnReportHome});
            this.TBar1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Horizontal;
            this.TBar1.Location = new System.Drawing.Point(820, 0);
            this.TBar1.Name = "TBar1";
            this.TBar1.Size = new System.Drawing.Size(430, 30);
            this.TBar1.Stretch = true;
            this.TBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.TBar1.StyleMetro = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.TBar1.TabIndex = 4;
            this.TBar1.TabStop = false;
            // 
            // contextMenuBar1
            // 
            this.contextMenuBar1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.contextMenuBar1.IsMaximized = false;
            this.contextMenuBar1.ItemPaddingBottom = 2;
            this.contextMenuBar1.ItemPaddingLeft = 5;
            this.contextMenuBar1.ItemPaddingRight = 2;
            this.contextMenuBar1.ItemPaddingTop = 4;
            this.contextMenuBar1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Horizontal;
            this.contextMenuBar1.Name = "ContextMenuBar";
            this.contextMenuBar1.Stretch = true;
            this.contextMenuBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.contextMenuBar1.StyleMetro = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.contextMenuBar1.Text = "contextMenuBar1";
            // 
            // btnStartTest
            // 
            this.btnStartTest.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnStartTest.ImagePaddingHorizontal = 8;
            this.btnStartTest.Name = "btnStartTest";
            this.btnStartTest.Text = "Start";
            // 
            // btnStopTest
            // 
            this.btnStopTest.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnStopTest.ImagePaddingHorizontal = 8;
            this.btnStopTest.Name = "btnStopTest";
            this.btnStopTest.Text = "Stop";
            // 
            // btnNewTest
            // 
            this.btnNewTest.Name = "btnNewTest";
            this.btnNewTest.Text = "New";
            // 
            // btnBrowse
            // 
            this.btnBrowse.ImagePaddingHorizontal = 8;
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlR);
            this.btnBrowse.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F5);
            this.btnBrowse.Text = "Browse";
            // 
            // btnPrefex
            // 
            this.btnPrefex.Name = "btnPrefex";
            this.btnPrefex.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnWindowSize,
            this.btnFrameSize});
            this.btnPrefex.Text = "Cineloop Prefernces";
            // 
            // btnWindowSize
            // 
            this.btnWindowSize.Name = "btnWindowSize";
            this.btnWindowSize.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnWindow1,
            this.btnWindow2,
            this.btnWindow3,
            this.btnWindow4,
            this.btnWindow5,
            this.btnWindow6,
            this.btnWindow7,
            this.btnWindow8});
            this.btnWindowSize.Text = "Window Size";
            // 
            // btnWindow1
            // 
            this.btnWindow1.Name = "btnWindow1";
            this.btnWindow1.Text = "1";
            // 
            // btnWindow2
            // 
            this.btnWindow2.Name = "btnWindow2";
            this.btnWindow2.Text = "2";
            // 
            // btnWindow3
            // 
            this.btnWindow3.Name = "btnWindow3";
            this.btnWindow3.Text = "3";
            // 
            // btnWindow4
            // 
            this.btnWindow4.Name = "btnWindow4";
            this.btnWindow4.Text = "4";
            // 
            // btnWindow5
            // 
            this.btnWindow5.Name = "btnWindow5";
            this.btnWindow5.Text = "5";
            // 
            // btnWindow6
            // 
            this.btnWindow6.Name = "btnWindow6";
            this.btnWindow6.Text = "6";
            // 
            // btnWindow7
            // 
            this.btnWindow7.Name = "btnWindow7";
            this.btnWindow7.Text = "7";
            // 
            // btnWindow8
            // 
            this.btnWindow8.Name = "btnWindow8";
            this.btnWindow8.Text = "8";
            // 
            // btnDesignAnalysis
            // 
            this.btnDesignAnalysis.BeginGroup = true;
            this.btnDesignAnalysis.ImagePaddingHorizontal = 8;
            this.btnDesignAnalysis.Name = "btnDesignAnalysis";
            this.btnDesignAnalysis.Stretch = true;
            this.btnDesignAnalysis.Text = "Design/Analysis";
            // 
            // btnSetting
            // 
            this.btnSetting.ImagePaddingHorizontal = 8;
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Text = "Setting";
            // 
            // btnAbout
            // 
            this.btnAbout.AutoCheckOnClick = true;
            this.btnAbout.ImagePaddingHorizontal = 8;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Stretch = true;
            this.btnAbout.Text = "About";
            // 
            // buttonItem1
            // 
            this.buttonItem1.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "btnEdit";
            // 
            // btnFrameSize
            // 
            this.btnFrameSize.Name = "btnFrameSize";
            this.btnFrameSize.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnFarmeSize1,
            this.btnFrameSize2,
            this.btnFrameSize3,
            this.btnFrameSize4,
            this.btnFrameSize5,
            this.btnFrameSize6,
            this.btnFrameSize7,
            this.btnFrameSize8,
            this.btnFrameSize9});
            this.btnFrameSize.Text = "Frame Size";
            // 
            // btnFarmeSize1
            // 
            this.btnFarmeSize1.Name = "btnFarmeSize1";
            this.btnFarmeSize1.Text = "1";
            // 
            // btnFrameSize2
            // 
            this.btnFrameSize2.Name = "btnFrameSize2";
            this.btnFrameSize2.Text = "2";
            // 
            // btnFrameSize3
            // 
            this.btnFrameSize3.Name = "btnFrameSize3";
            this.btnFrameSize3.Text = "3";
            // 
            // btnFrameSize4
            // 
            this.btnFrameSize4.Name = "btnFrameSize4";
            this.btnFrameSize4.Text = "4";
            // 
            // btnFrameSize5
            // 
            this.btnFrameSize5.Name = "btnFrameSize5";
            this.btnFrameSize5.Text = "5";
            // 
            // btnFrameSize6
            // 
            this.btnFrameSize6.Name = "btnFrameSize6";
            this.btnFrameSize6.Text = "6";
            // 
            // btnFrameSize7
            // 
            this.btnFrameSize7.Name = "btnFrameSize7";
            this.btnFrameSize7.Text = "7";
            // 
            // btnFrameSize8
            // 
            this.btnFrameSize8.Name = "btnFrameSize8";
            this.btnFrameSize8.Text = "8";
            // 
            // btnFrameSize9
            // 
            this.btnFrameSize9.Name = "btnFrameSize9";
            this.btnFrameSize9.Text = "9";
            // 
            // btnDisplayReport
            // 
            this.btnDisplayReport.BeginGroup = true;
            this.btnDisplayReport.ImagePaddingHorizontal = 8;
            this.btnDisplayReport.Name = "btnDisplayReport";
            this.btnDisplayReport.Text = "Reports";
            // 
            // btnReportHome
            // 
            this.btnReportHome.ImagePaddingHorizontal = 8;
            this.btnReportHome.Name = "btnReportHome";
            this.btnReportHome.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnReportTilte1,
            this.btnReportFirstPage,
            this.btnReportNext,
            this.btnReportPervious,
            this.btnReportLastPage});
            this.btnReportHome.Text = "Home";
            // 
            // btnReportTilte1
            // 
            this.btnReportTilte1.ImagePaddingHorizontal = 8;
            this.btnReportTilte1.Name = "btnReportTilte1";
            this.btnReportTilte1.Text = "Title";
            // 
            // btnReportFirstPage
            // 
            this.btnReportFirstPage.ImagePaddingHorizontal = 8;
            this.btnReportFirstPage.Name = "btnReportFirstPage";
            this.btnReportFirstPage.Text = "First Page";
            // 
            // btnReportNext
            // 
            this.btnReportNext.ImagePaddingHorizontal = 8;
            this.btnReportNext.Name = "btnReportNext";
            this.btnReportNext.Text = "Next Page";
            // 
            // btnReportPervious
            // 
            this.btnReportPervious.ImagePaddingHorizontal = 8;
            this.btnReportPervious.Name = "btnReportPervious";
            this.btnReportPervious.Text = "Pervious Page";
            // 
            // btnReportLastPage
            // 
            this.btnReportLastPage.ImagePaddingHorizontal = 8;
            this.btnReportLastPage.Name = "btnReportLastPage";
            this.btnReportLastPage.Text = "Last Page";
            // 
            // NotificationBar
            // 
            this.NotificationBar.AccessibleDescription = "DotNetBar Bar (NotificationBar)";
            this.NotificationBar.AccessibleName = "DotNetBar Bar";
            this.NotificationBar.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
            this.NotificationBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NotificationBar.Location = new System.Drawing.Point(0, 832);
            this.NotificationBar.MinimumSize = new System.Drawing.Size(1191, 25);
            this.NotificationBar.Name = "NotificationBar";
            this.NotificationBar.Size = new System.Drawing.Size(1191, 25);
            this.NotificationBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.NotificationBar.StyleMetro = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.NotificationBar.TabIndex = 7;
            this.NotificationBar.TabStop = false;
            this.NotificationBar.Text = "Status Bar";
            // 
            // styleManager1
            // 
            this.styleManager1.ManagerStyle = DevComponents.DotNetBar.eStyle.Metro;
            this.styleManager1.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(87)))), ((int)(((byte)(154))))));
            // 
            // expandablePanel1
            // 
            this.expandablePanel1.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.expandablePanel1.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(140)))), ((int)(((byte)(235)))));
            this.expandablePanel1.BackgroundStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(140)))), ((int)(((byte)(235)))));
            this.expandablePanel1.Cursor = System.Windows.Forms.Cursors.Default;
            this.expandablePanel1.Controls.Add(this.label1);
            this.expandablePanel1.ExpandButtonVisible = false;
            this.expandablePanel1.Location = new System.Drawing.Point(0, 792);
            this.expandablePanel1.Name = "expandablePanel1";
            this.expandablePanel1.Size = new System.Drawing.Size(1191, 40);
            this.expandablePanel1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.expandablePanel1.Style.BackColor = System.Drawing.Color.White;
            this.expandablePanel1.Style.BackColor2 = System.Drawing.Color.White;
            this.expandablePanel1.Style.BackColorGradientAngle = 90;
            this.expandablePanel1.Style.ForeColor = System.Drawing.SystemColors.ControlText;
            this.expandablePanel1.Style.GradientFromColor = System.Drawing.Color.Maroon;
            this.expandablePanel1.Style.GradientToColor = System.Drawing.Color.Maroon;
            this.expandablePanel1.Style.Trimming = System.Drawing.StringTrimming.None;
            this.expandablePanel1.Style.WordWrap = false;
            this.expandablePanel1.TabIndex = 16;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(140)))), ((int)(((byte)(235)))));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(10, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(1166, 24);
            this.label1.TabIndex = 13;
            this.label1.Text = "Cineloop";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // expandablePanel2
            // 
            this.expandablePanel2.CanvasColor = System.Drawing.Color.Maroon;
            // 
            // 
            // 
            this.expandablePanel2.BackgroundStyle.BackColor = System.Drawing.Color.Maroon;
            this.expandablePanel2.BackgroundStyle.BackColor2 = System.Drawing.Color.Maroon;
            this.expandablePanel2.ColorScheme.Export2007Enabled = DevComponents.DotNetBar.eExpandablePanelColorSchemeStatus.Disabled;
            this.expandablePanel2.Controls.Add(this.progressbar1);
            this.expandablePanel2.Controls.Add(this.txtProgressBar);
            this.expandablePanel2.Controls.Add(this.panel1);
            this.expandablePanel2.ExpandButtonVisible = false;
            this.expandablePanel2.Location = new System.Drawing.Point(0, 817);
            this.expandablePanel2.Name = "expandablePanel2";
            this.expandablePanel2.Size = new System.Drawing.Size(1191, 15);
            this.expandablePanel2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.expandablePanel2.Style.BackColor = System.Drawing.Color.Maroon;
            this.expandablePanel2.Style.BackColor2 = System.Drawing.Color.Maroon;
            this.expandablePanel2.Style.BackColorGradientAngle = 90;
            this.expandablePanel2.Style.ForeColor = System.Drawing.SystemColors.ControlText;
            this.expandablePanel2.Style.GradientFromColor = System.Drawing.Color.Maroon;
            this.expandablePanel2.Style.GradientToColor = System.Drawing.Color.Maroon;
            this.expandablePanel2.Style.Trimming = System.Drawing.StringTrimming.None;
            this.expandablePanel2.Style.WordWrap = false;
            this.expandablePanel2.TabIndex = 17;
            // 
            // progressbar1
            // 
            this.progressbar1.BackColor = System.Drawing.Color.Maroon;
            this.progressbar1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(140)))), ((int)(((byte)(235)))));
            this.progressbar1.Location = new System.Drawing.Point(0, 0);
            this.progressbar1.Margin = new System.Windows.Forms.Padding(0);
            this.progressbar1.Name = "progressbar1";
            this.progressbar1.Size = new System.Drawing.Size(1191, 15);
            this.progressbar1.TabIndex = 0;
            // 
            // txtProgressBar
            // 
            this.txtProgressBar.BackColor = System.Drawing.Color.Maroon;
            this.txtProgressBar.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProgressBar.CausesValidation = false;
            this.txtProgressBar.Enabled = false;
            this.txtProgressBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtProgressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtProgressBar.Location = new System.Drawing.Point(5, 2);
            this.txtProgressBar.Multiline = true;
            this.txtProgressBar.Name = "txtProgressBar";
            this.txtProgressBar.ReadOnly = true;
            this.txtProgressBar.Size = new System.Drawing.Size(1184, 11);
            this.txtProgressBar.TabIndex = 10;
            this.txtProgressBar.Text = "Wait System is Loading Data";
            this.txtProgressBar.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(2, 15);
            this.panel1.TabIndex = 18;
            // 
            // timerProgressBar
            // 
            this.timerProgressBar.Interval = 10;
            this.timerProgressBar.Tick += new System.EventHandler(this.timerProgressBar_Tick);
            // 
            // timerResize
            // 
            this.timerResize.Interval = 200;
            this.timerResize.Tick += new System.EventHandler(this.timerResize_Tick);
            // 
            // timerSplashScreen
            // 
            this.timerSplashScreen.Interval = 1000;
            this.timerSplashScreen.Tick += new System.EventHandler(this.timerSplashScreen_Tick);
            // 
            // HostApplication
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1191, 857);
            this.Controls.Add(this.TBar1);
            this.Controls.Add(this.NotificationBar);
            this.Controls.Add(this.expandablePanel1);
            this.Controls.Add(this.expandablePanel2);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(140)))), ((int)(((byte)(235)))));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(1016, 700);
            this.Name = "HostApplication";
            this.Text = "HostApplication";
            ((System.ComponentModel.ISupportInitialize)(this.TBar1)).EndInit();
            this.expandablePanel1.ResumeLayout(false);
            this.expandablePanel2.ResumeLayout(false);
            this.expandablePanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private DevComponents.DotNetBar.Bar TBar1;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
        private DevComponents.DotNetBar.ButtonItem btnNewTest;
        private DevComponents.DotNetBar.ButtonItem btnStartTest;
        private DevComponents.DotNetBar.ButtonItem btnSetting;
        private DevComponents.DotNetBar.ButtonItem btnStopTest;
        private DevComponents.DotNetBar.Bar NotificationBar;
        private DevComponents.DotNetBar.ButtonItem btnAbout;
        private DevComponents.DotNetBar.StyleManager styleManager1;
        private DevComponents.DotNetBar.ButtonItem btnDesignAnalysis;
        private DevComponents.DotNetBar.ButtonItem btnDisplayReport;
        private DevComponents.DotNetBar.ExpandablePanel expandablePanel1;
        private DevComponents.DotNetBar.ExpandablePanel expandablePanel2;
        private System.Windows.Forms.ProgressBar progressbar1;
        private System.Windows.Forms.TextBox txtProgressBar;
        private System.Windows.Forms.Timer timerProgressBar;
        private System.Windows.Forms.Timer timerResize;
        private System.Windows.Forms.Timer timerSplashScreen;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private DevComponents.DotNetBar.ButtonItem btnPrefex;
        private DevComponents.DotNetBar.ButtonItem btnWindowSize;
        private DevComponents.DotNetBar.ButtonItem btnWindow1;
        private DevComponents.DotNetBar.ButtonItem btnWindow2;
        private DevComponents.DotNetBar.ButtonItem btnWindow3;
        private DevComponents.DotNetBar.ButtonItem btnWindow4;
        private DevComponents.DotNetBar.ButtonItem btnWindow5;
        private DevComponents.DotNetBar.ButtonItem btnWindow6;
        private DevComponents.DotNetBar.ButtonItem btnWindow7;
        private DevComponents.DotNetBar.ButtonItem btnWindow8;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem btnReportHome;
        private DevComponents.DotNetBar.ButtonItem btnReportTilte1;
        private DevComponents.DotNetBar.ButtonItem btnReportFirstPage;
        private DevComponents.DotNetBar.ButtonItem btnReportNext;
        private DevComponents.DotNetBar.ButtonItem btnReportPervious;
        private DevComponents.DotNetBar.ButtonItem btnReportLastPage;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize;
        private DevComponents.DotNetBar.ButtonItem btnFarmeSize1;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize2;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize3;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize4;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize5;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize6;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize7;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize8;
        private DevComponents.DotNetBar.ButtonItem btnFrameSize9;
        private DevComponents.DotNetBar.ButtonItem btnBrowse;
    }
}
