using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AppFrameWork.ConnectionDiagramPanelObj
{
    /// <summary>
    /// Panel that edits the application's connection diagrams (ConnectionDiagram.xml in the config
    /// folder). The list is kept in the static ConnectionDiagram, where the test definition
    /// dialog offers the tags and the run loop looks up the diagram of each test.
    /// </summary>
    public class ConnectionDiagramPanel : BaseBRIVATRAPanel, IAppPanel
    {
        public static ConnectionDiagramContainer ConnectionDiagram = new ConnectionDiagramContainer();

        private ListBox listConnections;
        private Label lblTag;
        private TextBox txtTag;
        private Label lblText;
        private TextBox txtText;
        private Label lblImage;
        private TextBox txtImage;
        private Button btnBrowse;
        private PictureBox picPreview;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnApply;
        private Button btnSave;

        public ConnectionDiagramPanel()
        {
            InitializeComponent();
            AppPanelType = PanelType.CUSTOM;
            Icon = AppFrameWork.Properties.Resources.ConnectionPanelIcon;
            HostRef = null;
            DisplayName = "Connection Diagram";
            PanelName = "CONNECTION_DIAGRAM";
        }

        public bool Initiaize(Host host)
        {
            try
            {
                HostRef = host;
                LoadTemplate();
                UpdateList();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public override void DoUserMode()
        {
            btnAdd.Visible = false;
            btnRemove.Visible = false;
            btnApply.Visible = false;
            btnSave.Visible = false;
            btnBrowse.Visible = false;
            txtTag.ReadOnly = true;
            txtText.ReadOnly = true;
            txtImage.ReadOnly = true;
            base.DoUserMode();
        }

        private void LoadTemplate()
        {
            string strFile = FWAppObj.GetAppConfigPath() + "\\ConnectionDiagram.xml";
            if (File.Exists(strFile) || File.Exists(strFile + ".BRIVATRACrypt"))
            {
                XmlEncription xmlEncript = new XmlEncription();
                ConnectionDiagramContainer oContainer = xmlEncript.DeSerialize(strFile, typeof(ConnectionDiagramContainer)) as ConnectionDiagramContainer;
                if (oContainer != null)
                {
                    if (oContainer.lConnectionDiagram == null)
                        oContainer.lConnectionDiagram = new System.Collections.Generic.List<ConnectionDescription>();
                    ConnectionDiagram = oContainer;
                }
            }
        }

        public override void SavePanel()
        {
            XmlEncription xmlEncript = new XmlEncription();
            xmlEncript.Serialize(ConnectionDiagram, FWAppObj.GetAppConfigPath() + "\\ConnectionDiagram.xml");
        }

        private void UpdateList()
        {
            int iSelected = listConnections.SelectedIndex;
            listConnections.Items.Clear();
            foreach (ConnectionDescription oDescription in ConnectionDiagram.lConnectionDiagram)
            {
                if (oDescription != null)
                    listConnections.Items.Add(oDescription);
            }
            if (listConnections.Items.Count > 0)
                listConnections.SelectedIndex = Math.Max(0, Math.Min(iSelected, listConnections.Items.Count - 1));
            else
                ShowDescription(null);
        }

        private void ShowDescription(ConnectionDescription oDescription)
        {
            txtTag.Text = oDescription == null ? "" : oDescription.Tag;
            txtText.Text = oDescription == null ? "" : (oDescription.ConnectionText ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
            txtImage.Text = oDescription == null ? "" : oDescription.ImageFile;
            ShowPreview(oDescription);
        }

        private void ShowPreview(ConnectionDescription oDescription)
        {
            Image oOld = picPreview.Image;
            picPreview.Image = oDescription == null ? null : oDescription.LoadImage();
            if (oOld != null)
                oOld.Dispose();
        }

        private void listConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowDescription(listConnections.SelectedItem as ConnectionDescription);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            int i = ConnectionDiagram.lConnectionDiagram.Count + 1;
            string strTag = "Connection" + i.ToString();
            while (ConnectionDiagram.GetConnectionDiagram(strTag) != null)
            {
                i++;
                strTag = "Connection" + i.ToString();
            }

            ConnectionDescription oDescription = new ConnectionDescription();
            oDescription.Tag = strTag;
            ConnectionDiagram.lConnectionDiagram.Add(oDescription);
            UpdateList();
            listConnections.SelectedItem = oDescription;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            ConnectionDescription oDescription = listConnections.SelectedItem as ConnectionDescription;
            if (oDescription == null)
                return;
            if (MessageBox.Show("Would you like to remove connection diagram " + oDescription.Tag, "Delete Connection Diagram", MessageBoxButtons.OKCancel) != DialogResult.OK)
                return;
            ConnectionDiagram.lConnectionDiagram.Remove(oDescription);
            UpdateList();
        }

        /// <summary>
        /// Writes the edit boxes into the selected diagram. A tag must be unique and not "None",
        /// which the test definition dialog uses for "no diagram".
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            ConnectionDescription oDescription = listConnections.SelectedItem as ConnectionDescription;
            if (oDescription == null)
                return;

            string strTag = txtTag.Text.Trim();
            if (strTag == "" || strTag == "None")
            {
                MessageBox.Show("Enter a connection tag other than \"None\".", "Connection Diagram");
                return;
            }
            ConnectionDescription oSame = ConnectionDiagram.GetConnectionDiagram(strTag);
            if (oSame != null && oSame != oDescription)
            {
                MessageBox.Show("Connection tag \"" + strTag + "\" already exists.", "Connection Diagram");
                return;
            }

            oDescription.Tag = strTag;
            oDescription.ConnectionText = txtText.Text;
            oDescription.ImageFile = txtImage.Text.Trim();
            UpdateList();
            ShowPreview(oDescription);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif|All files|*.*";
                dlg.InitialDirectory = FWAppObj.GetAppConfigPath();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string strFile = dlg.FileName;
                    string strConfig = FWAppObj.GetAppConfigPath().TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                    // Pictures inside the config folder are kept relative, so the application
                    // folder can move.
                    if (strFile.StartsWith(strConfig, StringComparison.OrdinalIgnoreCase))
                        strFile = strFile.Substring(strConfig.Length);
                    txtImage.Text = strFile;
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        private void InitializeComponent()
        {
            listConnections = new ListBox();
            lblTag = new Label();
            txtTag = new TextBox();
            lblText = new Label();
            txtText = new TextBox();
            lblImage = new Label();
            txtImage = new TextBox();
            btnBrowse = new Button();
            picPreview = new PictureBox();
            btnAdd = new Button();
            btnRemove = new Button();
            btnApply = new Button();
            btnSave = new Button();
            ((System.ComponentModel.ISupportInitialize)(picPreview)).BeginInit();
            SuspendLayout();

            listConnections.Location = new Point(10, 10);
            listConnections.Size = new Size(160, 150);
            listConnections.Name = "listConnections";
            listConnections.SelectedIndexChanged += new EventHandler(listConnections_SelectedIndexChanged);

            btnAdd.Location = new Point(10, 165);
            btnAdd.Size = new Size(78, 28);
            btnAdd.Text = "Add";
            btnAdd.BackColor = Color.White;
            btnAdd.Click += new EventHandler(btnAdd_Click);

            btnRemove.Location = new Point(92, 165);
            btnRemove.Size = new Size(78, 28);
            btnRemove.Text = "Remove";
            btnRemove.BackColor = Color.White;
            btnRemove.Click += new EventHandler(btnRemove_Click);

            lblTag.Location = new Point(180, 12);
            lblTag.Size = new Size(90, 20);
            lblTag.Text = "Connection Tag:";
            txtTag.Location = new Point(275, 10);
            txtTag.Size = new Size(200, 20);
            txtTag.Name = "txtTag";

            lblText.Location = new Point(180, 38);
            lblText.Size = new Size(90, 20);
            lblText.Text = "Instructions:";
            txtText.Location = new Point(275, 36);
            txtText.Size = new Size(200, 90);
            txtText.Multiline = true;
            txtText.ScrollBars = ScrollBars.Vertical;
            txtText.Name = "txtText";

            lblImage.Location = new Point(180, 136);
            lblImage.Size = new Size(90, 20);
            lblImage.Text = "Picture:";
            txtImage.Location = new Point(275, 134);
            txtImage.Size = new Size(170, 20);
            txtImage.Name = "txtImage";
            btnBrowse.Location = new Point(448, 132);
            btnBrowse.Size = new Size(27, 23);
            btnBrowse.Text = "...";
            btnBrowse.Click += new EventHandler(btnBrowse_Click);

            btnApply.Location = new Point(275, 165);
            btnApply.Size = new Size(95, 28);
            btnApply.Text = "Apply";
            btnApply.BackColor = Color.White;
            btnApply.Click += new EventHandler(btnApply_Click);

            btnSave.Location = new Point(380, 165);
            btnSave.Size = new Size(95, 28);
            btnSave.Text = "Save";
            btnSave.BackColor = Color.White;
            btnSave.Click += new EventHandler(btnSave_Click);

            picPreview.Location = new Point(490, 10);
            picPreview.Size = new Size(280, 183);
            picPreview.SizeMode = PictureBoxSizeMode.Zoom;
            picPreview.BorderStyle = BorderStyle.FixedSingle;
            picPreview.Name = "picPreview";

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BorderStyle = BorderStyle.Fixed3D;
            Controls.Add(listConnections);
            Controls.Add(btnAdd);
            Controls.Add(btnRemove);
            Controls.Add(lblTag);
            Controls.Add(txtTag);
            Controls.Add(lblText);
            Controls.Add(txtText);
            Controls.Add(lblImage);
            Controls.Add(txtImage);
            Controls.Add(btnBrowse);
            Controls.Add(btnApply);
            Controls.Add(btnSave);
            Controls.Add(picPreview);
            Name = "ConnectionDiagramPanel";
            Size = new Size(790, 206);
            ((System.ComponentModel.ISupportInitialize)(picPreview)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        int IAppPanel.Width { get => this.Width; set => this.Width = value; }
        int IAppPanel.Height { get => this.Height; set => this.Height = value; }
    }
}
