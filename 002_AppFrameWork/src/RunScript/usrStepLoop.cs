/*
 * Provides the loop step of a visual script editor: a small WinForms control that, when run,
 * repeatedly executes the script named by Command and checks Condition after each pass. All link
 * and selection state is shared through myParent.StateOperation. The constructors register the
 * control in dictOverallRoutine under a "STEP" key and call SetConnection, which positions the
 * control and links it after the step objSelected points to. Execute loads
 * visualscripts\<Command>.xml into a fresh Main and runs its start step. It then rewrites %name%
 * tokens in Condition through CreateLoopCondition and evaluates the result, stopping once it is
 * true before handing control to ObjectOUT. Mouse handlers let the user drag the control, drop it
 * onto a step with no ObjectOUT to connect them, or join steps by clicking in draw-line mode.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using ExpressionEvaluation;

namespace RunScript
{
    public class usrStepLoop : CStepControl
    {
        private ToolStripMenuItem mmUserVariable;
        private ToolStripMenuItem mmFormat;
        private ToolStripSeparator mmSeparator;
        string[] arrDeviceName;
        System.Windows.Forms.ToolStripMenuItem mmType;
        System.Windows.Forms.ToolStripMenuItem mmVariable;
        System.Windows.Forms.ToolStripMenuItem mmOutput;
        private ToolStripMenuItem mmQuery;
        private System.Windows.Forms.Label lblTitle;
        private Font fntText = new Font("Trebuchet MS", 9.0f, System.Drawing.FontStyle.Bold);
        System.Drawing.Drawing2D.GraphicsPath shpRegion = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
        private bool isSelected = false;
        /// <summary>
        /// Progress counter for tmrWait_Tick. It starts at 20 and grows by 10 per tick. The pending
        /// action fires when it reaches exactly 90, and the counter is then reset to 20.
        /// </summary>
        int intCursorPoint = 20;
        /// <summary>
        /// Boolean expression checked after each pass of the loop. Its %name% tokens are replaced
        /// by variable values before evaluation. An empty string makes Execute refuse to run.
        /// </summary>
        public string Condition = string.Empty;

        /// <summary>
        /// Set while the control is dragged with the left button, so the next move event with no
        /// button pressed is treated as the drop.
        /// </summary>
        bool BeingHeldDown = false;
        private ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Timer tmrWait;
        public System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.ToolStripMenuItem executeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem mmTemp_ForUserDefinedVariable = null;
        bool mIsSubroutine = false;
        string SubroutineName = "";
        private string strVariable = string.Empty;
        private string strIOType = "OUTPUT";
        private string strDescription = string.Empty;
        private string strFormating = string.Empty;
        private string strFormatType = string.Empty;
        private string strCommand = string.Empty;
        private string strDeviceName = string.Empty;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem conditionToolStripMenuItem;
        bool blnExecuting = false;
        bool blnExecuteSuccess = false;
        string strGPIB = string.Empty;
        string strErrorMsg = string.Empty;
        string strVISAIP = string.Empty;
        string _strReply = string.Empty;
        System.Threading.Thread thrStart = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Creates a step added by the user: it takes the next step number, links after the current
        /// selection and then becomes the only selected step. InitializeComponent must come first
        /// because it creates pnlBody, which is then assigned to PnlMain.
        /// </summary>
        public usrStepLoop(Main Parent)
            : base(Parent)
        {
            this.myParent = Parent;
            InitializeComponent();
            this.PnlMain = this.pnlBody;
            createNewState("", 0);
            SetConnection();
            this.myParent.StateOperation.SetDeselect();
            this.myParent.StateOperation.objSelected = this;
            Selected();
            InvalidateTopText();
        }
        /// <summary>
        /// Same as the first constructor, except that it leaves the current selection alone and
        /// records the subroutine flag.
        /// </summary>
        public usrStepLoop(Main Parent, bool isSubroutine)
            : base(Parent)
        {
            this.mIsSubroutine = isSubroutine;
            this.myParent = Parent;
            InitializeComponent();
            this.PnlMain = this.pnlBody;
            createNewState("", 0);
            SetConnection();
            InvalidateTopText();
        }
        /// <summary>
        /// Restores a step with a known number and location. It registers as "STEP"+StateNo
        /// directly and, unlike createNewState, does not advance dictStepCount. Location is set
        /// after SetConnection, so the given point wins over the position SetConnection picks.
        /// </summary>
        public usrStepLoop(Main Parent, int StateNo, System.Drawing.Point ptLocation)
            : base(Parent)
        {
            this.myParent = Parent;
            InitializeComponent();
            this.PnlMain = this.pnlBody;
            this.myParent.StateOperation.dictOverallRoutine[this.myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);
            this.intState = StateNo;
            SetConnection();
            this.Location = ptLocation;
            InvalidateTopText();
        }
        /// <summary>
        /// Command doubles as the subroutine name, so renaming changes which visualscripts XML file
        /// Execute and View load.
        /// </summary>
        public void ChangeSubroutineName(string name)
        {
            this.Command = name;
        }
        /// <summary>
        /// Name of the script run on each pass. Execute builds the path
        /// AppPath\visualscripts\&lt;Command&gt;.xml from it and also passes it to the single-step
        /// form.
        /// </summary>
        public string Command
        {
            get
            {
                return this.strCommand;
            }
            set
            {
                this.strCommand = value;
            }
        }
        public string DeviceName
        {
            get
            {
                return this.strDeviceName;
            }
            set
            {
                this.strDeviceName = value;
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
                return this.strFormatType;
            }
            set
            {
                this.strFormatType = value;
            }
        }
        public string Formating
        {
            get
            {
                return this.strFormating;
            }
            set
            {
                this.strFormating = value;
            }
        }
        public string Description
        {
            get
            {
                return this.strDescription;
            }
            set
            {
                this.strDescription = value;
            }
        }
        public string VariableOut
        {
            get
            {
                return this.strVariable;
            }
            set
            {
                this.strVariable = value;
            }
        }
        public string IOType
        {
            get
            {
                return this.strIOType;
            }
            set
            {
                this.strIOType = value;
            }
        }
        /// <summary>
        /// Registers this control under the next free step key and claims that number. Example:
        /// with dictStepCount at 3 for the current steps name, the key is "STEP3", intState becomes
        /// 3 and the count moves to 4, so the next step gets "STEP4".
        /// </summary>
        private void createNewState(string stateName, int CurrentStateNumber)
        {
            this.myParent.StateOperation.dictOverallRoutine[this.myParent.CurrentStepsName].Add("STEP" + this.myParent.StateOperation.dictStepCount[this.myParent.CurrentStepsName].ToString(), this);
            this.intState = this.myParent.StateOperation.dictStepCount[this.myParent.CurrentStepsName];
            this.myParent.StateOperation.dictStepCount[this.myParent.CurrentStepsName]++;
        }
        private void DeleteState()
        {
            base.DeleteState();
        }
        /// <summary>
        /// Places this control and links it after objSelected, picking one of several cases. With
        /// nothing selected, or a stop step selected, it becomes IN and sits at (30, 30). If
        /// GetSelectedOut returns null, it goes 20 px below the selected step: a step at (30, 30)
        /// that is 57 px high puts it at (30, 107). Otherwise it goes to the right, halfway down:
        /// the same 81 px wide step gives (131, 58), since 57 / 2 is 28 in integer division.
        /// </summary>
        private void SetConnection()
        {
            if (this.myParent.StateOperation.objSelected == null)
            {
                this.myParent.StateOperation.IN = this;
                this.Location = new System.Drawing.Point(30, 30);
            }
            else if (this.myParent.StateOperation.objSelected.GetType() == typeof(usrStepStop))
            {
                this.myParent.StateOperation.IN = this;
                this.Location = new System.Drawing.Point(30, 30);
            }
            else if (this.myParent.StateOperation.GetSelectedOut() == null)
            {
                System.Windows.Forms.UserControl uc = (System.Windows.Forms.UserControl)this.myParent.StateOperation.objSelected;
                this.Location = new System.Drawing.Point(uc.Location.X, uc.Location.Y + uc.Height + 20);
                // A condition step has two outputs, so the user picks the branch: OK in the dialog
                // links as TRUE, and any other result links as FALSE.
                if (this.myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    ConditionalDialog cd = new ConditionalDialog();
                    if (cd.ShowDialog() == DialogResult.OK)
                    {
                        this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                    else
                    {
                        this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                }
                else
                {
                    this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this);
                }
            }
            else
            {
                // For a condition step, one branch may still be free. When both branches are
                // taken, nothing is linked and the control keeps its current location. When only
                // one is free, that branch is used without asking.
                if (this.myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    if (((usrStepCondition)this.myParent.StateOperation.objSelected).LinkageOUT_FALSE != null && ((usrStepCondition)this.myParent.StateOperation.objSelected).LinkageOUT_TRUE != null)
                    {
                        System.Windows.Forms.MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step.");
                    }
                    else if (((usrStepCondition)this.myParent.StateOperation.objSelected).LinkageOUT_FALSE == null && ((usrStepCondition)this.myParent.StateOperation.objSelected).LinkageOUT_TRUE == null)
                    {
                        System.Windows.Forms.UserControl uc = (System.Windows.Forms.UserControl)this.myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                        ConditionalDialog cd = new ConditionalDialog();
                        if (cd.ShowDialog() == DialogResult.OK)
                        {
                            this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                        }
                        else
                        {
                            this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                        }
                    }
                    else if (((usrStepCondition)this.myParent.StateOperation.objSelected).LinkageOUT_FALSE == null)
                    {
                        System.Windows.Forms.UserControl uc = (System.Windows.Forms.UserControl)this.myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                        this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    else
                    {
                        System.Windows.Forms.UserControl uc = (System.Windows.Forms.UserControl)this.myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                        this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                }
                else
                {
                    // Inserts this step into the chain. The value of GetSelectedOut is saved, then
                    // SelectedSetOUT is called with null and again with this. The saved value
                    // becomes this.ObjectOUT, so A→B becomes A→this→B.
                    object OUT = this.myParent.StateOperation.GetSelectedOut();
                    this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, null);
                    System.Windows.Forms.UserControl uc = (System.Windows.Forms.UserControl)this.myParent.StateOperation.objSelected;
                    this.Location = new System.Drawing.Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                    this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this);
                    this.ObjectOUT = OUT;
                }
            }
        }
        /// <summary>
        /// Only resets the panel color; unlike Selected, it does not call the base.
        /// </summary>
        public override void DeSelect()
        {
            this.pnlBody.BackColor = System.Drawing.Color.White;
        }
        public override void Selected()
        {
            this.pnlBody.BackColor = System.Drawing.Color.LightGray;
            base.Selected();
        }
        /// <summary>
        /// Dark gray marks the step chosen as the start of a link in draw-line mode; see
        /// pnlBody_Click.
        /// </summary>
        public void SelectedDrawLine()
        {
            this.pnlBody.BackColor = System.Drawing.Color.DimGray;
        }
        /// <summary>
        /// These wrappers only forward to StateOperation, which holds the link records.
        /// </summary>
        private void ClearOUT(object obj)
        {
            this.myParent.StateOperation.ClearOutLinkage(obj);
        }
        private void ClearOUT(object obj, usrLinkage.enumLinkageType Type)
        {
            this.myParent.StateOperation.ClearOutLinkage(obj, Type);
        }
        private void ClearIN(object obj, object objOUT)
        {
            this.myParent.StateOperation.ClearINLinkage(obj, objOUT);
        }
        public override void Run()
        {
            try
            {
                // Any exception from the run, such as a missing variable or a non-boolean
                // condition, is reported to the user here.
                Execute(this.myParent.StateOperation.SingleStep);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Loop step failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Replaces each %name% token in _str with the value of that variable and drops newlines,
        /// producing the text given to the expression evaluator. Tokens are taken as pairs of
        /// percent signs from left to right, and an unmatched last % is left in place. Example:
        /// "%i% &lt; 5\n" with i holding "3.0" becomes "3 &lt; 5".
        /// </summary>
        private string CreateLoopCondition(string _str)
        {
            string str = _str;
            int nextIndex = 0;
            ArrayList arryVar = new ArrayList();
            while (str.IndexOf("%", nextIndex) != -1)
            {
                int firstindex = str.IndexOf("%", nextIndex);
                int secondindex = -1;
                secondindex = str.IndexOf("%", firstindex + 1);
                if (secondindex != -1)
                {
                    // The stored token keeps both percent signs, so the later Replace removes them
                    // from the expression too.
                    arryVar.Add(str.Substring(firstindex, secondindex - firstindex + 1));
                    nextIndex = secondindex + 1;
                }
                else
                {
                    break;
                }

            }
            foreach (string str1 in arryVar)
            {
                // The token is looked up with its percent signs stripped, in the variable table of
                // the current steps name. A name missing from that table throws out of this
                // method, and Run reports that.
                string replace = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][str1.Replace("%", "")].VarValue;
                // Numeric values are rewritten in invariant form, so "3.0" reaches the evaluator
                // as "3". A value that does not parse as a number is inserted unchanged, because
                // the exception is swallowed.
                try
                {
                    replace = Double.Parse(replace, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "";
                }
                catch (Exception)
                { }
                // Replace changes every occurrence, so a token listed twice is substituted on its
                // first turn and the second turn finds nothing.
                str = str.Replace(str1, replace);
            }
            return str.Replace("\n", "");
        }
        /// <summary>
        /// Runs the loop body either one step at a time or to completion. With SingleStep, a
        /// single-step form for Command is shown; if it closes with OK, the successor is queued as
        /// NextToExecute and highlighted. Otherwise the body runs until Condition evaluates true.
        /// If ObjectOUT is null, nothing runs at all and only the color is reset.
        /// </summary>
        public void Execute(bool SingleStep)
        {
            if (this.Condition == string.Empty)
            {
                System.Windows.Forms.MessageBox.Show("There's no condition string available. Exit Run State.");
                pnlBody.BackColor = Color.White;

                return;
            }
            else
            {


                if (this.ObjectOUT != null)
                {
                    object Next = this.ObjectOUT;

                    if (SingleStep)
                    {
                        Main fTempo = new Main("", Command, SubroutineAction.RUN_SINGESTEP);
                        if (fTempo.ShowDialog() == DialogResult.OK)
                        {
                            myParent.StateOperation.NextToExecute = Next;
                            myParent.StateOperation.Set_StepIn_Color(Next);
                        }
                    }
                    else
                    {
                        bool stop = false;
                        // The body runs before the first check, so it executes at least once as
                        // long as NextToExecute is set on entry. The loop also ends whenever
                        // NextToExecute is null at the top of a pass.
                        while (!stop && myParent.StateOperation.NextToExecute != null)
                        {
                            string pathStep = AppFrameWork.FWAppObj.GetAppPath() + "\\visualscripts\\" + Command + ".xml";
                            // A fresh Main is built from the XML file on each pass and disposed
                            // afterwards. Its main routine is searched for the first start step,
                            // and running that step drives the body.
                            Main fTempo = new Main(pathStep, "");
                            foreach (KeyValuePair<string, object> stateData in fTempo.StateOperation.dictOverallRoutine["&_Main_&"])
                            {
                                if (stateData.Value.GetType() == typeof(usrStepStart))
                                {
                                    ((usrStepStart)stateData.Value).Run();
                                    break;
                                }

                            }
                            fTempo.Dispose();
                            ExpressionEvaluation.ExpressionEval.GetInstance().Expression = CreateLoopCondition(Condition); // update loop counter variable
                            // The cast assumes the evaluator returns a bool. A non-boolean
                            // expression throws here, and that exception is reported by Run.
                            stop = (bool)ExpressionEvaluation.ExpressionEval.GetInstance().Evaluate(); // stop condition checking
                        }

                        // Continues to the successor only when NextToExecute is still set; if it
                        // was cleared during the body, execution stops here.
                        if (myParent.StateOperation.NextToExecute != null)
                        {
                            myParent.StateOperation.NextToExecute = Next;
                            myParent.StateOperation.RunNext(Next);
                        }
                    }
                }
                // This color reset runs both after the loop and when ObjectOUT was null.
                pnlBody.BackColor = Color.White;


            }
        }
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            if (this.myParent.StateOperation.ControlMove)
            {
            }
        }
        /// <summary>
        /// Drives a delayed link. After seven ticks of 10 from 20, intCursorPoint hits 90 and, for
        /// a Linkage wait, the step held in StateOperation.OUT is linked to this one. If OUT is
        /// null during a Linkage wait, the timer stops early and the counter resets. A RightClick
        /// wait, or any other type, only stops the timer at 90.
        /// </summary>
        private void tmrWait_Tick(object sender, System.EventArgs e)
        {
            if (this.myParent.StateOperation.OUT == null && this.enumWaitType == CStepControl.WaitType.Linkage)
            {
                this.tmrWait.Enabled = false;
                this.intCursorPoint = 20;
            }
            else
            {
                this.intCursorPoint += 10;
                if (this.intCursorPoint == 90)
                {
                    switch (this.enumWaitType)
                    {
                        case CStepControl.WaitType.RightClick:
                            break;
                        case CStepControl.WaitType.Linkage:
                            if (this.myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition))
                            {
                                usrStepCondition uscOUT = (usrStepCondition)this.myParent.StateOperation.OUT;
                                if (uscOUT.LinkageOUT_FALSE != null && uscOUT.LinkageOUT_TRUE != null)
                                {
                                }
                                else if (uscOUT.LinkageOUT_FALSE == null && uscOUT.LinkageOUT_TRUE == null)
                                {
                                    // Here the user chooses the branch with a message box: OK
                                    // links TRUE, and Cancel links FALSE.
                                    if (System.Windows.Forms.MessageBox.Show("Select OK for True Statement.\nCancel for False.", "", System.Windows.Forms.MessageBoxButtons.OKCancel) == DialogResult.OK)
                                    {
                                        this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                    }
                                    else
                                    {
                                        this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                    }
                                }
                                else if (uscOUT.LinkageOUT_FALSE == null)
                                {
                                    this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                }
                                else
                                {
                                    this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                }
                            }
                            else
                            {
                                this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.OUT, this);
                            }
                            break;
                        default:
                            break;
                    }
                    this.tmrWait.Enabled = false;
                    this.intCursorPoint = 20;
                }
            }
        }
        /// <summary>
        /// Handles drag and drop, and is ignored in draw-line mode. While the left button is down,
        /// the shared move state is set and the control is handed to Windows as if its caption were
        /// pressed, so the system moves it. Once that move ends, the shared state is cleared again.
        /// </summary>
        private void pnlBody_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.myParent.StateOperation.DrawLine == true) return;

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                BeingHeldDown = true;
                this.BringToFront();
                this.myParent.StateOperation.ControlMove = true;
                this.myParent.StateOperation.CurrentMove = this;
                this.myParent.StateOperation.IN = this;
                this.enumWaitType = CStepControl.WaitType.Linkage;

                HideIndices();
                System.Drawing.Point p1 = this.Location;
                CStepControl.ReleaseCapture();
                // Sending WM_NCLBUTTONDOWN with HTCAPTION after releasing the capture starts the
                // native window move loop; the call returns only once the user lets go.
                CStepControl.SendMessage(this.Handle, CStepControl.WM_NCLBUTTONDOWN, (int)CStepControl.HitTest.HTCAPTION, 0);
                System.Drawing.Point p2 = this.Location;

                ShowIndices();

                this.myParent.StateOperation.ControlMove = false;
                this.myParent.StateOperation.CurrentMove = null;
                this.myParent.StateOperation.OUT = null;
                this.myParent.StateOperation.IN = null;

                // The state panel's scroll settings are copied from pnlProcess. When a scroll bar
                // is hidden, its offset counts as 0 and its maximum as 100.
                this.myParent.StatePanel.AutoScroll = true;

                this.myParent.StatePanel.Focus();
                int HValue = this.myParent.pnlProcess.HorizontalScroll.Value;
                int VValue = this.myParent.pnlProcess.VerticalScroll.Value;

                if (!this.myParent.pnlProcess.HorizontalScroll.Visible)
                {
                    this.myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
                    this.myParent.StatePanel.AutoScrollHPos = 0;
                    HValue = 0;
                }
                else
                {
                    this.myParent.StatePanel.AutoScrollHorizontalMaximum = this.myParent.pnlProcess.HorizontalScroll.Maximum;
                    this.myParent.StatePanel.AutoScrollHPos = this.myParent.pnlProcess.HorizontalScroll.Value;
                }
                if (!this.myParent.pnlProcess.VerticalScroll.Visible)
                {
                    this.myParent.StatePanel.AutoScrollVerticalMaximum = 100;
                    this.myParent.StatePanel.AutoScrollVPos = 0;
                    VValue = 0;
                }
                else
                {
                    this.myParent.StatePanel.AutoScrollVerticalMaximum = this.myParent.pnlProcess.VerticalScroll.Maximum;
                    this.myParent.StatePanel.AutoScrollVPos = this.myParent.pnlProcess.VerticalScroll.Value;
                }
                // Keeps the step from being dropped past the left or top edge: with HValue 0, a
                // drop at X = -15 is moved to X = 0.
                if (this.Location.X + HValue < 0)
                    this.Location = new System.Drawing.Point(HValue, this.Location.Y);
                if (this.Location.Y + VValue < 0)
                    this.Location = new System.Drawing.Point(this.Location.X, VValue);
                InvalidateLinkage();
                this.myParent.StateOperation.SetDeselect();
                this.myParent.StateOperation.objSelected = this;
                this.Selected();
            }

            // The first move with no button after a drag acts as the drop. The first other step
            // whose bounds overlap this one and whose ObjectOUT is null becomes objSelected, and
            // SetConnection then runs with that step selected.
            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                if (BeingHeldDown)
                {
                    BeingHeldDown = false;

                    foreach (System.Windows.Forms.Control control in this.myParent.pnlProcess.Controls)
                    {
                        if (control is CStepControl && !control.Equals(this))
                        {
                            CStepControl cs = (CStepControl)control as CStepControl;
                            if (cs != null)
                            {
                                if (this.Bounds.IntersectsWith(cs.Bounds))
                                {
                                    if (cs.ObjectOUT == null)
                                    {
                                        this.myParent.StateOperation.SetDeselect();
                                        this.myParent.StateOperation.objSelected = cs;
                                        cs.Selected();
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
        /// <summary>
        /// In draw-line mode, the first click picks a start step, which is allowed only when it has
        /// no ObjectOUT. A click on a different step then links the start to this one with
        /// enumDrawLineType and leaves draw-line mode, while clicking the start step again does
        /// nothing. Outside draw-line mode, a click just selects this step.
        /// </summary>
        private void pnlBody_Click(object sender, EventArgs e)
        {
            if (this.myParent.StateOperation.DrawLine == true)
            {
                this.myParent.StateOperation.SetDeselect();
                this.myParent.StateOperation.objSelected = null;

                if (this.myParent.StateOperation.objDrawLineStart == null)
                {
                    if (this.ObjectOUT == null)
                    {
                        this.myParent.StateOperation.objDrawLineStart = this;
                        this.SelectedDrawLine();
                    }
                }
                else if (this.myParent.StateOperation.objDrawLineEnd == null)
                {
                    if (this.myParent.StateOperation.objDrawLineStart != this)
                    {
                        this.myParent.ClearFollwer();
                        this.myParent.StateOperation.SetDeselectStart();

                        this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objDrawLineStart,
                                  this, this.myParent.StateOperation.enumDrawLineType);
                        this.myParent.StateOperation.objDrawLineStart = null;
                        this.myParent.StateOperation.DrawLine = false;
                    }
                }
            }
            else
            {
                this.myParent.StateOperation.SetDeselect();
                this.myParent.StateOperation.objSelected = this;
                this.Selected();
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The test reduces to mSubroutineAction being NEW or NONE; in every other mode the
            // delete is ignored.
            if (!(this.myParent.mSubroutineAction != SubroutineAction.NEW && this.myParent.mSubroutineAction != SubroutineAction.NONE) || this.myParent.mSubroutineAction == SubroutineAction.NONE)
            {
                DeleteState();
                base.Dispose(); // To make sure events will be removed.
            }
        }

        private void executeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Execute(false);
        }

        /// <summary>
        /// Opens the body script in its own form; the dialog result is not used.
        /// </summary>
        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string pathStep = AppFrameWork.FWAppObj.GetAppPath() + "\\visualscripts\\" + Command + ".xml";
            Main fTempo = new Main(pathStep, "");
            if (fTempo.ShowDialog() == DialogResult.OK)
            { }
        }

        /// <summary>
        /// The text box is prefilled with the current condition. An empty result keeps the old one,
        /// so this dialog cannot clear the condition.
        /// </summary>
        private void conditionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripTextBox txt = new ToolStripTextBox();
            txt.Text = this.Condition;

            frmInputSimple fs = new frmInputSimple(this.myParent, txt, frmInputSimple.enumType.Condition);
            fs.ShowDialog();
            if (txt.Text != string.Empty)
            {
                this.Condition = txt.Text;
            }
        }

        /// <summary>
        /// Picks a title color that stays readable on the bright or the dark scheme.
        /// </summary>
        public override void InvalidateTopText()
        {
            base.InvalidateTopText();
            if (this.myParent.bBrightScheme)
            {
                this.lblTitle.ForeColor = System.Drawing.Color.DimGray;
            }
            else
            {
                this.lblTitle.ForeColor = System.Drawing.Color.White;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the body panel, title label, context menu and timer. The label shares the panel's
        /// Click and MouseMove handlers, so clicking or dragging the title behaves like the body.
        /// The panel sits 14 px down to leave room for the label.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.conditionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.executeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblTitle = new System.Windows.Forms.Label();
            this.tmrWait = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlBody.BackgroundImage = global::AppFrameWork.Properties.Resources.WhileLoop;
            this.pnlBody.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlBody.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBody.ContextMenuStrip = this.contextMenuStrip1;
            this.pnlBody.Location = new System.Drawing.Point(0, 14);
            this.pnlBody.Margin = new System.Windows.Forms.Padding(2);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(81, 43);
            this.pnlBody.TabIndex = 1;
            this.pnlBody.Click += new System.EventHandler(this.pnlBody_Click);
            this.pnlBody.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlBody_MouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.conditionToolStripMenuItem,
            this.executeToolStripMenuItem,
            this.toolStripSeparator1,
            this.viewToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(128, 98);
            // 
            // conditionToolStripMenuItem
            // 
            this.conditionToolStripMenuItem.Name = "conditionToolStripMenuItem";
            this.conditionToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.conditionToolStripMenuItem.Text = "Condition";
            this.conditionToolStripMenuItem.Click += new System.EventHandler(this.conditionToolStripMenuItem_Click);
            // 
            // executeToolStripMenuItem
            // 
            this.executeToolStripMenuItem.Name = "executeToolStripMenuItem";
            this.executeToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.executeToolStripMenuItem.Text = "Execute";
            this.executeToolStripMenuItem.Click += new System.EventHandler(this.executeToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(124, 6);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.viewToolStripMenuItem.Text = "View";
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.DimGray;
            this.lblTitle.Location = new System.Drawing.Point(2, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(21, 10);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Loop";
            this.lblTitle.Click += new System.EventHandler(this.pnlBody_Click);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlBody_MouseMove);
            // 
            // tmrWait
            // 
            this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
            // 
            // usrStepLoop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlBody);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "usrStepLoop";
            this.Size = new System.Drawing.Size(81, 57);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        static string strAppPath = System.Windows.Forms.Application.StartupPath;

    }
}
