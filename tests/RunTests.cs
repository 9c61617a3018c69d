using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.RunTestObj;
using AppFrameWork.TestListObj;
using RunScript;
using Xunit;

namespace Tests
{
    /// <summary>The RUN panel of Framework Test Solution, started by its Run Tests handler.</summary>
    public class RunTests
    {
        /// <summary>A Standard Measurement (or the given module's) test whose step, saved as its dialog saves it, uses the given instruments; fields are further script field/value pairs.</summary>
        private static TestNode MeasurementTest(string name, string tag, string scopeId, string bertId, string module = "StandardMeasurementStepModule", params object[] fields)
        {
            // The step type is the one the loaded module registered (FenvoDex.dll is loaded from the module folder).
            Type type = FWAppObj.lCustomStepModule.Single(t => t.Name == module);
            object step = Activator.CreateInstance(type);
            Action<object, string, object> set = (o, field, value) => o.GetType().GetField(field).SetValue(o, value);
            set(step, "ScriptName", tag);
            set(step, "TestTag", tag);
            object script = type.GetField("ModuleScript").GetValue(step);
            set(script, "TestTag", tag);
            set(script, "ScopeID", scopeId);
            set(script, "Channels", "CH1");
            set(script, "AcquireWaveform", false); // no waveform acquisition unless the fields ask for it
            set(script, "UseBERT", bertId != "");
            set(script, "BERTID", bertId);
            for (int i = 0; i < fields.Length; i += 2)
                set(script, (string)fields[i], fields[i + 1]);
            // Its ReadMeasurementAction is a visual script that sets MeasValue, as the step's own scripts do.
            object containers = script.GetType().GetField("ScriptContainers").GetValue(script);
            var userScripts = (System.Collections.IList)containers.GetType().GetField("UserScripts").GetValue(containers);
            object read = Activator.CreateInstance(userScripts.GetType().GetGenericArguments()[0]);
            set(read, "ScriptEvent", "ReadMeasurementAction");
            set(read, "ScriptType", "Visual");
            set(read, "ScriptName", "ReadMeasValue");
            userScripts.Add(read);
            type.GetMethod("SaveStep").Invoke(step, null);
            return new TestNode { TestNodeName = name, Tag = tag, GroupTag = "RX", TestType = TestType.Module, CustomModuleName = module, RunCommad = tag, ComplianceLimit = new ComplianceLimit { LimitType = LimitType.Range, LowerLimit = "0", UpperLimit = "1", Unit = "V" }, TestSelected = true };
        }

        /// <summary>The visual script ReadMeasValue the steps' ReadMeasurementAction runs: MeasValue = 0.42.</summary>
        private static void SaveReadMeasValue()
        {
            Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\visualscripts");
            StateInfo setMeasValue = RunScriptTests.Step(1, "COMMON_FUNCTION", "FWAppObj.SetVar", "2");
            setMeasValue.lstParam = new List<ParamInfo>
            {
                new ParamInfo { ParamName = "strName", ParamValue = "MeasValue", ParamType = "USERINPUT", ParamValueType = "System.String" },
                new ParamInfo { ParamName = "strValue", ParamValue = "0.42", ParamType = "USERINPUT", ParamValueType = "System.String" },
            };
            RunScriptTests.SaveScript(FWAppObj.GetAppPath() + "\\visualscripts\\ReadMeasValue.xml", null,
                new List<StateInfo> { RunScriptTests.Step(0, "START", "", "1"), setMeasValue, RunScriptTests.Step(2, "STOP", "", "") });
        }

