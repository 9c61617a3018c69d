using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork
{
    /// <summary>
    /// Panel that shows a screen capture (picScreenPanel) for the user to title (txtHeader) and
    /// annotate (txtNote). Update keeps the capture: its header, note and the file the host saved
    /// it to (Host.ScreenCaptureLocation) become a row of the host's "ScreenShot" results table,
    /// which the screenshot report list reads. Reject drops it. The owner hides the panel on
    /// either button.
    /// </summary>
    public class ScreenCapture : UserControl
    {
        public Button BtnUpdate;
        public Button BtnReject;
        public Panel picScreenPanel;
        public TextBox txtHeader;
        public TextBox txtNote;
        private Label lblHeader;
        private Label lblNote;

        public ScreenCapture()
        {
            InitializeComponent();
            // Subscribed here, first, so the row is written before the owner's handlers clear the
            // boxes.
            BtnUpdate.Click += new EventHandler(BtnUpdate_Click);
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                Host oHost = FWAppObj.FWHost;
                if (oHost == null || oHost.ResultsKeeper == null)
                    return;
                if (string.IsNullOrEmpty(oHost.ScreenCaptureLocation))
                    return;
                if (oHost.ResultsKeeper.GetTable(oHost.m_TableScreen) == null)
                    return;

                oHost.ResultsKeeper.AddRow(oHost.m_TableScreen, new ArrayList() { txtHeader.Text, txtNote.Text, oHost.ScreenCaptureLocation });
            }
            catch (Exception ex)
            {
                FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "ScreenCapture : BtnUpdate_Click() -> " + ex.Message);
            }
        }

        private void InitializeComponent()
        {
            lblHeader = new Label();
            txtHeader = new TextBox();
            picScreenPanel = new Panel();
            lblNote = new Label();
            txtNote = new TextBox();
            BtnUpdate = new Button();
            BtnReject = new Button();
            SuspendLayout();

            lblHeader.Location = new Point(6, 8);
            lblHeader.Size = new Size(50, 20);
            lblHeader.Text = "Header:";
            txtHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtHeader.Location = new Point(60, 5);
            txtHeader.Size = new Size(426, 20);
            txtHeader.Name = "txtHeader";

            picScreenPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            picScreenPanel.Location = new Point(6, 31);
            picScreenPanel.Size = new Size(480, 170);
            picScreenPanel.BackgroundImageLayout = ImageLayout.Stretch;
            picScreenPanel.BorderStyle = BorderStyle.FixedSingle;
            picScreenPanel.Name = "picScreenPanel";

            lblNote.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblNote.Location = new Point(6, 210);
            lblNote.Size = new Size(50, 20);
            lblNote.Text = "Note:";
            txtNote.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtNote.Location = new Point(60, 207);
            txtNote.Size = new Size(426, 36);
            txtNote.Multiline = true;
            txtNote.Name = "txtNote";

            BtnUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtnUpdate.Location = new Point(326, 249);
            BtnUpdate.Size = new Size(77, 26);
            BtnUpdate.Text = "Update";
            BtnUpdate.Name = "BtnUpdate";
            BtnReject.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtnReject.Location = new Point(409, 249);
            BtnReject.Size = new Size(77, 26);
            BtnReject.Text = "Reject";
            BtnReject.Name = "BtnReject";

            BackColor = Color.White;
            Controls.Add(lblHeader);
            Controls.Add(txtHeader);
            Controls.Add(picScreenPanel);
            Controls.Add(lblNote);
            Controls.Add(txtNote);
            Controls.Add(BtnUpdate);
            Controls.Add(BtnReject);
            Name = "ScreenCapture";
            Size = new Size(494, 280);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
