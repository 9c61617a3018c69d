/*
 * Collects the settings for one custom panel control: the type from a fixed list of five, a name,
 * a description, default text, size, an autosize flag, list items and, for buttons, a click-event
 * script name and type. To edit an existing control, GetControlFromCustomUI fills the fields and
 * switches the captions to edit mode. Every change to the name text re-runs validateText, which
 * enables or disables the Add button. Clicking Add copies the text fields into the public
 * properties, and the button's OK DialogResult closes the dialog.
 */
using AppFrameWork.ControlObjects;
using AppFrameWork.TestListObj;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AppFrameWork.CustomPanelObj
{
    public partial class AddCustomControlDlg : Form
    {
        private Button btnAddControl;
        private ComboBox comboBoxControType;
        private Label label1;
        private TextBox txtControlName;
        private TextBox txtControlDescription;
        private Label label2;
        private Label label3;
        private ListBox lbItems;
        private Button btnAddItem;
        private Panel panel1;
        private Button btnRemoveItem;
        private Label label4;
        private TextBox textBoxAddItem;
        private System.Windows.Forms.ErrorProvider errorControlName;
        private TextBox txtDefaultText;
        private Label lblDefaultText;
        private Label label5;
        /// <summary>
        /// Public because no property copies size or autosize; callers read these controls
        /// directly.
        /// </summary>
        public NumericUpDown numericUpDownSize;
        public CheckBox checkBoxAutoSize;
        private Button btnConfigure;

        public string ControlType { get; set; }
        public string ControlName { get; set; }
        public string ControlDescription { get; set; }
        public string ControlDefaultText { get; set; }
        /// <summary>
        /// Kept in step with lbItems: adding or removing an item updates both.
        /// </summary>
        public List<string> Items = new List<string>();
        /// <summary>
        /// Read by validateText to accept the control's own unchanged name during an edit; nothing
        /// in this class sets it.
        /// </summary>
        public bool bEdit = false;

        public string ControlClickEventName { get; set; }
        public TestType ControlClickEventScriptType { get; set; }

        public AddCustomControlDlg()
        {
            InitializeComponent();
            // Starts on "ComboBox" so a type is always selected; this also fires
            // SelectedIndexChanged, which hides the default-text fields.
            comboBoxControType.SelectedIndex = 0;
        }

        /// <summary>
        /// ControlName is set before txtControlName.Text because setting the text fires
        /// validateText, whose edit-mode check compares against ControlName.
        /// </summary>
        public void GetControlFromCustomUI(SharedControlComponent oUI)
        {
            ControlName = oUI.ControlName;
            ControlType = oUI.ControlType;
            txtControlName.Text = oUI.ControlName;
            // Only a TextBox shows DefaultText in the default-text box; every other type shows
            // ControlText, which also fills the description.
            if (oUI.ControlType.ToUpper() == "TEXTBOX")
            {
                txtDefaultText.Text = oUI.DefaultText;
            }
            else
            {
                txtDefaultText.Text = oUI.ControlText;
            }
            txtControlDescription.Text = oUI.ControlText;
            // IndexOf needs an exact, case-sensitive match with one of the five entries; an
            // unknown type gives -1, so nothing is selected.
            comboBoxControType.SelectedIndex = comboBoxControType.Items.IndexOf(oUI.ControlType);
            // NumericUpDown throws if the value falls outside 0 to 10000.
            numericUpDownSize.Value = (decimal)oUI.Size;
            checkBoxAutoSize.Checked = oUI.AutoSize;
            if (oUI.ControlItems != null)
            {
                foreach (string sitem in oUI.ControlItems)
                {
                    lbItems.Items.Add(sitem);
                    Items.Add(sitem);
                }
            }

            this.Text = "Edit Control";
            btnAddControl.Text = "OK";
            btnConfigure.Visible = false;

            // Only a Button gets a click script and the Configure button; a function type other
            // than the three leaves the script type as it was, and any exception here is swallowed
            // with Configure left hidden.
            try
            {
                if (oUI.ControlType.ToUpper() == "BUTTON")
                {
                    ControlClickEventName = oUI.ClickEventFunctionName;
                    if (oUI.ClickEventFunctionType == "Python")
                    {
                        ControlClickEventScriptType = TestType.Python;  
                    }
                    else if (oUI.ClickEventFunctionType == "CSharp")
                    {
                        ControlClickEventScriptType = TestType.CSharp;
                    } 
                    else if (oUI.ClickEventFunctionType == "Visual")
                    {
                        ControlClickEventScriptType = TestType.Visual;
                    }
                    btnConfigure.Visible = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs before the OK result closes the dialog; if no type is selected, ControlType keeps
        /// its earlier value.
        /// </summary>
        private void btnAddControl_Click(object sender, EventArgs e)
        {
            if (comboBoxControType.SelectedIndex >= 0)
            {
                ControlType = comboBoxControType.Items[comboBoxControType.SelectedIndex].ToString();
            }
            ControlName = txtControlName.Text;
            ControlDefaultText = txtDefaultText.Text;
            ControlDescription = txtControlDescription.Text;
            ControlClickEventName = ControlClickEventName;
        }

        private void btnAddItem_Click(object sender, EventArgs e)
        {
            // Empty text is ignored, but duplicates are accepted, so Items can hold repeats.
            if (textBoxAddItem.Text == "")
            {
                return;
            }
            lbItems.Items.Add(textBoxAddItem.Text);
            Items.Add(textBoxAddItem.Text);
        }

        private void btnRemoveItem_Click(object sender, EventArgs e)
        {
            if (lbItems.SelectedIndex == -1)
            {
                return;
            }
            // Reads the selected text before RemoveAt changes the selection; List.Remove drops the
            // first equal string, so with duplicates both collections still hold the same values.
            Items.Remove(lbItems.Items[lbItems.SelectedIndex].ToString());
            lbItems.Items.RemoveAt(lbItems.SelectedIndex);

        }

        /// <summary>
        /// Two checks in order. The regex accepts a letter followed by letters or digits ("Temp1"),
        /// or the same with underscore groups that each need at least one character after them
        /// ("Temp_1"); "Temp_" and "1Temp" fail. A name already in the host property bag is then
        /// rejected, except in edit mode when it equals ControlName.
        /// </summary>
        private bool validateText()
        {
            bool bpass = true;
            Regex re = new Regex("((^([a-zA-Z][a-zA-Z0-9]*(_[a-zA-Z0-9]+)+)$))|(^[a-zA-Z]+[a-zA-Z0-9]*$)");
            if (!re.IsMatch(txtControlName.Text))
            {
                errorControlName.SetError(txtControlName, "Config Variable must start with a letter and contain only letters, underscore or numbers. example: Temperature, Temp_1");
                bpass = false;
                btnAddControl.Enabled = false;
            }
            else
            {
                errorControlName.SetError(txtControlName, "");
                btnAddControl.Enabled = true;
                bpass = true;
            }

            if (FWAppObj.FWHost.PropertyBag.IsExists(txtControlName.Text))
            {
                if (bEdit)
                {
                    if (txtControlName.Text == ControlName)
                    {
                        // Returns at once, leaving the error text and button state from the regex
                        // check as they are.
                        return true;
                    }
                }
                errorControlName.SetError(txtControlName, "Config Name conflicts with other property name. Please choose a different name.");
                bpass = false;
                btnAddControl.Enabled = false;
            }
            else
            {
                // The error is cleared only if the regex passed, so a regex error stays shown.
                if (bpass)
                {
                    errorControlName.SetError(txtControlName, "");
                    btnAddControl.Enabled = true;
                    bpass = true;
                }
            }

            return bpass;
        }

        private void txtControlName_TextChanged(object sender, EventArgs e)
        {
            // The result is discarded; only the error icon and the Add button's Enabled state
            // matter here.
            validateText();
        }

        private void comboBoxControType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex becomes -1 when an edited control's type is not in the list.
            if (comboBoxControType.SelectedIndex < 0)
            {
                return;
            }
            if (comboBoxControType.Items[comboBoxControType.SelectedIndex].ToString().ToUpper() == "TEXTBOX")
            {
                txtDefaultText.Visible = true;
                lblDefaultText.Visible = true;
            }
            else
            {
                txtDefaultText.Visible = false;
                lblDefaultText.Visible = false;
            }
        }

        private void AddCustomControlDlg_Load(object sender, EventArgs e)
        {
            // Same visibility rule as the selection handler, applied again when the form is shown.
            if (comboBoxControType.SelectedIndex < 0)
            {
                return;
            }
            if (comboBoxControType.Items[comboBoxControType.SelectedIndex].ToString().ToUpper() == "TEXTBOX")
            {
                txtDefaultText.Visible = true;
                lblDefaultText.Visible = true;
            }
            else
            {
                txtDefaultText.Visible = false;
                lblDefaultText.Visible = false;
            }
        }

        private void btnConfigure_Click(object sender, EventArgs e)
        {
            // Preloads the event dialog with the current script type and name; if the type matches
            // none of the three, no radio button is set.
            DlgControlEvent dlg = new DlgControlEvent();
            if (ControlClickEventScriptType == TestType.CSharp)
            {
                dlg.rbCSharp.Checked = true;
                
            }
            else if (ControlClickEventScriptType == TestType.Python)
            {
                dlg.rbPython.Checked = true;
            }
            else if (ControlClickEventScriptType == TestType.Visual)
            {
                dlg.rbVisualScript.Checked=true;
            }

            dlg.txtTestCode.Text = ControlClickEventName;
            // Changes are copied back only on OK; if no radio button is checked, the script type
            // keeps its previous value.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ControlClickEventName = dlg.txtTestCode.Text;
                if (dlg.rbCSharp.Checked)
                {
                    ControlClickEventScriptType = TestType.CSharp;
                }
                else if (dlg.rbPython.Checked)
                {
                    ControlClickEventScriptType = TestType.Python;
                }
                else if (dlg.rbVisualScript.Checked)
                {
                    ControlClickEventScriptType = TestType.Visual;
                }

            }
        }
    }
}
