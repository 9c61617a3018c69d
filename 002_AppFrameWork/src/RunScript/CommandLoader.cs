using System;
using System.Windows.Forms;
using System.Drawing;
using RunScript;


namespace RunScript
{
	/// <summary>
	/// Fills the family combobox. A change of family clears the commands in both the main menu and
	/// the context menu.
	/// </summary>
	internal  class CommandLoader
	{
		public CommandLoader(Main me,
			ToolStripComboBox cmb,
			ToolStripMenuItem mm,
			ContextMenuStrip cm)
		{
			m_me = me;
			m_cmb = cmb;
			m_mm = mm;
			m_cm = cm;

			// This name must match the case in m_cmb_SelectedIndexChanged, or selection changes
			// are ignored.
			m_cmb.Name = "cmbInstrument";
			m_cmb.DropDownStyle = ComboBoxStyle.DropDownList;
			m_cmb.FlatStyle = FlatStyle.Standard ;
			m_cmb.Width = 50;
			
			m_cmb.SelectedIndexChanged +=new EventHandler(m_cmb_SelectedIndexChanged);
		}
		
		public void LoadFamily()
		{
		}
		
		// Member Variables
		private string strCurrentFamily = ""; //Current Family displayed/selected , typecasted in form1
		private ToolStripComboBox m_cmb; //Family Selector Combobox
		private ToolStripMenuItem m_mm; // Main Menu Command Container
		private Main m_me;
		private ContextMenuStrip m_cm; //Context Menu Command Container
		private void m_cmb_SelectedIndexChanged(object sender, EventArgs e)
		{			
			ToolStripComboBox cmb = (ToolStripComboBox)sender; 
			int intCurrentFamilyIndex = 0;
			string strFamilyName;
					
			// Family Selected is changed. Refilling the sub menus
			switch (cmb.Name)
			{
				case "cmbInstrument":
					intCurrentFamilyIndex = cmb.SelectedIndex;
					// Assumes a valid selection. A SelectedIndex of -1 makes Items[-1] throw.
					strFamilyName = cmb.Items[cmb.SelectedIndex].ToString();/*gets the string of the item*/
					// Choosing the family that is already current does nothing and keeps the menus
					// as they are.
					if(strCurrentFamily != strFamilyName)
					{
						strCurrentFamily = strFamilyName;
						m_mm.DropDownItems.Clear(); // Removing the current commands in submenus
						m_cm.Items.Clear();				

						// The progress form is shown, painted through DoEvents, then disposed
						// straight away.
						ProgressBar p=new ProgressBar();
						p.Location=new Point(m_me.Location.X+m_me.Width/2-p.Width/2, m_me.Location.Y+m_me.Height/2);
						p.LoadBar.Value=0;p.TopMost=true; p.Text="Loading "+ strFamilyName +" Family Command...";
						p.Show(m_me);
						System.Windows.Forms.Application.DoEvents();
						p.Dispose();
					}
					break;
			}
						
		}

		private void mm_Click(Object obj, EventArgs e)
		{

			int subitemscount;
			string strFName;
			// Step 1. Cast the command object
			ToolStripMenuItem mm = (ToolStripMenuItem)obj;
			strFName = (string)mm.Tag;

			// Step 2. Verify if there is any Sub items in it
			subitemscount = mm.DropDownItems.Count;
			// Step 2.1. If sub-items == 0, perform a click of the command
			if(subitemscount == 0)
			{
				return;
			}

		}
		
		private void mm_UserDefined_Click(Object sender, EventArgs e)
		{

			int subitemscount;
			string strFName;
			// Step 1. Cast the command object
			ToolStripMenuItem mm = (ToolStripMenuItem)sender;
			strFName = (string)mm.Tag;

			// Step 2. Verify if there is any Sub items in it
			subitemscount = mm.DropDownItems.Count;
			// Step 2.1. If sub-items == 0, perform a click of the command
			if(subitemscount == 0)
			{
				return;
			}
			
		}
		
	}
}
