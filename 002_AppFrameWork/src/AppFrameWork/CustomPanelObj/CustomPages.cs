using System;
using System.Collections.Generic;

namespace AppFrameWork.CustomPanelObj
{
    /// <summary>
    /// The pages of the custom set-up panel, saved as CustomPage.xml.
    /// </summary>
    [Serializable]
    public class CustomPages
    {
        public List<CustomGUI> listCustomGUI = new List<CustomGUI>();
    }
}
