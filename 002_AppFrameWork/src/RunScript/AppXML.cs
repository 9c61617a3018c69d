/*
 * Loads the SCRIPT document from the file named by XMLFile on the first GetInstance call and
 * returns its root; assigning XMLFile clears the cached root, so the next call loads again. Save
 * writes the loaded document and needs a GetInstance call first, because XMLDocument stays null
 * until then.
 */
namespace RunScript
{
    class AppXML
    {
        protected AppXML()
        {
            XMLDocument = new RunScript.CXMLDocument(strXMLName);
            XMLDocument.Load(strXMLFile);
            XMLChild = XMLDocument.XMLRoot;
        }

        static AppXML instance = null;
        private static string strXMLFile = null;
        private static string strXMLName = "SCRIPT";
        private static RunScript.CXMLChild XMLChild = null;
        private static RunScript.CXMLDocument XMLDocument = null;

        public static RunScript.CXMLChild GetInstance()
        {
            if (XMLChild == null)
            {
                instance = new AppXML();
            }
            return XMLChild;
        }

        #region Property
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

        #region Functionality
        public static void Save()
        {
            XMLDocument.Save();
        }
        #endregion
    }
}
