using System;
using System.Collections.Generic;
using FenvoDex.MeasurementLib;
using FenvoDex;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;


namespace PCIECEM6RxTestPlugin
{
	/// <summary>
	/// Sigtest runner that does not block
	/// Use RunSigTest(Action onStart), when the Action has been run, the process starts
	/// To know when the process has completed, use the ISigTestMethod.ComputeResult()
	/// This method uses the ParallelProcessCount static to know how many processes the computer can handle at the same time.
	/// </summary>
	public class ParallelSigTest6 : CustSigTestLib_6, ISigTestMethod
	{
		#region variables

		/// <summary>
		/// Available slot of process that can run at same time
		/// </summary>
		public static int ParallelProcessCount { get; set; } = 2;
		/// <summary>
		/// An incremental value that states how many process are actually running now
		/// </summary>
		public static int CurrentParallelProcessRunningIndex
		{
			// Reading the value also advances it, so it works as a round-robin slot counter and
			// not as a live count. With a max count of 2, successive reads give 0, 1, 0, 1.
			get
			{
				int ret = _CurrentParallelProcessRunningIndex;
				// If this getter runs while CurrentParallelProcessMaxCount is still 0, before the
				// semaphore has ever been created, the modulo throws DivideByZeroException.
				_CurrentParallelProcessRunningIndex = (_CurrentParallelProcessRunningIndex + 1) % CurrentParallelProcessMaxCount;

				return ret;
			}
			private set
			{
				_CurrentParallelProcessRunningIndex = value;
			}
		}
		/// <summary>
		/// The max count the current semaphore was created with. Refreshed whenever the semaphore is recreated.
		/// </summary>
		public static int CurrentParallelProcessMaxCount { get; private set; } = 0;
		private static int _CurrentParallelProcessRunningIndex = 0;
		private const string OUTPATH = "SigTestResults{0}.out";
		/// <summary>
		/// OutPath to wait for when we can return back control to the GUI
		/// </summary>
		public string OutPath { get; protected set; } = "SigTestResults.out";

		/// <summary>
		/// Noise waveform passed to sigtest, if any
		/// </summary>
		public string NoiseWavefrom { get; set; } = "";

		/// <summary>
		/// The semaphore that will block if number of processes are higher than number of specified Parallel Process.
		/// Unfortunately, the constructor cannot set the SigTestSemaphore static easily, because the constructor
		/// will be called for every single instance.
		/// </summary>
		public static Semaphore SigTestSemaphore
		{
			get
			{
				// The semaphore is rebuilt whenever ParallelProcessCount has changed since it was
				// created. Any slots still held on the old instance are dropped at that point.
				if (_SigTestSemaphore != null)
				{
					if (CurrentParallelProcessMaxCount != ParallelProcessCount)
					{
						_SigTestSemaphore.Close();
						_SigTestSemaphore.Dispose();
						_SigTestSemaphore = null;
					}
				}

				if (_SigTestSemaphore == null)
				{
					// The initial count equals the maximum, so every slot is free at the start.
					// The name is null, so the semaphore is local to this process.
					_SigTestSemaphore = new Semaphore(ParallelProcessCount, ParallelProcessCount, null);
					CurrentParallelProcessMaxCount = ParallelProcessCount;
					// The setter is used here so the counter does not advance, which a read would
					// do. The counter restarts at slot 0 for the new semaphore.
					CurrentParallelProcessRunningIndex = 0;
				}

				return _SigTestSemaphore;
			}
		}
		private static Semaphore _SigTestSemaphore;

		[DllImport("kernel32.dll")]
		static extern ErrorModes SetErrorMode(ErrorModes uMode);

		private string _SigTestResultPath = null;
		public bool bWaitEvent = false;

		#endregion
		#region member functions

