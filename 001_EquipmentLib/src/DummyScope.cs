/*
 * Acts as an oscilloscope with no device behind it: configuration calls succeed and change
 * nothing, getters return fixed values, and every save reports one fixed path. The only changing
 * state is a measurement value and call counter held in static fields shared by all instances.
 * GetMeasurement advances them, Query sends every query not starting with :GFUNC through
 * GetMeasurement, and RecallScopeSetup resets the value. Shorter overloads pass a default factor
 * to fuller overloads, and those do nothing.
 */
namespace EquipmentLib
{
    using System;
    using AppFrameWork;

    public class DummyScope : global::AppFrameWork.TestEquipmentObj.Equipment, IOscilloscope, IGenericIO
    {
        /// <summary>
        /// Static path reported by the save methods, whatever location or file name the caller
        /// passes.
        /// </summary>
        private static string strFilePath = @"C:\Temp\a.txt";
        /// <summary>
        /// Running simulated measurement shared by all instances; GetMeasurement moves it and
        /// RecallScopeSetup sets it back to zero.
        /// </summary>
        private static double dMeasure = 0.0;
        /// <summary>
        /// Call counter whose parity decides the direction of each GetMeasurement step;
        /// RecallScopeSetup leaves it unchanged.
        /// </summary>
        private static int iCount = 0;

        public void AutoScaleFast(string[] channels)
        {
            // Passes 1.3 as the default scale factor; the overload receiving it does nothing.
            AutoScaleFast(channels, 1.3);
        }

        public override string GetVendorName()
        {
            return "Dummy";
        }

        public double GetMeasurementByStats(string strMeasType, string strStatsType)
        {
            // Shows an error dialog and then throws NotImplementedException, so a caller needs to
            // handle the exception.
            AppFrameWork.FWAppObj.ShowMessage("GetMeasurementByStats not supported by BeltaraDPOJETScope", "Error", "OK");
            throw new NotImplementedException("GetMeasurementByStats not supported");
        }


        public override string GetEquipmentTypeName()
        {
            return "DummyScope";
        }

        public override bool Connect()
        {
            return true;
        }

        public bool IsConnected
        {
            get
            {
                return true;
            }
        }

        public string GetErrorString()
        {
            return "";
        }

        public string GetName()
        {
            return "DummyScope";
        }

        public string GetSerialNumber()
        {
            return "123";
        }

        public bool Run()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool RunSingle()
        {
            return true;
        }
        public bool RunSingleWithoutWait()
        {
            return true;
        }
        public bool Clear()
        {
            return true;
        }

        public override string Query(string query)
        {
            // Case-insensitive prefix test; only queries starting with :GFUNC reach the base
            // Query.
            if (query.ToUpper().StartsWith(":GFUNC"))
            {
                return base.Query(query);
            }
            // Every other query returns the next simulated measurement as text and advances the
            // shared state, so repeating a query changes its answer.
            return GetMeasurement("ee").ToString();
        }

        public bool SetRecordLength(long recLength)
        {
            return true;
        }

        public bool GetDataRate(string channel, out double dDataRate)
        {
            dDataRate = 1E9;
            return true;
        }
        public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
        {
            // The multiply factor is ignored; both overloads report 1E9.
            dDataRate = 1E9;
            return true;
        }

        /// <summary>
        /// Fixed at 1,000,000; SetRecordLength does not change it.
        /// </summary>
        public long GetRecordLength()
        {
            return 1000000L;
        }

        public bool SetTriggerPosition(double triggerPos)
        {
            return true;
        }

        public bool SetTriggerMode(bool isAuto)
        {
            return true;
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope slope)
        {
            return true;
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
        {
            return true;
        }

        public double GetTriggerPosition()
        {
            return 0.0;
        }

        public double GetVerticalScalePerDiv(int channelNo)
        {
            return 0.2;
        }

        public void SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
        }

        public void SetOffset(int channelNo, double dOffset)
        {
        }

        public double GetOffset(int channelNo)
        {
            return 0.0;
        }
        public void SetVerticalScalePerDiv(string strChannel, double verScale)
        {
        }

        public double GetVerticalScalePerDiv(string strChannel)
        {
            return 0.2;
        }

        public void SetOffset(string strChannel, double dOffset)
        {
        }

        public double GetOffset(string strChannel)
        {
            return 0.2;
        }
        public void AutoSet()
        {
        }

