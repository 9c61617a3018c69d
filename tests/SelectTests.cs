using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.TestListObj;
using Xunit;

namespace Tests
{
    /// <summary>The SELECT panel of a loaded application, driven through its own buttons' handlers.</summary>
    public class SelectTests
    {
        private static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        private static void Click(object panel, string handler) =>
            panel.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { panel, EventArgs.Empty });

        /// <summary>Fills the next modal dialog's text fields (field name to text), then lets
        /// <paramref name="more"/> set its other controls, and presses its OK.</summary>
        private static Timer Answer(Dictionary<string, string> fields, Action<Form> more = null)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dlg == null)
                    return;
                timer.Stop();
                foreach (var kv in fields)
                    ((Control)Field(dlg, kv.Key)).Text = kv.Value;
                more?.Invoke(dlg);
                ((Button)Field(dlg, "btnOK")).PerformClick();
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void SelectAddsAGroupAndATestAndSavesThemWhereTheTreeIsLoaded()
        {
            Host previous = FWAppObj.FWHost;
            File.Delete(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini");
            // The Framework's own folder, which the program gives it when it is loaded without a project.
            FWAppObj.SetAppPath(@"C:\BRIVATRA\Framework Test Solution");
            string saved = FWAppObj.GetAppConfigPath() + "\\TestTree.xml";
            File.Delete(saved);
            File.Delete(saved + ".BRIVATRACrypt");
            var shown = new List<string>();
            Timer closer = FenvoDexTests.CloseDialogs(shown);
            var form = new HostApplication.HostApplication();
            try
            {
                Host host = HostTests.LoadApplication(form, "Framework Test Solution");
                closer.Stop();
                var panel = host.ModuleManager.ActiveModule.Panels.OfType<StdPanelTestSelection>().Single();

                using (Answer(new Dictionary<string, string> { ["TextTestGroup"] = "Receiver", ["txtTestGroupTag"] = "RX" }))
                    Click(panel, "btnAddGroup_Click");
                using (Answer(new Dictionary<string, string> { ["TextAddTestName"] = "Jitter Tolerance", ["TextTestTag"] = "JTOL", ["TextTestImplMethod"] = "RunJtol" }))
                    Click(panel, "btnAddTest_Click");
                // A Load Module test with a module that is not the list's first.
                using (Answer(new Dictionary<string, string> { ["TextAddTestName"] = "SigTest Eye", ["TextTestTag"] = "SIGEYE", ["TextTestImplMethod"] = "Eye" },
                    dlg => { ((RadioButton)Field(dlg, "rbLoadModule")).Checked = true; ((ComboBox)Field(dlg, "cbBoxModule")).SelectedItem = "SigTestMeasurementStepModule"; }))
                    Click(panel, "btnAddTest_Click");
                Click(panel, "btnSave_Click");

                FWAppObj.TestTree = null;
                panel.LoadTemplate();
                TestNode root = FWAppObj.TestTree.Node;
                Assert.Equal(new[] { "Receiver", "RX" }, new[] { root.TestNodeName, root.Tag });
                TestNode test = root.ListTreeNode[0];
                Assert.Equal(new[] { "Jitter Tolerance", "JTOL", "RunJtol", "RX" }, new[] { test.TestNodeName, test.Tag, test.RunCommad, test.GroupTag });
                TestNode module = root.ListTreeNode[1];
                Assert.Equal(new object[] { "SIGEYE", TestType.Module, "SigTestMeasurementStepModule" }, new object[] { module.Tag, module.TestType, module.CustomModuleName });
            }
            finally
            {
                closer.Dispose();
                form.Close();
                FWAppObj.FWHost = previous;
            }
        }
    }
}
