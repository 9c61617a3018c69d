using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using Xunit;

namespace Tests
{
    /// <summary>The PCIe CEM Rx test-method DLL (011) under the receiver-test module (012), loaded as the host loads it.</summary>
    public class PCIECEMRxTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "rxtest-" + Guid.NewGuid().ToString("N"));
        private readonly string oldDir = Environment.CurrentDirectory;

        public PCIECEMRxTests()
        {
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;   // C:\BRIVATRA\ lands here
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            try { Directory.Delete(work, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        [Fact]
        public void RxTestSolutionFindsTheRxTestMethodsAndUsesTheRxPlugin()
        {
            // With no project loaded the app path is the framework's C:\BRIVATRA; the module and the
            // framework read the test-method DLLs from its TestMethodDll folder.
            string dllDir = FWAppObj.GetAppPath() + "\\TestMethodDll";
            Directory.CreateDirectory(dllDir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestMethodDll", "PCIECEM6RxTestPlugin.dll"), dllDir + "\\PCIECEM6RxTestPlugin.dll");

            Host previous = FWAppObj.FWHost;
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            try
            {
                Host host = new Host();
                FWAppObj.FWHost = host;
                Assert.True(host.ModuleManager.Initialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules")));
                Assert.True(host.ModuleManager.LoadModule("Rx Test Solution"));
                IModule module = host.ModuleManager.ActiveModule;
                module.ProjectInfo = new ProjectInfoContainer { AppName = "Rx Test Solution", BaseAppName = "Rx Test Solution", Path = "", ProjectName = "" };
                Assert.True(module.Initiaize(host));

                // The test methods the run panel matches by class name (TestMethodCollections is internal).
                var collected = (List<Type>)typeof(FWAppObj).Assembly.GetType("AppFrameWork.TestImplementation.TestMethodCollections")
                    .GetField("TestListCollections").GetValue(null);
                string[] rx = collected.Where(t => t.Assembly.GetName().Name == "PCIECEM6RxTestPlugin").Select(t => t.FullName).ToArray();
                Assert.Equal(41, rx.Length);
                Assert.Contains("PCIECEM6RxTestPlugin.PCIECEMComplianceTest", rx);
                Assert.Contains("PCIECEM6RxTestPlugin.TestImpl.PCIEEHEWFinalCal", rx);

                // The module's plug-in is the DLL's, not the module's default.
                object plugin = module.GetType().GetField("Plugin").GetValue(module);
                Assert.Equal("PCIECEM6RxTestPlugin.PCIECEMRxPlugin", plugin.GetType().FullName);
            }
            finally
            {
                closer.Dispose();
                FWAppObj.FWHost = previous;
            }
        }

        [Theory]
        [InlineData("PCIECEM6RxTestPlugin.ParallelSigTest6")]
        [InlineData("PCIECEM6RxTestPlugin.ParallelSigTestPhoenix")]
        public void NonBlockingSigTestRunWaitsForTheResultFile(string runner)
        {
            // No SigTest is installed, so the run goes straight to its wait for the result file,
            // which appears, written whole, a second after the run starts. The DLL's base classes
            // are FenvoDex's.
            System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "FenvoDex.dll"));
            object sig = Activator.CreateInstance(System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "TestMethodDll", "PCIECEM6RxTestPlugin.dll")).GetType(runner));
            sig.GetType().GetField("WaveformFile").SetValue(sig, FWAppObj.GetAppPath() + "\\wave.csv");
            string result = FWAppObj.GetAppReportPath() + "\\SigTestResults.out";
            System.Threading.Tasks.Task writer = null;
            Action onStart = () => writer = System.Threading.Tasks.Task.Run(() =>
            {
                System.Threading.Thread.Sleep(1000);
                File.WriteAllText(result + ".tmp", "Rj (RMS),Dj_dd\n1.5,2.5\n");
                File.Move(result + ".tmp", result);
            });
            try
            {
                sig.GetType().GetMethod("RunSigTest", new[] { typeof(Action) }).Invoke(sig, new object[] { onStart });
                sig.GetType().GetMethod("ComputeResult").Invoke(sig, null);
                Assert.Equal(new[] { "1.5", "2.5" }, (List<string>)sig.GetType().GetMethod("GetResultValue").Invoke(sig, null));
            }
            finally
            {
                writer?.Wait();
            }
        }

        // The DLL's type, with FenvoDex (its base classes) loaded first.
        private static Type PluginType(string name)
        {
            System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "FenvoDex.dll"));
            return System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "TestMethodDll", "PCIECEM6RxTestPlugin.dll")).GetType(name);
        }

        [Theory]
        [InlineData("FenvoDex.MeasurementLib.CustSigTestLib_6")]
        [InlineData("FenvoDex.MeasurementLib.CustSigTestLib_Phoenix")]
        [InlineData("PCIECEM6RxTestPlugin.ParallelSigTest6")]
        [InlineData("PCIECEM6RxTestPlugin.ParallelSigTestPhoenix")]
        public void SigTestRunKeepsATemplateGivenAsAFullPathAndItsTestFlow(string runner)
        {
            // Only a "Flow\Template" pair names a test flow; a full path is passed on whole. No
            // SigTest is installed; the non-blocking run gets its result file half a second in.
            object sig = Activator.CreateInstance(PluginType(runner));
            string template = @"C:\SigTest\templates\CEM_RXCal\Template.dat";
            sig.GetType().GetField("TemplateFile").SetValue(sig, template);
            sig.GetType().GetField("WaveformFile").SetValue(sig, FWAppObj.GetAppPath() + "\\wave.csv");
            string result = FWAppObj.GetAppReportPath() + "\\SigTestResults.out";
            System.Reflection.MethodInfo run = sig.GetType().GetMethod("RunSigTest", new[] { typeof(Action) });
            if (run == null)
                sig.GetType().GetMethod("RunSigTest", Type.EmptyTypes).Invoke(sig, null);
            else
            {
                run.Invoke(sig, new object[] { (Action)(() => System.Threading.Tasks.Task.Run(() =>
                {
                    System.Threading.Thread.Sleep(500);
                    File.WriteAllText(result + ".tmp", "EH,EW\n1,2\n");
                    File.Move(result + ".tmp", result);
                })) });
                sig.GetType().GetMethod("ComputeResult").Invoke(sig, null);
            }
            Assert.Equal(template, sig.GetType().GetField("TemplateFile").GetValue(sig));
            Assert.Equal("Card", sig.GetType().GetProperty("TestFlow").GetValue(sig));
        }

        [Fact]
        public void ProtocolDecodeWithoutAResultLineGivesNoResult()
        {
            // The decoder exits at once without printing its result line: no protocol result, so
            // the waveform fails. The decode's own waits make this take about 45 s.
            string exe = FWAppObj.GetAppPath() + "\\bin\\txresponse.exe";
            File.WriteAllText(exe, "#!/bin/sh\nexit 0\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + exe.Replace('\\', '/') + "\"").WaitForExit();
            object decoder = PluginType("PCIECEM6RxTestPlugin.PCIEDecoder").GetProperty("Instance").GetValue(null);
            decoder.GetType().GetMethod("Initialize").Invoke(decoder, null);
            object result = decoder.GetType().GetMethod("RunProtocolDecode").Invoke(decoder,
                new object[] { "None", FWAppObj.GetAppPath() + "\\wave.bin", FWAppObj.GetAppPath(), "False", 0 });
            Assert.Null(result);
        }

        [Fact]
        public void PhoenixSigTestRunsFromTheFolderOfItsVersion()
        {
            // The version as the calibration sets it from a Phoenix SigTest version property. The
            // stand-in sits where File.Exists looks (the working folder, through the path stand-in)
            // and at the root, where Mono's start runs it; it writes its result file.
            object sig = Activator.CreateInstance(PluginType("FenvoDex.MeasurementLib.CustSigTestLib_Phoenix"));
            sig.GetType().GetMethod("SetProperty").Invoke(sig, new object[] { "SigVersion", "SigTest Phoenix 1.0.2" });
            sig.GetType().GetField("WaveformFile").SetValue(sig, FWAppObj.GetAppPath() + "\\wave.csv");
            string[] places = { "C:\\Program Files\\SigTest Phoenix 1.0.2", "/Program Files/SigTest Phoenix 1.0.2" };
            try
            {
                foreach (string place in places)
                {
                    Directory.CreateDirectory(place);
                    File.WriteAllText(place + "/SigTestPhoenix.exe",
                        "#!/bin/sh\nwhile [ $# -gt 1 ]; do [ \"$1\" = /o ] && printf 'EH,EW\\n1,2\\n' > \"$2\"; shift; done\n");
                    System.Diagnostics.Process.Start("chmod", "+x \"" + place.Replace('\\', '/') + "/SigTestPhoenix.exe\"").WaitForExit();
                }
                sig.GetType().GetMethod("RunSigTest", Type.EmptyTypes).Invoke(sig, null);
                sig.GetType().GetMethod("ComputeResult").Invoke(sig, null);
                Assert.Equal("2", sig.GetType().GetMethod("GetResult").Invoke(sig, new object[] { "EW" }));
            }
            finally
            {
                Directory.Delete(places[1], true);
            }
        }

        [Fact]
        public void SigTest6EyeWidthIsReadWhateverTheCulture()
        {
            // SigTest writes 3.15E-11 s; the width is 31.5 ps in a German culture too.
            object sig = Activator.CreateInstance(PluginType("PCIECEM6RxTestPlugin.ParallelSigTest6"));
            sig.GetType().GetField("WaveformFile").SetValue(sig, FWAppObj.GetAppPath() + "\\wave.csv");
            Directory.CreateDirectory(FWAppObj.GetAppReportPath());
            File.WriteAllText(FWAppObj.GetAppReportPath() + "\\SigTestResults.out", "EH @ BER,EW @ BER\n0.012,3.15E-11\n");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                sig.GetType().GetMethod("ComputeResult").Invoke(sig, null);
                Assert.Equal(31.5, double.Parse((string)sig.GetType().GetMethod("GetResult").Invoke(sig, new object[] { "Min Eye Width" })), 6);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // Runs with the SCPI stand-in as the "Scope" of the given library, in a German culture
        // (decimal comma), as a calibration does on such a PC.
        private static void OnScopeInGerman(string scopeLib, Type driver, string identity, Action<ScpiInstrument.ScpiResponder> run)
        {
            Host previous = FWAppObj.FWHost;
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            using (var instrument = new ScpiInstrument.ScpiResponder(identity).Start())
                try
                {
                    // The calibration classes' base classes are IxraTra's.
                    System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "IxraTra.dll"));
                    FWAppObj.FWHost = new Host { DelegateStatus = invoke => { } };
                    AppFrameWork.TestEquipmentObj.Equipment.EquipmentDictionary[scopeLib] = driver;
                    FWAppObj.SetProperty("ScopeLib", scopeLib);
                    FWAppObj.SetProperty("ScopeEquipmentAddress", "TCPIP0::127.0.0.1::" + instrument.Port + "::SOCKET");
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    run(instrument);
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                    FWAppObj.FWHost = previous;
                }
        }

        [Fact]
        public void TektronixDeEmphasisSendsItsHistogramBoxesWhateverTheCulture()
        {
            // Each box command carries four comma-separated numbers; the last one, at 16 GT/s,
            // spans 1.5 to 62.5 UI after the reference at -2 ns.
            OnScopeInGerman("BeltaraDPOJETScope", typeof(BeltaraDPOJETScope), "TEKTRONIX,DPO70804C,B000000,CF:91.1CT FV:10.0", instrument =>
            {
                object cal = Activator.CreateInstance(PluginType("PCIECEM6RxTestPlugin.PCIECEMStandardCalMethod"));
                cal.GetType().GetMethod("GetBeltaraDeEmphasis").Invoke(cal, new object[] { 0.0 });
                Assert.Equal(new[] { "-1.90625E-09", "0", "1.90625E-09", "-5" }, instrument.GetValue(":HIStogram:BOX").Split(','));
            });
        }

        [Fact]
        public void ChannelDeskewSetsTheSkewWhateverTheCulture()
        {
            // The Keysight scope measures 1.5E-15 s between the channels, within tolerance: the
            // second channel's skew is set to it and 0.0015 ps is kept as the channel skew.
            OnScopeInGerman("AgilentScope", typeof(AgilentScope), "AGILENT TECHNOLOGIES,DSO90804A,MY00000000,04.00", instrument =>
            {
                // The step's test node, for the report, and the skew a project starts with.
                var tree = FWAppObj.TestTree;
                FWAppObj.TestTree = new AppFrameWork.TestListObj.TestTree { Node = new AppFrameWork.TestListObj.TestNode { TestNodeName = "TP3 Channel Deskew", Tag = "TP3ChannelDeskew" } };
                FWAppObj.SetProperty("CurrentTestTag", "TP3ChannelDeskew");
                FWAppObj.SetProperty("ChannelSkew", "0");
                // The stand-in answers a query with the value last written under its header.
                ((IOscilloscope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment("Scope")).WriteCmd(":MEASure:RESults 1.5E-15");
                object deskew = Activator.CreateInstance(PluginType("PCIECEM6RxTestPlugin.TP3ChannelDeskew"));
                try
                {
                    deskew.GetType().GetMethod("DeskewChannel").Invoke(deskew, new object[] { new List<int> { 1, 2 }, 9e36, 9e36 });
                }
                finally
                {
                    FWAppObj.TestTree = tree;
                }
                Assert.Equal("1.5E-15", instrument.GetValue(":CHANnel2:PROBe:SKEW"));
                Assert.Equal(0.0015, double.Parse(FWAppObj.GetProperty("ChannelSkew")), 9);
            });
        }
    }
}
