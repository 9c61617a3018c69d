/*
 * A check box that mirrors its Checked state as the text True or False in the host's property bag
 * and notifies framework listeners when it changes. It registers on layout initialisation and
 * again on handle creation. Handle creation also builds a right-click menu offering the name, Copy
 * Variable and Show Hint, then sets RaiseControlChangedEvent. UpdateControlValue pulls the stored
 * value back into Checked, marshalling to the UI thread when needed, and that assignment runs
 * OnCheckedChanged, which writes the state back and notifies the Python handler and the listener
 * list. In developer mode a mouse-down starts a drag carrying the control's name.
 */
using System;
using System.Windows.Forms;
using System.Drawing; 
using System.Data;
using AppFrameWork;


namespace AppFrameWork.ControlObjects
{
  	/// <summary>
	/// Summary description for CustFWCheckBox.
	/// </summary>
	[Serializable]
	public class CustFWCheckBox : System.Windows.Forms.CheckBox, IFWControls
	{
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


        public bool IsTestCondition = false;


		/// <summary>
		/// One tooltip shared by the hover and right-click handlers; its text is set again on each
		/// of those events, so a later change to HintDescription shows on the next hover.
		/// </summary>
		private ToolTip toolFWControlTip = new ToolTip();

        private ContextMenuStrip CMS = new ContextMenuStrip();
        private string m_strHintLbl = "";
        private string m_strHintDescription = "";
        private string mDefaultValue = "";
        private bool mRaiseControlEvent = false;
        private bool m_bDebug = false;
        private string m_strPropertyName = "";
        private AppMode m_AppMode = AppMode.User;
        /// <summary>
        /// Set while OnCheckedChanged notifies listeners; a change to Checked made by a listener
        /// during that notification still updates the bag but starts no second round of
        /// notifications.
        /// </summary>
        private bool bChanged = false;

		public CustFWCheckBox() 
		{

		}

		/// <summary>
		/// Returns HintDescription when it is non-empty, otherwise a line with the control name,
		/// for example Control Name: chkAuto followed by a newline.
		/// </summary>
		private string ToolTipsHints
		{
			get 
			{
				if(m_strHintDescription!="")
				{
					return m_strHintDescription;
				}
				else
				{
					string strData = "Control Name: "+this.Name+"\n";

					if (m_strHintDescription != "")
					{
						strData += "Description: "+m_strHintDescription + "\n";
					}
					
					return strData;
				}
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

            // There is no host check here, so the host must be set and GetValue must return a
            // string before this is called.
            string strData = FWAppObj.FWHost.PropertyBag.GetValue(this.Name);

            bool bCheck = false;

            // The comparison ignores case, so true, True and TRUE all check the box; any other
            // text, including an empty value, unchecks it.
            if (strData.ToUpper() == "TRUE")
            {
                bCheck = true;
            }
            else
            {
                bCheck = false;
            }

            // Checked must be set on the thread that owns the handle. Invoke runs the assignment
            // there and waits, and the assignment raises OnCheckedChanged when the value differs.
            if (this.InvokeRequired)
            {

                this.Invoke((MethodInvoker)(() => 
                {
          
                    this.Checked = bCheck;
                }));

            }
            else
            {
                this.Checked = bCheck;
            }
        }

		public void Clear()
		{

		}

		protected override void InitLayout()
		{

			base.InitLayout();
			// Skipped without a host; the initial value is Checked.ToString(), so True or False.
			if(FWAppObj.FWHost != null)
			{
				FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
					                                                   this.Checked.ToString(), PropertyType.CONTROL,
					                                                   false, this));
            }


		}

		protected override void OnControlAdded(System.Windows.Forms.ControlEventArgs e)
		{
			base.OnControlAdded (e);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

           

            if (FWAppObj.FWHost != null)
			{

				FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
					                                                   this.Checked.ToString(), PropertyType.CONTROL,
					                                                   false, this));
            }


            // The first item shows the control name (empty when Name is null) and matches no
            // branch in CMS_Click, so clicking it does nothing.
            this.ContextMenuStrip = CMS;
            CMS.Items.Add(this.Name ?? "");
            CMS.Items.Add("-");
            CMS.Items.Add("Copy Variable");
            CMS.Items.Add("Show Hint");
            CMS.ItemClicked += new ToolStripItemClickedEventHandler(CMS_Click);

            RaiseControlChangedEvent = true;
        }

        private void CMS_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;

            // Items are told apart by their text. Clipboard.SetText throws on an empty string,
            // hence the name check.
            if (item.Text == "Copy Variable" && Name != "")
            {
                Clipboard.SetText(Name);
            }
            else if (item.Text == "Show Hint")
            {
                // The hint names the control and shows its description, the FWAppObj calls to read
                // and set it, and True and False as the possible values.
                string strHint = "Control Name : " + Name + "\n" +
                    "Description :" + m_strHintDescription + "\n" +
                    "------------------------------------------------\n" +
                                "Access Property:\nFWAppObj.GetProperty(" + Name + ")\n" +
                                 "Set Variable:\nFWAppObj.SetProperty(" + Name + ",value)\n" +
                                 "Possible Values : \nTrue\nFalse\n";

                // A small fixed-size form built in code and shown modelessly with Show, so the
                // caller does not wait; its OK button closes it.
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

        }//end CMS_Click

        protected override void OnMouseClick(MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Right)
            {
                toolFWControlTip.SetToolTip((Control)this, ToolTipsHints);
            }
			base.OnMouseClick(e);
		}

        protected override void OnMouseHover(EventArgs e)
        {
            toolFWControlTip.SetToolTip((Control)this, ToolTipsHints);
            base.OnMouseHover(e);
        }


        protected override void OnCheckedChanged(EventArgs e)
		{

			// The bag is updated only when a host is set and the control's property already
			// exists, so changes made before registration are not stored.
			if(FWAppObj.FWHost != null)
			{
				if(FWAppObj.FWHost.PropertyBag.IsExists(this.Name))
				{
					FWAppObj.FWHost.PropertyBag.UpdateProperty(this.Name,
						new AppProperty(this.Name, this.Checked.ToString(),
						                PropertyType.CONTROL, false, this));
				}
			}

            if (!bChanged)
            {
                bChanged = true;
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
            }

            // Framework listeners are notified before the base call raises CheckedChanged to
            // ordinary subscribers; the flag is cleared afterwards so the next change notifies
            // again.
            base.OnCheckedChanged (e);
            bChanged = false;


        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                toolFWControlTip.SetToolTip((Control)this, ToolTipsHints);

            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs  mevent)
		{
            // In developer mode a press starts a move drag carrying the name; the base handler
            // runs after the drag ends.
            if (this.AppMode == AppMode.Developer)
            {
                this.DoDragDrop(this.Name, DragDropEffects.Move);
            }
			base.OnMouseDown(mevent);
		}
	}//class
}//namespace
