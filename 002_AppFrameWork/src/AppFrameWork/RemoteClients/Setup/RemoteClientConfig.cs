using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace AppFrameWork.RemoteClients.Setup
{
    /// <summary>
    /// Edits one remote client. The set-up dialog fills and reads the public boxes; OK closes only
    /// with an ID, a valid IP address and a port number.
    /// </summary>
    public class RemoteClientConfig : Form
    {
        public TextBox txtID;
        public TextBox txtIPAddress;
        public TextBox txtPortNo;
        public TextBox txtRemoteWorkDir;
        public TextBox txtRemoteScriptPath;
        public CheckBox chkBoxRedirectMessage;
        private Label lblID;
        private Label lblIPAddress;
        private Label lblPortNo;
        private Label lblRemoteWorkDir;
        private Label lblRemoteScriptPath;
        private Button btnOK;
        private Button btnCancel;

        public RemoteClientConfig()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            IPAddress oAddress;
            int iPort;
            if (txtID.Text.Trim() == "")
            {
                MessageBox.Show("Enter an ID for the remote client.", Text);
                return;
            }
            if (!System.Net.IPAddress.TryParse(txtIPAddress.Text.Trim(), out oAddress))
            {
                MessageBox.Show("Enter a valid IP address.", Text);
                return;
            }
            if (!int.TryParse(txtPortNo.Text.Trim(), out iPort) || iPort <= 0 || iPort > 65535)
            {
                MessageBox.Show("Enter a port number from 1 to 65535.", Text);
                return;
            }
            txtID.Text = txtID.Text.Trim();
            txtIPAddress.Text = txtIPAddress.Text.Trim();
            txtPortNo.Text = txtPortNo.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        private static void AddRow(Form oForm, Label oLabel, Control oControl, string strText, int iRow)
        {
            oLabel.Location = new Point(12, 15 + iRow * 28);
            oLabel.Size = new Size(130, 20);
            oLabel.Text = strText;
            oControl.Location = new Point(145, 12 + iRow * 28);
            oControl.Size = new Size(240, 20);
            oForm.Controls.Add(oLabel);
            oForm.Controls.Add(oControl);
        }

        private void InitializeComponent()
        {
            txtID = new TextBox();
            txtIPAddress = new TextBox();
            txtPortNo = new TextBox();
            txtRemoteWorkDir = new TextBox();
            txtRemoteScriptPath = new TextBox();
            chkBoxRedirectMessage = new CheckBox();
            lblID = new Label();
            lblIPAddress = new Label();
            lblPortNo = new Label();
            lblRemoteWorkDir = new Label();
            lblRemoteScriptPath = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            txtID.Name = "txtID";
            txtIPAddress.Name = "txtIPAddress";
            txtPortNo.Name = "txtPortNo";
            txtRemoteWorkDir.Name = "txtRemoteWorkDir";
            txtRemoteScriptPath.Name = "txtRemoteScriptPath";
            AddRow(this, lblID, txtID, "ID:", 0);
            AddRow(this, lblIPAddress, txtIPAddress, "IP Address:", 1);
            AddRow(this, lblPortNo, txtPortNo, "Port No:", 2);
            AddRow(this, lblRemoteWorkDir, txtRemoteWorkDir, "Remote Working Folder:", 3);
            AddRow(this, lblRemoteScriptPath, txtRemoteScriptPath, "Redirect Script:", 4);

            chkBoxRedirectMessage.Name = "chkBoxRedirectMessage";
            chkBoxRedirectMessage.Location = new Point(145, 152);
            chkBoxRedirectMessage.Size = new Size(240, 20);
            chkBoxRedirectMessage.Text = "Redirect messages to this client";

            btnOK.Location = new Point(205, 182);
            btnOK.Size = new Size(85, 28);
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(300, 182);
            btnCancel.Size = new Size(85, 28);
            btnCancel.Text = "Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(397, 222);
            Controls.Add(chkBoxRedirectMessage);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "RemoteClientConfig";
            Text = "Remote Client";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
