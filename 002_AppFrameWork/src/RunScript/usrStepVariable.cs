/*
 * Shows one script variable of the currently open test steps as a small panel with a name label
 * and a value label. Each instance is registered in myParent.StateOperation.dictOverallVars under
 * the current step name and the variable name. In "VAR" mode, a context menu edits the type, name
 * and value, sets a %GetVar(...)% reference, or deletes the variable. In any other mode, the panel
 * is an equipment slot: its menu lists matching equipment IDs, and the chosen ID is written into
 * overallDictEquipmentID. The public setters and the display switch copy each change into
 * WatchlistVariableVersion, a second instance made by CreateWatchlistVariableCopy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using AppFrameWork;

namespace RunScript
{
    /// <summary>
    /// Summary description for usrStepVariable.
    /// </summary>
    public class usrStepVariable : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Second control created by CreateWatchlistVariableCopy. The setters below write straight
        /// into its fields and labels rather than through its properties, then ask its parent to
        /// refresh the watchlist.
        /// </summary>
        private usrStepVariable WatchlistVariableVersion = null;
        /// <summary>
        /// On a watchlist copy, points back at the instance it was copied from; read through
        /// GetMappedVariable.
        /// </summary>
        private usrStepVariable MappedVariable = null;

        private bool blnShowKB = false;
        /// <summary>
        /// Owner form supplying StateOperation and CurrentStepsName; it must be set before any
        /// member that touches the variable or equipment dictionaries runs.
        /// </summary>
        public Main myParent = null;
        private System.Drawing.Font fntText = new Font("Trebuchet MS", 9, FontStyle.Bold);
        private GraphicsPath shpRegion = new GraphicsPath(FillMode.Winding);
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 0x2;

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(System.IntPtr hWnd, int Msg, int wParam,
            int lParam);
        [System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// True makes lblValue show the current value; false makes it show the default value.
        /// </summary>
        private bool bDisplayVarValue = true;
        /// <summary>
        /// Setting this redraws lblValue from the matching field, so the label follows the flag
        /// even when neither value has changed.
        /// </summary>
        private bool DisplayNormalValueVar
        {
            get { return bDisplayVarValue; }
            set
            {
                bDisplayVarValue = value;
                if (bDisplayVarValue)
                {
                    lblValue.Text = strVarValue;
                }
                else
                {
                    lblValue.Text = strDefaultValue;
                }
                if (WatchlistVariableVersion != null)
                {
                    WatchlistVariableVersion.bDisplayVarValue = value;
                    if (WatchlistVariableVersion.bDisplayVarValue)
                    {
                        WatchlistVariableVersion.lblValue.Text = WatchlistVariableVersion.strVarValue;
                    }
                    else
                    {
                        WatchlistVariableVersion.lblValue.Text = WatchlistVariableVersion.strDefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// "NULL" is kept as literal text, not a null reference; panel1_MouseEnter skips the
        /// tooltip while the value is still that text.
        /// </summary>
        private string strVarName = string.Empty;
        private string strVarValue = "NULL";
        private string strDefaultValue = "NULL";
        private string strVarType = "STRING";
        /// <summary>
        /// Both accessors work on the raw stored text; only the getter resolves a reference.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                // Example: "%GetVar(Temp)%" has the marker at 0, so Substring starts at index 8
                // and gives "Temp)%"; removing ")%" leaves "Temp", which is looked up through
                // FWAppObj.GetVar. Text before the marker is dropped.
                if (strDefaultValue.IndexOf("%GetVar(") != -1)
                {
                    string strVar = strDefaultValue.Trim().Substring(strDefaultValue.IndexOf("%GetVar(") + "%GetVar(".Length);
                    strVar = strVar.Replace(")%", "");
                    return FWAppObj.GetVar(strVar);
                }
                else
                {
                    return strDefaultValue;
                }
            }
            set
            {
                strDefaultValue = value;
                // The label changes only while defaults are displayed, but the value box in the
                // menu always shows whichever of the two values is currently displayed.
                if (!bDisplayVarValue)
                {
                    lblValue.Text = strDefaultValue;
                }
                if (bDisplayVarValue)
                {
                    toolStripTextBox2.Text = strVarValue;
                }
                else
                {
                    toolStripTextBox2.Text = strDefaultValue;
                }
                // The copy's label is refreshed only when the copy itself shows defaults.
                if (WatchlistVariableVersion != null)
                {
                    WatchlistVariableVersion.strDefaultValue = value;
                    if (!WatchlistVariableVersion.bDisplayVarValue)
                    {
                        WatchlistVariableVersion.lblValue.Text = strDefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// Public entry to the private DisplayNormalValueVar switch, which also updates the
        /// watchlist copy.
        /// </summary>
        public void SetDisplayNormalValueVar(bool bDisplay)
        {
            DisplayNormalValueVar = bDisplay;
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem variableNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.ToolStripMenuItem variableValueToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.ToolStripMenuItem typeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stringToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem doubleToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ContextMenuStrip contextEquipmentID;
        private System.Windows.Forms.ToolStripMenuItem equipmentIDToolStripMenuItem;

        /// <summary>
        /// Click handler for equipment items built in the equipment constructor. The item name is
        /// the equipment ID and the Tag holds the full slot name used as the dictionary key. The
        /// handler checks only the clicked item, clears the yellow "unassigned" background and
        /// stores the ID for the current step. The dictionary indexers throw if the step or slot
        /// has no entry.
        /// </summary>
        private void mD_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mySelectedItem = (ToolStripMenuItem)sender;
            string rrr = mySelectedItem.Name;
            string strFullVarName = mySelectedItem.Tag?.ToString() ?? "";
            // Every drop-down entry is cast to ToolStripMenuItem; the constructor adds only items
            // of that type.
            foreach (ToolStripMenuItem item in equipmentIDToolStripMenuItem.DropDownItems)
            {

                item.Checked = false;
            }
            mySelectedItem.Checked = true;
            panel1.BackColor = Color.White;
            lblValue.Text = "ID: " + rrr;
            myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][strFullVarName].EquipmentName = rrr;
        }
        /// <summary>
        /// Only "STRING", "DOUBLE" and "STRING ARRAY" change the check marks; any other text is
        /// still stored but leaves the menu as it was. "STRING ARRAY" clears both marks because the
        /// menu has no item for it.
        /// </summary>
        public string VarType
        {
            get
            {
                return strVarType;
            }
            set
            {
                strVarType = value;
                switch (strVarType)
                {
                    case "STRING":
                        stringToolStripMenuItem.Checked = true;
                        doubleToolStripMenuItem.Checked = false;
                        break;
                    case "DOUBLE":
                        stringToolStripMenuItem.Checked = false;
                        doubleToolStripMenuItem.Checked = true;
                        break;
                    case "STRING ARRAY":
                        stringToolStripMenuItem.Checked = false;
                        doubleToolStripMenuItem.Checked = false;
                        break;
                    default:
                        break;
                }
                if (WatchlistVariableVersion != null)
                {
                    WatchlistVariableVersion.strVarType = value;
                    switch (WatchlistVariableVersion.strVarType)
                    {
                        case "STRING":
                            WatchlistVariableVersion.stringToolStripMenuItem.Checked = true;
                            WatchlistVariableVersion.doubleToolStripMenuItem.Checked = false;
                            break;
                        case "DOUBLE":
                            WatchlistVariableVersion.stringToolStripMenuItem.Checked = false;
                            WatchlistVariableVersion.doubleToolStripMenuItem.Checked = true;
                            break;
                        case "STRING ARRAY":
                            WatchlistVariableVersion.stringToolStripMenuItem.Checked = false;
                            WatchlistVariableVersion.doubleToolStripMenuItem.Checked = false;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Renames only the labels and menu text; the dictionary key is not changed here, so
        /// callers such as toolStripTextBox1_KeyPress move the key themselves before setting this.
        /// </summary>
        public string VarName
        {
            get
            {
                return strVarName;
            }
            set
            {
                strVarName = value;
                lblName.Text = strVarName;
                toolStripTextBox1.Text = strVarName;
                if (WatchlistVariableVersion != null)
                {
                    WatchlistVariableVersion.strVarName = value;
                    WatchlistVariableVersion.lblName.Text = strVarName;
                    WatchlistVariableVersion.toolStripTextBox1.Text = strVarName;
                    WatchlistVariableVersion.myParent.RefreshVariablesInWatchlist();
                }
            }
        }
        /// <summary>
        /// Resolves %GetVar(...)% the same way as DefaultValue; GetValueString returns the
        /// unresolved text instead.
        /// </summary>
        public string VarValue
        {
            get
            {
                if (strVarValue.IndexOf("%GetVar(") != -1)
                {
                    string strVar = strVarValue.Trim().Substring(strVarValue.IndexOf("%GetVar(") + "%GetVar(".Length);
                    strVar = strVar.Replace(")%", "");
                    return FWAppObj.GetVar(strVar);
                }
                else
                {
                    return strVarValue;
                }
            }
            // The menu's value box shows the default instead when defaults are displayed; the
            // label is left unchanged in that case.
            set
            {
                strVarValue = value;
                if (bDisplayVarValue)
                {
                    lblValue.Text = strVarValue;
                }
                if (bDisplayVarValue)
                {
                    toolStripTextBox2.Text = strVarValue;
                }
                else
                {
                    toolStripTextBox2.Text = strDefaultValue;
                }
                if (WatchlistVariableVersion != null)
                {
                    WatchlistVariableVersion.strVarValue = value;
                    if (WatchlistVariableVersion.bDisplayVarValue)
                    {
                        WatchlistVariableVersion.lblValue.Text = WatchlistVariableVersion.strVarValue;
                    }
                    WatchlistVariableVersion.toolStripTextBox2.Text = WatchlistVariableVersion.strVarValue;
                    WatchlistVariableVersion.myParent.RefreshVariablesInWatchlist();
                }
            }
        }

        /// <summary>
        /// Raw stored value, with any %GetVar(...)% marker left unresolved.
        /// </summary>
        public string GetValueString()
        {
            return strVarValue;
        }

        /// <summary>
        /// Raw stored default, unresolved; CopyPropertiesOfVariable uses it so a copy keeps the
        /// reference text.
        /// </summary>
        public string GetDefaultValueString()
        {
            return strDefaultValue;

        }

        #region AVAILABILITY CHECK FOR NEW VARIBLE CREATION
        /// <summary>
        /// Empty names are rejected with a message. Otherwise the name is looked up as a child of
        /// VARS in Script.xml in the startup folder; no node means the name is free. AppXML.XMLFile
        /// is set before GetInstance so the lookup reads that file.
        /// </summary>
        private bool CheckAvailability(string strVarName)
        {
            if (strVarName.Length == 0)
            {
                MessageBox.Show("Please ensure user does not enter empty Variable Name.");
                return false;
            }
            AppXML.XMLFile = Application.StartupPath + @"\Script.xml";
            XMLNode xMLNode2 = AppXML.GetInstance().get_Childs("VARS", 0L).get_Childs(strVarName, 0L);
            XMLNode xMLNode3 = xMLNode2;
            if (xMLNode3 == null)
            {
                return true;
            }
            MessageBox.Show("Please ensure user does not enter duplicate Variable Name.");
            return false;
        }

        /// <summary>
        /// Example: a Max attribute of "7" yields "NewVar8". The stored count is only read here,
        /// never written back.
        /// </summary>
        string GetNewVarNumber()
        {
            //check total no of counts set on max
            AppXML.XMLFile = Application.StartupPath + @"\Script.xml";
            string maxCount = AppXML.GetInstance().get_Childs("VARS", 0).get_Childs("MAXCOUNT", 0).get_Attributes("Max");
            int intMaxCount = Convert.ToInt32(maxCount);
            int newMaxCount = intMaxCount + 1;//Increase the count by one
            return ("NewVar" + newMaxCount);
        }
        #endregion

        /// <summary>
        /// Registers this control under the current step before setting properties; Dictionary.Add
        /// throws ArgumentException if the name is already taken. Value and default both start as
        /// strValue.
        /// </summary>
        private void createNewVar(string strVarName, string strValue, string strVarType)
        {
            myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName].Add(strVarName, this);
            VarName = strVarName;
            VarType = strVarType;
            VarValue = strValue;
            DefaultValue = strValue;
        }

        /// <summary>
        /// Goes through the dictionary entry named VarName and sets its current value back to the
        /// raw default text; it throws if that name is not registered.
        /// </summary>
        public void ResetVariable()
        {
            myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][VarName].VarValue = strDefaultValue;
        }

        /// <summary>
        /// Only unregisters the variable and asks the parent to rebuild its menu and layout; the
        /// control itself is not disposed here.
        /// </summary>
        private void DisposeVar()
        {
            myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName].Remove(VarName);
            myParent.UpdateVariableMenuItem();
            myParent.RearrangeVar();
        }

        /// <summary>
        /// Makes the sender's sibling menu items act as one choice. Non-menu-item senders and
        /// already checked items are ignored. Otherwise all menu-item siblings are unchecked, the
        /// sender is checked, and its exact uppercase text picks the type.
        /// </summary>
        private void HandleMenuClick(object Sender, EventArgs e)
        {
            //display only one as checked from the list of.
            if (Sender.GetType().FullName.IndexOf("ToolStripMenuItem") == -1)
            {
                return;
            }
            ToolStripMenuItem MyMenu = (ToolStripMenuItem)Sender;
            if (!MyMenu.Checked)
            {
                bool blnChecked = MyMenu.Checked;
                ToolStripMenuItem tsitem;
                for (int intLc = 0; intLc < MyMenu.Owner.Items.Count; intLc++)
                {
                    if (MyMenu.Owner.Items[intLc].GetType().FullName.IndexOf("ToolStripMenuItem") != -1)
                    {
                        tsitem = (ToolStripMenuItem)MyMenu.Owner.Items[intLc];
                        tsitem.Checked = false;
                    }
                    else
                    {
                        continue;
                    }
                }
                MyMenu.Checked = !blnChecked;
                string strTypeSelected = MyMenu.Text;
                switch (strTypeSelected)
                {
                    case "STRING":
                        VarType = "STRING";
                        break;
                    case "DOUBLE":
                        VarType = "DOUBLE";
                        break;
                    case "STRING ARRAY":
                        VarType = "STRING ARRAY";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Enter commits a rename. The trimmed name is checked against the current step's keys, so
        /// re-entering the unchanged name also hits the duplicate branch and restores the old text.
        /// An empty name is not rejected here.
        /// </summary>
        private void toolStripTextBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                ToolStripTextBox MyTextBox = (ToolStripTextBox)sender;
                string strOldVarName = VarName;
                string strVarName = MyTextBox.TextBox.Text.Trim();
                if (myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName].ContainsKey(strVarName))
                {
                    MessageBox.Show("Duplicate Variable Name. Please use another name");
                    MyTextBox.TextBox.Text = strOldVarName;
                    Application.DoEvents();
                }
                else
                {
                    // Remove before Add, so the control stays under exactly one key; VarName is
                    // then set to update the labels and the watchlist copy.
                    myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName].Remove(strOldVarName);
                    myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName].Add(strVarName, this);
                    VarName = strVarName;
                }
            }
        }

        /// <summary>
        /// Enter stores the trimmed text as both default and current value. The GetVar item is
        /// unchecked because the value is now literal text.
        /// </summary>
        private void toolStripTextBox2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                ToolStripTextBox MyTextBox = (ToolStripTextBox)sender;
                DefaultValue = MyTextBox.TextBox.Text.Trim();
                VarValue = MyTextBox.TextBox.Text.Trim();
                ToolStripMenuItem MyMenu = getVarToolStripMMGetVar;
                MyMenu.Checked = false;
            }
        }

        /// <summary>
        /// Mono's drop-down menus take the Enter key before a text box in them gets its KeyPress,
        /// and click the box's item instead; there that click hands '\r' to the KeyPress handler.
        /// </summary>
        private static void EnterOnClick(ToolStripTextBox box, KeyPressEventHandler handler)
        {
            // Mono.Runtime exists only under Mono, so elsewhere no Click hook is added and Enter
            // still arrives through KeyPress.
            if (Type.GetType("Mono.Runtime") == null) return;
            box.Click += (sender, e) => handler(sender, new KeyPressEventArgs('\r'));
        }

        private void usrStepVariable_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The tooltip shows the resolved value, so a %GetVar(...)% reference appears as the
        /// looked-up result.
        /// </summary>
        private void panel1_MouseEnter(object sender, EventArgs e)
        {
            if (strVarValue != "NULL")
            {
                toolTip1.SetToolTip(panel1, VarValue);
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DisposeVar();
        }

        private void stringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            VarType = "STRING";
        }

        private void doubleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            VarType = "DOUBLE";
        }

        /// <summary>
        /// Checked while the value is a %GetVar(...)% reference, and unchecked when a literal value
        /// is entered.
        /// </summary>
        private ToolStripMenuItem getVarToolStripMMGetVar;
        private ToolStripTextBox toolStripTxtGetVar;
        /// <summary>
        /// Example: typing "Temp" and pressing Enter stores "%GetVar(Temp)%" as both value and
        /// default. The value box is cleared first, but the setters then refill it with the stored
        /// text.
        /// </summary>
        private void toolStripTxtGetVar_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                ToolStripTextBox MyTextBox = (ToolStripTextBox)sender;
                ToolStripMenuItem MyMenu = getVarToolStripMMGetVar;
                toolStripTextBox2.Text = "";
                MyMenu.Checked = true;
                VarValue = "%GetVar(" + MyTextBox.TextBox.Text.Trim() + ")%";
                DefaultValue = "%GetVar(" + MyTextBox.TextBox.Text.Trim() + ")%";
            }
        }

        /// <summary>
        /// The copy is built with the parameterless constructor, so it is not registered in any
        /// dictionary. It is kept in the field so later setters on this instance reach it; calling
        /// this again replaces the link.
        /// </summary>
        public usrStepVariable CreateWatchlistVariableCopy()
        {
            WatchlistVariableVersion = new usrStepVariable();
            CopyPropertiesOfVariable(ref WatchlistVariableVersion, this);
            return WatchlistVariableVersion;

        }

        public void SetMappedVariable(usrStepVariable oVar)
        {
            MappedVariable = oVar;
        }

        public usrStepVariable GetMappedVariable()
        {
            return MappedVariable;
        }

        /// <summary>
        /// myParent is copied first because the later setters call the copy's parent. The display
        /// flag is copied before the values so the label picks the right one. VarValue is copied
        /// through its getter, so a reference arrives already resolved, while the default keeps its
        /// raw text. From CreateWatchlistVariableCopy, VAR is the new copy itself, so it is given a
        /// reference to itself.
        /// </summary>
        public void CopyPropertiesOfVariable(ref usrStepVariable VAR, usrStepVariable OriginalCopy)
        {
            VAR.myParent = OriginalCopy.myParent;
            VAR.SetMappedVariable(OriginalCopy);
            VAR.WatchlistVariableVersion = OriginalCopy.WatchlistVariableVersion;
            VAR.DisplayNormalValueVar = OriginalCopy.DisplayNormalValueVar;
            VAR.VarName = OriginalCopy.VarName;
            VAR.VarType = OriginalCopy.VarType;
            VAR.VarValue = OriginalCopy.VarValue;
            VAR.DefaultValue = OriginalCopy.GetDefaultValueString();
        }

        /// <summary>
        /// Leaving the box with the pointer commits its text as both default and value. Unlike the
        /// Enter path, the text is not trimmed.
        /// </summary>
        private void toolStripTextBox2_MouseLeave(object sender, EventArgs e)
        {
            DefaultValue = toolStripTextBox2.Text;
            VarValue = toolStripTextBox2.Text;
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

        #region Component Designer generated code
        private static string strAppPath = Application.StartupPath;

        /// <summary>
        /// Designer layout. The equipment menu starts with a single empty "Equipment ID" entry that
        /// the equipment constructor fills. EnterOnClick is wired after each KeyPress handler so
        /// Enter also commits under Mono.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblValue = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.typeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.doubleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.variableNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.variableValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox2 = new System.Windows.Forms.ToolStripTextBox();
            this.getVarToolStripMMGetVar = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTxtGetVar = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextEquipmentID = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.equipmentIDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.contextEquipmentID.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblValue);
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(120, 32);
            this.panel1.TabIndex = 0;
            this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblValue.Location = new System.Drawing.Point(3, 14);
            this.lblValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(28, 13);
            this.lblValue.TabIndex = 1;
            this.lblValue.Text = "100";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblName.Location = new System.Drawing.Point(2, 0);
            this.lblName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(68, 12);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Variable Name";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.typeToolStripMenuItem,
            this.toolStripSeparator1,
            this.variableNameToolStripMenuItem,
            this.variableValueToolStripMenuItem,
            this.toolStripSeparator2,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 126);
            // 
            // typeToolStripMenuItem
            // 
            this.typeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stringToolStripMenuItem,
            this.doubleToolStripMenuItem});
            this.typeToolStripMenuItem.Name = "typeToolStripMenuItem";
            this.typeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.typeToolStripMenuItem.Text = "Type";
            // 
            // stringToolStripMenuItem
            // 
            this.stringToolStripMenuItem.Name = "stringToolStripMenuItem";
            this.stringToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.stringToolStripMenuItem.Text = "String";
            this.stringToolStripMenuItem.Click += new System.EventHandler(this.stringToolStripMenuItem_Click);
            // 
            // doubleToolStripMenuItem
            // 
            this.doubleToolStripMenuItem.Name = "doubleToolStripMenuItem";
            this.doubleToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.doubleToolStripMenuItem.Text = "Double";
            this.doubleToolStripMenuItem.Click += new System.EventHandler(this.doubleToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // variableNameToolStripMenuItem
            // 
            this.variableNameToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextBox1});
            this.variableNameToolStripMenuItem.Name = "variableNameToolStripMenuItem";
            this.variableNameToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.variableNameToolStripMenuItem.Text = "Variable Name";
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.Size = new System.Drawing.Size(100, 23);
            this.toolStripTextBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTextBox1_KeyPress);
            EnterOnClick(this.toolStripTextBox1, this.toolStripTextBox1_KeyPress);
            // 
            // variableValueToolStripMenuItem
            // 
            this.variableValueToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextBox2,
            this.getVarToolStripMMGetVar});
            this.variableValueToolStripMenuItem.Name = "variableValueToolStripMenuItem";
            this.variableValueToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.variableValueToolStripMenuItem.Text = "Variable Value";
            // 
            // toolStripTextBox2
            // 
            this.toolStripTextBox2.Name = "toolStripTextBox2";
            this.toolStripTextBox2.Size = new System.Drawing.Size(100, 23);
            this.toolStripTextBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTextBox2_KeyPress);
            EnterOnClick(this.toolStripTextBox2, this.toolStripTextBox2_KeyPress);
            this.toolStripTextBox2.MouseLeave += new System.EventHandler(this.toolStripTextBox2_MouseLeave);
            // 
            // getVarToolStripMMGetVar
            // 
            this.getVarToolStripMMGetVar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTxtGetVar});
            this.getVarToolStripMMGetVar.Name = "getVarToolStripMMGetVar";
            this.getVarToolStripMMGetVar.Size = new System.Drawing.Size(160, 22);
            this.getVarToolStripMMGetVar.Text = "GetVar";
            // 
            // toolStripTxtGetVar
            // 
            this.toolStripTxtGetVar.Name = "toolStripTxtGetVar";
            this.toolStripTxtGetVar.Size = new System.Drawing.Size(100, 23);
            this.toolStripTxtGetVar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTxtGetVar_KeyPress);
            EnterOnClick(this.toolStripTxtGetVar, this.toolStripTxtGetVar_KeyPress);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // contextEquipmentID
            // 
            this.contextEquipmentID.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.equipmentIDToolStripMenuItem});
            this.contextEquipmentID.Name = "contextEquipmentID";
            this.contextEquipmentID.Size = new System.Drawing.Size(147, 26);
            // 
            // equipmentIDToolStripMenuItem
            // 
            this.equipmentIDToolStripMenuItem.Name = "equipmentIDToolStripMenuItem";
            this.equipmentIDToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.equipmentIDToolStripMenuItem.Text = "Equipment ID";
            // 
            // usrStepVariable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "usrStepVariable";
            this.Size = new System.Drawing.Size(120, 32);
            this.Load += new System.EventHandler(this.usrStepVariable_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextEquipmentID.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Bare control with no parent, no context menu and no registration;
        /// CreateWatchlistVariableCopy uses it for watchlist copies.
        /// </summary>
        public usrStepVariable()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Only "VAR" mode registers a variable and gets a menu; any other mType leaves a plain
        /// unregistered panel.
        /// </summary>
        public usrStepVariable(Main Parent, string mType)
        {
            myParent = Parent;
            InitializeComponent();
            blnShowKB = false;

            //myParent.CurrentStepsName --> current open TestSteps Name
            if (mType == "VAR")
            {
                ContextMenuStrip = contextMenuStrip1;
                string strVarName = "";
                // Post-increment: with VarCount at 3, the name is "VAR3" and VarCount becomes 4.
                // The new variable starts as DOUBLE with value "0.0".
                strVarName = "VAR" + (myParent.StateOperation.VarCount++);
                createNewVar(strVarName, "0.0", "DOUBLE");
            }
        }


        /// <summary>
        /// Loads a variable with a known name, type and value. In "VAR" mode, VarCount is still
        /// incremented so the count keeps pace with created variables.
        /// </summary>
        public usrStepVariable(Main Parent, string strVarName, string strVarType, string strVarValue, string mType)
        {

            myParent = Parent;
            InitializeComponent();
            blnShowKB = false;

            //myParent.CurrentStepsName --> current open TestSteps Name
            if (mType == "VAR")
            {
                string strNewVarName = strVarName;
                ContextMenuStrip = contextMenuStrip1;

                myParent.StateOperation.VarCount++;
                createNewVar(strNewVarName, strVarValue, strVarType);
            }
            else
            {
                // Equipment slot: strVarType is the equipment type that filters the list, and the
                // label drops the "%_" and "_%" markers, so "%_DMM_%" is shown as "DMM".
                this.strVarType = strVarType;
                ContextMenuStrip = contextEquipmentID;
                lblName.Text = strVarName.Replace("%_", "").Replace("_%", "");
                lblValue.Text = "";

                // One menu item per equipment entry of the matching type; the Tag carries the full
                // slot name that mD_Click uses as the key.
                foreach (AppFrameWork.TestEquipmentObj.EquipmentInfo eInfo in FWAppObj.EquipmentTable.EquipmentList)
                {
                    string strShowItem = eInfo.ID;
                    //equipment type
                    if (eInfo.EquipmentType == strVarType)
                    {
                        ToolStripMenuItem mD = new ToolStripMenuItem(strShowItem);
                        mD.Name = strShowItem;
                        mD.Tag = strVarName ?? "";
                        mD.Click += new EventHandler(mD_Click);
                        equipmentIDToolStripMenuItem.DropDownItems.Add(mD);
                        // Checks the item whose ID equals the stored EquipmentName; this indexer
                        // throws if the slot has no entry for the current step.
                        if (strShowItem == myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][strVarName].EquipmentName)
                        {
                            mD.Checked = true;
                            lblValue.Text = "ID: " + myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][strVarName].EquipmentName;
                        }
                    }
                }
                // An empty label means no listed ID matched the stored name, so the panel turns
                // yellow until mD_Click sets an ID.
                if (lblValue.Text == "")
                {
                    panel1.BackColor = Color.Yellow;
                }
            }
        }
    }
}
