/*
 * A UserControl implementing IFWControls that stores the hint, mode, default and property-name
 * settings, while its persist, update and clear members do nothing. Its one behaviour is a
 * tooltip: a right click shows HintLabel and HintDescription on two lines, and releasing any other
 * mouse button clears it. The ToolTip is created in InitializeComponent, so the constructor must
 * call that before any mouse handler can run.
 */
using System.ComponentModel;
using System.Windows.Forms;


namespace AppFrameWork.ControlObjects
{

    public class CustFWUserControl : UserControl, IFWControls
    {
        private string m_strHintLbl = "";
        private string m_strHintDescription = "";
        private bool m_bDebug = false;
        private string m_strPropertyName = "";
        private AppMode m_AppMode = AppMode.User;

        private string mDefaultValue = "";

        public CustFWUserControl()
        {
            InitializeComponent();
        }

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
            get;
            set;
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

        public void UpdateControlValue(bool initializing)
        {
        }

        public void Clear()
        {
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {

            // Responds to the right button only; left and middle clicks leave the current tooltip
            // text as it is.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                toolFWControlTip.SetToolTip(this, this.HintLabel + "\n" + this.HintDescription);

            }
            base.OnMouseClick(e);
        }

        /// <summary>
        /// Clears the tooltip on any mouse release other than the right button, so the hint set
        /// by a right click lasts until another button is released.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Right)
            {
                toolFWControlTip.SetToolTip(this, "");
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Designer-style setup that creates the ToolTip with the components container as its
        /// owner. It also sets Name to the type name, which a hosting form may overwrite.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolFWControlTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // CustFWUserControl
            // 
            this.Name = "CustFWUserControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Null until InitializeComponent runs, and both mouse handlers dereference it.
        /// </summary>
        private System.Windows.Forms.ToolTip toolFWControlTip;
        private System.ComponentModel.IContainer components;
    }
}
