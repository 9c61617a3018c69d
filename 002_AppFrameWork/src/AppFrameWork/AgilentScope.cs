using System;
using System.Collections.Generic;
using System.IO;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.DebugConsole;

namespace AppFrameWork
{
    /// <summary>
    /// Keysight (Agilent) Infiniium oscilloscope driver over the Equipment VISA session.
    /// Base of RemoteKeysightScope and KeysightInfiniiumScope.
    /// </summary>
    public class AgilentScope : Equipment, IOscilloscope, IGenericIO
    {
        private string m_ErrorString = "";
        /// <summary>
        /// Count of *OPC? polls (500 ms apart) before Wait and the saves give up.
        /// </summary>
        private int TIME_OUT = 120;

        public AgilentScope()
        {
        }

        #region Equipment Members

        public override string GetEquipmentTypeName()
        {
            return "AgilentScope";
        }

        public override string GetVendorName()
        {
            return "Agilent|Keysight";
        }

        public override bool IsScreenshotSupported()
        {
            return true;
        }

        public override string GetSavedFilePath()
        {
            if (m_strDefaultSavePath == "")
            {
                return @"C:\BRIVATRA\Agilent\Setup\" + FWAppObj.GetAppName() + @"\";
            }
            return m_strDefaultSavePath;
        }

        public override void DefaultSetup()
        {
            WriteCmd(":STOP");
            WriteCmd("*RST");
            System.Threading.Thread.Sleep(500);
        }

        #endregion

        #region IOscilloscope Members

        public IOscilloscopeHelper Helper
        {
            get { return null; }
            set { }
        }

        public IOscilloscopeTriggerHelper TriggerHelper
        {
            get { return null; }
            set { }
        }

        public bool IsConnected
        {
            get { return m_IsConnected; }
        }

        public string GetErrorString()
        {
            return m_ErrorString;
        }

