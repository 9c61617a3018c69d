/*
 * Measures random jitter and dual-Dirac deterministic jitter on a clock pattern sent by the BERT,
 * using SigTest 6. The BERT gets its jitter settings once per session, guarded by a framework
 * variable, and is then set to preset Q0 with the clock pattern loaded. The scope is autoscaled by
 * a procedure that depends on its library, and its vertical scales are rounded. Then
 * RunMeasurement runs SigTest and converts both results to picoseconds. A measurement failure
 * leaves -1 in both values and reports a fail, while a cancel or a SigTest version other than 6
 * stops the test.
 */
using System;
using System.Collections.Generic;

namespace PCIECEM6RxTestPlugin
{
	public class OutputJitterMeasurement:PCIECEMStandardCalMethod
	{
		/// <summary>
		/// Both values start at -1 and are set back to -1 when a measurement fails, so -1 in the
		/// report marks no valid result.
		/// </summary>
		public double Rj { get; protected set; } = -1;
		public double Dj { get; protected set; } = -1;

		AppFrameWork.IBertScope Bert;

		public bool RunMeasurement()
		{
			
			try
			{
				// BERT must be locked to max frequency so to measure Rj correctly
				Rj = GetSigTestMeasurement("PWJ RJ", GetTemplateFile(), false, 0, 3e06, null, true, "Ttx-upw-djdd") * 1e12;
				// The second SigTest result is read right after that call and scaled to
				// picoseconds in the same way.
				Dj = SigTestdResult2 * 1e12;
				
			}
			catch (AppFrameWork.AppFrameworkUserStopException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// Any failure other than a cancel is logged to the debug console and turned into a
				// false return instead of an exception.
				AppFrameWork.DebugConsole.FWDebug.PrintLine(ex.Message);
				Rj = -1;
				Dj = -1;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only SigTest 6 has a template here. For any other version it throws a user-stop
		/// exception, which RunMeasurement rethrows, so the test ends instead of reporting a fail.
		/// </summary>
		public string GetTemplateFile()
		{
			
			if (IsSigTest6)
			{
				return "Base_TX_w_ClockPattn\\Optimize_CTLE";
			}
			else
			{
				throw new AppFrameWork.AppFrameworkUserStopException(AppFrameWork.FWAppObj.GetCurrentTestName() + " is only supported on Sigtest 6. Please select a compatible version and try again.");
			}

		}

		public override bool RunTest()
		{
			
			AppFrameWork.FWAppObj.UpdateRunStats("Starting " + AppFrameWork.FWAppObj.GetCurrentTestName() + "...\n");
			AppFrameWork.TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "100000");
			BertID = "BERT";
			ScopeID = "Scope";
			Bert = 
					(AppFrameWork.IBertScope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(BertID);

			Scope =
					(AppFrameWork.IOscilloscope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(ScopeID);

			// Setup runs only when the variable reads exactly "False", and it then sets the
			// variable to "True". Later runs in the session therefore skip the module selection,
			// the SJ frequency and the RJ amplitude commands.
			if (AppFrameWork.FWAppObj.GetVar("TP3BertInitDone") == "False")
			{
				AppFrameWork.FWAppObj.UpdateRunStats("Initializing BERT...\n");
				InitializeBERT();
				((AppFrameWork.IBertScope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
				((AppFrameWork.IBertScope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:SJ:FREQuency 100000000");
				((AppFrameWork.IBertScope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:RJ:AMPLitude 0");
				AppFrameWork.FWAppObj.SetVar("TP3BertInitDone", "True");
			}
			SetPreset("Q0",true);
			Bert.LoadPatternFile("PCIe_Gen6_Clock");

			AppFrameWork.FWAppObj.UpdateRunStats("Initializing Scope...\n");

			lRawChannel = GetRawChannel();
			lProcessChannel = new List<string>
			{
				"MATH1"
			};
			Scope.DefaultSetup();

			Scope.RecallSetup("SetupChannel");
			SetRealEdge();
			AppFrameWork.FWAppObj.UpdateRunStats("Autoscaling Scope...\n");
			if (GetScopeLib() == "BeltaraDPOJETScope")
			{
				Scope.WriteCmd("ACQuire:MODe SAMple");
				// Inside this loop the local string hides the lRawChannel field, so
				// this.lRawChannel refers to the field's channel list.
				foreach (int i in lRawDataChannels)
				{
					string lRawChannel = i.ToString();
					Scope.AutoSet(lRawChannel);
					AppFrameWork.FWAppObj.SetCheckCancelPoint();
					System.Threading.Thread.Sleep(1000);
					double Scale = Scope.GetVerticalScalePerDiv(this.lRawChannel[0]) * 1e3;
					// Math.Round rounds to the nearest 5 mV/div, with halves going to even; 23.7
					// mV gives 4.74, which rounds to 5, giving 25 mV.
					double ScaleRounded = System.Math.Round(Scale / 5) * 5;
					Scope.SetVerticalScalePerDiv(this.lRawChannel[0], ScaleRounded / 1e3);
					Scope.SwitchOff(lRawChannel);
				}
				Scope.SwitchOn("MATH1");//BeltaraDPOJETScope
				System.Threading.Thread.Sleep(1000);
				Scope.AutoSet("MATH1");
				System.Threading.Thread.Sleep(1000);
				double ldVerticalScale = Scope.GetVerticalScalePerDiv(lProcessChannel[0]);
				if (GetScopeLib() == AgilentScope)
				{
					// The function number is the last character of "MATH1", so the query is
					// ":FUNC1:VERTICAL:Range?" divided across 8 divisions or ":MATH1:SCALE?".
					ldVerticalScale = double.Parse(Scope.Query(":FUNC" + lProcessChannel[0].Substring((lProcessChannel[0].Length - 1)) + ":VERTICAL:Range?")) / 8;
				}
				else
				{

					ldVerticalScale = double.Parse(Scope.Query(":MATH" + lProcessChannel[0].Substring((lProcessChannel[0].Length - 1)) + ":SCALE?")) / 1;
				}
				// Multiples of 0.005 use the same half-to-even rounding; 0.0137 gives 2.74, which
				// rounds to 3, giving 0.015, while 0.0125 gives 2.5, which rounds to 2, giving
				// 0.010.
				double ldScaleRounded = (System.Math.Round(ldVerticalScale / 0.005) * 0.005);
				// Round the vertical scale to 0.005 units
				Scope.SetVerticalScalePerDiv(lProcessChannel[0], ldScaleRounded);
			}
			else if ((GetScopeLib() == "AgilentScope") || (GetScopeLib() == "KeysightDualChannelScope"))
			{
				System.Threading.Thread.Sleep(1000);
				double CommonRoundedMVPChan1Chan2 = 0;
				// Each pass rounds channel 1's scale and applies it to both channels, so the last
				// pass sets the common value. For example, 23 mV/div becomes 25 mV/div on both
				// channels and 50 mV/div on MATH1.
				foreach (int i in lRawDataChannels)
				{
					string lRawChannel = i.ToString();
					Scope.AutoSet(lRawChannel);
					AppFrameWork.FWAppObj.SetCheckCancelPoint();
					System.Threading.Thread.Sleep(1000);
					double Scale = Scope.GetVerticalScalePerDiv(this.lRawChannel[0]) * 1e3; // Channel 1 mV/Div value
					CommonRoundedMVPChan1Chan2 = (System.Math.Round(Scale / 5) * 5); // Here the Channel 1 rounded mv/div value will become base mv value for Channel 1 & 2
					Scope.SetVerticalScalePerDiv(this.lRawChannel[0], CommonRoundedMVPChan1Chan2 / 1e3); // Channel 1 mv/Div value setting
					Scope.SetVerticalScalePerDiv(this.lRawChannel[1], CommonRoundedMVPChan1Chan2 / 1e3); // Channel 2 mv/Div value setting
					Scope.SwitchOff(lRawChannel);
				}
				System.Threading.Thread.Sleep(1000);
				Scope.AutoSet("MATH1");
				System.Threading.Thread.Sleep(1000);
				Scope.SetVerticalScalePerDiv(lProcessChannel[0], CommonRoundedMVPChan1Chan2 * 2 / 1e3); // adding the value of Channel1 and Channel2 Value and setting it to Final Scope channel
			}

			double dSR = Scope.GetSampleRate();
			double dBaudRate = dSR / GetDataRate();
			long lSampleLen = (long)(dBaudRate * 3000000);

			AppFrameWork.FWAppObj.SetCheckCancelPoint();
			AppFrameWork.FWAppObj.UpdateRunStats("Measuring jitter...\n");
			// The pass or fail verdict comes from RunMeasurement. Rj and Djdd are written even
			// when they are -1, and the method still returns true.
			if (RunMeasurement())
			{
				AppFrameWork.ReportModuleObj.ResultReport.WriteResult("True");
			}
			else
			{
				AppFrameWork.ReportModuleObj.ResultReport.WriteResult("False");
			}


			AppFrameWork.FWAppObj.UpdateRunStats("Rj: " + Rj.ToString() + "ps\n");
			AppFrameWork.FWAppObj.UpdateRunStats("Djdd: " + Dj.ToString() + "ps\n");


			AppFrameWork.ReportModuleObj.ResultReport.WriteMeasValue(
				"Rj",
				Rj,
				"ps",
				1e-3);

			AppFrameWork.ReportModuleObj.ResultReport.WriteMeasValue(
				"Djdd",
				Dj,
				"ps",
				1e-3);

			return true;
		}
	}
}
