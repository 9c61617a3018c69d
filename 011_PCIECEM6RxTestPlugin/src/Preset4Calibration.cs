/*
 * Calibrates the Preset 4 transmitter setting by sweeping BERT de-emphasis and preshoot over a
 * shrinking grid until the ratio of the scope's two amplitude readings is as close to 1 as
 * possible. RunTest configures the BERT and scope, then drives the sweep. For each setting it
 * calls GetHFLFRatioMeasurement, which chooses a histogram-window method or cursor method by scope
 * library and returns [ratio, amplitude, amplitude]. The best setting is kept only if the measured
 * de-emphasis and preshoot stay within a tolerance. A fallback pass widens that tolerance, and the
 * final ratio, settings, amplitudes and screenshot go to the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using System.Threading;

namespace PCIECEM6RxTestPlugin
{
	public class Preset4Calibration : PCIECEMStandardCalMethod
	{
		/// <summary>
		/// Gets the HF amplitude, the LF amplitude, and the ratio between them.
		/// </summary>
		/// <returns>A 3-long list, in that order, with those three things.</returns>
		public List<double> GetHFLFRatioMeasurement()
		{
			try
			{
				// Any scope library that is neither of these nor BeltaraScope falls past both
				// branches and gets null.
				if (GetScopeLib() == AgilentScope || GetScopeLib() == RemoteKeysightScope)
				{
					IOscilloscope lScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
					// Scale example: at 16e9 bit/s one UI is 62.5 ps, and the 10 divisions cover
					// (64+128)*2 = 384 UI, i.e. 2.4 ns per division.
					double CbpsBitrate = GetDataRate();
					double Segment0minus1Bits = 64;
					double Segment2Bits = 128;
					double PairSeperation = (Segment0minus1Bits - 0.5);  // The center of segment 0, or the 1st bit of segment 1
					double UnitInterval = 1 / CbpsBitrate; // The duration of one symbol time
					lScope.SetHorizontalScalePerDiv((Segment0minus1Bits + Segment2Bits) * 2 * UnitInterval / 10);
					// Windows are placed relative to time 0: CenterLeft is -63.5 UI and
					// CenterRight is +63.5 UI.
					double HighFrequencyComponentCenter = 0; // The center of segment 2 will contain only the HF component
					double CenterLeft = HighFrequencyComponentCenter - PairSeperation * UnitInterval;
					double CenterRight = HighFrequencyComponentCenter + PairSeperation * UnitInterval;
					lScope.WriteCmd(":HISTOGRAM:MODE WAVeforms");
					lScope.WriteCmd(":HISTOGRAM:AXIS VERT");
					lScope.WriteCmd(":VIEW HIST");
					lScope.Wait();
					lScope.WriteCmd(":HIST:WIND:Y1P -3");
					lScope.WriteCmd(":HIST:WIND:Y2P 3");
					// The first window runs from -62 UI to -1.5 UI; its histogram maximum becomes
					// VLeft.
					lScope.WriteCmd(":HIST:WIND:X1P " + (CenterLeft + 1.5 * UnitInterval));
					lScope.WriteCmd(":HIST:WIND:X2P " + (HighFrequencyComponentCenter - 1.5 * UnitInterval));
					lScope.Wait();
					Thread.Sleep(500);
					double VLeft = Double.Parse(lScope.Query(":MEAS:HIST:MAX?"));

					// This throw is caught below, so the user sees the message and the caller gets
					// null.
					if (VLeft < 0)
					{
						throw new AppFrameworkException("Vpp measured is negative. Please ensure that polarity is correct.");
					}

					// The second window mirrors the first, from +1.5 UI to +62 UI, and its
					// histogram minimum becomes VRight.
					lScope.WriteCmd(":HIST:WIND:X1P " + (HighFrequencyComponentCenter + 1.5 * UnitInterval));
					lScope.WriteCmd(":HIST:WIND:X2P " + (CenterRight - 1.5 * UnitInterval));
					lScope.Wait();
					Thread.Sleep(500);
					double VRight = Double.Parse(lScope.Query(":MEAS:HIST:MIN?"));
					double Vpp = VLeft - VRight;
					lScope.WriteCmd(":HIST:WIND:Y1P -3");
					lScope.WriteCmd(":HIST:WIND:Y2P 3");
					// The third window runs from -191 UI (3*CenterLeft - 0.5 UI) to -65 UI, and
					// its peak-to-peak becomes VLF.
					lScope.WriteCmd(":HIST:WIND:X1P " + (3 * CenterLeft - 0.5 * UnitInterval));
					lScope.WriteCmd(":HIST:WIND:X2P " + (CenterLeft - 1.5 * UnitInterval));
					lScope.Wait();
					Thread.Sleep(250);
					double VLF = Double.Parse(lScope.Query(":MEAS:HIST:PP?"));
					double CalibrationRatio = VLF / Vpp;
					// The order differs from the Beltara path: this returns [ratio, VLF, Vpp], while
					// the Beltara path returns [ratio, Vpp, VLF].
					List<double> results = new List<double> { CalibrationRatio, VLF, Vpp };
					return results;
				}
				else if (GetScopeLib() == BeltaraScope)
				{
					return GetBeltaraHFLFRatioMeasurement();
				}
			}
			catch (Exception ex)
			{
				// Every failure, including a negative VLeft or an unparseable query reply, shows a
				// message and ends in the null return below.
				FWAppObj.ShowMessage("Error: " + ex.Message, "", "OK");
			}
			return null;
		}

		/// <summary>
		/// Beltara variant that places vertical cursors and reads the cursor-gated mean measurements
		/// MEAS1 and MEAS2. Any exception here returns null silently.
		/// </summary>
		public List<double> GetBeltaraHFLFRatioMeasurement()
		{
			IOscilloscope lScope;

			try
			{
				lScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
				lScope.Wait();
				// The time offset that anchors every cursor is -4e-9 s, or -1.95e-9 s when
				// IsGen5Gen6 is true; the frequency lookup below can reset it to -4e-9.
				double dCBPSBitRateOffset = -4e-9;
				DebugConsole.FWDebug.PrintLine("Offset=4e-9");
				if(IsGen5Gen6())
				{
					DebugConsole.FWDebug.PrintLine("Offset=1.95e-9");
					dCBPSBitRateOffset = -1.95e-9;
				}
				double Segment0minus1Bits = 64;
				double Segment2Bits = 128;
				double PairSeperation = (Segment0minus1Bits - 0.5);  // The center of segment 0, or the 1st bit of segment 1
				// These provisional cursors sit 65 and 127 bits before the offset.
				lScope.WriteCmd("CURSor:VBArs:POSITION1 " + (dCBPSBitRateOffset - 65.0 / GetDataRate()));
				lScope.WriteCmd("CURSor:VBArs:POSITION2 " + (dCBPSBitRateOffset - 127.0 / GetDataRate()));
				lScope.Wait();
				// 9.0E36 stands for "no frequency yet": a reading above 9.0E30 is rejected below,
				// and only a reading under 9.0E35 is stored in PresetFreq.
				double dFrequency=9.0E36;
				
				try
				{
					try
					{
						// A cached PresetFreq skips the scope reading but also forces the offset
						// to -4e-9 whatever the generation; if it is missing or unparseable, FREQ
						// is measured instead.
						dFrequency = Double.Parse(FWAppObj.GetVar("PresetFreq"));
						dCBPSBitRateOffset = -4e-9;
						DebugConsole.FWDebug.PrintLine("Offset=-4e-9");

					}
					catch (Exception ex)
					{
						dFrequency = lScope.GetMeasurement("FREQ");
					}
					if (dFrequency > 9.0E30)
						throw new Exception("Error");
				}
				catch (Exception ex)
				{
					// Recovery path: the offset is reset to -4e-9, the cursors are placed again,
					// and FREQ is re-measured; a usable value is cached in PresetFreq for later
					// calls.
					dCBPSBitRateOffset = -4e-9;					
					lScope.WriteCmd("CURSor:VBArs:POSITION1 " + (dCBPSBitRateOffset - 65.0 / GetDataRate()));
					lScope.WriteCmd("CURSor:VBArs:POSITION2 " + (dCBPSBitRateOffset - 127.0 / GetDataRate()));
					lScope.Wait();
					dFrequency = lScope.GetMeasurement("FREQ");
					if (dFrequency < 9.0E35)
						FWAppObj.SetVar("PresetFreq",""+dFrequency);					
				}

				// One measured period counts as two UI, e.g. 8e9 Hz gives a UI of 62.5 ps.
				double UnitInterval = 1 / (2 * dFrequency);
				double CenterLeft = dCBPSBitRateOffset - PairSeperation * UnitInterval;
				double CenterRight = dCBPSBitRateOffset + PairSeperation * UnitInterval;		
				// Left window: from 62 UI before the offset to 1.5 UI before it; the MEAS2 mean is
				// VLeft.
				lScope.WriteCmd("CURSor:VBArs:POSITION1 " + (CenterLeft + 1.5 * UnitInterval));
				lScope.WriteCmd("CURSor:VBArs:POSITION2 " + (dCBPSBitRateOffset - 1.5 * UnitInterval));
				lScope.Wait();
				double VLeft = Double.Parse(lScope.Query("MEASUrement:MEAS2:MEAN?"));

				// Like every exception in this method, this throw lands in the empty catch, so the
				// caller gets null with no message.
				if (VLeft < 0)
				{
					throw new AppFrameworkException("Vpp measured is negative. Please ensure that polarity is correct.");
				}

				Thread.Sleep(1000);
				lScope.WriteCmd("CURSor:VBArs:POSITION1 " + (dCBPSBitRateOffset + 1.5 * UnitInterval));
				lScope.WriteCmd("CURSor:VBArs:POSITION2 " + (CenterRight - 1.5 * UnitInterval));
				lScope.Wait();
				Thread.Sleep(500);
				double VRight = Double.Parse(lScope.Query("MEASUrement:MEAS1:MEAN?"));
				Thread.Sleep(500);
				// Here the difference of the two window means is called VLF, the reverse of the
				// naming in the histogram path.
				double VLF = VLeft - VRight;
				// The last window lies 125 UI to 10 UI before CenterLeft, and the MEAS2 minus
				// MEAS1 means there give Vpp.
				lScope.WriteCmd("CURSor:VBArs:POSITION1 " + (CenterLeft - 125.0 * UnitInterval));
				lScope.WriteCmd("CURSor:VBArs:POSITION2 " + (CenterLeft - 10.0 * UnitInterval));
				lScope.Wait();
				double ML_0 = Double.Parse(lScope.Query("MEASUrement:MEAS2:MEAN?"));
				double ML_1 = Double.Parse(lScope.Query("MEASUrement:MEAS1:MEAN?"));
				double Vpp = ML_0-ML_1;				
				try
				{
					FWAppObj.UpdateRunStats("VPPHFMeasured=" + Vpp + "\n");
					// The compensation is a percentage that lowers Vpp, e.g. 5 turns 0.40 into
					// 0.38; a missing or non-numeric property is swallowed and leaves Vpp
					// unchanged.
					var ipcPreset4HFAmplitudeCompensation=Double.Parse(FWAppObj.GetProperty("Preset4HFAmplitudeCompensation"));
					Vpp *= (1 - ipcPreset4HFAmplitudeCompensation/100);
					FWAppObj.UpdateRunStats("Modified VPPHFMeasured=" + Vpp + "\n");
				}
				catch (Exception ex)
				{
				}
				double CalibrationRatio = Vpp / VLF;
				DebugConsole.FWDebug.PrintLine("Vpp=" + Vpp + "\nVppLF=" + VLF + "\nRatio = " + CalibrationRatio);

				List<double> results = new List<double> { CalibrationRatio, Vpp, VLF };
				return results;
			}
			catch (Exception ex)
			{
			}
			return null;
		}

		#region implements IPlugin

		public override bool RunTest()
		{
			// The grid covers de-emphasis -2..0 dB and preshoot 0..2 dB with a 0.5 dB step. The
			// step halves each round and the loop stops once it is under 0.1: 0.5, 0.25 and 0.125
			// are swept, and 0.0625 breaks, so at most three rounds sweep.
			double TargetRange = 0.5;
			int NumberofRounds = 5;
			double DeEmphasisLowerBound = -2.0;
			double DeEmphasisUpperBound = 0.0;
			double PreShootLowerBound = 0.0;
			double PreShootUpperBound = 2.0;
			double DeEmphasisInitialGuess = DeEmphasisLowerBound;
			double DeEmphasisFinalGuess = DeEmphasisUpperBound;
			double PreShootInitialGuess = PreShootLowerBound;
			double PreShootFinalGuess = PreShootUpperBound;
			double limit = 0.1;



			this.BertID = "BERT";
			this.ScopeID = "Scope";
			this.lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
			this.lProcessChannel = new List<string> { "MATH1" };

			// The BERT and scope must be set up before the sweep; the IDs, channels, setup file
			// and pattern file are assigned first because Initialization and the calls below read
			// them.
			TestEquipmentObj.Equipment.GetEquipment(ScopeID).SetEquipmentProperty("AutoScaleMemoryLength", "100000");
			this.ScopeSetupFile = "PresetCalibration";
			this.BertPatternFile = "PCICEM_64x1_64x0_128x10";

			FWAppObj.UpdateRunStats("Initializing BERT\n");
			Initialization();

			Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
			BertScope = TestEquipmentObj.Equipment.GetEquipment(this.BertID) as IBertScope;
			BertScope.LoadPatternFile(this.BertPatternFile);

			FWAppObj.UpdateRunStats("Defaulting Scope\n");
			Scope.DefaultSetup();
			Scope.Wait();


			Thread.Sleep(1000);

			FWAppObj.UpdateRunStats("Loading Scope Setup File: " + ScopeSetupFile + "\n");
			Scope.RecallSetup(ScopeSetupFile);
			Scope.Wait();


			SetRealEdge();
			Thread.Sleep(1000);
			Scope.RunSingle();
			FWAppObj.UpdateRunStats("Autoscaling waveform.\n");
			for (int j = 0; j < lRawChannel.Count; j++)
			{
				Scope.AutoSet(lRawChannel[j].ToString());
			}
			for (int j = 0; j < lRawChannel.Count; j++)
			{
				Scope.SwitchOff(lRawChannel[j].ToString());
			}
			for (int j = 0; j < lRawChannel.Count; j++)
			{
				// Raw channels are switched off, and their autoset vertical scale is multiplied by
				// dVerticalScaleFactor / dFinalScaleFactor.
				Scope.SetVerticalScalePerDiv(lRawChannel[j], Scope.GetVerticalScalePerDiv(lRawChannel[j]) * dVerticalScaleFactor / dFinalScaleFactor);
			}

			for (int j = 0; j < lProcessChannel.Count; j++)
			{

				Scope.AutoSet(lProcessChannel[j].ToString());
			}
			for (int j = 0; j < lProcessChannel.Count; j++)
			{
				Scope.SwitchOn(lProcessChannel[j]);
			}
			SetupScopeAverageAcquisition();
			if (GetScopeLib() == "BeltaraDPOJETScope")
			{
				(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).SetTriggerLevel(lRawChannel[0], TriggerLevel());
				if (GetScopeLib() == "BeltaraDPOJETScope")
				{
					// The trigger polarity is set to STAYSHigh and then STAYSLow after a pause;
					// the Dual ATI setup applies the skew setup first instead of turning zoom off.
					if (FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")
					{
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).WriteCmd("ZOOm:MODe 0");
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).Wait();
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).Wait();
						Thread.Sleep(500);
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
					}
					else
					{
						ApplyATISetupPresetCalSkew();
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).Wait();
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).Wait();
						Thread.Sleep(500);
						(TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
					}
				}
				double UnitInterval = 1 / (GetDataRate());
				// Record length covers 512 UI, e.g. 16e9 bit/s and 100e9 samples/s give 32 ns *
				// 100e9 = 3200 points; a Dual ATI scope uses a fixed 50000 instead.
				double TimeInterval = 512 * UnitInterval;//Need to capture data for the whole 512 bits
				double SampleRate = ScopeSamplingRate;
				double RecordLength = TimeInterval * SampleRate;
				if(FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
					RecordLength = 50000;
                }
				Scope.SetSampleRate(ScopeSamplingRate);
				Scope.SetBandwidth(ScopeBandwidth);
				Scope.SetRecordLength((long)RecordLength);
			}
			else
			{
				Scope.SetSampleRate(ScopeSamplingRate);
				Scope.SetBandwidth(ScopeBandwidth);

			}
			double CurrentRound = TargetRange;
			List<double> DeEmphasisAttempts = new List<double>();
			List<double> PreShootAttempts = new List<double>();
			List<double> HFamp = new List<double>();
			List<double> LFamp = new List<double>();
			List<double> DeEmphasisMeasurements = new List<double>();
			List<double> PreShootMeasurements = new List<double>();
			double optimizedDeEmphasis = DeEmphasisLowerBound;
			double optimizedPreShoot = PreShootLowerBound;
			// 9.0E36 marks "no accepted setting yet", and the checks after the sweep test against
			// 9.0E35.
			double optimizedRatio = 9.0E36;
			double optimizedHFamp = 9.0E36;
			double optimizedLFamp = 9.0E36;
			string finalScreenShot = "";
			double optimizedDeEmphasisMeasured = 0;
			double optimizedPreShootmeasured = 0;
			// The starting tolerance is ±0.6 dB for the measured de-emphasis and preshoot; the
			// fallback can enlarge it, and the new value stays in force for later rounds.
			double presetCalofset = 0.6;
			for (int j = 0; j < NumberofRounds; j++)
			{
				FWAppObj.UpdateRunStats("Round " + (j + 1) + " Preset 4 Calibration, Resolution = " + CurrentRound + "\n");
				if (CurrentRound < limit)
					break;

				// The first round is a 5 x 5 grid (de-emphasis -2, -1.5, -1, -0.5, 0 by preshoot
				// 0, 0.5, 1, 1.5, 2), i.e. 25 acquisitions.
				for (double DeEmphasis = DeEmphasisInitialGuess; DeEmphasis <= DeEmphasisFinalGuess; DeEmphasis += CurrentRound)
				{

					for (double PreShoot = PreShootInitialGuess; PreShoot <= PreShootFinalGuess; PreShoot += CurrentRound)
					{



						// Both loop variables are overwritten with their one-decimal rounding, so
						// the settings snap to 0.1 dB steps and the next increment starts from the
						// snapped value.
						DeEmphasis = Double.Parse(DeEmphasis.ToString("F1"));
						PreShoot = Double.Parse(PreShoot.ToString("F1"));

						FWAppObj.UpdateRunStats("DeEmphasis = " + DeEmphasis + "\n");
						FWAppObj.UpdateRunStats("Preshoot = " + PreShoot + "\n");

						BertScope.SetDeEmphasisInDB(DeEmphasis);
						BertScope.SetPreShootInDB(PreShoot);
						BertScope.TurnOnData(true);
						Thread.Sleep(1000);
						FWAppObj.UpdateRunStats("Acquiring Waveform\n");

						if (GetScopeLib() == AgilentScope)
						{
							Scope.Clear();
						}
						Scope.RunSingle();
						WaitTillAveragingFinish();
						// A null result makes results[0] throw, which the generic catch below
						// turns into the "Unable to Get Ratio" exception.
						List<double> results = GetHFLFRatioMeasurement();
						((TestEquipmentObj.Equipment)Scope).LiveUpdateAllScreenshots();
						try
						{
							double lRatio = results[0];
							FWAppObj.UpdateRunStats("HF Voltage:" + results[1] + "\n");
							FWAppObj.UpdateRunStats("LF Voltage " + results[2] + "\n");
							FWAppObj.UpdateRunStats("HF/LF Ratio = " + lRatio + "\n");
							double dFreq = 0;
							double MeasuredDeEmphasis = GetDeEmphasisMeasurement(ref dFreq);
							double MeasuredPreshoot = GetPreshootMeasurement(-1);
							FWAppObj.UpdateRunStats("DeEmphasis Measured:" + MeasuredDeEmphasis + "\n");
							FWAppObj.UpdateRunStats("Preshoot Measured:" + MeasuredPreshoot + "\n");
							DeEmphasisAttempts.Add(DeEmphasis);
							PreShootAttempts.Add(PreShoot);
							DeEmphasisMeasurements.Add(MeasuredDeEmphasis);
							PreShootMeasurements.Add(MeasuredPreshoot);
							HFamp.Add(results[1]);
							LFamp.Add(results[2]);
							// Every point is recorded before this check, but a measured
							// de-emphasis below -4 dB aborts the whole calibration through the
							// AppFrameworkException rethrow.
							if (MeasuredDeEmphasis < -4)
							{
								throw new AppFrameworkException("DeeEmphasis measured < -4dB, please check data output connection polarity.");
							}
							// A point replaces the best one only if its ratio is closer to 1 and
							// both measured values lie strictly inside ±presetCalofset.
							if (Math.Abs(lRatio - 1) < Math.Abs(optimizedRatio - 1))
							{
								if (MeasuredDeEmphasis > -presetCalofset && MeasuredDeEmphasis < presetCalofset && MeasuredPreshoot > -presetCalofset && MeasuredPreshoot < presetCalofset)
								{
									optimizedRatio = lRatio;
									optimizedDeEmphasis = DeEmphasis;
									optimizedPreShoot = PreShoot;
									optimizedHFamp = results[1];
									optimizedLFamp = results[2];
									finalScreenShot = Scope.CaptureScreenshot("Preset4HFLFCalibration");
									optimizedDeEmphasisMeasured = MeasuredDeEmphasis;
									optimizedPreShootmeasured = MeasuredPreshoot;
								}
							}
						}
						catch (AppFrameworkException They)
						{
							throw They;
						}
						catch (Exception e)
						{
							throw new AppFrameworkException("Unable to Get Ratio measurement of HF vs LF component");
						}

					}
				}
				// Fallback when no in-tolerance point reached 0.9: the de-emphasis lower limit and
				// the preshoot upper limit loosen by 0.1 dB per step, for l from 1 to 9. All
				// points recorded so far are scanned.
				if (optimizedRatio < 0.9 || optimizedRatio > 9.0E35)
				{
					bool BreakOutOfLoop = false;
					double offsetAribratingTimesDelta = 0.1;
					for (int l = 1; l < 10; l++)
					{
						FWAppObj.UpdateRunStats("Preshoot criteria = " + (presetCalofset + l * offsetAribratingTimesDelta));
						FWAppObj.UpdateRunStats("\nDeEmphasis criteria = " + (-presetCalofset - l * offsetAribratingTimesDelta) + "\n");
						for (int k = 0; k < DeEmphasisMeasurements.Count; k++)
						{
							// The ratio here is recomputed from the stored amplitudes as
							// |results[1] / results[2]|, not taken from results[0].
							double tmpRatio = Math.Abs(HFamp[k] / LFamp[k]);
							double tmpDeEmp = DeEmphasisMeasurements[k];
							double tmpPreshoot = PreShootMeasurements[k];
							double dFreq = 0;

							if (tmpRatio >= 0.9)
							{
								// The first recorded point that qualifies is taken, not the one
								// closest to 1. E.g. l = 3 accepts de-emphasis above -0.9 and
								// preshoot below 0.9, and presetCalofset grows to 0.9.
								if (tmpDeEmp > (-presetCalofset - l * offsetAribratingTimesDelta) && tmpDeEmp < presetCalofset && tmpPreshoot > -presetCalofset && tmpPreshoot < presetCalofset + l * offsetAribratingTimesDelta)
								{
									presetCalofset += l * offsetAribratingTimesDelta;
									optimizedRatio = tmpRatio;
									optimizedDeEmphasis = DeEmphasisAttempts[k];
									optimizedPreShoot = PreShootAttempts[k];
									optimizedHFamp = HFamp[k];
									optimizedLFamp = LFamp[k];
									// The accepted setting is sent back to the BERT and acquired
									// again so the saved screenshot shows it.
									BertScope.SetDeEmphasisInDB(optimizedDeEmphasis);
									BertScope.SetPreShootInDB(optimizedPreShoot);
									Thread.Sleep(2000);
									Scope.RunSingle();
									Scope.Wait();
									finalScreenShot = Scope.CaptureScreenshot("Preset4HFLFCalibration");
									BreakOutOfLoop = true;
									break;
								}
							}
						}
						if (BreakOutOfLoop)
						{
							break;
						}
					}
				}

				FWAppObj.UpdateRunStats("Round " + (j + 1) + " Optimized Preshoot " + optimizedPreShoot + "\n");
				FWAppObj.UpdateRunStats("Round " + (j + 1) + " Optimized Deemphasis " + optimizedDeEmphasis + "\n");
				FWAppObj.UpdateRunStats("Round HF/LF Ratio = " + optimizedRatio + "\n");
				CurrentRound /= 2.0;
				// The next grid is centred on the current best setting and clamped to the bounds.
				// E.g. a best of -1.0/1.0 and a new step of 0.25 give de-emphasis -1.25..-0.75 and
				// preshoot 0.75..1.25. With nothing accepted, it centres on -2/0.
				DeEmphasisInitialGuess = Math.Max(DeEmphasisLowerBound, optimizedDeEmphasis - CurrentRound);
				DeEmphasisFinalGuess = Math.Min(DeEmphasisUpperBound, optimizedDeEmphasis + CurrentRound);
				PreShootInitialGuess = Math.Max(PreShootLowerBound, optimizedPreShoot - CurrentRound);
				PreShootFinalGuess = Math.Min(PreShootUpperBound, optimizedPreShoot + CurrentRound);
			}
			// Still holding the sentinel means no setting was ever accepted, so the calibration
			// fails before any report is written.
			if (optimizedRatio > 9.0E35)
			{
				throw new AppFrameworkException("HF/LF Ratio > 9e35. Optimized Setting for Preset4 cannot be found. Please check cable connections.");
			}
			ReportModuleObj.ResultReport.WriteMeasValue("HF to LF Ratio", optimizedRatio, "", 1.0 / 1000);
			ReportModuleObj.ResultReport.WriteMeasValue("P4 DeEmphasis Setting", optimizedDeEmphasis, "dB", 1.0 / 1000);
			ReportModuleObj.ResultReport.WriteMeasValue("P4 Preshoot Setting", optimizedPreShoot, "dB", 1.0 / 1000);
			ReportModuleObj.ResultReport.WriteMeasValue("HF Amplitude", optimizedHFamp, "V", 1.0 / 1000);
			ReportModuleObj.ResultReport.WriteMeasValue("LF Amplitude", optimizedLFamp, "V", 1.0 / 1000);
			ReportModuleObj.ResultReport.WriteImage("P4 Vpp HFLF Ratio", finalScreenShot);
			// Any accepted ratio is reported, but the verdict passes only for 0.9 to 1.1
			// inclusive.
			if (optimizedRatio < 0.9 || optimizedRatio > 1.1)
			{
				ReportModuleObj.ResultReport.WriteResult("False");
			}
			else
			{
				ReportModuleObj.ResultReport.WriteResult("True");
			}
			return true;
		}

		#endregion
	}
}
