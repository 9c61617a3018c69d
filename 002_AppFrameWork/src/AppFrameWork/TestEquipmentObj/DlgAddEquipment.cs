/*
 * Edits one piece of test equipment (name, ID, default address, type, installation flag, supported
 * vendors and, per vendor, the library names it uses) and writes the result into an EquipmentInfo
 * when OK is pressed. InitializeDialogByEquipmentObj loads an existing object into the controls,
 * and UpdateEquipmentObjFromDialog copies them back. EquipmentMap holds each added vendor's
 * library list; the vendor buttons, the type combo and the library buttons all change it and then
 * rebuild the vendor combo and the library list box from it. Two flags mark when the code itself
 * is refilling the vendor combo, so its selection handler does not redo the same work partway
 * through a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AppFrameWork.TestEquipmentObj
{
    public partial class DlgAddEquipment : Form
    {
        // used when populating every the equipment combo box so that we know which ones are
        // directly supported vs VISA and can be deleted from the list box
        public List<string> VendorSupported = new List<string> {"Tektronix","Agilent","Keysight","Other"}; 

        /// <summary>
        /// Filled by btnOK_Click through UpdateEquipmentObjFromDialog; a caller reads it after the
        /// dialog closes with OK.
        /// </summary>
        public EquipmentInfo EquipmentInfoObj = new EquipmentInfo();
        /// <summary>
        /// Vendor name to library names; every vendor shown in listBoxAdded should have a key here,
        /// and the lists are the same objects that the library buttons change in place.
        /// </summary>
        public Dictionary<string, List<string>> EquipmentMap = new Dictionary<string, List<string>>();
        /// <summary>
        /// True while the vendor combo or library box is being refilled, so
        /// cbVendor_SelectedIndexChanged returns at once instead of refilling listBoxAddLib a
        /// second time.
        /// </summary>
        private bool bVendorListChanged = false;
        /// <summary>
        /// Set only around the OnVendorListChanged call from comboType_SelectedIndexChanged, so
        /// that call throws away the per-vendor libraries picked for the old type.
        /// </summary>
        private bool bEquipmentTypeChanged = false;


        public DlgAddEquipment()
        {
            InitializeComponent();
            // Setting the index raises comboType_SelectedIndexChanged; listBoxAdded is still empty
            // here, so that rebuild leaves the map and the vendor combo empty.
            this.comboType.SelectedIndex = 0;

            this.PopulateAllAvailableLibraryList();

            // Returns null if the license data cannot be read or decoded; ContainsKey on null then
            // throws, and the empty catch below ends the constructor with the full lists still
            // shown.
            Dictionary<string, LicenseType> NameTypePair = GetValidLicenseList();

            try
            {
                // Only when this license is present, is the current module's license and is a
                // developer type are the vendor choices cut to three entries and some library keys
                // removed.
                if (NameTypePair.ContainsKey("Beltara General Rx Test"))
                {
                    if (FWAppObj.FWCurrentAppModule.AppLicenseName == "Beltara General Rx Test")
                    {
                        if (NameTypePair["Beltara General Rx Test"] == LicenseType.DEMO_DEVELOPER || NameTypePair["Beltara General Rx Test"] == LicenseType.PERM_DEVELOPER)
                        {
                            this.listBoxEquipmentSelection.Items.Clear();
                            this.listBoxEquipmentSelection.Items.Add("Tektronix");
                            this.listBoxEquipmentSelection.Items.Add("Artek");
                            this.listBoxEquipmentSelection.Items.Add("Other");

                            foreach (string repupdate in Equipment.EquipmentDictionary.Keys)
                            {
                                // ToUpper makes the substring match case-insensitive, so keys in
                                // any letter case are removed from the library list.
                                if (repupdate.ToUpper().Contains("KEYSIGHT") || repupdate.ToUpper().Contains("AGILENT") || repupdate.ToUpper().Contains("TALTERIO"))
                                {
                                    // kludge 4/26/2017
                                    this.listBoxSupportedLib.Items.Remove(repupdate);
                                }
                            }
                        }
                    }
                }

                if (NameTypePair.ContainsKey("Rx Test Solution"))
                {
                    if (NameTypePair["Rx Test Solution"] == LicenseType.DEMO_DEVELOPER || NameTypePair["Rx Test Solution"] == LicenseType.PERM_DEVELOPER)
                    {
                        return;
                    }
                }

                if (NameTypePair.ContainsKey("Framework Test Solution"))
                {
                    if (NameTypePair["Framework Test Solution"] == LicenseType.DEMO_DEVELOPER || NameTypePair["Framework Test Solution"] == LicenseType.PERM_DEVELOPER)
                    {
                        return;
                    }
                }

            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// Turns a dash-separated hex string into text: each token is one byte, each pair of bytes
        /// makes a 16-bit code, and the key character at position (pair index mod key length) is
        /// subtracted. For example, tokens 00-41 give code 65, minus the code of the key's first
        /// character.
        /// </summary>
        private string DecodeString(string strValue, string strKeyID)
        {
            string strEncrypted = strValue;
            // Null, empty or no tokens all give an empty string rather than an exception.
            if (strEncrypted == null)
            {
                return "";
            }
            if (strEncrypted == "")
            {
                return "";
            }
            string[] strArr = strEncrypted.Split('-');
            if (strArr == null)
            {
                return "";
            }
            if (strArr.Length == 0)
            {
                return "";
            }

            List<byte> intList = new List<byte>();
            for (int i = 0; i < strArr.Length; i++)
            {
                // A token that is not hex makes Convert.ToByte throw; GetValidLicenseList catches
                // this and returns null.
                intList.Add(Convert.ToByte(strArr[i], 16));
            }

            string bString = "";
            for (int i = 0; i < intList.Count; i += 2)
            {
                short c = (short)((intList[i] << 8) + intList[i + 1]);
                bString += ((char)(c - strKeyID[(i / 2) % strKeyID.Length])).ToString();
            }

            return bString;

        }



        /// <summary>
        /// Reads the module's encoded license table and decodes both the name and the type of each
        /// entry. Any failure, whether the cast, a bad hex token, a type name Enum.Parse does not
        /// know or two entries decoding to the same name, makes the whole result null rather than a
        /// partial dictionary.
        /// </summary>
        private Dictionary<string, LicenseType> GetValidLicenseList()
        {
            try
            {
                Dictionary<string, string> LicenseNameList = ((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).GetEndcodedLS();

                if (LicenseNameList == null)
                {
                    return null;
                }

                Dictionary<string, LicenseType> NameTemp = new Dictionary<string, LicenseType>();

                string keyID = "LICENSE_KEY_PLACEHOLDER";

                foreach (string name in LicenseNameList.Keys)
                {
                    LicenseType LT = (LicenseType)Enum.Parse(typeof(LicenseType), DecodeString(LicenseNameList[name], keyID));
                    NameTemp.Add(DecodeString(name, keyID), LT);
                }

                return NameTemp;
            }
            catch (Exception)
            {
                return null;
            }
        }





        /// <summary>
        /// Selecting a type below can raise comboType_SelectedIndexChanged and clear the map, which
        /// is why the map is built only afterwards by UpdateSupportedLibControls and then merged by
        /// OnVendorListChanged.
        /// </summary>
        public void InitializeDialogByEquipmentObj(EquipmentInfo oEquipment)
        {
            txtEquipmentName.Text = oEquipment.Name;
            txtEquipmentID.Text = oEquipment.ID;

            txtAddress.Text = oEquipment.EquipmentAddress;

            // Null, empty or "False" selects the "False" entry; any other text selects "True".
            if (oEquipment.EquipmentRequireInstallation == null || oEquipment.EquipmentRequireInstallation == "" || oEquipment.EquipmentRequireInstallation == "False")
            {
                this.comboTypeInstallation.SelectedIndex = 0;
            }
            else
            {
                this.comboTypeInstallation.SelectedIndex = 1;
            }

            // A type not in the combo list is shown as "Other" with the real name in the custom
            // type box, and UpdateEquipmentObjFromDialog turns it back into that name.
            if (comboType.Items.IndexOf(oEquipment.EquipmentType) == -1)
            {
                comboType.SelectedIndex = comboType.Items.IndexOf("Other");
                txtCustomType.Text = oEquipment.EquipmentType;
            }
            else
            {
                comboType.SelectedIndex = comboType.Items.IndexOf(oEquipment.EquipmentType);
            }

            if (oEquipment.SupportedVendors != null)
            {
                for (int i = 0; i < oEquipment.SupportedVendors.Count; i++)
                {
                    // The "Other" placeholder is never shown as an added vendor; named vendors
                    // move from the selection list to the added list.
                    if (oEquipment.SupportedVendors[i] == "Other")
                    {
                        continue;
                    }

                    listBoxAdded.Items.Add(oEquipment.SupportedVendors[i]);

                    if (listBoxEquipmentSelection.Items.IndexOf(oEquipment.SupportedVendors[i]) != -1)
                    {
                        listBoxEquipmentSelection.Items.Remove(oEquipment.SupportedVendors[i]);
                    }
                }
            }

            UpdateSupportedLibControls(oEquipment);

            OnVendorListChanged();

        }

        /// <summary>
        /// Rebuilds EquipmentMap from the object's two parallel lists, where SupportedLib[i]
        /// belongs to SupportedVendors[i]. Nothing changes when either list is empty or missing;
        /// when the counts differ, an error box is shown and the map is left as it was.
        /// </summary>
        public void UpdateSupportedLibControls(EquipmentInfo oEquipment)
        {

            if (oEquipment == null)
            {
                return;
            }

            if (oEquipment.SupportedVendors == null)
            {
                return;
            }

            if (oEquipment.SupportedLib.Count == 0)
            {
                return;
            }

            if (oEquipment.SupportedVendors.Count != oEquipment.SupportedLib.Count)
            {
                MessageBox.Show("Error: vendor list not equal to supported lib list.");
                return;
            }

            EquipmentMap = new Dictionary<string, List<string>>();

            for (int i = 0; i < oEquipment.SupportedVendors.Count; i++)
            {
                // Dictionary.Add throws if the same vendor appears twice in SupportedVendors.
                EquipmentMap.Add(oEquipment.SupportedVendors[i], new List<string>());

                foreach (string lib in oEquipment.SupportedLib[i])
                {
                    EquipmentMap[oEquipment.SupportedVendors[i]].Add(lib);
                }
            }

        }

        /// <summary>
        /// Lists every key of Equipment.EquipmentDictionary as a library the user can assign to a
        /// vendor.
        /// </summary>
        public void PopulateAllAvailableLibraryList()
        {
            this.listBoxSupportedLib.Items.Clear();

            foreach (string oKey in Equipment.EquipmentDictionary.Keys)
            {
                this.listBoxSupportedLib.Items.Add(oKey);
            }
        }

        /// <summary>
        /// Vendors are written in listBoxAdded order, and SupportedLib is rebuilt parallel to them:
        /// with vendors [A, B] and map {B: [L1], C: [L2]}, the result is [[], [L1]], and C is
        /// dropped because it is not an added vendor. If the map is empty, SupportedLib is left as
        /// it was.
        /// </summary>
        public void UpdateEquipmentObjFromDialog(ref EquipmentInfo EquipmentInfoObj)
        {
            EquipmentInfoObj.EquipmentAddress = this.txtAddress.Text;
            EquipmentInfoObj.ID = this.txtEquipmentID.Text;
            EquipmentInfoObj.Name = this.txtEquipmentName.Text;

            EquipmentInfoObj.EquipmentType = this.comboType.Items[this.comboType.SelectedIndex].ToString();
            // "Other" with a blank custom box keeps the word "Other" as the type.
            if (this.comboType.Items[this.comboType.SelectedIndex].ToString() == "Other")
            {
                if (txtCustomType.Text.Trim() != "")
                {
                    EquipmentInfoObj.EquipmentType = txtCustomType.Text;
                }
            }

            EquipmentInfoObj.EquipmentRequireInstallation = this.comboTypeInstallation.Items[this.comboTypeInstallation.SelectedIndex].ToString();

            if (EquipmentInfoObj.SupportedVendors == null)
            {
                EquipmentInfoObj.SupportedVendors = new List<string>();
            }

            EquipmentInfoObj.SupportedVendors.Clear();

            foreach (string oItem in listBoxAdded.Items)
            {
                EquipmentInfoObj.SupportedVendors.Add(oItem);
            }


            if (EquipmentMap == null)
            {
                return;
            }

            if (EquipmentMap.Count == 0)
            {
                return;
            }

            EquipmentInfoObj.SupportedLib = new List<List<string>>();

            for (int i = 0; i < EquipmentInfoObj.SupportedVendors.Count; i++)
            {
                EquipmentInfoObj.SupportedLib.Add(new List<string>());
            }

            foreach (string sVendor in EquipmentMap.Keys)
            {
                List<string> oLibList = EquipmentMap[sVendor];

                if (oLibList == null)
                {
                    continue;
                }

                for (int i = 0; i < EquipmentInfoObj.SupportedVendors.Count; i++)
                {
                    if (EquipmentInfoObj.SupportedVendors[i] == sVendor)
                    {
                        foreach (string sLib in oLibList)
                        {
                            EquipmentInfoObj.SupportedLib[i].Add(sLib);
                        }
                    }
                }
            }
        }



        private void btnOK_Click(object sender, EventArgs e)
        {
            UpdateEquipmentObjFromDialog(ref EquipmentInfoObj);
        }

        private void DlgAddEquipment_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// For "Other", the typed vendor name is added if new and the "Other" entry stays in the
        /// selection list so more custom vendors can be added; any other vendor is moved from the
        /// selection list to the added list.
        /// </summary>
        private void btnAddEquipment_Click(object sender, EventArgs e)
        {
            if (listBoxEquipmentSelection.SelectedIndex == -1)
            {
                return; // nothing to do here
            }

            if (listBoxEquipmentSelection.Items[listBoxEquipmentSelection.SelectedIndex].ToString() == "Other")
            {
                string sVendorName = txtOtherVendor.Text;
                if (sVendorName.Trim() == "")
                {
                    FWAppObj.ShowMessage("Please give a name to vendor to add this item", "Other", "OK");
                    return;
                }

                if (!this.listBoxAdded.Items.Contains(sVendorName.Trim()))
                {
                    this.listBoxAdded.Items.Add(sVendorName.Trim());
                }
            }
            else
            {
                if (listBoxAdded.Items.Contains(listBoxEquipmentSelection.Items[listBoxEquipmentSelection.SelectedIndex]))
                {
                    return; // nothing to do here
                }
                else
                {
                    this.listBoxAdded.Items.Add(listBoxEquipmentSelection.Items[listBoxEquipmentSelection.SelectedIndex]);
                    this.listBoxEquipmentSelection.Items.Remove(listBoxEquipmentSelection.Items[listBoxEquipmentSelection.SelectedIndex]);
                }
            }


            this.OnVendorListChanged();
        }

        // implicit reqevery time a new vendor is added
        private void OnVendorListChanged()
        {
            this.bVendorListChanged = true;

            this.cbVendor.Items.Clear();
            if (bEquipmentTypeChanged)
            {
                EquipmentMap.Clear();
            }
            this.listBoxAddLib.Items.Clear();
			for (int i = 0; i < this.listBoxAdded.Items.Count; i++)
            {
                cbVendor.Items.Add(this.listBoxAdded.Items[i]);

                List<string> sLibTemp = new List<string>();
                
				string type = this.comboType.Text;
				if(this.comboType.Text.ToUpper() == "OSCILLOSCOPE")
				{
					type = "Scope";
				}
                string key = this.listBoxAdded.Items[i].ToString() + type;
                if (Equipment.SupportedEquipmentTable.ContainsKey(key))
                {
                    List<string> possSearchLibList = Equipment.SupportedEquipmentTable[key];
                    List<string> possLibList = null;
                    if (possSearchLibList == null)
                    {
                        possLibList = new List<string>();
                        possLibList.Add("Standard");
                    }
                    else
                    {
                        possLibList = new List<string>();
                        // Copies the table's list so later library edits change only this dialog's
                        // map and not the shared table.
                        foreach (string lib in possSearchLibList)
                        {
                            possLibList.Add(lib);
                        }
                    }

                    if(!EquipmentMap.ContainsKey(listBoxAdded.Items[i].ToString()))
                        this.EquipmentMap.Add(listBoxAdded.Items[i].ToString(), possLibList);
                }
                else
                {
                    List<string> lib = new List<string>();
                    if (!EquipmentMap.ContainsKey(listBoxAdded.Items[i].ToString()))
                        this.EquipmentMap.Add(listBoxAdded.Items[i].ToString(), lib);
                }
            }

            if (cbVendor.Items.Count > 0)
            {
                // This raises cbVendor_SelectedIndexChanged, which returns early because the flag
                // is set, so the first vendor's libraries are loaded here instead.
                this.cbVendor.SelectedIndex = 0;

                if (EquipmentMap.ContainsKey(cbVendor.Items[cbVendor.SelectedIndex].ToString()))
                {
                    List<string> oOptList = EquipmentMap[cbVendor.Items[cbVendor.SelectedIndex].ToString()];

                    foreach (string sOpt in oOptList)
                    {
                        this.listBoxAddLib.Items.Add(sOpt);
                    }
                }
            }

            this.bVendorListChanged = false;
            bEquipmentTypeChanged = false;

        }

        /// <summary>
        /// Removes the vendor's library list first, then gives the vendor back to the selection
        /// list only if it is one of VendorSupported; custom names are simply dropped. If the
        /// selection list already contains the name, the method stops before removing it from
        /// listBoxAdded.
        /// </summary>
        private void btnRemoveEquipment_Click(object sender, EventArgs e)
        {
            if (listBoxAdded.SelectedIndex == -1)
            {
                return; // nothing to do here
            }

            string sVendor = listBoxAdded.Items[listBoxAdded.SelectedIndex].ToString();

            if (EquipmentMap.ContainsKey(sVendor))
            {
                EquipmentMap.Remove(sVendor);
            }

            if (listBoxEquipmentSelection.Items.Contains(listBoxAdded.Items[listBoxAdded.SelectedIndex]))
            {
                return; // nothing to do here
            }
            else
            {
                if (this.VendorSupported.Contains(listBoxAdded.Items[listBoxAdded.SelectedIndex].ToString()))
                {
                    this.listBoxEquipmentSelection.Items.Add(listBoxAdded.Items[listBoxAdded.SelectedIndex]);
                }

                this.listBoxAdded.Items.Remove(listBoxAdded.Items[listBoxAdded.SelectedIndex]);

            }


            // The vendor combo still holds the removed vendor; RearrangeAddLibBox drops it because
            // its map entry is gone.
            RearrangeAddLibBox();

            return;
        }

        private void listBoxAdded_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows the chosen vendor's libraries when the user picks a vendor, but does nothing
        /// during a rebuild done by the code.
        /// </summary>
        private void cbVendor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.bVendorListChanged)
            {
                return;
            }

            if (this.cbVendor.Items.Count == 0)
            {
                return;
            }

            if (this.cbVendor.SelectedIndex == -1)
            {
                return;
            }

            this.listBoxAddLib.Items.Clear();

            if (EquipmentMap.ContainsKey(cbVendor.Text))
            {
                List<string> oOptList = EquipmentMap[cbVendor.Text];

                if (oOptList != null)
                {
                    foreach (string sOpt in oOptList)
                    {
                        listBoxAddLib.Items.Add(sOpt);
                    }
                }
            }
        }

        /// <summary>
        /// The flag is cleared again here as well as inside OnVendorListChanged, so no later call
        /// clears the map by mistake.
        /// </summary>
        private void comboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            bEquipmentTypeChanged = true;
            OnVendorListChanged();
            bEquipmentTypeChanged = false;
        }

        /// <summary>
        /// Adds the chosen library to the current vendor's list at most once; the list is the map's
        /// own object, so the change is stored in the map.
        /// </summary>
        private void btnAddLib_Click(object sender, EventArgs e)
        {
            if (this.cbVendor.SelectedIndex == -1)
            {
                return; // nothing to do here
            }

            if (this.listBoxSupportedLib.SelectedIndex == -1)
            {
                return;
            }

            string sOption = this.listBoxSupportedLib.Items[this.listBoxSupportedLib.SelectedIndex].ToString();
            
            string sVendor = cbVendor.Text;

            if (this.EquipmentMap.ContainsKey(sVendor))
            {
                List<string> oOptList = this.EquipmentMap[sVendor];

                if (oOptList.IndexOf(sOption) == -1)
                {
                    oOptList.Add(sOption);
                }
            }

            RearrangeAddLibBox();
        }

        /// <summary>
        /// Refills listBoxAdded's library box for the combo's vendor. If that vendor has no map
        /// entry, it is removed from the combo, the first remaining vendor is selected and this
        /// method calls itself for it; with no vendors left, the combo text and library box are
        /// cleared.
        /// </summary>
        public void RearrangeAddLibBox()
        {
            this.bVendorListChanged = true;

            if (this.cbVendor.SelectedIndex == -1)
            {
                return; // nothing to do here
            }

            this.listBoxAddLib.Items.Clear();

            string sVendor = cbVendor.Text;

            if (this.EquipmentMap.ContainsKey(sVendor))
            {
                List<string> oOptList = this.EquipmentMap[sVendor];

                foreach (string sOpt in oOptList)
                {
                    this.listBoxAddLib.Items.Add(sOpt);
                }
            }
            else
            {
                this.cbVendor.Items.Remove(sVendor);

                if (this.cbVendor.Items.Count > 0)
                {
                    this.cbVendor.SelectedIndex = 0;
                    RearrangeAddLibBox();
                }
                else
                {
                    this.cbVendor.Text = "";
                    this.listBoxAddLib.Items.Clear();
                }
                
            }

            this.bVendorListChanged = false;
        }

        /// <summary>
        /// Removes the chosen library from the current vendor's list in the map, then refreshes the
        /// library box.
        /// </summary>
        private void btnRemoveLib_Click(object sender, EventArgs e)
        {
            if (this.cbVendor.SelectedIndex == -1)
            {
                return; // nothing to do here
            }

            if (this.listBoxAddLib.SelectedIndex == -1)
            {
                return;
            }

            string sOption = this.listBoxAddLib.Items[this.listBoxAddLib.SelectedIndex].ToString();

            string sVendor = cbVendor.Text;

            if (this.EquipmentMap.ContainsKey(sVendor))
            {
                List<string> oOptList = this.EquipmentMap[sVendor];

                if (oOptList.IndexOf(sOption) != -1)
                {
                    oOptList.Remove(sOption);
                }
            }

            RearrangeAddLibBox();
        }
    }
}
