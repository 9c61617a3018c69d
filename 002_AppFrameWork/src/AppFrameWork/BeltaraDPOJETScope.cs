/*
 * Drives an oscilloscope through the VISA session held by the Equipment base class, by building
 * text commands that go out through WriteCmd and come back through Query or ReadCmd. Acquisition
 * control, channel scaling, trigger setup and measurement readback are built on those calls, and
 * the autoscale routines chain them: acquire, read temporary maximum and minimum measurements,
 * derive a scale and offset, then restore the saved settings. Readings at or above 9.9E+35 count
 * as not yet valid, so the readers poll until a smaller value appears or their retries run out.
 * Binary transfers briefly drop the driver timeout and turn off read termination, then set the
 * timeout back to Timeout. SetResourceName and Connect must run before any command is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using AppFrameWork;
using AppFrameWork.DebugConsole;


namespace AppFrameWork
{
    /// <summary>
    /// Class Name        : BeltaraDPOJETScope
    /// Class Type        : Equipment Class
    /// Use               : Describes the configuration and behavior of the
    ///                   : Oscilloscope.
    /// </summary>

    public class BeltaraDPOJETScope : AppFrameWork.TestEquipmentObj.Equipment, IOscilloscope, IGenericIO
    {
        /// <summary>
        /// Holds the text of the most recent GetDataRate failure and is returned by GetErrorString;
        /// nothing here clears it, so a success leaves the older message in place.
        /// </summary>
        private string m_ErrorString = "";     	    //holds error messages
        // The VISA session and its connected flag are Equipment's.
        private BRIVATRAVisaIO DriverHandler { get { return m_VisaObject; } }
        /// <summary>
        /// Connect writes this flag and IsConnected reads it; the storage itself belongs to the
        /// base class.
        /// </summary>
        private bool flagConnected { get { return m_IsConnected; } set { m_IsConnected = value; } }

        #region Constructor

        /// <summary>
        /// Constructor -- initializes the object with the default timeout
        /// </summary>
        public BeltaraDPOJETScope()
        {
            // The save and autoset loops poll once a second up to Timeout / 1000 times, so 80000
            // gives 80 polls; the same value is put back on the driver after each short-timeout
            // binary read.
            Timeout = 80000;
        }

        #endregion

        #region Local Functions
        public void SetBandwidth(double dBandwidth)
        {
            // Sends one command per channel, 1 to 4, all with the same bandwidth value.
            for (int i = 1; i <= 4; i++)
                this.WriteCmd("CH" + i + ":BANDWIDTH " + dBandwidth);
        }
        #endregion

        #region Equipment

        /// <summary>
        /// Returns Equipment Type Name.
        /// </summary>
        /// <returns>string</returns>
        public override string GetEquipmentTypeName()
        {
            return "BeltaraDPOJETScope";
        }

        /// <summary>
        /// Returns Equipment Connection Status
        /// </summary>

        public bool IsConnected
        {
            get { return flagConnected; }
        }

        
        /// <summary>
        /// hint to be displayed when the user right clicks on the connection string and select help
        /// </summary>
        /// <returns></returns>
        public override string GetEquipmentConnectionHint()
        {
              string strHint = "Key in address in following format:\n"
                     + "<IPAddress>\n"
                     + "Eg: 192.168.0.1\n"
                     + "or\n"
                     + "<VISA Address>\n"
                     + "Eg:GPIB8::1::INSTR\n";

            return strHint;
        }

        public override string GetSavedFilePath()
        {
            // The special "Dual ATI" setup value takes precedence over any stored default path.
            // Otherwise an empty default yields a folder named after the application, and a
            // non-empty default is returned as it is. SaveSetup and RecallSetup build file names
            // from this result.
            if (GetEquipmentProperty("BeltaraScopeSetup") == "Dual ATI")
            {
                return "C:\\BeltaraApplications\\DPOJET\\Setups\\ATI Setups\\" + FWAppObj.GetAppName() + "\\";
            }
            else if( m_strDefaultSavePath == "")
            {
                return "C:\\BeltaraApplications\\DPOJET\\Setups\\" + FWAppObj.GetAppName() + "\\";
            }
            else
                return m_strDefaultSavePath;
			
        }
        /// <summary>
        /// Returns Error String
        /// </summary>
        /// <returns>string</returns>
        public string GetErrorString()
        {
            return m_ErrorString;
        }

        /// <summary>
        /// Returns the Oscilloscope Name
        /// </summary>
        /// <returns>string</returns>

        public IOscilloscopeHelper Helper
        {
            // No helper objects exist for this scope: both properties return null and ignore
            // assignments.
            get { return null; }
            set { }
        }

        public IOscilloscopeTriggerHelper TriggerHelper
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Returns the serial number, the third field of the *IDN? reply ("" when it cannot be read)
        /// </summary>
        /// <returns>string</returns>
        public string GetSerialNumber()
        {
            // Takes the third comma-separated field of the identification reply, for example
            // "A,B,C123,D" gives "C123"; when GetName returns "" the split yields one field and
            // the result is "".
            string[] fields = GetName().Split(',');
            return fields.Length > 2 ? fields[2].Trim() : "";
        }

        /// <summary>
        /// Selects the channel whose waveform is transferred
        /// </summary>
        /// <returns>bool</returns>
        public bool SetWavefrom(string channel)
        {
            // A bare number becomes a channel name, "2" giving "CH2"; names starting with CH, MATH
            // or REF are matched case-insensitively but kept exactly as passed.
            string strSource = channel.ToUpper().StartsWith("CH") || channel.ToUpper().StartsWith("MATH") || channel.ToUpper().StartsWith("REF") ? channel : "CH" + channel;
            return WriteCmd("DATA:SOURCE " + strSource);
        }

        /// <summary>
        /// Sets the capture duration from the data rate: sample rate 5 × data rate (or dSampleRate
        /// when IsSetSampleRate), record length duration × that sample rate, 10 horizontal divisions.
        /// </summary>
        public void SetAutoHorizontalScale(double duration, double signalDataRate, bool IsSetSampleRate, double dSampleRate)
        {
            // All four channels are off while the rate and record length change, and all four are
            // switched on again afterwards, whatever their earlier state.
            SwitchOffAllChannel();
            double dSampleRateSetup = signalDataRate * 5;
            if (IsSetSampleRate)
            {
                dSampleRateSetup = dSampleRate;
                SetSampleRate(dSampleRateSetup);
            }
            else
            {
                SetSampleRate(dSampleRateSetup);
            }
            // Example: a 1e-6 s duration at a 10e9 data rate gives a 50e9 sample rate and a record
            // length of 50000; the cast truncates any fraction.
            long lrl = (long)(duration * dSampleRateSetup);
            FWAppObj.FWHost.StatusMessage = "Auto Scale in Process. Setting record length..";
            SetRecordLength(lrl);
            SwitchOnAllChannel();
        }

        /// <summary>
        /// Any failure while sending the query or reading the reply yields "" instead of an
        /// exception, and GetSerialNumber relies on that.
        /// </summary>
        public string GetName()
        {
            string strInstrumentId = "";
            
                try
                {
                    WriteCmd("*idn?");
                    ReadCmd(ref strInstrumentId);
                }
                catch (Exception)
                {
                    strInstrumentId = "";
                }
           
            return strInstrumentId;
        }

        /// <summary>
        /// Returns Equipment Vendor
        /// </summary>
        /// <returns>string</returns>
        public override string GetVendorName()
        {
            return "Tektronix";
        }

        /// <summary>
        /// Sets Resource Name
        /// </summary>
        /// <param name="strEquipmentAddress"></param>
        public override void SetResourceName(string strEquipmentAddress)
        {
            // IPAddress.Parse succeeds only for text that forms an address, so a VISA string such
            // as a GPIB resource fails the parse and is kept as it is.
            bool isIP = false;
            try
            {
                System.Net.IPAddress ipobj = System.Net.IPAddress.Parse(strEquipmentAddress);
                isIP = true;
            }
            catch (Exception)
            {

            }
            // Only an address gets the TCPIP prefix and INSTR suffix added; Connect later opens
            // whatever ResourceName ends up holding.
            if (isIP)
            {
                ResourceName = @"TCPIP::" + strEquipmentAddress + "::INSTR";
            }
            else
            {
                ResourceName = strEquipmentAddress;
            }
        }

        /// <summary>
        /// Connects Equipment
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            FWAppObj.FWHost.StatusMessage = "Connecting the oscilloscope with the resource name " + m_ResourceName;
            try
            {
                // The session is opened here only when base.Connect() returns false; when it
                // returns true, the method returns whatever flag value is already held.
                if (!base.Connect())
                {

                    // Opens without a lock and with a 20000 open timeout; success needs a zero
                    // return code and a non-zero session handle.
                    int iReturn = DriverHandler.Open(m_ResourceName, AccessMode.NO_LOCK, 20000);
                    if (iReturn == 0)
                    {
                        if (DriverHandler.VI != 0)
                        {
                            FWAppObj.FWHost.StatusMessage = "Connected the oscilloscope with the resource name " + m_ResourceName;
                            flagConnected = true;
                        }
                        else
                        {
                            FWAppObj.FWHost.StatusMessage = "Error -- Could not connect the oscilloscope with the resource name " + m_ResourceName;
                            // After the error message is posted, a 2 s pause follows before the
                            // flag is cleared.
                            System.Threading.Thread.Sleep(2000);
                            flagConnected = false;
                        }
                    }
                    else
                        flagConnected = false;


                }

                return flagConnected;
                
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Disconnects Equipment
        /// </summary>
        /// <returns>bool</returns>
        public bool Disconnect()
        {
            // The base result is ignored, so this always reports true.
            base.Disconnect();
            return true;
        }
		
        /// <summary>
        /// Runs the Oscilloscope and acquires waveform(s)
        /// </summary>
        /// <returns>bool</returns>
        public bool Run()
        {

            // Starts free-running acquisition; analysis is started only when measurement 1 has a
            // name.
            WriteCmd("ACQUIRE:STOPAFTER RUNSTOP");
            WriteCmd("ACQUIRE:STATE 1");
            // An empty name comes back as a pair of quotes and a newline; removing that exact text
            // leaves "", so any other reply means an analysis measurement is defined. Stop, Clear,
            // AcquireWaveform and RunSingle use the same test.
            string strMeasName = Query("DPOJET:MEAS1:NAME?");
            if (strMeasName.Replace("\"\"\n", "") != "")
            {
                WriteCmd("DPOJET:STATE RUN");

            }

            Wait();
            return true;
        }
		
        /// <summary>
        /// Stops the Oscilloscope
        /// </summary>
        /// <returns>bool</returns>
        public bool Stop()
        {
            // Analysis is stopped before acquisition so the two are halted in that order.
            string strMeasName = Query("DPOJET:MEAS1:NAME?");
            if (strMeasName.Replace("\"\"\n", "") != "")
            {
                WriteCmd("DPOJET:STATE STOP");

            }
            // The state query blocks until the instrument answers, so the stop has been processed
            // before this returns; the reply is not used.
            WriteCmd("ACQUIRE:STATE OFF");
            Query("ACQUIRE:STATE?");
            return true;
        }

        /// <summary>
        /// Returns whether the given channel is displayed
        /// </summary>
        /// <returns>bool</returns>
        public bool GetChannelDisplay(string channel)
        {
            // The channel is passed without a CH prefix; a reply containing "1" or "ON" anywhere
            // counts as displayed.
            string strValue = Query("Select:CH" + channel + "?").ToUpper();

            if (strValue.Contains("1"))
                return true;
            else if (strValue.Contains("ON"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Clears Oscilloscope
        /// </summary>
        /// <returns>bool</returns>
        public bool Clear()
        {

            // Clears analysis results first, then the acquisition and the measurement statistics,
            // and ends with a blocking state query plus 200 ms.
            string strMeasName = Query("DPOJET:MEAS1:NAME?");
            if (strMeasName.Replace("\"\"\n", "") != "")
            {
                WriteCmd("DPOJET:STATE CLEAR");

            }
            // CLEAR and the statistics reset run whether or not an analysis measurement exists.
            WriteCmd("CLEAR");
            WriteCmd("MEASUrement:STATIstics:COUNt RESET");
            Query("ACQUIRE:STATE?");
            Thread.Sleep(200);
            return true;
        }

        /// <summary>
        /// Runs iNoAcquisition single-sequence captures in a row; zero or a negative count performs
        /// only the setup steps.
        /// </summary>
        public bool AcquireWaveform(int iNoAcquisition)
        {
            // The measurement name is read once, before the loop, and that one answer decides the
            // capture path for every acquisition.
            string strMeasName = Query("DPOJET:MEAS1:NAME?");
            Thread.Sleep(200);
            WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
            Thread.Sleep(1000);
            WriteCmd("DPOJET:STATE CLEAR");
            Thread.Sleep(1000);
            // Together with the pauses above, the setup waits 6.2 s before the first capture
            // starts.
            Thread.Sleep(4000);
            // Each pass either runs single analysis or one plain acquisition, then waits for the
            // acquisition state to report stopped.
            for (int iAcquisition = 0; iAcquisition < iNoAcquisition; iAcquisition++)
            {
                if (strMeasName.Replace("\"\"\n", "") != "")
                {
                    WriteCmd("DPOJET:STATE SINGLE");
                    Thread.Sleep(500);
                    Wait();
                }
                else
                {
                    Thread.Sleep(200);
                    WriteCmd("ACQUIRE:STATE 1");
                    Wait();
                    Thread.Sleep(200);
                }
                // Polls the state up to 50 times at 500 ms, about 25 s; a reply containing "0"
                // ends the wait, and a timeout still moves on to the next capture.
                for (int j = 0; j < 50; j++)
                {
                    bool bAcquisitionComplete = Query("ACQUIRE:STATE?").Contains("0");

                    if (bAcquisitionComplete)
                    {
                        Thread.Sleep(500);
                        break;
                    }
                    else
                        Thread.Sleep(500);
                }
            }

            // The result is true even if some capture never reported a stopped state.
            return true;
        }

        /// <summary>
        /// Unlike RunSingle, this returns as soon as the acquisition is started, so the caller must
        /// do its own waiting or polling.
        /// </summary>
        public virtual bool RunSingleWithoutWait()
        {
            FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition is started..";
            Thread.Sleep(500);
            WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
            Thread.Sleep(500);
            WriteCmd("ACQUIRE:STATE 1");
            return true;
        }

        /// <summary>
        /// Runs a single acquisition and stops the aquisition
        /// </summary>
        /// <returns>bool</returns>

        public bool RunSingle()
        {
            // Captures one sequence, then either recalculates existing analysis results on it or
            // runs single analysis, depending on whether measurement 1 has a name.
            string strMeasName = Query("DPOJET:MEAS1:NAME?");
            Thread.Sleep(200);
            WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
            Wait();
            Thread.Sleep(200);
            // The "Dual ATI" setup adds 500 ms pauses before acquisition and before single
            // analysis.
            if (GetEquipmentProperty("BeltaraScopeSetup") == "Dual ATI")
            {
                Thread.Sleep(500);
            }
            WriteCmd("ACQUIRE:STATE 1");
            Wait();
            Thread.Sleep(200);
            // With analysis defined, results are cleared and recalculated with 6 s of fixed waits;
            // otherwise single analysis is issued.
            if (strMeasName.Replace("\"\"\n", "") != "")
            {
                Thread.Sleep(1000);
                WriteCmd("DPOJET:STATE CLEAR");
                Thread.Sleep(1000);
                WriteCmd("DPOJET:STATE RECALC");
                Thread.Sleep(4000);
            }
            else
            {
                // Reached when measurement 1 has no name, yet the single-analysis command is still
                // sent.
                if (GetEquipmentProperty("BeltaraScopeSetup") == "Dual ATI")
                {
                    Thread.Sleep(500);
                }
                WriteCmd("DPOJET:STATE SINGLE");
                Thread.Sleep(500);
                Wait();
            }

            return true;
        }

        /// <summary>
        /// Sets the record length of the acquisition
        /// </summary>
        public bool SetRecordLength(long recLength)
        {
            // The command is sent twice and only the second send's result is returned.
            WriteCmd("HORizontal:MODE:RECOrdlength " + recLength);
            return WriteCmd("HORizontal:MODE:RECOrdlength " + recLength);
        }
        /// <summary>
        /// Returns the record length of the acquisition
        /// </summary>
        public long GetRecordLength()
        {
            // An unparsable reply returns 0; SetAutoVerticalScale treats 0 as nothing to restore.
            string strRecLength = Query("HORizontal:MODE:RECOrdlength?");
            long lrecLength = 0;

            long.TryParse(strRecLength, out lrecLength);
            return lrecLength;
        }
        /// <summary>
        /// Sets the trigger position of the acquisition.
        /// </summary>
        public virtual bool SetTriggerPosition(double triggerPos)
        {
            // The position is passed through with no range check.
            return WriteCmd("HORizontal:POSition " + triggerPos);
        }

        /// <summary>
        /// Returns the trigger position of the acquisition
        /// </summary>
        public double GetTriggerPosition()
        {
            // Returns 0 when the reply does not parse as a number.
            string strTriggerPos = Query("HORizontal:POSition?");
            double dTriggerPos = 0;
            double.TryParse(strTriggerPos, out dTriggerPos);
            return dTriggerPos;
        }

        /// <summary>
        /// Writes command to the Oscilloscope.
        /// </summary>
        /// <exception cref="AppFrameworkException">
        /// This method throws an exception when there is an error sending the command
        /// </exception>
        public bool WriteCmd(string command)
        {
            // Every send error comes back as an AppFrameworkException whose message carries the
            // original error text.
            try
            {
                return base.WriteCmd(command);
            }
            catch (Exception ex)
            {
                
                throw new AppFrameworkException("WriteCmd Command Error: " + ex.Message);
            }
        }
        public override string Query(string query)
        {

            string strReturn = base.Query(query);
            // The replacement "9e36" parses above the 9.9E+35 threshold the polling loops use, so
            // such a reply counts as not yet valid and not as a parse failure.
            if (strReturn.Contains("#INFE"))
                return "9e36";
            else
                return strReturn;
        }
        /// <summary>
        /// Reads a response from the oscilloscope after a command is sent
        /// </summary>
        /// <exception cref="AppFrameworkException">
        /// This method throws an exception when there is an error sending the command, or when there is an error 
        /// retrieving the response from the Oscilloscope.
        /// </exception>
        public bool ReadCmd(ref string response)
        {
            // No wrapping is done here, so read failures reach the caller as the base class raises
            // them.
            return base.ReadCmd(ref response);
        }

        /// <summary>
        /// returns the Vertical Scale per division.
        /// </summary>
        /// <param name="channelNo">Channel number on the scope in which
        /// to return the voltage setting.</param>
        /// <returns>double</returns>
        public double GetVerticalScalePerDiv(int channelNo)
        {
            // A non-numeric reply makes double.Parse throw.
            return double.Parse(Query("CH" + channelNo.ToString() + ":SCALE?"));
        }

        /// <summary>
        /// Sets the Vertical Scale per division.
        /// </summary>
        /// <param name="channelNo">Channel number on the scope on which
        /// to set the voltage setting.</param>
        /// <param name="vertScale">Vertical Scale in Volts</param>
        public void SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
            WriteCmd("CH" + channelNo.ToString() + ":SCALE " + vertScale.ToString());
        }

        /// <summary>
        /// Returns the Vertical center of the Screen.
        /// </summary>
        /// <param name="channelNo">Channel number on the scope in which
        /// to return the voltage setting.</param>
        /// <returns>double</returns>
        public double GetOffset(int channelNo)
        {
            // Unlike the scale commands, the offset commands carry a leading colon.
            return double.Parse(Query(":CH" + channelNo.ToString() + ":OFFSET?"));
        }

        /// <summary>
        /// Sets the Vertical center of the screen.
        /// </summary>
        /// <param name="channelNo">Channel number on the scope on which
        /// to set the voltage setting.</param>
        /// <param name="dOffset">Vertical Offset in Volts</param>
        public void SetOffset(int channelNo, double dOffset)
        {
            WriteCmd(":CH" + channelNo.ToString() + ":OFFSET " + dOffset.ToString());
        }

        public double GetOffset(string channel)
        {
            // Math channels have no volt offset here: the position in divisions is read and
            // multiplied by the volts per division. "FUNC3" is renamed "MATH3" first.
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                double dOffset = double.Parse(Query(channel + ":VERTical:POSition?"));

                double dVerticalScale = double.Parse(Query(channel + ":VERTical:SCAle?"));


                // Example: a position of 2 divisions at 0.1 per division returns 0.2.
                double dActualValue = dOffset * dVerticalScale;
                return dActualValue;
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                // Any name containing CH, such as "CHAN2" or "CH2", is reduced to its last
                // character, so only channels 1 to 9 can be reached this way; a bare number is
                // parsed whole.
                return GetOffset(int.Parse(channel.Substring(channel.Length - 1)));
            }
            else
            {
                return GetOffset(int.Parse(channel));
            }
        }

        public void SetOffset(string channel, double dOffset)
        {
            // Math channels are positioned in divisions, so the requested volts are divided by the
            // current scale, which must therefore be read first.
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                double dVerticalScale = double.Parse(Query(channel + ":VERTical:SCAle?"));


                // Example: 0.2 at 0.1 per division writes a position of 2 divisions; a zero scale
                // would divide by zero.
                double dActualValue = dOffset / dVerticalScale;
                WriteCmd(channel + ":VERTical:POSition " + dActualValue);
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                SetOffset(int.Parse(channel.Substring(channel.Length - 1)), dOffset);
            }
            else
            {
                SetOffset(int.Parse(channel), dOffset);
            }
        }

        public void SetVerticalScalePerDiv(string channel, double dScale)
        {
            // Math channels use the VERTical subcommand; physical channels go through the numeric
            // overload with their last character parsed as the number.
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                WriteCmd(channel + ":VERTical:SCAle " + dScale);
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                SetVerticalScalePerDiv(int.Parse(channel.Substring(channel.Length - 1)), dScale);
            }
            else
            {
                SetVerticalScalePerDiv(int.Parse(channel), dScale);
            }
        }

        public double GetVerticalScalePerDiv(string channel)
        {
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                if (channel.ToUpper().Contains("FUNC"))
                {
                    channel = "MATH" + channel.Substring(channel.Length - 1);
                }
                double dScale = double.Parse(Query(channel + ":VERTical:SCAle?"));
                return dScale;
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

        /// <summary>
        /// peforms auto setup on the scope, adjust vertical, 
        /// horizontal and trigger settings 
        /// </summary>
        public void AutoSet()
        {
            // Runs the full per-channel autoscale on channels 1 to 4 in turn, so every channel
            // gets a complete acquire-and-measure cycle.
            for (int i = 1; i <= 4; i++)
            {
                this.AutoSet(i.ToString());
            }
        }

        /// <summary>
        /// Waits until all pending commands are processed 
        /// </summary>
        public override bool Wait()
        {
            try
            {
                // The operation-complete query blocks until pending commands have finished, which
                // turns preceding writes into a synchronous step.
                Query("*OPC?");
                
                // A further 350 ms follows each completed query; Wait is called often, so these
                // delays add up in the autoscale routines.
                Thread.Sleep(350); 
            }
            catch (Exception ex)
            {
                
                throw new AppFrameworkException("Wait Command Error: " + ex.Message);
            }
            return true;
        }
        public double ReadMeasurement(string strQuery)
        {
            // Tries the query up to 150 times, each time checking for cancellation first; parse
            // errors are swallowed so that a busy reply is simply retried.
            int iCount = 0;
            for (int iAttempt = 0; iAttempt < 150; iAttempt++)
            {
                FWAppObj.SetCheckCancelPoint();
                try
                {
                    iCount++;
                    double dValue = 9.9E+37;
                    if (strQuery.Contains("INF"))
                    {

                    }
                    else
                        dValue = double.Parse(Query(strQuery));
                    // The first reading below 9.9E+35 is returned; a larger one costs an extra 100
                    // ms before the next try.
                    if (dValue < 9.9E+35)
                        return dValue;
                    else
                        Thread.Sleep(100);
                    
                }
                catch (Exception e)
                {

                }
                Thread.Sleep(100);

            }
            // iCount reaches 150 whenever the loop ends without a return, so running out of
            // attempts, after roughly 15 to 30 s, always ends here with an exception.
            if (iCount > 35)
                throw new AppFrameworkException("Error in reading result of " + strQuery);
            return 9.9E+37;
        }

        /// <summary>
        /// show all channels
        /// </summary>
        public void SwitchOnAllChannel()
        {
            // Passes plain digits, so SwitchOn takes its last branch and sends SELECT:CH1 through
            // SELECT:CH4.
            for (int i = 1; i <= 4; i++)
            {
                SwitchOn(i.ToString());
            }
        }

        /// <summary>
        /// hide all channels
        /// </summary>
        public void SwitchOffAllChannel()
        {
            // Passes plain digits, which SwitchOff appends after CH.
            for (int i = 1; i <= 4; i++)
            {
                this.SwitchOff(i.ToString());
            }
        }

        /// <summary>
        /// show the given channel
        /// </summary>
        /// <param name="channel">channel to show - 1 - 4</param>
        public void SwitchOn(string channel)
        {
            // Example: "FUNC2" or "math2" gives SELECT:MATH2 ON, "CHAN3" or "CH3" gives SELECT:CH3
            // ON, and "3" gives SELECT:CH3 ON.
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                WriteCmd("SELECT:MATH" + channel.Substring(channel.Length - 1) + " ON");
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                WriteCmd("SELECT:CH" + channel.Substring(channel.Length - 1) + " ON");
            }
            else
            {
                WriteCmd("SELECT:CH" + channel + " ON");
            }
        }

        /// <summary>
        /// hide the given channel
        /// </summary>
        /// <param name="channel">channel to hide - 1 - 4</param>
        public void SwitchOff(string channel)
        {
            // Names containing CHAN use their last character; anything else, such as the digits
            // passed by SwitchOffAllChannel, is appended after CH as given.
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                WriteCmd("SELECT:MATH" + channel.Substring(channel.Length - 1) + " OFF");
            }
            else if (channel.ToUpper().Contains("CHAN"))
            {
                WriteCmd("SELECT:CH" + channel.Substring(channel.Length - 1) + " OFF");
            }
            else
            {
                WriteCmd("SELECT:CH" + channel + " OFF");
            }
        }

        /// <summary>
        /// saves all channel's waveform to the given file
        /// </summary>
        /// <param name="absLocation">path of the .wfm file that is to be saved</param>
        /// <returns></returns>
        public bool SaveAllChannel(string absLocation)
        {
            // Returns false if any SaveChannel fails. Each channel is written to absLocation with
            // "_CH" and the channel number appended.
            bool rtn = true;

            // Every channel is attempted even after a failure. Example: a base of "run\cap"
            // produces "run\cap_CH1.wfm" through "run\cap_CH4.wfm".
            for (int i = 1; i <= 4; i++)
            {
                string strtempLocation;
                if (!SaveChannel(i.ToString(), absLocation + "_CH" + i, out strtempLocation))
                    rtn = false;
            }
            return rtn;
        }

        /// <summary>
        /// Saves the waveform of the given channel to the specified file.
        /// </summary>
        /// <param name="absLocation"></param>
        /// <returns></returns>
        public bool SaveChannel(string channel, string absLocation, out string savedFileAbsLocation)
        {
            // The same path is used to create a directory on this computer and as the save target
            // sent to the instrument.
            bool rtn = true;

            string strData = "";
            savedFileAbsLocation = "";
            try
            {

                try
                {
                    // ".wfm" is always appended, so passing a name that already ends in .wfm
                    // doubles the extension.
                    savedFileAbsLocation = absLocation + ".wfm";
                    absLocation = savedFileAbsLocation;
                    string dir = Path.GetDirectoryName(absLocation);


                    // A directory that cannot be created is only logged; the save command is still
                    // sent.
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch (Exception e1)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Could not create directory to save the file :: SaveChannel() ->", e1);
                }

                FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition complete, saving the  CH" + channel + " data to hard disk, please wait";

                // Start 0 and a stop far beyond any record length ask for the whole record in the
                // instrument's own file format.
                WriteCmd("SAVe:WAVEform:FILEFormat INTERNal");
                WriteCmd("DATa:STARt 0");
                WriteCmd("DATa:STOP 1E10");
                WriteCmd("SAVe:WAVEform CH" + channel.ToString() + ",\"" + savedFileAbsLocation + "\"");
                // Polls operation complete once a second until a reply contains "1", up to Timeout
                // / 1000 polls (80 by default); running out of polls or any exception returns
                // false.
                bool flagDone = false;
                int iCount = 0;
                while (!flagDone)
                {
                    WriteCmd("*OPC?");
                    ReadCmd(ref strData);
                    if (strData.Contains("1"))
                        flagDone = true;
                    System.Threading.Thread.Sleep(1000);
                    iCount++;
                    // Timeout is in milliseconds while each poll waits one second, which is why it
                    // is divided by 1000.
                    if (iCount >= (Timeout / 1000))
                    {
                        rtn = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                rtn = false;
            }
            return rtn;
        }

        /// <summary>
        /// saves the current oscilloscope settings to the give file
        /// </summary>
        /// <param name="absLocation"></param>
        /// <returns></returns>


        public bool SaveSetup(string absLocation)
        {
            // A name without any slash is taken as a bare setup name: "bench" becomes the
            // saved-file path plus "\bench.set".
            if (!absLocation.Contains("\\") && !absLocation.Contains("/"))
            {
                absLocation = GetSavedFilePath() + "\\" + absLocation + ".set";

            }
            // GetSavedFilePath ends with a backslash and another one is added above; this
            // collapses the double backslash to a single one.
            absLocation = absLocation.Replace(@"\\", @"\");


            string strDirectoryName = Path.GetDirectoryName(absLocation);

            // Creates the folder on the instrument's file system first, since the setup is stored
            // there and not on this computer.
            WriteCmd("FILESYSTEM:MKDIR \"" + strDirectoryName + "\"");
            Thread.Sleep(50);

            // The path is wrapped in single quotes and the command ends with a newline.
            WriteCmd("SAVe:SETUp '" + absLocation + "'" + "\n");
            Wait();
            return true;
             
        }

        /// <summary>
        /// recalls the settings from the given file on to the scope
        /// </summary>
        public bool RecallSetup(string absLocation)
        {
            if (!absLocation.Contains("\\") && !absLocation.Contains("/"))
            {
                absLocation = GetSavedFilePath() + "\\" + absLocation + ".set";

            }
            absLocation = absLocation.Replace(@"\\", @"\");

            // Bare names are resolved the same way as in SaveSetup, so a setup saved under a name
            // can be recalled by that name.
            WriteCmd("recall:setup '" + absLocation + "'");


            Thread.Sleep(1000);

            

            // For the "Dual ATI" setup, the driver timeout is raised, a further 10 s passes, and a
            // raw operation-complete exchange runs whose errors are only printed.
            if (GetEquipmentProperty("BeltaraScopeSetup") == "Dual ATI")
            {
                DriverHandler.SetTimeOut(80000);
                Thread.Sleep(10000);
                try
                {
                    DriverHandler.WriteString("*OPC?");
                    Thread.Sleep(1000);
                    string strRead = DriverHandler.ReadString();
                    FWDebug.PrintLine("Read string:" + strRead);
                }
                catch (Exception ex)
                {
                    FWDebug.PrintLine(ex.Message);
                }
            }
            // The operation-complete query followed by 5 s of waiting gives the recall time to
            // finish before the method returns true.
            Query("*OPC?");
            //Waiting for scope to be recalled
            Thread.Sleep(5000);


            return true;
        }


        /// <summary>
        /// returns the current sampling rate of the scope
        /// </summary>
        public double GetSampleRate()
        {
            // Returns 0 when the reply does not parse; GetDataRate replaces a value of 0 or less
            // with 8E+10.
            string strSampRate = Query("HORizontal:MODE:SAMPLERate?");
            double dSampRate = 0;
            double.TryParse(strSampRate, out dSampRate);
            return dSampRate;
        }
                
        /// <summary>
        /// auto-scales the oscilloscope to the given channel
        /// </summary>
        /// <param name="channel">channel that is to be auto-scaled to 1 - 4</param>
        public void AutoSet(string channel)
        {
            // Uses a final scale factor of 1.15; the four-channel AutoSet reaches this through
            // here.
            AutoSet(channel, 1.15);
        }
               
        /// <summary>
        /// auto-scales the oscilloscope to the given channel
        /// </summary>
        /// <param name="channel">channel that is to be auto-scaled to 1 - 4</param>
        public void AutoSet(string channel, double dScaleFactor)
        {
            // Autoscales one channel by measuring its maximum and minimum over a temporary short
            // record and setting scale and offset from them, then restores the saved record
            // length, zoom scale and cursors. Three exits lead through the same cleanup: the first
            // 5 mV floor, the second 5 mV floor, and the normal end.
            string strChannel = "";
            BeltaraDPOJETScope objBeltaraScope = (BeltaraDPOJETScope)this;
            bool isMath =false;
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                strChannel = "MATH" + channel.Substring(channel.Length - 1);
                isMath = true;
            }
            else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                strChannel = "CH" + channel.Substring(channel.Length - 1);
            }
            else
            {
                strChannel = "CH" + channel;
            }

      
         
            // The numbered and named channel forms above are mapped onto the CH or MATH prefix the
            // measurement source commands need.
            try
            {
                objBeltaraScope.SwitchOn(channel);
                // Starts at 1.5 per division; if the maximum then reads invalid, the loop below
                // tries smaller scales.
                this.WriteCmd(strChannel + ":SCALE 1.5");
                // The zoom scale, sample rate and record length are saved here so that the exits
                // can put them back.
                string strZoomHorScale = objBeltaraScope.Query("ZOOm:HORizontal:SCAle?");
                double dSampleRate = objBeltaraScope.GetSampleRate();

                string strHorMode = Query(":HORIZONTAL:Mode?");
               
                // A constant or auto horizontal mode is switched to manual before the record
                // length is written; the mode is not restored afterwards.
                if (strHorMode.ToUpper().Contains("CONSTANT") || strHorMode.ToUpper().Contains("AUTO"))
                {
                    WriteCmd(":HORIZONTAL:Mode MANUAL");
                }

                // The reply must be numeric; otherwise double.Parse throws and the generic
                // autoscaling error is raised.
                double dRecordLength = double.Parse(objBeltaraScope.Query(":HORIZONTAL:MODE:RECORD?"));

                //Check whether the autoscale memory length is present in the setup file of the testplan
                long tempRecordLength = 10000;               

                    try
                    {
                        // The AutoScaleMemoryLength equipment property overrides the 10000-point
                        // record used for measuring; a missing or non-numeric value keeps 10000.
                        tempRecordLength = long.Parse(this.GetEquipmentProperty("AutoScaleMemoryLength"));
                      }
                    catch (Exception )
                    { }
               
               
                        // Shortens the record, then takes one single-sequence capture with a
                        // forced trigger so that measurement works on fresh data.
                        objBeltaraScope.WriteCmd(":HORIZONTAL:MODE:RECORD " + tempRecordLength);
                        objBeltaraScope.Stop();
                        objBeltaraScope.Clear();
                        this.WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                        objBeltaraScope.Wait();
                        this.WriteCmd("ACQUIRE:STATE 1");
                        objBeltaraScope.Wait();
                        Thread.Sleep(1000);
                        this.WriteCmd("TRIGGER FORCE");
                        objBeltaraScope.Wait();
                        Thread.Sleep(200);
                        FWAppObj.SetCheckCancelPoint();
                        // The cursor positions are saved for restoring, then the cursors are set 5
                        // divisions either side of the delay to span the 10 divisions. Example:
                        // delay 0 and 1e-6 s per division give -5e-6 and 5e-6.
                        double orgVbarsPos1 = double.Parse(objBeltaraScope.Query("CURSor:VBArs:POSITION1?"));
                        double orgVbarsPos2 = double.Parse(objBeltaraScope.Query("CURSor:VBArs:POSITION2?"));
                        double scale = double.Parse(objBeltaraScope.Query("HORizontal:MODE:SCAle?"));
                        double delay = double.Parse(objBeltaraScope.Query("HORizontal:DELay:TIMe?"));
                        objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION1 " + (delay - 5 * scale));
                        objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION2 " + (delay + 5 * scale));
                        // Picks the first measurement slot from 1 to 8 whose state reads OFF or 0
                        // for the maximum and the next slot for the minimum. Example: slots 1 and
                        // 2 on, slot 3 off gives 3 and 4; if none is off, 1 and 2 are used.
                        int mItemNo = 1;
                        int minItemNo = 2;
                        for (int i = 1; i <= 8; i++)
                        {
                            string ooff = Query("MEASUrement:MEAS" + i + ":STATE?").ToUpper();
                            if (ooff.Contains("OFF") || ooff.Contains("0"))
                            {
                                mItemNo = i;
                                minItemNo = i + 1;
                                break;
                            }
                        }
                        // Both slots measure this channel; they stay on until the end and are
                        // turned off on every return path.
                        WriteCmd("MEASUrement:MEAS" + mItemNo + ":SOURCE1 " + strChannel);
                        WriteCmd("MEASUrement:MEAS" + minItemNo + ":SOURCE1 " + strChannel);
                        WriteCmd("MEASUrement:MEAS" + mItemNo + ":Type MAXIMUM");
                        WriteCmd("MEASUrement:MEAS" + minItemNo + ":Type MINI");
                        WriteCmd("MEASUrement:MEAS" + mItemNo + ":STATE ON");
                        WriteCmd("MEASUrement:MEAS" + minItemNo + ":STATE ON");

                        // For physical channels, up to three fresh captures are taken; after each
                        // one the maximum is read up to three times, and while it stays invalid
                        // the scale is lowered.
                        if (!isMath)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                objBeltaraScope.Stop();
                                objBeltaraScope.Clear();
                                this.WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                                objBeltaraScope.Wait();
                                this.WriteCmd("ACQUIRE:STATE 1");
                                objBeltaraScope.Wait();

                                Thread.Sleep(300);
                                this.WriteCmd("TRIGGER FORCE");
                                objBeltaraScope.Wait();
                                FWAppObj.SetCheckCancelPoint();
                                Thread.Sleep(400);
                                double dMaxValue = 9.9E+35;

                                // A reading below 9.9E+36 ends these reads, but only one below
                                // 9.9E+35 counts as valid below, so a value between the two still
                                // lowers the scale.
                                int iBreakCounter = 0;
                                while (iBreakCounter < 3)
                                {
                                    try
                                    {
                                        dMaxValue = double.Parse(Query("MEASUrement:MEAS" + mItemNo + ":MAXIMUM?"));
                                        if (dMaxValue < 9.9E+36)
                                            break;
                                        Thread.Sleep(100);
                                        
                                    }
                                    catch (Exception )
                                    {

                                    }
                                    iBreakCounter++;
                                }
                                    // The scale shrinks as 1.5 divided by (i + 2): 0.75 after the
                                    // first capture, 0.5 after the second and 0.375 after the
                                    // third.
                                    if (dMaxValue > 9.9E+35)
                                    {
                                        WriteCmd(strChannel + ":SCALE " + 1.5 / (i + 2));

                                    }
                                    else
                                        break;
                            }
                        }

                        // ReadMeasurement throws after its own retries, so reaching the check
                        // below needs a reading under 9.9E+35 or an exception that ends the
                        // autoset.
                        double maxValue = ReadMeasurement("MEASUrement:MEAS" + mItemNo + ":MAXIMUM?");
                        double minValue = ReadMeasurement("MEASUrement:MEAS" + minItemNo + ":MINI?");                       
                           
                        // One more pair of reads is made before the autoset fails.
                        if (maxValue > 9.9E+35 || minValue > 9.9E+35)
                        {
                        Thread.Sleep(100);
                            maxValue = ReadMeasurement("MEASUrement:MEAS" + mItemNo + ":MAXIMUM?");
                            minValue = ReadMeasurement("MEASUrement:MEAS" + minItemNo + ":MINI?");

                            if (maxValue > 9.9E+35 || minValue > 9.9E+35)
                                throw new AppFrameworkException("Error in autoscaling.");
                        }
                        // The first estimate spreads the span times 1.3 over 10 divisions and
                        // centres on the midpoint. Example: max 0.8 and min -0.2 give 0.13 per
                        // division and offset 0.3.
                        double dVertscale = (maxValue - minValue) * 1.3 / 10;
                        double dOffset = (maxValue + minValue) / 2;

                        // Scales below 5 mV per division are raised to 5 mV unless the
                        // IsLimitMinScale property is "False"; in that case the routine exits
                        // early with the 5 mV scale.
                        if (dVertscale < 0.005 && this.GetEquipmentProperty("IsLimitMinScale") != "False")
                        {
                            dVertscale = 0.005;
                            objBeltaraScope.SetVerticalScalePerDiv(channel, dVertscale);
                            objBeltaraScope.SetOffset(channel, dOffset);
                            // Turns the temporary measurements off and waits up to 5 × 100 ms for
                            // the minimum slot to report off.
                            objBeltaraScope.WriteCmd("MEASUrement:MEAS" + mItemNo + ":STATE OFF");
                            objBeltaraScope.WriteCmd("MEASUrement:MEAS" + minItemNo + ":STATE OFF");

                            // Only the minimum slot is checked, as the second of the two to be
                            // turned off.
                            for (int i = 0; i < 5; i++)
                            {
                                string strCheck = objBeltaraScope.Query("MEASUrement:MEAS" + minItemNo + ":STATE?").ToUpper();
                                if (strCheck.Contains("OFF") || strCheck.Contains("0"))
                                {
                                    break;
                                }
                                Thread.Sleep(100);
                            }
                            // Restores the cursors saved before measuring.
                            objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION1 " + orgVbarsPos1);
                            objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION2 " + orgVbarsPos2);
                             double dActualSampleRate = objBeltaraScope.GetSampleRate();
                            // The record length goes back first, then the saved sample rate is
                            // written; the sample rate reads in between do not change anything.
                            objBeltaraScope.SetRecordLength((long)dRecordLength);
                            objBeltaraScope.Query("*OPC?");
                             dActualSampleRate = objBeltaraScope.GetSampleRate();
                            objBeltaraScope.SetSampleRate(dSampleRate);
                             dActualSampleRate = objBeltaraScope.GetSampleRate();
                             // The zoom scale is written back as the text it was read as.
                             objBeltaraScope.WriteCmd("ZOOm:HORizontal:SCAle " + strZoomHorScale);

                            return;
                        }

                        // The first estimate is applied, then a fresh capture is taken for
                        // physical channels so the second measurement sees the new scale.
                        objBeltaraScope.SetVerticalScalePerDiv(channel, dVertscale);
                        objBeltaraScope.SetOffset(channel, dOffset);

                        // Math channels skip the fresh capture; only the extra Wait below runs for
                        // them.
                        if (!isMath)
                        {
                            objBeltaraScope.Clear();
                            this.WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                            objBeltaraScope.Wait();
                            this.WriteCmd("ACQUIRE:STATE 1");
                            objBeltaraScope.Wait();
                            Thread.Sleep(200);
                            this.WriteCmd("TRIGGER FORCE");
                            objBeltaraScope.Wait();
                            Thread.Sleep(400);
                        }
                        FWAppObj.SetCheckCancelPoint();
                        objBeltaraScope.Wait();

                        // The first estimate is kept to check whether the new span nearly fills
                        // the screen at that scale.
                        double dOrgVertScale = dVertscale;

                        maxValue = ReadMeasurement("MEASUrement:MEAS" + mItemNo + ":MAXIMUM?");
                        minValue = ReadMeasurement("MEASUrement:MEAS" + minItemNo + ":MINI?");

                        double dmeasVal = maxValue - minValue;

                        // The final scale is the factor times the span times 1.2, spread over 10
                        // divisions. Example: factor 1.15 and span 1.0 give 0.138 per division.
                        dVertscale = dScaleFactor * (maxValue - minValue) * 1.2 / 10;
                        dOffset = (maxValue + minValue) / 2;

                        // If the span measured at the first scale covers at least 9.5 of 10
                        // divisions, the trace may be cut off at the screen edge, so double the
                        // computed scale is applied and then the signal is measured again.
                        // Example: first scale 0.13 and span 1.3 exceed 1.235.
                        if (dmeasVal >= 9.5 * dOrgVertScale)
                        {
                            objBeltaraScope.SetVerticalScalePerDiv(channel, dVertscale * 2);
                            objBeltaraScope.SetOffset(channel, dOffset);
                            if (!isMath)
                            {
                                objBeltaraScope.Clear();
                                this.WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                                objBeltaraScope.Wait();
                                this.WriteCmd("ACQUIRE:STATE 1");
                                objBeltaraScope.Wait();
                                Thread.Sleep(200);
                                this.WriteCmd("TRIGGER FORCE");
                                objBeltaraScope.Wait();
                                Thread.Sleep(400);
                            }
                            maxValue = ReadMeasurement("MEASUrement:MEAS" + mItemNo + ":MAXIMUM?");
                            minValue = ReadMeasurement("MEASUrement:MEAS" + minItemNo + ":MINI?");

                            // After the wider-scale measurement, the scale is recomputed from the
                            // new span without the factor.
                            dVertscale = (maxValue - minValue) * 1.2 / 10;
                            dOffset = (maxValue + minValue) / 2;
                        }

                        // Either reading still invalid at this point ends the autoset with an
                        // exception, skipping the restore steps.
                        if (maxValue > 9.9E+35 || minValue > 9.9E+35)
                            throw new AppFrameworkException("Error in autoscaling.");

                        // The same 5 mV floor and early exit as the first check, now applied to
                        // the final scale.
                        if (dVertscale < 0.005 && this.GetEquipmentProperty("IsLimitMinScale") != "False")
                        {
                            dVertscale = 0.005;
                            objBeltaraScope.SetVerticalScalePerDiv(channel, dVertscale);
                            objBeltaraScope.SetOffset(channel, dOffset);
                            objBeltaraScope.WriteCmd("MEASUrement:MEAS" + mItemNo + ":STATE OFF");
                            objBeltaraScope.WriteCmd("MEASUrement:MEAS" + minItemNo + ":STATE OFF");

                            for (int i = 0; i < 5; i++)
                            {
                                string strCheck = objBeltaraScope.Query("MEASUrement:MEAS" + minItemNo + ":STATE?").ToUpper();
                                if (strCheck.Contains("OFF") || strCheck.Contains("0"))
                                {
                                    break;
                                }
                                Thread.Sleep(100);
                            }
                            objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION1 " + orgVbarsPos1);
                            objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION2 " + orgVbarsPos2);

                            objBeltaraScope.Query("*OPC?");
                            objBeltaraScope.SetRecordLength((long)dRecordLength);
                            objBeltaraScope.Query("*OPC?");
                            objBeltaraScope.Query(":HORIZONTAL:MODE:RECORD?");
                            objBeltaraScope.WriteCmd("ZOOm:HORizontal:SCAle " + strZoomHorScale);
                            return;
                        }

                        // Normal path: applies the final scale and offset, then runs the same
                        // cleanup as the early exits.
                        objBeltaraScope.SetVerticalScalePerDiv(channel, dVertscale);
                        objBeltaraScope.SetOffset(channel, dOffset);

                        // Up to 20 polls of 100 ms wait here for the minimum slot to report off,
                        // longer than the early exits allow.
                        objBeltaraScope.WriteCmd("MEASUrement:MEAS" + mItemNo + ":STATE OFF");
                        objBeltaraScope.WriteCmd("MEASUrement:MEAS" + minItemNo + ":STATE OFF");

                        for (int i = 0; i < 20; i++)
                        {
                            string strCheck = objBeltaraScope.Query("MEASUrement:MEAS" + minItemNo + ":STATE?").ToUpper();
                            if (strCheck.Contains("OFF") || strCheck.Contains("0"))
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }
                        // Cursors go back before the record length, and the zoom scale is restored
                        // last.
                        objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION1 " + orgVbarsPos1);
                        objBeltaraScope.WriteCmd("CURSor:VBArs:POSITION2 " + orgVbarsPos2);
                        objBeltaraScope.Query("*OPC?");
                        // The blocking operation-complete queries on either side keep the record
                        // length change ordered against the commands around it.
                        objBeltaraScope.SetRecordLength((long)dRecordLength);
                        objBeltaraScope.Query("*OPC?");
                        objBeltaraScope.Query(":HORIZONTAL:MODE:RECORD?");
                        dSampleRate = objBeltaraScope.GetSampleRate();
                        objBeltaraScope.WriteCmd("ZOOm:HORizontal:SCAle " + strZoomHorScale);
                        objBeltaraScope.Wait();
                    
            }
            catch (AppFrameworkUserStopException ex)
            {
                // A user stop passes through unchanged so that cancelling works through autoset.
                throw ex;
            }
            catch (Exception e)
            {
                // Every other failure, including the autoscaling exceptions thrown above, becomes
                // a plain Exception carrying only this message.
                throw new Exception("Error in autoscaling");
            }

        }

        /// <summary>
        /// sets horizontal scale
        /// </summary>
        public virtual bool SetHorizondalScalePerDiv(double hscale)
        {
            // Both spellings of this method, and their string overloads, send the same horizontal
            // scale command.
            return WriteCmd("HORizontal:MODE:SCAle " + hscale);
        }

        /// <summary>
        /// sets horizontal scale
        /// </summary>
        public virtual bool SetHorizontalScalePerDiv(double hscale)
        {
            return WriteCmd("HORizontal:MODE:SCAle " + hscale);
        }
        /// <summary>
        /// sets sampling rate
        /// </summary>
        public bool SetSampleRate(string sampleRate)
        {
            // The command is sent twice; the result of the second send is returned.
            WriteCmd("HORizontal:MODE:SAMPLERate " + sampleRate);
            return WriteCmd("HORizontal:MODE:SAMPLERate " + sampleRate);
        }
        /// <summary>
        /// sets the sampling rate.
        /// </summary>
        public bool SetSampleRate(double sampleRate)
        {
            WriteCmd("HORizontal:MODE:SAMPLERate " + sampleRate);
            return WriteCmd("HORizontal:MODE:SAMPLERate " + sampleRate);

        }

        /// <summary>
        /// sets horizontal scale
        /// </summary>
        public virtual bool SetHorizondalScalePerDiv(string hscale)
        {
            return WriteCmd("HORizontal:MODE:SCAle " + hscale);
        }

        /// <summary>
        /// sets horizontal scale
        /// </summary>
        public virtual bool SetHorizontalScalePerDiv(string hscale)
        {
            return WriteCmd("HORizontal:MODE:SCAle " + hscale);
        }

        /// <summary>
        /// returns the horizontal scale in unit seconds
        /// </summary>
        public double GetHorizondalScalePerDiv()
        {
            // Returns 0 when the reply does not parse; the other spelling below behaves the same
            // way.
            string strSecPerDiv = Query("HORizontal:MODE:SCAle?");
            double dSecPerDiv = 0;
            double.TryParse(strSecPerDiv, out dSecPerDiv);
            return dSecPerDiv;
        }

        public double GetHorizontalScalePerDiv()
        {
            string strSecPerDiv = Query("HORizontal:MODE:SCAle?");
            double dSecPerDiv = 0;
            double.TryParse(strSecPerDiv, out dSecPerDiv);
            return dSecPerDiv;
        }

        public override void DefaultSetup()
        {
            // Both paths reset the instrument, add and then clear analysis measurements, and raise
            // the driver timeout to 80000.
            if (GetEquipmentProperty("BeltaraScopeSetup") == "Dual ATI")
            {
                DriverHandler.SetTimeOut(80000);
                WriteCmd("*RST");
                Thread.Sleep(5000);
                WriteCmd("DPOJET:ADDMEAS PERIOD");
                Thread.Sleep(3000);
                // PopUpOnError is set to "False" around each operation-complete query so that a
                // failure is swallowed here, and set back to "True" afterwards.
                SetEquipmentProperty("PopUpOnError", "False");
                try
                {
                    Query("*OPC?");
                }
                catch (Exception )
                {
                    
                }
                SetEquipmentProperty("PopUpOnError", "True");
                WriteCmd("DPOJET:CLEARALLMEAS");
                Thread.Sleep(2000);
                SetEquipmentProperty("PopUpOnError", "False");
                try
                {
                    Query("*OPC?");
                }
                catch (Exception )
                {

                }
                SetEquipmentProperty("PopUpOnError", "True");               
            }
            else
            {
                // Standard path: reset, add a period measurement, run the source autoset, then
                // wait for operation complete.
                DriverHandler.SetTimeOut(80000);
                WriteCmd("*RST");

                Thread.Sleep(3000);

                WriteCmd("DPOJET:ADDMEAS PERIOD");
                Thread.Sleep(200);
                WriteCmd("DPOJET:SOURCEAUTOSET");
                Thread.Sleep(800);
                Query("*OPC?");
            }

            // Both paths end by clearing all analysis measurements, so none remain when
            // DefaultSetup returns.
            WriteCmd("DPOJET:CLEARALLMEAS");
            Query("*OPC?");
            Thread.Sleep(1000);
        }

        private void RecalDPOJET()
        {
        }

        /// <summary>
        /// returns the list of available measurements
        /// </summary>
        /// <returns></returns>      

        public string GetAvailableMeasurements()
        {

            // Analysis measurement names come first, comma-joined, followed by the types of the
            // eight standard slots.
            int iDpjMeasCount = int.Parse(Query("DPOJET:NUMMeas?"));
            string measList = "";
            for (int i = 0; i < iDpjMeasCount; i++)
            {
                string strMeasName = Query("DPOJET:MEAS" + (i + 1) + ":NAME?");
                Thread.Sleep(10);
                if (strMeasName != "")
                {
                    if (measList == "")
                    {
                        measList = strMeasName;

                    }
                    else
                    {
                        measList = measList + "," + strMeasName;

                    }
                }
            }

            // Each slot type is appended with a leading comma, so an empty analysis list makes the
            // result start with a comma; replies are added as received, quotes and newlines
            // included.
            for (int i = 0; i < 8; i++)
            {
                string strItemType = Query(":MEASUREMENT:MEAS" + (i + 1) + ":TYPE?");
                measList = measList + "," + strItemType;
            }

            return measList.ToString();
        }
        /// <summary>
        /// measures the given (strMeasType) measurement and returns the measured value
        /// </summary>
        /// <param name="strMeasType">measurement to take</param>
        /// <returns></returns>
        /// <see cref="GetAvailableMeasurements">to checkout the available measurements that this command can take</see>
        public double GetMeasurement(string strMeasType)
        {
            // Common short names are mapped to analysis result names, for example "rj" to
            // "RJDIRAC1"; other names pass through with their case unchanged.
            string strItemType = strMeasType;

            //Check to support MSO/DSA/DPO series naming style

            switch (strMeasType.ToUpper())
            {
                case "ISI":
                    strItemType = "DDJ1";
                    break;
                case "RJ":
                    strItemType = "RJDIRAC1";
                    break;
                case "RJRMS":
                    strItemType = "RJ1";
                    break;
                case "PJ":
                    strItemType = "PJ1";
                    break;
                case "TJ":
                    strItemType = "TJ1";
                    break;
                case "TJ_BER":
                    strItemType = "TJBER1";
                    break;
                case "HEIGHT_BER":
                    strItemType = "HEIGHTBER1";
                    break;
            }


            // 9.9E+36 is returned when no matching measurement is found, and callers must check
            // for it.
            double dValue = 9.9E+36;
            int iItemNo = GetDPOJETMeasurementItemNoByString(strItemType);
            // Analysis measurements are searched first; the standard slots are searched only when
            // none matches.
            if (iItemNo > 0)
            {
                Thread.Sleep(100);

                // Up to three rounds of polls, 5 s apart, reading the current-acquisition mean: 10
                // polls, then 20, then 10. RunSingle runs between rounds while the value stays
                // invalid. The worst case is 40 polls, over 200 s.
                for (int i = 0; i < 3; i++)
                {
                    int iCounter = 10;
                    if (i == 1)
                        iCounter = 20;
                    for (int count = 0; count < iCounter; count++)
                    {
                        Thread.Sleep(5000);
                        dValue = double.Parse(Query("DPOJET:MEAS" + iItemNo + ":RESULTS:CURRENTACQ:MEAN?"));
                        FWAppObj.SetCheckCancelPoint();
                        if (dValue < 9.9E+35)
                            break;

                    }
                    // The last value is returned even if it is still invalid, so callers must
                    // compare it with the threshold.
                    if (dValue > 9.9E+35)
                        RunSingle();
                    else
                        break;
                }
            }
            else
            {
                // Standard slot matching uses containment on the uppercased type reply.
                iItemNo = GetMeasurementItemNoByString(strItemType);
                if (iItemNo > 0)
                {

                    // Polls the slot mean up to 30 times at 1 s intervals with no new acquisition,
                    // then returns the last value.
                    for (int count = 0; count < 30; count++)
                    {
                        Thread.Sleep(1000);
                        dValue = double.Parse(Query(":MEASUREMENT:MEAS" + iItemNo + ":MEAN?"));
                        FWAppObj.SetCheckCancelPoint();
                        if (dValue < 9.9E+35)
                            break;
                    }
                }
            }

            return dValue;

        }

        public double GetMeasurementByStats(string strMeasType, string strStatsType)
        {
            string strItemType = strMeasType;

            //Check to support MSO/DSA/DPO series naming style

            switch (strMeasType.ToUpper())
            {
                case "ISI":
                    strItemType = "DDJ1";
                    break;
                case "RJ":
                    strItemType = "RJDIRAC1";
                    break;
                case "RJRMS":
                    strItemType = "RJ1";
                    break;
                case "PJ":
                    strItemType = "PJ1";
                    break;
                case "TJ":
                    strItemType = "TJ1";
                    break;
                case "TJ_BER":
                    strItemType = "TJBER1";
                    break;
                case "HEIGHT_BER":
                    strItemType = "HEIGHTBER1";
                    break;
            }


            double dValue = 9.9E+36;
            int iItemNo = GetDPOJETMeasurementItemNoByString(strItemType);
            if (iItemNo > 0)
            {
                // Only "P-P" is translated, to PK2PK; any other statistic name is used as given in
                // the query path.
                switch (strStatsType.ToUpper())
                {
                    case "P-P":
                        strStatsType = "PK2PK";
                        break;
                    default:

                        break;

                }

                // Same round structure as GetMeasurement: 10, 20 and 10 polls 5 s apart, with
                // RunSingle between rounds.
                for (int i = 0; i < 3; i++)
                {
                    int iCounter = 10;
                    if (i == 1)
                        iCounter = 20;
                    for (int count = 0; count < iCounter; count++)
                    {
                        Thread.Sleep(5000);
                        // "CURRENT" reads the current-acquisition result; every other statistic
                        // reads the all-acquisitions result.
                        if (strStatsType.Trim().ToUpper() != "CURRENT")
                            dValue = double.Parse(Query("DPOJET:MEAS" + iItemNo + ":RESULTS:ALLACQ:" + strStatsType + "?"));
                        else
                            dValue = double.Parse(Query("DPOJET:MEAS" + iItemNo + ":RESULTS:CURRENTACQ:" + strStatsType + "?"));
                        FWAppObj.SetCheckCancelPoint();
                        if (dValue < 9.9E+35)
                            break;

                    }
                    if (dValue > 9.9E+35)
                        RunSingle();
                    else
                        break;
                }
            }
            else
            {
                // The standard slot path uses the statistic name exactly as passed, for example
                // "MEAN" gives :MEASUREMENT:MEAS3:MEAN?.
                iItemNo = GetMeasurementItemNoByString(strItemType);
                if (iItemNo > 0)
                {
                    //For MSO/DPO/DSA scopes
                    for (int count = 0; count < 30; count++)
                    {
                        Thread.Sleep(1000);
                        // Polls up to 30 times at 1 s intervals and returns the last value read.
                        dValue = double.Parse(Query(":MEASUREMENT:MEAS" + iItemNo + ":" + strStatsType + "?"));
                        FWAppObj.SetCheckCancelPoint();
                        if (dValue < 9.9E+35)
                            break;
                    }
                }
            }

            return dValue;

        }

        public int GetMeasurementItemNoByString(string strMeasType)
        {
            // Checks slots 1 to 8 and returns the first whose cleaned, uppercased type contains
            // strMeasType, or -1; because only the reply is uppercased, strMeasType must be
            // uppercase to match.
            for (int i = 0; i < 8; i++)
            {
                string strMeasurement = Query(":MEASUREMENT:MEAS" + (i + 1) + ":TYPE?");
                Thread.Sleep(10);
                if (strMeasurement != "")
                {
                    // Containment means a short name can match a longer type, for example "MAX"
                    // matches "MAXIMUM", and the lowest slot wins.
                    if (strMeasurement.Trim().Replace("\n", "").Replace("\"", "").ToUpper().Contains(strMeasType))
                    {
                        return (i + 1);

                    }
                }
            }
            return -1;
        }

        public int GetDPOJETMeasurementItemNoByString(string strMeasType)
        {
            // Walks the analysis measurements in order and returns the 1-based index of the first
            // that passes any of the tests below, or -1.
            int iDpjMeasCount = int.Parse(Query("DPOJET:NUMMeas?"));
            for (int i = 0; i < iDpjMeasCount; i++)
            {
                string strMeasName = Query("DPOJET:MEAS" + (i + 1) + ":NAME?");
                Thread.Sleep(10);
                if (strMeasName != "")
                {
                    // Quotes, the newline and outer whitespace are stripped before each
                    // comparison; example: a reply with "TJ1" in quotes matches "TJ1" exactly.
                    if (strMeasName.Trim().Replace("\n", "").Replace("\"", "") == strMeasType)
                    {
                        return (i + 1);

                    }

                    // Case-insensitive prefix test: "TJ" matches "TJ1", and also "TJBER1" if that
                    // one comes first in the list.
                    if (strMeasName.Trim().ToUpper().Replace("\n", "").Replace("\"", "").StartsWith(strMeasType.ToUpper()))
                    {
                        return (i + 1);

                    }

                    if (strMeasName.Trim().Replace("\n", "").Replace("\"", "") == strMeasType + "1")
                    {
                        return (i + 1);

                    }

                    // Spaces are removed and the text uppercased, so a name written with spaces,
                    // such as "Height BER1", matches "HEIGHTBER1" or "HEIGHTBER" followed by 1.
                    if (strMeasName.Trim().Replace("\n", "").Replace("\"", "").Replace(" ", "").ToUpper() == strMeasType.ToUpper() + "1")
                    {
                        return (i + 1);

                    }

                    if (strMeasName.Trim().Replace("\n", "").Replace("\"", "").Replace(" ", "").ToUpper() == strMeasType.ToUpper())
                    {
                        return (i + 1);

                    }
                }
            }
            return -1;
        }

        public bool SetTriggerMode(bool isAuto)
        {
            // Auto mode pairs an auto trigger with automatic roll; normal mode turns roll off.
            if (isAuto)
            {
                this.WriteCmd("HORIZONTAL:ROLL AUTO");
                this.WriteCmd("TRIGGER:A:MODE AUTO");
            }
            else
            {
                this.WriteCmd("HORIZONTAL:ROLL OFF");
                this.WriteCmd("TRIGGER:A:MODE NORMAL");
            }

            return true;
        }


        public Tuple<IEnumerable<byte>, IEnumerable<byte>> GetDPOJETPlotByIndex(int index)
        {

            // Reads the X and then the Y data of one analysis plot as raw bytes.
            WriteCmd("DPOJET:PLOT" + index + ":DATA:XDATa?");

            // Termination is turned off and the timeout cut to 200 ms for the raw read;
            // termination stays off after this method returns.
            DriverHandler.SetTerminationEnabled(false);
            DriverHandler.SetTimeOut(200);
            Thread.Sleep(200);
            List<byte> bufferx = DriverHandler.ReadEndOfLine();
            
            FWDebug.PrintLine("Read byte x length:" + bufferx.Count);


            WriteCmd("DPOJET:PLOT" + index + ":DATA:YDATa?");
            DriverHandler.SetTerminationEnabled(false);
            DriverHandler.SetTimeOut(200);
            Thread.Sleep(200);
            List<byte> buffery = DriverHandler.ReadEndOfLine();
            FWDebug.PrintLine("Read byte y length:" + buffery.Count);
            Thread.Sleep(200);

            // The driver timeout goes back to Timeout only after both reads.
            DriverHandler.SetTimeOut(Timeout);
            return new Tuple<IEnumerable<byte>, IEnumerable<byte>>(bufferx, buffery);


        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
        {
            WriteCmd("TRIGGER:A:LEVEL:CH" + iChannel + " " + dTriggeLevel);
            return true;
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope trgSlope)
        {
            // Any slope other than RISE or FALL is sent as EITHER.
            string strSlopePol = "EITHER";
            if (trgSlope == TriggerSlope.RISE)
                strSlopePol = "RISE";
            if (trgSlope == TriggerSlope.FALL)
                strSlopePol = "FALL";

            WriteCmd("TRIGGER:A:EDGE:SOURCE CH" + iChannel);
            Thread.Sleep(10);
            WriteCmd("TRIGGER:A:EDGE:SLOPE:CH" + iChannel + " " + strSlopePol);
            Thread.Sleep(10);
            WriteCmd("TRIGGER:A:LEVEL:CH" + iChannel + " " + dTriggeLevel);
            return true;
        }

        public override string GetInfo()
        {
            // The 8 s timeout is set back to Timeout on both the success path and the error path.
            DriverHandler.SetTimeOut(8000);
            try
            {

                string tkinst = Query("*idn?");
                Thread.Sleep(50);
                string dpoVer = Query("DPOJET:VERsion?");
                dpoVer = dpoVer.Replace("\"", "");
                // The firmware is the token beginning "FV:" in the last comma field of the
                // identification reply, for example "... FV:1.2.3" gives 1.2.3; without such a
                // token the whole last field is used.
                string[] arrTkscopefirmware = tkinst.Split(',');
                string FW = arrTkscopefirmware[arrTkscopefirmware.Length - 1];
                string[] arrTkscopefirmware2 = FW.Split(' ');
                for (int i = 0; i < arrTkscopefirmware2.Length; ++i)
                {
                    if (arrTkscopefirmware2[i] == "")
                        continue;
                    // Empty tokens from repeated spaces are skipped.
                    if (arrTkscopefirmware2[i].StartsWith("FV:"))
                    {
                        FW = arrTkscopefirmware2[i].Replace("FV:", "");
                        FW = FW.Replace("\"", "");
                        break;
                    }
                }

                DriverHandler.SetTimeOut(Timeout);
                return "DPOJET Version: " + dpoVer + "\r\nBeltara Scope FW: " + FW;

            }
            catch (Exception)
            {
                // Any failure, including a missing reply, returns "".
                DriverHandler.SetTimeOut(Timeout);
                return "";
            }



        }

        public override bool IsScreenshotSupported()
        {
            return true;
        }

        public override void LiveUpdateScreenshots()
        {           
            base.LiveUpdateScreenshots();
        }

        public string  CopyFile(string strRemoteFileName, string LocalFileName)
        {
            //Flush remote buffer
            Query("*OPC?");
            // The operation-complete query first leaves no earlier reply waiting in the buffer,
            // then the file is requested from the instrument.
            WriteCmd("FILESYSTEM:READFILE \"" + strRemoteFileName + "\"");

            // With termination off and a 100 ms timeout, the raw bytes of the file are read; the
            // timeout is restored right after.
            DriverHandler.SetTerminationEnabled(false);
            DriverHandler.SetTimeOut(100);
            Thread.Sleep(100);

            List<byte> receivedColaborateBytes = DriverHandler.ReadEndOfLine();
            Thread.Sleep(200);
            DriverHandler.SetTimeOut(Timeout);

            // A null or empty read returns "" and writes no file.
            if (receivedColaborateBytes == null)
            {
                return "";
            }
            if (receivedColaborateBytes.Count == 0)
            {
                return "";
            }

            // The local folder is created when missing, then the file is written with
            // FileMode.Create, which replaces an existing file.
            if (!Directory.Exists(Path.GetDirectoryName(LocalFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LocalFileName));
                FWDebug.PrintLine("Directory " + Path.GetDirectoryName(LocalFileName) + " created.");
            }

            // The writer and stream are closed only on the normal path.
            FileStream objFileStream = new FileStream(LocalFileName, FileMode.Create);
            BinaryWriter objBinaryWriter = new BinaryWriter(objFileStream);
            objBinaryWriter.Write(receivedColaborateBytes.ToArray());
            objBinaryWriter.Close();
            objFileStream.Close();
            
            return LocalFileName;
        }

        public override string [] CaptureAllScreenShots(string strFilePreFix)
        {
            // The screen image comes first, then one image for each plot from 1 to 4 that exists;
            // only files actually saved are returned.
            List<string> fileList = new List<string>();
            string screenShotFilename = CaptureScreenshot(strFilePreFix);
            if (!string.IsNullOrEmpty(screenShotFilename))
                fileList.Add(screenShotFilename);

            // A plot counts as present when its type query returns a non-empty reply within 100
            // ms; an exception or empty reply means absent.
            for (int plotIndex = 1; plotIndex <= 4; plotIndex++)
            {
                bool isPlotPresent = false;
                // The short timeout is set back to Timeout before any export or copy.
                DriverHandler.SetTimeOut(100);
                try
                {
                    string strPlotType = Query("DPOJET:PLOT" + plotIndex + ":TYPE?").Trim().Replace("\n", "").Replace("\r", "");
                    if (!string.IsNullOrEmpty(strPlotType))
                        isPlotPresent = true;

                }
                catch (Exception)
                {
                   
                    
                }
                DriverHandler.SetTimeOut(Timeout);
                if (isPlotPresent)
                {


                    // Each plot is exported as PNG to a fixed file in the instrument's temp
                    // folder, deleting the old copy first, and then copied back with CopyFile.
                    string strTempfile = "BeltaraDPOJETG3LR1VeL4bsTempImage" + plotIndex + ".png";

                    WriteCmd("FILESYSTEM:MKDIR \"C:\\Temp\"");
                    WriteCmd("FILESYSTEM:DELETE \"C:\\Temp\\"+strTempfile+"\"");
                    WriteCmd("DPOJET:EXPORT PLOT"+plotIndex+", \"C:\\Temp\\"+strTempfile+"\"");
                    string finalFilePath = strFilePreFix;
                    // A prefix containing a colon or slash is used as a path: it is uppercased,
                    // ".PNG" is removed and the plot number and ".png" are appended. Example:
                    // "c:\out\shot.png" becomes "C:\OUT\SHOT1.png".
                    if (strFilePreFix.Contains(@":") || strFilePreFix.Contains(@"/") || strFilePreFix.Contains(@"\"))
                    {
                        finalFilePath = strFilePreFix.ToUpper().Replace(".PNG","") + plotIndex + ".png";
                    }
                    else
                    {
                        // Bare prefixes go to the report Image folder; only a prefix ending in
                        // .png is uppercased.
                        if (strFilePreFix.ToUpper().EndsWith(".PNG"))
                        {
                            finalFilePath = FWAppObj.GetAppReportPath() +"\\Image\\" + strFilePreFix.ToUpper().Replace(".PNG","") + plotIndex + ".png";
                        }
                        else
                        {
                            finalFilePath = FWAppObj.GetAppReportPath() +"\\Image\\" + strFilePreFix+plotIndex + ".png";
                        }
                    }      
              
                   

                   // An empty result from CopyFile means nothing was read, so the plot is left out
                   // of the list.
                   string strPlotFile =  CopyFile("C:\\Temp\\" + strTempfile, finalFilePath);
                   if (!string.IsNullOrEmpty(strPlotFile))
                       fileList.Add(strPlotFile);
                }


            }


            return fileList.ToArray();
        }

        public override string CaptureScreenshot(string strFileName)
        {
            // Makes sure earlier commands are done, then prepares a full-screen PNG export to a
            // fixed temp file on the instrument.
            Query("*OPC?");
            Thread.Sleep(500);
             string finalFilePath = strFileName;
            string strTempfile = "BeltaraDPOJETG3LR1VeL4bsTempImage.png";

            WriteCmd("FILESYSTEM:MKDIR \"C:\\Temp\"");
            WriteCmd("FILESYSTEM:DELETE \"C:\\Temp\\" + strTempfile+"\"");
            Query("*OPC?");
            
            // Format, file name and view are each confirmed with operation complete before the
            // export starts.
            WriteCmd("EXPORT:FORMAT PNG");
            Query("*OPC?");

            WriteCmd("EXPORT:FILENAME \"C:\\Temp\\" + strTempfile + "\"");
            WriteCmd("EXPORT:VIEW FULLSCREEN");
            Query("*OPC?");
            // The 80000 timeout covers the export; it stays in force until the read below changes
            // it.
            DriverHandler.SetTimeOut(80000);
            WriteCmd("EXPORT START");
            Query("*OPC?");
     
                       // The exported image is read back as raw bytes with a 300 ms timeout, then
                       // the timeout is restored.
                       WriteCmd("FILESYSTEM:READFILE \"C:\\Temp\\" + strTempfile + "\"");
            
            
            // As in CopyFile, termination is left off after the read.
            DriverHandler.SetTerminationEnabled(false);
            DriverHandler.SetTimeOut(300);
            List<byte> receivedColaborateBytes = DriverHandler.ReadEndOfLine();
            DriverHandler.SetTimeOut(Timeout);
            
           if (receivedColaborateBytes == null)
            {
                return "";
            }
            if (receivedColaborateBytes.Count == 0)
           {
               return "";
           }
            
            // A name with a colon or slash is used as given, with no .png added; a bare name goes
            // to the report Image folder, with .png added when missing.
            if (strFileName.Contains(@":") || strFileName.Contains(@"/") || strFileName.Contains(@"\"))
            {

            }
            else
            {
                if (finalFilePath.ToUpper().EndsWith(".PNG"))
                {
                    finalFilePath = FWAppObj.GetAppReportPath() +"\\Image\\"+ strFileName;
                }
                else
                {
                    finalFilePath = FWAppObj.GetAppReportPath() +"\\Image\\"+ strFileName + ".png";
                }
            }
            // The folder is created if needed and any existing file is replaced.
            if (!Directory.Exists(Path.GetDirectoryName(finalFilePath)))
            {
               Directory.CreateDirectory(Path.GetDirectoryName(finalFilePath));        

            }

            FileStream objFileStream = new FileStream(finalFilePath, FileMode.Create);
            BinaryWriter objBinaryWriter = new BinaryWriter(objFileStream);
            objBinaryWriter.Write(receivedColaborateBytes.ToArray());
            objBinaryWriter.Close();
            objFileStream.Close();
            return finalFilePath;
        }

        public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
        {
            bool rtn = true;

            string strData = "";
            savedFileAbsLocation = "";
            try
            {

                try
                {
                    // Same flow as SaveChannel, but for any source name and with a stop index of
                    // 2E10.
                    savedFileAbsLocation = absLocation + ".wfm";
                    absLocation = savedFileAbsLocation;
                    string dir = Path.GetDirectoryName(absLocation);


                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch (Exception e1)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Could not create directory to save the file :: SaveChannel() ->", e1);
                }

                FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition complete, saving the  " + wfmSource + " data to hard disk, please wait";

                // The source goes into the save command exactly as passed, so it must already be a
                // name the instrument accepts.
                WriteCmd("SAVe:WAVEform:FILEFormat INTERNal");
                WriteCmd("DATa:STARt 0");
                WriteCmd("DATa:STOP 2E10");
                // The path is quoted and sent to the instrument; the local directory above is
                // created from the same text.
                WriteCmd("SAVe:WAVEform " + wfmSource + ",\"" + savedFileAbsLocation + "\"");
               bool flagDone = false;
                int iCount = 0;
                // Same polling as SaveChannel: once a second, up to Timeout / 1000 polls.
                while (!flagDone)
                {
                    WriteCmd("*OPC?");
                    ReadCmd(ref strData);
                    if (strData.Contains("1"))
                        flagDone = true;
                    System.Threading.Thread.Sleep(1000);
                    iCount++;
                    if (iCount >= (Timeout / 1000))
                    {
                        rtn = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                rtn = false;
            }
            return rtn;
        }

        public string SaveWaveform(string wfmSource, string absLocation)
        {
            string rtn = "";
            string strData = "";
            string strFullFilePath = "";
            try
            {

                // A plain number becomes a channel name, 2 giving CH2.
                int channelsAsInt = 0;
                if (int.TryParse(wfmSource, out channelsAsInt))
                    wfmSource = "CH" + channelsAsInt;
            }
            catch
            {
            }

            // Names are trimmed, uppercased and mapped, so " func2 " becomes MATH2 and "chan1"
            // becomes CH1.
            wfmSource = wfmSource.Trim().ToUpper().Replace("FUNC", "MATH").Replace("CHAN", "CH");
            try
            {              
                try
                {
                    // A bare name goes under the app data WaveformData folder with .wfm; a path
                    // gets .wfm only if it does not already end in "wfm".
                    if (!absLocation.Contains("\\") && !absLocation.Contains("/"))
                    {
                        strFullFilePath = FWAppObj.GetAppAppDataPath() + "\\WaveformData\\" + absLocation + ".wfm";
                    }
                    else
                    {
                        if (!absLocation.ToLower().EndsWith("wfm"))
                        {
                            strFullFilePath = absLocation + ".wfm";
                        }
                        else
                        {
                            strFullFilePath = absLocation;
                        }
                    }
                    string dir = Path.GetDirectoryName(strFullFilePath);

                    // The folder is created on the instrument, where the file is written, and also
                    // on this computer.
                    WriteCmd("FILESYSTEM:MKDIR \"" + dir + "\"");
                    Query("*OPC?");


                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch (Exception e1)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Could not create directory to save the file :: SaveChannel() ->", e1);
                }

                FWAppObj.FWHost.StatusMessage = "Oscilloscope acquisition complete, saving the  " + wfmSource + " data to hard disk, please wait";

                WriteCmd("SAVe:WAVEform:FILEFormat INTERNal");
                WriteCmd("DATa:STARt 0");
                WriteCmd("DATa:STOP 20E10");  


                // The wait before polling is 1 s; polling then runs up to Timeout / 1000 times.
                WriteCmd("SAVe:WAVEform " + wfmSource + ",\"" + strFullFilePath+ "\"");
                System.Threading.Thread.Sleep(1000);
                bool flagDone = false;
                int iCount = 0;
                while (!flagDone)
                {
                    WriteCmd("*OPC?");
                    ReadCmd(ref strData);
                    if (strData.Contains("1"))
                        flagDone = true;
                    System.Threading.Thread.Sleep(1000);
                    iCount++;
                    if (iCount >= (Timeout / 1000))
                    {
                        rtn = "";
                        break;
                    }
                }
            }
            catch (Exception )
            {
                rtn = "";
            }
            // The full path is returned whether or not the save finished, so the return value does
            // not show success.
            return strFullFilePath;
        }

        public string SaveWaveformFile(string channel, string strFileName)
        {
            string strFinalFilePath = strFileName;            
            // Delegates to SaveWaveform, with the same path rules and return value.
            string absLocation = SaveWaveform(channel, strFileName);
            

            return absLocation;
            
        }

        /// <summary>
        /// Scales/centers the waveforms of the channel array.
        /// </summary>
        /// <param name="channels">array containing type of channel(s): string 
        /// "[1,2]"</param>
        public void AutoScaleFast(string[] channels,double dFactor=1.3)
        {
            try
            {
                // A constant or auto horizontal mode is switched to manual before the record
                // length is changed.
                string strHorMode = Query(":HORIZONTAL:Mode?");

                if (strHorMode.ToUpper().Contains("CONSTANT") || (strHorMode.ToUpper().Contains("AUTO")))
                {
                    WriteCmd(":HORIZONTAL:Mode MANUAL");
                }

                // The record length is saved so it can be put back at the end;
                // AutoScaleMemoryLength overrides the 100000-point measuring record.
                long lOriginalRecordLength = GetRecordLength();


                //Check whether the autoscale memory length is present in the setup file of the testplan
                long tempRecordLength = 100000;

                try
                {
                    // A missing or non-numeric property value keeps 100000.
                    tempRecordLength = long.Parse(GetEquipmentProperty("AutoScaleMemoryLength"));
                }
                catch (Exception)
                {

                }



                // All channels are switched on and set to 1.5 per division before the first
                // capture.
                SetRecordLength(tempRecordLength);

                for (int j = 0; j < channels.Length; j++)
                    SwitchOn(channels[j]);


                string strChannel = "";

              


                // Only the scale command uses this normalized name; SwitchOn above took the names
                // as passed.
                foreach (string channel in channels)
                {
                    if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
                    {
                        strChannel = "MATH" + channel.Substring(channel.Length - 1);
                    }
                    else if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
                    {
                        strChannel = "CH" + channel.Substring(channel.Length - 1);
                    }
                    else
                    {
                        strChannel = "CH" + channel;
                    }
                    WriteCmd(strChannel + ":SCALE 1.5");
                }


                // One capture with a forced trigger runs before the measurement slots are chosen.
                BeltaraDPOJETScope objBeltaraScope = (BeltaraDPOJETScope)this;
                objBeltaraScope.Stop();
                objBeltaraScope.Clear();
                WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                objBeltaraScope.Wait();
                WriteCmd("ACQUIRE:STATE 1");
                objBeltaraScope.Wait();
                Thread.Sleep(1000);
                WriteCmd("TRIGGER FORCE");
                objBeltaraScope.Wait();
                Thread.Sleep(200);
                FWAppObj.SetCheckCancelPoint();
                int mItemNo = 1;
                int minItemNo = 2;

                // The first slot from 1 to 6 that reads OFF or 0 becomes the maximum slot and the
                // next one the minimum; if none is off, 1 and 2 are used.
                for ( int i = 1; i <= 6; i++)
                {
                    string ooff = Query("MEASUrement:MEAS" + i + ":STATE?").ToUpper();
                    if (ooff.Contains("OFF") || ooff.Contains("0"))
                    {
                        mItemNo = i;
                        minItemNo = i + 1;
                        break;
                    }
                }

                // Each channel is measured in turn, the two slots being repointed at it before its
                // two refinement passes.
                for (int j = 0; j < channels.Length; j++)
                {
                    objBeltaraScope.Stop();
                    objBeltaraScope.Clear();
                    WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                    objBeltaraScope.Wait();
                    WriteCmd("ACQUIRE:STATE 1");
                    objBeltaraScope.Wait();
                    Thread.Sleep(1000);

                    WriteCmd("TRIGGER FORCE");
                    objBeltaraScope.Wait();
                    Thread.Sleep(200);

                    FWAppObj.SetCheckCancelPoint();


                    if (channels[j].ToUpper().Contains("MATH") || channels[j].ToUpper().Contains("FUNC"))
                    {
                        strChannel = "MATH" + channels[j].Substring(channels[j].Length - 1);
                    }
                    else if (channels[j].ToUpper().Contains("CHAN") || channels[j].ToUpper().Contains("CH"))
                    {
                        strChannel = "CH" + channels[j].Substring(channels[j].Length - 1);
                    }
                    else
                    {
                        strChannel = "CH" + channels[j];
                    }


                    //Set measurements
                    WriteCmd("MEASUrement:MEAS" + mItemNo + ":SOURCE1 " + strChannel);
                    WriteCmd("MEASUrement:MEAS" + minItemNo + ":SOURCE1 " + strChannel);

                    WriteCmd("MEASUrement:MEAS" + mItemNo + ":Type MAXIMUM");
                    WriteCmd("MEASUrement:MEAS" + minItemNo + ":Type MINI");
                    WriteCmd("MEASUrement:MEAS" + mItemNo + ":STATE ON");
                    WriteCmd("MEASUrement:MEAS" + minItemNo + ":STATE ON");
                    Thread.Sleep(2000);

                    // Two passes: the first uses the capture just taken, the second captures again
                    // at the scale set by the first, refining it.
                    for (int pcount = 0; pcount < 2; pcount++)
                    {
                        if (pcount != 0)
                        {

                            objBeltaraScope.Stop();
                            objBeltaraScope.Clear();
                            WriteCmd("ACQUIRE:STOPAFTER SEQUENCe");
                            objBeltaraScope.Wait();
                            WriteCmd("ACQUIRE:STATE 1");
                            objBeltaraScope.Wait();

                            Thread.Sleep(1000);
                            WriteCmd("TRIGGER FORCE");
                            objBeltaraScope.Wait();
                            Thread.Sleep(200);
                        }
                        double maxValue = ReadMeasurement("MEASUrement:MEAS" + mItemNo + ":MAXIMUM?");
                        double minValue = ReadMeasurement("MEASUrement:MEAS" + minItemNo + ":MINI?");
                        // Example with the default factor 1.3: max 1.0 and min 0 give 0.13 per
                        // division and offset 0.5.
                        double dVertscale = (maxValue - minValue) * dFactor / 10;


                        double dOffset = (maxValue + minValue) / 2;

                        // The same 5 mV floor as AutoSet, but here the routine goes on instead of
                        // returning.
                        if (dVertscale < 0.005 && GetEquipmentProperty("IsLimitMinScale") != "False")
                        {
                            dVertscale = 0.005;
                        }
                        objBeltaraScope.SetVerticalScalePerDiv(channels[j], dVertscale);
                        objBeltaraScope.SetOffset(channels[j], dOffset);

                    }

                }

                // The slots are turned off and the record length restored only when every channel
                // succeeded.
                objBeltaraScope.WriteCmd("MEASUrement:MEAS" + mItemNo + ":STATE OFF");
                objBeltaraScope.WriteCmd("MEASUrement:MEAS" + minItemNo + ":STATE OFF");

                //Restore the original record length
                SetRecordLength(lOriginalRecordLength);
            }
            catch (Exception e)
            {
                // Any failure is only logged; nothing is thrown, and the record length stays at
                // the measuring value.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Error AutoscaleFast ->", e);

            }
        }

        /// <summary>
        /// Scales/centers the waveforms of the channel array.
        /// </summary>
        /// <param name="channel">array containing type of channel(s): string
        /// "[1,2]"</param>
        public void AutoScale(string[] channel)
        {
            double dDataRate = 0;
            double dDataRateMeas = 0;
            string strData = "";

            // Measures the data rate on the first channel only; GetDataRate runs AutoSet on all
            // four channels and a capture first.
            if (!GetDataRate(channel[0], out dDataRateMeas) || dDataRateMeas <= 0)
            {
                throw new AppFrameworkException("Error in autoscaling.");
            }
            // The sample rate is set to 5 times the data rate, passed as a whole number through
            // the double overload.
            double dReqSampleRate = (dDataRateMeas * 5);

            for (int j = 0; j < channel.Length; j++)
            {
                SwitchOn(channel[j]);
            }

            // Example: a 1e9 data rate gives 5e9 samples per second.
            SetSampleRate((long)dReqSampleRate);

            System.Threading.Thread.Sleep(200);
            // Queries the record length. If it is not numeric, 1e8 is used as the record length.
            strData = Query("HORizontal:MODE:RECOrdlength?");

            // If the record length reply does not parse, 1e8 points are assumed.
            if (!double.TryParse(strData, out dDataRate))
            {
                dDataRate = 100000000;
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Return string of Maximum supported recordlength = " + strData);
            }

            // The record duration is the record length divided by the sample rate, spread over 10
            // divisions. Example: 1e6 points at 5e9 give 2e-4 s and 2e-5 s per division.
            double  dScale = ((1 / (dReqSampleRate)) * dDataRate);

            double dHorScaleUs = dScale / 10;

            SetHorizondalScalePerDiv(dHorScaleUs);
            int mItemNo = 1;
            int minItemNo = 2;

            // Reads measurement slots 1 and 2 without setting them up, so their current source and
            // type decide the span.
            double maxValue = ReadMeasurement("MEASUrement:MEAS" + mItemNo + ":MAXIMUM?");
            double minValue = ReadMeasurement("MEASUrement:MEAS" + minItemNo + ":MINI?");
            double dVertscale = (maxValue - minValue) * 1.4 / 10;

            // One scale, the span times 1.4 over 10 divisions, is applied to every channel, with
            // no offset change.
            for (int j = 0; j < channel.Length; j++)
            {
                SetVerticalScalePerDiv(channel[j], dVertscale);
            }

            // The record length read above is written back last.
            SetRecordLength((long)dDataRate);

        }
          
        /// <summary>
        /// gets the data rate of the oscilloscope
        /// </summary>
        /// <param name="channel">channel number on which the signal is connected to</param>
        /// <param name="dDataRate">Measured Data Rate</param>
        /// <returns></returns>
        public bool GetDataRate(string channel, out double dDataRate)
        {
            // Finds the shortest gap between signal edges in a saved capture and converts it to a
            // rate; failures return false with m_ErrorString set.
            bool rtnFlag = true;
            dDataRate = 0;
            try
            {
                this.SwitchOn(channel.ToString());
                this.AutoSet();
                System.Threading.Thread.Sleep(100);
                // A sample rate of 0 or less falls back to 8E+10.
                double dMaxsampRate = this.GetSampleRate();
                if (dMaxsampRate <= 0)
                {
                    dMaxsampRate = 8E+10;
                }

                // 10000 samples over 10 divisions: at 8E+10 this gives 1.25e-8 s per division.
                this.SetHorizondalScalePerDiv(1 / dMaxsampRate * 10000 / 10);//Setting Horizontal Scale to resolve 10000 bits

                System.Threading.Thread.Sleep(100);

                // RunSingle always returns true, so the failure branch below is not reached
                // through it.
                if (RunSingle())
                {

                    string strFileSave = "";
                    // The capture is saved to "SampleDataRate.wfm" in the active module's data
                    // folder; success is judged by whether that file exists locally.
                    this.SaveChannel(channel.ToString(), FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + "SampleDataRate", out strFileSave);

                    // The file check looks at the local folder, while the save command tells the
                    // instrument to write to that path.
                    if (!File.Exists(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + "SampleDataRate.wfm"))
                    {

                        m_ErrorString = "Waveform file is not saved to measure the data rate.";

                        return false;

                    }


                    BeltaraWfmFormat objWfmData = new BeltaraWfmFormat(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + "SampleDataRate.wfm", false);

                    objWfmData.ReadWaveform();
                    // Edges are found in both directions, between the waveform's high and low
                    // values.
                    AppFrameWork.Edge objEdge = new AppFrameWork.Edge(50, 10, objWfmData.HighValue, objWfmData.LowValue, EdgeType.BOTH);
                    List<EdgeData> lstEdge = new List<EdgeData>();
                    int startEdge = 0;

                    objWfmData.FindEdgeCrossings(1000, objEdge, ref lstEdge, ref startEdge);

                    double dMaxDisplacement = Double.MaxValue;
                    // More than 6 edges, so at least 7, are needed; fewer set "Invalid signal."
                    // and return false.
                    if (lstEdge.Count > 6)
                    {
                        for (int i = 1; i < lstEdge.Count; i++)
                        {

                            dMaxDisplacement = Math.Min(dMaxDisplacement, lstEdge[i].EdgeValue - lstEdge[i - 1].EdgeValue);

                        }

                        // The smallest gap between neighbouring edges is taken as one bit.
                        // Example: SampleRate 1e-11 and a gap of 100 give 1 / 1e-9 = 1e9.
                        dDataRate = 1 / (objWfmData.SampleRate * dMaxDisplacement);

                    }

                    else
                    {
                        m_ErrorString = "Invalid signal.";
                        rtnFlag = false;
                    }
                }
                else
                {
                    rtnFlag = false;
                    m_ErrorString = "Signal acquisition failed. Please check the signal source";
                    FWAppObj.FWHost.StatusMessage = "Signal acquisition failed. Please check the signal source";
                }
            }
            catch (Exception)
            {
                rtnFlag = false;

            }
            return rtnFlag;
        }

        /// <summary>
        /// Same capture and save as the other overload, but the rate is taken from the file's
        /// SampleRate and multiplyfactor, with no edge search.
        /// </summary>
        public bool GetDataRate(string channel, int multiplyfactor, out double dDataRate)
        {

            bool rtnFlag = true;
            dDataRate = 0;
            try
            {
                this.SwitchOn(channel.ToString());
                this.AutoSet();
                System.Threading.Thread.Sleep(100);
                double dMaxsampRate = this.GetSampleRate();
                if (dMaxsampRate <= 0)
                {
                    dMaxsampRate = 8E+10;
                }

                this.SetHorizondalScalePerDiv(1 / dMaxsampRate * 10000 / 10);//Setting Horizontal Scale to resolve 10000 bits

                System.Threading.Thread.Sleep(100);

                if (RunSingle())
                {

                    string strFileSave = "";
                    this.SaveChannel(channel.ToString(), FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + "SampleDataRate", out strFileSave);

                    if (!File.Exists(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + "SampleDataRate.wfm"))
                    {

                        m_ErrorString = "Waveform file is not saved to measure the data rate.";

                        return false;

                    }

                    BeltaraWfmFormat objWfmData = new BeltaraWfmFormat(FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + "SampleDataRate.wfm", false);
                    objWfmData.ReadWaveform();
                    // The rate is 1 / SampleRate times multiplyfactor; for example SampleRate
                    // 1e-10 with factor 2 gives 2e10.
                    dDataRate = 1.0 / (double)(objWfmData.SampleRate) * (multiplyfactor);

                }
                else
                {
                    rtnFlag = false;
                    m_ErrorString = "Signal acquisition failed. Please check the signal source";
                    FWAppObj.FWHost.StatusMessage = "Signal acquisition failed. Please check the signal source";
                }
            }
            catch (Exception)
            {
                rtnFlag = false;

            }
            return rtnFlag;
        }

        /// <summary>
        /// Sets one channel's scale from an immediate peak-to-peak reading over a 10000-point
        /// record, then restores the earlier record length and sample rate.
        /// </summary>
        public void SetAutoVerticalScale(string channel)
        {
            long oldRecordLength = GetRecordLength();
            double oldSampleRate = GetSampleRate();


            SwitchOffAllChannel();
            Thread.Sleep(100);
            SwitchOn(channel);
            FWAppObj.FWHost.StatusLogger = "Setting Record Length to 10K points..";
            SetRecordLength(10000);
            int mItemNo = 1;
            int minItemNo = 2;

            WriteCmd("MEASUrement:IMMed:SOUrce CH" + channel);
            Thread.Sleep(50);
            WriteCmd("MEASUrement:IMMed:TYPe pk2pk");
            Thread.Sleep(50);
            // The channel is given as a digit and prefixed with CH for both the source and the
            // scale.
            string strValue = Query("MEASUrement:IMMed:VALue?");
            double dValue = 1;           
            double.TryParse(strValue, out dValue);
            FWAppObj.FWHost.StatusLogger = strValue + "------->>>>" + dValue;
            
            // Peak-to-peak divided by 8 spreads the signal over 8 divisions; example: 2.4 gives
            // 0.3 per division.
            double dVertScale = (dValue / 8);
            

            FWAppObj.FWHost.StatusLogger = "Vertical Scale Per division setting..";
            SetVerticalScalePerDiv("CH" + channel, dVertScale);
            FWAppObj.FWHost.StatusLogger = "Autoset in process..";
            // A saved value of 0, meaning it could not be read, is not written back.
            if(oldRecordLength>0)
            SetRecordLength(oldRecordLength);
            if(oldSampleRate>0)
            SetSampleRate(oldSampleRate);       
       
        }

        public void SetAllCursorsMnemonicPositionToCenter()
        {
            // Sets offset and position to 0 on channels 1 to 4, with a 100 ms pause per channel.
            for (int i = 1; i <= 4; i++)
            {

                WriteCmd("CH" + i + ":OFFSET " + 0);
                WriteCmd("CH" + i + ":POSition " + 0);
                Thread.Sleep(100);
            }
        }

        public void RecallScopeSetup(string filePath)
        {
            // Sends the recall only, with none of RecallSetup's name resolution or waiting.
            WriteCmd("RECALL:SETUP \"" + filePath + "\"");
        }

        public void ScopeAutoSet()
        {
            try
            {
                string strData = "";

                // Starts the instrument's own autoset, then waits for it to finish using the same
                // polling as the save routines.
                this.WriteCmd("AUTOSet");

                bool flagDone = false;
                int iCount = 0;
                // Running out of polls still switches the horizontal mode to manual; only
                // exceptions skip that step.
                while (!flagDone)
                {
                    this.WriteCmd("*OPC?");
                    this.ReadCmd(ref strData);
                    if (strData.Contains("1"))
                        flagDone = true;
                    System.Threading.Thread.Sleep(1000);
                    iCount++;
                    if (iCount >= (Timeout / 1000))
                    {
                        break;
                    }
                }


                // Manual mode is set once autoset has completed.
                this.WriteCmd(":HORIZONTAL:Mode MANUAL");
            }
            catch (Exception e)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BeltaraScope: ScopeSetup -> ", e);
            }

        }

        public void EdgeTrigger()
        {
            this.WriteCmd("TRIGGER:A:Type EDGE");
        }

        public void SetProbeSetting(string channel)
        {

            // Switches the channel to manual probe control with fixed range and internal
            // termination values.
            this.WriteCmd("CH" + channel + ":ProbeControl Manual");
            System.Threading.Thread.Sleep(50);
            this.WriteCmd("CH" + channel + ":PROBE:Range ATTEN12_5X");
            WriteCmd("CH" + channel + ":VTERM:MODE Internal");
            System.Threading.Thread.Sleep(50);
            WriteCmd("CH" + channel + ":VTERM:BIAS 3.3");


        }

        public bool SetAcqMode(AcqMode mode)
        {
            bool rtnVal = true;
            try
            {

                // Modes other than the three listed send nothing and return true.
                if (mode == AcqMode.SAMPLE_RTIME)
                    rtnVal = (this.WriteCmd("ACQuire:MODE SAMple"));
                else if (mode == AcqMode.PEAK_DETECT)
                    rtnVal = (this.WriteCmd("ACQuire:MODE PEAKdetect"));
                else if (mode == AcqMode.HIGH_RES)
                    rtnVal = (this.WriteCmd("ACQuire:MODE HIRes"));

            }
            catch (Exception)
            {
                rtnVal = false;
            }
            return rtnVal;
        }

        #endregion

        public string SaveWaveformToLocal(string channel, string strFile)
        {

            // Saves the waveform on the instrument at a fixed temp path, then copies that file to
            // this computer.
            string strRemote = SaveWaveform(channel, "C:\\Temp\\Testing.wfm");
            string strTempfile = strFile;
            // A bare name goes to the app data Waveform folder, with .wfm added when missing; a
            // path is used as given.
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strTempfile = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFile;
                if (!strTempfile.ToUpper().EndsWith(".WFM"))
                {
                    strTempfile += ".wfm";
                }
            } 
            return CopyFile(strRemote, strTempfile);
        }

        public void AutoScaleFast(string[] channels)
        {
           // Uses a factor of 1.3, the same as the optional parameter's default.
           AutoScaleFast( channels,1.3);
        }
    }
}