        [Fact]
        public void RunTestsRunsTwoMeasurementsOnSimulatedInstrumentsAndUsesOneTrialRun()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            var form = new HostApplication.HostApplication();
            try
            {
                Host host = HostTests.LoadApplication(form, "Framework Test Solution");
                AppLicense license = host.LicenseManager.AppLicenseList.Single(l => l.AppLicenseName == "Framework Test Solution");
                int trialsLeft = license.NumberOfTrialsLeft;

                SaveReadMeasValue();
                FWAppObj.SetProperty("ScopeLib", "DummyScope");
                FWAppObj.SetProperty("ScopeEquipmentAddress", "");
                FWAppObj.SetProperty("BERTLib", "DummyBertScope");
                FWAppObj.SetProperty("BERTEquipmentAddress", "");
                TestNode group = new TestNode { TestNodeName = "Receiver", Tag = "RX", IsGroup = true, ListTreeNode = new List<TestNode>
                {
                    MeasurementTest("Eye on scope", "EYE", "Scope", ""),
                    MeasurementTest("Eye with BERT pattern", "EYEBERT", "Scope", "BERT"),
                } };
                var selection = host.ModuleManager.ActiveModule.Panels.OfType<StdPanelTestSelection>().Single();
                FWAppObj.TestTree = new TestTree { Node = group };
                selection.SavePanel();
                ResultReport.AllResults.listResults?.Clear();

                var run = host.ModuleManager.ActiveModule.Panels.OfType<RunTestPanel>().Single();
                HostTests.ClickRunTests(run);
                HostTests.Pump(() => shown.Contains("Tests completed") && !run.IsBusy());

                Assert.Equal(new[] { "EYE:0.42:Pass", "EYEBERT:0.42:Pass" }, ResultReport.AllResults.listResults.Select(r => r.TestTag + ":" + r.Value + ":" + r.Result).ToArray());
                Assert.Equal(trialsLeft - 1, license.NumberOfTrialsLeft);
            }
            finally
            {
                closer.Dispose();
                form.Close();
                FWAppObj.FWHost = previous;
            }
        }