        public void AutoSet(string channel)
        {
            // Passes 1.15 as the default scale factor to the overload below, which does nothing.
            AutoSet(channel, 1.15);
        }

        public void AutoSet(string channel, double dScaleFactor)
        {
        }

        public bool SetWavefrom(string channel)
        {
            return true;
        }

        public void SwitchOnAllChannel()
        {
        }

        public void SwitchOffAllChannel()
        {
        }

        public void SwitchOn(string channel)
        {
        }

        public void SwitchOff(string channel)
        {
        }

        public bool GetChannelDisplay(string channel)
        {
            return true;
        }

        public bool SaveAllChannel(string absLocation)
        {
            return true;
        }

        public bool SaveChannel(string channel, string absLocation, out string savedFileName)
        {
            // Reports the shared fixed path as the saved file; nothing is written.
            savedFileName = strFilePath;
            return true;
        }

        public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
        {
            savedFileAbsLocation = strFilePath;
            return true;
        }
        public string SaveWaveformFile(string channel, string strFile)
        {
            return strFilePath;
        }

        public bool SaveSetup(string absLocation)
        {
            return true;
        }

        public bool RecallSetup(string absLocation)
        {
            return true;
        }

        public double GetSampleRate()
        {
            // Fixed; SetSampleRate does not change it.
            return 40000000000.0;
        }

        public bool SetSampleRate(double sampleRate)
        {
            return true;
        }

        public bool SetHorizondalScalePerDiv(double hscale)
        {
            return true;
        }

        public bool SetHorizondalScalePerDiv(string hscale)
        {
            return true;
        }

        public double GetHorizondalScalePerDiv()
        {
            return 1E-10;
        }

        public double GetMeasurement(string strMeasType)
        {
            // A new Random seeded with 4 on each call gives the same first NextDouble every time,
            // so each step has the same size r, multiplied by 3.
            Random rnd = new Random(4);
            iCount++;
            // From iCount 0 and dMeasure 0, the first call (iCount 1, odd) returns -3r and the
            // second (even) returns 0, and later calls keep alternating between -3r and 0; the
            // measurement type argument is not used.
            if (iCount %2 == 0)
            {
                dMeasure += 3 * rnd.NextDouble();
            }
            else
            {
                dMeasure -= 3 * rnd.NextDouble();
            }
           
            return dMeasure;
        }

        public void SetBandwidth(double dBandwidth)
        {
        }

        public void AutoScaleFast(string[] channels, double dFactor)
        {
        }

        public void AutoScale(string[] channels)
        {
        }

        public void SetAutoVerticalScale(string channel)
        {
        }

        public void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate)
        {
        }

        public void SetAllCursorsMnemonicPositionToCenter()
        {
        }

        public void RecallScopeSetup(string filePath)
        {
            // Resets only the value; if iCount is odd at this point, the next call adds 3r and
            // results then alternate between 3r and 0.
            dMeasure = 0;
        }

        public void ScopeAutoSet()
        {
        }

        public void EdgeTrigger()
        {
        }

        public void SetProbeSetting(string channel)
        {
        }

        /// <summary>
        /// Same result as the SetHorizondalScalePerDiv overloads above; both spellings return true
        /// and change nothing.
        /// </summary>
        public bool SetHorizontalScalePerDiv(double hscale)
        {
            return true;
        }

        public bool SetHorizontalScalePerDiv(string hscale)
        {
            return true;
        }


        public IOscilloscopeHelper Helper
        {
            get
            {
                // The getter always yields null and the setter assigns only to its own parameter,
                // so nothing is stored; callers need to cope with a null helper.
                return null;
            }
            set
            {
                value = null;
            }
        }

      

        public IOscilloscopeTriggerHelper TriggerHelper
        {
            get
            {
                // Same as Helper: always null, and setting it has no effect.
                return null;
            }
            set
            {
                value = null;
            }
        }



        public bool AcquireWaveform(int iNoAcquisition)
        {
            return true;
        }

        public bool SetAcqMode(AcqMode mode)
        {
            throw new NotImplementedException();
        }

        public string GetAvailableMeasurements()
        {
            throw new NotImplementedException();
        }

        public string SaveWaveformToLocal(string channel, string strFile)
        {
            throw new NotImplementedException();
        }
    }
}
