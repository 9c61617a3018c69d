using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.TestListObj;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rx Test Solution's calibration and margin tests run from the RUN panel on the simulated
    /// BERT and scope, with a project configuration written with the program's own types.
    /// </summary>
    public class RxRunTests
    {
        private static object New(Assembly asm, string type, Dictionary<string, object> values)
        {
            object o = Activator.CreateInstance(asm.GetType(type));
            foreach (var kv in values)
            {
                FieldInfo f = o.GetType().GetField(kv.Key);
                if (f != null)
                    f.SetValue(o, kv.Value);
                else
                    o.GetType().GetProperty(kv.Key).SetValue(o, kv.Value);
            }
            return o;
        }

        // The next setting the RUN loop's calibration asks for after the given (result, setting) points.
        private static double NextSetting(string method, double target, double[] results, double[] settings)
        {
            Assembly ixra = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "IxraTra.dll"));
            object cal = New(ixra, "IxraTra.TestImplementation.StandardCalibration", new Dictionary<string, object>
                { ["SearchMethod"] = method, ["TargetValue"] = target, ["PIDGain"] = 1.0 });
            foreach (string f in new[] { "LinearRegressX", "listModResults", "LinearRegressY", "listModSettings" })
                ((List<double>)cal.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(cal))
                    .AddRange(f.Contains("Result") || f.EndsWith("X") ? results : settings);
            double error = (double)cal.GetType().GetMethod("GetError").Invoke(cal, new object[] { results.Last() });
            return (double)cal.GetType().GetMethod("GetNextSetting").Invoke(cal, new object[] { target, error });
        }

        [Fact]
        public void BinarySearchCalibrationLowersTheSettingWhenTheResultIsAboveTarget()
        {
            // Setting 5 measured 2 against target 1: one PIDGain step down, not up to 6.
            Assert.Equal(4.0, NextSetting("BINARYTREE_SEARCH", 1, new[] { 2.0 }, new[] { 5.0 }));
        }

        [Fact]
        public void DbGainCalibrationAimsAtTheTargetGain()
        {
            // Results equal settings: a 20 dB target is a gain of 10, reached at setting 10 (20 dB).
            Assert.Equal(20.0, NextSetting("DBGAIN", 20, new[] { 1.0, 2.0, 3.0 }, new[] { 1.0, 2.0, 3.0 }), 6);
        }

        [Fact]
        public void RunPanelCalibratesAndMarginTestsOnTheSimulatedInstruments()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            var shown = new List<string>();
            var closer = new System.Windows.Forms.Timer { Interval = 300 };
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // The message box keeps its text in a private field.
                    shown.Add(f.Text + ": " + string.Join(" ", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f))));
                    f.Close();
                }
            };
            closer.Start();
            var form = new HostApplication.HostApplication();
            try
            {
                form.Show();
                Host host = FWAppObj.FWHost;
                ListBox list = null;
                HostTests.Pump(() => (list = form.Controls.Find("lstModules", true).FirstOrDefault() as ListBox) != null);

                // The project: a group with a calibration (CalMethod reads the settings of tag ISI)
                // and a margin test, and the calibration settings the CALIBRATION panel loads.
                // Rx's own folder, which the program gives Rx when it is loaded without a project.
                FWAppObj.SetAppPath(@"C:\BRIVATRA\Rx Test Solution");
                string config = FWAppObj.GetAppConfigPath();
                Directory.CreateDirectory(config);
                var root = new TestNode { GroupName = "ROOT", TestNodeName = "Rx", Tag = "RX", IsGroup = true, ListTreeNode = new List<TestNode>() };
                root.ListTreeNode.Add(new TestNode { TestNodeName = "ISI Cal", Tag = "ISI", GroupTag = "RX", RunCommad = "CalMethod", IsConditional = false, ComplianceLimit = new ComplianceLimit { LimitType = LimitType.TrueFalse } });
                root.ListTreeNode.Add(new TestNode { TestNodeName = "Sj Margin", Tag = "MARG", GroupTag = "RX", RunCommad = "StandardMarginTest", IsConditional = false, ComplianceLimit = new ComplianceLimit { LimitType = LimitType.TrueFalse } });
                new XmlEncription().Serialize(new TestTree { Node = root, AppName = "Rx Test Solution", AppLicenseName = "Rx Test Solution" }, config + "\\TestTree.xml");
                Assembly ixra = Assembly.LoadFrom(host.ModuleManager.Modules.Single(m => m.AppDisplayName == "Rx Test Solution").ModulePath);
                object defaults = New(ixra, "IxraTra.AppPanel.CalConfigDefault", new Dictionary<string, object>
                {
                    ["DefaultCalInput"] = "1", ["DefaultControlGain"] = "1", ["DefaultTargetValue"] = "0.05",
                    ["DefaultMinLimit"] = "-0.1", ["DefaultMaxLimit"] = "0.1", ["CalMethod"] = "LINEAR",
                });
                object cal = New(ixra, "IxraTra.AppPanel.CalSettingContainer", new Dictionary<string, object>());
                ((IList)cal.GetType().GetField("listCalConfiguration").GetValue(cal)).Add(New(ixra, "IxraTra.AppPanel.CalConfiguration",
                    new Dictionary<string, object> { ["TestTag"] = "ISI", ["TestName"] = "ISI Cal", ["CalDefaultConfig"] = defaults }));
                new XmlEncription().Serialize(cal, config + "\\CalSettings.xml");
                // The properties saved last hold "Use Default Value" and an older limit.
                File.WriteAllLines(FWAppObj.GetAppAppDataPath() + "\\PropertyFile.ini",
                    new[] { "DefaultCalValue,True,CONTROL,False,,,,", "ISI_MaxLimit,0.5,CONTROL,False,,,," });

                list.SelectedItem = "Rx Test Solution";
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
                HostTests.Pump(() => host.ModuleManager.ActiveModule?.AppDisplayName == "Rx Test Solution");
                // With "Use Default Value" the project's default wins over the saved limit.
                Assert.Equal("0.1", FWAppObj.GetProperty("ISI_MaxLimit"));
                // The equipment table's choices: the sink's BERT, CalMethod's BertScope and the scope.
                foreach (var id in new[] { "BERT", "BertScope", "Scope" })
                {
                    FWAppObj.SetProperty(id + "Lib", id == "Scope" ? "DummyScope" : "DummyBertScope");
                    FWAppObj.SetProperty(id + "EquipmentAddress", "");
                }
                ResultReport.AllResults.listResults?.Clear();

                var select = host.ModuleManager.ActiveModule.Panels.OfType<StdPanelTestSelection>().Single();
                select.Controls.Find("TestListTreeView", true).OfType<TreeView>().Single().Nodes[0].Checked = true;
                var run = host.ModuleManager.ActiveModule.Panels.OfType<AppFrameWork.RunTestObj.RunTestPanel>().Single();
                HostTests.ClickRunTests(run);
                // The run ends on the run thread, which then hands its last steps to this one.
                HostTests.Pump(() => shown.Any(m => m.StartsWith("Tests completed")));
                DateTime settle = DateTime.Now.AddSeconds(5);
                HostTests.Pump(() => DateTime.Now > settle);
                Assert.DoesNotContain(shown, m => m.StartsWith("Run Test") || m.StartsWith("Cal Error"));

                // The calibration found its setting within the limits: the BERT setting read back
                // and the scope's measurement are the result row's values.
                ResultsContainer calibration = ResultReport.GetResultContainerByTag("ISI");
                Assert.Equal(ResultValue.Pass, calibration.Result);
                Assert.Equal("1", calibration.listResultItem.Single(i => i.Description == "ISI Settings").Value);
                Assert.Equal("0", calibration.listResultItem.Single(i => i.Description == "Measured Value").Value);

                // The base margin test applies no stress, so its search stops at once and ends in
                // the code's own "Margin not Found": failed, with its table written.
                ResultsContainer margin = ResultReport.GetResultContainerByTag("MARG");
                Assert.Equal(ResultValue.Fail, margin.Result);
                string table = margin.listResultItem.Single(i => i.ItemType == ReportItemType.Data).Value;
                Assert.Contains("Results, FAIL", File.ReadAllText(FWAppObj.GetAppReportPath() + table));

                // The REPORT panel lists both; deleting the calibration's row also deletes its plot
                // and its value in the calibration file.
                string plot = FWAppObj.GetAppReportPath() + "\\Image\\" + calibration.listResultItem.Single(i => i.ItemType == ReportItemType.Image).Value;
                string calFile = FWAppObj.GetAppAppDataPath() + "\\Calibration\\DummyBertScope\\Calibration.cal";
                Assert.True(File.Exists(plot));
                Assert.Contains("=1", File.ReadAllText(calFile));
                var report = host.ModuleManager.ActiveModule.Panels.OfType<ReportModulePanel>().Single();
                report.UpdateResultList();
                ListView rows = report.Controls.Find("listViewReport", true).OfType<ListView>().Single();
                Assert.Equal(new[] { "ISI Cal", "Sj Margin" }, rows.Items.Cast<ListViewItem>().Select(r => r.SubItems[1].Text));
                rows.Items[0].Selected = true;
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(report.Controls.Find("btnDelete", true).Single(), new object[] { EventArgs.Empty });
                Assert.Null(ResultReport.GetResultContainerByTag("ISI"));
                Assert.False(File.Exists(plot));
                Assert.DoesNotContain("=1", File.ReadAllText(calFile));
            }
            finally
            {
                closer.Dispose();
                form.Close();
                FWAppObj.FWHost = previous;
            }
        }

        // Rx Test Solution loaded and initialised by a new host, in a fresh working folder, with
        // the given properties; the test-method DLL's type, with FenvoDex (its base classes) first.
        private static Type StartRx(string work, Dictionary<string, string> properties, string type)
        {
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;
            FWAppObj.SetAppPath(@"C:\BRIVATRA\Rx Test Solution");
            Directory.CreateDirectory(FWAppObj.GetAppConfigPath());
            string dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestMethodDll", "PCIECEM6RxTestPlugin.dll");
            Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\TestMethodDll");
            File.Copy(dll, FWAppObj.GetAppPath() + "\\TestMethodDll\\PCIECEM6RxTestPlugin.dll");
            Host host = new Host();
            FWAppObj.FWHost = host;
            Assert.True(host.ModuleManager.Initialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules")));
            Assert.True(host.ModuleManager.LoadModule("Rx Test Solution"));
            host.ModuleManager.ActiveModule.ProjectInfo = new AppFrameWork.ProjectInfo.ProjectInfoContainer { AppName = "Rx Test Solution", BaseAppName = "Rx Test Solution", Path = "", ProjectName = "" };
            Assert.True(host.ModuleManager.ActiveModule.Initiaize(host));
            foreach (var p in properties)
                FWAppObj.SetProperty(p.Key, p.Value);
            // The equipment libraries, registered as the program's start registers them.
            if (!AppFrameWork.TestEquipmentObj.Equipment.EquipmentDictionary.ContainsKey("DummyBertScope"))
                AppFrameWork.TestEquipmentObj.Equipment.Initialize();
            Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "FenvoDex.dll"));
            return Assembly.LoadFrom(dll).GetType(type);
        }

        [Fact]
        public void ParallelSeasimProcessingReportsAFailureInsteadOfKeepingTheEyeValues()
        {
            // A project with no DM limit: the parallel Seasim processing cannot start, and says so
            // rather than leaving the caller's eye height, width and gain as they were.
            Host previous = FWAppObj.FWHost;
            string oldDir = Environment.CurrentDirectory, work = Path.Combine(Path.GetTempPath(), "rxrun-" + Guid.NewGuid().ToString("N"));
            System.Windows.Forms.Timer closer = FenvoDexTests.CloseDialogs(new List<string>());
            try
            {
                Type type = StartRx(work, new Dictionary<string, string> { ["DataRate"] = "Gen5_32G", ["DM_Max_Limit"] = "" }, "PCIECEM6RxTestPlugin.SeasimStandardCalMethod");
                object cal = Activator.CreateInstance(type);
                object[] args = { new List<string> { FWAppObj.GetAppAppDataPath() + "\\step.rfstep1" }, "33", 0.8, 0.0, 7.0, 8.0, 9.0, false, 0.0, 0.0 };
                var e = Assert.Throws<TargetInvocationException>(() => type.GetMethod("ProcessSeasimParallel").Invoke(cal, args));
                Assert.IsType<AppFrameworkException>(e.InnerException);
            }
            finally
            {
                closer.Dispose();
                Environment.CurrentDirectory = oldDir;
                FWAppObj.FWHost = previous;
                try { Directory.Delete(work, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void MarginTestCancelledAtTheErrorCountPromptEndsAsAUserStop()
        {
            // Manual error counts on the simulated BERT: the first step asks for the DUT's error
            // count, and closing that prompt and then the retry box quits the test. The cancel
            // leaves the margin test as a user stop, as it left the error count.
            Host previous = FWAppObj.FWHost;
            string oldDir = Environment.CurrentDirectory, work = Path.Combine(Path.GetTempPath(), "rxrun-" + Guid.NewGuid().ToString("N"));
            var shown = new List<string>();
            System.Windows.Forms.Timer closer = FenvoDexTests.CloseDialogs(shown);
            try
            {
                Type type = StartRx(work, new Dictionary<string, string>
                {
                    ["BERTLib"] = "DummyBertScope", ["BERTEquipmentAddress"] = "", ["DataRate"] = "Gen5_32G", ["SjFrequency"] = "SJ_100Mhz",
                    ["PCIECEMSjCalibration_SJ_100Mhz_Target"] = "0.1", ["MaxStepCount"] = "10", ["MarginStepSizeChoice"] = "5 %",
                    ["MaxMarginError"] = "0", ["BERAutomationType"] = "Manual",
                }, "PCIECEM6RxTestPlugin.PCIECEMMarginTest");
                // The link of this rate and frequency is done, and the final eye's Sj setting maps
                // through the Sj calibration's plot.
                FWAppObj.SetVar("LongChannel_Gen5_32G_SJ_100Mhz_ComplianceComplete", "Done");
                if (ResultReport.AllResults.listResults == null)
                    ResultReport.AllResults.listResults = new List<ResultsContainer>();
                ResultReport.AllResults.listResults.Clear();
                ResultReport.AllResults.listResults.Add(new ResultsContainer { TestTag = "SeasimFinalEyeCalibration", listResultItem = new List<ResultItem> { new ResultItem { Description = "EW Settings", Value = "0.2" } } });
                string plot = FWAppObj.GetAppAppDataPath() + "\\Report\\Result\\Plot";
                Directory.CreateDirectory(plot);
                File.WriteAllLines(plot + "\\Gen5_32G__SJ_100Mhz_PCIECEMSjCalibration.plot", new[] { "Setting:0.1,Result:0.1", "Setting:0.3,Result:0.3" });

                object test = Activator.CreateInstance(type);
                var e = Assert.Throws<TargetInvocationException>(() => type.GetMethod("RunTest").Invoke(test, null));
                Assert.Contains("DUT Error Counts", shown);
                Assert.IsType<AppFrameworkUserStopException>(e.InnerException);
            }
            finally
            {
                closer.Dispose();
                FWAppObj.SetVar("LongChannel_Gen5_32G_SJ_100Mhz_ComplianceComplete", "");
                ResultReport.AllResults.listResults?.Clear();
                Environment.CurrentDirectory = oldDir;
                FWAppObj.FWHost = previous;
                try { Directory.Delete(work, true); } catch (IOException) { }
            }
        }
    }
}
