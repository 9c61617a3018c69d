using System;
using System.Collections.Generic;

namespace AppFrameWork.PVTModuleObj
{
    /// <summary>
    /// The stress (PVT) conditions of an application, saved as PVTConfig.xml.
    /// </summary>
    [Serializable]
    public class PVTContainers
    {
        public List<PVTCondition> lPVTConditions = new List<PVTCondition>();
    }
}
