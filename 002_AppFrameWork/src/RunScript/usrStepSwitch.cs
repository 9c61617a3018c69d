using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Switch step: shows the switched variable and hands the run on to its first case. The cases
    /// are usrStepCondition2 steps, made from the frmSwitchCase dialog when the step is new and
    /// chained on their FALSE branches, each testing the switch text against one case value.
    /// </summary>
    public class usrStepSwitch : CStepControl
    {
        public Panel pnlBody;
        private Label lblTitle;
        private Label lblVariable;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private System.ComponentModel.IContainer components = null;
        public string ThisSwitchCaseVar = string.Empty;

        /// <summary>
        /// A new step (isNew) asks for the switch and its cases and makes one case step for each.
        /// </summary>
        public usrStepSwitch(Main Parent, bool isNew)
            : base(Parent)
        {
            this.myParent = Parent;
            InitializeComponent();
            this.PnlMain = this.pnlBody;
            createNewState();
            SetConnection();
            this.myParent.StateOperation.SetDeselect();
            this.myParent.StateOperation.objSelected = this;
            Selected();
            if (isNew) CreateCases();
            InvalidateTopText();
        }

        public usrStepSwitch(Main Parent, int StateNo, Point ptLocation, bool isNew)
            : base(Parent)
        {
            this.myParent = Parent;
            InitializeComponent();
            this.PnlMain = this.pnlBody;
            this.myParent.StateOperation.dictOverallRoutine[this.myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);
            this.intState = StateNo;
            SetConnection();
            this.Location = ptLocation;
            if (isNew) CreateCases();
            InvalidateTopText();
        }

        public void SetVariableText(string strVariable)
        {
            this.lblVariable.Text = strVariable;
        }

        private void createNewState()
        {
            this.myParent.StateOperation.dictOverallRoutine[this.myParent.CurrentStepsName].Add("STEP" + this.myParent.StateOperation.dictStepCount[this.myParent.CurrentStepsName].ToString(), this);
            this.intState = this.myParent.StateOperation.dictStepCount[this.myParent.CurrentStepsName];
            this.myParent.StateOperation.dictStepCount[this.myParent.CurrentStepsName]++;
        }

        /// <summary>
        /// Each case step links itself after the selected step: the first after this switch, the
        /// next ones on the FALSE branch of the case before.
        /// </summary>
        private void CreateCases()
        {
            List<string> lstCase = new List<string>();
            frmSwitchCase frmCase = new frmSwitchCase(this.myParent, lstCase);
            frmCase.ShowDialog();
            if (lstCase.Count == 0) return;

            this.ThisSwitchCaseVar = frmCase.SwitchCaseNameInForm;
            SetVariableText(this.ThisSwitchCaseVar);
            foreach (string strCase in lstCase)
            {
                usrStepCondition2 caseStep = new usrStepCondition2(this.myParent);
                caseStep.SetCaseCondition(strCase);
                caseStep.UnderSwitchName = "STEP" + this.intState.ToString();
                this.myParent.pnlProcess.Controls.Add(caseStep);
            }
        }

        /// <summary>
        /// Placement rules are as follows. With nothing selected, or with a stop step selected,
        /// this becomes the entry step at 30,30. If the selection has a free output, this step
        /// goes 20 pixels below it. If the selection is already linked, this step goes 20 pixels
        /// to its right and is inserted between it and its old target.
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
                if (this.myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    // A condition step has only a true and a false output. When both are used, the
                    // new step is not linked and stays at its default location.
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
                    // The old target is kept before the selected output is cleared, and then it is
                    // reattached as this step's output, so the chain A to B becomes A to this
                    // step to B.
                    object OUT = this.myParent.StateOperation.GetSelectedOut();
                    this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, null);
                    System.Windows.Forms.UserControl uc = (System.Windows.Forms.UserControl)this.myParent.StateOperation.objSelected;
                    this.Location = new System.Drawing.Point(uc.Location.X + uc.Width + 20, uc.Location.Y + uc.Height / 2);
                    this.myParent.StateOperation.SelectedSetOUT(this.myParent.StateOperation.objSelected, this);
                    this.ObjectOUT = OUT;
                }
            }
        }
        public override void DeSelect()
        {
            this.pnlBody.BackColor = System.Drawing.Color.White;
        }

        public override void Selected()
        {
            this.pnlBody.BackColor = System.Drawing.Color.LightGray;
            base.Selected();
        }

        public void SelectedDrawLine()
        {
            this.pnlBody.BackColor = System.Drawing.Color.DimGray;
        }

        public override void Run()
        {
            try
            {
                if (this.ObjectOUT != null)
                {
                    object obj = this.ObjectOUT;
                    if (this.myParent.StateOperation.SingleStep)
                    {
                        this.myParent.StateOperation.NextToExecute = obj;
                        this.myParent.StateOperation.Set_StepIn_Color(obj);
                    }
                    else
                    {
                        this.myParent.StateOperation.RunNext(obj);
                    }
                    DeSelect();
                }
                else
                {
                    MessageBox.Show("InComplete Link, Exit RunTime.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void pnlBody_MouseMove(object sender, MouseEventArgs e)
        {
            BaseMouseMove(sender, e);
        }

        private void pnlBody_Click(object sender, EventArgs e)
        {
            if (this.myParent.StateOperation.DrawLine == true)
            {
                this.myParent.StateOperation.SetDeselect();
                this.myParent.StateOperation.objSelected = null;

                // Drawing a link takes two clicks. The first click picks a source, and only if
                // that source has no output yet. The second click, on a different step, makes the
                // link with the chosen type and leaves draw mode.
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

        /// <summary>
        /// Deletes the switch and the case steps it made.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.myParent.mSubroutineAction == SubroutineAction.NEW || this.myParent.mSubroutineAction == SubroutineAction.NONE)
            {
                List<usrStepCondition2> lstCase = new List<usrStepCondition2>();
                foreach (object step in this.myParent.StateOperation.dictOverallRoutine[this.myParent.CurrentStepsName].Values)
                {
                    usrStepCondition2 caseStep = step as usrStepCondition2;
                    if (caseStep != null && caseStep.UnderSwitchName == "STEP" + this.intState.ToString())
                    {
                        lstCase.Add(caseStep);
                    }
                }
                DeleteState();
                base.Dispose();
                foreach (usrStepCondition2 caseStep in lstCase)
                {
                    caseStep.DeleteCalledFromSwitch();
                }
            }
        }

        public override void InvalidateTopText()
        {
            base.InvalidateTopText();
            this.lblTitle.ForeColor = this.myParent.bBrightScheme ? System.Drawing.Color.DimGray : System.Drawing.Color.White;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.lblVariable = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlBody.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.Color.White;
            this.pnlBody.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBody.ContextMenuStrip = this.contextMenuStrip1;
            this.pnlBody.Controls.Add(this.lblVariable);
            this.pnlBody.Location = new System.Drawing.Point(0, 14);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(81, 43);
            this.pnlBody.TabIndex = 1;
            this.pnlBody.Click += new System.EventHandler(this.pnlBody_Click);
            this.pnlBody.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlBody_MouseMove);
            // 
            // lblVariable
            // 
            this.lblVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblVariable.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold);
            this.lblVariable.Name = "lblVariable";
            this.lblVariable.TabIndex = 0;
            this.lblVariable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblVariable.Click += new System.EventHandler(this.pnlBody_Click);
            this.lblVariable.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlBody_MouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.DimGray;
            this.lblTitle.Location = new System.Drawing.Point(2, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Switch";
            this.lblTitle.Click += new System.EventHandler(this.pnlBody_Click);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlBody_MouseMove);
            // 
            // usrStepSwitch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlBody);
            this.Name = "usrStepSwitch";
            this.Size = new System.Drawing.Size(81, 57);
            this.pnlBody.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
