using System;
using System.Collections.Generic;
using AppFrameWork.ControlObjects;

namespace AppFrameWork.CustomPanelObj
{
    /// <summary>
    /// One page (tab) of the custom set-up panel: its name and the controls placed on it.
    /// </summary>
    [Serializable]
    public class CustomGUI
    {
        public string Name = "";
        public List<SharedControlComponent> listControls = new List<SharedControlComponent>();
    }
}
