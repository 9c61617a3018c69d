/*
 * Controls an oscilloscope by sending SCPI text commands through the Equipment base class's
 * WriteCmd, Query and ReadCmd. Every WriteCmd on this object first passes a cancel-point check.
 * Measurements come from splitting the comma-separated reply to :MEAS:RESULTS? into one block per
 * measurement and reading one statistic from the matching block. Single acquisition, waveform
 * saving and Wait finish by polling *OPC? in timed loops, each bounded by a poll count derived
 * from TIME_OUT_SECONDS. Several steps report progress through FWAppObj.FWHost.StatusMessage.
 */
using System;
using System.Linq;
using System.Management;
using System.Threading;

using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace EquipmentLib
{
	public class KeysightDCAScope
	: AppFrameWork.TestEquipmentObj.Equipment,
	IOscilloscope,
    IGenericIO
	{

		#region Variables Definitions
		/// <summary>
		/// GetMeasurementByStats returns this when no block matches the requested measurement or
		/// the block lacks the requested statistic.
		/// </summary>
		private const double INVALID_MEASUREMENT = 9E+37;
		/// <summary>
		/// Used as a poll count rather than as seconds. RunSingle and SaveWaveform allow 60 polls,
		/// while Wait allows 60 * 1000 / 10000 = 6.
		/// </summary>
		private const int TIME_OUT_SECONDS = 60;
		#endregion

		#region Enums Definitions

		public enum SCOPE_MEAS
		{
			DELT,
			DUTY,
			FALL,
			FREQ,
			JITT,
			NWID,
			PWID,
			PHAS,
			PER,
			RIS,
			TEDG,
			TMAX,
			TMIN,
			TVOL,
			VAMP,
			VLOW,
			VMID,
			VUPP,
			VTIM,
			VAV,
			APOW,
			OMA,
			OVER,
			PRES,
			VMAX,
			VMIN,
			VPP,
			PPHR,
			VRMS,
			VBAS,
			VTOP,
		}

		/// <summary>
		/// GetMeasurementByStats accepts a statistic only if, after upper-casing, it starts with
		/// one of these names. So "max" and "MAXIMUM" pass, and "average" throws.
		/// </summary>
		public enum MEAS_STATS
		{
			CURR, //current
			COUN, //count
			MAX, //maximum
			MEAN, //mean
			MIN, //minimum
			SDEV, //standard deviation
		}
		#endregion

		public override string GetEquipmentTypeName()
		{
			return "KeysightDCAScope";
		}

		public override string GetVendorName()
		{
			return "Keysight";
		}

		#region IScope Members

		public IOscilloscopeHelper Helper
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool IsConnected
		{
			get
			{
				// Reports the base class flag. RunSingle reads the same flag to decide whether to
				// send anything at all.
				return m_IsConnected;
			}
		}

		public IOscilloscopeTriggerHelper TriggerHelper
		{
			get
			{
				return null;
			}
			set
			{
				throw new System.NotImplementedException();
			}
		}

		public bool AcquireWaveform(int iNoAcquisition)
		{
			throw new System.NotImplementedException();
		}

		public void AutoScale(string[] channels)
		{
			//This is added to Support K-wavform library, Which support for scopes varirety
			AutoSet();
		}

		/// <summary>
		/// All AutoScale, AutoScaleFast and AutoSet overloads, and ScopeAutoSet, end up here and
		/// send this one instrument-wide autoscale command.
		/// </summary>
		public void AutoSet()
		{
			//[32978:0011117E]  System:AutoScale
			//[32978:0011126E]  Modeled as:  :SYST:AUT

			WriteCmd(":SYST:AUT");
		}

		public void AutoSet(string channel)
		{
			//This is added to Support K-wavform library, Which support for scopes varirety
			AutoSet();
		}

		public bool Clear()
		{
			//ClearDisplay
			//Added on Jul/30/2013 to make the OSlogger work properly
			WriteCmd(":ACQuire:CDISplay");
			// Querying *OPC? waits for the display clear to finish. Its reply is ignored, and the
			// method returns true.
			Query("*OPC?");
			return true;
		}

		public void EdgeTrigger()
		{
			throw new System.NotImplementedException();
		}

		public string GetAvailableMeasurements()
		{
			throw new System.NotImplementedException();
		}

		public bool GetChannelDisplay(string channel)
		{
			throw new System.NotImplementedException();
		}

		public bool GetDataRate(string channel, out double dDataRate)
		{
			throw new System.NotImplementedException();
		}

		public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
		{
			throw new System.NotImplementedException();
		}

		public string GetErrorString()
		{
			throw new System.NotImplementedException();
		}

		public double GetHorizondalScalePerDiv()
		{
			throw new System.NotImplementedException();
		}

		public double GetMeasurement(string strMeasType)
		{
			// MEAN is the statistic used when the caller names none.
			return GetMeasurementByStats(strMeasType, "MEAN");
		}

		public double GetMeasurementByStats(string strMeasType, string strStatsType)
		{
			string[] sMeasStats = Enum.GetNames(typeof (MEAS_STATS));
			strStatsType = strStatsType.ToUpper();
			if (!sMeasStats.Any(x => strStatsType.StartsWith(x)))
			{
				throw new AppFrameworkException("Invalid Stat specified for measurement: " + strStatsType);
			}

			double idMeasResult = INVALID_MEASUREMENT;

			string query = Query(":MEAS:RESULTS?");
			string[] results = query.Split(',');
			// Each entry starting with NAME= opens a new block, so counting those entries gives
			// the number of blocks to walk.
			int nResults = results.Count(x => x.ToUpper().StartsWith("NAME="));
			string smeasResult = "";

			FWDebug.PrintLine("Measurement: " + strMeasType);
			int iStart = 0;
			int iEnd = -1;
			for (int i = 0; i < nResults; i++)
			{
				// A block runs from one NAME= entry up to the next, or to the end of the array.
				// For "Name=Freq,Mean=1E9,Name=Rise,Mean=2E-11" the blocks are entries 0-1 and
				// 2-3. The first block starts at index 0, so any entries before the first NAME=
				// fall into it.
				iEnd = Array.FindIndex(results, iStart + 1, x => x.ToUpper().StartsWith("NAME="));

				if (iEnd == -1)
				{
					iEnd = results.Count();
				}
				int arrSize = iEnd - iStart;
				string[] resultSet = new string[arrSize];
				Array.Copy(results, iStart, resultSet, 0, arrSize);
				iStart = iEnd;

				var namevalpair = resultSet.Select(x => x.Split('='));

				// The name test is a prefix match on the upper-cased value, so "FREQ" matches a
				// block named "Frequency". The first matching block wins.
				if (namevalpair.Any(x => x[0].ToUpper().StartsWith("NAME") && x[1].ToUpper().StartsWith(strMeasType.ToUpper())))
				{
					// The first key starting with the requested statistic is taken; when none is
					// found, the invalid marker is returned.
					var statPair = namevalpair.FirstOrDefault(x => x[0].ToUpper().StartsWith(strStatsType.ToUpper()));
					if (statPair == null)
					{
						break;
					}
					smeasResult = statPair[1];
					FWDebug.PrintLine("Measurement result: " + smeasResult);
					// If the value does not parse, TryParse leaves 0 in idMeasResult rather than
					// the invalid marker.
					Double.TryParse(smeasResult, out idMeasResult);
					break;
				}
			}
			return idMeasResult;
		}

		public string GetName()
		{
			string strReturn = "";
			try
			{
				// The identity query is sent as a write and the reply is read separately. Any
				// exception yields an empty name.
				WriteCmd("*idn?\n");
				ReadCmd(ref strReturn);
			}
			catch
			{
				strReturn = "";
			}

			return strReturn;
		}

		public double GetOffset(string strChannel)
		{
			throw new System.NotImplementedException();
		}

		public double GetOffset(int channelNo)
		{
			throw new System.NotImplementedException();
		}

		public long GetRecordLength()
		{
			throw new System.NotImplementedException();
		}

		public double GetSampleRate()
		{
			throw new System.NotImplementedException();
		}

		public string GetSerialNumber()
		{
			throw new System.NotImplementedException();
		}

		public double GetTriggerPosition()
		{
			throw new System.NotImplementedException();
		}

		public double GetVerticalScalePerDiv(string strChannel)
		{
			throw new System.NotImplementedException();
		}

		public double GetVerticalScalePerDiv(int channelNo)
		{
			throw new System.NotImplementedException();
		}

		public void RecallScopeSetup(string filePath)
		{
			throw new System.NotImplementedException();
		}

		public bool RecallSetup(string absLocation)
		{
			throw new System.NotImplementedException();
		}

		public bool Run()
		{
			bool bReturn = true;
			try
			{
				FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition started..";
				bReturn = WriteCmd(":ACQuire:RUN");
			} catch (Exception)
			{
				bReturn = false;
			}
			return bReturn;
		}

		public bool RunSingle()
		{
			bool bReturn = true;
			try
			{
				// When the instrument is not connected, nothing is sent and the method returns
				// true.
				if (m_IsConnected)
				{
					FWAppObj.FWHost.StatusMessage = "Waiting to complete Oscilloscope acquisition..";
					WriteCmd("*CLS");
					Thread.Sleep(100);
					WriteCmd(":ACQuire:SINGle");

					bool bComplete = false;
					int nCount = 0;
					string strReadStr = "";

					// need to use this check to see if it times out or completes,
					// using the read exception is not enough.
					while (!bComplete)
					{
						Thread.Sleep(500);//Wait for Aqsision complete
						WriteCmd("*OPC?");
						Thread.Sleep(100);
						ReadCmd(ref strReadStr);
						// Any reply containing the character 1 counts as complete, so a polling
						// failure shows up only as an exhausted count.
						if (strReadStr.Contains("1"))
						{
							bComplete = true;
						}
						else
						{
							Thread.Sleep(100);
							nCount += 1;
							// After 60 polls of roughly 700 ms each the loop gives up, and the
							// method returns false.
							if (nCount >= TIME_OUT_SECONDS)
							{
								bReturn = false;
								break;
							}
						}
					}
				}
				
			}
			catch (Exception)
			{
				bReturn = false;
			}
			return bReturn;
		}

		public bool RunSingleWithoutWait()
		{
			throw new System.NotImplementedException();
		}

		public bool SaveAllChannel(string absLocation)
		{
			throw new System.NotImplementedException();
		}

		public bool SaveChannel(string channel, string absLocation, out string savedFileName)
		{
			throw new System.NotImplementedException();
		}

		public bool SaveSetup(string absLocation)
		{
			throw new System.NotImplementedException();
		}

		public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
		{
			// The output path is set before any command, so it holds absLocation even when saving
			// fails.
			savedFileAbsLocation = absLocation;

			string strChannel;
			// strChannel feeds only the status messages, taking the last character as the number:
			// "Math2" gives "FUNC2" and "chan3" gives "CHAN3". The save commands below use
			// wfmSource unchanged.
			if (wfmSource.ToUpper().Contains("MATH") || wfmSource.ToUpper().Contains("FUNC"))
			{
				strChannel = "FUNC" + wfmSource.Substring(wfmSource.Length - 1);
			}
			else if (wfmSource.ToUpper().Contains("CHAN"))
			{
				strChannel = "CHAN" + wfmSource.Substring(wfmSource.Length - 1);
			}
			else
			{
				strChannel = wfmSource;
			}

			try
			{
				//Added for save the Waveform data from Oscilloscope to Local drive.
				WriteCmd(":DISK:WAVeform:FName " + absLocation);
				WriteCmd(":DISK:WAVeform:SAVE:FTYPe WPINternal");
				WriteCmd(":DISK:WAVeform:SAVE:SOURce " + wfmSource);
				WriteCmd(":DISK:WAVeform:SAVE");

				// After the fixed 2 s wait, each poll takes about 1.5 s, and the 1500 ms pause
				// runs even after completion. Sixty polls without a 1 raise the timeout exception,
				// which the catch turns into a false return.
				Thread.Sleep(2000); //Wait for saving
				bool bComplete = false;
				int nCount = 0;
				string strReadStr = "";

				while (!bComplete)
				{
					//[32971:00E9804C]  Keysight_InfiniiScope_N8800_Series_Status::OperationCompleteQuery
					//[32971:00E98576]  Modeled as:  *OPC?
					WriteCmd("*OPC?");
					Thread.Sleep(20);
					ReadCmd(ref strReadStr);
					if (strReadStr.Contains("1"))
					{
						bComplete = true;
					}
					Thread.Sleep(1500);
					nCount += 1;
					if (nCount >= TIME_OUT_SECONDS)
					{
						throw new Exception("Timed out");
					}
				}

				FWAppObj.FWHost.StatusMessage = "Writing Channel " + strChannel + " data to hard disk is completed";
			}
			catch (Exception)
			{
				FWAppObj.FWHost.StatusMessage = "Error in writing Channel " + strChannel + " data";
				return false;
			}
			return true;
		}

		public string SaveWaveformFile(string channel, string strFile)
		{
			string finalPath = strFile;
			// A bare name such as "run1" becomes the AppData path plus \Waveform\run1.bin, while
			// anything containing a slash or backslash is used as given. The path is returned
			// whether or not the save succeeded.
			if (!strFile.Contains(@"\") && !strFile.Contains("/"))
			{
				finalPath = FWAppObj.GetAppAppDataPath() + @"\Waveform\" + strFile + ".bin";
			}
			
			string absFilePath;
			SaveWaveform(channel, finalPath, out absFilePath);

			return absFilePath;
		}

		public string SaveWaveformToLocal(string channel, string strFile)
		{
			return SaveWaveformAsWfmxFormat(channel, strFile);
		}

		public void ScopeAutoSet()
		{
			AutoSet();
		}
		
		public bool SetAcqMode(AcqMode mode)
		{
			throw new System.NotImplementedException();
		}

		public void SetAllCursorsMnemonicPositionToCenter()
		{
			throw new System.NotImplementedException();
		}

		public void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate)
		{
			throw new System.NotImplementedException();
		}

		public void SetAutoVerticalScale(string channel)
		{
			throw new System.NotImplementedException();
		}

		public void SetBandwidth(double dBandwidth)
		{
			throw new System.NotImplementedException();
		}

		public bool SetHorizontalScalePerDiv(string hscale)
		{
			throw new System.NotImplementedException();
		}

		public bool SetHorizontalScalePerDiv(double hscale)
		{
			throw new System.NotImplementedException();
		}

		public void SetOffset(string strChannel, double dOffset)
		{
			throw new System.NotImplementedException();
		}

		public void SetOffset(int channelNo, double dOffset)
		{
			throw new System.NotImplementedException();
		}

		public void SetProbeSetting(string channel)
		{
			throw new System.NotImplementedException();
		}

		public bool SetRecordLength(long recLength)
		{
			throw new System.NotImplementedException();
		}

		public bool SetSampleRate(double sampleRate)
		{
			throw new System.NotImplementedException();
		}

		public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
		{
			throw new System.NotImplementedException();
		}

		public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope slope)
		{
			throw new System.NotImplementedException();
		}

		public bool SetTriggerMode(bool isAuto)
		{
			throw new System.NotImplementedException();
		}

		public bool SetTriggerPosition(double triggerPos)
		{
			throw new System.NotImplementedException();
		}

		public void SetVerticalScalePerDiv(string strChannel, double verScale)
		{
			throw new System.NotImplementedException();
		}

		public void SetVerticalScalePerDiv(int channelNo, double vertScale)
		{
			throw new System.NotImplementedException();
		}

		public bool SetWavefrom(string channel)
		{
			throw new System.NotImplementedException();
		}

		public bool Stop()
		{
			bool bReturn = true;
			try
			{
				FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is getting stoped..";
				bReturn = WriteCmd(":ACQuire:STOP");
			}
			catch (Exception)
			{
				bReturn = false;
			}
			return bReturn;
		}

		public void SwitchOff(string channel)
		{
			// The name goes through GetFullChannelString, so "1A" sends ":CHAN1A:DISP OFF".
			WriteCmd(":" + GetFullChannelString(channel) + ":DISP OFF");
		}

		public void SwitchOffAllChannel()
		{
			// Sends 32 commands, CHAN1A through CHAN8D: eight channel numbers, each with display
			// locations A to D.
			for (int nChan = 0; nChan < 8; nChan++)
			{
				for (int nDispLocation = 0; nDispLocation < 4; nDispLocation++)
				{
					WriteCmd(string.Format(":CHAN{0}{1}:DISP OFF", nChan + 1, (char)('A' + nDispLocation)));
				}
			}
		}

		public void SwitchOn(string channel)
		{
			WriteCmd(":" + GetFullChannelString(channel) + ":DISP ON");
		}

		public void SwitchOnAllChannel()
		{
			for (int nChan = 0; nChan < 8; nChan++)
			{
				for (int nDispLocation = 0; nDispLocation < 4; nDispLocation++)
				{
					WriteCmd(string.Format(":CHAN{0}{1}:DISP ON", nChan + 1, (char)('A' + nDispLocation)));
				}
			}
		}

		private string GetFullChannelString(string channel)
		{
			string chan = channel.ToUpper();
			// "1A" becomes "CHAN1A". Names already starting with CHAN, DIFF or WMEM, checked
			// without regard to case, are returned in their original casing.
			if (chan.StartsWith("CHAN") || chan.StartsWith("DIFF") || chan.StartsWith("WMEM"))
			{
				return channel;
			}
			else
			{
				return "CHAN" + channel;
			}
		}


		public override bool Wait()
		{
			bool bRetVal = true;
			try
			{
				bool bComplete = false;
				int  nCount=0;
				string strReadStr = "";

				while (!bComplete)
				{
					// The stop flag is checked at the start of each poll, so a stop request ends
					// the wait after the current poll and returns false.
					if (AppFrameWork.FWAppObj.FWHost.StopRunSequence)
					{
						AppFrameWork.DebugConsole.FWDebug.PrintLine("StopSequence=True");
						bRetVal = false;
						break;
					}
					System.Threading.Thread.Sleep(1000);
					WriteCmd("*OPC?");
					int delayinmilliseconds = 10000;
					// The read timeout is raised to 10 s for each *OPC? read and set back to
					// Timeout in the finally block.
					m_VisaObject.SetTimeOut(delayinmilliseconds);
					System.Threading.Thread.Sleep(75);
					strReadStr = "";
					try
					{
						// A read timeout is caught here and leaves an empty reply, which counts as
						// not complete.
						strReadStr = m_VisaObject.ReadString();
					}
					catch (Exception)
					{
						FWDebug.PrintLine("OPC timeout");
					}
					
					if (strReadStr.Contains("1"))
					{
						bComplete = true;
					}
					else
					{
						System.Threading.Thread.Sleep(100);
						nCount += 1;
						// Six failed polls are allowed. When every read times out, each poll takes
						// about 1000 + 75 + 10000 + 100 ms, so the wait ends after roughly 67 s.
						if(nCount >= TIME_OUT_SECONDS * 1000 / delayinmilliseconds)
						{   
							bRetVal = false;
							break;
						}
					}
				}
			}
			catch (Exception Ex)
			{
				FWAppObj.WriteErrorMessage("Error in write : Wait() -> " + Ex.Message.ToString());
				m_VisaObject.SetTimeOut(Timeout);
			}
			finally
			{
			    m_VisaObject.SetTimeOut(Timeout);
			}
			
			return bRetVal;
		}


		public override bool WriteCmd(string command)
		{
			// Every command this class sends, including each polling write, passes this cancel
			// point before reaching the base WriteCmd.
			FWAppObj.SetCheckCancelPoint();

			return base.WriteCmd(command);
		}

		public override void DefaultSetup()
		{
			WriteCmd("SYSTem:DEFault");
			// Wait polls *OPC?, so the method returns only once the default setup completes, a
			// stop is requested or the poll limit is reached.
			Wait();
		}

		public void AutoSet(string channel, double dFactor)
		{
		    AutoSet();
		}

		public void AutoScaleFast(string[] channels)
		{
		    AutoSet();
		}

		public void AutoScaleFast(string[] channels, double dFactor = 1.3)
		{
		    AutoSet();
		}

		private string SaveWaveformAsWfmxFormat(string channel, string strFile)
		{

		    return null;
		}
		#endregion
	}
}
