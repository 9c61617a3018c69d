/*
 * Provides a diagram step for the script editor that branches on an expression. It stores a
 * condition string, shows its case value in a small label, and links to one TRUE successor and one
 * FALSE successor. When it is created, it registers under a "STEP" key in the current routine and
 * links itself after the selected step through SetConnection. SetConnection picks the branch from
 * the selected step's type and from which outputs are still free. At run time, Run replaces %name%
 * tokens with variable values through CreateIfElse, evaluates the text with the shared
 * ExpressionEval instance, and passes control to the TRUE or FALSE target. All editor state lives
 * on the parent's StateOperation object (selection, IN/OUT, draw-line mode), so the order in which
 * handlers set those fields matters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

using System.Collections;
using ExpressionEvaluation;

namespace RunScript
{
    /// <summary>
    /// A step control with two outputs, LinkageOUT_TRUE and LinkageOUT_FALSE, inherited from
    /// CStepControl; the targets are read back as ObjectOUT_TRUE and ObjectOUT_FALSE.
    /// </summary>
    public class usrStepCondition2 : CStepControl
    {
        #region Control Declarations
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem conditionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        /// <summary>
        /// Drives tmrWait_Tick, which finishes a pending link after a short count; its Tick handler
        /// is wired in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Timer tmrWait;
        private System.Windows.Forms.ToolTip toolTip1;
        private ToolStripMenuItem executeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem setBreakpointToolStripMenuItem;
        private ToolStripMenuItem clearBreakpointToolStripMenuItem;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Given to the base class as PnlMain in both constructors; its BackColor is the visible
        /// sign of the state: white for normal, light gray for selected, dim gray for a line start,
        /// yellow for a breakpoint.
        /// </summary>
        public System.Windows.Forms.Panel panel1;

        #endregion

        #region VariableDeclaration
        /// <summary>
        /// Set while the left button drags the control; the first mouse move with no button pressed
        /// clears it and triggers the drop-to-connect check.
        /// </summary>
        public bool BeingHeldDown = false;
        public string UnderSwitchName = "";
        private bool isSelected = false;
        /// <summary>
        /// Raw condition text, which may contain %name% variable tokens; Run stops with a message
        /// while it is empty.
        /// </summary>
        private string strCondition = string.Empty;
        /// <summary>
        /// Tick counter that starts at 20 and rises by 10 per tick; on reaching 90, seven ticks
        /// later, the pending link is completed and the counter goes back to 20.
        /// </summary>
        private int intCursorPoint = 20;
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// Inserts a new step interactively: it takes the next free step number, links after the
        /// current selection, and then becomes the only selected step.
        /// </summary>
        public usrStepCondition2(Main Parent) : base(Parent)
        {
            myParent = Parent;

            // Must run before PnlMain is assigned, because panel1 is created inside
            // InitializeComponent.
            InitializeComponent();
            PnlMain = panel1;
            // The step number comes from the routine's dictStepCount, not from these arguments.
            createNewState("", 0);
            // Runs before the selection is replaced below, because SetConnection reads objSelected
            // to find the step this one follows.
            SetConnection();
            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            Selected();
            this.CanResize = false;

            InvalidateTopText();
        }

        /// <summary>
        /// Creates a step whose number and position are already known; it registers as
        /// "STEP"+StateNo and does not advance dictStepCount.
        /// </summary>
        public usrStepCondition2(Main Parent, int StateNo, Point ptLocation)
            : base(Parent)
        {
            myParent = Parent;

            InitializeComponent();
            PnlMain = panel1;
            // A second step with the same number in the same routine would collide on this key.
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);
            intState = StateNo;
            SetConnection();
            // Set after SetConnection, so the given point replaces any position SetConnection
            // calculated.
            this.Location = ptLocation;
            this.CanResize = false;

            InvalidateTopText();
        }

        #region Properties
        /// <summary>
        /// Plain accessor; setting it does not refresh the label, which only SetCaseCondition does.
        /// </summary>
        public string Condition
        {
            get
            {
                return strCondition;
            }
            set
            {
                strCondition = value;
            }
        }
        #endregion
        #region SetCaseCondition Methods

        /// <summary>
        /// Splits on '=' and shows the third piece, trimmed and stripped of quotes, as the label.
        /// For example, %mode% == "AUTO" splits into "%mode% ", "" and " \"AUTO\"", so the label
        /// reads Case "AUTO". With fewer than two '=' signs, str[2] throws and the label falls back
        /// to "CASE". The full text is stored as Condition in either case.
        /// </summary>
        public void SetCaseCondition(string ConditionStr)
        {
            string[] str = ConditionStr.Split(new char[] { '=' });
            try
            {
                // Only the pass with i == 2 does anything; indexing a third piece is what throws
                // on short input.
                for (int i = 0; i < 3; i++)
                {
                    if (i == 2)
                    {
                        str[i] = str[i].Trim();
                        string strValue = str[i].Replace("\"", "");
                        label1.Text = "Case \"" + strValue + "\"";
                    }
                }
            }
            catch (Exception)
            {
                label1.Text = "CASE";
            }
            this.Condition = ConditionStr;
        }

        #endregion

        #region Dispose Method

        /// <summary>
        /// Detaches the step from the graph. Each outgoing link is removed from its target's IN
        /// list and disposed. Each incoming link is then cleared at its source, and finally the
        /// step state is deleted.
        /// </summary>
        private void OnDispose()
        {
            if (LinkageOUT_TRUE != null)
            {
                ClearIN(LinkageOUT_TRUE.ControlTo, LinkageOUT_TRUE);
                LinkageOUT_TRUE.Dispose();
                LinkageOUT_TRUE = null;
            }

            if (LinkageOUT_FALSE != null)
            {
                ClearIN(LinkageOUT_FALSE.ControlTo, LinkageOUT_FALSE);
                LinkageOUT_FALSE.Dispose();
                LinkageOUT_FALSE = null;
            }

            foreach (usrLinkage objLI in arrLinkageIN)
            {
                // Sources whose type name contains "IfElse" and whose link is a TRUE or FALSE
                // branch lose only that branch; any other source, or an EITHER link, has its whole
                // output cleared.
                if ((objLI.ControlFrom.GetType().FullName.IndexOf("IfElse") != -1) && objLI.LinkageType != usrLinkage.enumLinkageType.EITHER)
                {
                    ClearOUT(objLI.ControlFrom, objLI.LinkageType);
                }
                else
                {
                    ClearOUT(objLI.ControlFrom);
                }

                objLI.Dispose();
            }

            // Cleared after the loop, because a collection cannot be changed while foreach is
            // enumerating it.
            arrLinkageIN.Clear();


            DeleteState();
        }
        #endregion
        #region Events
        private void pnlTop_MouseEnter(object sender, EventArgs e)
        {
            if (myParent.StateOperation.WaitLinkage)
            {
            }
            else
            {
            }
        }

        private void pnlTop_MouseLeave(object sender, EventArgs e)
        {
            if (myParent.StateOperation.WaitLinkage)
            {
            }
        }
        #endregion
        #region ClearLinkage Methods

        /// <summary>
        /// Attaches the shared pending linkage to this step as its TRUE output; the pending
        /// operation's LinkageType is set to "IN".
        /// </summary>
        private void stateOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.Linkage.ControlFrom = this;
            this.LinkageOUT_TRUE = myParent.StateOperation.Linkage;
            myParent.StateOperation.LinkageType = "IN";
        }

        /// <summary>
        /// Same as the TRUE variant, but stores the pending linkage as the FALSE output.
        /// </summary>
        private void stateOUTFALSEToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.Linkage.ControlFrom = this;
            this.LinkageOUT_FALSE = myParent.StateOperation.Linkage;
            myParent.StateOperation.LinkageType = "IN";
        }

        /// <summary>
        /// Clears the whole output of obj through StateOperation.
        /// </summary>
        private void ClearOUT(object obj)
        {
            myParent.StateOperation.ClearOutLinkage(obj);
        }

        /// <summary>
        /// Clears only the output branch of obj that matches Type.
        /// </summary>
        private void ClearOUT(object obj, usrLinkage.enumLinkageType Type)
        {
            myParent.StateOperation.ClearOutLinkage(obj, Type);
        }

        /// <summary>
        /// Removes objOUT from the incoming links of obj.
        /// </summary>
        private void ClearIN(object obj, object objOUT)
        {
            myParent.StateOperation.ClearINLinkage(obj, objOUT);
        }

        #endregion
        #region Linkage Events

        /// <summary>
        /// Starts a new TRUE link from this step. The same usrLinkage object is stored both as
        /// StateOperation.Linkage and as LinkageOUT_TRUE, so completing the pending link updates
        /// this step's output as well.
        /// </summary>
        private void StateOUT_TRUE_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.WaitLinkage = true;
            myParent.StateOperation.LinkageType = "IN";
            myParent.StateOperation.Linkage = new usrLinkage(myParent);
            myParent.StateOperation.Linkage.ControlFrom = this;
            myParent.StateOperation.Linkage.LinkageType = usrLinkage.enumLinkageType.TRUE;
            this.LinkageOUT_TRUE = myParent.StateOperation.Linkage;
        }

        /// <summary>
        /// Same as StateOUT_TRUE_Click, but tags and stores the new linkage as the FALSE branch.
        /// </summary>
        private void StateOUT_FALSE_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.WaitLinkage = true;
            myParent.StateOperation.LinkageType = "IN";
            myParent.StateOperation.Linkage = new usrLinkage(myParent);
            myParent.StateOperation.Linkage.ControlFrom = this;
            myParent.StateOperation.Linkage.LinkageType = usrLinkage.enumLinkageType.FALSE;
            this.LinkageOUT_FALSE = myParent.StateOperation.Linkage;
        }
        #endregion
        #region StateOperation Events

        /// <summary>
        /// Uses the routine's current step count as this step's number, then increments it. For
        /// example, a count of 3 gives key "STEP3" and intState 3, and leaves the count at 4. The
        /// Add runs before the increment, so a failed Add leaves the count unchanged.
        /// </summary>
        private void createNewState(string stateName, int CurrentStateNumber)
        {
            this.myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + this.myParent.StateOperation.dictStepCount[myParent.CurrentStepsName].ToString(), this);
            intState = this.myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];

            this.myParent.StateOperation.dictStepCount[myParent.CurrentStepsName]++;
        }

        /// <summary>
        /// Passes straight to the base class's state removal.
        /// </summary>
        private void DeleteState()
        {
            base.DeleteState();
        }

        /// <summary>
        /// Places this step and links it after the selected step. With no selection, or with a
        /// usrStepStop selected, it becomes StateOperation.IN at (30,30) and gets no predecessor. A
        /// selected step with no output gets this step below it. A selected step that already has
        /// an output gets this step to its right, filling a free branch of a condition step or
        /// replacing the single output of any other step.
        /// </summary>
        private void SetConnection()
        {
            if (myParent.StateOperation.objSelected == null)
            {
                myParent.StateOperation.IN = this;
                this.Location = new System.Drawing.Point(30, 30);
            }
            else if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepStop))
            {//Stop
                myParent.StateOperation.IN = this;
                this.Location = new System.Drawing.Point(30, 30);
            }
            else if (myParent.StateOperation.GetSelectedOut() == null)
            {
                UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                // Directly below, with a 20 px gap. For example, a selected step at (100,200) with
                // height 74 puts this step at (100,294).
                this.Location = new System.Drawing.Point(objSelectedControl.Location.X, objSelectedControl.Location.Y + objSelectedControl.Height + 20);
                // A usrStepCondition predecessor asks through ConditionalDialog which branch to
                // use: OK links TRUE and anything else links FALSE.
                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    ConditionalDialog dlgCondition = new ConditionalDialog();

                    if (dlgCondition.ShowDialog() == DialogResult.OK)
                    {
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                    else
                    {
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                }
                else if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition2))
                {
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                }
                else
                {
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
                }
            }
            else
            {
                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    // When both branches are taken, only a message is shown; this step keeps its
                    // current location and gets no predecessor.
                    if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE != null && ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE != null)
                    {
                        MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step.");
                    }
                    else if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null && ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE == null)
                    {
                        UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                        // To the right, 20 px past the selected step and halfway down it. For
                        // example, a step at (100,200) of size 71x74 gives (191,237).
                        this.Location = new System.Drawing.Point(objSelectedControl.Location.X + objSelectedControl.Width + 20, objSelectedControl.Location.Y + (objSelectedControl.Height / 2));

                        ConditionalDialog dlgCondition = new ConditionalDialog();

                        if (dlgCondition.ShowDialog() == DialogResult.OK)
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
                        UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(objSelectedControl.Location.X + objSelectedControl.Width + 20, objSelectedControl.Location.Y + (objSelectedControl.Height / 2));
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    else
                    {
                        UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(objSelectedControl.Location.X + objSelectedControl.Width + 20, objSelectedControl.Location.Y + (objSelectedControl.Height / 2));
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                }
                else if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition2))
                {
                    if (((usrStepCondition2)myParent.StateOperation.objSelected).LinkageOUT_FALSE != null && ((usrStepCondition2)myParent.StateOperation.objSelected).LinkageOUT_TRUE != null)
                    {
                        MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step.");
                    }
                    else if (((usrStepCondition2)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null && ((usrStepCondition2)myParent.StateOperation.objSelected).LinkageOUT_TRUE == null)
                    {
                        UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(objSelectedControl.Location.X + objSelectedControl.Width + 20, objSelectedControl.Location.Y + (objSelectedControl.Height / 2));
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    else if (((usrStepCondition2)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null)
                    {
                        UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(objSelectedControl.Location.X + objSelectedControl.Width + 20, objSelectedControl.Location.Y + (objSelectedControl.Height / 2));
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    else
                    {
                        UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new System.Drawing.Point(objSelectedControl.Location.X + objSelectedControl.Width + 20, objSelectedControl.Location.Y + (objSelectedControl.Height / 2));
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                }
                else
                {
                    // Other step types have one output. It is set to null and then pointed at this
                    // step, so this step takes the place of the previous successor on that output.
                    object objTMP = myParent.StateOperation.GetSelectedOut();
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, null);

                    UserControl objSelectedControl = (UserControl)myParent.StateOperation.objSelected;
                    this.Location = new System.Drawing.Point(objSelectedControl.Location.X + objSelectedControl.Width + 20, objSelectedControl.Location.Y + (objSelectedControl.Height / 2));
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The breakpoint yellow takes priority over the normal white background.
        /// </summary>
        public override void DeSelect()
        {
            if (Breakpoint)
            {
                panel1.BackColor = Color.Yellow;
            }
            else
            {
                panel1.BackColor = Color.White;
            }
        }

        /// <summary>
        /// The breakpoint yellow also takes priority over the light gray selection color; the base
        /// class then records the selection.
        /// </summary>
        public override void Selected()
        {
            if (Breakpoint)
            {
                panel1.BackColor = Color.Yellow;
            }
            else
            {
                panel1.BackColor = Color.LightGray;
            }
            base.Selected();
        }
        public override void HighlightBreakpoint()
        {
            panel1.BackColor = Color.Yellow;
            base.HighlightBreakpoint();
        }
        #endregion

        /// <summary>
        /// Dim gray marks this step as the start of a line being drawn.
        /// </summary>
        public void SelectedDrawLine()
        {
            panel1.BackColor = Color.DimGray;
        }

        #region Methods 2
        /// <summary>
        /// Passes a ToolStripTextBox holding the current condition to the input dialog and reads
        /// its Text back after the dialog closes. An empty result leaves the condition and the
        /// label unchanged.
        /// </summary>
        private void conditionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripTextBox objTemp = new ToolStripTextBox();
            objTemp.Text = Condition;
            frmInputSimple frmInput = new frmInputSimple(myParent, objTemp, frmInputSimple.enumType.Condition);

            frmInput.ShowDialog();
            if (objTemp.Text != string.Empty)
            {
                Condition = objTemp.Text;
                SetCaseCondition(objTemp.Text);
            }
        }

        /// <summary>
        /// Deletion is allowed only while mSubroutineAction is NEW or NONE; otherwise the menu item
        /// does nothing.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (myParent.mSubroutineAction == SubroutineAction.NEW || myParent.mSubroutineAction == SubroutineAction.NONE || myParent.mSubroutineAction == SubroutineAction.NONE)
            {
                DeleteState();
                base.Dispose();
            }
        }
        /// <summary>
        /// Public form of the delete action for callers outside this control, with the same
        /// mSubroutineAction rule.
        /// </summary>
        public void DeleteCalledFromSwitch()
        {
            if (myParent.mSubroutineAction == SubroutineAction.NEW || myParent.mSubroutineAction == SubroutineAction.NONE || myParent.mSubroutineAction == SubroutineAction.NONE)
            {
                DeleteState();
                base.Dispose();
            }
        }
        #endregion
        #region MouseEvents
        /// <summary>
        /// Ignored while draw-line mode is on. Otherwise, a left-button move starts a window drag
        /// and a later move with no button pressed checks where the control was dropped.
        /// </summary>
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (myParent.StateOperation.DrawLine)
            {
                // Do Nothing
            }
            else
            {
                #region MouseLeftButton Down
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    BeingHeldDown = true;
                    this.BringToFront();
                    myParent.StateOperation.ControlMove = true;
                    myParent.StateOperation.CurrentMove = this;
                    myParent.StateOperation.IN = this;
                    // tmrWait_Tick reads this wait type to decide how to finish a link.
                    enumWaitType = CStepControl.WaitType.Linkage;
                    HideIndices();
                    Point pt = this.Location;
                    // Releasing capture and sending WM_NCLBUTTONDOWN with HT_CAPTION makes Windows
                    // run its own move loop, as if the title bar were dragged. SendMessage returns
                    // only when the button is released, so the lines after it run once the drag is
                    // over.
                    ReleaseCapture();
                    SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
                    Point pt2 = this.Location;
                    ShowIndices();
                    // Clears the shared move state so that other steps no longer see this one as
                    // moving or as a link end.
                    myParent.StateOperation.ControlMove = false;
                    myParent.StateOperation.CurrentMove = null;
                    myParent.StateOperation.OUT = null;
                    myParent.StateOperation.IN = null;
                    myParent.StatePanel.AutoScroll = true;
                    myParent.StatePanel.Focus();
                    // Mirrors the process panel's scroll bars into StatePanel; a hidden scroll bar
                    // resets that axis to maximum 100 and position 0.
                    int iTMPX = myParent.pnlProcess.HorizontalScroll.Value;
                    int iTMPY = myParent.pnlProcess.VerticalScroll.Value;
                    if (!myParent.pnlProcess.HorizontalScroll.Visible)
                    {
                        myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
                        myParent.StatePanel.AutoScrollHPos = 0;
                        iTMPX = 0;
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
                        iTMPY = 0;
                    }
                    else
                    {
                        myParent.StatePanel.AutoScrollVerticalMaximum = myParent.pnlProcess.VerticalScroll.Maximum;
                        myParent.StatePanel.AutoScrollVPos = myParent.pnlProcess.VerticalScroll.Value;
                    }

                    // Keeps the control from being left above or left of the scrolled origin. For
                    // example, with a horizontal scroll of 50 and X at -80, -30 is negative, so X
                    // becomes 50.
                    if (this.Location.X + iTMPX < 0)
                        this.Location = new Point(iTMPX, this.Location.Y);

                    if (this.Location.Y + iTMPY < 0)
                        this.Location = new Point(this.Location.X, iTMPY);

                    InvalidateLinkage();
                    myParent.StateOperation.SetDeselect();
                    myParent.StateOperation.objSelected = this;
                    Selected();
                }
                #endregion
                #region Mouse Left Released
                // On the first buttonless move after a drag, checks whether the control overlaps
                // another step.
                if (e.Button == 0 && BeingHeldDown)
                {
                    BeingHeldDown = false;

                    foreach (Control ctrl in myParent.pnlProcess.Controls)
                    {
                        if (ctrl is CStepControl && !(ctrl.Equals(this))) //Force the object to connects to another object since it has higher priority compare to IN and OUT linking
                        {
                            CStepControl objCStepControl = ctrl as CStepControl;
                            if (objCStepControl != null)
                            {
                                if (this.Bounds.IntersectsWith(objCStepControl.Bounds))
                                {
                                    // Links after the first overlapping step that has no output,
                                    // by selecting that step and running SetConnection; the break
                                    // stops at the first match.
                                    if (objCStepControl.ObjectOUT == null) //Only connect if the other object has no out
                                    {
                                        myParent.StateOperation.SetDeselect();
                                        myParent.StateOperation.objSelected = objCStepControl;
                                        objCStepControl.Selected();
                                        SetConnection();
                                        InvalidateLinkage();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// In draw-line mode, the first click makes this step the line start and the next click on
        /// another step makes it the line end. Outside draw-line mode, a click only selects the
        /// step.
        /// </summary>
        private void panel1_Click(object sender, EventArgs e)
        {
            if (myParent.StateOperation.DrawLine)
            {
                if (myParent.StateOperation.objDrawLineStart == null)
                {
                    // A condition step whose two targets are both set cannot start a new line, so
                    // the click is ignored.
                    if (ObjectOUT_TRUE != null && ObjectOUT_FALSE != null) return;
                }
                myParent.StateOperation.SetDeselect();
                myParent.StateOperation.objSelected = null;

                if (myParent.StateOperation.objDrawLineStart == null)
                {
                    // With both branches free, the dialog chooses the branch; with one branch
                    // free, that branch is used without asking.
                    if (ObjectOUT_TRUE == null && ObjectOUT_FALSE == null)
                    {
                        ConditionalDialog dlgCondition = new ConditionalDialog();

                        if (dlgCondition.ShowDialog() == DialogResult.OK)
                        {
                            myParent.StateOperation.enumDrawLineType = usrLinkage.enumLinkageType.TRUE;
                        }
                        else
                        {
                            myParent.StateOperation.enumDrawLineType = usrLinkage.enumLinkageType.FALSE;
                        }
                        myParent.StateOperation.objDrawLineStart = this;
                        SelectedDrawLine();
                    }
                    else if (ObjectOUT_TRUE == null)
                    {
                        myParent.StateOperation.objDrawLineStart = this;
                        SelectedDrawLine();
                        myParent.StateOperation.enumDrawLineType = usrLinkage.enumLinkageType.TRUE;
                    }
                    else
                    {
                        myParent.StateOperation.objDrawLineStart = this;
                        SelectedDrawLine();
                        myParent.StateOperation.enumDrawLineType = usrLinkage.enumLinkageType.FALSE;
                    }
                }
                else if (myParent.StateOperation.objDrawLineEnd == null)
                {
                    // Clicking the start step again does nothing. Another step completes the link
                    // with the stored branch type and leaves draw-line mode.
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
                Selected();
            }
        }

        /// <summary>
        /// Cancels in Linkage mode when there is no pending OUT source. Otherwise, once the counter
        /// reaches 90, it links from StateOperation.OUT to this step; the RightClick case only
        /// stops the timer.
        /// </summary>
        private void tmrWait_Tick(object sender, EventArgs e)
        {
            if (myParent.StateOperation.OUT == null && enumWaitType == CStepControl.WaitType.Linkage)
            {
                tmrWait.Enabled = false;
                intCursorPoint = 20;
                return;
            }

            intCursorPoint += 10;
            // Starting at 20 and stepping by 10 hits 90 exactly, so an equality check is enough.
            if (intCursorPoint == 90)
            {
                switch (enumWaitType)
                {
                    #region Right Click
                    case WaitType.RightClick:

                        break;
                    #endregion

                    #region Linkage-IN
                    case WaitType.Linkage:
                        if (myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition))
                        {
                            usrStepCondition objUsrStepConditionTMP = (usrStepCondition)myParent.StateOperation.OUT;
                            // With both branches full, no link is made; the timer is still stopped
                            // below.
                            if (objUsrStepConditionTMP.LinkageOUT_FALSE != null && objUsrStepConditionTMP.LinkageOUT_TRUE != null)
                            { }
                            else if (objUsrStepConditionTMP.LinkageOUT_FALSE == null && objUsrStepConditionTMP.LinkageOUT_TRUE == null)
                            {
                                ConditionalDialog dlgCondition = new ConditionalDialog();

                                if (dlgCondition.ShowDialog() == DialogResult.OK)
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                }
                                else
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                }
                            }
                            else if (objUsrStepConditionTMP.LinkageOUT_FALSE == null)
                            {
                                myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                            }
                            else
                            {
                                myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                            }
                        }
                        else if (myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition2))
                        {
                            // Same branch choice as for usrStepCondition. Here a usrStepCondition2
                            // source with both branches free also asks through the dialog, unlike
                            // in SetConnection.
                            usrStepCondition2 objUsrStepConditionTMP = (usrStepCondition2)myParent.StateOperation.OUT;
                            if (objUsrStepConditionTMP.LinkageOUT_FALSE != null && objUsrStepConditionTMP.LinkageOUT_TRUE != null)
                            { }
                            else if (objUsrStepConditionTMP.LinkageOUT_FALSE == null && objUsrStepConditionTMP.LinkageOUT_TRUE == null)
                            {
                                ConditionalDialog dlgCondition = new ConditionalDialog();

                                if (dlgCondition.ShowDialog() == DialogResult.OK)
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                }
                                else
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                }
                            }
                            else if (objUsrStepConditionTMP.LinkageOUT_FALSE == null)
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
                    #endregion
                }
                tmrWait.Enabled = false;
                intCursorPoint = 20;
            }
        }

        private void panel1_MouseEnter(object sender, EventArgs e)
        {
            // Shows the raw condition with its %name% tokens still in place, wrapped as if (...).
            toolTip1.SetToolTip(panel1, "if (" + Condition + ")");
        }

        #region StatePlay Region
        /// <summary>
        /// Evaluates the condition and passes control to the TRUE or FALSE target. In single-step
        /// mode, the target becomes NextToExecute and is highlighted; otherwise RunNext runs it at
        /// once. With no target on the chosen branch, a message is shown and no step follows.
        /// </summary>
        public override void Run()
        {
            try
            {
                if (Condition == string.Empty)
                {
                    MessageBox.Show("There's no condition string available. Exit Run State.");
                    panel1.BackColor = Color.White;
                    return;
                }
                ExpressionEval.GetInstance().Expression = CreateIfElse(Condition);

                // The cast needs a bool result; any other result throws, and the catch below shows
                // the exception message.
                if ((bool)ExpressionEval.GetInstance().Evaluate())
                {
                    if (ObjectOUT_TRUE != null)
                    {
                        object obj = ObjectOUT_TRUE;
                        if (myParent.StateOperation.SingleStep)
                        {
                            myParent.StateOperation.NextToExecute = obj;
                            myParent.StateOperation.Set_StepIn_Color(obj);
                        }
                        else
                        {
                            myParent.StateOperation.RunNext(obj);
                        }
                        DeSelect();
                    }
                    else
                    {
                        MessageBox.Show("InComplete Link, Exit RunTime.");
                    }
                }
                else
                {
                    if (ObjectOUT_FALSE != null)
                    {
                        object obj = ObjectOUT_FALSE;
                        if (myParent.StateOperation.SingleStep)
                        {
                            myParent.StateOperation.NextToExecute = obj;
                            myParent.StateOperation.Set_StepIn_Color(obj);
                        }
                        else
                        {
                            myParent.StateOperation.RunNext(obj);
                        }
                        DeSelect();
                    }
                    else
                    {
                        MessageBox.Show("InComplete Link, Exit RunTime.");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Collects each %name% pair from left to right and replaces each one with that variable's
        /// value in the current routine. Line breaks are removed at the end. A final unpaired % is
        /// left as it is.
        /// </summary>
        private string CreateIfElse(string _str)
        {
            string strResult = _str;

            int iStart = 0;
            ArrayList arrStr = new ArrayList();
            // For example, in "%a% == %b%" the first pair runs from index 0 to 2, giving "%a%"
            // with the scan resuming at 3; the second runs from 7 to 9, giving "%b%".
            while (strResult.IndexOf("%", iStart) != -1)
            {
                int iStartTag = strResult.IndexOf("%", iStart);
                int iEndTag = -1;
                iEndTag = strResult.IndexOf("%", iStartTag + 1);

                if (iEndTag != -1)
                {
                    arrStr.Add(strResult.Substring(iStartTag, iEndTag - iStartTag + 1));
                    iStart = iEndTag + 1;
                }
                else
                {
                    break;
                }
            }

            foreach (string s in arrStr)
            {
                // The key is the token with its % signs removed; looking up an unknown name
                // throws, and Run reports that error as a message.
                string strTMPValue = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][s.Replace("%", "")].VarValue;
                // A value that does not parse as a double is kept as its raw text, because the
                // catch below is empty.
                try
                {
                    // Round-trips numbers through double so that forms such as "007" or "1.50"
                    // reach the evaluator as "7" and "1.5". The parse uses the invariant culture.
                    strTMPValue = double.Parse(strTMPValue, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
                // Replace changes every occurrence, so a token used twice is fully substituted on
                // its first pass.
                strResult = strResult.Replace(s, strTMPValue);
            }
            return strResult.Replace("\n", "");
        }
        #endregion

        /// <summary>
        /// Makes the label dim gray on the bright scheme and white otherwise, after the base class
        /// redraws the top text.
        /// </summary>
        public override void InvalidateTopText()
        {
            base.InvalidateTopText();
            if (myParent.bBrightScheme)
            {
                label1.ForeColor = Color.DimGray;
            }
            else
            {
                label1.ForeColor = Color.White;
            }
        }

        /// <summary>
        /// Evaluates the condition with current variable values and shows True or False without
        /// following any link. Exceptions are caught and no message is shown.
        /// </summary>
        private void executeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ExpressionEval.GetInstance().Expression = CreateIfElse(Condition);

                if ((bool)ExpressionEval.GetInstance().Evaluate())
                {
                    MessageBox.Show("True");
                }
                else
                {
                    MessageBox.Show("False");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Only sets the flag; the yellow appears the next time Selected, DeSelect or
        /// HighlightBreakpoint runs.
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
        /// Disposes the timer, tooltip and menu that belong to components, then lets the base class
        /// finish.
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
        /// Builds the context menu (Condition, Execute, a Debug submenu with the two breakpoint
        /// items, and Delete) and the layout: the 6 pt label sits at the top and the panel,
        /// anchored on all sides, starts 16 px below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.conditionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.executeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.setBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrWait = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.conditionToolStripMenuItem,
            this.toolStripSeparator1,
            this.executeToolStripMenuItem,
            this.toolStripSeparator2,
            this.toolStripMenuItem1,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(128, 104);
            // 
            // conditionToolStripMenuItem
            // 
            this.conditionToolStripMenuItem.Name = "conditionToolStripMenuItem";
            this.conditionToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.conditionToolStripMenuItem.Text = "Condition";
            this.conditionToolStripMenuItem.Click += new System.EventHandler(this.conditionToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(124, 6);
            // 
            // executeToolStripMenuItem
            // 
            this.executeToolStripMenuItem.Name = "executeToolStripMenuItem";
            this.executeToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.executeToolStripMenuItem.Text = "Execute";
            this.executeToolStripMenuItem.Click += new System.EventHandler(this.executeToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(124, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setBreakpointToolStripMenuItem,
            this.clearBreakpointToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(127, 22);
            this.toolStripMenuItem1.Text = "Debug";
            // 
            // setBreakpointToolStripMenuItem
            // 
            this.setBreakpointToolStripMenuItem.Name = "setBreakpointToolStripMenuItem";
            this.setBreakpointToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.setBreakpointToolStripMenuItem.Text = "Set Breakpoint";
            this.setBreakpointToolStripMenuItem.Click += new System.EventHandler(this.setBreakpointToolStripMenuItem_Click);
            // 
            // clearBreakpointToolStripMenuItem
            // 
            this.clearBreakpointToolStripMenuItem.Name = "clearBreakpointToolStripMenuItem";
            this.clearBreakpointToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.clearBreakpointToolStripMenuItem.Text = "Clear Breakpoint";
            this.clearBreakpointToolStripMenuItem.Click += new System.EventHandler(this.clearBreakpointToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // tmrWait
            // 
            this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(3, 1);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(22, 10);
            this.label1.TabIndex = 1;
            this.label1.Text = "Case";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackgroundImage = global::AppFrameWork.Properties.Resources.PartialChecked;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            this.panel1.Location = new System.Drawing.Point(0, 16);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(70, 56);
            this.panel1.TabIndex = 0;
            this.panel1.Click += new System.EventHandler(this.panel1_Click);
            this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // usrStepCondition2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "usrStepCondition2";
            this.Size = new System.Drawing.Size(71, 74);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
