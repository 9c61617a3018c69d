using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppFrameWork;
using Xunit;

namespace Tests
{
    /// <summary>The program's window, started as Program.Main starts it.</summary>
    public class HostTests
    {
        internal static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(120);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>Shows the program's window and double-clicks an application in its list, as a user loads one.</summary>
        internal static Host LoadApplication(HostApplication.HostApplication form, string app)
        {
            form.Show();
            Host host = FWAppObj.FWHost;
            ListBox list = null;
            Pump(() => (list = form.Controls.Find("lstModules", true).FirstOrDefault() as ListBox) != null);
            list.SelectedItem = app;
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
            Pump(() => host.ModuleManager.ActiveModule?.AppDisplayName == app);
            return host;
        }

        /// <summary>Opens the RUN tab and clicks Run Tests, as a user does. The panel's window is made
        /// when its tab shows; until then Mono runs its Invoke calls on the run thread itself.</summary>
        internal static void ClickRunTests(AppFrameWork.RunTestObj.RunTestPanel run)
        {
            TabPage page = (TabPage)run.Parent;
            ((TabControl)page.Parent).SelectedTab = page;
            Pump(() => run.IsHandleCreated);
            run.GetType().GetMethod("btnRun_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(run, new object[] { run, EventArgs.Empty });
        }

        [Fact]
        public void HostListsInstalledModulesLoadsOneAndSavesItOnClose()
        {
            Host previous = FWAppObj.FWHost;
            string activeApp = FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini";
            File.Delete(activeApp);
            var shown = new System.Collections.Generic.List<string>();
            var closer = FenvoDexTests.CloseDialogs(shown);
            try
            {
                var form = new HostApplication.HostApplication();
                form.Show();
                Host host = FWAppObj.FWHost;
                Assert.NotNull(host);
                Assert.NotSame(previous, host);

                // With no last application, start-up ends on the list of installed modules.
                ListBox list = null;
                Pump(() => (list = form.Controls.Find("lstModules", true).FirstOrDefault() as ListBox) != null);
                string[] installed = host.ModuleManager.Modules.Select(m => m.AppDisplayName).ToArray();
                Assert.Contains("Rx Test Solution", installed);
                Assert.Equal(installed, list.Items.Cast<string>().ToArray());

                list.SelectedItem = "Rx Test Solution";
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
                Pump(() => host.ModuleManager.ActiveModule.AppDisplayName == "Rx Test Solution");
                Assert.Equal("Rx Test Solution", form.Text);

                form.Close();
                Assert.Equal("Rx Test Solution", host.PropertyBag.GetActiveApp());
            }
            finally
            {
                closer.Dispose();
                FWAppObj.FWHost = previous;
            }
        }

        private static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>Clicks a button of the host's menu bar.</summary>
        private static void Click(Form form, string button) =>
            ((ToolStripMenuItem)Field(Field(form, button), "MenuItem")).PerformClick();

        private static Control DutManufacturer(Host host) =>
            host.ModuleManager.ActiveModule.Panels.OfType<SessionInfoPanel>().Single().Controls["DUTManufacturer"];

        [Fact]
        public void AnApplicationChosenFromTheListLeavesTheOpenProjectsFolder()
        {
            Host previous = FWAppObj.FWHost;
            string previousPath = FWAppObj.GetAppPath();
            string activeApp = FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini";
            File.Delete(activeApp);
            string project = Path.Combine(Path.GetTempPath(), "ProjA-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(project);
            var closer = FenvoDexTests.CloseDialogs(new System.Collections.Generic.List<string>());
            try
            {
                // The folder of the project open before the application is chosen.
                FWAppObj.SetAppPath(project);
                var form = new HostApplication.HostApplication();
                LoadApplication(form, "Rx Test Solution");
                form.Close();
                string rxFolder = FWAppObj.GetAppPath();
                Assert.False(File.Exists(project + "\\AppData\\PropertyFile.ini"));

                // Another application without a project keeps a folder of its own.
                File.Delete(activeApp);
                form = new HostApplication.HostApplication();
                LoadApplication(form, "Framework Test Solution");
                form.Close();
                Assert.NotEqual(rxFolder, FWAppObj.GetAppPath());
            }
            finally
            {
                closer.Dispose();
                File.Delete(activeApp);
                FWAppObj.SetAppPath(previousPath);
                FWAppObj.FWHost = previous;
                Directory.Delete(project, true);
            }
        }

        [Fact]
        public void NewProjectKeepsItsSessionValueThroughSaveAndTheNextStart()
        {
            Host previous = FWAppObj.FWHost;
            string previousPath = FWAppObj.GetAppPath();
            string activeApp = FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini";
            File.Delete(activeApp);
            string location = Path.Combine(Path.GetTempPath(), "projects-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            // The New dialog is answered; any other modal form (the demo notice) is closed.
            var answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += delegate
            {
                foreach (Form dlg in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    if (dlg is HostApplication.ProjectSetup.DlgNewProjectSource)
                    {
                        ((Control)Field(dlg, "txtApplicationName")).Text = "AppA";
                        ((Control)Field(dlg, "txtDirectory")).Text = location;
                        ((Control)Field(dlg, "txtProjectName")).Text = "ProjA";
                        ((Button)dlg.AcceptButton).PerformClick();
                    }
                    else
                        dlg.Close();
                }
            };
            answer.Start();
            try
            {
                var form = new HostApplication.HostApplication();
                Host host = LoadApplication(form, "Framework Test Solution");

                Click(form, "btnNewTest");
                Assert.Equal("AppA", form.Text);
                DutManufacturer(host).Text = "AcmeA";
                Click(form, "buttonItem1");
                form.Close();

                var restarted = new HostApplication.HostApplication();
                restarted.Show();
                host = FWAppObj.FWHost;
                Pump(() => host.ModuleManager.ActiveModule?.ProjectInfo?.ProjectName == "ProjA" && host.IsAppLoaded);
                Assert.Equal("AcmeA", DutManufacturer(host).Text);
                restarted.Close();
            }
            finally
            {
                answer.Dispose();
                File.Delete(activeApp);
                FWAppObj.SetAppPath(previousPath);
                FWAppObj.FWHost = previous;
                Directory.Delete(location, true);
            }
        }
    }
}
