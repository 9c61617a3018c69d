/*
 * Wraps a read-only rich text log and a Download Log button in a panel that fills its parent, and
 * shows debug output in blue or red. Appends go through a private AppendText, which buffers text
 * in sbText under a lock and writes it to rtb only while the panel is visible, coloring each
 * flushed run. OnVisibleChanged flushes pending text on the UI thread. SaveToLog forces a flush
 * and saves rtb as plain text but does not call BackupLog, so a caller must invoke that
 * separately.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;

namespace AppFrameWork.DebugConsole
{
    public class DebugLogView2 : Panel
    {
        private StringBuilder sbText = new StringBuilder();
        public Button btnDownload = new Button();
        public RichTextBox rtb = new RichTextBox();

 
        private IContainer components = null;

        public DebugLogView2()
        {
            InitializeComponent();
            rtb.ReadOnly = true;
            this.BorderStyle = BorderStyle.FixedSingle;
            btnDownload.Text = "Download Log";
            btnDownload.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            btnDownload.Name = "btnDownload";
            btnDownload.Size = new System.Drawing.Size(150, 30);
            this.Dock = DockStyle.Fill;
            rtb.Dock = DockStyle.Fill;
            this.Controls.Add(rtb);
            this.Controls.Add(btnDownload);
            // BringToFront puts the button above rtb, which fills the whole panel and would
            // otherwise cover it.
            btnDownload.BringToFront();
        }
        /// <summary>
        /// Static: every instance, and so every log box, shares this lock.
        /// </summary>
        static readonly object _object = new object();
        public void AppendOutputText(string strText)
        {
            AppendText(rtb, Color.Blue, strText);
        }

        public void AppendErrorText(string strText)
        {
            AppendText(rtb, Color.Red, strText);
        }

        /// <summary>
        /// The visibility test is on the panel, not on rtb. All buffered text takes this call's
        /// color: with rtb holding 40 characters and 'ab' buffered, an output call adding 'c'
        /// appends 'abc', selects 40 to 43 and colors it blue.
        /// </summary>
        private void AppendText(RichTextBox box, Color color, string text)
        {
            lock (_object)
            {
                int length = box.TextLength;
                sbText.Append(text);
                if (this.Visible)
                {
                    box.SelectionStart = text.Length;
                    box.AppendText(sbText.ToString());
                    int flength = box.TextLength;
                    box.Select(length, (flength - length));
                    box.SelectionColor = color;
                    box.SelectionLength = 0;
                    // Collapsing the selection to the last character lets ScrollToCaret follow new
                    // text; the guard prevents index -1 on an empty box.
                    if (rtb.Text.Length > 0)
                    {
                        box.Select(rtb.Text.Length - 1, 0);
                    }
                    box.ScrollToCaret();
                    sbText.Clear();
                }
            }
        }

        /// <summary>
        /// bForceAppend writes the buffer even while the panel is hidden; only SaveToLog passes
        /// true.
        /// </summary>
        private void AppendText(RichTextBox box, Color color, string text, bool bForceAppend)
        {
            lock (_object)
            {
                int length = box.TextLength;
                sbText.Append(text);
                if (this.Visible | bForceAppend)
                {
                    box.SelectionStart = text.Length;
                    box.AppendText(sbText.ToString());
                    int flength = box.TextLength;
                    box.Select(length, (flength - length));
                    box.SelectionColor = color;
                    box.SelectionLength = 0;
                    if (rtb.Text.Length > 0)
                    {
                        box.Select(rtb.Text.Length - 1, 0);
                    }
                    box.ScrollToCaret();
                    sbText.Clear();
                }
            }
        }

 
        /// <summary>
        /// Keeps the button at the top right with a 10-pixel margin: at panel width 600 and button
        /// width 150 it sits at x 440, y 0.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if(btnDownload != null)
            {
                btnDownload.Location = new Point(this.Width - 10 - btnDownload.Width, 0);
            }
        }

        /// <summary>
        /// An empty append flushes whatever piled up while the panel was hidden. Invoke throws if
        /// the handle isn't created yet; the catch keeps the text buffered.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            try
            {
                this.Invoke((MethodInvoker)delegate
                {
                    AppendText(rtb, Color.Blue, "");
                });
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Creates the log folder first, then on the UI thread flushes pending text and saves rtb;
        /// errors are caught and ignored.
        /// </summary>
        public void SaveToLog()
        {
            try
            {
                if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + @"\log"))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + @"\log");
                }
                this.Invoke((MethodInvoker)delegate
                {
                    AppendText(rtb, Color.Blue, "", true);
                    rtb.SaveFile(FWAppObj.GetAppAppDataPath() + @"\log\DebugConsole.txt", RichTextBoxStreamType.PlainText);
                });
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Copies the file into log\BackupConsole as name_yyyyMMdd_HHmmss plus its extension; an
        /// empty path or a missing file copies nothing.
        /// </summary>
        public void BackupLog(string path)
        {
            try
            {
                if (path == "")
                {
                    return;
                }
                string outfolder = FWAppObj.GetAppAppDataPath() + @"\log\BackupConsole";
                if (!Directory.Exists(outfolder))
                {
                    Directory.CreateDirectory(outfolder);
                }
                if (File.Exists(path))
                {
                    string fileName = Path.GetFileNameWithoutExtension(path);
                    string fileExt = Path.GetExtension(path);
                    int dirCount = System.IO.Directory.GetFiles(outfolder).Length;
                    // At ten or more files, the oldest by creation time is deleted, one per call,
                    // which keeps a folder of only these backups at ten. A copy made in the same
                    // second reuses a name, so File.Copy throws and the catch drops it.
                    if (dirCount >= 10)
                    {
                        var directory = new DirectoryInfo(outfolder);
                        var myFile = (from f in directory.GetFiles()
                                      orderby f.CreationTime
                                      select f).Take(1).FirstOrDefault();
                        myFile.Delete();
                        File.Copy(path, outfolder + @"\" + fileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + fileExt);
                    }
                    else
                        File.Copy(path, outfolder + @"\" + fileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + fileExt);
                }
            }
            catch (Exception)
            {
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
        /// Creates the container that Dispose later releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
