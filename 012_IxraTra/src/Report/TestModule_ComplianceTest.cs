/*
 * Builds pass/fail tables for one compliance test tag and adds them to a PDF report.
 * CreateAllPossibleTable walks the test node's condition iterations and groups them into tables
 * keyed by the variables outside the two axes. Each cell, X variable then Y variable, starts as
 * "-". FetchResultToTable fills cells from the framework result report or from CSV files, and
 * DrawTable turns each table into a ReportTable with one row per X value and one column per Y
 * value. PlotTable runs the three steps in that order on the shared DictConditionTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using AppFrameWork.TestListObj;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestConditionsObj;
using AppFrameWork;

namespace IxraTra.Report
{
    /// <summary>
    /// A condition variable lies on an axis when its ParentVar equals TableXCondition or
    /// TableYCondition; TableYTitle heads the first column.
    /// </summary>
    public class ReportComplianceTest
    {

        public string TableXCondition;
        public string TableYCondition;
        public string TableYTitle;


        //Working variable
        private ReportModule_PDF objPdfWriter = null;

        
        public string ComplianceTestTag = "";


        public string CSVFileTag = "Compliance_Result";

        /// <summary>
        /// Parallel lists: a failing error count found in ErrorCode is shown in DrawTable as the
        /// ErrorDescription at the same index, so "-2" shows "FAIL LOCKING".
        /// </summary>
        public List<string> ErrorCode = new List<string> { "-1", "-2", "-3" };
        public List<string> ErrorDescription = new List<string> { "FAIL LOCKING", "FAIL LOCKING", "FAIL LOCKING" };
        public bool UseReportData=false;
        public List<string> lParentVar = new List<string>();

        /// <summary>
        /// Keys are the non-axis variables joined by "__", or "Main" when there are none; each
        /// Table maps X value to Y value to Result.
        /// </summary>
        public Dictionary<string, Table> DictConditionTable = new Dictionary<string, Table>();
        /// <summary>
        /// An iteration using any variable in lFilterList is left out of every table.
        /// </summary>
        public List<string> lFilterList = new List<string>();
        /// <summary>
        /// For variables whose ParentVar is listed here, an iteration is left out when the property
        /// named by the variable reads "False".
        /// </summary>
        public List<string> lBySelection = new List<string>();

        /// <summary>
        /// Comma-separated "Y=text" pairs that add a line under a Y column header, so "V1=Low"
        /// shows the V1 column as "V1" over "(Low)".
        /// </summary>
        public string MappingDescription = "";


        public bool ReportConditionInTitle = true;

        public string Title ="Bit Error";

        public ReportComplianceTest(ReportModule_PDF oPdfWriter)
        {
            objPdfWriter = oPdfWriter;
            



        }

        /// <summary>
        /// Only adds keys and cells that are not there yet and never clears the dictionary, so
        /// repeated calls keep earlier tables and any results already filled in. With no test node
        /// for ComplianceTestTag, nothing changes.
        /// </summary>
        public void CreateAllPossibleTable()
        {
            TestNode objTestNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, ComplianceTestTag, "Tag");
            if(objTestNode == null)
            {
                return;
            }
            
            List<ConditionIteration> lAllConditions = objTestNode.GetTestConditions();

            //Find Main condition
            foreach (ConditionIteration objCondition in lAllConditions)
            {
                bool blnFilterOut = false;
                string strMainCondition = "";
                string strXBERCondition = "";
                string strYBERCondition = "";
                // One variable: the key starts as "Main" with X "Result". If that variable lies on
                // the Y axis, the cell is Main, Result, variable; if it lies on neither axis, the
                // key becomes its own name.
                if (objCondition.lTestVars.Count == 1)
                {
                    strMainCondition = "Main";
                    if(String.IsNullOrEmpty(strXBERCondition))
                    {
                        strXBERCondition = "Result";
                    }
                }
                // With two variables, the "Main" prefix is set before the loop. Any non-axis
                // variable then replaces that prefix, so the key becomes, for example, "V1__".
                if (objCondition.lTestVars.Count == 2)
                {
                    strMainCondition = "Main";

                }
                foreach (TestVar objVar in objCondition.lTestVars)
                {
                    if (lFilterList != null)
                    {
                        if (lFilterList.Contains(objVar.Variable) == true)
                        {
                            blnFilterOut = true;
                            break;
                        }
                    }
                    if (lBySelection != null)
                    {
                        if (lBySelection.Contains(objVar.ParentVar) == true)
                        {
                            if (FWAppObj.GetProperty(objVar.Variable) == "False")
                            {
                                blnFilterOut = true;
                                break;
                            }
                        }
                    }
                    // An iteration is also dropped when the variable's framework control exists
                    // and is disabled.
                    if (FWAppObj.GetFWControl(objVar.Variable) != null)
                    {
                        if (FWAppObj.GetFWControl(objVar.Variable).Enabled == false)
                        {
                            blnFilterOut = true;
                            break;
                        }
                    }
                    // Worked example: with variables A (outside the axes), X1 and Y1, the key
                    // becomes "A__", X is "X1" and Y is "Y1".
                    if (objVar.ParentVar != TableXCondition && objVar.ParentVar != TableYCondition)
                    {
                        if (strMainCondition == "Main")
                        {
                            strMainCondition = "";
                        }
                        strMainCondition += objVar.Variable + "__";
                    }
                    else
                    {
                        if (objVar.ParentVar == TableXCondition) 
                        {
                            strXBERCondition = objVar.Variable;
                        }
                        if (objVar.ParentVar == TableYCondition) 
                        {
                            strYBERCondition = objVar.Variable;
                        }
                    }
                    
                }
                if (blnFilterOut == true)
                {
                    continue;
                }
                // An empty key, which arises when three or more variables all lie on the axes,
                // skips the iteration.
                if (strMainCondition != "")
                {
                    if (strMainCondition != "Main")
                    {
                        // Strips the trailing separator, so "A__B__" becomes "A__B".
                        strMainCondition = strMainCondition.Substring(0, strMainCondition.Length - 2);
                    }

                    if (DictConditionTable == null)
                    {
                        DictConditionTable = new Dictionary<string, Table>();
                    }

                    if (!DictConditionTable.ContainsKey(strMainCondition))
                    {
                        DictConditionTable.Add(strMainCondition, new Table());

                    }

                    Table oTable = DictConditionTable[strMainCondition];

                    if (oTable != null)
                    {
                        if (oTable.oXYMap.ContainsKey(strXBERCondition) == false)
                        {
                            oTable.oXYMap.Add(strXBERCondition, new Dictionary<string, Result>());
                        }
                        Dictionary<string, Result> XYMap = oTable.oXYMap[strXBERCondition];
                        if (XYMap == null)
                        {
                            XYMap = new Dictionary<string, Result>();
                        }
                        else
                        {
                            if (XYMap.ContainsKey(strYBERCondition) == false)
                            {
                                // "-" marks an untested cell, which DrawTable prints as "-" until
                                // a fetch replaces it.
                                XYMap.Add(strYBERCondition, new Result());
                                XYMap[strYBERCondition].strResult = "-";
                            }
                        }
                    }

                }
                
                
                
            }

        }

        /// <summary>
        /// UseReportData picks the framework result report; otherwise results come from CSV files.
        /// </summary>
        public void FetchResultToTable()
        {
            if(UseReportData)
            {
                FetchResultToTableFromFWReport();
            }
            else
            {
                FetchResultToTableFromCSV();
            }

          

        }

        /// <summary>
        /// Rebuilds each cell's condition string from ConditionTag=variable pairs: key "A__B", X
        /// "X1", Y "Y1" gives "TA=A,TB=B,TX=X1,TY=Y1", where each T is the variable's condition
        /// tag. An X of "Result" adds no pair. Cells without a matching result container keep their
        /// previous value.
        /// </summary>
        public void FetchResultToTableFromFWReport()
        {
            if (DictConditionTable != null)
            {
                foreach (string strKey in DictConditionTable.Keys)
                {

                    Table objTable = DictConditionTable[strKey];
                    foreach (string strTableX in objTable.oXYMap.Keys)
                    {
                        foreach (string strTableY in objTable.oXYMap[strTableX].Keys)
                        {
                            string strCondi = "";
                            // The "Main" key adds nothing to the condition string.
                            if (strKey == "Main")
                            {

                            }
                            else
                            {

                                string[] strCondis = strKey.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                                for (int i = 0; i < strCondis.Length; i++)
                                {
                                    strCondi = strCondi + FWAppObj.TestConditionContainer.GetConditionParentVar(strCondis[i]).ConditionTag + "=" + strCondis[i] + ",";
                                }
                            }

                            if (string.IsNullOrEmpty(strTableX) == false)
                            {
                                if (strTableX != "Result")
                                {
                                    strCondi = strCondi + FWAppObj.TestConditionContainer.GetConditionParentVar(strTableX).ConditionTag + "=" + strTableX + ",";
                                }
                            }

                            strCondi = strCondi + FWAppObj.TestConditionContainer.GetConditionParentVar(strTableY).ConditionTag + "=" + strTableY;



                            if (ReportModuleObj.ResultReport.GetResultContainerByTagAndCondition(this.ComplianceTestTag, strCondi) == null)
                            {
                                continue;
                            }
                            else
                            {

                                // The pass/fail text and the "Error Counts" value are copied into
                                // the cell that DrawTable later formats.
                                objTable.oXYMap[strTableX][strTableY].strResult = ReportModuleObj.ResultReport.GetResultPassFail(this.ComplianceTestTag, strCondi);

                                objTable.oXYMap[strTableX][strTableY].strError = ReportModuleObj.ResultReport.GetResultValue(this.ComplianceTestTag, "Error Counts", strCondi);


                            }


                        }
                    }


                }

            }
        }

        /// <summary>
        /// Reads files from "&lt;report path&gt;\Result\Table\&lt;tag&gt;\". A file is used when
        /// its full path contains CSVFileTag and ends in ".CSV" in any case. A missing folder
        /// leaves every cell as it was.
        /// </summary>
        public void FetchResultToTableFromCSV()
        {
            string strPath = FWAppObj.GetAppReportPath() + "\\" + "Result" + "\\" + "Table" + "\\" + ComplianceTestTag + "\\";
            if (Directory.Exists(strPath) == false)
            {
                return;
            }
            string[] strFileList = Directory.GetFiles(strPath);
            if (strFileList == null) 
            {
                return;
            }

            foreach (string strPath2 in strFileList)
            {
                bool blnDone = false;
                Result objResult = null;
                if (strPath2.Contains(CSVFileTag) && strPath2.ToUpper().EndsWith(".CSV"))
                {
                    string strFileName = Path.GetFileName(strPath2);
                    
                    // File name to values, for example "Compliance_Result__A__X1__Y1.csv": drop
                    // the last four characters, remove the tag and "Result", trim underscores and
                    // split on "__", giving A, X1 and Y1.
                    string[] lVar = strFileName.Substring(0, strFileName.Length - 4).Replace(CSVFileTag, "").Replace("Result", "").Trim(new char[] { '_' }).Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                    if (DictConditionTable != null)
                    {
                        foreach (string strKey in DictConditionTable.Keys)
                        {
                            // iFound counts the file's values that appear among this table key's
                            // variables.
                            int iFound = 0;
                            string[] strCondis = strKey.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);

                            // For values A, X1 and Y1 in table "A", iFound is 1, X1 adds 1 and Y1
                            // adds 1, so 3 matches the three values and cell X1, Y1 is chosen.
                            foreach (string strVar in lVar)
                            {
                                if (strCondis.Contains(strVar))
                                {
                                    iFound++;
                                }
                            }

                            if (DictConditionTable.ContainsKey(strKey))
                            {
                                Table objTable = DictConditionTable[strKey];

                                //filter test result

                                    foreach (string strTableX in objTable.oXYMap.Keys)
                                    {
                                        int iFound2 = 0;
                                        // X "Result" is accepted without counting toward the
                                        // total, which lets single-variable tables match on their
                                        // Y value alone.
                                        if (lVar.Contains(strTableX) || strTableX == "Result")
                                        {
                                            if (lVar.Contains(strTableX))
                                            {
                                                iFound2++;
                                            }

                                            int iFound4 = 0;
                                            foreach (string strTableY in objTable.oXYMap[strTableX].Keys)
                                            {
                                                if (lVar.Contains(strTableY))
                                                {
                                                    iFound4++;
                                                    // iFound2 is 1 here unless X is the fallback
                                                    // "Result", which the file name does not carry, so
                                                    // the X value counts once at most. The first table and cell that account for
                                                    // every value win, and the search stops.
                                                    if (iFound4 + iFound2 + iFound == lVar.Length)
                                                    {
                                                        blnDone = true;
                                                        objResult = objTable.oXYMap[strTableX][strTableY];
                                                        break;
                                                    }
                                                }
                                            }
                                            if (blnDone == true)
                                                break;
                                        }
                                    }

                                    if (blnDone == true) break;
                            }
                        }
                    }


                }

                if (blnDone == true)
                {
                    if (objResult != null)
                    {
                        // Only lines with exactly two comma-separated fields count. "RESULT" and
                        // "ERROR COUNT", trimmed and in any case, set the cell, and a later line
                        // overwrites an earlier one.
                        StreamReader srd = new StreamReader(strPath2);

                        while (srd.Peek() != -1)
                        {
                            string strLine = srd.ReadLine();
                            string[] strDatas = strLine.Split(new char[] { ',' });

                            if (strDatas.Length == 2)
                            {
                                string strVar = strDatas[0];
                                string strData = strDatas[1];


                                if (strVar.Trim().ToUpper() == "RESULT")
                                {
                                    objResult.strResult = strData;
                                }
                                if (strVar.Trim().ToUpper() == "ERROR COUNT")
                                {
                                    objResult.strError = strData;
                                }
                                
                            }
                        }
                        srd.Close();
                    }
                }


            }

        }

        /// <summary>
        /// Each call adds to the existing tables before fetching and drawing, so cells filled by
        /// earlier runs remain unless a new result replaces them.
        /// </summary>
        public void PlotTable()
        { 
            CreateAllPossibleTable();
            FetchResultToTable();
            DrawTable();

        }

        /// <summary>
        /// Only when the property ReportConditionString is "Descriptive" does this return the
        /// variable's non-empty Description from its parent condition; otherwise it returns the
        /// name unchanged. Lookup errors are rethrown with the same message, and the callers in
        /// DrawTable catch them and keep the raw name.
        /// </summary>
        public string GetConditionVarDescriptiveString(string strTestVar)
        {
            string strValue = strTestVar;
            if (FWAppObj.GetProperty("ReportConditionString") == "Descriptive")
            {
                try
                {
                    TestCondition tc = FWAppObj.TestConditionContainer.GetConditionParentVar(strTestVar);
                    for (int i = 0; i < tc.lTestVars.Count; i++)
                    {
                        if (tc.lTestVars[i].Variable == strTestVar)
                        {
                            if (tc.lTestVars[i].Description != "")
                            {
                                strValue = tc.lTestVars[i].Description;
                            }
                            break;
                        }
                    }
                }
                catch(Exception Err)
                {
                    throw new Exception(Err.Message);
                }
            }
            return strValue;
        }



        /// <summary>
        /// Adds one ReportTable per key to the PDF writer. With the default Title and
        /// ReportConditionInTitle set, key "A__B" is titled "Bit Error(A,B)", and a key containing
        /// "Main" uses Title with "Main" removed.
        /// </summary>
        public void DrawTable()
        {
            if (DictConditionTable == null)
                return;
            if (DictConditionTable.Keys.Count == 0) return;

            foreach (string strKey in DictConditionTable.Keys)
            {

                

                
                    
                    ReportTable oOutputTable = new ReportTable();
                    if (!strKey.Contains("Main"))
                    {
                        if (ReportConditionInTitle)
                        {
                            oOutputTable.TableHeader = Title + "(" + strKey.Replace("__", ",") + ")";
                        }
                        else
                        {
                            oOutputTable.TableHeader = Title;
                        }
                    }
                    else
                    {
                        oOutputTable.TableHeader = Title.Replace("Main","");
                    }
                    oOutputTable.TableHeadingRequired = true;

                    // The first column holds the X labels under TableYTitle, 16 wide.
                    oOutputTable.AddHeader(TableYTitle, 16);


                    
                        //write header
                        int i = 0;
                        foreach (string strTableX in DictConditionTable[strKey].oXYMap.Keys)
                        {
                            // Column headers come only from the first X entry, so rows line up
                            // with them only when every X holds the same Y values in the same
                            // order.
                            if (i == 0)
                            {
                                foreach (string strTableY in DictConditionTable[strKey].oXYMap[strTableX].Keys)
                                {
                                  
                                   string strTableY2 = strTableY;
                                   try
                                   {
                                       strTableY2 = GetConditionVarDescriptiveString(strTableY);
                                   }
                                   catch(Exception)
                                   {
                                   }
                                   try
                                   {
                                       if (!string.IsNullOrEmpty(MappingDescription))
                                       {
                                           string[] strMapping = MappingDescription.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                           if (strMapping != null)
                                           {
                                               if (strMapping.Length > 0)
                                               {
                                                   for (int jj = 0; jj < strMapping.Length; jj++)
                                                   {
                                                       string[] strKeyValue = strMapping[jj].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                                                       if (strKeyValue.Length == 2)
                                                       {
                                                           if (strKeyValue[0] == strTableY)
                                                           {
                                                               strTableY2 = strTableY + "\n(" + strKeyValue[1] + ")";
                                                           }
                                                       }
                                                   }
                                               }
                                           }
                                       }
                                   }
                                   catch(Exception)
                                   {
                                   }
                                   finally
                                   {
                                   }
                                   // Six or more Y columns share a width of 90: eight columns get
                                   // (int)(90 / 8.0) = 11 each, while fewer than six get 16 each.
                                   if (DictConditionTable[strKey].oXYMap[strTableX].Keys.Count >= 6)
                                   {
                                       oOutputTable.AddHeader(strTableY2.Replace("__", ","), (int)((double)90 / (double)DictConditionTable[strKey].oXYMap[strTableX].Keys.Count));
                                   }
                                   else
                                   {
                                       oOutputTable.AddHeader(strTableY2.Replace("__", ","), 16);
                                   }

                                }
                            }
                            i++;

                            List<string> lColumn = new List<string>();
                            string strTableX2 = strTableX;
                            try
                            {
                                strTableX2= GetConditionVarDescriptiveString(strTableX);
                            }
                            catch(Exception)
                            {}

                            lColumn.Add(strTableX2);
                            foreach (string strTableY in DictConditionTable[strKey].oXYMap[strTableX].Keys)
                            {
                                Result objResult = DictConditionTable[strKey].oXYMap[strTableX][strTableY];
                                // Cell text: "-" stays "-", PASS in any case becomes
                                // "PASS(count)", and other results go through the failure
                                // formatting below.
                                if (objResult.strResult == "-")
                                {
                                    lColumn.Add("-");
                                }
                                else
                                {
                                    if (objResult.strResult.Trim().ToUpper() == "PASS")
                                    {

                                        lColumn.Add("PASS(" + objResult.strError + ")");
                                    }
                                    else
                                    {
                                        // A failing cell whose error count does not parse as an
                                        // integer shows FAIL alone.
                                        // Counts of 5 to 8 characters wrap onto a new line, and
                                        // longer ones show in e2 notation, for example 123456789
                                        // becomes 1.23e+008.
                                        long lngError;
                                        if (!Int64.TryParse(objResult.strError, out lngError))
                                        {
                                            lColumn.Add("FAIL");
                                        }
                                        else if (lngError >= 0)
                                        {
                                            if (objResult.strError.Length > 8)
                                            {
                                                lColumn.Add("FAIL\n(" + double.Parse(objResult.strError).ToString("e2") + ")");
                                            }
                                            else if (objResult.strError.Length > 4)
                                            {
                                                lColumn.Add("FAIL\n(" + objResult.strError + ")");
                                            }
                                            else
                                            {
                                                // Counts of up to four characters stay on one line,
                                                // so 12 shows "FAIL(12)".
                                                lColumn.Add("FAIL(" + objResult.strError + ")");
                                            }

                                        }
                                        else
                                        {
                                            if (ErrorCode.Contains(objResult.strError))
                                            {
                                                lColumn.Add(ErrorDescription[ErrorCode.IndexOf(objResult.strError)]);
                                            }
                                        }
                                    }


                                }

                            }
                            oOutputTable.AddTableRow(lColumn);



                        }

                    
                            
                        objPdfWriter.AddReportTable(oOutputTable);
         



            }

            
        }


    }



    /// <summary>
    /// Holds one named result. It starts as Untested with ErrorCount -9999 and Required true until
    /// a caller sets them.
    /// </summary>
    public class ComplianceResult
    {
        public string Name;
        public ResultType Result = ResultType.Untested;
        public int ErrorCount = -9999;

        public bool Required = true;

        public ComplianceResult(string strName)
        {
            Name = strName;
        }






    }

   





}
