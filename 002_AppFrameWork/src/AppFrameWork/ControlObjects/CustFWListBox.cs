/*
 * A drop-down list, derived from ComboBox, that stores the text of its selected item by Name in
 * the host's property bag and notifies framework listeners when the selection changes.
 * UpdateControlValue reads the stored text and selects the first item equal to it, or falls back
 * to the first item and writes that back. Every selection change writes the new item text to the
 * bag, then calls the Python handler and each listener. Handle creation builds a right-click menu
 * with Copy Variable, Show Hint and, when DefaultValue is set, an entry that applies the default
 * through FWAppObj.SetProperty.
 */
using System;
using System.Windows.Forms;
using System.Drawing; 
using System.Data;
 
using AppFrameWork;




namespace AppFrameWork.ControlObjects
{
  	/// <summary>
	/// Summary description for CustFWListBox.
	/// </summary>
	[Serializable]
	public class CustFWListBox : System.Windows.Forms.ComboBox, IFWControls
	{
		/// <summary>
		/// Shared tooltip. Hover shows ToolTipsHints, while a right click shows HintLabel and
		/// HintDescription on two lines.
		/// </summary>
		private ToolTip toolFWControlTip = new ToolTip();

        private ContextMenuStrip CMS = new ContextMenuStrip();
        private string m_strHintLbl = "";
		private string m_strHintDescription = "";
		private bool m_bDebug = false;
		private string m_strPropertyName = "";
		private AppMode m_AppMode = AppMode.User;

        private bool mRaiseControlEvent = false;
        /// <summary>
        /// Read once in OnCreateControl; a value set after the handle exists adds no menu entry.
        /// </summary>
        private string mDefaultValue = "";

        public string DefaultValue
        {
            get { return mDefaultValue; }
            set
            {
                mDefaultValue = value;
            }
        }

        public bool RaiseControlChangedEvent
        {
            get { return mRaiseControlEvent; }
            set
            {
                mRaiseControlEvent = value;
            }
        }

        public AppMode AppMode
        {
            get
            {
                return m_AppMode;
            }
            set
            {
                m_AppMode = value;
            }

        }


        public string HintLabel
		{
			get { return m_strHintLbl;}
			set { m_strHintLbl = value;}
		}

		public string HintDescription
		{
			get { return m_strHintDescription;}
			set { m_strHintDescription = value;}
		}

        /// <summary>
        /// Returns HintDescription when it is non-empty, otherwise Control Name: followed by the
        /// control's name and a newline.
        /// </summary>
        private string ToolTipsHints
        {
            get
            {
                if (m_strHintDescription != "")
                {
                    return m_strHintDescription;
                }
                else
                {
                    string strData = "Control Name: " + this.Name + "\n";
                    
                    if (m_strHintDescription != "")
                    {
                        strData += "Description: " + m_strHintDescription + "\n";
                    }


                    return strData;
                }
            }
        }

        public bool DebugOnly
		{
			get { return m_bDebug;}
			set { m_bDebug = value;}
		}

		public string PropertyName
		{
			get { return m_strPropertyName;}
			set { m_strPropertyName = value;}
		}

		public void PersistSetting()
		{

		}

		
	  public void UpdateControlValue(bool initializing)
		{
            int iSelectedIndex = -1;
            // There is no host check here, so FWHost must be set before this is called.
            string strName = FWAppObj.FWHost.PropertyBag.GetValue(this.Name);

            // A linear search in which the first equal item wins, so with duplicates the lowest
            // index is chosen; for Items Low, High and stored text High the index becomes 1. Items
            // are cast to string, so a non-string item throws here.
            for (int i=0;i<Items.Count;i++)
            {
                if ((string) Items[i] == strName)
                {
                    iSelectedIndex = i;
                    break;
                }
            }

            if (iSelectedIndex != -1)
            {
                // SelectedIndex must be set on the handle's thread; Invoke runs it there and
                // waits. Assigning the index raises OnSelectedIndexChanged, which stores the item
                // text and notifies listeners.
                if (this.InvokeRequired)
                {
                    Invoke(new MethodInvoker(() => { this.SelectedIndex = iSelectedIndex; }));
                }
                else
                {
                    this.SelectedIndex = iSelectedIndex;
                }
                


            }
            else
            {
                // On no match, a non-empty list selects item 0 and stores its Text, so stored text
                // Medium with Items Low, High leaves the bag holding Low. An empty list leaves the
                // selection and the bag unchanged.
                if (Items.Count != 0)
                {
                    this.SelectedIndex = 0;
                    FWAppObj.FWHost.PropertyBag.UpdateProperty(this.Name, new AppProperty(this.Name,
                                                                           this.Text, PropertyType.CONTROL,
                                                                           false, this));
                }
            }


        }

		public void Clear()
		{

		}


