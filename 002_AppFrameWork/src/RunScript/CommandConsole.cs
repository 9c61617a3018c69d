/*
 * A topmost window that shows a read-only, full-size log box for IO commands. Closing it only
 * hides it, so the same instance and its text can be shown again.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RunScript
{
	public class CommandConsole : Form
    {		
        public RichTextBox richTextBoxIOCommandLog;

		private  Main myParent = null;

		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.IContainer components = null;
		
		public CommandConsole(Main Parent)
		{
			//
			// Required for Windows Form Designer support.
			//
			myParent = Parent;
			InitializeComponent();
		}


		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null) components.Dispose();
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code

		private void InitializeComponent()
        {
            this.richTextBoxIOCommandLog = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBoxIOCommandLog
            // 
            this.richTextBoxIOCommandLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxIOCommandLog.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxIOCommandLog.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxIOCommandLog.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.richTextBoxIOCommandLog.Name = "richTextBoxIOCommandLog";
            this.richTextBoxIOCommandLog.ReadOnly = true;
            this.richTextBoxIOCommandLog.Size = new System.Drawing.Size(761, 557);
            this.richTextBoxIOCommandLog.TabIndex = 2;
            this.richTextBoxIOCommandLog.Text = "";
            // 
            // CommandConsole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(761, 557);
            this.Controls.Add(this.richTextBoxIOCommandLog);
            this.Name = "CommandConsole";
            this.Text = "CommandConsole";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CommandConsole_FormClosing);
            this.ResumeLayout(false);

        }
		#endregion
		
		private void CommandConsole_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancelling the close keeps the form and its log from being disposed. Hide takes the
			// place of closing.
			e.Cancel = true;
			this.Hide();
		}
	}
}
