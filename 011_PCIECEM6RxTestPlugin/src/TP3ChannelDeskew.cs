/*
 * Aligns the timing of two scope channels for the TP3 calibration. RunTest names the BERT and
 * scope, runs BERT initialization once per run (tracked by the TP3BertInitDone variable), loads a
 * 128-zeros/128-ones pattern, resets the scope and calls DeskewChannel with a sample rate that
 * depends on the scope library. DeskewChannel clears the skew on all four channels and autoscales
 * the first listed channel. It then keeps adjusting the second channel's skew until the measured
 * delay between the two falls within a threshold. The final skew, in ps, goes to the ChannelSkew
 * property, the run log and the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using IxraTra.TestImplementation;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

using FenvoDex;
using EquipmentLib;
using System.Threading;
using System.Globalization;



namespace PCIECEM6RxTestPlugin
{
    public class TP3ChannelDeskew : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// lchannels[0] is the reference and lchannels[1] is adjusted. Fewer than two channels
        /// returns with nothing changed. The 9e36 defaults mean "leave unchanged", because only
        /// values below 9e30 are applied.
        /// </summary>
        public void DeskewChannel(List<int> lchannels, double dSampleRate = 9e36, double dBandwidth = 9e36)
        {
            if (lchannels.Count() < 2)
            {
                return;
            }
            IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
            if (dSampleRate < 9e30)
            {
                (oScope).SetSampleRate(dSampleRate);
            }
            if (dBandwidth < 9e30)
            {
                (oScope).SetBandwidth(dBandwidth);
            }
            oScope.Wait();

            List<int> akllchannels = new List<int>() { 1,2,3,4};
            // Channels 1 to 4 that are not in the list. For example, {1,3} leaves {2,4}. These are
            // switched off but still get their skew reset to 0.
            List<int> lSkew2ps = akllchannels.Except(lchannels).ToList();

            SetRealEdge();

            // Every channel starts from zero skew, so the later measurements show the raw delay
            // between the two inputs.
            foreach (int ich in lchannels)
            {
                oScope.SwitchOn(ich.ToString());

                if (GetScopeLib() == AgilentScope)
                {
                    (oScope).WriteCmd(":CHANnel" + ich.ToString() + ":PROBe:SKEW 0");
                }
                else
                {
                    (oScope).WriteCmd("CH" + ich.ToString() + ":DESKEW 0");
                }
                System.Threading.Thread.Sleep(300);
            }
            foreach (int ich in lSkew2ps)
            {
                oScope.SwitchOff(ich.ToString());
                if (GetScopeLib() == AgilentScope)
                {
                    (oScope).WriteCmd(":CHANnel" + ich.ToString() + ":PROBe:SKEW 0");
                }
                else
                {
                    (oScope).WriteCmd("CH" + ich.ToString() + ":DESKEW 0");
                }
                System.Threading.Thread.Sleep(300);
            }

            // *************Auto scale only 1st channel using auto scale command***********

            string[] ChannelRawName = { lchannels[0].ToString() };
            oScope.AutoScaleFast(ChannelRawName);
            oScope.Wait();
            double dVerticalScaleMeas = (oScope).GetVerticalScalePerDiv(lchannels[0]);
            // Rounded up to two decimals, so 0.0834 becomes 0.09. The second channel gets the same
            // scale so the edges are comparable.
            dVerticalScaleMeas = Math.Ceiling(dVerticalScaleMeas * 100)/100;
            (oScope).SetVerticalScalePerDiv(lchannels[0], dVerticalScaleMeas);
            (oScope).SetOffset(lchannels[0], 0);
            (oScope).SetVerticalScalePerDiv(lchannels[1], dVerticalScaleMeas);
            oScope.Wait();
            // The requested sample rate is applied again after autoscaling.
            if (dSampleRate < 9e30)
            {
                (oScope).SetSampleRate(dSampleRate);
            }

            (oScope).SetHorizontalScalePerDiv(5e-12);


            // Skew is kept as an invariant-culture string in seconds. Both branches below
            // overwrite it.
            string dSkew = "0e-12";



            if (GetScopeLib() == AgilentScope)
            {
                // ******************** Run agilent scope auto deskew algorithm ***************************************
                string strTrigMode = (oScope).Query(":TRIGger:MODE?");
                if (strTrigMode != "EDGE")
                {
                    (oScope).WriteCmd(":TRIGger:MODE EDGE");
                }
                ///trigger on the first channel
                (oScope).WriteCmd(":TRIGger:EDGE:SOURce CHAN" + lchannels[0].ToString());
                //set the trigger level a trigvoltage
                (oScope).WriteCmd(":TRIGger:LEVel CHAN" + lchannels[0].ToString() + ",0");
                oScope.Wait();
                (oScope).WriteCmd(":MEASure:DELTatime CHANnel" + lchannels[0].ToString() + ",CHANnel" + lchannels[1].ToString());
                oScope.Wait();
                (oScope).Clear();
                System.Threading.Thread.Sleep(500);
                (oScope).Run();
                System.Threading.Thread.Sleep(1000);
                (oScope).Stop();

                (oScope).WriteCmd(":SYSTem:HEADer OFF");
                (oScope).WriteCmd(":MEASure:STATistics MEAN");

                double dCurrCh8SkewValue = 0.0;
                // Result in seconds, with newlines removed before parsing.
                double myres = Double.Parse((oScope).Query(":MEASure:RESults?").Replace("\n", ""), CultureInfo.InvariantCulture); //this is the immediate delta result, not the average
                dSkew = myres.ToString(CultureInfo.InvariantCulture);
                // Loops while the delta exceeds 0.5 ps. Each pass adds the delta to the skew read
                // back from the second channel, so a reading of 3e-12 with a current skew of 0
                // writes 3e-12 and measures again.
                while (Math.Abs(myres) * 1E12 > 0.5)
                {
                    System.Threading.Thread.Sleep(500);
                    //Let's read from the scope what the current channel 2 value is
                    dCurrCh8SkewValue = Double.Parse((oScope).Query(":CHANnel" + lchannels[1].ToString() + ":PROBe:SKEW?"), CultureInfo.InvariantCulture);
                    dSkew = (dCurrCh8SkewValue + myres).ToString(CultureInfo.InvariantCulture);
                    (oScope).WriteCmd(":CHANnel" + lchannels[1].ToString() + ":PROBe:SKEW " + dSkew);
                    System.Threading.Thread.Sleep(500);
                    // read the measurement from the scope now
                    (oScope).Clear();
                    (oScope).Run();
                    System.Threading.Thread.Sleep(1000);
                    (oScope).Stop();

                    myres = Double.Parse((oScope).Query(":MEASure:RESults?").Replace("\n", ""), CultureInfo.InvariantCulture); //this is the immediate delta result, not the average
                }
                (oScope).WriteCmd(":CHANnel" + lchannels[1].ToString() + ":PROBe:SKEW " + dSkew);
                (oScope).WriteCmd(":TRIGger:MODE " + strTrigMode);

            }
            else
            {
                //////////////Tektronix DPO with DPOJET

                oScope.WriteCmd("HORizontal:MODE MANUAL");
                Thread.Sleep(500);

                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    (oScope).SetRecordLength(1000);
                }
                else
                {
                    (oScope).SetRecordLength(1000);
                }

                
                (oScope).WriteCmd("ZOOm:MODe 1");
                (oScope).WriteCmd("ZOOm:HORizontal:POSition 50");
                (oScope).WriteCmd("ZOOm:HORizontal:SCAle 20");
                oScope.Wait();

                (oScope).WriteCmd("MEASUrement:MEAS1:TYPe DELAY");
                (oScope).WriteCmd("MEASUREMENT:MEAS1:SOURCE1 CH" + lchannels[0].ToString());
                (oScope).WriteCmd("MEASUREMENT:MEAS1:SOURCE2 CH" + lchannels[1].ToString());
                (oScope).WriteCmd(" MEASUREMENT:MEAS1:DELAY:EDGE1 RIS");
                (oScope).WriteCmd(" MEASUREMENT:MEAS1:DELAY:EDGE2 FALL");
                (oScope).WriteCmd("MEASUREMENT:MEAS1:STATE 1");


                oScope.Wait();
                (oScope).Clear();
                System.Threading.Thread.Sleep(500);
                (oScope).Run();
                System.Threading.Thread.Sleep(1000);
                (oScope).Stop();

                dSkew = (oScope).Query("MEASUrement:MEAS1:MEAN?").Replace("\n", "");

                double dresult = Double.Parse(dSkew, CultureInfo.InvariantCulture);


                // Threshold here is 1 ps. Each pass adds the latest mean delay to dSkew, which at
                // first holds the initial reading itself, and writes the sum as the second
                // channel's deskew.
                while (Math.Abs(dresult) * 1E12 > 1)
                {
                    dSkew = (dresult + Double.Parse(dSkew, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                    Thread.Sleep(500);
                    (oScope).WriteCmd("CH" + lchannels[1].ToString() + ":DESKEW " + dSkew);
                    (oScope).Run();
                    System.Threading.Thread.Sleep(1000);
                    (oScope).Stop();
                    dresult = Double.Parse((oScope).Query("MEASUrement:MEAS1:MEAN?").Replace("\n", ""), CultureInfo.InvariantCulture);
                }
                (oScope).WriteCmd("CH" + lchannels[1].ToString() + ":DESKEW " + dSkew);
            }
            // Seconds to ps, so 3.2e-12 becomes 3.2.
            double dSkewValue = (Double.Parse(dSkew, CultureInfo.InvariantCulture) * 1e12);

            // Stored with the current culture's number format.
            FWAppObj.SetProperty("ChannelSkew", dSkewValue.ToString());
            FWAppObj.UpdateRunStats("Apply deskew " + dSkewValue.ToString() + "ps to channel " + lchannels[1].ToString() + "\n");
            ReportModuleObj.ResultReport.WriteText("Skew", dSkewValue.ToString() + "ps");

        }

        /// <summary>
        /// Always reports "True" and returns true. Exceptions from the equipment calls are not
        /// caught here.
        /// </summary>
        public override bool RunTest()
	    {
            FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + " test...\n");
            FWAppObj.UpdateRunStats("Initializing Scope...\n");

            BertID = "BERT";
            ScopeID = "Scope";
            BertPatternFile = "128_Zeros_128_Ones";
            CalTag = FWAppObj.GetCurrentTestTag();
            CalParam = "Deskew";
            lRawChannel = GetRawChannel();
            MeasUnit = "ps";
            IBertScope eAnritsuBERT = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
			IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

            
            // Initialization runs only when the variable reads exactly "False". Setting it to
            // "True" keeps later TP3 steps from repeating it.
            if (FWAppObj.GetVar("TP3BertInitDone") == "False")
            {
                Initialization();
                FWAppObj.SetVar("TP3BertInitDone", "True");
            }

            eAnritsuBERT.LoadPatternFile(BertPatternFile);
            oScope.DefaultSetup();
            if (GetScopeLib() == AgilentScope)
            {
                // This library gets 256e9 and leaves bandwidth unchanged. The other path gets 2e11
                // and its default bandwidth.
                DeskewChannel(lRawChannel, 256e9, 9E+36);
            }
            else
            {
                DeskewChannel(lRawChannel, 2e11);
            }
            ReportModuleObj.ResultReport.WriteResult("True");
            return true;
        }
    }
}
