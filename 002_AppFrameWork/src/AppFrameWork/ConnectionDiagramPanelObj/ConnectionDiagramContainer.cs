using System;
using System.Collections.Generic;
using AppFrameWork.TestListObj;

namespace AppFrameWork.ConnectionDiagramPanelObj
{
    /// <summary>
    /// The connection diagrams of an application, saved as ConnectionDiagram.xml.
    /// </summary>
    [Serializable]
    public class ConnectionDiagramContainer
    {
        public List<ConnectionDescription> lConnectionDiagram = new List<ConnectionDescription>();

        /// <summary>
        /// The diagram named by the test's ConnectionTag, or null.
        /// </summary>
        public ConnectionDescription GetConnectionDiagram(TestNode oNode)
        {
            if (oNode == null || string.IsNullOrEmpty(oNode.ConnectionTag))
                return null;
            return GetConnectionDiagram(oNode.ConnectionTag);
        }

        public ConnectionDescription GetConnectionDiagram(string strTag)
        {
            if (lConnectionDiagram == null)
                return null;
            foreach (ConnectionDescription oDescription in lConnectionDiagram)
            {
                if (oDescription != null && oDescription.Tag == strTag)
                    return oDescription;
            }
            return null;
        }
    }
}
