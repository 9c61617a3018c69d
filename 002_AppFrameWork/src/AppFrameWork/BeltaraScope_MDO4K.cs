using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using AppFrameWork.TestEquipmentObj;

namespace AppFrameWork
{
	public class BeltaraScope_MDO4K : Equipment, IOscilloscope, IGenericIO
	{
		private string m_ErrorString = "";
		private int TIME_OUT = 60;
		public void AutoScaleFast(string[] channels)
		{
			AutoScaleFast(channels, 1.3);
		}
		public override bool IsScreenshotSupported()
		{
			return true;
		}
		public virtual string GetEquipmentTypeName()
		{
			return "BeltaraBasicScope";
		}
		public void SetBandwidth(double dBandwidth)
		{
		}
		public string SaveWaveformFile(string channel, string strFileName)
		{
			string absLocation = "";

			return absLocation;
		}

		public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
		{
			bool retVal = true;
			savedFileAbsLocation = "";
			return retVal;
		}
		public bool IsConnected
		{
			get { return base.m_blnIsConnected; }
		}
		public virtual string GetSavedFilePath()
		{
			if (m_strDefaultSavePath == "")
			{
				return @"C:\BeltaraApplications\DPOJET\Setups\" + FWAppObj.GetAppName() + @"\";
			}
			else
				return m_strDefaultSavePath;
		}
		public string GetErrorString()
		{
			return m_ErrorString;
		}
		public string GetName()
		{
			string strReturnString = "";
			try
			{
				WriteCmd("*idn?");
				ReadCmd(ref strReturnString);
			}
			catch (Exception e)
			{
				strReturnString = "";
			}
			return strReturnString;
		}
		public void SetResourceName(string strEquipmentAddress)
		{
			bool isIP = false;
			try
			{
				// Anything that parses as an IP address gets the TCPIP INSTR resource form; other
				// strings are used as the resource name unchanged.
				IPAddress ip = IPAddress.Parse(strEquipmentAddress);
				isIP = true;
			}
			catch (Exception e)
			{

			}
			if (isIP)
			{
				this.ResourceName = "TCPIP::" + strEquipmentAddress + "::INSTR";
			}
			else
			{
				this.ResourceName = strEquipmentAddress;
			}
		}
		public override bool Connect()
		{
			FWAppObj.FWHost.StatusMessage = "Connecting the oscilloscope with the resource name " + this.m_ResourceName;
			try
			{
				// If the base connection succeeds, its state is returned and the driver is not
				// opened a second time.
				if (base.Connect())
				{
					return base.m_blnIsConnected;
				}
				if (m_driver.Open(this.m_ResourceName, AccessMode.NO_LOCK, 10000) == 0)
				{
					if (m_driver.VI != 0)
					{
						FWAppObj.FWHost.StatusMessage = "Connected the oscilloscope with the resource name " + this.m_ResourceName;
						base.m_blnIsConnected = true;
					}
					else
					{
						FWAppObj.FWHost.StatusMessage = "Error -- Could not connect the oscilloscope with the resource name " + this.m_ResourceName;
						// The pause leaves the failure message on screen before returning.
						Thread.Sleep(5000);
						base.m_blnIsConnected = false;
					}
				}
				else
				{
					FWAppObj.FWHost.StatusMessage = "Error -- Could not connect the oscilloscope with the resource name " + this.m_ResourceName;
					Thread.Sleep(5000);
					base.m_blnIsConnected = false;
				}
				return (base.m_blnIsConnected);
			}
			catch (Exception Ex)
			{
				return false;
			}
		}

		public bool Disconnect()
		{
			bool retValue = false;
			m_driver.Close();
			m_driver.VI = 0;
			m_driver.Sesssion = 0;
			return retValue;
		}
		/// <summary>
		/// Starts the Oscilloscope.
		/// </summary>
		public virtual bool Run()
		{
			FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started..";
			WriteCmd("ACQUIRE:STOPAFTER RUNSTOP");
			WriteCmd("ACQUIRE:STATE 1");
			FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started, waiting for acquisition complete.. ";
			Wait();
			return true;
		}
		/// <summary>
		/// Stops the Oscilloscope.
		/// </summary>
		public virtual bool Stop()
		{
			FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is getting stopped..";
			WriteCmd("ACQUIRE:STATE OFF");
			Query("ACQUIRE:STATE?");
			return true;
		}
		/// <summary>
		/// Returns the channel's display state.
		/// </summary>
		/// <param name="channel">The Channel number to check.</param>
		/// <returns>Returns true if the channel is presently displayed, otherwise false.
		/// </returns>
		public virtual bool GetChannelDisplay(string channel)
		{
			// The reply counts as displayed when it holds either 1 or ON, since the state may come
			// back in either form.
			string strRet = Query("Select:CH" + channel + "?").ToUpper();
			if (strRet.Contains("1"))
			{
				return true;
			}
			else if (strRet.Contains("ON"))
			{
				return true;
			}
			else
				return false;
		}


