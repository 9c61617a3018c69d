/*
 * Implements a conditional step in the script diagram: the control holds a condition text and up
 * to two outgoing linkages, TRUE and FALSE, to other steps. A new step is registered under a
 * "STEP" key in the routine for myParent.CurrentStepsName, then SetConnection places it and links
 * it from the selected step; when that source is itself a condition, ConditionalDialog asks which
 * branch to use. The mouse handlers drag the control, link it when it is dropped on another step,
 * and build lines in draw-line mode. All of these share state on myParent.StateOperation, such as
 * objSelected, IN, OUT, objDrawLineStart and Linkage. Run replaces %name% variables in the
 * condition, evaluates it with ExpressionEval, and hands control to the TRUE or FALSE target,
 * either at once or as the next single step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RunScript
{
    public partial class usrStepCondition : CStepControl
    {
        /// <summary>
        /// Set when a left-button drag has run; the next mouse move with no button pressed clears
        /// it and checks whether the control was dropped onto another step.
        /// </summary>
        bool BeingHeldDown = false;
        bool isSelected = false;
        /// <summary>
        /// Backing store for Condition. An empty value makes Run stop with a message instead of
        /// evaluating.
        /// </summary>
        string strCondition = string.Empty;
        /// <summary>
        /// Countdown for tmrWait: it starts at 20, rises by 10 on each tick and triggers the
        /// pending action when it reaches exactly 90, which is seven ticks; it is then reset to 20.
        /// </summary>
        int intCursorPoint = 20;

        #region Create
        /// <summary>
        /// Creates a brand-new step: it takes the next free step number, attaches itself after the
        /// current selection and becomes the selection.
        /// </summary>
        public usrStepCondition(Main Parent)
            : base(Parent)
        {
            myParent = Parent;

            InitializeComponent();

            // This must follow InitializeComponent, because panel1 exists only after that call.
            PnlMain = this.panel1;

            // Registers the step and increments the step counter, so intState is set before
            // SetConnection runs.
            createNewState("", 0);

            // SetConnection reads objSelected, so it must run while the previous step is still
            // selected and before this control replaces it below.
            SetConnection();

            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            Selected();

            // The size is fixed at the designer's 50 by 65.
            this.CanResize = false;
            InvalidateTopText();
        }

        /// <summary>
        /// Recreates a step with a known number at a known position. The step counter is left
        /// unchanged, unlike in the other constructor.
        /// </summary>
        public usrStepCondition(Main Parent, int StateNo, Point ptLocation)
            : base(Parent)
        {
            myParent = Parent;

            InitializeComponent();

            PnlMain = this.panel1;

            // Uses the same "STEP" + number key format as createNewState, for example StateNo 4
            // gives "STEP4".
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);
            intState = StateNo;
            SetConnection();
            // This assignment comes after SetConnection, so the given point replaces whatever
            // position SetConnection chose.
            this.Location = ptLocation;

            this.CanResize = false;
            InvalidateTopText();
        }
        #endregion

        #region Condition String
        public string Condition
        {
            get { return strCondition; }
            set { strCondition = value; }
        }

        #endregion

        #region Handle WndProc Event
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The message is passed to the base class first; nothing else is done with it here.
            base.WndProc(ref m);

            if (myParent.StateOperation.ControlMove)
            {
            }
            else
            {
            }
        }
        #endregion

        #region Pipe Mouse Event

        /// <summary>
        /// Handles both halves of a drag. With the left button down it moves the control through
        /// the window manager and then tidies up. On the next move with no button down after such a
        /// drag, it tries to link the control to a step it overlaps.
        /// </summary>
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            // While a line is being drawn, mouse moves neither drag nor link.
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

                    // Indices are hidden while the control moves and shown again once the move
                    // ends.
                    HideIndices();

                    System.Drawing.Point oldPoint = this.Location;

                    CStepControl.ReleaseCapture();
                    // Sending WM_NCLBUTTONDOWN with HT_CAPTION after releasing capture lets
                    // Windows drag the control as if by a title bar. SendMessage does not return
                    // until that move ends, so curPoint holds the position after the drop.
                    CStepControl.SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);

                    System.Drawing.Point curPoint = this.Location;

                    ShowIndices();

                    // The shared move state is cleared once the drag is over, so other controls
                    // stop treating this one as moving.
                    myParent.StateOperation.ControlMove = false;
                    myParent.StateOperation.CurrentMove = null;

                    myParent.StateOperation.OUT = null;

                    myParent.StateOperation.IN = null;

                    // Refresh Statepanel
                    myParent.StatePanel.AutoScroll = true;

                    myParent.StatePanel.Focus();

                    int iHScroll = myParent.pnlProcess.HorizontalScroll.Value;
                    int iVScroll = myParent.pnlProcess.VerticalScroll.Value;

                    // A hidden scroll bar counts as offset 0 with a maximum of 100. A visible one
                    // copies its maximum and value into StatePanel, so both panels agree on the
                    // scroll state.
                    if (myParent.pnlProcess.HorizontalScroll.Visible == false)
                    {
                        myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
                        myParent.StatePanel.AutoScrollHPos = 0;

                        iHScroll = 0;
                    }
                    else
                    {
                        myParent.StatePanel.AutoScrollHorizontalMaximum = myParent.pnlProcess.HorizontalScroll.Maximum;
                        myParent.StatePanel.AutoScrollHPos = myParent.pnlProcess.HorizontalScroll.Value;
                    }

                    if (myParent.pnlProcess.VerticalScroll.Visible == false)
                    {
                        myParent.StatePanel.AutoScrollVerticalMaximum = 100;
                        myParent.StatePanel.AutoScrollVPos = 0;

                        iVScroll = 0;
                    }
                    else
                    {
                        myParent.StatePanel.AutoScrollVerticalMaximum = myParent.pnlProcess.VerticalScroll.Maximum;
                        myParent.StatePanel.AutoScrollVPos = myParent.pnlProcess.VerticalScroll.Value;
                    }

                    // Keeps the control from ending above or left of the visible area. For
                    // example, with no horizontal scroll and a drop at X = -15, X becomes 0.
                    if (this.Location.X + iHScroll < 0) this.Location = new Point(iHScroll, this.Location.Y);
                    if (this.Location.Y + iVScroll < 0) this.Location = new Point(this.Location.X, iVScroll);

                    InvalidateLinkage();


                    // The dragged control becomes the only selection once the drag ends.
                    myParent.StateOperation.SetDeselect();

                    myParent.StateOperation.objSelected = this;

                    Selected();
                }

                // Button 0 means no button is pressed, so this runs on the first plain move after
                // a drag.
                if (e.Button == 0 && BeingHeldDown)
                {
                    BeingHeldDown = false;

                    // Only the first overlapping step whose ObjectOUT is still null is used. It is
                    // selected so that SetConnection links from it to this control.
                    foreach (Control control in myParent.pnlProcess.Controls)
                    {
                        if (control is CStepControl && !control.Equals(this))
                        {
                            CStepControl Target = control as CStepControl;

                            if (Target != null)
                            {
                                if (this.Bounds.IntersectsWith(Target.Bounds))
                                {
                                    if (Target.ObjectOUT == null)
                                    {
                                        myParent.StateOperation.SetDeselect();

                                        myParent.StateOperation.objSelected = Target;
                                        Target.Selected();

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

        #endregion Pipe Mouse Event

        #region OnDispose
        /// <summary>
        /// Detaches the step from the diagram: it removes both outgoing linkages from their
        /// targets, clears the outgoing side of every incoming linkage, disposes all those linkages
        /// and finally deletes the state.
        /// </summary>
        private void OnDispose()
        {
            if (LinkageOUT_TRUE != null)
            {
                // The target's IN entry is cleared before the linkage is disposed, so the target
                // does not keep a reference to a disposed linkage.
                this.ClearIN(LinkageOUT_TRUE.ControlTo, LinkageOUT_TRUE);
                LinkageOUT_TRUE.Dispose();
                LinkageOUT_TRUE = null;
            }

            if (LinkageOUT_FALSE != null)
            {
                this.ClearIN(LinkageOUT_FALSE.ControlTo, LinkageOUT_FALSE);
                LinkageOUT_FALSE.Dispose();
                LinkageOUT_FALSE = null;
            }

            foreach (usrLinkage _Linkage in arrLinkageIN)
            {
                // For a source whose type name contains "IfElse", only the branch this linkage
                // uses is cleared. A linkage of type EITHER clears the source's whole output.
                if (_Linkage.ControlFrom.GetType().FullName.IndexOf("IfElse") != -1)
                {
                    if (_Linkage.LinkageType != usrLinkage.enumLinkageType.EITHER)
                        ClearOUT(_Linkage.ControlFrom, _Linkage.LinkageType);
                    else
                        ClearOUT(_Linkage.ControlFrom);
                }
                else
                {
                    ClearOUT(_Linkage.ControlFrom);
                }
                _Linkage.Dispose();

            }
            // The list is emptied after the loop, because changing it inside foreach would throw.
            arrLinkageIN.Clear();

            DeleteState();
        }
        #endregion

        #region StateOUT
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

        /// <summary>
        /// Adopts the pending shared linkage as this step's TRUE output and sets LinkageType to
        /// "IN", so the next step chosen completes the IN end.
        /// </summary>
        private void stateOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.Linkage.ControlFrom = this;
            LinkageOUT_TRUE = myParent.StateOperation.Linkage;
            myParent.StateOperation.LinkageType = "IN";
        }

        /// <summary>
        /// Same as the TRUE variant, but stores the linkage as the FALSE output.
        /// </summary>
        private void stateOUTFALSEToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.Linkage.ControlFrom = this;
            LinkageOUT_FALSE = myParent.StateOperation.Linkage;
            myParent.StateOperation.LinkageType = "IN";
        }

        /// <summary>
        /// ClearOUT and ClearIN only forward to StateOperation, which keeps the linkage
        /// bookkeeping.
        /// </summary>
        private void ClearOUT(Object obj)
        {
            myParent.StateOperation.ClearOutLinkage(obj);
        }

        private void ClearOUT(Object obj, usrLinkage.enumLinkageType Type)
        {
            myParent.StateOperation.ClearOutLinkage(obj, Type);
        }

        private void ClearIN(Object obj, Object objOUT)
        {
            myParent.StateOperation.ClearINLinkage(obj, objOUT);
        }

        /// <summary>
        /// Starts a new TRUE linkage from this step. It is stored as LinkageOUT_TRUE at once,
        /// before the user picks the other end, while WaitLinkage marks the pending state.
        /// </summary>
        private void StateOUT_TRUE_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.WaitLinkage = true;
            myParent.StateOperation.LinkageType = "IN";

            myParent.StateOperation.Linkage = new usrLinkage(myParent);
            myParent.StateOperation.Linkage.ControlFrom = this;
            myParent.StateOperation.Linkage.LinkageType = usrLinkage.enumLinkageType.TRUE;

            LinkageOUT_TRUE = myParent.StateOperation.Linkage;
        }

        /// <summary>
        /// Same as StateOUT_TRUE_Click, but the new linkage is typed FALSE and stored as
        /// LinkageOUT_FALSE.
        /// </summary>
        private void StateOUT_FALSE_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.WaitLinkage = true;
            myParent.StateOperation.LinkageType = "IN";

            myParent.StateOperation.Linkage = new usrLinkage(myParent);
            myParent.StateOperation.Linkage.ControlFrom = this;
            myParent.StateOperation.Linkage.LinkageType = usrLinkage.enumLinkageType.FALSE;

            LinkageOUT_FALSE = myParent.StateOperation.Linkage;
        }

        #endregion

        #region Delete

        #endregion Delete

        #region Create New State
        /// <summary>
        /// The key and number come only from dictStepCount for the current steps name. For example,
        /// a count of 3 gives key "STEP3", intState 3 and a new count of 4.
        /// </summary>
        private void createNewState(string stateName, Int32 CurrentStateNumber)
        {
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" +
                myParent.StateOperation.dictStepCount[myParent.CurrentStepsName].ToString(), this);
            intState = myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];
            myParent.StateOperation.dictStepCount[myParent.CurrentStepsName]++;
        }
        #endregion

        #region Delete State
        /// <summary>
        /// Deletion is left entirely to the base class.
        /// </summary>
        void DeleteState()
        {
            base.DeleteState();
        }
        #endregion

        #region Set Connection
        /// <summary>
        /// Places this step and links it from the selected step. With no selection, or a stop step
        /// selected, the step becomes IN at (30, 30) and gets no incoming link.
        /// </summary>
        void SetConnection()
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
                System.Windows.Forms.UserControl tmp = (System.Windows.Forms.UserControl)myParent.StateOperation.objSelected;
                this.Location = new Point(tmp.Location.X, tmp.Location.Y + tmp.Height + 20);

                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    // Pressing OK links from the TRUE branch. Any other dialog result, including
                    // closing the dialog, links from FALSE.
                    ConditionalDialog ifLinkage = new ConditionalDialog();

                    if (ifLinkage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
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
                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {

                    // When both branches of a selected condition are already used, nothing is
                    // placed or linked and the method returns.
                    if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE != null && ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE != null)
                    {
                        MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step.");
                        return;
                    }
                    else if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null && ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE == null)
                    {
                        System.Windows.Forms.UserControl tmp = (System.Windows.Forms.UserControl)myParent.StateOperation.objSelected;
                        // The step goes to the right of the source and half its height down. For
                        // example, a source at (30, 30) that is 50 by 65 gives (100, 62), because
                        // 65 / 2 is 32 in integer division.
                        this.Location = new Point(tmp.Location.X + tmp.Width + 20, tmp.Location.Y + tmp.Height / 2);

                        ConditionalDialog ifLinkage = new ConditionalDialog();

                        if (ifLinkage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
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
                        System.Windows.Forms.UserControl tmp = (System.Windows.Forms.UserControl)myParent.StateOperation.objSelected;
                        this.Location = new Point(tmp.Location.X + tmp.Width + 20, tmp.Location.Y + tmp.Height / 2);

                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    else
                    {
                        System.Windows.Forms.UserControl tmp = (System.Windows.Forms.UserControl)myParent.StateOperation.objSelected;
                        this.Location = new Point(tmp.Location.X + tmp.Width + 20, tmp.Location.Y + tmp.Height / 2);

                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                }
                else
                {
                    // For a normal step that already has an output, that output is first cut by
                    // linking to null, and the step is then linked to this one.
                    object obj = myParent.StateOperation.GetSelectedOut();

                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, null);

                    System.Windows.Forms.UserControl tmp = (System.Windows.Forms.UserControl)myParent.StateOperation.objSelected;
                    this.Location = new Point(tmp.Location.X + tmp.Width + 20, tmp.Location.Y + tmp.Height / 2);

                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
                }
            }
        }
        #endregion

        #region DeSelect
        /// <summary>
        /// A breakpoint keeps the panel yellow even when the step is deselected; otherwise it turns
        /// white.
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
        #endregion

        #region Selected
        /// <summary>
        /// The panel is colored before the base handler runs; a breakpoint shows yellow instead of
        /// light gray.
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
        #endregion

        #region HighlightBreakpoint
        public override void HighlightBreakpoint()
        {
            panel1.BackColor = Color.Yellow;

            base.HighlightBreakpoint();
        }
        #endregion

        #region SelectedDrawLine
        /// <summary>
        /// Dim gray marks this step as the start of a line in draw-line mode.
        /// </summary>
        public void SelectedDrawLine()
        {
            panel1.BackColor = Color.DimGray;
        }
        #endregion
        #region MenuStrip Event
        /// <summary>
        /// Edits the condition in frmInputSimple, using a ToolStripTextBox to carry the text in and
        /// out. The dialog is modal, so the text is read only after it closes. An empty result
        /// keeps the old condition, so this menu cannot clear it.
        /// </summary>
        private void conditionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripTextBox txtCondition = new ToolStripTextBox();
            txtCondition.Text = Condition;

            frmInputSimple _InputFrm = new frmInputSimple(myParent, txtCondition, frmInputSimple.enumType.Condition);
            _InputFrm.ShowDialog();

            if (txtCondition.Text != string.Empty)
            {
                Condition = txtCondition.Text;
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Deletion is allowed only for the NEW, NONE and EDIT subroutine actions; any other
            // action makes the menu do nothing.
            if (myParent.mSubroutineAction == SubroutineAction.NEW ||
                myParent.mSubroutineAction == SubroutineAction.NONE ||
                myParent.mSubroutineAction == SubroutineAction.EDIT)
            {
                DeleteState();
                base.Dispose();
            }
        }
        #endregion

        #region Mouse Event
        /// <summary>
        /// In draw-line mode the first click picks the start step and branch, and a click on
        /// another step completes the link. Outside that mode a click simply selects this step.
        /// </summary>
        private void panel1_Click(object sender, EventArgs e)
        {
            if (myParent.StateOperation.DrawLine)
            {
                // A condition with both outputs used cannot start a line. Once a start exists,
                // control goes to the else branch, so such a condition can still be the end of a
                // line.
                if (myParent.StateOperation.objDrawLineStart == null && (this.ObjectOUT_TRUE != null && this.ObjectOUT_FALSE != null))
                {
                }
                else
                {
                    myParent.StateOperation.SetDeselect();

                    myParent.StateOperation.objSelected = null;

                    if (myParent.StateOperation.objDrawLineStart == null)
                    {
                        // With both branches free the user chooses through ConditionalDialog,
                        // where OK means TRUE. If only one branch is free, it is used without
                        // asking.
                        if (ObjectOUT_TRUE == null && ObjectOUT_FALSE == null)
                        {
                            ConditionalDialog ifLinkage = new ConditionalDialog();

                            if (ifLinkage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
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
                    else
                    {
                        if (myParent.StateOperation.objDrawLineEnd == null)
                        {
                            // Clicking the start step again does nothing and leaves the pending
                            // line in place.
                            if (myParent.StateOperation.objDrawLineStart == this)
                            {
                            }
                            else
                            {
                                myParent.ClearFollwer();

                                myParent.StateOperation.SetDeselectStart();
                                // The branch chosen on the first click is used here, and then
                                // draw-line mode ends.
                                myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objDrawLineStart, this, myParent.StateOperation.enumDrawLineType);

                                myParent.StateOperation.objDrawLineStart = null;
                                myParent.StateOperation.DrawLine = false;
                            }
                        }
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
        #endregion

        #region Timer
        /// <summary>
        /// Counts ticks toward a delayed action. If StateOperation.OUT becomes null while waiting
        /// for a linkage, the timer stops at once and the counter resets.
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

                // Must match exactly: the counter starts at 20 and steps by 10, so it reaches 90
                // on the seventh tick.
                if (intCursorPoint == 90)
                {
                    switch (enumWaitType)
                    {
                        // RightClick has no action; it only ends the wait.
                        case WaitType.RightClick:
                            {
                                break;
                            }
                        case WaitType.Linkage:
                            {
                                // Links from StateOperation.OUT to this step. If OUT is a
                                // condition, a free branch is chosen the same way as in
                                // SetConnection, and a condition with both branches full gets no
                                // link.
                                if (myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition))
                                {
                                    usrStepCondition _Out = (usrStepCondition)myParent.StateOperation.OUT;

                                    if (_Out.LinkageOUT_FALSE != null && _Out.LinkageOUT_TRUE != null)
                                    {
                                    }
                                    else if (_Out.LinkageOUT_FALSE == null && _Out.LinkageOUT_TRUE == null)
                                    {
                                        ConditionalDialog ifLinkage = new ConditionalDialog();

                                        if (ifLinkage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                        {
                                            myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                        }
                                        else
                                        {
                                            myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                        }
                                    }
                                    else if (_Out.LinkageOUT_FALSE == null)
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
                    }

                    // The timer stops and the counter resets after any action, so each wait
                    // triggers at most once.
                    tmrWait.Enabled = false;
                    intCursorPoint = 20;
                }
                else
                {
                }
            }
        }
        #endregion

        #region Run State
        private void panel1_MouseEnter(object sender, EventArgs e)
        {
            // Shows the condition as an if statement, for example "x > 5" appears as "if (x > 5)".
            toolTip1.SetToolTip(this.panel1, "if (" + Condition + ")");
        }
        #endregion

        #region Run
        /// <summary>
        /// Evaluates the condition and passes execution to the matching branch target. In
        /// single-step mode the target is only recorded and colored as the next step; otherwise
        /// RunNext is called at once.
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

                ExpressionEvaluation.ExpressionEval.GetInstance().Expression = CreateIfElse(Condition);

                // Evaluate's result is cast to bool, so a result that is not a boolean throws and
                // ends in the catch below.
                if ((bool)(ExpressionEvaluation.ExpressionEval.GetInstance().Evaluate()))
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
                            myParent.StateOperation.RunNext(obj);

                        DeSelect();
                    }
                    else
                    {
                        // With no target on the chosen branch, execution does not continue past
                        // this step.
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
                            myParent.StateOperation.RunNext(obj);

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
                // Any failure, such as a bad expression or a variable lookup that throws, is shown
                // as a message and execution stops here.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region CreateIfElse
        /// <summary>
        /// Builds the expression text: each %name% token is replaced by the value of variable
        /// "name" in dictOverallVars for the current steps name, and line feeds are then removed.
        /// </summary>
        String CreateIfElse(string _str)
        {
            // This local shadows the strCondition field, so the stored condition stays unchanged.
            String strCondition = _str;

            int intStart = 0;
            System.Collections.ArrayList alVars = new System.Collections.ArrayList();

            // Percent signs are paired from left to right, and each token keeps both signs. For
            // example, "%a% > %b%" yields "%a%" and "%b%". A last unpaired percent sign ends the
            // scan and stays in the text.
            while (strCondition.IndexOf("%", intStart) != -1)
            {
                int intLocation = strCondition.IndexOf("%", intStart);
                int intEndLocation = -1;

                intEndLocation = strCondition.IndexOf("%", intLocation + 1);

                if (intEndLocation != -1)
                {
                    alVars.Add(strCondition.Substring(intLocation, (intEndLocation - intLocation + 1)));

                    intStart = intEndLocation + 1;
                }
                else
                {
                    break;
                }
            }

            foreach (string str in alVars)
            {
                // The lookup key is the token without its percent signs, so "%a%" reads variable
                // "a".
                string strValue = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][str.Replace("%", "")].VarValue;

                try
                {
                    // Numeric values are reparsed and reprinted, so "007" becomes "7". Text that
                    // does not parse is inserted as it stands. Both steps use the invariant culture.
                    strValue = double.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }

                // Replace changes every occurrence at once, so a token that appears twice is
                // filled on its first pass. For example, with a = "007" and b = "3", "%a% > %b%"
                // becomes "7 > 3".
                strCondition = strCondition.Replace(str, strValue);
            }

            return strCondition.Replace("\n", "");
        }
        #endregion

        #region Execute
        /// <summary>
        /// Evaluates the condition the same way as Run and shows "True" or "False", without
        /// following any linkage. Exceptions are swallowed, so a failed evaluation shows nothing.
        /// </summary>
        private void executeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ExpressionEvaluation.ExpressionEval.GetInstance().Expression = CreateIfElse(Condition);

                if ((bool)(ExpressionEvaluation.ExpressionEval.GetInstance().Evaluate()))
                {
                    System.Windows.Forms.MessageBox.Show("True");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("False");
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Highlight Top Text
        /// <summary>
        /// The label color follows the color scheme: dim gray on the bright scheme, white
        /// otherwise, so the label stays readable against the background.
        /// </summary>
        public override void InvalidateTopText()
        {
            base.InvalidateTopText();

            if (((Main)myParent).bBrightScheme)
            {
                label1.ForeColor = Color.DimGray;
            }
            else
            {
                label1.ForeColor = Color.White;
            }
        }
        #endregion
        /// <summary>
        /// These menu handlers only set the Breakpoint flag; Selected, DeSelect and
        /// HighlightBreakpoint read it to choose the panel color.
        /// </summary>
        private void setBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Breakpoint = true;
        }

        private void clearBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Breakpoint = false;
        }
    }
}
