/*
 * Runs external electrical and protocol decoders over captured waveform files and shows the result
 * for each file in tabbed decoder views. Waveform folders under the app data path are listed by
 * test mode. Decode builds one tab per entry of ActiveWfmPaths and starts one task per file. A
 * semaphore and a table of numbered slots limit how many tasks run at once, and each task runs
 * RunElectricalDecode and then RunProtocolDecode in its slot. Both runners start a child process,
 * collect its output into a shared line list under one lock, and search only lines added since
 * they started for a tag carrying their slot number. A shared counter of pending files makes a new
 * Decode wait for the previous one and re-enables the application once every file is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppFrameWork;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using PCIECEM6RxTestPlugin.Protocols;
using Newtonsoft.Json.Linq;
using AppFrameWork.DebugConsole;
using PCIECEM6RxTestPlugin.Controls;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Used through the single shared Instance, so the decode state (counter, semaphore, output
    /// lists) is shared by every Decode call on it.
    /// </summary>
    public class PCIEDecoder
    {
        /// <summary>
        /// Describes one waveform folder: the test mode it is built from, a display description,
        /// the folder path and, once listed, the matching waveform files.
        /// </summary>
        public struct WaveformLocationEntry
        {
            public string TestMode;
            public string Description;
            public string Path;
            /// <summary>
            /// Null in the stored entries; it is filled only on the copies returned by
            /// GetAllWaveforms and GetWaveforms, because the struct is copied out of the list
            /// before the assignment.
            /// </summary>
            public string[] Files;
        }

        private TabbedDecoderView _CursorDecoderView;
        private TabbedDecoderView CursorDecoderView
        {
            get
            {
                // A new view is made whenever the previous one was disposed, for example after its
                // window closed, and each new instance is hooked to DecoderView_SizeChanged so its
                // tab layout follows its host.
                if (_CursorDecoderView == null || _CursorDecoderView.IsDisposed) {
                    _CursorDecoderView = new TabbedDecoderView();
                    _CursorDecoderView.SizeChanged += DecoderView_SizeChanged;
                }
                return _CursorDecoderView;
            }
        }

        private TabbedDecoderView _PresetDecoderView;
        /// <summary>
        /// Same lazy re-creation as CursorDecoderView, used by the preset (non-cursor) run.
        /// </summary>
        private TabbedDecoderView PresetDecoderView
        {
            get
            {
                if (_PresetDecoderView == null || _PresetDecoderView.IsDisposed)
                {
                    _PresetDecoderView = new TabbedDecoderView();
                    _PresetDecoderView.SizeChanged += DecoderView_SizeChanged;
                }
                return _PresetDecoderView;
            }
        }

        public static PCIEDecoder Instance { get; private set; }
        /// <summary>
        /// Creates the instance once, before any member of the class is first used.
        /// </summary>
        static PCIEDecoder()
        {
            Instance = new PCIEDecoder();
        }

        /// <summary>
        /// Replaces the list instead of appending to it, so calling this after the constructor
        /// leaves three entries rather than six; for TestModes[1] the path is
        /// &lt;appdata&gt;\Waveform\TXResponse.
        /// </summary>
        public void InitializeWaveformPath()
        {
            string strAppFolder = FWAppObj.GetAppAppDataPath();
            string strWfmPath = "{0}\\Waveform\\{1}";

            WfmLocations = new List<WaveformLocationEntry>();
            WfmLocations.Add(new WaveformLocationEntry() { TestMode = TestModes[0], Description = "TX Initial Link EQ Test", Path = string.Format(strWfmPath, strAppFolder, TestModes[0]) });
            WfmLocations.Add(new WaveformLocationEntry() { TestMode = TestModes[1], Description = "TX EQ Response Test", Path = string.Format(strWfmPath, strAppFolder, TestModes[1]) });
            WfmLocations.Add(new WaveformLocationEntry() { TestMode = TestModes[2], Description = "TX EQ Cursor Response Test", Path = string.Format(strWfmPath, strAppFolder, TestModes[2]) });
        }
        List<WaveformLocationEntry> WfmLocations { get; set; } = new List<WaveformLocationEntry>();
        public string ActiveTestMode { get; set; } = "";
        /// <summary>
        /// Full paths of the files to decode; this must be set before Decode, whose loops enumerate
        /// it without a null check.
        /// </summary>
        public IEnumerable<string> ActiveWfmPaths { get; set; } = null;
        public string DecodeOutputFile { get; private set; } = "";
        public string DecodeOutputPath { get; private set; } = "";
        /// <summary>
        /// Order matters: the WfmLocations entries and their folder names are taken from indexes 0,
        /// 1 and 2.
        /// </summary>
        public string[] TestModes = new string[] { "TXINitial", "TXResponse", "TXResponseCursor" };
        /// <summary>
        /// Guards availableSlots inside Decode so two tasks cannot claim the same slot number.
        /// </summary>
        private object arrayAccessLock = new object();
        /// <summary>
        /// //number of tasks in queue plus currently running tasks.
        /// </summary>
        private int semaphoreAccessCount = 0;
        /// <summary>
        /// Limits how many decode tasks run at once; each Decode batch replaces it with a fresh
        /// instance sized to MaxThreadSpawn.
        /// </summary>
        private SemaphoreSlim semaphore;
        Dictionary<string, bool> runningTasks = new Dictionary<string, bool>();

        /// <summary>
        /// Every line that any child process writes to standard error or standard output, shared by
        /// all concurrent decodes; both lists are null until Initialize or Decode creates them, and
        /// the runners read outputLines.Count, so one of those must run first.
        /// </summary>
        List<string> errorLines = null;
        List<string> outputLines = null;
        /// <summary>
        /// Serializes access to errorLines and outputLines between the process output callbacks,
        /// the start-index snapshots and FindLastOutputLine.
        /// </summary>
        object fwDebugLock = new object();

        /// <summary>
        /// Fills WfmLocations with one entry per test mode; no directories are created or checked
        /// here.
        /// </summary>
        public PCIEDecoder()
        {
            string strAppFolder = FWAppObj.GetAppAppDataPath();
            string strWfmPath = "{0}\\Waveform\\{1}";

            WfmLocations.Add(new WaveformLocationEntry() { TestMode = TestModes[0], Description = "TX Initial Link EQ Test", Path = string.Format(strWfmPath, strAppFolder, TestModes[0]) });
            WfmLocations.Add(new WaveformLocationEntry() { TestMode = TestModes[1], Description = "TX EQ Response Test", Path = string.Format(strWfmPath, strAppFolder, TestModes[1]) });
            WfmLocations.Add(new WaveformLocationEntry() { TestMode = TestModes[2], Description = "TX EQ Cursor Response Test", Path = string.Format(strWfmPath, strAppFolder, TestModes[2]) });
        }

        /// <summary>
        /// Returns a copy of each location whose folder exists and holds at least one file. Files
        /// keeps only .bin, .trc and .wfm names, compared case-sensitively, so CAP.BIN is dropped;
        /// a folder holding only other files is still returned, with an empty Files array.
        /// </summary>
        public IEnumerable<WaveformLocationEntry> GetAllWaveforms()
        {
            List<WaveformLocationEntry> wfmLocations = new List<WaveformLocationEntry>();
            var validExt = new string[] { ".bin", ".trc", ".wfm" };
            for (int i = 0; i < WfmLocations.Count(); i++)
            {
                var wfm = WfmLocations[i];
                if (System.IO.Directory.Exists(wfm.Path))
                {
                    var files = System.IO.Directory.GetFiles(wfm.Path);
                    if (files.Count() > 0)
                    {
                        wfm.Files = files.Where(s => validExt.Contains(Path.GetExtension(s))).ToArray();
                        wfmLocations.Add(wfm);
                    }
                }
            }

            return wfmLocations;
        }

        /// <summary>
        /// Same listing as GetAllWaveforms, but the argument is matched against Description, not
        /// TestMode, so a caller passes text such as "TX EQ Response Test"; unmatched text gives an
        /// empty result.
        /// </summary>
        public IEnumerable<WaveformLocationEntry> GetWaveforms(string strTestMode)
        {
            List<WaveformLocationEntry> wfmLocations = new List<WaveformLocationEntry>();
            var validExt = new string[] { ".bin", ".trc", ".wfm" };
            for (int i = 0; i < WfmLocations.Count(); i++)
            {
                if (WfmLocations[i].Description == strTestMode)
                {
                    var wfm = WfmLocations[i];
                    if (System.IO.Directory.Exists(wfm.Path))
                    {
                        var files = System.IO.Directory.GetFiles(wfm.Path);
                        if (files.Count() > 0)
                        {
                            wfm.Files = files.Where(s => validExt.Contains(Path.GetExtension(s))).ToArray();
                            wfmLocations.Add(wfm);
                        }
                    }
                }
            }

            return wfmLocations;
        }

        /// <summary>
        /// Being async void, this cannot be awaited by callers, nor can they catch its exceptions.
        /// Control returns to the caller at the first await, by which time the tabs are shown and
        /// the application is disabled.
        /// </summary>
        public async void Decode(bool isMeasureTxCursor = false)
        {
            // Four concurrent decodes by default; if MaxThreadSpawn is missing or not an integer,
            // the parse throws and the empty catch keeps 4.
            int numThreads = 4;
            try
            {
                numThreads = int.Parse(FWAppObj.GetProperty("MaxThreadSpawn"));
            }
            catch { }

            // One flag per concurrent decode, where true means the slot number is free. The slot
            // index becomes runIndex for both decoders, which print it back as thread1, thread2
            // and so on.
            bool[] availableSlots = new bool[numThreads] ;
            for (int i = 0; i < numThreads; i++)
            {
                availableSlots[i] = true;
            }

            ((Control)FWAppObj.FWCurrentAppModule.Panels[0]).Parent.Enabled = false;
            // Results for every file go into one folder per test mode, for example
            // <appdata>\Report\Result\TXResponseDecoded, which is created if absent.
            string outPath = string.Format("{0}\\Report\\Result\\{1}Decoded", FWAppObj.GetAppAppDataPath(), ActiveTestMode);
                    
            if (!System.IO.Directory.Exists(outPath))
            {
                System.IO.Directory.CreateDirectory(outPath);
            }

            TabbedDecoderView decoderView = null;
            string strDecoderView = "";

            // The cursor test and the preset test keep separate views, so a run clears only the
            // tabs of its own kind.
            if (isMeasureTxCursor)
            {
                decoderView = CursorDecoderView;
                strDecoderView = "PCIe Cursor Decoder";
            }
            else
            {
                decoderView = PresetDecoderView;
                strDecoderView = "PCIe Preset Decoder";
            }


            decoderView.ClearTabs();

            // Runs the action on the control's UI thread, through Invoke when called from a worker
            // task, because WinForms controls may only be changed on the thread that created them.
            Action<Control, Action<Control>> exec = new Action<Control, Action<Control>>((ctrl, action) =>
            {
                if (ctrl.InvokeRequired)
                {
                    ctrl.Invoke(new Action(() =>
                    {
                        action(ctrl);
                    }));
                }
                else
                {
                    action(ctrl);
                }
            });

            // Keyed by file name, which the worker tasks use to find their tab; two paths with the
            // same file name make Add throw.
            Dictionary<string, DecoderView> controls = new Dictionary<string, DecoderView>();
            foreach (string wfmPath in ActiveWfmPaths)
            {
                //add tabs:
                DecoderView decoderView2 = new DecoderView();
                TabPage tab = new TabPage();
                string name = Path.GetFileName(wfmPath);
                controls.Add(name, decoderView2);
                tab.Controls.Add(decoderView2);
                tab.Name = name;
                tab.Padding = new System.Windows.Forms.Padding(3);
                tab.Size = new System.Drawing.Size(621, 503);
                tab.TabIndex = 0;
                tab.Text = name;
                tab.UseVisualStyleBackColor = true;
                decoderView2.Dock = DockStyle.Fill;

                exec(decoderView, (ctrl) => { (ctrl as TabbedDecoderView).AddTab(tab); });
                exec(decoderView2, (ctrl) => { (ctrl as DecoderView).SetWaiting(); });
            }

            FWAppObj.LiveUpdateFormControl(strDecoderView, decoderView);

            // Blocks until the shared pending counter drops to zero, polling once a second. It is
            // used first to wait for files still running from an earlier Decode, then to wait for
            // this batch to finish.
            Action cleanup = new Action(() =>
            {
                while (Interlocked.CompareExchange(ref semaphoreAccessCount, 0, 0) > 0)
                {
                    Thread.Sleep(1000);
                }
            });
            

            // The batch starts only after earlier work has drained. The counter is raised by the
            // whole file count before any task starts, so the second cleanup wait cannot see zero
            // until every task has reached its finally block.
            await Task.Run(cleanup).ContinueWith((t) =>
            {
                Interlocked.Add(ref semaphoreAccessCount, ActiveWfmPaths.Count());
                if (semaphore != null)
                {
                    // The old semaphore is disposed only after the counter reached zero, and each
                    // task releases before it decrements, so no earlier task still uses it.
                    semaphore.Dispose();
                    semaphore = null;
                }
                semaphore = new SemaphoreSlim(numThreads, numThreads);
                // New output lists for this batch; they are replaced only after the earlier batch
                // drained, so no running decoder loses the lines it is searching.
                errorLines = new List<string>();
                outputLines = new List<string>();
                
                foreach (string wfm in ActiveWfmPaths)
                {
                    // Each file gets its own task, started without being awaited; completion is
                    // tracked only through semaphoreAccessCount.
                    Task.Run(async () =>
                    {
                        // At most numThreads tasks get past this point at once, and there are
                        // numThreads slots, so a free slot always exists for each task that does.
                        await semaphore.WaitAsync();
                        
                        double electricalResult = double.MaxValue;
                        IEnumerable<double> protocolResults = null;
                        string decodeFile = Path.GetFileName(wfm);
                        string outFile = $"{outPath}\\{decodeFile}.log";
                        DecodeOutputPath = outPath;

                        var control = controls[decodeFile];
                        exec(control, (ctrl) => { (ctrl as DecoderView).SetRunning(decodeFile); });
                        bool passed = false;
                        IList<PCIEPacket> pkts = null;
                        int decodeSlot = -1;

                        // Claims the lowest free slot under the lock, with a random 10–500 ms
                        // sleep before each attempt to spread out tasks that arrive together. With
                        // two slots, task A takes 0 and task B takes 1, while a third task waits
                        // at the semaphore until one of them is released.
                        while (decodeSlot < 0)
                        {
                            Thread.Sleep((new Random()).Next(10, 500));
                            lock (arrayAccessLock)
                            {
                                for (int i = 0; i < availableSlots.Length; i++)
                                {
                                    if (availableSlots[i])
                                    {
                                        availableSlots[i] = false;
                                        decodeSlot = i;
                                        break;
                                    }
                                }
                            }
                        }

                        // An exception from either decoder is only written to debug output; the
                        // results then keep their defaults, double.MaxValue and null, so the file
                        // is reported as failed.
                        try
                        {
                            //electrical decode:
                            electricalResult = RunElectricalDecode(wfm, outPath, false, decodeSlot);

                            //protocol decode:
                            protocolResults = RunProtocolDecode("C:\\xxx", wfm, outPath, isMeasureTxCursor ? "True" : "False", decodeSlot);
                        }
                        catch (Exception e)
                        {
                            Debug.WriteLine(e.Message);
                        }
                        finally
                        {
                            // The slot is freed, the semaphore released and the pending counter
                            // lowered even when a decoder threw. The decrement comes last, so the
                            // semaphore cannot be disposed while a release is still pending.
                            lock (arrayAccessLock)
                            {
                                availableSlots[decodeSlot] = true;
                            }
                            semaphore.Release();
                            Interlocked.Decrement(ref semaphoreAccessCount);
                        }

                        // Passes only when the electrical value lies strictly between -100 and 100
                        // and the protocol decoder returned a result list; 12.5 with six protocol
                        // values passes, while the failure value double.MaxValue fails.
                        passed = (electricalResult < 100.0 && electricalResult > -100.0 && protocolResults != null) ? true : false;
                        if(protocolResults != null)
                        {
                            pkts = LoadDecodedDataFile(outFile);
                        }

                        // Builds the image base name by turning separators and dots into
                        // underscores, so cap1.bin becomes cap1_bin, giving cap1_bin_e.png and
                        // cap1_bin.png in the output folder.
                        var newFileName = decodeFile.Replace("C:\\", "").Replace("\\", "_").Replace("/", "_").Replace(".", "_");
                        
                        // When the protocol decode produced nothing, 9e36 is passed in place of
                        // its last value.
                        exec(control, (ctrl) => { (ctrl as DecoderView).UpdateDecodeResult(passed, pkts, electricalResult, protocolResults?.Last() ?? 9e36, outPath + "\\" + newFileName + "_e.png", outPath + "\\" + newFileName + ".png"); });
                    });
                }
            });


            // Once every task has lowered the counter, the parent of the first panel is re-enabled
            // on that panel's UI thread.
            await Task.Run(cleanup).ContinueWith((t) =>
            {
                //unlock the app
                ((Control)FWAppObj.FWCurrentAppModule.Panels[0]).Invoke((Action)(() => { ((Control)FWAppObj.FWCurrentAppModule.Panels[0]).Parent.Enabled = true; }));
            });
        }

        /// <summary>
        /// Passes true to IsMultiline only when the view sits on a form that has no owner form; a
        /// view not on a form, or on an owned form, gets false.
        /// </summary>
        void DecoderView_SizeChanged(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            Form frm = ctrl?.FindForm();
            Form ownerForm = frm?.Owner;


            (sender as TabbedDecoderView)?.IsMultiline(frm != null && ownerForm == null);
        }
        /// <summary>
        /// Parses each line of the decoder log into a packet through PCIEPacketFactory; it returns
        /// null rather than an empty list when the file is missing or has no lines.
        /// </summary>
        IList<PCIEPacket> LoadDecodedDataFile(string filePath)
        {
            if (!File.Exists(filePath))
                return null;

            string[] lines = File.ReadAllLines(filePath);

            List<PCIEPacket> packets = lines.Select(p =>
            {
                var pkt = PCIEPacketFactory.CreatePacket(p);
                return pkt;
            }).ToList();

            return packets.Count() > 0 ? packets : null;
        }

        /// <summary>
        /// //this uses python
        /// </summary>
        /// <param name="srcWaveform"></param>
        /// <param name="outPath"></param>
        /// <param name="runIndex"></param>
        /// <returns></returns>
        Task<double> RunElectricalDecodeAsync(string srcWaveform, string outPath, bool showPlot = false, int runIndex = 0)
        {
            // Runs the blocking decoder on a thread-pool thread.
            return Task.Run(() => RunElectricalDecode(srcWaveform, outPath, showPlot, runIndex));
        }

        /// <summary>
        /// Blocks the caller until that background run finishes, then returns its value.
        /// </summary>
        double RunElectricalDecodeSync(string srcWaveform, string outPath, bool showPlot = false, int runIndex = 0)
        {
            var result = RunElectricalDecodeAsync(srcWaveform, outPath, showPlot, runIndex);
            result.Wait();
            return result.Result;
        }

        /// <summary>
        /// Runs the electrical decoder executable for one waveform and returns the number it
        /// prints, or double.MaxValue on an error exit, a timeout, or a missing or unparsable
        /// result. Its arguments are the waveform, the output folder, the plot flag, the one-based
        /// slot number and a fixed 50.
        /// </summary>
        public double RunElectricalDecode(string dutWaveform, string outPath, bool showPlot = false, int runIndex = 0)
        {
            string progPath = AppFrameWork.FWAppObj.GetAppPath() + @"\scripts\txresponseElectrical.py";
            ProcessStartInfo si = new ProcessStartInfo();

            string strShowPlot = showPlot ? "True" : "False";
            // One-based: slot 0 is passed as 1, and this number must match the thread number in
            // the result tag.
            string strRunIndex = (runIndex + 1).ToString();
            si.FileName = AppFrameWork.FWAppObj.GetAppPath() + "\\bin\\txresponseElectrical.exe";

            //dutWaveform
            si.Arguments = string.Format("\"{0}\" \"{1}\" {2} {3} 50", dutWaveform, outPath, strShowPlot, strRunIndex);
            si.UseShellExecute = false;
            si.RedirectStandardOutput = true;
            si.RedirectStandardError = true;
            si.CreateNoWindow = true;
            si.Verb = "runas";

            // Counts the output lines that exist before this process starts; only later lines are
            // searched, so older results carrying the same tag are ignored.
            int outputStart;
            lock (fwDebugLock)
            {
                outputStart = outputLines.Count;
            }

            Process pr = System.Diagnostics.Process.Start(si);
            
            // Both streams are read asynchronously into the shared lists, where the handlers
            // append each line as it arrives.
            pr.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);
            pr.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
            pr.BeginErrorReadLine();
            pr.BeginOutputReadLine();

            // Waits 2 s, then polls for exit every 100 ms up to 1200 times, about two minutes in
            // all.
            Thread.Sleep(500);
            Thread.Sleep(1500);
            
            int maxwait = 1200;
            int cntwait = 0;
            while (cntwait++ < maxwait)
            {
                if (pr.HasExited) break;
                Thread.Sleep(100);
            }

            Thread.Yield();
            Thread.Sleep(500);
            bool timedout = false;

            // A process still running after the wait is killed and treated as timed out.
            if (pr.HasExited == false)
            {
                timedout = true;
                pr.Kill();
                Thread.Sleep(100);
            }

            // Exit code -1 or 255 shows an error box, with either the timeout text or the code,
            // and gives the failure value; any other exit code goes on to read the printed result.
            if (pr.ExitCode == -1 || pr.ExitCode == 255)
            {
                if (timedout)
                    FWAppObj.ShowMessage("Decoding timed out", "Error", "OK");
                else
                    FWAppObj.ShowMessage("Error:" + pr.ExitCode.ToString(), "Error", "OK");
                return double.MaxValue;
            }

                     
            // The tag the decoder prints before its value, for example
            // thread2electricalresult>12.5 for slot 1.
            string resultIdentifier = "thread" + (runIndex + 1) + "electricalresult>";

            string resultLine = "";
            int cnt = 50;

            // Output callbacks can lag behind process exit, so the tag is polled up to 50 times at
            // 500 ms, about 25 s.
            while (cnt > 0 && string.IsNullOrEmpty(resultLine = FindLastOutputLine(resultIdentifier, outputStart)))
            {
                Thread.Yield();
                Thread.Sleep(500);
                cnt--;
            }

            if (!string.IsNullOrEmpty(resultLine))
            {
                // The stored line still ends in \r\n; double.TryParse accepts trailing white space
                // by default, so 12.5\r\n parses as 12.5.
                resultLine = resultLine.Replace(resultIdentifier, "");
                double result;
                if(double.TryParse(resultLine, out result))
                    return result;
            }

            return double.MaxValue;
        }

        /// <summary>
        /// Creates the shared output lists, which are needed before either decoder is called
        /// outside Decode (Decode creates its own).
        /// </summary>
        public void Initialize()
        {
            errorLines = new List<string>();
            outputLines = new List<string>();
        }

        /// <summary>
        /// Returns the last line after startIndex that begins with the tag, or null when none does;
        /// the lock keeps the callbacks from adding lines during the scan.
        /// </summary>
        private string FindLastOutputLine(string identifier, int startIndex)
        {
            lock (fwDebugLock)
            {
                return outputLines.Skip(startIndex).LastOrDefault((str) => str.StartsWith(identifier));
            }
        }

        /// <summary>
        /// this uses c++
        /// </summary>
        /// <param name="srcWaveform"></param>
        /// <param name="dutWaveform"></param>
        /// <param name="outPath"></param>
        /// <param name="strCursor"></param>
        /// <param name="runIndex"></param>
        /// <returns></returns>
        Task<IEnumerable<double>> RunProtocolDecodeAsync(string srcWaveform, string dutWaveform, string outPath, string strCursor = "False", int runIndex = 0)
        {
            return Task.Run(()=> RunProtocolDecode(srcWaveform, dutWaveform, outPath, strCursor, runIndex));
        }

        IEnumerable<double> RunProtocolDecodeSync(string srcWaveform, string dutWaveform, string outPath, string strCursor = "False", int runIndex = 0)
        {
            var result = RunProtocolDecodeAsync(srcWaveform, dutWaveform, outPath, strCursor, runIndex);
            result.Wait();
            return result.Result;
        }

        /// <summary>
        /// Runs the protocol decoder for one waveform and returns its comma-separated results, or
        /// null on an error exit, a timeout, a missing tag or a wrong value count. strCursor is
        /// "True" for the cursor test and "False" otherwise.
        /// </summary>
        public IEnumerable<double> RunProtocolDecode(string srcWaveform, string dutWaveform, string outPath, string strCursor = "False", int runIndex = 0)
        {
            IEnumerable<double> result = null;
            string progPath = AppFrameWork.FWAppObj.GetAppPath() + @"\scripts\txresponse.py";
            ProcessStartInfo si = new ProcessStartInfo();
            string ctleSetting = FWAppObj.GetProperty("CTLESetting");
            string strRunIndex = (runIndex + 1).ToString();

            // An empty or missing CTLESetting falls back to auto.
            if (string.IsNullOrEmpty(ctleSetting))
            {
                ctleSetting = "auto";
            }

            int outputStart;
            lock (fwDebugLock)
            {
                outputStart = outputLines.Count;
            }

            // In Developer mode, unless UserRunMode is "True", the Python script runs with its own
            // path as the first argument; otherwise the bundled executable runs. The two branches
            // test TxResponseStart in opposite ways: Python gets srcWaveform when it is not
            // "Decode", the executable gets it when it is, and each gets "None" in the other case.
            if (FWAppObj.AppMode == AppMode.Developer && FWAppObj.GetProperty("UserRunMode") != "True")
            {
                //run program in Python
                si.FileName = @"C:\Python27\python.exe";
                if (FWAppObj.GetProperty("TxResponseStart") != "Decode")
                    si.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" {4} {5} {6}", progPath, dutWaveform, outPath, srcWaveform, strCursor, ctleSetting, strRunIndex);
                else
                    si.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" {4} {5} {6}", progPath, dutWaveform, outPath, "None", strCursor, ctleSetting, strRunIndex);

            }
            else
            {
                //run executable
                si.FileName = AppFrameWork.FWAppObj.GetAppPath() + "\\bin\\txresponse.exe";

                if (FWAppObj.GetProperty("TxResponseStart") == "Decode")
                    si.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" {4} {5}", dutWaveform, outPath, srcWaveform, strCursor, ctleSetting, strRunIndex);
                else
                    si.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" {4} {5}", dutWaveform, outPath, "None", strCursor, ctleSetting, strRunIndex);
            }

            si.UseShellExecute = false;
            si.RedirectStandardOutput = true;
            si.RedirectStandardError = true;
            si.CreateNoWindow = true;
            si.Verb = "runas";

            Process pr = System.Diagnostics.Process.Start(si);

            pr.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);
            pr.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
            pr.BeginErrorReadLine();
            pr.BeginOutputReadLine();

            //wait until process has started:
            Thread.Sleep(500);
            // After 2.5 s of fixed waiting, polls for exit every 100 ms up to 3000 times, about
            // five minutes, then waits 2 s more.
            int maxwait = 3000;
            int cntwait = 0;
            if (runIndex > 1)
                maxwait = 3000;

            Thread.Sleep(500);
            Thread.Sleep(1500);
            while (cntwait++ < maxwait)
            {
                if (pr.HasExited) break;
                Thread.Sleep(100);
            }

            Thread.Yield();
            Thread.Sleep(2000);


            //if we need to do fail-retrain after last decode, we might just need to kill the process to restart and keep decoding new IC data. Just wait for some time
            //and terminate, and consider the data valid
            bool timedout = false;
            if (pr.HasExited == false)
            {
                timedout = true;
                pr.Kill();
                Thread.Sleep(100);
            }


            // Exit code -1 or 255 returns null. A timeout is logged to the run stats; any other
            // error shows a CTLE message box when CTLESetting is not auto, and is only logged when
            // it is.
            if (pr.ExitCode == -1 || pr.ExitCode == 255)
            {
                if (timedout)
                    FWAppObj.UpdateRunStats("Decoding time out: " + pr.ExitCode.ToString() + "\n");
                else
                {
                    if (FWAppObj.GetProperty("CTLESetting").ToUpper() != "AUTO") //User ignore option
                    {
                        FWAppObj.ShowMessage("Decode error occurred. Please adjust CTLE value on Configuration - CTLE setting", "Error", "OK");
                    }
                    else
                    {
                        //continue automatically
                        FWAppObj.UpdateRunStats("Decode error occured...continue tho next test.\n");
                    }
                }
                return null;

            }


            // The tag for this slot, for example thread1decoderesult> for slot 0; it is polled up
            // to 80 times at 500 ms, about 40 s.
            string resultIdentifier = "thread" + (runIndex + 1) + "decoderesult>";
            //output string to be in format TRISE1, TRISE2, TFALL1, TFALL2, JRMS for non-cursor test
            //output string to te in format TRISE1, TRISE2, TFALL1, TFALL2, JRMS, CURSOR1, CURSOR2 for cursor test
            string resultLine = "";
            int cnt = 80;
            while (cnt > 0 && string.IsNullOrEmpty(resultLine = FindLastOutputLine(resultIdentifier, outputStart)))
            {
                Thread.Yield();
                Thread.Sleep(500);
                cnt--;
            }

            FWDebug.PrintLine("Found Decoded transition line: " + resultLine);
            if (string.IsNullOrEmpty(resultLine))
            {
                // When no result line is found there is no protocol result, in cursor and
                // non-cursor runs alike, so null is returned and the waveform is marked failed.
                return null;
            }

            resultLine = resultLine.Replace(resultIdentifier, "");
            
            // A field that does not parse becomes double.MaxValue instead of failing the call. The
            // query is deferred, so the split and parse run again on each Count and on each later
            // enumeration by the caller.
            var results = from v in resultLine.Split(',') select (double.TryParse(v, out double d) ? d : double.MaxValue);

            // Only an exact count is accepted: six values when strCursor is "False" and seven for
            // any other value, so a cursor run that prints six values returns null.
            if (strCursor == "False")
            {
                if (results.Count() == 6)
                    result = results;
            }
            else //calc cursor data included
            {
                if (results.Count() == 7)
                    result = results;
                //return an array of 7 values
            }

            return result;
        }

        /// <summary>
        /// A null Data marks the end of the stream and is skipped; each line is stored with \r\n
        /// appended and echoed to the debug console.
        /// </summary>
        void p_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            lock (fwDebugLock)
            {
                if (e.Data != null)
                {
                    string newLine = e.Data.ToString() + "\r\n";
                    errorLines.Add(newLine);
                    FWDebug.Print(newLine);
                }
            }
        }

        /// <summary>
        /// Same as the error handler, but it fills outputLines, the list FindLastOutputLine
        /// searches for result tags.
        /// </summary>
        void p_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            lock (fwDebugLock)
            {
                if (e.Data != null)
                {
                    string newLine = e.Data.ToString() + "\r\n";
                    outputLines.Add(newLine);
                    FWDebug.Print(newLine);
                }
            }
        }
    }
}
