using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AppFrameWork.RunTestObj
{
    /// <summary>
    /// The window shown while tests run: the run status log, with Pause/Resume and Stop. Stop
    /// asks the run panel to stop at its next cancel point; the panel closes the window when the
    /// run ends. There is no close box, so the window cannot go away while the run still needs it.
    /// </summary>
    public class DlgRunTestDialog : Form
    {
        public RunTestPanel RunPanel = null;

        private RichTextBox txtRunStats;
        private Button btnPause;
        private Button btnStop;
        private bool bPaused = false;
        private bool bCloseAsked = false;

        public DlgRunTestDialog()
        {
            InitializeComponent();
            // The window is made here, on the UI thread: the run thread may write to the log
            // before Show, and then goes through BeginInvoke.
            CreateHandle();
        }

        /// <summary>
        /// Closes the window. A close asked while the Stop question is open is ignored there (the
        /// window is disabled); the window then closes when the question is answered.
        /// </summary>
        public new void Close()
        {
            bCloseAsked = true;
            base.Close();
        }

        /// <summary>
        /// Appends run status text; callable from the run thread.
        /// </summary>
        public void UpdateRunStats(string strText)
        {
            if (IsDisposed || strText == null)
                return;

            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke((MethodInvoker)delegate () { UpdateRunStats(strText); });
                }
                catch (Exception)
                {
                }
                return;
            }
            txtRunStats.AppendText(strText.EndsWith("\n") ? strText : strText + "\n");
            txtRunStats.ScrollToCaret();
        }

        /// <summary>
        /// Saves the run status log as RunTestLog.txt in the application data folder, replacing the
        /// previous run's log.
        /// </summary>
        public void SaveAsLogFile()
        {
            try
            {
                string strText = "";
                if (InvokeRequired)
                    Invoke((MethodInvoker)delegate () { strText = txtRunStats.Text; });
                else
                    strText = txtRunStats.Text;

                string strFile = Path.Combine(FWAppObj.GetAppAppDataPath(), "RunTestLog.txt");
                File.WriteAllText(strFile, strText.Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
            }
            catch (Exception ex)
            {
                DebugConsole.FWDebug.PrintLine("Run log not saved: " + ex.Message);
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            if (!bPaused)
            {
                RunTestPanel.PauseTest();
                bPaused = true;
                btnPause.Text = "Resume";
                UpdateRunStats("Paused by user.");
            }
            else
            {
                RunTestPanel.ResumeTest();
                bPaused = false;
                btnPause.Text = "Pause";
                UpdateRunStats("Resumed by user.");
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            string strAnswer = FWAppObj.ShowMessage("Would you like to stop the test?", "Stop Test", "OKCancel");
            if (bCloseAsked)
                Close();
            if (strAnswer != "OK" || bCloseAsked)
                return;

            btnStop.Enabled = false;
            btnPause.Enabled = false;
            bPaused = false;
            if (RunPanel != null)
                RunPanel.KillThread();
            else
            {
                RunTestPanel.ResumeTest();
                RunTestPanel.Stop();
            }
            UpdateRunStats("Stopping...");
        }

        private void InitializeComponent()
        {
            txtRunStats = new RichTextBox();
            btnPause = new Button();
            btnStop = new Button();
            SuspendLayout();

            txtRunStats.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtRunStats.Location = new Point(10, 10);
            txtRunStats.Size = new Size(460, 230);
            txtRunStats.ReadOnly = true;
            txtRunStats.BackColor = Color.White;
            txtRunStats.Font = new Font(FontFamily.GenericMonospace, 8.5F);
            txtRunStats.Name = "txtRunStats";

            btnPause.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnPause.Location = new Point(270, 250);
            btnPause.Size = new Size(95, 30);
            btnPause.Text = "Pause";
            btnPause.Name = "btnPause";
            btnPause.Click += new EventHandler(btnPause_Click);

            btnStop.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnStop.Location = new Point(375, 250);
            btnStop.Size = new Size(95, 30);
            btnStop.Text = "Stop";
            btnStop.Name = "btnStop";
            btnStop.Click += new EventHandler(btnStop_Click);

            ClientSize = new Size(480, 290);
            Controls.Add(txtRunStats);
            Controls.Add(btnPause);
            Controls.Add(btnStop);
            ControlBox = false;
            ShowIcon = false;
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "DlgRunTestDialog";
            Text = "Run Test";
            ResumeLayout(false);
        }
    }
}
