namespace RunScript.XmlDocument
{
    /// <summary>
    /// Holds the path of the variable file as a static setting.
    /// </summary>
    class AppVAR
    {
        public AppVAR()
        {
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
        /// Unlike AppXML, setting the path does not reset the cached root.
        /// </summary>
        public static string XMLFile
        {
            get { return strXMLFile; }
            set
            {
                strXMLFile = value;
            }
        }
        #endregion
    }
}
