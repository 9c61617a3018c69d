using System;
using System.Collections.Generic;
using System.IO;
using AppFrameWork;

namespace EquipmentLib
{
    /// <summary>
    /// The remaining IOscilloscope members of the Talterio driver, through the same VBS
    /// automation commands as the rest of the class.
    /// </summary>
    public partial class TalterioScope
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

        /// <summary>
        /// Real-time sampling on every channel; high resolution adds 1 bit of enhanced resolution.
        /// Peak detect is not offered by the automation interface and returns false.
        /// </summary>
        public bool SetAcqMode(AcqMode mode)
        {
            if (mode == AcqMode.PEAK_DETECT)
            {
                m_ErrorString = "Peak detect is not supported.";
                return false;
            }
            WriteVBSCmd("app.Acquisition.Horizontal.SampleMode=\"RealTime\"");
            for (int i = 1; i <= 4; i++)
            {
                WriteVBSCmd("app.Acquisition.C" + i.ToString() + ".EnhanceResType=\"" + (mode == AcqMode.HIGH_RES ? "1bits" : "None") + "\"");
            }
            return true;
        }

        public bool GetDataRate(string channel, out double dDataRate)
        {
            return GetDataRate(channel, 1, out dDataRate);
        }

        /// <summary>
        /// Measures the channel's frequency with parameter P3 and scales it by multiplyfactor.
        /// </summary>
        public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
        {
            dDataRate = 0;
            try
            {
                string strCh = GetTalterioChannel(channel);
                SwitchOn(strCh);
                WriteVBSCmd("app.Measure.P3.ParamEngine = \"Frequency\"");
                WriteVBSCmd("app.Measure.P3.Source1 = \"" + strCh + "\"");
                WriteVBSCmd("app.Measure.P3.View = true");
                WriteVBSCmd("app.Acquisition.Acquire(1)");
                Wait();
                double dFrequency = double.Parse(QueryVBS("app.Measure.P3.Out.Result.Value"));
                if (dFrequency <= 0)
                {
                    m_ErrorString = "Invalid signal.";
                    return false;
                }
                dDataRate = dFrequency * multiplyfactor;
                return true;
            }
            catch (Exception ex)
            {
                m_ErrorString = ex.Message;
                return false;
            }
        }

        public bool SetWavefrom(string channel)
        {
            return WriteVBSCmd("app.SaveRecall.Waveform.SaveSource = \"" + GetTalterioChannel(channel) + "\"");
        }

        /// <summary>
        /// Saves every displayed channel as absLocation\Cn.trc.
        /// </summary>
        public bool SaveAllChannel(string absLocation)
        {
            bool bResult = true;
            for (int i = 1; i <= 4; i++)
            {
                if (GetChannelDisplay("C" + i.ToString()))
                {
                    string strSaved;
                    bResult = SaveChannel("C" + i.ToString(), absLocation + "\\C" + i.ToString(), out strSaved) && bResult;
                }
            }
            return bResult;
        }

        public bool SaveChannel(string channel, string absLocation, out string savedFileName)
        {
            return SaveWaveform(channel, absLocation, out savedFileName);
        }

        public void AutoScaleFast(string[] channels, double dFactor)
        {
            foreach (var channel in channels)
            {
                this.AutoSet(channel, dFactor);
            }
        }

        /// <summary>
        /// The sample rate is dSampleRate when IsSetSampleRate, else 5 × the data rate; the
        /// duration is spread over the 10 horizontal divisions.
        /// </summary>
        public void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate)
        {
            SetSampleRate(IsSetSampleRate ? dSampleRate : dataRate * 5);
            FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting Horizontal Scale..";
            SetHorizontalScalePerDiv(duration / 10);
        }

        public void SetAllCursorsMnemonicPositionToCenter()
        {
            for (int i = 1; i <= 4; i++)
            {
                SetOffset(i, 0);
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
            WriteVBSCmd("app.Acquisition.Trigger.Type = \"Edge\"");
        }

        /// <summary>
        /// The scope identifies its probes itself; nothing is set here.
        /// </summary>
        public void SetProbeSetting(string channel)
        {
        }

        /// <summary>
        /// The parameter engines set up on P1 to P12, comma separated.
        /// </summary>
        public string GetAvailableMeasurements()
        {
            List<string> lstMeas = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                string strEngine = Query("LScope.app.Measure.P" + i.ToString() + ".ParamEngine").Trim();
                if (strEngine != "" && strEngine.ToUpper() != "NULL")
                {
                    lstMeas.Add(strEngine);
                }
            }
            return string.Join(",", lstMeas);
        }

        /// <summary>
        /// A number or "CHx"/"CHANx" gives "Cx", "MATHx"/"FUNCx" gives "Fx", as in SwitchOn.
        /// </summary>
        private string GetTalterioChannel(string channel)
        {
            int iChNo;
            if (int.TryParse(channel, out iChNo))
            {
                return "C" + iChNo.ToString();
            }
            string strCh = channel.Trim();
            if (strCh.ToUpper().Contains("CHAN") || strCh.ToUpper().Contains("CH"))
            {
                return "C" + strCh[strCh.Length - 1].ToString();
            }
            if (strCh.ToUpper().Contains("MATH") || strCh.ToUpper().Contains("FUNC"))
            {
                return "F" + strCh[strCh.Length - 1].ToString();
            }
            return strCh;
        }
    }
}
