using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork
{
    /// <summary>
    /// Shows the installed licences of the licence manager (application, type, days and runs
    /// left, licensed-to name) with the system ID to send to the vendor, and activates a key the
    /// vendor issued through BRIVATRALicenseManager.ActivateLicense. Every check stays with the
    /// manager; this dialog only shows its answers.
    /// </summary>
    public class LicenseDialog : Form
    {
        private BRIVATRALicenseManager m_LicenseManager;

        private Label lblStatus;
        private Label lblLicensedTo;
        private ListView lstLicenses;
        private Label lblSystemID;
        private TextBox txtSystemID;
        private Button btnCopy;
        private Label lblKey;
        private TextBox txtKey;
        private Button btnActivate;
        private Label lblResult;
        private Button btnClose;

        public LicenseDialog(BRIVATRALicenseManager oLicenseManager)
        {
            m_LicenseManager = oLicenseManager;
            InitializeComponent();
        }

        /// <summary>
        /// Shows the dialog modally. calledFromRun and expired only choose the message at the top.
        /// </summary>
        public void ShowLicense(bool calledFromRun, bool expired)
        {
            if (expired)
            {
                lblStatus.Text = "The license has expired. Enter a new license key to continue.";
                lblStatus.ForeColor = Color.Red;
            }
            else if (calledFromRun)
            {
                lblStatus.Text = "A valid license is needed to run the tests.";
                lblStatus.ForeColor = Color.Red;
            }
            else
            {
                lblStatus.Text = "Installed licenses";
                lblStatus.ForeColor = Color.Black;
            }
            UpdateLicenseInfo();
            ShowDialog();
        }

        private void UpdateLicenseInfo()
        {
            lblLicensedTo.Text = "Licensed To: " + (m_LicenseManager == null ? "" : m_LicenseManager.LicensedTo);
            lstLicenses.Items.Clear();
            if (m_LicenseManager == null)
                return;

            if (m_LicenseManager.AppLicenseList != null)
            {
                foreach (var oLicense in m_LicenseManager.AppLicenseList)
                {
                    if (oLicense == null)
                        continue;
                    ListViewItem oItem = new ListViewItem(oLicense.AppLicenseName);
                    oItem.SubItems.Add(BRIVATRALicenseManager.GetLicenseTypeString(oLicense.License).Trim());
                    oItem.SubItems.Add(oLicense.NumberOfDaysLeft.ToString());
                    oItem.SubItems.Add(oLicense.NumberOfTrialsLeft.ToString());
                    lstLicenses.Items.Add(oItem);
                }
            }

            try
            {
                txtSystemID.Text = m_LicenseManager.GetSystemID();
            }
            catch (Exception)
            {
                txtSystemID.Text = "";
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (txtSystemID.Text != "")
                Clipboard.SetText(txtSystemID.Text);
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            if (m_LicenseManager == null)
                return;
            string strKey = txtKey.Text.Trim();
            if (strKey == "")
            {
                lblResult.Text = "Enter the license key.";
                return;
            }
            lblResult.Text = m_LicenseManager.ActivateLicense(strKey).Trim();
            UpdateLicenseInfo();
        }

        private void InitializeComponent()
        {
            lblStatus = new Label();
            lblLicensedTo = new Label();
            lstLicenses = new ListView();
            lblSystemID = new Label();
            txtSystemID = new TextBox();
            btnCopy = new Button();
            lblKey = new Label();
            txtKey = new TextBox();
            btnActivate = new Button();
            lblResult = new Label();
            btnClose = new Button();
            SuspendLayout();

            lblStatus.Location = new Point(12, 9);
            lblStatus.Size = new Size(520, 20);
            lblLicensedTo.Location = new Point(12, 32);
            lblLicensedTo.Size = new Size(520, 20);

            lstLicenses.Location = new Point(12, 55);
            lstLicenses.Size = new Size(520, 150);
            lstLicenses.View = View.Details;
            lstLicenses.FullRowSelect = true;
            lstLicenses.GridLines = true;
            lstLicenses.Columns.Add("Application", 220);
            lstLicenses.Columns.Add("License", 140);
            lstLicenses.Columns.Add("Days Left", 75);
            lstLicenses.Columns.Add("Runs Left", 75);

            lblSystemID.Location = new Point(12, 216);
            lblSystemID.Size = new Size(80, 20);
            lblSystemID.Text = "System ID:";
            txtSystemID.Location = new Point(95, 213);
            txtSystemID.Size = new Size(357, 20);
            txtSystemID.ReadOnly = true;
            btnCopy.Location = new Point(457, 211);
            btnCopy.Size = new Size(75, 24);
            btnCopy.Text = "Copy";
            btnCopy.Click += new EventHandler(btnCopy_Click);

            lblKey.Location = new Point(12, 246);
            lblKey.Size = new Size(80, 20);
            lblKey.Text = "License Key:";
            txtKey.Location = new Point(95, 243);
            txtKey.Size = new Size(357, 20);
            btnActivate.Location = new Point(457, 241);
            btnActivate.Size = new Size(75, 24);
            btnActivate.Text = "Activate";
            btnActivate.Click += new EventHandler(btnActivate_Click);

            lblResult.Location = new Point(12, 272);
            lblResult.Size = new Size(520, 40);

            btnClose.DialogResult = DialogResult.OK;
            btnClose.Location = new Point(457, 318);
            btnClose.Size = new Size(75, 26);
            btnClose.Text = "Close";

            AcceptButton = btnActivate;
            CancelButton = btnClose;
            ClientSize = new Size(544, 354);
            Controls.Add(lblStatus);
            Controls.Add(lblLicensedTo);
            Controls.Add(lstLicenses);
            Controls.Add(lblSystemID);
            Controls.Add(txtSystemID);
            Controls.Add(btnCopy);
            Controls.Add(lblKey);
            Controls.Add(txtKey);
            Controls.Add(btnActivate);
            Controls.Add(lblResult);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "LicenseDialog";
            Text = "License";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
