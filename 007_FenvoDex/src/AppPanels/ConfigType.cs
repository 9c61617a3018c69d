/*
 * Enumerates four configuration control kinds, with explicit integer values 0 through 3.
 */
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using System.Windows.Forms;

namespace FenvoDex.AppPanels
{
    public enum ConfigType
    {
        TextBox = 0,
        ComboBox = 1,
        EditableComboBox = 2,
        CheckBox = 3
    }
}
