/*
 * Builds margin-test report output for one compliance test. CreateAllPossibleTable turns the test
 * node's condition iterations into DictConditionTable, which maps a condition key to an X variable
 * to a Y variable cell, and seeds each cell with "-" and a target read from properties.
 * FetchResultToTable then fills those cells from CSV result files, found either by file name under
 * the report's Result\Table\<test tag> folder or through the result report's "Result Table" value.
 * DrawTable draws one tolerance chart per key and X from the filled cells. DrawSummaryTableByKey
 * re-reads matching CSV files to build margin summary tables for the PDF writer. PlotTable runs
 * the three phases in the order they depend on.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestConditionsObj;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;

namespace IxraTra.Report
{
    /// <summary>
    /// Holds one result text and its error text; both stay null until a caller sets them.
    /// </summary>
    public class Result
    {
        public string strResult = null;
        public string strError = null;

        public Result() { }
    }

    /// <summary>
    /// Two-level map from an X key to a Y key to a Result, the same shape DictConditionTable's
    /// MarginTable cells are stored in.
    /// </summary>
    public class Table
    {
        public Dictionary<string, Dictionary<string, Result>> oXYMap = new Dictionary<string, Dictionary<string, Result>>();
        public Table() { }
    }

    /// <summary>
    /// Configured through public fields before PlotTable runs; ComplianceConditionTag is split with
    /// no null check, so it must be assigned before CreateAllPossibleTable.
    /// </summary>
    public class ReportMarginTest
    {
        /// <summary>
        /// Receives every saved chart image and every summary table that matched at least one file;
        /// non-live drawing depends on it.
        /// </summary>
        private ReportModule_PDF objPdfWriter = null;
        /// <summary>
        /// Tag of the test node read from the test tree; it also names the subfolder under
        /// Result\Table, keys the result report lookups and prefixes each chart's TestTag.
        /// </summary>
        public string ComplianceTestTag = "";
        /// <summary>
        /// Parent-variable names separated by "__"; a condition's variables whose parent is listed
        /// are joined to form the target property name.
        /// </summary>
        public string ComplianceConditionTag;
        /// <summary>
        /// Prefix of the target property read for each new cell: CalTag + "_" + joined variables +
        /// "_Target".
        /// </summary>
        public string CalTag;
        /// <summary>
        /// A result CSV is picked when its full path contains this text; the text is then cut out
        /// of the file name before the name is split into condition tokens.
        /// </summary>
        public string CSVFileTag = "MarginTesting_Result";
        /// <summary>
        /// Comma-separated entries of the form tokens=label, with tokens joined by "__";
        /// GetValueMap reads it to label chart points and summary rows.
        /// </summary>
        public string PlotVarXLabelMapping = "";

        /// <summary>
        /// False reads cells from files in the Result\Table folder; true reads them through the
        /// result report.
        /// </summary>
        public bool UseReportData = false;
        /// <summary>
        /// Passed to every chart; in the summary table it makes the smallest passing setting the
        /// tolerance and flips the sign of the margin.
        /// </summary>
        public bool InverseRelation = false;
        /// <summary>
        /// Any condition containing one of these variables is left out of the tables.
        /// </summary>
        public List<string> lFilterList = new List<string>();

        /// <summary>
        /// Parent variables that act as selectable filters: a condition is skipped when one of its
        /// variables under such a parent has its own property set to "False".
        /// </summary>
        public List<string> lBySelection = new List<string>();

        /// <summary>
        /// Set only in live mode, to the last chart that received data.
        /// </summary>
        private PlotChart MarginPlotChart = null;
        /// <summary>
        /// Live mode keeps conditions whose control is disabled, reads the current condition from
        /// LivePlotTempcsvPath, and keeps the chart in memory instead of saving an image.
        /// </summary>
        public bool LivePlot = false;
        /// <summary>
        /// Shared by all instances; the live measurement's step results are read from this file for
        /// the current condition.
        /// </summary>
        public static string LivePlotTempcsvPath = FWAppObj.GetAppAppDataPath() + "\\Temp\\LiveMarginPlotData.csv";
        /// <summary>
        /// Y variable being measured in live mode; its cell is read from the temporary CSV and its
        /// chart point is flagged as the current node.
        /// </summary>
        public string CurrentCondition = "";

        /// <summary>
        /// Path of the last chart image saved by DrawTable; with several charts only the last
        /// remains.
        /// </summary>
        public string PlotImage = "";
        /// <summary>
        /// The four axis limits and the two log flags are copied unchanged onto each PlotChart in
        /// DrawTable.
        /// </summary>
        public double PlotMaxX = 9e+36;
        public double PlotMinX = 9e+36;
        public double PlotMaxY = 9e+36;
        public double PlotMinY = 9e+36;
        public bool IsXLogPlot = false;
        public bool IsYLogPlot = false;
        /// <summary>
        /// Shared state of the class: CreateAllPossibleTable adds keys and empty cells, the Fetch
        /// methods give them values, and the drawing methods read them. A key is "Main" or the
        /// condition's non-axis variables joined by "__".
        /// </summary>
        public Dictionary<string, MarginTable> DictConditionTable = new Dictionary<string, MarginTable>();
        /// <summary>
        /// Chart title prefix and summary table heading; when empty, the summary heading falls back
        /// to its own default text.
        /// </summary>
        public string Title = "Bit Error";
        /// <summary>
        /// Parent variable whose variable becomes a cell's X key; TableYCondition likewise gives
        /// the Y key.
        /// </summary>
        public string TableXCondition;
        public string TableYCondition;
        /// <summary>
        /// The two titles are swapped on charts: TableYTitle labels the chart's X axis and
        /// TableXTitle its Y axis, while TableXTitle also heads the first summary column.
        /// </summary>
        public string TableYTitle;
        public string TableXTitle;

        /// <summary>
        /// Only stores the writer; no table exists until CreateAllPossibleTable runs.
        /// </summary>
        public ReportMarginTest(ReportModule_PDF oPdfWriter)
        {
            objPdfWriter = oPdfWriter;
        }

        /// <summary>
        /// Returns null until DrawTable has run in live mode with at least one cell holding
        /// results.
        /// </summary>
        public PlotChart GetPlotChart()
        {
            return MarginPlotChart;
        }
        /// <summary>
        /// Empty until a non-live DrawTable saves a chart.
        /// </summary>
        public string GetPlotImage()
        {
            return PlotImage;
        }

        /// <summary>
        /// Returns the variable's description when the ReportConditionString property is
        /// "Descriptive" and that description is non-empty; otherwise the name comes back
        /// unchanged. Lookup failures are rethrown as a new Exception carrying only the message,
        /// and DrawTable catches them and keeps the raw name.
        /// </summary>
        public string GetConditionVarDescriptiveString(string strTestVar)
        {
            string strVarToDisplay = strTestVar;
 
            if (FWAppObj.GetProperty("ReportConditionString") == "Descriptive")
            {
                try
                {
                    TestConditionsObj.TestCondition mainCondition = FWAppObj.TestConditionContainer.GetConditionParentVar(strTestVar);

                    // Stops at the first variable with a matching name, even when its description
                    // is empty.
                    for (int i = 0; i < mainCondition.lTestVars.Count; i++)
                    {
                        if (mainCondition.lTestVars[i].Variable == strTestVar)
                        {
                            if (mainCondition.lTestVars[i].Description != "")
                            {
                                strVarToDisplay = mainCondition.lTestVars[i].Description;
                            }
                            break;
                        }
                    }

                }
                catch (Exception e) { throw new Exception(e.Message); }

            }
            return strVarToDisplay;
        }
        /// <summary>
        /// Returns the label of the first mapping entry whose tokens all appear among strPlotVar's
        /// "__" tokens, else "1". For strPlotVar "Rate1__Lane0__Amp3" and mapping
        /// "Lane0__Amp3=0.5,Amp3=0.7", the first entry has 2 tokens and both match, so "0.5" is
        /// returned.
        /// </summary>
        public string GetValueMap(string strPlotVar)
        {
            string[] arrPlotMap = PlotVarXLabelMapping.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrPlotMap != null && arrPlotMap.Length > 0)
            {
                for (int i = 0; i < arrPlotMap.Length; i++)
                {
                    string[] arrMap = arrPlotMap[i].Split(new char[] { '=' });
                    string[] arrPlotArr = strPlotVar.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                    string[] arrMapArr = arrMap[0].Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                    // Counts every equal token pair, so a token repeated in strPlotVar adds more
                    // than once toward the entry's total.
                    int nMatchCount = 0;
                    for (int j = 0; j < arrPlotArr.Length; j++)
                    {
                        for (int k = 0; k < arrMapArr.Length; k++)
                        {
                            if (arrPlotArr[j] == arrMapArr[k])
                            {
                                nMatchCount++;
                            }
                        }
                    }
                    // Entries are tried in order, so an earlier, broader entry wins over a later,
                    // more specific one.
                    if (nMatchCount == arrMapArr.Length)
                    {
                        return arrMap[1].Trim();
                    }
                }
            }
            // The literal "1" doubles as the no-match signal, so an entry whose label is "1" looks
            // unmapped to every caller.
            return "1";
        }
        /// <summary>
        /// Creates one empty cell per condition iteration under a condition key, an X key and a Y
        /// key taken from its variables. With TableXCondition "Lane" and TableYCondition "Amp",
        /// variables Rate1 (parent Rate), Lane0 (parent Lane) and Amp3 (parent Amp) give key
        /// "Rate1", X "Lane0" and Y "Amp3". Existing keys and cells are reused, so repeated calls
        /// only add new cells.
        /// </summary>
        public void CreateAllPossibleTable()
        {
            // Searches from the tree's root node for the node whose Tag equals ComplianceTestTag;
            // with no such node nothing is built.
            TestListObj.TestNode node = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, ComplianceTestTag, "Tag");
            if(node== null) { return; }

            // Each ConditionIteration is one combination of test variables, and each one that
            // survives the filters yields at most one cell.
            List<ConditionIteration> conditionList = node.GetTestConditions();
            if (conditionList == null) { return; }
            foreach (ConditionIteration condition in conditionList)
            {
                bool isSkipCondition = false;
                string strConditionVars = "";
                string strTableXVar = "";
                string strTableYVar = "";
                // Split again for every condition; lists the parents whose variables make up the
                // target property name.
                string[] arrCalVar = ComplianceConditionTag.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
   
                string strCalVar = "";

                // A single-variable condition has no X variable, so its cells go under key "Main"
                // with X "Result"; the CSV matcher and the summary table treat "Result" specially.
                if (condition.lTestVars.Count == 1)
                {
                    strConditionVars = "Main";
                    if(string.IsNullOrEmpty(strTableXVar))
                    {
                        strTableXVar = "Result";
                    }
                }
                // Two-variable conditions start as "Main" as well; a variable outside both axes
                // replaces it. Conditions with three or more variables start empty and are tabled
                // only when at least one variable lies outside the axes.
                if (condition.lTestVars.Count == 2)
                {
                    strConditionVars = "Main";
                }

                // Any of the three skip tests ends the scan at once, leaving the keys incomplete;
                // the condition is then dropped after the loop.
                foreach (TestVar conditionVar in condition.lTestVars)
                {
                    if (lFilterList != null)
                    {
                        if (lFilterList.Contains(conditionVar.Variable))
                        {
                            isSkipCondition = true;
                            break;
                        }
                    }

                    // lBySelection holds parent names, while the on/off property is read under the
                    // variable's own name.
                    if (lBySelection != null)
                    {
                        if (lBySelection.Contains(conditionVar.ParentVar))
                        {
                            //find if filter is on or off
                            if (FWAppObj.GetProperty(conditionVar.Variable) == "False")
                            {
                                isSkipCondition = true;
                                break;
                            }
                        }
                    }

                    // In live mode conditions are kept even when their form control is disabled.
                    if (!LivePlot)
                    {
                        if (FWAppObj.GetFWControl(conditionVar.Variable) != null)
                        {
                            if (FWAppObj.GetFWControl(conditionVar.Variable).Enabled == false)
                            {
                                isSkipCondition = true;
                                break;
                            }
                        }
                    }

                    // Collects every variable whose parent is listed, each followed by "__", in
                    // the order the condition lists them.
                    if (arrCalVar != null)
                    {
                        for(int k=0;k<arrCalVar.Length;k++)
                        {
                            if(conditionVar.ParentVar == arrCalVar[k])
                            {
                                strCalVar = strCalVar + conditionVar.Variable + "__";
                            }
                        }
                    }

                    // Non-axis variables accumulate into the key, and "Main" is dropped on the
                    // first one so it never prefixes a real key. If two variables share an axis
                    // parent, the later one wins.
                    if (conditionVar.ParentVar != TableXCondition && conditionVar.ParentVar != TableYCondition)
                    {
                        strConditionVars = (strConditionVars == "Main" ? "" : strConditionVars) + conditionVar.Variable + "__";
                    }
                    else
                    {
                        if (conditionVar.ParentVar == TableXCondition)
                        {
                            strTableXVar = conditionVar.Variable;
                        }
                        if (conditionVar.ParentVar == TableYCondition)
                        {
                            strTableYVar = conditionVar.Variable;
                        }
                    }
                }
                if (isSkipCondition)
                {
                    continue;
                }

                // Drops the final "__": variables Rate1 and Lane0 give "Rate1__Lane0", and the
                // target property read below becomes CalTag + "_Rate1__Lane0_Target".
                if (strCalVar != "")
                {
                    strCalVar = strCalVar.Substring(0, strCalVar.Length - 2);
                }

                if (strConditionVars != "")
                {
                    // The trailing "__" is trimmed only from built keys. A variable outside the
                    // axes replaces the "Main" key of a one- or two-variable condition.
                    if (strConditionVars != "Main")
                    {
                        strConditionVars = strConditionVars.Substring(0, strConditionVars.Length - 2);
                    }

                    // Recreated if it was set to null from outside.
                    if (DictConditionTable == null)
                    {
                        DictConditionTable = new Dictionary<string, MarginTable>();
                    }
                    if (!DictConditionTable.ContainsKey(strConditionVars))
                    {
                        DictConditionTable.Add(strConditionVars, new MarginTable());
                    }
                    MarginTable conditionTable = DictConditionTable[strConditionVars];
                    if (conditionTable != null)
                    {
                        if (!conditionTable.oXYMap.ContainsKey(strTableXVar))
                        {
                            conditionTable.oXYMap.Add(strTableXVar, new Dictionary<string, MarginResult>());
                        }
                        Dictionary<string, MarginResult> dicYAxisMap = conditionTable.oXYMap[strTableXVar];
                        if (dicYAxisMap == null)
                        {
                            dicYAxisMap = new Dictionary<string, MarginResult>();
                        }
                        else
                        {
                            // A Y key already present keeps its cell. Only a new cell gets the "-"
                            // placeholder and the target from the CalTag property, and the
                            // file-based fetch leaves that target in place because it ignores
                            // Compliance Limits rows.
                            if (!dicYAxisMap.ContainsKey(strTableYVar))
                            {
                                dicYAxisMap.Add(strTableYVar, new MarginResult());
                                dicYAxisMap[strTableYVar].strResult = "-";
                                dicYAxisMap[strTableYVar].strComplianceLimit = FWAppObj.GetProperty(CalTag + "_" + strCalVar + "_Target");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picks the cell source from UseReportData; both paths fill cells that
        /// CreateAllPossibleTable already created and never add new ones.
        /// </summary>
        public void FetchResultToTable()
        {
            if (!UseReportData)
            {
                FetchResultToTableFromCSV();
            }
            else
            {
                FetchResultToTableFromFWReport();
            }
        }
        /// <summary>
        /// For each cell, builds the condition string the result report is indexed by, asks the
        /// report for the cell's "Result Table" file path, and parses that CSV into the cell. Cells
        /// with no report entry or no file keep their placeholder. Any exception for one cell is
        /// swallowed and the loop continues, so a cell can end up partly filled.
        /// </summary>
        public void FetchResultToTableFromFWReport()
        {
            if (DictConditionTable != null)
            {
                foreach (string strMainKey in DictConditionTable.Keys)
                {
                    MarginTable conditionTable = DictConditionTable[strMainKey];
                    foreach (string strX in conditionTable.oXYMap.Keys)
                    {
                        foreach (string strY in conditionTable.oXYMap[strX].Keys)
                        {
                            try
                            {
                                // Built as ConditionTag=variable pairs joined by commas: key
                                // variables first, then X unless it is "Result", then Y with no
                                // trailing comma, e.g. "RateTag=Rate1,LaneTag=Lane0,AmpTag=Amp3".
                                string strConditionExtracted = "";
                                if (strMainKey != "Main")
                                {
                                    // Each key token is looked up as a test variable, so every
                                    // token of a non-"Main" key has to be a known variable or the
                                    // cell is skipped through the catch.
                                    string[] arrConditionKeys = strMainKey.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int k = 0; k < arrConditionKeys.Length; k++)
                                    {
                                        strConditionExtracted = strConditionExtracted + FWAppObj.TestConditionContainer.GetConditionParentVar(arrConditionKeys[k]).ConditionTag + "=" + arrConditionKeys[k] + ",";
                                    }
                                }
                                if (!string.IsNullOrEmpty(strX))
                                {
                                    if (strX != "Result")
                                    {
                                        strConditionExtracted = strConditionExtracted + FWAppObj.TestConditionContainer.GetConditionParentVar(strX).ConditionTag + "=" + strX + ",";
                                    }
                                }
                                strConditionExtracted = strConditionExtracted + FWAppObj.TestConditionContainer.GetConditionParentVar(strY).ConditionTag + "=" + strY;

                                MarginResult rResult = null;
                                try
                                {
                                    // Looked up again by key; if the lookup throws, the cell is
                                    // skipped.
                                    rResult = DictConditionTable[strMainKey].oXYMap[strX][strY];
                                }
                                catch (Exception) { continue; }

                                // Default source; it is kept only for the live current condition,
                                // whose step values come from the temporary CSV and not from the
                                // report.
                                string curResult = LivePlotTempcsvPath;

                                if (LivePlot && CurrentCondition == strY)
                                {
                                }
                                else
                                {
                                    // Cells with no result container for this test tag and
                                    // condition string stay unfilled.
                                    if (ReportModuleObj.ResultReport.GetResultContainerByTagAndCondition(ComplianceTestTag, strConditionExtracted) == null)
                                    {
                                        continue;
                                    }

                                    // The "Result Table" value is the path of the cell's CSV file,
                                    // either absolute or relative to the report folder.
                                    curResult = ReportModuleObj.ResultReport.GetResultValue(ComplianceTestTag, "Result Table", strConditionExtracted);
                                }

                                // A path without ":" is taken as relative to the report folder and
                                // joined to it; doubled backslashes are collapsed before and after
                                // joining.
                                if (!curResult.Contains(":"))
                                {
                                    curResult = FWAppObj.GetAppReportPath() + "\\" + curResult.Replace("\\\\", "\\");
                                    curResult = curResult.Replace("\\\\", "\\");
                                }

                                if (curResult != null)
                                {
                                    // A missing file leaves the cell at its placeholder.
                                    if (!File.Exists(curResult))
                                    {
                                        continue;
                                    }
                                    // Rows are name,value[,third]; names are compared trimmed and
                                    // case-insensitively. The Steps row has to come before the
                                    // StepN rows, because those rows are ignored while lSettings
                                    // is null.
                                    StreamReader sr = new StreamReader(curResult);
                                    while (sr.Peek() != -1)
                                    {
                                        string strLine = sr.ReadLine();
                                        string[] arrCSVLine = strLine.Split(new char[] { ',' });

                                        if (arrCSVLine.Length >= 2)
                                        {
                                            string strName = arrCSVLine[0];
                                            string strValue = arrCSVLine[1];

                                            // Tested on its own, outside the chain below, so a
                                            // Result row is never matched as a step row.
                                            if (strName.Trim().ToUpper() == "RESULT")
                                            {
                                                rResult.strResult = strValue;
                                            }
                                            if (strName.Trim().ToUpper() == "COMPLIANCE LIMITS")
                                            {
                                                rResult.strComplianceLimit = strValue;
                                            }
                                            else if (strName.Trim().ToUpper() == "STEPS")
                                            {
                                                // Settings are the '|'-separated parts of the value
                                                // with blank parts removed, e.g. "0.1|0.2||0.3"
                                                // gives three settings; a third column sets the
                                                // unit.
                                                string[] arrSteps = strValue.Split(new char[] { '|' });
                                                if (arrSteps != null)
                                                {
                                                    rResult.lSettings = new List<string>();
                                                    for (int k = 0; k < arrSteps.Length; k++)
                                                    {
                                                        if (arrSteps[k].Trim() != "")
                                                        {
                                                            rResult.lSettings.Add(arrSteps[k]);
                                                        }
                                                    }
                                                }

                                                if (arrCSVLine.Length > 2)
                                                {
                                                    rResult.strUnit = arrCSVLine[2].Trim();
                                                }
                                            }
                                            else if (strName.Trim().ToUpper().Contains("STEP") && strName.Trim().ToUpper() != "STEPS")
                                            {
                                                // Any other name containing STEP, such as Step2,
                                                // adds one result from the value and one failure
                                                // text from the third column. The number only gates
                                                // the row: Step2 gives index 1 and is kept while 1
                                                // is below the settings count, but entries are
                                                // appended in file order rather than placed by
                                                // number.
                                                if (rResult.lSettings != null)
                                                {
                                                    int nStepNumber = int.Parse(strName.ToUpper().Trim().Replace("STEP", "")) - 1;
                                                    if (nStepNumber < rResult.lSettings.Count)
                                                    {
                                                        if (rResult.lResults == null)
                                                        {
                                                            rResult.lResults = new List<string>();
                                                            rResult.lFailures = new List<string>();
                                                        }
                                                        rResult.lResults.Add(strValue.Trim());
                                                        // StepN rows need a third column holding the failure
                                                        // text, so lResults and lFailures stay the same
                                                        // length.
                                                        rResult.lFailures.Add(arrCSVLine[2].Trim());
                                                    }
                                                }
                                            }
                                            else if (strName.Trim().ToUpper() == "UNIT")
                                            {
                                                // A Unit row overrides the unit taken from the Steps
                                                // row when it comes later in the file.
                                                rResult.strUnit = strValue;
                                            }
                                        }

                                    }
                                    sr.Close();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans ReportPath\Result\Table\&lt;ComplianceTestTag&gt;\ and parses each result file
        /// into the first cell whose key, X and Y tokens account for all tokens in the file's name.
        /// Files that match no cell are skipped, and nothing happens when the folder is missing.
        /// </summary>
        public void FetchResultToTableFromCSV()
        {
            string strResultPath = FWAppObj.GetAppReportPath()+ "\\Result\\Table\\" + ComplianceTestTag + "\\";
 
            if (!Directory.Exists(strResultPath)) { return; }
 
            // Takes only files directly in the folder; they are handled in the order
            // Directory.GetFiles returns them.
            string[] arrFilePath = Directory.GetFiles(strResultPath);
 
            if (arrFilePath == null) { return; }

            foreach (string strFilePath in arrFilePath)
            {
                bool isFileToProcess = false;
                MarginResult rResult = null;

                // The tag test runs on the whole path, so CSVFileTag appearing in a folder name
                // also qualifies every CSV in that folder.
                if (strFilePath.Contains(CSVFileTag) && strFilePath.ToUpper().EndsWith(".CSV"))
                {
                    string strNoPathFileName = Path.GetFileName(strFilePath);
                    // Strips the four-character extension, removes CSVFileTag and every "Result",
                    // and trims underscores: "MarginTesting_Result__Rate1__Lane0__Amp3.csv"
                    // becomes "Rate1__Lane0__Amp3". A variable name containing "Result" loses that
                    // text too.
                    string strFileOnly = strNoPathFileName.Substring(0, strNoPathFileName.Length - 4).Replace(CSVFileTag, "").Replace("Result", "").Trim(new char[] { '_' });
                    
                    string[] arrFilePathArr = strFileOnly.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);

                    if (DictConditionTable != null)
                    {
                        foreach (string strMainKey in DictConditionTable.Keys)
                        {
                            // Number of file tokens that are also tokens of this key; the key
                            // "Main" adds nothing unless a file token is literally Main.
                            int miniTotalMatchCount = 0;

                            string[] arrConditionKeys = strMainKey.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string strConditionKey in arrFilePathArr)
                            {
                                if (arrConditionKeys.Contains(strConditionKey))
                                {
                                    miniTotalMatchCount++;
                                }
                            }

                            if (DictConditionTable.ContainsKey(strMainKey))
                            {
                                MarginTable conditionTable = DictConditionTable[strMainKey];

                                foreach (string strX in conditionTable.oXYMap.Keys)
                                {
                                    int totalMatchCount = 0;

                                    // X must be among the file tokens, except the "Result" X of
                                    // single-variable conditions, which is accepted but adds no
                                    // count.
                                    if (arrFilePathArr.Contains(strX) || strX == "Result")
                                    {
                                        totalMatchCount += arrFilePathArr.Contains(strX) ? 1 : 0;

                                        // Accumulates across all Y keys of this X, not per Y.
                                        int innerTotalMatchCount = 0;
                                        foreach (string strY in conditionTable.oXYMap[strX].Keys)
                                        {
                                            if (arrFilePathArr.Contains(strY))
                                            {
                                                innerTotalMatchCount++;
                                                // The cell is accepted when the matches account for
                                                // every file token. For tokens Rate1, Lane0, Amp3
                                                // and key "Rate1", the key gives 1, X Lane0 gives 1
                                                // and Y Amp3 gives 1, so 3 equals 3. The first
                                                // accepted cell wins and all the loops stop.
                                                if (innerTotalMatchCount + totalMatchCount + miniTotalMatchCount == arrFilePathArr.Length)
                                                {
                                                    isFileToProcess = true;
                                                    rResult = conditionTable.oXYMap[strX][strY];
                                                    break;
                                                }
                                            }
                                        }
                                        if (isFileToProcess)
                                        { 
                                            break; 
                                        }
                                    }
                                }
                                if (isFileToProcess)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // Files that matched no cell are skipped without being opened.
                if (isFileToProcess)
                {
                    if (rResult != null)
                    {
                        // Same row format as the report path, except that Compliance Limits rows
                        // are ignored, so the cell keeps the target set by CreateAllPossibleTable.
                        StreamReader sr = new StreamReader(strFilePath);
                        while (sr.Peek() != -1)
                        {
                            string strLine = sr.ReadLine();
                            string[] arrCSVLine = strLine.Split(new char[] { ',' });

                            if (arrCSVLine.Length >= 2)
                            {
                                string strName = arrCSVLine[0];
                                string strValue = arrCSVLine[1];

                                if (strName.Trim().ToUpper() == "RESULT")
                                {
                                    rResult.strResult = strValue;
                                }
                                // This empty branch leaves the target from the CalTag property as
                                // it is and keeps Compliance Limits rows out of the checks below.
                                if (strName.Trim().ToUpper() == "COMPLIANCE LIMITS")
                                {
                                }
                                else if (strName.Trim().ToUpper() == "STEPS")
                                {
                                    string[] arrSteps = strValue.Split(new char[] { '|' });
                                    if (arrSteps != null)
                                    {
                                        rResult.lSettings = new List<string>();
                                        for (int k = 0; k < arrSteps.Length; k++)
                                        {
                                            if (arrSteps[k].Trim() != "")
                                            {
                                                rResult.lSettings.Add(arrSteps[k]);
                                            }
                                        }
                                    }

                                    // A third column on the Steps row gives the unit unless a
                                    // later Unit row replaces it.
                                    if (arrCSVLine.Length > 2)
                                    {
                                        rResult.strUnit = arrCSVLine[2].Trim();
                                    }
                                }
                                else if (strName.Trim().ToUpper().Contains("STEP") && strName.Trim().ToUpper() != "STEPS")
                                {
                                    if (rResult.lSettings != null)
                                    {
                                        int nStepNumber = int.Parse(strName.ToUpper().Trim().Replace("STEP", "")) - 1;
                                        if (nStepNumber < rResult.lSettings.Count)
                                        {
                                            if (rResult.lResults == null)
                                            {
                                                rResult.lResults = new List<string>();
                                                rResult.lFailures = new List<string>();
                                            }
                                            rResult.lResults.Add(strValue.Trim());
                                            rResult.lFailures.Add(arrCSVLine[2].Trim());
                                        }
                                    }
                                }
                                else if (strName.Trim().ToUpper() == "UNIT")
                                {
                                    rResult.strUnit = strValue;
                                }
                            }

                        }
                        sr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the phases in dependency order: cells must exist before they can be filled, and
        /// drawing reads the filled cells.
        /// </summary>
        public void PlotTable()
        {
            CreateAllPossibleTable();
            FetchResultToTable();
            DrawTable();
        }

        /// <summary>
        /// For each key, first draws its summary tables when enabled, then one chart per X key with
        /// one PlotMarginChart call for each Y cell that holds step results. Non-live charts are
        /// saved as images and sent to the PDF writer; in live mode the chart is kept instead.
        /// </summary>
        public void DrawTable()
        {
            if (DictConditionTable == null) { return; }
            if (DictConditionTable.Keys.Count == 0) { return; }

            foreach (string strMainKey in DictConditionTable.Keys)
            {
                try
                {
                    // Summary tables are drawn only when the DrawToleranceTable variable is
                    // "True"; errors are logged and the charts are still drawn.
                    if (FWAppObj.GetVar("DrawToleranceTable") == "True")
                    {
                        DrawSummaryTableByKey(strMainKey);
                    }
                }
                catch(Exception)
                {
                    FWDebug.PrintLine("Error in Drawing summary table for "+strMainKey);
                }

                // Each X key under the key gets its own chart.
                foreach (string strX in DictConditionTable[strMainKey].oXYMap.Keys)
                {
                    string strChartX = strX;
                    string strXEx = strChartX;
                    try
                    {
                        // Falls back to the raw variable name when the descriptive lookup throws.
                        strXEx = GetConditionVarDescriptiveString(strChartX);

                    }
                    catch (Exception) { }
                    // The chart tag joins the displayed X name and the key, e.g. "Lane0__Rate1",
                    // and below it is prefixed with ComplianceTestTag to form the plot's TestTag.
                    string strChartTag = strXEx + "__" + strMainKey;
                    string strChartTitle = Title + "(" + strXEx + "__" + strMainKey + ")";
                                    
                    int index = 0;

                    // A new chart is made for each X; live mode is set on it before StartNewPlot.
                    PlotChart oPlot = new PlotChart();
                    oPlot.LivePlot = LivePlot;

                    oPlot.StartNewPlot(strChartTitle);

                    bool isValidData = false;
 
                    List<string> listValues = new List<string>();
                    // Picks the label mode for this X: true when some Y has its own mapping entry
                    // before any Y whose full key key__X__Y maps, and the first full-key match
                    // ends the search. With only "Rate1__Lane0__Amp3=0.5", Amp3 alone matches 1 of
                    // 3 tokens, its full key matches, and full-key labels are used.
                    bool isValueMapUsingOnlyCondition = false;
                    foreach (string strY in DictConditionTable[strMainKey].oXYMap[strX].Keys)
                    {
                        if (GetValueMap(strY) != "1")
                        {
                            isValueMapUsingOnlyCondition = true;
                        }
                        else
                        {
                            if (GetValueMap(strMainKey + "__" + strX + "__" + strY) != "1")
                            {
                                break;
                            }
                        }
                    }

                    // One label per Y in key order, including "1" for unmapped ones; the whole
                    // list is passed with every point.
                    foreach (string strY in DictConditionTable[strMainKey].oXYMap[strX].Keys)
                    {
                        if (isValueMapUsingOnlyCondition)
                        {
                            listValues.Add(GetValueMap(strY));
                        }
                        else
                        {
                            listValues.Add(GetValueMap(strMainKey + "__" + strX + "__" + strY));
                        }
                    }

                    // Ys whose cells got no step results are skipped, so a chart whose cells all
                    // lack results is never saved.
                    foreach (string strY in DictConditionTable[strMainKey].oXYMap[strX].Keys)
                    {
                        MarginResult result = DictConditionTable[strMainKey].oXYMap[strX][strY];

                        if (result.lResults == null) { continue; }
                        if (result.lResults.Count == 0) { continue; }

                        string strXAxisHeading = TableYTitle;
                        string strYAxisHeading = TableXTitle;

                        // The same settings are applied for each Y; the TestTag is
                        // ComplianceTestTag + "_" + chart tag, e.g. "Tag_Lane0__Rate1".
                        oPlot.InverseRelation = InverseRelation;
                        oPlot.TestTag = ComplianceTestTag + "_" + strChartTag;

                        oPlot.IsYLogPlot = IsYLogPlot;
                        oPlot.PlotMinY = PlotMinY;
                        oPlot.PlotMaxY = PlotMaxY;
                        oPlot.PlotMinX = PlotMinX;
                        oPlot.PlotMaxX = PlotMaxX;
                        oPlot.IsXLogPlot = IsXLogPlot;

                        oPlot.IsCurrentNodeLivePlot = false;

                        // Marks the point of the condition being measured live; all other points
                        // are reset to false just above.
                        if (LivePlot && CurrentCondition == strY)
                        {
 
                            oPlot.IsCurrentNodeLivePlot = true;

                        }


                        // Passes this Y's own label in the same mode as listValues, together with
                        // its settings, step results, unit and target.
                        if (isValueMapUsingOnlyCondition)
                        {
                            oPlot.PlotMarginChart("Tolerance", strYAxisHeading, strXAxisHeading, listValues, GetValueMap(strY), result.lSettings, result.lResults,
                                result.strUnit, result.strComplianceLimit);

                        }
                        else
                        {
                            oPlot.PlotMarginChart("Tolerance", strYAxisHeading, strXAxisHeading, listValues, GetValueMap(strMainKey + "__" + strX + "__" + strY), result.lSettings, result.lResults,
                                result.strUnit, result.strComplianceLimit);
                        }
                        isValidData = true;
                    }
 
                    // A chart is produced only when at least one Y had results.
                    if (isValidData)
                    {
                        if (!LivePlot)
                        {
                            // PlotImage keeps only the latest saved path, so after several charts
                            // GetPlotImage returns the last one.
                            string strImagePath = oPlot.SaveImage();
                            PlotImage = strImagePath;

                            ReportImage image = new ReportImage();
                            image.ImagePath = strImagePath;

                            objPdfWriter.AddSavedImages(image);
                        }
                        else
                        {
                            // Replaced by each later chart that has data, so GetPlotChart returns
                            // the last one.
                            this.MarginPlotChart = oPlot;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one summary table per X key of strMainKey. For each Y cell that has step results,
        /// every matching CSV in the test's Result\Table folder is re-read into a fresh
        /// MarginResult, not the table cell, and adds a row with label, error, status, margin,
        /// target and tolerance.
        /// </summary>
        public void DrawSummaryTableByKey(string strMainKey)
        {
            string strResultPath = FWAppObj.GetAppReportPath() + "\\Result\\Table\\" + ComplianceTestTag + "\\";

            if (!Directory.Exists(strResultPath)) { return; }

            string[] arrFilePath = Directory.GetFiles(strResultPath);

            if (arrFilePath == null) { return; }

            if (DictConditionTable == null) { return; }

            if (DictConditionTable.Keys.Count == 0) { return; }
 
            // Throws KeyNotFoundException when strMainKey is not a key; both callers pass existing
            // keys and catch errors.
            foreach (string strX in DictConditionTable[strMainKey].oXYMap.Keys)
            {
                ReportTable tMarginTable = new ReportTable();

                //Create Summary Header
                string tableHeading = "Jitter Summary Table";
                if (!string.IsNullOrEmpty(Title))
                {
                    tableHeading = Title;
                }
                // A key containing "Main" anywhere gets no prefix in the heading; any other key is
                // written before X, e.g. "Bit Error (Rate1__Lane0)".
                if (!string.IsNullOrEmpty(strMainKey))
                {
                    string pretext = strMainKey + "__";
                    
                    if (strMainKey.Contains("Main"))
                    {
                        pretext = "";
                    }
                    tMarginTable.TableHeader = tableHeading + " (" + pretext+strX + ")";
                }
                else
                {
                    tMarginTable.TableHeader = tableHeading + " (" + strX + ")";
                }

                tMarginTable.TableHeadingRequired = true;

                
 
                // Six columns of width 16; each row built below supplies its values in this order.
                tMarginTable.AddHeader(TableXTitle, 16);
                tMarginTable.AddHeader("Errors", 16);
                tMarginTable.AddHeader("Status", 16);
                tMarginTable.AddHeader("Margin", 16);
                tMarginTable.AddHeader("Target", 16);
                tMarginTable.AddHeader("Tolerance", 16);

                bool isValidData = false;

                foreach (string strY in DictConditionTable[strMainKey].oXYMap[strX].Keys)
                {
                    MarginResult result = DictConditionTable[strMainKey].oXYMap[strX][strY];

                    // Cells without step results from the fetch phase are skipped, even though the
                    // file itself is re-read below.
                    if (result.lResults == null) { continue; }
                    if (result.lResults.Count == 0) { continue; }

                    string strKeyToFetch = strX+"_"+strY;

                    // Each matching file adds its own row, so several files that match one cell
                    // give several rows.
                    foreach (string strFilePath in arrFilePath)
                    {
                        if (strFilePath.Contains(CSVFileTag) && strFilePath.ToUpper().EndsWith(".CSV"))
                        {
                            string strNoPathFileName = Path.GetFileName(strFilePath);
                            // Same name decoding as FetchResultToTableFromCSV.
                            string strFileOnly = strNoPathFileName.Substring(0, strNoPathFileName.Length - 4).Replace(CSVFileTag, "").Replace("Result", "").Trim(new char[] { '_' });

                            string[] arrFilePathArr = strFileOnly.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);

                            // Joins the name tokens with single underscores: Rate1, Lane0 and Amp3
                            // give "Rate1_Lane0_Amp3".
                            string strFileExtractedCondition = "";

                            int countIndex = 0;
                            foreach (string str in arrFilePathArr)
                            {
                                if (countIndex > 0)
                                {
                                    strFileExtractedCondition = strFileExtractedCondition + "_" + str;
                                }
                                else
                                {
                                    strFileExtractedCondition += str;
                                }


                                countIndex++;
                            }
                            // A file belongs to this cell when removing the key tokens, X, Y and
                            // all underscores leaves nothing. "Rate1_Lane0_Amp3" minus Rate1,
                            // Lane0 and Amp3 leaves only underscores, so it matches; an extra
                            // token such as Cal2 would remain and reject it. Removal is by
                            // substring, so a name like Amp30 leaves "0" behind.
                            bool isFileValidProcess = false;

                            //check if this extracted condition is same as strMainKey
                            if (!string.IsNullOrEmpty(strMainKey))
                            {
                                if (!string.IsNullOrEmpty(strFileExtractedCondition))
                                {
                                    //split strMainKey to find key
                                    string[] arrMainKey = strMainKey.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);

                                    //now remove keys from strFileExtractedCondition
                                    string strFileExtractedConditionAfterIgnore = strFileExtractedCondition;

                                    for (int k = 0; k < arrMainKey.Length; k++)
                                    {
                                        strFileExtractedConditionAfterIgnore = strFileExtractedConditionAfterIgnore.Replace(arrMainKey[k], "");
                                        // Collapses the double underscores left where a middle
                                        // token was removed.
                                        strFileExtractedConditionAfterIgnore = strFileExtractedConditionAfterIgnore.Replace("__", "_");
                                    }

                                    if (!string.IsNullOrEmpty(strX))
                                    {
                                        strFileExtractedConditionAfterIgnore = strFileExtractedConditionAfterIgnore.Replace(strX, "");
                                    }

                                    if (!string.IsNullOrEmpty(strY))
                                    {
                                        strFileExtractedConditionAfterIgnore = strFileExtractedConditionAfterIgnore.Replace(strY, "");
                                    }

                                    // All remaining underscores are dropped, so only text from
                                    // tokens not covered by the key, X or Y can remain.
                                    strFileExtractedConditionAfterIgnore = strFileExtractedConditionAfterIgnore.Replace("_", "");
 
 
                                    if(string.IsNullOrEmpty(strFileExtractedConditionAfterIgnore))
                                    {
                                        isFileValidProcess = true;
                                    }

                                }
                            }

 
                            if (isFileValidProcess)
                            {
                                MarginResult fileResult = new MarginResult();

                                // Reads the file into a fresh result; unlike the fetch methods,
                                // both RESULT and RESULTS rows set the status here, and the
                                // Compliance Limits row sets the target.
                                StreamReader sr = new StreamReader(strFilePath);
                                string strTolerance = "";
                                while (sr.Peek() != -1)
                                {
                                    string strLine = sr.ReadLine();
                                    string[] arrCSVLine = strLine.Split(new char[] { ',' });

                                    if (arrCSVLine.Length >= 2)
                                    {
                                        string strName = arrCSVLine[0];
                                        string strValue = arrCSVLine[1];

                                        if (strName.Trim().ToUpper() == "RESULTS" || strName.Trim().ToUpper()=="RESULT")
                                        {
                                            fileResult.strResult = strValue;
                                        }
                                        if (strName.Trim().ToUpper() == "COMPLIANCE LIMITS")
                                        {
                                            fileResult.strComplianceLimit = strValue;
                                        }
                                        else if (strName.Trim().ToUpper() == "STEPS")
                                        {
                                            string[] arrSteps = strValue.Split(new char[] { '|' });
                                            if (arrSteps != null)
                                            {
                                                fileResult.lSettings = new List<string>();
                                                for (int k = 0; k < arrSteps.Length; k++)
                                                {
                                                    if (arrSteps[k].Trim() != "")
                                                    {
                                                        fileResult.lSettings.Add(arrSteps[k]);
                                                    }
                                                }
                                            }

                                            if (arrCSVLine.Length > 2)
                                            {
                                                fileResult.strUnit = arrCSVLine[2].Trim();
                                            }
                                        }
                                        else if (strName.Trim().ToUpper().Contains("STEP") && strName.Trim().ToUpper() != "STEPS")
                                        {
                                            if (fileResult.lSettings != null)
                                            {
                                                int nStepNumber = int.Parse(strName.ToUpper().Trim().Replace("STEP", "")) - 1;
                                                if (nStepNumber < fileResult.lSettings.Count)
                                                {
                                                    if (fileResult.lResults == null)
                                                    {
                                                        fileResult.lResults = new List<string>();
                                                        fileResult.lFailures = new List<string>();
                                                    }
                                                    fileResult.lResults.Add(strValue.Trim());
                                                    fileResult.lFailures.Add(arrCSVLine[2].Trim());
                                                }
                                            }
                                        }
                                        else if (strName.Trim().ToUpper() == "UNIT")
                                        {
                                            fileResult.strUnit = strValue;
                                        }
                                    }

                                }
                                sr.Close();

                                List<string> tRowList = new List<string>();

                                // Row label: the Y's own mapping if it has one, else the mapping
                                // of the full key key__X__Y, which is "1" when unmapped.
                                if (GetValueMap(strY) != "1")
                                {
                                    tRowList.Add(GetValueMap(strY));
                                }
                                else
                                {
                                    tRowList.Add(GetValueMap(strMainKey + "__" + strX + "__" + strY));
                                }
                                // Start value that the first passing step always replaces: -9e+36
                                // when larger settings are better, 9e+36 with InverseRelation.
                                double toleranceLimit = -9e+36;

                                if (InverseRelation)
                                { 
                                    toleranceLimit = 9e+36;
                                }

                                bool isTrueFound = false;
                                // Among passing steps, keeps the largest setting (the smallest
                                // with InverseRelation) as the tolerance and that step's failure
                                // text as the error. Settings 0.1, 0.2, 0.3 with results TRUE,
                                // TRUE, FALSE give tolerance 0.2 and the second failure entry.
                                // Settings must parse as doubles.
                                for (int k = 0; k < fileResult.lResults.Count; k++)
                                {
                                    if (fileResult.lResults[k].ToUpper() == "TRUE")
                                    {
                                        isTrueFound = true;

                                        if (!InverseRelation)
                                        {
                                            if (double.Parse(fileResult.lSettings[k]) > toleranceLimit)
                                            {
                                                strTolerance = fileResult.lSettings[k];

                                                fileResult.strError = fileResult.lFailures[k];

                                                toleranceLimit = double.Parse(fileResult.lSettings[k]);
                                            }
                                        }
                                        else
                                        {
                                            if (double.Parse(fileResult.lSettings[k]) < toleranceLimit)
                                            {
                                                toleranceLimit = double.Parse(fileResult.lSettings[k]);

                                                strTolerance = fileResult.lSettings[k];

                                                fileResult.strError = fileResult.lFailures[k];           
                                            }
                                        }
                                    }
                                }

                                try
                                {
                                    // With no passing step, the last setting and the last failure
                                    // entry are used in both directions.
                                    if (!isTrueFound)
                                    {
                                        if (!InverseRelation)
                                        {
                                            strTolerance = fileResult.lSettings[fileResult.lSettings.Count - 1];
                                            fileResult.strError = fileResult.lFailures[fileResult.lFailures.Count - 1];
                                        }
                                        else
                                        {
                                            strTolerance = fileResult.lSettings[fileResult.lSettings.Count - 1];
                                            fileResult.strError = fileResult.lFailures[fileResult.lFailures.Count - 1];
                                        }
                                    }


                                    // The sentinel is still in place, so no passing step moved it.
                                    // Only then are the failing steps rescanned.
                                    if (toleranceLimit < -9e+30 || toleranceLimit > 9e+30)
                                    {
                                        for (int k = 0; k < fileResult.lResults.Count; k++)
                                        {
                                            if (fileResult.lResults[k].ToUpper() == "FALSE")
                                            {
                                                if (!InverseRelation)
                                                {
                                                    if (double.Parse(fileResult.lSettings[k]) < toleranceLimit)
                                                    {
                                                        strTolerance = fileResult.lSettings[k];

                                                        fileResult.strError = fileResult.lFailures[k];
                                                    }
                                                }
                                                else
                                                {
                                                    if (double.Parse(fileResult.lSettings[k]) > toleranceLimit)
                                                    {
                                                        strTolerance = fileResult.lSettings[k];

                                                        fileResult.strError = fileResult.lFailures[k];
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The Errors column shows the chosen step's failure text and
                                    // the Status column the file's Result row value.
                                    tRowList.Add(fileResult.strError);
                                    tRowList.Add(fileResult.strResult);

                                    // Margin is the tolerance's percent distance from the target:
                                    // tolerance 0.2 against target 0.16 gives (0.2 - 0.16) / 0.16
                                    // * 100 = 25.00%. With InverseRelation the sign flips, so
                                    // tolerance 0.12 against 0.16 also shows 25.00%.
                                    double curVal = double.Parse(strTolerance);
                                    double dComplianceLimit = double.Parse(fileResult.strComplianceLimit);

                                    double marginSpecValue = (curVal - dComplianceLimit) / dComplianceLimit * 100;

                                    if (InverseRelation)
                                    {
                                        marginSpecValue = -marginSpecValue;
                                    }

                                    tRowList.Add(string.Format("{0:0.00}", Math.Round(marginSpecValue, 2)) + "%");
                                    // Target and tolerance are shown to five decimals followed by
                                    // the unit.
                                    tRowList.Add(string.Format("{0:0.00000}", Math.Round(double.Parse(fileResult.strComplianceLimit), 5)) + " " + fileResult.strUnit);
                                    tRowList.Add(string.Format("{0:0.00000}", Math.Round(double.Parse(strTolerance), 5)) + " " + fileResult.strUnit);

                                    // The row is added only after every value parsed; a parse
                                    // error in the tolerance or the target skips it through the
                                    // catch below.
                                    tMarginTable.AddTableRow(tRowList);
                                }
                                catch (Exception)
                                {

                                }
                                // Set even when the row was skipped, so the table is added once
                                // any file matched a cell.
                                isValidData = true;
                            }
                            else
                            {
                                continue;
                            }
 
                        }
                    }
                }
                if (isValidData)
                {
                    // Tables for which no file matched any cell are not added to the report.
                    objPdfWriter.AddReportTable(tMarginTable);
                }
            }
        }
        /// <summary>
        /// Draws summary tables for every key whatever the DrawToleranceTable variable says. An
        /// exception stops the remaining keys and is only logged.
        /// </summary>
        public void DrawJitterSummaryTable()
        {
            try
            {
 
                string strResultPath = FWAppObj.GetAppReportPath() + "\\Result\\Table\\" + ComplianceTestTag + "\\";

                if (!Directory.Exists(strResultPath)) { return; }

                string[] arrFilePath = Directory.GetFiles(strResultPath);

                if (arrFilePath == null) { return; }

                // The table must already be built; with no keys nothing is drawn.
                if (DictConditionTable == null) { return; }

                if (DictConditionTable.Keys.Count == 0) { return; }
 
                foreach (string strMainKey in DictConditionTable.Keys)
                {
                    DrawSummaryTableByKey(strMainKey);
                }
            }
            catch (Exception)
            {
                FWDebug.PrintLine("Error in generating Jitter Summary");
            }
        }

    }
}
