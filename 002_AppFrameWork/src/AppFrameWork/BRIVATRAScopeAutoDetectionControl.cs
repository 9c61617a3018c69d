using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;

namespace AppFrameWork
{
    /// <summary>
    /// User Control for BRIVATRA Scope Auto Detection
    /// </summary>
    public partial class BRIVATRAScopeAutoDetectionControl : UserControl
    {
        public List<TestEquipmentInfo> m_ListOfEquipments;
        private int m_ComboBoxSelectedIndex = 0;
        string m_strAliasTitle = "VISA Alias Name";


        //=====================================================================
        // ClassName           :   BRIVATRAScopeAutoDetectionControl
        // Description         :   Constructor of BRIVATRAScopeAutoDetectionControl Class, perform routine initialization
        // Date Of Creation    :   09/04/2017 
        //=====================================================================
        public BRIVATRAScopeAutoDetectionControl()
        {
            try
            {
                InitializeComponent();
                m_ListOfEquipments = new List<TestEquipmentInfo>();
                // This repeats the field initializer. If InitializeComponent throws, the empty
                // catch swallows it and m_ListOfEquipments stays null.
                m_strAliasTitle = "VISA Alias Name";
            }
            catch (Exception)
            {

            }
        }

        //=============================================================================================================
        // FunctionName     :  SetAliasTitle
        // Description      :  Getter & Setter for alias title string to change the available title
        // Arguments        :  NONE
        // Return Value     :  string
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        public string SetAliasTitle
        {
            get
            {
                return m_strAliasTitle;
            }
            set
            {
                m_strAliasTitle = value;
                // The label is updated at once, so the title can be changed after construction.
                // The getter returns the stored string, not the label text.
                lblAliasTitle.Text = m_strAliasTitle;
            }
        }

        //=============================================================================================================
        // FunctionName     :  VisaAliasComboBoxText
        // Description      :  Getter for VISA alias combobox Text display
        // Arguments        :  NONE
        // Return Value     :  string
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        public string VisaAliasComboBoxText
        {
            get
            {
                return comboBoxInstrumentList.Text;
            }
        }

        //=============================================================================================================
        // FunctionName     :  InstrumentInfoLabelText
        // Description      :  Setter for information on the instrument to be shown in the label
        // Arguments        :  NONE
        // Return Value     :  string
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        public string InstrumentInfoLabelText
        {
            set
            {
                labInstrumentInfo.Text = value;
            }
        }

        //=============================================================================================================
        // FunctionName     :  UpdateEquipmentDropDown
        // Description      :  Updates the equipment drop down combobox with new equipment detected
        // Arguments        :  NONE
        // Return Value     :  bool
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        public bool UpdateEquipmentDropDown()
        {
            bool blReturnValue = false;
            try
            {
                // The list is cleared before the fill call, so a failed scan leaves it empty and
                // not holding stale entries.
                m_ListOfEquipments.Clear();
                BRIVATRAVisaIO objBRIVATRAVisaIO = new BRIVATRAVisaIO();
                objBRIVATRAVisaIO.GetAllVISAInstruments(ref m_ListOfEquipments);
                labInstrumentInfo.Text = "";
                comboBoxInstrumentList.Text = "";
                comboBoxInstrumentList.Items.Clear();
                if (m_ListOfEquipments.Count != 0)
                {
                    for (int index = 0; index < m_ListOfEquipments.Count; index++)
                    {
                        comboBoxInstrumentList.Items.Add(m_ListOfEquipments[index].VisaName);
                    }
                    // Setting index 0 fires SelectedIndexChanged, which fills the IDN label for
                    // the first instrument. That is why the label was cleared just before.
                    comboBoxInstrumentList.SelectedIndex = 0;
                }
                else
                {
                    // This placeholder is an item only and is never added to m_ListOfEquipments.
                    // It is also what Test Connection sends as the address if the user does not
                    // type one.
                    comboBoxInstrumentList.Items.Add("No Instrument Detected");
                    comboBoxInstrumentList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeAutoDetectionControl : UpdateEquipmentDropDown() -> ", ex);
            }
            // This always returns false, even after a successful refresh. Callers cannot use the
            // result to tell success from failure.
            return blReturnValue;
        }

        //=============================================================================================================
        // FunctionName     :  comboBoxInstrumentList_SelectedIndexChanged
        // Description      :  Show relevant IDN details if IDN available for the selected instrument
        // Arguments        :  sender : event
        //                  :  e      : arguments
        // Return Value     :  void
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        private void comboBoxInstrumentList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                labInstrumentInfo.Text = "";
                if (m_ListOfEquipments.Count != 0)
                {
                    ComboBoxEx oComboBox = (ComboBoxEx)sender;
                    int iSelectedIndex = oComboBox.SelectedIndex;
                    // This assumes the combo items line up one-to-one with m_ListOfEquipments.
                    // When the list is empty the single item is the "No Instrument Detected"
                    // placeholder, which the else branch handles. An index of -1, or one past the
                    // list, throws and is only logged by the catch.
                    if (m_ListOfEquipments[iSelectedIndex].IdnValue != "")
                        labInstrumentInfo.Text = m_ListOfEquipments[iSelectedIndex].IdnValue;
                    else
                        labInstrumentInfo.Text = "IDN Not Available";

                    // The width is set from the raw IDN length at 7 pixels per character, so a
                    // 40-character IDN gives 280. An empty IDN gives width 0 even though the label
                    // then shows "IDN Not Available". The label is AutoSize and docked to fill its
                    // cell, so the table layout can override this width.
                    labInstrumentInfo.Width = (m_ListOfEquipments[iSelectedIndex].IdnValue).Length * 7;
                }
                else
                {
                    labInstrumentInfo.Text = "IDN Not Available";
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeAutoDetectionControl : comboBoxInstrumentList_SelectedIndexChanged() -> ", ex);
            }
        }

