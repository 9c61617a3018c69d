using System.Collections;
using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Lists the devices MenuBarLoader read from Devices.xml.
    /// </summary>
    public class frmDeviceManager : Form
    {
        private MenuBarLoader myLoader = null;
        private ListBox lstDevice;

        public frmDeviceManager(ArrayList Devices, MenuBarLoader Loader)
        {
            myLoader = Loader;
            InitializeComponent();
            foreach (object device in Devices)
            {
                lstDevice.Items.Add(device);
            }
        }

        private void InitializeComponent()
        {
            this.lstDevice = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lstDevice
            // 
            this.lstDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstDevice.Name = "lstDevice";
            this.lstDevice.TabIndex = 0;
            // 
            // frmDeviceManager
            // 
            this.ClientSize = new System.Drawing.Size(260, 220);
            this.Controls.Add(this.lstDevice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmDeviceManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Device Manager";
            this.ResumeLayout(false);
        }
    }
}