		/// <summary>
		/// This method blocks until the execution is finished
		/// </summary>
		public void RunSigTest()
		{
			FWDebug.PrintLine("Starting Sigtest");
			FWDebug.PrintLine("Version = " + Version);

			// The blocking path never takes a semaphore slot. Clearing the flag keeps
			// ComputeResult from releasing a slot it does not own.
			bWaitEvent = false;

			FWDebug.PrintLine("Preparing Sigtest");
			if (!string.IsNullOrEmpty(GetProperty("SigTestOutPath")))
			{
				this.OutPath = GetProperty("SigTestOutPath");
			}
			try
			{
				// This suppresses the Windows error dialogs for missing files and crashes, so a
				// failing engine process cannot stall the run waiting on a dialog.
				SetErrorMode(ErrorModes.SEM_NOOPENFILEERRORBOX | ErrorModes.SEM_NOGPFAULTERRORBOX);
				string strWaveformFile = Path.GetFileName(WaveformFile);
				string strWtffFilePath = Path.GetDirectoryName(WaveformFile);
				// Everything from the first '.' in the file name is swapped for the suffix. For
				// example, "run1.wfm" becomes "run1eye.png". A name with no '.' makes Substring
				// throw, and the catch below reports that as a sigtest error.
				string strEyePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), "eye.png");
				string strTransitionEyePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), "Transitioneye.png");
				string strReportTablePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), ".html");
				if (!Directory.Exists(AppFrameWork.FWAppObj.GetAppReportPath()))
				{
					System.IO.Directory.CreateDirectory(AppFrameWork.FWAppObj.GetAppReportPath());
				}

				if (File.Exists(strReportTablePath))
				{
					File.Delete(strReportTablePath);
				}
				if (File.Exists(strEyePath))
				{
					File.Delete(strEyePath);
				}
				if (File.Exists(strTransitionEyePath))
				{
					File.Delete(strTransitionEyePath);
				}
				// The old result file is deleted first so that the polling loop below can only see
				// a file written by this run.
				if (File.Exists(SigTestResultPath))
				{
					File.Delete(SigTestResultPath);
				}
				FWDebug.PrintLine("starting sigtest process");
				FWDebug.PrintLine("Waveform = " + WaveformFile);
				FWDebug.PrintLine("Waveform noise = " + NoiseWavefrom);
				ProcessStartInfo start;
				start = new ProcessStartInfo();


				if (string.IsNullOrEmpty(SIGTEST_RELATIVE_PATH))
				{
					FWDebug.PrintLine("sigtest relative path is null");
				}
				if (LocalRun == true)
				{
					FWDebug.PrintLine("Local path");
					start.FileName = AppFrameWork.FWAppObj.GetAppPath() + SIGTEST_RELATIVE_PATH;
				}
				else
				{
					FWDebug.PrintLine(SIGTEST_ABSOLUTE_PATH);
					start.FileName = SIGTEST_ABSOLUTE_PATH;
				}
				FWDebug.PrintLine("Sigtest run time path:" + start.FileName);

				string[] strArr;

				// A value like "Flow\Template" or "Flow/Template" is split into a TestFlow and a
				// template name. The backslash split is tried first. Both properties are
				// overwritten, so a second call sees only the plain name.
				if (TemplateFile.Contains(@"\") || TemplateFile.Contains(@"/"))
				{
					strArr = TemplateFile.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

					if (strArr.Length == 2) {
						TestFlow = strArr[0];
						TemplateFile = strArr[1];
					}
					else {
						strArr = TemplateFile.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

						if (strArr.Length == 2) {
							TestFlow = strArr[0];
							TemplateFile = strArr[1];
						}
					}

					start.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\"";
				}
				else
				{
					start.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\"";
				}

				if (TestFlow == "CEM_RXCal")
				{
					if (CTLE)
					{
						// The CTLE gain is passed only for this one flow, and only when CTLE is
						// enabled.
						start.Arguments += string.Format(" /a {0}", CTLEGain);
					}
				}

                start.Arguments = start.Arguments + " /s \"" + WaveformFile + "\" /o \"" + SigTestResultPath + "\"";

                if (NoiseWavefrom != "")
                {
                    start.Arguments = start.Arguments + " /nf \"" + NoiseWavefrom + "\"";
                }

                // This flow replaces the whole argument string built above. The test waveform is
                // renamed in place to a fixed name, and the engine is pointed at its directory
                // instead of at the file.
                if (TestFlow == "Preset_TestAC_SingleRun")
                {
                    string strRefWaveDir = GetProperty("RefWaveform");
                    if (!File.Exists(strRefWaveDir))
                    {
                        throw new AppFrameworkException("File " + strRefWaveDir + " not found!");
                    }

                    string strWtstDir = Path.GetDirectoryName(WaveformFile);

                    string strWtstDirFile = Path.GetExtension(WaveformFile);

                    // Path.GetExtension already includes the leading dot. For example, ".wfm"
                    // gives "32G_P00_d_Run1..wfm".
                    string strUpdateName = "32G_P00_d_Run1." + strWtstDirFile;
                    FWDebug.PrintLine("Update File Name " + strUpdateName);
                    string strNewFileName = strWtstDir + "\\" + strUpdateName;

                    if (File.Exists(strNewFileName))
                        File.Delete(strNewFileName);
                    strRefWaveDir = Path.GetFileName(strRefWaveDir);
                    // The move takes the caller's waveform file away from WaveformFile. Any later
                    // use of that path will not find it.
                    File.Move(WaveformFile, strNewFileName);
                    FWDebug.PrintLine("Directory = " + strWtstDir);
                    start.Arguments = Technology + " " + Version + " " + TestFlow + " /t " + TemplateFile + " /d \"" + strWtstDir + "\"" +
                        " /fs /wrefd \"" + strRefWaveDir + "\" /wtstd \"" + strUpdateName + "\" /o \"" + SigTestResultPath + "\"";
                }

                start.UseShellExecute = false;
				FWDebug.PrintLine("Sigtest Command arguments:" + start.Arguments);
				// If the executable is missing, nothing is launched. The method then falls through
				// to the polling loop and ends in the "unable to process" exception.
				if (File.Exists(start.FileName))
				{
					FWDebug.PrintLine("Executing sigtest\n");
					Process proc;
					proc = Process.Start(start);
					proc.WaitForExit();
				}
				// This waits up to about 10 s, in 1 s steps, for the result file to appear after
				// the process has exited.
				for (int i = 0; i < 10; i++)
				{
					System.Threading.Thread.Sleep(1000);
					if (File.Exists(SigTestResultPath))
					{
						AppFrameWork.FWAppObj.SetCheckCancelPoint();
						FWDebug.PrintLine("Result: " + SigTestResultPath + "\n");
						return;
					}
				}
				FWDebug.PrintLine("No Result\n");
				throw new AppFrameWork.AppFrameworkException("SigTest is unable to process the waveform. Please check your setup.");
			}
			catch (Exception ex)
			{
				FWDebug.PrintLine("Exception: " + ex.Message);
				// Every failure, including the "unable to process" exception thrown just above, is
				// rethrown as this one generic message. The original text appears only in the
				// debug log.
				throw new AppFrameWork.AppFrameworkException("Error in running sigtest");
			}
		}

		public bool IsLocalRun()
		{
			return LocalRun;
		}
		public bool IsEmbedding()
		{
			return Embedding;
		}
		public void SetEmbedding(bool bEmbed)
		{
			Embedding = bEmbed;
		}

		public List<string> GetResultValue()
		{
			return lResultValue;
		}

		public List<string> GetlResultItem()
		{
			return lResultItem;
		}

		/// <summary>
		/// Non-Blocking execution. The onStart action, when executed, indicates that the process has started on its own thread.
		/// </summary>
		/// <param name="onStart"></param>
		public void RunSigTest(Action onStart)
		{
			// This blocks until a slot is free. The slot is held past the end of this method and
			// is given back only in ComputeResult, so every call must be followed by
			// ComputeResult.
			SigTestSemaphore.WaitOne();
			// The flag marks that this instance owns a slot, which ComputeResult uses to release
			// it exactly once.
			bWaitEvent = true;
			if (onStart != null)
			{
				onStart();
			}
			if (!string.IsNullOrEmpty(GetProperty("SigTestOutPath")))
			{
				this.OutPath = GetProperty("SigTestOutPath");
			}
			try
			{
				SetErrorMode(ErrorModes.SEM_NOOPENFILEERRORBOX | ErrorModes.SEM_NOGPFAULTERRORBOX);
				string strWaveformFile = Path.GetFileName(WaveformFile);
				string strWtffFilePath = Path.GetDirectoryName(WaveformFile);
				string strEyePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), "eye.png");
				string strTransitionEyePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), "Transitioneye.png");
				string strReportTablePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), ".html");
				if (!Directory.Exists(AppFrameWork.FWAppObj.GetAppReportPath()))
				{
					System.IO.Directory.CreateDirectory(AppFrameWork.FWAppObj.GetAppReportPath());
				}

				if (File.Exists(strReportTablePath))
				{
					File.Delete(strReportTablePath);
				}
				if (File.Exists(strEyePath))
				{
					File.Delete(strEyePath);
				}
				if (File.Exists(strTransitionEyePath))
				{
					File.Delete(strTransitionEyePath);
				}
				// This path checks and deletes the report-folder OutPath, while the engine is told
				// to write to SigTestResultPath. The blocking overload deletes SigTestResultPath
				// instead.
				if (File.Exists(AppFrameWork.FWAppObj.GetAppReportPath() + "\\" + this.OutPath))
				{
					File.Delete(AppFrameWork.FWAppObj.GetAppReportPath() + "\\" + this.OutPath);
				}
				ProcessStartInfo start;
				start = new ProcessStartInfo();
				start.WindowStyle = ProcessWindowStyle.Hidden;
				if (LocalRun == true)
				{
					start.FileName = AppFrameWork.FWAppObj.GetAppPath() + SIGTEST_RELATIVE_PATH;
				}
				else
				{
					start.FileName = SIGTEST_ABSOLUTE_PATH;
				}
				FWDebug.PrintLine("Template File: " + TemplateFile);

				string[] strArr;

				if (TemplateFile.Contains(@"\") || TemplateFile.Contains(@"/")) {
					strArr = TemplateFile.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

					if (strArr.Length == 2) {
						TestFlow = strArr[0];
						TemplateFile = strArr[1];
					}
					else {
						strArr = TemplateFile.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

						if (strArr.Length == 2) {
							TestFlow = strArr[0];
							TemplateFile = strArr[1];
						}
					}

					start.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\"";
				}
				else {
					start.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\"";
				}

				start.Arguments = start.Arguments + " /s \"" + WaveformFile + "\" /o \"" + SigTestResultPath + "\"";
				start.UseShellExecute = false;
				if (File.Exists(start.FileName))
				{
					Process proc;
					proc = Process.Start(start);
					proc.WaitForExit();
				}
				// This waits up to about 20 s, in 100 ms steps, for the result file to appear after
				// the process has exited.
				for (int i = 0; i < 200; i++)
				{
					if (File.Exists(AppFrameWork.FWAppObj.GetAppReportPath() + "\\" + this.OutPath))
					{
						break;
					}
					System.Threading.Thread.Sleep(100);
				}
			}
			catch (Exception ex)
			{
				FWDebug.PrintLine("Exception: " + ex.Message);
				if (bWaitEvent)
				{
					SigTestSemaphore.Release();
					bWaitEvent = false;
				}
				throw new AppFrameWork.AppFrameworkException("Error in running sigtest");
			}
		}

		public string GetScreenshots()
		{
			return "";
		}

		public void ComputeResult()
		{
			try
			{
				string strWaveformFile = Path.GetFileName(WaveformFile);
				string strWtffFilePath = Path.GetDirectoryName(WaveformFile);
				string strEyePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), "eye.png");
				string strReportTablePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), ".html");
				string strReportOutPath = AppFrameWork.FWAppObj.GetAppReportPath() + "\\" + this.OutPath;
				if (!File.Exists(strReportOutPath))
				{
					return;
				}
				// The first line is the header. Each later line overwrites the values, so only the
				// last data row is kept. If the file is empty or has no data row, a null array is
				// dereferenced below and the catch reports an error.
				StreamReader sr = new StreamReader(AppFrameWork.FWAppObj.GetAppReportPath() + "\\" + this.OutPath);
				string[] strResultTemp = null;
				string[] strResultValue = null;
				int i = 0;

				while (sr.Peek() != -1)
				{
					// The header and value columns are paired by index. A values row shorter than
					// the header throws partway through, and the catch reports an error.
					string strHeader = sr.ReadLine();
					if (i == 0)
					{
						strResultTemp = strHeader.Split(new char[] { ',' });
					}
					else
					{
						strResultValue = strHeader.Split(new char[] { ',' });
					}
					i++;
				}
				sr.Close();
				sr.Dispose();
				lResultItem = new List<string>();
				lResultValue = new List<string>();
				for (int k = 0; k < strResultTemp.Length; k++)
				{
					lResultItem.Add(strResultTemp[k].Trim());
					lResultValue.Add(strResultValue[k]);
					if ((strResultTemp[k].Trim()) == "EH @ BER")
					{
						lResultItem.Add("Extrapolated Eye Height");
						lResultValue.Add(strResultValue[k]);
					}
					if ((strResultTemp[k].Trim()) == "EW @ BER")
					{
						lResultItem.Add("Min Eye Width");
						// The value is scaled by 1e12, which turns seconds into picoseconds:
						// 3.1E-11 becomes 31. SigTest writes a '.' decimal point, read whatever the
						// current culture; the width is written in the current culture its readers parse.
						lResultValue.Add((double.Parse(strResultValue[k], CultureInfo.InvariantCulture) * 1E+12).ToString());
					}
				}

			}
			catch (Exception ex)
			{
				FWDebug.PrintLine("Exception: " + ex.Message);
				throw new AppFrameWork.AppFrameworkException("Error in computing sigtest result");
			}
			finally
			{
				if (bWaitEvent)
				{
					SigTestSemaphore.Release();
					bWaitEvent = false;
				}
			}

		}

		#endregion
	}
}
