using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.ControlObjects
{
    /// <summary>
    /// Control helpers shared by the panels. ControlObjectListCollections holds the types
    /// (IFWControlImpl) loaded from TestMethodDll that custom buttons run on click.
    /// </summary>
    public class ControlObjectMethodCollections
    {
        public ControlObjectMethodCollections() { }

        /// <summary>
        /// A static list shared across the application. Entries persist for the process lifetime.
        /// </summary>
        public static List<Type> ControlObjectListCollections = new List<Type>();

        /// <summary>
        /// Brings a child font that is larger than the font of oControl down to its size, so text
        /// set in a larger font still fits the panel. Smaller fonts, font family and style stay.
        /// </summary>
        public static void ResizeFontSize(Control oControl)
        {
            if (oControl == null)
                return;

            float fSize = oControl.Font.Size;
            foreach (Control oChild in oControl.Controls)
            {
                if (oChild.Font.Size > fSize)
                {
                    oChild.Font = new Font(oChild.Font.FontFamily, fSize, oChild.Font.Style, oChild.Font.Unit);
                }
                ResizeFontSize(oChild);
            }
        }
    }
}
