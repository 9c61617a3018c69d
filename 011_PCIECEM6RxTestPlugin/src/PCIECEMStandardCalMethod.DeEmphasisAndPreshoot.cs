using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using IxraTra;
using IxraTra.TestImplementation;
namespace PCIECEM6RxTestPlugin
{
    public partial class PCIECEMStandardCalMethod : CalMethod
    {
#if false // out of the build: the PCIECEMStandardCalMethod.Fields.cs copies of these fields (the GetScopeLib() names) are the ones in use
        /// <summary>
        /// These strings are compared against GetScopeLib() to choose between the Agilent/Keysight
        /// histogram-window path and the Tektronix histogram-box path.
        /// </summary>
        public static string AgilentScope = "Agilent_Infiniium_90000A";
        public static string BeltaraScope = "Tektronix_DSA8300";
        public static string RemoteKeysightScope = FWApp.REMOTE_KEYSIGHT_MULTIWAVE_UW_SOCKET_SCPI;
#endif


        /// <summary>
        /// Returns de-emphasis in dB, or 9e36 when the scope library matches neither branch or any
        /// step throws. VNonTransition receives the steady-bit peak-to-peak voltage so a later
        /// preshoot call can reuse it instead of measuring again.
        /// </summary>
        public double GetDeEmphasisMeasurement(ref double VNonTransition)
        {
            try
            {
                if ((GetScopeLib() == AgilentScope) || (GetScopeLib() == RemoteKeysightScope))
                {
                    double de_in_db = GetCurrentDeEmphasisInDB();
                    IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                    double dDataRateGHz = GetDataRate();
                    double pulse_PRBS = 128;
                    double pulse_DC = pulse_PRBS / 2;
                    // Windows are centred half a UI inside the 64-bit steady run, so pulse is 63.5
                    // UI and the region from startTime to endTime spans 127 UI around timeRef.
                    double pulse = pulse_DC - 0.5;
                    double ui = 1 / dDataRateGHz;

                    // The capture has to hold the DC run plus the PRBS section with margin. (64 +
                    // 128) * 2.5 / 10 gives 48 UI per division, which is 480 UI across ten
                    // divisions.
                    scope.SetHorizontalScalePerDiv(((pulse_DC + pulse_PRBS) * 2.5 * ui) / 10.0);

                    double timeRef = 0.0;
                    double startTime = timeRef - (pulse * ui);
                    double endTime = timeRef + (pulse * ui);

                    // The histogram runs on FUNC1 along the vertical axis, so MAX, MIN, MEDIAN and
                    // MEAN are voltage statistics taken inside the current X/Y window.
                    scope.WriteCmd(":HISTOGRAM:MODE WAVeforms");
                    scope.WriteCmd(":HISTOGRAM:AXIS VERT");
                    scope.WriteCmd(":HISTogram:WINDow:SOURce FUNC1");
                    scope.WriteCmd(":VIEW HIST");
                    scope.Wait();
                    // Y 0..3 restricts the window to the positive swing, so MAX picks up the top
                    // transition peak within ±1 UI of the edge at startTime.
                    scope.WriteCmd(":HIST:WIND:Y1P 0");
                    scope.WriteCmd(":HIST:WIND:Y2P 3");
                    scope.WriteCmd(":HIST:WIND:X1P " + (startTime - (1 * ui)).ToString());
                    scope.WriteCmd(":HIST:WIND:X2P " + (startTime + (1 * ui)).ToString());
                    scope.Wait();
                    double dVppTopTransition = double.Parse(scope.Query(":MEAS:HIST:MAX?"));
                    double dVppTopTransitionMedian = double.Parse(scope.Query(":MEAS:HIST:MEDIAN?"));

                    // Y -3..0 keeps only the negative swing for the bottom transition bit at
                    // timeRef.
                    scope.WriteCmd(":HIST:WIND:Y1P -3");
                    scope.WriteCmd(":HIST:WIND:Y2P 0");
                    scope.WriteCmd(":HIST:WIND:X1P " + (timeRef - (0.5 * ui)).ToString());
                    scope.WriteCmd(":HIST:WIND:X2P " + (timeRef + (1.5 * ui)).ToString());
                    // In HF->LF mode this replaces the X window just written, placing the bottom
                    // transition window 256 to 258 UI before startTime.
                    if (FWAppObj.GetProperty("DeEmphasisMethod") == "HF->LF")
                    {
                        scope.WriteCmd(":HIST:WIND:X1P " + (startTime - 258 * ui).ToString());
                        scope.WriteCmd(":HIST:WIND:X2P " + (startTime - 256 * ui).ToString());
                    }
                    scope.Wait();
                    double dVppBottomTransition = double.Parse(scope.Query(":MEAS:HIST:MIN?"));
                    double dVppBottomTransitionMedian = double.Parse(scope.Query(":MEAS:HIST:MEDIAN?"));

                    double dVppTransition = dVppTopTransition - dVppBottomTransition;

                    // The default steady region runs from 1.5 UI after the first edge to 1.5 UI
                    // before the next, which keeps the ringing at both transitions out of the
                    // mean.
                    double nonTransitionStart = startTime + (1.5 * ui);
                    double nonTransitionEnd = timeRef - (1.5 * ui);
                    // In "End" mode only the last steady bits are averaged, from 10.5 to 3.5 UI
                    // before the next edge.
                    if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                    {
                        nonTransitionEnd = timeRef - (3.5 * ui);
                        nonTransitionStart = timeRef - (10.5 * ui);
                    }
                    scope.WriteCmd(":HIST:WIND:Y1P -3");
                    scope.WriteCmd(":HIST:WIND:Y2P 3");
                    scope.WriteCmd(":HIST:WIND:X1P " + (nonTransitionStart).ToString());
                    scope.WriteCmd(":HIST:WIND:X2P " + (nonTransitionEnd).ToString());
                    scope.Wait();
                    double dVppTopNonTransition = double.Parse(scope.Query(":MEAS:HIST:MEAN?"));

                    scope.WriteCmd(":HIST:WIND:X1P " + (timeRef + (1.5 * ui)).ToString());
                    // This mirrors the top steady window on the negative half. With pulse_DC = 64
                    // it ends at timeRef + 62.5 UI.
                    scope.WriteCmd(":HIST:WIND:X2P " + (timeRef + (pulse_DC - 1.5) * ui).ToString());
                    if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                    {
                        scope.WriteCmd(":HIST:WIND:X1P " + (timeRef + (pulse_DC - 10.5) * ui).ToString());
                        scope.WriteCmd(":HIST:WIND:X2P " + (timeRef + (pulse_DC - 3.5) * ui).ToString());
                    }
                    scope.Wait();
                    double dVppBottomNonTransition = double.Parse(scope.Query(":MEAS:HIST:MEAN?"));


                    // With positive de-emphasis, a transition MIN/MAX that falls on the wrong side
                    // of the steady mean is treated as an outlier and replaced by that window's
                    // median.
                    if (de_in_db > 0)
                    {
                        if (dVppBottomTransition < dVppBottomNonTransition)
                        {
                            dVppBottomTransition = dVppBottomTransitionMedian;
                        }
                    }

                    if (de_in_db > 0)
                    {
                        if (dVppTopTransition < dVppTopNonTransition)
                        {
                            dVppTopTransition = dVppTopTransitionMedian;
                        }
                    }
                    dVppTransition = dVppTopTransition - dVppBottomTransition;

                    double dVppNonTransition = dVppTopNonTransition - dVppBottomNonTransition;

                    // The caller receives the steady amplitude before any HF->LF re-measurement
                    // below.
                    VNonTransition = dVppNonTransition;

                    // HF->LF re-measures the bottom steady level 197 to 204 UI before startTime.
                    // Only the ratio uses this value; VNonTransition keeps the earlier one.
                    if (FWAppObj.GetProperty("DeEmphasisMethod") == "HF->LF")
                    {
                        scope.WriteCmd(":HIST:WIND:X1P " + (startTime - 204 * ui).ToString());
                        scope.WriteCmd(":HIST:WIND:X2P " + (startTime - 197 * ui).ToString());
                        scope.Wait();
                        dVppBottomNonTransition = double.Parse(scope.Query(":MEAS:HIST:MEAN?"));
                        dVppNonTransition = dVppTopNonTransition - dVppBottomNonTransition;
                    }
                    // The window is left spanning the full analysed pulse, startTime to endTime.
                    scope.WriteCmd(":HIST:WIND:X1P " + (startTime).ToString());
                    scope.WriteCmd(":HIST:WIND:X2P " + (endTime).ToString());
                    double dRatioResult = (dVppTransition / dVppNonTransition);
                    // The minus sign makes the result positive when the transition swing exceeds
                    // the steady swing. For example, a ratio of 2 gives about -6.02 dB from Log10,
                    // returned as +6.02. Abs keeps a negative ratio from producing NaN.
                    return -20 * Math.Log10(Math.Abs(dRatioResult));
                }
                else if (GetScopeLib() == BeltaraScope)
                {
                    return GetBeltaraDeEmphasis(ref VNonTransition);
                }
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Error: " + e.Message, "", "OK");
            }

            // 9e36 is the failure sentinel; callers compare against large values instead of
            // catching exceptions.
            return 9e36;
        }

