/*
 * Holds test results for reporting. Each ResultsContainer keeps one test's raw value string and
 * its compliance limits, and assigning Value evaluates pass or fail against those limits at once.
 * ReportValueString formats the same value for display, scaled by the limits' precision prefix.
 * ResultList gathers containers together with the application name and grouped general info, and
 * StressTestResults keeps one ResultList per condition iteration. The list view link is kept out
 * of XML output with XmlIgnore.
 */
using System;
using System.Collections.Generic;
using AppFrameWork.TestListObj;
using AppFrameWork.DebugConsole;
using System.Windows.Forms;
using AppFrameWork.TestConditionsObj;
using System.Xml.Serialization;

namespace AppFrameWork.ReportModuleObj
{
    [Serializable]
    public class ResultItem
    {
        public String Description { get; set; }
        public ReportItemType ItemType { get; set; }
        public String Value { get; set; }
        public String Unit { get; set; }
        public String Precision { get; set; }

        /// <summary>
        /// Defaults to true, so a newly built item counts as viewable unless a caller clears it.
        /// </summary>
        public bool Viewable = true;

        public ResultItem()
        {           
        }
    }

    [Serializable]
    public class ResultsContainer
    {
        public string TestName { get; set; }
        public string TestTag { get; set; }
        public ConditionIteration Condition { get; set; }
        public bool IsConditional { get; set; }
        public ComplianceLimit Limits { get; set; }

        /// <summary>
        /// Raw result text. It is parsed differently by each limit type, so it is kept as a string
        /// rather than a number.
        /// </summary>
        private string mValue;
        public List<ResultItem> listResultItem;

        /// <summary>
        /// Only DeterminePassFail and the TestNode constructor write this from the code shown.
        /// Setting it directly skips limit evaluation.
        /// </summary>
        public ResultValue Result
        {
            set
            {
                this.mResult = value;
            }
            get
            {
                return this.mResult;
            }
        }

        /// <summary>
        /// Returns the value as text with four decimals, scaled to the precision prefix from
        /// Limits. For example, a value of "0.0025" with GetPrecision returning "m" gives "2.5000
        /// m". A non-numeric value, or a null Limits, ends in the catch and returns the raw text or
        /// "N/A".
        /// </summary>
        public string ReportValueString()
        {
          
            
            // test report value independent
            try
            {
                double.Parse(mValue);
                // Very large numbers are reported as the fixed text "9e36" instead of being
                // formatted.
                if (double.Parse(mValue) > 9.0e34)
                    return "9e36";

                List<string> orgPrecisions = new List<string> { "m", "u", "n", "p" };
                List<double> orgPrecisionsVal = new List<double> { 1.0e-3, 1.0e-6, 1.0e-9, 1.0e-12 };
                string unit = "";


                // A unit such as "mV" starts with a prefix and has two or more characters, so it
                // leaves unit empty and the value is printed unscaled.
                bool ok = true;
                for (int i = 0; i < orgPrecisions.Count; i++)
                {
                    if (Limits.Unit.StartsWith(orgPrecisions[i]) && Limits.Unit.Length >= 2)
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok)
                {
                    unit = Limits.GetPrecision();
                }
                
                if (unit == "")
                {
                    // The trailing space is kept even when there is no unit.
                    return (double.Parse(mValue)).ToString("F4") + " ";
                }

                for (int i = 0; i < orgPrecisions.Count; i++)
                {
                  
                    // Dividing by the scale converts the base value into prefixed units. For
                    // example, 3e-9 with "n" gives 3.0000 n.
                    if (unit == orgPrecisions[i])
                    {
                        return (double.Parse(mValue)/(orgPrecisionsVal[i])).ToString("F4") + " " + Limits.GetPrecision();
                    }
                }
                
            }
            catch (Exception exp)
            {
                // A true/false value fails double.Parse and lands here. It is hidden as "N/A" only
                // when the limits say not to report it.
                if (Limits != null && Limits.LimitType == LimitType.TrueFalse)
                {
                    if (Limits.ReportTrueFalse == false)
                    {
                        return "N/A";
                    }
                }

                return this.mValue;
            }
            // Reached when GetPrecision returns text that is not one of the four prefixes, so the
            // value is reported as empty.
            return "";            
        }
        private ResultValue mResult = ResultValue.Untested;
        public bool IsInfoOnly = false;


