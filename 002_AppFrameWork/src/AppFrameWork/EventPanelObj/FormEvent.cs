/*
 * A dialog for choosing one event's script: a name in a text box plus a choice between Python and
 * Visual Script. EventPanel fills it with DownLoadInfoFromObject and, after an OK result, reads
 * back GetScriptName and rbPython. Edit Script opens the named script for editing. A Python file
 * is created from a template if it is missing and opened in IDLE, and a visual script XML is
 * opened in the RunScript editor. The file also declares EventObj and EventList, the records that
 * EventPanel serializes to EventHandler.xml and FWPythonEventHandler reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace AppFrameWork.EventPanelObj
{
    public class FormEvent : Form
    {
        public FormEvent()
        {
            InitializeComponent();
        }

       

        private void btnScript_Click(object sender, EventArgs e)
        {
            if (txtEventScript.Text == "")
            {
                System.Windows.Forms.MessageBox.Show("You must defined a script to be able to edit");
                return;
            }

            if (rbPython.Checked)
            {
                String strScriptPath = FWAppObj.GetAppScriptPath() + "\\" + txtEventScript.Text;
                // A name containing a slash is taken as a full path. Otherwise the default is
                // <scripts>\<name>. For example, "Ctrl" gives <scripts>\Ctrl.py and "C:\x\run"
                // gives C:\x\run.py.
                if (txtEventScript.Text.Contains("\\") || txtEventScript.Text.Contains("/"))
                {
                    if (!txtEventScript.Text.ToUpper().EndsWith(".PY"))
                    {
                        strScriptPath = txtEventScript.Text + ".py";
                    }
                    else
                    {
                        strScriptPath = txtEventScript.Text;
                    }

                }
                if (!strScriptPath.ToUpper().EndsWith(".PY") && !strScriptPath.ToUpper().EndsWith(".PYW"))
                {
                    strScriptPath = strScriptPath + ".py";
                }
                // Only a missing file gets the starter template, so existing scripts are never
                // overwritten. The template uses Python 2 print syntax, matching the Python27
                // interpreter.
                if (!System.IO.File.Exists(strScriptPath))
                {
                    StreamWriter file = new StreamWriter(strScriptPath);
                    file.WriteLine("import sys;");
                    file.WriteLine("import FWTCPIPClient;");
                    file.WriteLine("from FWAppObj import *");
                    file.WriteLine("from ResultReport import *");
                    file.WriteLine("from Equipment import *");
                    file.WriteLine();
                    file.WriteLine();
                    file.WriteLine("FWAppObj.UpdateRunStats(\"Start Running Test\\n\")");
                    file.WriteLine("print FWAppObj.GetCurrentTestName()\n");
                    file.Close();
                }
                // IDLE is started without waiting, so the dialog stays usable while the script is
                // being edited.
                Process formProcess = new Process();

                formProcess.StartInfo.FileName = "C:\\Python27\\python.exe";
                formProcess.StartInfo.Arguments = "C:\\Python27\\Lib\\idlelib\\idle.pyw \"" + strScriptPath + "\"";            
                formProcess.Start();                
            }
            else
            {
                String strScriptPath = FWAppObj.GetAppPath()+ "\\visualscripts\\" + txtEventScript.Text + ".xml";
                // The visualscripts folder is created first if needed, then the editor is opened
                // on a file inside it.
                if (!System.IO.Directory.Exists(FWAppObj.GetAppPath() + "\\visualscripts"))
                {
                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\visualscripts");
                }
                RunScript.Main oMain = new RunScript.Main(strScriptPath, "");
                oMain.Show();
            }
        }
        /// <summary>
        /// A null object leaves the dialog as it is. Any ScriptType other than "Python" selects
        /// Visual Script.
        /// </summary>
        public void DownLoadInfoFromObject(EventObj oEvent)
        {
            if (oEvent != null)
            {
                txtEventScript.Text = oEvent.strScriptName;
                if (oEvent.ScriptType == "Python")
                {
                    rbPython.Checked = true;
                }
                else
                {
                    rbVisual.Checked = true;
                }
            }
        }
        public string GetScriptName()
        {
            return txtEventScript.Text;
        }

        /// <summary>
        /// The dialog closes with OK through btnOK's DialogResult setting, not through this
        /// handler.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {

        }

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
            this.btnScript = new System.Windows.Forms.Button();
            this.txtEventScript = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.rbPython = new System.Windows.Forms.RadioButton();
            this.rbVisual = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // btnScript
            // 
            this.btnScript.Location = new System.Drawing.Point(329, 62);
            this.btnScript.Name = "btnScript";
            this.btnScript.Size = new System.Drawing.Size(75, 23);
            this.btnScript.TabIndex = 0;
            this.btnScript.Text = "Edit Script";
            this.btnScript.UseVisualStyleBackColor = true;
            this.btnScript.Click += new System.EventHandler(this.btnScript_Click);
            // 
            // txtEventScript
            // 
            this.txtEventScript.Location = new System.Drawing.Point(34, 62);
            this.txtEventScript.Name = "txtEventScript";
            this.txtEventScript.Size = new System.Drawing.Size(265, 20);
            this.txtEventScript.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(111, 117);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // rbPython
            // 
            this.rbPython.AutoSize = true;
            this.rbPython.Checked = true;
            this.rbPython.Location = new System.Drawing.Point(34, 39);
            this.rbPython.Name = "rbPython";
            this.rbPython.Size = new System.Drawing.Size(58, 17);
            this.rbPython.TabIndex = 3;
            this.rbPython.TabStop = true;
            this.rbPython.Text = "Python";
            this.rbPython.UseVisualStyleBackColor = true;
            // 
            // rbVisual
            // 
            this.rbVisual.AutoSize = true;
            this.rbVisual.Location = new System.Drawing.Point(143, 39);
            this.rbVisual.Name = "rbVisual";
            this.rbVisual.Size = new System.Drawing.Size(83, 17);
            this.rbVisual.TabIndex = 4;
            this.rbVisual.Text = "Visual Script";
            this.rbVisual.UseVisualStyleBackColor = true;
            // 
            // FormEvent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 190);
            this.Controls.Add(this.rbVisual);
            this.Controls.Add(this.rbPython);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtEventScript);
            this.Controls.Add(this.btnScript);
            this.Name = "FormEvent";
            this.ShowIcon = false;
            this.Text = "Event";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnScript;
        private System.Windows.Forms.TextBox txtEventScript;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// These radio buttons are public because EventPanel reads rbPython.Checked after the
        /// dialog closes.
        /// </summary>
        public System.Windows.Forms.RadioButton rbPython;
        public System.Windows.Forms.RadioButton rbVisual;
        private System.ComponentModel.IContainer components = null;

       
    }
    /// <summary>
    /// One event binding, serialized through its public fields. ScriptType defaults to "Python".
    /// Only the exact value "Python" takes the Python path, and any other value is run as a visual
    /// script.
    /// </summary>
    public class EventObj
    {
        public String strScriptName;
        public String strEventName;
        public String ScriptType="Python";
    }
    public class EventList
    {
        /// <summary>
        /// A null list means no bindings. EventPanel creates the list on the first edit.
        /// </summary>
        public List<EventObj> EventMap;

    }
}
