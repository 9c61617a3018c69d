namespace RunScript.XmlDocument
{
    /// <summary>
    /// Shared access to the variable file, loaded on the first GetInstance after its path is set.
    /// </summary>
    class AppVAR
    {
        public AppVAR()
        {
            XMLDocument = new RunScript.CXMLDocument(strXMLName);
            XMLDocument.Load(strXMLFile);
            XMLChild = XMLDocument.XMLRoot;
        }

        private static AppVAR instance = null;
        private static string strXMLFile = null;
        private static string strXMLName = "VAR";
        private static RunScript.CXMLChild XMLChild = null;
        private static RunScript.CXMLDocument XMLDocument = null;

        public static RunScript.CXMLChild GetInstance()
        {
            if (XMLChild == null)
            {
                instance = new AppVAR();
            }
            return XMLChild;
        }

        #region Property
        /// <summary>
        /// As in AppXML, setting the path makes the next GetInstance load it again.
        /// </summary>
        public static string XMLFile
        {
            get { return strXMLFile; }
            set
            {
                strXMLFile = value;
                XMLChild = null;
            }
        }
        #endregion
    }
}
