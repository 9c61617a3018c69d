/*
 * Keeps one chart's title, unit and paired setting/measured strings. It saves them to a text file
 * named after Title under the report path's Result\Plot folder and reloads them from it. It hands
 * the pairs to PlotChart either as a live form control or as a saved image. Title must be set
 * before LoadFromStream or WriteToStream, because it names the file. Values stay strings
 * throughout; nothing here parses them as numbers.
 */
using System;
using System.Collections.Generic;
using AppFrameWork;
using GRLOSDependencies;

namespace FenvoDex
{
    public class ChartPlot
    {
        public string Title="";
        public string SettingUnit="";
        public string Unit="";
        /// <summary>
        /// lSettings and lMeasured are parallel: the entry at index i of one pairs with index i of
        /// the other, so they must always grow and be replaced together.
        /// </summary>
        public List<string> lSettings = new List<string>();
        public List<string> lMeasured = new List<string>();
        public string Description="";
        public string Value="";
        public string XLabel="";
        public string YLabel="";

        public void SetXLabel(string strXLabel)
        {
            XLabel = strXLabel;
        }
        public void SetYLabel(string strYLabel)
        {
            YLabel = strYLabel;
        }
        public void SetTitle(string strTitle)
        {
            Title = strTitle;
        }
        public void SetDescription(string strDescription)
        {
            Description = strDescription;
        }
        public void AddData(string strXValue,string strYValue)
        {
            // Only lSettings is tested; a null lSettings means both lists are recreated before the
            // pair is appended.
            if (lSettings == null)
            {
                lSettings = new List<string>();
                lMeasured = new List<string>();
            }
            lSettings.Add(strXValue);
            lMeasured.Add(strYValue);
        }
        public void ClearData()
        {
            // New lists replace the old ones, so any list reference taken earlier keeps its old
            // contents.
            lSettings = new List<string>();
            lMeasured = new List<string>();
        }
        public void LoadFromStream()
        {
            lSettings = new List<string>();
            lMeasured = new List<string>();
            // Same folder and name rule as WriteToStream, so a round trip finds the file; a
            // missing file leaves both lists empty.
            string strPath = FWAppObj.GetAppReportPath() + "\\Result\\Plot";
            string strFilePath = strPath + "\\" + Title + ".plot";
            if (System.IO.File.Exists(strFilePath))
            {
                System.IO.StreamReader plotStream = new System.IO.StreamReader(strFilePath);
                while (plotStream.Peek() != -1)
                {
                    string buffer = plotStream.ReadLine();
                    // Any line with '=' is a header line; only UNIT is kept, so the
                    // Description=Value line is read but ignored.
                    string[] headers = buffer.Split('=');
                    if (headers.Length >= 2)
                    {
                        if (headers[0].ToUpper().Trim() == "UNIT")
                        {
                            Unit = headers[1].Trim();
                        }

                    }
                    else
                    {
                        // For "Iteration0Setting :5, Measured Value :4.98" the text after each
                        // colon gives "5" and "4.98". Values containing ',', ':' or '=' would not
                        // survive this split.
                        string[] data = buffer.Split(',');
                        if (data.Length == 2)
                        {
                            string[] nums = data[0].Split(':');
                            string[] nums1 = data[1].Split(':');
                            lSettings.Add(nums[1]);
                            lMeasured.Add(nums1[1]);
                        }
                    }
                }
                plotStream.Close();
            }
        }
        /// <summary>
        /// Writes nothing when there is no data. Otherwise StreamWriter replaces any existing file
        /// of the same name.
        /// </summary>
        public void WriteToStream()
        {
            if (lSettings == null)
            {
                return;
            }
            if (lSettings.Count == 0)
            {
                return;
            }
            string strPath = FWAppObj.GetAppReportPath() + "\\Result\\Plot";
            string strFilePath = strPath + "\\" + Title + ".plot";
            if (System.IO.Directory.Exists(strPath) == false)
            {
                System.IO.Directory.CreateDirectory(strPath);
            }
            System.IO.StreamWriter sw = new System.IO.StreamWriter(strFilePath);
            sw.WriteLine("Unit=" + Unit);
            // The description line is written only when Description is non-empty, and then always
            // carries Value.
            if (Description != "")
            {
                sw.WriteLine(Description + "=" + Value);
            }
            for (int iIndex = 0; iIndex < lSettings.Count; iIndex++)
            {
                // This line layout is what LoadFromStream splits on ',' and ':'.
                sw.WriteLine("Iteration" + iIndex.ToString() + "Setting :" + lSettings[iIndex] + ", Measured Value :" + lMeasured[iIndex]);
            }
            sw.Close();
        }
        public void PlotData()
        {

            PlotChart oPlotChart = new PlotChart();
            
            // Axis names are fixed as "Setting" and "Measured"; the resulting control is passed to
            // the form update together with Title.
            System.Windows.Forms.Control oChartControl = oPlotChart.GetChartPlotControl(Title, "Setting", "Measured", lSettings, lMeasured, Unit, false);
            FWAppObj.LiveUpdateFormControl(Title, oChartControl);
        }
        public string SavePlotImage()
        {
            PlotChart oPlotChart = new PlotChart();
            // Returns whatever image path PlotTrendChart produces for the same data PlotData
            // shows.
            string strImagePath = oPlotChart.PlotTrendChart(Title, "Setting", "Measured", lSettings, lMeasured, Unit, false);
            return strImagePath;
        }
    }
}
