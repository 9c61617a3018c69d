/*
 * Binds an oscilloscope setup panel to the host's shared property bag, where eight scope settings
 * live as strings. InitializeControl must run first: it stores the bag reference and registers
 * default entries that every other method reads. UpdateUI copies bag values into the controls,
 * UpdateProperties copies the controls back, and GetSampleRate and GetDuration convert the stored
 * text and unit index into plain numbers. The getters read the bag, not the controls, so edits
 * only count after UpdateProperties has run. The radio-button handlers enable only the inputs that
 * belong to the chosen mode, and the key filters limit the two number boxes to decimal text.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace AppFrameWork
{
    public partial class BRIVATRAScopeSetup : UserControl
    {
        /// <summary>
        /// Holds the host's shared bag; it stays null until InitializeControl runs, and every
        /// public method except InitializeControl depends on it.
        /// </summary>
        private PropertyBag objProBag = null;

        public BRIVATRAScopeSetup()
        {
            InitializeComponent();
        }

        public void InitializeControl()
        {
            try
            {
                // The bag is stored before LoadProperties, which writes into it through this
                // field.
                objProBag = FWAppObj.FWHost.PropertyBag;
                // Both unit lists start on their first item, so they show a value even when
                // UpdateUI later leaves them untouched in the automatic branches.
                cmbBoxduration.SelectedIndex = 0;
                comBoxSampleRate.SelectedIndex = 0;
                LoadProperties();
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so a caller cannot tell whether setup
                // completed.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeSetup : InitializeControl() - ", e);
            }
        }
        /// <summary>
        /// Registers each scope setting with its default text and type; the keys are the enum
        /// member names, so the names must stay in step with the lookups below.
        /// </summary>
        private void LoadProperties()
        {
            try
            {
                AppProperty strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_AUTO_SETUP_TYPE.ToString(), "true", PropertyType.BOOL, false, "", "", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_AUTO_SETUP_TYPE.ToString(), strProp);

                strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_AVAILABLE.ToString(), "false", PropertyType.BOOL, false, "", "", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_AVAILABLE.ToString(), strProp);

                strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_STRING.ToString(), "ENTER DURATION", PropertyType.STRING, false, "", "", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_STRING.ToString(), strProp);

                // The extra "0" and "2" on this entry match the three duration units, ms, µs and
                // s, at list indexes 0 to 2.
                strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_UNIT.ToString(), "0", PropertyType.INT, true, "0", "2", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_UNIT.ToString(), strProp);

                strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_AVAILABLE.ToString(), "false", PropertyType.BOOL, false, "", "", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_AVAILABLE.ToString(), strProp);

                strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_STRING.ToString(), "ENTER SAMPLE RATE", PropertyType.STRING, false, "", "", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_STRING.ToString(), strProp);

                // Here "0" and "1" match the two sample-rate units, GS/s and MS/s.
                strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_UNIT.ToString(), "0", PropertyType.INT, true, "0", "1", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_UNIT.ToString(), strProp);

                strProp = new AppProperty(SCOPEPROPERTIES.PROPERTY_SCOPE_SETUP_FILE_LOCATION.ToString(), @"C:\BRIVATRA\BRIVATRA-HDMI\SetupFiles\", PropertyType.FILE_PATH, false, "", "", "");
                objProBag.AddProperty(SCOPEPROPERTIES.PROPERTY_SCOPE_SETUP_FILE_LOCATION.ToString(), strProp);
            }
            catch (Exception e)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeSetup : LoadProperties() - ", e);
            }
        }
        /// <summary>
        /// A value that fails to parse leaves bFlag false, so unreadable text selects Recall Setup,
        /// max record length or automatic sample rate.
        /// </summary>
        public void UpdateUI()
        {
            try
            {
                bool bFlag = false;
                bool.TryParse(objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_AUTO_SETUP_TYPE.ToString()), out bFlag);
                if (bFlag)
                {
                    // These two buttons share a parent, so checking one already clears the other;
                    // the explicit second assignment only restates that.
                    rbtnAutoSet.Checked = true;
                    rBtnRecallSetup.Checked = false;
                }
                else
                {
                    rBtnRecallSetup.Checked = true;
                    rbtnAutoSet.Checked = false;
                }

                bool.TryParse(objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SET_DURATION_AVAILABLE.ToString()), out bFlag);
                if (bFlag)
                {
                    rBtnDuration.Checked = true;
                    string strValue = objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SET_DURATION_STRING.ToString());
                    txtBoduration.Text = strValue;
                    int iValue = 0;
                    int.TryParse(objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SET_DURATION_UNIT.ToString()), out iValue);
                    // An index outside the list's range throws here, and the catch then skips the
                    // rest of the method, including the sample rate and the file path.
                    cmbBoxduration.SelectedIndex = iValue;
                }
                else
                {
                    rBtnSetMaxRecordLength.Checked = true;
                }

                bool.TryParse(objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_AVAILABLE.ToString()), out bFlag);
                if (bFlag)
                {
                    rBtnSampleRateManual.Checked = true;
                    string strValue = objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_STRING.ToString());
                    txtBoxSampleRate.Text = strValue;
                    int iValue = 0;
                    int.TryParse(objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_UNIT.ToString()), out iValue);
                    comBoxSampleRate.SelectedIndex = iValue;
                }
                else
                {
                    rBtnSampleRateAutoCalculate.Checked = true;
                }

                txtScopeFileLocation.Text = objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SCOPE_SETUP_FILE_LOCATION.ToString());
                
            }
            catch (Exception e)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeSetup : UpdateUI() - ", e);
            }
        }

        /// <summary>
        /// Writes the current control state back in the same string forms that UpdateUI reads.
        /// bool.ToString gives "True" or "False", which bool.TryParse accepts regardless of case,
        /// so the values round-trip.
        /// </summary>
        public void UpdateProperties()
        {
            try
            {
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_AUTO_SETUP_TYPE.ToString(), rbtnAutoSet.Checked.ToString());
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_AVAILABLE.ToString(), rBtnDuration.Checked.ToString());
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_STRING.ToString(), txtBoduration.Text.ToString());
                // Stores the list index rather than the unit text; the getters below switch on
                // this index.
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_SET_DURATION_UNIT.ToString(), cmbBoxduration.SelectedIndex.ToString());
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_AVAILABLE.ToString(), rBtnSampleRateManual.Checked.ToString());
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_STRING.ToString(), txtBoxSampleRate.Text.ToString());
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_UNIT.ToString(), comBoxSampleRate.SelectedIndex.ToString());
                objProBag.UpdateProperty(SCOPEPROPERTIES.PROPERTY_SCOPE_SETUP_FILE_LOCATION.ToString(), txtScopeFileLocation.Text.ToString());
            }
            catch (Exception e)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeSetup : UpdateProperties() - ", e);
            }
        }

        /// <summary>
        /// Only OK or Yes replaces the path, so cancelling keeps the existing text. The picked
        /// value is a full file name, and it reaches the bag only through UpdateProperties.
        /// </summary>
        private void BtnReportLocationSelect_Click(object sender, EventArgs e)
        {
            try
            {
                PropertyBag objProBag = FWAppObj.FWHost.PropertyBag;
                DialogResult result = ScopeSetupLocationBrowser.ShowDialog();
                if ((result == DialogResult.OK) || (result == DialogResult.Yes))
                {
                    txtScopeFileLocation.Text = ScopeSetupLocationBrowser.FileName;
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRAScopeSetup : BtnReportLocationSelect_Click() - ", ex);
            }
        }

        /// <summary>
        /// Returns samples per second. For example, "2.5" with the GIGA_SEC unit gives 2.5 ×
        /// 1,000,000,000 = 2,500,000,000, and "2.5" with MEGA_SEC gives 2,500,000. A unit index
        /// that matches neither case returns the number unscaled.
        /// </summary>
        public double GetSampleRate()
        {
            double retVal = 0;

            string strSampleRate = objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_STRING.ToString());
            int iSampleRateUnit = 0;
            int.TryParse(objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SAMPLE_RATE_UNIT.ToString()), out iSampleRateUnit);
            // If the text does not parse, as with the default "ENTER SAMPLE RATE", TryParse sets
            // retVal to 0, so the method returns 0.
            double.TryParse(strSampleRate, out retVal);

            switch(iSampleRateUnit)
            {
                case ((int)SAMPLE_RATE_UNIT.GIGA_SEC):
                    {
                        retVal = retVal * 1000000000;
                        break;
                    }
                case ((int)SAMPLE_RATE_UNIT.MEGA_SEC):
                    {
                        retVal = retVal * 1000000;
                        break;
                    }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the capture duration in seconds. For example, "250" with the MILI_SEC unit gives
        /// 250 / 1000 = 0.25, and with MICRO_SEC gives 0.00025. Unparsable text, such as the
        /// default "ENTER DURATION", yields 0.
        /// </summary>
        public double GetDuration()
        {
            double retVal = 0;

            string strDuration = objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SET_DURATION_STRING.ToString());
            int iDurationUnit = 0;
            int.TryParse(objProBag.GetValue(SCOPEPROPERTIES.PROPERTY_SET_DURATION_UNIT.ToString()), out iDurationUnit);
            double.TryParse(strDuration, out retVal);

            switch (iDurationUnit)
            {
                case ((int)DURAION_UNIT.MILI_SEC):
                    {
                        retVal = retVal / (1000);
                        break;
                    }
                case ((int)DURAION_UNIT.MICRO_SEC):
                    {
                        retVal = retVal / (1000000);
                        break;
                    }
                case ((int)DURAION_UNIT.SEC):
                    {
                        break;
                    }
            }

            return retVal;
        }

        /// <summary>
        /// The duration text and unit list are usable only while the duration option is chosen.
        /// Selecting the max-record-length option unchecks this button, which raises this same
        /// event.
        /// </summary>
        private void rBtnDuration_CheckedChanged(object sender, EventArgs e)
        {
            if(rBtnDuration.Checked)
            {
                txtBoduration.Enabled = true;
                cmbBoxduration.Enabled = true;
            }
            else
            {
                txtBoduration.Enabled = false;
                cmbBoxduration.Enabled = false;
            }
        }

        private void rBtnSampleRateManual_CheckedChanged(object sender, EventArgs e)
        {
            if (rBtnSampleRateManual.Checked)
            {
                txtBoxSampleRate.Enabled = true;
                comBoxSampleRate.Enabled = true;
            }
            else
            {
                txtBoxSampleRate.Enabled = false;
                comBoxSampleRate.Enabled = false;
            }
        }

        /// <summary>
        /// Only this button has a handler, but checking Recall Setup unchecks it, so both choices
        /// pass through here. Auto Setup enables the duration and sample-rate panels and disables
        /// the file path; Recall Setup does the reverse.
        /// </summary>
        private void rbtnAutoSet_CheckedChanged(object sender, EventArgs e)
        {
            if(rbtnAutoSet.Checked)
            {
                txtScopeFileLocation.Enabled = false;
                BtnLocationBrowser.Enabled = false;
                flowLayoutPanel1.Enabled = true;
            }
            else
            {
                txtScopeFileLocation.Enabled = true;
                BtnLocationBrowser.Enabled = true;
                flowLayoutPanel1.Enabled = false;
            }
        }

        /// <summary>
        /// Accepts only digits, a single decimal point and Backspace; every other key is swallowed
        /// by setting Handled.
        /// </summary>
        private void txtBoduration_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar=='.') || (e.KeyChar == (char)Keys.Back))
            {
                // Rejects a second point, so the box's text can hold at most one "." when typed.
                if (txtBoduration.Text.Contains(".") && (e.KeyChar=='.'))
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same filter as the duration box, applied to the sample-rate text.
        /// </summary>
        private void txtBoxSampleRate_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar == '.') || (e.KeyChar == (char)Keys.Back))
            {
                if (txtBoxSampleRate.Text.Contains(".") && (e.KeyChar == '.'))
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
