/*
 * Keeps one shared AppIO object; building it starts a background thread that shows a looping
 * progress window until a finish flag is raised. Setting a different VISA address or calling
 * ClearObject drops the shared object, so the next GetInstance builds a new one and shows the
 * window again.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using RunScript;

namespace RunScript
{
    class AppIO
    {
        protected AppIO()
        {
            Thread thrConnect = new Thread(thr_StartConnection);
            blnFinsih = false;
            thrConnect.Start();
            try
            {
                blnFinsih = true;
            }
            catch (Exception)
            {
               blnFinsih = true;
            }
        }

        private static AppIO instance = null;
        private static string strVisaAddr = null;
        private static int lngTimeout = 7000;
        private static string strVISAAddr_Store = string.Empty;
        private ProgressBar Bar;
        int intBar = 0;
        private bool blnFinsih = false;

        /// <summary>
        /// Runs on its own thread: every 200 ms it moves the bar up by 5 and wraps to 0 at 100 (0,
        /// 5, … 95, 0). DoEvents pumps messages so the window repaints, and the window is disposed
        /// once blnFinsih becomes true.
        /// </summary>
        private void thr_StartConnection()
        {
            Bar = new ProgressBar();
            Bar.TopMost = true;
            Bar.Text = "Initializing Connetion...";
            intBar = 0;
            Bar.Show();
            while (!blnFinsih)
            {
                intBar = intBar + 5;
                if (intBar >= 100) intBar = 0;
                Bar.LoadBar.Value = intBar;
                Application.DoEvents();
                Thread.Sleep(200);
            }
            Bar.Dispose();
        }

        public static AppIO GetInstance()
        {
            if (instance == null)
            {
                instance = new AppIO();
            }
            return instance;
        }

        public void Disconnect()
        {
        }

        #region Property
        public static string VisaAddress
        {
            get { return strVisaAddr; }
            // Only a value that differs from the last stored address clears the instance; setting
            // the same address again keeps the existing object.
            set 
            {
                strVisaAddr = value;
                if (strVISAAddr_Store != strVisaAddr)
                {
                    strVISAAddr_Store = strVisaAddr;
                    instance = null;
                }
            }
        }

        public static int Timeout
        {
            get { return lngTimeout; }
            set { lngTimeout = value; }
        }
        #endregion

        #region Functionality
        public static void ClearObject()
        {
            instance = null;
        }
        #endregion
    }
}
