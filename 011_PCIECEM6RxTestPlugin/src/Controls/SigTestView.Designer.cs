namespace PCIECEM6RxTestPlugin.Controls
{
    partial class SigTestView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.groupBoxDetails = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelSigTestPath = new System.Windows.Forms.Label();
            this.labelSigTestStatus = new System.Windows.Forms.Label();
            this.labelSigTest = new System.Windows.Forms.Label();
            this.listViewResults = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.groupBoxEyeDiagram = new System.Windows.Forms.GroupBox();
            this.pictureBoxEyeDiagram = new System.Windows.Forms.PictureBox();
            this.groupBoxOtherParams = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.valMeasuredEH = new System.Windows.Forms.Label();
            this.valMeasuredEW = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.groupBoxDetails.SuspendLayout();
            this.groupBoxEyeDiagram.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEyeDiagram)).BeginInit();
            this.groupBoxOtherParams.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDetails
            // 
            this.groupBoxDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDetails.Controls.Add(this.label3);
            this.groupBoxDetails.Controls.Add(this.labelSigTestPath);
            this.groupBoxDetails.Controls.Add(this.labelSigTestStatus);
            this.groupBoxDetails.Controls.Add(this.labelSigTest);
            this.groupBoxDetails.Location = new System.Drawing.Point(5, 6);
            this.groupBoxDetails.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxDetails.Name = "groupBoxDetails";
            this.groupBoxDetails.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxDetails.Size = new System.Drawing.Size(558, 60);
            this.groupBoxDetails.TabIndex = 0;
            this.groupBoxDetails.TabStop = false;
            this.groupBoxDetails.Text = "Details";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 38);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Waveform:";
            // 
            // labelSigTestPath
            // 
            this.labelSigTestPath.AutoSize = true;
            this.labelSigTestPath.Location = new System.Drawing.Point(78, 38);
            this.labelSigTestPath.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.labelSigTestPath.Name = "labelSigTestPath";
            this.labelSigTestPath.Size = new System.Drawing.Size(105, 13);
            this.labelSigTestPath.TabIndex = 6;
            this.labelSigTestPath.Text = "No waveform loaded";
            // 
            // labelSigTestStatus
            // 
            this.labelSigTestStatus.AutoSize = true;
            this.labelSigTestStatus.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelSigTestStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSigTestStatus.ForeColor = System.Drawing.SystemColors.Window;
            this.labelSigTestStatus.Location = new System.Drawing.Point(77, 16);
            this.labelSigTestStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelSigTestStatus.Name = "labelSigTestStatus";
            this.labelSigTestStatus.Padding = new System.Windows.Forms.Padding(1);
            this.labelSigTestStatus.Size = new System.Drawing.Size(42, 17);
            this.labelSigTestStatus.TabIndex = 5;
            this.labelSigTestStatus.Text = "Ready";
            // 
            // labelSigTest
            // 
            this.labelSigTest.AutoSize = true;
            this.labelSigTest.Location = new System.Drawing.Point(9, 17);
            this.labelSigTest.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelSigTest.Name = "labelSigTest";
            this.labelSigTest.Size = new System.Drawing.Size(46, 13);
            this.labelSigTest.TabIndex = 0;
            this.labelSigTest.Text = "SigTest:";
            // 
            // listViewResults
            // 
            this.listViewResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewResults.GridLines = true;
            this.listViewResults.Location = new System.Drawing.Point(4, 17);
            this.listViewResults.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.listViewResults.MultiSelect = false;
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.ShowGroups = false;
            this.listViewResults.Size = new System.Drawing.Size(554, 129);
            this.listViewResults.TabIndex = 1;
            this.listViewResults.UseCompatibleStateImageBehavior = false;
            this.listViewResults.View = System.Windows.Forms.View.Details;
            this.listViewResults.SelectedIndexChanged += new System.EventHandler(this.listViewResults_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Parameter";
            this.columnHeader1.Width = 280;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 300;
            // 
            // groupBoxEyeDiagram
            // 
            this.groupBoxEyeDiagram.Controls.Add(this.pictureBoxEyeDiagram);
            this.groupBoxEyeDiagram.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxEyeDiagram.Location = new System.Drawing.Point(0, 0);
            this.groupBoxEyeDiagram.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxEyeDiagram.Name = "groupBoxEyeDiagram";
            this.groupBoxEyeDiagram.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxEyeDiagram.Size = new System.Drawing.Size(558, 220);
            this.groupBoxEyeDiagram.TabIndex = 4;
            this.groupBoxEyeDiagram.TabStop = false;
            this.groupBoxEyeDiagram.Text = "Signal Eye Diagram";
            // 
            // pictureBoxEyeDiagram
            // 
            this.pictureBoxEyeDiagram.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxEyeDiagram.Location = new System.Drawing.Point(2, 17);
            this.pictureBoxEyeDiagram.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.pictureBoxEyeDiagram.Name = "pictureBoxEyeDiagram";
            this.pictureBoxEyeDiagram.Size = new System.Drawing.Size(554, 199);
            this.pictureBoxEyeDiagram.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxEyeDiagram.TabIndex = 3;
            this.pictureBoxEyeDiagram.TabStop = false;
            this.pictureBoxEyeDiagram.Click += new System.EventHandler(this.pictureBoxEyeDiagram_Click);
            // 
            // groupBoxOtherParams
            // 
            this.groupBoxOtherParams.Controls.Add(this.listViewResults);
            this.groupBoxOtherParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxOtherParams.Location = new System.Drawing.Point(0, 0);
            this.groupBoxOtherParams.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxOtherParams.Name = "groupBoxOtherParams";
            this.groupBoxOtherParams.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxOtherParams.Size = new System.Drawing.Size(558, 149);
            this.groupBoxOtherParams.TabIndex = 6;
            this.groupBoxOtherParams.TabStop = false;
            this.groupBoxOtherParams.Text = "Other Parameters";
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.valMeasuredEH);
            this.groupBox4.Controls.Add(this.valMeasuredEW);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Location = new System.Drawing.Point(5, 70);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox4.Size = new System.Drawing.Size(558, 60);
            this.groupBox4.TabIndex = 7;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Results";
            // 
            // valMeasuredEH
            // 
            this.valMeasuredEH.AutoSize = true;
            this.valMeasuredEH.Location = new System.Drawing.Point(95, 38);
            this.valMeasuredEH.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.valMeasuredEH.Name = "valMeasuredEH";
            this.valMeasuredEH.Size = new System.Drawing.Size(37, 13);
            this.valMeasuredEH.TabIndex = 7;
            this.valMeasuredEH.Text = "(none)";
            // 
            // valMeasuredEW
            // 
            this.valMeasuredEW.AutoSize = true;
            this.valMeasuredEW.Location = new System.Drawing.Point(95, 17);
            this.valMeasuredEW.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.valMeasuredEW.Name = "valMeasuredEW";
            this.valMeasuredEW.Size = new System.Drawing.Size(37, 13);
            this.valMeasuredEW.TabIndex = 6;
            this.valMeasuredEW.Text = "(none)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 38);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(75, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Measured EH:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 17);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(78, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Measured EW:";
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerMain.Location = new System.Drawing.Point(5, 134);
            this.splitContainerMain.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.groupBoxEyeDiagram);
            this.splitContainerMain.Panel1MinSize = 200;
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.groupBoxOtherParams);
            this.splitContainerMain.Size = new System.Drawing.Size(558, 372);
            this.splitContainerMain.SplitterDistance = 220;
            this.splitContainerMain.SplitterWidth = 3;
            this.splitContainerMain.TabIndex = 8;
            // 
            // SigTestView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBoxDetails);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "SigTestView";
            this.Size = new System.Drawing.Size(570, 511);
            this.groupBoxDetails.ResumeLayout(false);
            this.groupBoxDetails.PerformLayout();
            this.groupBoxEyeDiagram.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEyeDiagram)).EndInit();
            this.groupBoxOtherParams.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBoxDetails;
        private System.Windows.Forms.ListView listViewResults;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label labelSigTest;
        private System.Windows.Forms.Label labelSigTestStatus;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelSigTestPath;
        private System.Windows.Forms.GroupBox groupBoxEyeDiagram;
        private System.Windows.Forms.PictureBox pictureBoxEyeDiagram;
        private System.Windows.Forms.GroupBox groupBoxOtherParams;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label valMeasuredEH;
        private System.Windows.Forms.Label valMeasuredEW;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.SplitContainer splitContainerMain;
    }
}
