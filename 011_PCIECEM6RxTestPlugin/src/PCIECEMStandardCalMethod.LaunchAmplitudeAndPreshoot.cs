/*
 * Measures launch amplitude and preshoot on a captured step for PCIe receiver calibration, and
 * also prepares the scope for a cable de-embed, looks up stored eye-height settings, and captures
 * and saves an averaged step response. The measurement methods branch on GetScopeLib(): Keysight
 * libraries (AgilentScope, RemoteKeysightScope) gate a vertical histogram on FUNC1 with X1P/X2P
 * windows, and Beltara libraries move cursor bars and read MEAS slots. All windows are placed
 * relative to a time reference in unit intervals derived from GetDataRate() or a measured
 * frequency. GetLaunchAmplitude and the two preshoot methods show any exception to the user and
 * return 9e36 in place of a result. CaptureStepWaveform saves whatever lProcessChannel[0] holds,
 * so the averaged acquisition set up by AcquireStepSignal has to come first.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using FenvoDex;
using System.Threading;
using System.Runtime.CompilerServices;
using AppFrameWork;
using IxraTra.TestImplementation;
using Newtonsoft.Json.Linq;
using static System.Math;
using System.Diagnostics;




namespace PCIECEM6RxTestPlugin
{
    public partial class PCIECEMStandardCalMethod : IxraTra.TestImplementation.CalMethod
    {
        /// <summary>
        /// Reads the Beltara launch amplitude and returns the level before the edge minus the level
        /// after it, in volts. Returns 9e36 when the scope library is neither "DummyScope" nor
        /// "BeltaraDPOJETScope".
        /// </summary>
        public double GetBeltaraLaunchAmplitude()
        {
            // The value written here is read back at the Beltara branch below, so the
            // cursor-and-FREQ path runs only when GetVar returns something other than
            // "VTopVBottomHistogram"; otherwise the cursor-gated mean path runs.
            FWAppObj.SetVar("BeltaraLaunchAmplitude", "VTopVBottomHistogram");
            {
                // The cast uses as, so equipment that does not implement IOscilloscope gives null,
                // and the first call on OscilloscopeObj then throws NullReferenceException.
                IOscilloscope OscilloscopeObj = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;

                // GetScopeLib() is called again for each comparison, not cached.
                if (GetScopeLib() == "DummyScope")
                {
                    // The dummy scope gets no cursor setup; its "testing" measurement is returned
                    // as the amplitude.
                    return OscilloscopeObj.GetMeasurement("testing");
                    
                }
                else if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    if (FWAppObj.GetVar("BeltaraLaunchAmplitude") != "VTopVBottomHistogram")
                    {

                        // One 50000-point single acquisition, so every cursor measurement below
                        // reads the same fixed capture.
                        OscilloscopeObj.SetRecordLength(50000);
                        OscilloscopeObj.Wait();
                        OscilloscopeObj.RunSingle();
                        OscilloscopeObj.Wait();

                        // The time reference defaults to -4 ns, becomes -1.95 ns for Gen5/Gen6,
                        // and becomes -1.25 ns when DataRate is exactly "Gen6_64G".
                        double offset = -4e-9;
                        if (IsGen5Gen6())
                        {
                            offset = -1.95e-9;

                            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                            {
                                offset = -1.25e-9;
                            }
                        }
                        // The bars go 65 and 127 unit intervals before the offset; with a rate of
                        // 32e9 and offset -1.95e-9, POSITION1 is about -3.98e-9 and POSITION2
                        // about -5.92e-9.
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION1 " + (offset - 65 / (GetDataRate())).ToString());
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION2 " + (offset - 127 / (GetDataRate())).ToString());
                        OscilloscopeObj.Wait();

                        // Starts at a value above both thresholds used below, so an unchanged freq
                        // counts as a failed measurement.
                        double freq = 9e36;

                        // The inner try prefers a frequency cached in PresetFreq by an earlier
                        // call and only asks the scope for FREQ when parsing fails; any exception,
                        // or a frequency above 9e30, drops into the outer catch, which measures
                        // again with a -4 ns reference.
                        try
                        {
                            try
                            {
                                // A cached value skips the FREQ measurement, and the reference is
                                // forced back to -4 ns whatever rate branch was taken above.
                                freq = double.Parse(FWAppObj.GetVar("PresetFreq"));
                                offset = -4e-9;
                                DebugConsole.FWDebug.PrintLine("Offset=-4e-9");
                            }
                            catch (Exception)
                            {

                                freq = OscilloscopeObj.GetMeasurement("FREQ");
                            }




                            // A result this large is treated as an invalid reading and is routed
                            // to the outer catch for a second measurement.
                            if (freq > 9.0e30)
                            {
                                throw new Exception("Error");
                            }
                        }
                        catch (Exception)
                        {

                            offset = -4e-9;
                            // The bars are moved again for the -4 ns reference before FREQ is read
                            // a second time.
                            OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION1 " + (offset - 65 / (GetDataRate())).ToString());
                            OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION2 " + (offset - 127 / (GetDataRate())).ToString());
                            OscilloscopeObj.Wait();


                            freq = OscilloscopeObj.GetMeasurement("FREQ");

                            // Only a plausible frequency is cached, so the next call does not
                            // reuse a failed reading.
                            if (freq < 9.0e35)
                            {
                                // save in Preset
                                FWAppObj.SetVar("PresetFreq", freq.ToString());
                            }
                        }


                        // Tui is half the measured period; freq 8e9 gives 1/(16e9) = 62.5e-12 s.
                        double Tui = 1 / (2 * freq);

                        // The span is ±63.5 Tui around the reference; with Tui 62.5 ps this is
                        // about ±3.97 ns.
                        double offsetmin = offset - 63.5 * Tui;
                        double offsetmax = offset + 63.5 * Tui;
                        // Both bars are then written with fixed values, and POSITION2 is queried
                        // back so offset2 holds the position the scope reports, not the text that
                        // was sent.
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION1 -235e-9");
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION2 235e9");
                        OscilloscopeObj.Wait();
                        double offset2 = double.Parse(OscilloscopeObj.Query("CURSor:VBArs:POSITION2?"));
                        // A 1 s pause before each query gives the measurements time to update
                        // after the cursor change.
                        Thread.Sleep(1000);

                        // The top comes from the maximum of MEAS2 and the bottom from the minimum
                        // of MEAS1, so amp is a peak-to-peak style difference and not a mean
                        // level.
                        double VTop2 = double.Parse(OscilloscopeObj.Query("MEASUrement:MEAS2:MAX?"));
                        offset2 = double.Parse(OscilloscopeObj.Query("CURSor:VBArs:POSITION2?"));
                        Thread.Sleep(1000);
                        double VBottom = double.Parse(OscilloscopeObj.Query("MEASUrement:MEAS1:MINI?"));

                        double amp = VTop2 - VBottom;
                        // Only results below -0.1 V stop the test. The user sees the message, then
                        // AppFrameworkException is thrown. Any small positive or slightly negative
                        // value is returned as it is.
                        if (amp < -0.1)
                        {
                            FWAppObj.ShowMessage("Measured Amplitude is below 100 mV. Please check if signal polarity is correct\nTest Exit now", "Polarity", "OK");
                            throw new AppFrameworkException("Measured Amplitude is below 100 mV. Please check if signal polarity is correct\nTest Exit now");
                        }
                        return amp;

                    }
                    else
                    {
                        DebugConsole.FWDebug.PrintLine("Measuring Launch Amplitude");

                        // This path uses a -2 ns reference and unit intervals from GetDataRate(),
                        // not from a measured frequency.
                        double offset = -2e-9;
                        double datarate = GetDataRate();

                        double a = 128;
                        double b = 64;
                        double win = b - 1.5;




                        double Tui = 1 / (datarate);


                        // These bar positions are overwritten at once by the first gate below.
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION1 " + (offset - 65 / (GetDataRate())).ToString());
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION2 " + (offset - 127 / (GetDataRate())).ToString());
                        OscilloscopeObj.Wait();

                        double freq = 9e36;


                        // win is 62.5, so offsetmin is the reference minus 62.5 UI.
                        double offsetmin = offset - win * Tui;
                        double offsetmax = offset + win * Tui;

                        double xstart = 2;



                        // The first gate runs from 61 UI to 1.5 UI before the reference. At 64e9,
                        // Tui is 15.625 ps, so x1 is about -2.953e-9 and x2 about -2.023e-9, which
                        // keeps the bits next to the edge out of the mean.
                        double x1 = offsetmin + 1.5 * Tui;
                        double x2 = offset - 1.5 * Tui;
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION1 " + x1.ToString());
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION2 " + x2.ToString());
                        OscilloscopeObj.Wait();
                        Thread.Sleep(500);
                        // The MEAS3 mean over the pre-edge gate gives the level before the
                        // transition.
                        double VBottom3 = double.Parse(OscilloscopeObj.Query("MEASUrement:MEAS3:MEAN?"));
                        xstart = 57;

                        // The second gate mirrors the first, from +1.5 UI to +62.5 UI after the
                        // reference.
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION1 " + (offset + 1.5 * Tui).ToString());
                        OscilloscopeObj.WriteCmd("CURSor:VBArs:POSITION2 " + (offset + (b - 1.5) * Tui).ToString());
                        OscilloscopeObj.Wait();
                        Thread.Sleep(500);

                        // With the 500 ms pause above, this waits 1.5 s in total before the
                        // post-edge mean is read.
                        Thread.Sleep(1000);

                        double VTop2 = double.Parse(OscilloscopeObj.Query("MEASUrement:MEAS3:MEAN?"));

                        // A level of 0.4 before the edge and -0.4 after it gives 0.8; a rising
                        // step gives a negative result, and below -0.1 it ends the test.
                        double amp = VBottom3 - VTop2;

                        if (amp < -0.1)
                        {
                            FWAppObj.ShowMessage("Measured Amplitude is below 100 mV. Please check if signal polarity is correct\nTest Exit now", "Polarity", "OK");
                            throw new AppFrameworkException("Measured Amplitude is below 100 mV. Please check if signal polarity is correct\nTest Exit now");
                        }
                        return amp;

                    }
                }


            }
            return 9e36;
        }

        /// <summary>
        /// Launch amplitude for Keysight scopes, with Beltara scopes passed on to the Beltara routine. Any
        /// exception is shown to the user, and the method then returns 9e36 instead of throwing, so
        /// callers must check for that value.
        /// </summary>
        public double GetLaunchAmplitude()
        {
            try
            {
                // Both Keysight libraries share this histogram path; Beltara goes to its own
                // routine, and any other library matches neither branch and falls through to 9e36.
                if (GetScopeLib() == AgilentScope || GetScopeLib() == RemoteKeysightScope)
                {
                    IOscilloscope  OscilloscopeObj = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
                    // A waveform-mode histogram on the vertical axis of FUNC1 gives the voltage
                    // distribution inside the X1P/X2P time window set below.
                    OscilloscopeObj.WriteCmd(":HISTOGRAM:MODE WAVeforms");
                    OscilloscopeObj.WriteCmd(":HISTOGRAM:AXIS VERT");
                    OscilloscopeObj.WriteCmd(":HISTogram:WINDow:SOURce FUNC1"); // <== Replace FUNCTION to FUNC1 to FUNC2, FUNC3, or FUNC4 as needed
                                                                                // Since the DDR function (FUNCTION) is a delta qantity of ProcessSignal
                                                                                // for the Figure of Merit simulated signal (ProcessSignal) we
                                                                                // always use the ProcessSignal (Func1) for the amplitude calculation.

                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y1P -3");
                    // The vertical window of -3 to +3 V admits both signal levels, so only the
                    // time window selects which bits are counted.
                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y2P 3");

                    OscilloscopeObj.WriteCmd(":VIEW HIST");


                    double datarate = GetDataRate();
                   
                    double a = 128;
                    double b = 64;
                    double win = b - 1.5;
                    




                    double Tui = 1 / (datarate);
                 
                    // (64 + 128) × 2 UI over 10 divisions is 38.4 UI per division; at 16e9 (Tui
                    // 62.5 ps) that is 2.4 ns/div.
                    OscilloscopeObj.SetHorizontalScalePerDiv((b + a) * 2 * Tui / 10);
                    // Windows are placed relative to time zero on the scope, not to a cursor
                    // offset as on Beltara.
                    double trigt = 0;
                    double offsetmin = trigt - win * Tui;
                    double offsetmax = trigt + win * Tui;



                    // Same layout as the Beltara path: -61 UI to -1.5 UI for one level and +1.5 UI to
                    // +62.5 UI for the other.
                    double x1 = offsetmin + 1.5 * Tui;
                    double x2 = trigt - 1.5 * Tui;
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + x1.ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + x2.ToString());
                    // A 250 ms pause lets the histogram gather samples for the new window before
                    // its mean is read.
                    Thread.Sleep(250);
                    double VBottom3 = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEAN?"));

                    OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt + 1.5 * Tui).ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + (b - 1.5) * Tui).ToString());
                    Thread.Sleep(250);

                    double VTop2 = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEAN?"));

                    // Like the Beltara gated path, the result is the pre-edge mean minus the
                    // post-edge mean.
                    double amp = VBottom3 - VTop2;

                    // The window is left spanning the full ±62.5 UI once the amplitude is known.
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (offsetmin).ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (offsetmax).ToString());

                  return amp;
                }
                // GetBeltaraLaunchAmplitude branches on the literal names "DummyScope" and
                // "BeltaraDPOJETScope" and returns 9e36 for any other library.
                if (GetScopeLib() == BeltaraScope)
                {
                    return GetBeltaraLaunchAmplitude();
                }
            }
            catch (Exception ex)
            {
                // After the message, control falls to the 9e36 return, so an error and an
                // unmatched library give the same value.
                FWAppObj.ShowMessage("Error: " + ex.Message, "", "OK");
            }

            return 9e36;

        }

        /// <summary>
        /// The override only calls InitializeBERT and reports success; an exception from
        /// InitializeBERT propagates, and false is never returned.
        /// </summary>
        public override bool Initialization()
        {
            InitializeBERT();

            return true;

        }

        /// <summary>
        /// Applies preset "Q0" through SetPreset with its flag set to true.
        /// </summary>
        public void SetGen6Preset0Setting()
        {
            SetPreset("Q0",true);
        }
        /// <summary>
        /// Changes nothing unless DataRate is exactly "Gen6_64G"; at that rate it applies Q0
        /// through SetGen6Preset0Setting.
        /// </summary>
        public void SetPreset4Setting()
        {
            if(FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                SetGen6Preset0Setting();
            }

        }
        /// <summary>
        /// Returns 20·log10(|peak swing / non-transition swing|). The divisor is measured only when
        /// VppNonTransition is exactly 0.1; otherwise the argument itself is the divisor. With the
        /// default -1 the result is just 20·log10(|v_ppeak|), because Abs removes the sign. Errors
        /// show a message and return 9e36.
        /// </summary>
        public double GetPreshootMeasurement(double VppNonTransition=-1)
        {
            try
            {
                if (GetScopeLib() == AgilentScope || GetScopeLib() == RemoteKeysightScope)
                {
                    // The current preshoot setting is read first because its sign decides, below,
                    // whether median replaces max and min.
                    double preEmphasis = GetCurrentPreShootInDB();

                    // The scope is looked up by the fixed name "Scope", while the launch-amplitude
                    // methods use ScopeID.
                    IOscilloscope OscilloscopeObj = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

                    double datarate = GetDataRate();
                    double Tui = 1 / datarate;

                    double trigt = 0;
                   
                    double win = 64;
                    double datapt = 128;
                    // (64 + 128) × 2.5 UI over 10 divisions is 48 UI per division; at 32e9 (Tui
                    // 31.25 ps) that is 1.5 ns/div.
                    OscilloscopeObj.SetHorizontalScalePerDiv((win + datapt) * 2.5 * Tui / 10);
                    // a is 63.5, so offsetmin and offsetmax are ±63.5 UI; they are used only to
                    // restore a wide window after the non-transition measurement.
                    double a = win - 0.5;
                    double offsetmin = trigt - a * Tui;
                    double offsetmax = trigt + a * Tui;

                 

                    OscilloscopeObj.WriteCmd(":HISTOGRAM:MODE WAVeforms");
                    OscilloscopeObj.WriteCmd(":HISTOGRAM:AXIS VERT");
                    OscilloscopeObj.WriteCmd(":HISTogram:WINDow:SOURce FUNC1"); // <== Replace FUNCTION to FUNC1 to FUNC2, FUNC3, or FUNC4 as needed
                                                                                // Since the DDR function (FUNCTION) is a delta qantity of ProcessSignal
                                                                                // for the Figure of Merit simulated signal (ProcessSignal) we
                                                                                // always use the ProcessSignal (Func1) for the amplitude calculation.
                    OscilloscopeObj.WriteCmd(":VIEW HIST");
                    // The 1.5 UI before and 0.5 UI after time zero, limited to 0 to 3 V, frame the
                    // positive excursion at the edge, and its maximum becomes v_top.
                    OscilloscopeObj.Wait();

                    


                    // Horizontal Window
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt - 1.5 * Tui).ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + 0.5 * Tui).ToString());


                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y1P " + 0.ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y2P 3");
                    OscilloscopeObj.Wait();


                    double v_top = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MAX?"));

                    // With a negative setting, the median of the window replaces the maximum when
                    // the property is "True" or empty. Any other value keeps the extreme.
                    if (preEmphasis < 0)
                    {
                        if (FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "True" ||
                            FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "")
                        {
                            v_top = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEDIAN?"));
                        }

                    }

                    // The window moves to 62.5 to 64 UI after time zero, limited to -3 to 0 V, and
                    // the minimum there is the negative level used as v_base.
                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y1P -3");
                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y2P 0" );


                    OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt + (win - 1.5) * Tui).ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + win * Tui).ToString());
                    OscilloscopeObj.Wait();
                    


                    double v_base = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MIN?"));
                    if (preEmphasis < 0)
                    {
                        if (FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "True" ||
                            FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "")
                        {
                            v_base = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEDIAN?"));
                        }

                    }
                    // For example, a v_top of 0.45 V and a v_base of -0.45 V give a v_ppeak of 0.9
                    // V.
                    double v_ppeak = v_top - v_base;


                    double v_ppnontransition=0;

                    // The comparison is exact floating-point equality, so only the literal 0.1
                    // triggers the measured divisor.
                    if (VppNonTransition == 0.1)
                    {
                        // The low-side gate runs by default from 61 UI to 1.5 UI before time zero.
                        // When DeEmphasisNonTransitionRegion is "End", it narrows to 10.5 UI
                        // through 3.5 UI before.
                        double v_ppnt1 = offsetmin + 1.5 * Tui;
                        double v_ppnt2 = trigt - 1.5 * Tui;

                        if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                        {
                            v_ppnt2 = trigt - 3.5 * Tui;
                            v_ppnt1 = trigt - 10.5 * Tui;
                        }

                        // The vertical window is widened to ±3 V so the mean counts the full
                        // level, not one sign only.
                        OscilloscopeObj.WriteCmd(":HIST:WIND:Y1P -3");
                        OscilloscopeObj.WriteCmd(":HIST:WIND:Y2P 3");

                        OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (v_ppnt1).ToString());
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (v_ppnt2).ToString());
                        OscilloscopeObj.Wait();

                        double measlow = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEAN?"));

                        // The default window is written first and then replaced when the property
                        // is "End", placing the gate at 53.5 to 60.5 UI after time zero; the last
                        // pair written before Wait is the one measured.
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt + 1.5 * Tui).ToString());
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + (win - 1.5) * Tui).ToString());


                        if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                        {
                            OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt + (win - 10.5) * Tui).ToString());
                            OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + (win - 3.5) * Tui).ToString());
                        }
                        OscilloscopeObj.Wait();

                        double meashigh = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEAN?"));




                        // A mean of 0.4 V before the edge and -0.4 V after it gives 0.8 V, so 0.9
                        // / 0.8 yields about 1.02 dB.
                        v_ppnontransition = measlow - meashigh;

                        // The window is restored to ±63.5 UI only after a measured divisor; a
                        // passed-in divisor leaves it on the last peak window.
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (offsetmin).ToString());
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (offsetmax).ToString());
                        OscilloscopeObj.Wait();

                    }
                    else
                    {
                        v_ppnontransition = VppNonTransition;
                    }


                    // A zero divisor gives an infinite ratio, or NaN when v_ppeak is also zero,
                    // and Log10 passes it through without throwing.
                    double measdata = v_ppeak / v_ppnontransition;

                    return 20 * Log10(Abs(measdata));

                }
                // Beltara libraries hand the same argument to GetBeltaraPreshoot; any other
                // library falls through to 9e36.
                if (GetScopeLib() == BeltaraScope)
                {
                    return GetBeltaraPreshoot(VppNonTransition);
                }

            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error: " + ex.Message, "", "OK");
            }

            return 9e36;

        }

        
        /// <summary>
        /// Works like GetPreshootMeasurement with the polarity reversed: the peak comes from
        /// windows far before the edge and just before +64 UI, and v_ppeak is base minus top. The
        /// median replaces the extremes when the second preshoot setting is positive rather than
        /// negative.
        /// </summary>
        public double GetPreshoot2Measurement(double VppNonTransition = -1)
        {
            try
            {
                if (GetScopeLib() == AgilentScope || GetScopeLib() == RemoteKeysightScope)
                {
                    // The sign of this second preshoot setting decides whether median readings
                    // replace min and max below.
                    double preEmphasis2 = GetCurrentPreShoot2InDB();

                    IOscilloscope OscilloscopeObj = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

                    double datarate = GetDataRate();
                    double Tui = 1 / datarate;

                    double trigt = 0;

                    double win = 64;
                    double datapt = 128;
                    OscilloscopeObj.SetHorizontalScalePerDiv((win + datapt) * 2.5 * Tui / 10);
                    double a = win - 0.5;
                    double offsetmin = trigt - a * Tui;
                    double offsetmax = trigt + a * Tui;



                    OscilloscopeObj.WriteCmd(":HISTOGRAM:MODE WAVeforms");
                    OscilloscopeObj.WriteCmd(":HISTOGRAM:AXIS VERT");
                    OscilloscopeObj.WriteCmd(":HISTogram:WINDow:SOURce FUNC1"); // <== Replace FUNCTION to FUNC1 to FUNC2, FUNC3, or FUNC4 as needed
                                                                                // Since the DDR function (FUNCTION) is a delta qantity of ProcessSignal
                                                                                // for the Figure of Merit simulated signal (ProcessSignal) we
                                                                                // always use the ProcessSignal (Func1) for the amplitude calculation.
                    OscilloscopeObj.WriteCmd(":VIEW HIST");
                    OscilloscopeObj.Wait();




                    // Horizontal Window
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt - 194.5 * Tui).ToString());
                    // The first window lies 194.5 to 193 UI before time zero, and the minimum of
                    // its 0 to 3 V samples becomes v_base.
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt - 193 * Tui).ToString());


                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y1P " + 0.ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y2P 3");
                    OscilloscopeObj.Wait();


                    double v_base = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MIN?"));

                    if (preEmphasis2 > 0)
                    {
                        if (FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "True" ||
                            FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "")
                        {
                            v_base = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEDIAN?"));
                        }

                    }

                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y1P -3");
                    OscilloscopeObj.WriteCmd(":HIST:WIND:Y2P 0");


                    // The second window lies 61.5 to 63 UI after time zero, and the maximum of its
                    // -3 to 0 V samples becomes v_top.
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt + (win - 2.5) * Tui).ToString());
                    OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + (win - 1) * Tui).ToString());
                    OscilloscopeObj.Wait();



                    double v_top = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MAX?"));
                    if (preEmphasis2 > 0)
                    {
                        if (FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "True" ||
                            FWAppObj.GetProperty("UseHistogramMedianForOppositeEmphasis") == "")
                        {
                            v_top = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEDIAN?"));
                        }

                    }
                    // The order is reversed from the first preshoot, so a higher positive level in
                    // v_base gives a positive v_ppeak.
                    double v_ppeak = v_base - v_top;


                    double v_ppnontransition = 0;

                    if (VppNonTransition == 0.1)
                    {
                        double v_ppnt1 = offsetmin + 1.5 * Tui;
                        double v_ppnt2 = trigt - 1.5 * Tui;

                        if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                        {
                            v_ppnt2 = trigt - 3.5 * Tui;
                            v_ppnt1 = trigt - 10.5 * Tui;
                        }

                        OscilloscopeObj.WriteCmd(":HIST:WIND:Y1P -3");
                        OscilloscopeObj.WriteCmd(":HIST:WIND:Y2P 3");

                        OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (v_ppnt1).ToString());
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (v_ppnt2).ToString());
                        OscilloscopeObj.Wait();

                        double measlow = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEAN?"));

                        OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt + 1.5 * Tui).ToString());
                        // The default high-side gate ends at +60 UI here, not at +62.5 UI as in
                        // the first preshoot; the "End" variant matches the first preshoot.
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + 60 * Tui).ToString());

                        if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                        {
                            OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (trigt + (win - 10.5) * Tui).ToString());
                            OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (trigt + (win - 3.5) * Tui).ToString());
                        }
                        OscilloscopeObj.Wait();

                        double meashigh = double.Parse(OscilloscopeObj.Query(":MEAS:HIST:MEAN?"));




                        v_ppnontransition = measlow - meashigh;

                        OscilloscopeObj.WriteCmd(":HIST:WIND:X1P " + (offsetmin).ToString());
                        OscilloscopeObj.WriteCmd(":HIST:WIND:X2P " + (offsetmax).ToString());
                        OscilloscopeObj.Wait();

                    }
                    else
                    {
                        v_ppnontransition = VppNonTransition;
                    }


                    double measdata = v_ppeak / v_ppnontransition;

                    // As in the first preshoot, Abs keeps a negative ratio from producing NaN in
                    // Log10.
                    return 20 * Log10(Abs(measdata));

                }
                if (GetScopeLib() == BeltaraScope)
                {
                    return GetBeltaraPreshoot2(VppNonTransition);
                }

            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error: " + ex.Message, "", "OK");
            }

            return 9e36;

        }

        /// <summary>
        /// The static property reads DataRate again for each comparison: Gen4_16G gives 28 and
        /// Gen5_32G gives 37. Gen6_64G parses the seasim_start_isi property, and a non-numeric
        /// value throws FormatException to the caller. Every other rate gives 28.
        /// </summary>
        public static double NominalISILoss
        {
            get
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                {
                    return 28;
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    return 37;
                }
                    
                 else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {

                    // The Gen6 value comes from configuration, not a constant, so changing that
                    // property changes the nominal loss.
                    string ISISeasimValue = FWAppObj.GetProperty("seasim_start_isi");
                    return double.Parse(ISISeasimValue);
                }
                else
                {
                    return 28;
                }
            }
        }


        public void ApplyCableDeEmbed()
        {
            // Memory length and record length are both set to 1000000 before the sample rate, so
            // the single acquisition below uses all three settings.
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "1000000");
            (TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope).SetRecordLength(1000000);
            // Gen4 uses 0.1e12 samples per second and Gen5/Gen6 use 0.2e12; other rates keep the
            // scope's current sample rate.
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                (TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope).SetSampleRate(0.1e12);
            }
            else if (IsGen5Gen6())
            {
             (TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope).SetSampleRate(0.2e12);
            }
            (TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope).RunSingle();
            // The embed is applied after the single acquisition has been started with these
            // settings.
            ApplyPCIECableEmbed();
        }
        public double GetComplianceSjCalibratedSetting()
        {
            // Returns 0 for every data rate; no stored setting is looked up.
            return 0;
        }
        public double GetEHCalibrationSetting()
        {
            // A test tag containing "ShortChannel" selects the short-channel eye-height results:
            // Gen2_10G reads the Gen2 entry and every other rate reads the Gen1 entry.
            if (FWAppObj.GetCurrentTestTag().Contains("ShortChannel"))
            {
                try
                {
                    if (FWAppObj.GetProperty("DataRate") == "Gen2_10G")
                    {
                        // The lookup passes a name, "Settings" and a condition string, here
                        // "DataRate=Gen2_10G,SjFrequency=Any"; a missing or non-numeric result
                        // throws and lands in the catch.
                        return double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen2ShortChannelEyeHeightCalibration", "Settings", "DataRate=" + "Gen2_10G,SjFrequency=" + "Any"));
                    }
                    else
                    {
                        return double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen1ShortChannelEyeHeightCalibration", "Settings", "DataRate=" + "Gen1_5G,SjFrequency=" + "Any"));
                    }
                }
                catch (Exception ex)
                {
                    FWAppObj.ShowMessage("Unable to load Calibrated Setting for " + FWAppObj.GetProperty("DataRate") + " Short Channel Eye Height.\nPlease complete Short Channel Eye Height Calibration Prior to this", "Error", "OK");
                    // The message is shown first, then a new AppFrameworkException carries only
                    // the original message text, not the original exception.
                    throw new AppFrameworkException(ex.Message);
                }
            }
            else
            {

                #region Gen2

                // Outside short channel, Gen2_10G returns its own eye-height result before the
                // connector type is checked.
                if (FWAppObj.GetProperty("DataRate") == "Gen2_10G")
                {
                    try
                    {
                        return double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen2EyeHeightCalibration", "Settings", "DataRate=" + "Gen2_10G,SjFrequency=" + "Any"));
                    }
                    catch (Exception ex)
                    {
                        FWAppObj.ShowMessage("Unable to load Calibrated Setting for Gen2 Eye Height.\nPlease complete Gen2 Eye Height Calibration Prior to this", "Error", "OK");
                        throw new AppFrameworkException(ex.Message);
                    }

                }

                #endregion
                #region typeC and Gen4
                // A Type-C connector reads the setting stored for level 0.8 under
                // "<DataRate>_LaunchAmplitudeCal", then passes it through GetReportOverrideValue
                // with the key "LaunchAmplitude_0.8".
                if (FWAppObj.GetProperty("ConnectorType") == "Type-C")
                {
                    try
                    {
                        double calSett0p8 = CalVariableStorage.GetSetting(0.8, FWAppObj.GetProperty("DataRate") + "_" + "LaunchAmplitudeCal");
                        return GetReportOverrideValue("LaunchAmplitude_0.8", calSett0p8);

                    }
                    catch (Exception ex)
                    {
                        FWAppObj.ShowMessage("Unable to load Calibrated Setting for Launch amplitude.\nPlease complete Launch Amplitude Calibration Prior to this", "Error", "OK");
                        throw new AppFrameworkException(ex.Message);
                    }
                }

                else
                {


                    try
                    {
                        // Every non-Type-C rate other than Gen2_10G, Gen4 included, reads the Gen1
                        // eye-height result.
                        return double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen1EyeHeightCalibration", "Settings", "DataRate=" + "Gen1_5G,SjFrequency=" + "Any"));
                    }
                    catch (Exception ex)
                    {
                        FWAppObj.ShowMessage("Unable to load Calibrated Setting for Gen1 Eye Height.\nPlease complete Gen1 Eye Height Calibration Prior to this", "Error", "OK");
                        throw new AppFrameworkException(ex.Message);
                    }
                }
                #endregion
            }
        }



        /// <summary>
        /// Prepares a 1024-waveform averaged acquisition of the step. On Beltara, the method waits
        /// up to about 100 s for the scope to report at least 1024 acquisitions.
        /// </summary>
        public void AcquireStepSignal()
        {

            // With RxPackage "True" nothing is asked; otherwise a chkApplyRx of "True" makes the
            // user apply the replica channel before acquisition goes on.
            if (FWAppObj.GetProperty("RxPackage").Trim() == "True")
            {
            }
            else
            {
                if (FWAppObj.GetProperty("chkApplyRx").Trim() == "True") //for simulation apply on rx
                {
                    FWAppObj.ShowMessage("Please Apply Replica Channel (Rx Behavioral Package) to signal", "", "OK");
                }

            }
            // On this BERT library, the status is queried and the settings finalized, with a 1 s
            // gap, before the scope is set up.
            if (FWAppObj.GetProperty("BERTLib") == "BeltaraBertScope" )
            {
                BertScope.QueryStatus();

                Thread.Sleep(1000);
                BertScope.FinalizeSetting();
            }
            if (GetScopeLib() == "BeltaraDPOJETScope")
            {
                double channelscale = Scope.GetHorizondalScalePerDiv();
                // Sample mode is used while each raw channel is autoset, then switched off, so
                // only the processed channel stays for averaging.
                Scope.WriteCmd("ACQuire:MODe SAMple");
                Thread.Sleep(1000);

                for (int i = 0; i < lRawChannel.Count; i++)
                {
                    Scope.AutoSet(lRawChannel[i].ToString());
                    // Each cancel point lets a user cancel between the long waits.
                    FWAppObj.SetCheckCancelPoint();
                    Thread.Sleep(1000);
                    Scope.SwitchOff(lRawChannel[i].ToString());
                }

                Thread.Sleep(1000);
                // AutoSet runs on the processed channel, then 1024-waveform averaging is enabled.
                Scope.AutoSet(lProcessChannel[0]);
                Thread.Sleep(1000);

                Scope.WriteCmd("ACQuire:MODe AVErage");
                Scope.WriteCmd("ACQuire:NUMAVg 1024");

                DebugConsole.FWDebug.Print("Wait");
                FWAppObj.SetCheckCancelPoint();
                // Two rounds of Wait, Stop and Clear drop any average built before the settings
                // changed, so the count starts again from zero.
                Scope.Wait();
                Scope.Stop();
                Thread.Sleep(1000);
                Scope.Clear();
                Scope.Wait();
                Thread.Sleep(1000);
                FWAppObj.SetCheckCancelPoint();
                Scope.Wait();
                Scope.Stop();
                Thread.Sleep(1000);
                Scope.Clear();
                Thread.Sleep(1000);

                DebugConsole.FWDebug.Print("single\n");
                // Run, not a single acquisition, is used so the average can keep growing while the
                // count is polled.
                Scope.Run();

                // The count is read once before the loop, so no wait happens when it already
                // reports 1024.
                int num = int.Parse(Scope.Query("ACQUIRE:NUMACQ?"));

                // Polls every 100 ms, with a cancel point on each poll, and stops waiting after
                // about 100 s, the limit WaitTillAveragingFinish uses for this scope.
                for (int iPoll = 0; num < 1024 && iPoll < 1000; iPoll++)
                {
                    FWAppObj.SetCheckCancelPoint();
                    Thread.Sleep(100);
                    num = int.Parse(Scope.Query("ACQUIRE:NUMACQ?"));
                }
                // Acquisition stops when the count reaches 1024 or the poll limit runs out, and a
                // 3 s pause follows.
                Scope.Stop();
                Thread.Sleep(3 * 1000);

            }
            else if (GetScopeLib() == "AgilentScope")
            {
                // The CHAN1 display scale is set to twice the current channel scale, and
                // 1024-waveform averaging is turned on.
                string readStr = Scope.Query(":CHAN1:SCALE?");

                double CurrentValue = double.Parse(readStr);
                Scope.WriteCmd(":CHAN1:Display:SCALE " + (CurrentValue * 2).ToString());
                Thread.Sleep(1000);
                Scope.WriteCmd(":CHAN1:Display 1");
                Scope.WriteCmd(":ACQuire:AVERage 1");
                Scope.WriteCmd(":ACQuire:COUNt 1024");
                double channelscale = Scope.GetHorizondalScalePerDiv();
                Thread.Sleep(1000);
                int cnt=0;

                // The break ends the loop after its first pass, so at most the first raw channel
                // is autoset.
                while(cnt < lRawChannel.Count)
                { 
                    Scope.AutoSet(lRawChannel[cnt].ToString());
                    FWAppObj.SetCheckCancelPoint();
                    Thread.Sleep(1000);
                    break;
                }

                // The doubling and averaging are applied again from the scale AutoSet left, since
                // AutoSet ran after the first setup.
                readStr = Scope.Query(":CHAN1:SCALE?");
                CurrentValue = double.Parse(readStr);
                Scope.WriteCmd(":CHAN1:Display:SCALE " + (CurrentValue * 2).ToString());
                Thread.Sleep(1000);
                Scope.WriteCmd(":CHAN1:Display 1");
                Scope.WriteCmd(":ACQuire:AVERage 1");
                Scope.WriteCmd(":ACQuire:COUNt 1024");
                Thread.Sleep(1000);
                Thread.Sleep(1000);
                DebugConsole.FWDebug.Print("Wait");
                FWAppObj.SetCheckCancelPoint();
                Scope.Wait();
                Scope.Stop();
                Thread.Sleep(1000);
                Scope.Clear();
                Scope.Wait();
                Thread.Sleep(1000);
                FWAppObj.SetCheckCancelPoint();
                Scope.Wait();
                Scope.Stop();
                Thread.Sleep(1000);
                Scope.Clear();
                Thread.Sleep(1000);

                DebugConsole.FWDebug.Print("single\n");
                // With interpolation off, the saved samples are the acquired points; this branch
                // starts a single acquisition and waits a fixed 3 s instead of polling the count.
                Scope.WriteCmd(":ACQuire:INTerpolate OFF");
                Scope.WriteCmd(":SINGLE");
                Thread.Sleep(3 * 1000);

            }


        }
        /// <summary>
        /// Returns the absolute path of a text file with one "time value" line for each sample. The
        /// time starts at 0 and goes up by one sample interval.
        /// </summary>
        public string CaptureStepWaveform(string savedFileAbsLocation)
        {
            IOscilloscope OscilloscopeObj = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
            // A path without ':' is treated as relative; "step.txt" becomes the app data path plus
            // "\Waveform\StepResponse\step.txt".
            if (!savedFileAbsLocation.Contains(":"))
            {
                savedFileAbsLocation = FWAppObj.GetAppAppDataPath() + "\\Waveform\\StepResponse\\" + savedFileAbsLocation;
            }

            // Any existing file is deleted, so each capture replaces the last one rather than
            // appending to it.
            if (File.Exists(savedFileAbsLocation))
            {
                File.Delete(savedFileAbsLocation);
            }

            if (!Directory.Exists(Path.GetDirectoryName(savedFileAbsLocation)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(savedFileAbsLocation));
            }

            // The processed channel is saved on the scope side, then loaded into a signal
            // processor instance under the name "Channel1" to get its sample array.
            string localFile = OscilloscopeObj.SaveWaveformToLocal(lProcessChannel[0], "StepWaveform");
            BRIVATRASignalProcessor gsp = BRIVATRASignalProcessor.LaunchSignalProcessor("Process 1");
            string AverageSignalString = "Channel1";
            gsp.LoadSignalFromFile(AverageSignalString, localFile);
            double[] vdd = gsp.GetSignalData(AverageSignalString);

            BRIVATRASignal sig = gsp.GetBRIVATRASignal(AverageSignalString);
            // The interval is overwritten from the scope's current sample rate; 0.2e12 gives 5e-12
            // s between timestamps.
            sig.WaveInfo.Interval = 1 / OscilloscopeObj.GetSampleRate();

            double Interval = sig.WaveInfo.Interval;
            long recordLength = sig.WaveInfo.RecordLength;

            FWAppObj.UpdateRunStats("Scope Waveform saved\n");

            StreamWriter sw = new StreamWriter(savedFileAbsLocation);
            double timestamp = 0;
            // The loop runs to the record length reported by the signal, so vdd must hold at least
            // that many samples.
            for (int i = 0; i < recordLength; i++)
            {
                sw.WriteLine(timestamp.ToString() + " " + vdd[i]);

                // Timestamps are accumulated by repeated addition rather than computed as i ×
                // Interval.
                timestamp += Interval;
            }
            sw.Close();
            sw.Dispose();
            FWAppObj.UpdateRunStats("Step response file : " + savedFileAbsLocation + " created\n");

            // The path returned is the resolved one, not the argument as given.
            return savedFileAbsLocation;
        }


    }
}
