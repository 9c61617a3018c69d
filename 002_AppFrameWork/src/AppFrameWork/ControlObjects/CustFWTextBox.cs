/*
 * Binds a WinForms TextBox to the host's property bag. The box registers its Name and Text as a
 * CONTROL property when it is laid out and again when it is created. Every text change is written
 * back to the bag before the Python handler and each registered FWEventHandler are told of it.
 * UpdateControlValue pulls the stored value back into Text on the UI thread. A context menu built
 * at creation offers copy, paste, copying the control's name, a hint window and, when DefaultValue
 * is set, an entry that applies that default through FWAppObj.SetProperty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppFrameWork.ControlObjects
{
    [Serializable]
    public class CustFWTextBox : System.Windows.Forms.TextBox, IFWControls
    {
        /// <summary>
        /// Shared by the hover and right-click handlers, so whichever of them ran last decides the
        /// tooltip text.
        /// </summary>
        private ToolTip toolFWControlTip = new ToolTip();
        /// <summary>
        /// Filled in OnCreateControl. The item texts also serve as the keys matched in CMS_Click,
        /// so renaming a menu item means changing its case label as well.
        /// </summary>
        private ContextMenuStrip CMS = new ContextMenuStrip();
        private string m_strHintLbl = "";
        private string m_strHintDescription = "";
        private bool m_bDebug = false;
        private string m_strPropertyName = "";
        private AppMode m_AppMode = AppMode.User;

        /// <summary>
        /// An empty string means no default. OnCreateControl reads this once when it builds the
        /// menu, so setting it after creation does not change the menu.
        /// </summary>
        private string mDefaultValue = "";
        /// <summary>
        /// Stays false until the end of OnCreateControl sets it.
        /// </summary>
        private bool mRaiseControlEvent = false;

        public string DefaultValue
        {
            get
            {
                return mDefaultValue;
            }
            set
            {
                mDefaultValue = value;
            }
        }

        public bool RaiseControlChangedEvent
        {
            get
            {
                return mRaiseControlEvent;
            }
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
            get
            {
                return m_strHintLbl;
            }
            set
            {
                m_strHintLbl = value;
            }
        }

        public string HintDescription
        {
            get
            {
                return m_strHintDescription;
            }
            set
            {
                m_strHintDescription = value;
            }
        }

        /// <summary>
        /// Hover text is the description alone when one is set. Otherwise it is just the "Control
        /// Name: &lt;Name&gt;" line followed by a newline.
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
                    string str = "Control Name: " + this.Name + "\n";
                    if (m_strHintDescription != "")
                    {
                        str += "Description: " + m_strHintDescription + "\n";
                    }
                    return str;

                }
            }
        }

        public bool DebugOnly
        {
            get
            {
                return m_bDebug;
            }
            set
            {
                m_bDebug = value;
            }
        }
        public string PropertyName
        {
            get
            {
                return m_strPropertyName;
            }
            set
            {
                m_strPropertyName = value;
            }
        }

        public void PersistSetting()
        {
        }

        /// <summary>
        /// Reads the value stored under this control's Name on the calling thread, then assigns it
        /// to Text. Off the UI thread the assignment goes through a synchronous Invoke. Assigning
        /// Text raises OnTextChanged, which writes the same value back to the bag and notifies
        /// every handler, so a refresh from the bag also fires the change callbacks.
        /// </summary>
        public void UpdateControlValue(bool initializing)
        {           
            string strValue = FWAppObj.FWHost.PropertyBag.GetValue(this.Name);
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(()=> {
                    this.Text = strValue;
                }));
            } else
            {
                this.Text = strValue;
            }
        }

        public void Clear()
        {
        }

        
        /// <summary>
        /// Registers the control with its Text at layout time, but only when a host exists.
        /// OnCreateControl repeats the registration later with the Text it has at creation.
        /// </summary>
        protected override void InitLayout()
        {
            base.InitLayout();

            if (FWAppObj.FWHost != null)
            {
                FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
                                                                                   this.Text,
                                                                                   PropertyType.CONTROL,
                                                                                   false,
                                                                                   this));
            }

        }
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Registers again under the same Name, this time also checking that the PropertyBag
            // exists.
            if (FWAppObj.FWHost != null)
            {
                if (FWAppObj.FWHost.PropertyBag != null)
                {
                    FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
                                                                                   this.Text,
                                                                                   PropertyType.CONTROL,
                                                                                   false,
                                                                                   this));
                }

            }

            // The first item shows the control's Name as a header. Clicking it falls to the
            // default case, which does nothing unless the text contains "Default Value".
            this.ContextMenuStrip = CMS;

            CMS.Items.Add(this.Name, null);
            CMS.Items.Add("-");
            CMS.Items.Add("Copy (CTRL + C)", null);
            CMS.Items.Add("Paste (CTRL + V)", null);
            CMS.Items.Add("Copy Variable", null);
            CMS.Items.Add("Show Hint", null);
            // The separator and the default entry appear only for a non-empty default. CMS_Click
            // parses the value back out of the entry's text.
            if (DefaultValue != "")
            {
                CMS.Items.Add("-");
                CMS.Items.Add("Default Value: " + DefaultValue, null);
            }
            CMS.ItemClicked += CMS_Click;

            if (this.Parent != null)
            {
            }

            // Set last, after registration and menu setup are done.
            this.RaiseControlChangedEvent = true;
        }

        private void Parent_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (!this.Enabled)
                {
                    if (CMS != null)
                    {
                        if (this.Parent != null)
                        {
                            CMS.Show(this.Parent, e.Location);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the clicked item's display text, so the strings here must match the texts
        /// added in OnCreateControl exactly.
        /// </summary>
        private void CMS_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem TStripItem = e.ClickedItem;

            switch (TStripItem.Text)
            {
                case "Copy (CTRL + C)":
                    this.Copy();
                    return;

                case "Paste (CTRL + V)":
                    this.Paste();
                    return;
                // An empty or null Name leaves the clipboard unchanged.
                case "Copy Variable":
                    if (this.Name != "" && this.Name != null)
                        Clipboard.SetText(this.Name);
                    return;

                case "Show Hint":
                    // The hint shows the description plus sample FWAppObj.GetProperty and
                    // SetProperty calls built from this control's Name.
                    string strHint = "Control Name : " + this.Name + "\nDescription :" + m_strHintDescription + "\n------------------------------------------------\n" +
                                    "Access Property:\n" +
                                    "FWAppObj.GetProperty(" + this.Name + ")\n" +
                                    "Set Variable:\n" +
                                    "FWAppObj.SetProperty(" + this.Name + ",value)\n" +
                                    "Value = (Text)";
                    // Builds a fixed-size 350x180 window with no maximize or minimize box. The OK
                    // button placed at (110,110) closes it.
                    Form DialogHint = new Form();
                    DialogHint.Size = new System.Drawing.Size(350, 180);
                    DialogHint.FormBorderStyle = FormBorderStyle.FixedSingle;
                    DialogHint.MaximizeBox = false;
                    DialogHint.MinimizeBox = false;
                    DialogHint.Text = "Hint";

                    Button btnOK = new Button();
                    RichTextBox rTextBox = new System.Windows.Forms.RichTextBox();
                    rTextBox.Multiline = true;
                    rTextBox.ReadOnly = true;
                    rTextBox.BackColor = System.Drawing.SystemColors.Window;
                    rTextBox.Width = DialogHint.Width - 10;

                    btnOK.Text = "OK";
                    btnOK.Location = new System.Drawing.Point(110, 110);
                    btnOK.Size = new System.Drawing.Size(50, 25);
                    btnOK.Click += (object o, EventArgs f) =>
                    {
                        DialogHint.Close();
                    };
                    DialogHint.Controls.Add(rTextBox);
                    DialogHint.Controls.Add(btnOK);
                    DialogHint.ShowIcon = false;
                    rTextBox.Text = strHint;

                    // Show is modeless, so this returns at once and several hint windows can be
                    // open at the same time.
                    DialogHint.Show();
                    return;

                default:
                    // Matches the "Default Value: <value>" entry by substring, splits its text on
                    // ':' and trims element 1. "Default Value: 42" gives "42", but a default such
                    // as "10:30" yields only "10". Any exception from the index or from
                    // SetProperty is swallowed.
                    if (TStripItem.Text.IndexOf("Default Value") >= 0)
                    {
                        try
                        {
                            string[] valuesDefault = TStripItem.Text.Split(':');
                            FWAppObj.SetProperty(this.Name, valuesDefault[1].Trim());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            
            // A right click puts HintLabel and HintDescription on separate lines of the tooltip,
            // replacing the hover text.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                toolFWControlTip.SetToolTip(this, this.HintLabel + "\n" + this.HintDescription);

            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            
            base.OnMouseUp(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            // Recomputed on every hover, so changes to the hint properties show without
            // re-creating the control.
            toolFWControlTip.SetToolTip(this, ToolTipsHints);
            base.OnMouseHover(e);
        }
        protected override void OnTextChanged(EventArgs e)
        {
            // With no host the method returns before base.OnTextChanged, so TextChanged
            // subscribers are not raised in that case.
            if (FWAppObj.FWHost == null)
                return;

            if (FWAppObj.FWHost != null)
            {
                if (FWAppObj.FWHost.PropertyBag != null)
                {
                    // Only a name already registered by InitLayout or OnCreateControl is updated;
                    // an unregistered name is not added here.
                    if (FWAppObj.FWHost.PropertyBag.IsExists(this.Name))
                    {
                        FWAppObj.FWHost.PropertyBag.UpdateProperty(this.Name,
                                                                       new AppProperty(this.Name, this.Text,
                                                                       PropertyType.CONTROL,
                                                                       false, this));
                    }
                }
               
            }
            

            // Handlers are called after the bag update, so a handler that looks up this Name sees
            // the new Text.
            if (FWAppObj.PythonEventHandler != null)
            {
                FWAppObj.PythonEventHandler.OnControlChanged(this.Name);
            }

            if (FWAppObj.listEvenHandler != null)
            {
                foreach (FWEventHandler eventHandle in FWAppObj.listEvenHandler)
                {
                    eventHandle.OnControlChanged(this.Name);
                }
            }

            // The control's own TextChanged event is raised only after all the host callbacks have
            // run.
            base.OnTextChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (this.AppMode == AppMode.Developer)
            {
                // DoDragDrop blocks until the drag ends, so base.OnMouseDown runs only afterwards.
                // The drag data is the control's Name.
                DoDragDrop(this.Name, DragDropEffects.Move);
            }
            base.OnMouseDown(mevent);
        }



    }
}
