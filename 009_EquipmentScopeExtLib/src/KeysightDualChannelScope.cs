/*
 * Adds a vertical auto-set routine that sizes a channel's or function's vertical range from
 * measured maximum and minimum values, plus a default setup folder. AutoSet(channel) picks a scale
 * factor by scope family and passes it to the two-argument AutoSet. That method saves the record
 * length, shortens it for the scaling captures and restores it in its finally block. Function and
 * math channels take a range-based path that returns early. Physical channels take a
 * scale-per-division path that temporarily turns off differential mode and the ISIM state, then
 * restores whichever it changed. Each capture uses the same order: Stop, Clear, RunSingle, then an
 * error query.
 */
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace EquipmentScopeExtLib
{
    /// <summary>
    /// Reports its own equipment type name and setup folder, and adds AutoSet on top of the scope
    /// commands it inherits from its base class.
    /// </summary>
    public class KeysightDualChannelScope : KeysightInfiniiumScope
    {
        #region .. Constructors ..
        public KeysightDualChannelScope() : base()
        {
        }
        #endregion
        #region .. Properties and Members ..

        /// <summary>
        /// The DefaultSetupPath equipment property wins when it is non-empty. Otherwise the result
        /// is a folder under a fixed root named after the running application, and it ends with a
        /// backslash.
        /// </summary>
        public override String GetSavedFilePath()
        {         
            String defaultSetupPath = GetEquipmentProperty("DefaultSetupPath");
            if (!String.IsNullOrEmpty(defaultSetupPath))
            {
                return defaultSetupPath;
            }
            return @"C:\BRIVATRA\KeysightDualChannelScope\Setup\" + FWAppObj.GetAppName() + @"\";
        }
        public override String GetEquipmentTypeName()
        {
            return "KeysightDualChannelScope";
        }
        #endregion
        #region .. AutoSet Methods ..
        /// <summary>
        /// The factor is 1.35 when IsUXRScope() is true and 1.15 otherwise. It sets how much wider
        /// the final scale is than the measured peak-to-peak over eight divisions. For example,
        /// with factor 1.15, a max of 2 and a min of -2 give 1.15 * 4 / 8 = 0.575 per division.
        /// </summary>
        public void AutoSet(String channel)
        {
            if (base.IsUXRScope())
            {
                AutoSet(channel, 1.35);
            }
            else
            {
                AutoSet(channel, 1.15);
            }
        }
        /// <summary>
        /// The channel must be non-empty, because its last character is taken as the channel
        /// number. Any exception raised inside is rethrown as a plain "Error in Autoset" exception.
        /// The finally block puts back the record length read at entry, including after the early
        /// returns.
        /// </summary>
        public void AutoSet(String channel, double dScaleFactor)
        {
            // Read before anything changes, so the finally block can restore it whatever path the
            // method takes.
            Int64 nOriginialMemLength = base.GetRecordLength();
            try
            {
                Int64 lAutoScaleMemLength = 100000;
                double autoScaleFactor = 1;
                
                try
                {
                    // If the property is missing or not a whole number, Parse throws, the catch
                    // ignores it, and the default of 100000 stays in effect.
                    lAutoScaleMemLength = Int64.Parse(GetEquipmentProperty("AutoScaleMemoryLength"));
                }
                catch (System.Exception err)
                {
                }
                base.SetRecordLength(lAutoScaleMemLength);
                
                // MATH or FUNCTION
                string sChannel = "";
                // Only one trailing character is kept: "MATH2" becomes "FUNC2", and "FUNC12" also
                // becomes "FUNC2".
                if (channel.ToUpper().Contains("MATH") || channel.ToUpper().Contains("FUNC"))
                {
                    // func1:DISPLAY ON 
                    sChannel = "FUNC" + channel.Substring(channel.Length - 1);
                    WriteCmd(":" + sChannel + ":DISPLAY ON");
                    Stop();
                    Clear();
                    RunSingle();
                    Query(":SYST:ERR?");
                    // :FUNCtion1:VERTical MANUal
                    WriteCmd(":" + sChannel + ":VERTICAL MANUAL");
                    Query(":SYST:ERR?");
                    // :FUNCtion1:VERTical:OFFSet 0
                    WriteCmd(":" + sChannel + ":VERTICAL:OFFSET 0");
                    Query(":SYST:ERR?");
                    // :FUNCtion1:VERTical:RANGE 6
                    WriteCmd(":" + sChannel + ":VERTICAL:RANGE 6");
                    Query(":SYST:ERR?");
                    WriteCmd(":" + sChannel + ":VERTICAL:RANGE 6");
                    Query(":SYST:ERR?");

                    Thread.Sleep(150);
                    Stop();
                    Clear();
                    RunSingle();
                    Query(":SYST:ERR?");
                    Wait();
                    Thread.Sleep(200);
                    // Starts above the threshold so the result is known to be unusable until a
                    // reading replaces it. Each failed read shrinks the range by 0.8 and
                    // multiplies the record length by ten. With the defaults, the range goes 4.8,
                    // 3.84, 3.072 and the length goes 1e6, 1e7, 1e8.
                    double maxmax = 9E+36;
                    for (int i = 0; i < 3; i++)
                    {
                        maxmax = double.Parse(Query("MEAS:VMAX? " + sChannel), CultureInfo.InvariantCulture);
                        if (maxmax < 9E+35) break;
                        // Adjust range
                        WriteCmd(":" + sChannel + ":VERTICAL:RANGE " + (6 * Math.Pow(0.8, i + 1)).ToString(CultureInfo.InvariantCulture));
                        SetRecordLength(lAutoScaleMemLength* (int)Math.Pow(10, i + 1));
                        Stop();
                        Clear();
                        RunSingle();
                        Query(":SYST:ERR?");
                        Thread.Sleep(500);
                    }
                    double minmin = double.Parse(Query("MEAS:VMIN? " + sChannel), CultureInfo.InvariantCulture);
                    // Dividing by 0.8 makes the signal fill 80% of the range. For example, a max
                    // of 1.2 and a min of -0.4 give 1.6 / 0.8 = 2.0. A reading at or above 9E+35,
                    // or a span that is zero or negative, falls back to a range of 8.
                    double newdeltaV = (maxmax - minmin) / 0.8;
                    if (maxmax > 9E+35 || minmin > 9E+35)
                    {
                        newdeltaV = 8;
                    }
                    if (newdeltaV < 0.0000000000001)
                    {
                        newdeltaV = 8;
                    }
                    // Makes up to three captures at the new range. For each capture, VMAX is read
                    // up to three times, one second apart. The loop stops as soon as both VMAX and
                    // VMIN are below the threshold.
                    for (int i = 0; i < 3; i++)
                    {
                        WriteCmd(":" + sChannel + ":VERTICAL:RANGE " + newdeltaV.ToString(CultureInfo.InvariantCulture));
                        Stop();
                        Clear();
                        RunSingle();
                        Query(":SYST:ERR?");
                        Thread.Sleep(20); // wait for 20ms. then check for max and min.
                        Wait();
                        for(int j=0; j< 3; j++)
                        {
                            maxmax = double.Parse(Query("MEAS:VMAX? " + sChannel), CultureInfo.InvariantCulture);
                            if(maxmax< 9E+35)
                            {
                                break;
                            }
                            Thread.Sleep(1000);
                        }
                        
                        minmin = double.Parse(Query("MEAS:VMIN? " + sChannel), CultureInfo.InvariantCulture);
                        if(maxmax < 9E+35 && minmin < 9E+35)
                        {
                            // exit 
                            break;
                        }
                        else
                        {
                            //wait and try to gain stability of the feedback before checking and resetting scale. 
                            Thread.Sleep(500);
                        }
                    }
                    // The range is recomputed from the last readings even when the retries ran
                    // out. The early return skips all of the physical-channel logic below.
                    newdeltaV = (maxmax - minmin) / 0.8;
                    WriteCmd(":" + sChannel + ":VERTICAL:RANGE " + newdeltaV.ToString(CultureInfo.InvariantCulture));
                    Stop();
                    Clear();
                    RunSingle();
                    Query(":SYST:ERR?");
                    SetRecordLength(nOriginialMemLength);
                    return;
                }
                // :AUToscale:CHANnel<N>
                if (channel.ToUpper().Contains("CHAN"))
                {
                    // "CHAN2" and "CH2" both become "CHAN2". Any other text is treated as a bare
                    // number, so "3" becomes "CHAN3".
                    sChannel = "CHAN" + channel[channel.Length - 1];
                }
                else if (channel.ToUpper().Contains("CH"))
                {          
                    sChannel = "CHAN" + channel[channel.Length - 1];
                }
                else
                {
                    sChannel = "CHAN" + channel;
                }
                // if CHAN # exists in the config.xml as the only channel (i.e ch2 For output H check)
                // then the scope will have CHAN3 and CHAN4 as "off" always. Due to this there is no
                // point in doing auto scale calibration on CHAN3 or CHAN4. So skip auto calibrate.
                if (sChannel.ToUpper() == "CHAN3" || sChannel.ToUpper() == "CHAN4")
                {
                    // Any reply containing the character 1 ends the method here with no scaling.
                    if (Query(":" + sChannel + ":COMM?").Contains("1"))
                    {
                        return;
                    }
                }
                // Starts from a fixed scale of 1 per division, so the first measurement is taken
                // at a known setting.
                SetVerticalScalePerDiv(sChannel, autoScaleFactor);
    
                WriteCmd(":" + sChannel + ":DISPLAY ON");
                Query(":SYST:ERR?");

                WriteCmd(":MEAS:VMAX " + sChannel);
                Query(":SYST:ERR?");
                Stop();
                Clear();
                RunSingle();
                Query(":SYST:ERR?");
                
                // The reply is kept as returned so it can be written back unchanged after
                // measuring with ISIM off.
                string sState = Query(":" + sChannel + ":ISIM:STAT?");
                WriteCmd(":" + sChannel + ":ISIM:STAT OFF");
                
                String sDiff = Query(":" + sChannel + ":DIFF?");
                bool blnAutoscaleOnly = false;
                if (sDiff.Contains("1")) // turn off the differential setting before measuring.
                {
                    WriteCmd(":" + sChannel + ":DIFF 0");
                    Query(":SYST:ERR?");
                    Stop();
                    Clear();
                    RunSingle();
                    Query(":SYST:ERR?");
                    // With differential off, VMAX is read up to four times, 200 ms apart. If it is
                    // still at or above 9E+35, differential and ISIM are restored and the
                    // instrument's own vertical autoscale is used instead. That sets
                    // blnAutoscaleOnly, which skips the manual scaling below.
                    double max = double.Parse(Query("MEAS:VMAX? " + sChannel), CultureInfo.InvariantCulture);
                    for(int i=0;i<3;i++)
                    {
                        if(max<9E+35)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(200);
                            max = double.Parse(Query("MEAS:VMAX? " + sChannel), CultureInfo.InvariantCulture);
                        }
                    }
                    if(max > 9E+35)
                    {
                        Query(":SYST:ERR?");
                        WriteCmd(":" + sChannel + ":DIFF 1");
                        Query(":SYST:ERR?");
                        
                        WriteCmd(":" + sChannel + ":DIFF 1");
                        Query(":SYST:ERR?");
                        // Sends DIFF 1 again up to three times, 300 ms apart, until the query
                        // confirms it.
                        for(int j=0;j<3;j++)
                        {
                            if (!Query(":" + sChannel + ":DIFF?").Contains("1"))
                            {
                                Thread.Sleep(300);
                                WriteCmd(":" + sChannel + ":DIFF 1");
                                Query(":SYST:ERR?");
                            }
                            else
                            {
                              //it is equal to 1, this is the desired state, break!
                              break;  
                            }
                        }
                        
                        WriteCmd(":" + sChannel + ":ISIM:STAT " + sState);
                        Query(":SYST:ERR?");
                        Thread.Sleep(200);
                        WriteCmd(":AUTOSCALE:VERTical " + sChannel);
                        Query(":SYST:ERR?");
                        Thread.Sleep(300);
                        blnAutoscaleOnly = true;
                    }
                }
                Stop();
                Clear();
                RunSingle();
                Query(":SYST:ERR?");
                Wait();
                bool bScaled = false;
                double dNewScalePerDiv = 1;
                if (!blnAutoscaleOnly)
                {
                    // The first pass sets a coarse scale of 1.5 * peak-to-peak / 8, so a max of 3
                    // and a min of -1 give 0.75. Then up to three captures refine it with
                    // dScaleFactor. If the first dMax is above 9E36, the only action is a new
                    // capture, and the outer loop tries again, up to three times. Once the coarse
                    // scale is set, the outer loop ends after the inner loop, whether or not
                    // bScaled became true.
                    for (int i = 0; i < 3; i++)
                    {
                        double dMax = double.Parse(Query("MEAS:VMAX? " + sChannel), CultureInfo.InvariantCulture);
                        double dMin = double.Parse(Query("MEAS:VMIN? " + sChannel), CultureInfo.InvariantCulture);
                        double dScalePerDiv = 1.5 * (dMax - dMin) / 8;
                        dNewScalePerDiv = dScalePerDiv;
                        if (dMax > 9E36)
                        {
                            Stop();
                            Clear();
                            // :RUN:SINGle
                            RunSingle();
                            Query(":SYST:ERR?");
                        }
                        else
                        {
                            SetVerticalScalePerDiv(sChannel, dScalePerDiv);
                            for (int j = 0; j < 3; j++)
                            {
                                // STOP
                                Stop();
                                Clear();
                                Thread.Sleep(50);
                                // :RUN:SINGle
                                RunSingle();

                                Query(":SYST:ERR?");
                                Thread.Sleep(50);
                                Wait();
                                for (int k = 0; k < 3; k++)
                                {
                                    dMax = double.Parse(Query("MEAS:VMAX? " + sChannel), CultureInfo.InvariantCulture);
                                    dMin = double.Parse(Query("MEAS:VMIN? " + sChannel), CultureInfo.InvariantCulture);
                                    if (dMin < 9E35 && dMax < 9E35)
                                    {
                                        break;
                                    }
                                    Thread.Sleep(100);
                                }
                                if (dMax > 9E36)
                                {
                                    bScaled = false;
                                }
                                else if (dMin > 9E36)
                                {
                                    bScaled = false;
                                }
                                else
                                {
                                    // This is the refined scale. For example, a max of 0.6, a min
                                    // of -0.2 and factor 1.35 give 1.35 * 0.8 / 8 = 0.135 per
                                    // division.
                                    dScalePerDiv = dScaleFactor * (dMax - dMin) / 8;
                                    dNewScalePerDiv = dScalePerDiv;
                                    SetVerticalScalePerDiv(sChannel, dScalePerDiv);
                                    bScaled = true;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // Differential is turned back on only if it was on at entry. The same
                    // confirm-and-retry loop is used as above.
                    if (sDiff.Contains("1"))
                    {
                        Query(":SYST:ERR?");
                        WriteCmd(":" + sChannel + ":DIFF 1");
                        Query(":SYST:ERR?");
                        WriteCmd(":" + sChannel + ":DIFF 1");
                        Query(":SYST:ERR?");
                        for (int i = 0; i < 3; i++)
                        {
                            if (!Query(":" + sChannel + ":DIFF?").Contains("1"))
                            {
                                Thread.Sleep(300);
                                WriteCmd(":" + sChannel + ":DIFF 1");
                                Query(":SYST:ERR?");

                            }
                            else
                            {
                                //it is equal to 1, this is the desired state, break!
                                break;
                            }
                        }
                    }
                
                    WriteCmd(":" + sChannel + ":ISIM:STAT " + sState);
                    Query(":SYST:ERR?");
                    // if the state was ON, do not redo scaling with ISIM ON since it will always be extremely coarse and bad for discernible noise.
                    if (!sState.ToUpper().Contains("OFF"))
                    {
                        // This reapplies the last computed scale after ISIM is restored, so the
                        // earlier measurement still decides the scale.
                        SetVerticalScalePerDiv(sChannel, dNewScalePerDiv);
                        Query(":SYST:ERR?");
                    }
                }
                // The instrument autoscale is the fallback when no refinement pass got both
                // readings within range. It is not run a second time when it already ran in the
                // differential path.
                if (!blnAutoscaleOnly && !bScaled)
                {
                    Thread.Sleep(100);
                    WriteCmd(":AUTOSCALE:VERTical " + sChannel);
                    Thread.Sleep(200);
                    Query(":SYST:ERR?");
                }
                // ensure no errors.
                Query(":SYSTEM:ERR? STR");

                // A final single capture runs at a record length of 150000. The finally block then
                // sets the length back to the value saved at entry.
                SetRecordLength(150000);
                RunSingle();

                Stop();
                Clear();
                RunSingle();
            }
            catch (System.Exception err)
            {
                throw new Exception("Error in Autoset");
            }
            finally
            {
                // One of the test cases use too much memory, so clean up the memory after each test in AutoCalibrate().
                base.SetRecordLength(nOriginialMemLength);
            }
        }

        #endregion
    }
}
