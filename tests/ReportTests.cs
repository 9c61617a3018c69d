using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ReportModuleObj;
using Xunit;

namespace Tests
{
    /// <summary>The REPORT panel's Generate Report, in the program as it starts: the PDF it writes.</summary>
    public class ReportTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "reptest-" + Guid.NewGuid().ToString("N"));
        private readonly string oldDir = Environment.CurrentDirectory;

        public ReportTests()
        {
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;   // the report lands in C:\BRIVATRA\AppData\Report
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(work, true);
        }

        [Fact]
        public void GenerateReportWritesTheDemoWatermarkedPdf()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            HostApplication.HostApplication form = null;
            try
            {
                form = new HostApplication.HostApplication();
                Host host = HostTests.LoadApplication(form, "Framework Test Solution");

                ReportModulePanel panel = host.ModuleManager.ActiveModule.Panels.OfType<ReportModulePanel>().Single();
                Control generate = panel.Controls.Find("btnGenerateReport", true).Single();
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(generate, new object[] { EventArgs.Empty });

                string pdf = FWAppObj.GetAppReportPath() + "\\report.pdf";
                Assert.True(File.Exists(pdf));
                using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
                {
                    string text = string.Concat(doc.GetPages().Select(p => p.Text)).Replace(" ", "");
                    Assert.Contains("FrameworkTestSolutionReport", text);
                    Assert.Contains("DEMO", text);
                }
            }
            finally
            {
                closer.Dispose();
                if (form != null)
                    form.Close();
                FWAppObj.FWHost = previous;
            }
        }
    }
}
