/*
 * Runs SigTest eye measurements on waveform files the user picks, with one result tab per file.
 * RunOnClick collects the files, and Run builds a SigTestView per file inside the shared
 * TabbedSigTestView. Run then measures in a background task whose per-index callbacks update the
 * matching view, and finally shows the overall result. GetTemplatePath picks the template from
 * application properties and falls back to a built-in file chosen by data rate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

using AppFrameWork;
using AppFrameWork.ControlObjects;
using AppFrameWork.DebugConsole;

using System.Windows.Forms.DataVisualization.Charting;
using System.Threading.Tasks;

namespace PCIECEM6RxTestPlugin.Controls
{
    public class RunSigTest : FWControlWrapper
    {
        TabbedSigTestView _SigTestView;
        static CancellationToken SigTestCancellationToken;
        List<SigTestView> SigTestViewCollection;

        public TabbedSigTestView SigTestView
        {
            get
            {
                // Recreated when it is missing or disposed, so a run started after the user closes
                // the window gets a fresh form.
                if (_SigTestView == null || _SigTestView.IsDisposed)
                {
                    _SigTestView = new TabbedSigTestView();
                }
                return _SigTestView;
            }
        }

        public override string RunOnClick()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Waveform files |*.bin;*.trc;*.wfm";
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var filenames = openFileDialog.FileNames;
                Run(filenames);
            }
            return "";
        }
        private string GetTemplatePath()
        {
            // With SigTest 6 the property value is returned without checking that the file exists.
            if (PCIECEMStandardCalMethod.IsSigTest6)
            {
                FWDebug.PrintLine("Getting template file.");
                return FWAppObj.GetProperty("SigtestPhoenixTemplate");
            }
            else
            {
                FWDebug.PrintLine("Getting template file.");
                string template = FWAppObj.GetProperty("SigTestTemplateFile");
                string sigtestVersion = "4.0.38";
                string sigtestInstallDir = @"C:\Program Files (x86)\SigTest {0}\templates\";
                string sigTestVersion = "0.0";
                if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                {
                    sigTestVersion = FWAppObj.GetProperty("Gen4SigTestVersion");
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    sigTestVersion = FWAppObj.GetProperty("Gen5SigTestVersion");
                }
                else if (FWAppObj.GetAppName().Contains("6.0"))
                {
                    sigTestVersion = FWAppObj.GetProperty("Gen6SigTestVersion");
                }
                else
                {
                    sigTestVersion = FWAppObj.GetProperty("Gen3SigTestVersion");
                }

                // The versioned install directory is used only when the version property is
                // non-empty and that directory exists on disk.
                if (!string.IsNullOrEmpty(sigTestVersion) && Directory.Exists(string.Format(sigtestInstallDir, sigTestVersion)))
                {
                    sigtestVersion = sigTestVersion;
                    sigtestInstallDir = string.Format(sigtestInstallDir, sigTestVersion);
                }
                // The configured template wins if it exists either as given or relative to the
                // install directory. Otherwise a default is chosen by data rate.
                if (template != "" && (File.Exists(template) || File.Exists(sigtestInstallDir + template)))
                {
                    return template;
                }
                else
                {
                    // Gen4 and Gen3 need an exact match while Gen5 uses Contains. Gen3 then
                    // chooses by device type, and any other rate gets the empty string.
                    if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                        return @"PCIE_4_0_RX_CAL\PCIE_4_16GB_CEM_Rj_Sj_CAL.dat";
                    else if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
                        return @"PCIE_5_0_RX_CAL\PCIE_5_32GB_Rj_Sj_CAL.dat";
                    else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                    {
                        if(FWAppObj.GetProperty("DeviceType") == "Add In Card")
                            return @"PCIE_3_0_RX_CAL\PCIE_3_8GB_CEM_Rx_CARD_CAL.dat";
                        else
                            return @"PCIE_3_0_RX_CAL\PCIE_3_8GB_CEM_Rx_SYS_CAL.dat";
                    }
                    else
                        return "";
                }
            }
        }

        private void Run(string[] waveforms)
        {
            var method = new PCIECEMStandardCalMethod();
            string Template = GetTemplatePath();
            // Runs the action directly on the UI thread, or marshals it there through Invoke when
            // called from another thread.
            var invokeHelper = new Action<Control, Action<Control>>((Control ctrl, Action<Control> action) =>
            {
                if (ctrl.InvokeRequired)
                {
                    ctrl.Invoke(new Action(() => { action(ctrl); }));
                }
                else
                {
                    action(ctrl);
                }
            });


            // The old tabs are cleared and the limits are set before new tabs are added, so every
            // tab of this run shares the same limits.
            SigTestView.ClearTabs();
            SigTestView.SetLimits(PCIECEMStandardCalMethod.EyeWidthToMatchMin,PCIECEMStandardCalMethod.EyeWidthToMatchMax, PCIECEMStandardCalMethod.EyeHeightToMatchMin, PCIECEMStandardCalMethod.EyeHeightToMatchMax);
            SigTestViewCollection = new List<SigTestView>();
            foreach (var item in waveforms)
            {
                var view = new SigTestView();
                var tab = new TabPage();

                // Views are stored in the same order as waveforms, because the measurement
                // callbacks find a file's view by its index i.
                SigTestViewCollection.Add(view);
                view.SetEyeLimits(PCIECEMStandardCalMethod.EyeWidthToMatchMin, PCIECEMStandardCalMethod.EyeWidthToMatchMax, PCIECEMStandardCalMethod.EyeHeightToMatchMin, PCIECEMStandardCalMethod.EyeHeightToMatchMax);
                var file = Path.GetFileName(item);

                tab.Controls.Add(view);
                tab.Name = file;
                tab.Padding = new System.Windows.Forms.Padding(3);
                tab.Size = new System.Drawing.Size(621, 503);
                tab.TabIndex = 0;
                tab.Text = file;
                tab.UseVisualStyleBackColor = true;
                view.Dock = DockStyle.Fill;

                invokeHelper(SigTestView, (ctrl) => { (ctrl as TabbedSigTestView).AddTab(tab); });
                invokeHelper(view, (ctrl) => { (ctrl as SigTestView).SetWaiting(); });
            }

            var method2 = new PCIECEMStandardCalMethod();

            // The measurement runs off the UI thread. The first callback marks view i as running
            // with its file, and the second passes view i its value and full results.
            Task.Run<List<double>>(() =>
            {
                return method2.GetNSigTestMeasurementsParellel2(method2.SigTestDefaultEyeMeasString(), GetTemplatePath(), false, 0, 0, waveforms.Count(), false, waveforms.ToList(),
                i =>
                {
                    SigTestViewCollection.ElementAt(i).SetRunning(waveforms[i]);
                }, (i, val, all) =>
                 {
                     SigTestViewCollection.ElementAt(i).PopulateResult(val, all);
                 });
            }).ContinueWith((action) =>
            {
                // Result rethrows if the task faulted. The list needs at least two entries, and
                // element 1 is passed before element 0.
                var list = action.Result;
                SigTestView.SetOverallResult(list[1], list[0]);
            });
                // This runs right after the task starts, so the window appears while the
                // measurements are still in progress.
                FWAppObj.LiveUpdateFormControl("SigTest", SigTestView);
        }

    }
}
