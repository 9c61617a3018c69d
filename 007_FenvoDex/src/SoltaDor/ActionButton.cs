using System.Windows.Forms;

namespace SoltaDor
{
    /// <summary>
    /// Button that can store script name and type
    /// </summary>
    public class ActionButton : Button
    {
        /// <summary>
        /// Both fields default to empty strings, so they are not null unless assigned null.
        /// </summary>
        public string ScriptType = "";
        public string ScriptName = "";
    }
}
