/*
 * Drives an oscilloscope over the VISA session inherited from Equipment by building text commands
 * and sending them through WriteCmd, Query and ReadCmd, which every other method uses. Acquisition
 * control (Run, RunSingle, Stop, Clear) pairs commands with Wait, which polls *OPC? until the
 * instrument reports completion, a stop request arrives or TIME_OUT polls pass. AutoSet,
 * AutoScaleFast, AutoScale and GetDataRate chain these primitives: they borrow measurement slots
 * for maximum and minimum and derive vertical or horizontal scales from the readings. Waveforms,
 * setups and plot images are saved on the instrument and, where needed, pulled back to the PC
 * through CopyFile. Channel names are normalised in many methods by checking for MATH, FUNC, CHAN
 * or CH and taking the last character as the number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;

namespace AppFrameWork
{
    /// <summary>
    /// BeltaraScope model class.
    /// </summary>
    public class BeltaraScope : TestEquipmentObj.Equipment, IOscilloscope, IGenericIO
    {
        #region IGenericIO Interface Members

        public bool IsConnected
        {
            get { return m_IsConnected; }
        }

        // The VISA session and its connected flag are Equipment's.
        private BRIVATRAVisaIO session { get { return m_VisaObject; } }

        /// <summary>
        /// No helper object is provided: the getter always returns null and the setter discards
        /// whatever is assigned.
        /// </summary>
        public IOscilloscopeHelper Helper
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Same as Helper: the getter always returns null and assigned values are discarded.
        /// </summary>
        public IOscilloscopeTriggerHelper TriggerHelper
        {
            get { return null; }
            set { }
        }

        #endregion

        #region IOscilloscope Interface Members

        /// <summary>
        /// Uses a vertical factor of 1.3, so the final scale spreads the measured peak-to-peak over
        /// about 7.7 of the 10 divisions (10 / 1.3).
        /// </summary>
        public void AutoScaleFast(string[] channels)
        {
            AutoScaleFast(channels, 1.3);
        }

        public override bool IsScreenshotSupported()
        {
            return true;
        }
        /// <summary>
        /// Falls back to a folder built from the application name when m_strDefaultSavePath is
        /// empty. RecallSetup appends bare setup names to whatever this returns.
        /// </summary>
        public virtual string GetSavedFilePath()
        {
            if (m_strDefaultSavePath == "")
            {
                return @"C:\BeltaraApplications\DPOJET\Setups\" + FWAppObj.GetAppName() + @"\";
            }
            else
                return m_strDefaultSavePath;
        }
        public virtual string GetEquipmentTypeName()
        {
            return "BeltaraBasicScope";
        }
        public string GetErrorString()
        {
            return m_ErrorString;
        }
        /// <summary>
        /// Sends *idn? and reads one reply. Any failure in the write or the read yields an empty
        /// string instead of an exception, so GetSerialNumber sees "" rather than a throw.
        /// </summary>
        public string GetName()
        {
            string strValue = "";
            try
            {
                this.WriteCmd("*idn?");
                this.ReadCmd(ref strValue);
            }
            catch (Exception)
            {
                strValue = "";
            }
            return strValue;
        }
        /// <summary>
        /// The serial number is the third field of the *IDN? reply; "" when it cannot be read.
        /// </summary>
        public string GetSerialNumber()
        {
            // For a reply such as "A,B,SN42,D" the split gives four fields and "SN42" is returned.
            string[] fields = GetName().Split(',');
            return fields.Length > 2 ? fields[2].Trim() : "";
        }
        /// <summary>
        /// Selects the channel whose waveform is transferred.
        /// </summary>
        public bool SetWavefrom(string channel)
        {
            // A source that already starts with CH, MATH or REF, in any case, is sent unchanged. A
            // bare number such as "3" becomes "CH3".
            string strSource = channel.ToUpper().StartsWith("CH") || channel.ToUpper().StartsWith("MATH") || channel.ToUpper().StartsWith("REF") ? channel : "CH" + channel;
            return WriteCmd("DATA:SOURCE " + strSource);
        }
        public void SetResourceName(string strEquipmentAddress)
        {
            bool bStatus = false;
            try
            {
                // IPAddress.Parse throws on text that is not an IP address. The catch leaves
                // bStatus false, and the string is then used unchanged as a full VISA resource
                // name.
                System.Net.IPAddress address = System.Net.IPAddress.Parse(strEquipmentAddress);
                bStatus = true;
            }
            catch (Exception)
            {
            }
            if (bStatus)
            {
                // An IP literal is wrapped into a TCPIP INSTR resource string: an address A
                // becomes TCPIP::A::INSTR.
                ResourceName = "TCPIP::" + strEquipmentAddress + "::INSTR";
            }
            else
            {
                ResourceName = strEquipmentAddress;
            }
        }
        public override bool Connect()
        {
            FWAppObj.FWHost.StatusMessage = "Connecting the oscilloscope with the resource name " + m_ResourceName;
            try
            {
                // The base Equipment.Connect is tried first. Only when it returns false is the
                // session opened here. When it returns true, the current m_IsConnected is returned
                // as it stands.
                if (!base.Connect())
                {
                    // A zero return from Open counts as success, but a non-zero session handle
                    // (VI) is also required before the connection is marked. 10000 is passed as
                    // the open timeout argument.
                    if (session.Open(m_ResourceName, AccessMode.NO_LOCK, 10000) == 0)
                    {
                        if (session.VI != 0)
                        {
                            FWAppObj.FWHost.StatusMessage = "Connected the oscilloscope with the resource name " + m_ResourceName;
                            m_IsConnected = true;
                        }
                        else
                        {
                            FWAppObj.FWHost.StatusMessage = "Error -- Could not connect the oscilloscope with the resource name " + m_ResourceName;
                            // Each failure path blocks for five seconds before reporting false.
                            System.Threading.Thread.Sleep(5000);
                            m_IsConnected = false;
                        }
                    }
                    else
                    {
                        FWAppObj.FWHost.StatusMessage = "Error -- Could not connect the oscilloscope with the resource name " + m_ResourceName;
                        System.Threading.Thread.Sleep(5000);
                        m_IsConnected = false;
                    }
                }
                return m_IsConnected;
            }
            catch (Exception)
            {
                // Any exception from the status host or the session is swallowed and reported as a
                // failed connection.
                return false;
            }
        }
        public bool Disconnect()
        {
            bool bStatus = false;
            // Closes the session and zeroes both handles, so a later Connect starts from a cleared
            // session object.
            session.Close();
            session.VI = 0;
            session.Sesssion = 0;
            return bStatus;
        }

        /// <summary>
        /// Starts a continuous acquisition and waits for the oscilloscope.
        /// </summary>
        public virtual bool Run()
        {
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started..";
            // RUNSTOP makes the acquisition free-run. RunSingle uses SEQUENCE instead.
            WriteCmd("ACQUIRE:STOPAFTER RUNSTOP");
            WriteCmd("ACQUIRE:STATE 1");
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started, waiting for acquisition complete.. ";
            // Wait's timeout or cancel result is ignored, and Run still returns true.
            Wait();
            return true;
        }
        /// <summary>
        /// Stops the acquisition.
        /// </summary>
        public virtual bool Stop()
        {
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is getting stoped..";
            WriteCmd("ACQUIRE:STATE OFF");
            // The reply is discarded. The round trip only makes Stop return after the instrument
            // answers.
            Query("ACQUIRE:STATE?");
            return true;
        }
        public bool AcquireWaveform(int iNoAcquisition)
        {
            // Each iteration runs one complete RunSingle. That costs at least about 2.2 s: 1.7 s
            // of fixed sleeps plus one 500 ms Wait poll.
            for (int i = 0; i < iNoAcquisition; i++)
            {
                RunSingle();
            }
            return true;
        }
        public virtual bool GetChannelDisplay(string channel)
        {
            // The channel text is appended after "Select:CH", so a bare number is expected. Any
            // reply containing "1" or "ON" counts as displayed.
            string strResult = Query("Select:CH" + channel + "?").ToUpper();
            if (strResult.Contains("1"))
                return true;
            else if (strResult.Contains("ON"))
                return true;
            return false;
        }
        public virtual bool Clear()
        {
            // The discarded ACQUIRE:STATE? query and the following Wait block until the instrument
            // answers and *OPC? reports completion, or until Wait gives up.
            WriteCmd("CLEAR");
            Query("ACQUIRE:STATE?");
            Wait();
            return true;
        }
        /// <summary>
        /// Runs a single acquisition and waits for it to complete.
        /// </summary>
        public virtual bool RunSingle()
        {
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started..";
            // Persistence is reset first. The two sleeps then add 600 ms before the stop-after
            // mode is changed.
            WriteCmd("DISPLAY:PERSISTENCE:RESET");
            System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(500);
            // STOPAFTER SEQUENCE makes the following ACQUIRE:STATE 1 capture a single sequence.
            // The 1 s pause separates the mode change from the start.
            WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
            System.Threading.Thread.Sleep(1000);
            WriteCmd("ACQUIRE:STATE 1");
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started, waiting for the acquisition to complete ";
            System.Threading.Thread.Sleep(100);
            // The Wait result is not propagated, so RunSingle returns true even after a Wait
            // timeout or a stop request.
            Wait();
            return true;
        }
        /// <summary>
        /// Arms the same single sequence as RunSingle but returns right after starting. Callers
        /// must call Wait themselves before reading results.
        /// </summary>
        public virtual bool RunSingleWithoutWait()
        {
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started..";
            WriteCmd("DISPLAY:PERSISTENCE:RESET");
            System.Threading.Thread.Sleep(500);
            WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
            System.Threading.Thread.Sleep(500);
            WriteCmd("ACQUIRE:STATE 1");
            return true;
        }
        public virtual bool SetRecordLength(long recLength)
        {
            return WriteCmd("HORizontal:MODE:RECOrdlength " + recLength.ToString());
        }
        /// <summary>
        /// Enum values other than the three handled leave bStatus true and send nothing. An
        /// exception from WriteCmd turns the result into false.
        /// </summary>
        public bool SetAcqMode(AcqMode mode)
        {
            bool bStatus = true;
            try
            {
                if (mode == AcqMode.SAMPLE_RTIME)
                    bStatus = WriteCmd("ACQuire:MODE SAMple");
                else if (mode == AcqMode.PEAK_DETECT)
                    bStatus = WriteCmd("ACQuire:MODE PEAKdetect");
                else if (mode == AcqMode.HIGH_RES)
                    bStatus = WriteCmd("ACQuire:MODE HIRes");
            }
            catch (Exception)
            {
                bStatus = false;
            }
            return bStatus;
        }
        /// <summary>
        /// A reply that does not parse as a long yields 0, because TryParse sets the out value to 0
        /// on failure.
        /// </summary>
        public virtual long GetRecordLength()
        {
            string strResult = Query("HORizontal:MODE:RECOrdlength?");
            long iResult = 0;
            long.TryParse(strResult, out iResult);
            return iResult;
        }
        public virtual bool SetTriggerPosition(double triggerPos)
        {
            return WriteCmd("HORizontal:POSition " + triggerPos.ToString());
        }
        /// <summary>
        /// An unparsable reply yields 0 for the same reason as in GetRecordLength.
        /// </summary>
        public double GetTriggerPosition()
        {
            string strResult = Query("HORizontal:POSition?");
            double dResult = 0;
            double.TryParse(strResult, out dResult);
            return dResult;
        }
        /// <summary>
        /// Auto sets both horizontal roll and trigger mode to AUTO. Otherwise roll is turned off
        /// and the trigger mode is NORMAL. The result is always true.
        /// </summary>
        public bool SetTriggerMode(bool isAuto)
        {
            if (isAuto)
            {
                WriteCmd("HORIZONTAL:ROLL AUTO");
                WriteCmd("TRIGGER:A:MODE AUTO");
            }
            else
            {
                WriteCmd("HORIZONTAL:ROLL OFF");
                WriteCmd("TRIGGER:A:MODE NORMAL");
            }
            return true;
        }
        #endregion

        #region IGenericIO Interface Members
        /// <summary>
        /// Every command in the class passes through this wrapper. Any failure from the base write
        /// surfaces as AppFrameworkException with the original message appended.
        /// </summary>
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
        /// Queries go straight to the base implementation, without the exception wrapping that
        /// WriteCmd applies.
        /// </summary>
        public override string Query(string query)
        {
            return base.Query(query);
        }
      
        #endregion

        #region IGenericIO Interface Members
        /// <summary>
        /// Used right after WriteCmd("*OPC?") or WriteCmd("*idn?") to read the instrument's reply
        /// into response.
        /// </summary>
        public bool ReadCmd(ref string response)
        {
            return base.ReadCmd(ref response);
        }
        #endregion
        /// <summary>
        /// Reads vertical  of the specified channel at terminal screen.
        /// </summary>
        /// <param name="input channel">
        /// Channel no.
        /// </param>
        /// <returns>Vertical scale:Type Divs</returns>
        public double GetVerticalScalePerDiv(int channelNo)
        {
            // double.Parse throws FormatException on a non-numeric reply, and nothing here catches
            // it.
            return double.Parse(Query("CH" + channelNo.ToString() + ":SCALE?"));
        }

        /// <summary>
        /// Sets vertical  of the specified channel at terminal screen.
        /// </summary>
        /// <param name="input channel">
        /// Channel no.
        /// </param>
        public void SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
            WriteCmd("CH" + channelNo.ToString() + ":SCALE " + vertScale.ToString());
        }

        /// <summary>
        /// Sets vertical  of the specified channel at terminal screen.
        /// </summary>
        /// <param name="input channel">
        /// Channel no.
        /// </param>
        public void SetVerticalScalePerDiv(string channel, double dScale)
        {
            // MATH and FUNC names address the math trace through VERTical:SCAle. FUNCn is
            // rewritten to MATHn from its last character, so "FUNC2" becomes "MATH2".
            if(channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                WriteCmd(channel + ":VERTical:SCAle " + dScale.ToString());
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                // CH and CHAN names use only the last character as the channel number, so "CH3"
                // and "CHAN3" both map to 3.
                SetVerticalScalePerDiv(int.Parse(channel.Substring(channel.Length - 1)), dScale);
            }
            else
            {
                // Any other text must be a bare integer, otherwise int.Parse throws.
                SetVerticalScalePerDiv(int.Parse(channel), dScale);
            }
        }

        /// <summary>
        /// Reads vertical  of the specified channel at terminal screen.
        /// </summary>
        /// <param name="input channel">
        /// Channel no.
        /// </param>
        /// <returns>Vertical scale:Type Divs</returns>
        public double GetVerticalScalePerDiv(string channel)
        {
            // Uses the same name mapping as the string setter and reads the scale back with
            // double.Parse, so a non-numeric reply throws.
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                return double.Parse(Query(channel + ":VERTical:SCAle?"));
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                return GetVerticalScalePerDiv(int.Parse(channel.Substring(channel.Length - 1)));
            }
            else
            {
                return GetVerticalScalePerDiv(int.Parse(channel));
            }
        }

       

        public void SetOffset(int channelNo, double dOffset)
        {
            // Position is forced to 0 before the offset is written, so any earlier position
            // setting on the channel is lost.
            WriteCmd(":CH" + channelNo.ToString() + ":POSition 0");
            WriteCmd(":CH" + channelNo.ToString() + ":OFFSET " + dOffset.ToString());
        }
        public double GetOffset(int channelNo)
        {
            return double.Parse(Query(":CH" + channelNo.ToString() + ":OFFSET?"));
        }
        /// <summary>
        /// Autoset oscilloscope to proper display.
        /// </summary>
        public virtual void AutoSet()
        {
            // Runs the per-channel AutoSet, with its default factor of 1.15, on channels 1 to 4 in
            // turn. An exception on one channel stops the remaining ones.
            for (int i = 1; i <= 4; i++)
            {
                AutoSet(i.ToString());
            }
        }

        #region ITestEquipment Members
        /// <summary>
        /// Wait untill oscilloscope is not busy
        /// </summary>
        /// <returns></returns>
        public override bool Wait()
        {
            // Returns false when the run sequence is stopped or after TIME_OUT polls. With
            // TIME_OUT at 60 and a 500 ms sleep before each *OPC? query, that timeout takes at
            // least 30 s.
            bool bStatus = true;
            try
            {
                bool bComplete = false;
                int iCount = 0;
                string strResult = "";
                while (!bComplete)
                {
                    // Checked before every poll, so a stop request ends the wait within one cycle.
                    if (FWAppObj.FWHost.StopRunSequence)
                    {
                        bStatus = false;
                        break;
                    }
                    System.Threading.Thread.Sleep(500);
                    this.WriteCmd("*OPC?");
                    this.ReadCmd(ref strResult);
                    // Any reply containing "1" ends the loop.
                    if (strResult.Contains("1"))
                    {
                        bComplete = true;
                    }
                    iCount++;
                    if (iCount >= TIME_OUT)
                    {
                        bStatus = false;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                // Session errors are rewrapped. WriteCmd already wraps its own failures, so the
                // message can carry both prefixes.
                throw new AppFrameworkException("Wait Command Error: " + exc.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Executes the given query repeatedly on the oscilloscope until a valid measurement in double is read.
        /// </summary>
        /// <param name="strQuery">Query to be executed.</param>
        /// <returns>Oscilloscope measurement in double</returns>
        public virtual double ReadMeasurement(string strQuery)
        {
            // Allows up to 50 attempts. Each failed one ends with a 500 ms sleep, plus 100 ms when
            // the value is out of range, so a persistently bad reading costs at least 25 s.
            int retry = 0;
            for (int i = 0; i < 50; i++)
            {
                FWAppObj.SetCheckCancelPoint();
                try
                {
                    retry++;
                    double measRead = double.Parse(Query(strQuery));
                    // Readings at or above 9E+35 are rejected and the query is repeated. Parse
                    // failures are swallowed and retried the same way.
                    if (measRead < 9E+35)
                    {
                        return measRead;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                catch (Exception)
                {
                }
                System.Threading.Thread.Sleep(500);
            }
            // retry counts every attempt. When all 50 fail it is above 19, and the method throws
            // AppFrameworkException naming the query.
            if (retry > 19)
                throw new AppFrameworkException("Error in reading result of " + strQuery);
            return 9E+37;
        }

        /// <summary>
        /// To Auto-Set the Oscilloscope vertical axis and horizontal axis, run single acquisition.
        /// </summary>
        /// <remarks>
        /// This method always assume that vertical setting is at 1.5 vertical scaling per division, and also change the record length of the oscilloscope to 10K points, please reset the record length after the method execution.
        /// This method changes the trigger point of the scope. Please ensure that trigger point is not important before calling this method.
        /// This method changes the measurement item 1 and 2 to get the maximum and lowest of the signal display. Set the measurement item 1 and 2 after calling this method.
        /// The Above limitation will not be implemented in many designed AppNotes.
        /// </remarks>
        /// <param name="channel">Channel to apply auto-scale</param>
        /// <returns></returns>
        /// 
        public virtual void AutoSet(string channel)
        {
            // Delegates with a final factor of 1.15, so the signal's peak-to-peak fills about 8.7
            // of the 10 divisions.
            AutoSet(channel, 1.15);
        }
        /// <summary>
        /// Performs a two-pass vertical autoscale of one channel: it starts at 1.5 per division,
        /// makes a 1.4-factor first estimate, then a dScaleFactor estimate after a fresh
        /// acquisition. channel must be a bare number, because it is appended after "CH" and also
        /// passed to int.Parse. Record length, cursor positions and borrowed measurement slots are
        /// restored on both the early-return and the normal path.
        /// </summary>
        public virtual void AutoSet(string channel, double dScaleFactor)
        {
            try
            {
                BeltaraScope scope = this;
                scope.SwitchOn(channel);
                //To get maximum and minimum values, use the measurement no 1 and 2 of the TKAN2/3/4.
                WriteCmd("CH" + channel + ":SCALE 1.5");
                string strAcqMode = Query(":HORIZONTAL:Mode?");
                // Horizontal mode is switched to MANUAL only when the reply contains CONS or AUTO.
                // The mode is not switched back afterwards.
                if (strAcqMode.ToUpper().Contains("CONS") || strAcqMode.ToUpper().Contains("AUTO"))
                {
                    WriteCmd(":HORIZONTAL:Mode MANUAL");
                }
                // Keeps the current record length so it can be written back at every exit, after
                // the temporary 10000-point setting.
                double dDefaultRecLength = double.Parse(scope.Query(":HORIZONTAL:MODE:RECORD?"));
                //Reset the record length to 10000 for autoset.
                scope.WriteCmd(":HORIZONTAL:MODE:RECORD  10000");
                // Stop, Clear and a single-sequence arm produce a fresh acquisition at the new
                // scale before any readings are taken.
                scope.Stop();
                scope.Clear();
                WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                scope.Wait();
                WriteCmd("ACQUIRE:STATE 1");
                scope.Wait();
                Thread.Sleep(100);

                //To perform the auto scaling of the scope.
                for (int i = 0; i < 20; i++)
                {
                    // Polls the trigger state up to 20 times at 100 ms intervals and stops early
                    // once a reply contains REA or TRIG. TRIGGER FORCE is sent afterwards in
                    // either case.
                    if (Query("TRIGGER:STATE?").ToUpper().Contains("REA"))
                    {
                        break;
                    }
                    else if (Query("TRIGGER:STATE?").ToUpper().Contains("TRIG"))
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
                WriteCmd("TRIGGER FORCE");

                // Save the Default Pos_1 and Pos_2 locations
                double dPos1 = double.Parse(scope.Query("CURSor:VBArs:POSITION1?"));
                // Both vertical cursor positions are saved here and written back on every exit
                // path.
                double dPos2 = double.Parse(scope.Query("CURSor:VBArs:POSITION2?"));

                double dScale = double.Parse(scope.Query("HORizontal:MODE:SCAle?"));
                double dPosition = double.Parse(scope.Query("HORizontal:DELay:TIMe?"));
                // Cursors are placed five horizontal divisions either side of the delay time. For
                // example, a delay of 0 at 1e-6 s/div gives -5e-6 and 5e-6.
                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dPosition - 5 * dScale).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dPosition + 5 * dScale).ToString());

                int iMeasStart = 1, iMeasEnd = 2;
                // Borrows the first slot among 1 to 8 whose state reads OFF or contains 0,
                // together with the next slot. If none is off, slots 1 and 2 are used.
                for (int i = 1; i <= 8; i++)
                {
                    string strState = Query("MEASUrement:MEAS" + i.ToString() + ":STATE?").ToUpper();
                    if (strState.Contains("OFF") || strState.Contains("0"))
                    {
                        iMeasStart = i;
                        iMeasEnd = i + 1;
                        break;
                    }
                }
                WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":SOURCE1 CH" + channel);
                WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":SOURCE1 CH" + channel);
                WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":Type MAXIMUM");
                WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":Type MINI");
                WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":STATE ON");
                WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE ON");

                double dMax = 9E+35;
                double dMin = 9E+35;
                //Initial Horizontal Scale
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
                    {
                        Thread.Sleep(100);
                    }
                }
                WriteCmd("TRIGGER FORCE");
                Thread.Sleep(400);
                dMax = ReadMeasurement("MEASUrement:MEAS" + iMeasStart.ToString() + ":MAXIMUM?");
                dMin = ReadMeasurement("MEASUrement:MEAS" + iMeasEnd.ToString() + ":MINI?");
                if ((dMax > (9E+35)) || (dMin > (9E+35)))
                {
                    throw new AppFrameworkException("Error in autoscaling.");
                }
                // The first pass uses 1.4 × peak-to-peak over 10 divisions. For example, a 2 V
                // swing gives 0.28 V/div. The second pass tightens this to dScaleFactor (1.15 by default).
                double vertScale = (dMax - dMin) * 1.4 / 10.0;
                double hpos = (dMax + dMin) / 2.0;
                // A scale below 0.005 per division is clamped. This path then releases the slots,
                // restores cursors and record length, and returns without the second pass.
                if (vertScale < 0.005)
                {
                    vertScale = 0.005;
                    scope.SetVerticalScalePerDiv(int.Parse(channel), vertScale);

                    scope.WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":STATE OFF");
                    scope.WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE OFF");
                    // Waits up to 5 × 100 ms for the second borrowed slot to report OFF before
                    // restoring the cursors.
                    for (int i = 0; i < 5; i++)
                    {
                        string strStatemeas = scope.Query("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE?").ToUpper();
                        if (strStatemeas.Contains("OFF") || strStatemeas.Contains("0"))
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                    scope.WriteCmd("CURSor:VBArs:POSITION1 " + dPos1.ToString());
                    scope.WriteCmd("CURSor:VBArs:POSITION2 " + dPos2.ToString());
                    scope.WriteCmd(":HORIZONTAL:MODE:RECORD " + dDefaultRecLength.ToString());
                    return;
                }
                // Applies the coarse estimate, so the second acquisition measures the signal at a
                // scale nearer its size.
                scope.SetVerticalScalePerDiv(int.Parse(channel), vertScale);

                //Perform New Acquisition for Correct Procedure.
                scope.Stop();
                scope.Clear();
                Thread.Sleep(100);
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
                    {
                        Thread.Sleep(100);
                    }
                }
                WriteCmd("TRIGGER FORCE");
                scope.Wait();
                Thread.Sleep(400);
                dMax = ReadMeasurement("MEASUrement:MEAS" + iMeasStart.ToString() + ":MAXIMUM?");
                dMin = ReadMeasurement("MEASUrement:MEAS" + iMeasEnd.ToString() + ":MINI?");
                // The dScaleFactor argument sets the factor used for the final scale.
                vertScale = (dMax - dMin) * dScaleFactor / 10.0;
                hpos = (dMax + dMin) / 2.0;
                if ((dMax > (9E+35)) || (dMin > (9E+35)))
                {
                    throw new AppFrameworkException("Error in autoscaling.");
                }
                // Applies the same 0.005 floor as the first pass, followed by the same
                // restore-and-return sequence.
                if (vertScale < 0.005)
                {
                    vertScale = 0.005;
                    scope.SetVerticalScalePerDiv(int.Parse(channel), vertScale);

                    scope.WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":STATE OFF");
                    scope.WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE OFF");
                    for (int i = 0; i < 5; i++)
                    {
                        string strStatemeas = scope.Query("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE?").ToUpper();
                        if (strStatemeas.Contains("OFF") || strStatemeas.Contains("0"))
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(500);
                        }
                    }
                    scope.WriteCmd("CURSor:VBArs:POSITION1 " + dPos1.ToString());
                    scope.WriteCmd("CURSor:VBArs:POSITION2 " + dPos2.ToString());
                    scope.WriteCmd(":HORIZONTAL:MODE:RECORD " + dDefaultRecLength.ToString());                 
                    return;
                }
                // Normal path: applies the final scale, releases the borrowed slots, restores
                // cursors and record length, then waits for the instrument.
                scope.SetVerticalScalePerDiv(int.Parse(channel), vertScale);


                scope.WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":STATE OFF");
                scope.WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE OFF");
                for (int i = 0; i < 5; i++)
                {
                    string strStatemeas = scope.Query("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE?").ToUpper();
                    if (strStatemeas.Contains("OFF") || strStatemeas.Contains("0"))
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                }
                scope.WriteCmd("CURSor:VBArs:POSITION1 " + dPos1.ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + dPos2.ToString());
                scope.WriteCmd(":HORIZONTAL:MODE:RECORD " + dDefaultRecLength.ToString());                
                scope.Wait();
            }
            catch (Exception ex)
            {
                // The exception reaches the caller without the restore steps above, so the
                // 10000-point record length, moved cursors and enabled slots remain on the
                // instrument.
                throw ex;
            }
        }

        #endregion
        #region IOscilloscope Interface Members
        /// <summary>
        /// Switch on all channels
        /// </summary>
        public virtual void SwitchOnAllChannel()
        {

            // Turns on channels 1 to 4 by passing bare numbers to SwitchOn.
            for (int channel = 1; channel <= 4; channel++)
            {
                SwitchOn(channel.ToString());

            }
        }
        /// <summary>
        /// Switch off all channels
        /// </summary>
        public virtual void SwitchOffAllChannel()
        {

            // Turns off channels 1 to 4 first, then Math1 to Math4, and finally the four names
            // starting with REF.
            for (int channel = 1; channel <= 4; channel++)
            {
                SwitchOff(channel.ToString());
            }
            for (int channel = 1; channel <= 4; channel++)
            {
                SwitchOff("Math" + channel.ToString());
            }
            for (int channel = 1; channel <= 4; channel++)
            {
                SwitchOff("REF" + channel.ToString());
            }
        }
        /// <summary>
        /// Switch on given channel
        /// </summary>
        /// <param name="channel">Channel no</param>
        public virtual void SwitchOn(string channel)
        {
            // MATH or FUNC names map to SELECT:MATHn and CHAN names to SELECT:CHn, both using the
            // last character. Any other text is appended after SELECT:CH as given, so a bare
            // number like "2" is expected there.
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
                WriteCmd("SELECT:MATH" + channel.Substring(channel.Length - 1) + " ON");
            else if (channel.ToUpper().Contains("CHAN"))
                WriteCmd("SELECT:CH" + channel.Substring(channel.Length - 1) + " ON");
            else
                WriteCmd("SELECT:CH" + channel + " ON");

        }
        /// <summary>
        /// Switch off given channel
        /// </summary>
        /// <param name="channel">Channel no</param>
        public virtual void SwitchOff(string channel)
        {
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
                WriteCmd("SELECT:MATH" + channel.Substring(channel.Length - 1) + " OFF");
            else if (channel.ToUpper().Contains("CHAN"))
                WriteCmd("SELECT:CH" + channel.Substring(channel.Length - 1) + " OFF");
            else
                WriteCmd("SELECT:CH" + channel + " OFF");
        }
        /// <summary>
        /// Save waveforms of all channel of oscilloscope to local folder
        /// </summary>
        /// <param name="absLocation">
        /// Folder to save the wavefrom
        /// </param>
        /// <returns>operational status</returns>
        public bool SaveAllChannel(string absLocation)
        {
            bool bStatus = true;

            // Saves channels 1 to 4 to absLocation_CHn.wfm, so "C:\data\run" gives
            // "C:\data\run_CH1.wfm". A failure on one channel does not stop the rest; it only
            // makes the result false.
            for (int i = 1; i <= 4; i++)
            {
                string tmpSavedFile = "";
                if (!SaveChannel(i.ToString(), absLocation + "_CH" + i, out tmpSavedFile))
                {
                    bStatus = false;
                }
            }
            return bStatus;
        }
        /// <summary>
        /// Save channel data from oscilloscope to PC in the .wfm format. Ensure that shared memory path ("My_Data_Folder") is available on the scope as well as the PC side.
        /// </summary>
        /// <param name="absLocation">
        /// Path to store the file. Folder path should contain file name without extension
        /// </param>
        /// <param name="channel">
        /// Input channel of scope to save
        /// </param>
        /// <param name="savedFileAbsLocation">
        /// Actual file saved location with the extension.
        /// </param>
        /// <returns>
        /// Operational status.
        /// </returns>
        public bool SaveChannel(string channel, string absLocation, out string savedFileAbsLocation)
        {
            bool bStatus = true;
            string strResult = "";
            savedFileAbsLocation = "";
            try
            {
                try
                {
                    // The .wfm extension is appended and the directory is created on this PC. The
                    // same path string is then sent to the instrument as the save target, so it
                    // must be valid there too.
                    savedFileAbsLocation = absLocation + ".wfm";
                    absLocation = savedFileAbsLocation;
                    string strDir = Path.GetDirectoryName(absLocation);
                    if (!Directory.Exists(strDir))
                    {
                        Directory.CreateDirectory(strDir);
                    }
                }
                catch (Exception exc)
                {
                    // Directory creation failures are only logged, and the save is still
                    // attempted.
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Could not create directory to save the file :: SaveChannel() ->", exc);
                }

                FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition complete, saving the  CH" + channel + " data to hard disk, please wait";
                WriteCmd("SAVe:WAVEform:FILEFormat INTERNal");
                WriteCmd("DATa:STARt 0");
                WriteCmd("DATa:STOP 1E10");
                WriteCmd("SAVe:WAVEform CH" + channel + ",\"" + savedFileAbsLocation + "\"");
                bool bComplete = false;
                int iCount = 0;
                // Polls *OPC? about once per second, and with TIME_OUT at 60 it returns false
                // after about a minute. The sleep comes after the check, so even a completed save
                // waits one extra second.
                while (!bComplete)
                {
                    this.WriteCmd("*OPC?");
                    this.ReadCmd(ref strResult);
                    if (strResult.Contains("1"))
                    {
                        bComplete = true;
                    }
                    Thread.Sleep(1000);
                    iCount++;
                    if (iCount >= TIME_OUT)
                    {
                        bStatus = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one wrapped by WriteCmd, becomes a false result instead
                // of propagating.
                bStatus = false;
            }
            return bStatus;
        }
        /// <summary>
        /// Save oscilloscope setup file at local hard drive 
        /// </summary>
        /// <param name="absLocation">Direcotry where scope setup will be saved</param>
        /// <returns>Operation status</returns>
        public bool SaveSetup(string absLocation)
        {
            // The path is single-quoted and a newline is appended. Wait's result is ignored, and
            // the method always returns true.
            WriteCmd("SAVe:SETUp '" + absLocation + "'\n");
            this.Wait();
            return true;
        }
        /// <summary>
        /// Recalls oscilloscope setup from hard drive local path specified
        /// </summary>
        /// <param name="absLocation">Path of file(complete path with file name and extension. e.g. c:\\Test.set)  to be recalled</param>
        /// <returns>Operation status</returns>
        public bool RecallSetup(string absLocation)
        {
            // A name without any slash is treated as a bare setup name: it is placed under
            // GetSavedFilePath and given .set.
            if (!absLocation.Contains("\\") && !absLocation.Contains("/"))
            {
                absLocation = GetSavedFilePath() + @"\" + absLocation + ".set";
            }
            // Collapses the doubled separator when GetSavedFilePath already ends in a backslash:
            // "…\App\" plus "\" plus "base.set" gives "…\App\base.set".
            absLocation = absLocation.Replace(@"\\", @"\");
            WriteCmd("recall:setup '" + absLocation + "'\n");
            this.Wait();
            return true;
        }
        /// <summary>
        /// An unparsable reply yields 0, because TryParse sets the out value to 0 on failure.
        /// GetDataRate relies on that to apply its fallback rate.
        /// </summary>
        public double GetSampleRate()
        {
            string strResult = Query("HORizontal:MODE:SAMPLERate?");
            double dSampleRate = 0.0D;
            double.TryParse(strResult, out dSampleRate);
            return dSampleRate;
        }
        public bool SetSampleRate(double sampleRate)
        {
            return WriteCmd("HORizontal:MODE:SAMPLERate " + sampleRate.ToString());
        }
        public virtual bool SetHorizondalScalePerDiv(double hscale)
        {
            // Besides the scale, this overload forces MANUAL horizontal mode and HiRes
            // acquisition. The string overload below sends only the scale.
            WriteCmd("HORizontal:MODE:SCAle " + hscale.ToString());
            WriteCmd("HORizontal:MODE MANUAL");
            WriteCmd("ACQuire:MODE HiRes");
            return true;
        }
        public bool SetSampleRate(string sampleRate)
        {
            return WriteCmd("HORizontal:MODE:SAMPLERate " + sampleRate);
        }
        public virtual bool SetHorizondalScalePerDiv(string hscale)
        {
            return WriteCmd("HORizontal:MODE:SCAle " + hscale);
        }
        /// <summary>
        /// An unparsable reply yields 0.
        /// </summary>
        public double GetHorizondalScalePerDiv()
        {
            string strResult = Query("HORizontal:MODE:SCAle?");
            double dScale = 0.0D;
            double.TryParse(strResult, out dScale);
            return dScale;
        }
        /// <summary>
        /// Get data rate of signal
        /// </summary>
        /// <param name="channel">channel to measure data rate</param>
        /// <param name="dDataRate">Data Rate(bps)</param>
        /// <returns></returns>
        public bool GetDataRate(string channel, out double dDataRate)
        {
            bool bStatus = true;
            dDataRate = 0.0D;
            try
            {
                // Switches the channel on and runs AutoSet on all four channels. It then shortens
                // the time base for one single acquisition, saves the waveform and measures edge
                // spacing in it.
                SwitchOn(channel.ToString());
                AutoSet();
                System.Threading.Thread.Sleep(100);
                double dMaxSampleRate = GetSampleRate();
                // A non-positive or unparsable sample rate falls back to 8e10.
                if (dMaxSampleRate <= 0)
                {
                    dMaxSampleRate = 8e10;
                }
                // 1 / rate × 10000 / 10 gives 1000 sample intervals per division, so ten divisions
                // hold about 10000 samples. For example, 8e10 gives 1.25e-8 s/div.
                SetHorizondalScalePerDiv(1.0D / dMaxSampleRate * 10000 / 10);
                System.Threading.Thread.Sleep(100);
                if (RunSingle())
                {
                    string fileLoc ="";
                    // The waveform goes to SampleDataRate.wfm in the active module's data folder.
                    // Whether to continue is decided by the file existence check, not by
                    // SaveChannel's return value.
                    SaveChannel(channel.ToString(), FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate", out fileLoc);
                    if (!File.Exists(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate.wfm"))
                    {
                        m_ErrorString = "Waveform file is not saved to measure the data rate.";
                        return false; ;
                    }
                    BeltaraWfmFormat wfm = new BeltaraWfmFormat(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate.wfm", false);
                    wfm.ReadWaveform();
                    Edge swEdge = new Edge(50.0D, 10.0D, wfm.HighValue, wfm.LowValue, EdgeType.BOTH);
                    List<EdgeData> edgeData = new List<EdgeData>();
                    int iCrossX = 0;
                    wfm.FindEdgeCrossings(1000, swEdge, ref edgeData, ref iCrossX);
                    double dMin = double.MaxValue;
                    // More than six edges are required. The smallest gap between consecutive
                    // EdgeValue entries is combined with wfm.SampleRate: a gap of 40 with
                    // SampleRate 1e-11 gives 1 / (1e-11 × 40) = 2.5e9.
                    if (edgeData.Count > 6)
                    {
                        for (int i = 1; i < edgeData.Count; i++)
                        {
                            dMin = Math.Min(dMin, edgeData[i].EdgeValue - edgeData[i - 1].EdgeValue);
                        }
                        dDataRate = 1.0D / (wfm.SampleRate * dMin);
                    }
                    else
                    {
                        m_ErrorString = "Invalid signal.";
                        bStatus = false;
                    }
                }
                else
                {
                    bStatus = false;
                    m_ErrorString = "Signal acquisition failed. Please check the signal source";
                    FWAppObj.FWHost.StatusMessage = "Signal acquisition failed. Please check the signal source";
                }
            }
            catch (Exception)
            {
                // Exceptions, including those from AutoSet and file access, are reported only as
                // false, and m_ErrorString is not set.
                bStatus = false;
            }
            return bStatus;
        }
        /// <summary>
        /// Runs the same acquisition and save sequence as the other overload. The rate comes only
        /// from the waveform's SampleRate, as multiplyfactor / SampleRate, with no edge search.
        /// </summary>
        public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
        {
            bool bStatus = true;
            dDataRate = 0.0D;
            try
            {
                SwitchOn(channel.ToString());
                AutoSet();
                System.Threading.Thread.Sleep(100);
                double dMaxSampleRate = GetSampleRate();
                if (dMaxSampleRate <= 0)
                {
                    dMaxSampleRate = 8e10;
                }
                SetHorizondalScalePerDiv(1.0D / dMaxSampleRate * 10000 / 10);
                System.Threading.Thread.Sleep(100);
                if (RunSingle())
                {
                    string fileLoc = "";
                    SaveChannel(channel.ToString(), FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate", out fileLoc);
                    if (!File.Exists(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate.wfm"))
                    {
                        m_ErrorString = "Waveform file is not saved to measure the data rate.";
                        return false; ;
                    }
                    BeltaraWfmFormat wfm = new BeltaraWfmFormat(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate.wfm", false);
                    wfm.ReadWaveform();
                    // For example, SampleRate 1e-10 with multiplyfactor 1 gives 1e10.
                    dDataRate = 1.0D / wfm.SampleRate * multiplyfactor;                   
                 }
                else
                {
                    bStatus = false;
                    m_ErrorString = "Signal acquisition failed. Please check the signal source";
                    FWAppObj.FWHost.StatusMessage = "Signal acquisition failed. Please check the signal source";
                }
            }
            catch (Exception)
            {
                bStatus = false;
            }
            return bStatus;
        }
        #endregion
        public override void DefaultSetup()
        {
            // Resets the instrument and waits 2 s. The *OPC? round trip then blocks until the
            // instrument answers; the reply itself is discarded.
            WriteCmd("*RST");
            System.Threading.Thread.Sleep(2000);
            Query("*OPC?");
        }
        private void RecalDPOJET()
        {
        }
        /// <summary>
        /// To get the measurement of the DPOJET and oscilloscope measurement
        /// </summary>
        /// <param name="strMeasType"></param>
        /// <returns></returns>
        public double GetMeasurement(string strMeasType)
        {
            string masTy = strMeasType;
            // Maps shorthand names before the lookup: ISI to DDJ1, RJ to RJDIRAC1, RJRMS to RJ1,
            // PJ to PJ1. Other names pass through in their original case.
            switch (strMeasType.ToUpper())
            {
                case "ISI":
                    masTy = "DDJ1";
                    break;
                case "RJ":
                    masTy = "RJDIRAC1";
                    break;
                case "RJRMS":
                    masTy = "RJ1";
                    break;
                case "PJ":
                    masTy = "PJ1";
                    break;
            }
            // 9E+36 is returned when no slot matches at all.
            double retMeas = 9E+36;
            // DPOJET:MEAS slots are searched first, by exact name. Only when none matches are the
            // regular measurement slots searched, by substring.
            int iMeasNo = GetDPOJETMeasurementItemNoByString(masTy);
            if (iMeasNo > 0)
            {
                // Runs up to 3 rounds of 10 reads spaced 5 s apart, up to 150 s of sleeping. A
                // round that ends out of range triggers RunSingle for a fresh acquisition.
                for (int i = 0; i < 3; i++)
                {
                    for (int k = 0; k < 10; k++)
                    {
                        System.Threading.Thread.Sleep(5000);
                        // double.Parse is not guarded, so a non-numeric reply propagates as an
                        // exception.
                        retMeas = double.Parse(Query("DPOJET:MEAS" + iMeasNo.ToString() + ":RESULTS:CURRENTACQ:MEAN?"));
                        FWAppObj.SetCheckCancelPoint();
                        if(retMeas < 9E+35)
                        {
                            break;
                        }
                    }
                    if(retMeas > 9E+35)
                    {
                        RunSingle();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                iMeasNo = GetMeasurementItemNoByString(masTy);
                if (iMeasNo > 0)
                {
                    // Regular measurements are read up to 30 times at 1 s intervals until the mean
                    // falls below 9E+35. The last value read is returned even if it is still out
                    // of range.
                    for (int i = 0; i < 30; i++)
                    {
                        System.Threading.Thread.Sleep(1000);
                        retMeas = double.Parse(Query(":MEASUREMENT:MEAS" + iMeasNo.ToString() + ":MEAN?"));
                        FWAppObj.SetCheckCancelPoint();
                        if (retMeas < 9E+35)
                        {
                            break;  
                        }
                    }
                }
            }
            return retMeas;
        }
        /// <summary>
        /// To get the measurement item number of oscilloscope for the string passed
        /// </summary>
        /// <param name="strMeasType"></param>
        /// <returns></returns>
        public int GetMeasurementItemNoByString(string strMeasType)
        {
            // Checks slots 1 to 8 and returns the first whose type contains strMeasType, after the
            // type is stripped of newlines and quotes and upper-cased. strMeasType itself is not
            // upper-cased, so it must be in capitals to match. Returns -1 when nothing matches.
            for (int i = 0; i < 8; i++)
            {
                string resp = Query(":MEASUREMENT:MEAS" + (i + 1).ToString() + ":TYPE?");
                System.Threading.Thread.Sleep(10);
                if (resp != "")
                {
                    if (resp.Trim().Replace("\n", "").Replace("\"", "").ToUpper().Contains(strMeasType))
                    {
                        return i + 1;
                    }
                }
            }
            return -1;
        }
        #region IOscilloscope Members


        /// <summary>
        /// These explicit IOscilloscope implementations send the same commands as the public
        /// channel-number methods. Calls through the interface and through the class therefore
        /// behave alike.
        /// </summary>
        double IOscilloscope.GetVerticalScalePerDiv(int channelNo)
        {
            return double.Parse(Query("CH" + channelNo.ToString() + ":SCALE?"));
        }

        void IOscilloscope.SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
            WriteCmd("CH" + channelNo.ToString() + ":SCALE " + vertScale.ToString());
        }
        public int GetDPOJETMeasurementItemNoByString(string strMeasType)
        {
            // Unlike the regular lookup, this compares names exactly and case-sensitively after
            // trimming and removing newlines and quotes. -1 means no slot from 1 to 8 matches.
            for (int i = 0; i < 8; i++)
            {
                string resp = Query("DPOJET:MEAS" + (i + 1).ToString() + ":NAME?");
                System.Threading.Thread.Sleep(10);
                if (resp != "")
                {
                    if (resp.Trim().Replace("\n", "").Replace("\"", "") == strMeasType)
                    {
                        return i + 1;
                    }
                }
            }
            return -1;
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
        {
            WriteCmd("TRIGGER:A:LEVEL:CH" + iChannel.ToString() + " " + dTriggeLevel.ToString());
            return true;
        }
        public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope trgSlope)
        {
            // Any slope value other than RISE or FALL produces EITHER.
            string strSlope = "EITHER";
            if (trgSlope == TriggerSlope.RISE) strSlope = "RISE";
            if (trgSlope == TriggerSlope.FALL) strSlope = "FALL";
            // Source, slope and level are set in that order, with 10 ms pauses between them.
            WriteCmd("TRIGGER:A:EDGE:SOURCE CH" + iChannel.ToString());
            System.Threading.Thread.Sleep(10);
            WriteCmd("TRIGGER:A:EDGE:SLOPE:CH" + iChannel.ToString() + " " + strSlope);
            System.Threading.Thread.Sleep(10);
            WriteCmd("TRIGGER:A:LEVEL:CH" + iChannel.ToString() + " " + dTriggeLevel.ToString());
            return true;
        }

        double IOscilloscope.GetOffset(int channelNo)
        {
            return double.Parse(Query(":CH" + channelNo.ToString() + ":OFFSET?"));
        }

        double IOscilloscope.GetOffset(string channel)
        {
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                // For math traces the offset is computed as vertical position times scale: 2
                // divisions at 0.5 per division gives 1.
                double posVal = double.Parse(Query(channel + ":VERTical:POSition?"));
                double scaleVal = double.Parse(Query(channel + ":VERTical:SCAle?"));
                double offset = posVal * scaleVal;
                return offset;
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                return GetOffset(int.Parse(channel.Substring(channel.Length - 1)));
            }
            else
            {
                return GetOffset(int.Parse(channel));
            }
        }

        void IOscilloscope.SetOffset(string channel, double dOffset)
        {
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                double scaleVal = double.Parse(Query(channel + ":VERTical:SCAle?"));
                // Inverse of the getter, position = offset / scale: an offset of 1 at 0.5 per
                // division writes position 2.
                double posVal = (dOffset) / scaleVal;
                WriteCmd(channel + ":VERTical:POSition " + posVal.ToString());
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                // SetOffset(int) zeroes the position and writes the offset. The position is then
                // written as 0 again, using the channel text as given.
                SetOffset(int.Parse(channel.Substring(channel.Length - 1)), dOffset);
                WriteCmd(channel + ":VERTical:POSition 0");
            }
            else
            {
                SetOffset(int.Parse(channel), dOffset);
            }
        }

        /// <summary>
        /// Returns LocalFileName once the instrument's file has been written there, or "" when the
        /// read yields null or no bytes. The local directory is created if it is missing.
        /// </summary>
        public string CopyFile(string strRemoteFileName, string LocalFileName)
        {
            //Make sure the transfer command has completed before issuing the FILESYSTEM:READFILE command.
            Query("*OPC?");

            //Transfer the file from the oscilloscope to this application. 
            WriteCmd("FILESYSTEM:READFILE \"" + strRemoteFileName + "\"");
            //Set the session end-of-string option so that the READ call returns after reading each line. 
            session.SetTerminationEnabled(false);
            //Set timeout for before and after transfer. We don't want extended times for the initial TIMEOUT.
            //Reset it to greater Timeout value after transfer
            session.SetTimeOut(100);
            //Issuing a NULL READ to retrieve with the (possibly) readily available file buffer. If we
            //retrieve nothing beyond a timeout error, assume that the file does not exist. Or if some data
            //is available but that it isn't the length-block format then assume file does not exist
            //(otherwise we block forever with the long default timeout).
            List<byte> fileBuffer = session.ReadEndOfLine();
            // The normal timeout is restored before the result is inspected, so both the empty and
            // the successful paths leave it in place.
            session.SetTimeOut(Timeout);

            if (fileBuffer == null)
                return "";
            else
            {
                if (fileBuffer.Count == 0)
                    return "";
                else
                {
                    if (!Directory.Exists(Path.GetDirectoryName(LocalFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(LocalFileName));
                    }
                    //Save data to a local file so that we can analyze this later or save it permanently.
                    FileStream fs = new FileStream(LocalFileName, FileMode.Create);
                    // Bytes are written exactly as received. FileMode.Create overwrites an
                    // existing local file.
                    BinaryWriter bw = new BinaryWriter(fs);
                    bw.Write(fileBuffer.ToArray());
                    bw.Close();
                    fs.Close();
                    return LocalFileName;
                }
            }
        }


        /// <summary>
        /// Captuers all the image screenshots from the pathfile path
        /// </summary>
        /// <param name="strFilePreFix"></param>
        /// <returns></returns>
        public override string[] CaptureAllScreenShots(string strFilePreFix)
        {
            // Collects the base screenshot first. Then, for each of plots 1 to 4 that reports a
            // type, it exports the plot on the instrument and copies it here. Only paths actually
            // obtained are returned.
            List<string> lstImages = new List<string>();
            string retPath = CaptureScreenshot(strFilePreFix);
            if(!string.IsNullOrEmpty(retPath))
            {
                lstImages.Add(retPath);
            }
            for (int i = 1; i <= 4; i++)
            {
                bool bDpojetPlotLoaded = false;
                // A 50 ms timeout makes the probe of an empty plot slot fail quickly. Any
                // exception marks the plot as absent, and the normal Timeout is restored
                // afterwards.
                session.SetTimeOut(50);
                try
                {
                    string respt = Query("DPOJET:PLOT" + i.ToString() + ":TYPE?").Trim().Replace("\n", "").Replace("\r", "");
                    if (!string.IsNullOrEmpty(respt))
                    {
                        bDpojetPlotLoaded = true;
                    }
                }
                catch (Exception)
                {
                    //Do Nothing.
                }
                session.SetTimeOut(Timeout);
                if (bDpojetPlotLoaded)
                {
                    // Each plot is exported to a fixed name under C:\Temp on the instrument. The
                    // directory is created and any earlier file deleted first.
                    string strScopeImage = "BeltaraDPOJETG3LR1VeL4bsTempImage" + i.ToString() + ".png";
                    WriteCmd("FILESYSTEM:MKDIR \"C:\\Temp\"");
                    WriteCmd("FILESYSTEM:DELETE \"C:\\Temp\\" + strScopeImage + "\"");
                    WriteCmd("DPOJET:EXPORT PLOT" + i.ToString() + ", \"C:\\Temp\\" + strScopeImage + "\"");
                    string strImage = strFilePreFix;
                    // A prefix containing a colon or slash is treated as a full path: it is
                    // upper-cased, .PNG is removed and the plot number appended, so
                    // C:\out\shot.png becomes C:\OUT\SHOT1.png. A bare prefix goes under the
                    // report Image folder: plot.png gives PLOT2.png and plot gives plot2.png.
                    if (strFilePreFix.Contains(":") || strFilePreFix.Contains("/") || strFilePreFix.Contains(@"\"))
                    {
                        strImage = strFilePreFix.ToUpper().Replace(".PNG", "") + i.ToString() + ".png";
                    }
                    else
                    {
                        if (strFilePreFix.ToUpper().EndsWith(".PNG"))
                        {
                            strImage = FWAppObj.GetAppReportPath() + @"\Image\" + strFilePreFix.ToUpper().Replace(".PNG", "") + i.ToString() + ".png";
                        }
                        else
                        {
                            strImage = FWAppObj.GetAppReportPath() + @"\Image\" + strFilePreFix + i.ToString() + ".png";
                        }
                    }
                    string strCopiedFile = CopyFile("C:\\Temp\\" + strScopeImage, strImage);
                    if (!string.IsNullOrEmpty(strCopiedFile))
                    {
                        lstImages.Add(strCopiedFile);
                    }
                }
            }
            return lstImages.ToArray();
        }
        /// <summary>
        /// Save waveform data from oscilloscope to PC in the .wfm format.
        /// </summary>
        /// <param name="absLocation">
        /// Path to store the file. Folder path should contain file name without extension
        /// </param>
        /// <param name="wfmSource">
        /// Waveform source of scope to save
        /// </param>
        /// <param name="savedFileAbsLocation">
        /// Actual file saved location with the extension.
        /// </param>
        /// <returns>
        /// Operational status.
        /// </returns>
        public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
        {
            // Follows the same save-and-poll sequence as SaveChannel, but wfmSource is sent
            // exactly as given. Any source name the instrument accepts, such as a MATH trace, can
            // therefore be used.
            bool bStatus = true;
            string strResult = "";
            savedFileAbsLocation = "";
            try
            {
                try
                {
                    // savedFileAbsLocation is set before the save runs, so it holds the .wfm path
                    // even when the method returns false.
                    savedFileAbsLocation = absLocation + ".wfm";
                    absLocation = savedFileAbsLocation;
                    string strDir = Path.GetDirectoryName(absLocation);
                    if (!Directory.Exists(strDir))
                    {
                        Directory.CreateDirectory(strDir);
                    }
                }
                catch (Exception exc)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Could not create directory to save the file :: SaveChannel() ->", exc);
                }

                FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition complete, saving the  " + wfmSource + " data to hard disk, please wait";
                WriteCmd("SAVe:WAVEform:FILEFormat INTERNal");
                WriteCmd("DATa:STARt 0");
                WriteCmd("DATa:STOP 1E10");
                WriteCmd("SAVe:WAVEform " + wfmSource + ",\"" + savedFileAbsLocation + "\"");
                bool bComplete = false;
                int iCount = 0;
                while (!bComplete)
                {
                    this.WriteCmd("*OPC?");
                    this.ReadCmd(ref strResult);
                    if (strResult.Contains("1"))
                    {
                        bComplete = true;
                    }
                    Thread.Sleep(1000);
                    iCount++;
                    if (iCount >= TIME_OUT)
                    {
                        bStatus = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                bStatus = false;
            }
            return bStatus;
        }

        public void SetBandwidth(double dBandwidth)
        {
            // The same bandwidth value is written to channels 1 to 4. Math and reference traces
            // are not touched.
            for (int i = 1; i <= 4; i++)
            {
                WriteCmd("CH" + i.ToString() + ":BANDWIDTH " + dBandwidth.ToString());
            }
        }
        public string SaveWaveformFile(string channel, string strFileName)
        {
            string absLocation = strFileName;
            if (!strFileName.Contains("\\") && !strFileName.Contains("/"))
            {
                // A bare file name is placed in the Waveform folder; SaveWaveform appends the
                // extension.
                absLocation = FWAppObj.GetAppAppDataPath() + @"\Waveform\" + strFileName;
            }

            // SaveWaveform's boolean is not checked. The returned string is the .wfm path that was
            // attempted, so a bare "run" gives a path in the Waveform folder ending in run.wfm.
            SaveWaveform(channel, absLocation, out absLocation);
            return absLocation;
        }
        /// <summary>
        /// Fast Autoscalewithout taking snapshot of original horizontal and vertical settiings
        /// </summary>
        /// <param name="channels"></param>
        public void AutoScaleFast(string[] channels, double dFactor=1.3)
        {
            long lDefaultRecordLength = GetRecordLength();
            long lRecordLength = 10000;
            
            try
            {
                // AutoScaleMemoryLength overrides the 10000-point default. If long.Parse rejects
                // the value, or the lookup throws, 10000 stays.
                lRecordLength = long.Parse(GetEquipmentProperty("AutoScaleMemoryLength"));
            }
            catch (Exception) { }
            SetRecordLength(lRecordLength);

            // Every source is switched on and set to 1.5 per division, so the first acquisition
            // starts from a common scale.
            for (int i = 0; i < channels.Length; i++)
            {
                SwitchOn(channels[i]);
            }
            string strChannel = "";
            foreach (string strS in channels)
            {
                // Normalises the channel text for the SCALE command: MATH/FUNC becomes MATHn,
                // CH/CHAN becomes CHn using the last character, and a bare number becomes CHn.
                // "FUNC2" therefore becomes MATH2:SCALE 1.5.
                if (strS.ToUpper().Contains("MATH") || strS.ToUpper().Contains("FUNC"))
                {
                    strChannel = "MATH" + strS.Substring(strS.Length - 1);
                }
                else if (strS.ToUpper().Contains("CHAN") || strS.ToUpper().Contains("CH"))
                {
                    strChannel = "CH" + strS.Substring(strS.Length - 1);
                }
                else
                {
                    strChannel = "CH" + strS;
                }
                WriteCmd(strChannel + ":SCALE 1.5");
            }
            BeltaraScope scope = this;
            // One forced single acquisition at the starting scales is taken before any
            // measurements.
            scope.Stop();
            scope.Clear();
            WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
            scope.Wait();
            WriteCmd("ACQUIRE:STATE 1");
            scope.Wait();
            Thread.Sleep(1000);
            WriteCmd("TRIGGER FORCE");
            scope.Wait();

            Thread.Sleep(200);
            FWAppObj.SetCheckCancelPoint();
            int iMeasStart = 1, iMeasEnd = 2;
            // Only slots 1 to 6 are searched for the first OFF slot, with 1 and 2 as the fallback.
            // The chosen pair is reused for every source.
            for (int i = 1; i <= 6; i++)
            {
                string strState = Query("MEASUrement:MEAS" + i.ToString() + ":STATE?").ToUpper();
                if (strState.Contains("OFF") || strState.Contains("0"))
                {
                    iMeasStart = i;
                    iMeasEnd = i + 1;
                    break;
                }
            }

            // bMath is never reset inside the loop. Once a math source has been processed, every
            // later source also skips the retry block.
            bool bMath = false;
            foreach (string strS in channels)
            {
                if (strS.ToUpper().Contains("MATH") || strS.ToUpper().Contains("FUNC"))
                {
                    strChannel = "MATH" + strS.Substring(strS.Length - 1);
                    bMath = true;
                }
                else if (strS.ToUpper().Contains("CHAN") || strS.ToUpper().Contains("CH"))
                {
                    strChannel = "CH" + strS.Substring(strS.Length - 1);
                }
                else
                {
                    strChannel = "CH" + strS;
                }

                WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":SOURCE1 " + strChannel);
                WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":SOURCE1 " + strChannel);
                WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":Type MAXIMUM");
                WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":Type MINI");
                WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":STATE ON");
                WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE ON");
                if (!bMath)
                {
                    // For analog sources, up to three acquisitions are tried. While the maximum
                    // reads out of range, the scale drops to 1.5 / (j + 2): 0.75, then 0.5, then
                    // 0.375 per division.
                    for (int j = 0; j < 3; j++)
                    {
                        scope.Stop();
                        scope.Clear();
                        WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                        scope.Wait();
                        WriteCmd("ACQUIRE:STATE 1");
                        scope.Wait();
                        Thread.Sleep(300);
                        WriteCmd("TRIGGER FORCE");
                        scope.Wait();
                        FWAppObj.SetCheckCancelPoint();
                        Thread.Sleep(400);
                        double dMaxVal = 9E+35;
                        for (int i = 0; i < 3; i++)
                        {
                            try
                            {
                                dMaxVal = double.Parse(Query("MEASUrement:MEAS" + iMeasStart.ToString() + ":MAXIMUM?"));
                                if (dMaxVal < 9E+36)
                                {
                                    break;
                                }
                                System.Threading.Thread.Sleep(100);
                            }
                            catch (Exception) { }
                        }
                        if (dMaxVal > 9E+35)
                        {
                            WriteCmd(strChannel + ":SCALE " + (1.5 / (j + 2)).ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // The final maximum and minimum come from ReadMeasurement, which retries and
                // throws if no valid reading arrives.
                double dMax = ReadMeasurement("MEASUrement:MEAS" + iMeasStart.ToString() + ":MAXIMUM?");
                double dMin = ReadMeasurement("MEASUrement:MEAS" + iMeasEnd.ToString() + ":MINI?");
                // A maximum of 1.2 and minimum of -0.8 with dFactor 1.3 give 2 × 1.3 / 10 = 0.26
                // per division. The 0.005 floor applies unless the IsLimitMinScale property is
                // exactly "False".
                double dVertScale = (dMax - dMin) * dFactor / 10.0;
                double dOffset = (dMax + dMin) / 2.0;
                if (dVertScale < 0.005 && GetEquipmentProperty("IsLimitMinScale") != "False")
                {
                    dVertScale = 0.005;
                }
                // The original source text is passed, so the string overload repeats the MATH/CH
                // mapping.
                scope.SetVerticalScalePerDiv(strS, dVertScale);
            }

            // The borrowed pair is switched off once, after all sources have been scaled.
            scope.WriteCmd("MEASUrement:MEAS" + iMeasStart.ToString() + ":STATE OFF");
            scope.WriteCmd("MEASUrement:MEAS" + iMeasEnd.ToString() + ":STATE OFF");
        }
        /// <summary>
        /// Sets the time base from a measured data rate, then applies one vertical scale to every
        /// channel. GetDataRate runs on the first channel only, including its AutoSet and single
        /// acquisition, and any failure or non-positive rate aborts with an exception.
        /// </summary>
        public void AutoScale(string[] channel)
        {
            double dDataRate = 0, dRecordLength = 0;
            string strResponse = "";
            //Get the signal data rate.
            if (!this.GetDataRate(channel[0], out dDataRate) || dDataRate <= 0)
            {
                throw new AppFrameworkException("Error in autoscaling.");
            }
            // The sample rate is set to five times the measured data rate.
            double dFastAcqSampleRate = dDataRate * 5;

            for (int i = 0; i < channel.Length; i++)
            {
                this.SwitchOn(channel[i]);
            }

            //Set the Sample Rate.
            SetSampleRate((long)dFastAcqSampleRate);

            System.Threading.Thread.Sleep(200);
            // Queries the record length. When the reply does not parse as a number, the record
            // length falls back to 1e8 points.
            strResponse = Query("HORizontal:MODE:RECOrdlength?");
            if (!double.TryParse(strResponse, out dRecordLength))
            {
                dRecordLength = 1.0e8;
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Return string of Maximum supported recordlength = " + strResponse);
            }
            // Total time is record length divided by sample rate, split over 10 divisions. A 1e9
            // data rate gives 5e9 S/s, and 1e6 points then give 2e-4 s, or 2e-5 s/div.
            double dHscale = 1 / dFastAcqSampleRate * dRecordLength;
            SetHorizondalScalePerDiv(dHscale / 10);

            // Slots 1 and 2 are read directly as maximum and minimum, with whatever source and
            // type the instrument already has for them.
            int iMeasStart = 1, iMeasEnd = 2;
            //Get Maximum and Minimum of signal.
            double dMax = ReadMeasurement("MEASUrement:MEAS" + iMeasStart.ToString() + ":MAXIMUM?");
            double dMin = ReadMeasurement("MEASUrement:MEAS" + iMeasEnd.ToString() + ":MINI?");
            // The 1.4 factor makes the swing fill about 7.1 of the 10 divisions. The same scale
            // goes to every channel.
            double dVertScale = (dMax - dMin) * 1.4 / 10.0;
            for (int i = 0; i < channel.Length; i++)
            {
                // Each requested channel name is scaled through the string overload.
                SetVerticalScalePerDiv(channel[i], dVertScale);
            }
            // The record length queried earlier is written back. The horizontal setter above has
            // already switched to MANUAL mode and HiRes acquisition.
            SetRecordLength((long)dRecordLength);
        }

        public void SetAutoHorizontalScale(double duration, double signalDataRate, bool IsSetSampleRate, double dSampleRate)
        {
            // All traces are turned off while rate and record length change. Afterwards only
            // channels 1 to 4 are turned back on, so math and reference traces switched off here
            // stay off.
            SwitchOffAllChannel();

            //Now setup the record length for duration.
            //Set to optimum sampling rate.
            double dSampleRateSetup = signalDataRate * 5;

            if (IsSetSampleRate)
            {
                // With IsSetSampleRate true the scope runs at dSampleRate, and the record length
                // below is computed from that rate.
                dSampleRateSetup = dSampleRate;
                SetSampleRate(dSampleRateSetup);
            }
            else
            {
                SetSampleRate(dSampleRateSetup);
            }
            // Record length is duration × sample rate, truncated to a long: 1e-6 s at 5e9 S/s
            // gives 5000 points.
            long lrl = (long)(duration * dSampleRateSetup);
            double dHscale = duration / 10;
            FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting record length..";
            SetRecordLength(lrl);

            SwitchOnAllChannel();
        }

        /// <summary>
        /// Auto scales the vertical axis of the given channel
        /// </summary>
        /// <param name="channel"></param>
        public void SetAutoVerticalScale(string channel)
        {
            // Record length and sample rate are saved first. They are written back at the end only
            // if each was read as a positive value.
            long lrl = GetRecordLength();
            double sampleRate = GetSampleRate();
            SwitchOffAllChannel();
            System.Threading.Thread.Sleep(100);
            SwitchOn(channel);
            FWAppObj.FWHost.StatusLogger = "Setting Record Length to 10K points..";
            SetRecordLength(10000);
            int iMeasStart = 1, iMeasEnd = 2;
            // Uses the immediate measurement on "CH" + channel, so channel is a bare number here.
            // No acquisition is started before the value is read.
            WriteCmd("MEASUrement:IMMed:SOUrce CH" + channel);
            System.Threading.Thread.Sleep(50);
            WriteCmd("MEASUrement:IMMed:TYPe pk2pk");
            System.Threading.Thread.Sleep(50);
            string resp = Query("MEASUrement:IMMed:VALue?");
            double measureTime = 1.0;
            // double.TryParse sets measureTime to 0 when the reply does not parse, replacing the
            // starting value of 1.0.
            double.TryParse(resp, out measureTime);
            FWAppObj.FWHost.StatusLogger = resp + "------->>>>" + measureTime.ToString();
            // The peak-to-peak value is spread over 8 divisions, so 2.4 gives 0.3 per division.
            // The string overload receives "CHn".
            double size = measureTime / 8;
            FWAppObj.FWHost.StatusLogger = "Vertical Scale Per division setting..";
            SetVerticalScalePerDiv("CH" + channel, size);

            FWAppObj.FWHost.StatusLogger = "Autoset in process..";

            if (lrl > 0)
                SetRecordLength(lrl);
            if (sampleRate > 0.0)
                SetSampleRate(sampleRate);
        }

        /// <summary>
        /// Resets horizontal and vertical positions of all channels to center
        /// </summary>
        public void SetAllCursorsMnemonicPositionToCenter()
        {
            for (int iChannel = 1; iChannel <= 4; iChannel++)
            {
                // Writes offset 0 and position 0 to channels 1 to 4, pausing 100 ms after each
                // channel. Math and reference traces are left unchanged.
                WriteCmd("CH" + iChannel.ToString() + ":OFFSET " + 0.ToString());
                WriteCmd("CH" + iChannel.ToString() + ":POSition " + 0.ToString());
                System.Threading.Thread.Sleep(100);
            }
        }
        /// <summary>
        /// Recall an existing oscilloscope setup file from the specified path.
        /// </summary>
        /// <param name="filePath">Path of the file to be recalled.</param>
        public void RecallScopeSetup(string filePath)
        {
            // Unlike RecallSetup, the path is sent as given in double quotes: no default folder,
            // no extension and no Wait afterwards.
            WriteCmd("RECALL:SETUP \"" + filePath + "\"");
        }
        /// <summary>
        /// To Auto-Set the Oscilloscope.
        /// </summary>
        public void ScopeAutoSet()
        {
            try
            {
                string res = "";
                // Runs the instrument's own AUTOSet and polls *OPC? about once per second, for up
                // to TIME_OUT (60) polls. A timeout is not reported, and horizontal mode is set to
                // MANUAL either way.
                WriteCmd("AUTOSet");
                bool bComplete = false;
                int iCount = 0;
                while (!bComplete)
                {
                    this.WriteCmd("*OPC?");
                    this.ReadCmd(ref res);
                    if (res.Contains("1"))
                    {
                        bComplete = true;
                    }
                    System.Threading.Thread.Sleep(1000);
                    iCount++;
                    if (iCount >= TIME_OUT)
                    {
                        break;
                    }
                }
                WriteCmd(":HORIZONTAL:Mode MANUAL");
            }
            catch (Exception exc)
            {
                // Errors are written to the debug logger and not rethrown.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BeltaraScope: ScopeSetup -> ", exc);
            }
        }
        public void EdgeTrigger()
        {
            WriteCmd("TRIGGER:A:Type EDGE");
        }
        /// <summary>
        /// For TMDS setting
        /// <param name="channel">channel to be set to terminate to 50 ohm</param>
        /// </summary>
        public void SetProbeSetting(string channel)
        {
            // Switches probe control to manual and selects the ATTEN12_5X range, internal
            // termination mode and a termination bias of 3.3. 50 ms pauses follow the first and
            // third steps. channel is a bare number.
            WriteCmd("CH" + channel + ":ProbeControl Manual");
            System.Threading.Thread.Sleep(50);
            WriteCmd("CH" + channel + ":PROBE:Range ATTEN12_5X");
            WriteCmd("CH" + channel + ":VTERM:MODE Internal");
            System.Threading.Thread.Sleep(50);
            WriteCmd("CH" + channel + ":VTERM:BIAS 3.3");
        }
        #endregion

        #region IOscilloscope Members


        /// <summary>
        /// Forwards to the double overload above, so it also switches to MANUAL mode and HiRes
        /// acquisition.
        /// </summary>
        public bool SetHorizontalScalePerDiv(double hscale)
        {
            return SetHorizondalScalePerDiv(hscale);
        }

        public bool SetHorizontalScalePerDiv(string hscale)
        {
            // Parses the text and goes through the double overload. Unlike
            // SetHorizondalScalePerDiv(string), it therefore also changes horizontal and
            // acquisition mode, and a non-numeric string throws.
            return SetHorizondalScalePerDiv(double.Parse(hscale));
        }

        public double GetMeasurementByStats(string strMeasType, string strStatsType)
        {
            // Shows an error dialog and then throws NotImplementedException, so callers through
            // IOscilloscope cannot use it with this class.
            FWAppObj.ShowMessage("GetMeasurementByStats not supported by BeltaraDPOJETScope", "Error", "OK");
            throw new NotImplementedException("GetMeasurementByStats not supported");
        }

 
        #endregion

        #region IOscilloscope Members


        public string GetAvailableMeasurements()
        {
            string availList = "";
            for (int i = 0; i < 8; i++)
            {
                // Concatenates the TYPE? reply of slots 1 to 8, each preceded by a comma, so the
                // result starts with a comma. Empty replies still add a separator, so there are
                // always eight entries.
                string avail = Query(":MEASUREMENT:MEAS" + (i + 1).ToString() + ":TYPE?");
                { 
                    availList = availList + "," + avail;
                }
            }
            return availList;
        }

        /// <summary>
        /// Saves the waveform to a fixed file on the instrument, overwriting the previous one, and
        /// copies it here. A bare local name goes under the application data "Waveform" folder,
        /// with ".wfm" added if missing.
        /// </summary>
        public string SaveWaveformToLocal(string channel, string strFile)
        {
            string strRemote = "";
            // Saves on the instrument to C:\Temp\Testing.wfm, replacing the previous file.
            // SaveWaveform also creates that directory on this PC. strRemote then holds the .wfm
            // path that CopyFile reads back.
            SaveWaveform(channel, "C:\\Temp\\Testing", out strRemote);
            string strTempfile = strFile;
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strTempfile = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFile;
                if (!strTempfile.ToUpper().EndsWith(".WFM"))
                {
                    strTempfile += ".wfm";
                }
            }
            // Returns the local path, or "" when the instrument returned no file data.
            return CopyFile(strRemote, strTempfile);
        }

        #endregion

        #region Private members
        /// <summary>
        /// Holds the message that GetErrorString returns. It is set only in GetDataRate's error
        /// branches and never cleared, so it can describe an earlier call.
        /// </summary>
        private string m_ErrorString = "";
        /// <summary>
        /// Poll-count limit shared by Wait (500 ms polls, at least 30 s) and by SaveChannel,
        /// SaveWaveform and ScopeAutoSet (1 s polls, at least 60 s).
        /// </summary>
        private int TIME_OUT = 60;
        #endregion
    }
}
