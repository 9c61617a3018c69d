using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The receiver-test module (012) in the framework started as the host starts it: found in the
    /// module folder that AppConfig.cfg names, loaded and initialised, with its calibration and
    /// margin panels.
    /// </summary>
    public class IxraTraTests
    {
        [Fact]
        public void FrameworkFindsLoadsAndInitialisesRxTestSolution()
        {
            Host previous = FWAppObj.FWHost;
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            try
            {
                Host host = new Host();
                FWAppObj.FWHost = host;
                // A folder that isn't there: BASELIB in AppConfig.cfg names the real one.
                Assert.True(host.ModuleManager.Initialize(Path.Combine(Path.GetTempPath(), "no-such-module-folder")));
                ModuleInfo info = host.ModuleManager.Modules.Single(m => m.AppDisplayName == "Rx Test Solution");
                Assert.Equal("IxraTra.dll", Path.GetFileName(info.ModulePath));

                // As HostApplication.ReLoadModule: load, hand the project over, initialise.
                Assert.True(host.ModuleManager.LoadModule("Rx Test Solution"));
                IModule module = host.ModuleManager.ActiveModule;
                Assert.Equal("IxraTra.IxraTra", module.GetType().FullName);
                module.ProjectInfo = new ProjectInfoContainer { AppName = "Rx Test Solution", BaseAppName = "Rx Test Solution", Path = "", ProjectName = "" };
                Assert.True(module.Initiaize(host));

                List<string> panels = module.Panels.Select(p => p.GetType().Name).ToList();
                int cal = panels.IndexOf("MyCalPanel");
                int margin = panels.IndexOf("MarginSearchTestPannel");
                Assert.Equal("Calibration", module.Panels[cal].DisplayName);
                Assert.Equal("Margin Test", module.Panels[margin].DisplayName);
                // Both go in ahead of the last two panels, calibration first; the report panel is the module's own.
                Assert.Equal(new[] { cal + 1, panels.Count - 3 }, new[] { margin, margin });
                Assert.Contains("SinkTestReportPanel", panels);
                Assert.DoesNotContain("ReportModulePanel", panels);
            }
            finally
            {
                closer.Dispose();
                FWAppObj.FWHost = previous;
            }
        }

        [Fact]
        public void CalibrationOfOnePointGivesTheSettingInProportion()
        {
            // A calibration that meets its target at its first setting writes a plot of one point:
            // setting 800 measured 0.8, so a target of 1.2 asks for setting 1200.
            string previous = FWAppObj.GetAppPath();
            FWAppObj.SetAppPath(@"C:\BRIVATRA\IxraTra One Point");
            try
            {
                Assembly ixra = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "IxraTra.dll"));
                object plot = Activator.CreateInstance(ixra.GetType("IxraTra.CalDataPlot"));
                plot.GetType().GetField("TestTag").SetValue(plot, "LaunchAmplitudeCal");
                plot.GetType().GetMethod("AddData").Invoke(plot, new object[] { "800", "0.8" });
                plot.GetType().GetMethod("WriteToStream").Invoke(plot, null);
                MethodInfo getSetting = ixra.GetType("IxraTra.TestImplementation.CalVariableStorage").GetMethod("GetSetting", new[] { typeof(double), typeof(string) });
                Assert.Equal(1200, (double)getSetting.Invoke(null, new object[] { 1.2, "LaunchAmplitudeCal" }), 6);
            }
            finally
            {
                FWAppObj.SetAppPath(previous);
            }
        }
    }
}
