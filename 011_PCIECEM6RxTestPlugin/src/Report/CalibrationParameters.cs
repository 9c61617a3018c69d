/*
 * Collects calibration parameters in static lists and turns them into a CSV file and a PDF
 * compliance table. Callers add entries either by result tag, which is looked up in the result
 * report later, or as literal text tied to a negative error code. GenerateReport then looks up,
 * filters and writes them. All state is static and shared by every caller until ClearAllParameters
 * empties it.
 */
using AppFrameWork;
using IxraTra.Report;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace PCIECEM6RxTestPlugin.Report
{
  public class CalibrationParameters
  {
    public static string ReportTestTag = "CalibrationResult";
    public static string ReportTitle = "Calibration Parameters";
    public static string CSVTag = "CalibrationResult";
    private static List<ReportParam> parameters = new List<ReportParam>();
    /// <summary>
    /// ErrorCode and ErrorDescription are kept index-aligned by AddValue and are handed to the PDF
    /// report as they stand.
    /// </summary>
    public static List<string> ErrorCode = new List<string>();
    public static List<string> ErrorDescription = new List<string>();

    /// <summary>
    /// Lazy query, so each enumeration runs the lookup again. The lookup applies only to entries
    /// that have a ConfigTag and whose Value is still empty, and it writes into the entry itself,
    /// so a value stays until the list is cleared. Entries without a label or still without a value
    /// are left out.
    /// </summary>
    private static IEnumerable<ReportParam> GetAllParameters() => parameters
            .Select(val => {
              if (string.IsNullOrEmpty(val.Value) && !string.IsNullOrEmpty(val.ConfigTag))
              {
                val.Value = ReportModuleObj.ResultReport.GetResultValue(val.ConfigTag, val.ConfigDescription, val.Condition);
                val.Pass = (ReportModuleObj.ResultReport.GetResult(val.ConfigTag, val.Condition) == "True");
              }
              return val;
            })
            .Where(v => !string.IsNullOrEmpty(v.ReportLabel) && !string.IsNullOrEmpty(v.Value));

    /// <summary>
    /// Enumerates the parameters twice, once for the CSV and once for the table, and the second
    /// pass finds the values already filled. The CSV goes to
    /// Result\Table\CalibrationResult\CalibrationResult.csv under the report path, one
    /// "label,value" line per entry, replacing any older file.
    /// </summary>
    public static void GenerateReport(ReportModule_PDF writer)
    {
      IEnumerable<ReportParam> parameters = GetAllParameters();
      string ResultTablePath = FWAppObj.GetAppReportPath() + "\\Result\\Table\\" + ReportTestTag + "\\";
      string frCSVFilename = CSVTag + ".csv";

      Directory.CreateDirectory(ResultTablePath);
      File.WriteAllLines(ResultTablePath + frCSVFilename, parameters.Select(k => $"{k.ReportLabel},{k.Value}"));

      ReportComplianceTest report = new ReportComplianceTest(writer);
      report.ErrorCode = ErrorCode;
      report.ErrorDescription = ErrorDescription;
      report.TableYTitle = "Parameters";
      report.Title = ReportTitle;
      report.ComplianceTestTag = ReportTestTag;
      report.CSVFileTag = CSVTag;
      report.ReportConditionInTitle = false;
      report.UseReportData = false;

      Dictionary<string, Result> DataRateData = new Dictionary<string, Result>();

      Table dataRateTbl = new Table();
      parameters.ToList().ForEach(v =>
      {
        // One row per entry under its label, with a single Result cell: pass or fail from Pass,
        // and the value text followed by its unit.
        dataRateTbl.oXYMap.Add(v.ReportLabel, new Dictionary<string, Result>() { { "Result", new Result() { strResult = v.Pass ? "pass" : "fail", strError = v.Value + v.Unit } } });
      });
      report.DictConditionTable.Add("PCIE", dataRateTbl);

      report.PlotTable();
    }

    public static void AddParameter(string configTag, string configDescription, string unit = "", string reportLabel = "", string condition = "") =>
            parameters.Add(new ReportParam(configTag, configDescription, unit, reportLabel, condition));

    public static void AddValue(string reportLabel, string value)
    {
      // Codes count down by list size: with two codes already held, the next is -3. The text goes
      // to ErrorDescription, while the entry's value is the code with Pass false, so its row shows
      // fail.
      int newErrorCode = -(ErrorCode.Count + 1);
      ErrorCode.Add(newErrorCode.ToString());
      ErrorDescription.Add(value);
      parameters.Add(new ReportParam(reportLabel, newErrorCode.ToString(), false));
    }

    public static void ClearAllParameters()
    {
      parameters.Clear();
      ErrorCode.Clear();
      ErrorDescription.Clear();
    }

    /// <summary>
    /// Matches on ConfigTag only, and entries from AddValue have none.
    /// </summary>
    public static void RemoveParameter(string configTag) => parameters.RemoveAll(v => v.ConfigTag == configTag);

    private class ReportParam
    {
      public string ConfigTag { get; protected set; }
      public string ConfigDescription { get; protected set; }
      public string Unit { get; protected set; }
      public string ReportLabel { get; protected set; }
      public string Condition { get; protected set; }
      public bool Pass { get; set; }
      public string Value { get; set; }

      public ReportParam(string configTag, string configDescription, string unit, string reportLabel, string condition)
      {
        this.ConfigTag = configTag;
        this.ConfigDescription = configDescription;
        this.Unit = unit;
        this.ReportLabel = reportLabel;
        this.Condition = condition;
      }

      public ReportParam(string reportLabel, string value, bool pass)
      {
        this.ReportLabel = reportLabel;
        this.Value = value;
        this.Pass = pass;
      }
    }
  }
}