        /// <summary>
        /// Reapplies the differential output level saved by an earlier DM calibration run. Any
        /// missing or unparsable stored value is reported as "calibration not run".
        /// </summary>
        public void SetCalibratedDM()
        {
            try
            {
                double dDMMeas = 0.0;
                // An empty or absent stored value makes double.Parse throw, which reaches the
                // catch below.
                dDMMeas = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMCalibration", "Settings", ""));
                SetDMOutputLevel(dDMMeas, false);
            }
            catch (Exception)
            {
                throw new AppFrameworkException("Please Run DM calibration before running this ");
            }
        }

        /// <summary>
        /// The default trigger delay is -1.95 ns. The "Dual ATI" scope type uses zero delay
        /// instead.
        /// </summary>
        public double GetBeltaraGen5TimeoutTriggerDelay()
        {
            double trigger_delay = -1.95e-9;

            if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
            {
                trigger_delay = 0.0e-9;
            }

            return trigger_delay;
        }

        public double GetBeltaraPreshootOld()
        {
            try
            {
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");

                // This is the capture offset of the electrical idle entry point. Gen5/Gen6 and
                // then Gen6 64G override it in turn.
                double dElectricalIdleEntryCenterCapture = -4e-9;
                if (IsGen5Gen6())
                {
                    dElectricalIdleEntryCenterCapture = -1.95e-9;
                    if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                    {
                        dElectricalIdleEntryCenterCapture = -1.25e-9;
                        if (BertPatternFile == "PCIE_Gen6_Preset_Pattern")
                        {
                            // With the Gen6 preset pattern the offset is 320 UI before zero. For
                            // example, at 64e9 this gives -5 ns.
                            dElectricalIdleEntryCenterCapture = -(1.0 / GetDataRate()) * 320;
                        }
                    }
                }

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture - (65.0 / GetDataRate())).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture - (127.0 / GetDataRate())).ToString());
                scope.Wait();


