/*
 * Keeps the host form to one running instance through a named system mutex, with one way past that
 * rule: a second instance still starts when a value decoded from the current user's registry
 * equals SuperDeveloperID. Main tries to take the mutex and consults GetDeveloperHashKey only when
 * that fails. It then runs the HostApplication form and releases the mutex only if this process
 * took it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork;
using System.Threading;
using Microsoft.Win32;

namespace HostApplication
{
    static class Program
    {
        /// <summary>
        /// Created unowned. The name is shared across processes, so every copy of the program
        /// contends for the same mutex.
        /// </summary>
        static Mutex mutex = new Mutex(false, "Zentrix-AppFramework-HostApplication");
        static string SuperDeveloperID = "SUPER_DEVELOPER_ID_PLACEHOLDER";
        static string KeyID = "KEY_ID_PLACEHOLDER";
        /// <summary>
        /// Reads the Pid string value, splits it on '-', and parses each part as a hex byte. Bytes
        /// are taken in pairs as big-endian 16-bit codes, and from each the KeyID character at
        /// position (pair index mod KeyID.Length) is subtracted; for example, parts "01","05" give
        /// 0x0105 = 261 before the subtraction. A missing key, a missing or empty value, a
        /// non-string value, a bad hex part or an odd byte count ends in an early return or a
        /// caught exception, and each of these yields "".
        /// </summary>
        private static string GetDeveloperHashKey()
        {
            try
            {
                //Check Registry Key
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CLASSES\.GspdmL");
                if (rk == null)
                {
                    return "";
                }
                object objPath = rk.GetValue("Pid");
                if (objPath == null)
                {
                    return "";
                }
                string strPath = (string)objPath;
                if (strPath == "")
                {
                    return "";
                }
                string[] keyIDList = strPath.Split('-');
                if (keyIDList == null)
                {
                    return "";
                }
                if (keyIDList.Length == 0)
                {
                    return "";
                }
                List<byte> keys = new List<byte>();
                foreach (var key in keyIDList)
                {
                    keys.Add(Convert.ToByte(key, 16));
                }
                string secreteKey = "";
                for (int i = 0; i < keys.Count; i = i + 2)
                {
                    Int16 ch = (Int16)((keys[i] << 8) + keys[i + 1]);
                    secreteKey += ((char)(ch - Program.KeyID[((i / 2) % (KeyID.Length))])).ToString();
                }
                return secreteKey;
            }
            catch (Exception Ex)
            {
                return "";
            }
        }
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Waits up to two seconds, so an instance that is still shutting down has time to
            // release the mutex first.
            bool ownsMutex = mutex.WaitOne(TimeSpan.FromSeconds(2), false);
            if (!ownsMutex)
            {
                try
                {
                    string StrDeveloperHashKey = GetDeveloperHashKey();
                    if (StrDeveloperHashKey != SuperDeveloperID)
                    {
                        MessageBox.Show("Application already started! Only one instance can be opened at a time.", "", MessageBoxButtons.OK);
                        return;
                    }
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Application already started! Only one instance can be opened at a time.", "", MessageBoxButtons.OK);
                    return;
                }
            }

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new HostApplication());
            }
            finally
            {
                // Only the owner may release a mutex, which is why a second instance that got past
                // the check skips this.
                if (ownsMutex)
                {
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
