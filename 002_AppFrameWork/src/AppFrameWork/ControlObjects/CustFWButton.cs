/*
 * A button that registers itself by Name in the host's property bag and passes clicks and
 * mouse-downs on to framework callbacks. Layout initialisation adds a property holding the
 * button's Text. Handle creation adds one again with an empty value and then forces the size to
 * 150 by 30. Each click notifies the Python event handler and then every handler in
 * listEvenHandler with the control's name. Mouse-down splits into a double-click path, a
 * developer-mode drag path and a single-click path, raising the matching public delegate before
 * the base handler runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing; 
using AppFrameWork;

namespace AppFrameWork.ControlObjects
{
  	/// <summary>
	/// Summary description for CustFWButton.
	/// </summary>
	public class CustFWButton : System.Windows.Forms.Button, IFWControls
	{
        /// <summary>
        /// Callbacks receive only the sender. OnMouseDown invokes the public fields directly and
        /// skips them while they are null.
        /// </summary>
        public delegate void DoubleClickEvent(object sender);
        public delegate void SingleClickEvent(object sender);
        public DoubleClickEvent DoubleClickEventHandler;
        public SingleClickEvent SingleClickEventHandler;
        public bool RaiseControlChangedEvent { get; set; } = false;
        private string m_strHintLbl = "";
        private string m_strHintDescription = "";
        public TestListObj.TestType CodeTestType = TestListObj.TestType.CSharp;
        public string ClickEventFunctionName = "";
        private bool m_bDebug = false;
        private string m_strPropertyName = "";
        private AppMode m_AppMode = AppMode.User;
        private string mDefaultValue = "";

        public CustFWButton()
        {
            // Turns on standard click and double-click handling, so two quick presses can reach
            // OnMouseDown with Clicks equal to 2, which is how that method recognises a double
            // click.
            this.SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
        }

        /// <summary>
        /// Returns HintDescription when it is non-empty, otherwise a line built from the name; for
        /// a button named btnRun with no description this gives Control Name: btnRun followed by a
        /// newline.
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
            get { return m_strHintLbl; }
            set { m_strHintLbl = value; }
        }

        public string HintDescription
        {
            get { return m_strHintDescription; }
            set { m_strHintDescription = value; }
        }

        public bool DebugOnly
        {
            get { return m_bDebug; }
            set { m_bDebug = value; }
        }

        public string PropertyName
        {
            get { return m_strPropertyName; }
            set { m_strPropertyName = value; }
        }


        public string DefaultValue
        {
            get { return mDefaultValue; }
            set
            {
                mDefaultValue = value;
            }
        }

        
        public void PersistSetting()
        {

        }


        protected override void InitLayout()
        {
            base.InitLayout();
            // Registration is skipped when no host is set; otherwise the property starts with the
            // button's Text.
            if (FWAppObj.FWHost != null)
            {

                FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
                                                                       this.Text, PropertyType.CONTROL,
                                                                       false, this));
            }


        }

        public void UpdateControlValue(bool initializing)
        {

        }

        public void Clear()
        {

        }

        protected override void OnClick(EventArgs e)
        {
            // The base call comes first, so ordinary Click subscribers run before the Python
            // handler and then each listener in order receives the control name; this happens
            // whatever RaiseControlChangedEvent holds.
            base.OnClick(e);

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

		protected override void OnMouseDown(MouseEventArgs mevent) 
		{


            // A double click fires DoubleClickEventHandler and then the base handler; no drag
            // starts on this path, even in developer mode.
            if (mevent.Clicks == 2)
            {
                if (DoubleClickEventHandler != null)
                {
                    DoubleClickEventHandler(this);
                }

                base.OnMouseDown(mevent);

            }
            else
            {
                // In developer mode the press starts a move drag carrying the control's name, and
                // the single-click callback is not raised; DoDragDrop returns only when the drag
                // ends.
                if (this.AppMode == AppMode.Developer)
                {
                    this.DoDragDrop(this.Name , DragDropEffects.Move);
                }
                else
                {
                    if (mevent.Clicks == 1)
                    {
                        if (SingleClickEventHandler != null)
                        {
                            SingleClickEventHandler(this);
                        }

                        base.OnMouseDown(mevent);

                        // Returning here keeps the base handler from running a second time at the
                        // end of the method.
                        return;
                    }
                }
                // Reached after a developer-mode drag, or in user mode when Clicks is neither 1
                // nor 2.
                base.OnMouseDown(mevent);
            }
			 

		}



        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            if (FWAppObj.FWHost != null)
            {

                FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
                                                                       "", PropertyType.CONTROL,
                                                                       false, this));
            }

            // Runs after registration and overrides any size assigned before the handle was
            // created.
            this.Size = new Size(150, 30);
        }


        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

       


	}
}