                double dFreq = 9e36;

                try
                {
                    try
                    {
                        // A cached PresetFreq from an earlier run skips the live frequency
                        // measurement and forces the -4 ns offset. A missing or unparsable
                        // variable falls back to measuring.
                        dFreq = double.Parse(FWAppObj.GetVar("PresetFreq"));
                        dElectricalIdleEntryCenterCapture = -4e-9;
                        FWDebug.PrintLine("Offset=-4e-9");
                    }
                    catch (Exception)
                    {
                        dFreq = scope.GetMeasurement("FREQ");
                    }
                    // Readings above 9e30 are treated as the scope's invalid-measurement value and
                    // force the retry path below.
                    if (dFreq > 9e30)
                    {
                        throw (new Exception("Error"));
                    }
                }
                catch (Exception)
                {
                    // The retry repositions the cursors at the -4 ns offset before measuring
                    // frequency again.
                    dElectricalIdleEntryCenterCapture = -4e-9;
                    scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture - (65.0 / GetDataRate())).ToString());
                    scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture - (127.0 / GetDataRate())).ToString());
                    scope.Wait();

                    dFreq = scope.GetMeasurement("FREQ");

                    // The frequency is cached only when it is a real reading, so a sentinel is
                    // never stored.
                    if (dFreq < 9e35)
                    {
                        FWAppObj.SetVar("PresetFreq", dFreq.ToString());
                    }
                }
                // Symbol period is half the measured pattern period. For example, 8e9 Hz gives
                // 62.5 ps.
                double dSymPeriod = 1.0 / (2.0 * dFreq);
                double dAnalysisEndTime = dElectricalIdleEntryCenterCapture - (63.5 * dSymPeriod);
                double dAnalysisStartTime = dElectricalIdleEntryCenterCapture + (63.5 * dSymPeriod);
                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture - (1.5 * dSymPeriod)).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture + (0.5 * dSymPeriod)).ToString());
                scope.Wait();
                double dPosEndTime = double.Parse(scope.Query("CURSor:VBArs:POSITION2?"));
                Thread.Sleep(1000);
                double dVppTopTransition = double.Parse(scope.Query("MEASUrement:MEAS2:MEAN?"));

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture + (62.5 * dSymPeriod)).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture + (64.0 * dSymPeriod)).ToString());
                scope.Wait();
                double dVppBottomTransition = double.Parse(scope.Query("MEASUrement:MEAS1:MEAN?"));
                double dVppTransition = dVppTopTransition - dVppBottomTransition;
                double tmp1 = dAnalysisEndTime + (1.5 * dSymPeriod);
                double tmp2 = dElectricalIdleEntryCenterCapture - (1.5 * dSymPeriod);
                scope.WriteCmd("CURSor:VBArs:POSITION1 " + tmp1);
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + tmp2);
                scope.Wait();
                double dVppTopNonTransition = double.Parse(scope.Query("MEASUrement:MEAS3:MEAN?"));

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture + (1.5 * dSymPeriod)).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture + (62.5 * dSymPeriod)).ToString());
                scope.Wait();
                double dVppBottomNonTransition = double.Parse(scope.Query("MEASUrement:MEAS3:MEAN?"));
                double dVppNonTransition = dVppTopNonTransition - dVppBottomNonTransition;

                double dRatioResult = (dVppTransition / dVppNonTransition);
                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dAnalysisEndTime).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dAnalysisStartTime).ToString());
                // Without a minus sign, a transition swing larger than the steady swing reports as
                // positive preshoot. A non-positive ratio yields NaN or -Infinity instead of
                // throwing.
                return 20 * Math.Log10(dRatioResult);
            }
            catch (Exception)
            {
            }
            return 9e36;
        }

        /// <summary>
        /// This assigns fixed measurement slots that the GetBeltara* methods query by number: MEAS5
        /// median, MEAS6 min, MEAS7 max and MEAS8 mean of the histogram. MEAS1 and MEAS2 read
        /// MATH1. Changing a slot here breaks those reads.
        /// </summary>
        public void SetHistogramMeasurement()
        {
            IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");

            scope.WriteCmd("MEASUrement:MEAS1:SOURCE1 MATH1");
            scope.WriteCmd("MEASUrement:MEAS2:SOURCE1 MATH1");
            scope.WriteCmd("MEASUrement:MEAS1:STATE ON");
            scope.WriteCmd("MEASUrement:MEAS2:STATE ON");

            scope.WriteCmd("MEASUrement:MEAS5:SOURCE1 HIST");
            scope.WriteCmd("MEASUrement:MEAS5:Type MEDIAN");
            scope.WriteCmd("MEASUrement:MEAS5:STATE ON");

            scope.WriteCmd("MEASUrement:MEAS6:SOURCE1 HIST");
            scope.WriteCmd("MEASUrement:MEAS6:Type MIN");
            scope.WriteCmd("MEASUrement:MEAS6:STATE ON");

            scope.WriteCmd("MEASUrement:MEAS7:SOURCE1 HIST");
            scope.WriteCmd("MEASUrement:MEAS7:Type MAX");
            scope.WriteCmd("MEASUrement:MEAS7:STATE ON");

            scope.WriteCmd("MEASUrement:MEAS8:SOURCE1 HIST");
            scope.WriteCmd("MEASUrement:MEAS8:Type MEAN");
            scope.WriteCmd("MEASUrement:MEAS8:STATE ON");
        }

        /// <summary>
        /// Returns preshoot in dB, or 9e36 on any exception. Passing -1 for VppNonTransition means
        /// the steady amplitude is measured here; any other value is used as given.
        /// </summary>
        public double GetBeltaraPreshoot(double VppNonTransition = -1)
        {
            try
            {
                double dPulseAfterED = 64.0;
                double dPulsePRBS = 128.0;
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");

                double de_in_db = GetCurrentPreShootInDB();
                double dDataRateGHz = GetDataRate();
                double ui = 1 / dDataRateGHz;

                // This method positions all windows relative to a fixed -2 ns reference, not zero.
                double timeref = -2.0E-9;
                scope.SetHorizontalScalePerDiv(((dPulseAfterED + dPulsePRBS) * 2.0 * ui) / 10.0);
                double pulse = dPulseAfterED - 0.5;
                double startTime = timeref - (pulse * ui);
                double endTime = timeref + (pulse * ui);

                // These assignments replace the half-UI-inset values above with exactly ±64 UI.
                startTime = timeref - dPulseAfterED * ui;
                endTime = timeref + dPulseAfterED * ui;
                scope.Wait();

                // A box takes left time, top volts, right time and bottom volts. The vertical
                // range 5..0 selects the positive half around the bit preceding timeref.
                scope.WriteCmd(":HIStogram:BOX " + (timeref - (1.5 * ui)).ToString() + ",5," + (timeref + (0.5 * ui)).ToString() + ",0");
                scope.Wait();
                // Averaging restarts after every box change so that each statistic reflects only
                // the new window.
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                double dRatioEndTime_Voffset = double.Parse(scope.Query("CURSor:VBArs:POSITION2?"));

                Thread.Sleep(1000);
                double dRatioResult = double.Parse(scope.Query("MEASUrement:MEAS7:MEAN?"));
                // With negative preshoot the median is used in place of the extreme value for both
                // transition levels.
                if (de_in_db < 0)
                {
                    dRatioResult = double.Parse(scope.Query("MEASUrement:MEAS5:MEAN?"));
                }

                // The bottom transition window covers 62.5 to 64 UI after timeref, on the negative
                // half.
                scope.WriteCmd(":HIStogram:BOX " + (timeref + (62.5 * ui)).ToString() + ",0," + (timeref + (64.0 * ui)).ToString() + ",-5");
                scope.Wait();
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                double dBottomTrans = double.Parse(scope.Query("MEASUrement:MEAS6:MEAN?"));
                if (de_in_db < 0)
                {
                    dBottomTrans = double.Parse(scope.Query("MEASUrement:MEAS5:MEAN?"));
                }
                double dVppTransitionCursors = dRatioResult - dBottomTrans;

                double dVppNonTransitionCursors = 0.0;
                if (VppNonTransition == -1)
                {
                    double dRatioEndTime_VpulseNonTrasitionTop = startTime + (1.5 * ui);
                    double dRatioStartTime_VpulseNonTransitionTop = timeref - (1.5 * ui);
                    scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(dRatioEndTime_VpulseNonTrasitionTop) + ",5," + Convert.ToString(dRatioStartTime_VpulseNonTransitionTop) + ",0");
                    if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                    {
                        // In "End" mode this box replaces the default one, covering 10.5 to 3.5 UI
                        // before timeref.
                        scope.WriteCmd(":HIStogram:BOX " + (timeref - (10.5 * ui)).ToString() + ",5," + (timeref - (3.5 * ui)).ToString() + ",0");
                    }
                    scope.Wait();
                    this.SetupScopeAverageAcquisition();
                    this.WaitTillAveragingFinish();
                    double dVpulseNonTransitionTop = double.Parse(scope.Query("MEASUrement:MEAS8:MEAN?"));

                    double dRatioStartTime_VpulseNonTrasitionBot = timeref + (1.5 * ui);
                    double dRatioEndTime_VpulseNonTransitionBot = timeref + ((dPulseAfterED - 1.5) * ui);
                    scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(dRatioStartTime_VpulseNonTrasitionBot) + ",0," + Convert.ToString(dRatioEndTime_VpulseNonTransitionBot) + ",-5");
                    if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                    {
                        scope.WriteCmd(":HIStogram:BOX " + (timeref + (dPulseAfterED - 10.5) * ui).ToString() + ",0," + (timeref + (dPulseAfterED - 3.5) * ui).ToString() + ",-5");
                    }
                    scope.Wait();
                    this.SetupScopeAverageAcquisition();
                    this.WaitTillAveragingFinish();
                    double dVpulseNonTransitionBot = double.Parse(scope.Query("MEASUrement:MEAS8:MEAN?"));
                    dVppNonTransitionCursors = dVpulseNonTransitionTop - dVpulseNonTransitionBot;
                }
                else
                {
                    dVppNonTransitionCursors = VppNonTransition;
                }

                double dpPreshootResult = dVppTransitionCursors / dVppNonTransitionCursors;

                return 20 * Math.Log10(dpPreshootResult);
            }
            catch (Exception)
            {
            }
            return 9e36;
        }

        /// <summary>
        /// This is the second preshoot measurement. It uses the same -1 convention and 9e36
        /// sentinel as GetBeltaraPreshoot.
        /// </summary>
        public double GetBeltaraPreshoot2(double VppNonTransition = -1)
        {
            try
            {
                double dPulseAfterED = 64.0;
                double dPulsePRBS = 128.0;

                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");

                double de_in_db = GetCurrentPreShoot2InDB();
                FWDebug.PrintLine("CurrentDeEmphasisInDB: " + de_in_db.ToString());
                double dDataRateGHz = GetDataRate();
                double ui = 1 / dDataRateGHz;

                double timeref = -2.0E-9;

                double pulse = dPulseAfterED - 0.5;
                double startTime = timeref - (pulse * ui);
                double endTime = timeref + (pulse * ui);

                startTime = timeref - (dPulseAfterED) * ui;
                endTime = timeref + (dPulseAfterED) * ui;
                
                Thread.Sleep(500);

                // The top transition window lies 193 to 194.5 UI before timeref.
                scope.WriteCmd(":HIStogram:BOX " + (timeref - (194.5 * ui)).ToString() + ",5," + (timeref - (193 * ui)).ToString() + ",0");
                scope.Wait();
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                FWDebug.PrintLine("Measuring preshoot2 Top");
                FWDebug.PrintLine("Offset=" + timeref.ToString());
                scope.Wait();
                Thread.Sleep(1000);
                double dVppTopTransition =double.Parse(scope.Query("MEASUrement:MEAS6:MEAN?"));
                // With positive preshoot2, the median replaces MIN/MAX on both transition levels.
                if (de_in_db > 0)
                {
                    dVppTopTransition = double.Parse(scope.Query("MEASUrement:MEAS5:MEAN?"));
                }
                FWDebug.PrintLine("dVppTopTransition: " + dVppTopTransition.ToString());

                // The bottom transition window runs from 61.5 to 63 UI after timeref.
                scope.WriteCmd(":HIStogram:BOX " + (timeref + ((dPulseAfterED - 2.5) * ui)).ToString() + ",0," + (timeref + ((dPulseAfterED - 1) * ui)).ToString() + ",-5");
                scope.Wait();
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                double dVppBottomTransition = double.Parse(scope.Query("MEASUrement:MEAS7:MEAN?"));
                if (de_in_db > 0)
                {
                    dVppBottomTransition = double.Parse(scope.Query("MEASUrement:MEAS5:MEAN?"));
                }
                FWDebug.PrintLine("dVppBottomTransition: " + dVppBottomTransition.ToString());

                double dVppTransition = dVppTopTransition - dVppBottomTransition;
                FWDebug.PrintLine("dVppTransition: " + dVppTransition.ToString());
                double dVppNonTransition = 0;
                if (VppNonTransition == -1)
                {
                    double dStartTime_VpulseNonTransitionTop = startTime + (1.5 * ui);
                    double dEndTime_VpulseNonTransitionTop = timeref - ui * 3.5;
                    scope.WriteCmd(":HIStogram:BOX " + (dStartTime_VpulseNonTransitionTop).ToString() + ",5," + (dEndTime_VpulseNonTransitionTop).ToString() + ",0");

                    if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                    {
                        scope.WriteCmd(":HIStogram:BOX " + (timeref - (10.5 * ui)).ToString() + ",5," + (timeref - 3.5 * ui).ToString() + ",0");
                    }
                    scope.Wait();
                    this.SetupScopeAverageAcquisition();
                    this.WaitTillAveragingFinish();
                    double dVpulseNonTransitionTop = double.Parse(scope.Query("MEASUrement:MEAS8:MEAN?"));
                    FWDebug.PrintLine("dVppTopNonTransition: " + dVpulseNonTransitionTop.ToString());

                    // The cursors are moved to match the bottom steady box; the histogram box
                    // alone determines the reading.
                    scope.WriteCmd("CURSor:VBArs:POSITION1 " + (timeref + (1.5 * ui)).ToString());
                    scope.WriteCmd("CURSor:VBArs:POSITION2 " + (timeref + (60.0 * ui)).ToString());

                    scope.WriteCmd(":HIStogram:BOX " + (timeref + (1.5 * ui)).ToString() + ",0," + (timeref + (60.0 * ui)).ToString() + ",-5");

                    if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                    {
                        scope.WriteCmd(":HIStogram:BOX " + (timeref + ((dPulseAfterED - 10.5)) * ui).ToString() + ",0," + (timeref + ((dPulseAfterED - 3.5)) * ui).ToString() + ",-5");
                    }
                    scope.Wait();
                    this.SetupScopeAverageAcquisition();
                    this.WaitTillAveragingFinish();
                    double dVpulseNonTransitionBot = double.Parse(scope.Query("MEASUrement:MEAS8:MEAN?"));
                    FWDebug.PrintLine("dVppBottomNonTransition: " + dVpulseNonTransitionBot.ToString());
                    dVppNonTransition = dVpulseNonTransitionTop - dVpulseNonTransitionBot;
                    FWDebug.PrintLine("dVppNonTransition: " + dVppNonTransition.ToString());
                }
                else
                {
                    dVppNonTransition = VppNonTransition;
                }

                double dpPreshootResult = dVppTransition / dVppNonTransition;
                FWDebug.PrintLine("dRatioResult: " + dpPreshootResult.ToString());

                return 20 * Math.Log10(dpPreshootResult);
            }
            catch (Exception)
            {
            }
            return 9e36;
        }

        public double GetBeltaraDeEmphasisOld()
        {
            try
            {
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                double dElectricalIdleEntryCenterCapture = -4e-9;
                if (IsGen5Gen6())
                {
                    dElectricalIdleEntryCenterCapture = -1.95e-9;
                    if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                    {
                        dElectricalIdleEntryCenterCapture = -1.25e-9;
                        if (BertPatternFile == "PCIE_Gen6_Preset_Pattern")
                        {
                            dElectricalIdleEntryCenterCapture = -(1.0 / GetDataRate()) * 320;
                        }
                    }
                }

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture - (65.0 / GetDataRate())).ToString());

                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture - (127.0 / GetDataRate())).ToString());
                scope.Wait();

                double dFreq = 9e36;

                try
                {
                    try
                    {
                        dFreq = double.Parse(FWAppObj.GetVar("PresetFreq"));
                        dElectricalIdleEntryCenterCapture = -4e-9;
                        FWDebug.PrintLine("Offset=-4e-9");
                    }
                    catch (Exception)
                    {
                        dFreq = scope.GetMeasurement("FREQ");
                    }
                    if (dFreq > 9e30)
                    {
                        throw (new Exception("Error"));
                    }
                }
                catch (Exception)
                {
                    dElectricalIdleEntryCenterCapture = -4e-9;
                    scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture - (65.0 / GetDataRate())).ToString());
                    scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture - (127.0 / GetDataRate())).ToString());
                    scope.Wait();

                    dFreq = scope.GetMeasurement("FREQ");

                    if (dFreq < 9e35)
                    {
                        FWAppObj.SetVar("PresetFreq", dFreq.ToString());
                    }
                }
                double dSymPeriod = 1.0 / (2.0 * dFreq);

                double dAnalysisEndTime = dElectricalIdleEntryCenterCapture - (63.5 * dSymPeriod);
                double dAnalysisStartTime = dElectricalIdleEntryCenterCapture + (63.5 * dSymPeriod);

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dAnalysisEndTime - (0.5 * dSymPeriod)).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dAnalysisEndTime + (1.5 * dSymPeriod)).ToString());
                scope.Wait();
                double dPosEndTime = double.Parse(scope.Query("CURSor:VBArs:POSITION2?"));
                Thread.Sleep(1000);

                double dVppTopTransition = double.Parse(scope.Query("MEASUrement:MEAS2:MEAN?"));

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture - (0.5 * dSymPeriod)).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture + (1.5 * dSymPeriod)).ToString());
                scope.Wait();
                double dVppBottomTransition = double.Parse(scope.Query("MEASUrement:MEAS1:MEAN?"));

                double dVppTransition = dVppTopTransition - dVppBottomTransition;

                double tmp1 = dAnalysisEndTime + 1.5 * dSymPeriod;
                double tmp2 = dElectricalIdleEntryCenterCapture - 1.5 * dSymPeriod;
                scope.WriteCmd("CURSor:VBArs:POSITION1 " + tmp1);
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + tmp2);
                scope.Wait();
                double dVppTopNonTransition = double.Parse(scope.Query("MEASUrement:MEAS3:MEAN?"));

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dElectricalIdleEntryCenterCapture + 1.5 * dSymPeriod).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dElectricalIdleEntryCenterCapture + 62.5 * dSymPeriod).ToString());
                scope.Wait();
                double dVppBottomNonTransition = double.Parse(scope.Query("MEASUrement:MEAS3:MEAN?"));
                double dVppNonTransition = dVppTopNonTransition - dVppBottomNonTransition;

                double dRatioResult = (dVppTransition / dVppNonTransition);

                scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dAnalysisEndTime).ToString());
                scope.WriteCmd("CURSor:VBArs:POSITION2 " + (dAnalysisStartTime).ToString());

                return -20 * Math.Log10(dRatioResult);
            }
            catch (Exception)
            {
            }
            return 9e36;
        }

        /// <summary>
        /// Returns Tektronix de-emphasis in dB, or 9e36 on any exception. VNonTransition is written
        /// only when every measurement before it succeeds.
        /// </summary>
        public double GetBeltaraDeEmphasis(ref double VNonTransition)
        {
            try
            {
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                double de_in_db = GetCurrentDeEmphasisInDB();
                FWDebug.PrintLine("CurrentDeEmphasisInDB: " + de_in_db.ToString());
                double dDataRateGHz = GetDataRate();
                double pulse_PRBS = 128;
                double pulse_DC = pulse_PRBS / 2;
                double pulse = pulse_DC - 0.5;
                double ui = 1 / dDataRateGHz;


                // 192 * 2 / 10 gives 38.4 UI per division on this scope.
                scope.SetHorizontalScalePerDiv(((pulse_DC + pulse_PRBS) * 2.0 * ui) / 10.0);



                double timeRef = -2.0E-9;
                double startTime = timeRef - (pulse * ui);
                double endTime = timeRef + (pulse * ui);


                scope.Wait();
                double freq = 9E+36;
                try
                {
                    freq = scope.GetMeasurement("FREQ");
                }
                catch (Exception)
                {
                }
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                startTime = timeRef - (pulse_DC * ui);
                endTime = timeRef + (pulse_DC * ui);

                // Both box commands are sent, and the scope uses the later ±1 UI box around
                // startTime.
                scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(startTime - (0.5 * ui), CultureInfo.InvariantCulture) + ",5," + Convert.ToString(startTime + (1.5 * ui), CultureInfo.InvariantCulture) + ",0");
                scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(startTime - (1 * ui), CultureInfo.InvariantCulture) + ",5," + Convert.ToString(startTime + (1 * ui), CultureInfo.InvariantCulture) + ",0");
                
                scope.Wait();
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();

                Thread.Sleep(1000);

                double dVppTopTransition = double.Parse(scope.Query("MEASUrement:MEAS7:MEAN?"), CultureInfo.InvariantCulture);
                double dVppTopTransitionMed = double.Parse(scope.Query("MEASUrement:MEAS5:MEAN?"), CultureInfo.InvariantCulture);
                FWDebug.PrintLine("dVppTopTransition: " + dVppTopTransition.ToString());

                scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(timeRef - (0.5 * ui), CultureInfo.InvariantCulture) + ",0," + Convert.ToString(timeRef + (1.5 * ui), CultureInfo.InvariantCulture) + ",-5");
                if (FWAppObj.GetProperty("DeEmphasisMethod") == "HF->LF")
                {
                    // In HF->LF mode the bottom transition box sits 255 to 257 UI before
                    // startTime, replacing the box at timeRef.
                    scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(startTime - 257 * ui, CultureInfo.InvariantCulture) + ",0," + Convert.ToString(startTime - 255 * ui, CultureInfo.InvariantCulture) + ",-5");
                }
                scope.Wait();
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                double dVppBottomTransition = double.Parse(scope.Query("MEASUrement:MEAS6:MEAN?"), CultureInfo.InvariantCulture);
                double dVppBottomTransitionMed = double.Parse(scope.Query("MEASUrement:MEAS5:MEAN?"), CultureInfo.InvariantCulture);
                FWDebug.PrintLine("dVppBottomTransition: " + dVppBottomTransition.ToString());

                double nonTransitionStart = startTime + (1.5 * ui);
                double nonTransitionEnd = timeRef - (1.5 * ui);

                scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(nonTransitionStart, CultureInfo.InvariantCulture) + ",5," + Convert.ToString(nonTransitionEnd, CultureInfo.InvariantCulture) + ",0");
                if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                {
                    scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(timeRef - (10.5 * ui), CultureInfo.InvariantCulture) + ",5," + Convert.ToString(timeRef - (3.5 * ui), CultureInfo.InvariantCulture) + ",0");
                }
                scope.Wait();
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                double dVppTopNonTransition = double.Parse(scope.Query("MEASUrement:MEAS8:MEAN?"), CultureInfo.InvariantCulture);
                FWDebug.PrintLine("dVppTopNonTransition: " + dVppTopNonTransition.ToString());

                scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(timeRef + (1.5 * ui), CultureInfo.InvariantCulture) + ",0," + Convert.ToString(timeRef + (62.5 * ui), CultureInfo.InvariantCulture) + ",-5");
                if (FWAppObj.GetProperty("DeEmphasisNonTransitionRegion") == "End")
                {
                    scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(timeRef + (pulse_DC - 10.5) * ui, CultureInfo.InvariantCulture) + ",0," + Convert.ToString(timeRef + (pulse_DC - 3.5) * ui, CultureInfo.InvariantCulture) + ",-5");
                }
                scope.Wait();
                this.SetupScopeAverageAcquisition();
                this.WaitTillAveragingFinish();
                double dVppBottomNonTransition = double.Parse(scope.Query("MEASUrement:MEAS8:MEAN?"), CultureInfo.InvariantCulture);
                FWDebug.PrintLine("dVppBottomNonTransition: " + dVppBottomNonTransition.ToString());

                double dVppNonTransition = dVppTopNonTransition - dVppBottomNonTransition;
                // The steady amplitude is reported before the HF->LF override that follows.
                VNonTransition = dVppNonTransition;
                FWDebug.PrintLine("dVppNonTransition: " + dVppNonTransition.ToString());

                if (FWAppObj.GetProperty("DeEmphasisMethod") == "HF->LF")
                {
                    scope.WriteCmd(":HIStogram:BOX " + Convert.ToString(startTime - 202 * ui, CultureInfo.InvariantCulture) + ",0," + Convert.ToString(startTime - 195 * ui, CultureInfo.InvariantCulture) + ",-5");
                    scope.Wait();
                    this.SetupScopeAverageAcquisition();
                    this.WaitTillAveragingFinish();
                    dVppBottomNonTransition = double.Parse(scope.Query("MEASUrement:MEAS8:MEAN?"), CultureInfo.InvariantCulture);
                    dVppNonTransition = dVppTopNonTransition - dVppBottomNonTransition;
                }
                

                // Here the substitution happens before dVppTransition is formed, so the median
                // replacements do reach the ratio.
                if (de_in_db > 0)
                {
                    if (dVppBottomTransition < dVppBottomNonTransition)
                    {
                        dVppBottomTransition = dVppBottomTransitionMed;
                    }
                }

                if (de_in_db > 0)
                {
                    if (dVppTopTransition < dVppTopNonTransition)
                    {
                        dVppTopTransition = dVppTopTransitionMed;
                    }
                }

                double dVppTransition = dVppTopTransition - dVppBottomTransition;
                FWDebug.PrintLine("dVppTransition: " + dVppTransition.ToString());

                double dRatioResult = dVppTransition / dVppNonTransition;
                FWDebug.PrintLine("dRatioResult: " + dRatioResult.ToString());
                FWDebug.PrintLine("dRatioResult dB: " + (-20 * Math.Log10(dRatioResult)).ToString());

                return -20 * Math.Log10(dRatioResult);
            }
            catch (Exception)
            {
            }
            return 9e36;
        }
    }
}
