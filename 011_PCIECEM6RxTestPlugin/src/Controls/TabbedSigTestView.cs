/*
 * Shows overall eye width and height above a tab control of pages, and grades both against target
 * ranges. SetLimits must come first: it stores the four bounds and prints the target labels.
 * SetOverallResult then compares against those stored bounds and colors each value and the overall
 * verdict green or red. Until SetLimits is called all bounds are zero, so only a value of exactly
 * zero passes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PCIECEM6RxTestPlugin.Controls
{
    public class TabbedSigTestView : UserControl
    {
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.Label labelOverallEW;
        private System.Windows.Forms.Label labelOverallEH;
        private System.Windows.Forms.Label labelResult;
        private System.Windows.Forms.Label valOverallEW;
        private System.Windows.Forms.Label valOverallEH;
        private System.Windows.Forms.Label valOverallPassFail;
        private System.Windows.Forms.Label labelTargetEW;
        private System.Windows.Forms.Label labelTargetEH;
        private System.Windows.Forms.Label valTargetEW;
        private System.Windows.Forms.Label valTargetEH;

        double ewMin = 0, ewMax = 0, ehMin = 0, ehMax = 0;

        private System.ComponentModel.IContainer components = null;

        public TabbedSigTestView()
        {
            InitializeComponent();
        }

        public void ClearTabs()
        {
            tabControlMain.Controls.Clear();
        }

        public void AddTab(TabPage page)
        {
            tabControlMain.TabPages.Add(page);
        }

        public void IsMultiline(bool multi)
        {
            tabControlMain.Multiline = multi;
        }

        public void SetLimits(double dEWMin, double dEWMax, double dEHMin, double dEHMax)
        {
            ewMin = dEWMin;
            ewMax = dEWMax;
            ehMin = dEHMin;
            ehMax = dEHMax;

            // Update the display text for the target values
            valTargetEW.Text = ewMin.ToString("F2") + " ps <= EW <= " + ewMax.ToString("F2")+" ps";
            // Height bounds are held in volts and shown in millivolts with two decimals. For
            // example, ehMin 0.015 and ehMax 0.1 show 15.00 mV  <= EH <= 100.00 mV.
            valTargetEH.Text = (ehMin * 1000.0).ToString("F2") + " mV  <= EH <= " + (ehMax * 1000.0).ToString("F2") + " mV";
        }

        /// <summary>
        /// Both checks include their bounds. For example, with width limits 20 to 100, a dEW of
        /// 18.5 turns the width red while a height inside its range turns green, and the verdict
        /// reads Fail because both must pass.
        /// </summary>
        public void SetOverallResult(double dEW, double dEH)
        {
            System.Action update = () =>
                {
                    /// Calculate text strings for results
                    bool eyeWidthPass = (dEW >= ewMin && dEW <= ewMax);
                    bool eyeHeightPass = (dEH >= ehMin && dEH <= ehMax);

                    valOverallEW.Text = ( dEW).ToString("0.0000ps");
                    valOverallEH.Text = (dEH *1000.0).ToString("0.0000mV");

                    /// Indicate pass/fail for EW
                    SetElementPassFail(valOverallEW, eyeWidthPass);

                    /// Indicate pass/fail for EH
                    SetElementPassFail(valOverallEH, eyeHeightPass);

                    /// Indicate overall pass/fail
                    bool overallPass = eyeWidthPass & eyeHeightPass;
                    valOverallPassFail.Text = overallPass ? "Pass" : "Fail";
                    SetElementPassFail(valOverallPassFail, overallPass);
                };
            // Off the UI thread, the update goes through a blocking Invoke, since the labels may
            // only be changed from the thread that created them.
            if (InvokeRequired)
                Invoke(update);
            else
                update();
        }

        /// <summary>
        /// Only the background color changes, so the white text set in the designer stays readable
        /// on both green and red.
        /// </summary>
        void SetElementPassFail(Label el, bool pass)
        {
            if (pass) el.BackColor = Color.Green; else el.BackColor = Color.Red;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.labelOverallEW = new System.Windows.Forms.Label();
            this.labelOverallEH = new System.Windows.Forms.Label();
            this.labelResult = new System.Windows.Forms.Label();
            this.valOverallEW = new System.Windows.Forms.Label();
            this.valOverallEH = new System.Windows.Forms.Label();
            this.valOverallPassFail = new System.Windows.Forms.Label();
            this.labelTargetEW = new System.Windows.Forms.Label();
            this.labelTargetEH = new System.Windows.Forms.Label();
            this.valTargetEW = new System.Windows.Forms.Label();
            this.valTargetEH = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tabControlMain
            // 
            this.tabControlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlMain.Location = new System.Drawing.Point(0, 100);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(845, 480);
            this.tabControlMain.TabIndex = 0;
            // 
            // labelOverallEW
            // 
            this.labelOverallEW.AutoSize = true;
            this.labelOverallEW.Location = new System.Drawing.Point(14, 12);
            this.labelOverallEW.Name = "labelOverallEW";
            this.labelOverallEW.Size = new System.Drawing.Size(137, 20);
            this.labelOverallEW.TabIndex = 1;
            this.labelOverallEW.Text = "Overall Eye Width:";
            // 
            // labelOverallEH
            // 
            this.labelOverallEH.AutoSize = true;
            this.labelOverallEH.Location = new System.Drawing.Point(14, 40);
            this.labelOverallEH.Name = "labelOverallEH";
            this.labelOverallEH.Size = new System.Drawing.Size(143, 20);
            this.labelOverallEH.TabIndex = 2;
            this.labelOverallEH.Text = "Overall Eye Height:";
            // 
            // labelResult
            // 
            this.labelResult.AutoSize = true;
            this.labelResult.Location = new System.Drawing.Point(14, 68);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new System.Drawing.Size(77, 20);
            this.labelResult.TabIndex = 3;
            this.labelResult.Text = "Pass/Fail:";
            // 
            // valOverallEW
            // 
            this.valOverallEW.AutoSize = true;
            this.valOverallEW.BackColor = System.Drawing.SystemColors.ControlDark;
            this.valOverallEW.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valOverallEW.ForeColor = System.Drawing.Color.White;
            this.valOverallEW.Location = new System.Drawing.Point(168, 12);
            this.valOverallEW.Name = "valOverallEW";
            this.valOverallEW.Size = new System.Drawing.Size(57, 22);
            this.valOverallEW.TabIndex = 4;
            this.valOverallEW.Text = "(none)";
            // 
            // valOverallEH
            // 
            this.valOverallEH.AutoSize = true;
            this.valOverallEH.BackColor = System.Drawing.SystemColors.ControlDark;
            this.valOverallEH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valOverallEH.ForeColor = System.Drawing.Color.White;
            this.valOverallEH.Location = new System.Drawing.Point(168, 40);
            this.valOverallEH.Name = "valOverallEH";
            this.valOverallEH.Size = new System.Drawing.Size(57, 22);
            this.valOverallEH.TabIndex = 5;
            this.valOverallEH.Text = "(none)";
            // 
            // valOverallPassFail
            // 
            this.valOverallPassFail.AutoSize = true;
            this.valOverallPassFail.BackColor = System.Drawing.SystemColors.ControlDark;
            this.valOverallPassFail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valOverallPassFail.ForeColor = System.Drawing.Color.White;
            this.valOverallPassFail.Location = new System.Drawing.Point(168, 68);
            this.valOverallPassFail.Name = "valOverallPassFail";
            this.valOverallPassFail.Size = new System.Drawing.Size(57, 22);
            this.valOverallPassFail.TabIndex = 6;
            this.valOverallPassFail.Text = "(none)";
            // 
            // labelTargetEW
            // 
            this.labelTargetEW.AutoSize = true;
            this.labelTargetEW.Location = new System.Drawing.Point(320, 12);
            this.labelTargetEW.Name = "labelTargetEW";
            this.labelTargetEW.Size = new System.Drawing.Size(89, 20);
            this.labelTargetEW.TabIndex = 7;
            this.labelTargetEW.Text = "Target EW:";
            // 
            // labelTargetEH
            // 
            this.labelTargetEH.AutoSize = true;
            this.labelTargetEH.Location = new System.Drawing.Point(320, 40);
            this.labelTargetEH.Name = "labelTargetEH";
            this.labelTargetEH.Size = new System.Drawing.Size(86, 20);
            this.labelTargetEH.TabIndex = 8;
            this.labelTargetEH.Text = "Target EH:";
            // 
            // valTargetEW
            // 
            this.valTargetEW.AutoSize = true;
            this.valTargetEW.Location = new System.Drawing.Point(417, 12);
            this.valTargetEW.Name = "valTargetEW";
            this.valTargetEW.Size = new System.Drawing.Size(55, 20);
            this.valTargetEW.TabIndex = 9;
            this.valTargetEW.Text = "(none)";
            // 
            // valTargetEH
            // 
            this.valTargetEH.AutoSize = true;
            this.valTargetEH.Location = new System.Drawing.Point(417, 40);
            this.valTargetEH.Name = "valTargetEH";
            this.valTargetEH.Size = new System.Drawing.Size(55, 20);
            this.valTargetEH.TabIndex = 10;
            this.valTargetEH.Text = "(none)";
            // 
            // TabbedDecoderView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.valTargetEH);
            this.Controls.Add(this.valTargetEW);
            this.Controls.Add(this.labelTargetEH);
            this.Controls.Add(this.labelTargetEW);
            this.Controls.Add(this.valOverallPassFail);
            this.Controls.Add(this.valOverallEH);
            this.Controls.Add(this.valOverallEW);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.labelOverallEH);
            this.Controls.Add(this.labelOverallEW);
            this.Controls.Add(this.tabControlMain);
            this.Name = "TabbedDecoderView";
            this.Size = new System.Drawing.Size(845, 580);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
