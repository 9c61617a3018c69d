/*
 * Drives an oscilloscope over a VISA session with SCPI-style text commands, behind the
 * IOscilloscope and IGenericIO interfaces. Most operations go through WriteCmd, ReadCmd or Query,
 * which open the session on demand through Connect. Connect tracks the session in m_IsConnected
 * and m_isVisaSessionOpen; Disconnect and a failed Query clear both. Single acquisitions and
 * waveform exports are finished by polling *OPC? for at most TIME_OUT rounds. Higher-level
 * routines such as AutoSet, the auto-scale methods and GetDataRate chain these primitives, and
 * GetDataRate reads an exported .bin waveform back to derive a rate from edge spacing.
 */
using System;
using AppFrameWork.TestEquipmentObj;
using System.Drawing;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Windows.Forms;
using AppFrameWork.DebugConsole;

namespace AppFrameWork
{
    /// <summary>
    /// Holds its own VISA object and connection flags, declared with new so they hide the base
    /// Equipment members. Every method here reads and writes these fields, not the base ones.
    /// </summary>
    public class RnSOscilloscope : Equipment, IOscilloscope, IGenericIO
    {
        /// <summary>
        /// The one VISA wrapper used for all traffic. Query, Connect, Disconnect and
        /// CaptureScreenshot also reset its VI and Sesssion handles to 0 to mark it closed.
        /// </summary>
        private new BRIVATRAVisaIO m_VisaObject = new BRIVATRAVisaIO();
        /// <summary>
        /// Set true by Connect, and by WriteCmd after it connects on the fly. WriteCmd checks this
        /// flag to decide whether to connect first, and RunSingle does nothing while it is false.
        /// </summary>
        private new bool m_IsConnected = false;
        /// <summary>
        /// Lets Connect return true at once without touching the instrument once a session is open.
        /// It is cleared by Disconnect, by a failed Open and by the error path in Query.
        /// </summary>
        private bool m_isVisaSessionOpen = false;
        /// <summary>
        /// A count of polls, not a time. Wait sleeps about 600 ms per unfinished poll and
        /// SaveChannel about 1 s, so 120 gives roughly 72 s and 120 s of waiting plus I/O time.
        /// </summary>
        private int TIME_OUT = 120;
        /// <summary>
        /// Only GetDataRate sets this, to describe why a data-rate measurement failed.
        /// GetErrorString returns it unchanged, so it keeps the last message until another failure
        /// overwrites it.
        /// </summary>
        private string m_ErrorString = "";

        public RnSOscilloscope()
        {
        }

