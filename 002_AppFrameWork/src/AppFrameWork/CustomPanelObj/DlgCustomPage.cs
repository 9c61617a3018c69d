using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.CustomPanelObj
{
    /// <summary>
    /// Asks for the name of a new custom page, or the new name of a page being renamed.
    /// </summary>
    public class DlgCustomPage : Form
    {
        private Label lblPageName;
        private TextBox txtPageName;
        private Button btnOK;
        private Button btnCancel;

        public DlgCustomPage()
        {
            InitializeComponent();
        }

        public string PageName
        {
            get { return txtPageName.Text.Trim(); }
            set { txtPageName.Text = value; }
        }

        private void InitializeComponent()
        {
            lblPageName = new Label();
            txtPageName = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            lblPageName.Location = new Point(12, 15);
            lblPageName.Size = new Size(80, 20);
            lblPageName.Text = "Page Name:";
            txtPageName.Location = new Point(95, 12);
            txtPageName.Size = new Size(240, 20);
            txtPageName.Name = "txtPageName";

            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(155, 45);
            btnOK.Size = new Size(85, 28);
            btnOK.Text = "OK";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(250, 45);
            btnCancel.Size = new Size(85, 28);
            btnCancel.Text = "Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(347, 85);
            Controls.Add(lblPageName);
            Controls.Add(txtPageName);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DlgCustomPage";
            Text = "Add Page";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
