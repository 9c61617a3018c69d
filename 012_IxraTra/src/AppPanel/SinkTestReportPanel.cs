/*
 * Report panel for the sink test. Beyond the base report features, it adds a "Plot Calibration
 * Data" checkbox placed beside the results tab and keeps that tab hidden. On construction it
 * empties any shared result list left over from test panels. Deleting a report item also drops its
 * calibration parameter and deletes its image file. Deleting all results also deletes the
 * calibration file for the current BERT type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ReportModuleObj;
using System.Drawing;
using AppFrameWork.ControlObjects;
using System.ComponentModel;
using IxraTra.TestImplementation;

namespace IxraTra.AppPanel
{
    public class SinkTestReportPanel : ReportModulePanel
    {
        /// <summary>
        /// Placed from code rather than from the designer: 40 px from the right edge at
        /// construction, then beside TabResults on each resize.
        /// </summary>
        private CustFWCheckBox PlotCalData;

        public SinkTestReportPanel()
        {
            // For framework (not really need since this is registered as a known control..., but add anyway)
            AppPanelType = PanelType.Report;
            HostRef = null; // for current IDE inheritance limitation

            DisplayName = "Report";
            PanelName = "REPORT";
            InitializeComponent();

            //
            // Clear out Results and List that 'may' get created in TestModuleAppPanel(s)
            // -- see TestSuite.GetResults() and TestSuite.GetListOfResults()
            //
            if (ResultReport.AllResults != null)
            {
                if (ResultReport.AllResults.listResults != null)
                {
                    ResultReport.AllResults.listResults.Clear();
                }
            }
            // With the designer width of 796, this puts the checkbox at x 756 until the first
            // OnResize moves it.
            PlotCalData.Location = new Point(Size.Width - 40, PlotCalData.Location.Y);
            
        }

        protected override void InitLayout()
        {
            // The tab is hidden both before and after base.InitLayout, so it ends hidden whatever
            // the base call sets.
            TabResults.Visible = false;
            base.InitLayout();
            TabResults.Visible = false;
            // The inherited checkbox is pinned 80 px from the panel's right edge at y 225.
            checkBoxIncludePanel.Location = new Point(Size.Width - 80, 225);
        }


        protected override void DeleteItem(ResultsContainer reportObj)
        {
            // The base deletion runs first; the cleanup below works on the same item list
            // afterwards.
            base.DeleteItem(reportObj);

            if (reportObj != null)
            {
                foreach (ResultItem theItem in reportObj.listResultItem)
                {
                    if (theItem.ItemType == ReportItemType.Text)
                    {
                        // Only text items described exactly "Cal Parameter" (CalMethod's WriteText)
                        // pass their Value to CalVariableStorage.DeleteParam.
                        if (theItem.Description == "Cal Parameter")
                        {
                            CalVariableStorage.DeleteParam(theItem.Value);
                        }
                    }
                    if (theItem.ItemType == ReportItemType.ImageExternLocation ||
                        theItem.ItemType == ReportItemType.ImageIntern)
                    {
                        string strPath = theItem.Value;
                        // A path without a colon is taken as relative to the report folder, e.g.
                        // "plot1.png" becomes the report path plus "\plot1.png"; a path with a
                        // drive letter is used as is.
                        if (strPath.Contains(":") == false)
                        {
                            strPath = FWAppObj.GetAppReportPath() + "\\" + strPath;
                        }

                        // Only files that exist are deleted, so a missing image is skipped without
                        // error.
                        if (File.Exists(strPath) == true)
                        {
                            File.Delete(strPath);
                        }
                    }
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The field is null until InitializeComponent creates the checkbox, so earlier resizes
            // only reach the base handler.
            if(PlotCalData != null)
            {
                //Dim to DT260G2
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DT260G2_MinimizedSuite)
                {
                    // The checkbox sits 10 px right of the results tab and 50 px above the panel's
                    // bottom edge, measured in the parent's coordinates.
                    int iX = TabResults.Location.X + TabResults.Width + 10;
                    PlotCalData.Location = new Point(iX, Location.Y + Height - 50);
                }
                else
                {
                    int iX = TabResults.Location.X + TabResults.Width + 10;
                    PlotCalData.Location = new Point(iX, Location.Y + Height - 50);
                }
            }
            
            base.OnResize(e);
        }

        protected override void DeleteResults()
        {
            base.DeleteResults();
            // Delete the Calibration file for Delete Results option
            string strCalPath = FWAppObj.GetAppAppDataPath() + "\\Calibration";
            // The file looked for is the app data path plus "\Calibration\", the BERT type, then
            // "\Calibration.cal".
            string strCalFileToBeDelete = strCalPath + "\\" + IxraTra.GetBERTType() + "\\Calibration.cal";
            if (File.Exists(strCalFileToBeDelete) == true)
            {
                File.Delete(strCalFileToBeDelete);
            }
        }

        #region WindowsForms Designer Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components is object)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.PlotCalData = new AppFrameWork.ControlObjects.CustFWCheckBox();
            this.SuspendLayout();
            // 
            // PlotCalData
            // 
            this.PlotCalData.AppMode = ((AppFrameWork.AppMode)((AppFrameWork.AppMode.DT400G1 | (AppFrameWork.AppMode.DT400G2 | AppFrameWork.AppMode.DT100G2))));
            this.PlotCalData.AutoSize = true;
            this.PlotCalData.Checked = true;
            this.PlotCalData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PlotCalData.DebugOnly = false;
            this.PlotCalData.HintDescription = "";
            this.PlotCalData.HintLabel = "";
            this.PlotCalData.Location = new System.Drawing.Point(640, 168);
            this.PlotCalData.Name = "PlotCalData";
            this.PlotCalData.PropertyName = "";
            this.PlotCalData.RaiseControlChangedEvent = true;
            this.PlotCalData.Size = new System.Drawing.Size(122, 17);
            this.PlotCalData.TabIndex = 7;
            this.PlotCalData.Text = "Plot Calibration Data";
            this.PlotCalData.UseVisualStyleBackColor = true;
            // 
            // SinkTestReportPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PlotCalData);
            this.Name = "SinkTestReportPanel";
            this.Size = new System.Drawing.Size(796, 206);
            this.Controls.SetChildIndex(this.PlotCalData, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

}
