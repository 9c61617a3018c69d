/*
 * Builds one WinForms input control from a configuration entry: a text box, a fixed drop-down, an
 * editable drop-down or a check box, chosen by ConfigVarType and named by ConfigTag. ConfigVarList
 * only holds a list of these entries. When a framework host exists, each new control is also
 * registered in the host's property bag under its name, so its value can be looked up there later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using AppFrameWork;
using AppFrameWork.TestListObj;
using AppFrameWork.ControlObjects;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.TestImplementation;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;

namespace FenvoDex.AppPanels
{
    public class ConfigVarList
    {
        public List<ConfigVariable> lConfigList;

    }



    public class ConfigVariable
    {
        public ConfigType ConfigVarType;
        public String ConfigName;
        public String ConfigTag;
        public String ConfigDescription;
        public List<string> ConfigChoices;
        public String ConfigDefaultChoice;
        public String ConfigTestTag;



        /// <summary>
        /// The type checks are separate ifs rather than else-if, but they all compare the same
        /// field, so at most one branch runs and its control is the one returned.
        /// </summary>
        public Control CreateControl()
        {
            Control ctrl = null;

            if (ConfigVarType == ConfigType.TextBox)
            {
                ctrl = new CustFWTextBox();
                ctrl.Location = new Point(0, 0);
                ctrl.Size = new Size(100, 10);
                ctrl.Name = ConfigTag;
                ((CustFWTextBox)ctrl).Text = ConfigDefaultChoice;
            }

            if (ConfigVarType == ConfigType.ComboBox)
            {
                ctrl = new CustFWListBox();
                ctrl.Location = new Point(0, 0);
                ctrl.Size = new Size(60, 10);
                ctrl.Name = ConfigTag;
                ((CustFWListBox)ctrl).Text = ConfigName;
                ((ComboBox)ctrl).DropDownStyle = ComboBoxStyle.DropDownList;

                foreach (String strChoice in ConfigChoices)
                {
                    ((ComboBox)ctrl).Items.Add(strChoice);
                }
                // The default choice's index is selected if it is among the items, otherwise the
                // first item is selected; with no choices nothing is selected. For choices A, B, C
                // and default "B", index 1 is selected.
                if (((ComboBox)ctrl).Items.Contains(ConfigDefaultChoice))
                    ((CustFWListBox)ctrl).SelectedIndex = ((ComboBox)ctrl).Items.IndexOf(ConfigDefaultChoice);
                else if (((ComboBox)ctrl).Items.Count > 0)
                    ((CustFWListBox)ctrl).SelectedIndex = 0;
            }

            if (ConfigVarType == ConfigType.EditableComboBox)
            {
                ctrl = new CustFWListBox();
                ctrl.Location = new Point(0, 0);
                ctrl.Size = new Size(60, 10);
                ctrl.Name = ConfigTag;
                ((CustFWListBox)ctrl).Text = ConfigName;
                ((ComboBox)ctrl).DropDownStyle = ComboBoxStyle.DropDown;

                foreach (String strChoice in ConfigChoices)
                {
                    ((ComboBox)ctrl).Items.Add(strChoice);
                }
                // Unlike the fixed list, the editable drop-down ignores ConfigDefaultChoice and
                // always starts on the first item when there is one.
                if (((ComboBox)ctrl).Items.Count > 0)
                    ((CustFWListBox)ctrl).SelectedIndex = 0;
            }
            if (ConfigVarType == ConfigType.CheckBox)
            {
                ctrl = new CustFWCheckBox();
                ctrl.Location = new Point(0, 0);
                ctrl.Size = new Size(60, 10);
                ctrl.Name = ConfigTag;
                ((CustFWCheckBox)ctrl).Text = ConfigName;
                // Boolean.Parse accepts only "true" or "false", in any case and with surrounding
                // whitespace; anything else, such as "yes" or null, is swallowed here and the box
                // stays unchecked.
                try
                {
                    ((CheckBox)ctrl).Checked = Boolean.Parse(ConfigDefaultChoice);
                }
                catch (Exception ee)
                {
                }
            }

            // The registered property holds the control's text as it is at creation time, and the
            // control itself is passed along too.
            if (FWAppObj.FWHost != null)
                FWAppObj.FWHost.PropertyBag.AddProperty(ctrl.Name, new AppProperty(ctrl.Name, ctrl.Text, PropertyType.FWControl, false, ctrl));
            ctrl.Visible = true;
            return ctrl;
        }
    }

}
