/*
 * Provides the supporting types for a script editor window: a serializable key/value entry, a
 * holder that pairs a reflected method with its equipment, a read-only method info dialog, a small
 * loading form, and MenuBarLoader, which builds the File, Help and Devices menus on the Main
 * form's tool strip. Menu clicks are dispatched by item Name back to methods on Main. The device
 * list is rebuilt from the DEVICES node of Devices.xml in the startup folder. Choosing a device
 * stores its Family attribute on Main. LoadCommandFamily then shows a loading form and re-enables
 * Main's image button, which UpdateDevice disables.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using AppFrameWork;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Dynamic;
using System.Windows.Media;
using System.Windows.Controls;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.Rendering;
using PdfSharpCore.Pdf;
using Path = System.IO.Path;
using Application = System.Windows.Forms.Application;
using Document = MigraDocCore.DocumentObjectModel.Document;
using Table = MigraDocCore.DocumentObjectModel.Tables.Table;
using MessageBox = System.Windows.Forms.MessageBox;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using MigraDocCore.DocumentObjectModel.Visitors;
using PdfSharpCore.Drawing;
using Point = System.Drawing.Point;
using DevComponents.DotNetBar;

namespace RunScript
{
    /// <summary>
    /// Public fields plus a parameterless constructor let serializers that need one, such as
    /// XmlSerializer, create and fill an instance; Type is stored next to the key so entries with
    /// the same key can still be told apart.
    /// </summary>
    [Serializable()]
    public class Entry
    {
        public string Key;
        public List<StateInfo> Value;
        public string Type;

        public Entry()
        {
        }
        /// <summary>
        /// The argument order is type, key, value, which differs from the field order, so callers
        /// must pass the type first.
        /// </summary>
        public Entry(string type, string key, List<StateInfo> value)
        {
            Key = key;
            Value = value;
            Type = type;
        }
    }
    /// <summary>
    /// Plain holder with no behaviour; every field starts as null, including Equip, which has no
    /// initializer.
    /// </summary>
    public class CEquipmentMethod
    {
        public MethodInfo method = null;
        public string EquipID = null;
        public string EquipType = null;
        public AppFrameWork.TestEquipmentObj.Equipment Equip;               
    }

    public class MethodInfoBox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtboxMethodName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RichTextBox RTB_Parameters;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RichTextBox RTB_Description;
        private System.Windows.Forms.Button btnOK;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first because the text boxes are null until it creates
        /// them; a null description list leaves the description box empty instead of throwing.
        /// </summary>
        public MethodInfoBox(MethodDescriptionAttribute MDA)
        {
            InitializeComponent();
            txtboxMethodName.Text = MDA.MethodName;
            RTB_Parameters.Text = MDA.MethodParameterText;
            if (MDA.MethodDescriptionText != null)
            {
                foreach (string txt in MDA.MethodDescriptionText)
                {
                    // Each description entry becomes its own line, followed by the "\n\r" pair, so
                    // three entries give three lines in the read-only box.
                    RTB_Description.AppendText(txt + "\n\r");
                }
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtboxMethodName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.RTB_Parameters = new System.Windows.Forms.RichTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.RTB_Description = new System.Windows.Forms.RichTextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Method Name";
            // 
            // txtboxMethodName
            // 
            this.txtboxMethodName.BackColor = System.Drawing.Color.White;
            this.txtboxMethodName.Location = new System.Drawing.Point(12, 30);
            this.txtboxMethodName.Name = "txtboxMethodName";
            this.txtboxMethodName.ReadOnly = true;
            this.txtboxMethodName.Size = new System.Drawing.Size(404, 20);
            this.txtboxMethodName.TabIndex = 1;
            this.txtboxMethodName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(99, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Method Parameters";
            // 
            // RTB_Parameters
            // 
            this.RTB_Parameters.BackColor = System.Drawing.Color.White;
            this.RTB_Parameters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RTB_Parameters.Location = new System.Drawing.Point(12, 69);
            this.RTB_Parameters.Name = "RTB_Parameters";
            this.RTB_Parameters.ReadOnly = true;
            this.RTB_Parameters.Size = new System.Drawing.Size(404, 60);
            this.RTB_Parameters.TabIndex = 3;
            this.RTB_Parameters.Text = "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 132);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(99, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Method Description";
            // 
            // RTB_Description
            // 
            this.RTB_Description.BackColor = System.Drawing.Color.White;
            this.RTB_Description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RTB_Description.Location = new System.Drawing.Point(12, 149);
            this.RTB_Description.Name = "RTB_Description";
            this.RTB_Description.ReadOnly = true;
            this.RTB_Description.Size = new System.Drawing.Size(404, 160);
            this.RTB_Description.TabIndex = 5;
            this.RTB_Description.Text = "";
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(128, 315);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(161, 39);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(423, 366);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.RTB_Description);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.RTB_Parameters);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtboxMethodName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "MethodInfoBox";
            this.RightToLeftLayout = true;
            this.ShowIcon = false;
            this.Text = "Method Info";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// LoadBar is public so the owner can set Value directly; Step is 1 and the style is
    /// Continuous, and with StartPosition Manual the form opens at whatever Location the caller
    /// sets before Show.
    /// </summary>
    public class ProgressBar : System.Windows.Forms.Form
    {
        public System.Windows.Forms.ProgressBar LoadBar;

        private System.ComponentModel.IContainer components = null;

        public ProgressBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LoadBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // LoadBar
            // 
            this.LoadBar.Location = new System.Drawing.Point(12, 3);
            this.LoadBar.Name = "LoadBar";
            this.LoadBar.Size = new System.Drawing.Size(207, 23);
            this.LoadBar.Step = 1;
            this.LoadBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.LoadBar.TabIndex = 0;
            // 
            // ProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(231, 47);
            this.ControlBox = false;
            this.Controls.Add(this.LoadBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ProgressBar";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ProgressBar";
            this.ResumeLayout(false);

        }
    }

    // -----------------------------------
    // This class creates custom menu bar
    // -----------------------------------
    public class MenuBarLoader
    {
        /// <summary>
        /// Device names in the same order as the Devices drop-down items; the list is handed to
        /// frmDeviceManager and is cleared and refilled by UpdateDevice.
        /// </summary>
        ArrayList arrDevice = new ArrayList();
        ToolStrip toolMenuBar;
        /// <summary>
        /// Context menu owned by Main; UpdateDevice and LoadCommand both clear its items.
        /// </summary>
        ContextMenuStrip Menu;
        Main myParent;
        CommandLoader ComLoad;
        ToolStripTextBox txtIP;
        ToolStripButton btnHideCursor;
        ToolStrip mmCommandHolder;
        /// <summary>
        /// Parent "Devices" item whose drop-down holds one checkable item per device; its text
        /// changes to show the chosen device.
        /// </summary>
        ToolStripMenuItem mmDevice;

        /// <summary>
        /// Builds the menu items, adds File, Help, a separator and Devices to the tool strip, and
        /// wires each File entry to Menu_Click, which switches on the Name values set here.
        /// </summary>
        public MenuBarLoader(Main m, ToolStrip tool, ContextMenuStrip cx)
        {
            this.toolMenuBar = tool;
            this.myParent = m;
            this.Menu = cx;
            // Create new imes
            ToolStripMenuItem mmFile = new ToolStripMenuItem();
            ToolStripMenuItem mmNew = new ToolStripMenuItem();
            ToolStripMenuItem mmClass = new ToolStripMenuItem();
            ToolStripMenuItem mmSave = new ToolStripMenuItem();
            ToolStripMenuItem mmSaveAs = new ToolStripMenuItem();
            ToolStripMenuItem mmDeviceManager = new ToolStripMenuItem();
            ToolStripMenuItem mmHelp = new ToolStripMenuItem();
            ToolStripMenuItem mmExit = new ToolStripMenuItem();
            ToolStripMenuItem mmCommand = new ToolStripMenuItem();
            ToolStripMenuItem mmOpen = new ToolStripMenuItem();
            ToolStripMenuItem mmAbout = new ToolStripMenuItem();
            ToolStripSeparator sep1 = new ToolStripSeparator();
            ToolStripLabel lbl1 = new ToolStripLabel();
            ToolStripLabel lbl2 = new ToolStripLabel();
            ToolStripLabel lbl3 = new ToolStripLabel();
            ToolStripLabel lbl4 = new ToolStripLabel();
            ToolStripSeparator ToolStripSeparator2 = new ToolStripSeparator();
            ToolStripSeparator ToolStripSeparator3 = new ToolStripSeparator();
            ToolStripButton btnAddDisplay = new ToolStripButton();
            ToolStripButton btnAddVariable = new ToolStripButton();
            ToolStripButton btnAddPattern = new ToolStripButton();
            this.txtIP = new ToolStripTextBox();
            this.btnHideCursor = new ToolStripButton();
            ToolStripComboBox cmbClass = new ToolStripComboBox();

            // Init variables
            cmbClass.Font = new System.Drawing.Font("Tahoma", 8); // Font
            lbl1.Text = "Instrument Class : ";
            lbl2.Text = "             ";
            lbl3.Text = "                                 ";
            lbl4.Text = "          ";
            // The command loader is given the class combo box, the Command menu item and the
            // context menu.
            this.ComLoad = new CommandLoader(this.myParent, cmbClass, mmCommand, Menu);
            mmFile.Text = "File";
            mmNew.Text = "New";
            mmNew.Name = "mmNew";
            mmFile.Name = "mmFile";
            mmDeviceManager.Text = "Device Manager";
            mmSave.Text = "Save";
            mmSave.Name = "mmSave";
            mmSaveAs.Text = "SaveAs";
            mmSaveAs.Name = "mmSaveAs";
            mmClass.Text = "Save As Function..";
            mmClass.Name = "mmSaveAsFunction";
            mmHelp.Text = "Help";
            mmHelp.Name = "mmHelp";
            mmCommand.Name = "mmCommand";
            mmCommand.Text = "Command";
            mmOpen.Name = "mmOpen";
            mmOpen.Text = "Open";
            mmExit.Name = "mmExit";
            mmExit.Text = "Exit";
            mmAbout.Name = "mmAbout";
            mmAbout.Text = "About";

            this.mmDevice = new ToolStripMenuItem();
            this.mmDevice.Text = "Devices";
            this.mmDevice.Font = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold);

            this.txtIP.Text = "203.0.113.171";
            this.txtIP.Font = new System.Drawing.Font("Tahoma", 8); // Font
            this.txtIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtIP.TextChanged += new System.EventHandler(this.txtIP_TextChanged);

            this.btnHideCursor.Text = "Hide Cursor";
            this.btnHideCursor.Click += new System.EventHandler(this.btnHideCursor_Click);

            // Add menu items
            this.toolMenuBar.Items.Add(mmFile);
            this.toolMenuBar.Items.Add(mmHelp);
            this.toolMenuBar.Items.Add(sep1);
            this.toolMenuBar.Items.Add(this.mmDevice);

            mmFile.DropDownItems.Add(mmNew);
            mmFile.DropDownItems.Add(mmOpen);
            mmFile.DropDownItems.Add(new ToolStripSeparator());
            // When Main runs as a subroutine in single-step or view mode, Save and SaveAs are
            // disabled but still added, so the File menu keeps the same layout.
            if (this.myParent.IsSubroutine == true && (myParent.mSubroutineAction == SubroutineAction.RUN_SINGESTEP || myParent.mSubroutineAction == SubroutineAction.VIEW))
            {
                mmSave.Enabled = false;
                mmSaveAs.Enabled = false;
            }
            mmFile.DropDownItems.Add(mmSave);
            mmFile.DropDownItems.Add(mmSaveAs);
            mmFile.DropDownItems.Add(ToolStripSeparator2);
            mmFile.DropDownItems.Add(mmExit);
            mmHelp.DropDownItems.Add(mmAbout);

            // Add event handlers
            mmDeviceManager.Click += new EventHandler(this.mmDeviceManager_Click);

            mmExit.Click += new EventHandler(this.Menu_Click);
            mmSave.Click += new EventHandler(this.Menu_Click);
            mmSaveAs.Click += new EventHandler(this.Menu_Click);
            mmClass.Click += new System.EventHandler(this.Menu_Click);
            mmOpen.Click += new System.EventHandler(this.Menu_Click);
            mmNew.Click += new System.EventHandler(this.Menu_Click);
        }

        private void mmSaveAs_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Maps one family name to another before loading, then turns Main's image button back on
        /// after UpdateDevice has turned it off.
        /// </summary>
        public void LoadCommandFamily(String Family)
        {
            if (Family == "Agilent")
                Family = "INFINIIUM";

            LoadCommand(Family);
            myParent.toolBtnImage.Enabled = true;
        }

        /// <summary>
        /// Clears both menus and the name list, then adds one item per child of the first DEVICES
        /// node, using each child's Tag as the text; with two children, arrDevice ends with two
        /// names and the drop-down with two items.
        /// </summary>
        public void UpdateDevice(bool ShowDialog)
        {
            this.mmDevice.DropDownItems.Clear();
            this.arrDevice.Clear();
            Menu.Items.Clear();
            myParent.toolBtnImage.Enabled = false;
            // The XML path is set before every GetInstance call here and in Device_Click, so the
            // shared reader points at Devices.xml.
            AppXML.XMLFile = Application.StartupPath + "\\Devices.xml";
            int count = AppXML.GetInstance().get_Childs("DEVICES", 0).Count;

            this.mmDevice.Text = "Devices";
            // This local array hides the field of the same name; the field is still reached
            // through this.mmDevice as the parent item.
            ToolStripMenuItem[] mmDevice = new ToolStripMenuItem[count];

            for (int i = 0; i < count; i++)
            {
                string DeviceName = AppXML.GetInstance().get_Childs("DEVICES", 0).get_Childs(i).Tag;
                this.arrDevice.Add(DeviceName);
                mmDevice[i] = new ToolStripMenuItem(DeviceName);
                mmDevice[i].Click += new EventHandler(Device_Click);
                this.mmDevice.DropDownItems.Add(mmDevice[i]);
            }

            // The manager dialog opens only after the list is rebuilt, so it receives the current
            // names.
            if (ShowDialog == true)
            {
                frmDeviceManager aa = new frmDeviceManager(this.arrDevice, this);
                aa.ShowDialog();
            }
        }

        private void AddLinkage_Click(object Sender, EventArgs e)
        {
            var mycommand = (ToolStripMenuItem)Sender;

        }
        /// <summary>
        /// Dispatches on the clicked item's Name, so renaming an item in the constructor without
        /// changing its case label makes that click do nothing.
        /// </summary>
        private void Menu_Click(object obj, EventArgs e)
        {
            ToolStripMenuItem Command = (ToolStripMenuItem)obj;
            string commandName = Command.Name;

            switch (commandName)
            {
                case "mmNew":
                    myParent.OnNew();
                    break;
                case "mmOpen":
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.InitialDirectory = (Application.StartupPath + "\\Functions");
                    // The dialog starts in the Functions folder under the startup path.
                    ofd.Filter = "|*.xml";

                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        string Filename = ofd.FileName;

                        // EndsWith here is case-sensitive, so a file ending in ".XML" shows the
                        // unsupported message.
                        if (Filename.EndsWith(".xml"))
                        {
                            // OnNew clears the editor before OpenFile, so the file loads into an
                            // empty script.
                            myParent.OnNew();
                            myParent.OpenFile(Filename);
                        }
                        else
                            MessageBox.Show("Not supported file format.");
                    }

                    break;
                case "mmExit":
                    // Exit disposes the Main form directly.
                    myParent.Dispose();
                    break;
                case "mmSave":
                    // Save reuses the toolbar button handler, passing this menu loader as sender
                    // and null event arguments.
                    myParent.toolStripButton2_Click(this, null);
                    break;
                case "mmSaveAs":
                    myParent.SaveAs();
                    break;
                case "mmSaveAsFunction":
                    break;
            }
        }

        private void Script_Click(object sender, EventArgs e)
        {
            ToolStripButton btnCommand = (ToolStripButton)sender;
            string commandName = btnCommand.Name;

            switch (commandName)
            {
                case "btnStart":
                    break;

                case "btnStep":
                    break;

                case "btnStop":
                    break;
            }
        }

        private void txtIP_TextChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The button's own text holds the toggle state: "Hide Cursor" loads None.cur and flips the
        /// text, and any other text loads Default.cur, both from the Cursors folder under the
        /// startup path.
        /// </summary>
        private void btnHideCursor_Click(object sender, EventArgs e)
        {
            ToolStripButton btnCommand = (ToolStripButton)sender;

            if (btnCommand.Text == "Hide Cursor")
            {
                btnCommand.Text = "Show Cursor";
                myParent.Cursor = new Cursor(Application.StartupPath + "\\Cursors\\None.cur");
            }
            else
            {
                btnCommand.Text = "Hide Cursor";
                myParent.Cursor = new Cursor(Application.StartupPath + "\\Cursors\\Default.cur");
            }
        }
        private void mmDeviceManager_Click(object sender, EventArgs e)
        {
            frmDeviceManager aa = new frmDeviceManager(this.arrDevice, this);
            aa.ShowDialog();
        }
        /// <summary>
        /// Acts like a radio group: clicking a device that is already checked does nothing;
        /// otherwise it unchecks all siblings and checks this one.
        /// </summary>
        private void Device_Click(object sender, System.EventArgs e)
        {
            ToolStripMenuItem mmDevice = (ToolStripMenuItem)sender;

            if (mmDevice.Checked == false)
            {
                ToolStripMenuItem master = (ToolStripMenuItem)mmDevice.OwnerItem;

                // The cast assumes every drop-down item is a ToolStripMenuItem, which holds
                // because UpdateDevice adds only menu items.
                foreach (ToolStripMenuItem mmname in master.DropDownItems)
                {
                    mmname.Checked = false;
                }
                mmDevice.Checked = true;

                AppXML.XMLFile = Application.StartupPath + "\\Devices.xml";
                // Looks up the first DEVICES child whose tag matches the item text and copies its
                // Family attribute to Main.
                string DeviceFamily = AppXML.GetInstance().get_Childs("DEVICES", 0).get_Childs(mmDevice.Text, 0).get_Attributes("Family");

                this.myParent.m_strFamily = DeviceFamily;

                // Clicking "Scope1", for example, retitles the parent item to "Device - Scope1".
                master.Text = "Device - " + mmDevice.Text;
            }
        }
        /// <summary>
        /// Clears the context menu and briefly shows the loading form; any exception is caught and
        /// ignored, so the caller always continues.
        /// </summary>
        private void LoadCommand(String strFamily)
        {
            try
            {
                Menu.Items.Clear();
                ProgressBar pBar = new ProgressBar();
                // Show the BackgroundForm at the center of Remote Dialog Window
                pBar.Location = new Point(
                    this.myParent.Location.X + this.myParent.Width / 2 - pBar.Width / 2,
                    this.myParent.Location.Y + this.myParent.Height / 2);

                pBar.LoadBar.Value = 0;
                pBar.TopMost = true;
                pBar.Text = "Loading " + strFamily + " Family Command...";
                pBar.Show(this.myParent);
                // DoEvents lets the form paint before it is disposed on the next line.
                Application.DoEvents();

                pBar.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
