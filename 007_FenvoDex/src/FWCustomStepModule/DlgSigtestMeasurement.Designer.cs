namespace FenvoDex.FWCustomStepModule
{
    partial class DlgSigtestMeasurement
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbScope = new System.Windows.Forms.ComboBox();
            this.cbBERT = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.txtTestTag = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.button12 = new System.Windows.Forms.Button();
            this.btnAutoScaleWaveform = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this.btnPlayScopeSetup = new System.Windows.Forms.Button();
            this.BtnPlayBERTSetup = new System.Windows.Forms.Button();
            this.btnPlayInitialize = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkUseBert = new System.Windows.Forms.CheckBox();
            this.txtTestPattern = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSaveBERTConfig = new System.Windows.Forms.Button();
            this.txtConfigFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.txtChannels = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnSaveScopeSetup = new System.Windows.Forms.Button();
            this.txtSetupFiles = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel13 = new System.Windows.Forms.Panel();
            this.AutoScaleWaveform = new System.Windows.Forms.CheckBox();
            this.chkAcquireWaveform = new System.Windows.Forms.CheckBox();
            this.btnReadResult = new System.Windows.Forms.Button();
            this.panel12 = new System.Windows.Forms.Panel();
            this.btnAcquireWaveform = new System.Windows.Forms.Button();
            this.lblTrials = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.btnShowResult = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtNAcquitision = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textSavedWaveformChannel = new System.Windows.Forms.TextBox();
            this.actionButton1 = new SoltaDor.ActionButton();
            this.btnUserActionAfterSetupFile = new SoltaDor.ActionButton();
            this.btnInitUserScript = new SoltaDor.ActionButton();
            this.btnReadMeasurement = new SoltaDor.ActionButton();
            this.txtSigTestVersion = new System.Windows.Forms.TextBox();
            this.txtSigTestTemplate = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.checkBoxFitRj = new System.Windows.Forms.CheckBox();
            this.textBoxFitRj = new System.Windows.Forms.TextBox();
            this.panel14 = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.RunSigTest = new System.Windows.Forms.Button();
            this.panel5.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel13.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel14.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbScope
            // 
            this.cbScope.FormattingEnabled = true;
            this.cbScope.Location = new System.Drawing.Point(79, 65);
            this.cbScope.Name = "cbScope";
            this.cbScope.Size = new System.Drawing.Size(121, 21);
            this.cbScope.TabIndex = 33;
            // 
            // cbBERT
            // 
            this.cbBERT.FormattingEnabled = true;
            this.cbBERT.Location = new System.Drawing.Point(79, 38);
            this.cbBERT.Name = "cbBERT";
            this.cbBERT.Size = new System.Drawing.Size(121, 21);
            this.cbBERT.TabIndex = 32;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(18, 71);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(55, 13);
            this.label13.TabIndex = 31;
            this.label13.Text = "Scope ID:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(18, 41);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 13);
            this.label12.TabIndex = 30;
            this.label12.Text = "BERT ID:";
            // 
            // txtTestTag
            // 
            this.txtTestTag.Location = new System.Drawing.Point(79, 12);
            this.txtTestTag.Name = "txtTestTag";
            this.txtTestTag.ReadOnly = true;
            this.txtTestTag.Size = new System.Drawing.Size(167, 20);
            this.txtTestTag.TabIndex = 29;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(23, 15);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 13);
            this.label11.TabIndex = 28;
            this.label11.Text = "Test Tag:";
            // 
            // panel5
            // 
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel5.Controls.Add(this.actionButton1);
            this.panel5.Controls.Add(this.btnUserActionAfterSetupFile);
            this.panel5.Controls.Add(this.btnInitUserScript);
            this.panel5.Controls.Add(this.button12);
            this.panel5.Controls.Add(this.btnAutoScaleWaveform);
            this.panel5.Controls.Add(this.button10);
            this.panel5.Controls.Add(this.btnPlayScopeSetup);
            this.panel5.Controls.Add(this.BtnPlayBERTSetup);
            this.panel5.Controls.Add(this.btnPlayInitialize);
            this.panel5.Controls.Add(this.panel1);
            this.panel5.Controls.Add(this.panel4);
            this.panel5.Controls.Add(this.panel2);
            this.panel5.Controls.Add(this.panel3);
            this.panel5.Location = new System.Drawing.Point(39, 92);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(244, 452);
            this.panel5.TabIndex = 34;
            this.panel5.Tag = "PlayButton";
            // 
            // button12
            // 
            this.button12.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.button12.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button12.Location = new System.Drawing.Point(205, 418);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(22, 24);
            this.button12.TabIndex = 33;
            this.button12.Tag = "Execute_AfterAutoScaleAction";
            this.button12.UseVisualStyleBackColor = true;
            // 
            // btnAutoScaleWaveform
            // 
            this.btnAutoScaleWaveform.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.btnAutoScaleWaveform.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnAutoScaleWaveform.Location = new System.Drawing.Point(205, 371);
            this.btnAutoScaleWaveform.Name = "btnAutoScaleWaveform";
            this.btnAutoScaleWaveform.Size = new System.Drawing.Size(22, 24);
            this.btnAutoScaleWaveform.TabIndex = 32;
            this.btnAutoScaleWaveform.Tag = "PlayButton";
            this.btnAutoScaleWaveform.UseVisualStyleBackColor = true;
            this.btnAutoScaleWaveform.Click += new System.EventHandler(this.btnAutoScaleWaveform_Click);
            // 
            // button10
            // 
            this.button10.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.button10.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button10.Location = new System.Drawing.Point(205, 312);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(22, 24);
            this.button10.TabIndex = 31;
            this.button10.Tag = "Execute_AfterLoadSetupFileAction";
            this.button10.UseVisualStyleBackColor = true;
            // 
            // btnPlayScopeSetup
            // 
            this.btnPlayScopeSetup.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.btnPlayScopeSetup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnPlayScopeSetup.Location = new System.Drawing.Point(203, 245);
            this.btnPlayScopeSetup.Name = "btnPlayScopeSetup";
            this.btnPlayScopeSetup.Size = new System.Drawing.Size(22, 24);
            this.btnPlayScopeSetup.TabIndex = 30;
            this.btnPlayScopeSetup.Tag = "PlayButton";
            this.btnPlayScopeSetup.UseVisualStyleBackColor = true;
            this.btnPlayScopeSetup.Click += new System.EventHandler(this.btnPlayScopeSetup_Click);
            // 
            // BtnPlayBERTSetup
            // 
            this.BtnPlayBERTSetup.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.BtnPlayBERTSetup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BtnPlayBERTSetup.Location = new System.Drawing.Point(203, 164);
            this.BtnPlayBERTSetup.Name = "BtnPlayBERTSetup";
            this.BtnPlayBERTSetup.Size = new System.Drawing.Size(22, 24);
            this.BtnPlayBERTSetup.TabIndex = 7;
            this.BtnPlayBERTSetup.Tag = "PlayButton";
            this.BtnPlayBERTSetup.UseVisualStyleBackColor = true;
            this.BtnPlayBERTSetup.Click += new System.EventHandler(this.BtnPlayBERTSetup_Click);
            // 
            // btnPlayInitialize
            // 
            this.btnPlayInitialize.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.btnPlayInitialize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnPlayInitialize.Location = new System.Drawing.Point(203, 17);
            this.btnPlayInitialize.Name = "btnPlayInitialize";
            this.btnPlayInitialize.Size = new System.Drawing.Size(22, 24);
            this.btnPlayInitialize.TabIndex = 6;
            this.btnPlayInitialize.Tag = "Execute_InitializeAction";
            this.btnPlayInitialize.UseVisualStyleBackColor = true;
            this.btnPlayInitialize.Click += new System.EventHandler(this.btnPlayInitialize_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.chkUseBert);
            this.panel1.Controls.Add(this.txtTestPattern);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.btnSaveBERTConfig);
            this.panel1.Controls.Add(this.txtConfigFile);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(13, 65);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(186, 123);
            this.panel1.TabIndex = 0;
            // 
            // chkUseBert
            // 
            this.chkUseBert.AutoSize = true;
            this.chkUseBert.Location = new System.Drawing.Point(12, 6);
            this.chkUseBert.Name = "chkUseBert";
            this.chkUseBert.Size = new System.Drawing.Size(67, 17);
            this.chkUseBert.TabIndex = 45;
            this.chkUseBert.Text = "Use Bert";
            this.chkUseBert.UseVisualStyleBackColor = true;
            // 
            // txtTestPattern
            // 
            this.txtTestPattern.Location = new System.Drawing.Point(6, 90);
            this.txtTestPattern.Name = "txtTestPattern";
            this.txtTestPattern.Size = new System.Drawing.Size(148, 20);
            this.txtTestPattern.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Test Pattern:";
            // 
            // btnSaveBERTConfig
            // 
            this.btnSaveBERTConfig.BackgroundImage = global::FenvoDex.Properties.Resources.save;
            this.btnSaveBERTConfig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSaveBERTConfig.Location = new System.Drawing.Point(137, 27);
            this.btnSaveBERTConfig.Name = "btnSaveBERTConfig";
            this.btnSaveBERTConfig.Size = new System.Drawing.Size(26, 24);
            this.btnSaveBERTConfig.TabIndex = 5;
            this.btnSaveBERTConfig.UseVisualStyleBackColor = true;
            this.btnSaveBERTConfig.Click += new System.EventHandler(this.btnSaveBERTConfig_Click);
            // 
            // txtConfigFile
            // 
            this.txtConfigFile.Location = new System.Drawing.Point(6, 51);
            this.txtConfigFile.Name = "txtConfigFile";
            this.txtConfigFile.Size = new System.Drawing.Size(167, 20);
            this.txtConfigFile.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "1. Load BERT Config File:";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.txtChannels);
            this.panel4.Controls.Add(this.label3);
            this.panel4.Location = new System.Drawing.Point(3, 337);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(186, 61);
            this.panel4.TabIndex = 3;
            // 
            // txtChannels
            // 
            this.txtChannels.Location = new System.Drawing.Point(21, 33);
            this.txtChannels.Name = "txtChannels";
            this.txtChannels.Size = new System.Drawing.Size(155, 20);
            this.txtChannels.TabIndex = 1;
            this.txtChannels.Text = "CHAN1,CHAN2,MATH1";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(123, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "3. Auto Scale Waveform";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.btnSaveScopeSetup);
            this.panel2.Controls.Add(this.txtSetupFiles);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Location = new System.Drawing.Point(13, 199);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(186, 70);
            this.panel2.TabIndex = 1;
            // 
            // btnSaveScopeSetup
            // 
            this.btnSaveScopeSetup.BackgroundImage = global::FenvoDex.Properties.Resources.save;
            this.btnSaveScopeSetup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSaveScopeSetup.Location = new System.Drawing.Point(136, 3);
            this.btnSaveScopeSetup.Name = "btnSaveScopeSetup";
            this.btnSaveScopeSetup.Size = new System.Drawing.Size(27, 28);
            this.btnSaveScopeSetup.TabIndex = 6;
            this.btnSaveScopeSetup.UseVisualStyleBackColor = true;
            this.btnSaveScopeSetup.Click += new System.EventHandler(this.btnSaveScopeSetup_Click);
            // 
            // txtSetupFiles
            // 
            this.txtSetupFiles.Location = new System.Drawing.Point(6, 40);
            this.txtSetupFiles.Name = "txtSetupFiles";
            this.txtSetupFiles.Size = new System.Drawing.Size(167, 20);
            this.txtSetupFiles.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(127, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "2. Load Scope Setup File";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.DimGray;
            this.panel3.Location = new System.Drawing.Point(96, 45);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(10, 374);
            this.panel3.TabIndex = 2;
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.White;
            this.panel10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel10.Controls.Add(this.RunSigTest);
            this.panel10.Controls.Add(this.panel13);
            this.panel10.Controls.Add(this.panel14);
            this.panel10.Controls.Add(this.btnReadResult);
            this.panel10.Controls.Add(this.panel12);
            this.panel10.Controls.Add(this.btnAcquireWaveform);
            this.panel10.Location = new System.Drawing.Point(401, 122);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(196, 331);
            this.panel10.TabIndex = 35;
            // 
            // panel13
            // 
            this.panel13.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel13.Controls.Add(this.textSavedWaveformChannel);
            this.panel13.Controls.Add(this.chkAcquireWaveform);
            this.panel13.Location = new System.Drawing.Point(23, 31);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(138, 56);
            this.panel13.TabIndex = 6;
            // 
            // AutoScaleWaveform
            // 
            this.AutoScaleWaveform.AutoSize = true;
            this.AutoScaleWaveform.Checked = true;
            this.AutoScaleWaveform.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AutoScaleWaveform.Location = new System.Drawing.Point(492, 75);
            this.AutoScaleWaveform.Name = "AutoScaleWaveform";
            this.AutoScaleWaveform.Size = new System.Drawing.Size(125, 17);
            this.AutoScaleWaveform.TabIndex = 2;
            this.AutoScaleWaveform.Text = "Autoscale Waveform";
            this.AutoScaleWaveform.UseVisualStyleBackColor = true;
            this.AutoScaleWaveform.Visible = false;
            // 
            // chkAcquireWaveform
            // 
            this.chkAcquireWaveform.AutoSize = true;
            this.chkAcquireWaveform.Checked = true;
            this.chkAcquireWaveform.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAcquireWaveform.Location = new System.Drawing.Point(11, 3);
            this.chkAcquireWaveform.Name = "chkAcquireWaveform";
            this.chkAcquireWaveform.Size = new System.Drawing.Size(114, 17);
            this.chkAcquireWaveform.TabIndex = 1;
            this.chkAcquireWaveform.Text = "Acquire Waveform";
            this.chkAcquireWaveform.UseVisualStyleBackColor = true;
            // 
            // btnReadResult
            // 
            this.btnReadResult.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.btnReadResult.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnReadResult.Location = new System.Drawing.Point(167, 277);
            this.btnReadResult.Name = "btnReadResult";
            this.btnReadResult.Size = new System.Drawing.Size(22, 24);
            this.btnReadResult.TabIndex = 37;
            this.btnReadResult.Tag = "Execute_ReadMeasurementAction";
            this.btnReadResult.UseVisualStyleBackColor = true;
            this.btnReadResult.Click += new System.EventHandler(this.btnReadResult_Click);
            // 
            // panel12
            // 
            this.panel12.BackColor = System.Drawing.Color.DimGray;
            this.panel12.Location = new System.Drawing.Point(90, 15);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(11, 267);
            this.panel12.TabIndex = 5;
            // 
            // btnAcquireWaveform
            // 
            this.btnAcquireWaveform.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.btnAcquireWaveform.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnAcquireWaveform.Location = new System.Drawing.Point(167, 60);
            this.btnAcquireWaveform.Name = "btnAcquireWaveform";
            this.btnAcquireWaveform.Size = new System.Drawing.Size(22, 24);
            this.btnAcquireWaveform.TabIndex = 38;
            this.btnAcquireWaveform.Tag = "PlayButton";
            this.btnAcquireWaveform.UseVisualStyleBackColor = true;
            this.btnAcquireWaveform.Click += new System.EventHandler(this.btnAcquireWaveform_Click);
            // 
            // lblTrials
            // 
            this.lblTrials.AutoSize = true;
            this.lblTrials.Location = new System.Drawing.Point(418, 75);
            this.lblTrials.Name = "lblTrials";
            this.lblTrials.Size = new System.Drawing.Size(69, 13);
            this.lblTrials.TabIndex = 3;
            this.lblTrials.Text = "Acquisition N";
            this.lblTrials.Visible = false;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.DimGray;
            this.panel6.Location = new System.Drawing.Point(337, 138);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(165, 10);
            this.panel6.TabIndex = 36;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.DimGray;
            this.panel7.Location = new System.Drawing.Point(328, 138);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(10, 382);
            this.panel7.TabIndex = 37;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.DimGray;
            this.panel8.Location = new System.Drawing.Point(282, 511);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(53, 10);
            this.panel8.TabIndex = 38;
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.DimGray;
            this.panel9.Location = new System.Drawing.Point(492, 298);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(10, 175);
            this.panel9.TabIndex = 39;
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.White;
            this.panel11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel11.Controls.Add(this.btnShowResult);
            this.panel11.Controls.Add(this.label5);
            this.panel11.Location = new System.Drawing.Point(411, 459);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(186, 53);
            this.panel11.TabIndex = 40;
            // 
            // btnShowResult
            // 
            this.btnShowResult.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.btnShowResult.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnShowResult.Location = new System.Drawing.Point(153, 12);
            this.btnShowResult.Name = "btnShowResult";
            this.btnShowResult.Size = new System.Drawing.Size(22, 24);
            this.btnShowResult.TabIndex = 38;
            this.btnShowResult.Tag = "PlayButton";
            this.btnShowResult.UseVisualStyleBackColor = true;
            this.btnShowResult.Click += new System.EventHandler(this.btnShowResult_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(24, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Show Result";
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.CadetBlue;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(634, 372);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(114, 57);
            this.btnCancel.TabIndex = 42;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.CadetBlue;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(634, 230);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(114, 57);
            this.btnOK.TabIndex = 41;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtNAcquitision
            // 
            this.txtNAcquitision.Location = new System.Drawing.Point(457, 43);
            this.txtNAcquitision.Name = "txtNAcquitision";
            this.txtNAcquitision.Size = new System.Drawing.Size(106, 20);
            this.txtNAcquitision.TabIndex = 43;
            this.txtNAcquitision.Text = "1";
            this.txtNAcquitision.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(373, 46);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(78, 13);
            this.label6.TabIndex = 44;
            this.label6.Text = "Acquisition No:";
            this.label6.Visible = false;
            // 
            // textSavedWaveformChannel
            // 
            this.textSavedWaveformChannel.Location = new System.Drawing.Point(11, 31);
            this.textSavedWaveformChannel.Name = "textSavedWaveformChannel";
            this.textSavedWaveformChannel.Size = new System.Drawing.Size(106, 20);
            this.textSavedWaveformChannel.TabIndex = 44;
            this.textSavedWaveformChannel.Text = "CH1";
            // 
            // actionButton1
            // 
            this.actionButton1.Location = new System.Drawing.Point(39, 293);
            this.actionButton1.Name = "actionButton1";
            this.actionButton1.Size = new System.Drawing.Size(141, 38);
            this.actionButton1.TabIndex = 37;
            this.actionButton1.Tag = "AfterLoadSetupFileAction";
            this.actionButton1.Text = "User Script";
            this.actionButton1.UseVisualStyleBackColor = true;
            this.actionButton1.Click += new System.EventHandler(this.actionButton1_Click);
            // 
            // btnUserActionAfterSetupFile
            // 
            this.btnUserActionAfterSetupFile.Location = new System.Drawing.Point(39, 411);
            this.btnUserActionAfterSetupFile.Name = "btnUserActionAfterSetupFile";
            this.btnUserActionAfterSetupFile.Size = new System.Drawing.Size(141, 38);
            this.btnUserActionAfterSetupFile.TabIndex = 35;
            this.btnUserActionAfterSetupFile.Tag = "AfterAutoScaleAction";
            this.btnUserActionAfterSetupFile.Text = "User Script";
            this.btnUserActionAfterSetupFile.UseVisualStyleBackColor = true;
            // 
            // btnInitUserScript
            // 
            this.btnInitUserScript.Location = new System.Drawing.Point(27, 10);
            this.btnInitUserScript.Name = "btnInitUserScript";
            this.btnInitUserScript.Size = new System.Drawing.Size(141, 38);
            this.btnInitUserScript.TabIndex = 36;
            this.btnInitUserScript.Tag = "InitializeAction";
            this.btnInitUserScript.Text = "User Script";
            this.btnInitUserScript.UseVisualStyleBackColor = true;
            // 
            // btnReadMeasurement
            // 
            this.btnReadMeasurement.Location = new System.Drawing.Point(11, 140);
            this.btnReadMeasurement.Name = "btnReadMeasurement";
            this.btnReadMeasurement.Size = new System.Drawing.Size(122, 34);
            this.btnReadMeasurement.TabIndex = 2;
            this.btnReadMeasurement.Tag = "ReadMeasurementAction";
            this.btnReadMeasurement.Text = "User Script";
            this.btnReadMeasurement.UseVisualStyleBackColor = true;
            this.btnReadMeasurement.Click += new System.EventHandler(this.btnReadMeasurement_Click);
            // 
            // txtSigTestVersion
            // 
            this.txtSigTestVersion.Location = new System.Drawing.Point(3, 23);
            this.txtSigTestVersion.Name = "txtSigTestVersion";
            this.txtSigTestVersion.Size = new System.Drawing.Size(130, 20);
            this.txtSigTestVersion.TabIndex = 8;
            this.txtSigTestVersion.Text = "3.2.11";
            // 
            // txtSigTestTemplate
            // 
            this.txtSigTestTemplate.Location = new System.Drawing.Point(3, 67);
            this.txtSigTestTemplate.Name = "txtSigTestTemplate";
            this.txtSigTestTemplate.Size = new System.Drawing.Size(130, 20);
            this.txtSigTestTemplate.TabIndex = 9;
            this.txtSigTestTemplate.Text = "usb_3_5gb\\USB_3_5Gb_CP0_RjIN.dat";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 7);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(81, 13);
            this.label7.TabIndex = 10;
            this.label7.Text = "SigTest Version";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 51);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(90, 13);
            this.label8.TabIndex = 11;
            this.label8.Text = "SigTest Template";
            // 
            // checkBoxFitRj
            // 
            this.checkBoxFitRj.AutoSize = true;
            this.checkBoxFitRj.Checked = true;
            this.checkBoxFitRj.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFitRj.Location = new System.Drawing.Point(3, 100);
            this.checkBoxFitRj.Name = "checkBoxFitRj";
            this.checkBoxFitRj.Size = new System.Drawing.Size(50, 17);
            this.checkBoxFitRj.TabIndex = 12;
            this.checkBoxFitRj.Text = "Fit Rj";
            this.checkBoxFitRj.UseVisualStyleBackColor = true;
            this.checkBoxFitRj.Visible = false;
            // 
            // textBoxFitRj
            // 
            this.textBoxFitRj.Location = new System.Drawing.Point(59, 97);
            this.textBoxFitRj.Name = "textBoxFitRj";
            this.textBoxFitRj.Size = new System.Drawing.Size(30, 20);
            this.textBoxFitRj.TabIndex = 13;
            this.textBoxFitRj.Text = "2.2";
            // 
            // panel14
            // 
            this.panel14.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel14.Controls.Add(this.label9);
            this.panel14.Controls.Add(this.textBoxFitRj);
            this.panel14.Controls.Add(this.checkBoxFitRj);
            this.panel14.Controls.Add(this.label8);
            this.panel14.Controls.Add(this.label7);
            this.panel14.Controls.Add(this.txtSigTestTemplate);
            this.panel14.Controls.Add(this.txtSigTestVersion);
            this.panel14.Controls.Add(this.btnReadMeasurement);
            this.panel14.Location = new System.Drawing.Point(19, 104);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(142, 222);
            this.panel14.TabIndex = 8;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(93, 101);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(48, 13);
            this.label9.TabIndex = 14;
            this.label9.Text = "ps(RMS)";
            // 
            // RunSigTest
            // 
            this.RunSigTest.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
            this.RunSigTest.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.RunSigTest.Location = new System.Drawing.Point(167, 170);
            this.RunSigTest.Name = "RunSigTest";
            this.RunSigTest.Size = new System.Drawing.Size(22, 24);
            this.RunSigTest.TabIndex = 45;
            this.RunSigTest.Tag = "PlayButton";
            this.RunSigTest.UseVisualStyleBackColor = true;
            this.RunSigTest.Click += new System.EventHandler(this.RunSigTest_Click);
            // 
            // DlgSigtestMeasurement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(782, 556);
            this.Controls.Add(this.AutoScaleWaveform);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtNAcquitision);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblTrials);
            this.Controls.Add(this.panel11);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel10);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.cbScope);
            this.Controls.Add(this.cbBERT);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.txtTestTag);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.panel9);
            this.Name = "DlgSigtestMeasurement";
            this.ShowIcon = false;
            this.Text = "Standard Measurement";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgStandardMeasurement_FormClosed);
            this.Load += new System.EventHandler(this.DlgStandardMeasurement_Load);
            this.panel5.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel10.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            this.panel13.PerformLayout();
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.panel14.ResumeLayout(false);
            this.panel14.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ComboBox cbScope;
        private System.Windows.Forms.ComboBox cbBERT;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtTestTag;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Button button12;
        private System.Windows.Forms.Button btnAutoScaleWaveform;
        private System.Windows.Forms.Button button10;
        private System.Windows.Forms.Button btnPlayScopeSetup;
        private System.Windows.Forms.Button BtnPlayBERTSetup;
        private System.Windows.Forms.Button btnPlayInitialize;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtTestPattern;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnSaveBERTConfig;
        private System.Windows.Forms.TextBox txtConfigFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TextBox txtChannels;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnSaveScopeSetup;
        private System.Windows.Forms.TextBox txtSetupFiles;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel3;
        private SoltaDor.ActionButton btnUserActionAfterSetupFile;
        private SoltaDor.ActionButton btnInitUserScript;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Button btnAcquireWaveform;
        private System.Windows.Forms.Button btnReadResult;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.CheckBox AutoScaleWaveform;
        private System.Windows.Forms.CheckBox chkAcquireWaveform;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Label lblTrials;
        private SoltaDor.ActionButton actionButton1;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtNAcquitision;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnShowResult;
        private System.Windows.Forms.CheckBox chkUseBert;
        private System.Windows.Forms.TextBox textSavedWaveformChannel;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.TextBox textBoxFitRj;
        private System.Windows.Forms.CheckBox checkBoxFitRj;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtSigTestTemplate;
        private System.Windows.Forms.TextBox txtSigTestVersion;
        private SoltaDor.ActionButton btnReadMeasurement;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button RunSigTest;
    }
}
