/*
 * Shows one SigTest run: a status badge, the waveform path, measured eye height and width, an eye
 * picture and a list of other result pairs. SetRunning starts a run and empties the list. Either
 * PopulateResult overload then hands results to RunLocal, which runs the update on the UI thread.
 * Both paths end in HandleKeyValues, which sends each key to the path label and eye image, drops
 * it, or adds it as a new row.
 */
using static PCIECEM6RxTestPlugin.PCIECEMStandardCalMethod;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PCIECEM6RxTestPlugin.Controls
{
    public partial class SigTestView : UserControl
    {
        double ewMin = 0, ewMax = 0, ehMin = 0, ehMax = 0;

        public SigTestView()
        {
            InitializeComponent();
        }
        public void SetEyeLimits(double dEWMin, double dEWMax, double dEHMin, double dEHMax)
        {
            ewMin = dEWMin;
            ewMax = dEWMax;
            ehMin = dEHMin;
            ehMax = dEHMax;
        }

        /// <summary>
        /// Update repaints at once rather than waiting for the next paint message.
        /// </summary>
        public void SetRunning(string waveform)
        {
            RunLocal(() =>
            {
                labelSigTestStatus.BackColor = Color.Yellow;
                labelSigTestStatus.ForeColor = Color.Black;
                labelSigTestStatus.Text = "Running";
                labelSigTestPath.Text = waveform;
                listViewResults.Items.Clear();
                Update();
            });
        }

        /// <summary>
        /// Unlike the other setters, this changes the labels directly without RunLocal, so it must
        /// be called on the UI thread.
        /// </summary>
        public void SetWaiting()
        {
            labelSigTestStatus.BackColor = Color.LightGray;
            labelSigTestStatus.ForeColor = Color.Black;
            labelSigTestStatus.Text = "Waiting...";
            labelSigTestPath.Text = "";
            Update();
        }

        public void PopulateResult(SigTestResult result)
        {
            RunLocal(() =>
            {
                HandleResults(result.Results);
            });
        }

        public void PopulateResult(IEnumerable<double> eye, IDictionary<string, string> all)
        {
            RunLocal(() =>
            {
                HandleEyeResults(eye, all);
            });
        }

        /// <summary>
        /// The eye values are read by position: element 0 is height in volts, shown in millivolts,
        /// and element 1 is width, shown as is in picoseconds. For example, {0.0152, 45.3} shows
        /// 15.2000mV and 45.3000ps. Any other count leaves both labels unchanged.
        /// </summary>
        void HandleEyeResults(IEnumerable<double> eyeResult, IDictionary<string, string> allResult)
        {
            // Handle target eye measurement
            if (eyeResult.Count() == 2)
            {
                double dEH = eyeResult.ElementAt(0);
                double dEW = eyeResult.ElementAt(1);

                valMeasuredEH.Text = (dEH * 1000.0).ToString("0.0000mV");
                valMeasuredEW.Text = dEW.ToString("0.0000ps");
            }

            // Handle other results.  Assumes the test is completed.
            if (allResult.Count > 0)
            {
                labelSigTestStatus.Text = "Completed";
                labelSigTestStatus.BackColor = Color.Green;
                labelSigTestStatus.ForeColor = Color.White;

            }
            HandleKeyValues(allResult);
        }

        void HandleResults(Dictionary<string, string> results)
        {
            // A result is usable only if it is non-null and non-empty, and its Pass / Fail entry
            // reads pass or fail in any letter case. Otherwise the badge turns red and no rows are
            // added.
            if (results == null || results.Count <= 0 || (results["Pass / Fail"].ToLower() != "pass" && results["Pass / Fail"].ToLower() != "fail"))
            {
                // Didn't get a usable result.  Probably some kind of error.
                labelSigTestStatus.Text = "Unable to complete test";
                labelSigTestStatus.BackColor = Color.Red;
                labelSigTestStatus.ForeColor = Color.White;

                return;

            }

            labelSigTestStatus.Text = "Completed";
            labelSigTestStatus.BackColor = Color.Green;
            labelSigTestStatus.ForeColor = Color.White;
            HandleKeyValues(results);
        }


        /// <summary>
        /// Rows are only appended here, so a second call with no SetRunning in between adds the
        /// same rows again.
        /// </summary>
        void HandleKeyValues(IDictionary<string, string> results)
        {
            foreach (KeyValuePair<string,string> kv in results)
            {
                switch (kv.Key)
                {
                    case "File Name":
                        labelSigTestPath.Text = kv.Value;

                        // try and attach the image of the Eye.  This file is created
                        // adjacent to the waveform when the measurement completes.
                        string basePath = kv.Value.Substring(0,kv.Value.LastIndexOf('.'));
                        try
                        {
                            using (FileStream fs = new FileStream(basePath+ "Eye.png", FileMode.Open, FileAccess.Read))
                            using (Image img = Image.FromStream(fs))
                            {
                                // The picture is copied into a new Bitmap because an Image from
                                // FromStream depends on its stream, which the using blocks close
                                // right after.
                                pictureBoxEyeDiagram.Image = new Bitmap(img);
                            }
                            pictureBoxEyeDiagram.Visible = true;
                        }
                        catch
                        {
                            // Eye diagram isn't available for some reason, hide the container
                            pictureBoxEyeDiagram.Visible = false;
                        }
                        break;

                    case "Pass / Fail":
                        // Ignore
                        break;

                    case "SigTest Version":
                        // Ignore
                        break;

                    case "Date":
                        // Ignore
                        break;

                    case "Time":
                        // Ignore
                        break;

                    default:
                        listViewResults.Items.Add(new ListViewItem(new string[] { kv.Key, kv.Value }));
                        break;
                }
            }
        }

        /// <summary>
        /// Invoke blocks the calling thread until the action has run on the UI thread. On the UI
        /// thread itself, the action runs directly.
        /// </summary>
        void RunLocal(System.Action action)
        {
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        private void listViewResults_SelectedIndexChanged(object sender, EventArgs e)
        {
           
        }

        private void pictureBoxEyeDiagram_Click(object sender, EventArgs e)
        {

        }
    }
}