        /// <summary>
        /// The setter evaluates pass or fail on every assignment, so Result always reflects the
        /// latest value. For that to work, Limits and IsInfoOnly must already be set before Value
        /// is assigned.
        /// </summary>
        public string Value
        {
            set
            {
                this.mValue = value;

                //added to autpmatically determine pass or fail in case someone forgets to call resultwrite explicitly
                DeterminePassFail();
                
            }
            get
            {
                return this.mValue;
            }
        }

        /// <summary>
        /// Resets Result to Untested first, so any early return or parse failure leaves Result as
        /// Untested rather than keeping a stale Pass or Fail. Limit types not handled in the switch
        /// also leave it Untested.
        /// </summary>
        public ResultValue DeterminePassFail()
        {
            Result = ResultValue.Untested;
            if (string.IsNullOrEmpty(mValue) == true)
            {
                return ResultValue.Untested;
            }

            if (Limits == null)
            {
                return Result;
            }

            if (IsInfoOnly)
            {
                // Info-only results are InfoOnly for any text except the exact string "False",
                // including numbers.
                if (mValue != "False")
                {
                    Result = ResultValue.InfoOnly;
                }
                else
                {
                    Result = ResultValue.Untested;
                }
                return Result;
            }

            try
            {
                switch (Limits.LimitType)
                {
                    case LimitType.Equal:
                        // Equal compares integers, so a value such as "3.0" or a decimal limit
                        // throws and the result becomes Untested.
                        int i = int.Parse(mValue);
                        if (i == int.Parse(this.Limits.EqualLimit))
                        {
                            Result = ResultValue.Pass;

                        }
                        else
                        {
                            Result = ResultValue.Fail;
                        }
                        break;
                    case LimitType.GreaterThan:
                        double d = double.Parse(mValue);
                        if (d > double.Parse(this.Limits.LowerLimit))
                        {
                            Result = ResultValue.Pass;

                        }
                        else
                        {
                            Result = ResultValue.Fail;
                        }
                        break;
                    case LimitType.GreaterThanEqual:
                        double d1 = double.Parse(mValue);
                        if (d1 >= double.Parse(this.Limits.LowerLimit))
                        {
                            Result = ResultValue.Pass;

                        }
                        else
                        {
                            Result = ResultValue.Fail;
                        }
                        break;
                    case LimitType.LessThan:
                        double d2 = double.Parse(mValue);
                        if (d2 < double.Parse(this.Limits.UpperLimit))
                        {
                            Result = ResultValue.Pass;

                        }
                        else
                        {
                            Result = ResultValue.Fail;
                        }
                        break;
                    case LimitType.LessThanEqual:
                        double d3 = double.Parse(mValue);
                        if (d3 <= double.Parse(this.Limits.UpperLimit))
                        {
                            Result = ResultValue.Pass;

                        }
                        else
                        {
                            Result = ResultValue.Fail;
                        }
                        break;
                    // Range excludes both bounds while RangeEqual includes them. For example, with
                    // value 5, lower 5 and upper 10, Range fails and RangeEqual passes.
                    case LimitType.Range:
                        double d4 = double.Parse(mValue);
                        if (d4 > double.Parse(this.Limits.LowerLimit) && d4 < double.Parse(this.Limits.UpperLimit))
                        {
                            Result = ResultValue.Pass;

                        }
                        else
                        {
                            Result = ResultValue.Fail;
                        }
                        break;
                    case LimitType.RangeEqual:
                        double d5 = double.Parse(mValue);
                        if (d5 >= double.Parse(this.Limits.LowerLimit) && d5 <= double.Parse(this.Limits.UpperLimit))
                        {
                            Result = ResultValue.Pass;

                        }
                        else
                        {
                            Result = ResultValue.Fail;
                        }
                        break;
                    case LimitType.TrueFalse:
                        // bool.Parse accepts "True" or "False" in any letter case. Other text
                        // throws and the result becomes Untested.
                        bool b = bool.Parse(mValue);
                        if (IsInfoOnly)
                        {
                            if (b == true)
                            {
                                Result = ResultValue.InfoOnly;
                            }
                            else
                            {
                                Result = ResultValue.Untested;
                            }
                        }
                        else
                        {
                            if (b == true)
                            {
                                Result = ResultValue.Pass;

                            }
                            else
                            {
                                Result = ResultValue.Fail;
                            }
                        }
                        break;
                }

                return Result;
            }
            catch (Exception exp)
            {
                // The exception is only logged while a test is running. Otherwise it is silently
                // turned into Untested.
                if (FWAppObj.IsTestRunning())
                {
                    FWDebug.PrintLine("Error: Writing result/value to " + this.TestName + ".\nIt is very likely that some test item is dependant on other tests which have not be completed.\nException:"+exp.Message);
                }
                
                return ResultValue.Untested;
            }
        }