		public virtual bool Clear()
		{
			WriteCmd("CLEAR");
			Query("ACQUIRE:STATE?");
			Wait();

			return true;
		}
		/// <summary>
		/// Starts the acquisition for one single sequence, and then stops.
		/// </summary>
		public virtual bool RunSingle()
		{
			FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started..";
			// The pauses give the instrument time to settle between settings before the
			// acquisition starts.
			Thread.Sleep(500);
			WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
			Thread.Sleep(1000);
			WriteCmd("ACQUIRE:STATE 1");
			FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started, waiting for the acquisition to complete ";
			Wait();
			return true;
		}
		/// <summary>
		/// Only sets single-sequence mode and never starts the acquisition; the caller must start
		/// it.
		/// </summary>
		public virtual bool RunSingleWithoutWait()
		{
			FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started..";
			Thread.Sleep(500);
			WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
			Thread.Sleep(1000);
			return true;
		}

		/// <summary>
		/// Sets the record length for the acquisition.
		/// </summary>
		/// <param name="recLength">Desired record length.</param>
		public virtual bool SetRecordLength(long recLength)
		{
			return WriteCmd("HORizontal:RECOrdlength " + recLength.ToString());
		}
		public bool SetAcqMode(AcqMode mode)
		{
			bool retVal = true;
			try
			{
				if (mode == AcqMode.SAMPLE_RTIME)
					retVal = WriteCmd("ACQuire:MODE SAMple");
				else if (mode == AcqMode.PEAK_DETECT)
					retVal = WriteCmd("ACQuire:MODE PEAKdetect");
				else if (mode == AcqMode.HIGH_RES)
					retVal = WriteCmd("ACQuire:MODE HIRes");
			}
			catch (Exception Ex)
			{
				retVal = false;
			}
			return retVal;
		}
		/// <summary>
		/// Returns the current record length.
		/// </summary>
		/// <returns> The current record length.</returns>
		public virtual long GetRecordLength()
		{
			string retStr = this.Query("HORizontal:MODE:RECOrdlength?");
			long retVal = 0;
			Int64.TryParse(retStr, out retVal);
			return retVal;
		}
		/// <summary>
		/// Sets the position for the trigger event.
		/// </summary>
		/// <param name="triggerPos">Desired trigger position.
		/// The position of the trigger as defined as a fractiononof the waveform record.
		/// 50 = trigger in center
		/// 100 = trigger at end</param>
		public virtual bool SetTriggerPosition(double triggerPos)
		{
			return WriteCmd("HORizontal:POSition " + triggerPos.ToString());
		}
		/// <summary>
		/// Gets the current trigger position as a percent of the waveform.
		/// </summary>
		/// <returns>The current trigger position.</returns>
		public double GetTriggerPosition()
		{
			string retStr = this.Query("HORizontal:POSition?");
			double retVal = 0;
			double.TryParse(retStr, out retVal);
			return retVal;
		}

		/// <summary>
		/// This function sends the blocking IEEE 488.2 triggered command to the device.
		/// This blocks until command is completed.
		/// </summary>
		/// <param name="command">Write-only triggered command to send to instrument.
		/// </param>
		/// <returns> True/False</returns>
		public bool WriteCmd(string command)
		{
			try
			{
				return base.WriteCmd(command);
			}
			catch (Exception ex)
			{
				throw new AppFrameworkException("WriteCmd Command Error: " + ex.Message);
			}
		}
		/// <summary>
		/// This function sends a message to the device and then reads the response that the
		/// device returns. This function blocks up until 'max_time' waiting for the instrument
		/// to return a response.
		/// </summary>
		/// <param name="query">
		/// null terminated ASCII string containing command that will be sent to device.
		/// </param>
		/// <returns>Response from Device.
		/// </returns>
		public override string Query(string query)
		{
			return base.Query(query);
		}
		/// <summary>
		/// This function reads response from the instrument only it is read-only mode
		/// </summary>
		/// <param name="response"> response from Device.3</param>
		/// <returns> True/False</returns>

		public bool ReadCmd(ref string response)
		{
			return base.ReadCmd(ref response);
		}
		/// <summary>
		/// Returns the live vertical scale value per division for the specified channel.
		/// </summary>
		/// <param name="channelNo">Needed to specify channel no. </param>
		/// <returns>division scale value</returns>
		public double GetVerticalScalePerDiv(int channelNo)
		{
			return double.Parse(Query(@"CH" + channelNo.ToString() + ":SCALE?"));
		}
		public void SetVerticalScalePerDiv(int channelNo, double vertScale)
		{
		}

