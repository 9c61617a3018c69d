using System.IO;
using System.Xml;

namespace RunScript
{
    /// <summary>
    /// Small XML tree over System.Xml for the legacy script and device files read through AppXML
    /// and AppVAR. A file that does not exist yet starts as an empty root element.
    /// </summary>
    public class CXMLDocument
    {
        private System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
        private string strRootName;
        private string strFileName;

        public CXMLDocument(string rootName)
        {
            strRootName = rootName;
        }

        public CXMLChild XMLRoot
        {
            get
            {
                if (xmlDoc.DocumentElement == null)
                {
                    xmlDoc.AppendChild(xmlDoc.CreateElement(strRootName));
                }
                return new CXMLChild(xmlDoc.DocumentElement);
            }
        }

        public void Load(string fileName)
        {
            strFileName = fileName;
            if (File.Exists(fileName))
            {
                xmlDoc.Load(fileName);
            }
        }

        public void Save()
        {
            xmlDoc.Save(strFileName);
        }
    }

    public class XMLNode
    {
    }

    /// <summary>
    /// One element: its children by tag (the index counts only children of that tag) or by
    /// position, and its attributes by name.
    /// </summary>
    public class CXMLChild : XMLNode
    {
        private XmlElement xmlElement;

        public CXMLChild(XmlElement element)
        {
            xmlElement = element;
        }

        public string Tag
        {
            get { return xmlElement.Name; }
        }

        public int Count
        {
            get { return xmlElement.SelectNodes("*").Count; }
        }

        public CXMLChild Childs
        {
            get { return this; }
        }

        public CXMLChild this[string tag]
        {
            get { return get_Childs(tag, 0); }
        }

        public CXMLChild get_Childs(string tag, long index)
        {
            XmlNodeList list = xmlElement.SelectNodes("*");
            long found = 0;
            foreach (XmlElement child in list)
            {
                if (child.Name == tag && found++ == index)
                {
                    return new CXMLChild(child);
                }
            }
            return null;
        }

        public CXMLChild get_Childs(int index)
        {
            return new CXMLChild((XmlElement)xmlElement.SelectNodes("*")[index]);
        }

        public CXMLAttributes Attributes
        {
            get { return new CXMLAttributes(xmlElement); }
        }

        public string get_Attributes(string name)
        {
            return Attributes[name];
        }

        public void Clear()
        {
            while (xmlElement.HasChildNodes)
            {
                xmlElement.RemoveChild(xmlElement.FirstChild);
            }
        }

        public CXMLChild Add(string tag)
        {
            return new CXMLChild((XmlElement)xmlElement.AppendChild(xmlElement.OwnerDocument.CreateElement(tag)));
        }
    }

    public class CXMLAttributes
    {
        private XmlElement xmlElement;

        public CXMLAttributes(XmlElement element)
        {
            xmlElement = element;
        }

        public string this[string name]
        {
            get { return xmlElement.HasAttribute(name) ? xmlElement.GetAttribute(name) : null; }
            set { xmlElement.SetAttribute(name, value); }
        }
    }
}