        /// <summary>
        /// A UI object linked to this result. It is left out of XML output so the result can be
        /// serialized without it.
        /// </summary>
        [XmlIgnore]
        public ListViewItem ListViewControlItem = null;

        /// <summary>
        /// Parameterless constructor used for deserialization. It leaves Limits null, so
        /// DeterminePassFail returns Untested until Limits are assigned.
        /// </summary>
        public ResultsContainer()
        {
        }

        /// <summary>
        /// Copies limits and identity from the test node. Value is not set here, so the result
        /// starts as Untested until a value arrives.
        /// </summary>
        public ResultsContainer(TestNode oNode)
        {
            this.Limits = oNode.ComplianceLimit;
            this.TestName = oNode.TestNodeName;
            this.TestTag = oNode.Tag;
            this.Result = ResultValue.Untested;
            this.IsConditional = oNode.IsConditional;
        }

        public void GetLimitsFromTestNode()
        {
        }

    }
    [Serializable]
    public class AppInfo
    {
        public string AppName = "";
    }

    /// <summary>
    /// Root of a saved report. The constructor does not create listResults, so it stays null until
    /// assigned. ApplicationInfo and GeneralItems, by contrast, always start as empty objects.
    /// </summary>
    [Serializable]
    public class ResultList
    {
        public List<ResultsContainer> listResults;
        public AppInfo ApplicationInfo = new AppInfo();
        public GeneralInfoGroups GeneralItems = new GeneralInfoGroups();
        /// <summary>
        /// Starts false on each new list.
        /// </summary>
        public bool Sorted = false;
        public ResultList() 
        {        
        }
    }

    [Serializable]
    public class GeneralItem
    {
        public string Name;
        public string Description;

    }

    [Serializable]
    public class GeneralInfo
    {
        public string GroupName;
        public List<GeneralItem> ListGeneralItem;

    }

    /// <summary>
    /// Wraps the group list in its own object so it nests as a single element in the report. The
    /// list itself starts null.
    /// </summary>
    [Serializable]
    public class GeneralInfoGroups
    {
        public List<GeneralInfo> ListGeneralGroup;

    }

    [Serializable]
    public class StressTestResults
    {
        public List<StressTestResult> listStressTestsResult;
        /// <summary>
        /// Creates the list up front, so results can be added without a null check.
        /// </summary>
        public StressTestResults()
        {
            listStressTestsResult = new List<StressTestResult>();
        }
    }

    /// <summary>
    /// Pairs one full result list with the condition iteration it was measured under.
    /// </summary>
    public class StressTestResult
    {
        public ResultList TestResult;
        public ConditionIteration PVTCondition;
               
    }

}
