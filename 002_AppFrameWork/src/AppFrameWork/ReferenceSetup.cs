/*
 * Provides a reference-setup panel where the user picks a reference type (absolute volts or
 * percentage), a reference voltage and a hysteresis, or ticks Auto Find to lock manual entry. The
 * constructor loads default limits, selects percentage mode and fills both boxes with the
 * percentage defaults. Typed input passes through key filters into the text boxes. Every text
 * change or focus loss re-checks the value against the min/max fields for the current type and
 * unit, and shows an ErrorProvider icon when it is out of range. The public Voltage, Hysteresis,
 * ReferenceType and AutoFind properties let the host read values, with mV converted to volts, and
 * push values back in through the same text-box update helpers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AppFrameWork.Properties;

namespace AppFrameWork
{
    public partial class ReferenceSetup : UserControl
    {
        #region class variables
        /// <summary>
        /// Caption for the group panel; the Text property keeps this field and the panel caption in
        /// step.
        /// </summary>
        private string m_Text = "Reference";
        /// <summary>
        /// Mirrors the Auto Find tick box, but the AutoFind getter reads the check box directly
        /// rather than this field.
        /// </summary>
        private bool m_AutoFind;
        /// <summary>
        /// Absolute limits and defaults in volts; values typed in mV are divided by 1000 before
        /// they are compared with these.
        /// </summary>
        private double m_VoltageAbsMax;
        private double m_VoltageAbsMin;
        private double m_VoltageAbsDefault;
        private double m_HysAbsMax;
        private double m_HysAbsMin;
        private double m_HysAbsDefault;
        /// <summary>
        /// Percentage limits and defaults; the typed number is compared with these directly, with
        /// no unit conversion.
        /// </summary>
        private double m_VoltagePercentMax;
        private double m_VoltagePercentMin;
        private double m_VoltagePercentDefault;
        private double m_HysPercentMax;
        private double m_HysPercentMin;
        private double m_HysPercentDefault;
        private int iPrevVoltIndex = 0;
        private int iPrevHystIndex = 0;
        #endregion

        #region Constructors
        public ReferenceSetup()
        {
            try
            {
                // Must run first: it creates the controls and wires the event handlers that the
                // assignments below trigger.
                InitializeComponent();

                // Defaults are set before the type combo is touched, because selecting index 1
                // below fires comboType_SelectedIndexChanged. That handler writes these defaults
                // into the text boxes, so if they were set later the boxes would show 0.
                m_HysAbsDefault = 0.1;
                m_HysAbsMax = 1;
                m_HysAbsMin = 0;
                m_VoltageAbsDefault = 2.0;
                m_VoltageAbsMax = 5.0;
                m_VoltageAbsMin = -5.0;
                m_HysPercentDefault = 10;
                m_HysPercentMax = 40.0;
                m_HysPercentMin = 0;
                m_VoltagePercentDefault = 50;
                m_VoltagePercentMax = 95;
                m_VoltagePercentMin = 5;

                // Index 1 is the "Percentage" entry. Changing the index from none fires the
                // handler, which replaces the designer's "V"/"mV" unit items with a single "%"
                // item and fills both boxes.
                comboType.SelectedIndex = 1;                   
                // These calls only rebuild a list whose item count differs, so after the handler
                // has run they leave the one-item "%" lists as they are.
                SetHysUnitCombo(RefType.PERCENTAGE);
                SetVoltageUnitCombo(RefType.PERCENTAGE);                
                comboHysUnit.SelectedIndex = 0;
                comboVoltUnit.SelectedIndex = 0;
                
                // Assigning Text raises TextChanged, which already validates. The explicit Leave
                // calls validate again with null arguments, which those handlers never read.
                txtBoxHys.Text = m_HysPercentDefault.ToString();
                txtBoxVoltage.Text = m_VoltagePercentDefault.ToString();
                txtBoxHys_Leave(null, null);
                txtBoxVoltage_Leave(null,null);
            }
            catch (Exception readEx)
            {
                // A failure during setup is only logged, and construction carries on past it.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "Error in Initialize of RefSetup Control", readEx);
            }

        }
        #endregion

        #region Update AutoFind Variable
        /// <summary>
        /// Ticking Auto Find disables every manual input and clears both error icons, so greyed-out
        /// boxes show no stale range warnings. Unticking re-enables the inputs, but no validation
        /// runs until the text changes or a box loses focus.
        /// </summary>
        private void UpdateControlBasedOnAutoFind(bool autoFindStatus)
        {
            try
            {
                bool bEnableControl = false;
                m_AutoFind = autoFindStatus;
                if (m_AutoFind)
                {
                    bEnableControl = false;
                    errorProviderForHysteresis.Clear();
                    errorProviderForVoltage.Clear();
                }
                else
                {
                    bEnableControl = true;
                }
                comboHysUnit.Enabled = bEnableControl;
                comboType.Enabled = bEnableControl;
                comboVoltUnit.Enabled = bEnableControl;
                txtBoxHys.Enabled = bEnableControl;
                txtBoxVoltage.Enabled = bEnableControl;
            }
            catch (Exception exe)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "Error in UpdateCotrolsBasedOnAutoFind",exe);
            }
        }
        #endregion

        #region Windows Event Handlers
        /// <summary>
        /// Raised both by the user and by the AutoFind setter whenever Checked actually changes.
        /// </summary>
        private void chkAutoFind_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                m_AutoFind = chkAutoFind.Checked;
                UpdateControlBasedOnAutoFind(m_AutoFind);
            }
            catch (Exception readEx)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "Error in UpdateCotrolsBasedOnAutoFind",readEx);
            }
        }
        /// <summary>
        /// Switches both unit lists to match the reference type: "mV"/"V" for absolute, a single
        /// "%" for percentage.
        /// </summary>
        private void SetUnitControls(RefType type)
        {
            try
            {
                SetVoltageUnitCombo(type);
                SetHysUnitCombo(type);
            }
            catch (Exception readEx)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "Error in Set unit controls", readEx);
            }
        }
        private void comboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Casts the combo index to RefType, the same mapping the Leave handlers use. Any
                // type change discards the typed values and reloads the defaults for the new type.
                SetUnitControls((RefType)comboType.SelectedIndex);
                if (comboType.SelectedIndex == 0)//Absolute
                {
                    // The " V" and " %" suffixes matter: UpdateVoltageTextBox applies a value only
                    // when its suffix matches the selected type. For example, "2 V" in absolute
                    // mode fills "2" and selects the V unit.
                    UpdateVoltageTextBox(m_VoltageAbsDefault.ToString() + " V");
                    UpdateHysteresisTextBox(m_HysAbsDefault.ToString() + " V");
                }
                else
                {
                    UpdateVoltageTextBox(m_VoltagePercentDefault.ToString() + " %");
                    UpdateHysteresisTextBox(m_HysPercentDefault.ToString() + " %");
                }
            }
            catch (Exception readEx)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "Error in comboType_SelectedIndexChanged",readEx);
            }


        }
        /// <summary>
        /// Digits and backspace always pass. A '.' passes only if the text has no dot yet, so "1.5"
        /// cannot become "1.5.". Every other key is swallowed, except '-' in absolute mode, which
        /// toggles a leading minus on the whole text instead of being inserted.
        /// </summary>
        private void txtBoxVoltage_KeyPress(object sender, KeyPressEventArgs e)
        {

            //'0' <= x <= '9' || e.KeyChar == 8(backspace)  || e.KeyChar == '.'
            if ((e.KeyChar >= 48 && e.KeyChar <= 57) || (e.KeyChar == '.') || (e.KeyChar == 8))
            {
                if (txtBoxVoltage.Text.Contains(".") == true && e.KeyChar == '.')
                {
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else
            {
                // Only keys other than digits, '.' and backspace reach here, so in absolute mode
                // the inner test can succeed only for '-'.
                if (comboType.SelectedIndex == 0)
                {
                    if ((e.KeyChar >= 48 && e.KeyChar <= 57) || (e.KeyChar == '.' || e.KeyChar == 8) || (e.KeyChar == '-'))
                    {
                        if (!txtBoxVoltage.Text.Contains('-'))
                        {
                            // Example: "2.5" becomes "-2.5", and a second '-' removes every '-'
                            // and trims back to "2.5". Setting Text raises TextChanged, so
                            // validation reruns.
                            txtBoxVoltage.Text = "-" + txtBoxVoltage.Text;
                            e.Handled = true;
                        }
                        else
                        {
                            txtBoxVoltage.Text = txtBoxVoltage.Text.Replace('-', ' ').Trim();
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }

        }
        #endregion

        #region Update Properties
        private void UpdateName(string m_ControlName)
        {
            this.grpReference.Text = m_ControlName;
        }
        /// <summary>
        /// Parses a value such as "50 %", "2 V" or "500 mV" into the number and the unit combo,
        /// ignoring case through ToUpper. The value is applied only when its suffix agrees with the
        /// selected type; otherwise the call changes nothing, so the type must be set before the
        /// voltage.
        /// </summary>
        private void UpdateVoltageTextBox(string value)
        {
            string uppercaseValue = (value).ToUpper();
            if (uppercaseValue.Contains("%") && (this.comboType.SelectedIndex == (int)RefType.PERCENTAGE))
            {
                txtBoxVoltage.Text = uppercaseValue.Replace('%', ' ').Trim();
                SetVoltageUnitCombo(RefType.PERCENTAGE);
                comboVoltUnit.SelectedIndex = (int)(UnitType.PERCENT);
            }
            else if (uppercaseValue.Contains("V") && (this.comboType.SelectedIndex == (int)RefType.ABSOLUTE))
            {
                SetVoltageUnitCombo(RefType.ABSOLUTE);
                // "MV" is tested before "V" because "500 MV" also contains "V"; "500 mV" ends up
                // as "500" with the mV unit selected.
                if (uppercaseValue.Contains("MV"))
                {
                    txtBoxVoltage.Text = uppercaseValue.Replace("MV", "").Trim();
                    comboVoltUnit.SelectedIndex = (int)(UnitType.MILLIVOLT);
                }
                else
                {
                    txtBoxVoltage.Text = uppercaseValue.Replace("V", "").Trim();
                    comboVoltUnit.SelectedIndex = (int)(UnitType.VOLT);
                }
                  
            }
        } 
        /// <summary>
        /// Unlike the voltage version, either condition is enough. Any value containing '%', or any
        /// value while percentage is selected, takes the percent branch and sets the "%" unit.
        /// Otherwise a value containing "V", or any value in absolute mode, takes the volt branch;
        /// for example, "100 mV" gives "100" with mV selected.
        /// </summary>
        private void UpdateHysteresisTextBox(string value)
        {
            string uppercaseValue = (value).ToUpper();
            if (uppercaseValue.Contains("%") || this.comboType.SelectedIndex == (int)RefType.PERCENTAGE)
            {
                txtBoxHys.Text = uppercaseValue.Replace('%', ' ').Trim();
                SetHysUnitCombo(RefType.PERCENTAGE);
                comboHysUnit.SelectedIndex = (int)(UnitType.PERCENT);
            }
            else if (uppercaseValue.Contains("V") || this.comboType.SelectedIndex == (int)RefType.ABSOLUTE)
            {
                SetHysUnitCombo(RefType.ABSOLUTE);
                if (uppercaseValue.Contains("MV"))
                {  
                    txtBoxHys.Text = uppercaseValue.Replace("MV", "").Trim();             
                    comboHysUnit.SelectedIndex = (int)(UnitType.MILLIVOLT);
                }
                else
                {
                    txtBoxHys.Text = uppercaseValue.Replace("V", "").Trim();                    
                    comboHysUnit.SelectedIndex = (int)(UnitType.VOLT);
                }              
            }
        }
        /// <summary>
        /// Max = 0.95 X VmaxNominal
        /// Min = 0.05 X VmaxNominal
        /// Default = 0.5 X VmaxNominal
        /// 
        /// VmaxNominalAbs = 5V
        /// </summary>

        public string Voltage
        {
            // Returns the voltage as text, without its unit. Only absolute mode with mV selected
            // converts: "500" becomes 500/1000, giving "0.5", and text that fails to parse gives
            // "0". Volt and percent values are returned exactly as typed, including an empty
            // string.
            get
            {  
                string str = txtBoxVoltage.Text;
                if (this.comboType.SelectedIndex == (int)RefType.ABSOLUTE)
                {
                    if (comboVoltUnit.SelectedIndex == (int)(UnitType.MILLIVOLT))
                    {
                        double tempValue = 0;
                        double.TryParse(str, out tempValue);
                        tempValue = tempValue / 1000;
                        str = tempValue.ToString();
                    }
                }              
                return str;
            }
            set
            {
                // Goes through UpdateVoltageTextBox, so the value needs a unit suffix that matches
                // the current ReferenceType; a bare number such as "2" is ignored.
                UpdateVoltageTextBox(value);
            }
        }
        /// <summary>
        /// Max = 0.4 X VmaxNominal
        /// Min = 0.0
        /// Default = 0.1 X VmaxNominal
        /// 
        /// HmaxNominalAbs = 1V 
        /// </summary>
        public string Hysteresis
        {
            // Uses the same conversion as Voltage: in absolute mode with mV selected, "250" is
            // returned as "0.25"; otherwise the box text is returned unchanged.
            get
            {
                string str = txtBoxHys.Text;
                if (this.comboType.SelectedIndex == (int)RefType.ABSOLUTE)
                {
                    if (comboHysUnit.SelectedIndex == (int)(UnitType.MILLIVOLT))
                    {
                        double tempValue = 0;
                        double.TryParse(str, out tempValue);
                        tempValue = tempValue / 1000;
                        str = tempValue.ToString();
                    }
                }
                return str;
            }
            set
            {
                // Goes through UpdateHysteresisTextBox. In percentage mode that accepts a bare
                // number such as "10" as percent, and in absolute mode it accepts a bare number as
                // volts.
                UpdateHysteresisTextBox(value);
            }
        }
        public RefType ReferenceType
        {
            get
            {
                // Index 0 is read as absolute; any other index, including -1 when nothing is
                // selected, is read as percentage.
                if (comboType.SelectedIndex == 0)
                {
                    return RefType.ABSOLUTE;
                }
                else
                {
                    return RefType.PERCENTAGE;
                }
            }
            set
            {
                // Changing the index fires comboType_SelectedIndexChanged, which reloads the
                // type's defaults into both boxes. If the index already matches, no event fires
                // and the typed values stay. The unit-list calls below keep the combos consistent
                // in both cases.
                if (value == RefType.ABSOLUTE)
                {
                    comboType.SelectedIndex = 0;
                }
                else
                {
                    comboType.SelectedIndex = 1;
                }
                SetHysUnitCombo(value);
                SetVoltageUnitCombo(value);
            }
        }
        public bool AutoFind
        {
            get { return chkAutoFind.Checked; }
            // Setting Checked raises CheckedChanged only on a real change, so the explicit helper
            // call applies the enabled state even when the value is unchanged.
            set
            {
                m_AutoFind = value;
                chkAutoFind.Checked = m_AutoFind;
                UpdateControlBasedOnAutoFind(m_AutoFind);
            }
        }
        
        /// <summary>
        /// Declared without override, so it hides the inherited Control.Text. It stores the caption
        /// and shows it on the group panel.
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                UpdateName(m_Text);
            }
        }
        #endregion

        #region Additional
        /// <summary>
        /// These limit setters only store the value. Existing text is not re-checked until it
        /// changes, a box loses focus or the type is switched, and the type defaults are applied
        /// only on a type change.
        /// </summary>
        public double VoltageAbsMinInVolt
        {
            get { return m_VoltageAbsMin; }
            set { m_VoltageAbsMin = value; }
        }
        public double VoltageAbsMaxInVolt
        {
            get { return m_VoltageAbsMax; }
            set { m_VoltageAbsMax = value; }
        }
        public double VoltageAbsDefaultInVolt
        {
            get { return m_VoltageAbsDefault; }
            set { m_VoltageAbsDefault = value; }
        }
      
        public double HysAbsMinInVolt
        {
            get { return m_HysAbsMin; }
            set { m_HysAbsMin = value; }
        }
        public double HysAbsMaxInVolt
        {
            get { return m_HysAbsMax; }
            set { m_HysAbsMax = value; }
        }
        public double HysAbsDefaultInVolt
        {
            get { return m_HysAbsDefault; }
            set { m_HysAbsDefault = value; }
        }
      

        public double VoltagePercentMin
        {
            get { return m_VoltagePercentMin; }
            set { m_VoltagePercentMin = value; }
        }
        public double VoltagePercentMax
        {
            get { return m_VoltagePercentMax; }
            set { m_VoltagePercentMax = value; }
        }
        public double VoltagePercentDefault
        {
            get { return m_VoltagePercentDefault; }
            set { m_VoltagePercentDefault = value; }
        }
       

        public double HysPercentMin
        {
            get { return m_HysPercentMin; }
            set { m_HysPercentMin = value; }
        }
        public double HysPercentMax
        {
            get { return m_HysPercentMax; }
            set { m_HysPercentMax = value; }
        }
        public double HysPercentDefault
        {
            get { return m_HysPercentDefault; }
            set { m_HysPercentDefault = value; }
        }       
        #endregion

        #region New Code

        /// <summary>
        /// Checks the voltage box against the limits for the selected type and unit, then shows or
        /// clears the error icon. It is also called with null arguments on every text change and
        /// from the constructor. Empty text returns early and leaves any earlier icon in place.
        /// Text that fails to parse is checked as 0, so in percentage mode, with a minimum of 5, it
        /// is flagged.
        /// </summary>
        private void txtBoxVoltage_Leave(object sender, EventArgs e)
        {
            try
            {
                if (txtBoxVoltage.Text == "")
                {
                    return;
                }
                try
                {
                    double number = 0;
                    double.TryParse(txtBoxVoltage.Text, out number);

                    switch ((RefType)comboType.SelectedIndex)
                    {
                        case RefType.ABSOLUTE:
                            switch (comboVoltUnit.SelectedIndex)
                            {
                                case (int)UnitType.MILLIVOLT:
                                    // The mV value is converted to volts before comparing: 6000 mV
                                    // gives 6 V, above the default 5 V maximum, so the error is
                                    // set.
                                    double absMVBack = number / 1000;
                                    if (absMVBack > this.m_VoltageAbsMax || absMVBack < this.m_VoltageAbsMin)
                                    {
                                        string mes = "Allowed range for Reference Voltage is " + m_VoltageAbsMin + " V to " + m_VoltageAbsMax + " V and default value is " + m_VoltageAbsDefault + " V";
                                        errorProviderForVoltage.SetError(txtBoxVoltage, mes);
                                    }
                                    else
                                    {
                                        errorProviderForVoltage.Clear();
                                    }
                                    break;
                                case (int)UnitType.VOLT:
                                    if (number > this.m_VoltageAbsMax || number < this.m_VoltageAbsMin)
                                    {
                                        string mes = "Allowed range for Reference Voltage is " + m_VoltageAbsMin + " V to " + m_VoltageAbsMax + " V and default value is " + m_VoltageAbsDefault + " V";
                                        errorProviderForVoltage.SetError(txtBoxVoltage, mes);
                                    }
                                    else
                                    {
                                        errorProviderForVoltage.Clear();
                                    }
                                    break;
                            }
                            break;
                        case RefType.PERCENTAGE:
                            if (number > m_VoltagePercentMax || number < m_VoltagePercentMin)
                            {
                                string mes = "Allowed range for Reference Voltage is " + m_VoltagePercentMin + "% to " + m_VoltagePercentMax + "% and default value is " + m_VoltagePercentDefault + "%";
                                errorProviderForVoltage.SetError(txtBoxVoltage, mes);
                                // The blink rate is set only in this branch, and it then stays in
                                // effect for later errors on this provider.
                                errorProviderForVoltage.BlinkRate = 250;
                            }
                            else
                            {
                                errorProviderForVoltage.Clear();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Applies the same digit, single-dot and backspace filter as the voltage box, but rejects
        /// every other key, including '-', so a negative hysteresis cannot be typed.
        /// </summary>
        private void txtBoxHys_KeyPress(object sender, KeyPressEventArgs e)
        {
            //'0' <= x <= '9' || e.KeyChar == 8(backspace)  || e.KeyChar == '.'
            if ((e.KeyChar >= 48 && e.KeyChar <= 57) || (e.KeyChar == '.') || (e.KeyChar == 8))
            {
                if (txtBoxHys.Text.Contains(".") == true && e.KeyChar == '.')
                {
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mirrors txtBoxVoltage_Leave for the hysteresis box, using its own limits and error
        /// provider; empty text skips the check. Unparseable text counts as 0, which lies inside
        /// the default ranges because their minimum is 0. Example: with a 40% maximum, typing "45"
        /// sets the error.
        /// </summary>
        private void txtBoxHys_Leave(object sender, EventArgs e)
        {
            try
            {
                if (txtBoxHys.Text == "")
                {
                    return;
                }
                try
                {                    
                    double number = 0;
                    double.TryParse(txtBoxHys.Text, out number);
                    switch ((RefType)comboType.SelectedIndex)
                    {
                        case RefType.ABSOLUTE:
                            switch (comboHysUnit.SelectedIndex)
                            {
                                case (int)UnitType.MILLIVOLT:
                                    // Example: 250 mV becomes 0.25 V, inside the default 0 to 1 V
                                    // range, so the error is cleared.
                                    double absMVBack = number / 1000;
                                    if (absMVBack > this.m_HysAbsMax || absMVBack < this.m_HysAbsMin)
                                    {
                                        string mes = "Allowed range for Hysterisys is " + m_HysAbsMin + " V to " + m_HysAbsMax + " V, default value is " + m_HysAbsDefault + " V";
                                        errorProviderForHysteresis.SetError(txtBoxHys, mes);
                                    }
                                    else
                                    {
                                        errorProviderForHysteresis.Clear();
                                    }
                                    break;
                                case (int)UnitType.VOLT:
                                    if (number > this.m_HysAbsMax || number < this.m_HysAbsMin)
                                    {
                                        string mes = "Allowed range for Hysterisys is " + m_HysAbsMin + " V to " + m_HysAbsMax + " V, default value is " + m_HysAbsDefault + " V";
                                        errorProviderForHysteresis.SetError(txtBoxHys, mes);
                                    }
                                    else
                                    {
                                        errorProviderForHysteresis.Clear();
                                    }
                                    break;
                            }
                            break;
                        case RefType.PERCENTAGE:
                            if (number > m_HysPercentMax || number < m_HysPercentMin)
                            {
                                string mes = "Allowed range for Hysterisys is " + m_HysPercentMin + "% to " + m_HysPercentMax + "%  and default value is " + m_HysPercentDefault + "%";
                                errorProviderForHysteresis.SetError(txtBoxHys, mes);
                            }
                            else
                            {
                                errorProviderForHysteresis.Clear();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

     
        /// <summary>
        /// These four handlers re-run validation after a unit change, passing null because the
        /// Leave handlers never read their arguments.
        /// </summary>
        private void comboVoltPercentage_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtBoxVoltage_Leave(null, null);
        }

        private void comboVoltAbsolute_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtBoxVoltage_Leave(null, null);            
        }
               
        private void comboHysAbsolute_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtBoxHys_Leave(null, null);
        }

        private void comboHysPercentage_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtBoxHys_Leave(null, null);
        }

        /// <summary>
        /// The tooltip is rebuilt from the current limit fields on every hover, so limits changed
        /// through the public properties show up at once. It lists both the absolute and the
        /// percentage ranges, whichever type is selected.
        /// </summary>
        private void txtBoxVoltage_MouseHover(object sender, EventArgs e)
        {
            string tooltipmsg = "Vmin Absolute = " + m_VoltageAbsMin + "V Vmax Absolute = " + m_VoltageAbsMax +
                            "V Vdefault Absolute = " + m_VoltageAbsDefault + "V" + "\n" + " Vmin% = " + m_VoltagePercentMin + "%" +
                            " Vmax% = " + m_VoltagePercentMax + "%" + " Vdefault% = " + m_VoltagePercentDefault + "%";
            toolTip.SetToolTip(txtBoxVoltage, tooltipmsg);
        }

        /// <summary>
        /// Builds the hysteresis counterpart of the voltage tooltip, from the hysteresis limit
        /// fields.
        /// </summary>
        private void txtBoxHys_MouseHover(object sender, EventArgs e)
        {
            string tooltipmsg = "Hmin Absolute = " + m_HysAbsMin + "V Hmax Absolute = " + m_HysAbsMax +
                "V Hdefault Absolute = " + m_HysAbsDefault + "V"+"\n"+ " Hmin% = " + m_HysPercentMin + "%" +
                " Hmax% = " + m_HysPercentMax + "%" + " Hdefault% = " + m_HysPercentDefault +"%";
            toolTip.SetToolTip(txtBoxHys, tooltipmsg);
        }

        #endregion

        /// <summary>
        /// Validation runs on every keystroke, not only when focus leaves the box, so the error
        /// icon follows the text as it is typed.
        /// </summary>
        private void txtBoxVoltage_TextChanged(object sender, EventArgs e)
        {
            txtBoxVoltage_Leave(null, null);
        }

        private void txtBoxHys_TextChanged(object sender, EventArgs e)
        {
            txtBoxHys_Leave(null, null);
        }

        #region Set Combo Unit
        /// <summary>
        /// The item count tells which list is loaded: two items mean "mV"/"V" and one means "%".
        /// The list is rebuilt only on a mismatch, so a repeated call keeps the user's unit choice.
        /// A rebuild selects "V" (index 1) for absolute, or "%" for percentage.
        /// </summary>
        private void SetHysUnitCombo(RefType type)
        {
            if (type == RefType.ABSOLUTE)
            {
                if (comboHysUnit.Items.Count != 2)
                {
                    comboHysUnit.Items.Clear();
                    comboHysUnit.Items.Add("mV");
                    comboHysUnit.Items.Add("V");
                    comboHysUnit.SelectedIndex = 1;
                }               
            }
            else            
            {
                if (comboHysUnit.Items.Count != 1)
                {
                    comboHysUnit.Items.Clear();
                    comboHysUnit.Items.Add("%");
                    comboHysUnit.SelectedIndex = 0;
                }           
            }
        }

        /// <summary>
        /// Follows the same count check and rebuild rules as SetHysUnitCombo, applied to the
        /// voltage unit list.
        /// </summary>
        private void SetVoltageUnitCombo(RefType type)
        {
            if (type == RefType.ABSOLUTE)
            {
                if (comboVoltUnit.Items.Count != 2)
                {
                    comboVoltUnit.Items.Clear();
                    comboVoltUnit.Items.Add("mV");
                    comboVoltUnit.Items.Add("V");
                    comboVoltUnit.SelectedIndex = 1;
                }              
            }
            else
            {
                if (comboVoltUnit.Items.Count != 1)
                {
                    comboVoltUnit.Items.Clear();
                    comboVoltUnit.Items.Add("%");
                    comboVoltUnit.SelectedIndex = 0;
                }             
            }
        }      
        #endregion
    }
}
