/*
 * Produces the receiver test report from results the framework has already stored: an SJ
 * compliance table, an SJ margin plot and tables of final calibration values, each written through
 * the shared PDF writer. GenerateReport runs the three parts in order, each in its own try block,
 * so a failure in one leaves the others in place. ComplianceLivePlot builds the same margin plot
 * without a PDF writer, pushes its chart to a live form and keeps the last chart in a static
 * field. Every part keys its result and setting lookups by the DataRate application property.
 */
using System;
using System.Collections.Generic;
using AppFrameWork;
using AppFrameWork.TestImplementation;
using IxraTra.Report;
using IxraTra.TestImplementation;

namespace PCIECEM6RxTestPlugin.Report
{
    class PCIECEM6RxTestPlugin : BaseReportMethod, IReportImpl
    {
        /// <summary>
        /// Last chart built by ComplianceLivePlot; because the field is static, all instances share
        /// it.
        /// </summary>
        static IxraTra.PlotChart MarginChart;

        /// <summary>
        /// Updates live plot when margin search is ongoing based on property "MarginSearchLivePlot".
        /// </summary>
        public void ComplianceLivePlot(string strTag, bool bLivePlot, String strCondition)
        {
            try
            {
                // Live plotting is opt-in: any value other than the exact string "True" returns at
                // once.
                if ( FWAppObj.GetProperty("MarginSearchLivePlot") != "True" )
                    return;
                // The writer is null because this plot only feeds the live form, not the PDF.
                ReportMarginTest margin_plot = new ReportMarginTest(null);
                margin_plot.CalTag = "PCIECEMSjCalibration";
                margin_plot.ComplianceConditionTag = "SjFrequency";
                margin_plot.ComplianceTestTag = "PCIECEM_RxSjMarginSearchTest";
                margin_plot.TableXTitle = "SJ Frequency (MHz)";
                margin_plot.TableYTitle = "SJ";
                List<string> strSjCalColumns = new List<string>() { "SJ_33khz", "SJ_1Mhz", "SJ_10Mhz", "SJ_100Mhz" };
                string strSjPlotVarMapping = "";
                // Builds label pairs such as "SJ_10Mhz=10," by dividing the value from
                // GetSjFrequency by 1000000, so 10000000 becomes 10. The lookup key is DataRate
                // plus "_" plus the column name, and the finished string keeps a trailing comma.
                for (int i = 0; i < strSjCalColumns.Count; ++i)
                {
                    strSjPlotVarMapping += strSjCalColumns[i] + "=" + (PCIECEMStandardCalMethod.GetSjFrequency(FWAppObj.GetProperty("DataRate") + "_" + strSjCalColumns[i]) / 1000000).ToString() + ",";
                }
                margin_plot.PlotVarXLabelMapping = strSjPlotVarMapping;
                margin_plot.Title = "Receiver SJ Margin Test";
                margin_plot.CSVFileTag = "PCIECEM_RxSjMarginSearchTest";
                margin_plot.TableYCondition = "SjFrequency";
                margin_plot.TableXCondition = "DataRate";

                margin_plot.LivePlot = bLivePlot;
                margin_plot.CurrentCondition = strCondition;
                try
                {
                    // Both axes are logarithmic, so the lower bounds are 0.01 rather than 0. X
                    // spans 0.01 to 110 and Y spans 0.01 to 100.
                    margin_plot.IsXLogPlot = true;
                    margin_plot.IsYLogPlot = true;
                    margin_plot.PlotMinX = 0.01;
                    margin_plot.PlotMaxX = 110;
                    margin_plot.PlotMinY = 0.01;
                    margin_plot.PlotMaxY = 100;
                }
                catch (Exception) { }

                margin_plot.UseReportData = true;
                margin_plot.PlotTable();
                // The chart is stored in the static field before the null checks. It is sent to
                // the form titled "Margin plot" only when both the chart and its chart1 control
                // exist. Exceptions here and in the outer block are swallowed, so a plotting error
                // does not reach the caller.
                MarginChart = margin_plot.GetPlotChart();
                if (MarginChart != null)
                {
                    try
                    {
                        if (MarginChart.chart1 != null)
                        {
                            FWAppObj.LiveUpdateFormControl("Margin plot", MarginChart.chart1);
                        }
                    }
                    catch { }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes the PCIECEM_RxComplianceTest results to the PDF as a grid with DataRate across
        /// and SjFrequency down. It reads stored report data and runs no measurement.
        /// </summary>
        public void GenerateSjTables()
        {
            ReportComplianceTest comp_table = new ReportComplianceTest(FWReporter.GetPdfWriter());
            comp_table.ErrorDescription = new List<String>() { "SYNC_ERR", "SYNC_ERR", "SYNC_ERR" };
            comp_table.TableYTitle = "Sj Frequency";
            comp_table.Title = "Rx Compliance Test";
            comp_table.ComplianceTestTag = "PCIECEM_RxComplianceTest";
            comp_table.CSVFileTag = "PCIECEM_RxComplianceTest";
            comp_table.TableXCondition = "DataRate";
            comp_table.TableYCondition = "SjFrequency";

            comp_table.UseReportData = true;
            comp_table.PlotTable();
        }

        public void GenerateMarginPlot()
        {
            // Same set-up as ComplianceLivePlot, but written to the PDF under a different title,
            // and only the lower X bound is set.
            ReportMarginTest margin_plot = new ReportMarginTest(FWReporter.GetPdfWriter());
            margin_plot.CalTag = "PCIECEMSjCalibration";
            margin_plot.ComplianceConditionTag = "SjFrequency";
            margin_plot.ComplianceTestTag = "PCIECEM_RxSjMarginSearchTest";
            margin_plot.TableXTitle = "SJ Frequency (MHz)";
            margin_plot.TableYTitle = "SJ";
            List<string> strSjCalColumns = new List<string>() { "SJ_33khz", "SJ_1Mhz", "SJ_10Mhz", "SJ_100Mhz" };
            string strSjPlotVarMapping = "";
            for (int i = 0; i < strSjCalColumns.Count; ++i)
            {
                strSjPlotVarMapping += strSjCalColumns[i] + "=" + (PCIECEMStandardCalMethod.GetSjFrequency(FWAppObj.GetProperty("DataRate") + "_" + strSjCalColumns[i]) / 1000000).ToString() + ",";
            }
            margin_plot.PlotVarXLabelMapping = strSjPlotVarMapping;
            margin_plot.Title = "PCIE Rx Sj Margin";
            margin_plot.CSVFileTag = "PCIECEM_RxSjMarginSearchTest";
            margin_plot.TableYCondition = "SjFrequency";
            margin_plot.TableXCondition = "DataRate";
            try
            {
                margin_plot.IsXLogPlot = true;
                margin_plot.IsYLogPlot = true;
                margin_plot.PlotMinX = 0.01;
                double dMinLimit = 0.01;
                double dMaxLimit = 100;
                try
                {
                    // Each limit has its own try block, so it keeps its default of 0.01 or 100
                    // when the property is missing or not a number.
                    dMinLimit = Double.Parse(FWAppObj.GetProperty("MarginPlotReportLowerLimit"));
                }
                catch
                {
                }
                try
                {
                    dMaxLimit = Double.Parse(FWAppObj.GetProperty("MarginPlotReportUpperLimit"));
                }
                catch
                {
                }
                margin_plot.PlotMinY = dMinLimit;
                margin_plot.PlotMaxY = dMaxLimit;
            }
            catch { }

            margin_plot.UseReportData = true;
            margin_plot.PlotTable();
        }

        public void GenerateBertCalParameters()
        {
            // Gen4_16G is the only DataRate that adds rows; for any other rate the list is only
            // cleared and retitled.
            CalibrationParameters.ClearAllParameters();
            CalibrationParameters.ReportTitle = "Final Settings";
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
            }
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                CalibrationParameters.ClearAllParameters();
                string strDbUnit = "dB";
                double dTempValue = 0;
                // Preshoot and de-emphasis come from CalVariableStorage, keyed by DataRate with
                // 3.5 and -6 passed alongside. They print with three decimals, so a value of 3.5
                // shows as "3.500dB".
                dTempValue = CalVariableStorage.GetSetting(3.5, FWAppObj.GetProperty("DataRate") + "_PreShootCalibration");
                CalibrationParameters.AddValue("Preset 7 Preshoot Setting", dTempValue.ToString("0.000") + strDbUnit);
                dTempValue = CalVariableStorage.GetSetting(-6, FWAppObj.GetProperty("DataRate") + "_DeEmphasisCalibration");
                CalibrationParameters.AddValue("Preset 7 Deemphasis Setting", dTempValue.ToString("0.000") + strDbUnit);

                // The remaining values are read as strings from earlier test results. An empty
                // result still gets its unit appended, giving for example " mV".
                string strPreset = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
                string strFinalEyeAmplitude = ReportModuleObj.ResultReport.GetResultValue(PCIECEMStandardCalMethod.FinalEyeCalibrationTestTag(), "EH Settings", "") + " mV";
                string strFinalEyeWidth = ReportModuleObj.ResultReport.GetResultValue(PCIECEMStandardCalMethod.FinalEyeCalibrationTestTag(), "EW Settings", "") + " UI(p-p)";
                string strFinalRj = ReportModuleObj.ResultReport.GetResultValue("PCIECEMRjCal", "Settings", "") + " UI(p-p)";
                string strFinalDm = "";
                // For the "Seasim" method, the final DM value goes through CalVariableStorage and
                // is rounded by adding 0.5 before truncating, so 412.6 shows as 413 mV. Otherwise
                // the optimized DM setting is truncated, so 412.6 shows as 412 mV. A missing or
                // non-numeric result throws here, and no calibration table is written.
                if (FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
                {
                    double dFinalDMSetting = Double.Parse(ReportModuleObj.ResultReport.GetResultValue(PCIECEMStandardCalMethod.FinalEyeCalibrationTestTag(), "Final DM Value", ""));
                    double htReturnValue = CalVariableStorage.GetSetting(dFinalDMSetting, FWAppObj.GetProperty("DataRate") + "_DMCalibration");
                    strFinalDm = ((int)(htReturnValue + 0.5)).ToString() + " mV";
                }
                else
                {
                    strFinalDm = ((int)Double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Optimized DM Setting", ""))).ToString() + " mV";
                }

                // Parsing and reprinting normalises the stored CM text, so "25.0" shows as "25
                // mV"; an empty result throws.
                string strFinalCm = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("CMCalibration", "Settings", "")).ToString() + " mV";

                try
                {
                }
                catch (Exception) { }

                // Rows are written as one table in this order before the list is cleared for the
                // SJ table.
                CalibrationParameters.AddValue("Final Calibration Preset", strPreset);
                CalibrationParameters.AddValue("Final Eye Amplitude", strFinalEyeAmplitude);
                CalibrationParameters.AddValue("Final Eye Width, SJ", strFinalEyeWidth);
                CalibrationParameters.AddValue("RJ", strFinalRj);
                CalibrationParameters.AddValue("DM", strFinalDm);
                CalibrationParameters.AddValue("CM", strFinalCm);
                CalibrationParameters.GenerateReport(FWReporter.GetPdfWriter());

                CalibrationParameters.ClearAllParameters();
                // The second table uses "SJSettings" as both its test tag and its CSV tag.
                CalibrationParameters.ReportTestTag = "SJSettings";
                CalibrationParameters.ReportTitle = "SJ Settings";
                CalibrationParameters.CSVTag = CalibrationParameters.ReportTestTag;
                String strUnit = "UI(p-p)";
                // Each SJ row has its own try block, so a missing value drops only that row. The
                // 33 kHz and 100 MHz rows use GetSetting and three decimals; the 1 MHz and 10 MHz
                // rows use GetParam with a "Sj_" prefix and default formatting. Every key has a
                // double underscore after DataRate.
                try
                {
                    double dTempValue1 = CalVariableStorage.GetSetting(0.1, FWAppObj.GetProperty("DataRate") + "__SJ_33khz_PCIECEMSjCalibration");
                    CalibrationParameters.AddValue("SJ(33KHz)", (dTempValue1).ToString("0.000") + " " + strUnit);
                }
                catch (Exception) { }
                try
                {
                    double dTempValue1 = CalVariableStorage.GetParam("Sj_" + FWAppObj.GetProperty("DataRate") + "__SJ_1Mhz");
                    CalibrationParameters.AddValue("SJ(1MHz)", (dTempValue1).ToString() + " " + strUnit);
                }
                catch (Exception) { }
                try
                {
                    double dTempValue2 = CalVariableStorage.GetParam("Sj_" + FWAppObj.GetProperty("DataRate") + "__SJ_10Mhz");
                    CalibrationParameters.AddValue("SJ(10MHz)", (dTempValue2).ToString() + " " + strUnit);
                }
                catch (Exception) { }
                try
                {
                    double dTempValue3 = CalVariableStorage.GetSetting(0.1, FWAppObj.GetProperty("DataRate") + "__SJ_100Mhz_PCIECEMSjCalibration");
                    CalibrationParameters.AddValue("SJ(100MHz)", (dTempValue3).ToString("0.000") + " " + strUnit);
                }
                catch (Exception) { }

                CalibrationParameters.GenerateReport(FWReporter.GetPdfWriter());
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
            {
            }
        }

        /// <summary>
        /// Runs the three sections in this fixed order and swallows each one's exceptions, so the
        /// report contains whichever sections succeed.
        /// </summary>
        public void GenerateReport()
        {
            try
            {
                GenerateSjTables();
            }
            catch (Exception) { }
            try
            {
                GenerateMarginPlot();
            }
            catch (Exception) { }
            try
            {
                GenerateBertCalParameters();
            }
            catch (Exception) { }
        }
    }
}
