/*
 * Holds a serialisable description of one WinForms control (type key, name, text, items, location,
 * sizing) and builds the live control from it. CreateControl instantiates the mapped type, applies
 * the description and keeps the result in a private field. UpdateControl,
 * EnableControlDragOverMode and GetControl all use that field, so CreateControl must run first.
 * Both building and updating register the control in the host property bag when ProperyValue is
 * non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.ControlObjects
{
    [Serializable]
    public class SharedControlComponent
    {
        /// <summary>
        /// CreateControl looks ControlType up here exactly and case-sensitively, while the later
        /// branches compare an upper-cased, trimmed copy. The created object is cast to
        /// IFWControls.
        /// </summary>
        private Dictionary<string, Type> SupportedControlMap = new Dictionary<string, Type>()
            {
                {"ComboBox",typeof(CustFWListBox) },
                {"TextBox",typeof(CustFWTextBox) },
                {"Label",typeof(CustFWLabel) },
                {"CheckBox",typeof(CustFWCheckBox) },
                {"Button",typeof(CustFWButton) }
            };
        public string ControlType;
        public string ControlName;
        public string ControlText;
        public List<string> ControlItems;
        public string ControlInitialState;
        public string ClickEventFunctionName;
        public string ClickEventFunctionType;
        public Point ControlPoint;
        public bool AutoSize = true;
        /// <summary>
        /// Width in pixels used when AutoSize is false. Height always comes from the control.
        /// </summary>
        public int Size = 50;
        public String ProperyValue = "";
        public String DefaultText = "";
        /// <summary>
        /// Null until CreateControl runs.
        /// </summary>
        Control oControl;
        public void EnableControlDragOverMode(bool bEnable)
        {
            oControl.Enabled = bEnable;
        }
        public void UpdateControl()
        {

            if (oControl.Name != ControlName)
                oControl.Name = ControlName;

            // Text is refreshed only for combo box, text box and label; button and check box keep
            // their creation text. A combo box is cleared before refilling from ControlItems so
            // items are not duplicated, and its first item is selected if any exist.
            if (ControlType.ToUpper().Trim() == "COMBOBOX")
            {
                ((ComboBox)oControl).Items.Clear();
                ((ComboBox)oControl).Items.AddRange(ControlItems.ToArray());
                if (((ComboBox)oControl).Items.Count > 0)
                {
                    ((ComboBox)oControl).SelectedIndex = 0;
                }
            }
            else if (ControlType.ToUpper().Trim() == "TEXTBOX")
            {
                // CreateControl copies ControlText into an empty DefaultText. After creation a
                // text box therefore shows DefaultText here, and a changed ControlText appears
                // only if DefaultText is emptied.
                if (string.IsNullOrEmpty(DefaultText))
                {
                    ((TextBox)oControl).Text = ControlText;
                }
                else
                {
                    ((TextBox)oControl).Text = DefaultText;
                }
            }
            else if (ControlType.ToUpper().Trim() == "LABEL")
            {
                ((Label)oControl).Text = ControlText;
            }
            // This is a separate if, so sizing runs for every type after the text update. An
            // auto-sized check box gets 10 pixels per character plus 50, so "Enable" gives 6*10+50
            // = 110.
            if (ControlType.ToUpper().Trim() == "CHECKBOX")
            {
                if (AutoSize)
                {
                    ((CheckBox)oControl).Size = new Size(oControl.Text.Length * 10 + 50, oControl.Size.Height);
                }
                else
                {
                    ((CheckBox)oControl).Size = new Size(Size, oControl.Size.Height);
                }
            }
            else
            {

                if (AutoSize)
                {
                    // Width only grows. Text length times font size is used only when wider than
                    // the current width: 5 characters at 8.25 gives 41. Height is kept.
                    oControl.Size = new Size(Math.Max(oControl.Size.Width, (int)(oControl.Text.Length * oControl.Font.Size)), oControl.Size.Height);
                }
                else
                {
                    oControl.Size = new Size(Size, oControl.Size.Height);
                }
            }
            // ProperyValue defaults to empty, which skips registration.
            if (ProperyValue != "")
            {
                FWAppObj.FWHost.PropertyBag.AddProperty(ControlName, new AppProperty(ControlName, ProperyValue, PropertyType.CONTROL, false, oControl));
            }
        }
        public Control CreateControl()
        {
            // A ControlType not in the map throws KeyNotFoundException here.
            oControl = Activator.CreateInstance(SupportedControlMap[ControlType]) as Control;
            ((IFWControls)oControl).RaiseControlChangedEvent = false;
            oControl.Name = ControlName;
            if (DefaultText == "")
            {
                DefaultText = ControlText;
            }
            // Text boxes show DefaultText and every other type shows ControlText. Text is set
            // before sizing because the auto width depends on its length.
            if (ControlType.ToUpper().Trim() != "TEXTBOX")
            {
                oControl.Text = ControlText;
            }
            else
            {
                oControl.Text = DefaultText;
            }
            oControl.AllowDrop = true;
            if (AutoSize)
            {
                oControl.Size = new Size(Math.Max(oControl.Size.Width, (int)(oControl.Text.Length * oControl.Font.Size)), oControl.Size.Height);
            }
            else
            {
                oControl.Size = new Size(Size, oControl.Size.Height);
            }

            if (ControlType.ToUpper().Trim() == "COMBOBOX")
            {
                ((ComboBox)oControl).Items.AddRange(ControlItems.ToArray());
                if (((ComboBox)oControl).Items.Count > 0)
                {
                    ((ComboBox)oControl).SelectedIndex = 0;
                }
            }

            // Runs after the general sizing and overrides its width for check boxes.
            if (ControlType.ToUpper().Trim() == "CHECKBOX")
            {
                if (AutoSize)
                {
                    ((CheckBox)oControl).Size = new Size(oControl.Text.Length * 10 + 50, oControl.Size.Height);
                }
                else
                {
                    ((CheckBox)oControl).Size = new Size(Size, oControl.Size.Height);
                }
            }
            ((IFWControls)oControl).AppMode = AppMode.Developer;
            oControl.Location = ControlPoint;
            if (ProperyValue != "")
            {
                FWAppObj.FWHost.PropertyBag.AddProperty(ControlName, new AppProperty(ControlName, ProperyValue, PropertyType.CONTROL, false, oControl));
            }
            ((IFWControls)oControl).RaiseControlChangedEvent = true;
            // RaiseControlChangedEvent was false during all the setup above and is true from here
            // on.
            return oControl;
        }
        public Control GetControl()
        {
            // Returns null if CreateControl has not run.
            return oControl;
        }
    }
}
