using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppFrameWork.TestEquipmentObj;

namespace AppFrameWork.SwitchObj
{
    /// <summary>
    /// One named route of a switch (matrix): the equipment that switches it and the command that
    /// sets it.
    /// </summary>
    [Serializable]
    public class SwitchPath
    {
        public string Name = "";
        public string EquipmentID = "";
        public string Command = "";
    }

    [Serializable]
    public class SwitchPathContainer
    {
        public List<SwitchPath> lSwitchPath = new List<SwitchPath>();
    }

    /// <summary>
    /// Panel that keeps the switch routes of an application (SwitchConfig.xml in the config
    /// folder). Each route's command is published as the property of the route's name, so a test
    /// can read it; "Switch" sends the selected route's command to its equipment.
    /// </summary>
    public class SwitchPanel : BaseBRIVATRAPanel, IAppPanel
    {
        private SwitchPathContainer SwitchPaths = new SwitchPathContainer();
        private DataGridView dgvSwitch;
        private Button btnSwitch;
        private Button btnSave;

        public SwitchPanel()
        {
            InitializeComponent();
            AppPanelType = PanelType.CUSTOM;
            Icon = AppFrameWork.Properties.Resources.Switch;
            HostRef = null;
            DisplayName = "Switch";
            PanelName = "SWITCH";
        }

        public bool Initiaize(Host host)
        {
            try
            {
                HostRef = host;
                LoadTemplate();
                UpdateGrid();
                PublishPaths();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public override void DoUserMode()
        {
            dgvSwitch.ReadOnly = true;
            dgvSwitch.AllowUserToAddRows = false;
            dgvSwitch.AllowUserToDeleteRows = false;
            btnSave.Visible = false;
            base.DoUserMode();
        }

        private void LoadTemplate()
        {
            string strFile = FWAppObj.GetAppConfigPath() + "\\SwitchConfig.xml";
            if (File.Exists(strFile) || File.Exists(strFile + ".BRIVATRACrypt"))
            {
                XmlEncription xmlEncript = new XmlEncription();
                SwitchPathContainer oContainer = xmlEncript.DeSerialize(strFile, typeof(SwitchPathContainer)) as SwitchPathContainer;
                if (oContainer != null && oContainer.lSwitchPath != null)
                    SwitchPaths = oContainer;
            }
        }

        public override void SavePanel()
        {
            ReadGrid();
            PublishPaths();
            XmlEncription xmlEncript = new XmlEncription();
            xmlEncript.Serialize(SwitchPaths, FWAppObj.GetAppConfigPath() + "\\SwitchConfig.xml");
        }

        private void UpdateGrid()
        {
            dgvSwitch.Rows.Clear();
            foreach (SwitchPath oPath in SwitchPaths.lSwitchPath)
            {
                if (oPath != null)
                    dgvSwitch.Rows.Add(oPath.Name, oPath.EquipmentID, oPath.Command);
            }
        }

        private void ReadGrid()
        {
            List<SwitchPath> lPaths = new List<SwitchPath>();
            foreach (DataGridViewRow oRow in dgvSwitch.Rows)
            {
                if (oRow.IsNewRow)
                    continue;
                SwitchPath oPath = new SwitchPath();
                oPath.Name = CellText(oRow, 0);
                oPath.EquipmentID = CellText(oRow, 1);
                oPath.Command = CellText(oRow, 2);
                if (oPath.Name != "")
                    lPaths.Add(oPath);
            }
            SwitchPaths.lSwitchPath = lPaths;
        }

        private static string CellText(DataGridViewRow oRow, int iCol)
        {
            object oValue = oRow.Cells[iCol].Value;
            return oValue == null ? "" : oValue.ToString().Trim();
        }

        private void PublishPaths()
        {
            if (FWAppObj.FWHost == null)
                return;
            foreach (SwitchPath oPath in SwitchPaths.lSwitchPath)
            {
                if (oPath != null && oPath.Name != "")
                    FWAppObj.SetProperty(oPath.Name, oPath.Command);
            }
        }

        private void btnSwitch_Click(object sender, EventArgs e)
        {
            if (dgvSwitch.CurrentRow == null || dgvSwitch.CurrentRow.IsNewRow)
                return;

            string strName = CellText(dgvSwitch.CurrentRow, 0);
            string strEquipment = CellText(dgvSwitch.CurrentRow, 1);
            string strCommand = CellText(dgvSwitch.CurrentRow, 2);
            Equipment oEquipment = Equipment.GetEquipment(strEquipment);
            if (!oEquipment.WriteCmd(strCommand))
            {
                FWAppObj.ShowMessage("Switching to " + strName + " failed.", "Switch", "OK");
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        private void InitializeComponent()
        {
            dgvSwitch = new DataGridView();
            btnSwitch = new Button();
            btnSave = new Button();
            ((System.ComponentModel.ISupportInitialize)(dgvSwitch)).BeginInit();
            SuspendLayout();

            dgvSwitch.Location = new Point(10, 10);
            dgvSwitch.Size = new Size(600, 183);
            dgvSwitch.Name = "dgvSwitch";
            dgvSwitch.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvSwitch.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvSwitch.BackgroundColor = Color.White;
            dgvSwitch.Columns.Add("colName", "Route");
            dgvSwitch.Columns.Add("colEquipment", "Equipment");
            dgvSwitch.Columns.Add("colCommand", "Command");

            btnSwitch.Location = new Point(625, 10);
            btnSwitch.Size = new Size(123, 34);
            btnSwitch.Text = "Switch";
            btnSwitch.BackColor = Color.White;
            btnSwitch.Click += new EventHandler(btnSwitch_Click);

            btnSave.Location = new Point(625, 50);
            btnSave.Size = new Size(123, 34);
            btnSave.Text = "Save";
            btnSave.BackColor = Color.White;
            btnSave.Click += new EventHandler(btnSave_Click);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BorderStyle = BorderStyle.Fixed3D;
            Controls.Add(dgvSwitch);
            Controls.Add(btnSwitch);
            Controls.Add(btnSave);
            Name = "SwitchPanel";
            Size = new Size(790, 206);
            ((System.ComponentModel.ISupportInitialize)(dgvSwitch)).EndInit();
            ResumeLayout(false);
        }

        int IAppPanel.Width { get => this.Width; set => this.Width = value; }
        int IAppPanel.Height { get => this.Height; set => this.Height = value; }
    }
}
