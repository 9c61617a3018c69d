/*
 * Collects paired setting and measured strings for one test and saves them as text files under the
 * application's report path, named from the condition and test tags. AddData appends to two
 * parallel lists, which the writers index with one counter, so they must stay the same length.
 * WriteToStream writes a ".plot" file that LoadFromStream reads back into the lists and Unit.
 * WriteToTableFile writes a ".csv" with a header block and one row per pair. Set the tags before
 * writing or loading, since they name the file.
 */
using AppFrameWork;
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;

using System.Windows.Forms;


namespace IxraTra
{
    public class CalDataPlot
    {

        /// <summary>
        /// Together with TestConditionTag, forms the file name used by the write and load methods.
        /// </summary>
        public string TestTag = "";
        public string TestConditionTag = "";
        public string SettingUnit = "";
        public string Unit = "";
        /// <summary>
        /// Parallel to lMeasured: entry i of each belongs to the same iteration.
        /// </summary>
        public List<string> lSettings = new List<string>();
        public List<string> lMeasured = new List<string>();
        public string Description = "";
        public string Value = "";


        public void AddData(string strSetting, string strMeasured)
        {
            // Recreates both lists together if lSettings was set to null, so appends stay aligned.
            if (lSettings == null)
            {
                lSettings = new List<string>();
                lMeasured = new List<string>();
            }
            lSettings.Add(strSetting);
            lMeasured.Add(strMeasured);

        }

        /// <summary>
        /// Writes the plot data to the stream file instead of actual plot. - For graph plotting with actual data
        /// </summary>
        /// <returns>Returns the path of plot </returns>
        public string WriteToStream()
        {
            // Returns an empty path without writing a file when there is no data.
            if (lSettings == null)
                return "";
            if (lSettings.Count == 0)
                return "";

            string strPlotPath=FWAppObj.GetAppReportPath()+ @"\Result\Plot";
            // For example, TestConditionTag "TC1" and TestTag "Gain" give
            // "...\Result\Plot\TC1_Gain.plot", and an empty condition tag gives
            // "...\Result\Plot\Gain.plot".
            string strFilePath= strPlotPath + @"\"+ TestConditionTag + "_" + TestTag + ".plot";
            if (TestConditionTag == "")
                strFilePath = strPlotPath + @"\" + TestTag + ".plot";
            if (!Directory.Exists(strPlotPath))
            {
                Directory.CreateDirectory(strPlotPath);
            }

            System.IO.StreamWriter writer = new System.IO.StreamWriter(strFilePath);

            //Write the Header    
            writer.WriteLine("Unit=" + Unit);


            // LoadFromStream reads lines containing '=' only for the Unit key, so this line is
            // skipped on load.
            if (Description != "")
                writer.WriteLine( Description + "=" +  Value);

                //Write the details
                for (int i = 0; i < lSettings.Count; i++)
            {
                // Produces lines such as "Iteration0Setting :5, Measured Value :12".
                // LoadFromStream splits on the comma and then on the colons to recover "5" and
                // "12".
                writer.WriteLine("Iteration" + i + "Setting :"  + lSettings[i]+ ", Measured Value :"+ lMeasured[i]);

            }
            writer.Close();
            writer.Dispose();

            return strFilePath;
        }

        /// <summary>
        /// Writes the plot data to the .csv file instead of actual plot. - for table only
        /// </summary>
        /// <returns>Returns the path of plot file</returns>
        public string WriteToTableFile()
        {
            if (lSettings == null)
                return "";
            if (lSettings.Count == 0)
                return "";

            string strPlotPath = FWAppObj.GetAppReportPath() + @"\Result\Table";
            if (!Directory.Exists(strPlotPath))
            {
                Directory.CreateDirectory(strPlotPath);
            }
            string strFilePath = strPlotPath + @"\" + TestConditionTag + "_" + TestTag + ".csv";
            if (TestConditionTag == "")
                strFilePath = strPlotPath + @"\" + TestTag + ".csv";
            if (!Directory.Exists(strPlotPath))
            {
                Directory.CreateDirectory(strPlotPath);
            }
            System.IO.StreamWriter writer = new System.IO.StreamWriter(strFilePath);

            //Write the Header    
            writer.WriteLine("Unit=" + SettingUnit);
            // Here "Unit" holds the setting unit and "UnitY" the measured unit, while in the .plot
            // file "Unit" holds the measured unit.
            writer.WriteLine("UnitY=" + Unit);

            if (Description != "")
                writer.WriteLine("Main_Title=" + Description);

            string strUnit = "";
            string strUnit2 = "";

            // With SettingUnit "V" and Unit "mA", the title becomes
            // "COLUMN_TITLE=Iterations,Setting (V) ,Measured Value (mA)". Empty units leave out
            // the brackets.
            if( !string.IsNullOrEmpty( SettingUnit) )
                strUnit =" (" + SettingUnit +") ";
            if( !string.IsNullOrEmpty(Unit) )
                strUnit2 = " (" + Unit + ")";


            writer.WriteLine("COLUMN_TITLE=Iterations,Setting" + strUnit + ",Measured Value" + strUnit2);

            writer.WriteLine("DATA_SETS=BEGIN");


            //Write the details
            for (int i = 0; i < lSettings.Count; i++)
            {
                // Rows are numbered from 1, so the first pair is written as "Iteration
                // 1,<setting>,<measured>".
                writer.Write("Iteration " + (i + 1) + ",");
                writer.WriteLine(lSettings[i] + "," + lMeasured[i]);

            }
            writer.Close();
            writer.Dispose();

            return strFilePath;
        }


        /// <summary>
        /// Loads the plot data back from the stream file written by WriteToStream.
        /// </summary>
        public void LoadFromStream( )
        {
            // Replaces any data already held, so earlier AddData calls are discarded. If the file
            // does not exist, the lists stay empty.
            lSettings = new List<string>();
            lMeasured = new List<string>();

            string strPlotPath = FWAppObj.GetAppReportPath() + @"\Result\Plot";
            string strFilePath = strPlotPath + @"\" + TestConditionTag + "_" + TestTag + ".plot";
            if (TestConditionTag == "")
                strFilePath = strPlotPath + @"\" + TestTag + ".plot";

            if (File.Exists(strFilePath))
            {

                System.IO.StreamReader file = new System.IO.StreamReader(strFilePath);

                while (file.Peek() != -1)
                {
                    string strline = file.ReadLine();
                    string[] strComponents = strline.Split('=');
                    // Lines without '=' are treated as data, and only those that split into
                    // exactly two comma parts are kept.
                    if (strComponents.Length < 2)
                    {
                        string[] info = strline.Split(',');
                        if (info.Length == 2)
                        {
                            string[] SettingVal = info[0].Split(':');
                            string[] MeasuredVal = info[1].Split(':');

                            lSettings.Add(SettingVal[1]);
                            lMeasured.Add(MeasuredVal[1]);

                        }
                    }
                    else
                    {
                        // The key match ignores case and surrounding spaces, so the "Unit=" header
                        // from WriteToStream restores Unit.
                        if (strComponents[0].ToUpper().Trim() == "UNIT")
                        {
                            Unit = strComponents[1].Trim();

                        }
                    }



                }

                file.Close();
            }
        }

        public void PlotData()
        {
        }
    }
}