        /// <summary>
        /// Reflects the last known state from Connect, WriteCmd, Disconnect or Query's error path.
        /// The instrument is not queried here.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return m_IsConnected;
            }
        }

        /// <summary>
        /// The getter always returns null and the setter discards the value, so callers must handle
        /// a null helper.
        /// </summary>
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

        /// <summary>
        /// Same as Helper: always null, and assignments are ignored.
        /// </summary>
        public IOscilloscopeTriggerHelper TriggerHelper
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Sends *IDN? with an explicit newline and reads one reply. ReadCmd reports failure by
        /// returning false, not by throwing, so a failed read also leaves strName empty. The catch
        /// only covers exceptions raised outside those calls.
        /// </summary>
        public string GetName()
        {
            string strName = "";
            try
            {
                WriteCmd("*IDN?" + "\n");
                ReadCmd(ref strName);
            }
            catch (Exception e)
            {
                strName = "";
            }
            return strName;
        }

        /// <summary>
        /// Same write-then-read pattern as GetName, but the command carries no trailing newline.
        /// The reply text is returned untrimmed, or an empty string when the read fails.
        /// </summary>
        public string GetSerialNumber()
        {
            string strName = "";
            try
            {
                WriteCmd("SYSTem:DEVice:ID?");
                ReadCmd(ref strName);
            }
            catch (Exception e)
            {
                strName = "";
            }
            return strName;
        }
        /// <summary>
        /// Any text that IPAddress.Parse accepts is wrapped into a VISA TCPIP resource string.
        /// Other text, for example a full VISA resource or an alias, is stored unchanged.
        /// </summary>
        public override void SetResourceName(string strEquipmentAddress)
        {
            bool isValidIpAddress = false;
            try
            {
                IPAddress.Parse(strEquipmentAddress);
                isValidIpAddress = true;
            }
            catch (Exception e)
            {
                //do nothing.
            }
            if (isValidIpAddress)
            {
                // Builds the resource string as TCPIP0::<address>::inst0::INSTR around the address
                // exactly as the caller passed it.
                ResourceName = "TCPIP0::" + strEquipmentAddress + "::inst0::INSTR";
            }
            else
            {
                ResourceName = strEquipmentAddress;
            }
        }

        /// <summary>
        /// Writes the query, then reads in fragments until one ends in a newline, and returns all
        /// fragments joined. Any failure drops the session and shows a blocking OK/Cancel dialog.
        /// OK retries the whole query recursively; Cancel closes the session and throws
        /// AppFrameworkUserStopException.
        /// </summary>
        public override string Query(string query)
        {
            try
            {
                string strResponse = "";
                FWDebug.Print("Query: " + query.Trim('\n') + "\n");
                Connect();
                // Clears the VISA buffers before writing, so a stale reply from an earlier command
                // is not taken as this query's answer.
                m_VisaObject.Clear();
                m_VisaObject.WriteString(query);
                // Integer division caps the number of reads. A Timeout of 20000 allows four reads,
                // while any Timeout below 5000 gives zero reads and an empty result.
                int iNumReadIteration = Timeout / 5000;
                string strFullResult = "";
                bool isException = false;
                string strException = "";
                for (int i = 0; i < iNumReadIteration; i++)
                {
                    // Reset on every pass, so the later check only sees whether the last read
                    // attempted failed. An earlier failed fragment followed by a good one is not
                    // raised.
                    isException = false;
                    try
                    {
                        strResponse = m_VisaObject.ReadString();
                    }
                    catch (Exception e)
                    {
                        isException = true;
                        strException = e.Message;
                        strResponse = "";
                    }
                    strFullResult += strResponse;
                    // A newline marks the end of the reply. Without one, reading goes on until the
                    // iteration cap and whatever arrived is returned.
                    if (strResponse.EndsWith("\n"))
                    {
                        break;
                    }
                }
                if (isException)
                {
                    throw new Exception(strException);
                }
                FWAppObj.SetCheckCancelPoint();
                // The log shows only the last fragment, strResponse, while the caller receives the
                // joined strFullResult.
                FWDebug.Print("Response: " + strResponse.Trim('\n') + "\n");
                // All fragments read are returned together as strFullResult, so a reply that
                // arrives in more than one read is kept whole.
                return strFullResult;
            }
            catch (Exception e)
            {
                // Marks the session closed so the next Connect reopens it. The VISA object is
                // closed only when a handle is still nonzero.
                m_isVisaSessionOpen = false;
                if (m_VisaObject.VI != 0 || m_VisaObject.Sesssion != 0)
                {
                    m_IsConnected = false;
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    m_VisaObject.Close();
                }
                // The dialog blocks the calling thread until the user answers. The retry path has
                // no count limit, so each OK starts another full Query, including another Connect.
                DialogResult result = MessageBox.Show("Error: VISA communication is lost. Please Ok to retry, Cancel to exit", "VISA Error", MessageBoxButtons.OKCancel);
                if (result == DialogResult.OK)
                {
                    return Query(query);
                }
                else
                {
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    m_IsConnected = false;
                    // Cancel ends the run through the framework's user-stop exception, which
                    // carries the failed query text.
                    throw new AppFrameworkUserStopException("Error in Query: " + query);
                }
            }
        }

        /// <summary>
        /// Runs iNoAcquisition single acquisitions back to back. Each RunSingle result is ignored,
        /// so this always returns true; zero or a negative count does nothing.
        /// </summary>
        public bool AcquireWaveform(int iNoAcquisition)
        {
            for (int i = 0; i < iNoAcquisition; i++)
            {
                RunSingle();
            }
            return true;
        }

        /// <summary>
        /// Opens a session only when none is marked open; otherwise it returns true without
        /// checking the link. Every exception is turned into false.
        /// </summary>
        public override bool Connect()
        {
            try
            {
                if (m_isVisaSessionOpen == false)
                {
                    FWAppObj.FWHost.StatusMessage = "Connecting the oscilloscope with the resource name -" + m_ResourceName;
                    // A 5000 timeout is set before Open, and the configured Timeout is applied
                    // only after a successful open.
                    m_VisaObject.SetTimeOut(5000);
                    // A return of 0 from Open is treated as success. The VI handle is checked next
                    // as well, because a zero handle still means no usable session.
                    if (m_VisaObject.Open(m_ResourceName, AccessMode.NO_LOCK, Timeout) == 0)
                    {
                        m_VisaObject.SetTimeOut(Timeout);
                        // A nonzero VI handle is the only case that marks both flags true.
                        if (m_VisaObject.VI != 0)
                        {
                            FWAppObj.FWHost.StatusMessage = "Connected the oscilloscope with the resource name -" + m_ResourceName;
                            m_IsConnected = true;
                            m_isVisaSessionOpen = true;
                        }
                        else
                        {
                            FWAppObj.FWHost.StatusMessage = "Error -- Could not connect the oscilloscope with the resource name " + m_ResourceName;
                            // Waits 5 s after reporting the failure. Callers that retry in a loop
                            // are slowed by this on every failed attempt.
                            System.Threading.Thread.Sleep(5000);
                            m_IsConnected = false;
                            m_isVisaSessionOpen = false;
                        }                        
                    }
                    else
                    {
                        m_isVisaSessionOpen = false;
                        m_IsConnected = false;
                    }
                    return m_IsConnected;
                }
                else
                {
                    // This short cut is why ReadCmd can call Connect before every read cheaply.
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes only when VI is nonzero. With no handle, the flags are left as they are and true
        /// is still returned.
        /// </summary>
        public bool Disconnect()
        {
            try
            {
                if (m_VisaObject.VI != 0)
                {
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    m_IsConnected = false;
                    m_isVisaSessionOpen = false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts continuous acquisition. The result is whatever WriteCmd returned.
        /// </summary>
        public bool Run()
        {
            bool bResult = true;
            try
            {
                FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition started..";
                bResult = WriteCmd("RUN");
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Stops acquisition through the same write path as Run.
        /// </summary>
        public bool Stop()
        {
            bool bResult = true;
            try
            {
                FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is getting stoped..";
                bResult = WriteCmd("STOP");
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Reads SYSTEM:ERROR:ALL? through Query and discards the reply, which empties the
        /// instrument's error queue. A communication failure goes through Query's retry dialog
        /// instead of returning false.
        /// </summary>
        public bool Clear()
        {
            Query("SYSTEM:ERROR:ALL?");
            return true;
        }

        /// <summary>
        /// true selects AUTO and false selects NORMAL. The write result is ignored, so the method
        /// always returns true.
        /// </summary>
        public bool SetTriggerMode(bool isAuto)
        {
            if (isAuto)
            {
                WriteCmd("TRIGGER:MODE AUTO");
            }
            else
            {
                WriteCmd("TRIGGER:MODE NORMAL");
            }
            return true;
        }

        /// <summary>
        /// Starts one acquisition without polling for completion. The 100 ms and 200 ms pauses
        /// bracket the write, and the command carries a leading colon, unlike RunSingle's.
        /// </summary>
        public bool RunSingleWithoutWait()
        {
            System.Threading.Thread.Sleep(100);
            WriteCmd(":RUNSingle");
            System.Threading.Thread.Sleep(200);
            return true;
        }

        /// <summary>
        /// Starts a single acquisition and blocks in Wait until *OPC? reports 1, the user stops the
        /// run, or the poll count runs out.
        /// </summary>
        public bool RunSingle()
        {
            bool bResult = true;
            try
            {
                // When the scope is not marked connected, nothing is sent and true is returned.
                if (m_IsConnected)
                {
                    FWAppObj.FWHost.StatusMessage = "Waiting to complete Oscilloscope acquisition..";
                    WriteCmd("RUNSingle");
                    System.Threading.Thread.Sleep(100);
                    // Wait's return value is not examined, so a timed-out or user-stopped wait
                    // still leaves bResult true.
                    Wait();
                }
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Returns the last message stored by GetDataRate.
        /// </summary>
        public string GetErrorString()
        {
            return m_ErrorString;
        }

        /// <summary>
        /// Chooses the smallest bandwidth limit that covers the request and applies it to channels
        /// 1 to 4. For example, 100e6 gives B200, 20e6 gives B20 and 500e6 gives FULL.
        /// </summary>
        public void SetBandwidth(double dBandwidth)
        {
            string strBandwidth = "FULL";
            if (dBandwidth <= 20000000) strBandwidth = "B20";
            else if (dBandwidth <= 200000000) strBandwidth = "B200";
            else strBandwidth = "FULL";

            for (int i = 1; i <= 4; i++)
                WriteCmd("CHANnel" + i.ToString() + ":BANDwidth " + strBandwidth);
        }

        /// <summary>
        /// Always puts acquisition in real-time mode and then sets the per-channel type on channels
        /// 1 to 4. Any AcqMode value not listed keeps SAMPle.
        /// </summary>
        public bool SetAcqMode(AcqMode mode)
        {
            bool bResult = true;
            try
            {
                string strAcqMode = "RTIMe";
                string strModeType = "SAMPle";
                if (mode == AcqMode.SAMPLE_RTIME) strModeType = "SAMPle";
                else if (mode == AcqMode.PEAK_DETECT) strModeType = "PDETect";
                else if (mode == AcqMode.HIGH_RES) strModeType = "HRESolution";

                // Each write overwrites bResult, so the returned value reflects only the CHANnel4
                // write.
                bResult = WriteCmd("ACQuire:MODE RTIMe");
                bResult = WriteCmd("CHANnel1:TYPE " + strModeType);
                bResult = WriteCmd("CHANnel2:TYPE " + strModeType);
                bResult = WriteCmd("CHANnel3:TYPE " + strModeType);
                bResult = WriteCmd("CHANnel4:TYPE " + strModeType);
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Order matters here. The point count is first tied to record length and automatic
        /// adjustment is turned off, so the instrument keeps the exact count written last. Only the
        /// last write's result is returned.
        /// </summary>
        public bool SetRecordLength(long recLength)
        {
            bool bResult = true;
            try
            {
                bResult = WriteCmd(":ACQuire:POINts:AUTO REClength");
                bResult = WriteCmd(":ACQuire:POINts:AADJust OFF");
                bResult = WriteCmd(":ACQuire:POINts " + recLength.ToString());
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Reads the current point count. A failed read or unparsable reply yields 0, which callers
        /// such as AutoSet pass back to SetRecordLength unchanged.
        /// </summary>
        public long GetRecordLength()
        {
            long dRecordLength = 0;
            string strResponse = "";
            try
            {
                WriteCmd(":ACQuire:POINts?");
                ReadCmd(ref strResponse);
                long.TryParse(strResponse, out dRecordLength);
            }
            catch (Exception ex)
            {
                dRecordLength = 0;
            }
            return dRecordLength;
        }

        /// <summary>
        /// Writes the trigger position as the timebase reference, then zeroes the horizontal
        /// position. Both write results are ignored, so false comes only from an exception.
        /// </summary>
        public bool SetTriggerPosition(double triggerPos)
        {
            bool bResult = true;
            try
            {
                WriteCmd(":TIMebase:REFerence " + triggerPos.ToString());
                WriteCmd(":TIMebase:HORizontal:POSition 0");
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Reads HORizontal:POSition, which SetTriggerPosition sets to 0, not the REFerence value
        /// it writes. An unparsable reply gives 0.
        /// </summary>
        public double GetTriggerPosition()
        {
            double dPos = 0;
            string strResponse = "";
            try
            {
                WriteCmd(":TIMebase:HORizontal:POSition?");
                ReadCmd(ref strResponse);
                double.TryParse(strResponse, out dPos);
            }
            catch (Exception ex)
            {
                dPos = 0;
            }
            return dPos;
        }

        /// <summary>
        /// Connects first when not marked connected, then writes. Errors are reported through
        /// FWAppObj.WriteErrorMessage and returned as false, never thrown, so callers' own catch
        /// blocks seldom see write failures.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            bool bResult = true;
            try
            {
                FWDebug.Print("command: " + command + "\n");
                if (m_IsConnected)
                {
                        m_VisaObject.WriteString(command);
                }
                else
                {
                    // When Connect fails, nothing is written and false is returned.
                    if (Connect())
                    {
                        m_VisaObject.WriteString(command);
                        m_IsConnected = true;
                        m_isVisaSessionOpen = true;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
            }
            catch (Exception e)
            {
                FWAppObj.WriteErrorMessage("Error in write" + e.Message.ToString());
                bResult = false;
            }
            // Runs after every write attempt, failed or not, so the framework check happens once
            // per command.
            FWAppObj.SetCheckCancelPoint();
            return bResult;
        }

        /// <summary>
        /// Calls Connect before every read, which costs nothing once the session flag is set. On
        /// failure the response is emptied when Connect fails, but left as it was when the read
        /// itself throws.
        /// </summary>
        public override bool ReadCmd(ref string response)
        {
            bool bResult = true;
            try
            {
                if (Connect())
                {
                        response = m_VisaObject.ReadString();
                }
                else
                {
                    response = "";
                    bResult = false;
                }
            }
            catch (Exception e)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG,"Error in Read" + e.Message.ToString());
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Builds the channel name from the number, for example 2 gives :CHANNEL2:SCALE?. A reply
        /// that does not parse yields 0.
        /// </summary>
        public double GetVerticalScalePerDiv(int channelNo)
        {
            double dVertScale = 0;
            string strResponse = "";
            try
            {
                WriteCmd(":CHANNEL" + channelNo.ToString() + ":SCALE?");
                ReadCmd(ref strResponse);                
                double.TryParse(strResponse, out dVertScale);
            }
            catch (Exception ex)
            {
                dVertScale = 0;
            }
            return dVertScale;
        }

        /// <summary>
        /// The write result and bResult are both unused, so the caller gets no failure signal.
        /// </summary>
        public void SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
            bool bResult = true;
            try
            {
                WriteCmd(":CHANNEL" + channelNo.ToString() + ":SCALE " + vertScale.ToString());
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return;
        }

        public void SetOffset(int channelNo, double dOffset)
        {
            //For RnS scope the offset before the triggered event means +VE and after the trigger event -VE.
            //Hence the triggered event is at the zero position. So to make the signal at the center, the user has
            //to set the offset to -(ScaleXNumDiv/2).
            WriteCmd(":CHANNEL" + channelNo.ToString() + ":POSition 0"); //This does the vertical Center.
            WriteCmd(":CHANNEL" + channelNo.ToString() + ":OFFSET " + dOffset.ToString());
        }

        /// <summary>
        /// Uses Query, so communication errors reach the retry dialog. double.Parse throws on a
        /// non-numeric reply, though the trailing newline is accepted as whitespace.
        /// </summary>
        public double GetOffset(int channelNo)
        {
            return double.Parse(Query(":CHANNEL" + channelNo.ToString() + ":OFFSET?"));
        }

        /// <summary>
        /// Polls *OPC? until the reply contains 1. Each unfinished poll costs about 600 ms,
        /// counting the 500 ms before the query and the 100 ms after it. Stops with false on a user
        /// stop or after TIME_OUT unfinished polls.
        /// </summary>
        public override bool Wait()
        {
            bool bResult = true;
            try
            {
                bool bDone = false;
                int iTimer = 0;
                string strResponse = "";
                while (!bDone)
                {
                    // The run-stop flag is checked before each poll, so a stop request ends the
                    // wait within one poll cycle.
                    if (FWAppObj.FWHost.StopRunSequence)
                    {
                        bResult = false;
                        break;
                    }
                    System.Threading.Thread.Sleep(500);
                    WriteCmd("*OPC?");
                    ReadCmd(ref strResponse);
                    // Matched with Contains, not equality, so a reply such as 1 followed by a
                    // newline counts as done.
                    if (strResponse.Contains("1"))
                    {
                        bDone = true;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                        iTimer++;
                        // With TIME_OUT at 120, the loop gives up after 120 unfinished polls,
                        // about 72 s plus I/O time.
                        if (iTimer >= TIME_OUT)
                        {
                            bResult = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FWAppObj.WriteErrorMessage("Error in write : Wait() -> " + ex.Message.ToString());
            }
            return bResult;
        }

        /// <summary>
        /// Sends the instrument-wide autoscale command. WriteCmd does not throw, so the empty catch
        /// only hides exceptions raised before the write.
        /// </summary>
        public void AutoSet()
        {
            try
            {
                WriteCmd(":AUTOSCALE");
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Delegates with a scale factor of 1.15.
        /// </summary>
        public void AutoSet(string channel)
        {
            AutoSet(channel, 1.15);
        }

        /// <summary>
        /// Tunes one channel's vertical setup at a fixed 15000-point record length, then restores
        /// the previous length in finally. Math or FUNC sources are ranged from measured extremes.
        /// Other channels use the instrument's vertical autoscale. Any exception is swallowed.
        /// </summary>
        public void AutoSet(string channel, double dScaleFactor)
        {
            // Read before the try, so finally always has a value to restore. If the read failed, 0
            // is what gets restored.
            long loldRecLength = GetRecordLength();
            try
            {
                // A fixed, moderate record length keeps the repeated single acquisitions below
                // short.
                SetRecordLength(15000);
                string channelString = "";
                if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
                {
                    // Only the last character of the name is kept, so MATH2 becomes FUNC2. A name
                    // whose last character is not the function number produces an invalid source.
                    channelString = "FUNC" + channel.Substring(channel.Length - 1);
                    WriteCmd(channelString + ":VERTICAL:RANGE 6");
                    Stop();
                    Clear();
                    RunSingle();
                    double dMax = double.Parse(Query("MEAS:VMAX? " + channelString));
                    double dMin = double.Parse(Query("MEAS:VMIN? " + channelString));
                    // The range is set so the measured span fills 80 percent of it. For example, a
                    // max of 1.2 and a min of -0.4 give (1.2 - -0.4) / 0.8 = 2.0.
                    double dScale = (dMax - dMin) / 0.8;
                    WriteCmd(channelString + ":VERTICAL:RANGE " + dScale.ToString());
                    Stop();
                    Clear();
                    RunSingle();
                    // The span is measured again after the new range has taken effect, which
                    // refines a first pass taken at the fixed range of 6.
                    dMax = double.Parse(Query("MEAS:VMAX? " + channelString));
                    dMin = double.Parse(Query("MEAS:VMIN? " + channelString));
                    dScale = (dMax - dMin) / 0.8;
                    WriteCmd(channelString + ":VERTICAL:RANGE " + dScale.ToString());
                    Stop();
                    Clear();
                    RunSingle();
                    // Returning inside try still runs finally, so the record length is restored on
                    // this path too.
                    return;
                }
                else if (channel.ToUpper().Contains("CHAN"))
                {
                    channelString = channel.ToString();
                }
                else
                {
                    // A bare channel number such as 2 becomes CHAN2, and names that already
                    // contain CHAN are used as given.
                    channelString = "CHAN" + channel;
                }
                WriteCmd(channelString + ":DISPLAY ON");
                Stop();
                Clear();
                RunSingle();
                // A fresh single acquisition is taken first, so the vertical autoscale works on
                // current data. The 2 s pause and the error-queue read follow before the final
                // acquisition.
                WriteCmd(":AUTOSCALE:VERTical " + channelString);
                System.Threading.Thread.Sleep(2000);
                // The reply is discarded; the read only drains any error text the autoscale
                // produced.
                Query(":SYSTEM:ERR? STR");
                RunSingle();  
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                // Runs on every exit path, including the early return and swallowed exceptions.
                SetRecordLength(loldRecLength);
            }
        }

        /// <summary>
        /// Always returns false and sends nothing.
        /// </summary>
        public bool SetWavefrom(string channel)
        {
            return false;
        }

        /// <summary>
        /// Switch on all channel of scope
        /// </summary>
        public void SwitchOnAllChannel()
        {
            try
            {
                WriteCmd(":CHANnel1:STATE ON");
                WriteCmd(":CHANnel2:STATE ON");
                WriteCmd(":CHANnel3:STATE ON");
                WriteCmd(":CHANnel4:STATE ON");
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Switch off all channel of scope
        /// </summary>
        public void SwitchOffAllChannel()
        {
            try
            {
                WriteCmd(":CHANnel1:STATE OFF");
                WriteCmd(":CHANnel2:STATE OFF");
                WriteCmd(":CHANnel3:STATE OFF");
                WriteCmd(":CHANnel4:STATE OFF");
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Names containing CHAN, for example CHANnel3, are sent with a leading colon. Bare numbers
        /// such as 3 become :CHANnel3. A null name throws NullReferenceException from ToUpper,
        /// which is rethrown as AppFrameworkException.
        /// </summary>
        public void SwitchOn(string channel)
        {
            try
            {
                if (channel.ToUpper().Contains("CHAN"))
                {
                    WriteCmd(":" + channel.ToString() + ":STATE ON");
                }
                else
                {
                    WriteCmd(":CHANnel" + channel.ToString() + ":STATE ON");
                }
            }
            catch (Exception ex)
            {
                // Only exceptions from the name handling reach here, since WriteCmd catches its
                // own errors.
                throw new AppFrameworkException("Error in Switch On");
            }
        }

        /// <summary>
        /// Same name handling as SwitchOn, but any exception is swallowed.
        /// </summary>
        public void SwitchOff(string channel)
        {
            try
            {
                if (channel.ToUpper().Contains("CHAN"))
                {
                    WriteCmd(":" + channel.ToString() + ":STATE OFF");
                }
                else
                {
                    WriteCmd(":CHANnel" + channel.ToString() + ":STATE OFF");
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Expects a bare channel number, because it is appended directly to :CHANnel. A reply
        /// containing 1 means on; anything else, including a failed read, means off.
        /// </summary>
        public bool GetChannelDisplay(string channel)
        {
            bool bIsDisplayOn = false;
            try
            {
                string strChRes = "";
                WriteCmd(":CHANnel" + channel.ToString() + ":STATE?");
                ReadCmd(ref strChRes);
                if (strChRes.Contains("1"))
                {
                    bIsDisplayOn = true;
                }
                else
                {
                    bIsDisplayOn = false;
                }
            }
            catch (Exception ex)
            {
                bIsDisplayOn = false;
            }
            return bIsDisplayOn;
        }


        /// <summary>
        /// Checks channels 1 to 4 and saves each one reported on, passing each the same
        /// absLocation. SaveChannel results are ignored, so true is returned unless an exception
        /// escapes.
        /// </summary>
        public bool SaveAllChannel(string absLocation)
        {           
            bool bResult = true;
            try
            {
                for (int iCh = 1; iCh <= 4; iCh++)
                {
                    if (GetChannelDisplay(iCh.ToString()))
                    {
                        string strSavedFileAbsLocation = "";
                        SaveChannel(iCh.ToString(), absLocation, out strSavedFileAbsLocation);
                    }

                }

            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }



        //Save a waveform in the specified file location
        public bool SaveChannel(string channel, string absLocation, out string savedFileAbsLocation)
        {           
            // Sets up waveform export for one channel, names the target file and then polls *OPC?
            // until the save completes. A directory problem is only logged, and export is still
            // attempted.
            bool bResult = true;
            bool bIsDisplayOn = false;
            string strResponse = "";
            savedFileAbsLocation = "";
            try
            {
                try
                {
                    // bIsDisplayOn is a local initialised false, so the else branch decides the
                    // name. A path without .bin gets .bin appended for the instrument, and the out
                    // value becomes the path plus .Wfm.bin. A path already containing .bin leaves
                    // the out value empty.
                    if (bIsDisplayOn)
                    {
                        //do nothing.
                    }
                    else if (!absLocation.Contains(".bin"))
                    {
                         savedFileAbsLocation = absLocation + @".Wfm.bin";
                         absLocation += @".bin";
                    }
                    // The directory is checked and created on the machine running this code. The
                    // file name itself is sent to the instrument in the EXPort:WAVeform:NAME
                    // command below.
                    string strFilePath = Path.GetDirectoryName(absLocation);
                    if (!Directory.Exists(strFilePath))
                    {
                        Directory.CreateDirectory(strFilePath);
                    }
                }
                catch (Exception ex)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Could not create directory to save the file :: SaveChannel() ->", ex);
                }

                FWAppObj.FWHost.StatusMessage = "Writing Channel" + channel + " data to hard disk for analysis";
                // Export settings are sent as separate writes before the name and SAVE, so they
                // are in place when the save starts.
                WriteCmd("EXPort:WAVeform:FASTexport ON");
                // The first digit 1 to 4 found in the text picks the source, for example CHAN3
                // gives C3W1. Text with none of these digits leaves the source as the instrument
                // already had it.
                if (channel.Contains("1"))
                {
                    WriteCmd("EXPort:WAVeform:SOURce C1W1");
                }
                else if (channel.Contains("2"))
                {
                    WriteCmd("EXPort:WAVeform:SOURce C2W1");
                }
                else if (channel.Contains("3"))
                {
                    WriteCmd("EXPort:WAVeform:SOURce C3W1");
                }
                else if (channel.Contains("4"))
                {
                    WriteCmd("EXPort:WAVeform:SOURce C4W1");
                }
                // Exports the waveform only, not raw data, without X values and without data
                // logging.
                WriteCmd("EXPort:WAVeform:SCOPe WFM");
                WriteCmd("EXPort:WAVeform:RAW OFF");
                WriteCmd("EXPort:WAVeform:INCXvalues OFF");
                WriteCmd("EXPort:WAVeform:DLOGging OFF");
                if (bIsDisplayOn)
                {

                }
                else
                {
                    // The path is wrapped in single quotes for the instrument and logged.
                    WriteCmd("EXPort:WAVeform:NAME '" + absLocation + "'");
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "File Location :" + absLocation);
                    WriteCmd("EXPort:WAVeform:SAVE");
                }
                // A 1 s pause before the first poll gives the save time to start.
                System.Threading.Thread.Sleep(1000);
                bool bDone = false;
                int iTimer = 0;
                // Polls once per second, including one last pause after the done reply. After
                // TIME_OUT polls, about 120 s, it stops with false.
                while (!bDone)
                {
                    WriteCmd("*OPC?");
                    ReadCmd(ref strResponse);
                    if (strResponse.Contains("1"))
                    {
                        bDone = true;
                    }
                    System.Threading.Thread.Sleep(1000);
                    iTimer++;
                    if (iTimer >= TIME_OUT)
                    {
                        bResult = false;
                        break;
                    }
                }              
                FWAppObj.FWHost.StatusMessage = "Writing Channel" + channel + " data to hard disk is completed";
            }
            catch (Exception exp)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "RnSScope : SaveChannel : ", exp);
                FWAppObj.FWHost.StatusMessage = "Error in writing Channel" + channel + " data";
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// Save waveform file
        /// </summary>
        /// <param name="channel">Channel Name</param>
        /// <param name="strFileName">File Name</param>
        public string SaveWaveformFile(string channel, string strFileName)
        {
            // The out call overwrites the initial value, so the result is SaveChannel's out path.
            // A name without .bin yields name.Wfm.bin, and a name already containing .bin yields
            // an empty string.
            string strSavedFileAbsLocation = strFileName;
            SaveWaveform(channel, strFileName, out strSavedFileAbsLocation);
            return strSavedFileAbsLocation;
        }

        /// <summary>
        /// Returns a fixed root folder joined with the application name and a trailing backslash.
        /// </summary>
        public override string GetSavedFilePath()
        {
            return @"C:\BRIVATRA\Agilent\Setup\" + FWAppObj.GetAppName() + @"\";

        }
        /// <summary>
        /// Backslashes are doubled and .dfl is appended before the path is sent in quotes to
        /// MMEMory:SAV, so a\b becomes a\\b.dfl. The write result is not used, so only an exception
        /// produces false.
        /// </summary>
        public bool SaveSetup(string absLocation)
        {
            bool bResult = true;
            string strResponse = "";
            try
            {
                absLocation = absLocation.Replace(@"\", @"\\");
                absLocation += @".dfl";
                WriteCmd(@"MMEMory:SAV '" + absLocation + "'");
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Mirrors SaveSetup: the same backslash doubling and .dfl suffix, sent to MMEMory:RCL.
        /// </summary>
        public bool RecallSetup(string absLocation)
        {
            bool bResult = true;
            string strResponse = "";
            try
            {
                absLocation = absLocation.Replace(@"\", @"\\");
                absLocation += ".dfl";
                WriteCmd(@"MMEMory:RCL '" + absLocation + "'");
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Stops acquisition before the preset, then pauses 500 ms so the preset can settle before
        /// the next command.
        /// </summary>
        public override void DefaultSetup()
        {
            WriteCmd(":STOP");
            WriteCmd(":SYSTEM:PRESET");
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// This overload always reports 0 and false.
        /// </summary>
        public bool GetDataRate(string channel, out double dDataRate)
        {
            dDataRate = 0;
            return false;
        }

        /// <summary>
        /// Get the data rate of the CDR clock
        /// </summary>
        /// <param name="channel">Channel Name on which the clock is connected</param>
        /// <param name="dDataRate">Output parameter variable to get the data rate of the clock</param>
        /// <returns>Returns true if the data rate is measured correctly, else false</returns>        
        public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
        {
            //Switch on and auto set the channel           
            bool bResult = true;
            dDataRate = 0;
          	// Runs a complete measurement pipeline: switch the channel on, autoscale, size the
          	// timebase, take one acquisition, export it to SampleDataRate.bin in the module's data
          	// folder, read it back and measure edge spacing. Failures set m_ErrorString, except an
          	// exception, which returns false and leaves the message as it was.
          	try
            {
                SwitchOn(channel.ToString());
                AutoSet();
                System.Threading.Thread.Sleep(100);
                // Reads the sample rate so the next step can size the timebase to about 10000
                // samples.
                double dSRate = this.GetSampleRate();
                if (dSRate <= 0)
                {
                    // An unreadable rate falls back to 80e9. The scale set next is then (1 / 80e9)
                    // * 10000 / 10 = 1.25e-8 per division, spreading 10000 samples over 10
                    // divisions.
                    dSRate = 80000000000; //80G
                }
                //Set the horizondal scale to a maximum of 10000 samples
                SetHorizontalScalePerDiv((1 / dSRate) *10000/ 10);
                System.Threading.Thread.Sleep(100);
                if (RunSingle())
                {
                    //File name to save the waveform temporarily to compute the data rate
                    string strSavedFileAbsLocation = "";
                    // SaveChannel appends .bin, so this name is written as SampleDataRate.bin,
                    // which is the file checked for below.
                    SaveChannel(channel.ToString(),FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate",out strSavedFileAbsLocation);
                    // Only the presence of the file is checked, which tells whether the export
                    // reached a place this code can read.
                    if (!File.Exists(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate.bin"))
                    {
                        m_ErrorString = "Waveform file is not saved to measure the data rate.";
                        return false;
                    }
                    // Reads the exported waveform back from disk, so its HighValue and LowValue
                    // can define the edge thresholds below.
                    RnSBinFormat rnSWfm = new RnSBinFormat((FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"SampleDataRate.bin"),false);
                    rnSWfm.ReadWaveform();
                    //Edge with both rising and falling edge
                    Edge edge = new Edge(50, 10, rnSWfm.HighValue, rnSWfm.LowValue,EdgeType.BOTH);
                    var edgeList = new List<EdgeData>();
                    var dataRateMeasSampleRate = 0;
                    // Fills edgeList with crossings from the waveform. The search settings passed
                    // here are handed on unchanged.
                    rnSWfm.FindEdgeCrossings(1000, edge, ref edgeList, ref dataRateMeasSampleRate);

                    //Compute the minimum difference between the crossing points.
                    double dMinTime = double.MaxValue;
                    // At least seven crossings are required, so there are at least six gaps.
                    // Otherwise the signal is reported as invalid.
                    if (edgeList.Count > 6)
                    {
                        for (int index = 1; index < edgeList.Count; index++)
                        {
                            // Keeps the smallest gap between consecutive crossings. That gap feeds
                            // the formula below, where a product of 1e-10 for SampleRate times the
                            // gap gives a data rate of 1e10.
                            dMinTime = Math.Min(dMinTime, edgeList[index].EdgeValue - edgeList[index - 1].EdgeValue);
                        }
                        //Data Rate = 1/ ( Sample Rate * minTime)
                        dDataRate = 1 / (rnSWfm.SampleRate * dMinTime);
                    }
                    else
                    {
                        m_ErrorString = "Invalid signal.";
                        bResult = false;
                    }
                }
                else
                {
                    bResult = false;
                    m_ErrorString = "Signal acquisition failed. Please check the signal source";
                    FWAppObj.FWHost.StatusMessage = "Signal acquisition failed. Please check the signal source";
                }
            }
            catch (Exception ex)
            {
                // m_ErrorString is not updated here, so it may still hold an older message.
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Get the sample rate of the scope
        /// </summary>
        /// <returns>Sample rate, 0 if it could not be read</returns>
        public double GetSampleRate()
        {
            double dSampleRate = 0;
            string strResponse = "";
            try
            {
                // An unparsable reply gives 0, which GetDataRate treats as unknown.
                WriteCmd("ACQUIRE:SRATE?");
                ReadCmd(ref strResponse);
                double.TryParse(strResponse, out dSampleRate);
            }
            catch (Exception ex)
            {
                dSampleRate = 0;
            }
            return dSampleRate;
        }

        /// <summary>
        /// Set the sample rate for the scope channel
        /// </summary>
        /// <param name="sampleRate">Sample rate of the scope channel</param>
        /// <returns>True if the sample rate is successfully set, False if not</returns>
        public bool SetSampleRate(double sampleRate)
        {
            bool bResult = true;
            try
            {
                // Points are first tied to resolution mode so the instrument accepts a written
                // sample rate. Only the second write's result is returned.
                bResult= WriteCmd(":ACQuire:POINts:AUTO RESOLUTION");
                bResult = WriteCmd("ACQUIRE:SRATE " + sampleRate.ToString());
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// Set the horizontal scale per div to the scope
        /// </summary>
        /// <param name="hscale">Horizondal scale value</param>
        /// <returns>True if the horizontal scale is successfully set, False if not</returns>
        public bool SetHorizontalScalePerDiv(double hscale)
        {
            bool bResult = true;
            try
            {
                
                // The number is formatted with the current culture's ToString before it is sent.
                bResult = SetHorizontalScalePerDiv(hscale.ToString());
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }

        public bool SetHorizontalScalePerDiv(string hscale)
        {
            bool bResult = true;
            try
            {
                // Every horizontal-scale setting, from either overload, ends in this single write.
                bResult = WriteCmd("TIMEBASE:SCALE " + hscale.ToString());
            }
            catch (Exception ex)
            {
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// Get the Horizontal scale per div
        /// </summary>
        /// <returns>double - Horizontal scale per div</returns>
        public double GetHorizondalScalePerDiv()
        {
            double dHorzonatalScale = 0;
            string strResponse = "";
            try
            {
                // Returns 0 when the reply cannot be parsed.
                WriteCmd("TIMEBASE:SCALE?");
                ReadCmd(ref strResponse);
                double.TryParse(strResponse, out dHorzonatalScale);
            }
            catch (Exception ex)
            {
                dHorzonatalScale = 0;
            }
            return dHorzonatalScale;
        }

        /// <summary>
        /// Delegates with a factor of 1.3 to the overload below, whose body is empty, so no command
        /// is sent.
        /// </summary>
        public void AutoScaleFast(string[] channels)
        {
            AutoScaleFast(channels,1.3);
        }

        /// <summary>
        /// Returns the non-numeric fields of MEAS:RESULTS? joined with commas. For a reply of
        /// TJ,5,4,6,5.1,0.2,100 the result is TJ.
        /// </summary>
        public string GetAvailableMeasurements()
        {
            string strResult = "";
            string strReply = Query(":MEAS:RESULTS?");
            // The comma is the only separator, so names with commas inside them would be split
            // apart.
            string[] strBuf = strReply.Split(new char[] {','});
            int foundCount = -1;
            bool bFound = false;
            for (int iConuter = 0; iConuter < strBuf.Length; iConuter++)
            {
                foundCount++;
                double dd = 0;
                try
                {
                    // A field that fails double.Parse is kept as a name. Values with surrounding
                    // whitespace still parse and are dropped.
                    dd = double.Parse(strBuf[iConuter]);
                }
                catch (Exception e)
                {
                    if (strResult == "")
                    {
                        strResult =strBuf[iConuter];
                    }
                    else
                    {
                        strResult += "," + strBuf[iConuter];
                    }
                }
            }
            return strResult;
        }
        /// <summary>
        /// Get the measurement
        /// </summary>
        /// <param name="strMeasType"></param>
        /// <returns></returns>
        public double GetMeasurement(string strMeasType)
        {
            string result = "";
            FWDebug.Print("MeasType=" + strMeasType + "\n");
            // Maps the caller's name to the label matched in the results list, so ISI becomes DDJ.
            // Other listed names map to their upper-case form, for example rj gives RJ. Unlisted
            // names are passed on in their original case.
            switch (strMeasType.ToUpper())
            {
                case "ISI":                    
                    result = "DDJ";
                    break;
                case "RJ":
                    result = "RJ";
                    break;
                case "RJRMS":
                    result = "RJRMS";
                    break;
                case "PJ":
                    result = "PJ";
                    break;
                case "TJ":
                    result = "TJ";
                    break;
                case "BUJ":
                    result = "BUJ";
                    break;
                default:
                    break;
            }
            FWDebug.Print("MeasType=" + strMeasType + "," + result + "\n");
            // The mapped name from the switch above is passed on to the lookup, or the caller's
            // original string when the type is not mapped, with the mean statistic.
            return GetMeasurementByStats(result == "" ? strMeasType : result, "MEAN");
            
        }

        /// <summary>
        /// Get the measurement
        /// </summary>
        /// <param name="strMeasType"></param>
        /// <param name="strStatsType">Mean/Min/Max/StdDev/Count/Current</param>
        /// <returns></returns>
        public double GetMeasurementByStats(string strMeasType,string strStatsType)
        {
            // Finds the first field that contains strMeasType once upper-cased and stripped of
            // spaces. It then reads the statistic at a fixed offset after that field. Nothing is
            // caught here: a reply that is too short throws IndexOutOfRangeException and a
            // non-numeric field throws FormatException.
            string strReply = Query(":MEAS:RESULTS?");
            string[] strBuf = strReply.Split(new char[] {','});
            int foundCount = -1;
            bool bFound = false;
            foreach (string str in strBuf)
            {
                foundCount++;
                // Only the field is upper-cased, so a lower-case strMeasType does not match a
                // field.
                if (str.ToUpper().Replace(" ", "").IndexOf(strMeasType) != -1)
                {
                    bFound = true;
                    break;
                }
            }
            // With no match, the offsets are counted from the first field, so the value returned
            // belongs to whatever measurement comes first.
            if (!bFound)
            {
                foundCount = 0;
            }
            int index = 1;
            // The offsets after the name field are current 1, min 2, max 3, mean 4, standard
            // deviation 5 and count 6. For TJ,5,4,6,5.1,0.2,100, MEAN gives 5.1. Unknown statistic
            // names fall back to current.
            switch (strStatsType.ToUpper())
            {
                case "MEAN":
                    index = 4;
                    break;
                case "MAX":
                    index = 3;
                    break;
                case "MIN":
                    index = 2;
                    break;
                case "STDDEV":
                    index = 5;
                    break;
                case "COUNT":
                    index = 6;
                    break;
                case "CURRENT":
                    index = 1;
                    break;
                default:
                    index = 1;
                    break;
            }
            // Any value above 9e35 is reported as 9e37, so callers can test one fixed number for
            // the overflow case.
            if (double.Parse(strBuf[foundCount + index]) > 9e35)
            {
                //Overflow condition
                return 9e37;
            }
            return double.Parse(strBuf[foundCount + index]);
        }
        /// <summary>
        /// Set the trigger slope along with trigger level
        /// </summary>
        /// <param name="dTriggeLevel"></param>
        /// <param name="trgSlope"></param>
        public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope trgSlope)
        {
            // Both slopes is the default; RISE selects POSitive and FALL selects NEGative.
            string strSlope = "EITHER";

            if (trgSlope == TriggerSlope.RISE) strSlope = "POSitive";
            if (trgSlope == TriggerSlope.FALL) strSlope = "NEGative";
            WriteCmd("TRIGGER:SOURCE CHAN" + iChannel.ToString() );
            WriteCmd("TRIGGER:EDGE:SLOPE " + strSlope);
            // The level command carries the channel number in its header, for example
            // TRIGGER:LEVEL2 0.5. The method returns true whatever the writes returned.
            WriteCmd("TRIGGER:LEVEL" + iChannel.ToString() + " " + dTriggeLevel.ToString());
            return true;
        }
        /// <summary>
        /// Set only the trigger Level.
        /// </summary>
        /// <param name="dTriggeLevel"></param>
        public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
        {
            

            // Sets source and level only, leaving the slope as it was.
            WriteCmd("TRIGGER:SOURCE CHAN" + iChannel.ToString());
            WriteCmd("TRIGGER:LEVEL" + iChannel.ToString() + " " + dTriggeLevel.ToString());
            return true;
        }

         /// <summary>
         /// Names containing CH are reduced to their last character, so CH3 and CHAN3 both give 3.
         /// Other text must be a whole integer, or int.Parse throws FormatException, which is not
         /// caught.
         /// </summary>
         public void SetVerticalScalePerDiv(string channel, double verScale)
         {
             // The CH test already covers CHAN, so any name containing CH takes the last-character
             // path.
             if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
             {
                 // Only one digit is read, so channel names ending in a multi-digit number keep
                 // just the last digit.
                 WriteCmd("CHANNEL" + int.Parse(channel.Substring(channel.Length - 1)).ToString() + ":SCALE " + verScale.ToString());
             }
             else
             {
                 // Parsing and reformatting turns input such as 02 into 2 before sending.
                 WriteCmd("CHANNEL" + int.Parse(channel).ToString() + ":SCALE " + verScale.ToString());
             }
         }
         /// <summary>
         /// Get vertical scale per division
         /// </summary>
         /// <param name="channel"></param>
         /// <returns></returns>
         public double GetVerticalScalePerDiv(string channel)
         {
             // Same channel-name handling as SetVerticalScalePerDiv(string).
             if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
             {
                 WriteCmd("CHANNEL" + int.Parse(channel.Substring(channel.Length - 1)).ToString() + ":SCALE?");
             }
             else
             {
                 WriteCmd("CHANNEL" + int.Parse(channel).ToString() + ":SCALE?");
             }
             string ret_string = "";
             ReadCmd(ref ret_string);
             ret_string.Replace('\n', ' ');

             double dret;
             // TryParse accepts the trailing newline as whitespace. An unreadable reply yields
             // 1.0, not 0.
             if (double.TryParse(ret_string, out dret))
                 return dret;
             return 1.0;
         }

         /// <summary>
         /// Set the channel offset.
         /// </summary>
         /// <param name="channel"></param>
         /// <param name="dOffset"></param>
         public void SetOffset(string channel, double dOffset)
         {
             // Same channel-name handling as the other string overloads. Unlike SetOffset(int), it
             // does not reset the vertical position first.
             if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
             {
                 WriteCmd("CHANNEL" + int.Parse(channel.Substring(channel.Length - 1)).ToString() + ":OFFSET " + dOffset.ToString());
             }
             else
             {
                 WriteCmd("CHANNEL" + int.Parse(channel).ToString() + ":OFFSET " + dOffset.ToString());
             }
         }
         /// <summary>
         /// Get channel offset.
         /// </summary>
         /// <param name="channel"></param>
         /// <returns></returns>
         public double GetOffset(string channel)
         {
             if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
             {
                 WriteCmd("CHANNEL" + int.Parse(channel.Substring(channel.Length - 1)).ToString() + ":OFFSET?");
             }
             else
             {
                 WriteCmd("CHANNEL" + int.Parse(channel).ToString() + ":OFFSET?");
             }
             string ret_string = "";
             ReadCmd(ref ret_string);
             ret_string.Replace('\n', ' ');

             double dret;
             // An unreadable reply yields 0.0.
             if (double.TryParse(ret_string, out dret))
                 return dret;
             return 0.0;
         }

         /// <summary>
         /// Always true.
         /// </summary>
         public override bool IsScreenshotSupported()
         {
             return true;
         }

         /// <summary>
         /// Same as SaveChannel, including its .bin naming and its out path.
         /// </summary>
         public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
         {
             return SaveChannel(wfmSource, absLocation,out savedFileAbsLocation);
         }

         /// <summary>
         /// Empty body; no command is sent.
         /// </summary>
         public void AutoScaleFast(string[] strings, double dFactor)
         {

         }

         /// <summary>
         /// Empty body; no command is sent.
         /// </summary>
         public void AutoScale(string[] channel)
         {

         }

         /// <summary>
         /// Has the instrument render its screen to a PNG on its own drive and reads the file back
         /// as binary. The bytes are then written to a local path. An empty read returns an empty
         /// string; other failures are only logged, and the computed path is still returned.
         /// </summary>
         public override string CaptureScreenshot(string strFileName)
         {
             string strFilePath = "";
             strFilePath = strFileName;             
             try
             {
                 // Keeps the display updating under remote control, so the hardcopy shows current
                 // traces. It then sends hardcopy output to mass memory as a non-inverted PNG.
                 WriteCmd("SYST:DISP:UPD ON");
                 WriteCmd("HCOP:DEST 'MMEM'");
                 WriteCmd("HCOP:DEV1:LANG PNG");
                 WriteCmd("HCOP:DEV1:INVerse OFF");
                 // Waits for the preceding settings to be applied before the file name and the
                 // capture are sent.
                 Query("*OPC?");
                 WriteCmd("MMEM:NAME \"C:\\Temp\\ScreenShot.png\"");
                 System.Threading.Thread.Sleep(2000);
                 // The capture and *OPC? go in one command line, so the reply arrives only once
                 // the image file is written.
                 string strResponse = Query("HCOP:IMMediate; *OPC?");
                 FWDebug.Print("Image Data Captured\n");
                 WriteCmd("MMEM:DATA? \"C:\\Temp\\ScreenShot.png\"");
                 // Termination is turned off so newline bytes inside the PNG data do not end the
                 // binary read early.
                 m_VisaObject.SetTerminationEnabled(false);
                 m_VisaObject.SetTimeOut(1000);
                 m_VisaObject.WriteString("MMEM:DATA? \"C:\\Temp\\ScreenShot.png\"");
                 List<byte> result = m_VisaObject.ReadBinary();
                 // Switches to a 2000 timeout once the binary read is done.
                 m_VisaObject.SetTimeOut(2000);
                 if (result == null)
                 {
                     return "";
                 }

                 if (result.Count == 0)
                 {
                     return "";
                 }

                 FWDebug.Print("Creating Image File.\n");
                 // A name without a drive colon or path separator is treated as a bare file name
                 // and placed under the report path's Image folder.
                 if (strFileName.
                     Contains(":")
                     || strFileName.Contains("/")
                     || strFileName.Contains(@"\"))
                 {
                 }
                 else
                 {
                     strFilePath = FWAppObj.GetAppReportPath() + @"\Image\" + strFileName;
                 }
                 // .png is appended unless the name already ends with it.
                 if (!strFilePath.EndsWith(".png"))
                 {
                     strFilePath += ".png";
                 }
                 FWDebug.Print("File path " + strFilePath + "\n");
                 if (!Directory.Exists(Path.GetDirectoryName(strFilePath)))
                 {
                     Directory.CreateDirectory(Path.GetDirectoryName(strFilePath));
                 }
                 // Create mode overwrites any existing file of the same name.
                 FileStream stream = new FileStream(strFilePath, FileMode.Create);

                 BinaryWriter writer = new BinaryWriter(stream);
                 writer.Write(result.ToArray());
                 writer.Close();
                 stream.Close();
             }
             catch (Exception ex)
             {
                 FWDebug.Print("Error: Screenshot cannot be captured.\n" + ex.Message);
             }
             return strFilePath;
         }

         /// <summary>
         /// Function to set the caputre duration based on data rate and sampleRate. Auto set the sample rate if not given
         /// </summary>
         public void SetAutoHorizondalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate)
         {
             // All channels are switched off during setup and switched on again at the end. Note
             // the branch below: false applies dSampleRate, true applies 5 * dataRate. The record
             // length is always computed from 5 * dataRate, either way.
             SwitchOffAllChannel();
             double sampleRate = dataRate * 5;              // Sample Rate = 5 * datarate
             if (IsSetSampleRate == false)
             {
                 //Set the sample rate
                 SetSampleRate(dSampleRate);
             }
             else
             {
                 SetSampleRate(sampleRate);
             }         
             // With duration 1e-6 and dataRate 1e9, sampleRate is 5e9 and recLength is 5000. The
             // scale set next is 1e-7 per division.
             long recLength = (long)(duration * sampleRate);     // Record Length = sampleRate * Duration
             FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting Sample Rate..";

             double dHscale = duration / 10;                     // 10 horizontal divisions
             SetHorizontalScalePerDiv(dHscale);
             FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting record length..";

             //set record lenght at last as external mult factor may change
             SetRecordLength(recLength);
             SwitchOnAllChannel();
         }
         /// <summary>
         /// Same sequence and arithmetic as SetAutoHorizondalScale, including the meaning of
         /// IsSetSampleRate and the record length derived from 5 * dataRate.
         /// </summary>
         public void SetAutoHorizontalScale(double duration, double dataRate, bool IsSetSampleRate, double dSampleRate)
         {
             SwitchOffAllChannel();
             // The record length is written after the sample rate and the horizontal scale, so it
             // is the last setting applied.
             double sampleRate = dataRate * 5;              // Sample Rate = 5 * datarate
             if (IsSetSampleRate == false)
             {
                 //Set the sample rate
                 SetSampleRate(dSampleRate);
             }
             else
             {
                 SetSampleRate(sampleRate);
             }         
             long recLength = (long)(duration * sampleRate);     // Record Length = sampleRate * Duration
             FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting Sample Rate..";

             double dHscale = duration / 10;                     // 10 horizontal divisions
             SetHorizontalScalePerDiv(dHscale);
             FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting record length..";

             //set record lenght at last as external mult factor may change
             SetRecordLength(recLength);
             SwitchOnAllChannel();
         }


         /// <summary>
         /// Function to set the Vertical Scale to the scope
         /// <!-- This method is designed for whenever the peak to peak value is 0, we can use this method to set the vertical scale -->
         /// </summary>
         public void SetAutoVerticalScale(string channel)
         {
             // Measures the signal's extremes on one channel, with only that channel switched on
             // and a 10000-point record. It then sets the vertical scale and restores the previous
             // record length and sample rate.
             FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting Vertical Scale..";

             // Both values are read before anything changes and restored below only when positive,
             // so a failed read leaves the new values in place.
             long dOldRecLength = this.GetRecordLength();
             double sRate = this.GetSampleRate();
             this.SwitchOffAllChannel();
             this.SwitchOn(channel);
             this.SetRecordLength(10000);

             // The channel text goes unchanged into the MEAS queries and into SwitchOn.
             // double.Parse throws on a non-numeric reply, which is not caught here.
             double dMax = double.Parse(Query("MEAS:VMAX? " + channel));
             double dMin = double.Parse(Query("MEAS:VMIN? " + channel));
             // Spreads 1.4 times the peak-to-peak span over 10 divisions. A max of 1.0 and a min
             // of -1.0 give 2.0 * 1.4 / 10 = 0.28 per division.
             double dScale = ((dMax - dMin) *1.4)/ 10; 
             this.SetVerticalScalePerDiv(channel, dScale);
             
             if (dOldRecLength > 0) this.SetRecordLength(dOldRecLength);
             if (sRate > 0) this.SetSampleRate(sRate);
         }
         /// <summary>
         /// Function to move Cursor Mark to the center in the scope
         /// </summary>
         public void SetAllCursorsMnemonicPositionToCenter()
         {
             // Channels are switched on first so each offset write applies to an active channel.
             SwitchOnAllChannel();
             for (int i = 1; i <= 4; i++)
             {
                 // SetOffset(int) also writes position 0, so each channel ends centred with zero
                 // offset. The 100 ms pause separates the four channels' writes.
                 SetOffset(i, 0);
                 System.Threading.Thread.Sleep(100);
             }
         }
        /// <summary>
        /// Uses RecallSetup's path handling: doubled backslashes and a .dfl suffix added to
        /// filePath. The result is not returned.
        /// </summary>
        public void RecallScopeSetup(string filePath)
        {
            RecallSetup(filePath);
        }

        /// <summary>
        /// Function to Auto Set to the scope
        /// </summary>
        public void ScopeAutoSet()
        {
            // Same as AutoSet(): one instrument-wide autoscale command.
            AutoSet();
        }

        /// <summary>
        /// Empty body; no trigger command is sent.
        /// </summary>
        public void EdgeTrigger()
        {
        }


        /// <summary>
        /// Empty body; probe settings are left untouched.
        /// </summary>
        public void SetProbeSetting(string channel)
        {
        } 

        /// <summary>
        /// Always returns an empty string and saves nothing.
        /// </summary>
        public string SaveWaveformToLocal(string channel, string strFile)
        {
            return "";
        }
    }
}
