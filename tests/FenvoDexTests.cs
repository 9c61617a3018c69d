using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using AppFrameWork.TestListObj;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The framework started as the host starts it, with the module folder that AppConfig.cfg
    /// beside the program names, and the base module (007) found, loaded and initialised in it.
    /// </summary>
    public class FenvoDexTests
    {
        /// <summary>Closes the dialogs a module shows while it starts (the DEMO notice), keeping their text.</summary>
        internal static Timer CloseDialogs(List<string> shown)
        {
            var closer = new Timer { Interval = 300 };
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    shown.Add(f.Text);
                    f.Close();
                }
            };
            closer.Start();
            return closer;
        }

        /// <summary>Framework Test Solution loaded and initialised by a new host, with its application folder at app.</summary>
        static IModule StartFrameworkTestSolution(string app)
        {
            FWAppObj.SetAppPath(app);
            Directory.CreateDirectory(FWAppObj.GetAppConfigPath());
            Host host = new Host();
            FWAppObj.FWHost = host;
            host.ModuleManager.Initialize(Path.Combine(Path.GetTempPath(), "no-such-module-folder"));
            host.ModuleManager.LoadModule("Framework Test Solution");
            IModule module = host.ModuleManager.ActiveModule;
            module.ProjectInfo = new ProjectInfoContainer { AppName = "Framework Test Solution", BaseAppName = "Framework Test Solution", Path = "", ProjectName = "" };
            module.Initiaize(host);
            return module;
        }

        /// <summary>FenvoDex.dll as the module scan of a new host finds it; the host becomes FWAppObj.FWHost.</summary>
        static System.Reflection.Assembly LoadFenvoDex()
        {
            Host host = new Host();
            FWAppObj.FWHost = host;
            host.ModuleManager.Initialize(Path.Combine(Path.GetTempPath(), "no-such-module-folder"));
            return System.Reflection.Assembly.LoadFrom(host.ModuleManager.Modules.Single(m => m.AppDisplayName == "Framework Test Solution").ModulePath);
        }

        [Fact]
        public void FrameworkFindsLoadsAndInitialisesFrameworkTestSolution()
        {
            Host previous = FWAppObj.FWHost;
            var shown = new List<string>();
            Timer closer = CloseDialogs(shown);
            try
            {
                Host host = new Host();
                FWAppObj.FWHost = host;
                // A folder that isn't there: BASELIB in AppConfig.cfg names the real one.
                Assert.True(host.ModuleManager.Initialize(Path.Combine(Path.GetTempPath(), "no-such-module-folder")));
                ModuleInfo info = host.ModuleManager.Modules.Single(m => m.AppDisplayName == "Framework Test Solution");
                Assert.Equal("FenvoDex.dll", Path.GetFileName(info.ModulePath));
                Assert.Equal(LicenseType.DEMO, info.License);

                Assert.True(host.ModuleManager.LoadModule("Framework Test Solution"));
                IModule module = host.ModuleManager.ActiveModule;
                Assert.Equal("FenvoDex.FenvoDex", module.GetType().FullName);
                module.ProjectInfo = new ProjectInfoContainer { AppName = "Framework Test Solution", BaseAppName = "Framework Test Solution", Path = "", ProjectName = "" };
                Assert.True(module.Initiaize(host));
                string[] panels = module.Panels.Select(p => p.GetType().Name).ToArray();
                Assert.Contains("PanelEquipmentSetup", panels);
                Assert.Contains("StdPanelTestSelection", panels);
                Assert.Contains("RunTestPanel", panels);
                Assert.Contains("ReportModulePanel", panels);
            }
            finally
            {
                closer.Dispose();
                FWAppObj.FWHost = previous;
            }
        }

        [Fact]
        public void NewSessionLeavesTheApplicationFoldersAsAtStart()
        {
            Host previous = FWAppObj.FWHost;
            string previousPath = FWAppObj.GetAppPath();
            string app = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"));
            // The New Session question is answered OK; other boxes (the demo notice) are closed.
            var answer = new Timer { Interval = 300 };
            answer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    Button ok = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "OK");
                    if (f.Text == "" && ok != null)
                        ok.PerformClick();
                    else
                        f.Close();
                }
            };
            answer.Start();
            try
            {
                IModule module = StartFrameworkTestSolution(app);
                File.WriteAllText(FWAppObj.GetAppAppDataPath() + "\\Old.txt", "last session");
                // The session is first saved over an older, longer file and loaded back.
                string session = Path.Combine(app, "saved.ses");
                File.WriteAllBytes(session, Enumerable.Repeat((byte)0x55, 1 << 20).ToArray());
                module.GetType().GetMethod("SaveSession", new[] { typeof(string) }).Invoke(module, new object[] { session });
                Assert.True(new FileInfo(session).Length < 1 << 20, "the older file's trailing bytes were kept");
                File.Delete(FWAppObj.GetAppAppDataPath() + "\\Old.txt");
                module.GetType().GetMethod("LoadSession", new[] { typeof(string) }).Invoke(module, new object[] { session });
                Assert.Equal("last session", File.ReadAllText(FWAppObj.GetAppAppDataPath() + "\\Old.txt"));

                module.GetType().GetMethod("NewSession").Invoke(module, null);
                Assert.False(File.Exists(FWAppObj.GetAppAppDataPath() + "\\Old.txt"));
                Assert.True(Directory.Exists(FWAppObj.GetAppConfigPath()));
            }
            finally
            {
                answer.Dispose();
                FWAppObj.SetAppPath(previousPath);
                FWAppObj.FWHost = previous;
                Directory.Delete(app, true);
            }
        }

        [Fact]
        public void SignalProcessorAnswersMinusOneForAWaveformFileItCannotRead()
        {
            Host previous = FWAppObj.FWHost;
            var shown = new List<string>();
            Timer closer = CloseDialogs(shown);
            try
            {
                Type processor = LoadFenvoDex().GetType("FenvoDex.BRIVATRASignalProcessor");
                object sp = processor.GetMethod("LaunchSignalProcessor").Invoke(null, new object[] { "Tests" });
                object[] args = { "Channel1", Path.Combine(Path.GetTempPath(), "no-such-waveform.wfm") };
                Assert.Equal(-1, processor.GetMethod("LoadSignalFromFile", new[] { typeof(string), typeof(string) }).Invoke(sp, args));
                Assert.Contains("Read Waveform", shown);
            }
            finally
            {
                closer.Dispose();
                FWAppObj.FWHost = previous;
            }
        }

        [Fact]
        public void TrcExportOfA16BitSignalReadsBackAsTheSameSamples()
        {
            Host previous = FWAppObj.FWHost;
            var shown = new List<string>();
            Timer closer = CloseDialogs(shown);
            string file = Path.Combine(Path.GetTempPath(), "trc-export-" + Guid.NewGuid().ToString("N") + ".bin");
            try
            {
                Type signalType = LoadFenvoDex().GetType("FenvoDex.BRIVATRASignal");
                object signal = Activator.CreateInstance(signalType);
                double[] samples = Enumerable.Range(0, 1000).Select(i => 0.4 * Math.Sin(i * 0.05)).ToArray();
                signalType.GetField("Signal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(signal, samples);
                object info = signalType.GetField("WaveInfo").GetValue(signal);
                info.GetType().GetField("RecordLength").SetValue(info, 1000L);
                info.GetType().GetField("Interval").SetValue(info, 1e-9);
                signalType.GetProperty("HighPrecision").SetValue(signal, true);
                signalType.GetMethod("SaveAs", new[] { typeof(string), typeof(string) }).Invoke(signal, new object[] { "TRC", file });

                FWAppObj.FWHost = null; // no host window to show the reader's progress in
                var trc = new TalterioTrcFormat(file);
                trc.Initialize(false, false);
                trc.ReadWaveform(0, 1000);
                Assert.Equal(1000, trc.RecordLength);
                for (int i = 0; i < samples.Length; i++)
                    Assert.InRange(trc.DataChunkBuffer[i], samples[i] - 1e-3, samples[i] + 1e-3);
            }
            finally
            {
                closer.Dispose();
                FWAppObj.FWHost = previous;
                File.Delete(file);
            }
        }

        [Fact]
        public void ClearSignalDeletesTheChannelsCachedWaveform()
        {
            Host previous = FWAppObj.FWHost;
            var shown = new List<string>();
            Timer closer = CloseDialogs(shown);
            string id = "clear-" + Guid.NewGuid().ToString("N");
            try
            {
                Type signalType = LoadFenvoDex().GetType("FenvoDex.BRIVATRASignal");
                object signal = Activator.CreateInstance(signalType);
                signalType.GetMethod("SetIdentifier").Invoke(signal, new object[] { id });
                signalType.GetField("ChannelName").SetValue(signal, "Channel1");
                // The channel's cache, as a read waveform leaves it: its header first.
                string cache = (string)signalType.GetMethod("GetCacheWaveformPath", Type.EmptyTypes).Invoke(signal, null);
                object info = signalType.GetField("WaveInfo").GetValue(signal);
                info.GetType().GetMethod("SaveToJsonFileFormat").Invoke(info, new object[] { cache });
                Assert.True(File.Exists(cache));

                signalType.GetMethod("ClearSignal").Invoke(signal, null);
                Assert.False(File.Exists(cache), "the cached waveform was kept");
            }
            finally
            {
                closer.Dispose();
                FWAppObj.FWHost = previous;
                if (Directory.Exists(@"C:\BRIVATRA\MeasLib\" + id))
                    Directory.Delete(@"C:\BRIVATRA\MeasLib\" + id, true);
            }
        }

        [Fact]
        public void KsdpWaveformReadsTheRequestedChunkAndStopsAtItsEnd()
        {
            Host previous = FWAppObj.FWHost;
            string file = Path.Combine(Path.GetTempPath(), "ksdp-" + Guid.NewGuid().ToString("N") + ".wfm");
            try
            {
                // A revision H offline waveform of 200 two-byte points, read back as the samples 0, 1, ... 99.
                using (var w = new BinaryWriter(File.Create(file)))
                {
                    w.Write((byte)0x2B); w.Write((byte)0); w.Write((short)0); w.Write(2);
                    w.Write(new byte[8]); w.Write(3); w.Write(new byte[64]);
                    foreach (double inc in new[] { 1.0, 1e-9, 0.0 })
                    {
                        w.Write(0); w.Write(199); w.Write(0f); w.Write(0.0); w.Write(inc); w.Write(0.0); w.Write(new byte[20]);
                    }
                    w.Write(new byte[52]); w.Write(2);
                    for (short i = 0; i < 200; i++)
                        w.Write(i);
                }
                var signal = (BaseSignal)Activator.CreateInstance(LoadFenvoDex().GetType("FenvoDex.KSDPWaveformFormat"), file, false);
                Assert.True(signal.ReadWaveform(40, 20));
                Assert.Equal(40L, signal.ChunkStartIndex);
                Assert.Equal(20L, signal.ChunkLength);
                Assert.Equal(40.0, signal.DataChunkBuffer[0]);
                Assert.True(signal.ReadWaveform());
                Assert.Equal(100L, signal.RecordLength);
                Assert.False(signal.ReadNextChunk(), "the whole record was read, yet the next chunk was read again");
            }
            finally
            {
                FWAppObj.FWHost = previous;
                File.Delete(file);
            }
        }

        [Fact]
        public void ScopeAppConfigurationPageIsBuiltOnASetupPanelWithoutPages()
        {
            Host previous = FWAppObj.FWHost;
            string previousPath = FWAppObj.GetAppPath();
            string app = Path.Combine(Path.GetTempPath(), "scopeapp-" + Guid.NewGuid().ToString("N"));
            var shown = new List<string>();
            Timer closer = CloseDialogs(shown);
            try
            {
                IModule module = StartFrameworkTestSolution(app);
                var setup = module.Panels.OfType<AppFrameWork.CustomPanelObj.CustomControPanel>().Single();
                setup.CustomPageContainer = null;

                Type import = module.GetType().Assembly.GetType("FenvoDex.KeysightTxImport.ScopeAppImport");
                import.GetMethod("LoadScopeAppEntity").Invoke(null, null);
                import.GetMethod("ConfigureUI").Invoke(null, null);
                var page = setup.CustomPageContainer.listCustomGUI.Single(g => g.Name == "Scope App Configuration");
                Assert.Contains("RemoteRPIAddress", page.listControls.Select(c => c.ControlName));
            }
            finally
            {
                closer.Dispose();
                FWAppObj.SetAppPath(previousPath);
                FWAppObj.FWHost = previous;
                Directory.Delete(app, true);
            }
        }

        [Fact]
        public void SigTestRunsOnTheTemplateThatApplySettingsGenerated()
        {
            Host previous = FWAppObj.FWHost;
            string previousPath = FWAppObj.GetAppPath();
            string app = Path.Combine(Path.GetTempPath(), "sigtest-" + Guid.NewGuid().ToString("N"));
            try
            {
                FWAppObj.SetAppPath(app);
                Type libType = LoadFenvoDex().GetType("FenvoDex.MeasurementLib.SigTestLib");
                // The SigTest stand-in as a local install, and a waveform of random bits at 2.5 Gb/s, 10 samples a bit.
                Directory.CreateDirectory(app + "/SigTest 3.2.11");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SigTest.exe"), app + "/SigTest 3.2.11/SigTest.exe");
                var random = new Random(7);
                int[] bits = Enumerable.Range(0, 2000).Select(b => random.Next(2)).ToArray();
                File.WriteAllLines(app + "/wave.txt", Enumerable.Range(0, 20000).Select(i => FormattableString.Invariant($"{i * 40e-12:R},{bits[i / 10] - 0.5}")));
                object lib = Activator.CreateInstance(libType);
                libType.GetField("LocalRun").SetValue(lib, true);
                libType.GetField("bKillSigtestWhenResultObtain").SetValue(lib, false);
                libType.GetMethod("SetWaveformFile").Invoke(lib, new object[] { app + "/wave.txt" });
                libType.GetMethod("ApplySettings").Invoke(lib, new object[] { true });
                libType.GetMethod("RunSigTest").Invoke(lib, null);
                libType.GetMethod("ComputeResult").Invoke(lib, null);
                Assert.Contains("Average Data Rate", (List<string>)libType.GetField("lResultItem").GetValue(lib));
            }
            finally
            {
                FWAppObj.SetAppPath(previousPath);
                FWAppObj.FWHost = previous;
                Directory.Delete(app, true);
            }
        }

        /// <summary>
        /// Both import dialogs: the import question is answered Yes, and the project can't be opened
        /// (the scope app is out of reach; the Rx remote client answers the load as GalriRio does for
        /// a project that isn't on the remote PC). The tests imported before stay in the tree.
        /// </summary>
        [Fact]
        public void ImportWhoseProjectCannotBeOpenedKeepsTheImportedTests()
        {
            Host previous = FWAppObj.FWHost;
            TestTree previousTree = FWAppObj.TestTree;
            var shown = new List<string>();
            var answer = new Timer { Interval = 300 };
            answer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    shown.Add(f.Text);
                    Button yes = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
                    if (yes != null)
                        yes.PerformClick();
                    else
                        f.Close();
                }
            };
            answer.Start();
            var remote = new TcpListener(IPAddress.Parse("127.0.0.53"), 53320);
            remote.Start();
            new System.Threading.Thread(delegate ()
            {
                try
                {
                    while (true)
                        using (Socket s = remote.AcceptSocket())
                        {
                            byte[] buffer = new byte[65536];
                            string request = Encoding.ASCII.GetString(buffer, 0, s.Receive(buffer));
                            string reply = request.Contains("IsServerAccept") ? "True"
                                : request.Contains("LoadProject") ? "Exception:Error: File cannot be found." : "VoidDataType";
                            s.Send(Encoding.ASCII.GetBytes(reply));
                            s.Shutdown(SocketShutdown.Both);
                        }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            try
            {
                System.Reflection.Assembly fenvoDex = LoadFenvoDex();
                foreach (string entity in new[] { "KeysightTx", "KeysightRx" })
                {
                    FWAppObj.TestTree = new TestTree();
                    FWAppObj.TestTree.AddNodeToTree(new TestNode { TestNodeName = "App", Tag = "Root", IsGroup = true });
                    FWAppObj.TestTree.AddNodeToTree(new TestNode { TestNodeName = "Eye", Tag = "TestID_1", GroupTag = "Root", TestEntity = entity });
                    Type dlgType = fenvoDex.GetType("FenvoDex." + entity + "Import." + entity + "ImportDlg");
                    using (var dlg = (Form)Activator.CreateInstance(dlgType))
                    {
                        var address = dlgType.GetField(entity == "KeysightTx" ? "txtIPAddress" : "textIPAddress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        ((TextBox)address.GetValue(dlg)).Text = "127.0.0.53";
                        shown.Clear();
                        dlgType.GetMethod("btnImport_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
                    }
                    Assert.Equal(new[] { "Test List", "Recalling Project" }, shown);
                    Assert.Contains("Eye", FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node).Select(n => n.TestNodeName));
                }
            }
            finally
            {
                answer.Dispose();
                remote.Stop();
                FWAppObj.TestTree = previousTree;
                FWAppObj.FWHost = previous;
            }
        }
    }
}
