/*
 * Runs an external sigtest executable on a waveform file and turns its comma-separated result file
 * into parallel item and value lists. The parameterless RunSigTest builds the command line from
 * the inherited settings, starts the process and waits for it on the calling thread.
 * RunSigTest(Action) first takes a slot from a semaphore shared by all instances, which caps how
 * many runs are in flight at once. The slot stays held after that method returns and is released
 * by ComputeResult, or by the catch if the run throws. bWaitEvent records whether this instance
 * holds a slot, so it is released at most once.
 */
using System;
using System.Collections.Generic;
using FenvoDex.MeasurementLib;
using FenvoDex;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.Runtime.InteropServices;
using System.Diagnostics;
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
	public class ParallelSigTestPhoenix : CustSigTestLib_Phoenix, ISigTestMethod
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
			// Returns the current index, then advances it modulo CurrentParallelProcessMaxCount;
			// with a max of 2, reads give 0, 1, 0, 1. The max stays 0 until SigTestSemaphore has
			// been read once, and the modulo then throws DivideByZeroException.
			get
			{
				int ret = _CurrentParallelProcessRunningIndex;
				_CurrentParallelProcessRunningIndex = (_CurrentParallelProcessRunningIndex + 1) % CurrentParallelProcessMaxCount;

				return ret;
			}
			// Only SigTestSemaphore uses this setter, to restart the index at 0 without going
			// through the modulo.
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
		/// The semaphore that will block if number of processes are higher than number of specified Parallel Process.
		/// Unfortunately, the constructor cannot set the SigTestSemaphore static easily, because the constructor
		/// will be called for every single instance.
		/// </summary>
		public static Semaphore SigTestSemaphore
		{
			// Rebuilds the semaphore whenever ParallelProcessCount differs from the count it was
			// created with. For example, if it was created with 2 and the count is then set to 3,
			// the next read closes the old one and returns a new one with 3 free slots.
			get
			{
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
					// The initial count equals the maximum, so every slot starts free. A null name
					// makes the semaphore unnamed and local to this process.
					_SigTestSemaphore = new Semaphore(ParallelProcessCount, ParallelProcessCount, null);
					CurrentParallelProcessMaxCount = ParallelProcessCount;
					CurrentParallelProcessRunningIndex = 0;
				}

				return _SigTestSemaphore;
			}
		}
		private static Semaphore _SigTestSemaphore;

		/// <summary>
		/// Win32 SetErrorMode; child processes inherit the error mode, so the launched executable
		/// does not raise open-file or fault dialog boxes.
		/// </summary>
		[DllImport("kernel32.dll")]
		static extern ErrorModes SetErrorMode(ErrorModes uMode);

		private string _SigTestResultPath = null;
		/// <summary>
		/// True only while this instance holds a semaphore slot taken by RunSigTest(Action).
		/// </summary>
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

			// The blocking run never takes a slot, so clearing the flag keeps a later
			// ComputeResult from releasing a slot it does not hold.
			bWaitEvent = false;

			FWDebug.PrintLine("Preparing Sigtest");
			if (!string.IsNullOrEmpty(GetProperty("SigTestOutPath")))
			{
				this.OutPath = GetProperty("SigTestOutPath");
			}
			try
			{
				SetErrorMode(ErrorModes.SEM_NOOPENFILEERRORBOX | ErrorModes.SEM_NOGPFAULTERRORBOX);
				string strWaveformFile = Path.GetFileName(WaveformFile);
				string strWtffFilePath = Path.GetDirectoryName(WaveformFile);
				// Each derived name replaces everything from the first '.' in the file name. For
				// "run1.wfm", the suffix ".wfm" gives "run1eye.png", "run1Transitioneye.png" and
				// "run1.html". A name with no '.' makes IndexOf return -1, Substring throws, and
				// the catch reports it.
				string strEyePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), "eye.png");
				string strTransitionEyePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), "Transitioneye.png");
				string strReportTablePath = strWtffFilePath + "\\" + strWaveformFile.Replace(strWaveformFile.Substring(strWaveformFile.IndexOf(".")), ".html");
				if (!Directory.Exists(AppFrameWork.FWAppObj.GetAppReportPath()))
				{
					System.IO.Directory.CreateDirectory(AppFrameWork.FWAppObj.GetAppReportPath());
				}

				// Outputs left from an earlier run are removed so they cannot be mistaken for this
				// run's results.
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
				if (File.Exists(SigTestResultPath))
				{
					File.Delete(SigTestResultPath);
				}
				FWDebug.PrintLine("starting sigtest process");
				FWDebug.PrintLine("Waveform = " + WaveformFile);
				ProcessStartInfo start;
				start = new ProcessStartInfo();

				FWDebug.PrintLine("Sigtest weird");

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

				// "FlowA\TemplateB" sets TestFlow to "FlowA" and TemplateFile to "TemplateB". The
				// backslash split is tried first and the slash split second, and only a split into
				// exactly two parts is applied. Both properties are overwritten, so later runs see
				// the template name with no separator.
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

				// When the template name lacks "Rj_SJ", the whole argument string is rebuilt,
				// dropping any /a gain just added. For example, "6dB_CTLE" becomes template
				// "Eye_Cal" with " /a -6".
				if (TestFlow == "RXCal")
				{
					if (CTLE)
					{
						start.Arguments += string.Format(" /a {0}", CTLEGain);
					}
					if (!TemplateFile.Contains("Rj_SJ"))
					{
						start.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"Eye_Cal\" /a -" + TemplateFile.Replace("dB_CTLE", "");
					}
				}

				start.Arguments = start.Arguments + " /s \"" + WaveformFile + "\" /o \"" + SigTestResultPath + "\"";

				// For this flow the arguments are replaced entirely, and the RefWaveform property
				// must name an existing file. Path.GetExtension keeps its leading dot, so ".bin"
				// gives the name "32G_P00_d_Run1..bin".
				if (TestFlow == "Preset_TestAC_SingleRun")
				{
					string strRefWaveDir = GetProperty("RefWaveform");
					if (!File.Exists(strRefWaveDir))
					{
						throw new AppFrameworkException("File " + strRefWaveDir + " not found!");
					}

					string strWtstDir = Path.GetDirectoryName(WaveformFile);

					string strWtstDirFile = Path.GetExtension(WaveformFile);

					string strUpdateName = "32G_P00_d_Run1." + strWtstDirFile;
					FWDebug.PrintLine("Update File Name " + strUpdateName);
					string strNewFileName = strWtstDir + "\\" + strUpdateName;

					if (File.Exists(strNewFileName))
						File.Delete(strNewFileName);
					strRefWaveDir = Path.GetFileName(strRefWaveDir);
					// After the move, WaveformFile no longer exists at its old path. The reference
					// and test waveforms are passed by file name only, relative to the /d
					// directory.
					File.Move(WaveformFile, strNewFileName);
					FWDebug.PrintLine("Directory = " + strWtstDir);
					start.Arguments = Technology + " " + Version + " " + TestFlow + " /t " + TemplateFile + " /d \"" + strWtstDir + "\"" +
						" /fs /wrefd \"" + strRefWaveDir + "\" /wtstd \"" + strUpdateName + "\" /o \"" + SigTestResultPath + "\"";
				}

				start.UseShellExecute = false;
				FWDebug.PrintLine("Sigtest Command arguments:" + start.Arguments);
				// If the executable is not found, no process starts and the loop below only polls.
				if (File.Exists(start.FileName))
				{
					FWDebug.PrintLine("Executing sigtest\n");
					Process proc;
					proc = Process.Start(start);
					proc.WaitForExit();
				}
				// Polls for about 10 s in 1 s steps, sleeping before each check. If the result
				// file never appears, the loop ends and the method returns without an error.
				for (int i = 0; i < 10; i++)
				{
					System.Threading.Thread.Sleep(1000);
					if (File.Exists(SigTestResultPath))
					{
						AppFrameWork.FWAppObj.SetCheckCancelPoint();
						return;
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure, including a missing reference waveform, is rethrown with the same
				// generic message; the detail goes only to the debug log.
				FWDebug.PrintLine("Exception: " + ex.Message);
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

		/// <summary>
		/// Returns the list ComputeResult last built, as the same object rather than a copy.
		/// </summary>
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
			// Blocks the calling thread until a slot is free. The slot is held until
			// ComputeResult's finally or the catch below releases it. onStart and GetProperty run
			// outside the try, so if they throw, the slot stays held until ComputeResult runs on
			// this instance.
			SigTestSemaphore.WaitOne();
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
				// This run waits on the report path joined with OutPath, so a stale file there is
				// removed first and the poll below only sees fresh output.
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

				// This command line has no CTLE or preset handling; it is the same for every test
				// flow.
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
				// The slot is released only if held, and the flag is cleared so ComputeResult's
				// finally cannot release it a second time.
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

		/// <summary>
		/// Returns early if the report file is missing, and its finally still frees this instance's
		/// slot, so a run that produced no output does not keep a semaphore slot.
		/// </summary>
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
				// Only the header line and the last data line are kept. A file with just a header
				// leaves the values null, and the catch then reports an error.
				StreamReader sr = new StreamReader(AppFrameWork.FWAppObj.GetAppReportPath() + "\\" + this.OutPath);
				string[] strResultTemp = null;
				string[] strResultValue = null;
				int i = 0;

				while (sr.Peek() != -1)
				{
					string strHeader = sr.ReadLine();
					if (i == 0)
					{
						// The split is a plain comma split, so a quoted field that contains a
						// comma spreads across columns.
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
				// Header and value columns are paired by index. A values row shorter than the
				// header throws partway through, and the catch reports it.
				for (int k = 0; k < strResultTemp.Length; k++)
				{
					lResultItem.Add(strResultTemp[k].Trim());
					lResultValue.Add(strResultValue[k]);
					// The eye height value is added a second time under another item name, so the
					// item and value lists stay the same length.
					if ((strResultTemp[k].Trim()) == "EH @ BER")
					{
						lResultItem.Add("Extrapolated Eye Height");
						lResultValue.Add(strResultValue[k]);
					}
					if ((strResultTemp[k].Trim()) == "EW @ BER")
					{
						lResultItem.Add("Min Eye Width");
						// The value is scaled by 1e12, which turns seconds into picoseconds:
						// 3.1E-11 becomes 31. It is parsed with the invariant culture but written
						// in the current culture.
						lResultValue.Add((double.Parse(strResultValue[k], System.Globalization.CultureInfo.InvariantCulture) * 1E+12).ToString());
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
				// This finally also runs after the early return above, and a blocking run has
				// already cleared the flag, so nothing is released for it.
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
