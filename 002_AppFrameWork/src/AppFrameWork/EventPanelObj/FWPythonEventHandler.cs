/*
 * Runs the script bound to a framework event when the matching On... override is called. Each
 * override passes a fixed event name to ExecutScriptEvent. That method scans the static
 * PythonEventMap, which EventPanel fills, for entries whose trimmed name matches ignoring case. A
 * match either starts python.exe or a bin exe and blocks until it exits, or runs the start step of
 * a visual script. In non-user mode with UserRunMode not TRUE, OnControlChanged instead sends the
 * script to one long-lived cmd.exe held in the static PythonProcess and does not wait. Output and
 * error lines from child processes go to the debug console.
 */
using System.Diagnostics;
using System.IO;
using System;
using System.Windows.Forms;
using AppFrameWork.ControlObjects;

namespace AppFrameWork.EventPanelObj
{
    public class FWPythonEventHandler : FWEventHandler
    {
        /// <summary>
        /// This map is shared by every instance and by EventPanel. While it is null,
        /// ExecutScriptEvent finds nothing and returns.
        /// </summary>
        public static EventList PythonEventMap;
        /// <summary>
        /// A single cmd.exe shared by every instance. When it is null or has exited, the next
        /// LaunchPythonProcess call starts a new one.
        /// </summary>
        static Process PythonProcess = null;
        RunTestObj.RunTestPanel oRunPanel = null;
        public void AttachRunPanel(RunTestObj.RunTestPanel oPanel)
        {
            oRunPanel = oPanel;
        }
        /// <summary>
        /// Carries the event name to DoWork, because the thread start delegate takes no arguments.
        /// </summary>
        string ThreadEventName = "";
        private void DoWork()
        {
            this.ExecutScriptEvent(ThreadEventName);
        }
        /// <summary>
        /// Run the event script on a worker thread and wait for it
        /// </summary>
        /// <param name="EventName"></param>
        public void ExecutScriptEventThread(string EventName)
        {
            // This must be set before Start, since DoWork reads the field on the new thread.
            ThreadEventName = EventName;
            System.Threading.Thread oThread = new System.Threading.Thread(DoWork);
            oThread.Start();
            Console.WriteLine("main thread: Starting worker thread...");

            while (!oThread.IsAlive) ;
            System.Threading.Thread.Sleep(10);

            oThread.Join();


        }



        /// <summary>
        /// Launch one thread process. All the other thread will use this same thread 
        /// </summary>
        /// <param name="strPythonScript"></param>
        /// <param name="Arguments"></param>
        public void LaunchPythonProcess(string strPythonScript, String Arguments)
        {
            try
            {
                Boolean bStart = false;
                // A new shell is started only when none exists or the previous one has exited.
                // Otherwise the command goes to the running shell.
                if (PythonProcess == null)
                {
                    bStart = true;
                }
                if (PythonProcess != null)
                {
                    if (PythonProcess.HasExited)
                    {
                        bStart = true;
                    }
                }
                if (bStart)
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    String strCmdExe = "cmd.exe";
                    processStartInfo.FileName = strCmdExe;
                    processStartInfo.WorkingDirectory = FWAppObj.GetAppScriptPath();
                    processStartInfo.UseShellExecute = false;
                    // Input is redirected because commands are written to it as lines. Output and
                    // error lines arrive asynchronously through the two handlers once the
                    // Begin...ReadLine calls have been made.
                    processStartInfo.RedirectStandardOutput = true;
                    processStartInfo.RedirectStandardError = true;
                    processStartInfo.RedirectStandardInput = true;
                    processStartInfo.CreateNoWindow = true;
                    processStartInfo.Verb = "runas";
                    PythonProcess = Process.Start(processStartInfo);
                    // The handlers are attached before asynchronous reading begins, so every line
                    // reaches the debug console.
                    PythonProcess.OutputDataReceived += PythonProcess_OutputDataReceived;
                    PythonProcess.ErrorDataReceived += PythonProcess_ErrorDataReceived;
                    PythonProcess.BeginErrorReadLine();
                    PythonProcess.BeginOutputReadLine();
                    System.Threading.Thread.Sleep(10);

                }
                // Appends .py unless the name already ends in .py or .pyw, ignoring case. For
                // example, "Ctrl" becomes "Ctrl.py", while "gui.PYW" is left as it is.
                if (!strPythonScript.ToUpper().EndsWith(".PY") && !strPythonScript.ToUpper().EndsWith(".PYW"))
                {
                    strPythonScript = strPythonScript + ".py";
                }
                // Quotes are stripped because the path is wrapped in quotes again on the command
                // line below.
                strPythonScript = strPythonScript.Replace("\"", "");
                // The command is typed into the shell rather than started directly, so this call
                // returns without waiting. For script "Ctrl" with empty Arguments, the shell
                // receives C:\Python27\python.exe "<scripts>\Ctrl.py" followed by a space.
                PythonProcess.StandardInput.WriteLine("C:\\Python27\\python.exe \"" + FWAppObj.GetAppScriptPath() + "\\" + strPythonScript + "\" " + Arguments);
            }
            catch (Exception)
            {
                // Any failure stops the shared cmd process and releases its handle, so the next
                // launch starts a fresh one.
                if (PythonProcess != null)
                {
                    if (!PythonProcess.HasExited)
                    {
                        try { PythonProcess.Kill(); } catch (Exception) { }
                    }
                    PythonProcess.Close();
                    PythonProcess = null;
                }

            }
        }

