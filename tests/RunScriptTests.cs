using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using AppFrameWork;
using RunScript;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs a visual script the way RunTestPanel runs a visual test: the script is loaded from
    /// visualscripts with new Main(path, ""), then the Start step of "&amp;_Main_&amp;" is run.
    /// </summary>
    public class RunScriptTests
    {
        private const string MAIN = "&_Main_&";

        internal static StateInfo Step(int no, string type, string command, string stateOut, string stateOutFalse = "")
        {
            return new StateInfo { StateName = no.ToString(), IOType = type, CommandName = command, StateOut = stateOut, StateOut_False = stateOutFalse, Location = new Point(20, 10 + 70 * no) };
        }

        private static StateInfo Variable(string name, string value)
        {
            return new StateInfo { IOType = "VARIABLE", lstParam = new List<ParamInfo> { new ParamInfo { ParamName = name, ParamValueType = "DOUBLE", ParamValue = value } } };
        }

        internal static void SaveScript(string path, List<StateInfo> vars, List<StateInfo> steps, List<StateInfo> subroutine = null)
        {
            List<Entry> entries = new List<Entry>();
            if (vars != null) entries.Add(new Entry("VAR", "Variables", vars));
            entries.Add(new Entry("MAIN", MAIN, steps));
            if (subroutine != null) entries.Add(new Entry("SUBROUTINE", "RunScriptTestSub", subroutine));
            using (StreamWriter writer = new StreamWriter(path))
            {
                new XmlSerializer(typeof(List<Entry>)).Serialize(writer, entries);
            }
        }

        [Fact]
        public void VisualScriptRunsHeadless()
        {
            string dir = FWAppObj.GetAppPath() + "\\visualscripts\\";
            Directory.CreateDirectory(dir);
            // The loop step runs this script as its body, then checks its condition.
            SaveScript(dir + "RunScriptTestBody.xml", null, new List<StateInfo> { Step(0, "START", "", "1"), Step(1, "STOP", "", "") });
            string script = dir + "RunScriptTest.xml";
            // Count counts up to 3 through the condition's TRUE branch; Total adds Count * 2 each pass.
            SaveScript(script,
                new List<StateInfo> { Variable("Count", "0"), Variable("Total", "0") },
                new List<StateInfo>
                {
                    Step(0, "START", "", "1"),
                    Step(1, "OPERATION", "%Count%=%Count%+1;%Total%=%Total%+%Count%*2", "2"),
                    Step(2, "CONDITION", "%Count% < 3", "1", "3"),
                    Step(3, "LOOP", "RunScriptTestBody(SPLITTINGTHESTRINGFORCONDITION)%Count% >= 3", "4"),
                    Step(4, "STOP", "", ""),
                },
                // A saved subroutine: loading the script builds its window in UNPACK mode.
                new List<StateInfo> { Step(0, "START", "", "1"), Step(1, "STOP", "", "") });

            string count = null, total = null;
            object next = "not run";
            Exception error = null;
            Thread run = new Thread(() =>
            {
                try
                {
                    Main d = new Main(script, "");
                    foreach (KeyValuePair<string, object> routine in d.StateOperation.dictOverallRoutine[MAIN])
                    {
                        if (routine.Value.GetType() == typeof(usrStepStart))
                        {
                            ((usrStepStart)routine.Value).Run();
                            break;
                        }
                    }
                    count = d.StateOperation.dictOverallVars[MAIN]["Count"].VarValue;
                    total = d.StateOperation.dictOverallVars[MAIN]["Total"].VarValue;
                    next = d.StateOperation.NextToExecute;
                    d.Dispose();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            run.IsBackground = true;
            run.SetApartmentState(ApartmentState.STA);
            run.Start();

            Assert.True(run.Join(120000), "the script did not finish (a message box may be waiting)");
            Assert.Null(error);
            Assert.Equal("3", count);
            Assert.Equal("12", total);
            // Only the Stop step clears NextToExecute: the run went through the loop to the end.
            Assert.Null(next);
        }

        [Fact]
        public void VariableFileIsReadThroughItsSharedRoot()
        {
            string file = Path.Combine(Path.GetTempPath(), "appvar-" + Guid.NewGuid().ToString("N") + ".xml");
            string other = file + ".2.xml";
            File.WriteAllText(file, "<VAR><Gain Value=\"3\" /></VAR>");
            File.WriteAllText(other, "<VAR><Gain Value=\"5\" /></VAR>");
            try
            {
                Type appVar = typeof(Main).Assembly.GetType("RunScript.XmlDocument.AppVAR");
                appVar.GetProperty("XMLFile").SetValue(null, file);
                CXMLChild root = (CXMLChild)appVar.GetMethod("GetInstance").Invoke(null, null);
                Assert.Equal("3", root.get_Childs("Gain", 0).get_Attributes("Value"));
                // Another file set later is the one read.
                appVar.GetProperty("XMLFile").SetValue(null, other);
                root = (CXMLChild)appVar.GetMethod("GetInstance").Invoke(null, null);
                Assert.Equal("5", root.get_Childs("Gain", 0).get_Attributes("Value"));
            }
            finally
            {
                File.Delete(file);
                File.Delete(other);
            }
        }
    }
}