        //=============================================================================================================
        // FunctionName     :  comboBoxInstrumentList_Leave
        // Description      :  Store the entered VISA name for the selected instrument and reload the drop down list
        // Arguments        :  sender : event
        //                  :  e      : arguments
        // Return Value     :  void
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        private void comboBoxInstrumentList_Leave(object sender, EventArgs e)
        {
            try
            {
                InstrumentInfoLabelText = "";
                if (comboBoxInstrumentList.Items.Count != 0)
                {
                    ComboBoxEx oComboBox = (ComboBoxEx)sender;
                    // A typed value that matches no item leaves SelectedIndex at -1. Keeping the
                    // previous index means the edit lands on the last selected entry.
                    if (oComboBox.SelectedIndex >= 0)
                        m_ComboBoxSelectedIndex = oComboBox.SelectedIndex;
                    if (m_ListOfEquipments.Count <= 0)
                    {
                        // With no detected equipment, the typed text becomes both arguments of the
                        // new entry. That placeholder entry then makes the list non-empty, so
                        // later edits take the overwrite branch.
                        m_ListOfEquipments.Add(new TestEquipmentInfo(oComboBox.Text, oComboBox.Text));
                    }
                    else
                    {
                        // A typed address overwrites the VisaName of the last selected entry and
                        // does not add a new one. Its IdnValue is kept, so the old IDN stays tied
                        // to the new name.
                        m_ListOfEquipments[m_ComboBoxSelectedIndex].VisaName = (oComboBox.Text);
                    }
                    // Clearing and refilling the items wipes the current selection. Each Leave
                    // rebuilds the list from m_ListOfEquipments, so the combo always shows the
                    // stored names.
                    oComboBox.Items.Clear();
                    comboBoxInstrumentList.Enabled = true;
                    for (int index = 0; index < m_ListOfEquipments.Count; index++)
                    {
                        comboBoxInstrumentList.Items.Add(m_ListOfEquipments[index].VisaName);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        //=============================================================================================================
        // FunctionName     :  BtnTestConnectionClick
        // Description      :  Test Connection by reading IDN if available
        // Arguments        :  sender : event
        //                  :  e      : arguments
        // Return Value     :  void
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        private void BtnTestConnectionClick(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                //  Read IDN of Visa Instrument
                string visaAddress = comboBoxInstrumentList.Text.Trim();
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "VISA Address " + visaAddress);             

                // A null result is treated as a failed connection. Exceptions from the factory or
                // from GetName fall to the catch, which leaves the status icon unchanged.
                IOscilloscope ObjScope = FWAppObj.FWHost.InstrumentClassFactory.GetOscilloscope(visaAddress);
                if (ObjScope == null)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "ObjScope is null");
                    PicBoxConnectionStatus.BackgroundImage = Properties.Resources.ConnectionFail;
                }
                else
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "Able to connect");
                    PicBoxConnectionStatus.BackgroundImage = Properties.Resources.ConnectionPass;
                    labInstrumentInfo.Text = ObjScope.GetName();
                }
                // The icon starts hidden in the designer and only shows after the first test.
                PicBoxConnectionStatus.Visible = true;

            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeAutoDetectionControl : BtnTest_Click() -> ", ex);
            }
            // This sits outside the try block, so the cursor is reset on both success and failure.
            this.Cursor = Cursors.Default;
        }

        //=============================================================================================================
        // FunctionName     :  BtnRefreshClick
        // Description      :  Refresh the list of detected instruments
        // Arguments        :  sender : event
        //                  :  e      : arguments
        // Return Value     :  void
        // Date Of Creation :  09/04/2017      
        //==============================================================================================================
        private void BtnRefreshClick(object sender, EventArgs e)
        {
            //  Refresh Device Instrument list
            try
            {
                // Cursor.Current is used here, while the test button sets this.Cursor. These are
                // two different mechanisms.
                Cursor.Current = Cursors.WaitCursor;
                this.UpdateEquipmentDropDown();

            }
            catch (Exception ex)
            {

            }
            Cursor.Current = Cursors.Default;
        }

        //=============================================================================================================
        // FunctionName     :  tableLayoutPanel1_Paint
        // Description      :  Throw focus on Table Layout When it is painted
        // Arguments        :  sender : event
        //                  :  e      : arguments
        // Return Value     :  void
        // Date Of Creation :  18/12/2017      
        //==============================================================================================================
        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Focus is taken on every paint of the panel, not only once. This can pull focus
                // away from the combo box, and that triggers its Leave handler.
                tableLayoutPanel1.Focus();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
