/*
 * Draws a right-angled arrow from one control (mStart) to another (mEnd) on the parent panel, and
 * offers a Delete menu for it. InvalidateLinkage leads to SetLocationLine, which asks GetPosition2
 * where the end lies relative to the start, picks one anchor point on each box edge, and hands
 * both to DrawLine. DrawLine builds a GraphicsPath of two or three segments plus an optional T/F
 * label, shifted by the parent panel's scroll offsets. RegionOfStroke turns the stroked path into
 * this control's Region and Bounds. Hovering recolours the arrow, and the right-click Delete asks
 * the parent's StateOperation to clear the start's outgoing linkage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RunScript
{
	public class usrLinkage : UserControl
	{
		#region Class-Level Declarations
		private bool mIsLineFollower = false;
		public bool IsLineFollower
		{
			get { return mIsLineFollower; }
			set { mIsLineFollower = value; }
		}

		/// <summary>
		/// Source of the scroll offsets, colour scheme, subroutine action and StateOperation. It is
		/// read on every draw and delete, so it must not be null.
		/// </summary>
		private Main myParent; 

		/// <summary>
		/// Read only by GetPosition; drawing and deletion go through mStart and mEnd instead.
		/// </summary>
		private Control mFrom = null;
		private Control mTo = null;

		/// <summary>
		/// Typed as object, but every use casts it to Control, so any other value throws
		/// InvalidCastException.
		/// </summary>
		private object mStart= null;
		private object mEnd = null;
		
		/// <summary>
		/// TRUE and FALSE add a "T" or "F" label beside the start point; EITHER adds none.
		/// </summary>
		public enum enumLinkageType {TRUE,FALSE,EITHER };
		private int intLinkageID=-1;
		private enumLinkageType EnumLinkageType =enumLinkageType.EITHER;

		private System.Drawing.Color ColorPen = Color.Gray;
		private System.Drawing.Color xColor = Color.LightGray;
		private System.Drawing.Color yColor = Color.Red;

		private AdjustableArrowCap mArrowStart = new AdjustableArrowCap(4, 5, true);
		/// <summary>
		/// Filled cap 4 wide and 5 high, set as the pen's end cap so the head sits on the last
		/// point of the figure.
		/// </summary>
		private AdjustableArrowCap mArrowEnd   = new AdjustableArrowCap(4,5,true);

		private DashStyle mDashStye = DashStyle.Solid;

		#endregion

		#region Properties
		public Control ControlFrom
		{
			get { return mFrom; }
			set { mFrom = value; }
		}

		public Control ControlTo
		{get { return mTo; }
			set { mTo = value; }
		}

		public object ControlStart
		{
			get { return mStart; }
			set { mStart = value; }
		}

		public object ControlEnd
		{
			get { return mEnd; }
			set { mEnd = value; }
		}

		public enumLinkageType LinkageType
		{
			get { return EnumLinkageType; }
			set { EnumLinkageType = value; }
		}

		public int LinkageID
		{
			get { return intLinkageID; }
			set { intLinkageID = value; }		
		}
		#endregion
		
		public usrLinkage(Main Parent)
		{
			myParent=Parent; 
			InitializeComponent();
		}

		public usrLinkage(Main Parent, bool isLineFollower)
		{
			mIsLineFollower = isLineFollower;
			myParent = Parent;
			InitializeComponent();
		}

		public void InvalidateLinkage()
		{
			// Both endpoints must be set before any geometry is computed; otherwise nothing is
			// redrawn and the old region and bounds stay.
			if ((Control)ControlStart == null || (Control)ControlEnd == null)
				return;

			SetLocationLine();
		}

		/// <summary>
		/// Chooses the edge anchors from the position code. For example, take a start at Left 0,
		/// Right 100, Top 0, Bottom 50, and an end at Left 200, Top 100, Width 40. The code is 33,
		/// so P1 is the right-edge middle (100,25) and P2 is the top-edge middle (220,100).
		/// </summary>
		private void SetLocationLine()
		{
			Control c1=(Control)mStart;
			Control c2=(Control)mEnd;
			Point P1 = new Point(0,0);
			Point P2 = new Point(0, 0);

			var position = GetPosition2();
			switch (position)
			{
				case 11:   P1 = new Point(c1.Left, c1.Top + c1.Height / 2); P2 = new Point(c2.Left + c2.Width / 2, c2.Bottom); break;
				case 12:   P1 = new Point(c1.Left, c1.Top + c1.Height / 2); P2 = new Point(c2.Right, c2.Top + c2.Height / 2); break;
				case 13:   P1 = new Point(c1.Left, c1.Top + c1.Height / 2); P2 = new Point(c2.Left + c2.Width / 2, c2.Top); break;
				case 21: P1 = new Point(c1.Left+c1.Width/2, c1.Top); P2 = new Point(c2.Left +c2.Width/2, c2.Bottom); break;
				case 22: P1 = new Point(c1.Left+c1.Width/2, c1.Top); P2 = new Point(c2.Left + c2.Width / 2, c2.Bottom); break;
				case 23: P1 = new Point(c1.Left + c1.Width / 2, c1.Bottom); P2 = new Point(c2.Left + c2.Width / 2, c2.Top); break;
				case 31: P1 = new Point(c1.Right, c1.Top + c1.Height / 2); P2 = new Point(c2.Left + c2.Width / 2, c2.Bottom); break;
				case 32: P1 = new Point(c1.Right, c1.Top + c1.Height / 2); P2 = new Point(c2.Left, c2.Top + c2.Height / 2); break;
				case 33: P1 = new Point(c1.Right, c1.Top + c1.Height / 2); P2 = new Point(c2.Left + c2.Width / 2, c2.Top); break;
				default: break;
			}
			DrawLine(P1, P2,position);

		}

		/// <summary>
		/// Tens digit: where the end lies horizontally (1 fully left, 2 columns overlap, 3 fully
		/// right). Units digit: where it lies vertically (1 fully above, 2 rows overlap, 3 fully
		/// below). Comparisons are strict, so edges that touch count as overlap.
		/// </summary>
		private int GetPosition2() {
			Control c1 = (Control)mStart;
			Control c2 = (Control)mEnd;
			if (c2.Left >c1.Right )
			{
				if (c2.Bottom < c1.Top)
				{
					return 31;
				}
				else if (c2.Top > c1.Bottom)
				{
					return 33;
				}
				else {
					return 32;
				}
			}
			else if (c2.Right < c1.Left)
			{
				if(c2.Bottom <c1.Top)
				{
					return 11;
				}
				else if (c2.Top > c1.Bottom)
				{
					return 13;
				} 
				else {
					return 12;
				}
			}
			else {
				if (c2.Bottom < c1.Top)
				{
					return 21;
				}
				else if (c2.Top > c1.Bottom)
				{
					return 23;
				}
				else {
					return 22;
				}
			}
			
		}

		/// <summary>
		/// Codes ControlTo's place around ControlFrom as 1 to 8. The tests run in order, so the
		/// corner cases are checked before the plain side ones. A case that matches none of them,
		/// such as overlapping boxes, returns 2.
		/// </summary>
		private int GetPosition()
		{
			if (ControlTo.Left > ControlFrom.Right && ControlTo.Top > ControlFrom.Bottom)
				return 3;
			else if (ControlTo.Left > ControlFrom.Right && ControlTo.Bottom < ControlFrom.Top)
				return 1;
			else if (ControlTo.Right < ControlFrom.Left && ControlTo.Bottom < ControlFrom.Top)
				return 7;
			else if (ControlTo.Right > ControlFrom.Left && ControlTo.Top > ControlFrom.Bottom)
				return 5;
			else if (ControlTo.Bottom < ControlFrom.Top)
				return 8;
			else if (ControlTo.Top > ControlFrom.Bottom)
				return 4;
			else if (ControlTo.Right < ControlFrom.Left)
				return 6;
			else if (ControlTo.Left > ControlFrom.Right)
				return 2;
			return 2;
		}

		/// <summary>
		/// Quadrant is the GetPosition2 code. The corner codes (11, 13, 31, 33) draw an L: a
		/// horizontal run to pt2.X, then a vertical run. The others draw a Z or U through a
		/// midline.
		/// </summary>
		public void DrawLine(Point pt1, Point pt2, int Quadrant)
		{
			// These offsets are added to every line point but not to the label positions.
			int intAutoScrollHPos = myParent.StatePanel.AutoScrollHPos;
			int intAutoScrollVPos = myParent.StatePanel.AutoScrollVPos;

			GraphicsPath gp = new GraphicsPath();

			var mPen = new Pen(Color.DarkGray);
			// The pen colour only has to be non-transparent, because RegionOfStroke keeps any
			// non-zero pixel. The colour that shows on screen is BackColor seen through the
			// region.
			if (myParent.bBrightScheme)
			{
				 mPen.Color =Color.DarkGray;
			}
			else
			{
				mPen.Color =Color.White;
			}
			mPen.CustomEndCap = mArrowEnd;

			// Recomputed on every draw, so changing IsLineFollower takes effect at the next
			// InvalidateLinkage.
			if (mIsLineFollower) mDashStye = DashStyle.Dot;
			else mDashStye = DashStyle.Solid;
			mPen.DashStyle = mDashStye;

			int intMid = 0; 
			int intDown = 0;
			switch (Quadrant)
			{
				case 11:
					// The offset (-15,-15) places the label above and to the left of the start
					// point.
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(-15, -15), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(-15, -15), new StringFormat());

					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos));
					gp.AddLine(new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 12:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(-15, 5), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(-15, 5), new StringFormat());
					// This midline lies halfway between the two x values. For example, pt1.X 300
					// and pt2.X 100 give 300 - 100 = 200.
					intMid = pt1.X - System.Math.Abs((pt2.X - pt1.X) / 2);

					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(intMid + intAutoScrollHPos, pt1.Y + intAutoScrollVPos));
					gp.AddLine(new Point(intMid + intAutoScrollHPos, pt1.Y + intAutoScrollVPos), new Point(intMid + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					gp.AddLine(new Point(intMid + intAutoScrollHPos, pt2.Y + intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 13:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(-15, 5), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(-15, 5), new StringFormat());
					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos));
					gp.AddLine(new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 21:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, -15), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, -15), new StringFormat());
					// The horizontal leg sits halfway up the gap. For example, pt1.Y 200 and pt2.Y
					// 100 give 200 - 50 = 150.
					intDown = pt1.Y - System.Math.Abs((pt2.Y - pt1.Y) / 2);

					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt1.X + intAutoScrollHPos, intDown + intAutoScrollVPos));
					gp.AddLine(new Point(pt1.X, intDown) + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, intDown + intAutoScrollVPos));
					gp.AddLine(new Point(pt2.X, intDown) + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 22:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					intDown = pt1.Y - System.Math.Abs((pt2.Y - pt1.Y) / 2);

					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt1.X + intAutoScrollHPos, intDown + intAutoScrollVPos));
					gp.AddLine(new Point(pt1.X, intDown) + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, intDown + intAutoScrollVPos));
					gp.AddLine(new Point(pt2.X, intDown) + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 23:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					// The horizontal leg sits halfway down. For example, pt1.Y 50 and pt2.Y 150
					// give 50 + 50 = 100.
					intDown = pt1.Y + System.Math.Abs((pt2.Y - pt1.Y) / 2);

					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt1.X + intAutoScrollHPos, intDown + intAutoScrollVPos));
					gp.AddLine(new Point(pt1.X, intDown) + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, intDown + intAutoScrollVPos));
					gp.AddLine(new Point(pt2.X, intDown) + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 31:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, -15), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, -15), new StringFormat());
					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos));
					gp.AddLine(new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 32:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					// This midline lies halfway to the right. For example, pt1.X 100 and pt2.X 300
					// give 100 + 100 = 200.
					intMid = pt1.X + System.Math.Abs((pt2.X - pt1.X) / 2);

					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(intMid + intAutoScrollHPos, pt1.Y + intAutoScrollVPos));
					gp.AddLine(new Point(intMid + intAutoScrollHPos, pt1.Y + intAutoScrollVPos), new Point(intMid + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					gp.AddLine(new Point(intMid + intAutoScrollHPos, pt2.Y + intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				case 33:
					if (LinkageType == enumLinkageType.TRUE) gp.AddString("T", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					if (LinkageType == enumLinkageType.FALSE) gp.AddString("F", new FontFamily("Tahoma"), 0, 9, pt1 + new Size(5, 5), new StringFormat());
					gp.AddLine(pt1 + new Size(intAutoScrollHPos, intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos));
					gp.AddLine(new Point(pt2.X + intAutoScrollHPos, pt1.Y + intAutoScrollVPos), new Point(pt2.X + intAutoScrollHPos, pt2.Y + intAutoScrollVPos));
					break;
				default:
					break;
			}
			mPen.Width = 1;
			// Only the pen's width, dash style and end cap shape the outline, so a follower
			// linkage yields a dotted region. The contiguous AddLine calls form one open figure
			// ending at pt2, so the arrowhead lands there.
			// libgdiplus has no GdipWidenPath, so the pen strokes the path into a mask and the
			// mask's pixels give the widened outline.
			Rectangle rcBox;
			this.Region = RegionOfStroke(gp, mPen, out rcBox);
			// The control covers the box of the arrow, given in parent client coordinates; the
			// region then clips it to the arrow. Mono sends mouse input to the whole box, not to
			// the region, so the box keeps the steps beside the arrow reachable.
			this.Bounds = rcBox;

			// The region clips the control to the arrow's pixels, so this background colour is the
			// arrow's visible colour.
			if (myParent.bBrightScheme)
			{
				this.BackColor = Color.DimGray;
			}
			else
			{
				this.BackColor = Color.White;
			}
			// The arrow is raised above the other controls in the parent's z-order.
			this.BringToFront();
			// Mono clips neither the look nor the mouse input of a control to its region, so there
			// the steps that the arrow's box overlaps come back above it and stay in sight.
			if (Type.GetType("Mono.Runtime") != null && Parent != null)
			{
				// The matches are gathered first because BringToFront reorders Parent.Controls,
				// which must not change while it is being enumerated.
				List<Control> overlapped = new List<Control>();
				foreach (Control step in Parent.Controls)
					if (step is CStepControl && step.Bounds.IntersectsWith(Bounds)) overlapped.Add(step);
				foreach (Control step in overlapped) step.BringToFront();
			}
		}

		/// <summary>
		/// The region the pen covers when it strokes the path, in the coordinates of the box
		/// returned: the bounds of what the pen draws.
		/// </summary>
		private static Region RegionOfStroke(GraphicsPath gp, Pen pen, out Rectangle box)
		{
			// The 8 pixel margin leaves room for the pen and the arrowhead past the path's
			// geometric bounds.
			box = Rectangle.Inflate(Rectangle.Ceiling(gp.GetBounds()), 8, 8);
			Region region = new Region();
			region.MakeEmpty();
			// Holds one 32-bit ARGB value per pixel, packed row after row with no padding.
			int[] pixels = new int[box.Width * box.Height];
			using (Bitmap bmp = new Bitmap(box.Width, box.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					// The translation moves the box's corner to the bitmap origin, so the path
					// keeps its parent-panel coordinates.
					g.TranslateTransform(-box.X, -box.Y);
					g.DrawPath(pen, gp);
				}
				// Rows are copied one at a time because Stride can be wider than the row of
				// pixels.
				System.Drawing.Imaging.BitmapData data = bmp.LockBits(new Rectangle(Point.Empty, box.Size), System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);
				for (int y = 0; y < box.Height; y++)
					System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * box.Width, box.Width);
				bmp.UnlockBits(data);
			}
			// Each row's runs of drawn pixels; a run that repeats the one above lengthens it.
			List<Rectangle> runs = new List<Rectangle>();
			Dictionary<long, int> open = new Dictionary<long, int>();
			for (int y = 0; y < box.Height; y++)
			{
				for (int x = 0; x < box.Width; x++)
				{
					// A new bitmap starts fully transparent (all zero), so a non-zero value means
					// the pen touched that pixel.
					if (pixels[y * box.Width + x] == 0) continue;
					int x0 = x;
					while (x < box.Width && pixels[y * box.Width + x] != 0) x++;
					// The key holds the run's start in the high 32 bits and its end in the low 32
					// bits.
					long key = ((long)x0 << 32) | (uint)x;
					int i;
					// A run extends the earlier rectangle only if that rectangle ended on the
					// previous row. For example, pixels 3 to 5 drawn on rows 10 and 11 become one
					// rectangle (3,10,3,2).
					if (open.TryGetValue(key, out i) && runs[i].Bottom == y)
						runs[i] = new Rectangle(x0, runs[i].Y, x - x0, runs[i].Height + 1);
					else
					{
						open[key] = runs.Count;
						runs.Add(new Rectangle(x0, y, x - x0, 1));
					}
				}
			}
			// The box shrinks to the drawn pixels, so it reaches no further into the steps.
			Rectangle drawn = Rectangle.Empty;
			foreach (Rectangle run in runs)
			{
				region.Union(run);
				drawn = drawn.IsEmpty ? run : Rectangle.Union(drawn, run);
			}
			// The region moves so that the corner of the drawn pixels becomes the control's (0,0).
			region.Translate(-drawn.X, -drawn.Y);
			// If nothing was drawn, drawn stays empty and the box collapses to zero size at its
			// old corner.
			box = new Rectangle(box.X + drawn.X, box.Y + drawn.Y, drawn.Width, drawn.Height);
			return region;
		}
		#region Event Handlers
		private void usrLinkage_MouseEnter(object sender, EventArgs e)
		{
			if (myParent.bBrightScheme)
			{
				this.BackColor = Color.Blue;
			}
			else
			{
				this.BackColor = Color.LightBlue;
			}
		}

		private void usrLinkage_MouseLeave(object sender, EventArgs e)
		{
			if (myParent.bBrightScheme)
			{
				this.BackColor = Color.DimGray;
			}
			else
			{
				this.BackColor = Color.White;
			}
		}

		private void usrLinkage_Click(object sender, EventArgs e)
		{
			// The cast relies on Click delivering MouseEventArgs; any other EventArgs throws here.
			MouseEventArgs me = (MouseEventArgs)e;

			if (me.Button == MouseButtons.Right)
			{
				// The menu opens at the cursor's screen position; its only item is Delete.
				contextRightClick.Show(Control.MousePosition);
			}
			else if (me.Button == MouseButtons.Left)
			{
				// A left click raises the end step above the other controls.
				if (mEnd != null)
				{
					((Control)mEnd).BringToFront();
				}
			}		
		}
		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Deletion runs only while the parent's action is NEW, EDIT or NONE. The first test
			// reduces to "NEW or EDIT".
			if (!(myParent.mSubroutineAction != SubroutineAction.NEW && myParent.mSubroutineAction != SubroutineAction.EDIT) || myParent.mSubroutineAction == SubroutineAction.NONE)
			{
				object objFrom = mStart;
				object objTo = mEnd;

				// For condition steps, the linkage type is passed too, so that only the T or F
				// branch is cleared.
				if (objFrom.GetType().FullName.IndexOf("usrStepCondition") != -1 | objFrom.GetType().FullName.IndexOf("usrStepCondition2") != -1)
				{
					this.myParent.StateOperation.ClearOutLinkage(objFrom, this.LinkageType);
				}
				else
				{
					this.myParent.StateOperation.ClearOutLinkage(objFrom);
				}
			}
		}
		#endregion

		/// <summary>
		/// Disposes the menu's container along with the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.Windows.Forms.ContextMenuStrip contextRightClick;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the one-item context menu and wires the click, hover and Delete handlers. Both
		/// constructors call it after storing the parent.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextRightClick.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextRightClick
			// 
			this.contextRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																					   this.deleteToolStripMenuItem});
			this.contextRightClick.Name = "contextRightClick";
			this.contextRightClick.Size = new System.Drawing.Size(106, 26);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(105, 22);
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// usrLinkage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "usrLinkage";
			this.Size = new System.Drawing.Size(12, 15);
			this.Click += new System.EventHandler(this.usrLinkage_Click);
			this.MouseEnter += new System.EventHandler(this.usrLinkage_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.usrLinkage_MouseLeave);
			this.contextRightClick.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
