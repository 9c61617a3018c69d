/*
 * Draws one operation step of a script flowchart and runs it: each operation is a context-menu
 * item whose text has the form "%name%=expression". When the step runs, the placeholders in each
 * expression are filled in from three sources. Text in [..] is read through GetVar, text in {..}
 * through GetProperty, and text in %..% from the routine's own variable table. The result is then
 * either evaluated as a double or joined as a string, and stored back into that table. After that,
 * control passes along ObjectOUT, honouring single-step and breakpoint modes. All links, the
 * selection, drag state and line-drawing state live in the parent's StateOperation, which is read
 * and changed by the constructors, the mouse handlers and the timer alike.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using ExpressionEvaluation;

namespace RunScript
{
	public class usrStepOperation : RunScript.CStepControl
	{
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolStripMenuItem addNewOperationToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.Label lblOperation;
		public System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStripMenuItem executeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem setBreakpointToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem clearBreakpointToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		/// <summary>
		/// Set when a left-button drag starts in panel1_MouseMove; the next mouse move with no
		/// button down clears it and runs the drop-onto-another-step check.
		/// </summary>
		private bool BeingHeldDown = false;
		private string strTitle = "Operation";
		/// <summary>
		/// Tick counter for tmrWait_Tick: it starts at 20, rises by 10 per tick and acts on
		/// reaching 90, which is the seventh tick. It is then reset to 20.
		/// </summary>
		private int intCursorPoint = 20;
		/// <summary>
		/// Operation texts joined with ';', rebuilt from the menu items by the Operation setter.
		/// </summary>
		private string strOperation = String.Empty; 
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.Timer tmrWait;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds a step interactively. InitializeComponent must come before PnlMain is set,
		/// because panel1 does not exist until then. createNewState assigns the step number before
		/// SetConnection links this step to the currently selected one, and the new step then
		/// becomes the selection.
		/// </summary>
		public usrStepOperation(RunScript.Main Parent) : base(Parent)
		{
			myParent = Parent;
			InitializeComponent();
			PnlMain = panel1;
			createNewState("", 0);
			SetConnection(); 
			myParent.StateOperation.SetDeselect(); 
			myParent.StateOperation.objSelected = this;  
			Selected();	
			InvalidateTopText();
		}
		/// <summary>
		/// Builds a step with a known number and position. It registers under "STEP"+StateNo
		/// without touching dictStepCount, and sets Location after SetConnection so that the given
		/// point replaces whatever position SetConnection chose.
		/// </summary>
		public usrStepOperation(RunScript.Main Parent, int StateNo, System.Drawing.Point ptLocation):
			base(Parent)
		{
			myParent = Parent;
			InitializeComponent();
			PnlMain = panel1;
			myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" +StateNo.ToString(), this);
			intState = StateNo;
			SetConnection();
			this.Location = ptLocation;
			InvalidateTopText();
		}
		/// <summary>
		/// The setter ignores the assigned value and rebuilds from the menu. For example, items
		/// "%a%=1+2" and "%b%=3" give strOperation "%a%=1+2;%b%=3", and the label shows each item
		/// on its own line.
		/// </summary>
		public string Operation
		{
			get
			{
				return strOperation;
			}
			set
			{
				string strTemp = String.Empty;
				string str = String.Empty;
				foreach(object obj in contextMenuStrip1.Items)
				{
					// Only items whose type name contains "MenuItem" are read, so separators are
					// skipped. Only top-level items are scanned, so the breakpoint entries under
					// "Debug" are never seen.
					if(obj.GetType().FullName.IndexOf("MenuItem") != -1)
					{
						ToolStripMenuItem mi = (ToolStripMenuItem)obj;  
						if (mi.Text != "Add Operation" && mi.Text != "Delete" && mi.Text != "Execute" && mi.Text != "Debug")
						{
							string strItem = mi.Text;
							// An item with empty text ends the setter at once, leaving
							// strOperation and the label as they were.
							if(strItem == String.Empty) return;
							str = str + strItem + "\n";
							strTemp = strTemp + ";" + strItem;
						}
					}
				}
				strOperation = strTemp;
				// Drops the leading ';' that the loop puts before the first item.
				if(strOperation != String.Empty) strOperation = strOperation.Substring(1);
				lblOperation.Text = str;

			}
		}
		#region override default
		protected override void WndProc(ref Message m) 
		{
			base.WndProc(ref m);
			if (myParent.StateOperation.ControlMove) 
				{
				}
		}
 
	
		#endregion

		#region description
		private void pnlTop_MouseEnter(object sender, System.EventArgs e)
		{

		}
		private void pnlTop_MouseLeave(object sender, System.EventArgs e)
		{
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

		private void stateINToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void stateOutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}
		private void StateOUT_Click(object sender, System.EventArgs e)
		{

		}
		#endregion

		#region action method
		/// <summary>
		/// Runs this step's operations and then hands control to ObjectOUT. In single-step mode, or
		/// when the next step has a breakpoint, that step is only parked as NextToExecute and
		/// coloured; otherwise RunNext continues at once. Any exception, including a failure in
		/// ExecuteOp, ends with the error message.
		/// </summary>
		public override void Run()
		{
			try
			{
				ExecuteOp();
				if(ObjectOUT != null)
				{
					object obj = ObjectOUT;  
					if (myParent.StateOperation.SingleStep)
					{
						myParent.StateOperation.NextToExecute =  obj;
						myParent.StateOperation.Set_StepIn_Color(obj);  
					}
					else
					{
						if (((CStepControl)obj).Breakpoint )
						{
							myParent.StateOperation.NextToExecute =  obj;
							myParent.StateOperation.Set_StepIn_Color(obj);  
						}
						else
						{
							myParent.StateOperation.RunNext(obj);
						}
					}
					// Restores this step's normal or breakpoint colour once control has moved on.
					DeSelect();
				}
				else
				{
					MessageBox.Show("InComplete Link, Exit RunTime.");
				}
				
			}
			catch(Exception)
			{
			MessageBox.Show("Error on Processing Operation, Exit RunTime.");
			}
		}
		/// <summary>
		/// Handles the operations in menu order. For each one, the text after the first '=' is
		/// passed through CreateOp, and the target variable's VarType decides how the result is
		/// computed. Types other than DOUBLE and STRING are passed over. An empty expression stops
		/// all remaining operations.
		/// </summary>
		public void ExecuteOp()
		{
				foreach(object obj in contextMenuStrip1.Items)
				{
					string strTemp = string.Empty;
					if(obj.GetType().FullName.IndexOf("MenuItem") != -1)
					{
						ToolStripMenuItem mi = (ToolStripMenuItem)obj;  
						if (mi.Text != "Add Operation" && mi.Text != "Delete" && mi.Text != "Execute" && mi.Text != "Debug")
						{
							string strExp = this.CreateOp(mi.Text.Substring(mi.Text.IndexOf("=")+1));
							if(strExp == string.Empty)
							{
								MessageBox.Show("There's no Operation string available. Exit Run State.");
								return;
							}
							

							string VarName = mi.Text.Substring(0, mi.Text.IndexOf("=")).Replace("%", "");
							// An unknown variable name throws here, and this method does not catch
							// it; Run and the Execute menu handler catch it.
							string varType = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][VarName].VarType;

							if(varType == "DOUBLE")
							{
								try
								{
									// ExpressionEval is a shared instance, so setting Expression
									// and calling Evaluate must stay together with nothing in
									// between.
									ExpressionEval.GetInstance().Expression = strExp;		
									// InvariantCulture keeps '.' as the decimal separator in the
									// stored value, so 2.5 is stored as "2.5" on any locale.
									strTemp = ((double)ExpressionEval.GetInstance().Evaluate()).ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "";

									myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][mi.Text.Substring(0, mi.Text.IndexOf("=")).Replace("%", "")].VarValue = strTemp;
								}
								catch (Exception) 
								{							
									// A failed DOUBLE evaluation shows the message and carries on
									// with the next operation, while the STRING branch below
									// returns.
									MessageBox.Show("Error Executing Operation.\nOperation : " + mi.Text);
								}
							}
							else if(varType == "STRING")
							{

								try
								{
									// The string is split on '+', and each piece is trimmed and
									// has its quotes removed. For example, "\"ab\" + \"cd\""
									// becomes "abcd", and a quoted "x+y" becomes "xy".
									string[] strList = strExp.Split(new char[] { '+' });
									string strParsedString = "";

									foreach(string strItem in strList)
									{
										strParsedString += strItem.Trim().Replace("\"", "");
									}


									strTemp = strParsedString;

									myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][mi.Text.Substring(0, mi.Text.IndexOf("=")).Replace("%", "")].VarValue = strTemp;
								}
								catch(Exception ex)
								{
									MessageBox.Show("Error Executing String Operation. Error: " + ex.Message);
									return;
								}
							}
						}
					}
				}
		}

		/// <summary>
		/// Collects every [..], {..} and %..% token from the original text, then replaces them in
		/// that order. On any lookup failure it shows a message and returns the text with only the
		/// replacements made so far.
		/// </summary>
		private string CreateOp(string _str)
		{
			string strTemp = _str;
			long i = 0;
			ArrayList all = new ArrayList();
			ArrayList allVar = new ArrayList();
			ArrayList allPro = new ArrayList();
		
			// The scan stops when an opening bracket has no closing bracket after it.
			while ((strTemp.IndexOf("[", (int)i) != -1) || (strTemp.IndexOf("]", (int)i) != -1))
			{
				int position = strTemp.IndexOf("[",(int)i);
				int positionend =- 1;
				positionend = strTemp.IndexOf("]", position);
				if(positionend != -1)
				{
					// The token keeps its brackets, so "1+[X]" yields "[X]", which is later
					// swapped for X's value.
					allVar.Add(strTemp.Substring(position, positionend - position + 1));
					i = positionend+1;
				}
				else break;
			}

			i = 0;
			while ((strTemp.IndexOf("{", (int)i) != -1) || (strTemp.IndexOf("}", (int)i) != -1))
			{
				int position = strTemp.IndexOf("{",(int)i);
				int positionend =- 1;
				positionend = strTemp.IndexOf("}", position);
				if(positionend != -1)
				{
					allPro.Add(strTemp.Substring(position, positionend - position + 1));
					i = positionend+1;
				}
				else break;
			}
	
			i = 0;
			// Each '%' pairs with the next one, and the scan resumes after the closing '%'. So
			// "%a%+%b%" yields "%a%" and "%b%", and "%+%" is never formed.
			while (strTemp.IndexOf("%", (int)i) != -1) 
			{
				int position = strTemp.IndexOf("%",(int)i);
				int positionend =- 1;
				positionend = strTemp.IndexOf("%", position+1);
				if(positionend != -1)
				{
					all.Add(strTemp.Substring(position, positionend - position + 1));
					i = positionend+1;
				}
				else break;
			}


			string strDescription;
			string strContent;
			foreach (string str in allVar)
			{
				// The value is read through GetVar and must parse as a double. Double.Parse uses
				// the current culture.
				strDescription = str.Replace("[", "").Replace("]", "");
				strContent = AppFrameWork.FWAppObj.GetVar(strDescription);
				if(strContent != "")
				{
					try
					{
						double temp = Double.Parse(strContent);
						// str is exactly "[name]", so this Replace turns strDescription into the
						// fetched value itself.
						strDescription = str.Replace("[" + strDescription + "]", strContent);
					}
					catch(Exception)
					{
						MessageBox.Show("Variable "+ strDescription + " returned is not in double format");
						return strTemp;
					}
				}
				else
				{
					MessageBox.Show("Variable "+ strDescription + " cannot be retrieved");
					return strTemp;
				}
				// String.Replace swaps every occurrence, so a token that appears twice is fully
				// replaced on its first pass.
				strTemp = strTemp.Replace(str, strDescription);
		
			}

			strDescription = "";
			strContent = "";
			foreach (string str in allPro)
			{
				strDescription = str.Replace("{", "").Replace("}", "");
				// Same rule as for [..]: the value is read through GetProperty and must parse as a
				// double.
				strContent = AppFrameWork.FWAppObj.GetProperty(strDescription);
				if(strContent != "")
				{
					try
					{
						double temp = Double.Parse(strContent);
						strDescription = str.Replace("{" + strDescription + "}", strContent);
					}
					catch(Exception)
					{
						MessageBox.Show("Property "+ strDescription + " returned is not in double format");
						return strTemp;
					}
				}
				else
				{
					MessageBox.Show("Property "+ strDescription + " cannot be retrieved");
					return strTemp;
				}

				strTemp = strTemp.Replace(str, strDescription);
			}


			// Values from the routine's variable table go in as they stand, with no check that
			// they are numbers, so STRING variables keep their text.
			foreach (string str in all)
			{

				try
				{
					strDescription = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][str.Replace("%","")].VarValue;
					strTemp = strTemp.Replace(str, strDescription);
				}
				catch(Exception)
				{
					MessageBox.Show("Error in attempting to retrieve variable " + str);
					return strTemp;
				}			
			}

			return strTemp;
		}
		#endregion
		#region create or delete Step
		/// <summary>
		/// Registers this step under the current counter and then advances it. For example, with a
		/// count of 3 the key is "STEP3", intState is 3 and the count becomes 4.
		/// </summary>
		private void  createNewState(string stateName, int CurrentStateNumber)
		{   
			myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" +myParent.StateOperation.dictStepCount[myParent.CurrentStepsName].ToString(), this);
			
			intState = myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];
			myParent.StateOperation.dictStepCount[myParent.CurrentStepsName]++;
		}
		private void DeleteState()
		{
            base.DeleteState();
        }
		#endregion


		/// <summary>
		/// Places this step and links it to the current selection. With nothing selected, or a stop
		/// step selected, this step becomes the start step at (30,30). Otherwise the selected
		/// step's output decides where this step goes and which link is made.
		/// </summary>
		private void SetConnection()
		{
			if (myParent.StateOperation.objSelected == null)
			{
				myParent.StateOperation.IN = this;
				this.Location = new System.Drawing.Point(30, 30);
			}
			else
			{
				if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepStop))
				{
					myParent.StateOperation.IN = this;
					this.Location = new System.Drawing.Point(30, 30);
				}
				else
				{
					// The selected step has no output, so this step goes 20 px below it. A
					// condition step asks which branch to use: OK gives TRUE and anything else
					// gives FALSE.
					if (myParent.StateOperation.GetSelectedOut() == null)
					{
						UserControl uctl = (UserControl)myParent.StateOperation.objSelected;
						this.Location = new System.Drawing.Point(uctl.Location.X, uctl.Location.Y+uctl.Height+20);
						if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
						{
							ConditionalDialog cDlg = new ConditionalDialog();
							if (cDlg.ShowDialog() == DialogResult.OK)	
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
							else
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
						}
						else
							myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);

					}
					else
					{
						// A condition step whose output is taken fills whichever branch is still
						// free, and this step is placed to its right at half its height. If both
						// branches are full, no link is made.
						if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
						{
							if ((((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE != null) && (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE != null))
								MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step."); 
							else if ((((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null) && (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE == null))
							{
								UserControl uctl = (UserControl)myParent.StateOperation.objSelected;
								this.Location = new System.Drawing.Point(uctl.Location.X + uctl.Width+20, uctl.Location.Y+uctl.Height/2);						
								ConditionalDialog cDlg = new ConditionalDialog();
								if (cDlg.ShowDialog() == DialogResult.OK)	
									myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
								else
									myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
							}
							else if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null)
							{
								UserControl uctl = (UserControl)myParent.StateOperation.objSelected;
								this.Location = new System.Drawing.Point(uctl.Location.X + uctl.Width+20, uctl.Location.Y+uctl.Height/2);
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
							}
							else
							{
								UserControl uctl = (UserControl)myParent.StateOperation.objSelected;
								this.Location = new System.Drawing.Point(uctl.Location.X + uctl.Width+20, uctl.Location.Y+uctl.Height/2);
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
							}
						}
						else
						{
							// Inserts this step after the selected step: A→B becomes A→this→B,
							// because the old output is saved, detached, and then re-attached as
							// this step's ObjectOUT.
							object objOut = myParent.StateOperation.GetSelectedOut();
							myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, null);
							UserControl uctl = (UserControl)myParent.StateOperation.objSelected;
						this.Location = new System.Drawing.Point(uctl.Location.X + uctl.Width+20, uctl.Location.Y+uctl.Height/2);
							myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
							ObjectOUT = objOut;
						}
					}
				}
			}
		}
		/// <summary>
		/// A breakpoint keeps yellow, both here and when selected; otherwise deselected is white
		/// and selected is light gray.
		/// </summary>
		public override void DeSelect()
		{
			if(Breakpoint)
				panel1.BackColor = Color.Yellow;
			else
				panel1.BackColor = Color.White;
		}
		public override void Selected()
		{
			if(Breakpoint)
				panel1.BackColor = Color.Yellow;
			else
				panel1.BackColor = Color.LightGray ;
			base.Selected();
		}

        public override void HighlightBreakpoint()
        {
			panel1.BackColor = Color.Yellow;
            base.HighlightBreakpoint();
        }

        /// <summary>
        /// Dim gray marks this step as the start of a line being drawn.
        /// </summary>
        public void SelectedDrawLine()
		{
			panel1.BackColor = Color.DimGray;
		}

		/// <summary>
		/// Opens frmInputSimple on a blank item and keeps the item only if text was entered.
		/// Setting Operation then rebuilds the stored string and the label.
		/// </summary>
		private void addNewOperationToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ToolStripMenuItem mm = new ToolStripMenuItem();
			frmInputSimple inputDialog = new frmInputSimple(myParent, mm);
			inputDialog.ShowDialog();

			if(mm.Text != "")
			{
				contextMenuStrip1.Items.Add(mm); 
				mm.Click += new System.EventHandler(mm_Click);
				Operation = "";     
			}
		}


		/// <summary>
		/// Edits an existing operation. Clearing its text and pressing OK removes and disposes the
		/// item. The rebuild runs in every case.
		/// </summary>
		public void mm_Click(object sender, System.EventArgs e)
		{
			ToolStripMenuItem mtemp = (ToolStripMenuItem)sender; 
			frmInputSimple inputDialog = new frmInputSimple(myParent, mtemp, true);
			if(inputDialog.ShowDialog() == DialogResult.OK)
			{
				if(mtemp.Text == "") 
				{
					contextMenuStrip1.Items.Remove(mtemp);     
					mtemp.Dispose();
				}
			}
			Operation = "";     
		}

		/// <summary>
		/// Dragging with the left button moves the whole control. Dropping it on a step that has no
		/// output links that step to this one.
		/// </summary>
		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (myParent.StateOperation.DrawLine) return; //Cannot Drag;
			if (e.Button == System.Windows.Forms.MouseButtons.Left) 
			{
				BeingHeldDown = true;
				this.BringToFront();
				myParent.StateOperation.ControlMove = true;
				myParent.StateOperation.CurrentMove = this;
				myParent.StateOperation.IN = this;
				enumWaitType = WaitType.Linkage;
				HideIndices();
				Point ptOld = this.Location;
				ReleaseCapture();
				// Sending WM_NCLBUTTONDOWN with HT_CAPTION starts the system move, and the call
				// returns only when the drag ends. So everything after it runs once the control
				// has been dropped.
				SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
				Point ptNew = this.Location;
				ShowIndices();
				myParent.StateOperation.ControlMove = false;
				myParent.StateOperation.CurrentMove = null;
				myParent.StateOperation.OUT = null;
				myParent.StateOperation.IN = null;
				myParent.StatePanel.AutoScroll = true;
				myParent.StatePanel.Focus();

				// Copies pnlProcess's scroll state into StatePanel. A hidden scrollbar is treated
				// as maximum 100 at position 0.
				int autoScrollHorizontalPos =myParent.pnlProcess.HorizontalScroll.Value;
				int autoScrollVerticalPos = myParent.pnlProcess.VerticalScroll.Value;
				if(myParent.pnlProcess.HorizontalScroll.Visible == false)
				{
					myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
					myParent.StatePanel.AutoScrollHPos =  0;
					autoScrollHorizontalPos = 0;
				}
				else
				{
					myParent.StatePanel.AutoScrollHorizontalMaximum = myParent.pnlProcess.HorizontalScroll.Maximum;
					myParent.StatePanel.AutoScrollHPos = myParent.pnlProcess.HorizontalScroll.Value;
				}

				if(myParent.pnlProcess.VerticalScroll.Visible == false)
				{
					myParent.StatePanel.AutoScrollVerticalMaximum = 100;
					myParent.StatePanel.AutoScrollVPos =  0;
					autoScrollVerticalPos = 0;
				}
				else
				{
					myParent.StatePanel.AutoScrollVerticalMaximum = myParent.pnlProcess.VerticalScroll.Maximum;
					myParent.StatePanel.AutoScrollVPos = myParent.pnlProcess.VerticalScroll.Value;
 
				}

				// Keeps the control from ending above or left of the scrolled origin. For example,
				// with scroll 0 and X at -15, X becomes 0.
				if(this.Location.X + autoScrollHorizontalPos < 0 )
					this.Location = new System.Drawing.Point(autoScrollHorizontalPos, this.Location.Y);
				if(this.Location.Y + autoScrollVerticalPos < 0 )
					this.Location = new System.Drawing.Point(this.Location.X, autoScrollVerticalPos);
				InvalidateLinkage();
				myParent.StateOperation.SetDeselect(); 
				myParent.StateOperation.objSelected = this;  
				Selected();	 
			}
			// The first overlapping step with no output is linked to this step; the break stops at
			// that first match.
			if (e.Button == 0 && BeingHeldDown)
			{
				BeingHeldDown = false;
				foreach(Control ctl in myParent.pnlProcess.Controls)
				{
					if(ctl is RunScript.CStepControl && (!ctl.Equals(this)))
					{
						CStepControl usrLnk = ctl as CStepControl;

						if (usrLnk != null)
						{
							if(this.Bounds.IntersectsWith(usrLnk.Bounds))
							{
								if(usrLnk.ObjectOUT == null)
								{
									myParent.StateOperation.SetDeselect(); 
									myParent.StateOperation.objSelected = usrLnk;
									usrLnk.Selected();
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


		private void panel1_MouseEnter(object sender, System.EventArgs e)
		{
			toolTip1.SetToolTip(panel1, lblOperation.Text);    
		}

		private void lblOperation_MouseEnter(object sender, System.EventArgs e)
		{
			toolTip1.SetToolTip(lblOperation, lblOperation.Text);     
		}

		/// <summary>
		/// In line-drawing mode, the first click marks this step as the start, but only if it has
		/// no output yet. A click on a different step then links start→this with enumDrawLineType
		/// and ends the mode. Outside that mode, a click simply selects this step.
		/// </summary>
		private void panel1_Click(object sender, System.EventArgs e)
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
				Selected();
			}
		}

		private void executeToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				ExecuteOp();
			}
			catch (Exception){}
		}

		private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Deleting is allowed only in the NEW, NONE and EDIT modes.
			if ((myParent.mSubroutineAction == RunScript.SubroutineAction.NEW)
				|| (myParent.mSubroutineAction == RunScript.SubroutineAction.NONE)
				|| (myParent.mSubroutineAction == RunScript.SubroutineAction.EDIT)	)
			{
				// The linkage is removed before the control is disposed.
				DeleteState();
				this.Dispose();
			}
		}

		/// <summary>
		/// Waits until intCursorPoint reaches 90 before linking StateOperation.OUT to this step. If
		/// OUT becomes null while waiting for a link, the wait is cancelled and the counter reset.
		/// </summary>
		private void tmrWait_Tick(object sender, System.EventArgs e)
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
						case WaitType.RightClick:
							break;
						case WaitType.Linkage:
							// A condition source with both branches full gets no link. With
							// neither branch set, the dialog chooses; otherwise the free branch is
							// used.
							if (myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition))
							{
								usrStepCondition cond = (usrStepCondition)myParent.StateOperation.OUT;
								if ((cond.LinkageOUT_FALSE != null) && (cond.LinkageOUT_TRUE != null))
									break;
								else if ((cond.LinkageOUT_FALSE == null) && (cond.LinkageOUT_TRUE == null))
								{
									ConditionalDialog cDlg = new ConditionalDialog();
									if (cDlg.ShowDialog() == DialogResult.OK)	
										myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
									else
										myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
								}
								else if (cond.LinkageOUT_FALSE == null)
								{
									myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
								}
								else
								{
									myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
								}
							}
							else
								myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this);
							break;
					}
					tmrWait.Enabled = false;
					intCursorPoint = 20;
				}
			}
		}

        private void setBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Breakpoint = true;
		}

        private void clearBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Breakpoint = false;
		}

        /// <summary>
        /// The caption is dim gray on the bright scheme and white otherwise.
        /// </summary>
        public override void InvalidateTopText()
		{
			base.InvalidateTopText();

			if (myParent.bBrightScheme)
			{
				label1.ForeColor = System.Drawing.Color.DimGray;
			}
			else
			{
				label1.ForeColor = System.Drawing.Color.White;
			}

		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Components created in InitializeComponent, such as the timer, tooltip and menu, are
			// disposed along with the control.
			if( disposing && (components != null) )
			{
				components.Dispose();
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addNewOperationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.executeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.setBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.lblOperation = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tmrWait = new System.Windows.Forms.Timer(this.components);
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.panel1.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.ContextMenuStrip = this.contextMenuStrip1;
			this.panel1.Controls.Add(this.lblOperation);
			this.panel1.Location = new System.Drawing.Point(0, 23);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(160, 50);
			this.panel1.TabIndex = 0;
			this.panel1.Click += new System.EventHandler(this.panel1_Click);
			this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNewOperationToolStripMenuItem,
            this.toolStripSeparator2,
            this.executeToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolStripMenuItem1,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator1});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(204, 164);
			// 
			// addNewOperationToolStripMenuItem
			// 
			this.addNewOperationToolStripMenuItem.Name = "addNewOperationToolStripMenuItem";
			this.addNewOperationToolStripMenuItem.Size = new System.Drawing.Size(203, 30);
			this.addNewOperationToolStripMenuItem.Text = "Add Operation";
			this.addNewOperationToolStripMenuItem.Click += new System.EventHandler(this.addNewOperationToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(200, 6);
			// 
			// executeToolStripMenuItem
			// 
			this.executeToolStripMenuItem.Name = "executeToolStripMenuItem";
			this.executeToolStripMenuItem.Size = new System.Drawing.Size(203, 30);
			this.executeToolStripMenuItem.Text = "Execute";
			this.executeToolStripMenuItem.Click += new System.EventHandler(this.executeToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setBreakpointToolStripMenuItem,
            this.clearBreakpointToolStripMenuItem});
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(203, 30);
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
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(203, 30);
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(200, 6);
			// 
			// lblOperation
			// 
			this.lblOperation.AutoSize = true;
			this.lblOperation.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblOperation.Location = new System.Drawing.Point(3, 0);
			this.lblOperation.Name = "lblOperation";
			this.lblOperation.Size = new System.Drawing.Size(68, 17);
			this.lblOperation.TabIndex = 0;
			this.lblOperation.Text = "Operation";
			this.lblOperation.MouseEnter += new System.EventHandler(this.lblOperation_MouseEnter);
			this.lblOperation.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.DimGray;
			this.label1.Location = new System.Drawing.Point(4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(61, 14);
			this.label1.TabIndex = 1;
			this.label1.Text = "Operation";
			this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			// 
			// tmrWait
			// 
			this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(200, 6);
			// 
			// usrStepOperation
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Name = "usrStepOperation";
			this.Size = new System.Drawing.Size(164, 75);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
