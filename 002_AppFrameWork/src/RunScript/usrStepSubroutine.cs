/*
 * A WinForms step box on a visual script canvas that stands for a call to another saved script,
 * named by Command and stored as visualscripts\<Command>.xml under the application path. Each
 * constructor registers the box in the parent's step dictionary and then calls SetConnection to
 * place it and link it to the selected step. Run and Execute either open the subroutine step by
 * step in a dialog or load it and run its start step, then pass control to this box's outgoing
 * step. Mouse handlers drag the box and relink it on drop. In draw-line mode, clicks pick the two
 * ends of a link. All selection, linkage and draw-line state lives in myParent.StateOperation and
 * is shared with the other step controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Threading;


namespace RunScript
{
	/// <summary>
	/// Step control that calls a saved subroutine script.
	/// </summary>
	public class usrStepSubroutine : CStepControl
	{
		/// <summary>
		/// Set while a left-button drag runs; a later mouse move with no button pressed clears it
		/// and tries to join the box to an overlapping step.
		/// </summary>
		bool BeingHeldDown = false;
		bool mIsSubroutine = false;
		string SubroutineName = "";
		/// <summary>
		/// Tick counter for tmrWait: it starts at 20, gains 10 per tick and fires at 90, so the
		/// linkage action runs on the seventh tick, after which it is reset to 20.
		/// </summary>
		int intCursorPoint = 20;
		bool isSelected = false;
		string strVariable = string.Empty;
		string strIOType = "OUTPUT";
		string strDescription = string.Empty;
		string strFormating = string.Empty;
		string strFormatType = string.Empty;
		string strCommand = string.Empty;
		string strDeviceName = string.Empty;
		ToolStripMenuItem mmUserVariable;
		ToolStripMenuItem mmFormat;
		ToolStripSeparator mmSeparator;
		string[] arrDeviceName;
		ToolStripMenuItem mmType;
		ToolStripMenuItem mmVariable;
		ToolStripMenuItem mmOutput;
		ToolStripMenuItem mmQuery;
		Label lblName;
		Label lblTitle;
		Panel panel1;
		ContextMenuStrip contextMenuStrip1;
		System.Windows.Forms.Timer tmrWait;
		public Panel pnlBody;
		ToolStripMenuItem executeToolStripMenuItem;
		ToolStripMenuItem deleteToolStripMenuItem;
		ToolStripSeparator toolStripSeparator1;
		ToolStripMenuItem viewToolStripMenuItem;
		Font fntText = new Font("Trebuchet MS", 9, FontStyle.Bold);
		
		GraphicsPath shpRegion = new GraphicsPath(FillMode.Winding);
		

		ToolStripMenuItem mmTemp_ForUserDefinedVariable = null;

		bool blnExecuting = false;
		bool blnExecuteSuccess = false;

		string strGPIB = string.Empty;
		string strErrorMsg = string.Empty;
		string strVISAIP = string.Empty;
		string _strReply = string.Empty;
		Thread thrStart = null;
		System.ComponentModel.IContainer components = null;
		static string strAppPath = Application.StartupPath;
		
		
		/// <summary>
		/// Used when the user adds a new step. It takes the next free step number, links after the
		/// current selection, then makes itself the only selected step.
		/// </summary>
		public usrStepSubroutine(Main Parent):base (Parent)
		{
			myParent = Parent;
            InitializeComponent();
			PnlMain = panel1;
            createNewState("", 0);
            SetConnection();
			myParent.StateOperation.SetDeselect();
			myParent.StateOperation.objSelected = (object)this;
			Selected();
			InvalidateTopText();
		}
		/// <summary>
		/// Like the first constructor but leaves the selection untouched and records the
		/// isSubroutine flag.
		/// </summary>
		public usrStepSubroutine(Main Parent, bool isSubroutine) : base (Parent)
		{
			mIsSubroutine = isSubroutine;
			myParent = Parent;
			InitializeComponent();
			PnlMain = panel1;
			createNewState("", 0);
			SetConnection();
			InvalidateTopText();
		}
		
		/// <summary>
		/// Used when a saved diagram is rebuilt. It registers under the given number without
		/// advancing dictStepCount, and the Location set after SetConnection overrides whatever
		/// position SetConnection chose.
		/// </summary>
		public usrStepSubroutine(Main Parent, int StateNo, Point ptLocation):base(Parent)
		{
			myParent = Parent;
			InitializeComponent();
			PnlMain = panel1;
			myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), (object)this);
			intState = StateNo;
			SetConnection();
			this.Location = ptLocation;
			InvalidateTopText();
		}
		/// <summary>
		/// Routed through Command so the name label is updated together with the stored name.
		/// </summary>
		public void ChangeSubroutineName(string name)
		{
			Command = name;
		}
		
		/// <summary>
		/// The subroutine's script name; its setter also writes lblName, and Execute and View build
		/// the script file path from it.
		/// </summary>
		public string Command
		{
			get
			{
				return this.strCommand;
			}
			set
			{
				strCommand = value;
				lblName.Text = value;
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
			get
			{
				return this.arrDeviceName;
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
				strFormatType = value;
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
				strFormating = value;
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
				strDescription = value;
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
				strVariable = value;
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
				strIOType = value;
			}
		}
		/// <summary>
		/// Key and number come from the routine's running counter, e.g. a count of 3 gives key
		/// "STEP3", intState 3, and leaves the count at 4, so numbers are not reused within a
		/// routine.
		/// </summary>
		private void createNewState(string stateName, int CurrentStateNumber)
		{
			myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + myParent.StateOperation.dictStepCount[myParent.CurrentStepsName].ToString(), (object)this);
			intState = myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];
			myParent.StateOperation.dictStepCount[myParent.CurrentStepsName]++;
		}
		/// <summary>
		/// Waits for the worker thread, when one exists, before the base class removes the step.
		/// </summary>
		private void DeleteState()
		{
			if(thrStart != null)
			{
				thrStart.Join();
				thrStart.Abort();
			}
			
			base.DeleteState();
		}
		/// <summary>
		/// Places the box and links it according to the current selection. With nothing selected,
		/// or a stop step selected, it becomes the IN step at (30,30). A selected step without an
		/// output gets this box 20 pixels below it, e.g. a step at (100,50) with height 57 puts
		/// this at (100,127). A selected step that already has an output gets this box to its right
		/// at half its height, e.g. (201,78) for an 81x57 step at (100,50).
		/// </summary>
		private void SetConnection()
		{
			UserControl ucStepOut = null;

			if(myParent.StateOperation.objSelected == null)
			{
				myParent.StateOperation.IN = (object)this;
				this.Location = new Point(30,30);
			}
			else if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepStop))
			{
				myParent.StateOperation.IN = (object)this;
				this.Location = new Point(30,30);
			}
			else if(myParent.StateOperation.GetSelectedOut() == null)
			{
				ucStepOut = (UserControl)myParent.StateOperation.objSelected;
				Location = new Point(ucStepOut.Location.X, ucStepOut.Location.Y + ucStepOut.Height + 20);
				if(myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
				{
					// For a condition step the dialog picks the branch: OK links the TRUE output,
					// any other result links FALSE.
					ConditionalDialog dlgConditional = new ConditionalDialog();
					if(dlgConditional.ShowDialog() == DialogResult.OK)
					{
						myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this, usrLinkage.enumLinkageType.TRUE);
					}
					else
					{
						myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this, usrLinkage.enumLinkageType.FALSE);
					}
				}
				else
					myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this);
			}
			else
			{
				if(myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
				{
					if(((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE != null && ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE != null)
					{
						// Both branches are taken, so no link is made and the box keeps its
						// default location.
						MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step.");
					}
					else if(((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null && ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE == null)
					{
						ucStepOut = (UserControl)myParent.StateOperation.objSelected;
						this.Location = new Point(ucStepOut.Location.X + ucStepOut.Width + 20, ucStepOut.Location.Y + ucStepOut.Height/2);
						
						ConditionalDialog dlgConditional = new ConditionalDialog();
						if(dlgConditional.ShowDialog() == DialogResult.OK)
						{
							myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this, usrLinkage.enumLinkageType.TRUE);
						}
						else
						{
							myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this, usrLinkage.enumLinkageType.FALSE);
						}
					}
					else if(((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null)
					{
						ucStepOut = (UserControl)myParent.StateOperation.objSelected;
						this.Location = new Point(ucStepOut.Location.X + ucStepOut.Width + 20, ucStepOut.Location.Y + ucStepOut.Height/2);
						myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this, usrLinkage.enumLinkageType.FALSE);
					}
					else
					{
						ucStepOut = (UserControl)myParent.StateOperation.objSelected;
						this.Location = new Point(ucStepOut.Location.X + ucStepOut.Width + 20, ucStepOut.Location.Y + ucStepOut.Height/2);
						
						myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this, usrLinkage.enumLinkageType.TRUE);
					}
				}
				else
				{
					// Inserts this box into an existing chain: the old successor is saved, the
					// selected step's output is cleared and pointed here, and this box then takes
					// the old successor as its own output.
					object objTemp = myParent.StateOperation.GetSelectedOut();
					myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)null);
					ucStepOut = (UserControl)myParent.StateOperation.objSelected;
					this.Location = new Point(ucStepOut.Location.X + ucStepOut.Width + 20, ucStepOut.Location.Y + ucStepOut.Height/2);
					myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, (object)this);
					ObjectOUT = objTemp;
				}
			}
		}
		/// <summary>
		/// Background colours mark state: white is idle, light gray is selected, dim gray is chosen
		/// as a draw-line start.
		/// </summary>
		public override void DeSelect()
		{
			pnlBody.BackColor = Color.White;
		}
		public override void Selected()
		{
			pnlBody.BackColor = Color.LightGray;
			base.Selected();
		}
		public void SelectedDrawLine()
		{
			pnlBody.BackColor = Color.DimGray;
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
		public override void Run()
		{
			// Any exception from Execute is reported to the user here, and the caller of Run
			// never sees it.
			try
			{
				Execute(myParent.StateOperation.SingleStep);
			}
			catch(Exception ex)
			{
				MessageBox.Show("Subroutine \"" + Command + "\" stopped with an error:\n" + ex.Message, "Subroutine", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Does nothing but reset the colour when the box has no outgoing step. The outgoing step
		/// is captured first so it can be handed on once the subroutine finishes.
		/// </summary>
		public void Execute(bool SingleStep)
		{
			if(ObjectOUT != null)
			{
				object objTemp = ObjectOUT;
				if(SingleStep)
				{
					// In single-step mode the subroutine runs inside a modal dialog, and the next
					// step is only queued and highlighted when that dialog returns OK.
					Main objFormUserSubroutine = new Main("",Command, SubroutineAction.RUN_SINGESTEP);
					if(objFormUserSubroutine.ShowDialog() == DialogResult.OK)
					{
						myParent.StateOperation.NextToExecute = objTemp;
						myParent.StateOperation.Set_StepIn_Color(objTemp);
					}
				}
				else
				{
					// Otherwise the script is loaded into a hidden form, and only the first start
					// step found in its "&_Main_&" routine is run, synchronously. The form is then
					// disposed and execution continues with the outgoing step.
					string sFile = AppFrameWork.FWAppObj.GetAppPath() + "\\visualscripts\\" + Command + ".xml";
					Main objFormUserSubroutine = new Main(sFile, "");

                    foreach (KeyValuePair<string, object> objCurrent in objFormUserSubroutine.StateOperation.dictOverallRoutine["&_Main_&"])
                    {
                        if (objCurrent.Value.GetType() == typeof(usrStepStart))
                        {
                            (objCurrent.Value as usrStepStart).Run();
                            break;
                        }
                    }
					objFormUserSubroutine.Dispose();

					myParent.StateOperation.NextToExecute = objTemp;
					myParent.StateOperation.RunNext(objTemp);
				}
			}
			pnlBody.BackColor = Color.White;
		}
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if(myParent.StateOperation.ControlMove == true)
			{
				
			}
		}
		/// <summary>
		/// When waiting for a linkage and no OUT step is pending, the timer stops at once.
		/// Otherwise, on the seventh tick, a pending OUT step is linked to this box. A condition
		/// step asks OK or Cancel for TRUE or FALSE when both branches are free, takes whichever
		/// branch is free when one is, and is left alone when both are used.
		/// </summary>
		void tmrWait_Tick(object sender, EventArgs e)
		{
			if(myParent.StateOperation.OUT == null && enumWaitType == WaitType.Linkage)
			{
				tmrWait.Enabled = false;
				intCursorPoint = 20;
			}
			else
			{
				intCursorPoint += 10;
				if(intCursorPoint == 90)
				{
					switch(enumWaitType)
					{
							case WaitType.RightClick:
							{
								break;
							}
							case WaitType.Linkage:
							{
								if(myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition))
								{
									usrStepCondition objCondition = (usrStepCondition)myParent.StateOperation.OUT;
									if(objCondition.LinkageOUT_FALSE != null && objCondition.LinkageOUT_TRUE != null)
									{
										
									}
									else if(objCondition.LinkageOUT_FALSE == null && objCondition.LinkageOUT_TRUE == null)
									{
											if(MessageBox.Show("Select OK for True Statement.\nCancel for False.", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
												{
													myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, (object)this, usrLinkage.enumLinkageType.TRUE);
												}
												else
												{
													myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, (object)this, usrLinkage.enumLinkageType.FALSE);
												}
									}
											else if(objCondition.LinkageOUT_FALSE == null)
									{
										myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, (object)this, usrLinkage.enumLinkageType.FALSE);
									}
									else
									{
										myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, (object)this, usrLinkage.enumLinkageType.TRUE);
									}
								}
								else
								{
									myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, (object)this);
								}
								break;
							}
					}
					tmrWait.Enabled = false;
					intCursorPoint = 20;
				}
			}
		}
		/// <summary>
		/// Nothing happens in draw-line mode. A left-button move starts a drag that publishes this
		/// box as the moving IN step while it runs.
		/// </summary>
		void pnlBody_MouseMove(object sender, MouseEventArgs e)
		{
			if(myParent.StateOperation.DrawLine == true)
			{
				
			}
			else
			{
				if(e.Button == MouseButtons.Left)
				{
					BeingHeldDown = true;
		            this.BringToFront();
				    myParent.StateOperation.ControlMove = true;
				
				    myParent.StateOperation.CurrentMove = this;
				    myParent.StateOperation.IN = (object)this;
				    enumWaitType = WaitType.Linkage;
				    HideIndices();
				    
					Point pntOriginal = Location;
					// Releasing capture and sending a non-client button-down on the caption hands
					// the drag to Windows' own move loop. SendMessage returns only when the button
					// is released, so the lines below run once, after the drop.
					CStepControl.ReleaseCapture();
					CStepControl.SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
					Point pt = Location;
					
					ShowIndices();
					
			
			
				    myParent.StateOperation.ControlMove = false;
				    myParent.StateOperation.CurrentMove = null;
					myParent.StateOperation.OUT = null;
				    myParent.StateOperation.IN = null;
					
				    myParent.StatePanel.AutoScroll = true;
					myParent.StatePanel.Focus();
					
					// Copies the process panel's scroll range and position to StatePanel, using a
					// maximum of 100 and a position of 0 for any hidden scrollbar.
					int HorizontalScrollDistance = myParent.pnlProcess.HorizontalScroll.Value;
					int VerticalScrollDistance = myParent.pnlProcess.VerticalScroll.Value;

					if(myParent.pnlProcess.HorizontalScroll.Visible == false)
					{
						myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
						myParent.StatePanel.AutoScrollHPos = 0;
						HorizontalScrollDistance = 0;
					}
					else
					{
						myParent.StatePanel.AutoScrollHorizontalMaximum = myParent.pnlProcess.HorizontalScroll.Maximum;
						myParent.StatePanel.AutoScrollHPos = myParent.pnlProcess.HorizontalScroll.Value;
					}

					if(myParent.pnlProcess.VerticalScroll.Visible == false)
					{
						myParent.StatePanel.AutoScrollVerticalMaximum = 100;
						myParent.StatePanel.AutoScrollVPos = 0;
						VerticalScrollDistance = 0;
					}
					else
					{
						myParent.StatePanel.AutoScrollVerticalMaximum = myParent.pnlProcess.VerticalScroll.Maximum;
						myParent.StatePanel.AutoScrollVPos = myParent.pnlProcess.VerticalScroll.Value;
					}
					
					// Keeps the box from landing left of or above the scrolled content origin,
					// e.g. with a horizontal scroll of 40 a drop at X -60 gives -20, below 0, so X
					// becomes -40.
					if(Location.X + HorizontalScrollDistance < 0)
						Location = new Point(-HorizontalScrollDistance, Location.Y);
					if(Location.Y + VerticalScrollDistance < 0)
						Location = new Point(Location.X, -VerticalScrollDistance);
					
					InvalidateLinkage();
				    myParent.StateOperation.SetDeselect();
				    myParent.StateOperation.objSelected = (object)this;
				    Selected();
				}
				// After a drag, the first other step whose bounds overlap this box and that has no
				// output is selected, and this box is linked after it.
				if(e.Button == MouseButtons.None && BeingHeldDown == true)
				{
					BeingHeldDown = false;
					foreach(Control obj in myParent.pnlProcess.Controls)
					{
						if(obj is CStepControl && obj.Equals(this) == false)
						{
							CStepControl currentTask = obj as CStepControl;
							if(currentTask != null)
							{
								if(Bounds.IntersectsWith(currentTask.Bounds))
								{
									if(currentTask.ObjectOUT == null)
									{
									    myParent.StateOperation.SetDeselect();
										myParent.StateOperation.objSelected = currentTask;
										currentTask.Selected();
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
		/// In draw-line mode the selection is cleared. A first click on a box without an output
		/// marks it as the line start. A click on a different box then links start to here with the
		/// current line type and leaves draw-line mode. Outside that mode a click simply selects
		/// the box.
		/// </summary>
		void pnlBody_Click(object sender, EventArgs e)
		{
			if(myParent.StateOperation.DrawLine == true)
			{
				myParent.StateOperation.SetDeselect();
				myParent.StateOperation.objSelected = null;
				
				if(myParent.StateOperation.objDrawLineStart == null)
				{
					if(ObjectOUT == null)
					{
						myParent.StateOperation.objDrawLineStart = (object)this;
						SelectedDrawLine();
					}
				}
				else if(myParent.StateOperation.objDrawLineEnd == null)
				{
				    if(myParent.StateOperation.objDrawLineStart != (object)this)
				    {
						myParent.ClearFollwer();
						myParent.StateOperation.SetDeselectStart();
						myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objDrawLineStart, (object)this, myParent.StateOperation.enumDrawLineType);
						myParent.StateOperation.objDrawLineStart = null;
						myParent.StateOperation.DrawLine = false;
				    }
				    
				}
			}
			else
			{
				myParent.StateOperation.SetDeselect();
				myParent.StateOperation.objSelected = (object)this;
				Selected();
			}
		}
		void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Deletion is allowed only while the parent is in NEW, NONE or the zero action; in any
			// other action the menu item does nothing.
			if (myParent.mSubroutineAction == SubroutineAction.NEW || myParent.mSubroutineAction == 0 || myParent.mSubroutineAction == SubroutineAction.NONE)
			{
				DeleteState();
				Dispose();
			}
		}
		/// <summary>
		/// Runs the whole subroutine whatever the SingleStep setting is, and without Run's error
		/// dialog around it.
		/// </summary>
		void executeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Execute(false);
		}
		
		/// <summary>
		/// Opens the subroutine's script in a new modal Main window.
		/// </summary>
		void viewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string sFile = AppFrameWork.FWAppObj.GetAppPath() + "\\visualscripts\\" + Command + ".xml";
			Main objFormUserSubroutine = new Main(sFile, "");
			
			objFormUserSubroutine.ShowDialog();
		}
		/// <summary>
		/// Title text is dim gray on the bright scheme and white otherwise, so it stays readable
		/// against the background.
		/// </summary>
		public override void InvalidateTopText()
		{
			base.InvalidateTopText();
			if(myParent.bBrightScheme==true)
			{
				lblTitle.ForeColor = Color.DimGray;
			}
			else
			{
				lblTitle.ForeColor = Color.White;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds an 81x57 box: lblTitle on top, then pnlBody holding the goldenrod strip panel1
		/// (which becomes PnlMain) and the name label. panel1, pnlBody and lblTitle share the click
		/// and mouse-move handlers, so clicks and drags there behave the same. lblName has only the
		/// click handler.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			pnlBody = new Panel();
			contextMenuStrip1 = new ContextMenuStrip(components);
			executeToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			viewToolStripMenuItem = new ToolStripMenuItem();
			deleteToolStripMenuItem = new ToolStripMenuItem();
			panel1 = new Panel();
			lblName = new Label();
			lblTitle = new Label();
			tmrWait = new System.Windows.Forms.Timer(components);
			pnlBody.SuspendLayout();
			contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBody
			// 
			pnlBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			pnlBody.BackColor = SystemColors.ControlLightLight;
			pnlBody.BorderStyle = BorderStyle.FixedSingle;
			pnlBody.ContextMenuStrip = contextMenuStrip1;
			pnlBody.Controls.Add(panel1);
			pnlBody.Controls.Add(lblName);
			pnlBody.Location = new Point(0, 14);
			pnlBody.Margin = new Padding(2, 2, 2, 2);
			pnlBody.Name = "pnlBody";
			pnlBody.Size = new Size(81, 42);
			pnlBody.TabIndex = 1;
			pnlBody.Click += new EventHandler(pnlBody_Click);
			pnlBody.MouseMove += new MouseEventHandler(pnlBody_MouseMove);
			// 
			// contextMenuStrip1
			// 
			contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
				executeToolStripMenuItem,
				toolStripSeparator1,
				viewToolStripMenuItem,
				deleteToolStripMenuItem});
			contextMenuStrip1.Name = "contextMenuStrip1";
			contextMenuStrip1.Size = new Size(115, 76);
			// 
			// executeToolStripMenuItem
			// 
			executeToolStripMenuItem.Name = "executeToolStripMenuItem";
			executeToolStripMenuItem.Size = new Size(114, 22);
			executeToolStripMenuItem.Text = "Execute";
			executeToolStripMenuItem.Click += new EventHandler(executeToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(111, 6);
			// 
			// viewToolStripMenuItem
			// 
			viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			viewToolStripMenuItem.Size = new Size(114, 22);
			viewToolStripMenuItem.Text = "View";
			viewToolStripMenuItem.Click += new EventHandler(viewToolStripMenuItem_Click);
			// 
			// deleteToolStripMenuItem
			// 
			deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			deleteToolStripMenuItem.Size = new Size(114, 22);
			deleteToolStripMenuItem.Text = "Delete";
			deleteToolStripMenuItem.Click += new EventHandler(deleteToolStripMenuItem_Click);
			// 
			// panel1
			// 
			panel1.BackColor = Color.DarkGoldenrod;
			panel1.BorderStyle = BorderStyle.FixedSingle;
			panel1.ContextMenuStrip = contextMenuStrip1;
			panel1.Dock = DockStyle.Top;
			panel1.Location = new Point(0, 0);
			panel1.Margin = new Padding(2, 2, 2, 2);
			panel1.Name = "panel1";
			panel1.Size = new Size(79, 15);
			panel1.TabIndex = 3;
			panel1.Click += new EventHandler(pnlBody_Click);
			panel1.MouseMove += new MouseEventHandler(pnlBody_MouseMove);
			// 
			// lblName
			// 
			lblName.AutoSize = true;
			lblName.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			lblName.Location = new Point(1, 27);
			lblName.Margin = new Padding(2, 0, 2, 0);
			lblName.Name = "lblName";
			lblName.Size = new Size(59, 13);
			lblName.TabIndex = 2;
			lblName.Text = "Sub Name:";
			lblName.Click += new EventHandler(pnlBody_Click);
			// 
			// lblTitle
			// 
			lblTitle.AutoSize = true;
			lblTitle.Font = new Font("Tahoma", 6F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			lblTitle.ForeColor = Color.DimGray;
			lblTitle.Location = new Point(2, 0);
			lblTitle.Margin = new Padding(2, 0, 2, 0);
			lblTitle.Name = "lblTitle";
			lblTitle.Size = new Size(43, 10);
			lblTitle.TabIndex = 3;
			lblTitle.Text = "SubRoutine";
			lblTitle.Click += new EventHandler(pnlBody_Click);
			lblTitle.MouseMove += new MouseEventHandler(pnlBody_MouseMove);
			// 
			// tmrWait
			// 
			tmrWait.Tick += new EventHandler(tmrWait_Tick);
			// 
			// usrStepSubroutine
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(lblTitle);
			this.Controls.Add(pnlBody);
			this.Margin = new Padding(2, 2, 2, 2);
			this.Name = "usrStepSubroutine";
			this.Size = new Size(81, 57);
			pnlBody.ResumeLayout(false);
			pnlBody.PerformLayout();
			contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
