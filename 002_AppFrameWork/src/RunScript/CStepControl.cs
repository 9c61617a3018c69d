/*
 * Defines serializable step description types and CStepControl, the base user control for one step
 * on the script designer canvas. A step keeps a list of incoming linkages and up to three outgoing
 * targets: plain, TRUE and FALSE. Setting an output target builds a usrLinkage, registers it with
 * the parent's StateOperation and adds it to pnlProcess. Setting that target to null tears the
 * linkage down. Selecting a step places the parent's four shared Indice markers on its corners.
 * Dragging goes through SendMessage, which uses user32 on Windows and a managed loop on Mono, and
 * the step is then clamped back inside the scrolled panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace RunScript
{
	/// <summary>
	/// Plain data record for one step: its position, size, parameter list, output step names and
	/// command, device and equipment strings.
	/// </summary>
	[Serializable]
	public class StateInfo
	{
		public System.Drawing.Point Location;
		public System.Drawing.Size size;
		public List<ParamInfo> lstParam;
		public string StateName = "";
		public string StateOut = "";
		public string StateOut_False = "";
		public string CommandName = "";
		public string IOType = "";
		public string Device = "";
		public string EquipmmentType = "";

		public StateInfo()
		{
		}
		
	}

	public class EquipmentInfo
	{
		public string EquipmentName;
		public string EquipmenType;

		public EquipmentInfo() { }
	
	}
	

	public class ParamInfo
	{
		public string ParamName;
		public string ParamType;
		public string ParamValue;
		public string ParamValueType;

		public ParamInfo()
		{
		}
	}


	public class CStepControl : System.Windows.Forms.UserControl
	{
		public Main myParent;

		public enum WaitType:int
		{
			RightClick = 0,
			Linkage
		}

		public enum HitTest : int
		{
			HTCAPTION = 2
		}

		#region Methods

		// **Overidable
		public virtual void Run()
		{
			// No Default Actions
		}

		/// <summary>
		/// Centres each of the parent's four shared Indice markers on one corner of this control,
		/// sets this control as their focus and raises them. For example, with an Indice 8 wide and
		/// this control at Left 100, Top 50, the first marker lands at (96, 46). Any exception,
		/// such as a missing parent, is swallowed.
		/// </summary>
		public virtual void Selected()
		{
			try
			{
				
				int intIndiceSideWidth = myParent.Indice_1.Width / 2;
				// First Indice
				myParent.Indice_1.FocusedControl = this;
				myParent.Indice_1.Location = new System.Drawing.Point(this.Left - intIndiceSideWidth, this.Top - intIndiceSideWidth);
				myParent.Indice_1.Visible = true;
				myParent.Indice_1.BringToFront();

				// Second Indice
				myParent.Indice_2.FocusedControl = this;
				myParent.Indice_2.Location = new System.Drawing.Point(this.Right - intIndiceSideWidth, this.Top - intIndiceSideWidth);
				myParent.Indice_2.Visible = true;
				myParent.Indice_2.BringToFront();

				// Third Indice
				myParent.Indice_3.FocusedControl = this;
				myParent.Indice_3.Location = new System.Drawing.Point(this.Left - intIndiceSideWidth, this.Bottom - intIndiceSideWidth);
				myParent.Indice_3.Visible = true;
				myParent.Indice_3.BringToFront();

				// Fourth Indice
				myParent.Indice_4.FocusedControl = this;
				myParent.Indice_4.Location = new System.Drawing.Point(this.Right - intIndiceSideWidth, this.Bottom - intIndiceSideWidth);
				myParent.Indice_4.Visible = true;
				myParent.Indice_4.BringToFront();
			}
			catch(Exception)
			{
			}
		}

		public virtual void DeSelect()
		{
		}	

		/// <summary>
		/// Setting each output target to null runs that property's teardown, which disposes the
		/// outgoing linkage. Each incoming linkage then has its source's matching output cleared
		/// and is disposed. Finally the step is dropped from the current routine's dictionary under
		/// "STEP" plus its state number, for example "STEP3".
		/// </summary>
		protected virtual void DeleteState()
		{
			try
			{
				if (LinkageOUT_TRUE!=null)
				{
					ObjectOUT_TRUE = null;
				}

				if (LinkageOUT_FALSE!=null)
				{
					ObjectOUT_FALSE = null;				
				}

				if (LinkageOUT!=null)
				{
					ObjectOUT = null;				
				}				

				// Clear Linkages
				ArrayList arrTemp = new ArrayList();
				// Incoming linkages are first copied to a separate list, because removing items
				// from arrLinkageIN while enumerating it would throw.
				foreach (usrLinkage objLinkage in arrLinkageIN)
				{
					arrTemp.Add(objLinkage);
				}
				
				foreach (System.Windows.Forms.UserControl ctrlLinkage in arrTemp)
				{
					usrLinkage objLinkage = (usrLinkage)ctrlLinkage;

					myParent.StateOperation.ClearOutLinkage(objLinkage.ControlStart,objLinkage.LinkageType);
					arrLinkageIN.Remove(objLinkage);
					objLinkage.Dispose();
				}
				arrLinkageIN.Clear();

				if (myParent.StateOperation.objSelected == this)
				{
					myParent.StateOperation.objSelected = null;
				}

				// Remove from Collection of Scripts
				myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Remove("STEP" + intState.ToString());

				this.HideIndices();
            }
            catch (Exception)
			{
				MessageBox.Show("Error Deleting State");
			}
		}

		public virtual void HighlightBreakpoint()
		{
		
		}

		public virtual void InvalidateTopText()
		{
		}


		#endregion

		#region Drawing for Resizing Imports and Declarations
		/// <summary>
		/// Standard Win32 values. A non-client left button down on the caption makes Windows start
		/// its own window-move loop.
		/// </summary>
		protected const int WM_NCLBUTTONDOWN = 161;
		protected const int HT_CAPTION = 2;		
		private const int WM_NCHITTEST=0x0084;
		protected const int HTCAPTION = 2;

		[DllImport("user32.dll", EntryPoint = "LoadCursorFromFile")]
		public static extern IntPtr LoadCursorFromFile(string fileName);

		[DllImport("user32.dll", EntryPoint = "SetCursor")]
		public static extern IntPtr SetCursor(IntPtr cursorHandle);

		[DllImport("user32.dll", EntryPoint = "DestroyCursor")]
		private static extern uint NativeDestroyCursor(IntPtr cursorHandle);

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern int NativeSendMessage(IntPtr hWnd, int Msg, int wParam,int lParam);

		[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
		private static extern bool NativeReleaseCapture();

		// Mono has no user32: there the caption drag is done here, blocking like the Windows move
		// loop until the left button is released, the step following the mouse. DestroyCursor
		// leaves the managed cursor to the runtime there.
		private static readonly bool blnMono = Type.GetType("Mono.Runtime") != null;
		/// <summary>
		/// Re-entry guard for the Mono drag loop. Application.DoEvents can dispatch another
		/// MouseMove that calls SendMessage again while a drag is already running.
		/// </summary>
		private static bool blnManagedDrag = false;

		/// <summary>
		/// On Windows this forwards to user32. On Mono it only handles a caption button-down for a
		/// live control and moves that control by the cursor's change each 10 ms until the left
		/// button is up. For example, a cursor going from (200,100) to (215,95) shifts the control
		/// by (15,-5). Every other case returns 0 without doing anything.
		/// </summary>
		public static int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam)
		{
			if (!blnMono)
				return NativeSendMessage(hWnd, Msg, wParam, lParam);
			Control ctrl = Control.FromHandle(hWnd);
			if (ctrl == null || Msg != WM_NCLBUTTONDOWN || wParam != HT_CAPTION || blnManagedDrag)
				return 0;
			blnManagedDrag = true;
			try
			{
				Point ptLast = Cursor.Position;
				while (Control.MouseButtons == MouseButtons.Left && !ctrl.IsDisposed)
				{
					Application.DoEvents();
					Point ptNow = Cursor.Position;
					ctrl.Location = new Point(ctrl.Left + ptNow.X - ptLast.X, ctrl.Top + ptNow.Y - ptLast.Y);
					ptLast = ptNow;
					System.Threading.Thread.Sleep(10);
				}
			}
			finally
			{
				blnManagedDrag = false;
			}
			return 0;
		}

		public static bool ReleaseCapture()
		{
			return blnMono ? true : NativeReleaseCapture();
		}

		public static uint DestroyCursor(IntPtr cursorHandle)
		{
			// On Mono this reports success, since a nonzero value is what DestroyCursor returns
			// when it succeeds.
			return blnMono ? 1u : NativeDestroyCursor(cursorHandle);
		}
		#endregion
		
		#region Attributes

		// States Attributes
		bool isBreakpoint = false,isSelected=false;
		string strDescription = string.Empty;
		public bool CanDelete=true;
		public bool isLock=false;
		public bool CanResize=true;
		public bool isGrouped=false;
		public string GroupName="";


		// Control variables [Private]
		
		protected System.Collections.ArrayList arrLinkageIN = new System.Collections.ArrayList(); //Collection of linkage objects which contains objOUT as the output destination
		private object objOUT = null;
		protected object objOUT_TRUE = null;
		protected object objOUT_FALSE = null;
		
		private usrLinkage objLinkageOUT = null;
		private usrLinkage objLinkageOUT_TRUE = null;
		private usrLinkage objLinkageOUT_FALSE = null;

		// Control variables [Protected]
		private System.Windows.Forms.Control ctrlPanel = null;

		// Run-Time State
		protected int intState = -1;
		/// <summary>
		/// Becomes Linkage once the user starts dragging this step in BaseMouseMove.
		/// </summary>
		public WaitType enumWaitType = WaitType.RightClick;

		#endregion

		#region Properties
		public CStepControl()
		{
			// NA
		}

		public CStepControl(Main Parent)
		{
			myParent = Parent;
		}

		/// <summary>
		/// Hides the four shared markers. They belong to the parent, so this affects whichever step
		/// currently shows them.
		/// </summary>
		protected void HideIndices()
		{
			myParent.Indice_1.Visible = false;
			myParent.Indice_2.Visible = false;
			myParent.Indice_3.Visible = false;
			myParent.Indice_4.Visible = false;
		}

		protected void ShowIndices()
		{
			myParent.Indice_1.Visible = true;
			myParent.Indice_2.Visible = true;
			myParent.Indice_3.Visible = true;
			myParent.Indice_4.Visible = true;
		}
		
		/// <summary>
		/// Redraws every linkage that touches this step, both incoming and outgoing. Call it after
		/// the step moves. Exceptions are swallowed.
		/// </summary>
		public void InvalidateLinkage()
		{
			try
			{
				foreach(usrLinkage objLinkage in arrLinkageIN)
				{
					objLinkage.InvalidateLinkage();
				}
				if (LinkageOUT!= null)
					LinkageOUT.InvalidateLinkage();
				if (LinkageOUT_TRUE != null)
					LinkageOUT_TRUE.InvalidateLinkage();
				if (LinkageOUT_FALSE != null)
					LinkageOUT_FALSE.InvalidateLinkage();
			}
			catch(Exception)
			{
			}		
		}
		
		/// <summary>
		/// The base version only clears the current selection. Subclasses can extend it to do the
		/// copy.
		/// </summary>
		public virtual void DuplicateThisNode()
		{
			myParent.StateOperation.SetDeselect();
			myParent.StateOperation.objSelected = null;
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

		public System.Windows.Forms.Control PnlMain
		{
			get { return ctrlPanel; }
			set { ctrlPanel = value; }
		}

		public bool StepSelected
		{
			get
			{
				return isSelected;
			}
			// Calls Selected or DeSelect on every assignment, even when the value does not change.
			set
			{
				isSelected = value;
				if (isSelected)
				{
					Selected();
				}
				else
				{
					DeSelect();
				}
		
			}
		}

		public bool Breakpoint
		{
			get
			{
				return isBreakpoint;
			}
			set
			{
				isBreakpoint = value;
				if (isBreakpoint)
				{					
					Selected();
				}
				else
				{					
					DeSelect();
				}

			}
		}
		
		/// <summary>
		/// Returns the live list rather than a copy, so callers can change this step's incoming
		/// linkages through it.
		/// </summary>
		public System.Collections.ArrayList arrLinkageIn		
		{
			get { return arrLinkageIN;}
		}

		/// <summary>
		/// Write-only. Each assignment appends to the list with no duplicate check, so assigning
		/// the same linkage twice stores it twice.
		/// </summary>
		public usrLinkage LinkageIN
		{
			set	{arrLinkageIN.Add(value);}
		}
		
		public usrLinkage LinkageOUT
		{
			get	{return objLinkageOUT;}
			set	{objLinkageOUT = value;}
		}

		public object ObjectOUT
		{
			get	{return objOUT;}
			set	
			{
				// Null means disconnect: StateOperation is told to remove the old incoming linkage
				// from the old target, then the linkage control is disposed and cleared.
				if (value==null)
				{
                    myParent.StateOperation.ClearINLinkage(objOUT,LinkageOUT);

                    if (LinkageOUT != null)
					{
						LinkageOUT.Dispose();						
						LinkageOUT = null;
					}
					objOUT = value;					
				}
				else
				{
					// Builds a new plain linkage from this step to the target and registers it as
					// one of the target's incoming linkages. It is then added to pnlProcess so it
					// draws, and painted right away.
					objOUT = value;
					string strName = myParent.StateOperation.GetControlName(objOUT);

					usrLinkage objLinkage = new usrLinkage(myParent);
					objLinkage.ControlStart = this;
					objLinkage.ControlEnd = objOUT;

					// Input the Linkage in Operation class
					myParent.StateOperation.SetIN(objOUT, objLinkage);

					LinkageOUT = objLinkage;
					
					myParent.pnlProcess.Controls.Add(objLinkage);					
					objLinkage.InvalidateLinkage();
					
				}
			}
		}

		public usrLinkage LinkageOUT_TRUE
		{
			get	{return objLinkageOUT_TRUE;}
			set	{objLinkageOUT_TRUE = value;}
		}

		public usrLinkage LinkageOUT_FALSE
		{
			get	{return objLinkageOUT_FALSE;}
			set	{objLinkageOUT_FALSE = value;}
		}

		public object ObjectOUT_TRUE
		{
			get	{return objOUT_TRUE;}
			set	
			{
				
				if (value==null)
				{
					// The same teardown as ObjectOUT, but for the TRUE branch.
					myParent.StateOperation.ClearINLinkage(objOUT_TRUE,LinkageOUT_TRUE);
					if (LinkageOUT_TRUE!=null)
					LinkageOUT_TRUE.Dispose();
					LinkageOUT_TRUE = null;

					objOUT_TRUE = value;					
				}
				else
				{
					objOUT_TRUE = value;
					string strName = myParent.StateOperation.GetControlName(objOUT_TRUE);

					usrLinkage objLinkage = new usrLinkage(myParent);
					objLinkage.ControlStart = this;
					objLinkage.ControlEnd = objOUT_TRUE;

					// Marks this as the TRUE branch. DeleteState passes this type to
					// ClearOutLinkage so the source clears the matching output.
					objLinkage.LinkageType =usrLinkage.enumLinkageType.TRUE;

					// Input the Linkage in Operation class
					myParent.StateOperation.SetIN(objOUT_TRUE, objLinkage);

					LinkageOUT_TRUE = objLinkage;
					
					myParent.pnlProcess.Controls.Add(objLinkage);					
					objLinkage.InvalidateLinkage();
				}
			}
		}

		public object ObjectOUT_FALSE
		{
			get	{return objOUT_FALSE;}
			set	
			{
				
				if (value == null)
				{
					myParent.StateOperation.ClearINLinkage(objOUT_FALSE,LinkageOUT_FALSE);
					if (LinkageOUT_FALSE != null)
						LinkageOUT_FALSE.Dispose();
					LinkageOUT_FALSE = null;

					objOUT_FALSE = value;					
				}
				else
				{
					objOUT_FALSE = value;
					string strName = myParent.StateOperation.GetControlName(objOUT_FALSE);

					usrLinkage objLinkage = new usrLinkage(myParent);
					objLinkage.ControlStart = this;
					objLinkage.ControlEnd = objOUT_FALSE;
					// Marks this as the FALSE branch, so it can be told apart from the TRUE and
					// plain outputs of the same step.
					objLinkage.LinkageType = usrLinkage.enumLinkageType.FALSE;

					// Input the Linkage in Operation class
					myParent.StateOperation.SetIN(objOUT_FALSE, objLinkage);

					LinkageOUT_FALSE = objLinkage;
					
					myParent.pnlProcess.Controls.Add(objLinkage);					
					objLinkage.InvalidateLinkage();
				}
			}
		}

		public int State
		{
			get	{return intState;}
			set	{intState = value;}
		}		
		#endregion


		/// <summary>
		/// While StateOperation is drawing a line this does nothing. With the left button down, it
		/// records this step as the one moving, hides the markers and hands the drag to
		/// SendMessage, which blocks until the button is released. Afterwards it resets the move
		/// state, clamps the position and reselects this step.
		/// </summary>
		public void BaseMouseMove(object sender, MouseEventArgs e)
		{
			if (myParent.StateOperation.DrawLine)
			{
			}
			else
			{
				// Move the object to where the user wants it
				if (e.Button == MouseButtons.Left)
				{
					this.BringToFront();
					myParent.StateOperation.ControlMove = true;
					myParent.StateOperation.CurrentMove = this;
					myParent.StateOperation.IN = this;

					enumWaitType = WaitType.Linkage;
					
					HideIndices();
					Point P1 = this.Location;
					// Mouse capture must be released first, otherwise the caption button-down
					// message does not start the window-move loop.
					ReleaseCapture();
					SendMessage(this.Handle, CStepControl.WM_NCLBUTTONDOWN, CStepControl.HT_CAPTION, 0);
					Point P2 = this.Location;

					ShowIndices();
					
					myParent.StateOperation.ControlMove = false;
					myParent.StateOperation.CurrentMove = null;
					myParent.StateOperation.OUT = null;
					myParent.StateOperation.IN = null;

					myParent.StatePanel.AutoScroll = true;
					myParent.StatePanel.Focus();

                    bool isHorizontalScrolled = myParent.StatePanel.HorizontalScroll.Visible;
					   bool isVerticalScrolled = myParent.StatePanel.VerticalScroll.Visible;

					   int intScrollHPos = myParent.StatePanel.AutoScrollHPos;
					   int intScrollVPos = myParent.StatePanel.AutoScrollVPos;

					   //Statement below just to ensure we are actually reseting the scroll

					   if (isHorizontalScrolled == false)
					   {
						   // With no scrollbar showing, the offset is taken as 0, so the step is
						   // clamped to a coordinate of 0 or more.
						   myParent.StatePanel.AutoScrollHPos = 0;
						   intScrollHPos = 0;
					   }

					if (isVerticalScrolled == false)
					{
						myParent.StatePanel.AutoScrollVPos = 0;
						intScrollVPos = 0;
					}

					// Stops the step from being dragged past the scrolled origin. For example,
					// with HPos 30 and X -50, the sum is -20, so X becomes -30.
					if (this.Location.X+intScrollHPos < 0)
						{this.Location = new Point(-intScrollHPos,this.Location.Y);}

					if (this.Location.Y + intScrollVPos < 0)
						{this.Location = new Point(this.Location.X, -intScrollVPos);}

					// Linkages are redrawn only after the final position is settled, so they
					// follow any clamping.
					InvalidateLinkage();
					myParent.StateOperation.SetDeselect();
					myParent.StateOperation.objSelected = this;
					this.Selected();
				}
				
			}
		}


		
	}
}
