using System;
using System.Text;
using System.Windows.Forms;

namespace AppFrameWork.DebugConsole
{
    /// <summary>
    /// The framework's debug console. Text goes to the docked debug view (DebugLogView, created by
    /// InitDebugView) and to the debug console window (DebugConsolePanel, ShowDebugConsole). Text
    /// printed before either exists is kept and written into the view when it is created.
    /// </summary>
    public static class FWDebug
    {
        private static DebugLogView m_DebugView = null;
        private static DebugConsolePanel m_DebugConsole = null;
        private static Form m_DebugConsoleForm = null;
        private static readonly StringBuilder m_Pending = new StringBuilder();
        private static readonly object m_Lock = new object();

        /// <summary>
        /// The docked debug view; null until InitDebugView.
        /// </summary>
        public static Control DebugView
        {
            get { return m_DebugView; }
        }

        /// <summary>
        /// The debug console panel; null until ShowDebugConsole.
        /// </summary>
        public static Control DebugConsole
        {
            get { return m_DebugConsole; }
        }

        public static void InitDebugView()
        {
            lock (m_Lock)
            {
                if (m_DebugView == null || m_DebugView.IsDisposed)
                {
                    m_DebugView = new DebugLogView();
                    m_DebugView.Dock = DockStyle.Fill;
                    if (m_Pending.Length > 0)
                    {
                        m_DebugView.AppendOutputText(m_Pending.ToString());
                        m_Pending.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the debug console window; closing it only hides it.
        /// </summary>
        public static void ShowDebugConsole()
        {
            if (m_DebugConsoleForm == null || m_DebugConsoleForm.IsDisposed)
            {
                m_DebugConsole = new DebugConsolePanel();
                m_DebugConsole.Dock = DockStyle.Fill;
                m_DebugConsoleForm = new Form();
                m_DebugConsoleForm.Text = "Debug Console";
                m_DebugConsoleForm.Size = new System.Drawing.Size(800, 400);
                m_DebugConsoleForm.Controls.Add(m_DebugConsole);
                m_DebugConsoleForm.FormClosing += delegate (object sender, FormClosingEventArgs e)
                {
                    if (e.CloseReason == CloseReason.UserClosing)
                    {
                        e.Cancel = true;
                        m_DebugConsoleForm.Hide();
                    }
                };
            }
            m_DebugConsoleForm.Show();
            m_DebugConsoleForm.BringToFront();
        }

        public static void Print(string strText)
        {
            Write(strText, false);
        }

        public static void PrintLine(string strText)
        {
            Write(strText + "\n", false);
        }

        public static void PrintErr(string strText)
        {
            Write(strText, true);
        }

        public static void PrintErrLine(string strText)
        {
            Write(strText + "\n", true);
        }

        /// <summary>
        /// Writes the debug view to AppData\log\DebugConsole.txt of the application.
        /// </summary>
        public static void SaveToLog()
        {
            if (m_DebugView != null && !m_DebugView.IsDisposed)
                m_DebugView.SaveToLog();
            else if (m_DebugConsole != null && !m_DebugConsole.IsDisposed)
                m_DebugConsole.SaveToLog();
        }

        private static void Write(string strText, bool bError)
        {
            if (strText == null)
                return;
            bool bWritten = false;
            DebugLogView oView = m_DebugView;
            if (oView != null && !oView.IsDisposed)
            {
                Invoke(oView, delegate ()
                {
                    if (bError) oView.AppendErrorText(strText); else oView.AppendOutputText(strText);
                });
                bWritten = true;
            }
            DebugConsolePanel oConsole = m_DebugConsole;
            if (oConsole != null && !oConsole.IsDisposed)
            {
                Invoke(oConsole, delegate ()
                {
                    if (bError) oConsole.AppendErrorText(strText); else oConsole.AppendOutputText(strText);
                });
                bWritten = true;
            }
            if (!bWritten)
            {
                lock (m_Lock)
                {
                    m_Pending.Append(strText);
                    // Only the latest text is kept until a view exists.
                    if (m_Pending.Length > 1000000)
                        m_Pending.Remove(0, m_Pending.Length - 1000000);
                }
            }
        }

        private static void Invoke(Control oControl, MethodInvoker action)
        {
            if (oControl.IsHandleCreated && oControl.InvokeRequired)
                oControl.BeginInvoke(action);
            else
                action();
        }
    }
}
