/*
 * Lets the user pick a script kind and a name, then opens that script for editing. For Python, the
 * Edit Script handler works out a .py path, writes a starter file if none exists and starts IDLE
 * on it in a separate process. Otherwise it opens the visual script editor form on an XML file
 * under the app's visualscripts folder. The name box and radio buttons are public fields, and OK
 * closes the dialog with DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using System.IO;
using AppFrameWork;
using System.Diagnostics;
using RunScript;

namespace FenvoDex.FWCustomStepModule
{
    public partial class DlgEditScript : Form
    {
        public DlgEditScript()
        {
            InitializeComponent();
        }

        private void btnEditScript_Click(object sender, EventArgs e)
        {
            if (this.txtEditScript.Text == "")
            {
                MessageBox.Show("You must defined a script to be able to edit");
                return;
            }
            if (this.rbPython.Checked)
            {
                // A bare name lives in the app script folder, so "foo" becomes <script path>\foo
                // and gets .py added below. A name holding either kind of slash is used as a path
                // on its own instead.
                var strScriptFilePath = FWAppObj.GetAppScriptPath() + "\\" + txtEditScript.Text;
                if (txtEditScript.Text.Contains("\\") || txtEditScript.Text.Contains("/"))
                {
                    if (txtEditScript.Text.ToUpper().EndsWith(".PY") == false)
                        strScriptFilePath = txtEditScript.Text + ".py";
                    else
                        strScriptFilePath = txtEditScript.Text;
                }
                // Adds .py unless the path already ends in .py or .pyw, so "foo.pyw" typed without
                // a slash is kept as it is.
                if (!strScriptFilePath.ToUpper().EndsWith(".PY") && !strScriptFilePath.ToUpper().EndsWith(".PYW"))
                {
                    strScriptFilePath = strScriptFilePath + ".py";
                }
                // The starter file is only written when it is missing, so an existing script is
                // not overwritten.
                if (!File.Exists(strScriptFilePath))
                {
                    var strScriptFileStream = new StreamWriter(strScriptFilePath);
                    strScriptFileStream.WriteLine("import sys;");
                    strScriptFileStream.WriteLine("import FWTCPIPClient;");
                    strScriptFileStream.WriteLine("from FWAppObj import *");
                    strScriptFileStream.WriteLine("from ResultReport import *");
                    strScriptFileStream.WriteLine("from Equipment import *");
                    strScriptFileStream.WriteLine();
                    strScriptFileStream.WriteLine();
                    strScriptFileStream.WriteLine("FWAppObj.UpdateRunStats(\"Start Running Test\\n\")");
                    strScriptFileStream.WriteLine("print FWAppObj.GetCurrentTestName()\n");
                    strScriptFileStream.Close();
                }
                // The editor process is started but not waited on, so the dialog stays usable
                // while the script is edited.
                var proc = new Process();
                proc.StartInfo.FileName = "C:\\Python27\\python.exe";
                proc.StartInfo.Arguments = "C:\\Python27\\Lib\\idlelib\\idle.pyw \"" + strScriptFilePath + "\"";
                proc.Start();
            }
            else
            {
                // The visual script name always gets .xml appended.
                string strXmlFile = FWAppObj.GetAppPath() + "\\visualscripts\\" + txtEditScript.Text + ".xml";
                if (!System.IO.Directory.Exists(FWAppObj.GetAppPath()+"\\visualscripts"))
                {
                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\visualscripts");
                }
                // Launch the script editor
                RunScript.Main oMainForm = new RunScript.Main(strXmlFile,"");
                // Show is non-modal, so the editor form runs alongside this dialog.
                oMainForm.Show();
            }
        }

        private void DlgEditScript_Load(object sender, EventArgs e)
        {
            // TopMost keeps the dialog above other windows, and ShowInTaskbar gives it a taskbar
            // entry.
            TopLevel = true;
            TopMost = true;
            ShowInTaskbar = true;
        }
    }
}
