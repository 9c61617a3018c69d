/*
 * Searches for the margin of one stress parameter by changing a percentage in MarginStep steps,
 * applying it through ApplyParameter and measuring errors at each step until both a pass and a
 * fail are seen, the step budget runs out, or the applied setting stops changing. The best passing
 * stress value (dMaxSj) is compared against the limit. The verdict goes to the report, and the
 * steps and their error counts are written to a per-condition CSV table. ReportAdditionalItems
 * then reports the last passing setting and can save a BERT preset. bInverseRelationShip reverses
 * the search direction and makes the smallest passing value the best one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork.TestImplementation;
using AppFrameWork;
using System.IO;

namespace IxraTra.TestImplementation
{
    public class StandardMarginTest : StandardComplianceTest
    {
        /// <summary>
        /// A margin test runs as a compliance step (RunComplianceStep below).
        /// </summary>
        public StandardMarginTest()
        {
            IsComplianceStep = true;
        }

        /// <summary>
        /// When true, a pass lowers dNextPercentage, a fail raises it, and the smallest passing
        /// value becomes dMaxSj.
        /// </summary>
        public bool bInverseRelationShip = false;

        /// <summary>
        /// Builds the key used in the CSV file name and preset names. With empty ResultTagParam,
        /// the current condition "A,B,Any" becomes "A__B__Any" and then "A__B". Otherwise each
        /// comma-separated name is evaluated as "{name}" and the results are joined by "__", e.g.
        /// "DataRate, TestPoint" gives Evaluate("{DataRate}") + "__" + Evaluate("{TestPoint}").
        /// </summary>
        public virtual string GetResultCondition()
        {
            if (ResultTagParam == "")
                return FWAppObj.GetCurrentTestCondition().Replace(",", "__").Replace("__Any", "");
            else
            {
                string[] sitems = ResultTagParam.Split(new char[] { ',' });
                string strReturn = "";
                if (sitems != null)
                {
                    for (int i = 0; i < sitems.Length; i++)
                    {
                        strReturn += FWAppObj.Evaluate("{"+sitems[i].Trim()+"}");
                        if (i != sitems.Length - 1)
                            strReturn += "__";
                    }
                }

                return strReturn;
            }
        }

        public string PermuteCondition = "";
        /// <summary>
        /// Stress value and BERT setting of the current step, both read right after ApplyParameter.
        /// </summary>
        protected double dCurrentExpected = 9e36;
        protected double dCurrentSetting = 9e36;
        /// <summary>
        /// Scale for the next ApplyParameter; each step moves it by MarginStep/100, so with
        /// MarginStep 10 a normal-mode pass takes 1.0 to 1.1 and a fail takes it to 0.9.
        /// </summary>
        protected double dNextPercentage = 1.0;
        public string PropertyName = "SjFrequency";
        public string StressParameterDisplayName = "Sj";
        public string StressParamUnit = "mUI";
        public string StressSettingUnit = "UI";
        public string ResultTagParam = "";
        public bool SaveSetupOnLastFail = false;
        /// <summary>
        /// iStep is not reset between the short and long passes, so both passes share this budget.
        /// </summary>
        public int MaxStepCount = 10;
        public double MarginStep = 10.0;
        /// <summary>
        /// -9e36 lets any passing value replace it in normal mode; inverse mode resets it to 9e36
        /// at the start of RunComplianceStep.
        /// </summary>
        public double dMaxSj = -9e36;
        public double dPassingSetting = -9e36;


        /// <summary>
        /// Limit used for the report text; the base returns 0.
        /// </summary>
        public virtual double GetComplianceLimits(string strPropertyName)
        {
            return 0;
        }

        public override bool  RunComplianceStep()
        {
            if (bInverseRelationShip)
                dMaxSj = 9e36;

            bool bUserStop = false;
            FWAppObj.UpdateRunStats("Running Test " + FWAppObj.GetCurrentTestName() + "\n");
            FWAppObj.UpdateRunStats("Current Permutation: " + FWAppObj.GetCurrentTestCondition() + "\n");

            // Current value of the swept property; used as the key for GetComplianceLimits.
            if (PropertyName != "")
                PermuteCondition = FWAppObj.GetProperty(PropertyName);


            string strTestCondition = PropertyName + "=" + FWAppObj.GetProperty(PropertyName);

            BertID = "BERT";
            BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            FWAppObj.SetCheckCancelPoint();

            Initialization();

            FWAppObj.SetCheckCancelPoint();

            // In setup-only mode, saves a preset named from DataRate, TestPoint and SjFrequency
            // and returns without measuring.
            if (FWAppObj.GetProperty("SaveBERTSetupOnly") == "True")
            {
                IBertScope bert1 = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
                bert1.SavePreset("Final_Setting_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("TestPoint") + "_" + FWAppObj.GetProperty("SjFrequency"));
                return true;
            }

            long errorCount = -1;
            FWAppObj.UpdateRunStats("Done configuring BERT!\n");
            FWAppObj.SetCheckCancelPoint();

            IBertScope bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            ((TestEquipmentObj.Equipment)bert).Wait();

            bool bMaxReached = false;

            double dMinSjSpec = GetComplianceLimits(PermuteCondition);
            int successCount = 0;
            int failCount = 0;
            List<double> ds = new List<double>();
            List<int> errors = new List<int>();
            int iMaxStepCount = MaxStepCount;
            int iStep = 0;
            double percentage = 1;

            try
            {
                // In short-duration mode the search runs twice: first short, then long after
                // bShortDuration is cleared. The second pass starts from whatever dNextPercentage
                // the first one left. Counters and lists are reset per pass, so the report
                // reflects only the last pass.
                int looppoints = 1;
                if (this.bShortDuration)
                {
                    looppoints = 2;
                    dNextPercentage = percentage;
                }

                double calculatePercentage = 1;

                for (int loopcount = 0; loopcount < looppoints; loopcount++)
                {
                    if (loopcount == 1)
                    {
                        this.bShortDuration = false;
                        FWAppObj.UpdateRunStats("Running BER with long duration!\n");
                    }

                    ds = new List<double>();
                    errors = new List<int>();

                    int currentIndex = 0;
                    // 9e36 keeps the first step of a pass from matching the repeated-setting
                    // check.
                    double lastSetting = 9e36;

                    successCount = 0;
                    failCount = 0;

                    bMaxReached = false;
                    while (true)
                    {
                        FWAppObj.SetCheckCancelPoint();
                        iStep++;

                        if (iStep > iMaxStepCount)
                            break;

                        if (successCount > 0 && failCount > 0)
                        {
                            bMaxReached = true;
                            break;
                        }

                        FWAppObj.UpdateRunStats("Iteration " + iStep.ToString() + ":\n");
                        FWAppObj.UpdateRunStats("Applying Parameters\n");

                        percentage = dNextPercentage;
                        ApplyParameter();
                        // The first applied stress value becomes the limit used for the pass/fail
                        // comparison, in place of the value from GetComplianceLimits.
                        if (iStep == 1 && loopcount == 0)
                        {
                            dMinSjSpec = dCurrentExpected;
                        }

                        // A repeated setting ends the pass and sets bMaxReached, which the verdict
                        // reports as hitting the BERT limit.
                        if (dCurrentSetting == lastSetting)
                        {
                            bMaxReached = true;
                            break;
                        }

                        lastSetting = dCurrentSetting;
                        FWAppObj.UpdateRunStats("Current " + StressParameterDisplayName + ": " + dCurrentExpected.ToString() + "\n");
                        FWAppObj.UpdateRunStats("Current Bert Setting: " + dCurrentSetting.ToString("F4") + "\n");
                        errorCount = GetErrorCount();
                        FWAppObj.UpdateRunStats("Error Count return: " + errorCount.ToString() + "\n");

                        string stringError = errorCount.ToString();
                        try
                        {
                            double dbError = double.Parse(stringError);

                            FWAppObj.UpdateRunStats("Number of errors: " + ((int)dbError).ToString() + "\n");

                            // Negative counts are treated as failures, as are counts above
                            // MaxComplianceError.
                            if (dbError > MaxComplianceError || dbError < 0)
                            {
                                ++failCount;

                                if (bInverseRelationShip)
                                {
                                    dNextPercentage += 1 * MarginStep / 100.0;
                                }
                                else
                                {
                                    dNextPercentage -= 1 * MarginStep / 100.0;
                                }

                                FWAppObj.UpdateRunStats("Current Iteration Failed!\n");
                            }
                            else
                            {
                                ++successCount;
                                if (!bInverseRelationShip)
                                {
                                    if ((dCurrentExpected > dMaxSj))
                                    {
                                        dMaxSj = dCurrentExpected;
                                        dPassingSetting = dCurrentSetting;
                                    }
                                    dNextPercentage += 1 * MarginStep / 100.0;
                                }
                                else
                                {
                                    if ((dCurrentExpected < dMaxSj))
                                    {
                                        dMaxSj = dCurrentExpected;
                                        dPassingSetting = dCurrentSetting;
                                    }
                                    dNextPercentage -= 1 * MarginStep / 100.0;
                                }
                                FWAppObj.UpdateRunStats("Current Iteration Passed!\n");
                            }

                            // Clamped at 0; further failures then reapply 0, so the setting may
                            // repeat and end the pass.
                            if (dNextPercentage <= 0)
                            {
                                dNextPercentage = 0;
                            }

                            ds.Add(dCurrentExpected);
                            errors.Add((int)dbError);

                        }
                        catch (Exception err)
                        {
                            // Reached when the count does not parse. OK moves on to the next
                            // iteration, and Cancel throws a user-stop exception that is turned
                            // into an AppFrameworkException below.
                            if (FWAppObj.ShowMessage("You have exceeded 3 times trial limits.\nInput must be numeric, OK to continue to next test. Cancel to quit test", "Error", "OKCancel") == "OK")
                            {
                            }
                            else
                                throw new AppFrameworkUserStopException("User has cancelled the test");
                        }

                    }
                }
            }
            catch (AppFrameworkUserStopException)
            {
                bUserStop = true;
                throw new AppFrameworkException("User has cancelled the test!");
            }

            string strPassFail = "FAIL";
            ReportModuleObj.ResultReport.WriteText(StressParameterDisplayName + " Specs", GetComplianceLimits(PermuteCondition).ToString("F4") + " " + StressParamUnit);
            // Both branches compare dMaxSj with dMinSjSpec in the direction set by
            // bInverseRelationShip; they differ only in the messages, depending on whether a pass
            // and a fail were both seen.
            if (successCount > 0 && failCount > 0)
            {
                if (bInverseRelationShip ? dMaxSj <= dMinSjSpec : dMaxSj >= dMinSjSpec)
                {
                    strPassFail = "PASS";
                    FWAppObj.UpdateRunStats("Margin is within limits.\n");
                    FWAppObj.UpdateRunStats("Last Passing " + StressParameterDisplayName + ": " + dMaxSj.ToString() + "\n");
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    strPassFail = "FAIL";
                    FWAppObj.UpdateRunStats("Margin is below limits.\n");
                    FWAppObj.UpdateRunStats("Last Passing " + StressParameterDisplayName + ": " + dMaxSj.ToString() + "\n");
                    ReportModuleObj.ResultReport.WriteResult("False");
                }
            }
            else
            {
                if (bInverseRelationShip ? dMaxSj <= dMinSjSpec : dMaxSj >= dMinSjSpec)
                {
                    strPassFail = "PASS";
                    if (bMaxReached)
                    {
                        FWAppObj.UpdateRunStats("Margin is within limits and BERT has hit the limits.\n");
                    }
                    FWAppObj.UpdateRunStats("Last Passing Sj: " + dMaxSj.ToString() + "\n");
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    strPassFail = "FAIL";
                    FWAppObj.UpdateRunStats("Margin not Found!\n");
                    ReportModuleObj.ResultReport.WriteResult("False");
                }
            }

            ReportModuleObj.ResultReport.WriteText("Max Error Allowed", MaxComplianceError.ToString());

            // Builds the CSV body: the limit, the verdict, the pipe-separated step values with the
            // unit, e.g. "Steps, 100|110|, mUI", then one row per step. Lines end with "\n\r".
            string strResultOut = "Compliance Limits, " + GetComplianceLimits(PermuteCondition).ToString() + "\n\r";
            FWAppObj.UpdateRunStats("Compliance Limits: " + GetComplianceLimits(PermuteCondition).ToString() + "\n");
            strResultOut += "Results, " + strPassFail + "\n\r";
            strResultOut += "Steps, ";

            for (int i = 0; i < ds.Count; i++)
            {
                strResultOut += ds[i].ToString() + "|";
            }
            strResultOut += ", " + StressParamUnit + "\n\r";

            double returnSetting = dCurrentSetting;
            if (ds.Count == 1)
                returnSetting = ds[0];

            for (int i = 0; i < errors.Count; i++)
            {
                string strPassError = "";
                // A step row is TRUE when its count lies in 0..MaxComplianceError, matching the
                // pass rule used during the search.
                if (errors[i] >= 0 && errors[i] <= MaxComplianceError)
                    strPassError = "TRUE, " + errors[i].ToString();
                else
                    strPassError = "FALSE, " + errors[i].ToString();

                if (successCount > 0 && failCount > 0)
                {
                    if (i > 0)
                    {
                        if (errors[i] <= MaxComplianceError && errors[i - 1] > MaxComplianceError)
                        {
                            if (errors[i] >= 0)
                                returnSetting = ds[i];
                        }
                        if (errors[i - 1] <= MaxComplianceError && errors[i] > MaxComplianceError)
                        {
                            if (errors[i] >= 0)
                                returnSetting = ds[i];
                        }
                    }
                }

                strResultOut += "Step" + (i + 1).ToString() + "," + strPassError + "\n\r";
            }

            // Writes to AppData\Report\Result\Table\<tag>\<tag>_<key>.csv, creating the folder if
            // missing; the StreamWriter replaces any existing file. The report stores the path
            // relative to the Report folder.
            string strPermuteKey = GetResultCondition();
            if (Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Report\\Result\\Table\\" + FWAppObj.GetCurrentTestTag()) == false)
            {
                Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Report\\Result\\Table\\" + FWAppObj.GetCurrentTestTag());
            }

            string strFileName = FWAppObj.GetAppAppDataPath() + "\\Report\\Result\\Table\\" + FWAppObj.GetCurrentTestTag() + "\\" + FWAppObj.GetCurrentTestTag() + "_" + strPermuteKey + ".csv";
            StreamWriter tw = new StreamWriter(strFileName);

            tw.WriteLine(strResultOut);
            tw.Close();
            tw.Dispose();

            ReportModuleObj.ResultReport.WriteData("Result Table", "\\Result\\Table\\" + FWAppObj.GetCurrentTestTag() + "\\" + FWAppObj.GetCurrentTestTag() + "_" + strPermuteKey + ".csv");

            ReportAdditionalItems();

            return true;
        }

        /// <summary>
        /// Reports the last passing setting and value at fixed resolutions. With
        /// SaveSetupOnLastFail, reapplies dPassingSetting through SetBertParam and saves it as
        /// preset "&lt;tag&gt;_&lt;condition&gt;_PassingConfig".
        /// </summary>
        public virtual void ReportAdditionalItems()
        {
            ReportModuleObj.ResultReport.WriteMeasValue("Last Passing Setting", dPassingSetting, StressSettingUnit, 0.0001);
            ReportModuleObj.ResultReport.WriteMeasValue("Last Passing " + StressParameterDisplayName, dMaxSj, StressParamUnit, 0.001);

            if (this.SaveSetupOnLastFail)
            {
                this.SetBertParam(dPassingSetting);
                IBertScope bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
                string TestCondition = GetResultCondition();
                bert.SavePreset(FWAppObj.GetCurrentTestTag()+"_"+TestCondition+  "_PassingConfig");

            }
        }
    }
}
