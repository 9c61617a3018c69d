namespace FenvoDex.FWCustomStepModule
{
    partial class DlgEditScript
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.rbPython = new System.Windows.Forms.RadioButton();
            this.rbVisualScript = new System.Windows.Forms.RadioButton();
            this.txtEditScript = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnEditScript = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Script Name:";
            // 
            // rbPython
            // 
            this.rbPython.AutoSize = true;
            this.rbPython.Checked = true;
            this.rbPython.Location = new System.Drawing.Point(66, 35);
            this.rbPython.Name = "rbPython";
            this.rbPython.Size = new System.Drawing.Size(58, 17);
            this.rbPython.TabIndex = 1;
            this.rbPython.TabStop = true;
            this.rbPython.Text = "Python";
            this.rbPython.UseVisualStyleBackColor = true;
            // 
            // rbVisualScript
            // 
            this.rbVisualScript.AutoSize = true;
            this.rbVisualScript.Location = new System.Drawing.Point(205, 35);
            this.rbVisualScript.Name = "rbVisualScript";
            this.rbVisualScript.Size = new System.Drawing.Size(83, 17);
            this.rbVisualScript.TabIndex = 2;
            this.rbVisualScript.Text = "Visual Script";
            this.rbVisualScript.UseVisualStyleBackColor = true;
            // 
            // txtEditScript
            // 
            this.txtEditScript.Location = new System.Drawing.Point(121, 71);
            this.txtEditScript.Name = "txtEditScript";
            this.txtEditScript.Size = new System.Drawing.Size(235, 20);
            this.txtEditScript.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(121, 114);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(99, 39);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnEditScript
            // 
            this.btnEditScript.Location = new System.Drawing.Point(375, 69);
            this.btnEditScript.Name = "btnEditScript";
            this.btnEditScript.Size = new System.Drawing.Size(75, 23);
            this.btnEditScript.TabIndex = 6;
            this.btnEditScript.Text = "Edit Script";
            this.btnEditScript.UseVisualStyleBackColor = true;
            this.btnEditScript.Click += new System.EventHandler(this.btnEditScript_Click);
            // 
            // DlgEditScript
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 179);
            this.Controls.Add(this.btnEditScript);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtEditScript);
            this.Controls.Add(this.rbVisualScript);
            this.Controls.Add(this.rbPython);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgEditScript";
            this.ShowIcon = false;
            this.Text = "Edit Script";
            this.Load += new System.EventHandler(this.DlgEditScript_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnEditScript;
        public System.Windows.Forms.RadioButton rbPython;
        public System.Windows.Forms.RadioButton rbVisualScript;
        public System.Windows.Forms.TextBox txtEditScript;
    }
}
