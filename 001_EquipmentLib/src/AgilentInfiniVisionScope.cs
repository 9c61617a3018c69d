/*
 * Implements IOscilloscope on top of the base Equipment transport, and Connect delegates to the
 * base. CaptureScreenshot sends an ink-saver setting and a PNG display request, reads the image
 * back as binary, and writes it to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;

namespace EquipmentLib
{
    public partial class AgilentInfiniVisionScope : Equipment, IOscilloscope
    {
        /// <summary>
        /// Express is ignored; only channels and dFactor are passed on.
        /// </summary>
        public void AutoScaleFast(string[] channels, double dFactor = 1.3, bool Express = false)
        {
            AutoScaleFast(channels, dFactor);
        }
        /// <summary>
        /// Calls the three-argument overload with a factor of 1.3 and Express false.
        /// </summary>
        public void AutoScaleFast(string[] channels)
        {
            AutoScaleFast(channels, 1.3, false);
        }

        public override string GetVendorName()
        {
            return "Agilent";
        }

        public override string GetEquipmentTypeName()
        {
            return "AgilentInfiniVisionScope";
        }

        public void SetBandwidth(double dBandwidth)
        {
        }

        public override bool Connect()
		{
			return base.Connect();
		}

        /// <summary>
        /// Both helper properties return null and ignore assignments, so callers must not
        /// dereference them.
        /// </summary>
        public IOscilloscopeHelper Helper { get { return null; } set { } }
        public IOscilloscopeTriggerHelper TriggerHelper { get { return null; } set { } }
        public bool IsConnected { get { return m_IsConnected; } }

        /// <summary>
        /// AutoSet with one argument uses a factor of 1.15.
        /// </summary>
        public void AutoSet(string channel) { AutoSet(channel, 1.15); }
        /// <summary>
        /// Returns "" when the binary reply is null or empty. A bare file name, with no ':', '/' or
        /// '\\', goes to the report path's Image folder, with ".png" appended unless it already
        /// ends in lowercase ".png", so "shot.PNG" becomes "shot.PNG.png". Other paths are used as
        /// given, and the folder is created when missing. After an exception the message box is
        /// shown and the path is still returned.
        /// </summary>
        public string CaptureScreenshot(string strFileName)
        {
            string strDestinationFile = strFileName;
            try
            {
                string InkSaver = "0";
                ///Setting the scope to saver ink of priciting defualt will be =0
                WriteCmd(":HARD:INKS " + InkSaver);
 
                WriteCmd(":DISPLAY:DATA? PNG, COLOR");
                List<byte> tmpData = ReadBinary();
                if (tmpData == null) return "";
                if (tmpData.Count == 0) return "";

                if ((!strFileName.Contains(":")) && (!strFileName.Contains("/")) && (!strFileName.Contains("\\")))
                {
                    if (strDestinationFile.EndsWith(".png"))
                        strDestinationFile = FWAppObj.GetAppReportPath() + @"\Image\" + strFileName;
                    else
                        strDestinationFile = FWAppObj.GetAppReportPath() + @"\Image\" + strFileName + ".png";
                }

                if (!Directory.Exists(Path.GetDirectoryName(strDestinationFile)))
                    Directory.CreateDirectory(Path.GetDirectoryName(strDestinationFile));

                FileStream FS = new FileStream(strDestinationFile, FileMode.Create);
                BinaryWriter BW = new BinaryWriter(FS);
                BW.Write(tmpData.ToArray());
                BW.Close();
                FS.Close();
            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error: Screenshot cannot be captured.\n" + ex.Message, "Screen shots Errors", "OK");
            }

            return strDestinationFile;
        }
        public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
        {
            savedFileAbsLocation = "";
            return true;
        }

        public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
        {
            dDataRate = 0;
            return true;
        }
        public void AutoScale(string[] channels){}
        public void SetAutoVerticalScale(string channel){}
        public void SetAutoHorizontalScale(double duration, double dataRate){}
        public void SetAllCursorsMnemonicPositionToCenter(){}
        public void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate){}
        public void RecallScopeSetup(string filePath){}
        public void ScopeAutoSet(){}
        public void EdgeTrigger(){}
        public void SetProbeSetting(string channel){}
    }
}
