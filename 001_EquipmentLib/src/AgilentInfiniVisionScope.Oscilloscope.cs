using System;
using System.Collections.Generic;
using System.IO;
using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace EquipmentLib
{
    /// <summary>
    /// The IOscilloscope core of the InfiniVision driver: acquisition, channels, time base,
    /// trigger, measurements and waveform transfer, with the InfiniVision SCPI commands.
    /// </summary>
    public partial class AgilentInfiniVisionScope
    {
        private string m_ErrorString = "";

        public string GetErrorString()
        {
            return m_ErrorString;
        }

        public string GetName()
        {
            return Query("*IDN?");
        }

        public string GetSerialNumber()
        {
            return Query(":SERial?").Trim().Trim('"');
        }

        public bool Run()
        {
            return WriteCmd(":RUN");
        }

        public bool Stop()
        {
            return WriteCmd(":STOP");
        }

        /// <summary>
        /// :DIGitize acquires once and returns when the acquisition is complete.
        /// </summary>
        public bool RunSingle()
        {
            bool bResult = WriteCmd(":DIGitize");
            return Wait() && bResult;
        }

        public bool RunSingleWithoutWait()
        {
            return WriteCmd(":SINGle");
        }

        public bool AcquireWaveform(int iNoAcquisition)
        {
            for (int i = 0; i < iNoAcquisition; i++)
            {
                if (!RunSingle()) return false;
            }
            return true;
        }

        public bool Clear()
        {
            return WriteCmd(":CDISplay");
        }

        /// <summary>
        /// The memory depth follows the time base; the record length set here is the number of
        /// points a waveform transfer returns.
        /// </summary>
        public bool SetRecordLength(long recLength)
        {
            WriteCmd(":WAVeform:POINts:MODE RAW");
            return WriteCmd(":WAVeform:POINts " + recLength.ToString());
        }

        public long GetRecordLength()
        {
            return (long)QueryDouble(":WAVeform:POINts?");
        }

        public bool SetAcqMode(AcqMode mode)
        {
            string strType = "NORMal";
            if (mode == AcqMode.PEAK_DETECT) strType = "PEAK";
            else if (mode == AcqMode.HIGH_RES) strType = "HRESolution";
            return WriteCmd(":ACQuire:TYPE " + strType);
        }

        public bool GetDataRate(string channel, out double dDataRate)
        {
            return GetDataRate(channel, 1, out dDataRate);
        }

        /// <summary>
        /// The trigger position is the time from the trigger to the reference point.
        /// </summary>
        public bool SetTriggerPosition(double triggerPos)
        {
            return WriteCmd(":TIMebase:POSition " + triggerPos.ToString());
        }

        public double GetTriggerPosition()
        {
            return QueryDouble(":TIMebase:POSition?");
        }

        public bool SetTriggerMode(bool isAuto)
        {
            return WriteCmd(":TRIGger:SWEep " + (isAuto ? "AUTO" : "NORMal"));
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope slope)
        {
            string strSlope = "EITHer";
            if (slope == TriggerSlope.RISE) strSlope = "POSitive";
            else if (slope == TriggerSlope.FALL) strSlope = "NEGative";
            WriteCmd(":TRIGger:MODE EDGE");
            WriteCmd(":TRIGger:EDGE:SOURce CHANnel" + iChannel.ToString());
            WriteCmd(":TRIGger:EDGE:SLOPe " + strSlope);
            return WriteCmd(":TRIGger:EDGE:LEVel " + dTriggeLevel.ToString());
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
        {
            WriteCmd(":TRIGger:EDGE:SOURce CHANnel" + iChannel.ToString());
            return WriteCmd(":TRIGger:EDGE:LEVel " + dTriggeLevel.ToString());
        }

        public double GetVerticalScalePerDiv(int channelNo)
        {
            return GetVerticalScalePerDiv(channelNo.ToString());
        }

        public void SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
            SetVerticalScalePerDiv(channelNo.ToString(), vertScale);
        }

        public void SetOffset(int channelNo, double dOffset)
        {
            SetOffset(channelNo.ToString(), dOffset);
        }

        public double GetOffset(int channelNo)
        {
            return GetOffset(channelNo.ToString());
        }

        public void SetVerticalScalePerDiv(string strChannel, double verScale)
        {
            WriteCmd(":" + GetChannelName(strChannel) + ":SCALe " + verScale.ToString());
        }

        public double GetVerticalScalePerDiv(string strChannel)
        {
            return QueryDouble(":" + GetChannelName(strChannel) + ":SCALe?");
        }

        public void SetOffset(string strChannel, double dOffset)
        {
            WriteCmd(":" + GetChannelName(strChannel) + ":OFFSet " + dOffset.ToString());
        }

        public double GetOffset(string strChannel)
        {
            return QueryDouble(":" + GetChannelName(strChannel) + ":OFFSet?");
        }

        public void AutoSet()
        {
            WriteCmd(":AUToscale");
            Wait();
        }

        /// <summary>
        /// Autoscales the channel, then sets its range to the measured peak-to-peak times dFactor,
        /// centred on the signal.
        /// </summary>
        public void AutoSet(string channel, double dFactor)
        {
            string strSource = GetChannelName(channel);
            WriteCmd(":AUToscale " + strSource);
            Wait();
            RunSingle();
            double dMax = QueryDouble(":MEASure:VMAX? " + strSource);
            double dMin = QueryDouble(":MEASure:VMIN? " + strSource);
            // 9.9E+37 is the scope's answer when the measurement has no valid result.
            if (dMax > dMin && dMax < 9e37)
            {
                WriteCmd(":" + strSource + ":RANGe " + ((dMax - dMin) * dFactor).ToString());
                WriteCmd(":" + strSource + ":OFFSet " + ((dMax + dMin) / 2).ToString());
            }
            Run();
        }

        public void AutoScaleFast(string[] channels, double dFactor)
        {
            foreach (string channel in channels)
            {
                AutoSet(channel, dFactor);
            }
        }

        public bool SetWavefrom(string channel)
        {
            return WriteCmd(":WAVeform:SOURce " + GetChannelName(channel));
        }

        public void SwitchOnAllChannel()
        {
            for (int i = 1; i <= 4; i++)
                SwitchOn(i.ToString());
        }

        public void SwitchOffAllChannel()
        {
            for (int i = 1; i <= 4; i++)
                SwitchOff(i.ToString());
        }

        public void SwitchOn(string channel)
        {
            WriteCmd(":" + GetChannelName(channel) + ":DISPlay 1");
        }

        public void SwitchOff(string channel)
        {
            WriteCmd(":" + GetChannelName(channel) + ":DISPlay 0");
        }

        public bool GetChannelDisplay(string channel)
        {
            return Query(":" + GetChannelName(channel) + ":DISPlay?").Trim() == "1";
        }

        /// <summary>
        /// Saves every displayed channel as absLocation\CHANn.csv.
        /// </summary>
        public bool SaveAllChannel(string absLocation)
        {
            bool bResult = true;
            for (int iCh = 1; iCh <= 4; iCh++)
            {
                if (GetChannelDisplay(iCh.ToString()))
                {
                    string strSaved;
                    bResult = SaveChannel(iCh.ToString(), Path.Combine(absLocation, "CHAN" + iCh.ToString()), out strSaved) && bResult;
                }
            }
            return bResult;
        }

        public bool SaveChannel(string channel, string absLocation, out string savedFileName)
        {
            savedFileName = SaveWaveformToLocal(channel, absLocation);
            return savedFileName != "";
        }

        public string SaveWaveformFile(string channel, string strFile)
        {
            return SaveWaveformToLocal(channel, strFile);
        }

        /// <summary>
        /// Reads the channel's waveform (:WAVeform:DATA? in ASCii format) and writes it here as
        /// time,voltage lines. A bare name goes under the application data Waveform folder and
        /// ".csv" is added when missing. Returns the file written, "" on failure.
        /// </summary>
        public string SaveWaveformToLocal(string channel, string strFile)
        {
            try
            {
                string strLocal = strFile;
                if (!(strFile.Contains(":") || strFile.Contains("/") || strFile.Contains("\\")))
                {
                    strLocal = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFile;
                }
                if (!strLocal.ToLower().EndsWith(".csv"))
                {
                    strLocal += ".csv";
                }

                SetWavefrom(channel);
                WriteCmd(":WAVeform:FORMat ASCii");
                double dXInc = QueryDouble(":WAVeform:XINCrement?");
                double dXOrg = QueryDouble(":WAVeform:XORigin?");
                WriteCmd(":WAVeform:DATA?");
                List<byte> lstData = ReadBinary();
                if (lstData == null || lstData.Count == 0)
                {
                    m_ErrorString = "No waveform data from " + channel;
                    return "";
                }

                string[] strValues = System.Text.Encoding.ASCII.GetString(lstData.ToArray()).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (!Directory.Exists(Path.GetDirectoryName(strLocal)))
                    Directory.CreateDirectory(Path.GetDirectoryName(strLocal));
                using (StreamWriter sw = new StreamWriter(strLocal))
                {
                    for (int i = 0; i < strValues.Length; i++)
                    {
                        sw.WriteLine((dXOrg + i * dXInc).ToString() + "," + strValues[i].Trim());
                    }
                }
                FWDebug.Print("Waveform saved: " + strLocal + "\n");
                return strLocal;
            }
            catch (Exception ex)
            {
                m_ErrorString = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// Setups are saved and recalled on the scope's own storage.
        /// </summary>
        public bool SaveSetup(string absLocation)
        {
            bool bResult = WriteCmd(":SAVE:SETup:STARt \"" + absLocation + "\"");
            return Wait() && bResult;
        }

        public bool RecallSetup(string absLocation)
        {
            bool bResult = WriteCmd(":RECall:SETup:STARt \"" + absLocation + "\"");
            return Wait() && bResult;
        }

        public double GetSampleRate()
        {
            return QueryDouble(":ACQuire:SRATe?");
        }

        /// <summary>
        /// The sample rate follows the time base on this scope and cannot be set.
        /// </summary>
        public bool SetSampleRate(double sampleRate)
        {
            m_ErrorString = "The sample rate follows the time base and cannot be set.";
            return false;
        }

        public double GetHorizondalScalePerDiv()
        {
            return QueryDouble(":TIMebase:SCALe?");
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
            return GetMeasurementByStats(strMeasType, "CURRENT");
        }

        /// <summary>
        /// With statistics on, :MEASure:RESults? gives per measurement: label, current, min, max,
        /// mean, std dev, count. Returns 9e36 when the measurement is not on the screen.
        /// </summary>
        public double GetMeasurementByStats(string strMeasType, string strStatsType)
        {
            WriteCmd(":MEASure:STATistics ON");
            string[] strBuf = Query(":MEASure:RESults?").Trim().Split(',');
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
            for (int i = 0; i + index < strBuf.Length; i += 7)
            {
                if (strBuf[i].ToUpper().Replace(" ", "").Contains(strMeasType.ToUpper().Replace(" ", "")))
                {
                    return double.Parse(strBuf[i + index], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return 9e36;
        }

        /// <summary>
        /// Labels of the measurements on the screen, comma separated.
        /// </summary>
        public string GetAvailableMeasurements()
        {
            WriteCmd(":MEASure:STATistics ON");
            string[] strBuf = Query(":MEASure:RESults?").Trim().Split(',');
            List<string> lstNames = new List<string>();
            for (int i = 0; i < strBuf.Length; i += 7)
            {
                if (strBuf[i].Trim() != "") lstNames.Add(strBuf[i].Trim());
            }
            return string.Join(",", lstNames);
        }

        /// <summary>
        /// "1", "CH1", "CHAN1" give CHANnel1; "MATH"/"FUNC" give FUNCtion; anything else is
        /// passed on as given.
        /// </summary>
        private string GetChannelName(string channel)
        {
            string strChannel = channel.Trim().ToUpper();
            int n;
            if (int.TryParse(strChannel, out n)) return "CHANnel" + n.ToString();
            if (strChannel.StartsWith("MATH") || strChannel.StartsWith("FUNC")) return "FUNCtion";
            if (strChannel.StartsWith("CH")) return "CHANnel" + strChannel.Substring(strChannel.Length - 1);
            return channel.Trim();
        }

        private double QueryDouble(string query)
        {
            return double.Parse(Query(query).Trim(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
