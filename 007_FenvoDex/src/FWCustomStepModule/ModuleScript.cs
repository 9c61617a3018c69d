using System;
using System.Diagnostics;
using System.IO;
using AppFrameWork;

namespace FenvoDex.FWCustomStepModule
{
    public partial class ModuleScript
    {
        /// <summary>
        /// Runs the script ScriptName by ScriptType and waits for it: "Python" runs the script
        /// file (named as DlgEditScript names it) with the Python interpreter; "Visual" runs the
        /// visual script &lt;AppPath&gt;\visualscripts\&lt;ScriptName&gt;.xml from its start step.
        /// </summary>
        public void RunScript()
        {
            if (ScriptName == null || ScriptName == "")
            {
                return;
            }
            if (ScriptType == "Python")
            {
                string strScriptFilePath = FWAppObj.GetAppScriptPath() + "\\" + ScriptName;
                if (ScriptName.Contains("\\") || ScriptName.Contains("/"))
                {
                    strScriptFilePath = ScriptName;
                }
                if (!strScriptFilePath.ToUpper().EndsWith(".PY") && !strScriptFilePath.ToUpper().EndsWith(".PYW"))
                {
                    strScriptFilePath = strScriptFilePath + ".py";
                }
                if (!File.Exists(strScriptFilePath))
                {
                    throw new AppFrameworkException(strScriptFilePath + " is not found.");
                }
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = @"C:\Python27\python.exe";
                start.Arguments = "\"" + strScriptFilePath + "\"";
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                start.CreateNoWindow = true;
                Process p = Process.Start(start);
                p.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
                p.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
                if (p.ExitCode == 2)
                {
                    throw new AppFrameworkUserStopException("User has cancelled the test.");
                }
                if (p.ExitCode == -1 || p.ExitCode == 255)
                {
                    throw new AppFrameworkException(ScriptName + " exit with error.");
                }
            }
            else if (ScriptType == "Visual")
            {
                string strVisualScriptFile = FWAppObj.GetAppPath() + "\\visualscripts\\" + ScriptName + ".xml";
                global::RunScript.Main d = new global::RunScript.Main(strVisualScriptFile, "");
                foreach (var routine in d.StateOperation.dictOverallRoutine["&_Main_&"])
                {
                    if (routine.Value.GetType() == typeof(global::RunScript.usrStepStart))
                    {
                        ((global::RunScript.usrStepStart)(routine.Value)).Run();
                        break;
                    }
                }
                d.Dispose();
            }
        }
    }
}
