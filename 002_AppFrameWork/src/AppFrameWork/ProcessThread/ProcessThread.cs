/*
 * Launches an external executable on a background thread and copies each line of its standard
 * output and standard error into the framework debug console. RunServerThread first aborts any
 * earlier launcher thread and kills the earlier process if it is still running. It then starts a
 * new thread that runs StartProcess. The two static fields are shared by every instance, so only
 * one server process is tracked at a time. Output lines arrive on callback threads and are handed
 * to the console's UI thread through Invoke.
 */
using AppFrameWork.DebugConsole;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace AppFrameWork.ProcessThread
{
    public class ProcessThread
    {
        /// <summary>
        /// Static, so a second ProcessThread instance replaces the thread and process that the
        /// first one recorded instead of running alongside them.
        /// </summary>
        static Thread RunThread; //runs a server process
        static Process RunProcess; //the server process started by RunThread

        public void RunServerThread(string strProcessName,string strArgument)
        {
            if (RunThread != null)
            {
                RunThread.Abort();
            }
            if (RunProcess != null && !RunProcess.HasExited)
            {
                RunProcess.Kill();
            }
            // The lambda captures both arguments for the new thread. StartProcess returns shortly
            // after launch, so this thread ends while the child process keeps running.
            RunThread = new Thread(() => StartProcess(strProcessName, strArgument));
            RunThread.Start();
        }

        public void StartProcess(string strProcessName, string strArgument)
        {

            ProcessStartInfo oProcessStartInfo = new ProcessStartInfo();
            oProcessStartInfo.FileName = strProcessName;
            oProcessStartInfo.Arguments = strArgument;
            // UseShellExecute must be false, and both streams must be redirected, for
            // BeginOutputReadLine and BeginErrorReadLine below to work.
            oProcessStartInfo.UseShellExecute = false;
            oProcessStartInfo.RedirectStandardOutput = true;
            oProcessStartInfo.RedirectStandardError = true;
            oProcessStartInfo.CreateNoWindow = false;

            Process oExeProcess = Process.Start(oProcessStartInfo);
            RunProcess = oExeProcess;
            // The handlers are attached before reading begins, so no line is lost between the
            // start of reading and the subscription.
            oExeProcess.OutputDataReceived += new DataReceivedEventHandler(OutputDataReceived);
            oExeProcess.ErrorDataReceived += new DataReceivedEventHandler(ErrorDataReceived);
            oExeProcess.BeginOutputReadLine();
            oExeProcess.BeginErrorReadLine();

            Thread.Sleep(10);

        }        

        private void OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string strOut = e.Data + "\r\n";

                // Invoke blocks this reader callback until the console's UI thread has printed the
                // line, which keeps lines in order.
                FWDebug.DebugConsole.Invoke((MethodInvoker)delegate
                {
                    FWDebug.Print(strOut);
                });
            }
        }

        private void ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string strOut = e.Data + "\r\n";
                FWDebug.DebugConsole.Invoke((MethodInvoker)delegate
                {
                    FWDebug.PrintErr(strOut);
                });
            }
        }

    }
}
