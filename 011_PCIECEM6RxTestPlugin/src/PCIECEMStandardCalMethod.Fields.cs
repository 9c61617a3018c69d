/*
 * Shared state and helpers for the standard calibration methods. The fields hold per-run result
 * arrays, a Gen6 preset table, scale factors and the identifier strings that GetScopeLib() results
 * are compared with. TxLEQOptimzeChannelScale measures each channel's maximum and minimum and sets
 * that channel's offset to the midpoint and its vertical scale to fit the swing. ReadMeasurement
 * polls the scope until it returns a real number rather than the 9e37-range "no data" value.
 * GetReportOverrideValue lets a text file replace reported numbers, but only when the
 * ReportValueOverride property is "True".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using IxraTra.TestImplementation;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

// Lib

using System.Threading;


using Newtonsoft.Json;

using FenvoDex;
using System.Windows.Forms;
using EquipmentLib;





//PCIECEM Standard Specific Extension Method 



namespace PCIECEM6RxTestPlugin
{
    public partial class PCIECEMStandardCalMethod : CalMethod
    {
        public bool bOptimziedV1 = true;//Enable by default


        private string strLastSigTestImage = "";


        /// <summary>
        /// Bundles one measurement object with its result map and screenshot path.
        /// </summary>
        public struct SigTestResult
        {
            public ISigTestMethod LibObj;
            public Dictionary<string, string> Results;
            public string ScreenshotPath;
        }

        public bool EnableCharacterizationMode = false;

        protected ISigTestMethod oLastSigTestMeas = null;

        protected double SigTestdResult2 = 0;
        public List<double>[] lSigParellelResult = null;
        public string[] lLastImage = null;
        protected ISigTestMethod[] lSigObject = null;

        public Dictionary<string, string>[] lSigParellelFullResult2 = null;
        public List<double>[] lSigParellelResult2 = null;
        public string[] lLastImage2 = null;
        protected ISigTestMethod[] lSigObject2 = null;
        private readonly object lockObj = new object();

        /// <summary>
        /// Ten presets, Q0 to Q9, each with three values in the column order named below. Q0 is all
        /// zeros.
        /// </summary>
        public Dictionary<string, List<double>> Gen6PresetTable = new Dictionary<string, List<double>>()
        {
            //PreId: (GEN6410, GEN6420,GEN6430)
              {"Q0"  , new List<double> {0   ,0    ,0  } },
              {"Q1"  , new List<double> {0   ,  1.6,0  } },
              {"Q2"  , new List<double> {0   ,  3.5,0  } },
              {"Q3"  , new List<double> {0   ,0    ,-1.6} },
              {"Q4"  , new List<double> {0   , 0   ,-3.5} },
              {"Q5"  , new List<double> {-1.3,  4.7,0  } },
              {"Q6"  , new List<double> {-1.6,  3.5,-3.5} },
              {"Q7"  , new List<double> {-2.9,  4.7,0}},
              {"Q8"  , new List<double> {-3.5 , 6.0,0  } },
              {"Q9"  , new List<double> {-4.4 , 6.9 ,-1.6}}};

        public bool DefaultBERT = false;
       
        /// <summary>
        /// Static, so every instance shares these factors. Both start at 1, which leaves values
        /// unscaled.
        /// </summary>
        public static double dVerticalScaleFactor = 1;
        //For issue with 90mv/div steps. We have to ratio in MV mode up to 93mv/div

        public static double dFinalScaleFactor = 1;

        public PCIECEMStandardCalMethod()
            : base()
        {

        }

        /// <summary>
        /// Identifier strings compared against GetScopeLib(). They are static and not readonly, so
        /// assigning one changes it for all instances.
        /// </summary>
        public static string AgilentScope = "AgilentScope";
        public static string AnritsuBERT = "AnritsuBert";
        public static string BeltaraBertScope = "BeltaraBertScope";
        public static string BeltaraScope = "BeltaraDPOJETScope";
        public static string AgilentJBert = "AgilentJBert";
        public static string RemoteKeysightScope = "RemoteKeysightScope";
        public static bool OffLineTest = false;

        public bool isByPassAcquisition = false;

        /// <summary>
        /// Returns false when a reading is missing or any call throws. Channels are first switched
        /// on together, then handled one by one.
        /// </summary>
        public bool TxLEQOptimzeChannelScale(string[] channels, bool acquirePriorScale = true)
        {

            IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

            double dOffsetRatio = 1.3;
            try
            {
                if (IsUXRScope())
                {

                    // A larger ratio gives more headroom above and below the waveform on that
                    // scope type.
                    dOffsetRatio = 1.35;
                }

                int Math1Id = 1;
                int Math2Id = 2;
                foreach (string ch in channels)
                {
                    oScope.SwitchOn(ch);
                }

                Thread.Sleep(300);

                if (acquirePriorScale)
                {
                    oScope.RunSingle();
                }
                string strFunction = "";
                foreach (string chs in channels)
                {
                    // Only the last character of the name is kept. "MATH2" becomes "FUNC2", "Ch3"
                    // becomes "CHAN3" and a bare "3" becomes "CHAN3". MATH/FUNC is checked before
                    // CHAN/CH.
                    if ((chs.ToUpper().Contains("MATH")) || (chs.ToUpper().Contains("FUNC")))
                    {
                        strFunction = "FUNC" + chs.Substring(chs.Length - 1);
                    }
                    else if ((chs.ToUpper().Contains("CHAN")) || (chs.ToUpper().Contains("CH")))
                    {
                        strFunction = "CHAN" + chs.Substring(chs.Length - 1);
                    }
                    else
                    {
                        strFunction = "CHAN" + chs;
                    }

                    if (GetScopeLib() == BeltaraScope)
                    {
                        // Takes the first slot from 1 to 6 whose state reply contains "OFF" or
                        // "0", plus the slot after it. If none qualify, slots 1 and 2 are used. If
                        // slot 6 is free, the second slot is 7.
                        for (int i = 1; i <= 6; i++)
                        {
                            string status = oScope.Query("MEASUrement:MEAS" + i.ToString() + ":STATE?").ToUpper();
                            if (status.Contains("OFF") || status.Contains("0"))
                            {
                                Math1Id = i;
                                Math2Id = i + 1;
                                break;
                            }
                        }
                        oScope.WriteCmd("MEASUrement:MEAS" + Math1Id.ToString() + ":SOURCE1 " + strFunction);
                        oScope.WriteCmd("MEASUrement:MEAS" + Math2Id.ToString() + ":SOURCE1 " + strFunction);
                        oScope.WriteCmd("MEASUrement:MEAS" + Math1Id.ToString() + ":Type MAXIMUM");
                        oScope.WriteCmd("MEASUrement:MEAS" + Math2Id.ToString() + ":Type MINI");
                        oScope.WriteCmd("MEASUrement:MEAS" + Math1Id.ToString() + ":STATE ON");
                        oScope.WriteCmd("MEASUrement:MEAS" + Math2Id.ToString() + ":STATE ON");
                        Thread.Sleep(2000);

                    }

                    // 9E+36 marks "no reading". Anything above 9.0E36 aborts with false.
                    double dVal = 9E+36;
                    double dMin = 9E+36;
                    double dScale = 9E+36;
                    double dOffset = 9E+36;

                    if (GetScopeLib() == BeltaraScope)
                    {
                        dVal = ReadMeasurement("MEASUrement:MEAS" + Math1Id.ToString() + ":MAXIMUM?");
                        dMin = ReadMeasurement("MEASUrement:MEAS" + Math2Id.ToString() + ":MINI?");

                    }
                    else
                    {
                        dVal = Double.Parse(oScope.Query("MEAS:VMAX? " + strFunction));
                        dMin = Double.Parse(oScope.Query("MEAS:VMIN? " + strFunction));

                    }

                    if (dVal > 9.0E36)
                        return false;
                    if (dMin > 9.0E36)
                        return false;

                    // The padded swing is spread over 8 divisions and centred. For example, max
                    // 0.4, min -0.4 and ratio 1.3 give 1.3*0.8/8 = 0.13 per division and an offset
                    // of 0.
                    double dIdealScale = dOffsetRatio * (dVal - dMin) / 8.0;
                    double dIdealOffset = (dVal + dMin) / 2;

                    oScope.SetOffset(strFunction, dIdealOffset);
                    oScope.SetVerticalScalePerDiv(strFunction, dIdealScale);
                    // This clean-up runs only for BeltaraBertScope. The slots enabled above under
                    // BeltaraScope stay on.
                    if (GetScopeLib() == BeltaraBertScope)
                    {
                        oScope.WriteCmd("MEASUrement:MEAS" + Math1Id.ToString() + ":STATE OFF");
                        oScope.WriteCmd("MEASUrement:MEAS" + Math2Id.ToString() + ":STATE OFF");

                    }

                }

                // One more single acquisition after every channel has been rescaled.
                oScope.RunSingle();



                return true;
            }
            catch (Exception)
            {
            }
            // Reached only after a caught exception.
            return false;
        }
        /// <summary>
        /// Tries up to 150 times and returns the first value below 9e35. An "INF" query is never
        /// sent and keeps the sentinel, so it always exhausts the loop.
        /// </summary>
        public double ReadMeasurement(string strQuery)
        {
            IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

            int iTriedCount = 0;
            const double MAX_WAVEFORM_VAL = 9e37;

            for (int i = 0; i < 150; i++) //wait
            {
                // The cancel point is checked once per attempt, so a user cancel is seen within a
                // few hundred ms.
                FWAppObj.SetCheckCancelPoint();

                try
                {
                    iTriedCount++;
                    double dValue = MAX_WAVEFORM_VAL;
                    if (strQuery.Contains("INF"))
                    {
                        //Do nothing
                    }
                    else
                    {
                        dValue = Double.Parse(oScope.Query(strQuery));

                    }
                    if (dValue < 9e35)
                        return dValue;

                    // A sentinel reply waits 200 ms in total before the next try. A parse or query
                    // exception waits only 100 ms.
                    Thread.Sleep(100);

                }
                catch (Exception)
                {
                }
                Thread.Sleep(100);
            }
            // iTriedCount rises on every pass, so after 150 failed passes it is 150 and this
            // exception is thrown.
            if (iTriedCount > 35)
            {
                throw new AppFrameworkException("Error in reading result of " + strQuery);
            }


            return MAX_WAVEFORM_VAL;
        }

        public bool NeedReportOverride()
        {
            // Exact, case-sensitive match against "True".
            return FWAppObj.GetProperty("ReportValueOverride") == "True";
        }

        public double GetReportOverrideValue(string tag, double fallback)
        {
            if (NeedReportOverride())
            {

                string ReportOverridePath = Path.Combine(FWAppObj.GetAppAppDataPath(), "ReportValueOverride.txt");
                try
                {
                    if (File.Exists(ReportOverridePath))
                    {
                        // Each line is split on '='. A line "Skew=4" gives ["Skew","4"], and only
                        // the part between the first and second '=' is used as the value.
                        string[][] taglist = File.ReadAllLines(ReportOverridePath).Select(x => x.Split('=')).ToArray();
                        if ((taglist.Any(x => (x[0] == tag))))
                        {
                            // The last matching line wins. With "Skew=3.5" then "Skew=4", the
                            // result is 4. A matching line with no '=' throws here and falls back
                            // through the catch.
                            var strVal = taglist.Last(x => x[0] == tag)[1];
                            double newVal;

                            // The value is parsed with the current culture. Unparsable text leaves
                            // the fallback in place.
                            if (Double.TryParse(strVal, out newVal))
                            {
                                FWDebug.PrintLine("Override value. Old value: " + fallback + ", Override value: " + newVal);

                                return newVal;
                            }
                        }
                    }
                }
                catch { }

                FWDebug.PrintLine("Did not override value. Old value: " + fallback);

                return fallback;
            }
            return fallback;

        }

    }
}