        public string GetName()
        {
            try
            {
                return Query("*IDN?");
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string GetSerialNumber()
        {
            try
            {
                return Query(":SERial?").Trim().Trim('"');
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// True for a Keysight UXR model (the *IDN? reply names KEYSIGHT and UXR).
        /// </summary>
        public bool IsUXRScope()
        {
            string strIdn = GetName().ToUpper();
            return strIdn.Contains("KEYSIGHT") && strIdn.Contains("UXR");
        }

        public override bool Disconnect()
        {
            try
            {
                if (m_VisaObject.VI != 0)
                {
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                }
                m_IsConnected = false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Run()
        {
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition started..";
            return WriteCmd(":RUN");
        }

        public virtual bool Stop()
        {
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is getting stoped..";
            return WriteCmd(":STOP");
        }

        /// <summary>
        /// Takes one acquisition and waits for it to complete.
        /// </summary>
        public virtual bool RunSingle()
        {
            bool bResult = true;
            try
            {
                FWAppObj.FWHost.StatusMessage = "Waiting to complete Oscilloscope acquisition..";
                bResult = WriteCmd(":SINGle");
                System.Threading.Thread.Sleep(100);
                bResult = bResult && Wait();
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        public bool RunSingleWithoutWait()
        {
            System.Threading.Thread.Sleep(100);
            bool bResult = WriteCmd(":SINGle");
            System.Threading.Thread.Sleep(200);
            return bResult;
        }

        public bool AcquireWaveform(int iNoAcquisition)
        {
            for (int i = 0; i < iNoAcquisition; i++)
            {
                if (!RunSingle())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the display and the acquired data.
        /// </summary>
        public virtual bool Clear()
        {
            return WriteCmd(":CDISplay");
        }

        public virtual bool SetRecordLength(long recLength)
        {
            return WriteCmd(":ACQuire:POINts:ANALog " + recLength.ToString());
        }

        public virtual long GetRecordLength()
        {
            return (long)QueryDouble(":ACQuire:POINts:ANALog?", 0);
        }

        public bool SetAcqMode(AcqMode mode)
        {
            string strMode = "RTIMe";
            if (mode == AcqMode.PEAK_DETECT) strMode = "PDETect";
            else if (mode == AcqMode.HIGH_RES) strMode = "HRESolution";
            return WriteCmd(":ACQuire:MODE " + strMode);
        }

        public bool GetDataRate(string channel, out double dDataRate)
        {
            return GetDataRate(channel, 1, out dDataRate);
        }

        /// <summary>
        /// Measures the data rate of the channel with the clock recovery rate measurement and
        /// scales it by multiplyfactor (e.g. 2 on a half-rate clock).
        /// </summary>
        public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
        {
            dDataRate = 0;
            try
            {
                string strSource = GetChannelName(channel);
                SwitchOn(channel);
                if (!RunSingle())
                {
                    m_ErrorString = "Signal acquisition failed. Please check the signal source";
                    return false;
                }
                WriteCmd(":MEASure:CDRRate " + strSource);
                double dRate = QueryDouble(":MEASure:CDRRate? " + strSource, 0);
                if (dRate <= 0 || dRate > 9e35)
                {
                    m_ErrorString = "Invalid signal.";
                    return false;
                }
                dDataRate = dRate * multiplyfactor;
                return true;
            }
            catch (Exception ex)
            {
                m_ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Trigger position as a percentage of the screen from the left.
        /// </summary>
        public bool SetTriggerPosition(double triggerPos)
        {
            bool bResult = WriteCmd(":TIMebase:REFerence:PERCent " + triggerPos.ToString());
            return WriteCmd(":TIMebase:POSition 0") && bResult;
        }

        public double GetTriggerPosition()
        {
            return QueryDouble(":TIMebase:REFerence:PERCent?", 0);
        }

        public virtual bool SetTriggerMode(bool isAuto)
        {
            return WriteCmd(":TRIGger:SWEep " + (isAuto ? "AUTO" : "TRIGgered"));
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope slope)
        {
            string strSlope = "EITHer";
            if (slope == TriggerSlope.RISE || slope == TriggerSlope.Positive) strSlope = "POSitive";
            else if (slope == TriggerSlope.FALL || slope == TriggerSlope.Negative) strSlope = "NEGative";
            WriteCmd(":TRIGger:MODE EDGE");
            WriteCmd(":TRIGger:EDGE:SOURce CHANnel" + iChannel.ToString());
            WriteCmd(":TRIGger:EDGE:SLOPe " + strSlope);
            return WriteCmd(":TRIGger:LEVel CHANnel" + iChannel.ToString() + "," + dTriggeLevel.ToString());
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
        {
            WriteCmd(":TRIGger:EDGE:SOURce CHANnel" + iChannel.ToString());
            return WriteCmd(":TRIGger:LEVel CHANnel" + iChannel.ToString() + "," + dTriggeLevel.ToString());
        }

        public double GetVerticalScalePerDiv(int channelNo)
        {
            return QueryDouble(":CHANnel" + channelNo.ToString() + ":SCALe?", 0);
        }

        public virtual void SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
            WriteCmd(":CHANnel" + channelNo.ToString() + ":SCALe " + vertScale.ToString());
        }

        public void SetOffset(int channelNo, double dOffset)
        {
            WriteCmd(":CHANnel" + channelNo.ToString() + ":OFFSet " + dOffset.ToString());
        }

        public double GetOffset(int channelNo)
        {
            return QueryDouble(":CHANnel" + channelNo.ToString() + ":OFFSet?", 0);
        }

        public virtual void SetVerticalScalePerDiv(string strChannel, double verScale)
        {
            WriteCmd(":" + GetChannelName(strChannel) + ":SCALe " + verScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// An unreadable scale reports 1.0, so callers that divide by it do not divide by zero.
        /// </summary>
        public double GetVerticalScalePerDiv(string strChannel)
        {
            return QueryDouble(":" + GetChannelName(strChannel) + ":SCALe?", 1.0);
        }

        public void SetOffset(string strChannel, double dOffset)
        {
            WriteCmd(":" + GetChannelName(strChannel) + ":OFFSet " + dOffset.ToString());
        }

        public double GetOffset(string strChannel)
        {
            return QueryDouble(":" + GetChannelName(strChannel) + ":OFFSet?", 0);
        }

        /// <summary>
        /// Polls *OPC? every 500 ms, up to TIME_OUT polls; a stop request from the host ends the
        /// wait with false.
        /// </summary>
        public override bool Wait()
        {
            try
            {
                for (int iTimer = 0; iTimer < TIME_OUT; iTimer++)
                {
                    if (FWAppObj.FWHost != null && FWAppObj.FWHost.StopRunSequence)
                    {
                        return false;
                    }
                    if (Query("*OPC?").Contains("1"))
                    {
                        return true;
                    }
                    System.Threading.Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                FWAppObj.WriteErrorMessage("Error in write : Wait() -> " + ex.Message);
            }
            return false;
        }

        public void AutoSet()
        {
            WriteCmd(":AUToscale");
            Wait();
        }

        public void AutoSet(string channel)
        {
            AutoSet(channel, 1.15);
        }

        /// <summary>
        /// Autoscales the channel vertically, then sets the range to the measured peak-to-peak
        /// times dFactor, centred on the signal. The record length is set to the equipment
        /// property AutoScaleMemoryLength (default 15000) meanwhile and restored at the end.
        /// </summary>
        public virtual void AutoSet(string channel, double dFactor)
        {
            long lOldRecLength = GetRecordLength();
            try
            {
                long lAutoScaleLength = 15000;
                long.TryParse(GetEquipmentProperty("AutoScaleMemoryLength"), out lAutoScaleLength);
                if (lAutoScaleLength <= 0) lAutoScaleLength = 15000;
                SetRecordLength(lAutoScaleLength);
                string strSource = GetChannelName(channel);
                WriteCmd(":" + strSource + ":DISPlay ON");
                Stop();
                Clear();
                RunSingle();
                WriteCmd(":AUToscale:VERTical " + strSource);
                Wait();
                RunSingle();
                double dMax = QueryDouble(":MEASure:VMAX? " + strSource, 0);
                double dMin = QueryDouble(":MEASure:VMIN? " + strSource, 0);
                if (dMax > dMin && dMax < 9e35)
                {
                    WriteCmd(":" + strSource + ":RANGe " + ((dMax - dMin) * dFactor).ToString());
                    WriteCmd(":" + strSource + ":OFFSet " + ((dMax + dMin) / 2).ToString());
                }
                RunSingle();
            }
            catch (Exception ex)
            {
                FWAppObj.WriteErrorMessage("Error in AutoSet(" + channel + ") -> " + ex.Message);
            }
            finally
            {
                if (lOldRecLength > 0) SetRecordLength(lOldRecLength);
            }
        }

        public bool SetWavefrom(string channel)
        {
            return WriteCmd(":WAVeform:SOURce " + GetChannelName(channel));
        }

        public void SwitchOnAllChannel()
        {
            for (int i = 1; i <= 4; i++)
                WriteCmd(":CHANnel" + i.ToString() + ":DISPlay ON");
        }

        public void SwitchOffAllChannel()
        {
            for (int i = 1; i <= 4; i++)
                WriteCmd(":CHANnel" + i.ToString() + ":DISPlay OFF");
        }

        public void SwitchOn(string channel)
        {
            WriteCmd(":" + GetChannelName(channel) + ":DISPlay ON");
        }

        public void SwitchOff(string channel)
        {
            WriteCmd(":" + GetChannelName(channel) + ":DISPlay OFF");
        }

        public bool GetChannelDisplay(string channel)
        {
            try
            {
                return Query(":" + GetChannelName(channel) + ":DISPlay?").Contains("1");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves every displayed channel as absLocation\CHANn.bin.
        /// </summary>
        public bool SaveAllChannel(string absLocation)
        {
            bool bResult = true;
            for (int iCh = 1; iCh <= 4; iCh++)
            {
                if (GetChannelDisplay(iCh.ToString()))
                {
                    string strSaved = "";
                    bResult = SaveChannel(iCh.ToString(), absLocation + "\\CHAN" + iCh.ToString(), out strSaved) && bResult;
                }
            }
            return bResult;
        }

        public bool SaveChannel(string channel, string absLocation, out string savedFileName)
        {
            return SaveWaveform(channel, absLocation, out savedFileName);
        }

        /// <summary>
        /// Saves the source's waveform as a binary (.bin) file on the instrument's disk and waits
        /// for the save to complete. ".bin" is added to a name without it.
        /// </summary>
        public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
        {
            if (!absLocation.ToLower().EndsWith(".bin"))
            {
                absLocation += ".bin";
            }
            savedFileAbsLocation = absLocation;
            try
            {
                string strSource = GetChannelName(wfmSource);
                FWAppObj.FWHost.StatusMessage = "Writing " + strSource + " data to hard disk for analysis";
                WriteCmd(":WAVeform:VIEW ALL");
                WriteCmd(":DISK:SAVE:WAVeform " + strSource + ",\"" + absLocation + "\",BIN,ON");
                bool bResult = Wait();
                FWAppObj.FWHost.StatusMessage = "Writing " + strSource + " data to hard disk is completed";
                return bResult;
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.StatusMessage = "Error in writing " + wfmSource + " data";
                m_ErrorString = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A bare name (no path separator) is saved under the application data Waveform folder.
        /// Returns the saved file's name.
        /// </summary>
        public string SaveWaveformFile(string channel, string strFile)
        {
            string absLocation = strFile;
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                absLocation = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFile;
            }
            string strSaved = absLocation;
            SaveWaveform(channel, absLocation, out strSaved);
            return strSaved;
        }

        /// <summary>
        /// Saves the waveform on the instrument, then transfers the file here; a bare name goes
        /// under the application data Waveform folder. Returns the local file, "" on failure.
        /// </summary>
        public string SaveWaveformToLocal(string channel, string strFile)
        {
            string strRemote = "";
            if (!SaveWaveform(channel, "C:\\Temp\\Waveform", out strRemote))
            {
                return "";
            }
            string strLocal = strFile;
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strLocal = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFile;
            }
            if (!strLocal.ToLower().EndsWith(".bin"))
            {
                strLocal += ".bin";
            }
            return TransferFile(":DISK:GETFile? \"" + strRemote + "\"", strLocal);
        }

        public bool SaveSetup(string absLocation)
        {
            return WriteCmd(":DISK:SAVE:SETup \"" + absLocation + "\"");
        }

        public bool RecallSetup(string absLocation)
        {
            bool bResult = WriteCmd(":DISK:LOAD \"" + absLocation + "\"");
            return Wait() && bResult;
        }

        public double GetSampleRate()
        {
            return QueryDouble(":ACQuire:SRATe:ANALog?", 0);
        }

        public bool SetSampleRate(double sampleRate)
        {
            return WriteCmd(":ACQuire:SRATe:ANALog " + sampleRate.ToString());
        }

        public double GetHorizondalScalePerDiv()
        {
            return QueryDouble(":TIMebase:SCALe?", 0);
        }

        public bool SetHorizontalScalePerDiv(double hscale)
        {
            return SetHorizontalScalePerDiv(hscale.ToString());
        }

        public bool SetHorizontalScalePerDiv(string hscale)
        {
            return WriteCmd(":TIMebase:SCALe " + hscale);
        }

        public double GetMeasurement(string strMeasType)
        {
            return GetMeasurementByStats(strMeasType, "MEAN");
        }

        /// <summary>
        /// Reads the statistic of the named measurement from :MEASure:RESults? (with statistics on
        /// each entry is name, current, min, max, mean, std dev, count). 9e37 means overflow.
        /// </summary>
        public double GetMeasurementByStats(string strMeasType, string strStatsType)
        {
            WriteCmd(":MEASure:STATistics ON");
            string[] strBuf = Query(":MEASure:RESults?").Trim().Split(',');
            int foundCount = 0;
            for (int i = 0; i < strBuf.Length; i++)
            {
                if (strBuf[i].ToUpper().Replace(" ", "").IndexOf(strMeasType.ToUpper().Replace(" ", "")) != -1)
                {
                    foundCount = i;
                    break;
                }
            }
            int index = 1;
            switch (strStatsType.ToUpper())
            {
                case "MIN": index = 2; break;
                case "MAX": index = 3; break;
                case "MEAN": index = 4; break;
                case "STDDEV": index = 5; break;
                case "COUNT": index = 6; break;
                default: index = 1; break;
            }
            double dValue = double.Parse(strBuf[foundCount + index]);
            if (dValue > 9e35)
            {
                return 9e37;
            }
            return dValue;
        }

        /// <summary>
        /// Names of the measurements on :MEASure:RESults?, comma separated.
        /// </summary>
        public string GetAvailableMeasurements()
        {
            string strResult = "";
            foreach (string str in Query(":MEASure:RESults?").Trim().Split(','))
            {
                double dd;
                if (str.Trim() != "" && !double.TryParse(str, out dd))
                {
                    strResult = strResult == "" ? str : strResult + "," + str;
                }
            }
            return strResult;
        }

        /// <summary>
        /// Saves the screen as PNG. A name without drive or path goes under the report path's
        /// Image folder. Returns the file, "" on failure.
        /// </summary>
        public override string CaptureScreenshot(string strFileName)
        {
            string strFilePath = strFileName;
            if (!strFileName.Contains(":") && !strFileName.Contains("/") && !strFileName.Contains("\\"))
            {
                strFilePath = FWAppObj.GetAppReportPath() + @"\Image\" + strFileName;
            }
            if (!strFilePath.EndsWith(".png"))
            {
                strFilePath += ".png";
            }
            return TransferFile(":DISPlay:DATA? PNG", strFilePath);
        }

        public void SetBandwidth(double dBandwidth)
        {
            WriteCmd(":ACQuire:BANDwidth " + dBandwidth.ToString());
        }

        public void AutoScale(string[] channels)
        {
            foreach (string channel in channels)
                AutoSet(channel);
        }

        public void AutoScaleFast(string[] channels)
        {
            AutoScaleFast(channels, 1.3);
        }

        public void AutoScaleFast(string[] channels, double dFactor)
        {
            foreach (string channel in channels)
                AutoSet(channel, dFactor);
        }

        /// <summary>
        /// Sets the vertical scale from the measured peak-to-peak with 40% headroom over ten
        /// divisions; record length and sample rate are restored afterwards.
        /// </summary>
        public void SetAutoVerticalScale(string channel)
        {
            FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting Vertical Scale..";
            long lOldRecLength = GetRecordLength();
            double dSampleRate = GetSampleRate();
            SwitchOffAllChannel();
            SwitchOn(channel);
            SetRecordLength(10000);
            RunSingle();
            string strSource = GetChannelName(channel);
            double dMax = QueryDouble(":MEASure:VMAX? " + strSource, 0);
            double dMin = QueryDouble(":MEASure:VMIN? " + strSource, 0);
            SetVerticalScalePerDiv(channel, ((dMax - dMin) * 1.4) / 10);
            if (lOldRecLength > 0) SetRecordLength(lOldRecLength);
            if (dSampleRate > 0) SetSampleRate(dSampleRate);
        }

        /// <summary>
        /// Sets the capture duration: sample rate 5 × data rate (or dSampleRate when
        /// IsSetSampleRate is false), 10 horizontal divisions, record length duration × sample rate.
        /// </summary>
        public void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate)
        {
            SwitchOffAllChannel();
            double sampleRate = dataRate * 5;
            SetSampleRate(IsSetSampleRate ? sampleRate : dSampleRate);
            FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting Sample Rate..";
            SetHorizontalScalePerDiv(duration / 10);
            FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting record length..";
            SetRecordLength((long)(duration * sampleRate));
            SwitchOnAllChannel();
        }

        public void SetAllCursorsMnemonicPositionToCenter()
        {
            SwitchOnAllChannel();
            for (int i = 1; i <= 4; i++)
            {
                SetOffset(i, 0);
                System.Threading.Thread.Sleep(100);
            }
        }

        public void RecallScopeSetup(string filePath)
        {
            RecallSetup(filePath);
        }

        public void ScopeAutoSet()
        {
            AutoSet();
        }

        public void EdgeTrigger()
        {
            WriteCmd(":TRIGger:MODE EDGE");
        }

        /// <summary>
        /// Lets the scope identify the probe on the channel and zero it.
        /// </summary>
        public void SetProbeSetting(string channel)
        {
            WriteCmd(":" + GetChannelName(channel) + ":PROBe:AUTozero");
        }

        #endregion

        #region Private members

        /// <summary>
        /// "1", "CH1", "CHAN1" and "CHANNEL1" give CHANnel1; "MATH2"/"FUNC2" give FUNCtion2;
        /// anything else is passed on as given.
        /// </summary>
        private string GetChannelName(string channel)
        {
            string strChannel = channel.Trim().ToUpper();
            int n;
            if (int.TryParse(strChannel, out n))
                return "CHANnel" + n.ToString();
            if (strChannel.StartsWith("MATH") || strChannel.StartsWith("FUNC"))
                return "FUNCtion" + strChannel.Substring(strChannel.Length - 1);
            if (strChannel.StartsWith("CH"))
                return "CHANnel" + strChannel.Substring(strChannel.Length - 1);
            return channel.Trim();
        }

        private double QueryDouble(string query, double dDefault)
        {
            double dValue;
            if (double.TryParse(Query(query).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
                return dValue;
            return dDefault;
        }

        /// <summary>
        /// Sends a query answered by an IEEE block and writes the block to the file.
        /// </summary>
        private string TransferFile(string query, string strLocalFile)
        {
            try
            {
                WriteCmd(query);
                List<byte> result = ReadBinary();
                if (result == null || result.Count == 0)
                {
                    return "";
                }
                if (!Directory.Exists(Path.GetDirectoryName(strLocalFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strLocalFile));
                }
                File.WriteAllBytes(strLocalFile, result.ToArray());
                return strLocalFile;
            }
            catch (Exception ex)
            {
                FWDebug.Print("Error: file cannot be transferred.\n" + ex.Message);
                return "";
            }
        }

        #endregion
    }
}
