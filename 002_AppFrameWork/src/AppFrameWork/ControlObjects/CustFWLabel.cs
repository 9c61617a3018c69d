/*
 * A label that registers its Text by Name in the host's property bag, once on layout
 * initialisation and again on handle creation, setting RaiseControlChangedEvent to true each time.
 * In developer mode a mouse-down starts a drag carrying the control's name.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using AppFrameWork;
namespace AppFrameWork.ControlObjects
{
  	/// <summary>
	/// Summary description for CustFWLabel.
	/// </summary>
	[Serializable]
	public class CustFWLabel : System.Windows.Forms.Label, IFWControls
	{
		private ToolTip toolFWControlTip = new ToolTip();

		private string m_strHintLbl = "";
		private string m_strHintDescription = "";
		private bool m_bDebug = false;
		private string m_strPropertyName = "";
		private AppMode m_AppMode = AppMode.User;
        private string mDefaultValue = "";
        /// <summary>
        /// Starts true here, and InitLayout and OnCreateControl set it to true again.
        /// </summary>
        private bool mRaiseControlEvent = true;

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

        public static List<CustFWLabel> lLabel = new List<CustFWLabel>();

		public CustFWLabel() 
		{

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


		

		protected override void InitLayout()
		{

			base.InitLayout();
			// Skipped without a host; the initial value is the label's Text at layout time.
			if(FWAppObj.FWHost != null)
			{
				FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
					                                                   this.Text.ToString(), PropertyType.CONTROL,
					                                                   false, this));
            }

            RaiseControlChangedEvent = true;
        }

		

        protected override void OnCreateControl()
		{
			base.OnCreateControl();

			

			// Registers again with the Text current at handle creation.
			if(FWAppObj.FWHost != null)
			{
                

				FWAppObj.FWHost.PropertyBag.AddProperty(this.Name, new AppProperty(this.Name,
					                                                   this.Text.ToString(), PropertyType.CONTROL,
					                                                   false, this));
			}

           

            RaiseControlChangedEvent = true;
        }

		/// <summary>
		/// This method and Clear have empty bodies for the label.
		/// </summary>
		public void UpdateControlValue(bool initializing)
		{

		}

		public void Clear()
		{

		}

		

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs  mevent)
		{
            // In developer mode a press starts a move drag carrying the name, and the base handler
            // runs once DoDragDrop returns.
            if (this.AppMode == AppMode.Developer)
            {
                this.DoDragDrop(this.Name, DragDropEffects.Move);
            }
            base.OnMouseDown(mevent);
		}
	}//class
}//namespace
