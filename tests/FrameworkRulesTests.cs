using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.TCPIPServer;
using AppFrameWork.TestListObj;
using ExpressionEvaluation;
using Xunit;

namespace Tests
{
    /// <summary>The framework's (002) own rules that the jobs rest on: its settings files, project files, licence refusals, limits and evaluator.</summary>
    public class FrameworkRulesTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "fwrules-" + Guid.NewGuid().ToString("N"));
        private readonly string oldDir = Environment.CurrentDirectory;
        private readonly Host oldHost = FWAppObj.FWHost;

        public FrameworkRulesTests()
        {
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;   // the host writes to C:\BRIVATRA\
        }

        public void Dispose()
        {
            FWAppObj.FWHost = oldHost;
            Environment.CurrentDirectory = oldDir;
            try { Directory.Delete(work, true); } catch (IOException) { }
        }

        /// <summary>Runs the action with the given text as the AppConfig.cfg beside the program, then puts the old one back.</summary>
        private static void WithAppConfig(string text, Action action)
        {
            string cfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppConfig.cfg");
            byte[] old = File.Exists(cfg) ? File.ReadAllBytes(cfg) : null;
            File.WriteAllText(cfg, text);
            try { action(); }
            finally
            {
                if (old != null) File.WriteAllBytes(cfg, old); else File.Delete(cfg);
            }
        }

        [Fact]
        public void AppConfigSetsModuleFolderAndStyleUntilTheFirstLineThatIsNoSetting()
        {
            Host host = new Host();
            FWAppObj.FWHost = host;
            string modules = Directory.CreateDirectory(Path.Combine(work, "mods")).FullName;
            string missing = Path.Combine(work, "missing");

            // Keys in any case and with spaces; BASELIB wins over the folder passed in.
            WithAppConfig(" BaseLib =" + modules + "\nFrameworkStyle= dock \n", () =>
            {
                Assert.True(host.ModuleManager.Initialize(missing));
                Assert.Equal(FrameworkStyle.DockStyle, host.FrameworkStyle);
                Assert.False(host.ModuleManager.LoadModule("none"));  // scans the BASELIB folder; no module matches
            });

            // A line that is no KEY=VALUE ends the reading: the settings after it are not applied,
            // and the missing folder falls back to C:\BRIVATRA\Libraries (absent here).
            host.FrameworkStyle = FrameworkStyle.FormStyle;
            WithAppConfig("NOTE=a=b\nBASELIB=" + modules + "\nFRAMEWORKSTYLE=DOCK\n", () =>
            {
                Assert.True(host.ModuleManager.Initialize(missing));
                Assert.Equal(FrameworkStyle.FormStyle, host.FrameworkStyle);
                Assert.Throws<DirectoryNotFoundException>(() => host.ModuleManager.LoadModule("none"));
            });
        }

        [Fact]
        public void PropertyFileRecallsEscapedValuesOfKnownPropertiesOnly()
        {
            Host host = (Host)FormatterServices.GetUninitializedObject(typeof(Host));
            host.PropertyBag = new PropertyBag();
            FWAppObj.FWHost = host;
            PropertyBag bag = host.PropertyBag;
            string value = "1,5\r\nmV";
            bag.AddProperty("Amplitude", new AppProperty("Amplitude", value, PropertyType.STRING, false, null));
            string folder = @"C:\Data\root\new";   // a backslash before r or n stays a backslash
            bag.AddProperty("Folder", new AppProperty("Folder", folder, PropertyType.STRING, false, null));
            bag.AddProperty("ACTIVE_APP", new AppProperty("ACTIVE_APP", "Other", PropertyType.STRING, false, null));
            bag.AddProperty("Extra", new AppProperty("Extra", "x", PropertyType.STRING, false, null));
            string file = Path.Combine(work, "props.txt");
            Assert.True(bag.SaveProperty(file));
            // A line after the end of the properties is not read.
            File.AppendAllText(file, "Amplitude,9,STRING,False,,,,\n");

            bag.UpdateProperty("Amplitude", "0");
            bag.UpdateProperty("Folder", "0");
            bag.UpdateProperty("ACTIVE_APP", "Mine");
            bag.RemoveProperty("Extra");
            Assert.True(bag.RecallProperty(file));

            Assert.Equal(value, bag.GetValue("Amplitude"));
            Assert.Equal(folder, bag.GetValue("Folder"));
            Assert.Equal("Mine", bag.GetValue("ACTIVE_APP"));   // never taken from a property file
            Assert.False(bag.IsExists("Extra"));                 // unknown names are not added
            Assert.False(FWAppObj.LoadingProperties);
        }

        [Fact]
        public void ListControlKeepsItsPropertyInStepWithTheSelection()
        {
            Host host = (Host)FormatterServices.GetUninitializedObject(typeof(Host));
            host.PropertyBag = new PropertyBag();
            FWAppObj.FWHost = host;
            AppFrameWork.ControlObjects.CustFWListBox list = new AppFrameWork.ControlObjects.CustFWListBox { Name = "Lane" };
            host.PropertyBag.AddProperty("Lane", new AppProperty("Lane", "", PropertyType.CONTROL, false, list));
            list.Items.AddRange(new object[] { "0", "1" });
            list.SelectedIndex = 1;
            Assert.Equal("1", host.PropertyBag.GetValue("Lane"));
            list.SelectedIndex = -1;   // the selection cleared
            Assert.Equal("", host.PropertyBag.GetValue("Lane"));
        }

        [Fact]
        public void BarListFollowsDockWindowsClearedRenamedAndRemoved()
        {
            Host host = new Host();
            FWAppObj.FWHost = host;
            DevComponents.DotNetBar.DotNetBarManager bars = new DevComponents.DotNetBar.DotNetBarManager();
            host.DockManager.Initialize(bars);
            // As in the program's window, which passes no window menu for the bars.
            host.DockManager.AddDock(bars, "Debug Log", DevComponents.DotNetBar.eDockSide.Bottom, 0, false);
            host.DockManager.ClearDockWindow();
            Assert.False(host.DockManager.IsBarExist("Debug Log"));
            BRIVATRADockingWindow again = host.DockManager.AddDock(bars, "Debug Log", DevComponents.DotNetBar.eDockSide.Bottom, 0, false);
            Assert.Same(again.WindowHandel, host.DockManager.GetBar("Debug Log"));
            host.DockManager.ChangeDockName("Debug Log", "Log");
            Assert.Same(again.WindowHandel, host.DockManager.GetBar("Log"));
            Assert.Equal("Log", again.WindowHandel.SelectedDockContainerItem.Text);
            host.DockManager.RemoveDockWindow(again.WindowHandel);
            Assert.False(host.DockManager.IsBarExist("Log"));
        }

        [Fact]
        public void BertScopeReadsABitCountSentInExponentForm()
        {
            Host host = (Host)FormatterServices.GetUninitializedObject(typeof(Host));
            host.DelegateStatus = delegate (bool b) { };
            FWAppObj.FWHost = host;
            using (ScpiInstrument.ScpiResponder instrument = new ScpiInstrument.ScpiResponder("TEKTRONIX,BSA175C,B000000,FV:1.0").Start())
            {
                instrument.Handle("DET:BITS 1.2E+08");   // the detector's count as the instrument sends it
                BeltaraBertScope bert = new BeltaraBertScope();
                bert.SetResourceName("127.0.0.1:" + instrument.Port);
                Assert.Equal(120000000, bert.EDGetNumberOfBits());
            }
        }

        [Fact]
        public void ActiveAppFileGivesBackTheAppAndProjectTheHostReopens()
        {
            string dir = FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData";
            string ini = dir + "\\ActiveApp.ini";
            bool hadDir = Directory.Exists(dir);
            byte[] old = File.Exists(ini) ? File.ReadAllBytes(ini) : null;
            try
            {
                PropertyBag bag = new PropertyBag();
                if (old != null) File.Delete(ini);
                Assert.Equal("", bag.GetActiveApp());
                Assert.Equal("", bag.GetProjectInfo());

                bag.AddProperty("ACTIVE_APP", new AppProperty("ACTIVE_APP", "Rx Test Solution", PropertyType.STRING, false, null));
                bag.AddProperty("Other", new AppProperty("Other", "x", PropertyType.STRING, false, null));
                bag.SaveActiveApp(new ProjectInfoContainer { Path = "D:\\Projects", ProjectName = "Card1", FileExtension = "prj" });
                Assert.Equal("Rx Test Solution", bag.GetActiveApp());
                Assert.Equal("D:\\Projects\\Card1\\Card1.prj", bag.GetProjectInfo().Trim());   // as HostApplication reads it
            }
            finally
            {
                if (old != null) File.WriteAllBytes(ini, old); else if (File.Exists(ini)) File.Delete(ini);
                if (!hadDir) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ProjectFileRoundTripsSettingsButNeverTheLicence()
        {
            string file = Path.Combine(work, "Card1.prj");
            ProjectInfoContainer info = new ProjectInfoContainer
            {
                AppName = "Rx Test Solution", AppLicenseName = "", Path = work, ProjectName = "Card1",
                lRequiredLicenseNames = new List<List<string>> { new List<string> { "A", "B" } },
            };
            info.SetLicense(LicenseType.PERM);
            info.Save(file);

            ProjectInfoContainer loaded = ProjectInfoContainer.Load(file);
            Assert.Equal("Rx Test Solution", loaded.AppLicenseName);   // empty name falls back to the app
            Assert.Equal(new[] { "A", "B" }, loaded.GetRequiredLicenseOption()[0]);
            Assert.Equal(LicenseType.DEMO, loaded.GetLicense());

            Assert.Null(ProjectInfoContainer.Load(Path.Combine(work, "none.prj")));
            File.WriteAllText(file, "<not a project");
            Assert.Null(ProjectInfoContainer.Load(file));
        }

        [Fact]
        public void LicenceManagerRefusesMadeUpKeysAndAddsNoLicence()
        {
            BRIVATRALicenseManager manager = new BRIVATRALicenseManager();
            Assert.Equal("Not a valid license key (NE0001)", manager.ActivateLicense("ABC"));
            string said = manager.ActivateLicense("QUJDREVGR0hJSktMTU5PUFFSU1RVVldY");
            Assert.True(said.StartsWith("Not a valid license key") || said == "Error in intepreting license key", said);
            Assert.Empty(manager.AppLicenseList);
        }

        [Fact]
        public void ResultsArePassedOrFailedAgainstTheLimitTheDialogFills()
        {
            Func<LimitType, string, string, string, ResultValue> judge = (type, lower, upper, value) =>
            {
                ResultsContainer r = new ResultsContainer { Limits = new ComplianceLimit { LimitType = type, LowerLimit = lower, UpperLimit = upper, EqualLimit = upper } };
                r.Value = value;
                return r.Result;
            };
            Assert.Equal(ResultValue.Pass, judge(LimitType.GreaterThan, "5", "0", "6"));
            Assert.Equal(ResultValue.Fail, judge(LimitType.GreaterThan, "5", "0", "5"));
            Assert.Equal(ResultValue.Pass, judge(LimitType.GreaterThanEqual, "5", "0", "5"));
            Assert.Equal(ResultValue.Fail, judge(LimitType.LessThan, "0", "5", "5"));
            Assert.Equal(ResultValue.Pass, judge(LimitType.LessThanEqual, "0", "5", "5"));
            Assert.Equal(ResultValue.Fail, judge(LimitType.Range, "1", "5", "5"));
            Assert.Equal(ResultValue.Pass, judge(LimitType.RangeEqual, "1", "5", "5"));
            Assert.Equal(ResultValue.Pass, judge(LimitType.Equal, "", "3", "3"));
            Assert.Equal(ResultValue.Fail, judge(LimitType.TrueFalse, "", "", "False"));
            Assert.Equal(ResultValue.Untested, judge(LimitType.GreaterThan, "5", "0", "n/a"));
            Assert.Equal(ResultValue.Untested, judge(LimitType.GreaterThan, "5", "0", ""));

            // The limit the CSV report prints is the one the result is judged against.
            Assert.Equal("5", new ComplianceLimit { LimitType = LimitType.GreaterThan, LowerLimit = "5" }.GetLimits());
            Assert.Equal("5", new ComplianceLimit { LimitType = LimitType.LessThanEqual, UpperLimit = "5" }.GetLimits());
            Assert.Equal("1,5", new ComplianceLimit { LimitType = LimitType.RangeEqual, LowerLimit = "1", UpperLimit = "5" }.GetLimits());
        }

        [Fact]
        public void EvaluatorComparesTextAndHandsUnknownFunctionsToItsSubscribers()
        {
            ExpressionEval eval = ExpressionEval.GetInstance();
            eval.Expression = "PASS == PASS && 2.5 >= 2";
            Assert.Equal((object)true, eval.Evaluate());
            eval.Expression = "7 / 2";
            Assert.Equal((object)3.5, eval.Evaluate());

            AdditionalFunctionEventHandler twice = (s, e) =>
            {
                if (e.Name == "Twice") e.ReturnValue = Convert.ToDouble(e.GetParameters()[0]) * 2;
            };
            eval.AdditionalFunctionEventHandler += twice;
            try
            {
                eval.Expression = "Twice(4) + 1";
                Assert.Equal((object)9.0, eval.Evaluate());
            }
            finally
            {
                eval.AdditionalFunctionEventHandler -= twice;
            }
        }

        [Fact]
        public void WaveformFilesReadBackThroughTheContainerWhatWasWritten()
        {
            Host host = new Host();
            host.DelegateStatus = delegate (bool b) { };
            FWAppObj.FWHost = host;
            Func<string, BaseSignal> read = file =>
            {
                BaseSignal signal = (BaseSignal)new BrivatraFileFormat(file).GetSignalObject();
                signal.ReadWaveform();
                return signal;
            };
            double[] data = new double[1200];
            for (int i = 0; i < data.Length; i++) data[i] = i * 0.25 - 7;

            // A record shorter than 1000 samples, and one written from an index past the start.
            string shortFile = Path.Combine(work, "short.gwfm"), offsetFile = Path.Combine(work, "offset.gwfm");
            new BRIVATRAWfm(shortFile, false, true).WriteData(ref data, 0, 9, 1e-9, 0);
            new BRIVATRAWfm(offsetFile, false, true).WriteData(ref data, 100, 1199, 1e-9, 0);
            BaseSignal shortSignal = read(shortFile), offsetSignal = read(offsetFile);
            Assert.IsType<BRIVATRAWfm>(shortSignal);
            Assert.Equal(10, shortSignal.RecordLength);
            Assert.Equal(new ArraySegment<double>(data, 0, 10), new ArraySegment<double>(shortSignal.DataChunkBuffer, 0, 10));
            Assert.Equal(1100, offsetSignal.RecordLength);
            Assert.Equal(new ArraySegment<double>(data, 100, 1100), new ArraySegment<double>(offsetSignal.DataChunkBuffer, 0, 1100));

            // A scope-saved CSV: header rows, then time and value columns.
            string csv = Path.Combine(work, "scope.csv");
            File.WriteAllText(csv, "Record Length,4,Points\r\nSample Interval,2E-10,s\r\nTime,Ampl\r\n" +
                "-4E-10,0.125\r\n-2E-10,-0.5\r\n0,0.75\r\n2E-10,1.5\r\n");
            BaseSignal csvSignal = read(csv);
            Assert.IsType<CsvWfmFormat>(csvSignal);
            Assert.Equal(4, csvSignal.RecordLength);
            Assert.Equal(2E-10, csvSignal.SampleRate);
            Assert.Equal(new[] { 0.125, -0.5, 0.75, 1.5 }, new ArraySegment<double>(csvSignal.DataChunkBuffer, 0, 4));

            // A scope-saved ISF: the Y offset is in digitizing levels, taken off before scaling.
            string isf = Path.Combine(work, "scope.isf");
            File.WriteAllText(isf, ":WFMPRE:BYT_NR 1;ENCDG BIN;NR_PT 10;XINCR 2.0E-10;YMULT 0.5;YOFF 10.0;:CURVE #210");
            using (FileStream stream = new FileStream(isf, FileMode.Append))
                stream.Write(new byte[] { 10, 12, 8, 20, 10, 10, 10, 10, 10, 10 }, 0, 10);
            BaseSignal isfSignal = read(isf);
            Assert.IsType<BeltaraISFFormat>(isfSignal);
            Assert.Equal(10, isfSignal.RecordLength);
            Assert.Equal(new[] { 0.0, 1, -1, 5 }, new ArraySegment<double>(isfSignal.DataChunkBuffer, 0, 4));
        }

        [Fact]
        public void IsfSamplesOfTwoAndFourBytesAreSignedInTheByteOrderOfTheHeader()
        {
            FWAppObj.FWHost = new Host { DelegateStatus = delegate (bool b) { } };
            Func<string, byte[], ArraySegment<double>> read = (header, samples) =>
            {
                string isf = Path.Combine(work, Guid.NewGuid().ToString("N") + ".isf");
                File.WriteAllText(isf, ":WFMPRE:" + header + ";BN_FMT RI;ENCDG BIN;NR_PT 3;XINCR 2.0E-10;YMULT 0.5;YOFF 0.0;:CURVE #" + samples.Length.ToString().Length + samples.Length);
                using (FileStream stream = new FileStream(isf, FileMode.Append))
                    stream.Write(samples, 0, samples.Length);
                BaseSignal signal = (BaseSignal)new BrivatraFileFormat(isf).GetSignalObject();
                signal.ReadWaveform();
                return new ArraySegment<double>(signal.DataChunkBuffer, 0, 3);
            };
            Assert.Equal(new[] { 1.0, -1, 128 }, read("BYT_NR 2;BIT_NR 16;BYT_OR MSB", new byte[] { 0, 2, 0xFF, 0xFE, 1, 0 }));
            Assert.Equal(new[] { 1.0, -1, 128 }, read("BYT_NR 2;BIT_NR 16;BYT_OR LSB", new byte[] { 2, 0, 0xFE, 0xFF, 0, 1 }));
            Assert.Equal(new[] { 1.0, -1, 128 }, read("BYT_NR 4;BIT_NR 32;BYT_OR MSB", new byte[] { 0, 0, 0, 2, 0xFF, 0xFF, 0xFF, 0xFE, 0, 0, 1, 0 }));
        }

        [Fact]
        public void CsvReadStopsAtTheRecordLengthAndItsExtremesTakeTheLastSample()
        {
            FWAppObj.FWHost = new Host { DelegateStatus = delegate (bool b) { } };
            // Six samples under "Record Length,4": the fourth, the last read, is the largest.
            string csv = Path.Combine(work, "long.csv");
            File.WriteAllText(csv, "Record Length,4,Points\r\nTime,Ampl\r\n0,0.5\r\n1,-1\r\n2,0.25\r\n3,2\r\n4,3\r\n5,-4\r\n");
            BaseSignal signal = (BaseSignal)new BrivatraFileFormat(csv).GetSignalObject();
            signal.ReadWaveform();
            Assert.Equal(4, signal.RecordLength);
            Assert.Equal(2, signal.MaxValue);
            Assert.Equal(-1, signal.MinValue);
        }

        [Fact]
        public void CsvLongerThanOneChunkReadsOnFromTheRowItStoppedAtAndFillsTheDisplay()
        {
            FWAppObj.FWHost = new Host { DelegateStatus = delegate (bool b) { } };
            string csv = Path.Combine(work, "chunks.csv");
            File.WriteAllText(csv, "Record Length,8,Points\r\nTime,Ampl\r\n0,1\r\n1,-2\r\n2,3\r\n3,-4\r\n4,5\r\n5,-6\r\n6,7\r\n7,-8\r\n");
            BaseSignal signal = (BaseSignal)new BrivatraFileFormat(csv).GetSignalObject();
            signal.DataChunkBuffer = new double[4];   // two chunks of four samples
            signal.DisplayBuffer = new double[4];     // one max/min pair per chunk
            Assert.True(signal.ReadWaveform());
            Assert.True(signal.ReadNextChunk());
            Assert.Equal(8, signal.RecordLength);
            Assert.Equal(new[] { 5.0, -6, 7, -8 }, signal.DataChunkBuffer);
            Assert.Equal(new[] { 3.0, -4, 7, -8 }, signal.DisplayBuffer);
            Assert.False(signal.ReadNextChunk());
        }

        [Fact]
        public void ResultsTableReadsBackEveryChunkPastTheFirstReferenceBlock()
        {
            Host host = new Host { DelegateStatus = delegate (bool b) { } };
            host.ModuleManager.ActiveModule.AppDataFolder = work + "/";
            ResultsTable table = new ResultsTable("many", "Many", host) { ChunkLength = 1 };   // one row a chunk
            for (int i = 0; i < 202; i++)
                table.AddRowData(new System.Collections.ArrayList { "row " + i });
            Assert.True(table.SaveLastChunk());
            foreach (int row in new[] { 99, 100, 101, 150, 199, 200, 201, 0 })
                Assert.Equal("row " + row, table.GetTableRow(row)[1]);
        }

        [Fact]
        public void GwfmReadThroughTheContainerTakesTheIntervalAndTriggerOfItsHeader()
        {
            FWAppObj.FWHost = new Host { DelegateStatus = delegate (bool b) { } };
            string file = Path.Combine(work, "interval.gwfm");
            double[] data = { 1, 2, 3, 4 };
            new BRIVATRAWfm(file, false, true).WriteData(ref data, 0, 3, 2e-10, 3);
            BaseSignal signal = (BaseSignal)new BrivatraFileFormat(file).GetSignalObject();
            signal.ReadWaveform();
            Assert.Equal(2e-10, signal.SampleRate);
            Assert.Equal(3, signal.TriggerPosition);
        }

        [Fact]
        public void VisaOpenOfAnAddressTheStandInCannotReachLeavesNoSession()
        {
            BRIVATRAVisaIO io = new BRIVATRAVisaIO();
            Assert.NotEqual(0, io.Open("GPIB0::1::INSTR", AccessMode.NO_LOCK, 1000));
            Assert.Equal(0, io.VI);
            Assert.Equal(0, io.Sesssion);
            Assert.Equal(0, io.Close());   // nothing to close
        }

        [Fact]
        public void FrameworkServerAnswersARemoteIsTestRunning()
        {
            // The program's start binds the framework port; where another run holds it, or no host
            // was started here, the same server is started on a free port.
            if (!FrameworkTCPIPServer.ServerStarted)
            {
                FrameworkTCPIPServer.ServerPort = "0";
                FrameworkTCPIPServer.StartServer();
            }
            TCPIPCommand command = new TCPIPCommand { Command = new List<object> { "FWAppObj", "IsTestRunning" } };
            string reply = FWAppObj.SendJSONCommandToRemoteServer("127.0.0.1", FWAppObj.CurrentTCPServerPort.ToString(), command);
            Assert.Equal("False", TCPIPCommand.Deserialize(reply).Command[0]);
        }

        [Fact]
        public void GwfmReaderLeavesAFileOfAnotherFormatClosed()
        {
            FWAppObj.FWHost = new Host { DelegateStatus = delegate (bool b) { } };
            string csv = Path.Combine(work, "other.csv");
            File.WriteAllText(csv, "Record Length,4,Points\r\nTime,Ampl\r\n0,1\r\n1,2\r\n2,3\r\n3,4\r\n");
            Assert.Throws<InvalidDataException>(() => new BRIVATRAWfm(csv, true));
            File.WriteAllText(csv, "Record Length,1,Points\r\nTime,Ampl\r\n0,1\r\n");
        }

        [Fact]
        public void GwfmWriteReportsTheSamplesWritten()
        {
            double[] data = { 1, 2, 3 };
            Assert.True(new BRIVATRAWfm(Path.Combine(work, "written.gwfm"), false, true).WriteData(ref data, 0, 2, 1e-9, 0));
        }

        [Fact]
        public void GwfmReadsWhileAnotherReaderHoldsTheFileOpen()
        {
            FWAppObj.FWHost = new Host { DelegateStatus = delegate (bool b) { } };
            string file = Path.Combine(work, "shared.gwfm");
            double[] data = { 1, 2, 3 };
            new BRIVATRAWfm(file, false, true).WriteData(ref data, 0, 2, 1e-9, 0);
            using (new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                BRIVATRAWfm signal = new BRIVATRAWfm(file);
                Assert.True(signal.ReadWaveform());
                Assert.Equal(data, new ArraySegment<double>(signal.DataChunkBuffer, 0, 3));
            }
        }

        [Fact]
        public void GwfmLongerThanOneChunkReadsOnFromWhereTheChunkEnded()
        {
            FWAppObj.FWHost = new Host { DelegateStatus = delegate (bool b) { } };
            string file = Path.Combine(work, "chunks.gwfm");
            double[] data = { 1, -2, 3, -4, 5, -6, 7, -8 };
            new BRIVATRAWfm(file, false, true).WriteData(ref data, 0, 7, 1e-9, 0);
            BRIVATRAWfm signal = new BRIVATRAWfm(file);
            signal.DataChunkBuffer = new double[4];   // two chunks of four samples
            signal.DisplayBuffer = new double[4];
            Assert.True(signal.ReadWaveform());
            Assert.True(signal.ReadNextChunk());
            Assert.Equal(new[] { 5.0, -6, 7, -8 }, signal.DataChunkBuffer);
            Assert.Equal(new[] { 3.0, -4, 7, -8 }, signal.DisplayBuffer);
            Assert.False(signal.ReadNextChunk());
        }

        [Fact]
        public void LimitOfOneThousandthIsShownInTheScaleOfItsPrefix()
        {
            // A limit of 0.001 or more takes no prefix, so its number is shown unscaled, as the value beside it.
            Assert.Equal("> 0.0010 V", new ComplianceLimit { LimitType = LimitType.GreaterThan, LowerLimit = "0.001", Unit = "V" }.ToString());
        }

        [Fact]
        public void RangeUpToZeroShowsItsLowerLimit()
        {
            Assert.Equal("-5.0000< X < 0 V", new ComplianceLimit { LimitType = LimitType.Range, LowerLimit = "-5", UpperLimit = "0", Unit = "V" }.ToString());
            Assert.Equal("> 0 V", new ComplianceLimit { LimitType = LimitType.GreaterThan, LowerLimit = "0", Unit = "V" }.ToString());
        }

        [Fact]
        public void AnnotationTableReadsBackItsRowsAndLeavesNoAssemblyResolverOnceClosed()
        {
            Host host = new Host { DelegateStatus = delegate (bool b) { } };
            host.ModuleManager.ActiveModule.AppDataFolder = work + "/";
            ResultsTableCustomAnnoSerialization table = new ResultsTableCustomAnnoSerialization("annos", "", host) { ChunkLength = 1 };
            for (int i = 0; i < 3; i++)
                table.AddRowData(new Annotation { StartIndex = i, StopIndex = i + 0.5, AnnoValue = (ulong)(10 + i), AnnoCount = 1 });
            Assert.True(table.SaveLastChunk());
            Assert.Equal(11UL, table.GetAnnotationRow(1).AnnoValue);
            Assert.Equal(0.5, table.GetAnnotationRow(0).StopIndex);
            // The resolver that matched any assembly by its simple name went with the table.
            Assert.Throws<FileNotFoundException>(() => System.Reflection.Assembly.Load("AppFrameWork, Culture=fr"));
        }

        [Fact]
        public void GridShowsEveryValueOfTheRowsItIsGiven()
        {
            Host host = new Host { DelegateStatus = delegate (bool b) { } };
            BRIVATRASuperGrid grid = new BRIVATRASuperGrid();
            grid.LoadArrayListIntoGrid(new System.Collections.ArrayList { new System.Collections.ArrayList { "Lane 0", 12.5 } }, true, host);
            grid.BRIVATRAGrid.PrimaryGrid.Columns.Add(new DevComponents.DotNetBar.SuperGrid.GridColumn("Lane"));
            grid.BRIVATRAGrid.PrimaryGrid.Columns.Add(new DevComponents.DotNetBar.SuperGrid.GridColumn("Margin"));
            Assert.Equal(12.5, grid.BRIVATRAGrid.PrimaryGrid.GetCell(0, 1).Value);
        }
    }
}
