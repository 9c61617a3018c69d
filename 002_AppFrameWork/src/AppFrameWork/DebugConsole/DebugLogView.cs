/*
 * Shows debug output as a read-only rich text log in blue or red, and holds text back while the
 * control is hidden. Both append methods feed a private AppendText, which gathers text in sbText
 * under a lock and flushes the whole buffer as one colored run. OnVisibleChanged flushes on the UI
 * thread. SaveToLog forces a flush, saves to log\DebugConsole.txt under the app data path, then
 * passes that file to BackupLog.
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
    public class DebugLogView : RichTextBox
    {
        private StringBuilder sbText = new StringBuilder();

 
        private IContainer components = null;

        public DebugLogView()
        {
            InitializeComponent();
            this.ReadOnly = true;
            this.BorderStyle = BorderStyle.FixedSingle;
        }
        /// <summary>
        /// Static, so all instances share one lock.
        /// </summary>
        static readonly object _object = new object();
        public void AppendOutputText(string strText)
        {
            AppendText(this, Color.Blue, strText);
        }

        public void AppendErrorText(string strText)
        {
            AppendText(this, Color.Red, strText);
        }

        /// <summary>
        /// All buffered text takes the color of the call that flushes it. Say the box shows 100
        /// characters and 'abc' was buffered while hidden: an error call adding 'de' appends
        /// 'abcde', selects 100 to 105 and turns all five red. While hidden, text only accumulates.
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
                        // Moving the caret to the last character lets ScrollToCaret show the
                        // newest line; the guard avoids index -1 on an empty box.
                        if (this.Text.Length > 0)
                        {
                            box.Select(this.Text.Length - 1, 0);
                        }
                        box.ScrollToCaret();
                        sbText.Clear();
                }
            }
        }

        /// <summary>
        /// bForceAppend flushes even while the control is hidden, so SaveToLog writes pending text.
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
                        if (this.Text.Length > 0)
                        {
                            box.Select(this.Text.Length - 1, 0);
                        }
                        box.ScrollToCaret();
                        sbText.Clear();
                }
            }
        }

 
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// An empty append flushes text buffered while hidden, in blue. Invoke throws before the
        /// window handle exists; the catch then leaves the text buffered.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            try
            {
                this.Invoke((MethodInvoker)delegate
                {
                    AppendText(this, Color.Blue, "");
                });
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// The folder must exist before SaveFile, and the forced flush must come first so the file
        /// holds pending text. Failures are caught and skipped.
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
                    AppendText(this, Color.Blue, "", true);
                    this.SaveFile(FWAppObj.GetAppAppDataPath() + @"\log\DebugConsole.txt", RichTextBoxStreamType.PlainText);
                });
                BackupLog(FWAppObj.GetAppAppDataPath() + @"\log\DebugConsole.txt");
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
                    // At ten or more files, the oldest by creation time is deleted first, one per
                    // call, so a folder holding only these backups stays at ten. A second backup
                    // in the same second gets the same name, and File.Copy without overwrite
                    // throws into the catch.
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

 
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DebugLogView
            // 
            this.HideSelection = false;
            this.Size = new System.Drawing.Size(396, 150);
            this.ResumeLayout(false);
        }
    }
}
