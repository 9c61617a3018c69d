/*
 * Hosts a rich text box that always fills the panel and shows console text in blue for normal
 * output and red for errors. It also exposes handlers for a child process's standard output and
 * error streams: each received line gets a line break and is passed to FWDebug on the UI thread
 * through Invoke. All instances share one static lock around the colouring step. SaveToLog writes
 * the box's contents as plain text into a log folder under the application's data path.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;

namespace AppFrameWork.DebugConsole
{
    /// <summary>
    /// デバッグコンソールパネル
    /// </summary>
    public partial class DebugConsolePanel : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DebugConsolePanel()
        {
            InitializeComponent();

        }

        /// <summary>
        /// サイズが変更された時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base call runs first so SizeChanged subscribers still fire, then the box is
            // stretched to the new client area.
            base.OnSizeChanged(e);

            // パネルいっぱいにする
            richTextDebug.Size = ClientSize;
            richTextDebug.Location = new Point(0, 0);

        }
        /// <summary>
        /// 出力テキストを追加する
        /// </summary>
        /// <param name="strText"></param>
        public void AppendOutputText(string strText)
        {
            // While the box is hidden the text is dropped, not queued, so it never shows up later.
            if (richTextDebug.Visible)
            {
                AppendText(richTextDebug, Color.Blue, strText);
            }
        }
        /// <summary>
        /// エラーテキストを追加する
        /// </summary>
        /// <param name="strText"></param>
        public void AppendErrorText(string strText)
        {
            if (richTextDebug.Visible)
            {
                AppendText(richTextDebug, Color.Red, strText);
            }
        }

        /// <summary>
        /// 排他制御用オブジェクト
        /// </summary>
        private static readonly Object _object = new Object();
        /// <summary>
        /// テキストにカラーをつけて追加する
        /// </summary>
        /// <param name="box"></param>
        /// <param name="color"></param>
        /// <param name="text"></param>
        private void AppendText(RichTextBoxEx box, Color color, string text)
        {
                // 排他制御
                lock (_object)
                {
                    //選択
                    int selectionStart = box.TextLength;
                    // The lengths before and after the append bound the new text, e.g. 10
                    // characters plus "abc" gives Select(10, 3).
                    box.AppendText(text);
                    int selectionEnd = box.TextLength;
                    //色つけ
                    box.Select(selectionStart, (selectionEnd - selectionStart));
                    // Only the selected range changes colour, so earlier lines keep their own
                    // colours.
                    box.SelectionColor = color;

                    //選択解除
                    box.SelectionLength = 0;
                    //カーソルを末尾へ
                    box.Select(Math.Max(0, richTextDebug.Text.Length - 1), 0);
                    // Math.Max keeps the caret index at 0 when the box is empty, and scrolling
                    // keeps the newest text in view.
                    box.ScrollToCaret();
                }
        }
        /// <summary>
        /// 標準出力を受け取った時動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // 出力ストリームから、一行つづ読み込む
            if (e.Data != null)
            {
                // A null Data marks the end of the stream and is skipped; non-null lines arrive
                // without a line terminator, so one is added.
                string strOut = e.Data.ToString() + "\r\n";

                // These events are raised off the UI thread, so Invoke runs the print on the
                // control's thread and blocks until it finishes.
                Invoke(new MethodInvoker(delegate () { FWDebug.Print(strOut); }));

            }
        }
        /// <summary>
        /// エラーストリームを受け取った時動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // エラーストリームから、一行つづ読み込む
            if (e.Data != null)
            {
                string strOut = e.Data.ToString() + "\r\n";

                // Same marshalling as the output handler, but routed to the error print.
                Invoke(new MethodInvoker(delegate () { FWDebug.PrintErr(strOut); }));

            }
        }
        /// <summary>
        /// ログに保存
        /// </summary>
        public void SaveToLog()
        {
            // Any exception from creating the folder or saving the file is caught and discarded.
            try
            {
                if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\log"))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\log");
                }
                // Saving as plain text drops the colours, and the call runs on the control's own
                // thread through Invoke.
                Invoke(new MethodInvoker(delegate () { richTextDebug.SaveFile(FWAppObj.GetAppAppDataPath() + "\\log\\DebugConsole.txt", RichTextBoxStreamType.PlainText); }));
            }
            catch (Exception)
            {
            }
        }

    }
}
