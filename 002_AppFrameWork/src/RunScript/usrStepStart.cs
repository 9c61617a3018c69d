/*
 * Provides the Start block of a step diagram: a fixed-size control that registers as a numbered
 * step of the current routine, links to one following step, and starts or single-steps execution
 * from that link. The constructors add the block to StateOperation.dictOverallRoutine under "STEP"
 * plus its number and record it as StateOperation.IN. Clicks either select it or take part in
 * two-click link drawing, and the context menu runs, steps or deletes. Run hands control to the
 * linked ObjectOUT through StateOperation and does no work of its own.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using RunScript;

namespace RunScript
{
    /// <summary>
    /// ObjectOUT, LinkageOUT, intState, the incoming link list and the selection hooks used below
    /// are inherited from CStepControl.
    /// </summary>
    public class usrStepStart : CStepControl
    {
        System.Windows.Forms.ToolStripMenuItem mmUserVariable;
        System.Windows.Forms.ToolStripMenuItem mmFormat;
        System.Windows.Forms.ToolStripSeparator mmSeparator;
        /// <summary>
        /// Set only by the subroutine constructor; while true the Delete menu item does nothing.
        /// </summary>
        private Boolean mIsSubroutine = false;

        private int intCursorPoint = 20;
        private bool isSelected = false;
        string[] arrDeviceName;
        string strVariable = string.Empty;
        string strIOType = "OUTPUT";
        string strDescription = string.Empty;
        string strFormating = string.Empty;
        string strFormatType = string.Empty;
        string strCommand = string.Empty;
        System.Drawing.Font fntText = new Font("Trebuchet MS", 9, FontStyle.Bold);
        System.Drawing.Drawing2D.GraphicsPath shpRegion = new System.Drawing.Drawing2D.GraphicsPath(FillMode.Winding);
        System.Windows.Forms.ToolStripMenuItem mmTemp_ForUserDefinedVariable = null;
        string strDeviceName = string.Empty;
        bool blnExecuting = false;
        bool blnExecuteSuccess = false;
        string strGPIB = string.Empty;
        string strErrorMsg = string.Empty;
        string strVISAIP = string.Empty;
        string _strReply = string.Empty;
        System.Threading.Thread thrStart = null;
        /// <summary>
        /// Static, so it is read once and every instance shares the same startup folder.
        /// </summary>
        private static string strAppPath = Application.StartupPath;

        System.Windows.Forms.ToolStripMenuItem mmType;
        System.Windows.Forms.ToolStripMenuItem mmVariable;
        System.Windows.Forms.ToolStripMenuItem mmOutput;
        System.Windows.Forms.ToolStripMenuItem mmQuery;
        /// <summary>
        /// Body of the block: becomes PnlMain, changes color to show selection, and carries the
        /// context menu and click handlers.
        /// </summary>
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Timer tmrWait;
        private System.ComponentModel.IContainer components;
        System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem stepToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;

        /// <summary>
        /// InitializeComponent must run before PnlMain is assigned, because panel1 does not exist
        /// until then. The new block takes the next step number, moves to (30, 30), and becomes the
        /// only selection, which through Selected also records it as objStartStep.
        /// </summary>
        public usrStepStart(Main Parent)
            : base(Parent)
        {
            myParent = Parent;
            InitializeComponent();

            this.PnlMain = this.panel1;
            createNewState("", 0);
            this.SetConnection();

            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            this.Selected();
            this.CanResize = false;
            this.InvalidateTopText();
        }

        /// <summary>
        /// Numbered and placed like a new block but left unselected and protected from Delete.
        /// </summary>
        public usrStepStart(Main Parent, Boolean isSubroutine)
            : base(Parent)
        {
            this.mIsSubroutine = isSubroutine;
            myParent = Parent;
            InitializeComponent();

            this.PnlMain = this.panel1;
            createNewState("", 0);
            this.SetConnection();
            this.CanResize = false;
            this.InvalidateTopText();
        }

        /// <summary>
        /// Recreates a block with a known number and position without touching dictStepCount.
        /// SetConnection moves it to (30, 30), so Location is assigned afterwards to override that.
        /// </summary>
        public usrStepStart(Main Parent, int StateNo, Point ptLocation)
            : base(Parent)
        {
            myParent = Parent;
            InitializeComponent();

            this.PnlMain = this.panel1;
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo, this);
            intState = StateNo;
            this.SetConnection();
            this.Location = ptLocation;
            this.CanResize = false;
        }

        /// <summary>
        /// Command through IOType store the block's settings as given, with no checks; a null set
        /// here stays null.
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
                strDeviceName = value;
            }
        }
        public string[] DevicesName
        {
            set
            {
                arrDeviceName = value;
            }
            get
            {
                return arrDeviceName;
            }
        }
        public string FormatType
        {
            set
            {
                this.strFormatType = value;
            }
            get
            {
                return this.strFormatType;
            }
        }
        public string Formating
        {
            set
            {
                this.strFormating = value;
            }
            get
            {
                return this.strFormating;
            }
        }
        public string Description
        {
            set
            {
                this.strDescription = value;
            }
            get
            {
                return this.strDescription;
            }
        }
        public string VariableOut
        {
            set
            {
                this.strVariable = value;
            }
            get
            {
                return this.strVariable;
            }
        }
        public string IOType
        {
            set
            {
                this.strIOType = value;
            }
            get
            {
                return this.strIOType;
            }
        }

        /// <summary>
        /// The routine's current counter becomes this block's number, then the counter advances.
        /// Example: counter 3 gives key "STEP3", intState 3, and leaves the counter at 4.
        /// </summary>
        private void createNewState(string stateName, int CurrentStateNumber)
        {
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + myParent.StateOperation.dictStepCount[myParent.CurrentStepsName], this);
            intState = myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];
            myParent.StateOperation.dictStepCount[myParent.CurrentStepsName]++;
        }

        /// <summary>
        /// Outgoing target is cleared, each incoming link's start control drops its outgoing
        /// linkage and the link is disposed, the incoming list is emptied, then the "STEP" entry
        /// for intState and any selection pointing here are removed.
        /// </summary>
        private void DeleteState()
        {
            if (this.LinkageOUT != null)//OUT
            {
                this.ObjectOUT = null;//OUT
            }
            for (int i = 0; i < this.arrLinkageIn.Count; i++)//IN
            {
                usrLinkage temLink = (usrLinkage)this.arrLinkageIN[i];
                this.ClearOUT(temLink.ControlStart);
                temLink.Dispose();
            }
            this.arrLinkageIN.Clear();

            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Remove("STEP" + intState);
            if (myParent.StateOperation.objSelected == this)
            {
                myParent.StateOperation.objSelected = null;
            }
        }

        /// <summary>
        /// StateOperation.IN is the control WndProc compares against before offering a block as
        /// link source.
        /// </summary>
        private void SetConnection()
        {
            myParent.StateOperation.IN = this;
            this.Location = new Point(30, 30);
        }

        public override void DeSelect()
        {
            this.panel1.BackColor = Color.White;
        }

        /// <summary>
        /// Also records this block as objStartStep, before the base selection logic runs.
        /// </summary>
        public override void Selected()
        {
            this.panel1.BackColor = Color.LightGray;
            myParent.StateOperation.objStartStep = this;
            base.Selected();
            
        }

        public void SelectedDrawLine()
        {
            this.panel1.BackColor = Color.DimGray;
        }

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

        /// <summary>
        /// In single-step mode the linked step is only stored as NextToExecute and highlighted, not
        /// run. Otherwise StatePanel is disabled and the chain runs through RunNext. With no link a
        /// message is shown and nothing runs. On an exception StatePanel is enabled again and the
        /// message is shown.
        /// </summary>
        public override void Run()
        {
            try
            {
                if (this.ObjectOUT != null)
                {
                    object objNextTask = ObjectOUT;
                    if (myParent.StateOperation.SingleStep == true)
                    {
                        myParent.StateOperation.NextToExecute = objNextTask;
                        myParent.StateOperation.Set_StepIn_Color(objNextTask);
                    }
                    else
                    {
                        myParent.StatePanel.Enabled = false;
                        myParent.StateOperation.NextToExecute = objNextTask;
                        myParent.StateOperation.RunNext(objNextTask);
                    }
                }
                else
                {
                    MessageBox.Show("InComplete Link, Exit RunTime.");
                }
            }
            catch (Exception ex)
            {
                myParent.StatePanel.Enabled = true;
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Base handling runs first. Only while ControlMove is set, a 0x0014 message
        /// (WM_ERASEBKGND) on a block with no outgoing linkage makes it StateOperation.OUT and sets
        /// enumWaitType to Linkage, provided it is not StateOperation.IN and no OUT is pending.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (myParent.StateOperation.ControlMove == true)
            {
                switch (m.Msg)
                {
                    case 0x0047:
                        break;
                    case 0x0014:
                        if (this.LinkageOUT == null)//OUT
                        {
                            if (myParent.StateOperation.IN.Equals(this) == false && myParent.StateOperation.OUT == null)
                            {

                                myParent.StateOperation.OUT = this;
                                this.enumWaitType = WaitType.Linkage;
                            }
                        }
                        break;
                }
            }
        }

        private void tmrWait_Tick(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// DeleteState runs before Dispose, so links and the routine entry go while the control
        /// still exists.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (mIsSubroutine == false)
            {
                this.DeleteState();
                this.Dispose();
            }
        }

        /// <summary>
        /// In draw mode the first click makes this block the link start if it has no outgoing step;
        /// a click on another block while a start is pending links start to this block using
        /// enumDrawLineType and leaves draw mode. A second click on the start block does nothing.
        /// Outside draw mode the click selects this block alone.
        /// </summary>
        private void panel1_Click(object sender, EventArgs e)
        {
            if (myParent.StateOperation.DrawLine == true)
            {
                myParent.StateOperation.SetDeselect();
                myParent.StateOperation.objSelected = null;
                if (myParent.StateOperation.objDrawLineStart == null)
                {
                    if (ObjectOUT == null)//OUT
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

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            this.BaseMouseMove(sender, e);
        }

        /// <summary>
        /// SingleStep is cleared first so Run executes the chain rather than only marking the next
        /// step.
        /// </summary>
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.SingleStep = false;
            this.Run();
        }

        /// <summary>
        /// While NextToExecute is null, Run only highlights the linked step; later clicks execute
        /// the pending step. Example: Start, A, B: click one marks A, click two runs A.
        /// </summary>
        private void stepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myParent.StateOperation.SingleStep = true;
            if (myParent.StateOperation.NextToExecute == null)
            {
                this.Run();
            }
            else
            {
                myParent.StateOperation.RunNext(myParent.StateOperation.NextToExecute);
            }
        }

        /// <summary>
        /// Caption is dim gray on the bright scheme and white otherwise.
        /// </summary>
        public override void InvalidateTopText()
        {
            base.InvalidateTopText();
            if (myParent.bBrightScheme == true)
            {
                label1.ForeColor = Color.DimGray;
            }
            else
            {
                label1.ForeColor = Color.White;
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
        /// Builds a 70 by 90 block: caption label on top, a bottom-docked panel showing the Play
        /// image, and a context menu with Start, Step and Delete. The timer gets its Tick handler
        /// but is not started here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stepToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrWait = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(0, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Start";
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::AppFrameWork.Properties.Resources.Play;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(70, 64);
            this.panel1.TabIndex = 0;
            this.panel1.Click += new System.EventHandler(this.panel1_Click);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToolStripMenuItem,
            this.stepToolStripMenuItem,
            this.toolStripSeparator1,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 122);
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(152, 30);
            this.startToolStripMenuItem.Text = "Start";
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // stepToolStripMenuItem
            // 
            this.stepToolStripMenuItem.Name = "stepToolStripMenuItem";
            this.stepToolStripMenuItem.Size = new System.Drawing.Size(152, 30);
            this.stepToolStripMenuItem.Text = "Step";
            this.stepToolStripMenuItem.Click += new System.EventHandler(this.stepToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(152, 30);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // tmrWait
            // 
            this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
            // 
            // usrStepStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Name = "usrStepStart";
            this.Size = new System.Drawing.Size(70, 90);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