        private void PythonProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null Data value marks the end of the stream and is ignored. Lines arrive without a
            // terminator, so CRLF is added before printing.
            if (e.Data != null)
            {
                string strTemp = e.Data.ToString() + "\r\n";
                DebugConsole.FWDebug.PrintErr(strTemp);
            }
        }

        private void PythonProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Standard output goes to FWDebug.Print, while standard error above goes to PrintErr.
            if (e.Data != null)
            {
                string strTemp = e.Data.ToString() + "\r\n";
                DebugConsole.FWDebug.Print(strTemp);

            }
        }

        /// <summary>
        /// Run the script mapped to the given event
        /// </summary>
        /// <param name="EventName"></param>
        public void ExecutScriptEvent(string EventName)
        {

            try
            {
                if (PythonEventMap != null)
                {
                    if (PythonEventMap.EventMap != null)
                    {
                        foreach (EventObj ob in PythonEventMap.EventMap)
                        {
                            // The stored name is trimmed and both names are upper-cased, so a
                            // stored " onRunEnded" matches "OnRunEnded". There is no break, so
                            // every matching entry runs in list order unless a return ends the
                            // method first.
                            if (ob.strEventName.Trim().ToUpper() == EventName.ToUpper())
                            {
                                if (ob.ScriptType == "Python")
                                {
                                    // An empty script name means the binding has been cleared. The
                                    // return ends the whole method, so any later matching entries
                                    // are skipped.
                                    if (ob.strScriptName == "")
                                        return;
                                    // OnControlChanged goes to the shared shell and returns
                                    // without waiting only outside user mode with UserRunMode not
                                    // TRUE. Every other case falls through to the blocking path
                                    // below.
                                    if (EventName == "OnControlChanged")
                                    {
                                        if (FWAppObj.AppMode != AppMode.User && !(FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE"))
                                        {
                                            if (!string.IsNullOrEmpty(ob.strScriptName))
                                            {
                                                LaunchPythonProcess(ob.strScriptName, "");
                                                return;
                                            }
                                        }
                                    }
                                    TestImplementation.RunPythonCode oTest = new TestImplementation.RunPythonCode();
                                    oTest.Command = ob.strScriptName;
                                    ProcessStartInfo processStartInfo;
                                    processStartInfo = new ProcessStartInfo();
                                    String strCmdExe = "C:\\Python27\\python.exe";
                                    processStartInfo.FileName = strCmdExe;

                                    // Default target: <scripts>\<name>.py. A command containing a
                                    // slash and ending in .py is passed as a quoted path.
                                    processStartInfo.Arguments = "\"" + FWAppObj.GetAppScriptPath() + "\\" + oTest.Command + ".py\"";
                                    Boolean PythonScript = false;
                                    bool EXE = false;
                                    Boolean RunPython = true;
                                    // Checks for a backslash or a double forward slash. A command
                                    // like that which does not end in .py keeps the default
                                    // argument and is not probed under scripts or bin.
                                    if (oTest.Command.Contains("\\") || oTest.Command.Contains("//"))
                                    {
                                        if (oTest.Command.ToUpper().EndsWith(".PY"))
                                        {
                                            processStartInfo.Arguments = "\"" + oTest.Command + "\"";
                                            PythonScript = true;
                                        }
                                    }
                                    else
                                    {
                                        // Bare names are looked for under <app>\scripts and
                                        // <app>\bin. These paths use GetAppPath, while the default
                                        // argument uses GetAppScriptPath.
                                        if (File.Exists(FWAppObj.GetAppPath() + "\\scripts\\" + oTest.Command + ".py"))
                                        {
                                            PythonScript = true;
                                        }
                                        if (File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + oTest.Command + ".exe"))
                                        {
                                            EXE = true;
                                        }
                                    }
                                    // In user mode with both files present, the user is asked, and
                                    // answering No runs the exe. In user mode with only the .py,
                                    // Python runs. Every other case, including all non-user modes,
                                    // starts with RunPython false.
                                    if (FWAppObj.AppMode == AppMode.User
                                        && PythonScript && EXE)
                                    {
                                        RunPython = true;
                                        if (FWAppObj.ShowMessage("Both exe and Python script file with same name exist. Would you like to run tests with python script file?",
                                            "File Conflict", "YesNo") == "No")
                                        {
                                            RunPython = false;
                                        }
                                    }
                                    else if (FWAppObj.AppMode == AppMode.User && PythonScript && !EXE)
                                    {
                                        RunPython = true;
                                    }
                                    else
                                    {
                                        //module can be in source and exe mode, so here is try to find either source mode or exe mode
                                        RunPython = false;
                                    }
                                    // UserRunMode TRUE switches to Python when there is no bin exe
                                    // and a .py was found. For example, in non-user mode with only
                                    // scripts\X.py present, RunPython becomes true.
                                    if (FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE")
                                    {
                                        if (!File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + oTest.Command + ".exe"))
                                        {
                                            if (PythonScript || File.Exists(FWAppObj.GetAppPath() + "\\scripts\\" + oTest.Command + ".py"))
                                            {
                                                RunPython = true;
                                            }
                                        }
                                    }
                                    // The exe route is used only when Python was not chosen and
                                    // the mode is User or UserRunMode is TRUE. An error is shown
                                    // and the method returns only when the exe is missing and no
                                    // .py was found either.
                                    if (RunPython == false && (FWAppObj.AppMode == AppMode.User ||
                                        FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE"))
                                    {
                                        strCmdExe = FWAppObj.GetAppPath() + "\\bin\\" + oTest.Command + ".exe";
                                        processStartInfo.FileName = strCmdExe;
                                        processStartInfo.Arguments = "";
                                        if (!File.Exists(strCmdExe))
                                        {
                                            if (PythonScript == false)
                                            {
                                                FWAppObj.ShowMessage("Error: " + strCmdExe + " file not found!", "File not found", "OK");
                                                return;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // This branch covers every other case, such as non-user
                                        // mode without UserRunMode. It runs python.exe on the path
                                        // in Arguments, and first checks that the file exists once
                                        // the quotes are stripped. For a command of "Setup", the
                                        // checked file is <scripts>\Setup.py.
                                        if (!File.Exists(processStartInfo.Arguments.Replace("\"", "")))
                                        {
                                            FWAppObj.ShowMessage("Error: " + processStartInfo.Arguments + " file not found!", "File not found", "OK");
                                            return;
                                        }
                                    }

                                    processStartInfo.UseShellExecute = false;
                                    processStartInfo.RedirectStandardOutput = true;
                                    processStartInfo.RedirectStandardError = true;
                                    processStartInfo.CreateNoWindow = true;
                                    processStartInfo.Verb = "runas";
                                    Process p = Process.Start(processStartInfo);
                                    p.OutputDataReceived += PythonProcess_OutputDataReceived;
                                    p.ErrorDataReceived += PythonProcess_ErrorDataReceived;
                                    p.BeginErrorReadLine();
                                    p.BeginOutputReadLine();
                                    System.Threading.Thread.Sleep(100);

                                    // Polls every 500 ms until the child exits. This blocks the
                                    // calling thread, which is the UI thread when the call comes
                                    // through OnControlChanged's Invoke.
                                    while (true)
                                    {
                                        if (p.HasExited)
                                            break;
                                        System.Threading.Thread.Sleep(500);
                                    }


                                    //-1 = error executing module
                                    //2 = user cancelled
                                    System.Threading.Thread.Sleep(10);
                                    // Any exit code other than -1 or 2 counts as success and goes
                                    // on to RunTest. The error message names strCmdExe, which is
                                    // python.exe unless the exe route was taken.
                                    if (p.ExitCode == -1)
                                    {
                                        throw new AppFrameworkException("Error excuting Module: " + strCmdExe);
                                    }
                                    if (p.ExitCode == 2)
                                    {
                                        throw new AppFrameworkUserStopException("User has cancelled the test.");
                                    }
                                    System.Threading.Thread.Sleep(10);
                                    // Runs only after the child process has exited, with Command
                                    // set to the script name.
                                    oTest.RunTest();
                                }
                                else
                                {
                                    if (ob.strScriptName == "")
                                        return;
                                    // A visual script is loaded from
                                    // <app>\visualscripts\<name>.xml. Only the first usrStepStart
                                    // step found in the "&_Main_&" routine is run, and then the
                                    // script object is disposed.
                                    String strScriptPath = FWAppObj.GetAppPath() + "\\visualscripts\\" + ob.strScriptName + ".xml";
                                    RunScript.Main oMain = new RunScript.Main(strScriptPath, "");
                                    foreach (var chapter in oMain.StateOperation.dictOverallRoutine["&_Main_&"])
                                    {
                                        if (chapter.Value.GetType() == typeof(RunScript.usrStepStart))
                                        {
                                            ((RunScript.usrStepStart)chapter.Value).Run();
                                            break;
                                        }
                                    }
                                    oMain.Dispose();
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }
        /// <summary>
        /// Each override forwards a fixed event name. The tag and group arguments are not passed to
        /// the script.
        /// </summary>
        public override void OnAppStarted()
        {
            ExecutScriptEvent("OnAppStarted");
        }
        public override void OnAppEnded()
        {
            ExecutScriptEvent("OnAppEnded");
        }
        public override void OnRunStarted()
        {
            ExecutScriptEvent("OnRunStarted");
        }
        public override void OnTestStarted(string strTestTage)
        {
            ExecutScriptEvent("OnTestStarted");
        }
        public override void OnUserStopped()
        {
            ExecutScriptEvent("OnUserStopped");
        }


        public override void OnTestConditionChanged()
        {
            ExecutScriptEvent("OnTestConditionChanged");
        }
        public override void OnRunEnded()
        {
            ExecutScriptEvent("OnRunEnded");
        }

        public override void OnTestEnded(string strTestTag)
        {
            ExecutScriptEvent("OnTestEnded");
        }
        public override void OnTestGroupChanged(string strTestGroup)
        {
            // The group name is stored as the property CurrentTestGroup before the script runs.
            FWAppObj.SetProperty("CurrentTestGroup", strTestGroup);
            ExecutScriptEvent("OnTestGroupChanged");
        }
        /// <summary>
        /// Only if object RaiseControlChanged == true then script will run
        /// </summary>
        /// <param name="strControlName"></param>
        public override void OnControlChanged(string strControlName)
        {
            // Only controls that implement IFWControls and have RaiseControlChangedEvent set
            // trigger a script. Invoke runs it on the control's UI thread and blocks until it
            // finishes. Any exception, including the exit-code exceptions, is swallowed here.
            try
            {
                IFWControls oContol = FWAppObj.GetFWControl(strControlName) as IFWControls;
                if (oContol != null)
                {
                    if (oContol.RaiseControlChangedEvent)
                    {
                        // The control name is stored as the property CurrentControl before the
                        // script runs.
                        FWAppObj.SetProperty("CurrentControl", strControlName);
                        ((Control)oContol).Invoke(new MethodInvoker(delegate
                        {
                            ExecutScriptEvent("OnControlChanged");
                        }));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