		public void SetVerticalScalePerDiv(string channel, double dScale)
		{
			try
			{
				double dMax = 0;
				double dMin = 0;
				string strmax = "";
				string strmin = "";
				// Uses the immediate measurement slot, so numbered measurement slots are not
				// changed.
				WriteCmd("MEASUrement:IMMed:SOUrce " + channel);
				WriteCmd("MEASUrement:IMMed:TYPe MAXimum");
				WriteCmd("MEASUrement:IMMed:value?");
				Thread.Sleep(100);
				ReadCmd(ref strmax);
				Thread.Sleep(100);
				WriteCmd("MEASUrement:IMMed:TYPe MINimum");
				WriteCmd("MEASUrement:IMMed:value?");
				Thread.Sleep(100);
				ReadCmd(ref strmin);
				// A failed parse leaves the value at 0, so a missing reading scales from 0.
				if (double.TryParse(strmax, out dMax)) { }
				if (double.TryParse(strmin, out dMin)) { }
				double dDifference = dMax - dMin;
				// The offset is set to the measured midpoint, e.g. max 3 V, min -1 V gives a 1 V
				// offset, and the requested scale is applied.
				double dOffset = dMin + (dDifference / 2);

				WriteCmd(channel + ":position 0");
				WriteCmd(channel + ":offset " + dOffset.ToString());
				WriteCmd(channel + ":scale " + dScale.ToString());
			}
			catch (Exception e)
			{

			}
		}
		public double GetVerticalScalePerDiv(string channel)
		{
			if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
			{
				if (channel.ToUpper().Contains("FUNC"))
				{
					// Only the last character is used as the number, so names like FUNC1 map to
					// MATH1; channel numbers above 9 are not handled.
					channel = "MATH" + channel.Substring(channel.Length - 1);
				}
				double dScale = double.Parse(Query(channel + ":VERTical:SCAle?"));
				return dScale;
			}
			else if ((channel.ToUpper().Contains("CHAN")) || (channel.ToUpper().Contains("CH")))
				return GetVerticalScalePerDiv(int.Parse(channel.Substring(channel.Length - 1)));
			else
				return GetVerticalScalePerDiv(int.Parse(channel));
		}
		public void SetOffset(int channelNo, double dOffset)
		{
			WriteCmd(":CH" + channelNo.ToString() + ":OFFSET " + dOffset.ToString()); ;
		}
		/// <summary>
		/// Gets the current offset value for the specified channel.
		/// </summary>
		/// <param name="channelNo">Channel no</param>
		/// <returns>Current offset value</returns>
		public double GetOffset(int channelNo)
		{
			return double.Parse(Query(":CH" + channelNo.ToString() + ":OFFSET?"));
		}
		/// <summary>
		/// Performs an autoset on the Scope.
		/// </summary>
		public virtual void AutoSet()
		{
			for (int iCnt = 1; iCnt <= 4; iCnt++)
			{
				this.AutoSet(iCnt.ToString());
			}
		}
		/// <summary>
		/// This method is used to complete the "Wait" process.
		/// </summary>
		public override bool Wait()
		{
			try
			{
				bool blnStatus = false;
				int retry_count_allowed = 0;
				string response = "";
				// Polls *OPC? every 500 ms and gives up after TIME_OUT tries (about 30 s with 60).
				// It returns true even on a timeout.
				while (!blnStatus)
				{
					Thread.Sleep(500);
					WriteCmd("*OPC?");
					ReadCmd(ref response);
					if (response.Contains("1"))
					{
						blnStatus = true;
					}
					retry_count_allowed = retry_count_allowed + 1;
					if (retry_count_allowed >= TIME_OUT) // TIMEOUT 
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				throw new AppFrameworkException("Wait Command Error: " + ex.Message);
			}
			return true;
		}
		public virtual double ReadMeasurement(string strQuery)
		{
			int iTimeOutCnt = 0;
			for (int iRetryCnt = 0; iRetryCnt < 50; iRetryCnt++)
			{
				FWAppObj.SetCheckCancelPoint();
				try
				{
					iTimeOutCnt++;
					double dVal = double.Parse(Query(strQuery));
					// Values at or above 9e+35 are treated as "no result yet" and retried rather
					// than returned.
					if (dVal < (9e+35))
					{
						return dVal;
					}
					else
					{
						Thread.Sleep(100);
					}
				}
				catch (Exception e)
				{
				}
				Thread.Sleep(500);
			}
			// iTimeOutCnt counts every attempt, so after the 50-try loop it is always 50 and this
			// throws whenever no valid value was returned.
			if (iTimeOutCnt > 19)
			{
				throw new AppFrameworkException("Error in reading result of " + strQuery);
			}
			// Reached only if the throw above is skipped; callers test for values above 9e+35 to
			// detect this.
			return 9e+37;
		}
		/// <summary>
		/// Performs an autoset on the specified channel.
		/// </summary>
		/// <param name="channel"></param>
		public virtual void AutoSet(string channel)
		{
			AutoSet(channel, 1.15);
		}
		/// <summary>
		/// Performs an autoset on the specified channel for a given scale factor.
		/// </summary>
		/// <param name="channel"></param>
		/// <param name="dScaleFactor"></param>
		public virtual void AutoSet(string channel, double dScaleFactor)
		{
			try
			{
				IOscilloscope scope;
				scope = (AppFrameWork.IOscilloscope)this;
				scope.SwitchOn(channel);

				// A fixed 1.5 per division is set before measuring so the first capture starts
				// from a known vertical scale.
				WriteCmd("CH" + channel + ":SCALE 1.5");

				string strVal = Query(":HORIZONTAL:Mode?");
				// In constant mode the record length cannot be set directly, so the time base is
				// switched to manual first.
				if (strVal.ToUpper().Contains("CONSTANT"))
				{
					WriteCmd(":HORIZONTAL:Mode MANUAL");
				}

				//Get current record length
				double dCurrRecLength = double.Parse(scope.Query(":HORIZONTAL:MODE:RECORD?"));

				// A 10000-point record keeps the autoset captures short; the previous length is
				// written back before every return.
				scope.WriteCmd(":HORIZONTAL:MODE:RECORD  10000");
				scope.Stop();
				scope.Clear();

				WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
				scope.Wait();
				// Start the acquisition
				WriteCmd("ACQUIRE:STATE 1");
				scope.Wait();
				Thread.Sleep(100);
				// Trigger the acquisition
				for (int i = 0; i < 20; i++)
				{
					if (Query("TRIGGER:STATE?").ToUpper().Contains("REA"))
					{
						break;
					}
					else if (Query("TRIGGER:STATE?").ToUpper().Contains("TRIG"))
					{
						break;
					}
					else
						Thread.Sleep(100);
				}
				WriteCmd("TRIGGER FORCE");

				//Find initial vbar cursor positions
				double initialVBarPos1 = double.Parse(scope.Query("CURSor:VBArs:POSITION1?"));
				double initialVBarPos2 = double.Parse(scope.Query("CURSor:VBArs:POSITION2?"));

				// Get the horizontal scale
				double dscale = double.Parse(scope.Query("HORizontal:MODE:SCAle?"));

				// Get the trigger delay in time
				double ddelay = double.Parse(scope.Query("HORizontal:DELay:TIMe?"));

				// Vertical cursors are placed 5 divisions either side of the trigger delay,
				// spanning the screen width; their earlier positions are restored at the end.
				scope.WriteCmd("CURSor:VBArs:POSITION1 " + (ddelay - (5 * dscale)).ToString());
				scope.WriteCmd("CURSor:VBArs:POSITION2 " + (ddelay + (5 * dscale)).ToString());


				// Two measurement slots are used: the first slot found OFF holds the maximum and
				// the next slot holds the minimum. If none of slots 1 to 8 is OFF, slots 1 and 2
				// are overwritten.
				int maxnumber = 1;
				int minnumber = 2;
				for (int i = 1; i <= 8; i++)
				{
					string strState = Query("MEASUrement:MEAS" + i.ToString() + ":STATE?").ToUpper();
					if ((strState.Contains("OFF")) || (strState.Contains("0")))
					{
						maxnumber = i;
						// When slot 8 is the first free one, minnumber becomes 9.
						minnumber = i + 1;
						break;
					}


				}

				WriteCmd("MEASUrement:MEAS" + maxnumber.ToString() + ":SOURCE1 CH" + channel);
				WriteCmd("MEASUrement:MEAS" + minnumber.ToString() + ":SOURCE1 CH" + channel);

				WriteCmd("MEASUrement:MEAS" + maxnumber.ToString() + ":Type MAXIMUM");
				WriteCmd("MEASUrement:MEAS" + minnumber.ToString() + ":Type MINI");

				WriteCmd("MEASUrement:MEAS" + maxnumber.ToString() + ":STATE ON");
				WriteCmd("MEASUrement:MEAS" + minnumber.ToString() + ":STATE ON");

				scope.Stop();
				scope.Clear();
				WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
				WriteCmd("ACQUIRE:STATE 1");
				Thread.Sleep(100);
				scope.Wait();
				for (int i = 0; i < 20; i++)
				{
					if (Query("TRIGGER:STATE?").ToUpper().Contains("REA"))
					{
						break;
					}
					else if (Query("TRIGGER:STATE?").ToUpper().Contains("TRIG"))
					{
						break;
					}
					else
						Thread.Sleep(100);
				}
				WriteCmd("TRIGGER FORCE");

				Thread.Sleep(400);


				// Retrieve values
				double dMax = ReadMeasurement("MEASUrement:MEAS" + maxnumber.ToString() + ":MAXIMUM?");
				double dMin = ReadMeasurement("MEASUrement:MEAS" + minnumber.ToString() + ":MINI?");

				// ReadMeasurement returns 9e+37 when every read was out of range, so a value above
				// 9e+35 here means no valid max or min was obtained.
				if ((dMax > (9e+35)) || (dMin > (9e+35)))
				{
					throw new AppFrameworkException("Error in autoscaling.");

				}
				// First-pass scale: the 1.4 factor spreads the measured peak-to-peak over 10
				// divisions with headroom, e.g. max 2 V, min -1 V gives (3*1.4)/10 = 0.42 V/div.
				double dScalePerDiv = ((dMax - dMin) * 1.4) / 10;
				double dScaleFactorOffset = (dMax + dMin) / 2;

				// Below 5 mV/div the result is clamped and the method restores cursors and record
				// length, then returns without the second acquisition pass.
				if (dScalePerDiv < 0.005)
				{
					dScalePerDiv = 0.005;
					scope.SetVerticalScalePerDiv(int.Parse(channel), dScalePerDiv);
					scope.WriteCmd("MEASUrement:MEAS" + maxnumber.ToString() + ":STATE OFF");
					scope.WriteCmd("MEASUrement:MEAS" + minnumber.ToString() + ":STATE OFF");
					for (int i = 0; i < 5; i++)
					{
						string strStore = scope.Query("MEASUrement:MEAS" + minnumber.ToString() + ":STATE?").ToUpper();
						if ((strStore.Contains("OFF")) || (strStore.Contains("0")))
						{
							break;
						}
						Thread.Sleep(100);
					}
					//Reset old vbar cursor positions
					scope.WriteCmd("CURSor:VBArs:POSITION1 " + initialVBarPos1.ToString());
					scope.WriteCmd("CURSor:VBArs:POSITION2 " + initialVBarPos2.ToString());
					scope.WriteCmd(":HORIZONTAL:MODE:RECORD " + dCurrRecLength.ToString());
					return;
				}
				scope.SetVerticalScalePerDiv(int.Parse(channel), dScalePerDiv);
				scope.Stop();
				scope.Clear();
				Thread.Sleep(100);
				// acquire again
				WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
				WriteCmd("ACQUIRE:STATE 1");
				Thread.Sleep(100);
				scope.Wait();
				for (int i = 0; i < 20; i++)
				{
					if (Query("TRIGGER:STATE?").ToUpper().Contains("REA"))
					{
						break;
					}
					else if (Query("TRIGGER:STATE?").ToUpper().Contains("TRIG"))
					{
						break;
					}
					else
						Thread.Sleep(100);
				}
				WriteCmd("TRIGGER FORCE");
				scope.Wait();
				Thread.Sleep(400);

				// Retrieve values
				dMax = ReadMeasurement("MEASUrement:MEAS" + maxnumber.ToString() + ":MAXIMUM?");
				dMin = ReadMeasurement("MEASUrement:MEAS" + minnumber.ToString() + ":MINI?");

				// Second pass uses the tighter dScaleFactor (1.15 by default) now that the signal is
				// on screen at a known scale, e.g. 3 V peak-to-peak gives 0.345 V/div at 1.15.
				dScalePerDiv = ((dMax - dMin) * dScaleFactor) / 10;
				dScaleFactorOffset = (dMax + dMin) / 2;
				if ((dMax > (9e+35)) || (dMin > (9e+35)))
				{
					throw new AppFrameworkException("Error in autoscaling.");
				}
				if (dScalePerDiv < 0.005)
				{
					dScalePerDiv = 0.005;
					scope.SetVerticalScalePerDiv(int.Parse(channel), dScalePerDiv);
					scope.WriteCmd("MEASUrement:MEAS" + maxnumber.ToString() + ":STATE OFF");
					scope.WriteCmd("MEASUrement:MEAS" + minnumber.ToString() + ":STATE OFF");
					for (int i = 0; i < 5; i++)
					{
						string strStore = scope.Query("MEASUrement:MEAS" + minnumber.ToString() + ":STATE?").ToUpper();
						if ((strStore.Contains("OFF")) || (strStore.Contains("0")))
						{
							break;
						}
						Thread.Sleep(500);
					}
					//Reset old vbar cursor positions
					scope.WriteCmd("CURSor:VBArs:POSITION1 " + initialVBarPos1.ToString());
					scope.WriteCmd("CURSor:VBArs:POSITION2 " + initialVBarPos2.ToString());
					scope.WriteCmd(":HORIZONTAL:MODE:RECORD " + dCurrRecLength.ToString());
					return;
				}

				scope.SetVerticalScalePerDiv(int.Parse(channel), dScalePerDiv);

				scope.WriteCmd("MEASUrement:MEAS" + maxnumber.ToString() + ":STATE OFF");
				scope.WriteCmd("MEASUrement:MEAS" + minnumber.ToString() + ":STATE OFF");

				for (int i = 0; i < 5; i++)
				{
					string strStore = scope.Query("MEASUrement:MEAS" + minnumber.ToString() + ":STATE?").ToUpper();
					if ((strStore.Contains("OFF")) || (strStore.Contains("0")))
					{
						break;
					}
					Thread.Sleep(500);
				}
				//Reset old vbar cursor positions
				scope.WriteCmd("CURSor:VBArs:POSITION1 " + initialVBarPos1.ToString());
				scope.WriteCmd("CURSor:VBArs:POSITION2 " + initialVBarPos2.ToString());
				scope.WriteCmd(":HORIZONTAL:MODE:RECORD " + dCurrRecLength.ToString());
				scope.Wait();
			}
			catch (Exception e)
			{
				// Rethrowing with "throw e" resets the stack trace to this method.
				throw e;
			}
			return;
		}
		/// <summary>
		/// Enables the display of all oscilloscope channels.
		/// </summary>
		public virtual void SwitchOnAllChannel()
		{
			for (int iCnt = 1; iCnt <= 4; iCnt++)
			{
				this.SwitchOn(iCnt.ToString());
			}
		}
		/// <summary>
		/// Disables the display of all oscilloscope channels.
		/// </summary>
		public virtual void SwitchOffAllChannel()
		{
			for (int iCnt = 1; iCnt <= 4; iCnt++)
			{
				this.SwitchOff(iCnt.ToString());
			}
			for (int iCnt = 1; iCnt <= 4; iCnt++)
			{
				SwitchOff("Math" + iCnt.ToString());
			}
			for (int iCnt = 1; iCnt <= 4; iCnt++)
			{
				SwitchOff("REF" + iCnt.ToString());
			}
		}
		/// <summary>
		/// Enables the display of a oscilloscope channel.
		/// </summary>
		/// <param name="channel">
		/// The channel to display.
		/// </param>
		public virtual void SwitchOn(string channel)
		{
			if ((channel.ToUpper().Contains("MATH")) || (channel.ToUpper().Contains("FUNC")))
				WriteCmd("SELECT:MATH" + channel.Substring(channel.Length - 1) + " ON");
			else if (channel.ToUpper().Contains("CHAN"))
				WriteCmd("SELECT:CH" + channel.Substring(channel.Length - 1) + " ON");
			else
				WriteCmd("SELECT:CH" + channel + " ON");
		}
		/// <summary>
		/// Disables the display of a oscilloscope  channel.
		/// </summary>
		/// <param name="channel">
		/// The channel to not display.
		/// </param>
		public virtual void SwitchOff(string channel)
		{
			if ((channel.ToUpper().Contains("MATH")) || (channel.ToUpper().Contains("FUNC")))
				WriteCmd("SELECT:MATH" + channel.Substring(channel.Length - 1) + " OFF");
			else if (channel.ToUpper().Contains("CHAN"))
				WriteCmd("SELECT:CH" + channel.Substring(channel.Length - 1) + " OFF");
			else
				WriteCmd("SELECT:CH" + channel + " OFF");
		}
		/// <summary>
		/// Saves the waveform data for all the channels in the specified location on oscilloscope.
		/// </summary>
		/// <param name="absLocation">
		/// Specify the location along with file path in oscilloscope.
		/// </param>
		/// <returns>Boolean</returns>
		public bool SaveAllChannel(string absLocation)
		{
			bool retVal = true;

			for (int iCnt = 1; iCnt <= 4; iCnt++)
			{

				string savedFileAbsLocation = "";
				if (!this.SaveChannel(iCnt.ToString(), absLocation + "_CH" + iCnt.ToString(), out savedFileAbsLocation))
					retVal = false;
			}

			return retVal;
		}
		/// <summary>
		/// Saves the Waveform in oscilloscope and download the saved file in the specified local location.
		/// </summary>
		/// <param name="channel">
		/// Specify Channel name to save in Oscilloscope.
		/// </param>
		/// <param name="absLocation">
		/// Location along with file path (Default extension - *.wfm) to save the data in Presisition Oscilloscope file system.
		/// </param>
		/// <param name="savedFileAbsLocation">
		/// Specify the location of the saved waveform absolute path.
		/// </param>
		/// <returns></returns>
		public bool SaveChannel(string channel, string absLocation, out string savedFileAbsLocation)
		{
			bool retVal = true;
			string strReturnString = "";
			savedFileAbsLocation = "";
			try
			{

				try
				{
					// The .wfm extension is always appended, so callers pass the path without it.
					// The file is saved by the instrument but the folder is created with the local
					// file system.
					savedFileAbsLocation = absLocation + ".wfm";// default extension
					absLocation = savedFileAbsLocation;
					string strNewDirectory = Path.GetDirectoryName(absLocation);

					if (!Directory.Exists(strNewDirectory))
					{
						Directory.CreateDirectory(strNewDirectory);
					}
				}
				catch (Exception e)
				{
					this.FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Could not create directory to save the file :: SaveChannel() ->", e);
				}


				FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition complete, saving the  CH" + channel + " data to hard disk, please wait";
				WriteCmd("SAVe:WAVEform:FILEFormat INTERNal");
				WriteCmd("DATa:STARt 0");
				// DATa:STARt 0 and STOP 1E10 cover the whole record whatever its length.
				WriteCmd("DATa:STOP 1E10");
				WriteCmd("SAVe:WAVEform CH" + channel + ",\"" + savedFileAbsLocation + "\"");
				bool blnStatus = false;
				int retry_count_allowed = 0;
				// Polls *OPC? once a second for up to TIME_OUT tries (about 60 s with 60); only a
				// timeout or exception makes this return false.
				while (!blnStatus)
				{
					WriteCmd("*OPC?");
					ReadCmd(ref strReturnString);
					if (strReturnString.Contains("1"))
					{
						blnStatus = true;
					}
					Thread.Sleep(1000);
					retry_count_allowed = retry_count_allowed + 1;
					if (retry_count_allowed >= TIME_OUT) // TIMEOUT 
					{
						retVal = false;
						break;
					}

				}
			}
			catch (Exception ex)
			{
				retVal = false;
			}
			return retVal;
		}
		/// <summary>
		/// Saving the setup file in osciloscope.
		/// </summary>
		/// <param name="absLocation">
		/// Specify the location along with file on instrument name to save.
		/// Default Extension - *.set
		/// </param>
		public bool SaveSetup(string absLocation)
		{
			WriteCmd("SAVe:SETUp '" + absLocation + "'\n");
			Wait();
			return true;
		}
		/// <summary>
		/// Recalls the setup file in osciloscope.
		/// </summary>
		/// <param name="absLocation">Specify the location along with file on scope to recall</param>
		public bool RecallSetup(string absLocation)
		{
			// A bare name without a path separator is resolved to the default setup folder with a
			// .set extension.
			if (!(absLocation.Contains("\\") || absLocation.Contains("/")))
			{
				absLocation = GetSavedFilePath() + "\\" + absLocation + ".set";
			}
			// Collapses the doubled separator produced when the default path already ends in a
			// backslash.
			absLocation = absLocation.Replace(@"\\", @"\");
			WriteCmd("recall:setup '" + absLocation + "'\n");
			Wait();
			return true;
		}
		/// <summary>
		/// Gets the current scope sample rate.
		/// </summary>
		/// <returns>
		/// Sample rate in double on Success else 0.
		/// </returns>
		public double GetSampleRate()
		{
			string strtmp = Query("HORizontal:MODE:SAMPLERate?");
			double dSampleRate = 0;
			double.TryParse(strtmp, out dSampleRate);
			return dSampleRate;
		}
		/// <summary>
		/// Sets the sample rate for the live instrument.
		/// </summary>
		/// <param name="sampleRate">
		/// Sample rate in double.
		/// </param>
		public bool SetSampleRate(double sampleRate)
		{
			return WriteCmd("Horizontal:samplerate " + sampleRate.ToString());
		}
		/// <summary>
		/// Sets the horizontal scale value per division.
		/// </summary>
		/// <param name="hscale">
		/// Horizontal Scale value
		/// </param>
		/// <returns>True on success</returns>
		public virtual bool SetHorizondalScalePerDiv(double hscale)
		{
			return WriteCmd("HORizontal:SCAle " + hscale.ToString());
		}
		public bool SetSampleRate(string sampleRate)
		{
			return WriteCmd("HORizontal:MODE:SAMPLERate " + sampleRate);
		}
		public virtual bool SetHorizondalScalePerDiv(string hscale)
		{
			return WriteCmd("HORizontal:SCAle " + hscale);
		}
		/// <summary>
		/// Gets the Current Horizontal scale value per division
		/// </summary>
		/// <returns></returns>
		public double GetHorizondalScalePerDiv()
		{
			string strtmp = Query("HORizontal:MODE:SCAle?");
			double dHorizScale = 0;
			double.TryParse(strtmp, out dHorizScale);
			return dHorizScale;
		}
		public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
		{
			dDataRate = 0;
			return false;
		}
		/// <summary>
		/// Resets Instrument to known good state.
		/// </summary>
		public override void DefaultSetup()
		{
			WriteCmd("*RST");
			// Reset can take a while; the pause and *OPC? query let it complete before further
			// commands.
			Thread.Sleep(2000);
			Query("*OPC?");
		}
		/// <summary>
		/// DPOJET default setup needs to be done in case of DPOJET scope
		/// </summary>
		private void RecalDPOJET()
		{

		}
		public double GetMeasurement(string strMeasType)
		{
			string strMeas = strMeasType;
			// Short jitter names map to the analysis measurement names; any other name is looked
			// up as given. Analysis measurements are searched first, then standard scope
			// measurements.
			switch (strMeasType.ToUpper())
			{
				case "ISI":
					strMeas = "DDJ1";
					break;
				case "RJ":
					strMeas = "RJDIRAC1";
					break;
				case "RJRMS":
					strMeas = "RJ1";
					break;
				case "PJ":
					strMeas = "PJ1";
					break;

			}
			// Stays at 9e+36 if no measurement of this type is found, so callers can test for
			// values above 9e+35.
			double retVal = 9e+36;
			int iItemNo = 0;
			iItemNo = GetDPOJETMeasurementItemNoByString(strMeas);
			if (iItemNo > 0)
			{
				// Up to 3 rounds of 10 polls 5 s apart (about 150 s in all), with a new single
				// acquisition between rounds while the result is still out of range.
				for (int iTimeOut = 0; iTimeOut < 3; iTimeOut++)
				{

					for (int iItrCount = 0; iItrCount < 10; iItrCount++)
					{
						Thread.Sleep(5000);
						retVal = double.Parse(Query("DPOJET:MEAS" + iItemNo.ToString() + ":RESULTS:CURRENTACQ:MEAN?"));
						FWAppObj.SetCheckCancelPoint();
						if (retVal < (9e+35))
						{
							break;
						}
					}
					if (retVal > (9e+35))
					{
						//retry one more time
						RunSingle();
					}
					else
						break;
				}
			}
			else
			{
				iItemNo = GetMeasurementItemNoByString(strMeas);
				if (iItemNo > 0)
				{
					for (int iItrCount = 0; iItrCount < 30; iItrCount++)
					{
						Thread.Sleep(1000);
						retVal = double.Parse(Query(":MEASUREMENT:MEAS" + iItemNo.ToString() + ":MEAN?"));
						FWAppObj.SetCheckCancelPoint();
						if (retVal < (9e+35))
						{
							break;
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Gets the number of the scope measurement item of the given type.
		/// </summary>
		/// <param name="strMeasType"></param>
		/// <returns>Item number, or -1 if not found</returns>
		public int GetMeasurementItemNoByString(string strMeasType)
		{
			for (int nMeasItem = 0; nMeasItem < 8; nMeasItem++)
			{
				string Item = Query(":MEASUREMENT:MEAS" + (nMeasItem + 1).ToString() + ":TYPE?");
				Thread.Sleep(10);
				if (Item != "")
				{
					// Matches when the reported type contains the requested text; the analysis
					// lookup below requires an exact name match instead.
					if (Item.Trim().Replace("\n", "").Replace("\"", "").ToUpper().Contains(strMeasType))
					{
						return (nMeasItem + 1);
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Explicit interface members used when the object is called through IOscilloscope; the 1.5
		/// default scale in AutoSet goes through these.
		/// </summary>
		double AppFrameWork.IOscilloscope.GetVerticalScalePerDiv(int channelNo)
		{
			return double.Parse(Query(@"CH" + channelNo.ToString() + ":SCALE?"));
		}

		void AppFrameWork.IOscilloscope.SetVerticalScalePerDiv(int channelNo, double vertScale)
		{
			WriteCmd("CH" + channelNo.ToString() + ":SCALE " + vertScale.ToString()); ;
		}

		public int GetDPOJETMeasurementItemNoByString(string strMeasType)
		{
			for (int nMeasItem = 0; nMeasItem < 8; nMeasItem++)
			{
				string Item = Query("DPOJET:MEAS" + (nMeasItem + 1).ToString() + ":NAME?");
				Thread.Sleep(10);
				if (Item != "")
				{
					if (Item.Trim().Replace("\n", "").Replace("\"", "") == strMeasType)

					{
						return (nMeasItem + 1);
					}
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Sets the trigger mode for the live instrument.
		/// </summary>
		/// <param name="isAuto">
		/// Based on the bolean value it will Set the Trigger Mode either to Auto or Normal.
		/// </param>
		public bool SetTriggerMode(bool isAuto)
		{
			return true;
		}
		public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
		{
			WriteCmd("TRIGGER:A:LEVEL:CH" + iChannel.ToString() + " " + dTriggeLevel.ToString());
			return true;
		}
		public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope trgSlope)
		{
			WriteCmd("TRIGGER:A:LEVEL:CH" + iChannel.ToString() + " " + dTriggeLevel.ToString());
			return true;
		}
		/// <summary>
		/// Gets the current offset value for the specified channel.
		/// </summary>
		/// <param name="channelNo">Channel no</param>
		/// <returns>Current offset value</returns>
		double AppFrameWork.IOscilloscope.GetOffset(int channelNo)
		{
			return double.Parse(Query(":CH" + channelNo.ToString() + ":OFFSET?"));
		}

		double AppFrameWork.IOscilloscope.GetOffset(string channel)
		{
			if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
			{
				if (channel.ToUpper().Contains("FUNC"))
				{
					channel = "MATH" + channel.Substring(channel.Length - 1);
				}
				double dPosition = double.Parse(Query(channel + ":VERTical:POSition?"));
				double dScale = double.Parse(Query(channel + ":VERTical:SCAle?"));
				// Math channels have no offset setting, so offset is derived as position in
				// divisions times scale, e.g. 2 div at 0.5 V/div gives 1 V.
				double dOffset = dPosition * dScale;
				return dOffset;
			}
			else if ((channel.ToUpper().Contains("CHAN")) || (channel.ToUpper().Contains("CH")))
				return GetOffset(int.Parse(channel.Substring(channel.Length - 1)));
			else
				return GetOffset(int.Parse(channel));
		}
		void AppFrameWork.IOscilloscope.SetOffset(string channel, double dOffset)
		{
			if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
			{
				if (channel.ToUpper().Contains("FUNC"))
				{
					channel = "MATH" + channel.Substring(channel.Length - 1);
				}
				double dScale = double.Parse(Query(channel + ":VERTical:SCAle?"));
				// Inverse of the offset read: 1 V at 0.5 V/div gives position 2.
				double dPosition = dOffset / dScale;
				WriteCmd(channel + ":VERTical:POSition " + dPosition.ToString());
			}
			else if ((channel.ToUpper().Contains("CHAN")) || (channel.ToUpper().Contains("CH")))
				SetOffset(int.Parse(channel.Substring(channel.Length - 1)), dOffset);
			else
				SetOffset(int.Parse(channel), dOffset);
		}

		public void AutoScaleFast(string[] channel, double dScaleFactor)
		{
			//Null
		}
		public void AutoScale(string[] channel)
		{
			//Null
		}
		public void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate)
		{
			//Null
		}
		public void SetAutoVerticalScale(string channel)
		{
			//Null
		}
		public void SetAllCursorsMnemonicPositionToCenter()
		{
			//// Do Nothing
		}
		public void RecallScopeSetup(string filePath)
		{
			// Do nothing
		}
		public void ScopeAutoSet()
		{
			// Do nothing
		}
		public bool SetHorizontalScalePerDiv(double hscale)
		{
			return this.SetHorizondalScalePerDiv(hscale);
		}
		public bool SetHorizontalScalePerDiv(string hscale)
		{
			// Throws if the text is not a number, unlike SetHorizondalScalePerDiv(string), which
			// passes it on unchanged.
			return this.SetHorizondalScalePerDiv(double.Parse(hscale));
		}
		
		/// <summary>
		/// Get the Selective Measurement based on the measurement type specified by the user
		/// </summary>
		/// <param name="strMeasType"></param>
		/// <returns>Measurement Value</returns>
		public double GetMeasurementByStats(string strMeasType, string strStatsType)
		{
			FWAppObj.ShowMessage("GetMeasurementByStats not supported by BeltaraDPOJETScope", "Error", "OK");
			throw new NotImplementedException("GetMeasurementByStats not supported");
		}
		/// <summary>
		/// Each pass runs a full single acquisition and waits for it to complete.
		/// </summary>
		public bool AcquireWaveform(int iNoAcquisition)
		{
			for (int nCnt = 0; nCnt < iNoAcquisition; nCnt++)
			{
				RunSingle();
			}
			return true;
		}
	}
}
