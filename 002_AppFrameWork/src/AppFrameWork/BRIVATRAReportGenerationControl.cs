/*
 * Provides a WinForms panel for choosing report formats (CSV, PDF and an optional XML box) and an
 * output folder, and runs report generation on a separate thread. The generate button first asks
 * the base panel to update its properties, then sets progress ranges from the chosen formats and
 * starts a thread on the report panel's GenerateReport. A second click while that run is active
 * aborts the thread and resets the UI. The worker reports back through UpdateProgressValue,
 * UpdateStatusMessage and EndReportGeneration, which use Invoke and the stored delegates to run
 * their work on the UI thread. ReportPanelRef must be set before generating, because the click
 * handler uses both panel references.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Diagnostics;
using System.Threading;

using DevComponents.DotNetBar;
using DevComponents.Editors;
using DevComponents.DotNetBar.Controls;

namespace AppFrameWork
{
    public class BRIVATRAReportGenerationControl : UserControl
    {
        #region Class Variables / Objects

        public delegate void DelegateReportGeneration(bool enable);
        /// <summary>
        /// Delegate types passed to Control.Invoke, so calls from the worker thread run their
        /// handlers on the thread that owns the controls.
        /// </summary>
        public delegate void DelegateEndReportGeneration();
        public delegate void DelegateUpdateStatus(string statusMsg);
        public delegate void DelegateUpdateProgressBar(int Value);
      

        /// <summary>
        /// Copies of the checkbox states. They are set by the constructor, the property setters and
        /// the checkbox handlers, and BtnGenerate_Click reads them to pick progress ranges.
        /// </summary>
        public bool m_SelectCSV;
        public bool m_SelectPDF;
        public bool m_SelectXML;
        
        public DelegateEndReportGeneration m_EndReportGeneration;
        public DelegateUpdateStatus m_UpdateStatusMsgDelegate;
        public DelegateUpdateProgressBar m_UpdateProgressBar;
        public DelegateReportGeneration m_ReportGeneration;

        /// <summary>
        /// Holds the worker started by BtnGenerate_Click. StopReportGeneration aborts it if it is
        /// still alive.
        /// </summary>
        public Thread ReportGenerationMethod;
        private IAppPanel m_BasePanelRef = null;
        private IBaseReportPanel m_ReportPanelRef = null;

        private bool m_XMLSupported = false;
        #endregion
        #region Class Properties

        public bool XMLSupported
        {
            // The checkbox's Visible value is read back into the field, so the checkbox, not the
            // field, decides the result.
            get
            {
                m_XMLSupported = chkBoxXML.Visible;
                return m_XMLSupported;
            }
            set
            {
                m_XMLSupported= value;
                chkBoxXML.Visible= m_XMLSupported;
            }
        }

        /// <summary>
        /// Exposes the label itself; code on the worker thread should change it only through
        /// UpdateStatusMessage, which marshals the call.
        /// </summary>
        public Label ReportStatusLable
        {
            get { return this.labStatusMsg; }
        }

        public CircularProgress  CircularProgressIndicator
        {
            get
            {
                return CirProgReportGeneration;
            }
        }

        public bool CSVReportSelected
        {
            get { return chkBoxCSV.Checked; }
            // Setting Checked also raises CheckedChanged, which refreshes the copied flags anyway,
            // except while a run is in progress.
            set 
            { 
                chkBoxCSV.Checked = value;
                this.m_SelectCSV = value;
            }
        }

        public bool PDFReportSelected
        {
            get { return chkBoxPDF.Checked; }
            set 
            { 
                chkBoxPDF.Checked = value;
                this.m_SelectPDF = value;
            }
        }

        public bool XMLReportSelected
        {
            get { return chkBoxXML.Checked; }
            set
            {
                chkBoxXML.Checked = value;
                this.m_SelectXML = value;
            }
        }

        public string ReportLocation
        {
            get { return TxtBoxReportLocation.Text; }
            set { TxtBoxReportLocation.Text = value; }
        }

        /// <summary>
        /// Progress boundaries for the CSV and PDF phases, recomputed on every click of the
        /// generate button before the worker starts.
        /// </summary>
        public int m_CSVProgressEndValue = 0;
        public int m_PDFProgStartValue = 0;
        public int m_PDFProgEndValue = 0;

        /// <summary>
        /// While true, the generate button acts as Cancel and both checkbox handlers ignore
        /// changes, so the copied flags stay fixed for the running job.
        /// </summary>
        public bool m_ReportGenerationInProgress = false;

        /// <summary>
        /// Write-only. The same object is cast to IAppPanel, so a value that does not implement
        /// IAppPanel throws InvalidCastException here, while null leaves both references null.
        /// </summary>
        public IBaseReportPanel ReportPanelRef
        {
            set 
            { 
               
                m_ReportPanelRef = value;
                m_BasePanelRef = (IAppPanel)value;

            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Never assigned in InitializeComponent, so Dispose skips it while it stays null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region C'Tor

        /// <summary>
        /// Binds the marshaling delegates to private handlers and copies the designer defaults into
        /// the flags. All three boxes start checked, so m_SelectXML starts true even though the XML
        /// box is then hidden.
        /// </summary>
        public BRIVATRAReportGenerationControl()
        {
            InitializeComponent();
            
            m_UpdateProgressBar = new DelegateUpdateProgressBar(UpdateProgressBarValue);
            m_UpdateStatusMsgDelegate = new DelegateUpdateStatus(UpdateReportGenerationStatus);
            m_EndReportGeneration = new DelegateEndReportGeneration(StopReportGeneration);
            m_SelectCSV = chkBoxCSV.Checked;
            m_SelectPDF = chkBoxPDF.Checked;
            m_SelectXML = chkBoxXML.Checked;
            m_XMLSupported = false;
            chkBoxXML.Visible = this.m_XMLSupported;
        }
        #endregion
        #region User Control Event Functions

        /// <summary>
        /// Aborts the worker only when a run is flagged and the thread is alive. An exception from
        /// Abort is logged, and the UI reset below still runs.
        /// </summary>
        private void StopReportGeneration()
        {
            try
            {
                try
                {
                    if (this.m_ReportGenerationInProgress == true)
                    {
                        if (ReportGenerationMethod != null)
                            if (ReportGenerationMethod.IsAlive == true)
                                ReportGenerationMethod.Abort();                    
                    }
                }
                catch (Exception Ex)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "StopReportGeneration : Tread Aborted (Expected) - ", Ex);
                }
                // The reset clears the flag, zeroes and hides the progress display, and restores
                // the button's start caption and symbol.
                this.CirProgReportGeneration.IsRunning = false;
                m_ReportGenerationInProgress = false;
                this.ProgBarReportGeneration.Value = 0;
                this.panProgressIndicator.Visible = false;
                BtnGenerate.Text = "Generate Report";
                BtnGenerate.Symbol = "\xF016";
            }
            catch (Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "StopReportGeneration- ", Ex);
            }


        }

        private void UpdateReportGenerationStatus(string statusMsg)
        {

            try
            {
                this.labStatusMsg.Text = statusMsg;
            }
            catch (Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "pnlReport : UpdateReportGenerationStatus() -> ", Ex);
            }
        }

        /// <summary>
        /// Invoke blocks the caller until StopReportGeneration finishes on the UI thread. When the
        /// running worker calls this, it is still alive while blocked, so the IsAlive check passes
        /// and Abort is called on it as well.
        /// </summary>
        public void EndReportGeneration()
        {
            this.Invoke(m_EndReportGeneration);
        }

        public void UpdateProgressValue(int progressValue)
        {
            // The target control only supplies the UI thread for Invoke; the delegate itself sets
            // the linear progress bar.
            this.CircularProgressIndicator.Invoke(this.m_UpdateProgressBar, new object[] { progressValue });
        }

        public void UpdateStatusMessage(string value)
        {
            this.ProgBarReportGeneration.Invoke(m_UpdateStatusMsgDelegate, new object[] { value });
        }

        /// <summary>
        /// Any exception from setting the value is logged and not rethrown, so it does not travel
        /// back through Invoke to the worker.
        /// </summary>
        private void UpdateProgressBarValue(int value)
        {
            try
            {
                this.ProgBarReportGeneration.Value = value;
            }
            catch (Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "pnlReport : UpdateProgressBarValue() -> ", Ex);
            }
        }

        private void BtnGenerate_Click(object sender, EventArgs e)
        {
            
            ThreadStart threadStart;
            try
            {

                // A click during a run cancels that run instead of starting another.
                if (this.m_ReportGenerationInProgress == true)
                {
                    StopReportGeneration();
                    return;
                }

                BtnGenerate.Text = "Cancel";
                BtnGenerate.Symbol = "\xF00D";
                // These defaults stay in place when neither CSV nor PDF is selected, for example
                // when only XML is checked.
                m_CSVProgressEndValue = 10;
                m_PDFProgStartValue = 30;
                m_PDFProgEndValue = 60;
                ProgBarReportGeneration.Value = 0;
                // If ReportPanelRef was never set, this throws, the catch below logs it, and no
                // thread starts.
                m_BasePanelRef.UpdateProperties();
               
                // Both formats: CSV fills 0–48 and PDF fills 50–98. PDF only: 0–98. CSV only: CSV
                // ends at 98, and the PDF values stay at 30 and 60.
                if ((m_SelectCSV == true) && (m_SelectPDF == true))
                {
                    m_CSVProgressEndValue = 48;
                    m_PDFProgStartValue = 50;
                    m_PDFProgEndValue = 98;
                }
                else if (m_SelectPDF == true)
                {
                    m_PDFProgStartValue = 0;
                    m_PDFProgEndValue = 98;
                }
                else if (m_SelectCSV == true ) 
                {
                    m_CSVProgressEndValue = 98;
                }

                CirProgReportGeneration.IsRunning = true;
                // The flag is set before Start, so an EndReportGeneration call from a fast worker
                // already sees a run in progress.
                this.m_ReportGenerationInProgress = true;
                    
                panProgressIndicator.Visible = true;
                threadStart = new ThreadStart(m_ReportPanelRef.GenerateReport);
                ReportGenerationMethod = new Thread(threadStart);
                ReportGenerationMethod.Start();

            }
            catch (Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BtnGenerate_Click() - ", Ex);
            }
        }

        /// <summary>
        /// Enables the generate button only when at least one box is checked. The hidden XML box
        /// still counts, so with CSV and PDF cleared but XML left checked by the designer, the
        /// button stays enabled.
        /// </summary>
        private void ChkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ReportGenerationInProgress == true)
                return;
            if ((chkBoxPDF.Checked == true) || (chkBoxCSV.Checked == true) || 
                (chkBoxXML.Checked == true) )
            {
                this.BtnGenerate.Enabled = true;
            }
            else
            {
                this.BtnGenerate.Enabled = false;
            }
            m_SelectCSV = chkBoxCSV.Checked;
            m_SelectPDF = chkBoxPDF.Checked;
            m_SelectXML = chkBoxXML.Checked;
        }

        /// <summary>
        /// OK and Yes are both accepted. A chosen path that no longer exists clears the text box
        /// and shows a message instead.
        /// </summary>
        private void BtnReportLocationSelect_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DialogResult result;
            try
            {
                PropertyBag propertyBag = FWAppObj.FWHost.PropertyBag;
                result =ReportLocationBrowser.ShowDialog();
                if ((result == System.Windows.Forms.DialogResult.OK) ||
                     (result == System.Windows.Forms.DialogResult.Yes)
                     )
                    {
                        TxtBoxReportLocation.Text = ReportLocationBrowser.SelectedPath;
                        string eventPath = TxtBoxReportLocation.Text.Trim();
                        if (System.IO.Directory.Exists(eventPath))
                        {
                        }
                        else
                        {
                            TxtBoxReportLocation.Text = "";
                            MessageBox.Show("Selected folder location does not exist. Please choose available folder location", "BRIVATRA-UHS II PD Protocol Decode Software");
                        }
                    }
                

            }
            catch (Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "pnlReport : BtnReportLocationSelect_Click() - ",Ex);
            }

        }

        /// <summary>
        /// With an empty location, a path from the property bag is filled in before Explorer opens
        /// it. The path is quoted so that spaces survive as one argument.
        /// </summary>
        private void reportFolderOpenBtn_Click(object sender, EventArgs e)
        {
            Cursor cCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                if ((TxtBoxReportLocation.Text == ""))
                {
                    PropertyBag propertyBag = FWAppObj.FWHost.PropertyBag;
                    TxtBoxReportLocation.Text = propertyBag.GetValue(FWAppObj.FWCurrentAppModule.AppDataFolder.ToString());
                }
                System.Diagnostics.Process.Start("explorer.exe", "\"" + TxtBoxReportLocation.Text + "\"");
            }

            catch (Exception Ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "OpenReportFileLocation_Click() - ", Ex);
            }
            // This sits after the catch, so the saved cursor comes back even when opening Explorer
            // fails.
            System.Windows.Forms.Cursor.Current = cCursor;
        }

        /// <summary>
        /// Same rule as ChkBox_CheckedChanged, attached only to the XML box.
        /// </summary>
        private void chkBoxXML_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ReportGenerationInProgress == true)
                return;
            if ((chkBoxPDF.Checked == true) || (chkBoxCSV.Checked == true) ||
                (chkBoxXML.Checked == true))
            {
                this.BtnGenerate.Enabled = true;
            }
            else
            {
                this.BtnGenerate.Enabled = false;
            }
            m_SelectCSV = chkBoxCSV.Checked;
            m_SelectPDF = chkBoxPDF.Checked;
            m_SelectXML = chkBoxXML.Checked;
        }

        
        #endregion
        #region Clean up any resources being used.

        /// <summary>
        /// Releases the designer container if it exists, then lets the base class dispose the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BRIVATRAReportGenerationControl));
            this.panProgressIndicator = new System.Windows.Forms.Panel();
            this.labStatusMsg = new System.Windows.Forms.Label();
            this.ProgBarReportGeneration = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.CirProgReportGeneration = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.lblRprtType = new System.Windows.Forms.Label();
            this.chkBoxCSV = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkBoxPDF = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.TxtBoxReportLocation = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblReportLocation = new System.Windows.Forms.Label();
            this.BtnReportLocationSelect = new DevComponents.DotNetBar.ButtonX();
            this.reportFolderOpenBtn = new DevComponents.DotNetBar.ButtonX();
            this.BtnGenerate = new DevComponents.DotNetBar.ButtonX();
            this.ReportLocationBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.chkBoxXML = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.panProgressIndicator.SuspendLayout();
            this.SuspendLayout();
            // 
            // panProgressIndicator
            // 
            this.panProgressIndicator.Controls.Add(this.labStatusMsg);
            this.panProgressIndicator.Controls.Add(this.ProgBarReportGeneration);
            this.panProgressIndicator.Controls.Add(this.CirProgReportGeneration);
            this.panProgressIndicator.Location = new System.Drawing.Point(4, 195);
            this.panProgressIndicator.Name = "panProgressIndicator";
            this.panProgressIndicator.Size = new System.Drawing.Size(284, 52);
            this.panProgressIndicator.TabIndex = 70;
            this.panProgressIndicator.Visible = false;
            // 
            // labStatusMsg
            // 
            this.labStatusMsg.AutoSize = true;
            this.labStatusMsg.Font = new System.Drawing.Font("Arial", 8.25F);
            this.labStatusMsg.ForeColor = System.Drawing.Color.Maroon;
            this.labStatusMsg.Location = new System.Drawing.Point(3, 32);
            this.labStatusMsg.Name = "labStatusMsg";
            this.labStatusMsg.Size = new System.Drawing.Size(35, 14);
            this.labStatusMsg.TabIndex = 60;
            this.labStatusMsg.Text = "label1";
            // 
            // ProgBarReportGeneration
            // 
            this.ProgBarReportGeneration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.ProgBarReportGeneration.Location = new System.Drawing.Point(3, 6);
            this.ProgBarReportGeneration.Name = "ProgBarReportGeneration";
            this.ProgBarReportGeneration.Size = new System.Drawing.Size(250, 23);
            this.ProgBarReportGeneration.TabIndex = 58;
            this.ProgBarReportGeneration.Text = "Report Generation Progress";
            // 
            // CirProgReportGeneration
            // 
            this.CirProgReportGeneration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.CirProgReportGeneration.Location = new System.Drawing.Point(259, 6);
            this.CirProgReportGeneration.Name = "CirProgReportGeneration";
            this.CirProgReportGeneration.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.CirProgReportGeneration.ProgressColor = System.Drawing.Color.Maroon;
            this.CirProgReportGeneration.Size = new System.Drawing.Size(21, 22);
            this.CirProgReportGeneration.SpokeBorderDark = System.Drawing.Color.Maroon;
            this.CirProgReportGeneration.SpokeBorderLight = System.Drawing.Color.IndianRed;
            this.CirProgReportGeneration.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.CirProgReportGeneration.TabIndex = 59;
            this.CirProgReportGeneration.Value = 100;
            // 
            // lblRprtType
            // 
            this.lblRprtType.AutoSize = true;
            this.lblRprtType.Location = new System.Drawing.Point(2, 2);
            this.lblRprtType.Name = "lblRprtType";
            this.lblRprtType.Size = new System.Drawing.Size(143, 16);
            this.lblRprtType.TabIndex = 69;
            this.lblRprtType.Text = "Choose Report Format:";
            // 
            // chkBoxCSV
            // 
            this.chkBoxCSV.AutoSize = true;
            this.chkBoxCSV.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkBoxCSV.BackgroundStyle.MarginBottom = 2;
            this.chkBoxCSV.BackgroundStyle.TextShadowColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedText;
            this.chkBoxCSV.CheckBoxImageChecked = ((System.Drawing.Image)(resources.GetObject("chkBoxCSV.CheckBoxImageChecked")));
            this.chkBoxCSV.CheckBoxImageIndeterminate = ((System.Drawing.Image)(resources.GetObject("chkBoxCSV.CheckBoxImageIndeterminate")));
            this.chkBoxCSV.CheckBoxImageUnChecked = ((System.Drawing.Image)(resources.GetObject("chkBoxCSV.CheckBoxImageUnChecked")));
            this.chkBoxCSV.Checked = true;
            this.chkBoxCSV.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBoxCSV.CheckValue = "Y";
            this.chkBoxCSV.FocusCuesEnabled = false;
            this.chkBoxCSV.ForeColor = System.Drawing.Color.Black;
            this.chkBoxCSV.Location = new System.Drawing.Point(5, 28);
            this.chkBoxCSV.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.chkBoxCSV.Name = "chkBoxCSV";
            this.chkBoxCSV.Size = new System.Drawing.Size(92, 22);
            this.chkBoxCSV.TabIndex = 68;
            this.chkBoxCSV.Text = "CSV (.csv)";
            this.chkBoxCSV.TextColor = System.Drawing.Color.Black;
            this.chkBoxCSV.CheckedChanged += new System.EventHandler(this.ChkBox_CheckedChanged);
            // 
            // chkBoxPDF
            // 
            this.chkBoxPDF.AutoSize = true;
            this.chkBoxPDF.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkBoxPDF.BackgroundStyle.MarginBottom = 2;
            this.chkBoxPDF.BackgroundStyle.TextShadowColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedText;
            this.chkBoxPDF.CheckBoxImageChecked = ((System.Drawing.Image)(resources.GetObject("chkBoxPDF.CheckBoxImageChecked")));
            this.chkBoxPDF.CheckBoxImageIndeterminate = ((System.Drawing.Image)(resources.GetObject("chkBoxPDF.CheckBoxImageIndeterminate")));
            this.chkBoxPDF.CheckBoxImageUnChecked = ((System.Drawing.Image)(resources.GetObject("chkBoxPDF.CheckBoxImageUnChecked")));
            this.chkBoxPDF.Checked = true;
            this.chkBoxPDF.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBoxPDF.CheckValue = "Y";
            this.chkBoxPDF.FocusCuesEnabled = false;
            this.chkBoxPDF.ForeColor = System.Drawing.Color.Black;
            this.chkBoxPDF.Location = new System.Drawing.Point(5, 56);
            this.chkBoxPDF.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.chkBoxPDF.Name = "chkBoxPDF";
            this.chkBoxPDF.Size = new System.Drawing.Size(89, 22);
            this.chkBoxPDF.TabIndex = 67;
            this.chkBoxPDF.Text = "PDF (.pdf)";
            this.chkBoxPDF.TextColor = System.Drawing.Color.Black;
            this.chkBoxPDF.CheckedChanged += new System.EventHandler(this.ChkBox_CheckedChanged);
            // 
            // TxtBoxReportLocation
            // 
            this.TxtBoxReportLocation.Border.BorderColor = System.Drawing.Color.Maroon;
            this.TxtBoxReportLocation.Border.Class = "TextBoxBorder";
            this.TxtBoxReportLocation.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.TxtBoxReportLocation.Enabled = false;
            this.TxtBoxReportLocation.Font = new System.Drawing.Font("Arial", 11F);
            this.TxtBoxReportLocation.Location = new System.Drawing.Point(5, 107);
            this.TxtBoxReportLocation.Name = "TxtBoxReportLocation";
            this.TxtBoxReportLocation.PreventEnterBeep = true;
            this.TxtBoxReportLocation.Size = new System.Drawing.Size(247, 24);
            this.TxtBoxReportLocation.TabIndex = 66;
            // 
            // lblReportLocation
            // 
            this.lblReportLocation.AutoSize = true;
            this.lblReportLocation.Location = new System.Drawing.Point(2, 88);
            this.lblReportLocation.Name = "lblReportLocation";
            this.lblReportLocation.Size = new System.Drawing.Size(143, 16);
            this.lblReportLocation.TabIndex = 62;
            this.lblReportLocation.Text = "Report Folder Location:";
            // 
            // BtnReportLocationSelect
            // 
            this.BtnReportLocationSelect.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnReportLocationSelect.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.BtnReportLocationSelect.Location = new System.Drawing.Point(258, 107);
            this.BtnReportLocationSelect.Name = "BtnReportLocationSelect";
            this.BtnReportLocationSelect.Size = new System.Drawing.Size(30, 24);
            this.BtnReportLocationSelect.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.BtnReportLocationSelect.Symbol = "\xF07C";
            this.BtnReportLocationSelect.SymbolColor = System.Drawing.Color.Maroon;
            this.BtnReportLocationSelect.SymbolSize = 15F;
            this.BtnReportLocationSelect.TabIndex = 65;
            this.BtnReportLocationSelect.Click += new System.EventHandler(this.BtnReportLocationSelect_Click);
            // 
            // reportFolderOpenBtn
            // 
            this.reportFolderOpenBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.reportFolderOpenBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.reportFolderOpenBtn.Location = new System.Drawing.Point(158, 137);
            this.reportFolderOpenBtn.Name = "reportFolderOpenBtn";
            this.reportFolderOpenBtn.Size = new System.Drawing.Size(130, 51);
            this.reportFolderOpenBtn.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.reportFolderOpenBtn.Symbol = "\xF07C";
            this.reportFolderOpenBtn.SymbolColor = System.Drawing.Color.Maroon;
            this.reportFolderOpenBtn.TabIndex = 64;
            this.reportFolderOpenBtn.Text = "Open Report Folder";
            this.reportFolderOpenBtn.TextColor = System.Drawing.Color.Maroon;
            this.reportFolderOpenBtn.Click += new System.EventHandler(this.reportFolderOpenBtn_Click);
            // 
            // BtnGenerate
            // 
            this.BtnGenerate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnGenerate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.BtnGenerate.Location = new System.Drawing.Point(5, 137);
            this.BtnGenerate.Name = "BtnGenerate";
            this.BtnGenerate.Size = new System.Drawing.Size(130, 51);
            this.BtnGenerate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.BtnGenerate.Symbol = "\xF016";
            this.BtnGenerate.SymbolColor = System.Drawing.Color.Maroon;
            this.BtnGenerate.TabIndex = 63;
            this.BtnGenerate.TabStop = false;
            this.BtnGenerate.Text = "Generate Report";
            this.BtnGenerate.TextColor = System.Drawing.Color.Maroon;
            this.BtnGenerate.Click += new System.EventHandler(this.BtnGenerate_Click);
            // 
            // chkBoxXML
            // 
            this.chkBoxXML.AutoSize = true;
            this.chkBoxXML.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkBoxXML.BackgroundStyle.MarginBottom = 2;
            this.chkBoxXML.BackgroundStyle.TextShadowColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedText;
            this.chkBoxXML.CheckBoxImageChecked = ((System.Drawing.Image)(resources.GetObject("chkBoxXML.CheckBoxImageChecked")));
            this.chkBoxXML.CheckBoxImageIndeterminate = ((System.Drawing.Image)(resources.GetObject("chkBoxXML.CheckBoxImageIndeterminate")));
            this.chkBoxXML.CheckBoxImageUnChecked = ((System.Drawing.Image)(resources.GetObject("chkBoxXML.CheckBoxImageUnChecked")));
            this.chkBoxXML.Checked = true;
            this.chkBoxXML.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBoxXML.CheckValue = "Y";
            this.chkBoxXML.FocusCuesEnabled = false;
            this.chkBoxXML.ForeColor = System.Drawing.Color.Black;
            this.chkBoxXML.Location = new System.Drawing.Point(158, 28);
            this.chkBoxXML.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.chkBoxXML.Name = "chkBoxXML";
            this.chkBoxXML.Size = new System.Drawing.Size(92, 22);
            this.chkBoxXML.TabIndex = 71;
            this.chkBoxXML.Text = "XML (.xml)";
            this.chkBoxXML.TextColor = System.Drawing.Color.Black;
            this.chkBoxXML.Visible = false;
            this.chkBoxXML.CheckedChanged += new System.EventHandler(this.chkBoxXML_CheckedChanged);
            // 
            // BRIVATRAReportGenerationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkBoxXML);
            this.Controls.Add(this.panProgressIndicator);
            this.Controls.Add(this.lblRprtType);
            this.Controls.Add(this.chkBoxCSV);
            this.Controls.Add(this.chkBoxPDF);
            this.Controls.Add(this.TxtBoxReportLocation);
            this.Controls.Add(this.lblReportLocation);
            this.Controls.Add(this.BtnReportLocationSelect);
            this.Controls.Add(this.reportFolderOpenBtn);
            this.Controls.Add(this.BtnGenerate);
            this.Font = new System.Drawing.Font("Arial", 9.75F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "BRIVATRAReportGenerationControl";
            this.Size = new System.Drawing.Size(290, 249);
            this.panProgressIndicator.ResumeLayout(false);
            this.panProgressIndicator.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The panel holds the progress bar, the spinner and the status label, so one Visible
        /// toggle shows or hides all three together.
        /// </summary>
        private System.Windows.Forms.Panel panProgressIndicator;
        private System.Windows.Forms.Label labStatusMsg;
        private DevComponents.DotNetBar.Controls.ProgressBarX ProgBarReportGeneration;
        private DevComponents.DotNetBar.Controls.CircularProgress CirProgReportGeneration;
        private System.Windows.Forms.Label lblRprtType;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkBoxCSV;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkBoxPDF;
        private DevComponents.DotNetBar.Controls.TextBoxX TxtBoxReportLocation;
        private System.Windows.Forms.Label lblReportLocation;
        private DevComponents.DotNetBar.ButtonX BtnReportLocationSelect;
        private DevComponents.DotNetBar.ButtonX reportFolderOpenBtn;
        private DevComponents.DotNetBar.ButtonX BtnGenerate;
        private System.Windows.Forms.FolderBrowserDialog ReportLocationBrowser;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkBoxXML;

        #endregion
    }
}
