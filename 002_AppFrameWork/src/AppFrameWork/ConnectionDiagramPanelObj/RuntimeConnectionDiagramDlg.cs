using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.ConnectionDiagramPanelObj
{
    /// <summary>
    /// Shows a connection diagram (picture and instructions) and waits for the operator.
    /// Continue returns OK; Cancel returns Cancel, which makes the run loop stop the session.
    /// </summary>
    public class RuntimeConnectionDiagramDlg : Form
    {
        private PictureBox picDiagram;
        private TextBox txtConnection;
        private Button btnContinue;
        private Button btnCancel;

        public RuntimeConnectionDiagramDlg()
        {
            InitializeComponent();
        }

        public DialogResult ShowConnection(ConnectionDescription oConnection)
        {
            if (oConnection == null)
                return DialogResult.OK;

            Text = "Connection Diagram - " + oConnection.Tag;
            txtConnection.Text = oConnection.GetModConnectionText().Replace("\r\n", "\n").Replace("\n", "\r\n");
            Image oImage = oConnection.LoadImage();
            picDiagram.Image = oImage;
            picDiagram.Visible = oImage != null;
            TopMost = true;
            DialogResult result = ShowDialog();
            if (oImage != null)
            {
                picDiagram.Image = null;
                oImage.Dispose();
            }
            return result;
        }

        private void InitializeComponent()
        {
            picDiagram = new PictureBox();
            txtConnection = new TextBox();
            btnContinue = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(picDiagram)).BeginInit();
            SuspendLayout();

            picDiagram.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            picDiagram.Location = new Point(12, 12);
            picDiagram.Size = new Size(660, 380);
            picDiagram.SizeMode = PictureBoxSizeMode.Zoom;
            picDiagram.BorderStyle = BorderStyle.FixedSingle;
            picDiagram.Name = "picDiagram";

            txtConnection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtConnection.Location = new Point(12, 400);
            txtConnection.Size = new Size(660, 80);
            txtConnection.Multiline = true;
            txtConnection.ReadOnly = true;
            txtConnection.ScrollBars = ScrollBars.Vertical;
            txtConnection.BackColor = Color.LightYellow;
            txtConnection.Name = "txtConnection";

            btnContinue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnContinue.DialogResult = DialogResult.OK;
            btnContinue.Location = new Point(472, 490);
            btnContinue.Size = new Size(95, 30);
            btnContinue.Text = "Continue";
            btnContinue.Name = "btnContinue";

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(577, 490);
            btnCancel.Size = new Size(95, 30);
            btnCancel.Text = "Cancel";
            btnCancel.Name = "btnCancel";

            AcceptButton = btnContinue;
            CancelButton = btnCancel;
            ClientSize = new Size(684, 532);
            Controls.Add(picDiagram);
            Controls.Add(txtConnection);
            Controls.Add(btnContinue);
            Controls.Add(btnCancel);
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "RuntimeConnectionDiagramDlg";
            Text = "Connection Diagram";
            ((System.ComponentModel.ISupportInitialize)(picDiagram)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