        [Fact]
        public void SigTestStepReportsTheDataRateOfTheScopesWaveform()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            // The stand-in where the step looks for SigTest "Tests": under the working folder for its
            // File.Exists check (path stand-in), and at the root, where Mono's shell start runs it.
            string[] places = { "C:\\Program Files (x86)\\SigTest Tests", "/Program Files (x86)/SigTest Tests" };
            foreach (string place in places)
            {
                Directory.CreateDirectory(place);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SigTest.exe"), place + "/SigTest.exe", true);
            }
            // DummyScope's saved waveform, C:\Temp\a.txt: random bits at 2.5 Gb/s (400 ps), 10 samples a bit, two-sample edges.
            var rows = new List<string>();
            var random = new Random(7);
            for (int ui = 0, bit = 0, next; ui < 2000; ui++, bit = next)
            {
                next = random.Next(2);
                for (int s = 0; s < 10; s++)
                    rows.Add(FormattableString.Invariant($"{ui * 400e-12 + s * 40e-12:R},{(next != bit && s < 2 ? bit - 0.5 + (next - bit) * (s + 0.5) / 2 : next - 0.5):R}"));
            }
            Directory.CreateDirectory("C:\\Temp");
            File.WriteAllLines("C:\\Temp\\a.txt", rows);
            File.WriteAllText("C:\\Temp\\Template.dat", "[common]\n");
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            var form = new HostApplication.HostApplication();
            try
            {
                Host host = HostTests.LoadApplication(form, "Framework Test Solution");
                SaveReadMeasValue();
                FWAppObj.SetProperty("ScopeLib", "DummyScope");
                FWAppObj.SetProperty("ScopeEquipmentAddress", "");
                TestNode test = MeasurementTest("SigTest on scope", "SIG", "Scope", "", "SigTestMeasurementStepModule",
                    "AcquireWaveform", true, "SigTestVersion", "Tests", "SigTestTemplate", "C:\\Temp\\Template.dat");
                test.IsConditional = false; // as the test dialog saves it with no condition tied
                FWAppObj.TestTree = new TestTree { Node = new TestNode { TestNodeName = "Receiver", Tag = "RX", IsGroup = true, ListTreeNode = new List<TestNode> { test } } };
                host.ModuleManager.ActiveModule.Panels.OfType<StdPanelTestSelection>().Single().SavePanel();
                ResultReport.AllResults.listResults?.Clear();

                var run = host.ModuleManager.ActiveModule.Panels.OfType<RunTestPanel>().Single();
                HostTests.ClickRunTests(run);
                HostTests.Pump(() => shown.Contains("Tests completed") && !run.IsBusy());

                ResultItem rate = ResultReport.GetResultContainerByTag("SIG").listResultItem.Single(i => i.Description == "Average Data Rate");
                Assert.Equal(2.5, double.Parse(rate.Value), 6);
            }
            finally
            {
                closer.Dispose();
                form.Close();
                FWAppObj.FWHost = previous;
                Directory.Delete(places[1], true);
            }
        }

        [Fact]
        public void RunTestsRunsPythonTestsOnPython3WithTheirParameters()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            // The link the README gives, in the working folder: C:\Python27\python.exe is Debian's python3.
            Directory.CreateDirectory(@"C:\Python27");
            System.Diagnostics.Process.Start("ln", "-sfn /usr/bin/python3 C:/Python27/python.exe").WaitForExit();
            string written = Path.Combine(Path.GetTempPath(), "python-test-" + Guid.NewGuid().ToString("N") + ".txt");
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            var form = new HostApplication.HostApplication();
            try
            {
                Host host = HostTests.LoadApplication(form, "Framework Test Solution");
                Directory.CreateDirectory(FWAppObj.GetAppScriptPath());
                File.WriteAllText(FWAppObj.GetAppScriptPath() + "\\Multiply.py",
                    "import sys\nwith open(sys.argv[1], 'a') as f:\n    print(f'{sys.argv[2]}*{sys.argv[3]}={int(sys.argv[2]) * int(sys.argv[3])}', file=f)\n");
                Func<string, string, TestNode> python = (tag, param) => new TestNode { TestNodeName = tag, Tag = tag, GroupTag = "PY", TestType = TestType.Python, RunCommad = "Multiply", TestParam = written + " " + param, ComplianceLimit = new ComplianceLimit { LimitType = LimitType.TrueFalse }, TestSelected = true };
                FWAppObj.TestTree = new TestTree { Node = new TestNode { TestNodeName = "Python", Tag = "PY", IsGroup = true, ListTreeNode = new List<TestNode> { python("SIX", "2 3"), python("TWENTY", "4 5") } } };
                host.ModuleManager.ActiveModule.Panels.OfType<StdPanelTestSelection>().Single().SavePanel();

                var run = host.ModuleManager.ActiveModule.Panels.OfType<RunTestPanel>().Single();
                HostTests.ClickRunTests(run);
                HostTests.Pump(() => shown.Contains("Tests completed") && !run.IsBusy());

                // Each test's script ran with its parameters, the second after the first.
                Assert.Equal(new[] { "2*3=6", "4*5=20" }, File.ReadAllLines(written));
            }
            finally
            {
                closer.Dispose();
                form.Close();
                FWAppObj.FWHost = previous;
                File.Delete(written);
            }
        }

        [Fact]
        public void RunTestsWithNothingTickedUsesNoTrialRun()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            var form = new HostApplication.HostApplication();
            try
            {
                Host host = HostTests.LoadApplication(form, "Framework Test Solution");
                AppLicense license = host.LicenseManager.AppLicenseList.Single(l => l.AppLicenseName == "Framework Test Solution");
                int trialsLeft = license.NumberOfTrialsLeft;
                TestNode test = new TestNode { TestNodeName = "Eye on scope", Tag = "EYE", GroupTag = "RX", TestSelected = false };
                FWAppObj.TestTree = new TestTree { Node = new TestNode { TestNodeName = "Receiver", Tag = "RX", IsGroup = true, ListTreeNode = new List<TestNode> { test } },
                    AppName = FWAppObj.GetAppName(), AppLicenseName = FWAppObj.GetAppLicenseName() };

                var run = host.ModuleManager.ActiveModule.Panels.OfType<RunTestPanel>().Single();
                HostTests.ClickRunTests(run);
                HostTests.Pump(() => shown.Contains("Run Test") && !run.IsBusy());

                Assert.Equal(trialsLeft, license.NumberOfTrialsLeft);
            }
            finally
            {
                closer.Dispose();
                form.Close();
                FWAppObj.FWHost = previous;
            }
        }
    }
}
