/*
 * Holds a table of string cells with optional row titles, column titles, a main title and two unit
 * strings, and saves or loads it as a line-based text file in the Table folder under the report
 * path. The file starts with key=value header lines (Unit, UnitY, Main_Title, COLUMN_TITLE), then
 * a DATA_SETS=BEGIN line, then one comma-separated row per line, which may begin with a RowTitle=
 * cell. WriteToStream writes this layout and LoadFromStream parses it back, feeding each row
 * through AddData so that lRowTitle and lValues stay aligned by index. Loading adds to the rows
 * already held instead of clearing them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace AppFrameWork.ReportModuleObj
{
    public class TablePlot
    {
        public string TableMainTitle = "";
        public string Type = "";
        public string Unit = "";
        public string UnitY = "";
        /// <summary>
        /// Matches lValues index for index once any row has a title, and stays empty while no row
        /// does.
        /// </summary>
        public List<string> lRowTitle = new List<string>();
        public List<string> lColumnTitle = new List<string>();
        public List<List<string>> lValues = new List<List<string>>();

        public void PopulateTableFromCSV()
        {

        }
        /// <summary>
        /// The caller's list is stored as is, not copied, so later changes the caller makes to it
        /// show in the table.
        /// </summary>
        public void AddColumnHeader(List<String> lColumnHeader)
        {
            lColumnTitle = lColumnHeader;
        }
        /// <summary>
        /// Row titles are unique, and repeating a title replaces that row's values. An empty title
        /// always appends to lValues; once any row has a title, untitled rows get an empty entry
        /// in lRowTitle, so both stay aligned by index. With no titles at all lRowTitle stays empty.
        /// </summary>
        public void AddData(string strSetting, List<String> lValuesToInsert)
        {
            // Because the fields are public they can be set to null. A null lRowTitle resets
            // lValues too, which drops any rows held there.
            if (lRowTitle == null)
            {
                lRowTitle = new List<string>();
                lValues = new List<List<string>>();
            }

            if (!String.IsNullOrEmpty(strSetting))
            {
                if (!lRowTitle.Contains(strSetting))
                {
                    // For example, after two untitled rows (lRowTitle empty, lValues count 2),
                    // adding "A" first pads lRowTitle to ["", ""] and then appends "A" at index 2,
                    // the same index as its values.
                    while (lRowTitle.Count < lValues.Count)
                        lRowTitle.Add("");
                    lRowTitle.Add(strSetting);
                    lValues.Add(lValuesToInsert);
                }
                else
                    lValues[lRowTitle.IndexOf(strSetting)] = lValuesToInsert;
            }
            else
            {
                // Appending "" keeps the lists aligned only when titles already exist. Before the
                // first title, the padding loop above fills in the gap later.
                if (lRowTitle.Count != 0)
                    lRowTitle.Add("");
                lValues.Add(lValuesToInsert);
            }
        }

        /// <summary>
        /// Resolves the name the same way as WriteToStream, reads the header until DATA_SETS=BEGIN,
        /// and then adds each data line through AddData.
        /// </summary>
        public void LoadFromStream(String strTableFileName)
        {
            StreamReader objReader = null;
            string path = Path.Combine(FWAppObj.GetAppReportPath(), "Table");
            // For example, "T1" becomes <report path>\Table\T1.csv and "T1.txt" stays <report
            // path>\Table\T1.txt. Any name containing \ or / is used exactly as given.
            String strStreamFileName = path + @"\" + strTableFileName;
            if(String.IsNullOrEmpty(Path.GetExtension(strTableFileName)))
            {
                strStreamFileName = path + @"\" + strTableFileName + ".csv";
            }
            if(strTableFileName.Contains(@"\") || strTableFileName.Contains(@"/"))
            {
                strStreamFileName = strTableFileName;
            }
            // A trailing ".csv.csv", in any letter case, is cut down to a single ".csv"; for
            // example, T1.csv.csv becomes T1.csv.
            if (strStreamFileName.ToUpper().EndsWith(".CSV.CSV"))
            {
                strStreamFileName = strStreamFileName.Substring(0, strStreamFileName.Length - 8) + ".csv";
            }
            try
            {
                // A missing file is passed over silently, with no message and no change to the
                // fields.
                if (File.Exists(strStreamFileName))
                {
                    objReader = new StreamReader(strStreamFileName);
                    bool bDataSet = false;
                    while (objReader.Peek() != -1)
                    {
                        String strLine;
                        // Read a Line of text
                        strLine = objReader.ReadLine();

                        // Header keys are compared trimmed and case-insensitively. Lines without
                        // '=' are ignored, and only the text between the first and the second '='
                        // is taken as the value.
                        if (bDataSet == false)
                        {
                            String[] lstrTemp = strLine.Split('=');
                            if(lstrTemp.Length >=2)
                            {
                                if(lstrTemp[0].ToUpper().Trim()=="UNIT")
                                { Unit = lstrTemp[1].Trim(); }
                                if(lstrTemp[0].ToUpper().Trim()=="UNITY")
                                { UnitY = lstrTemp[1].Trim(); }
                                if(lstrTemp[0].ToUpper().Trim()=="MAIN_TITLE")
                                { TableMainTitle = lstrTemp[1].Trim(); }                               
                                if(lstrTemp[0].ToUpper().Trim()=="COLUMN_TITLE")
                                {
                                    // Titles are split on commas without trimming and replace any
                                    // existing column titles.
                                    lColumnTitle = lstrTemp[1].Split(',').ToList();
                                }
                                if (lstrTemp[0].ToUpper().Trim() == "DATA_SETS")
                                {
                                    if (lstrTemp[1].ToUpper().Trim() == "BEGIN")
                                    {
                                        bDataSet = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            String[] lstrTemp = strLine.Split(',');
                            // A line with fewer than two cells, including an empty line, is
                            // reported and skipped, and reading goes on with the next line.
                            if (lstrTemp.Length >= 2)
                            {
                                List<String> lTemp = lstrTemp.ToList();
                                if (lTemp[0].StartsWith("RowTitle"))
                                {
                                    lTemp.RemoveAt(0);
                                    // For example, "RowTitle=Max,1,2" adds row "Max" with
                                    // ["1","2"]. "RowTitle=,1,2" gives an empty title, so that row
                                    // is appended untitled.
                                    AddData(lstrTemp[0].Split(new string[] { "RowTitle=" }, StringSplitOptions.None)[1], lTemp);
                                }
                                else
                                    AddData("", lTemp);
                            }
                            else
                            {
                                FWAppObj.ShowMessage("Table Data field less than 2 values. Corrupted data found in" + strStreamFileName, "Error", "OK");
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
                // Any exception ends reading at that point; rows already added stay in the table.
                FWAppObj.ShowMessage("Error in Creating Table in " + strStreamFileName, "Error", "OK");
            }
            finally
            {
                if (objReader != null)
                    objReader.Close();
            }
        }
        /// <summary>
        /// Uses the same name resolution as LoadFromStream, except for the ".csv.csv" step, and
        /// overwrites any existing file. It returns the resolved path even when writing failed and
        /// a message was shown.
        /// </summary>
        public string WriteToStream(String strTableFileName)
        {
            StreamWriter objWriter = null;
            string path = Path.Combine(FWAppObj.GetAppReportPath(), "Table");
            Directory.CreateDirectory(path);
            String strStreamFileName = path + @"\" + strTableFileName;
            if (String.IsNullOrEmpty(Path.GetExtension(strTableFileName)))
            {
                strStreamFileName = path + @"\" + strTableFileName + ".csv";
            }
            if (strTableFileName.Contains(@"\") || strTableFileName.Contains(@"/"))
            {
                strStreamFileName = strTableFileName;
            }
            try
            {
                objWriter = new StreamWriter(strStreamFileName);

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                AppFrameWork.DebugConsole.FWDebug.Print("Writing Header\n");
                objWriter.WriteLine("Unit=" + Unit);
                objWriter.WriteLine("UnitY=" + UnitY);
                objWriter.WriteLine("Main_Title=" + TableMainTitle);
                // If there are no column titles, the COLUMN_TITLE line is left out, and a later
                // load keeps whatever column titles the loading table already has.
                if(lColumnTitle!=null)
                {
                    if(lColumnTitle.Count != 0)
                    {
                        objWriter.Write("COLUMN_TITLE=");
                        for (int jj = 0; jj < lColumnTitle.Count; jj++)
                        {
                            // Null titles write nothing, and line breaks or commas inside a title
                            // become spaces, so the title count stays the same on reload.
                            objWriter.Write(lColumnTitle[jj]?.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace(',', ' '));
                            if (jj != lColumnTitle.Count - 1)
                                objWriter.Write(",");
                        }
                        objWriter.WriteLine();
                    }
                }
                
                AppFrameWork.DebugConsole.FWDebug.Print("Writing data sets\n");
                objWriter.WriteLine("DATA_SETS=BEGIN");
                for (int jj = 0; jj < lValues.Count; jj++)
                {
                    // When lRowTitle is not null, every row gets a RowTitle= cell, even an
                    // untitled one, so a single-value row still has two cells and passes the
                    // loader's check. Without that cell, a one-value row would load as a corrupted
                    // line.
                    if(lRowTitle != null)
                    {
                        string strRowTitle = "";
                        if (lRowTitle.Count > jj && lRowTitle[jj] != null)
                            strRowTitle = lRowTitle[jj].Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace(',', ' ');
                        objWriter.Write("RowTitle=" + strRowTitle + ",");
                    }

                    for (int i = 0; i < lValues[jj].Count; i++)
                    {
                        // CRLF, a lone CR or LF and a comma each become a space, so each row stays
                        // on one line with its own cells; the reader knows no quoting.
                        objWriter.Write(lValues[jj][i].Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace(',', ' '));
                        if (i != lValues[jj].Count - 1)
                            objWriter.Write(",");
                    }
                    objWriter.WriteLine();
                }

                AppFrameWork.DebugConsole.FWDebug.Print("Complete writing\n");
            }
            catch (Exception)
            {
                FWAppObj.ShowMessage("Error in Writing Table to file " + strStreamFileName, "Error", "OK");
            }
            finally
            {
                if (objWriter != null)
                    objWriter.Close();
            }
            // This is the resolved path, so callers learn where the file went, for example <report
            // path>\Table\T1.csv.
            return strStreamFileName;
        }
    }
}
