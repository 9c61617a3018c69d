/*
 * Runs a receiver stress margin search on a BERT. Each iteration scales a calibrated stress value
 * by the dNextPercentage multiplier, applies it and reads it back, then counts errors. The
 * multiplier steps up after a pass and down after a fail, the reverse in inverse mode. A pass
 * stops once both outcomes are seen, the step count runs out, or the read-back stops changing.
 * RunTest drives the loop; ApplyParameter, SetBertParam and GetBertParam move values to and from
 * the instruments; ComplianceLivePlot rewrites a temporary CSV after each step. Shared fields
 * carry the search state into the verdict, the result CSV and ReportAdditionalItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenvoDex;
using AppFrameWork;
using IxraTra;
using IxraTra.TestImplementation;
using IxraTra.Report;
using System.Windows.Forms;
using AppFrameWork.DebugConsole;
using System.Windows.Forms.DataVisualization.Charting;
using System.Threading;
using System.IO;
namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Margin-search form of the compliance test. The fields at the bottom carry state between
    /// RunTest, ApplyParameter and the reporting methods. A second RunTest on the same instance
    /// starts from whatever bFirstRun and dNextPercentage were left at, since neither is reset
    /// outside quick-scan mode.
    /// </summary>
    public class PCIECEMMarginTest : PCIECEMComplianceTest
    {

        /// <summary>
        /// Created anew by each live-plot call and by RunTest's final report, each time just after
        /// the matching CSV has been written and closed.
        /// </summary>
        PCIECEM6RxTestPlugin.Report.PCIECEM6RxTestPlugin oSinkTestReport = null;
        /// <summary>
        /// Function to plot the individual Compliance Condition run and reported it into the CSV file
        /// This plot will be seen during margin searching run
        /// </summary>
        /// <param name="dComplianceLimits"></param>
        /// <param name="strMarginPassFail"></param>
        /// <param name="lSteppingSetting"></param>
        /// <param name="lErrorCount"></param>
        public void ComplianceLivePlot(double dComplianceLimits, string strMarginPassFail, List<double> lSteppingSetting, List<double> lErrorCount, string ResultCondition)
        {
            // Plotting is opt-in: any value of MarginSearchLivePlot other than the exact string
            // True skips both the CSV and the plot, and the margin loop runs unchanged.
            if (FWAppObj.GetProperty("MarginSearchLivePlot") != "True") return;
            //if it's not enabled, just quit! 

            string strPlot = "Compliance Limits, " + dComplianceLimits.ToString() + "\n\r";
            // Rows are separated by "\n\r". For limits 0.1, result Fail, steps [0.1, 0.105],
            // counts [0, 3] and MaxMarginError 0, the text reads: Compliance Limits, 0.1 /
            // Results, Fail / Steps, 0.1|0.105|, UI / Step1,TRUE, 0 / Step2,FALSE, 3.
            strPlot = strPlot + "Results, " + strMarginPassFail + "\n\r";
            strPlot += "Steps, ";

            // Each step value gets a trailing '|', so the cell always ends in '|'. An empty list
            // leaves just "Steps, , UI".
            for (int i = 0; i < lSteppingSetting.Count; i++)
            {
                strPlot = strPlot + lSteppingSetting[i].ToString() + "|";
            }

            strPlot += ", UI\n\r";
            for (int iIndex = 0; iIndex < lErrorCount.Count; iIndex++)
            {
                string strPass = "";
                // A step counts as passing only when its error count lies from 0 up to
                // MaxMarginError inclusive, so negative counts are listed as FALSE. The limit is
                // re-read and parsed for every row, so a non-numeric property throws here.
                if (lErrorCount[iIndex] >= 0 && lErrorCount[iIndex] <= double.Parse(FWAppObj.GetProperty("MaxMarginError")))
                {
                    strPass = "TRUE, " + lErrorCount[iIndex].ToString();
                }
                else
                {
                    strPass = "FALSE, " + lErrorCount[iIndex].ToString();
                }

                strPlot = strPlot + "Step" + (iIndex + 1).ToString() + "," + strPass + "\n\r";
            }

            //Since margining live plot will only contain 1 stepping, we shall hardcoded the directory to be search for.
            if (!Directory.Exists(Path.GetDirectoryName(ReportMarginTest.LivePlotTempcsvPath)))
            {
                // The folder must exist before StreamWriter opens the file; otherwise opening it
                // fails.
                Directory.CreateDirectory(Path.GetDirectoryName(ReportMarginTest.LivePlotTempcsvPath));
            }
            string path = ReportMarginTest.LivePlotTempcsvPath;
            // The file is replaced on each call, so it holds only the lists passed in, which
            // RunTest grows by one step per iteration. File.Delete does nothing when the file does
            // not exist.
            File.Delete(path);
            StreamWriter newTask = new StreamWriter(path);
            newTask.WriteLine(strPlot);
            newTask.Close();
            newTask.Dispose();
            // The writer is closed before the report object is asked to plot. The plot is keyed by
            // the current test tag and the ResultCondition argument.
            oSinkTestReport = new PCIECEM6RxTestPlugin.Report.PCIECEM6RxTestPlugin();
            oSinkTestReport.ComplianceLivePlot(FWAppObj.GetCurrentTestTag(), true, ResultCondition);
        }

        /// <summary>
        /// Function to select either reporting just the dirpath, or to be tag by Permute,data_rate, or preemphasis level if they are allow to be tagged.
        /// </summary>
        /// <returns></returns>
        public virtual string GetResultCondition()
        {

            // With no tag list, the test condition string is used. For a condition of
            // Gen5,Any,SJ_100Mhz the commas become "__", giving Gen5__Any__SJ_100Mhz, and removing
            // "__Any" leaves Gen5__SJ_100Mhz.
            if (ResultTagParam == "")
            {

                return FWAppObj.GetCurrentTestCondition().Replace(",", "__").Replace("__Any", "");
            }
            else
            {
                // Otherwise each comma-separated name is trimmed, wrapped in braces and evaluated,
                // and the values are joined by "__" with no trailing separator. For ResultTagParam
                // "DataRate, SjFrequency" the result is the DataRate value, then "__", then the
                // SjFrequency value.
                string[] TagParamSplit = ResultTagParam.Split(new char[] { ',' });
                string strTagParam = "";
                if (TagParamSplit != null)
                {
                    for (int i = 0; i < TagParamSplit.Length; i++)
                    {
                        strTagParam += FWAppObj.Evaluate("{" + TagParamSplit[i].Trim() + "}");
                        if (i != TagParamSplit.Length - 1)
                        {
                            strTagParam += "__";

                        }

                    }
                }
                // The returned tag is part of the result CSV name and of the saved passing preset
                // name. Two permutations that evaluate to the same tag therefore write the same
                // file.
                return strTagParam;
            }
      }

        /// <summary>
        /// The property name is not used here; the limit is the Sj amplitude from the standard
        /// calibration method. Because the method is virtual, a derived test can map the name to
        /// its own limit.
        /// </summary>
        public virtual double GetComplianceLimits(string strPropertyName)
        {
            return (PCIECEMStandardCalMethod.GetSjAmplitude());
        }

        /// <summary>
        /// Always returns true after the base setup; the base call's result is not used.
        /// </summary>
        public override bool Initialization()
        {
            base.Initialization();
            return true;
        }

        public override void SetBertParam(double dSetting)
        {
            // For one BERT library the instrument error queue is queried before the stress
            // changes; other libraries skip this query.
            if (PCIECEMStandardCalMethod.GetBERTLib() == PCIECEMStandardCalMethod.AnritsuBERT)
            {
                ((IGenericIO)TestEquipmentObj.Equipment.GetEquipment(BertID)).Query("SYST:ERR?");
            }
            // The value is applied as Sj in UI. Outside a margin search TurnOnData(true) follows
            // every change; inside one it is not called here.
            SetSjInUI_Gen6(dSetting);
            if (!IsMarginTest)
            {
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).TurnOnData(true);
            }

            // The link-training tag is normally testTag_DataRate_SjFrequency_LinkTraining. With
            // SkipLinkTrainingInitSequence Yes and RetrainOnSjFreqChange False it is one tag per
            // data rate, e.g. PCIe_Gen5_32G_LinkTraining, so one trained link is shared across Sj
            // frequencies. ApplyParameter, RunTest and ReportAdditionalItems rebuild the same
            // rule, and all copies must stay identical.
            string strPCIeTag = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";
            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                {
                    strPCIeTag = "PCIe" + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                }
            }
            // The Sj frequency is reapplied and logged with two decimals only when the link is
            // marked trained under that tag and no margin search is running.
            if (FWAppObj.GetVar(strPCIeTag) == "Done")
            {
                if (!IsMarginTest)
                {
                    IBertScope oBERT = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;
                    oBERT.SetSjFrequency(PCIECEMStandardCalMethod.GetSjFrequency());
                    FWAppObj.UpdateRunStats("Sj Frequency = " + PCIECEMStandardCalMethod.GetSjFrequency().ToString("F2") + "\n");
                }
            }
        }

        /// <summary>
        /// Returns the Sj amount the instrument reports. ApplyParameter stores it as
        /// dCurrentSetting instead of the requested value.
        /// </summary>
        public override double GetBertParam()
        {
            return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).GetCurrentSjInUI();
        }

        public override void ApplyParameter()
        {
            string strPCIeTag = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";
            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                {
                    strPCIeTag = "PCIe" + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                }
            }

            try
            {
                // The calibrated full-scale Sj comes from earlier calibration results. Any failure
                // reading or parsing them reaches the generic catch below and is reported as
                // missing Sj calibration.
                string strCalTestName = "PCIECEMSjCalibration";
                double dCalibratedSj = 0;
                string strSjFrequency = FWAppObj.GetProperty("SjFrequency");
                // The key prefix is DataRate__SjFrequency_, e.g. Gen5_32G and SJ_100Mhz give
                // Gen5_32G__SJ_100Mhz_. The calibration test name is appended to it to pick the
                // calibration table.
                string strCalKey = FWAppObj.GetProperty("DataRate") + "__" + strSjFrequency + "_";
                string strEyeCalTestName = "FinalEyeCalibration";
                // When EyeCalibrationMethod picks the alternative method, the eye-width setting is
                // read from a differently named final eye calibration test.
                if (FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
                {
                    strEyeCalTestName = "SeasimFinalEyeCalibration";
                }

                // At SJ_100Mhz for Gen4_16G or Gen5/Gen6, the calibrated Sj is the table's
                // expected value at the eye-width setting found by eye calibration. The two
                // branches perform the same lookup.
                if (FWAppObj.GetProperty("DataRate") == "Gen4_16G" && FWAppObj.GetProperty("SjFrequency") == "SJ_100Mhz")
                {
                    double dEyeWidthSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strEyeCalTestName, "EW Settings", ""));
                    dCalibratedSj = CalVariableStorage.GetExpectedValue(dEyeWidthSetting, strCalKey + strCalTestName);
                }
                else if (PCIECEMStandardCalMethod.IsGen5Gen6() && FWAppObj.GetProperty("SjFrequency") == "SJ_100Mhz")
                {
                    double dEyeWidthSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strEyeCalTestName, "EW Settings", ""));
                    dCalibratedSj = CalVariableStorage.GetExpectedValue(dEyeWidthSetting, strCalKey + strCalTestName);
                }
                else
                {
                    // Every other case reads the Sj calibration's measured value for the current
                    // SjFrequency condition directly.
                    dCalibratedSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strCalTestName, "Measured Value", "SjFrequency=" + FWAppObj.GetProperty("SjFrequency")));
                }

                // The target stress is the multiplier times the calibrated value: with
                // dNextPercentage 1.05 and 0.1 UI calibrated, dExpected is 0.105 UI. GetSetting
                // then maps it through the same table to an instrument setting.
                double dExpected = dNextPercentage * dCalibratedSj;
                dCurrentExpected = dExpected;
                IBertScope oBERT = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
                FWAppObj.UpdateRunStats("Applying Sj..\n");
                double dSetting = CalVariableStorage.GetSetting(dExpected, strCalKey + strCalTestName);
                dCurrentSetting = dSetting;
                dCurrentExpected = dExpected;

                // With the dummy BERT library nothing is sent to equipment. The current expected
                // value and setting are already stored, so RunTest still has values to log and
                // compare.
                if (PCIECEMStandardCalMethod.GetBERTLib() == "DummyBertScope")
                {
                    return;
                }

                IGenericIO oAnritsuEquipment = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
                // The sequencer's SleepTime property is set from iQuerySleepTime before any
                // command is sent to it.
                TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());
                FWDebug.PrintLine("BERAutomation Type=" + FWAppObj.GetProperty("BERAutomationType"));
                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                    {
                        // Adjust mode is switched on before the stress changes in two cases: the
                        // link is marked trained under this tag, or the shared per-data-rate mode
                        // is active and a margin Sj frequency was already recorded.
                        if (FWAppObj.GetVar(strPCIeTag) == "Done" || (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False" && FWAppObj.GetVar("CurrentMarginSJFreq") != ""))
                        {
                            FWAppObj.SetVar("CurrentMarginSJFreq", FWAppObj.GetProperty("SjFrequency"));
                            FWAppObj.UpdateRunStats("Enabling RF Adjust\n");
                            Thread.Sleep(500);
                            // Query, then write adjust 1, with fixed pauses between; the last
                            // pause is 2500 ms divided by SleepDivider.
                            oAnritsuEquipment.Query(":SYSTem:EQUipment:ADJust?");
                            Thread.Sleep(500);
                            oAnritsuEquipment.WriteCmd(":SYSTem:EQUipment:ADJust 1");
                            Thread.Sleep(2500 / SleepDivider);
                            // Only on the first application for this instance is Sj set to 0
                            // before the real value, and in a margin search the Sj frequency is
                            // set too. bFirstRun is then cleared and never set again.
                            if (bFirstRun)
                            {
                                SetSjInUI_Gen6(0);
                                if (IsMarginTest)
                                {
                                    oBERT.SetSjFrequency(PCIECEMStandardCalMethod.GetSjFrequency());
                                }
                                bFirstRun = false;
                                Thread.Sleep(1000);
                            }
                        }
                    }
                }

                // Outside a margin search the Sj frequency is set on every application, before the
                // stress amount.
                if (!IsMarginTest)
                {
                    oBERT.SetSjFrequency(PCIECEMStandardCalMethod.GetSjFrequency());
                }
                // After the write the code waits 500 ms and reads the setting back, so
                // dCurrentSetting holds the instrument's value. RunTest compares consecutive
                // read-backs to detect a setting that no longer moves.
                SetBertParam(dSetting);
                Thread.Sleep(500);
                dSetting = GetBertParam();
                dCurrentSetting = dSetting;
                if (!IsMarginTest)
                {
                    oBERT.TurnOnData(true);
                }
                ((IGenericIO)oBERT).Wait();

                // This mirrors the enable step: when the link is marked trained, adjust mode is
                // switched off again, with error-queue queries around the change.
                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                    {
                        if (FWAppObj.GetVar(strPCIeTag) == "Done")
                        {
                            Thread.Sleep(500);
                            oAnritsuEquipment.Query(":SYST:ERR?");
                            Thread.Sleep(1000);
                            oAnritsuEquipment.WriteCmd(":SYSTem:EQUipment:ADJust 0");
                            Thread.Sleep(2500 / SleepDivider);
                            oAnritsuEquipment.Query(":SYST:ERR?");
                        }
                    }
                }
            }
            catch (AppFrameworkUserStopException err)
            {
                // A user stop passes through with its type kept, so RunTest's abort handling can
                // stop the sequencer.
                throw err;
            }
            catch (Exception)
            {
                // Every other failure, including equipment errors after the table lookup, is
                // replaced by this calibration message; the original exception is not attached.
                throw new AppFrameworkException("Unable to load Sj from calibration table. Please make sure you have run Sj Calibration");
            }
        }

        public override bool RunTest()
        {
            // Marks in the framework that this receiver test is running, and sets up preset hints
            // before any equipment work.
            FWAppObj.SetVar("RunningRXLEQ", "Yes");
            InitializePresetHint();
            bool testAborted = false;
            // The margin-search flag comes only from the test tag. It changes how SetBertParam and
            // ApplyParameter handle data output and Sj frequency.
            if (FWAppObj.GetCurrentTestTag().Contains("SjMarginSearchTest"))
            {
                IsMarginTest = true;
            }
            // Any of the listed power or reset options turns on UsePowerSwitch. For the
            // controller-based reset option, the cchk command is first sent to the PCIeController
            // equipment.
            if (FWAppObj.GetProperty("UsePowerSwitch") == "True" || FWAppObj.GetProperty("AutoDUTReset").Contains("BRIVATRA PCIE P1") || FWAppObj.GetProperty("AutoDUTReset") == "IP Power Switch" || FWAppObj.GetProperty("AutoDUTReset") == "BRIVATRA PCIE P1"
                || IsMP1900InternalPowerCycleUsed || FWAppObj.GetProperty("AutoDUTReset") == ("Custom Executable"))
            {
                if (FWAppObj.GetProperty("AutoDUTReset").Contains("BRIVATRA PCIE P1"))
                {
                    TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("cchk");
                }
                UsePowerSwitch = true;
            }

            try
            {
                // Setting this makes ReportAdditionalItems re-apply and save the best passing
                // setup whenever at least one step passed.
                SaveSetupOnLastFail = true;

                // These two define which equipment object is selected. Change these to "BERT2" and "Scope2"to select the 
                // 2nd bert and 2nd scope.
                BertID = "BERT";
                ScopeID = "Scope";

                BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID);
                // In inverse mode the best value is the smallest passing stress, so the seed is
                // the largest number. It is seeded again before and inside each pass below.
                if (bInverseRelationShip)
                {
                    dMaxSj = 9e+36;
                }
                bool bTestFail = false;
                FWAppObj.UpdateRunStats("Running Test " + FWAppObj.GetCurrentTestName() + "\n");
                FWAppObj.UpdateRunStats("Current Permutation: " + FWAppObj.GetCurrentTestCondition() + "\n");

                // PermuteCondition holds the stressor property's value and feeds
                // GetComplianceLimits and every live plot.
                if (PropertyName != "")
                {
                    PermuteCondition = FWAppObj.GetProperty(PropertyName);
                }

                //Display the value of the stressor:
                string strTag = PropertyName + "=" + FWAppObj.GetProperty(PropertyName);
                BertID = "BERT";
                FWAppObj.SetCheckCancelPoint();

                //Debug to ensure if go pass first cal
                FWDebug.PrintLine("Long Channel Debug=" + FWAppObj.GetVar("LongChannel_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_ComplianceComplete"));
                // When the long-channel compliance variable for this data rate and Sj frequency is
                // Done, no setup runs here. Otherwise Initialization runs only if the
                // link-training tag is not yet Done.
                if (FWAppObj.GetVar("LongChannel_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_ComplianceComplete") == ("Done"))

                {
                }
                else
                {
                    string strPCIeTag = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";
                    if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                    {
                        if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                        {
                            strPCIeTag = "PCIe" + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                        }

                    }
                    if (FWAppObj.GetVar(strPCIeTag) != "Done")
                    {
                        Initialization();
                        IBertScope oBERT = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
                    }

                }
                FWAppObj.SetCheckCancelPoint();
                // In setup-only mode the configured BERT is saved as the preset
                // Final_Setting_DataRate__SjFrequency, and the test returns success without
                // measuring.
                if (FWAppObj.GetProperty("SaveBERTSetupOnly") == "True")
                {
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SavePreset("Final_Setting_" + FWAppObj.GetProperty("DataRate") + "__" + FWAppObj.GetProperty("SjFrequency"));
                    return true;
                }

                double dErrorCount = -1;

                FWAppObj.UpdateRunStats("Done configuring BERT!\n");
                FWAppObj.SetCheckCancelPoint();
                bool bBelowSjHitSW = false;



                // Compliance Checks                 
                double dComplianceLimits = GetComplianceLimits(PermuteCondition);

                int iPass = 0;
                int iFail = 0;
                List<double> lSteppingSetting = new List<double>();
                List<double> lErrorCount = new List<double>();
                // MaxStepCount caps the iterations of each pass and must parse as an integer;
                // otherwise the exception ends the test through the outermost catch.
                int iMarginIter = int.Parse(FWAppObj.GetProperty("MaxStepCount"));
                int iIterCount = 0;

                // Setting parameter(s) to their default value(s)
                double dNextPercentageBUP = 1;
                try
                {

                    int iIteration = 1;

                    // Quick scan runs two passes: first a short-duration pass starting from 100%
                    // of the calibrated value, then a long-duration pass that allows five more
                    // steps. Without it there is one pass, starting from the current
                    // dNextPercentage.
                    if (FWAppObj.GetProperty("QuickMarginSearchScan").ToUpper() == "TRUE")
                    {
                        bShortDuration = true;
                        iIteration = 2;
                        dNextPercentage = dNextPercentageBUP;
                    }

                    double iModifyMargIter = 1;
                    int iPassStore = 0;
                    int iFailStore = 0;
                    dMaxSj = -9e+36;
                    if (bInverseRelationShip)
                    {
                        dMaxSj = 9e+36;
                    }


                    // The second pass keeps dNextPercentage where the first one left it, so it
                    // resumes near the boundary found with the short measurements.
                    for (int MegaCounts = 0; MegaCounts < iIteration; MegaCounts++)
                    {
                        if (MegaCounts >= 1)
                        {
                            iMarginIter += 5;
                        }
                        dMaxSj = -9e+36;
                        if (bInverseRelationShip)
                        {
                            dMaxSj = 9e+36;
                        }

                        // Before the second pass the first pass's pass and fail counts are saved
                        // and the iteration counter restarts. With MaxStepCount 10, the long pass
                        // may then run up to 15 steps.
                        if (MegaCounts == 1)
                        {
                            if (bShortDuration)
                            {
                                iPassStore = iPass;
                                iFailStore = iFail;
                                iIterCount = 0;

                                FWAppObj.UpdateRunStats("Running BER with long duration!\n");
                            }
                            bShortDuration = false;
                        }

                        // Step lists, counts and the best value restart for each pass, so the
                        // final CSV and verdict describe only the last pass.
                        lSteppingSetting = new List<double>();
                        lErrorCount = new List<double>();
                        int iCountCDR = 0;
                        // A seed that no real read-back matches, so the first iteration never
                        // triggers the unchanged-setting stop.
                        double dSettingComparator = 9e+36;
                        iPass = 0;
                        iFail = 0;

                        bBelowSjHitSW = false;
                        while (true)
                        {
                            FWAppObj.SetCheckCancelPoint();
                            iIterCount++;
                            MarginTestIteration = iIterCount;

                            // The counter rises before this check, so MaxStepCount 10 allows ten
                            // applied steps and the eleventh check breaks.
                            if (iIterCount > iMarginIter) break;
                            // Second-pass stop rules apply from its second step on. If the first
                            // pass had only fails, this pass stops at its first fail. If the first
                            // pass had no fails, it stops as long as it has not failed yet.
                            if (MegaCounts == 1)
                            {
                                if (iIterCount > 1)
                                {
                                    if (iFailStore != 0)
                                    {
                                        //handling below
                                        if (iPassStore == 0)
                                        {
                                            if (iFail > 0)
                                            {
                                                FWAppObj.UpdateRunStats("Trial exceeds limits\n");
                                                break;
                                            }
                                        }
                                    }
                                    if (iFailStore == 0)
                                    {
                                        if (iFail == 0)
                                        {
                                            FWAppObj.UpdateRunStats("Trial exceeds limits\n");
                                            break;
                                        }
                                    }
                                }
                            }

                            // The bracket check runs at the top of the next iteration. With 5%
                            // steps from 0.1 UI calibrated, 0.100 and 0.105 pass, 0.110 fails, and
                            // the fourth check stops here. A bracket reached on the last allowed
                            // step ends by the count instead and leaves bBelowSjHitSW false.
                            if (iPass > 0 && iFail > 0)
                            {
                                FWAppObj.UpdateRunStats("Margin found!\n");
                                bBelowSjHitSW = true;
                                break;
                            }

                            FWAppObj.UpdateRunStats("Iteration " + iIterCount.ToString() + ":\n");


                            FWAppObj.UpdateRunStats("Applying Parameters\n");

                            dNextPercentageBUP = dNextPercentage;
                            ApplyParameter();

                            // Check if sj & loss does not change for double run
                            if (dCurrentSetting == dSettingComparator)
                            {
                                bBelowSjHitSW = true;
                                Thread.Sleep(4000);
                                break;
                            }
                            dSettingComparator = dCurrentSetting;


                            FWAppObj.UpdateRunStats("Current " + StressParameterDisplayName + ": " + dCurrentExpected.ToString("F4") + "\n");
                            FWAppObj.UpdateRunStats("Current Bert Setting: " + dCurrentSetting.ToString("F4") + "\n");

                            // The step size comes from MarginStepSizeChoice with % and spaces
                            // removed, so "5 %" gives 5, which moves the multiplier by 0.05 per
                            // step.
                            double dPercentage = double.Parse(FWAppObj.GetProperty("MarginStepSizeChoice").Replace("%", "").Replace(" ", ""));
                            FWAppObj.SetVar("PCIEMarginIter", iIterCount.ToString());

                            // The meaning of the error count depends on Status; statuses not
                            // listed below leave dTemp at 1.
                            LoopBackStatus Status = LoopBackStatus.Null;
                            dErrorCount = GetErrorCount(ref Status);

                            double dTemp = 1;

                            var strValueCounter = dErrorCount.ToString();
                            switch (Status)
                            {
                                case LoopBackStatus.Manual:
                                case LoopBackStatus.BERCompleted:
                                case LoopBackStatus.LinktTrainingSuccess:
                                    dTemp = double.Parse(strValueCounter);
                                    FWAppObj.UpdateRunStats("Number of errors: " + dTemp.ToString() + "\n");
                                    break;

                                // A failed link training ends the whole test as a user stop, which
                                // reaches the abort handling in the outermost catch.
                                case LoopBackStatus.LinkTrainingFail:
                                    FWAppObj.UpdateRunStats("Link Training Not successful\n");
                                    throw new AppFrameworkUserStopException("User has cancelled the test");
                                // A sync loss is recorded as one error, which fails the step
                                // whenever MaxMarginError is below 1, e.g. 0.
                                case LoopBackStatus.SyncLoss:
                                    FWAppObj.UpdateRunStats("Number of errors: " + "Sync Loss" + "\n");
                                    dTemp = 1;
                                    break;
                            }


                            try
                            {
                                // A fail moves the multiplier one step toward less stress: with a
                                // 5% step, 1.05 becomes 1.00 in normal mode, or 1.10 in inverse
                                // mode.
                                if (dTemp > (double.Parse(FWAppObj.GetProperty("MaxMarginError"))))
                                {

                                    iFail++;
                                    if (bInverseRelationShip)
                                    {
                                        dNextPercentage += 1.0 * dPercentage / 100;
                                    }
                                    else
                                    {
                                        dNextPercentage -= 1.0 * dPercentage / 100;
                                    }

                                    FWAppObj.UpdateRunStats("Current Iteration Failed!\n");

                                }
                                else
                                {
                                    iPass++;

                                    if (!bInverseRelationShip)
                                    {
                                        // A pass keeps the most stressful passing value seen and
                                        // its read-back setting, the largest normally and the
                                        // smallest in inverse mode, then moves one step further.
                                        if (dCurrentExpected > dMaxSj)
                                        {
                                            dMaxSj = dCurrentExpected;
                                            dPassingSetting = dCurrentSetting;
                                        }

                                        dNextPercentage += 1.0 * dPercentage / 100;
                                    }
                                    else
                                    {
                                        if (dCurrentExpected < dMaxSj)
                                        {
                                            dMaxSj = dCurrentExpected;
                                            dPassingSetting = dCurrentSetting;
                                        }

                                        dNextPercentage -= 1.0 * dPercentage / 100;
                                    }

                                    FWAppObj.UpdateRunStats("Current Iteration Passed!\n");
                                }

                                // The multiplier is floored at zero so repeated fails cannot ask
                                // for negative stress. From 1.0 with 5% steps, twenty fails reach
                                // 0, and further fails stay there.
                                if (dNextPercentage <= 0)
                                {
                                    dNextPercentage = 0;
                                }

                                // Each step's expected value and count are logged in order. The
                                // lists feed the live plot now and the result CSV at the end.
                                lSteppingSetting.Add(dCurrentExpected);
                                lErrorCount.Add(dTemp);

                                ComplianceLivePlot(dComplianceLimits, "Fail", lSteppingSetting, lErrorCount, PermuteCondition);

                            }
                            catch (Exception)
                            {
                                // Any failure in this block, such as a non-numeric MaxMarginError
                                // or a plot file error, prompts the user. OK carries on with the
                                // next iteration; Cancel stops the test.
                                if (FWAppObj.ShowMessage("You have exceeded 3 times trial limits.\nInput must be numeric, OK to continue to next test. Cancel to quit test", "Error", "OKCancel") == "OK")
                                {
                                }
                                else
                                {
                                    throw new AppFrameworkUserStopException("User has cancelled the test");
                                }


                            }


                        }
                    }
                }
                catch (AppFrameworkUserStopException)
                {
                    // A user stop marks the test failed and is rethrown, so no result table or
                    // verdict is written.
                    bTestFail = true;
                    throw;
                }

                #region FinalResultTable

                // The default verdict; only the branches below raise it to PASS.
                string strPassStatus = "FAIL";
                // The spec line is written first, with four decimals and the stress unit.
                ReportModuleObj.ResultReport.WriteText(StressParameterDisplayName + " Specs", GetComplianceLimits(PermuteCondition).ToString("F4") + " " + StressParamUnit);
                // With both outcomes seen, the verdict is the best passing level against the spec.
                // If no step passed, dMaxSj keeps its -9e36 or +9e36 seed. In inverse mode that
                // seed would meet the >= comparison, so a PASS also requires a passing step.
                if (iPass > 0 && iFail > 0)
                {
                    // In a bracketed search the verdict is PASS when the best passing value
                    // reaches the limit, e.g. 0.105 against 0.1.
                    if (dMaxSj >= dComplianceLimits)
                    {
                        strPassStatus = "PASS";
                        FWAppObj.UpdateRunStats("Margin is within limits.\n");
                        FWAppObj.UpdateRunStats("Last Passing " + StressParameterDisplayName + ": " + dMaxSj.ToString("F4") + "\n");

                        ReportModuleObj.ResultReport.WriteResult("True");
                    }
                    else
                    {
                        strPassStatus = "FAIL";
                        FWAppObj.UpdateRunStats("Margin is below limits.\n");
                        FWAppObj.UpdateRunStats("Last Passing " + StressParameterDisplayName + ": " + dMaxSj.ToString("F4") + "\n");
                        ReportModuleObj.ResultReport.WriteResult("False");
                    }
                }
                else
                {
                    // Without a bracket, all steps passed or all failed. PASS needs at least one
                    // pass at or above the limit; bBelowSjHitSW, set when the setting stopped
                    // changing, only changes the message. An all-fail search ends as Margin not
                    // Found.
                    if (iPass > 0 && dMaxSj >= dComplianceLimits)
                    {
                        strPassStatus = "PASS";
                        if (bBelowSjHitSW)
                        {
                            FWAppObj.UpdateRunStats("Margin is within limits and BERT has hit the limits.\n");

                        }
                        FWAppObj.UpdateRunStats("Last Passing Sj: " + dMaxSj.ToString() + "\n");
                        ReportModuleObj.ResultReport.WriteResult("True");
                    }
                    else
                    {
                        strPassStatus = "FAIL";
                        FWAppObj.UpdateRunStats("Margin not Found!\n");

                        ReportModuleObj.ResultReport.WriteResult("False");
                    }

                }

                // This flag decides what ReportAdditionalItems reports and whether it saves a
                // passing preset.
                if (iPass > 0)
                {
                    AtleastOnePassingPoint = true;
                }
                else
                {
                    AtleastOnePassingPoint = false;
                }

                // Extra report lines are best effort: exceptions here are discarded, and the
                // verdict already written stands.
                try
                {
                    ReportModuleObj.ResultReport.WriteText("Max Error Allowed", FWAppObj.GetProperty("MaxMarginError").ToString());
                }
                catch (System.Exception)
                {

                }

                try
                {
                    ReportModuleObj.ResultReport.WriteText("PPG Preset", FWAppObj.GetProperty("PPGStartPreset"));
                    ReportModuleObj.ResultReport.WriteText("DUT Initial Preset", FWAppObj.GetProperty("DUTInitialPreset"));
                    ReportModuleObj.ResultReport.WriteText("Use Preset", FinalPPGUsePreset);
                    // In preset mode the final preset is reported alone; otherwise the individual
                    // cursor values are added.
                    if (FinalPPGUsePreset.Trim().ToUpper() == "PRESET")
                    {
                        ReportModuleObj.ResultReport.WriteText("PPG Final Preset", FinalPPGPreset);
                    }
                    else
                    {
                        ReportModuleObj.ResultReport.WriteText("PPG Final Preset", FinalPPGPreset);
                        ReportModuleObj.ResultReport.WriteText("PPG Final Pre-Cursor", FinalPPGPRECursor);
                        ReportModuleObj.ResultReport.WriteText("PPG Final Cursor", FinalPPGCURSor);
                        ReportModuleObj.ResultReport.WriteText("PPG Final Post-Cursor", FinalPPGPOSTcursor);
                    }
                    ReportModuleObj.ResultReport.WriteText("Measurement Time", FWAppObj.GetProperty("MarginTestMeasurementTime") + "s");
                    ReportModuleObj.ResultReport.WriteText("Step Size", FWAppObj.GetProperty("MarginStepSizeChoice") + "%");
                }
                catch (System.Exception)
                {

                }

                // The final CSV uses the same layout as the live plot, but with the real verdict
                // and the configured stress unit instead of UI.
                string strPlot = "Compliance Limits, " + GetComplianceLimits(PermuteCondition).ToString() + "\n\r";
                strPlot = strPlot + "Results, " + strPassStatus + "\n\r";
                strPlot += "Steps, ";

                for (int i = 0; i < lSteppingSetting.Count; i++)
                {
                    strPlot = strPlot + lSteppingSetting[i].ToString() + "|";
                }

                strPlot = strPlot + ", " + StressParamUnit + "\n\r";
                var iCountPass = dCurrentSetting;
                if (lSteppingSetting.Count == 1)
                {
                    iCountPass = lSteppingSetting[0];
                }
                for (int iIndex = 0; iIndex < lErrorCount.Count; iIndex++)
                {
                    string strPass = "";
                    // The same pass rule as the live plot: a count from 0 to MaxMarginError
                    // inclusive.
                    if (lErrorCount[iIndex] >= 0 && lErrorCount[iIndex] <= double.Parse(FWAppObj.GetProperty("MaxMarginError")))
                    {
                        strPass = "TRUE, " + lErrorCount[iIndex].ToString();
                    }
                    else
                    {
                        strPass = "FALSE, " + lErrorCount[iIndex].ToString();
                    }
                    if (iPass > 0 && iFail > 0)
                    {
                        if (iIndex > 0)
                        {
                            if (lErrorCount[iIndex] <= double.Parse(FWAppObj.GetProperty("MaxMarginError")) && lErrorCount[iIndex - 1] > double.Parse(FWAppObj.GetProperty("MaxMarginError")))
                            {
                                if (lErrorCount[iIndex] >= 0)
                                {
                                    iCountPass = lSteppingSetting[iIndex];
                                }
                            }
                            if (lErrorCount[iIndex - 1] <= double.Parse(FWAppObj.GetProperty("MaxMarginError")) && lErrorCount[iIndex] > double.Parse(FWAppObj.GetProperty("MaxMarginError")))
                            {
                                if (lErrorCount[iIndex] >= 0)
                                {
                                    iCountPass = lSteppingSetting[iIndex];
                                }
                            }
                        }
                    }
                    strPlot = strPlot + "Step" + (iIndex + 1).ToString() + "," + strPass + "\n\r";
                }

                // The condition tag is part of the CSV file name, the plot key and the report
                // entry.
                string strPathTag = GetResultCondition();

                if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + @"\Report\Result\Table\" + FWAppObj.GetCurrentTestTag()))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + @"\Report\Result\Table\" + FWAppObj.GetCurrentTestTag());
                }
                // The path is AppData\Report\Result\Table\<tag>\<tag>_<condition>.csv, and
                // StreamWriter replaces any existing file of that name.
                string path = FWAppObj.GetAppAppDataPath() + @"\Report\Result\Table\" + FWAppObj.GetCurrentTestTag() + "\\" + FWAppObj.GetCurrentTestTag() + "_" + strPathTag + ".csv";
                StreamWriter newTask = new StreamWriter(path);


                newTask.WriteLine(strPlot);
                newTask.Close();
                newTask.Dispose();


                // The final plot uses the same renderer as the live plot, keyed by the condition
                // tag instead of PermuteCondition.
                oSinkTestReport = new PCIECEM6RxTestPlugin.Report.PCIECEM6RxTestPlugin();
                oSinkTestReport.ComplianceLivePlot(FWAppObj.GetCurrentTestTag(), true, strPathTag);

                // The report records the CSV path relative to the Report folder.
                ReportModuleObj.ResultReport.WriteData("Result Table", @"\Result\Table\" + FWAppObj.GetCurrentTestTag() + "\\" + FWAppObj.GetCurrentTestTag() + "_" + strPathTag + ".csv");

                // This call must follow the AtleastOnePassingPoint assignment above, because that
                // flag selects what it reports and whether it saves a preset.
                ReportAdditionalItems();
                #endregion

                return true;
            }
            catch (AppFrameworkUserStopException err)
            {
                // An aborted run stops the link training sequence and disconnects here, unless
                // DefaultLinkTrainingSequencer is No. testAborted keeps the finally block from
                // repeating the teardown.
                testAborted = true;
                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                    {

                    }
                    else
                    {
                        IGenericIO oAnritsuEquipment = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
                        TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());
                        oAnritsuEquipment.WriteCmd(":LTRaining:SEQuence:STOP");
                        Thread.Sleep(1500);
                        oAnritsuEquipment.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                        // Waits after the disconnect combine fixed parts and parts divided by
                        // SleepDivider; e.g. 12000 ms becomes 6000 ms with a divider of 2.
                        Thread.Sleep(12000 / SleepDivider);
                        oAnritsuEquipment.Query(":SYSTEM:ERR?");
                        Thread.Sleep(1500 / SleepDivider);
                        Thread.Sleep(500);
                    }
                }
                throw err;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // In the shared per-data-rate mode the link stays up and
                // PCIe_DataRate_LinkTraining is marked Done, even after an abort, so later tests
                // at that data rate skip initial training. In every other mode a run that was not
                // aborted tears the sequence down here.
                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes" && FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                    {
                        string strPCIeTag = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";
                        strPCIeTag = "PCIe" + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                        FWAppObj.SetVar(strPCIeTag, "Done");
                        FWDebug.PrintLine("Set Var " + strPCIeTag);
                    }
                    else
                    {
                        if (!testAborted)
                        {
                            if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                            {

                            }
                            else
                            {
                                IGenericIO oAnritsuEquipment = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
                                TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());
                                oAnritsuEquipment.WriteCmd(":LTRaining:SEQuence:STOP");
                                Thread.Sleep(1500);
                                oAnritsuEquipment.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                                Thread.Sleep(12000 / SleepDivider);
                                oAnritsuEquipment.Query(":SYSTEM:ERR?");
                                Thread.Sleep(1500 / SleepDivider);
                                Thread.Sleep(500);
                            }
                        }
                    }
                }

            }
        }
        public virtual void ReportAdditionalItems()
        {
            // This is the same link-training tag rule as in SetBertParam, needed to know whether
            // adjust mode applies below.
            string strPCIeTag = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";
            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                {
                    strPCIeTag = "PCIe" + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                }

            }
            // With a pass, the best passing setting and value are reported. Otherwise the last
            // applied setting and expected value are reported, which after an all-fail search are
            // the last failing ones.
            if (AtleastOnePassingPoint)
            {
                ReportModuleObj.ResultReport.WriteMeasValue("Last Passing Setting", dPassingSetting, StressSettingUnit, 0.0001);
                ReportModuleObj.ResultReport.WriteMeasValue("Last Passing " + StressParameterDisplayName, dMaxSj, StressParamUnit, 0.001);
            }
            else
            {
                ReportModuleObj.ResultReport.WriteMeasValue("Last Failing Setting", dCurrentSetting, StressSettingUnit, 0.0001);
                ReportModuleObj.ResultReport.WriteMeasValue("Last Failing " + StressParameterDisplayName, dCurrentExpected, StressParamUnit, 0.001);
            }


            if (SaveSetupOnLastFail && AtleastOnePassingPoint)
            {
                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                    {
                        // When the link is marked trained, adjust mode is switched on before the
                        // best setting is re-applied, as ApplyParameter does before its own
                        // changes.
                        if (FWAppObj.GetVar(strPCIeTag) == "Done")
                        {
                            IGenericIO oAnritsuEquipment = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
                            TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());
                            oAnritsuEquipment.WriteCmd(":SYSTem:EQUipment:ADJust 1");
                            Thread.Sleep(1000);
                            Thread.Sleep(2500 / SleepDivider);
                        }

                    }
                }
                // Re-applying the best passing setting leaves the instrument at that point, which
                // the preset below captures.
                SetBertParam(dPassingSetting);
                IBertScope oBERT = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

                string strTag = GetResultCondition();

                // The preset is named <tag>_<condition>_PassingConfig, using the same condition
                // tag as the result CSV.
                oBERT.SavePreset(FWAppObj.GetCurrentTestTag() + "_" + strTag + "_PassingConfig");

                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                    {
                        // After a 2500 ms settle, adjust mode is switched off again, matching the
                        // enable step above.
                        if (FWAppObj.GetVar(strPCIeTag) == "Done")
                        {
                            Thread.Sleep(2500);
                            IGenericIO oAnritsuEquipment = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
                            TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());
                            oAnritsuEquipment.WriteCmd(":SYSTem:EQUipment:ADJust 0");
                            Thread.Sleep(2500 / SleepDivider);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the search: fails raise the multiplier, passes lower it, and the best pass is
        /// the smallest value.
        /// </summary>
        public bool bInverseRelationShip = false;

        /// <summary>
        /// The PropertyName value read at the start of RunTest; it is passed to GetComplianceLimits
        /// and used as the live plot's condition.
        /// </summary>
        public string PermuteCondition = "";

        /// <summary>
        /// The stress value of the last applied step, the multiplier times the calibrated value; it
        /// stays 9e36 until ApplyParameter runs.
        /// </summary>
        protected double dCurrentExpected = 9e+36;

        /// <summary>
        /// The instrument setting read back after the last step; RunTest compares consecutive
        /// values to stop a pass.
        /// </summary>
        protected double dCurrentSetting = 9e+36;

        /// <summary>
        /// The multiplier on the calibrated stress: 1 means 100% and 1.05 means 105%. It never
        /// drops below 0 after a step.
        /// </summary>
        protected double dNextPercentage = 1;

        /// <summary>
        /// Names the property whose value identifies the stress condition; when empty,
        /// PermuteCondition is not updated.
        /// </summary>
        public string PropertyName = "SjFrequency";

        /// <summary>
        /// Used in run messages and report labels, together with the unit fields below.
        /// </summary>
        public string StressParameterDisplayName = "Sj";

        public string StressParamUnit = "UI";

        public string StressSettingUnit = "UI";

        /// <summary>
        /// Comma-separated property names for the result tag; when empty, the test condition string
        /// is used instead.
        /// </summary>
        public string ResultTagParam = "";

        public bool AtleastOnePassingPoint = false;

        public bool SaveSetupOnLastFail = false;

        /// <summary>
        /// Cleared by the first ApplyParameter on this instance and never set again.
        /// </summary>
        public bool bFirstRun = true;

        /// <summary>
        /// The best passing stress value. It is seeded again at each pass, while dPassingSetting
        /// changes only when a new best is found.
        /// </summary>
        public double dMaxSj = -9e+36;
        public double dPassingSetting = -9e+36;
    }
}
