/*
 * Base WinForms user control for framework panels: it holds the panel's identity, icon, host and
 * linking delegates for IAppPanel, plus an "Include Panel" checkbox shown in Developer mode. The
 * mode is set by SetMode, which strips a fixed prefix and suffix from a string and matches what
 * remains to an AppMode name. DecodeKey stores SuperDeveloperID under a current-user registry key
 * as hyphenated hex pairs, each character's code offset by a KeyID character. GetDeveloperHashKey
 * reads that value back and undoes the offset. The panel's size follows its parent according to
 * the host's FrameworkStyle, on layout, on dock size changes and on resize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Microsoft.Win32;

namespace AppFrameWork
{
    /// <summary>
    /// Subclasses can override IsBusy, UpdateUI, UpdateProperties, SavePanel, DoUserMode and
    /// DoDeveloperMode; the base versions do nothing or return a fixed value.
    /// </summary>
    public class BaseBRIVATRAPanel : UserControl, IAppPanel
    {
        private PanelType m_AppPanelType;
        private Image m_Icon;
        private Host m_Host;
        private string m_DisplayName;
        private string m_PanelName;
        private DelegateLinkSignal m_LinkSignal;
        private DelegateLinkFrame m_LinkFrame;
        private DelegateLinkFrame m_LinkImgToFrame;
        private string m_strIconImage = "";

        private AppMode AppMode = AppMode.User;
        /// <summary>
        /// Only the text before and after the XXXX marker is used; SetMode removes both pieces from
        /// the mode string.
        /// </summary>
        private string AppModeDecryptKey = "GRLXXXXSINKPROJECT";

        protected string SuperDeveloperID = "SUPER_DEVELOPER_ID_PLACEHOLDER";
        private string KeyID = "KEY_ID_PLACEHOLDER";
        public ToolStripButton MenuButton { get; set; }

        /// <summary>
        /// Each character of SuperDeveloperID, cast to a byte, is added to the code of the KeyID
        /// character at the same position, with KeyID repeating. The 16-bit sum is written as two
        /// bytes, high byte first; for example, codes 65 and 75 give 140, stored as 00-8C.
        /// </summary>
        protected void DecodeKey()
        {
            string strKey = this.SuperDeveloperID;
            List<byte> lstBytes = new List<byte>();
            int x = 0;
            foreach (byte byt in strKey)
            {
                short sValue = (short)(Convert.ToInt16(byt) + Convert.ToInt16(this.KeyID[x % this.KeyID.Length]));
                lstBytes.Add((byte)(sValue >> 8));
                lstBytes.Add((byte)(sValue));
                x++;
            }

            string str = "";
            for (x = 0; x < lstBytes.Count; x++)
            {
                str = str + lstBytes[x].ToString("X2") + "-";
            }
            // Drops the trailing hyphen left by the loop.
            str = str.Remove(str.Length - 1);

            // CreateSubKey opens the key if it already exists, so repeated calls overwrite the Pid
            // value.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CLASSES\.GspdmL");
            if (key == null)
            {
                FWAppObj.ShowMessage("Error in Registering", "error", "OKCancel");
                return;
            }
            key.SetValue("Pid", str);
        }

        public virtual  bool IsBusy()
        {
            return false;
        }
        /// <summary>
        /// Reverses DecodeKey. Hex parts are parsed into bytes, each pair is rejoined into a 16-bit
        /// value, and the matching KeyID character code is subtracted, giving one character per
        /// pair; 00-8C with a KeyID character of code 75 gives 140 - 75 = 65. A missing key or
        /// value, an empty value, a non-hex part or an odd part count (which reads past the list)
        /// all end in an empty string.
        /// </summary>
        protected string GetDeveloperHashKey()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CLASSES\.GspdmL");
                if (key == null)
                {
                    return "";
                }
                string strHash = (string)key.GetValue("Pid");
                if (strHash == null)
                {
                    return "";
                }
                if (strHash == "")
                {
                    return "";
                }
                string[] strArray = strHash.Split('-');
                if (strArray == null)
                {
                    return "";
                }
                if (strArray.Length == 0)
                {
                    return "";
                }
                List<byte> lstByte = new List<byte>();
                for (int x = 0; x < strArray.Length; x++)
                {
                    lstByte.Add(Convert.ToByte(strArray[x], 16));
                }
                string str = "";
                for (int x = 0; x < lstByte.Count; x += 2)
                {
                    // High byte first, matching the order DecodeKey wrote.
                    short val = (short)((lstByte[x] << 8) + (lstByte[x + 1]));
                    str += ((char)(val - (short)(Convert.ToInt16(this.KeyID[(x / 2) % this.KeyID.Length])))).ToString();
                }
                return str;
            }
            catch (System.Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Backs only the private Height property; the control's real height is reached through
        /// base.Height, as the IAppPanel mapping at the end does.
        /// </summary>
        private int PanelHeight = 280;
        private int Height
        {
            get
            {
                return PanelHeight;
            }
            set
            {
                PanelHeight = value;
            }
        }
        protected AppMode GetMode()
        {
            return AppMode;
        }

        /// <summary>
        /// The prefix and suffix are removed wherever they occur, so GRLDeveloperSINKPROJECT leaves
        /// Developer. A result that matches neither enum name leaves the current mode unchanged;
        /// the checkbox is shown on a Developer match and hidden whenever the resulting mode is
        /// User.
        /// </summary>
        public void SetMode(string strMode)
        {
            int nIndex = AppModeDecryptKey.IndexOf("XXXX");
            string strStart = AppModeDecryptKey.Substring(0, nIndex);
            string strEnd = AppModeDecryptKey.Substring(nIndex + 4);
            strMode = strMode.Replace(strStart, "");
            strMode = strMode.Replace(strEnd, "");
            if (strMode == AppMode.User.ToString())
            {
                this.AppMode = AppMode.User;
            }
            if (strMode == AppMode.Developer.ToString())
            {
                this.AppMode = AppMode.Developer;
                checkBoxIncludePanel.Visible = true;
            }
            if (this.AppMode == AppMode.User)
            {
                checkBoxIncludePanel.Visible = false;
            }
        }
        public virtual void DoUserMode()
        {
            checkBoxIncludePanel.Visible = false;
        }
        public virtual void DoDeveloperMode()
        {

        }
        public bool IncludePanel
        {
            get
            {
                return this.checkBoxIncludePanel.Checked;
            }
            set
            {
                checkBoxIncludePanel.Checked = value;
            }
        }

        public DelegateLinkFrame LinkImgToFrame
        {
            get
            {
                return m_LinkImgToFrame;
            }
            set
            {
                m_LinkImgToFrame = value;
            }
        }
        public DelegateLinkFrame LinkFrame
        {
            get
            {
                return m_LinkFrame;
            }
            set
            {
                m_LinkFrame = value;
            }
        }
        public Host HostRef
        {
            get
            {
                return m_Host;
            }
            set
            {
                m_Host = value;
            }
        }
        public DelegateLinkSignal LinkSignal
        {
            get
            {
                return m_LinkSignal;
            }
            set
            {
                m_LinkSignal = value;
            }
        }
        public PanelType AppPanelType
        {
            get
            {
                return m_AppPanelType;
            }
            set
            {
                m_AppPanelType = value;
            }
        }
   
        /// <summary>
        /// The file is looked up in the Icon folder under the application path; Image.FromFile
        /// throws if the file is missing or is not an image.
        /// </summary>
        public void SetIconImage(string strImageFile)
        {
            string strFile = Path.Combine(Path.Combine(FWAppObj.GetAppPath(), "Icon"), strImageFile);
            m_Icon = Image.FromFile(strFile);
        }
        public Image Icon
        {
            get
            {
                return m_Icon;
            }
            set
            {
                m_Icon = value;
            }
        }

        protected CheckBox checkBoxIncludePanel = new CheckBox();
        /// <summary>
        /// Adds the checkbox to this control and shows it only in Developer mode. The panel is
        /// sized to the parent's client width less 200, by 260 pixels, and the checkbox is placed
        /// 80 pixels from the right edge at y 225. A 931-wide parent yields a 731-wide panel with
        /// the checkbox at x 651. A parent must already be set.
        /// </summary>
        protected override void InitLayout()
        {
            base.InitLayout();
            checkBoxIncludePanel.Name = "IncludePanel";
            checkBoxIncludePanel.Text = "Include Panel";
            checkBoxIncludePanel.Size = new Size(300, checkBoxIncludePanel.Size.Height);
            checkBoxIncludePanel.CheckedChanged += new EventHandler(checkBoxIncludePanel_CheckedChanged);
            this.Controls.Add(checkBoxIncludePanel);
            checkBoxIncludePanel.Checked = this.IncludePanel;
            if (this.AppMode == AppMode.Developer)
            {
                checkBoxIncludePanel.Visible = true;
            }
            else
            {
                checkBoxIncludePanel.Visible = false;
            }
            this.Size = new Size(Parent.ClientRectangle.Width -200, 260);

            checkBoxIncludePanel.Location = new Point(this.Size.Width - 80, 225);
        }

        private void checkBoxIncludePanel_CheckedChanged(object sender, EventArgs e)
        {
            this.IncludePanel = checkBoxIncludePanel.Checked;
        }

        public string PanelName
        {
            get
            {
                return m_PanelName;
            }
            set
            {
                m_PanelName = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
            }
        }
        /// <summary>
        /// Only shows the control; the host argument is not stored and the result is always true.
        /// </summary>
        public bool Initiaize(Host host)
        {
            this.Show();
            return true;
        }
        public virtual bool UpdateUI()
        {
            return true;
        }
        public virtual bool UpdateProperties()
        {
            return true;
        }
        public IAppPanel GetUI()
        {
            return this;
        }
        public virtual void SavePanel()
        {

        }

        /// <summary>
        /// In DockStyle the panel fills the parent's client area; otherwise only its width follows
        /// the parent, and any error here is swallowed. The parent's back colour is then set to the
        /// panel's, and the checkbox is pinned 30 pixels from the left and 20 above the bottom of
        /// oDock.
        /// </summary>
        public void OnDockSizeChanged(Panel oDock)
        {
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    this.Size = this.Parent.ClientRectangle.Size;
                }
                else
                {
                    this.Width = this.Parent.ClientRectangle.Width;
                }
            }
            catch (System.Exception)
            {

            }
            this.Parent.BackColor = this.BackColor;
            checkBoxIncludePanel.Location = new Point(30, oDock.ClientRectangle.Height - 20);
        }
        /// <summary>
        /// Keeps the panel filling its parent in DockStyle. An exception, for example when there is
        /// no parent yet, is swallowed so that resizing itself does not fail.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            try
            {
                if (FWAppObj.FWHost != null)
                {
                    if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                    {
                        this.Size = this.Parent.ClientRectangle.Size;
                    }
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Designer layout; AutoSize is switched on only for DockStyle hosts, and FWAppObj.FWHost
        /// must be set when this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseBRIVATRAPanel
            // 
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Name = "BaseBRIVATRAPanel";
            this.Size = new System.Drawing.Size(931, 324);
            this.ResumeLayout(false);
            if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
            {
                this.AutoSize = true;
            }
            else
            {
                this.AutoSize = false;
            }
        }

        /// <summary>
        /// Explicit interface members: Width is the control's own, and Height goes to base.Height,
        /// so callers get the real control height rather than the private PanelHeight value.
        /// </summary>
        int IAppPanel.Width { get => this.Width; set => this.Width = value; }
        int IAppPanel.Height { get => base.Height; set => base.Height = value; }
    }
}
