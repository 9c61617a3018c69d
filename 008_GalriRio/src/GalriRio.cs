using System;
using System.Drawing;
using System.Windows.Forms;
using GalriRio.Properties;

namespace GalriRio
{
    /// <summary>
    /// The proxy server's window: the framework's address (from the settings, then from the
    /// framework's handshake), the port this server listens on, and the server's status. It starts
    /// the TCP/IP server and shows the status log.
    /// </summary>
    public class GalriRio : Form
    {
        public TextBox textFWIPAddress;
        public TextBox txtFWPortNo;
        public TextBox txtServerPort;
        public Label lblStatus;
        private Timer timerStatus;
        private FWTCPIPServer oServer;

        public GalriRio()
        {
            Text = "GalriRio";
            ClientSize = new Size(360, 150);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            textFWIPAddress = AddField("Framework IP", 10, Settings.Default.FrameworkIP);
            txtFWPortNo = AddField("Framework port", 40, Settings.Default.FrameworkPort);
            txtServerPort = AddField("Server port", 70, Settings.Default.ServerPort);
            txtServerPort.ReadOnly = true;
            lblStatus = new Label { Location = new Point(10, 105), Size = new Size(340, 20), Name = "lblStatus" };
            Controls.Add(lblStatus);

            // The framework's address, as the settings or the handshake give it, is where dialogs
            // and equipment calls are sent back to.
            textFWIPAddress.TextChanged += delegate { VFrameRPI.ServerIP = EquipmentRPI.ServerIP = textFWIPAddress.Text; };
            txtFWPortNo.TextChanged += delegate { VFrameRPI.ServerPort = EquipmentRPI.ServerPort = txtFWPortNo.Text; };
            VFrameRPI.ServerIP = EquipmentRPI.ServerIP = textFWIPAddress.Text;
            VFrameRPI.ServerPort = EquipmentRPI.ServerPort = txtFWPortNo.Text;

            timerStatus = new Timer { Interval = 500 };
            timerStatus.Tick += delegate { lblStatus.Text = FWTCPIPServer.ServerStarted ? "Server running on port " + txtServerPort.Text : "Server stopped"; };
            Load += GalriRio_Load;
            FormClosing += delegate { timerStatus.Stop(); oServer.CloseServerThread(); };
        }

        private TextBox AddField(string caption, int top, string value)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(10, top + 3), Size = new Size(120, 20) });
            TextBox box = new TextBox { Location = new Point(140, top), Size = new Size(200, 20), Text = value };
            Controls.Add(box);
            return box;
        }

        private void GalriRio_Load(object sender, EventArgs e)
        {
            FWTCPIPServer.RemoteClientDlg = this;
            FWRPIObj.oDlgStatus.Show();
            // The drivers the proxied equipment is created from, registered before the server serves.
            AppFrameWork.TestEquipmentObj.Equipment.Initialize();
            oServer = new FWTCPIPServer();
            oServer.ServerPort = txtServerPort.Text;
            oServer.RunServerThread();
            timerStatus.Start();
        }
    }
}
