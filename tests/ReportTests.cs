using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using AppFrameWork;
using Xunit;

namespace Tests
{
    /// <summary>A PDF report written by the framework's report writer from a small results table and a chart.</summary>
    public class ReportTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "reptest-" + Guid.NewGuid().ToString("N"));

        public ReportTests() { Directory.CreateDirectory(work); }

        public void Dispose() { Directory.Delete(work, true); }

        [Fact]
        public void PdfReportHoldsResultsTableTextAndChartImage()
        {
            string png = Path.Combine(work, "trend.png");
            using (Chart chart = new Chart())
            {
                chart.ChartAreas.Add(new ChartArea());
                chart.Series.Add("Measured").ChartType = SeriesChartType.Line;
                chart.Series["Measured"].Points.AddXY(1, 0.25);
                chart.Series["Measured"].Points.AddXY(2, 0.5);
                chart.SaveImage(png, System.Drawing.Imaging.ImageFormat.Png);
            }

            ReportTable table = new ReportTable();
            table.TableHeader = "Calibration Results";
            table.TableHeadingRequired = true;
            table.AddHeader("Parameter", 50);
            table.AddHeader("Result", 50);
            table.AddTableRow(new List<string> { "Amplitude", "PASS" });

            ReportModule_PDF report = new ReportModule_PDF();
            Assert.True(report.AddReportTable(table));
            Assert.True(report.AddSavedImages(new ReportImage { ImagePath = png, ImageTitle = "Trend", AutoSize = true }));
            string pdf = Path.Combine(work, "report.pdf");
            Assert.True(report.SaveReportToFile(pdf));

            using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
            {
                string text = string.Concat(doc.GetPages().Select(p => p.Text));
                Assert.Contains("CalibrationResults", text.Replace(" ", ""));
                Assert.Contains("Amplitude", text);
                Assert.Contains("PASS", text);
                Assert.True(doc.GetPages().Sum(p => p.GetImages().Count()) >= 1);
            }
        }
    }
}
