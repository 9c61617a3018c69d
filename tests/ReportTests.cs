using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.ReportModuleObj.Beta_Impl_Files;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.TestListObj;
using Xunit;

namespace Tests
{
    /// <summary>The REPORT panel's Generate Report, in the program as it starts: the PDF it writes of the results.</summary>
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
        public void GenerateReportWritesBothTestsResultsUnderTheDemoWatermark()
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

                // Two tests with a range limit; their results written as a test method writes them.
                Func<string, string, TestNode> test = (name, tag) => new TestNode { TestNodeName = name, Tag = tag, GroupTag = "RX", IsConditional = false,
                    ComplianceLimit = new ComplianceLimit { LimitType = LimitType.Range, LowerLimit = "0", UpperLimit = "1", Unit = "V" } };
                FWAppObj.TestTree = new TestTree { Node = new TestNode { TestNodeName = "Receiver", Tag = "RX", IsGroup = true,
                    ListTreeNode = new List<TestNode> { test("Eye Height", "EYEH"), test("Eye Width", "EYEW") } } };
                ResultReport.AllResults.listResults?.Clear();
                ResultReport.WriteMeasValue("EYEH", "Amplitude", 0.25, "V", 0.001);
                ResultReport.WriteResult("EYEH", "0.42");
                ResultReport.WriteMeasValue("EYEW", "Opening", 0.5, "V", 0.001);
                ResultReport.WriteResult("EYEW", "1.5");

                ReportModulePanel panel = host.ModuleManager.ActiveModule.Panels.OfType<ReportModulePanel>().Single();
                Control generate = panel.Controls.Find("btnGenerateReport", true).Single();
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(generate, new object[] { EventArgs.Empty });

                string pdf = FWAppObj.GetAppReportPath() + "\\report.pdf";
                Assert.True(File.Exists(pdf));
                using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
                {
                    string text = string.Concat(doc.GetPages().Select(p => p.Text)).Replace(" ", "");
                    Assert.Contains("FrameworkTestSolutionReport", text);
                    Assert.Contains("1.EyeHeightPass/FailStats:PassTestLimits", text);
                    Assert.Contains("Amplitude:250.0000mV", text);
                    Assert.Contains("2.EyeWidthPass/FailStats:FailTestLimits", text);
                    Assert.Contains("Opening:500.0000mV", text);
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

        [Fact]
        public void DeleteResultsDialogKeepsOnlyTheResultsOfTheTickedCondition()
        {
            // "Hot" is also in the test name and in the longer condition "Hotter".
            Func<string, ResultsContainer> result = condition => new ResultsContainer { TestName = "Hot Plug", TestTag = "HP", IsConditional = true,
                Condition = new ConditionIteration { lTestVars = new List<TestVar> { new TestVar { Variable = condition } } } };
            List<ResultsContainer> previous = ResultReport.AllResults.listResults;
            ResultReport.AllResults.listResults = new List<ResultsContainer> { result("Hot"), result("Cold"), result("Hotter") };
            try
            {
                using (DetailedDeleteResultsDlg dialog = new DetailedDeleteResultsDlg(new TestNode { TestNodeName = "Hot Plug", Tag = "HP" }))
                {
                    BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
                    CheckedListBox conditions = (CheckedListBox)typeof(DetailedDeleteResultsDlg).GetField("clistbox_Conditions", field).GetValue(dialog);
                    ListView results = (ListView)typeof(DetailedDeleteResultsDlg).GetField("listViewResults", field).GetValue(dialog);
                    conditions.SetItemChecked(conditions.Items.IndexOf("Hot"), true);
                    typeof(DetailedDeleteResultsDlg).GetMethod("clistbox_Conditions_SelectedIndexChanged", field).Invoke(dialog, new object[] { conditions, EventArgs.Empty });
                    Assert.Equal(new[] { "Hot Plug (Hot)" }, results.Items.Cast<ListViewItem>().Select(i => i.Text));
                }
            }
            finally
            {
                ResultReport.AllResults.listResults = previous;
            }
        }

        [Fact]
        public void ReportTableCellsWithACommaOrALineBreakReloadAsOneCell()
        {
            TablePlot table = new TablePlot();
            table.AddColumnHeader(new List<string> { "Lane, Gen", "Result" });
            table.AddData("Preset, 4", new List<string> { "Pass\nretried", "1,5" });
            TablePlot loaded = new TablePlot();
            loaded.LoadFromStream(table.WriteToStream(Path.Combine(work, "cells.csv")));
            Assert.Equal(new[] { "Lane  Gen", "Result" }, loaded.lColumnTitle);
            Assert.Equal(new[] { "Preset  4" }, loaded.lRowTitle);
            Assert.Equal(new[] { "Pass retried", "1 5" }, loaded.lValues.Single());
        }
    }
}
