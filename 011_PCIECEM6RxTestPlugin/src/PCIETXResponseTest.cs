/*
 * Runs the transmitter response-time test for one preset. When the test tag does not name a
 * preset, it only checks that every preset already has a stored result. Otherwise it runs the
 * inherited initial TX equalization test, unless a framework variable marks it done, then measures
 * protocol and/or electrical response times and writes a pass/fail verdict. The test tag drives
 * the flow: the character after "PRESET" picks the preset, and the text after it keys the
 * completion variable. Framework variables and properties carry state to and from the base class
 * and other tests.
 */
using System;
using System.Collections.Generic;
using AppFrameWork;
using System.Threading;
using AppFrameWork.TestImplementation;
using IxraTra.TestImplementation;

namespace PCIECEM6RxTestPlugin
{
	public class PCIETXResponseTest : PCIEInitialTXEQ
	{
		public List<string> errorLines = null;
		public List<string> outputLines = null;


		#region implement IPlugin
		public override bool RunTest()
        {
            return true;
        }
		#endregion

        /// <summary>
        /// Framework variables and the inherited flags are set first, so they are already in place
        /// when base.RunTestNew and MeasureResponseTime are called below.
        /// </summary>
        public override AppFrameWork.TestImplementation.TestStatus RunTestNew()
        {
            FWAppObj.SetVar("TP2CalibrationInProgress", "True");
            FWAppObj.SetProperty("TxResponseStart", "AUX Trigger");
            IsTxResponseEQ = true;

            TestMode = "TXResponse";

            bool bTestCompleted = false;
            // Substring(7) drops "PRESET" plus the preset digit, e.g. tag "PRESET3Foo" gives
            // "Foo"; a tag shorter than seven characters makes Substring throw here, before any
            // measurement.
            DebugConsole.FWDebug.PrintLine("Filter testtag = " + FWAppObj.GetCurrentTestTag().Substring(7));

            //Check if this is just an run of response for just a single preset
            if (!FWAppObj.GetCurrentTestTag().ToUpper().StartsWith("PRESET"))
            {
                // For a tag that does not name a preset, every preset from 0 to iPresetRange-1
                // must already have a stored result under "Preset" + i + tag; the first empty one
                // throws, so nothing is measured.
                for (int i = 0; i < iPresetRange; i++)
                {
                    string result = ReportModuleObj.ResultReport.GetResult("Preset" + i.ToString() +
                    FWAppObj.GetCurrentTestTag());

                    if (result != "")
                    {
                        FWAppObj.UpdateRunStats("Preset " + i.ToString() + " " + FWAppObj.GetCurrentTestName() + " Completed.\n");
                    }


                    if (result == "")
                        throw (new AppFrameworkException("Make sure you have completed "
                            + FWAppObj.GetCurrentTestName() + " for all Presets before running this test\n"));

                }

                OffLineMode = true;
            }

            //TxLEQ/SlewRate testing expects TxLEQJitterTest to be run before
            //Assuming TxLEQJitter test has completed, let us go ahead with TxLEQ/SlewRate
            //Only if these tests are to be performed
            if (FWAppObj.GetVar(FWAppObj.GetCurrentTestTag().Substring(7) + "TestCompleted") != "True")
            {
                //run TX LEQ Sig test in sequential mode and assume that both tests completed if it did not error out
                bTestCompleted = base.RunTestNew() == TestStatus.Complete ? true : false;
            }
            else
            {
                // Completion is taken from the framework variable, so the base test is not run
                // again.
                bTestCompleted = true;
            }

            //TxResponse should be run only after TxLEQ/Slewrate has completed.
            if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "False")
            {

                // This block runs only when TxLEQSigTestParallel is "False"; any other value skips
                // measurement and reporting, and the method still returns Complete.
                int presetNo = 0;

                if (FWAppObj.GetCurrentTestTag().ToUpper().StartsWith("PRESET"))
                {
                    // Only the single character at index 6 is read, e.g. "Preset7Foo" gives 7, so
                    // only presets 0 to 9 can be addressed and a non-digit there makes int.Parse
                    // throw.
                    presetNo = int.Parse(FWAppObj.GetCurrentTestTag().ToUpper()[6].ToString());
                }
                else
                {
                    // A tag that is not a preset returns ReRunable here, after the prerequisite
                    // check and the base test have run.
                    return TestStatus.ReRunable;
                }

                // Start at the opposite extremes so the first measured time sets both the minimum
                // and the maximum.
                double TotalMinimum = Double.MaxValue;
                double TotalMaximum = Double.MinValue;

                // The loop spans 0 to 9 but skips every index except presetNo, so exactly one
                // preset is measured.
                for (int iCurrent = 0; iCurrent < 10; iCurrent++)
                {
                    if (presetNo != iCurrent)
                        continue;

                    FWAppObj.SetVar("CurrTxResponsePreset", "Q" + iCurrent.ToString());

                    FWAppObj.SetCheckCancelPoint();

                    FWAppObj.UpdateRunStats("Processing preset: Q" + iCurrent.ToString("00") + "\n");

                    double lTime;

                    if (FWAppObj.GetProperty("TxResponseTestCriteria") == "Electrical and Protocol")
                    {
                        lTime = MeasureResponseTime(FWAppObj.GetCurrentTestTag(), iCurrent, "PROTOCOL", TestMode);
                        FWAppObj.UpdateRunStats("Decoded transition time:" + lTime.ToString() + "s\n");
                        // Times above 1 s are written to the report as -1e6, but the minimum and
                        // maximum below use the raw value.
                        ReportModuleObj.ResultReport.WriteMeasValue(
                            "Preset" + iCurrent.ToString("00") + " Response Time (Protocol) - Informative",
                            lTime > 1.0 ? (-1e6) : lTime, "s", 1e-9);
                        if (TotalMaximum < lTime)
                        {
                            TotalMaximum = lTime;
                        }
                        if (lTime < TotalMinimum)
                        {
                            TotalMinimum = lTime;
                        }
                    }

                    double lTimeElectric = MeasureResponseTime(FWAppObj.GetCurrentTestTag(), iCurrent, "ELECTRICAL", TestMode);
                    FWAppObj.UpdateRunStats("Electrical transition time:" + lTimeElectric.ToString() + "s\n");
                    ReportModuleObj.ResultReport.WriteMeasValue("Preset" + iCurrent.ToString("00") +
                            " Response Time(Electrical)", lTimeElectric > 1.0 ? (-1e6) : lTimeElectric, "s", 1e-9);

                    if (TotalMaximum < lTimeElectric)
                    {
                        TotalMaximum = lTimeElectric;
                    }
                    if (lTimeElectric < TotalMinimum)
                    {
                        TotalMinimum = lTimeElectric;
                    }

                }

                // Passes only if the largest time is below dSpec and no time is negative; e.g.
                // times 2e-9 and 5e-9 with dSpec 1e-8 pass, while any negative reading fails even
                // though it is under dSpec.
                bool bResult = false;

                if (TotalMaximum < dSpec)
                {
                    bResult = true;
                }

                if (TotalMinimum < 0)
                {
                    bResult = false;
                }

                // The verdict also needs bTestCompleted, which is true when the base test completed
                // or was skipped because its TestCompleted variable was already "True".
                if (bTestCompleted && bResult)
                {
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    ReportModuleObj.ResultReport.WriteResult("False");
                }

                FWAppObj.UpdateRunStats("Test Completed: " + DateTime.Now + "\n");

                Thread.Sleep(10);

                // The testStatus field is set to ReRunable, while the value returned below is
                // Complete.
                this.testStatus = TestStatus.ReRunable;
            }

            return TestStatus.Complete;
        }        

    }

}
