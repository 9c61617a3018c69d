/*
 * Shows the shared equipment table as a grid with one row per device, and lets the user add
 * devices and save or reload the table as DeviceList.xml in the application config folder. The
 * constructor empties the list held by FWAppObj.EquipmentTable. Initiaize then builds the header
 * row and loads the file. Loading replaces the table, stores it back on FWAppObj and redraws every
 * row. PopulateAllEquipments deletes every row below the header and calls PopulateEquipmentList
 * once per device. Its index arithmetic assumes each row holds iColumnCount controls in column
 * order. Choosing a vendor in a row fills that row's library list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ControlObjects;



namespace AppFrameWork.TestEquipmentObj
{
    public class PanelEquipmentSetup : BaseBRIVATRAPanel , IAppPanel
    {

        private Button btnLoad;
        private Button btnSave;
        private Button btnAddEquipment;

        public EquimentTable GetEquipmentTable()
        {
            return EquipmentTableList;
        }

        /// <summary>
        /// Taken from FWAppObj.EquipmentTable when the panel is constructed. LoadTemplate later
        /// replaces both this field and FWAppObj's copy with the object read from file.
        /// </summary>
        private EquimentTable EquipmentTableList = FWAppObj.EquipmentTable;
        /// <summary>
        /// CreateEquipmentList throws this panel away and builds a new one, so other code must not
        /// hold on to it.
        /// </summary>
        TableLayoutPanel tbLayoutEquipmentList = new TableLayoutPanel();
        /// <summary>
        /// The number of controls per grid row and of header columns: 10 by default, 8 in user
        /// mode, where the edit and delete columns are left out.
        /// </summary>
        int iColumnCount = 10;

        public PanelEquipmentSetup()
        {
            // This empties the list object that FWAppObj also holds, so every holder sees an empty
            // table until LoadTemplate replaces it.
            if (EquipmentTableList != null)
            {
                if (EquipmentTableList.EquipmentList != null)
                {
                    EquipmentTableList.EquipmentList.Clear();
                }
            }
            // The designer buttons are created here, after the list is cleared and before the
            // panel identity fields are set.
            InitializeComponent();
            AppPanelType = PanelType.INSTRUMENT;
            HostRef = null;
            DisplayName = "Equipment Setup";
            PanelName = "EQUIPMENT";

        }


        /// <summary>
        /// The header row is built before base initialization and before the file loads, because
        /// adding rows counts RowStyles and expects the header at row 0. It returns false if header
        /// creation or base initialization throws or fails. LoadTemplate runs outside the try, so
        /// its exceptions reach the caller.
        /// </summary>
        public bool Initiaize(Host host)
        {

            try
            {
                

                CreateEquipmentList();

                if (!base.Initiaize(host))
                {
                    return false;
                }
            }

            catch (Exception)
            {
                return false;
            }

            // Loading at initialization fills the grid from the saved device file right away.
            LoadTemplate(FWAppObj.GetAppConfigPath() + "\\DeviceList.xml");

            return true;
        }

        IAppPanel IAppPanel.GetUI()
        {
            return this;
        }

        bool IAppPanel.UpdateProperties()
        {
            // The try block is empty, so this returns true; UpdateUI below works the same way.
            bool bSuccess = true;
            try
            {

            }
            catch (Exception)
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        bool IAppPanel.UpdateUI()
        {
            bool bSuccess = true;
            try
            {

            }
            catch (Exception)
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// A device that EquipmentTableList.Contains reports as already present is refused with a
        /// message. Otherwise the device is added and the whole grid is rebuilt, not just given one
        /// new row.
        /// </summary>
        private void btnAddEquipment_Click(object sender, EventArgs e)
        {
            DlgAddEquipment dlgAddEquipment = new DlgAddEquipment();
            if (dlgAddEquipment.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!EquipmentTableList.Contains(dlgAddEquipment.EquipmentInfoObj))
                {
                    EquipmentTableList.AddEquipment(dlgAddEquipment.EquipmentInfoObj);
                    PopulateAllEquipments();
                }
                else
                {
                    MessageBox.Show("Item cannot be added. Make sure that Equipment ID is unique");
                }

            }
        }


        // Method to create the equipment table and its header row
        private void CreateEquipmentList()
        {
            // There are ten headers and ten widths, one for each possible column: name, ID,
            // address, type, vendor and library text, then four unlabeled columns for the buttons
            // placed at columns 6 to 9.
            List<string> sHeader = new List<string>() { "Name", "ID", "Address", "Type", "Vendor", "Lib", "", "", "", "" };
            List<float> fColumnWidth = new List<float>() { 60, 60, 100, 80, 80, 100, 30, 30, 30, 1 };

            // create the layout panel
            tbLayoutEquipmentList.AutoScroll = true;

            // The old grid is cleared and removed from the panel before a new one is made, so a
            // repeat call does not leave two grids on screen.
            tbLayoutEquipmentList.Controls.Clear();
            this.Controls.Remove(tbLayoutEquipmentList);

            tbLayoutEquipmentList = new System.Windows.Forms.TableLayoutPanel();
            tbLayoutEquipmentList.BackColor = System.Drawing.Color.White;
            tbLayoutEquipmentList.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            
            this.Controls.Add(tbLayoutEquipmentList);

            // set the layout panel properties
            // Give width and height to the layout
            tbLayoutEquipmentList.Location = new System.Drawing.Point(10, 10);
            tbLayoutEquipmentList.AutoScroll = true;

            tbLayoutEquipmentList.Size = new Size(630, 180);
            
            tbLayoutEquipmentList.Margin = new Padding(0, 0, 0, 0);
            tbLayoutEquipmentList.Padding = new Padding(0, 0, 0, 0);

            //  remove auto sizing from everything
            tbLayoutEquipmentList.AutoSize = false;
            
            // enable the border
            tbLayoutEquipmentList.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.InsetDouble;
            
            // create the row
            System.Windows.Forms.RowStyle tbLayoutRowStyleHeader = new System.Windows.Forms.RowStyle();
            // Because SizeType is AutoSize, this height is not used; the header row sizes itself
            // to fit its labels.
            tbLayoutRowStyleHeader.Height = 100;
            tbLayoutRowStyleHeader.SizeType = System.Windows.Forms.SizeType.AutoSize;
            
            tbLayoutEquipmentList.RowStyles.Add(tbLayoutRowStyleHeader);

            // The mode is read only here, when the grid is built. In user mode only the first
            // eight headers and widths are used, and the first three columns are wider: for
            // example, the name column becomes 80 instead of 60.
            if (this.GetMode() == AppMode.User)
            {
                iColumnCount = 8;

                fColumnWidth = new List<float>() { 80, 80, 120, 80, 80, 100, 30, 30, 30, 1 };

            }
            // create the columns
            for (int i = 0; i < iColumnCount; ++i)
            {
                System.Windows.Forms.Label label = new System.Windows.Forms.Label();
                label.Text = sHeader[i];
                System.Windows.Forms.ColumnStyle tbLayoutColumnStyle = new System.Windows.Forms.ColumnStyle(SizeType.Absolute, fColumnWidth[i]);
                
                tbLayoutEquipmentList.ColumnStyles.Add(tbLayoutColumnStyle);

                tbLayoutEquipmentList.Controls.Add(label, i, 0);

            }

            // AddRows lets the grid add a row whenever controls are placed in a row index beyond
            // its current rows.
            tbLayoutEquipmentList.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddRows;
        }

        /// <summary>
        /// Hides the load, save and add buttons. It also sets iColumnCount to 8 so a later rebuild
        /// removes eight controls per row; columns that already exist are not resized.
        /// </summary>
        public override void DoUserMode()
        {

            btnSave.Visible = false;
            btnLoad.Visible = false;
            btnAddEquipment.Visible = false;
            base.DoUserMode();
            iColumnCount = 8;
        }

        private void PopulateAllEquipments()
        {
            // Rows are walked from the last one down to row 1, so the header at row 0 stays.
            // Inside a row, controls are removed from the highest index down so the lower indices
            // stay valid. Example: with iColumnCount 8, a header and two device rows, indices 23
            // to 16 go first, then 15 to 8.
            for (int i = tbLayoutEquipmentList.RowStyles.Count - 1; i > 0; --i)
            {
                if (i != 0)
                {
                    for (int j = iColumnCount - 1; j >= 0; --j)
                    {
                        tbLayoutEquipmentList.Controls.RemoveAt(i * iColumnCount + j);
                    }
                    tbLayoutEquipmentList.RowStyles.RemoveAt(i);
                }
            }

            // After the old rows are cleared, each device is appended in list order, one row each.
            foreach (EquipmentInfo oEquipment in EquipmentTableList.EquipmentList)
            {
                PopulateEquipmentList(oEquipment);
            }
        }

        /// <summary>
        /// The public entry point for rebuilding all rows from the current table.
        /// </summary>
        public void UpdateEquipmentList()
        {
            PopulateAllEquipments();
            return;



        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            
            

        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            try
            {
                // In dock style, the grid height follows the panel height, less 80 pixels. Any
                // exception here is ignored so that resizing never fails.
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    tbLayoutEquipmentList.Height = this.Height - 80;
                }
            }
            catch (Exception)
            {
            }


        }

        // Method to populate each rows
        private void PopulateEquipmentList(EquipmentInfo oEquipment)
        {

            // The grid height is reset from the current module's height minus 100 every time a row
            // is added.
            tbLayoutEquipmentList.Size = new Size(tbLayoutEquipmentList.Size.Width, FWAppObj.FWCurrentAppModule.GetHeight()-100);

            // need to add new row
            int iRowNum = tbLayoutEquipmentList.RowStyles.Count;

            if (EquipmentTableList.EquipmentList == null)
            {
                return;
            }


            #region equipment list

            //===========================================================
            // Add the row information for the equipment
            //===========================================================

            System.Windows.Forms.RowStyle tbLayoutRowStyleFreq = new System.Windows.Forms.RowStyle();
            tbLayoutRowStyleFreq.SizeType = System.Windows.Forms.SizeType.Absolute;
            tbLayoutRowStyleFreq.Height = 40;
            
            tbLayoutEquipmentList.RowStyles.Add(tbLayoutRowStyleFreq);
            
            // create new label for the equipment name
            System.Windows.Forms.Label labelFreq = new Label();
            labelFreq.Location = new System.Drawing.Point(5, 20);
            labelFreq.Text = oEquipment.Name;

            tbLayoutEquipmentList.Controls.Add(labelFreq, 0, iRowNum);

            TextBox oEquipmentTypeTextBox = new TextBox();
            oEquipmentTypeTextBox.Text = oEquipment.ID;
            oEquipmentTypeTextBox.Location = new System.Drawing.Point(5, 20);
            oEquipmentTypeTextBox.Size = new Size(500, oEquipmentTypeTextBox.Size.Height);
            oEquipmentTypeTextBox.ReadOnly = true;
            tbLayoutEquipmentList.Controls.Add(oEquipmentTypeTextBox, 1, iRowNum);

            CustFWTextBox customTextBoxEquipmentAddress = new CustFWTextBox();
            customTextBoxEquipmentAddress.Text = oEquipment.EquipmentAddress;
            // Control names are the equipment ID plus a suffix. For example, ID "DMM1" gives
            // "DMM1EquipmentAddress", so two devices with the same ID give controls the same name.
            customTextBoxEquipmentAddress.Name = oEquipment.ID + "EquipmentAddress";
            customTextBoxEquipmentAddress.Location = new Point(5, 5);
            tbLayoutEquipmentList.Controls.Add(customTextBoxEquipmentAddress, 2, iRowNum);

            CustFWTextBox customTextBoxEquipmentType = new CustFWTextBox();
            customTextBoxEquipmentType.ReadOnly = true;

            customTextBoxEquipmentType.Name = oEquipment.ID + "Type";
            customTextBoxEquipmentType.Text = oEquipment.EquipmentType;
            customTextBoxEquipmentType.Location = new Point(5, 20);
            tbLayoutEquipmentList.Controls.Add(customTextBoxEquipmentType, 3, iRowNum);

            // The library box is created first so the vendor box can link to it. Its items are
            // filled by olistBoxVendors_SelectedIndexChanged.
            CustEquipmentListBox customVendorListBoxLink = new CustEquipmentListBox();

            customVendorListBoxLink.Name = oEquipment.ID + "Lib";
            customVendorListBoxLink.Equipment = oEquipment;
            customVendorListBoxLink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

            
            // A null installation flag is set to an empty string before it is stored as the
            // property named ID plus "EquipmentRequireInstall".
            if (oEquipment.EquipmentRequireInstallation == null)
                oEquipment.EquipmentRequireInstallation = "";


            FWAppObj.SetProperty(oEquipment.ID + "EquipmentRequireInstall", oEquipment.EquipmentRequireInstallation);

            CustEquipmentListBox customVendorListBox = new CustEquipmentListBox();
            customVendorListBox.Equipment = oEquipment;
            customVendorListBox.Name = oEquipment.ID + "Vendor";
            customVendorListBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            customVendorListBox.oLinkListBox = customVendorListBoxLink;
            // The handler is attached before the vendors are added. Setting SelectedIndex to 0
            // below therefore fires it at once, filling the library box for the first vendor.
            customVendorListBox.SelectedIndexChanged += new System.EventHandler(olistBoxVendors_SelectedIndexChanged);
            
            if (oEquipment.SupportedVendors != null)
            {
                foreach (string oVendor in oEquipment.SupportedVendors)
                {
                    customVendorListBox.Items.Add(oVendor);
                }
                if (customVendorListBox.Items.Count > 0)
                {
                    customVendorListBox.SelectedIndex = 0;
                }
            }

            customVendorListBox.Location = new System.Drawing.Point(5, 5);
            
            tbLayoutEquipmentList.Controls.Add(customVendorListBox, 4, iRowNum);
            tbLayoutEquipmentList.Controls.Add(customVendorListBoxLink, 5, iRowNum);

            CustEquipmentButton btnConnectEquipmentButton = new CustEquipmentButton();
            btnConnectEquipmentButton.EquipmentObj = oEquipment;
            btnConnectEquipmentButton.Image = Properties.Resources.btnDisconnect;
            btnConnectEquipmentButton.ImageAlign = ContentAlignment.MiddleCenter;
            // Each button receives the equipment and this panel. ButtonType sets whether it acts
            // as connect, equipment I/O, edit or delete.
            btnConnectEquipmentButton.SetButtonProperty(oEquipment, ButtonType.ConnectButton, this);
            btnConnectEquipmentButton.Size = new System.Drawing.Size(20, 20);
            
            tbLayoutEquipmentList.Controls.Add(btnConnectEquipmentButton, 6, iRowNum);

            CustEquipmentButton btnEquipmentIO = new CustEquipmentButton();
            btnEquipmentIO.EquipmentObj = oEquipment;
            btnEquipmentIO.Image = Properties.Resources.btnEquipment;
            btnEquipmentIO.ImageAlign = ContentAlignment.MiddleCenter;
            btnEquipmentIO.SetButtonProperty(oEquipment, ButtonType.EquipmentIOButton, this);
            btnEquipmentIO.Size = new System.Drawing.Size(20, 20);
            
            tbLayoutEquipmentList.Controls.Add(btnEquipmentIO, 7, iRowNum);


            // Edit and delete buttons are added in developer mode only. They appear when the
            // current developer key equals SuperDeveloperID or when the device does not carry that
            // ID. Otherwise two empty labels fill columns 8 and 9, so the row still has ten
            // controls, as the removal arithmetic in PopulateAllEquipments requires.
            if (this.GetMode() == AppMode.Developer)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID || oEquipment.DeveloperKey != SuperDeveloperID)
                {
                    CustEquipmentButton btnEditEquipmentButton = new CustEquipmentButton();
                    btnEditEquipmentButton.EquipmentObj = oEquipment;
                    btnEditEquipmentButton.Image = Properties.Resources.btnEdit;
                    btnEditEquipmentButton.ImageAlign = ContentAlignment.MiddleCenter;
                    btnEditEquipmentButton.Size = new System.Drawing.Size(20, 20);

                    btnEditEquipmentButton.SetButtonProperty(oEquipment, ButtonType.EditButton, this);
                    
                    tbLayoutEquipmentList.Controls.Add(btnEditEquipmentButton, 8, iRowNum);

                    CustEquipmentButton btnCloseEquipmentButton = new CustEquipmentButton();
                    btnCloseEquipmentButton.EquipmentObj = oEquipment;
                    btnCloseEquipmentButton.Image = Properties.Resources.btnDelete;
                    btnCloseEquipmentButton.ImageAlign = ContentAlignment.MiddleCenter;
                    btnCloseEquipmentButton.SetButtonProperty(oEquipment, ButtonType.DeleteButton, this);
                    btnCloseEquipmentButton.Size = new System.Drawing.Size(20, 20);

                    tbLayoutEquipmentList.Controls.Add(btnCloseEquipmentButton, 9, iRowNum);
                }
                else
                {
                    Label labelVendor = new Label();
                    labelVendor.Text = "";
                    Label labelVendor2 = new Label();
                    labelVendor2.Text = "";
                    tbLayoutEquipmentList.Controls.Add(labelVendor, 8, iRowNum);
                    tbLayoutEquipmentList.Controls.Add(labelVendor2, 9, iRowNum);


                }


            }

#endregion equipment list



        }


        // When vendor is selected, the lib name should be populated according to the vendor and
        // equipment type
        private void olistBoxVendors_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sender is the vendor box of one row; its linked library box is refilled from
            // scratch on every change.
            CustEquipmentListBox listbox = (CustEquipmentListBox)sender;

            EquipmentInfo oEquimentInfo  = listbox.Equipment;

            string sItem = listbox.Items[listbox.SelectedIndex].ToString();

            
            listbox.oLinkListBox.Items.Clear();
            listbox.oLinkListBox.Visible = true;

            bool bPopulateListBasedOnVendor = false;

            // The vendor's own list in SupportedLib is used only when that list exists and the
            // entry for this vendor is non-empty; otherwise the shared SupportedEquipmentTable is
            // used.
            if (oEquimentInfo.SupportedLib == null)
            {
                bPopulateListBasedOnVendor = true; ;
            }

            if (bPopulateListBasedOnVendor == false)
            {
                if (oEquimentInfo.SupportedLib.Count == 0)
                {
                    bPopulateListBasedOnVendor = true; ;
                }
                else
                {
                    // SupportedLib runs parallel to SupportedVendors: the entry at position i
                    // holds the libraries for vendor i.
                    int index = oEquimentInfo.SupportedVendors.IndexOf(sItem);
                    if (oEquimentInfo.SupportedLib[index].Count <= 0)
                        bPopulateListBasedOnVendor = true;
                }
            }

            if (bPopulateListBasedOnVendor)
            {
                string strEquipType = oEquimentInfo.EquipmentType;
                // Any type containing "SCOPE" in any letter case is reduced to "Scope" for the
                // lookup key. Example: vendor "V" with type "Oscilloscope" looks up "VScope".
                if (oEquimentInfo.EquipmentType.ToUpper().Contains("SCOPE"))
                {
                    strEquipType = "Scope";
                }
                if (!Equipment.SupportedEquipmentTable.ContainsKey(sItem + strEquipType))
                {
                    // If the table has no entry for this vendor and type, the library box is
                    // hidden rather than left empty.
                    listbox.oLinkListBox.Visible = false;
                    return;
                }
                foreach (string sLib in Equipment.SupportedEquipmentTable[sItem + strEquipType])
                {
                    listbox.oLinkListBox.Items.Add(sLib);

                }
            }
            else
            {
                int index = oEquimentInfo.SupportedVendors.IndexOf(sItem);
                List<string> sLibs = oEquimentInfo.SupportedLib[index];
                foreach (string sLib in sLibs)
                {
                    listbox.oLinkListBox.Items.Add(sLib);
                }
            }

            // The first library in the box becomes the default choice.
            listbox.oLinkListBox.SelectedIndex = 0;
        }

        /// <summary>
        /// When the current developer key equals SuperDeveloperID, every device is stamped with
        /// that ID before writing. Rows drawn later then hide the edit and delete buttons from
        /// other developers. The table is then written through XmlEncription to DeviceList.xml in
        /// the config folder.
        /// </summary>
        public override void SavePanel()
        {
            XmlEncription oXMLDSX = new XmlEncription();

            if (GetDeveloperHashKey() == SuperDeveloperID)
            {
                if (EquipmentTableList != null)
                {
                    if (EquipmentTableList.EquipmentList != null)
                    {
                        for (int i = 0; i < EquipmentTableList.EquipmentList.Count; i++)
                        {
                            EquipmentTableList.EquipmentList[i].DeveloperKey = SuperDeveloperID;
                        }
                    }
                }
            }



            oXMLDSX.Serialize(EquipmentTableList, FWAppObj.GetAppConfigPath() + "\\DeviceList.xml");

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            LoadTemplate(FWAppObj.GetAppConfigPath() + "\\DeviceList.xml");
        }

        /// <summary>
        /// Returns without changes if neither the plain file nor its suffixed variant exists. The
        /// plain path is passed to DeSerialize in either case.
        /// </summary>
        private void LoadTemplate(string strPath)
        { 
            // Either the plain file or the variant with the .BRIVATRACrypt suffix is accepted.
            if (!File.Exists(strPath) && !File.Exists(strPath + ".BRIVATRACrypt"))
                return;


            XmlEncription oXMLDSX = new XmlEncription();

            // The as cast gives null if the read object is not an EquimentTable.
            EquipmentTableList = oXMLDSX.DeSerialize(strPath, typeof(EquimentTable)) as EquimentTable;

            // Storing the table back on FWAppObj lets other code see the table that was just
            // loaded.
            FWAppObj.EquipmentTable = EquipmentTableList;

            UpdateEquipmentList();

        }

        /// <summary>
        /// The explicit IAppPanel size properties pass straight through to the control's own Width
        /// and Height.
        /// </summary>
        int IAppPanel.Width
        {
            get
            {
                return Width;
            }
            set
            {
                Width = value;
            }
        }

        int IAppPanel.Height
        {
            get
            {
                return Height;
            }
            set
            {
                Height = value;
            }
        }

        private void PanelEquipmentSetup_Load(object sender, EventArgs e)
        {

        }
        #region Windows Form Designer generated code

        ///// <summary>
        ///// Required method for Designer support - do not modify
        ///// the contents of this method with the code editor.
        ///// </summary>
        private void InitializeComponent()
        {
            this.btnLoad = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnAddEquipment = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnLoad
            // 
            this.btnLoad.BackColor = System.Drawing.Color.White;
            this.btnLoad.Location = new System.Drawing.Point(650, 88);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(122, 26);
            this.btnLoad.TabIndex = 9;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = false;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(650, 58);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(122, 24);
            this.btnSave.TabIndex = 8;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnAddEquipment
            // 
            this.btnAddEquipment.BackColor = System.Drawing.Color.White;
            this.btnAddEquipment.Location = new System.Drawing.Point(650, 27);
            this.btnAddEquipment.Name = "btnAddEquipment";
            this.btnAddEquipment.Size = new System.Drawing.Size(122, 25);
            this.btnAddEquipment.TabIndex = 7;
            this.btnAddEquipment.Text = "Add Equipment";
            this.btnAddEquipment.UseVisualStyleBackColor = false;
            this.btnAddEquipment.Click += new System.EventHandler(this.btnAddEquipment_Click);
            // 
            // PanelEquipmentSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnAddEquipment);
            this.Name = "PanelEquipmentSetup";
            this.Size = new System.Drawing.Size(796, 206);
            this.Load += new System.EventHandler(this.PanelEquipmentSetup_Load);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose skips it and only the base disposal
        /// runs.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