		protected override void InitLayout()
		{

			base.InitLayout();
			// Skipped without a host; the initial value is the Text shown at layout time.
			if(FWAppObj.FWHost != null)
			{
				FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
					                                                   this.Text, PropertyType.CONTROL,
					                                                   false, this));
			}


		}

        protected override void OnCreateControl()
		{
            base.OnCreateControl();

			if(FWAppObj.FWHost != null)
			{

				FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
					                                                   this.Text, PropertyType.CONTROL,
					                                                   false, this));
			}


            // The first item shows the control name and matches no branch in CMS_Click.
            this.ContextMenuStrip = CMS;
            CMS.Items.Add(this.Name ?? "");
            CMS.Items.Add("-");
            CMS.Items.Add("Copy Variable");
            CMS.Items.Add("Show Hint");
            // The default entry carries its value in its own text, Default Value: followed by the
            // value, which CMS_Click parses back.
            if (DefaultValue != "")
            {
                CMS.Items.Add("-");
                CMS.Items.Add("Default Value: " + DefaultValue);
            }
            CMS.ItemClicked += new ToolStripItemClickedEventHandler(CMS_Click);

            RaiseControlChangedEvent = true;
        }

        private void CMS_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;
            if (item.Text == "Copy Variable")
            {
                // Clipboard.SetText throws on an empty string, hence the name check.
                if (Name != "")
                {
                    Clipboard.SetText(Name);
                }
            }
            else if (item.Text == "Show Hint")
            {
                string strHint = "Control Name : " + Name + "\n" +
                    "Description :" + m_strHintDescription + "\n" +
                    "------------------------------------------------\n" +
                                "Access Property:\nFWAppObj.GetProperty(" + Name + ")\n" +
                                 "Set Variable:\nFWAppObj.SetProperty(" + Name + ",value)\n" +
                                 "Possible Values : \n";
                // Each item's ToString output goes on its own line under Possible Values, so the
                // hint lists the current choices.
                string strPossibleValue = "";
                for (int i = 0; i < Items.Count; i++)
                {
                    strPossibleValue += Items[i].ToString() + "\n";
                }
                strHint += strPossibleValue;
                // A small fixed-size form shown modelessly; the OK button closes it.
                Form DialogHint = new Form();
                DialogHint.Size = new Size(350, 180);
                DialogHint.FormBorderStyle = FormBorderStyle.FixedSingle;
                DialogHint.MaximizeBox = false;
                DialogHint.MinimizeBox = false;
                DialogHint.Text = "Hint";

                Button btnDlgOk = new Button();

                RichTextBox rtbDialogBox = new RichTextBox();

                rtbDialogBox.Multiline = true;
                rtbDialogBox.ReadOnly = true;
                rtbDialogBox.BackColor = SystemColors.Window;
                rtbDialogBox.Width = DialogHint.Width - 10;
                btnDlgOk.Text = "OK";
                btnDlgOk.Location = new Point(110, 110);
                btnDlgOk.Size = new Size(50, 25);
                btnDlgOk.Click += new EventHandler((object o, EventArgs f) => { DialogHint.Close(); });
                DialogHint.Controls.Add(rtbDialogBox);
                DialogHint.Controls.Add(btnDlgOk);
                rtbDialogBox.Text = strHint;
                DialogHint.ShowIcon = false;
                DialogHint.Show();
            }
            else if (item.Text.IndexOf("Default Value") >= 0)
            {
                try
                {
                    // Takes the text after the first colon and trims it: Default Value: Low gives
                    // Low, and for Default Value: 10:30 only 10 is kept. Any exception from
                    // parsing or SetProperty is caught and ignored.
                    string[] strArray = item.Text.Split(':');
                    FWAppObj.SetProperty(this.Name, strArray[1].Trim());
                }
                catch (Exception)
                {

                }
            }

        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Unlike hover, a right click shows HintLabel and HintDescription on two lines.
                toolFWControlTip.SetToolTip((Control)this, HintLabel + "\n" + HintDescription);
            }
            base.OnMouseClick(e);
        }

        /// <summary>
        /// A cleared selection (SelectedIndex -1) stores an empty value. Handlers run on every
        /// index change, including ones made from UpdateControlValue.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
		{

            // The bag is written only when a host is set and the property exists. The Python
            // handler and listeners are called regardless, all before the base call raises
            // SelectedIndexChanged to ordinary subscribers.
            if (FWAppObj.FWHost != null)
            {
                if (FWAppObj.FWHost.PropertyBag.IsExists(this.Name))
                {
                    FWAppObj.FWHost.PropertyBag.UpdateProperty(this.Name,
                        new AppProperty(this.Name,
                        this.SelectedIndex == -1 ? "" : Items[this.SelectedIndex].ToString(),
                        PropertyType.CONTROL, false, this));
                }
            }


            if (FWAppObj.PythonEventHandler != null)
            {
                FWAppObj.PythonEventHandler.OnControlChanged(this.Name);
            }

            if (FWAppObj.listEvenHandler != null)
            {
                foreach (FWEventHandler evhandler in FWAppObj.listEvenHandler)
                {
                    evhandler.OnControlChanged(this.Name);
                }
            }


            base.OnSelectedIndexChanged (e);
		}

		

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            // The tooltip text is rebuilt on every hover, so a changed HintDescription shows the
            // next time.
            toolFWControlTip.SetToolTip((Control)this, ToolTipsHints);
            base.OnMouseHover(e);
        }
        protected override void OnMouseDown(MouseEventArgs  mevent)
		{
            // In developer mode a press starts a move drag carrying the name, and the base handler
            // runs when the drag ends.
            if (this.AppMode == AppMode.Developer)
            {
                this.DoDragDrop(this.Name, DragDropEffects.Move);
            }
            base.OnMouseDown(mevent);
		}

		protected override void OnDragOver(DragEventArgs  drgevent)
		{
        
			base.OnDragOver(drgevent);
		}
	}//class
}//namespace
