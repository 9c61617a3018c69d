/*
 * Provides a flowchart step that runs a Python script as part of a step sequence, or a program of
 * the same name in the application's bin folder. Constructing the control registers it under a
 * "STEP" key in the current routine. SetConnection then links it into the graph relative to the
 * selected step, so the constructors depend on StateOperation's selection state. At run time Run
 * calls Execute, which calls the execute handler with itself as sender so that failures propagate.
 * The handler resolves the script path, starts the process, streams its output to the debug
 * console, waits for it to exit and then runs RunPythonCode; Run then hands control to ObjectOUT.
 * Mouse handlers drag the step, draw links and, when it is dropped onto a step with no output,
 * connect it to that step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Drawing;
using HDF5DotNet;
using System.Diagnostics;

using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace RunScript
{
    /// <summary>
    /// Step control for the script designer. Its script source is either strFileNameFullPath or,
    /// when fromVariableToolStripMenuItem is checked, the routine variable named in that item's
    /// text. The routine, counter and variable tables in StateOperation are all indexed by
    /// myParent.CurrentStepsName, so a step works only with its own routine's steps and variables.
    /// </summary>
    public class usrStepPython : CStepControl
    {
        private ToolStripMenuItem mmUserVariable;
        private ToolStripMenuItem mmFormat;
        private ToolStripSeparator mmSeparator;
        /// <summary>
        /// Set when a left-button drag starts and cleared on the next button-free move, which then
        /// tries to attach this step to an overlapping one.
        /// </summary>
        private bool BeingHeldDown = false;
        private string strFileName = ""; //This is to show in run panel. To show only the file name in that step
        public string strFileNameFullPath="";    //This is for knowing the original path
        bool ShownFileDialog = false;
        private static readonly string strAppPath = Application.StartupPath;
        /// <summary>
        /// Counter for tmrWait: it climbs from 20 to 90 in steps of 10 before the pending action
        /// fires, and is put back to 20 afterwards.
        /// </summary>
        int intCursorPoint = 20;          // to empty the cursor 
        bool isSelected = false;
        string[] arrDeviceName;

        //Command Variables
        string strVariable = string.Empty, strIOType = "OUTPUT", strDescription = string.Empty,
       strFormating = string.Empty, strFormatType = string.Empty, strCommand = string.Empty,
       strDeviceName = string.Empty;
        Font fntText = new Font("Trebuchet MS", 9.0F, FontStyle.Bold);
        System.Drawing.Drawing2D.GraphicsPath shpRegion = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);

        private ToolStripMenuItem mmType, mmVariable, mmOutput, mmQuery;

        bool blnExecuting = false;
        bool blnExecuteSuccess = false;
        string strGPIB = string.Empty, strErrorMsg = string.Empty, strVISAIP = string.Empty, _strReply = string.Empty;
        /// <summary>
        /// Read only by DeleteState; when a thread is recorded, deletion waits for it first.
        /// </summary>
        Thread thrStart = null;

        /// <summary>
        /// Creates a step for the current routine. It takes the next step number, links itself next
        /// to the selected step, then becomes the selected step so the next new step attaches after
        /// it. createNewState runs before SetConnection, so the step is already in
        /// dictOverallRoutine when it is linked.
        /// </summary>
        public usrStepPython(Main Parent)
            : base(Parent)
        {
            myParent = Parent;
            InitializeComponent();
            PnlMain = panel1;
            createNewState("", 0);
            SetConnection();
            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            this.Selected();
            InvalidateTopText();

        }

        /// <summary>
        /// Same as the parameterless path, but starts with a script file. FileName keeps the text
        /// after the last backslash, e.g. "C:\\Tests\\run.py" gives "run.py"; a path with no
        /// backslash is kept whole. The full path is kept for running. Resetting the From Variable
        /// item switches variable mode off, so the fixed path is used.
        /// </summary>
        public usrStepPython(Main Parent, string strFileName)
            : base(Parent)
        {
            myParent = Parent;
            InitializeComponent();
            PnlMain = panel1;
            createNewState("", 0);
            SetConnection();

            this.strFileNameFullPath = strFileName;
            this.FileName = strFileName.Substring(strFileName.LastIndexOf("\\") + 1);
            
            this.fromVariableToolStripMenuItem.Checked = false;
            this.fromVariableToolStripMenuItem.Text = "From Variable";
            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            this.Selected();
            InvalidateTopText();

        }

        /// <summary>
        /// Rebuilds a step with a known number, registering it as "STEP"+StateNo without advancing
        /// dictStepCount. The location chosen by SetConnection is then replaced by ptLocation, and
        /// the step is not made the selected one.
        /// </summary>
        public usrStepPython(Main Parent, int StateNo, Point ptLocation)
            : base(Parent)
        {
            myParent = Parent;
            InitializeComponent();
            PnlMain = panel1;
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);
            intState = StateNo;
            SetConnection();

            this.Location = ptLocation;
            InvalidateTopText();
        }

        /// <summary>
        /// Read by CreateOp only to test whether it contains a "?".
        /// </summary>
        public string Command
        {
            get
            {
                return strCommand;
            }

            set
            {
                strCommand = value;
            }
        }

        /// <summary>
        /// Setting the name also updates lblFileName so the step displays it; the full path is kept
        /// separately in strFileNameFullPath.
        /// </summary>
        public string FileName
        {
            get
            {
                return strFileName;
            }

            set
            {
                strFileName = value;
                this.lblFileName.Text = value;
            }
        }

        public string DeviceName
        {
            get
            {
                return strDeviceName;
            }

            set
            {
                strDeviceName = value;
            }
        }

        public string[] DevicesName
        {
            get
            {
                return arrDeviceName;
            }

            set
            {
                arrDeviceName = value;
            }
        }

        public string FormatType
        {
            get
            {
                return strFormatType;
            }

            set
            {
                strFormatType = value;
            }
        }

        public string Formating
        {
            get
            {
                return strFormating;
            }

            set
            {
                strFormating = value;
            }
        }

        public string Description
        {
            get
            {
                return strDescription;
            }

            set
            {
                strDescription = value;
            }
        }

        public string VariableOut
        {
            get
            {
                return strVariable;
            }

            set
            {
                strVariable = value;
            }
        }

        /// <summary>
        /// Defaults to "OUTPUT"; CreateOp treats any other value as a query.
        /// </summary>
        public string IOType
        {
            get
            {
                return strIOType;
            }

            set
            {
                strIOType = value;
            }
        }

        /// <summary>
        /// Remembers which menu item opened the variable list, so HandleVariableParamClick can
        /// write the chosen name back into it.
        /// </summary>
        private ToolStripMenuItem mmTemp_ForUserDefinedVariable = null;
        /// <summary>
        /// Rebuilds ContextUserVariable on every call: a disabled header, a separator, then one
        /// item per variable of the current routine, shown as "%Name%". Choosing an item runs
        /// HandleVariableParamClick. The list pops up a third of the way across the control and 20
        /// px down; a routine with no variables shows only the header.
        /// </summary>
        public void HandleUserVariableParamClick(Object sender, EventArgs e)
        {
            mmTemp_ForUserDefinedVariable = (ToolStripMenuItem)sender;
            ToolStripMenuItem ChildMenu = null;
            ContextUserVariable.Items.Clear();
            ToolStripMenuItem Header = new ToolStripMenuItem("User Defined Variable");
            Header.Enabled = false;
            ToolStripSeparator Seperator = new ToolStripSeparator();
            ContextUserVariable.Items.Add(Header);
            ContextUserVariable.Items.Add(Seperator);

            foreach (KeyValuePair<string, usrStepVariable> entry in myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName])
            {
                usrStepVariable objVariable = entry.Value;
                ChildMenu = new ToolStripMenuItem("%" + objVariable.VarName + "%");
                ChildMenu.Click += new EventHandler(HandleVariableParamClick);
                ContextUserVariable.Items.Add(ChildMenu);
            }
            ContextUserVariable.Show(this, this.Width / 3, 20);
        }

        /// <summary>
        /// Writes the chosen "%Name%" into the remembered item and checks it. The checked state and
        /// that text are what the execute and edit handlers use to look up the script path.
        /// FileName and strFileNameFullPath also take "%Name%", so the step label shows the
        /// variable.
        /// </summary>
        private void HandleVariableParamClick(Object Sender, EventArgs e)
        {
            ToolStripMenuItem TempItem = (ToolStripMenuItem)Sender;
            ToolStripMenuItem Item = mmTemp_ForUserDefinedVariable;

            Item.Text = TempItem.Text;
            FileName = Item.Text;
            strFileNameFullPath = Item.Text;

            Item.Checked = true;
        }

        /// <summary>
        /// Registers this control as "STEP"+counter in the current routine, stores that number in
        /// intState and advances the counter. For example, a count of 3 gives key "STEP3" and
        /// intState 3, and leaves the count at 4.
        /// </summary>
        private void createNewState(string stateName, int CurrentStateNumber)
        {
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + myParent.StateOperation.dictStepCount[myParent.CurrentStepsName], this);
            intState = myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];
            myParent.StateOperation.dictStepCount[myParent.CurrentStepsName]++;
        }

        /// <summary>
        /// If a worker thread is recorded, waits for it before the base class removes the step and
        /// its links.
        /// </summary>
        private void DeleteState()
        {
            if (thrStart != null)
            {
                thrStart.Join();
                thrStart.Abort();
            }

            base.DeleteState();
        }

        /// <summary>
        /// Links this new step into the flowchart based on the selected step. With nothing
        /// selected, or a stop step selected, it becomes the entry (IN) at (30,30). If the selected
        /// step has no outgoing link, this step is placed below it and becomes its output; a
        /// condition step asks through ConditionalDialog, where OK means the TRUE branch. Otherwise
        /// the step is inserted to the right, and for a plain step the old output moves behind it,
        /// so A→B with A selected becomes A→new→B.
        /// </summary>
        private void SetConnection()
        {
            if (myParent.StateOperation.objSelected == null)
            {
                myParent.StateOperation.IN = this;
                this.Location = new Point(30, 30);
            }
            else if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepStop))
            {
                myParent.StateOperation.IN = this;
                this.Location = new Point(30, 30);
            }
            else if (myParent.StateOperation.GetSelectedOut() == null)
            {
                UserControl uc = (UserControl)myParent.StateOperation.objSelected;
                // Placement below: a selected step at (100,200) with height 87 puts this one at
                // (100,307).
                this.Location = new Point(uc.Location.X, uc.Location.Y + uc.Height + 20);

                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    ConditionalDialog cd = new ConditionalDialog();
                    if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                    else
                    {
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                }
                else
                {
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
                }
            }
            else
            {
                // A condition step with both branches taken refuses the link with a message and
                // leaves the location unchanged. With exactly one branch free, that branch is used
                // without asking.
                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE != null &&
                        ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE != null)
                    {
                        System.Windows.Forms.MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step.");
                    }
                    else if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null &&
                         ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE == null)
                    {
                        UserControl uc = (UserControl)myParent.StateOperation.objSelected;
                        // Placement to the right: a selected step at (100,200) sized 105×87 puts
                        // this one at (225,243), with the height halved by integer division.
                        this.Location = new Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                        ConditionalDialog cd = new ConditionalDialog();
                        if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                        }
                        else
                        {
                            myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                        }
                    }
                    else if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null)
                    {
                        UserControl uc = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    else
                    {
                        UserControl uc = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                }
                else
                {
                    // The selected step's current output is saved and cleared first, then relinked
                    // behind this step through ObjectOUT, so the chain stays unbroken.
                    object objOUT = myParent.StateOperation.GetSelectedOut();
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, null);
                    UserControl uc = (UserControl)myParent.StateOperation.objSelected;
                    this.Location = new Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
                    ObjectOUT = objOUT;
                }
            }
        }

        /// <summary>
        /// Restores the idle colour; a breakpoint keeps the step yellow whether or not it is
        /// selected.
        /// </summary>
        public override void DeSelect()
        {
            if (Breakpoint)
            {
                panel1.BackColor = System.Drawing.Color.Yellow;
            }
            else
            {
                panel1.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Light gray marks the selection unless a breakpoint's yellow takes precedence; the base
        /// class then completes the selection.
        /// </summary>
        public override void Selected()
        {
            if (Breakpoint)
            {
                panel1.BackColor = System.Drawing.Color.Yellow;
            }
            else
            {
                panel1.BackColor = System.Drawing.Color.LightGray;
            }
            base.Selected();
        }

        public override void HighlightBreakpoint()
        {
            panel1.BackColor = System.Drawing.Color.Yellow;
            base.HighlightBreakpoint();
        }

        /// <summary>
        /// Dark gray marks this step as the start of a link being drawn; set from panel1_Click.
        /// </summary>
        public void SelectedDrawLine()
        {
            panel1.BackColor = System.Drawing.Color.DimGray;
        }

        /// <summary>
        /// Thin wrappers that pass linkage clearing on to StateOperation.
        /// </summary>
        private void ClearOUT(object obj)
        {
            myParent.StateOperation.ClearOutLinkage(obj);
        }

        private void ClearOUT(object obj, usrLinkage.enumLinkageType Type)
        {
            myParent.StateOperation.ClearOutLinkage(obj, Type);
        }

        private void ClearIN(object obj, object objOUT)
        {
            myParent.StateOperation.ClearINLinkage(obj, objOUT);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (myParent.StateOperation.ControlMove)
            {
            }
        }

        /// <summary>
        /// Delays a pending action by counting intCursorPoint up from 20 in steps of 10. On the
        /// seventh tick the count reaches 90 and the action runs, then the timer stops and the
        /// count resets to 20. A Linkage wait is dropped at once if StateOperation.OUT has become
        /// null. For Linkage, the source OUT is linked to this step using the same branch rules as
        /// SetConnection; a condition with both branches used gets no link.
        /// </summary>
        private void tmrWait_Tick(object sender, EventArgs e)
        {
            if (myParent.StateOperation.OUT == null && enumWaitType == WaitType.Linkage)
            {
                tmrWait.Enabled = false;
                intCursorPoint = 20;
            }
            else
            {
                intCursorPoint += 10;
                if (intCursorPoint == 90)
                {
                    switch (enumWaitType)
                    {
                        case RunScript.CStepControl.WaitType.RightClick:
                            break;
                        case RunScript.CStepControl.WaitType.Linkage:
                            if (myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition))
                            {
                                usrStepCondition objTemp = (usrStepCondition)myParent.StateOperation.OUT;
                                if (objTemp.LinkageOUT_FALSE != null && objTemp.LinkageOUT_TRUE != null)
                                {
                                }
                                else if (objTemp.LinkageOUT_FALSE == null && objTemp.LinkageOUT_TRUE == null)
                                {
                                    ConditionalDialog cd = new ConditionalDialog();
                                    if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                    {
                                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                    }
                                    else
                                    {
                                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                    }
                                }
                                else if (objTemp.LinkageOUT_FALSE == null)
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                }
                                else
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                }
                            }
                            else
                            {
                                myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this);
                            }
                            break;
                    }

                    tmrWait.Enabled = false;
                    intCursorPoint = 20;
                }
            }
        }

        private void StateOUT_Click(object sender, EventArgs e)
        {
        }

        private void CancelLinkage_Click(object sender, EventArgs e)
        {
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Sets an empty tooltip on the control the pointer enters.
        /// </summary>
        private void lblEquipmentID_MouseEnter(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            String strMessage = "";
            toolTip1.SetToolTip(c, strMessage);
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Deletion goes ahead only when mSubroutineAction is NEW, EDIT or NONE. The links
            // are removed before the control is disposed.
            if (!(myParent.mSubroutineAction != SubroutineAction.NEW && myParent.mSubroutineAction != SubroutineAction.EDIT) || myParent.mSubroutineAction == SubroutineAction.NONE)
            {

                DeleteState();
                this.Dispose();
                
            }
        }

        /// <summary>
        /// Runs the script once from the menu, going through Execute so that an error ends up in
        /// the icon's tooltip.
        /// </summary>
        private void ToolStripExecute_Click(object sender, EventArgs e)
        {
            Execute(CreateOp());
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called by the sequencer. After a successful Execute, control passes along ObjectOUT: in
        /// single-step mode the next step is only marked and coloured, otherwise RunNext starts it
        /// at once. A missing link or a failed Execute shows a message and re-enables StatePanel,
        /// ending the run. Any exception is handled the same way.
        /// </summary>
        public override void Run()
        {
            try
            {
                if (Execute(CreateOp()) == true)
                {
                    if (ObjectOUT != null)
                    {
                        object objNextStep = ObjectOUT;

                        if (myParent.StateOperation.SingleStep)
                        {
                            myParent.StateOperation.NextToExecute = objNextStep;
                            myParent.StateOperation.Set_StepIn_Color(objNextStep);
                        }
                        else
                        {
                            myParent.StateOperation.NextToExecute = objNextStep;
                            myParent.StateOperation.RunNext(objNextStep);
                        }

                        this.DeSelect();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("InComplete Link, Exit RunTime.");
                        myParent.StatePanel.Enabled = true;

                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Error on Executing GPIB Command, Exit RunTime.");
                    myParent.StatePanel.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error on Executing, Exit RunTime.");
                myParent.StatePanel.Enabled = true;
            }
        }
        
        /// <summary>
        /// Builds an operation prefix from IOType and Command. It returns " " for "OUTPUT";
        /// otherwise "?  " when Command has no "?", and " " when it does. For example, IOType
        /// "QUERY" with an empty Command returns "?" followed by two spaces. Any exception yields
        /// an empty string.
        /// </summary>
        private string CreateOp()
        {
            try
            {
                string strResult = string.Empty;
                string strType = string.Empty;
                if (IOType == "OUTPUT")
                {
                    strResult += " ";
                }
                else
                {
                    if (this.strCommand.IndexOf("?") == -1)
                    {
                        strResult += "? ";
                    }
                    strResult += " ";
                }

                return strResult;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs the handler with this control as sender, which makes the handler rethrow failures.
        /// A thrown exception puts its message on the icon's tooltip and yields false. A normal
        /// return yields true, including the early return for an empty path.
        /// </summary>
        private bool Execute(string strOp)
        {
            try
            {
                executeToolStripMenuItem_Click(this, null);
                return true;
            }
            catch (Exception ex)
            {
                toolTip1.SetToolTip(this.pictureBox1, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Resolves the script path, runs it as a child process, waits for it to end, then runs
        /// RunPythonCode for the same file. The local strFileNameFullPath shadows the field, so
        /// resolving a variable does not overwrite the stored path. Exceptions are rethrown only
        /// when called through Execute (sender is this); from the menu they are discarded.
        /// </summary>
        private void executeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string strFileNameFullPath = this.strFileNameFullPath;
                if (this.fromVariableToolStripMenuItem.Checked == true)
                {
                    // In variable mode the item text names the variable once the % signs are
                    // stripped, so "%ScriptPath%" reads the value of variable ScriptPath in the
                    // current routine.
                    strFileNameFullPath = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][(this.fromVariableToolStripMenuItem.Text ?? "").Replace("%", "")].VarValue;
                }
                if (strFileNameFullPath == "")
                {
                    System.Windows.Forms.MessageBox.Show("Please select python file or create a new file before run.");
                    return;
                }
                
                AppFrameWork.TestImplementation.RunPythonCode myTest = new AppFrameWork.TestImplementation.RunPythonCode();
                
                myTest.CurrTest = FileName ?? "";
                myTest.Tag = "";
                myTest.Command = strFileNameFullPath;
                
                // Python is the default runner. In user mode, or when the UserRunMode property is
                // "True", a prebuilt program in bin named after the script is used instead if it
                // exists; e.g. "C:\\t\\measure.py" maps to bin\\MEASURE.EXE.
                String ExecutionCommand = "C:\\Python27\\python.exe";
                bool isPythonCommand = true;

                if (FWAppObj.AppMode == AppMode.User || FWAppObj.GetProperty("UserRunMode") == "True")
                {
                    if (File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + Path.GetFileName(strFileNameFullPath).ToUpper().Replace(".PY", "") + ".EXE"))
                    {
                        ExecutionCommand = FWAppObj.GetAppPath() + "\\bin\\" + Path.GetFileName(strFileNameFullPath).ToUpper().Replace(".PY", "") + ".EXE";
                        isPythonCommand = false;
                    }
                }

                if (isPythonCommand)
                {
                    // When the script path is missing, a copy in the script folder is reported
                    // to the run stats and passed to python in its place. Without such a copy,
                    // the bin program is tried in
                    // any mode, and failing that an AppFrameworkException is thrown.
                    if (!File.Exists(strFileNameFullPath))
                    {
                        FWAppObj.UpdateRunStats(strFileNameFullPath + " does not exist.\n");
                        if (File.Exists(FWAppObj.GetAppScriptPath() + "\\" + Path.GetFileName(strFileNameFullPath)))
                        {
                            FWAppObj.UpdateRunStats(Path.GetFileName(strFileNameFullPath) + " found in " + FWAppObj.GetAppScriptPath() + "\n");
                            myTest.Command = FWAppObj.GetAppScriptPath() + "\\" + Path.GetFileName(strFileNameFullPath);
                        }
                        else
                        {
                            if (File.Exists(FWAppObj.GetAppPath() + "\\bin\\" + Path.GetFileName(strFileNameFullPath).ToUpper().Replace(".PY", "") + ".EXE"))
                            {
                                ExecutionCommand = FWAppObj.GetAppPath() + "\\bin\\" + Path.GetFileName(strFileNameFullPath).ToUpper().Replace(".PY", "") + ".EXE";
                                isPythonCommand = false;
                            }
                            else
                            {
                                throw new AppFrameworkException("File " + strFileNameFullPath + " cannot be found");
                            }
                        }
                    }
                }

                // Output is redirected so the script's prints reach the debug console, which
                // requires UseShellExecute to be off. Python receives the quoted script path,
                // while the bin program receives no arguments.
                ProcessStartInfo pInfo = new ProcessStartInfo();
                pInfo.FileName = ExecutionCommand;
                if (isPythonCommand)
                {
                    pInfo.Arguments = "\"" + myTest.Command + "\" ";
                }
                else
                {
                    pInfo.Arguments = "";
                }
                pInfo.UseShellExecute = false;
                pInfo.RedirectStandardOutput = true;
                pInfo.RedirectStandardError = true;
                pInfo.CreateNoWindow = true;
                pInfo.Verb = "runas";
                Process p = System.Diagnostics.Process.Start(pInfo);
                // The handlers are attached before BeginOutputReadLine and BeginErrorReadLine
                // start raising line events, so no early lines are missed.
                p.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
                p.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);

                p.BeginOutputReadLine();
                p.BeginErrorReadLine();

                // Polls every 100 ms until the process ends, blocking the calling thread with no
                // time limit, so a script that never exits keeps this step running.
                Thread.Sleep(100);
                while (true)
                {
                    if (p.HasExited)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }

                // Only exit codes -1 and 255 raise a message. Any other code, including other
                // non-zero ones, passes silently and the step still counts as successful.
                if(p.ExitCode == -1 || p.ExitCode == 255)
                {
                    FWAppObj.ShowMessage("Error:" + p.ExitCode.ToString(), "Error", "OK");
                }
                System.Threading.Thread.Sleep(10);
                
                // RunPythonCode runs only after the child process has ended, with CurrTest set to
                // the displayed name and Command to the resolved path.
                myTest.RunTest();
            }
            catch (Exception ex)
            {
                if (sender == this) throw;
            }
        }

        /// <summary>
        /// Forwards each stderr line to the debug console with a CRLF appended. A null Data marks
        /// the end of the stream and is skipped.
        /// </summary>
        private void p_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            lock (new Object())
            {
                if (e.Data != null)
                {
                    String strOutputLine = e.Data.ToString() + "\r\n";
                    FWDebug.Print(strOutputLine);
                }
            }
        }

        /// <summary>
        /// Same as the stderr handler, for stdout lines.
        /// </summary>
        private void p_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            lock (new Object())
            {
                if (e.Data != null)
                {
                    String strOutputLine = e.Data.ToString() + "\r\n";
                    FWDebug.Print(strOutputLine);
                }
            }
        }

        /// <summary>
        /// Opens the list of routine variables, from which the script path can be taken.
        /// </summary>
        private void fromVariableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HandleUserVariableParamClick(sender,e);
        }
       
        /// <summary>
        /// In draw-line mode, the first click on a step with no output starts a link. A second
        /// click on a different step links the start step to this one with the chosen line type and
        /// leaves draw-line mode. A first click on a step that already has an output, or a second
        /// click on the start step, does nothing. Outside that mode a click just selects this step.
        /// </summary>
        private void panel1_Click(object sender, EventArgs e)
        {
            if (myParent.StateOperation.DrawLine)
            {
                myParent.StateOperation.SetDeselect();
                myParent.StateOperation.objSelected = null;
                if (myParent.StateOperation.objDrawLineStart == null)
                {
                    if (ObjectOUT == null)
                    {
                        myParent.StateOperation.objDrawLineStart = this;
                        SelectedDrawLine();
                    }
                }
                else if (myParent.StateOperation.objDrawLineEnd == null)
                {
                    if (myParent.StateOperation.objDrawLineStart != this)
                    {
                        myParent.ClearFollwer();
                        myParent.StateOperation.SetDeselectStart();
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objDrawLineStart, this, myParent.StateOperation.enumDrawLineType);
                        myParent.StateOperation.objDrawLineStart = null;
                        myParent.StateOperation.DrawLine = false;
                    }
                }
            }
            else
            {
                myParent.StateOperation.SetDeselect();
                myParent.StateOperation.objSelected = this;
                this.Selected();
            }
        }

        /// <summary>
        /// A left-button move starts a native drag. After ReleaseCapture, sending WM_NCLBUTTONDOWN
        /// with HT_CAPTION lets Windows move the control as if by its title bar, and the call
        /// returns when the mouse is released. The shared move state is then cleared, StatePanel's
        /// scroll settings are copied from pnlProcess, and a negative position is clamped.
        /// </summary>
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (myParent.StateOperation.DrawLine)
            {

            }
            else
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    BeingHeldDown = true;
                    this.BringToFront();
                    myParent.StateOperation.ControlMove = true;
                    myParent.StateOperation.CurrentMove = this;
                    myParent.StateOperation.IN = this;
                    enumWaitType = WaitType.Linkage;

                    HideIndices();
                    System.Drawing.Point CurrentLoc = this.Location;

                    ReleaseCapture();
                    SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
                    System.Drawing.Point DestinationLoc = this.Location;

                    //show indices
                    ShowIndices();

                    myParent.StateOperation.ControlMove = false;
                    myParent.StateOperation.CurrentMove = null;
                    myParent.StateOperation.OUT = null;
                    myParent.StateOperation.IN = null;

                    myParent.StatePanel.AutoScroll = true;
                    myParent.StatePanel.Focus();

                    // A hidden scrollbar counts as offset 0 and sets a maximum of 100 with
                    // position 0; a visible one copies its own maximum and value.
                    int hVal = myParent.pnlProcess.HorizontalScroll.Value;
                    int vVal = myParent.pnlProcess.VerticalScroll.Value;

                    if (!myParent.pnlProcess.HorizontalScroll.Visible)
                    {
                        myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
                        myParent.StatePanel.AutoScrollHPos = 0;
                        hVal = 0;
                    }
                    else
                    {
                        myParent.StatePanel.AutoScrollHorizontalMaximum = myParent.pnlProcess.HorizontalScroll.Maximum;
                        myParent.StatePanel.AutoScrollHPos = myParent.pnlProcess.HorizontalScroll.Value;
                    }

                    if (!myParent.pnlProcess.VerticalScroll.Visible)
                    {
                        myParent.StatePanel.AutoScrollVerticalMaximum = 100;
                        myParent.StatePanel.AutoScrollVPos = 0;
                        vVal = 0;
                    }
                    else
                    {
                        myParent.StatePanel.AutoScrollVerticalMaximum = myParent.pnlProcess.VerticalScroll.Maximum;
                        myParent.StatePanel.AutoScrollVPos = myParent.pnlProcess.VerticalScroll.Value;
                    }

                    // Keeps the step from being dropped left of or above the origin; with no
                    // scroll, a drop at X = -15 moves it to X = 0.
                    if (this.Location.X + hVal < 0) this.Location = new System.Drawing.Point(hVal, this.Location.Y);
                    if (this.Location.Y + vVal < 0) this.Location = new System.Drawing.Point(this.Location.X, vVal);

                    InvalidateLinkage();

                    myParent.StateOperation.SetDeselect();
                    myParent.StateOperation.objSelected = this;
                    this.Selected();
                }

                // The first button-free move after a drag tries to attach this step to the first
                // other step that overlaps it and has no output. That step is selected, and
                // SetConnection links and places this one relative to it. Overlapping steps that
                // already have an output are skipped.
                if (e.Button == System.Windows.Forms.MouseButtons.None)
                {
                    if (BeingHeldDown)
                    {
                        BeingHeldDown = false;
                        foreach (var control in myParent.pnlProcess.Controls)
                        {
                            if (control is CStepControl && !(control.Equals(this)))
                            {
                                CStepControl ctrl = control as CStepControl;
                                if (ctrl != null)
                                {
                                    if (this.Bounds.IntersectsWith(ctrl.Bounds))
                                    {
                                        if (ctrl.ObjectOUT == null)
                                        {
                                            myParent.StateOperation.SetDeselect();
                                            myParent.StateOperation.objSelected = ctrl;
                                            ctrl.Selected();
                                            
                                            SetConnection();

                                            InvalidateLinkage();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The tooltip shows the variable name in variable mode, otherwise the file name and full
        /// path.
        /// </summary>
        private void panel1_MouseEnter(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            String strMessage = "";
            if (this.fromVariableToolStripMenuItem.Checked == true)
            {
                strMessage = "File Name: " + fromVariableToolStripMenuItem.Text + "\n";
            }
            else
            {
                strMessage = "File Name: " + FileName + "\n";
                strMessage += "Path: " + strFileNameFullPath + "\n";
            }

            toolTip1.SetToolTip(c, strMessage);
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Opens the script in IDLE, creating a starter file first if it is missing. The path comes
        /// from the chosen variable or from the stored path. ".py" is appended unless the path
        /// already ends in .py or .pyw in any letter case, e.g. "C:\\s\\calib" becomes
        /// "C:\\s\\calib.py".
        /// </summary>
        private void editPythonScriptToolStripMenuItem_Click(object sender, EventArgs e)
        {

            string strFile = "";

            if (this.fromVariableToolStripMenuItem.Checked == true)
            {
                string strVariableName = this.fromVariableToolStripMenuItem.Text ?? "";
                strFile = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][strVariableName.Replace("%", "")].VarValue;
            }
            else
            {
                strFile = strFileNameFullPath;
            }

            string strFilePath = strFile;
            if(!strFilePath.ToLower().EndsWith(".py") && !strFilePath.ToLower().EndsWith(".pyw"))
            {
                strFilePath += ".py";
            }

            // The script-folder fallback is tested against the stored path, not the resolved one.
            // Cancel leaves without opening anything. When no copy exists there, the resolved path
            // is used as it is.
            if (!String.IsNullOrEmpty(this.strFileNameFullPath))
            {
                if (!File.Exists(this.strFileNameFullPath))
                {
                    //file cannot be found
                    if (File.Exists(FWAppObj.GetAppScriptPath() + "\\" + Path.GetFileName(strFilePath)))
                    {
                        if (FWAppObj.ShowMessage (strFilePath + " does not exist but file with same file name exist in default script path\nWould you like to use this file instead." ,"File found", "OKCancel") == "OK")
                        {
                            strFilePath = FWAppObj.GetAppScriptPath() + "\\" + Path.GetFileName(strFilePath);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }

            // A missing file is created with imports of the framework's Python modules and a start
            // message, so IDLE opens a template rather than an empty file.
            if (!File.Exists(strFilePath))
            {
                //file does not exist, creates a new one
                StreamWriter w = new StreamWriter(strFilePath);
                w.WriteLine("import sys;");
                w.WriteLine("import FWTCPIPClient;");
                w.WriteLine("from FWAppObj import *");
                w.WriteLine("from ResultReport import *");
                w.WriteLine("from Equipment import *");
                w.WriteLine();
                w.WriteLine();
                w.WriteLine("FWAppObj.UpdateRunStats(\"Start Running Test\\n\")");
                w.WriteLine("print FWAppObj.GetCurrentTestName()\n");
                w.Close();
            }

            // IDLE is started through python.exe without waiting, so editing does not block the
            // designer.
            Process pEditScriptProcess = new Process();
            pEditScriptProcess.StartInfo.FileName = "C:\\Python27\\python.exe";
            pEditScriptProcess.StartInfo.Arguments = "C:\\Python27\\Lib\\idlelib\\idle.pyw \"" + strFilePath + "\"";
            pEditScriptProcess.Start();
        }

        /// <summary>
        /// Choosing a file stores its full path, shows the part after the last backslash and
        /// switches variable mode off.
        /// </summary>
        private void browseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "|*.py";
            dlg.Title = "Please select an python file.";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.strFileNameFullPath = dlg.FileName;
                this.FileName = this.strFileNameFullPath.Substring(this.strFileNameFullPath.LastIndexOf("\\") + 1);
                this.fromVariableToolStripMenuItem.Checked = false;
                this.fromVariableToolStripMenuItem.Text = "From Variable";
            }
        }

        /// <summary>
        /// Like Select File, but the path comes from a save dialog. No file is written here; the
        /// edit handler creates it later if it is missing.
        /// </summary>
        private void newFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "|*.py";
            dlg.Title = "Please save a new python file";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.strFileNameFullPath = dlg.FileName;
                this.FileName = this.strFileNameFullPath.Substring(this.strFileNameFullPath.LastIndexOf("\\") + 1);
                this.fromVariableToolStripMenuItem.Checked = false;
                this.fromVariableToolStripMenuItem.Text = "From Variable";
            }
        }

        private void usrStepPython_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sets the base-class Breakpoint flag, which the next Selected or DeSelect paints yellow.
        /// </summary>
        private void setBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Breakpoint = true;
        }

        private void clearBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Breakpoint = false;
        }

        /// <summary>
        /// After the base text refresh, colours the header label dim gray on the bright scheme and
        /// white otherwise.
        /// </summary>
        public override void InvalidateTopText()
        {
            base.InvalidateTopText();

            if (myParent.bBrightScheme)
            {
                this.label1.ForeColor = System.Drawing.Color.DimGray;
            }
            else
            {
                this.label1.ForeColor = System.Drawing.Color.White;
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem executeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem pythonFilePathToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip ContextUserVariable;
        private System.Windows.Forms.Timer tmrWait;
        private System.Windows.Forms.ToolTip toolTip1;
        public System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripMenuItem editPythonScriptToolStripMenuItem;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.ToolStripMenuItem browseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newFileToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem fromVariableToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem setBreakpointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearBreakpointToolStripMenuItem;

        /// <summary>
        /// Disposes the designer-created components, such as the menus, timer and tooltip, before
        /// the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. panel1 (102×60, placed 26 px down) holds the icon and lblFileName and
        /// carries the step's context menu, while label1 shows the header above it. The icon and
        /// the header route Click and MouseMove to panel1's handlers, so clicking or dragging
        /// anywhere on the step selects or moves it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.executeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editPythonScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.pythonFilePathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.browseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromVariableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblFileName = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ContextUserVariable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmrWait = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.setBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            this.panel1.Controls.Add(this.lblFileName);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(0, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(102, 60);
            this.panel1.TabIndex = 0;
            this.panel1.Click += new System.EventHandler(this.panel1_Click);
            this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.executeToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolStripMenuItem1,
            this.editPythonScriptToolStripMenuItem,
            this.toolStripSeparator1,
            this.pythonFilePathToolStripMenuItem,
            this.toolStripSeparator2,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(226, 194);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // executeToolStripMenuItem
            // 
            this.executeToolStripMenuItem.Name = "executeToolStripMenuItem";
            this.executeToolStripMenuItem.Size = new System.Drawing.Size(225, 30);
            this.executeToolStripMenuItem.Text = "Execute";
            this.executeToolStripMenuItem.Click += new System.EventHandler(this.executeToolStripMenuItem_Click);
            // 
            // editPythonScriptToolStripMenuItem
            // 
            this.editPythonScriptToolStripMenuItem.Name = "editPythonScriptToolStripMenuItem";
            this.editPythonScriptToolStripMenuItem.Size = new System.Drawing.Size(225, 30);
            this.editPythonScriptToolStripMenuItem.Text = "Edit Python Script";
            this.editPythonScriptToolStripMenuItem.Click += new System.EventHandler(this.editPythonScriptToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(222, 6);
            // 
            // pythonFilePathToolStripMenuItem
            // 
            this.pythonFilePathToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newFileToolStripMenuItem,
            this.browseToolStripMenuItem,
            this.fromVariableToolStripMenuItem});
            this.pythonFilePathToolStripMenuItem.Name = "pythonFilePathToolStripMenuItem";
            this.pythonFilePathToolStripMenuItem.Size = new System.Drawing.Size(225, 30);
            this.pythonFilePathToolStripMenuItem.Text = "Python File Path";
            // 
            // newFileToolStripMenuItem
            // 
            this.newFileToolStripMenuItem.Name = "newFileToolStripMenuItem";
            this.newFileToolStripMenuItem.Size = new System.Drawing.Size(194, 30);
            this.newFileToolStripMenuItem.Text = "New File";
            this.newFileToolStripMenuItem.Click += new System.EventHandler(this.newFileToolStripMenuItem_Click);
            // 
            // browseToolStripMenuItem
            // 
            this.browseToolStripMenuItem.Name = "browseToolStripMenuItem";
            this.browseToolStripMenuItem.Size = new System.Drawing.Size(194, 30);
            this.browseToolStripMenuItem.Text = "Select File";
            this.browseToolStripMenuItem.Click += new System.EventHandler(this.browseToolStripMenuItem_Click);
            // 
            // fromVariableToolStripMenuItem
            // 
            this.fromVariableToolStripMenuItem.Name = "fromVariableToolStripMenuItem";
            this.fromVariableToolStripMenuItem.Size = new System.Drawing.Size(194, 30);
            this.fromVariableToolStripMenuItem.Text = "From Variable";
            this.fromVariableToolStripMenuItem.Click += new System.EventHandler(this.fromVariableToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(222, 6);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(225, 30);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileName.ForeColor = System.Drawing.Color.Black;
            this.lblFileName.Location = new System.Drawing.Point(3, 40);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(79, 19);
            this.lblFileName.TabIndex = 4;
            this.lblFileName.Text = "File Name";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::AppFrameWork.Properties.Resources.Logo_Python;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(-1, -1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(40, 40);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.panel1_Click);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "Run Python";
            this.label1.Click += new System.EventHandler(this.panel1_Click);
            this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // ContextUserVariable
            // 
            this.ContextUserVariable.Name = "ContextUserVariable";
            this.ContextUserVariable.Size = new System.Drawing.Size(61, 4);
            // 
            // tmrWait
            // 
            this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(222, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setBreakpointToolStripMenuItem,
            this.clearBreakpointToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(225, 30);
            this.toolStripMenuItem1.Text = "Debug";
            // 
            // setBreakpointToolStripMenuItem
            // 
            this.setBreakpointToolStripMenuItem.Name = "setBreakpointToolStripMenuItem";
            this.setBreakpointToolStripMenuItem.Size = new System.Drawing.Size(213, 30);
            this.setBreakpointToolStripMenuItem.Text = "Set Breakpoint";
            this.setBreakpointToolStripMenuItem.Click += new System.EventHandler(this.setBreakpointToolStripMenuItem_Click);
            // 
            // clearBreakpointToolStripMenuItem
            // 
            this.clearBreakpointToolStripMenuItem.Name = "clearBreakpointToolStripMenuItem";
            this.clearBreakpointToolStripMenuItem.Size = new System.Drawing.Size(213, 30);
            this.clearBreakpointToolStripMenuItem.Text = "Clear Breakpoint";
            this.clearBreakpointToolStripMenuItem.Click += new System.EventHandler(this.clearBreakpointToolStripMenuItem_Click);
            // 
            // usrStepPython
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Name = "usrStepPython";
            this.Size = new System.Drawing.Size(105, 87);
            this.Load += new System.EventHandler(this.usrStepPython_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
