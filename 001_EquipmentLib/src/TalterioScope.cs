/*
 * Controls an oscilloscope over a VISA session by wrapping script-engine expressions in "VBS
 * '...'" commands and "VBS? 'Return = ...'" queries, all sent through the base Equipment's
 * WriteCmd, Query and ReadBinary. SetResourceName builds the resource string that Connect opens,
 * and Connect must succeed before the other calls are useful. Most setters go WriteVBSCmd, then
 * the overridden WriteCmd, then the base class. Getters go QueryVBS, then the overridden Query,
 * which also rewrites "LScope."-prefixed text, retries once after a remote-interface warning and
 * strips a leading "VBS" echo. Wait is the shared synchronisation step used between multi-step
 * sequences. Waveforms and screenshots are either saved on the instrument's disk and pulled back
 * with TRFL?, or read straight from the channel with WF?.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.Text;
using System.Windows.Forms;
using AppFrameWork.TestEquipmentObj;
using System.Linq;

namespace EquipmentLib
{
    public partial class TalterioScope : Equipment, IOscilloscope, IGenericIO
    {
        /// <summary>
        /// The constructor of the TalterioScope class.
        /// </summary>
        public TalterioScope()
        { 
            //Set the default character to indicate termination of bypassed message
            TerminationChar = '\n';
        }

        public void AutoScaleFast(string[] channels)
        {
            // Forwards to the two-argument overload with a fixed scale factor of 1.3.
            AutoScaleFast(channels, 1.3);
        }

        /// <summary>
        /// To get specific equipment vendor name.
        /// </summary>
        /// <returns>The vendor name of the equipment.</returns>
        public override string GetVendorName()
        {
            return "Talterio";
        }
        /// <summary>
        /// To get specific equipment type name.
        /// </summary>
        /// <returns>The equipment type name.</returns>
        public override string GetEquipmentTypeName()
        {
            return "TalterioScope";
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            // IPAddress.Parse throws on text that is not an IPv4 or IPv6 address, so the exception
            // itself is the test that selects the branch below.
            bool validIP = false;
            try
            {
                System.Net.IPAddress.Parse(strEquipmentAddress);
                validIP = true;
            }
            catch (Exception)
            {
                validIP = false;
            }
            if (validIP == true)
            {
                // A bare address gets the "TCPIP0::" prefix so VISA opens it as a TCP/IP resource;
                // anything else, such as a full VISA resource string or alias, is stored
                // unchanged.
                ResourceName = "TCPIP0::" + strEquipmentAddress;
            }
            else
            {
                ResourceName = strEquipmentAddress;
            }
            
        }

        //Overriden Connect() Method
        public override bool Connect()
        {
            try
            {
                // An open session is reused, so calling Connect twice never reopens or relocks the
                // resource.
                if (IsConnected == true)
                {
                    //already connected
                    return true;
                }

                // Opens with an exclusive read/write lock and a 15000 ms open timeout; any code
                // other than VI_SUCCESS leaves the connected flag false.
                if (m_VisaObject.Open(m_ResourceName, AccessMode.RWLock, 15000) == (int)VISAErrorCode.VI_SUCCESS)
                {
                    if (m_VisaObject != null)
                    {
                        // Termination must be configured before the identity read so that
                        // ReadString stops at TerminationChar, which the constructor sets to
                        // newline.
                        m_VisaObject.SetTerminationEnabled(true);
                        m_VisaObject.SetTerminationChar(TerminationChar);
                        m_VisaObject.SetTimeOut(Timeout);

                        //ask for Identification code
                        m_VisaObject.WriteString("*IDN?");

                        //delay for 0.5s                    
                        System.Threading.Thread.Sleep(500);

                        //show the name of equipment that we connected to
                        string strOut = m_VisaObject.ReadString();
                        FWDebug.PrintLine("Connected to scope: " + strOut);
                        // The flag is raised only after the *IDN? reply has been read, so a failed
                        // read lands in the catch and the method returns false.
                        this.m_IsConnected = true;
                    }
                    else
                    {
                        this.m_IsConnected = false;
                    }
                }
                else
                {
                    this.m_IsConnected = false;
                }

                return this.m_IsConnected;

            }
            catch (Exception e)
            {
                // Any exception from open, configuration or the identity exchange is logged and
                // reported as false; m_IsConnected keeps whatever value it had.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DebugModeNone, "Equipment Conncet Error " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The property that defines the scope helper
        /// </summary>
        /// 
        
        public IOscilloscopeHelper Helper
        {
            get
            {
                return null;
            }
            set
            {
                value = null;
            }
        }

        /// <summary>
        /// The property that defines the scope helper
        /// </summary>
        /// 
        
        public IOscilloscopeTriggerHelper TriggerHelper
        {
            get
            {
                return null;
            }
            set
            {
                value = null;
            }
        }


        public bool IsConnected
        {
            get
            {
                // Read-only view of the flag that only Connect sets in this class.
                return m_IsConnected;
            }
        }

        public void SetBandwidth(double dBandwidth)
        {
            double dMaxBandwidth;
            string strMaxBandwidth;
            List<double> lstBandwidth = new List<Double>() { 20E6, 200E6, 1E9, 3E9, 4E9, 6E9, 8E9, 13E9, 16E9};
            bool match = false;

            // The instrument's own maximum decides whether the request goes straight to "Full"; a
            // non-numeric reply makes double.Parse throw out of this method.
            strMaxBandwidth = QueryVBS("app.Acquisition.MaxBandwidth");
            dMaxBandwidth = double.Parse(strMaxBandwidth);

            // At or above the maximum, channels C1 to C4 are all set to the "Full" limit and the
            // list below is not consulted.
            if (dBandwidth >= dMaxBandwidth)
            {
                for (int i = 1; i <= 4; i++)
                {
                    WriteVBSCmd("app.Acquisition.C" + i.ToString() + ".BandwidthLimit=\"" + "Full" + "\"");
                }
                FWDebug.Print("Bandwidth set to Max(" + strMaxBandwidth + "Hz)\n");
            }
            else
            {
                // The list is ascending, so the first entry at or above the request is the
                // smallest standard limit that still passes it; for example, 250E6 skips 20E6 and
                // 200E6 and selects 1E9.
                for (int n = 0; n < lstBandwidth.Count; n++)
                {
                    if (dBandwidth <= lstBandwidth[n])
                    {
                        // Integer truncation splits the units: 200E6 gives iGHZ = 0 and iMHZ =
                        // 200, so it is written as "200MHZ", while 1E9 gives iGHZ = 1 and is
                        // written as "1GHZ".
                        long iGHZ = (Int64)(lstBandwidth[n] / (1E9));
                        long iMHZ = (Int64)(lstBandwidth[n] / (1E6));
                        if (iGHZ >= 1)
                        {
                            for (int i = 1; i <= 4; i++)
                            {
                                //Try GHZ
                                WriteVBSCmd("app.Acquisition.C" + i.ToString() + ".BandwidthLimit=\"" + iGHZ.ToString() + "GHZ\"");
                            }

                            // Reads back C1 only, removes the unit, scales it to hertz and
                            // compares it with the list entry; a reply that is not a bare number,
                            // such as "Full", makes Int64.Parse throw.
                            if ((Int64.Parse(QueryVBS("app.Acquisition.C1.BandwidthLimit").ToUpper().Replace("GHZ","")) * 1E9) == (Int64)(lstBandwidth[n]))
                            {
                                match = true;
                                break;
                            }
                        }
                        else
                        {
                            for (int i = 1; i <= 4; i++)
                            {
                                //Try MHZ
                                WriteVBSCmd("app.Acquisition.C" + i.ToString() + ".BandwidthLimit=\"" + iMHZ.ToString() + "MHZ\"");
                            }

                            if ((Int64.Parse(QueryVBS("app.Acquisition.C1.BandwidthLimit").ToUpper().Replace("MHZ", "")) * 1E6) == (Int64)(lstBandwidth[n]))
                            {
                                match = true;
                                break;
                            }
                        }
                    }
                    // Runs at the end of every list pass that did not confirm a match, including
                    // passes whose entry was below the request, so "Full" is written to all four
                    // channels before the next candidate is tried.
                    if (match == false)
                    {
                        for (int i = 1; i <= 4; i++)
                        {
                            WriteVBSCmd("app.Acquisition.C" + i.ToString() + ".BandwidthLimit=\"" + "Full" + "\"");
                        }
                        FWDebug.Print("Bandwidth set to Max(" + strMaxBandwidth + "Hz)\n");
                    }
                }
            }
        }

        public string GetSerialNumber()
        {
            return QueryVBS("app.SerialNumber");
        }

        public bool Run()
        {
            // Returns true without reading anything back from the instrument; Stop and
            // SetTriggerMode below behave the same way.
            WriteVBSCmd("app.Acquisition.TriggerMode=\"Normal\"");
            return true;
        }

        public bool Stop()
        {
            WriteVBSCmd("app.Acquisition.TriggerMode=\"Stopped\"");
            return true;
        }
        public bool RunSingle()
        {
            WriteVBSCmd("app.Acquisition.TriggerMode=\"Single\"");
            // Unlike RunSingleWithoutWait, this blocks in Wait until the instrument reports idle.
            Wait();
            return true;
        }

        public bool Clear()
        {
            // Acquisition is stopped before the sweeps are cleared; the method always returns
            // true.
            WriteVBSCmd("app.Acquisition.TriggerMode=\"Stopped\"");
            //Clear Sweeps        
            WriteVBSCmd("app.ClearSweeps");
            return true;
        }

        public bool SetRecordLength(long recLength)
        {
            double dSampleRate = GetSampleRate();
            // Despite its name, secondPerDiv holds the whole-screen duration; the division by 10
            // below converts it to per-division time. For example, 100000 points at 10E9 samples/s
            // gives 1E-5 s, which becomes 1E-6 s/div.
            double secondPerDiv = recLength / dSampleRate;
            SetHorizontalScalePerDiv(secondPerDiv / 10);

            return true;
        }

        public long GetRecordLength()
        {
            double dSampleRate = GetSampleRate();
            // Inverse of SetRecordLength: 1E-6 s/div times 10 divisions times 10E9 samples/s gives
            // 100000, with any fraction truncated by the Int64 cast.
            return (Int64)(GetHorizontalScalePerDiv() * 10 * dSampleRate);
        }

        public bool SetTriggerPosition(double triggerPos)
        {
            // The *OPC? round trip makes the call return only after the instrument has answered,
            // so the new offset is in place for the next command.
            WriteVBSCmd("app.Acquisition.Horizontal.HorOffset=" + triggerPos.ToString());
            Query("*OPC?");
            return true;
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel)
        {
            // The property name is assembled without a dot, so channel 2 addresses
            // Trigger.C2Level.
            WriteVBSCmd("app.Acquisition.Trigger.C" + iChannel.ToString() + "Level=" + dTriggeLevel.ToString());
            Query("*OPC?");
            return true;
        }

        public double GetTriggerPosition()
        {
            return double.Parse(QueryVBS("app.Acquisition.Horizontal.HorOffset"));
        }
        public double GetVerticalScalePerDiv(int channelNo)
        {
            return double.Parse(QueryVBS("app.Acquisition.C" + channelNo.ToString() + ".VerScale")); 
        }

        public void SetVerticalScalePerDiv(int channelNo, double vertScale)
        {
            // Integer-channel overloads address only acquisition channels (C prefix); the string
            // overloads below can also reach F functions.
            WriteVBSCmd("app.Acquisition.C" + channelNo.ToString() + ".VerScale=" + vertScale.ToString());
        }
        public void SetOffset(int channelNo, double dOffset)
        {
            WriteVBSCmd("app.Acquisition.C" + channelNo.ToString() + ".VerOffset=" + dOffset.ToString());
        }

        public double GetOffset(int channelNo)
        {
            return double.Parse(QueryVBS("app.Acquisition.C" + channelNo.ToString() + ".VerOffset"));
        }

        public void SetVerticalScalePerDiv(string strChannel,double verScale)
        {
            string strChanNum;
            // Only the last character is taken as the channel number, so single-digit channels are
            // the only ones that can be addressed: "C3" gives "3" and "F2" gives "2".
            strChanNum = strChannel.Trim().Substring(strChannel.Length-1);
            // Any name starting with C, in either case, goes to an acquisition channel; every
            // other name is treated as an F function.
            if (strChannel.ToUpper().StartsWith("C"))
            {
                WriteVBSCmd("app.Acquisition.C" + strChanNum + ".VerScale = " + verScale.ToString());
            }
            else
            {
                WriteVBSCmd("app.Acquisition.F" + strChanNum + ".VerScale = " + verScale.ToString());
            }
        }

        public double GetVerticalScalePerDiv(string strChannel)
        {
            string strChanNum;
            strChanNum = strChannel.Trim().Substring(strChannel.Length - 1);
            if (strChannel.ToUpper().StartsWith("C"))
            {
                return double.Parse(QueryVBS("app.Acquisition.C" + strChanNum + ".VerScale"));
            }
            else
            {
                return double.Parse(QueryVBS("app.Acquisition.F" + strChanNum + ".VerScale"));
            }
        }
        public void SetOffset(string strChannel,double dOffset)
        {
            string strChanNum;            
            // Here the prefix is tested before the number is extracted, but both branches take the
            // final character as the number.
            if (strChannel.ToUpper().StartsWith("C"))
            {
                strChanNum = strChannel.Trim().Substring(strChannel.Length - 1);
                WriteVBSCmd("app.Acquisition.C" + strChanNum + ".VerOffset = " + dOffset.ToString());
            }
            else
            {
                string strOffsetChanNum;
                strOffsetChanNum = strChannel.Trim().Substring(strChannel.Length - 1);
                WriteVBSCmd("app.Acquisition.F" + strOffsetChanNum + ".VerOffset = " + dOffset.ToString());
            }
        }

        public double GetOffset(string strChannel)
        {
            string strChanNum;

            strChanNum = strChannel.Trim().Substring(strChannel.Length - 1);
            if (strChannel.ToUpper().StartsWith("C"))
            {
                return double.Parse(QueryVBS("app.Acquisition.C" + strChanNum + ".VerOffset"));
            }
            else
            {
                return double.Parse(QueryVBS("app.Acquisition.F" + strChanNum + ".VerOffset"));
            }
        }
      
        public void AutoSet()
        {
            // Runs the instrument's full automatic setup, then blocks in Wait until it is idle.
            WriteVBSCmd("app.AutoSetup");
            Wait();
        }

        public void AutoSet(string channel)
        {
            // Forwards with a scale factor of 1.15.
            AutoSet(channel, 1.15);
        }

        public void AutoSet(string channel, double dScaleFactor)
        {
            //trim for channel
            try
            {
                // A purely numeric name such as "2" becomes "C2"; any other text makes int.Parse
                // throw, which is swallowed so the name checks below can handle it.
                int iChNo = int.Parse(channel);
                channel = "C" + iChNo.ToString();
            }
            catch (Exception)
            {
            }

            // Names containing CH or CHAN keep only their last character, so "Channel3" becomes
            // "C3"; names containing MATH or FUNC become F plus the last character, so "Math1"
            // becomes "F1".
            if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                channel = "C" + channel.Trim()[channel.Length - 1].ToString();
            }
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                channel = "F" + channel.Trim()[channel.Length - 1].ToString();
            }

            string strCh = channel.Trim();
            // Acquisition channels are measured after fresh acquisitions; every other name is
            // handled as a math function through its zoom settings.
            if (strCh.ToUpper().StartsWith("C"))
            {             
                WriteVBSCmd("app.Acquisition." + strCh + ".VerScaleVariable = true");
                Wait();
                //Set trigger source to the channel. 
                WriteVBSCmd("app.Acquisition.Trigger.Source = \"" + strCh + "\"");
                //protection in case Software Assisted Trigger is called after being disabled previously in a session.
                WriteVBSCmd("On Error Resume Next : app.Acquisition.Trigger.SoftwareAssistedTrigger.Enable = true");
                // With the trigger moved to this channel and software-assisted triggering enabled
                // (errors in that command are ignored by On Error Resume Next), one acquisition is
                // taken before the time base is read.
                WriteVBSCmd("app.Acquisition.Acquire(1)");
                Wait();

                //Save off the original Horizontal Scale
                double hscale = this.GetHorizontalScalePerDiv();
                // The current horizontal scale is saved so it can be restored at the end; the time
                // base is changed below for the measurement.
                Wait();

                // On success the configured memory length sets the time base through
                // SetRecordLength; if the property is missing or not a number, the catch switches
                // the trace on and uses 5 ns/div.
                long lAutoScaleMemLength = 100000; 
                try
                {
                    //Get memory length
                    lAutoScaleMemLength = long.Parse(this.GetEquipmentProperty("AutoScaleMemoryLength"));
                    this.SetRecordLength(lAutoScaleMemLength);
                }
                catch (Exception)
                {
                    //Set Horizontal to 5ns
                    WriteCmd("C" + strCh.Last() + ":TRA ON;TDIV 5n");
                }

                //Set Vertical to 500mV
                WriteCmd("C" + strCh.Last() + ":VDIV 0.5");
                Wait();

                //Re-acquire to make sure things changed.
                WriteVBSCmd("app.Acquisition.Acquire(1)");

                //Set Up Measurements
                WriteVBSCmd("app.Measure.P1.Source1 = \"" + strCh + "\"");
                // P1 and P2 are the measurement slots this routine takes over; any user setup in
                // them is replaced and left pointing at this channel afterwards.
                WriteVBSCmd("app.Measure.P2.Source1 = \"" + strCh + "\"");
                Wait();

                //Set the Max and Min measurements for P1 & P2. Need Max and Min to get a real peak peak
                WriteVBSCmd("app.Measure.P1.ParamEngine = \"Max\"");
                WriteVBSCmd("app.Measure.P1.Source1 = \"" + strCh + "\"");
                WriteVBSCmd("app.Measure.P2.ParamEngine = \"Min\"");
                WriteVBSCmd("app.Measure.P2.Source1 = \"" + strCh + "\"");
                WriteVBSCmd("app.Measure.P1.View = true");
                WriteVBSCmd("app.Measure.P2.View = true");
                // Each slot's Source1 is written again after its ParamEngine change, so both
                // measurements point at this channel even if changing the engine reset the source.
                Wait();

                //Need to re-aquire 5 times for the value to settle
                for (int i = 0; i < 5; i++)
                {
                    WriteVBSCmd("app.Acquisition.Acquire(1)");
                    // Five acquisitions in a row let Max and Min settle on the new vertical and
                    // horizontal settings before they are read.
                    Wait();
                }

                //Get the measurement values                             
                double dMax = double.Parse(this.QueryVBS("app.Measure.P1.Out.Result.Value"));                    
                double dMin = double.Parse(this.QueryVBS("app.Measure.P2.Out.Result.Value"));    

                // Midpoint of the two readings, reset to 0 when it lies outside ±0.05; for
                // example, Max 1.2 and Min -0.8 give 0.2, which is reset to 0.
                double dOffset = (dMax + dMin) / 2;
                if (dOffset > 0.05)
                {
                    dOffset = 0;
                }

                if (dOffset < -0.05)
                {
                    dOffset = 0;
                }
                Wait();     
                
                //Calculate Scale, Keep Track of most extreme scales, Calculate Offset
                WriteVBSCmd(strCh + "Scale = (app.Measure.P1.Out.Result.Value - app.Measure.P2.Out.Result.Value) / 5");
                WriteVBSCmd(strCh + "Offset = (app.Measure.P1.Out.Result.Value + app.Measure.P2.Out.Result.Value) / 2");

                //Set the Scale and offset
                WriteVBSCmd("app.Acquisition." + strCh + ".VerScale = " + strCh + "Scale ");
                // The offset is written negated so that the midpoint of the signal sits at screen
                // centre.
                WriteVBSCmd("app.Acquisition." + strCh + ".VerOffset = " + "-" + strCh + "Offset");
                //Load the new record trace (before restoring horizontal)
                WriteVBSCmd("app.Acquisition.Acquire(1)");

                //Restore things
                SetHorizondalScalePerDiv(hscale);
               
            }
            else// Math Channel
            {
                //Set the Scale and offset to 0
                WriteVBSCmd("app.Math." + strCh + ".Zoom.VerScale = 1.0");
                // Zoom is reset to scale 1.0 and centre 0.0 first; the math path takes no
                // acquisitions of its own and measures the current function result.
                WriteVBSCmd("app.Math." + strCh + ".Zoom.VerCenter = 0.0");

                WriteVBSCmd("app.Measure.P1.Source1 = \"" + strCh + "\"");
                WriteVBSCmd("app.Measure.P2.Source1 = \"" + strCh + "\"");
                Wait();

                //Set the Max and Min measurements for P1 & P2. Need Max and Min to get a real peak peak
                WriteVBSCmd("app.Measure.P1.ParamEngine = \"Max\"");
                WriteVBSCmd("app.Measure.P1.Source1 = \"" + strCh + "\"");
                WriteVBSCmd("app.Measure.P2.ParamEngine = \"Min\"");
                WriteVBSCmd("app.Measure.P2.Source1 = \"" + strCh + "\"");
                WriteVBSCmd("app.Measure.P1.View = true");
                WriteVBSCmd("app.Measure.P2.View = true");
                Wait();

                //Get the measurement values  
                double dMax = double.Parse(this.QueryVBS("app.Measure.P1.Out.Result.Value"));
                double dMin = double.Parse(this.QueryVBS("app.Measure.P2.Out.Result.Value"));

                double dOffset = (dMax + dMin) / 2;
                if (dOffset > 0.05)
                {
                    dOffset = 0;
                }

                if (dOffset < -0.05)
                {
                    dOffset = 0;
                }
                Wait();

                //Calculate Scale, Keep Track of most extreme scales, Calculate Offset
                WriteVBSCmd(strCh + "Scale = (app.Measure.P1.Out.Result.Value - app.Measure.P2.Out.Result.Value) / 5");
                WriteVBSCmd(strCh + "Offset = (app.Measure.P1.Out.Result.Value + app.Measure.P2.Out.Result.Value) / 2");

                //Set the Scale and offset
                WriteVBSCmd("app.Math." + strCh + ".Zoom.VerScale= " + strCh + "Scale");
                // This writes the centre of the math channel named by strCh.
                WriteVBSCmd("app.Math." + strCh + ".Zoom.VerCenter = -" + strCh + "Offset");
            }

            // One final Wait serves both branches, so the method returns only after the last scale
            // or offset command has been processed.
            Wait();
        }

        public void SwitchOnAllChannel()
        {
            // Always addresses the fixed channels C1 to C4, waiting for idle after each one.
            for (int i = 1; i <= 4; i++)
            {
                WriteCmd("C" + i.ToString() + ":TRA ON");
                Wait();
            }
        }

        public void SwitchOffAllChannel()
        {
            // The off commands use fixed 200 ms sleeps instead of Wait, so no idle state is
            // confirmed afterwards.
            WriteCmd("C1:TRA OFF\n");
            System.Threading.Thread.Sleep(200);
            WriteCmd("C2:TRA OFF\n");
            System.Threading.Thread.Sleep(200);
            WriteCmd("C3:TRA OFF\n");
            System.Threading.Thread.Sleep(200);
            WriteCmd("C4:TRA OFF\n");
            System.Threading.Thread.Sleep(200);
        }

        public void SwitchOn(string channel)
        {
            //trim for channel
            try
            {
                // The same name normalisation as AutoSet: "2" becomes "C2", "Ch2" becomes "C2" and
                // "Func1" becomes "F1".
                int iChNo = int.Parse(channel);
                channel = "C" + iChNo.ToString();
            }
            catch (Exception)
            {
            }
            if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                channel = "C" + channel.Trim()[channel.Length - 1].ToString();
            }
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                channel = "F" + channel.Trim()[channel.Length - 1].ToString();
            }
            // Fixed 200 ms pauses before and after the command stand in for a Wait or *OPC?
            // handshake.
            System.Threading.Thread.Sleep(200);
            WriteCmd(channel + ":TRA ON\n");
            System.Threading.Thread.Sleep(200);
        }

        public void SwitchOff(string channel)
        {
            //trim for channel
            try
            {
                int iChNo = int.Parse(channel);
                channel = "C" + iChNo.ToString();
            }
            catch (Exception)
            {
            }
            if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                channel = "C" + channel.Trim()[channel.Length - 1].ToString();
            }
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                channel = "F" + channel.Trim()[channel.Length - 1].ToString();
            }
            System.Threading.Thread.Sleep(200);
            WriteCmd(channel + ":TRA OFF\n");
            System.Threading.Thread.Sleep(200);
        }

        public bool GetChannelDisplay(string channel)
        {
            //trim for channel
            try
            {
                int iChNo = int.Parse(channel);
                channel = "C" + iChNo.ToString();
            }
            catch (Exception)
            {
            }
            if (channel.ToUpper().Contains("CHAN") || channel.ToUpper().Contains("CH"))
            {
                channel = "C" + channel.Trim()[channel.Length - 1].ToString();
            }
            if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
            {
                channel = "F" + channel.Trim()[channel.Length - 1].ToString();
            }
            
            string retStr;
            // Math names are also queried under app.Acquisition, just like channels.
            retStr = this.QueryVBS("app.Acquisition." + channel + ".View");
            // bool.Parse accepts only True or False, in any case; any other reply throws out of
            // this method.
            return bool.Parse(retStr);
        }

        public override string GetSavedFilePath()
        {
            // Base folder for setup files, one subfolder per application name, ending with a
            // backslash.
            return "C:\\BRIVATRA\\Talterio\\Setup" + "\\" + FWAppObj.GetAppName()+ "\\";
        }

        public bool SaveSetup(string absLocation)
        {
            bool bRet = true;
            try
            {
                // A name with no slash or backslash is treated as bare and placed under
                // GetSavedFilePath; any path containing a separator is used as given.
                if(!(absLocation.Contains("\\") || absLocation.Contains("/")))
                {
                    absLocation = this.GetSavedFilePath() + "\\" + absLocation;
                }

                // The check is on the letters "lss" without the dot, case-insensitive; for
                // example, "bench1" becomes "bench1.lss".
                if (!absLocation.ToLower().EndsWith("lss"))
                {
                    absLocation = absLocation + ".lss";
                }

                // Directory and file name are sent as separate properties, so the path must be one
                // the instrument itself can resolve.
                WriteVBSCmd("app.SaveRecall.Setup.PanelDir=\"" + Path.GetDirectoryName(absLocation) + "\"");
                WriteVBSCmd("app.SaveRecall.Setup.PanelFilename=\"" + Path.GetFileName(absLocation) + "\"");
                WriteVBSCmd("app.SaveRecall.Setup.DoSavePanel");
                System.Threading.Thread.Sleep(500);
                // After the save command there is a 500 ms pause, an *OPC? round trip and then a
                // further 4 s sleep, giving the panel write time to finish.
                Query("*OPC?");

                System.Threading.Thread.Sleep(4000);
            }
            catch(Exception ex)
            {
                // Only exceptions turn into false; true does not confirm that the instrument
                // actually wrote the file.
                bRet = false;
            }

            return bRet;
        }

        public bool RecallSetup(string absLocation)
        {
            bool bRet = true;
            try
            {
                // Uses the same bare-name and ".lss" rules as SaveSetup, so a name saved there
                // recalls here unchanged.
                if (!(absLocation.Contains("\\") || absLocation.Contains("/")))
                {
                    absLocation = this.GetSavedFilePath() + "\\" + absLocation;
                }

                if (!absLocation.ToLower().EndsWith("lss"))
                {
                    absLocation = absLocation + ".lss";
                }

                WriteVBSCmd("app.SaveRecall.Setup.PanelDir=\"" + Path.GetDirectoryName(absLocation) + "\"");
                WriteVBSCmd("app.SaveRecall.Setup.PanelFilename=\"" + Path.GetFileName(absLocation) + "\"");
                WriteVBSCmd("app.SaveRecall.Setup.DoRecallPanel");
                System.Threading.Thread.Sleep(500);
                Query("*OPC?");

                //delay for 4s                    
                System.Threading.Thread.Sleep(4000);
            }
            catch (Exception ex)
            {
                bRet = false;
            }

            return bRet;
        }

        public override void DefaultSetup()
        {            
            // Recalls the factory panel, then sleeps 1 s, waits for idle and makes a final *OPC?
            // round trip.
            WriteVBSCmd("app.SaveRecall.Setup.DoRecallDefaultPanel");
            System.Threading.Thread.Sleep(1000);
            Wait();
            Query("*OPC?");
        }
        public double GetSampleRate()
        {
            return double.Parse(QueryVBS("app.Acquisition.Horizontal.SampleRate"));
        }

        public bool SetSampleRate(double sampleRate)
        {
            // The horizontal mode is switched to FixedSampleRate before the rate is written, and
            // the two commands are sent in that order.
            WriteVBSCmd("app.Acquisition.Horizontal.Maximize=\"FixedSampleRate\"");
            WriteVBSCmd("app.Acquisition.Horizontal.SampleRate="+sampleRate.ToString());
            return true;
        }
       
        public bool SetSampleRate(string sampleRate)
        {
            WriteVBSCmd("app.Acquisition.Horizontal.Maximize=\"FixedSampleRate\"");
            // The mode command has already been sent when a non-numeric string makes double.Parse
            // throw here.
            WriteVBSCmd("app.Acquisition.Horizontal.SampleRate="+double.Parse(sampleRate));
            return true;
        }
        public bool SetHorizondalScalePerDiv(double hscale)
        {
            // Sends the same command as SetHorizontalScalePerDiv; AutoSet uses this spelling to
            // restore the saved time base.
            WriteVBSCmd("app.Acquisition.Horizontal.HorScale=" + hscale.ToString());
            return true;
        }

        public bool SetHorizondalScalePerDiv(string hscale)
        {
            // The text is sent unvalidated, so units or formatting must already be in a form the
            // instrument accepts.
            WriteVBSCmd("app.Acquisition.Horizontal.HorScale=" + hscale);
            return true;
        }
        public double GetHorizondalScalePerDiv()
        {
            return double.Parse(QueryVBS("app.Acquisition.Horizontal.HorScale"));
        }

        public bool SetHorizontalScalePerDiv(double hscale)
        {
            WriteVBSCmd("app.Acquisition.Horizontal.HorScale=" + hscale.ToString());
            return true;
        }

        public bool SetHorizontalScalePerDiv(string hscale)
        {
            WriteVBSCmd("app.Acquisition.Horizontal.HorScale=" + hscale);
            return true;
        }
        public double GetHorizontalScalePerDiv()
        {
            return double.Parse(QueryVBS("app.Acquisition.Horizontal.HorScale"));
        }

        public double GetMeasurement(string strMeasType)
        {           
            // Any name starting with P is treated as a slot name such as "P3" and read directly;
            // this includes parameter names that begin with P.
            if(strMeasType.ToUpper().StartsWith("P"))
            {
                return double.Parse(Query("LScope.app.Measure." + strMeasType + ".Out.Result.Value"));
            }
            else
            {
                // Otherwise slots P1 to P12 are scanned and the first whose engine name matches,
                // ignoring case, is read; for example, "Max" after AutoSet resolves to P1.
                for(int i = 1; i<= 12; i++)
                {
                    if(Query("LScope.app.Measure.P"+ i.ToString()+".ParamEngine").Trim().ToUpper() == strMeasType.ToUpper())
                    {
                        return double.Parse(Query("LScope.app.Measure.P" + i.ToString() + ".Out.Result.Value"));
                    }
                }
            }
            // Returned when no slot uses the requested engine, so callers must check for this
            // value rather than expect an exception.
            return 9E+36;

        }

        public override bool WriteCmd(string command)
        {
            // Commands beginning with LScope, in any case after trimming, are turned into VBS
            // commands. The whole string is uppercased first, so "LScope.app.Measure.StatsOn=true"
            // becomes "VBS 'APP.MEASURE.STATSON=TRUE'".
            if (command.Trim().ToUpper().StartsWith("LSCOPE"))
            {
                command = command.ToUpper().Replace("LSCOPE.", "VBS '") + "'";
            }
            return base.WriteCmd(command);
        }

        public bool WriteVBSCmd(string command)
        {
            // The wrapped text starts with "VBS", not "LSCOPE", so the WriteCmd override passes it
            // through unchanged.
            command = "VBS '" + command + "'";
            return WriteCmd(command);
        }

        public string QueryVBS(string query)
        {
            // The instrument evaluates the expression and returns it through the Return variable;
            // the reply is trimmed after Query has removed its "VBS" echo.
            query = "VBS? 'Return = " + query+"'";
            return Query(query).Trim();

        }

        public override string Query(string query)
        {

            if (query.Trim().ToUpper().StartsWith("LSCOPE"))
            {
                // A trailing '?' is removed before wrapping, because the query form is carried by
                // the "VBS?" header.
                if(query.EndsWith("?"))
                {
                    query = query.TrimEnd('?');
                }
                query = query.ToUpper().Replace("LSCOPE.", "VBS? 'Return = ") + "'";
            }

            string strRet = base.Query(query);
                        

            // On this exact warning text a modal dialog blocks the calling thread until it is
            // dismissed; the query is then sent once more and that second reply is used whatever
            // it contains.
            if (strRet.Trim()== "WARNING : CURRENT REMOTE CONTROL INTERFACE IS TCPIP")
            {
                MessageBox.Show("Current scope remote control interface is TCPIP. Please change remote control interface to LXI to continue.", "Please change remote settings");
                strRet = base.Query(query);
            }

            if (strRet.ToUpper().StartsWith("VBS"))
            {
                // Replies echoed with a "VBS" header lose their first three characters and are
                // trimmed; for example, "VBS 2.5" becomes "2.5".
                return strRet.Substring(3,strRet.Length-3).Trim();
            }

            return strRet; 
        }

        public bool SaveWaveform(string wfmSource, string absLocation, out  string savedFileAbsLocation)
        {
            savedFileAbsLocation= "";

            string strSource = wfmSource;
            //trim for channel
            try
            {
                // Uses the same channel-name normalisation as AutoSet, producing names such as
                // "C1" or "F2" for the SaveSource property.
                int iChNo = int.Parse(wfmSource);
                strSource = "C" + iChNo.ToString();
            }
            catch (Exception)
            {
            }

            if (strSource.ToUpper().Contains("CHAN") || strSource.ToUpper().Contains("CH"))
            {
                strSource = "C" + strSource.Trim()[strSource.Length - 1].ToString();
            }
            if (strSource.ToUpper().Contains("MATH") || strSource.ToUpper().Contains("FUNC"))
            {
                strSource = "F" + strSource.Trim()[strSource.Length - 1].ToString();
            }

            var strCh = strSource;            
            var strFile = absLocation;
            var strFilePath = "";

            

            // A colon, slash or backslash marks a full path; a bare name goes under the
            // application's data folder in a Waveform subfolder, and ".trc" is appended when
            // missing.
            if (strFile.Contains(":") || strFile.Contains("/") || strFile.Contains("\\"))
            {
                strFilePath = strFile;
            }
            else
            {
                strFilePath = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFile;
            }

            if (!strFilePath.ToUpper().EndsWith(".TRC"))
            {
                strFilePath = strFilePath + ".trc";
            }

            // The same path string is used on the instrument's disk: any existing file is deleted
            // and the directory created there before the save settings are written.
            DeleteFile(strFilePath);

            FWDebug.Print("File path " + strFilePath + "\n");
            CreateDirectory(Path.GetDirectoryName(strFilePath));
            WriteVBSCmd("app.SaveRecall.Utilities.Directory = \"" + Path.GetDirectoryName(strFilePath) + "\"");
            //Set so that no counter no and prefix is added
            WriteVBSCmd("app.SaveRecall.Waveform.EnableCounterSuffix = false");
            // With counter suffix and source prefix turned off, the saved name is exactly the
            // trace title, which is why the old file is deleted first.
            WriteVBSCmd("app.SaveRecall.Waveform.EnableSourcePrefix = false");
            WriteVBSCmd("app.SaveRecall.Waveform.WaveformDir = \"" + Path.GetDirectoryName(strFilePath) + "\"");            
            WriteVBSCmd("app.SaveRecall.Waveform.SaveSource = \"" + strCh + "\"");
            WriteVBSCmd("app.SaveRecall.Waveform.TraceTitle = \"" + Path.GetFileNameWithoutExtension(strFilePath) + "\"");
            WriteVBSCmd("app.SaveRecall.Waveform.WaveFormat = \"Binary\"");
            WriteVBSCmd("app.SaveRecall.Waveform.SaveFile");
            Wait();
            savedFileAbsLocation = strFilePath;
            // Always returns true once SaveFile and Wait complete; the out path is the computed
            // name, not one read back from the instrument.
            return true;
        }

        public string SaveWaveformFile(string channel, string strFile)
        {
            string strWfmFile="";
            // The bool result is discarded; callers get only the computed path.
            SaveWaveform(channel, strFile, out strWfmFile);
            return strWfmFile;
        }

        public void AutoScale(string[] channels)
        {
            // Channels are handled one after another; each AutoSet takes over P1, P2 and the
            // trigger source, so the last channel's settings are the ones left.
            foreach(var channel in channels)
            {
                this.AutoSet(channel);
            }
        }

        public void SetAutoVerticalScale(string channel)
        {
            AutoSet(channel);
        }
      
        public double GetMeasurementByStats(string strMeasType, string strStatsType)
        {
            WriteCmd("LScope.app.Measure.StatsOn=true");
            // Statistics are enabled, then the instrument is given up to Timeout/1000 in its
            // WaitUntilIdle before the *OPC? handshake.
            WriteVBSCmd("app.WaitUntilIdle(" + (Timeout/1000).ToString() + ")");
            Query("*OPC?");

            if (strMeasType.ToUpper().StartsWith("P"))
            {
                // strStatsType is inserted as a property between the slot and ".Result.Value", so
                // slot "P2" with type X reads app.Measure.P2.X.Result.Value.
                return double.Parse(Query("LScope.app.Measure." + strMeasType + "." + strStatsType + ".Result.Value"));
            }
            else
            {
                for (int i = 1; i <= 12; i++)
                {
                    if (Query("LScope.app.Measure.P" + i.ToString() + ".ParamEngine").Trim().ToUpper() == strMeasType.ToUpper())
                    {
                        return double.Parse(Query("LScope.app.Measure.P" + i.ToString() + "." + strStatsType + ".Result.Value"));
                    }
                }
            }
            // Same not-found value as GetMeasurement.
            return 9E+36;
        }

        public override bool Wait()
        {
            // The order is WaitUntilIdle, a 200 ms pause, then an *OPC? round trip, so Wait
            // returns only after the instrument has replied.
            WriteVBSCmd("app.WaitUntilIdle(" + (Timeout / 1000).ToString() + ")");
            System.Threading.Thread.Sleep(200); //wait till it's valid
            Query("*OPC?");
            return true;
        }

        public bool RunSingleWithoutWait()
        {
            // Arms a single acquisition and returns at once; AcquireWaveform and RunSingle use the
            // waiting form instead.
            WriteVBSCmd("app.Acquisition.TriggerMode=\"Single\"");
            return true;
        }
        public bool SetTriggerMode(bool isAuto)
        {
            if (isAuto)
            {
                WriteVBSCmd("app.Acquisition.TriggerMode=\"Auto\"");
            }
            else
            {
                WriteVBSCmd("app.Acquisition.TriggerMode=\"Normal\"");
            }

            return true;
        }

        public bool SetTriggerLevel(int iChannel, double dTriggeLevel, TriggerSlope slope)
        {
            // The level is written before the slope; both properties are named after the channel
            // without a dot, for example Trigger.C1Slope.
            WriteVBSCmd("app.Acquisition.Trigger.C" + iChannel.ToString() + "Level=" + dTriggeLevel.ToString());
            // NEGATIVE is the default, so any TriggerSlope value other than Positive or Either
            // produces NEGATIVE.
            string strSlope = "NEGATIVE";
            if(slope == TriggerSlope.Positive)
            {
                strSlope = "POSITIVE";
            }
            else if(slope == TriggerSlope.Either)
            {
                strSlope = "EITHER";
            }
            else if(slope == TriggerSlope.Negative)
            {
                strSlope = "NEGATIVE";
            }
            WriteVBSCmd("app.Acquisition.Trigger.C" + iChannel.ToString() + "Slope=\""+strSlope+"\"");
            return true;
        }

        public override string CaptureScreenshot(string strFileName)
        {
            
            // Synchronises with the instrument and maximises its application window before any
            // hard-copy settings are changed.
            Query("*OPC?");
            System.Threading.Thread.Sleep(500);

            string strTempDir;
            string strTempFileName;
            string strRemoteFileName;
            string strLocalFileName;

            strTempDir = "C:\\Temp";
            strLocalFileName = strFileName;
            // Fixed temporary name in the instrument's C:\Temp folder; the file is deleted once it
            // has been copied.
            strTempFileName = "TalterioG3LR1VeL4bsTempImage.png";

            //make sure in winform context
            WriteCmd("LScope.app.Maximize");
            System.Threading.Thread.Sleep(200);

            WriteVBSCmd("app.hardcopy.directory = \"C:\\Temp\"");
            Wait();
            WriteVBSCmd("app.HardCopy.SelectedPrinter = \"MicrosoftPrinttoPDF\"");
            WriteVBSCmd("app.HardCopy.Destination = \"File\"");
            // Configures a landscape PNG of the scope window on a black background, written to a
            // file in the temporary directory.
            WriteCmd("HCSU DEV, PNG,FORMAT,LANDSCAPE,BCKG,BLACK,DEST,FILE,DIR,\"" + strTempDir + "\",FILE, \"" + strTempFileName + "\",AREA,DSOWINDOW");
            Wait();
 
            // The hard-copy setup is read back and split on commas, and SCREEN_DUMP then produces
            // the file.
            string[] output = this.Query("HCSU?").Split(new char[] { ',' }).ToArray();
            WriteCmd("SCREEN_DUMP");
            Wait();

            // The entry after the last token exactly equal to FILE (tokens are not trimmed) is the
            // file name; if there is no such token, LastIndexOf returns -1, this becomes 0 and the
            // method returns null.
            int iFileIndex = Array.LastIndexOf(output, "FILE") + 1;

            if (iFileIndex == 0)
            {
                return null;
            }

            // A bare name is placed under the report folder in an Image subfolder, with ".png"
            // added when missing; a full path is used exactly as given, with no extension added.
            if (!(strFileName.Contains(":") || strFileName.Contains("/") || strFileName.Contains("\\")))
            {
                if (strLocalFileName.ToUpper().EndsWith(".PNG"))
                {
                    strLocalFileName = FWAppObj.GetAppReportPath() + "\\Image\\" + strFileName;
                }
                else
                {
                    strLocalFileName = FWAppObj.GetAppReportPath() + "\\Image\\" + strFileName + ".png";
                }
            }

            if (!Directory.Exists(Path.GetDirectoryName(strLocalFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strLocalFileName));
            }

            // Surrounding double quotes are stripped from the reported name before it is joined to
            // the temporary directory.
            strRemoteFileName = strTempDir + "\\" + output[iFileIndex].Trim(new char[] { '"' });
            // The result is whatever CopyFile returns: the local path, or an empty string when the
            // transfer was too short.
            string strOut = CopyFile(strRemoteFileName, strLocalFileName);

            //cleanup temp file
            DeleteFile(strRemoteFileName);

            return strOut;
        }
       
        public override bool IsScreenshotSupported()
        {
            return true;
        }

        public void CreateDirectory(string strDir)
        {
            // Runs on the instrument's HDD, not the local machine; the path is wrapped in single
            // quotes.
            WriteCmd("DIRectory DISK,HDD, ACTION,CREATE,'" + strDir + "'");

        }
        public void DeleteDirectory(string strDir)
        {
            WriteCmd("DIRectory DISK,HDD, ACTION,DELETE,'" + strDir + "'");
        }

        public void DeleteFile(string strFile)
        {
            string strDir;
            strDir = Path.GetDirectoryName(strFile);
            // The working directory is switched to the file's folder and confirmed with *OPC?
            // before DELF deletes the file by its full path.
            WriteCmd("DIRectory DISK,HDD, ACTION,SWITCH,'" + strDir + "'");
            Query("*OPC?");            
            WriteCmd("DELF DISK,HDD,FILE,'" + strFile + "'");
            Wait();
        }

        public string CopyFile(string strRemoteFileName, string LocalFileName)
        {
            Query("*OPC?");
            FWDebug.Print("FileName: " + strRemoteFileName + "\n");
            string strOut = "";
            // The transfer reply carries 9 trailing bytes that are not part of the file; replies
            // of 9 bytes or fewer are treated as empty.
            int iSzTailer = 9;
            try
            {
                // strOut is set before anything can throw, so after an error shown by the catch
                // the method still returns the local path.
                strOut = LocalFileName;
                //Get data
                WriteCmd("TRFL? DISK,HDD,FILE,'" + strRemoteFileName + "'");
                List<byte> outlst = ReadBinary();

                // For example, a 1009-byte reply writes 1000 bytes; a reply of exactly 9 bytes
                // returns an empty string.
                if (outlst.Count > iSzTailer)
                {
                    FWDebug.Print("Image Data Captured\n");
                }
                else
                {
                    return "";
                }

                //Trim tailing characters
                outlst.RemoveRange(outlst.Count-iSzTailer, iSzTailer);

                //Write to local file
                FWDebug.Print("Creating Local File.\n");
                FWDebug.Print("File path " + strOut + "\n");
                if (!Directory.Exists(Path.GetDirectoryName(strOut)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strOut));
                }
                // FileMode.Create overwrites any existing local file with the trimmed bytes.
                FileStream outf = new FileStream(strOut, FileMode.Create);
                BinaryWriter outputf = new BinaryWriter(outf);
                outputf.Write(outlst.ToArray());
                outputf.Close();
                outf.Close();
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Error: File " + strRemoteFileName + " cannot be copied from remote Scope.\n" + e.Message, "File Copy Errors", "OK");
            }

            return strOut;
        }

        public bool AcquireWaveform(int iNoAcquisition)
        {
            // Each pass is a RunSingle, which waits for idle; a count of zero or less takes no
            // acquisition and still returns true.
            for(int i = 0; i<iNoAcquisition; i++)
            {
                this.RunSingle();
            }
            return true;
        }

        /// <summary>
        /// Save the waveform to local disk. Unlike Scope's SaveWaveform, this is saved locally.
        /// Therefore, no access to remote machine is needed.
        /// </summary>
        /// <param name="channel">Channel to save</param>
        /// <param name="strFile">fullpath with filename</param>
        /// <returns>string.Empty if save failed</returns>
        public string SaveWaveformToLocal(string channel, string strFile)
        {
            // Uses the same channel-name normalisation as SaveWaveform, giving a "C" or "F" prefix
            // followed by the last character.
            string strSource = channel;
            //trim for channel
            try
            {
                int iChNo = int.Parse(channel);
                strSource = "C" + iChNo.ToString();
            }
            catch (Exception)
            {
            }
            if (strSource.ToUpper().Contains("CHAN") || strSource.ToUpper().Contains("CH"))
            {
                strSource = "C" + strSource.Trim()[strSource.Length - 1].ToString();
            }
            if (strSource.ToUpper().Contains("MATH") || strSource.ToUpper().Contains("FUNC"))
            {
                strSource = "F" + strSource.Trim()[strSource.Length - 1].ToString();
            }

            string strLocalFile = strFile;
            
            //Write to local file
            WriteCmd(strSource + ":WF?");
            // Reads the WF? reply for the normalised source directly from the session, without
            // using the instrument's disk.
            List<byte> lstTrace = this.ReadBinary();

            FWDebug.Print("Capturing Waveform\n");
            // A null or empty reply returns an empty string before any local file or directory is
            // created.
            if (lstTrace == null)
            {
                return "";
            }

            if (lstTrace.Count == 0)
            {
                return "";
            }

            string outputFileAbs = "";
            FWDebug.Print("Creating Waveform File.\n");

            // Uses the same path rules as SaveWaveform: a bare name goes under the Waveform folder
            // and ".trc" is appended when missing.
            if (strFile.Contains(":") || strFile.Contains("/") || strFile.Contains("\\"))
            {
                outputFileAbs = strFile;
            }
            else
            {
                outputFileAbs = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFile;
            }

            if (!outputFileAbs.ToUpper().EndsWith(".TRC"))
            {
                outputFileAbs = outputFileAbs + ".trc";
            }

            FWDebug.Print("File path " + outputFileAbs + "\n");

            if (!Directory.Exists(Path.GetDirectoryName(outputFileAbs)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(outputFileAbs));
            }
            FileStream outf = new FileStream(outputFileAbs, FileMode.Create);

            // The UTF8 encoding affects only string writes; the byte arrays below are written raw.
            BinaryWriter outputf = new BinaryWriter(outf, System.Text.Encoding.UTF8);
            string strSize = lstTrace.Count.ToString();
            // A length header is written before the data: "#", then the number of digits, then the
            // byte count; for example, 2048 bytes gives "#42048".
            outputf.Write(System.Text.Encoding.Default.GetBytes("#" + strSize.Length.ToString() + lstTrace.Count.ToString()));
            outputf.Write(lstTrace.ToArray());
            outputf.Close();
            outf.Close();

            return outputFileAbs;
        }
    }
}
