/*
 * Edits distributed-run settings: a checkbox turns distribution on, a list picks Master or
 * Secondary, and IP and port fields hold the other side's address. Every setting goes straight
 * into static FWAppObj properties, so this panel keeps almost no state of its own. Choosing Master
 * shows the fields for the secondary's address, and choosing Secondary shows the master's. Test
 * Connection copies the chosen address into FWAppObj and sends an IsTestRunning command through
 * FWAppObj.SendJSONCommandToRemoteServer, while UpdateUI shows the local server's current IP and
 * port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ControlObjects;

namespace AppFrameWork.DistributedProcessObj
{
    public class DistributedProcessPanel : BaseBRIVATRAPanel, IAppPanel
    {
        private Label label1;
        private Label label2;
        private Button btnTestConnect;
        private Label label3;
        private GroupBox groupBox1;
        private Label lblCurrentIP;
        private Label lblCurrentPort;
        private Panel pnlSecondary;
        private Panel pnlMaster;
        private Label label4;
        private Label label5;
        private CustFWTextBox distributed_master_port;
        private CustFWTextBox distributed_master_IP;
        private CustFWCheckBox distribution_enable;
        private CustFWListBox distributed_role;
        private CustFWTextBox distributed_secondary_port;
        private CustFWTextBox distributed_secondary_IP;
        private CustFWCheckBox distributed_secondary_redirect_message;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            return;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        private ToolTip ToolTipText = new ToolTip();
        private System.ComponentModel.IContainer components = null;

        public DistributedProcessPanel()
        {
            this.InitializeComponent();
            this.AppPanelType = PanelType.DISTRIBUTED_PROCESS;
            Icon = global::AppFrameWork.Properties.Resources.Connector;

            HostRef = null;
            this.DisplayName = "Distributed Process";
            this.PanelName = "DISTRIBUTE";
        }

        public override void DoUserMode()
        {
            base.DoUserMode();
            return;
        }

        /// <summary>
        /// Ignores host and always reports success.
        /// </summary>
        public bool Initiaize(Host host)
        {
            return true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        private void OCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// When a host and a current module exist and the style is DockStyle, this refreshes the
        /// module's mTestPanel; the cast assumes the module is a BaseBRIVATRAModule.
        /// </summary>
        private void OCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FWAppObj.FWHost != null)
            {
                if (FWAppObj.FWCurrentAppModule != null)
                {
                    if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                    {
                        (((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).mTestPanel as IAppPanel).UpdateUI();
                    }
                }
            }
            return;
        }

        private void oButton_MouseHover(object sender, EventArgs e)
        {
        }

 

        /// <summary>
        /// Unlike the checkbox handler, nothing here checks for null; a missing host or module, or
        /// a failed cast, lands in the catch and returns false.
        /// </summary>
        bool IAppPanel.UpdateProperties()
        {
            bool bSuccess = true;
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    (((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).mTestPanel as IAppPanel).UpdateUI();
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// A failure while setting the labels returns false, but base.UpdateUI still runs.
        /// </summary>
        bool IAppPanel.UpdateUI()
        {
            bool bSuccess = true;
            try
            {
                lblCurrentIP.Text = "Current IP: " + FWAppObj.CurrentTCPServerIP;
                lblCurrentPort.Text = "Current Port: " + FWAppObj.CurrentTCPServerPort.ToString();

            }
            catch (Exception)
            {
                bSuccess = false;
            }
            base.UpdateUI();
            return bSuccess;
        }

 

        private void btnDeleteTab_Click(object sender, EventArgs e)
        {
        }

 

 
        public override void SavePanel()
        {

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        private void LoadTemplate()
        {

        }

        private void btnEditTab_Click(object sender, EventArgs e)
        {

        }

        private void btnLeft_Click(object sender, EventArgs e)
        {

        }

        private void btnRight_Click(object sender, EventArgs e)
        {
        }

 

        private void btnRenameTab_Click(object sender, EventArgs e)
        {
   
        }

 
        /// <summary>
        /// The role decides which side's fields are read: Master reads the secondary IP and port,
        /// Secondary reads the master's. With no role selected, both stay empty and the prompt
        /// appears.
        /// </summary>
        private void btnTestConnect_Click(object sender, EventArgs e)
        {
            string ipAddress = "";
            string port = "";
            switch(distributed_role.SelectedIndex)
            {
                case 0: //Master
                    ipAddress = distributed_secondary_IP.Text;
                    port = distributed_secondary_port.Text;
                    break;
                case 1: //Secondary
                    ipAddress = distributed_master_IP.Text;
                    port = distributed_master_port.Text;
                    break;
            }
            if(ipAddress == "" || port == "")
            {
                FWAppObj.ShowMessage("Please Enter Valid IP and Port", "Enter", "OK");
                return;
            }
            // These are stored globally first because SendDistributedRemoteCommand takes its
            // target from these properties.
            FWAppObj.DistributedRemoteIP = ipAddress;
            FWAppObj.DistributedRemotePort = port;
            try
            {
                string retStr = SendDistributedRemoteCommand("FWAppObj;IsTestRunning");
                // Any reply containing True or False counts as reachable, and other replies show
                // nothing; exceptions are shown as the message.
                if (retStr.IndexOf("False") >= 0 || retStr.IndexOf("True") >= 0)
                {
                    FWAppObj.ShowMessage("Connection OK", "Enter", "OK");
                }
            }
            catch(Exception ex)
            {
                FWAppObj.ShowMessage(ex.Message, "Enter", "OK");
            }
        }

        /// <summary>
        /// Splits the semicolon list into command items: 'FWAppObj;IsTestRunning' becomes the two
        /// items FWAppObj and IsTestRunning, which are handed to SendJSONCommandToRemoteServer with
        /// the stored remote address.
        /// </summary>
        string SendDistributedRemoteCommand(string commands)
        {
            TCPIPServer.TCPIPCommand command = new TCPIPServer.TCPIPCommand();
            command.Command = new List<object>();
            string[] splits = commands.Split(';');
            foreach(string str in splits) {
                command.Command.Add(str);
            }
            return FWAppObj.SendJSONCommandToRemoteServer(FWAppObj.DistributedRemoteIP, FWAppObj.DistributedRemotePort, command);
        }

        /// <summary>
        /// Unchecking clears both run flags and disables the role and address controls. Checking
        /// sets both flags. If no role is chosen it selects index 0, and SelectedIndexChanged then
        /// records Master and sets panel visibility; otherwise the current role is stored again
        /// without touching visibility.
        /// </summary>
        private void distribution_enable_CheckedChanged(object sender, EventArgs e)
        {
            bool bChecked = distribution_enable.Checked;
            if(bChecked == false)
            {
                FWAppObj.EnableDistributedRun = false;
                FWAppObj.ManualTestSequence = false;
                distributed_role.Enabled = false;
                pnlMaster.Enabled = false;
                pnlSecondary.Enabled = false;
                btnTestConnect.Enabled = false;
                return;
            }
            FWAppObj.EnableDistributedRun = true;
            FWAppObj.ManualTestSequence = true;

            if(distributed_role.SelectedIndex == -1)
            {
                distributed_role.SelectedIndex = 0;
            }
            else
            {
                switch (distributed_role.SelectedIndex)
                {
                    case 0:
                        FWAppObj.DistributedRole = "Master";
                        break;
                    case 1:
                        FWAppObj.DistributedRole = "Secondary";
                        break;
                }
            }
            distributed_role.Enabled = true;
            pnlMaster.Enabled = true;
            pnlSecondary.Enabled = true;
            btnTestConnect.Enabled = true;
        }

        /// <summary>
        /// Visibility is crossed over: as Master you enter the secondary's address, so pnlSecondary
        /// is shown. Index -1 matches no case and changes nothing.
        /// </summary>
        private void distributed_role_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (distributed_role.SelectedIndex)
            {
                case 0:
                    FWAppObj.DistributedRole = "Master";
                    pnlMaster.Visible = false;
                    pnlSecondary.Visible = true;
                    break;
                case 1:
                    FWAppObj.DistributedRole = "Secondary";
                    pnlMaster.Visible = true;
                    pnlSecondary.Visible = false;
                    break;
            }
        }

 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
 
        /// <summary>
        /// checkBoxIncludePanel is inherited from the base panel. pnlMaster and pnlSecondary sit at
        /// almost the same spot, so only the role handler's visibility switch keeps one from
        /// covering the other. The redirect-message checkbox is inside pnlMaster, so it shows only
        /// for the Secondary role. Each SetChildIndex(…, 0) moves a control to the front, so the
        /// last one, distributed_role, ends up topmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.label1 = new Label();
            this.label2 = new Label();
            this.btnTestConnect = new Button();
            this.label3 = new Label();
            this.groupBox1 = new GroupBox();
            this.lblCurrentPort = new Label();
            this.lblCurrentIP = new Label();
            this.pnlSecondary = new Panel();
            this.distributed_secondary_port = new CustFWTextBox();
            this.distributed_secondary_IP = new CustFWTextBox();
            this.pnlMaster = new Panel();
            this.distributed_master_port = new CustFWTextBox();
            this.label4 = new Label();
            this.label5 = new Label();
            this.distributed_master_IP = new CustFWTextBox();
            this.distribution_enable = new CustFWCheckBox();
            this.distributed_role = new CustFWListBox();
            this.distributed_secondary_redirect_message = new CustFWCheckBox();
            this.groupBox1.SuspendLayout();
            this.pnlSecondary.SuspendLayout();
            this.pnlMaster.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(30, 346);
            this.checkBoxIncludePanel.Margin = new Padding(4, 5, 4, 5);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(450, 37);
            this.checkBoxIncludePanel.Text = "Include Panel";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 20);
            this.label1.TabIndex = 8;
			this.label1.Text = "Secondary IP:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 20);
            this.label2.TabIndex = 11;
			this.label2.Text = "Secondary Port:";
            // 
            // btnTestConnect
            // 
            this.btnTestConnect.BackColor = System.Drawing.Color.White;
            this.btnTestConnect.Location = new System.Drawing.Point(605, 159);
            this.btnTestConnect.Margin = new Padding(4, 5, 4, 5);
            this.btnTestConnect.Name = "btnTestConnect";
            this.btnTestConnect.Size = new System.Drawing.Size(169, 48);
            this.btnTestConnect.TabIndex = 13;
            this.btnTestConnect.Text = "Test Connection";
            this.btnTestConnect.UseVisualStyleBackColor = false;
            this.btnTestConnect.Click += new EventHandler(this.btnTestConnect_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(104, 93);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(103, 20);
            this.label3.TabIndex = 14;
            this.label3.Text = "Current Role:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblCurrentPort);
            this.groupBox1.Controls.Add(this.lblCurrentIP);
            this.groupBox1.Location = new System.Drawing.Point(87, 335);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(712, 134);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current Network Info";
            // 
            // lblCurrentPort
            // 
            this.lblCurrentPort.AutoSize = true;
            this.lblCurrentPort.Location = new System.Drawing.Point(68, 90);
            this.lblCurrentPort.Name = "lblCurrentPort";
            this.lblCurrentPort.Size = new System.Drawing.Size(84, 20);
            this.lblCurrentPort.TabIndex = 18;
            this.lblCurrentPort.Text = "Local Port:";
            // 
            // lblCurrentIP
            // 
            this.lblCurrentIP.AutoSize = true;
            this.lblCurrentIP.Location = new System.Drawing.Point(69, 44);
            this.lblCurrentIP.Name = "lblCurrentIP";
            this.lblCurrentIP.Size = new System.Drawing.Size(70, 20);
            this.lblCurrentIP.TabIndex = 17;
            this.lblCurrentIP.Text = "Local IP:";
            // 
            // pnlSecondary
            // 
            this.pnlSecondary.Location = new System.Drawing.Point(87, 141);
            this.pnlSecondary.Name = "pnlSecondary";
            this.pnlSecondary.Size = new System.Drawing.Size(506, 163);
            this.pnlSecondary.TabIndex = 17;
            // 
            // distributed_secondary_port
            // 
            this.distributed_secondary_port.AppMode = AppFrameWork.AppMode.User;
            this.distributed_secondary_port.DebugOnly = false;
            this.distributed_secondary_port.HintDescription = "";
            this.distributed_secondary_port.HintLabel = "";
            this.distributed_secondary_port.Location = new System.Drawing.Point(200, 64);
            this.distributed_secondary_port.Name = "distributed_secondary_port";
            this.distributed_secondary_port.PropertyName = "";
            this.distributed_secondary_port.RaiseControlChangedEvent = true;
            this.distributed_secondary_port.Size = new System.Drawing.Size(272, 26);
            this.distributed_secondary_port.TabIndex = 22;
            // 
            // distributed_secondary_IP
            // 
            this.distributed_secondary_IP.AppMode = AppFrameWork.AppMode.User;
            this.distributed_secondary_IP.DebugOnly = false;
            this.distributed_secondary_IP.HintDescription = "";
            this.distributed_secondary_IP.HintLabel = "";
            this.distributed_secondary_IP.Location = new System.Drawing.Point(200, 21);
            this.distributed_secondary_IP.Name = "distributed_secondary_IP";
            this.distributed_secondary_IP.PropertyName = "";
            this.distributed_secondary_IP.RaiseControlChangedEvent = true;
            this.distributed_secondary_IP.Size = new System.Drawing.Size(272, 26);
            this.distributed_secondary_IP.TabIndex = 21;
            // 
            // pnlMaster
            // 
            this.pnlMaster.Location = new System.Drawing.Point(84, 140);
            this.pnlMaster.Name = "pnlMaster";
            this.pnlMaster.Size = new System.Drawing.Size(506, 161);
            this.pnlMaster.TabIndex = 18;
            // 
            // distributed_master_port
            // 
            this.distributed_master_port.AppMode = AppFrameWork.AppMode.User;
            this.distributed_master_port.DebugOnly = false;
            this.distributed_master_port.HintDescription = "";
            this.distributed_master_port.HintLabel = "";
            this.distributed_master_port.Location = new System.Drawing.Point(204, 67);
            this.distributed_master_port.Name = "distributed_master_port";
            this.distributed_master_port.PropertyName = "";
            this.distributed_master_port.RaiseControlChangedEvent = true;
            this.distributed_master_port.Size = new System.Drawing.Size(272, 26);
            this.distributed_master_port.TabIndex = 20;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 20);
            this.label4.TabIndex = 8;
            this.label4.Text = "Master IP:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 67);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(95, 20);
            this.label5.TabIndex = 11;
            this.label5.Text = "Master Port:";
            // 
            // distributed_master_IP
            // 
            this.distributed_master_IP.AppMode = AppFrameWork.AppMode.User;
            this.distributed_master_IP.DebugOnly = false;
            this.distributed_master_IP.HintDescription = "";
            this.distributed_master_IP.HintLabel = "";
            this.distributed_master_IP.Location = new System.Drawing.Point(204, 21);
            this.distributed_master_IP.Name = "distributed_master_IP";
            this.distributed_master_IP.PropertyName = "";
            this.distributed_master_IP.RaiseControlChangedEvent = true;
            this.distributed_master_IP.Size = new System.Drawing.Size(272, 26);
            this.distributed_master_IP.TabIndex = 19;
            // 
            // distribution_enable
            // 
            this.distribution_enable.AppMode = AppFrameWork.AppMode.User;
            this.distribution_enable.AutoSize = true;
            this.distribution_enable.DebugOnly = false;
            this.distribution_enable.HintDescription = "";
            this.distribution_enable.HintLabel = "";
            this.distribution_enable.Location = new System.Drawing.Point(74, 42);
            this.distribution_enable.Name = "distribution_enable";
            this.distribution_enable.PropertyName = "";
            this.distribution_enable.RaiseControlChangedEvent = true;
            this.distribution_enable.Size = new System.Drawing.Size(230, 24);
            this.distribution_enable.TabIndex = 20;
            this.distribution_enable.Text = "Enable Distribution Process";
            this.distribution_enable.UseVisualStyleBackColor = true;
            this.distribution_enable.CheckedChanged += new System.EventHandler(this.distribution_enable_CheckedChanged);
            // 
            // distributed_role
            // 
            this.distributed_role.AppMode = AppFrameWork.AppMode.User;
            this.distributed_role.DebugOnly = false;
            this.distributed_role.FormattingEnabled = true;
            this.distributed_role.HintDescription = "";
            this.distributed_role.HintLabel = "";
            this.distributed_role.Items.AddRange(new object[] {
            "Master",
            "Secondary"});
            this.distributed_role.Location = new System.Drawing.Point(287, 93);
            this.distributed_role.Name = "distributed_role";
            this.distributed_role.PropertyName = "";
            this.distributed_role.RaiseControlChangedEvent = true;
            this.distributed_role.Size = new System.Drawing.Size(276, 28);
            this.distributed_role.TabIndex = 21;
            this.distributed_role.SelectedIndexChanged += new System.EventHandler(this.distributed_role_SelectedIndexChanged);
            // 
            // distributed_secondary_redirect_message
            // 
            this.distributed_secondary_redirect_message.AppMode = AppFrameWork.AppMode.User;
            this.distributed_secondary_redirect_message.AutoSize = true;
            this.distributed_secondary_redirect_message.DebugOnly = false;
            this.distributed_secondary_redirect_message.HintDescription = "";
            this.distributed_secondary_redirect_message.HintLabel = "";
            this.distributed_secondary_redirect_message.Location = new System.Drawing.Point(16, 117);
            this.distributed_secondary_redirect_message.Name = "distributed_secondary_redirect_message";
            this.distributed_secondary_redirect_message.PropertyName = "";
            this.distributed_secondary_redirect_message.RaiseControlChangedEvent = true;
            this.distributed_secondary_redirect_message.Size = new System.Drawing.Size(164, 24);
            this.distributed_secondary_redirect_message.TabIndex = 22;
            this.distributed_secondary_redirect_message.Text = "Redirect Message";
            this.distributed_secondary_redirect_message.UseVisualStyleBackColor = true;
            // Added once named: a box registers its property under its name when it is added.
            this.pnlSecondary.Controls.Add(this.distributed_secondary_port);
            this.pnlSecondary.Controls.Add(this.distributed_secondary_IP);
            this.pnlSecondary.Controls.Add(this.label1);
            this.pnlSecondary.Controls.Add(this.label2);
            this.pnlMaster.Controls.Add(this.distributed_secondary_redirect_message);
            this.pnlMaster.Controls.Add(this.distributed_master_port);
            this.pnlMaster.Controls.Add(this.label4);
            this.pnlMaster.Controls.Add(this.label5);
            this.pnlMaster.Controls.Add(this.distributed_master_IP);
            // 
            // DistributedProcessPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.distributed_role);
            this.Controls.Add(this.distribution_enable);
            this.Controls.Add(this.pnlMaster);
            this.Controls.Add(this.pnlSecondary);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnTestConnect);
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "DistributedProcessPanel";
            this.Size = new System.Drawing.Size(1194, 472);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            this.Controls.SetChildIndex(this.btnTestConnect, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.pnlSecondary, 0);
            this.Controls.SetChildIndex(this.pnlMaster, 0);
            this.Controls.SetChildIndex(this.distribution_enable, 0);
            this.Controls.SetChildIndex(this.distributed_role, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlSecondary.ResumeLayout(false);
            this.pnlSecondary.PerformLayout();
            this.pnlMaster.ResumeLayout(false);
            this.pnlMaster.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region IAppPanel Members
        /// <summary>
        /// These explicit IAppPanel members forward to the control's own Width, so the interface
        /// can resize the panel.
        /// </summary>
        int IAppPanel.Width
        {
            get { return this.Width; }
            set { this.Width = value; }
        }

        /// <summary>
        /// Same forwarding, for Height.
        /// </summary>
        int IAppPanel.Height
        {
            get { return this.Height; }
            set { this.Height = value; }
        }

        #endregion
    }

 
}
