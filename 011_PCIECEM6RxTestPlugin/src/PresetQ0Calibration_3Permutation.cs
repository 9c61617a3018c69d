/*
 * Calibrates one BERT transmitter preset by sweeping three taps (de-emphasis, preshoot and a
 * second preshoot) until the measured high-frequency to low-frequency amplitude ratio on the scope
 * is as close to 1 as possible. RunTest first prepares the BERT and scope, then loops through
 * rounds of a grid search. Each grid point is applied to the BERT, captured, and measured through
 * GetHFLFRatioMeasurement, which picks a histogram-based or cursor-based routine according to the
 * scope library. After each round the grid is narrowed around the best point and its step is
 * halved. The best settings, amplitudes, ratio, screenshot and a pass/fail verdict go to the
 * result report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Timers;

using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Inherits equipment IDs, channel lists, scope and BERT handles and setup helpers from
    /// PCIECEMStandardCalMethod, and overrides only RunTest.
    /// </summary>
    public class PresetQ0Calibration_3Permutation : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Returns a three-element list: the ratio, the first amplitude and the second amplitude
        /// (the ratio's numerator and denominator). It returns null if the scope library matches
        /// neither branch, or if any step throws. In that case the message box shows the error and
        /// the caller receives null, so it cannot use a negative-polarity exception to tell this
        /// failure apart from others.
        /// </summary>
        public List<double> GetHFLFRatioMeasurement()
        {
            try
            {
                #region getScopeLib = AgilentScope
                // The time windows below are measured in unit intervals from the trigger reference
                // at time 0.
                if (GetScopeLib() == AgilentScope ||
                    GetScopeLib() == RemoteKeysightScope)
                {
                    IOscilloscope Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    double dataRate = GetDataRate();

                    // The pattern is taken as 64 reference cycles followed by 128 field bits. The
                    // screen spans twice that length, so it holds 384 UI over ten divisions.
                    double dFieldDataBits = (double)128;
                    double dNumPatternCycles = (double)64;
                    double dNumReferenceBits = dNumPatternCycles - 0.5;

                    // For example, at 32e9 bits/s the period is 31.25 ps, and the horizontal scale
                    // becomes 192 * 2 * 31.25 ps / 10 = 1.2 ns per division.
                    double dDataPeriod = 1.0 / dataRate;

                    //Configure Scope Setting
                    Scope.SetHorizontalScalePerDiv(
                        (dNumPatternCycles + dFieldDataBits) * 2.0 * dDataPeriod / 10.0);

                    double dReferenceOffset = 0.0;

                    // With 63.5 UI on either side of the reference, the bounds are -63.5 UI and
                    // +63.5 UI. At 31.25 ps per UI, that is about -1.984 ns and +1.984 ns.
                    double dLFPointStart = dReferenceOffset - dNumReferenceBits * dDataPeriod;
                    double dLFPointEnd = dReferenceOffset + dNumReferenceBits * dDataPeriod;

                    //Turn On Histogram Mode
                    Scope.WriteCmd(":HISTOGRAM:MODE WAVeforms");
                    // The histogram is vertical, so the later MAX, MIN and PP queries return
                    // voltages of samples that fall inside the window box.
                    Scope.WriteCmd(":HISTOGRAM:AXIS VERT");
                    Scope.WriteCmd(":VIEW HIST");
                    Scope.Wait();

                    //Get LF + HF
                    Scope.WriteCmd(":HIST:WIND:Y1P -3");
                    // The vertical limits of -3 to 3 leave the voltage unrestricted for practical
                    // signals, so only the X limits select which bits are counted.
                    Scope.WriteCmd(":HIST:WIND:Y2P 3");

                    // The first window runs from -62 UI to -1.5 UI, before the reference. Trimming
                    // 1.5 UI at each end keeps transition edges out of the histogram.
                    Scope.WriteCmd(":HIST:WIND:X1P " +
                                (dLFPointStart + 1.5 * dDataPeriod).ToString());

                    Scope.WriteCmd(":HIST:WIND:X2P " +
                        (dReferenceOffset - 1.5 * dDataPeriod).ToString());
                    Scope.Wait();
                    // The pause gives the histogram time to collect samples from the new window
                    // before it is queried.
                    Thread.Sleep(500);

                    // The maximum voltage before the reference is the top level of the
                    // low-frequency pattern. A negative value means the signal is inverted, and
                    // the exception thrown here ends in the catch below.
                    double dMax = Double.Parse(Scope.Query(":MEAS:HIST:MAX?"));
                    if (dMax < 0)
                    {
                        throw new AppFrameworkException(
                            "Vpp measured is negative. Please ensure that polarity is correct.");
                    }

                    //Get LF
                    Scope.WriteCmd(":HIST:WIND:X1P " +
                                (dReferenceOffset + 1.5 * dDataPeriod).ToString());
                    // The second window mirrors the first on the other side of the reference, from
                    // +1.5 UI to +62 UI, so its minimum gives the bottom level.
                    Scope.WriteCmd(":HIST:WIND:X2P " +
                        (dLFPointEnd - 1.5 * dDataPeriod).ToString());
                    Scope.Wait();

                    Thread.Sleep(500);

                    double dMin = Double.Parse(Scope.Query(":MEAS:HIST:MIN?"));

                    // The low-frequency swing is the top level minus the bottom level, and it
                    // serves as the ratio's denominator.
                    double dTestAmplitude = dMax - dMin;

                    //Get Vpp
                    Scope.WriteCmd(":HIST:WIND:Y1P -3");
                    // The third window reaches much further back, from 3 * (-63.5 UI) - 0.5 UI =
                    // -191 UI to -65 UI. That region comes before the low-frequency section just
                    // measured.
                    Scope.WriteCmd(":HIST:WIND:Y2P 3");

                    Scope.WriteCmd(":HIST:WIND:X1P " +
                                (dLFPointStart * 3.0 - 0.5 * dDataPeriod).ToString());

                    Scope.WriteCmd(":HIST:WIND:X2P " +
                        (dLFPointStart - 1.5 * dDataPeriod).ToString());
                    Scope.Wait();

                    Thread.Sleep(250);

                    // The peak-to-peak value of that earlier region becomes the numerator. No sign
                    // check is made on it.
                    double dVppMeasured = Double.Parse(Scope.Query(":MEAS:HIST:PP?"));

                    // If the low-frequency swing is zero, double division gives Infinity or NaN
                    // rather than throwing.
                    double dRatio = dVppMeasured / dTestAmplitude;
                    List<double> res = new List<double>();
                    res.Add(dRatio);
                    res.Add(dVppMeasured);
                    res.Add(dTestAmplitude);
                    return res;
                }
                #endregion
                else if (GetScopeLib() == BeltaraScope)
                {
                    // The Beltara routine does its own error handling and returns null quietly,
                    // with no message box.
                    return GetBeltaraHFLFRatioMeasurement();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including the polarity exception above, is reported to the user
                // here, and the method then falls through to return null.
                FWAppObj.ShowMessage("Error: " + ex.Message, "", "OK");
            }
            return null;
        }

        /// <summary>
        /// Measures the same three values as the histogram routine using vertical-bar cursors and
        /// two gated mean measurements. MEAS2 gives the upper level and MEAS1 the lower level
        /// inside the cursor span. The result order is the same: ratio, high-frequency amplitude,
        /// low-frequency amplitude. Any exception, including its own polarity check, is swallowed
        /// and produces null.
        /// </summary>
        public List<double> GetBeltaraHFLFRatioMeasurement()
        {
            try
            {
                IOscilloscope Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                Scope.Wait();

                //Get Offset
                double dOffset = -4e-9;
                FWDebug.PrintLine("Offset=4e-9");
                // The reference time is -4 ns by default. For Gen5/Gen6 it is recomputed as -320
                // UI, so the value depends on the data rate (for example, -10 ns at 32e9 bits/s).
                if (IsGen5Gen6())
                {
                    FWDebug.PrintLine("Offset=1.95e-9");
                    dOffset = -1.95e-9;

                    dOffset = -(1.0 / GetDataRate()) * 320;
                }

                double dFieldDataBits = (double)128;
                double dNumPatternCycles = dFieldDataBits / 2;
                double dNumReferenceBits = dNumPatternCycles - 0.5;

                Scope.WriteCmd("CURSor:VBArs:POSITION1 " +
                   (dOffset - (dNumPatternCycles + 1.0) / GetDataRate()).ToString());
                Scope.WriteCmd("CURSor:VBArs:POSITION2 " +
                   (dOffset - (dFieldDataBits - 1.0) / GetDataRate()).ToString());
                Scope.Wait();

                double dTestAmplitude = 9e36; //Default


                double dDataPeriod = 1.0 / GetDataRate();

                // The points are 63.5 UI on either side of the offset. Every cursor window below
                // is placed relative to them.
                double dPointStart1 = dOffset - (dFieldDataBits / 2.0 - 0.5) * dDataPeriod;
                double dPointEnd1 = dOffset + (dFieldDataBits / 2.0 - 0.5) * dDataPeriod;

                //Get Vpp

                Scope.WriteCmd("CURSor:VBArs:POSITION1 " +
                (dPointStart1 + 1.5 * dDataPeriod).ToString());
                Scope.WriteCmd("CURSor:VBArs:POSITION2 " +
                    (dOffset - 1.5 * dDataPeriod).ToString());
                Scope.Wait();

                // The mean of MEAS2 over offset-62 UI to offset-1.5 UI is the upper level. The
                // exception thrown when it is negative is caught by this method's own outer catch,
                // so the caller sees null.
                double dVppMeasured = Double.Parse(Scope.Query("MEASUrement:MEAS2:MEAN?"));
                if (dVppMeasured < 0)
                {
                    throw new AppFrameworkException(
                        "Vpp measured is negative. Please ensure that polarity is correct.");
                }

                // The pause lets the scope settle before the cursors move again.
                Thread.Sleep(1000);


                //Get test amplitude

                Scope.WriteCmd("CURSor:VBArs:POSITION1 " +
                (dOffset + 1.5 * dDataPeriod).ToString());
                // The cursors move to the mirror window, offset+1.5 UI to offset+62 UI, where
                // MEAS1 gives the lower level.
                Scope.WriteCmd("CURSor:VBArs:POSITION2 " +
                    (dPointEnd1 - (1.5) * dDataPeriod).ToString());
                Scope.Wait();

                Thread.Sleep(500);

                double dXPattern = Double.Parse(Scope.Query("MEASUrement:MEAS1:MEAN?"));
                Thread.Sleep(500);

                double dTestNumberPatternCycle = 10;

                // The low-frequency amplitude is the upper level from the first window minus the
                // lower level from the second.
                dTestAmplitude = dVppMeasured - dXPattern;

                Scope.WriteCmd("CURSor:VBArs:POSITION1 " +
                (dPointStart1 - (dFieldDataBits - 3.0) * dDataPeriod).ToString());
                // This window lies before the low-frequency section, from dPointStart1-125 UI to
                // dPointStart1-10 UI. In it the high and low means are read together to measure
                // the high-frequency swing.
                Scope.WriteCmd("CURSor:VBArs:POSITION2 " +
                    (dPointStart1 - dTestNumberPatternCycle * dDataPeriod).ToString());
                Scope.Wait();

                double HighLevelMean = Double.Parse(Scope.Query("MEASUrement:MEAS2:MEAN?"));
                double LowLevelMean = Double.Parse(Scope.Query("MEASUrement:MEAS1:MEAN?"));

                double dVppHFMeasured = HighLevelMean - LowLevelMean;
                try
                {
                    FWAppObj.UpdateRunStats("VPPHFMeasured=" + dVppHFMeasured.ToString() + "\n");

                    // The property is a percentage reduction. For example, a value of 2 scales
                    // 0.40 V to 0.40 * 0.98 = 0.392 V. If the property is missing or not a number,
                    // the parse throws, the empty catch ignores it, and the uncompensated value is
                    // used.
                    double HFAmplitudeCompensation = Double.Parse(FWAppObj.GetProperty("Preset4HFAmplitudeCompensation"));
                    dVppHFMeasured = dVppHFMeasured * (1 - HFAmplitudeCompensation / 100);
                    FWAppObj.UpdateRunStats("Modified VPPHFMeasured=" + dVppHFMeasured.ToString() + "\n");
                }
                catch (System.Exception)
                {
                   //Dont use any value.
                }

  


                // The ratio is compensated high-frequency amplitude over low-frequency amplitude,
                // and it is what RunTest drives toward 1.
                double dRatio = dVppHFMeasured / dTestAmplitude;
                FWDebug.PrintLine("Vpp=" + dVppHFMeasured + "\n" +  
                                  "VppLF=" + dTestAmplitude + "\n" +
                                  "Ratio = " + dRatio);

                List<double> res;
                res = new List<double>();
                res.Add(dRatio);
                res.Add(dVppHFMeasured);
                res.Add(dTestAmplitude);
                return res;
            }
            catch (System.Exception)
            {
            }
            // Reached only after an exception, since the try block always returns.
            return null;
        }

        /// <summary>
        /// Runs the whole calibration and always returns true once it finishes. Measurement
        /// trouble, a de-emphasis reading below -4 dB, or a search that never finds an acceptable
        /// point all throw AppFrameworkException instead. Pass or fail is written to the report,
        /// not returned.
        /// </summary>
        public override bool RunTest()
        {

            // The search starts at a 0.5 dB step over de-emphasis -2..0 dB, preshoot 0..2 dB and
            // preshoot2 -2..0 dB. Up to five rounds are allowed.
            double dTestRes = 0.5;
            int nRound = 5;
            double dDeemphStart = -2;
            double dDeemphEnd = 0;
            double dPreshootEnd = 2;
            double dPreshootStart = 0.0;
            double dPreshootStart2 = -2;
            double dPreshootEnd2 = 0.0;

            //Connection to values

            #region PreSetup to use scope and bert
            BertID = "BERT";
            ScopeID = "Scope";

            // The raw channels feed trigger and autoset. MATH1 is the processed waveform that
            // stays on screen.
            lRawChannel = GetRawChannel();
            lProcessChannel = new List<string>() { "MATH1" };

            //Set Memory length
            TestEquipmentObj.Equipment.GetEquipment(ScopeID).SetEquipmentProperty("AutoScaleMemoryLength", "100000");

            // These names are passed to Initialization and to the scope and BERT recall calls, so
            // they must be set before those calls.
            ScopeSetupFile = "PresetCalibration";
            BertPatternFile = "PCIE_Gen6_Preset_Pattern";

            FWAppObj.UpdateRunStats("Initializing BERT\n");
            Initialization();
            Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            BertScope = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;

            // The pattern has to be loaded before scope setup, so the scope sees the calibration
            // pattern when it autosets and triggers.
            BertScope.LoadPatternFile(BertPatternFile);

            FWAppObj.UpdateRunStats("Defaulting Scope\n");

            Scope.DefaultSetup();
            Scope.Wait();
            Thread.Sleep(1000);


            FWAppObj.UpdateRunStats("Loading Scope Setup File: " +
                                    ScopeSetupFile + "\n");
            // The default setup comes first, so the recalled setup file starts from a known state.
            // Wait blocks until the scope is done.
            Scope.RecallSetup(ScopeSetupFile);
            Scope.Wait();

            SetRealEdge();

            Thread.Sleep(1000);


            // One acquisition runs before the base-class follow-up steps and before averaging is
            // configured. The trigger level is then applied to the first raw channel.
            Scope.RunSingle();

            ActionAfterScopeSetupFile();
            SetupScopeAverageAcquisition();

            ActionAfterAutoScale();

            Scope.SetTriggerLevel(lRawChannel[0], TriggerLevel());

            #endregion


            // Only this scope library gets zoom, trigger tuning and an explicit record length. The
            // other libraries only set sample rate and bandwidth.
            if (GetScopeLib() == "BeltaraDPOJETScope")
            {
                ((IOscilloscope)(TestEquipmentObj.Equipment.GetEquipment(ScopeID))).SetTriggerLevel(lRawChannel[0], TriggerLevel());
                if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    if (FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")
                    {
                        // On a single-ATI scope, zoom is turned on. The timeout trigger polarity
                        // is then switched to stays-high and back to stays-low after 500 ms, with
                        // a wait between the two commands.
                        Scope.WriteCmd("ZOOm:MODe 1");
                        Scope.WriteCmd("ZOOm:HORizontal:POSition 50");
                        Scope.WriteCmd("ZOOm:HORizontal:SCAle 10");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).Wait();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).Wait();
                        Thread.Sleep(500);
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
                    }
                    else
                    {
                        // On a dual-ATI scope, the skew setup runs first. Then an A/B pulse-width
                        // trigger is built: A fires on a negative pulse 1.5 to 3.5 ns wide, and B,
                        // armed by A, fires on a positive pulse of the same width. Both watch the
                        // first raw data channel at 20 mV.
                        ApplyATISetupPresetCalSkew();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).Wait();
                        Scope.WriteCmd("ZOOm:MODe 1");
                        Scope.WriteCmd("ZOOm:HORizontal:POSition 50");
                        Scope.WriteCmd("ZOOm:HORizontal:SCAle 10");
                        Scope.WriteCmd("TRIGGER:A:TYPE PUL");
                        Scope.WriteCmd("TRIGger:A:PULse:CLASS WIDTH");
                        Scope.WriteCmd("TRIGger:A:PULSE:SOUrce CH" + lRawDataChannels[0].ToString());
                        Scope.WriteCmd("TRIGger:A:LEVEL 20e-3");
                        Scope.WriteCmd("TRIGger:A:PULse:WIDTH:POLarity NEGATIVE");
                        Scope.WriteCmd("TRIGger:A:PULse:WIDTH:WHEN WITHIN");
                        Scope.WriteCmd("TRIGger:A:PULse:WIDTH:LOWLIMIT 1.5e-9");
                        Scope.WriteCmd("TRIGger:A:PULse:WIDTH:HIGHLIMIT 3.5e-9");
                        Scope.WriteCmd("TRIGger:B:STATE 1");
                        Scope.WriteCmd("TRIGger:B:BY ARMATRIGB");
                        Scope.WriteCmd("TRIGGER:B:TYPE PUL");
                        Scope.WriteCmd("TRIGger:B:PULse:CLASS WIDTH");
                        Scope.WriteCmd("TRIGger:B:PULSE:SOUrce CH" + lRawDataChannels[0].ToString());
                        Scope.WriteCmd("TRIGger:B:LEVEL 20e-3");
                        Scope.WriteCmd("TRIGger:B:PULse:WIDTH:POLarity POSITIVE");
                        Scope.WriteCmd("TRIGger:B:PULse:WIDTH:WHEN WITHIN");
                        Scope.WriteCmd("TRIGger:B:PULse:WIDTH:LOWLIMIT 1.5e-9");
                        Scope.WriteCmd("TRIGger:B:PULse:WIDTH:HIGHLIMIT 3.5e-9");
                        Scope.WriteCmd("TRIGger:A:HOLDoff:BY Auto");
                    }
                }

                

                // Despite its name, this holds one unit interval in seconds, because it is the
                // reciprocal of the data rate.
                double dDataRate = 1.0 / GetDataRate();
                // The record length covers 512 unit intervals at the configured sample rate. The
                // dual-ATI setup uses a fixed 50000 instead.
                double dDataRateIntoRefPulse = 512.0 * dDataRate;
                // For example, at 32e9 bits/s, 512 UI is 16 ns. At a sampling rate of 256e9
                // samples/s, that gives 4096 points.
                double dRawChannelCrossingDuration1 = dDataRateIntoRefPulse * ScopeSamplingRate;
                double rcd = dRawChannelCrossingDuration1;
                //if dual ATI, define a lower amount
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    rcd = 50000.0;
                }

                Scope.SetSampleRate(ScopeSamplingRate);
                Scope.SetBandwidth(ScopeBandwidth);
                // The record length is computed from the sample rate SetSampleRate applies.
                Scope.SetRecordLength((long)(rcd));
            }
            else
            {
                Scope.SetSampleRate(ScopeSamplingRate);
                Scope.SetBandwidth(ScopeBandwidth);
            }


            FWAppObj.UpdateRunStats("Autoscaling waveform.\n");

            // Each raw channel is autoset first, so its vertical scale is sized to the signal
            // before being rescaled and hidden.
            for (int i = 0; i < lRawChannel.Count; i++)
            {
                Scope.AutoSet(lRawChannel[i].ToString());
            }

            //client request
            for (int i = 0; i < lRawChannel.Count; i++)
            {
                Scope.SwitchOff(lRawChannel[i].ToString());
            }
            //client request
            for (int i = 0; i < lRawChannel.Count; i++)
            {
                // Scaling is applied after the channels are switched off. Each channel's current
                // volts per division is multiplied by dVerticalScaleFactor / dFinalScaleFactor.
                Scope.SetVerticalScalePerDiv(lRawChannel[i], Scope.GetVerticalScalePerDiv(lRawChannel[i]) *
                dVerticalScaleFactor / dFinalScaleFactor);
            }

            //client request
            for (int i = 0; i < lProcessChannel.Count; i++)
            {
                // The math channel is turned on and autoset last, so its scale reflects the raw
                // channels' final settings.
                Scope.SwitchOn(lProcessChannel[i]);
            }

            //client request
            for (int i = 0; i < lProcessChannel.Count; i++)
            {
                Scope.AutoSet(lProcessChannel[i].ToString());
            }

            double dInitResolution = dTestRes;
            double dMinDeemphasisInDB = dDeemphStart;
            double dMinPreshoot = dPreshootStart;
            double dMinPreshoot2 = dPreshootStart2;
            double dMaxDeemphasisInDB = dDeemphEnd;
            double dMaxPreshoot = dPreshootEnd;
            double dMaxPreshoot2 = dPreshootEnd2;



            // This is the stop threshold for the step. Halving from 0.5 gives 0.25, then 0.125,
            // then 0.0625. So round 4 sees 0.0625 < 0.1 and breaks, and at most three sweep rounds
            // run.
            double dRatio = 0.1;

            List<double> deemphSettings = new List<double>();
            List<double> pre1Settings = new List<double>();
            List<double> pre2Settings = new List<double>();

            List<double> reportedDeemphMeasuredVals = new List<double>();
            List<double> reportedPre1MeasuredVals = new List<double>();
            List<double> reportedPre2MeasuredVals = new List<double>();

            List<double> measuredHFVals = new List<double>();
            List<double> measuredLFVals = new List<double>();

            // The best point starts at the start corner of the grid. RatioMin at 9e36 serves as
            // the marker for "nothing accepted yet".
            double Min1Deemphasis = dDeemphStart;
            double Min1Preshoot = dPreshootStart;
            double Min1Preshoot2 = dPreshootEnd2;

            double RatioMin = 9e36;


            double VppMinHF = 9e36;
            double VppMinLF = 9e36;

            string screenShotFile = "";
            double deemphVal = 0;
            double preshootVal = 0;
            double preshoot2Val = 0;

            // This is the tolerance in dB that all three measured taps must stay within
            // (exclusive) for a point to count as best. The fallback search can widen it, and the
            // wider value carries into later rounds.
            double HFct = 0.6;
            //Performing the Sweeping

            for (int numLoop = 0; numLoop < nRound; numLoop++)
            {

                FWAppObj.UpdateRunStats("Round " + (numLoop + 1).ToString() + " Preset Q0 Calibration, Resolution = "
                                        + dInitResolution.ToString() + "\n");

                // The check comes before the sweep, so a round whose step has dropped below 0.1
                // does no measuring.
                if (dInitResolution < dRatio)
                {
                    break;
                }

                // The nesting runs de-emphasis upward, then preshoot upward, then preshoot2
                // downward from its maximum. At the first 0.5 step that gives 5 * 5 * 5 = 125 grid
                // points.
                for (double dcVal = dMinDeemphasisInDB; dcVal <= dMaxDeemphasisInDB; dcVal = dcVal + dInitResolution)
                {

                    for (double preVal = dMinPreshoot; preVal <= dMaxPreshoot; preVal = preVal + dInitResolution)
                    {

                        for (double preVal2 = dMaxPreshoot2; preVal2 >= dMinPreshoot2; preVal2 = preVal2 - dInitResolution)
                        {

                            // Rounding to one decimal writes back into all three loop variables on
                            // every inner pass. So the next step starts from the rounded value,
                            // and with a 0.25 or 0.125 step the grid drifts from exact multiples
                            // of the step.
                            dcVal = double.Parse(dcVal.ToString("F1"));
                            preVal = double.Parse(preVal.ToString("F1"));
                            preVal2 = double.Parse(preVal2.ToString("F1"));

                            FWAppObj.UpdateRunStats("DeEmphasis = " + dcVal.ToString() + "\n");
                            FWAppObj.UpdateRunStats("Preshoot = " + preVal.ToString() + "\n");
                            FWAppObj.UpdateRunStats("Preshoot2 = " + preVal2.ToString() + "\n");

                            // The BERT is set to the new tap values, and the data output is turned
                            // on before the one-second settle and the capture.
                            BertScope.SetDeEmphasisInDB(dcVal);
                            BertScope.SetPreShootInDB(preVal);
                            SetPreShoot2InDB(preVal2);

                            BertScope.TurnOnData(true);

                            Thread.Sleep(1000);
                            FWAppObj.UpdateRunStats("Acquiring Waveform\n");

                            #region getScopeLib = AgilentScope
                            // Only the plain Agilent library clears the display before a new
                            // single acquisition. This keeps old averages out of the measurement.
                            if (GetScopeLib() == AgilentScope)
                            {
                                Scope.Clear();
                            }
                            #endregion

                            Scope.RunSingle();
                            WaitTillAveragingFinish();

                            // A null result here makes the index access below throw
                            // NullReferenceException. The general catch turns that into the
                            // "Unable to Get Ratio" exception.
                            List<double> ratio = GetHFLFRatioMeasurement();
                            ((TestEquipmentObj.Equipment)Scope).LiveUpdateAllScreenshots();
                            try
                            {
                                double dResult = ratio[0];
                                FWAppObj.UpdateRunStats("HF Voltage:" + ratio[1].ToString() + "\n");
                                FWAppObj.UpdateRunStats("LF Voltage " + ratio[2].ToString() + "\n");
                                FWAppObj.UpdateRunStats("HF/LF Ratio = " + dResult.ToString() + "\n");

                                double y1 = 0;
                                // Measures the tap values actually present on the waveform,
                                // independently of the values sent to the BERT. The selection
                                // window below tests these measured values.
                                double deemphResult = GetDeEmphasisMeasurement(ref y1);
                                double preshootResult = GetPreshootMeasurement(-1.0);
                                double preshootResult2 = GetPreshoot2Measurement(-1.0);
                                FWAppObj.UpdateRunStats("DeEmphasis Measured:" + deemphResult.ToString() + "\n");
                                FWAppObj.UpdateRunStats("Preshoot Measured:" + preshootResult.ToString() + "\n");
                                FWAppObj.UpdateRunStats("Preshoot2 Measured:" + preshootResult2.ToString() + "\n");

                                // Every measured point is stored in parallel lists, at the same
                                // index across all of them, before any rejection. The fallback
                                // search relies on this pairing. The lists are never cleared, so
                                // they hold all points from all rounds.
                                deemphSettings.Add(dcVal);
                                pre1Settings.Add(preVal);
                                pre2Settings.Add(preVal2);

                                reportedDeemphMeasuredVals.Add(deemphResult);
                                reportedPre1MeasuredVals.Add(preshootResult);
                                reportedPre2MeasuredVals.Add(preshootResult2);

                                measuredHFVals.Add(ratio[1]);
                                measuredLFVals.Add(ratio[2]);



                                // The check runs after recording, so the offending point stays in
                                // the lists. The exception stops the whole calibration.
                                if (deemphResult < -4.0)
                                {
                                    throw new AppFrameworkException(
                                        "DeeEmphasis measured < -4dB, please check data output connection polarity.");
                                }

                                // A point is accepted only if its ratio is strictly closer to 1
                                // than the best so far. For ties, the earlier point in sweep order
                                // is kept.
                                if (Math.Abs(dResult - 1) < Math.Abs(RatioMin - 1))
                                {
                                    // All three measured taps must fall strictly within ±HFct. At
                                    // the default 0.6, a measured de-emphasis of -0.7 dB rejects
                                    // the point even if its ratio is the best.
                                    if (deemphResult > -HFct && deemphResult < HFct &&
                                        preshootResult > -HFct && preshootResult < HFct && preshootResult2 > -HFct && preshootResult2 < HFct)
                                    {
                                        RatioMin = dResult;
                                        Min1Deemphasis = dcVal;
                                        Min1Preshoot = preVal;
                                        Min1Preshoot2 = preVal2;
                                        VppMinHF = ratio[1];
                                        VppMinLF = ratio[2];
                                        screenShotFile = Scope.CaptureScreenshot("Preset4HFLFCalibration");
                                        deemphVal = deemphResult;
                                        preshootVal = preshootResult;
                                        preshoot2Val = preshootResult2;
                                    }
                                }

                            }
                            catch (AppFrameworkException af)
                            {
                                // The framework exception is rethrown as-is, so the polarity
                                // messages reach the caller unchanged.
                                throw af;
                            }
                            catch (System.Exception)
                            {
                                throw new AppFrameworkException(
                                    "Unable to Get Ratio measurement of HF vs LF component");
                            }
                        }
                    }
                }

                // The fallback runs when the best ratio is under 0.9 or when nothing passed the
                // tap window this round.
                if (RatioMin < 0.9 || RatioMin > 9e35)
                {
                    //search nearby
                    bool bFoundAlternative = false ;
                    double HFStep = 0.1;
                    // The tolerance is widened in 0.1 dB steps, i from 1 to 9. Only the lower
                    // de-emphasis bound and the upper preshoot bound move, and preshoot2 is not
                    // checked. For example, i=2 with HFct 0.6 allows de-emphasis in (-0.8, 0.6)
                    // and preshoot in (-0.6, 0.8).
                    for (int i=1;i<10;i++)
                    {
                        FWAppObj.UpdateRunStats("Preshoot criteria = " + (HFct + i * HFStep).ToString());
                        FWAppObj.UpdateRunStats("\nDeEmphasis criteria = " + (-HFct - i * HFStep).ToString() + "\n");

                        for (int j=0;j<deemphSettings.Count;j++)
                        {
                            // Here the ratio is recomputed as the absolute value of the stored
                            // HF/LF quotient. It is not the stored ratio, so the amplitude
                            // compensation in the ratio routine is not reproduced separately.
                            double ratio = Math.Abs(measuredHFVals[j] / measuredLFVals[j] );
                            double deemphgl = reportedDeemphMeasuredVals[j];
                            double pre1gl = reportedPre1MeasuredVals[j];
                            double pre2gl = reportedPre2MeasuredVals[j];
                            double vpp = 0;
                            if (ratio >= 0.9)
                            {
                                // The first stored point, in recording order, whose ratio is at
                                // least 0.9 and whose taps fit the widened window is taken. It
                                // does not have to be the one closest to 1.
                                if (deemphgl > -HFct - i * HFStep && deemphgl < HFct 
                                    && pre1gl > -HFct && pre1gl < HFct + i * HFStep
                                    )
                                {
                                    // HFct is raised permanently, so later rounds in the main
                                    // sweep use the wider window too.
                                    HFct = HFct + i * HFStep;
                                    RatioMin = ratio;
                                    Min1Deemphasis = deemphSettings[j];
                                    Min1Preshoot = pre1Settings[j];
                                    Min1Preshoot2 = pre2Settings[j];
                                    VppMinHF = measuredHFVals[j] ;
                                    VppMinLF = measuredLFVals[j] ;

                                    // The chosen settings are reapplied and one new acquisition is
                                    // made, so the screenshot shows the accepted point rather than
                                    // the last grid point.
                                    BertScope.SetDeEmphasisInDB(Min1Deemphasis);
                                    BertScope.SetPreShootInDB(Min1Preshoot);
                                    SetPreShoot2InDB(Min1Preshoot2);

                                    Thread.Sleep(2000);

                                    Scope.RunSingle();
                                    Scope.Wait();

                                    screenShotFile = Scope.CaptureScreenshot("Q0HFLFCalibration");

                                    bFoundAlternative = true;
                                    break;
                                }
                            }
                        }
                        if (bFoundAlternative)
                        {
                            break;
                        }
                    }
                }

                FWAppObj.UpdateRunStats("Round " + (numLoop + 1).ToString() + " Optimized Preshoot " + Min1Preshoot.ToString() +
                                        "\n");
                FWAppObj.UpdateRunStats("Round " + (numLoop + 1).ToString() + " Optimized Preshoot2 " + Min1Preshoot2.ToString() +
                                        "\n");
                FWAppObj.UpdateRunStats("Round " + (numLoop + 1).ToString() + " Optimized Deemphasis " + Min1Deemphasis.ToString() +
                                        "\n");
                FWAppObj.UpdateRunStats("Round HF/LF Ratio = " + RatioMin.ToString() + "\n");

                // Each later round searches ±one new step around the best point, clipped to the
                // original limits. For example, a best de-emphasis of -1.0 with a new step of 0.25
                // gives -1.25..-0.75, while a best of -2.0 gives -2.0..-1.75.
                dInitResolution = dInitResolution / 2.0;
                dMinDeemphasisInDB = Math.Max(dDeemphStart, Min1Deemphasis - dInitResolution);
                dMaxDeemphasisInDB = Math.Min(dDeemphEnd, Min1Deemphasis + dInitResolution);

                dMinPreshoot = Math.Max(dPreshootStart, Min1Preshoot - dInitResolution);
                dMaxPreshoot = Math.Min(dPreshootEnd, Min1Preshoot + dInitResolution);

                dMinPreshoot2 = Math.Max(dPreshootStart2, Min1Preshoot2 - dInitResolution);
                dMaxPreshoot2 = Math.Min(dPreshootEnd2, Min1Preshoot2 + dInitResolution);

            }

            // Reaching this point with the marker value means no round and no fallback accepted a
            // point. No report is written in that case.
            if (RatioMin > 9e35)
            {
                throw new AppFrameworkException(
                    "HF/LF Ratio > 9e35. Optimized Setting for Preset4 cannot be found. Please check cable connections.");
            }
            // The values reported are the settings from the accepted point, together with the
            // amplitudes measured there.
            ReportModuleObj.ResultReport.WriteMeasValue("HF to LF Ratio", RatioMin, "", 0.001);
            ReportModuleObj.ResultReport.WriteMeasValue("Q0 DeEmphasis Setting", Min1Deemphasis, "dB", 0.001);
            ReportModuleObj.ResultReport.WriteMeasValue("Q0 Preshoot Setting", Min1Preshoot, "dB", 0.001);
            ReportModuleObj.ResultReport.WriteMeasValue("Q0 Preshoot2 Setting", Min1Preshoot2, "dB", 0.001);
            ReportModuleObj.ResultReport.WriteMeasValue("HF Amplitude", VppMinHF, "V", 0.001);
            ReportModuleObj.ResultReport.WriteMeasValue("LF Amplitude", VppMinLF, "V", 0.001);



            // The screenshot file comes from whichever capture last set the best point, in either
            // the main sweep or the fallback.
            ReportModuleObj.ResultReport.WriteImage("Q0 Vpp HFLF Ratio", screenShotFile);

            // The verdict passes only for ratios from 0.9 to 1.1 inclusive. A point accepted
            // through the fallback can still be reported as a failure here.
            if (RatioMin < 0.9 || RatioMin > 1.1)
            {
                ReportModuleObj.ResultReport.WriteResult("False");
            }
            else
            {
                ReportModuleObj.ResultReport.WriteResult("True");
            }

            // Success means only that the run completed. The calibration verdict is the result
            // written to the report.
            return true;
        }
    }
}
