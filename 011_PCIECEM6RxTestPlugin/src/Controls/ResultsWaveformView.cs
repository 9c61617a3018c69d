/*
 * A modal picker that lists waveform files in groups and hands the caller either the selected rows
 * or files chosen through a file browser. The caller fills the list with SetResultWaveforms, shows
 * the form, and after OK reads Waveform and TestMode. Browse sets IsUserWaveform, which switches
 * both properties from the list selection to the browsed file names, and then closes the form with
 * OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using AppFrameWork;
using AppFrameWork.DebugConsole;

using static PCIECEM6RxTestPlugin.PCIEDecoder;

using PCIECEM6RxTestPlugin.Controls;

namespace PCIECEM6RxTestPlugin.Controls
{
    public class ResultsWaveformView : Form
    {
        /// <summary>
        /// Control that collects TestResults Waveforms for Rx Tests
        /// </summary>
        public ResultsWaveformView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so clicking any column selects the whole row rather
            // than only the first cell.
            listViewWaveforms.FullRowSelect = true;
        }

        public string SelectedGroup
        {
            get
            {
                // Returns null when nothing is selected. Otherwise it returns the test mode stored
                // in the Tag of the first selected row's group by SetResultWaveforms.
                return listViewWaveforms.SelectedItems.Count > 0
                    ? listViewWaveforms.SelectedItems[0].Group.Tag.ToString() : null;
            }
        }

        public IEnumerable<string> SelectedPath
        {
            get
            {
                // Deferred LINQ: the selection is read each time the result is enumerated, not
                // when the property is read.
                return listViewWaveforms.SelectedItems.Cast<ListViewItem>()
                    .Select(lv => lv.Tag.ToString());
            }
        }

        private bool IsUserWaveform
        {
            get; set;
        }

        public string TestMode
        {
            // Browsed files belong to no group, so their test mode is the empty string.
            get { return IsUserWaveform ? "" : SelectedGroup; }
        }

        public IEnumerable<string> Waveform
        {
            // The setter fills only the backing field; the getter returns that field only after
            // IsUserWaveform has been set.
            get { return IsUserWaveform ? _Waveform : SelectedPath; }
            set { _Waveform = value; }
        }

        IEnumerable<string> _Waveform = null;

        public void SetResultWaveforms(IEnumerable<WaveformLocationEntry> wfmLocations)
        {
            foreach (var wfm in wfmLocations)
            {
                // Overwritten on every pass, so the label ends up showing the last entry's path.
                lblPCIEWaveformPath.Text = wfm.Path;
                var group = new ListViewGroup
                {
                    Header = wfm.Description,
                    HeaderAlignment = HorizontalAlignment.Left,
                    Name = wfm.Description.Replace(" ", ""),
                    Tag = wfm.TestMode
                };

                // The number column starts again at 0 in each group. For example, Files
                // {"dir\x.bin","dir\y.bin"} gives rows "0 x.bin" and "1 y.bin", each with its full
                // path in Tag.
                var items = new List<ListViewItem>(wfm.Files.Select((v, i) => new ListViewItem(new[] { i.ToString(), Path.GetFileName(v) }, group) { Tag = v }));
                listViewWaveforms.Groups.Add(group);
                listViewWaveforms.Items.AddRange(items.ToArray());
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "Waveform files |*.bin;*.trc;*.wfm";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // This is the only place the flag becomes true. The handler closes with OK itself,
                // so no list selection is needed.
                IsUserWaveform = true;
                Waveform = openFileDialog.FileNames;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private Button btnOK;
        private Button btnCancel;
        private ListView listViewWaveforms;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Button buttonBrowse;
        private Label lblPCIEWaveformPath;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.listViewWaveforms = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.lblPCIEWaveformPath = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(302, 286);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 29);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(375, 286);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(71, 29);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // listViewWaveforms
            // 
            this.listViewWaveforms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewWaveforms.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewWaveforms.Location = new System.Drawing.Point(4, 40);
            this.listViewWaveforms.Margin = new System.Windows.Forms.Padding(2);
            this.listViewWaveforms.Name = "listViewWaveforms";
            this.listViewWaveforms.Size = new System.Drawing.Size(439, 242);
            this.listViewWaveforms.TabIndex = 3;
            this.listViewWaveforms.UseCompatibleStateImageBehavior = false;
            this.listViewWaveforms.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "No.";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Filename";
            this.columnHeader2.Width = 580;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonBrowse.Location = new System.Drawing.Point(7, 286);
            this.buttonBrowse.Margin = new System.Windows.Forms.Padding(2);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(120, 29);
            this.buttonBrowse.TabIndex = 4;
            this.buttonBrowse.Text = "Browse Waveform";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // lblPCIEWaveformPath
            // 
            this.lblPCIEWaveformPath.AutoSize = true;
            this.lblPCIEWaveformPath.Location = new System.Drawing.Point(13, 15);
            this.lblPCIEWaveformPath.Name = "lblPCIEWaveformPath";
            this.lblPCIEWaveformPath.Size = new System.Drawing.Size(0, 13);
            this.lblPCIEWaveformPath.TabIndex = 5;
            // 
            // ResultsWaveformView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 318);
            this.Controls.Add(this.lblPCIEWaveformPath);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.listViewWaveforms);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ResultsWaveformView";
            this.ShowIcon = false;
            this.Text = "Select Waveforms";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
