/*
 * Draws and runs the "End" block of a step flowchart as a WinForms user control. Each constructor
 * registers the block under a "STEP" key in the current routine's step dictionary. SetConnection
 * then links it below the selected step or leaves it unlinked as the routine's IN. Run ends
 * execution: inside a subroutine it hands control to the caller's next step, otherwise it resets
 * the run state. Dragging with the left button moves the block through the window caption-move
 * loop, keeps it inside the scrolled panel, and on release links it under an overlapping step that
 * has no outgoing link.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RunScript
{
	public class usrStepStop : CStepControl
	{
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Timer tmrWait;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem deleteToolStripMenuItem;
		/// <summary>
		/// Set only by the subroutine constructor; it makes SetConnection place the block at
		/// (130,130) as IN, and it stops the Delete menu from removing the block.
		/// </summary>
		private bool mIsSubroutine = false;
		/// <summary>
		/// Raised when a left-button drag starts; the next mouse move with no button pressed reads
		/// it to run the drop-and-link check once, then lowers it.
		/// </summary>
		private bool BeingHeldDown = false;

        /// <summary>
        /// Tick counter for tmrWait_Tick: it starts at 20 and grows by 10 per tick, so the pending
        /// link is made on the seventh tick (20 to 90), after which it is reset to 20.
        /// </summary>
        private int intCursorPoint = 20;
        private bool isSelected = false;
        private System.Windows.Forms.ToolStripMenuItem mmUserVariable;
        private System.Windows.Forms.ToolStripMenuItem mmFormat;
        private string strVariable = String.Empty;
        private string strIOType = "OUTPUT";
        private string strDescription = String.Empty;
        private string strFormating = String.Empty;
        private string strFormatType = String.Empty;
        private System.Windows.Forms.ToolStripSeparator mmSeparator;

		#region WINAPI
		static string strAppPath = System.Windows.Forms.Application.StartupPath;

		#endregion

		private string strCommand = String.Empty;
		private string[] arrDeviceName;
		private string strDeviceName = String.Empty;

        System.Drawing.Font fntText = new Font("Trebuchet MS", 9, FontStyle.Bold);
        System.Drawing.Drawing2D.GraphicsPath shpRegion = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);


		private System.Windows.Forms.ToolStripMenuItem mmType;
		private System.Windows.Forms.ToolStripMenuItem mmVariable;
		private System.Windows.Forms.ToolStripMenuItem mmOutput;
		private System.Windows.Forms.ToolStripMenuItem mmQuery;
		System.Windows.Forms.ToolStripMenuItem mmTemp_ForUserDefinedVariable = null;

		private bool blnExecuting = false;
		private bool blnExecuteSuccess = false;
		string strGPIB = String.Empty;
		string strErrorMsg = String.Empty;
		string strVISAIP = String.Empty;
		string _strReply = String.Empty;

		System.Threading.Thread thrStart = null;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Used for a block the user adds: it takes the next step number, links to the current
		/// selection, then becomes the only selected block.
		/// </summary>
		public usrStepStop(Main Parent) : base(Parent)
		{
			myParent = Parent;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// PnlMain can only be assigned after InitializeComponent has created panel1.
			PnlMain = panel1;

			// Must run before SetConnection, so the block is registered before any linkage points
			// at it.
			createNewState("", 0);
			
			SetConnection();
			// Selection changes come after SetConnection, because SetConnection reads the previous
			// objSelected to decide what to link this block under.
			myParent.StateOperation.SetDeselect();
			myParent.StateOperation.objSelected = this;
			this.Selected();	

			CanResize = false;
			this.InvalidateTopText();
			
		}

		/// <summary>
		/// Used for a subroutine's end block; unlike the default constructor it leaves the current
		/// selection untouched.
		/// </summary>
		public usrStepStop(Main Parent,bool isSubroutine) : base(Parent)
		{
			this.mIsSubroutine = isSubroutine;
			myParent = Parent;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			PnlMain = panel1;
			createNewState("",0);
			
			SetConnection();
			CanResize = false;
			this.InvalidateTopText();
		}

		/// <summary>
		/// Used when rebuilding a saved routine: the block takes the given step number instead of
		/// drawing one from dictStepCount, and that counter is not advanced here.
		/// </summary>
		public usrStepStop(Main Parent,int StateNo,Point ptLocation) : base(Parent)
		{
			myParent = Parent;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			PnlMain = panel1;

			myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);

			intState = StateNo;
			
			SetConnection();

			// Set after SetConnection so that the saved position overrides the position
			// SetConnection picks.
			this.Location = ptLocation;	
			CanResize = false;
			this.InvalidateTopText();
		}

		public string Command
		{
			set{strCommand = value;}
			get{return strCommand;}
		}

		public string DeviceName
		{
			set{strDeviceName = value;}
			get{return strDeviceName;}
		}

		public string[] DevicesName
		{
			set{arrDeviceName = value;}
			get{return arrDeviceName;}
		}

		public string FormatType
		{
			set{strFormatType = value;}
			get{return strFormatType;}
		}

		public string Formating
		{
			set{strFormating = value;}
			get{return strFormating;}
		}

		public string Description
		{
			set{strDescription = value;}
			get{return strDescription;}
		}

		public string VariableOut
		{
			set{strVariable = value;}
			get{return strVariable;}
		}

		public string IOType
		{
			set{strIOType = value;}
			get{return strIOType;}
		}

		/// <summary>
		/// Uses the routine's step counter as both key and number, then advances it: with a count
		/// of 3 the block is stored as "STEP3", intState becomes 3, and the count becomes 4.
		/// </summary>
		private void createNewState(string stateName, int CurrentStateNumber)
		{
			myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add
				("STEP" + myParent.StateOperation.dictStepCount[myParent.CurrentStepsName].ToString(), this);
			intState = myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];
			myParent.StateOperation.dictStepCount[myParent.CurrentStepsName]++;
		}

		private void DeleteState()
		{
			base.DeleteState();
		}

		/// <summary>
		/// Chooses the block's position and its first link from the current selection and the
		/// subroutine flag.
		/// </summary>
		private void SetConnection()
		{
			if (mIsSubroutine) 
			{
				myParent.StateOperation.IN = this;
				this.Location = new Point(130,130);
			}
			else 
			{
				// With nothing selected, or another end block selected, nothing can lead into this
				// block, so it starts unlinked at (30,30) as IN.
				if (myParent.StateOperation.objSelected == null)
				{
					myParent.StateOperation.IN = this;
					this.Location = new Point(30,30);
				}
				else if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepStop))
				{
					myParent.StateOperation.IN = this;
					this.Location = new Point(30,30);
				}
				else 
				{
					if (myParent.StateOperation.GetSelectedOut() == null)
					{
						// Places the block 20 pixels below the selected step, which has no
						// outgoing link yet.
						System.Windows.Forms.UserControl ctrl = (System.Windows.Forms.UserControl) myParent.StateOperation.objSelected;
						this.Location = new Point(
							ctrl.Location.X,
							ctrl.Location.Y + ctrl.Height + 20);
						if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
						{
							ConditionalDialog fm = new ConditionalDialog();
							// A condition step has two exits; OK in the dialog links this block as
							// the TRUE branch, and any other result links it as FALSE.
							if (fm.ShowDialog() == DialogResult.OK)
							{
								// true statement
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected
									,(object)this
									,usrLinkage.enumLinkageType.TRUE);
							}
							else
							{
								// false statement
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected
									,(object)this
									,usrLinkage.enumLinkageType.FALSE);
							}
						}
						else
						{
							myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected,(object)this);
						}
					}
					else
					{
						// The selected step already has an outgoing link, so this block is left
						// unlinked at (30,30).
						myParent.StateOperation.IN = this;
						this.Location = new Point(30,30);
					}
				}
			}
		}

		public override void DeSelect()
		{
			this.panel1.BackColor = Color.White;
		}

		public override void Selected()
		{
			this.panel1.BackColor = Color.LightGray;
			// Records this block as the routine's end step before the base selection logic runs.
			myParent.StateOperation.objEndStep = this;
			base.Selected();
		}
		public void SelectedDrawLine()
		{
			// Darker shade than Selected, used while a connecting line is being drawn.
			this.panel1.BackColor = Color.DimGray;
		}

		/// <summary>
		/// Clear all out and inbound pointers
		/// </summary>
		/// <param name="obj">CStepControl object</param>
		private void ClearOUT(object obj)
		{
			myParent.StateOperation.ClearOutLinkage(obj);
		}

		private void ClearOUT(object obj,usrLinkage.enumLinkageType Type)
		{
			myParent.StateOperation.ClearOutLinkage(obj,Type);
		}

		private void ClearIN(object obj,object objOUT)
		{
			myParent.StateOperation.ClearINLinkage(obj,objOUT);
		}

		public override void Run()
		{
			try
			{
				// Inside a subroutine that has a return step, execution continues with that step.
				// In single-step mode the subroutine window is closed first, and its close is
				// processed before RunNext is called.
				if (myParent.IsSubroutine)
				{
					if (myParent.StateOperation.objSubroutineNext != null)
					{
						myParent.StateOperation.NextToExecute = myParent.StateOperation.objSubroutineNext;
						if (myParent.StateOperation.SingleStep)
						{
							myParent.Close();
							Application.DoEvents();
						}
						myParent.StateOperation.RunNext(myParent.StateOperation.objSubroutineNext);
					}
					else
					{
						// End of the whole run: the selection and the next and start steps are
						// cleared, the panel is re-enabled, and single-step mode is switched off.
						myParent.StateOperation.SetDeselect();
						myParent.StateOperation.NextToExecute = null;
						myParent.StateOperation.objStartStep = null;
						myParent.StatePanel.Enabled = true;
						myParent.StateOperation.SingleStep = false;
					}
				}
				else
				{
					myParent.StateOperation.SetDeselect();
					myParent.StateOperation.NextToExecute = null;
					myParent.StateOperation.objStartStep = null;
					myParent.StatePanel.Enabled = true;
					myParent.StateOperation.SingleStep = false;
				}
				panel1.BackColor = Color.White;
			}
			catch(Exception excep){}
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);
			if (myParent.StateOperation.ControlMove)
			{
			}
		}

		/// <summary>
		/// In line-drawing mode a click finishes a link from objDrawLineStart to this block, using
		/// the pending line type; outside that mode a click just selects the block.
		/// </summary>
		private void panel1_Click(object sender, System.EventArgs e)
		{
			if (myParent.StateOperation.DrawLine)
			{
				myParent.StateOperation.SetDeselect();
				myParent.StateOperation.objSelected = null;
				
				if (myParent.StateOperation.objDrawLineStart == null)
				{
					return;	
				}

				if (myParent.StateOperation.objDrawLineEnd == null)
				{
					// Clicking the start block itself does nothing, so a block cannot be linked to
					// itself.
					if (myParent.StateOperation.objDrawLineStart == this){}
					else
					{
						myParent.ClearFollwer();
						myParent.StateOperation.SetDeselectStart();
						myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objDrawLineStart
							,(object)this
							,myParent.StateOperation.enumDrawLineType);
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

		private void tmrWait_Tick(object sender, System.EventArgs e)
		{
			// In linkage mode, if no source step is pending, the countdown stops without linking.
			if (myParent.StateOperation.OUT == null && enumWaitType == WaitType.Linkage)
			{
				this.tmrWait.Enabled = false;
				intCursorPoint = 20;
			}
			else
			{
				intCursorPoint += 10;
				if (intCursorPoint == 90)
				{
					switch(enumWaitType)
					{
						case WaitType.RightClick:
							break;
						case WaitType.Linkage:
							// For a condition source, a branch that is already used is left alone.
							// With both branches free the user is asked; with one free, that one
							// is used; with both used, no link is made.
							if (myParent.StateOperation.OUT.GetType()== typeof(usrStepCondition))
							{
								usrStepCondition objCondition = (usrStepCondition) myParent.StateOperation.OUT;
								if (objCondition.LinkageOUT_FALSE != null && objCondition.LinkageOUT_TRUE != null)
								{
									// do nothing
								}
								else if (objCondition.LinkageOUT_FALSE == null && objCondition.LinkageOUT_TRUE == null)
								{
									if (MessageBox.Show("Select OK for True Statement.\nCancel for False."
										,"",MessageBoxButtons.OKCancel) == DialogResult.OK)
									{
										// true statement
										myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT
											,(object)this
											,usrLinkage.enumLinkageType.TRUE);
									}
									else
									{
										// false statement
										myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT
											,(object)this
											,usrLinkage.enumLinkageType.FALSE);
									}
								}
								else if (objCondition.LinkageOUT_FALSE == null)
								{
									myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT
										,(object)this
										,usrLinkage.enumLinkageType.FALSE);
								}
								else
								{
									myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT
										,(object)this
										,usrLinkage.enumLinkageType.TRUE);
								}
							}
							else
							{
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT,(object)this);
							}
							break;
					}
					this.tmrWait.Enabled = false;
					intCursorPoint = 20;
				}
			}
		}

		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (myParent.StateOperation.DrawLine)
			{
			}
			else
			{
				// The move starts on the first mouse move with the left button down, not on
				// MouseDown.
				if (e.Button == MouseButtons.Left) 
				{
					BeingHeldDown = true;
					this.BringToFront();

					myParent.StateOperation.ControlMove = true;
					myParent.StateOperation.CurrentMove = this;
					myParent.StateOperation.IN = this;

					enumWaitType = WaitType.Linkage;
					HideIndices();
					System.Drawing.Point ptLocation = this.Location;
					// Releasing capture and sending a caption mouse-down makes Windows run its own
					// window-move loop. SendMessage returns only when the button is released, so
					// the code after it runs once the drag has ended.
					ReleaseCapture();
					SendMessage (Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
					System.Drawing.Point ptAfterLocation = this.Location;
					ShowIndices();

					// The drag is over, so the shared move and linkage state is cleared before the
					// bounds are adjusted.
					myParent.StateOperation.ControlMove = false;
					myParent.StateOperation.CurrentMove = null;
					myParent.StateOperation.OUT = null;
					myParent.StateOperation.IN = null;
					
					#region Physical adjustment of boundary.
					myParent.StatePanel.AutoScroll = true;
					myParent.StatePanel.Focus();
					
					// The auto-scroll limits of StatePanel are copied from pnlProcess; when a
					// scrollbar is hidden its offset is treated as 0.
					int hScroll = myParent.pnlProcess.HorizontalScroll.Value;
					int vScroll = myParent.pnlProcess.VerticalScroll.Value;
					
					if (!myParent.pnlProcess.HorizontalScroll.Visible)
					{
						myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
						myParent.StatePanel.AutoScrollHPos = 0;
						hScroll = 0;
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
						vScroll = 0;
					}
					else
					{
						myParent.StatePanel.AutoScrollVerticalMaximum = myParent.pnlProcess.VerticalScroll.Maximum;
						myParent.StatePanel.AutoScrollVPos = myParent.pnlProcess.VerticalScroll.Value;
					}

					// Keeps the block from being dropped past the top or left edge. With hScroll
					// 50 and X -60, the sum is -10, so X is set to -50.
					if (this.Location.X + hScroll < 0) this.Location = new Point(-hScroll,this.Location.Y);
					if (this.Location.Y + vScroll < 0) this.Location = new Point(this.Location.X,-vScroll);

					#endregion 

					// Links are redrawn at the new position, and the block becomes the sole
					// selection.
					InvalidateLinkage();
					myParent.StateOperation.SetDeselect();
					myParent.StateOperation.objSelected = this;
					this.Selected();
				}
				// Drop check: the first other step whose bounds overlap this block and whose
				// ObjectOUT is null becomes the selection. SetConnection then links this block
				// under that step and may move it below that step.
				if (e.Button == MouseButtons.None && BeingHeldDown)
				{
					BeingHeldDown = false;

					foreach (System.Windows.Forms.Control ctrl in myParent.pnlProcess.Controls)
					{
						if (ctrl is CStepControl && !ctrl.Equals(this))
						{
							CStepControl objStep = ctrl as CStepControl;
							if (objStep != null)
							{
								if (this.Bounds.IntersectsWith(objStep.Bounds))
								{
									if (objStep.ObjectOUT == null)
									{
										myParent.StateOperation.SetDeselect();
										myParent.StateOperation.objSelected = objStep;
										objStep.Selected();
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

		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A subroutine's end block cannot be deleted.
			if (!mIsSubroutine)
			{
				this.DeleteState();
				base.Dispose();
			}
		}

		public override void InvalidateTopText()
		{
			base.InvalidateTopText();
			// Sets the label colour to contrast with the current colour scheme: dim gray on the
			// bright scheme, white otherwise.
			if (myParent.bBrightScheme)
			{
				this.label1.ForeColor = Color.DimGray;
			}
			else
			{
				this.label1.ForeColor = Color.White;
			}
		}

		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container, which owns tmrWait and the context menu, before the
			// base disposal.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tmrWait = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
     		this.label1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = System.Drawing.Color.DimGray;
			this.label1.Location = new System.Drawing.Point(0, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 17);
			this.label1.TabIndex = 3;
			this.label1.Text = "End";
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = AppFrameWork.Properties.Resources.Stop;
			this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.ContextMenuStrip = this.contextMenuStrip1;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 26);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(70, 64);
			this.panel1.TabIndex = 2;
			this.panel1.Click += new System.EventHandler(this.panel1_Click);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			// 
			// tmrWait
			// 
			this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.deleteToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(153, 62);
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
			// usrStepStop
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Name = "usrStepStop";
			this.Size = new System.Drawing.Size(70, 90);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}

}
