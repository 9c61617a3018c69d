using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace AppFrameWork
{
    /// <summary>
    /// This is main class which deals with the test script
    /// </summary>
    public class TestScriptOrganizer
    {     
        private TestSelectionControl m_TestSelectionControl;

        public List<TestActionNode> ActionNodeList;
        /// <summary>
        /// This function returns the node list of test scripts
        /// </summary>
        public List<TestActionNode> GetActionNodeList() { return ActionNodeList; }

        string m_XMLFilePath = "";
        bool m_LoadFailed = false;
        /// <summary>
        /// This functions populates the test script tree view in IDEA
        /// by taking the ABSOLUTE PATH of test script .xml file
        /// </summary>
        public TestScriptOrganizer(string absXmlFilePath)
        {
            ActionNodeList = new List<TestActionNode>();
            // ReadXML runs before m_XMLFilePath is set. The path is only read later, by
            // UpdateXMLFile, so this order has no effect on loading.
            ReadXML(absXmlFilePath);
            m_XMLFilePath = absXmlFilePath;
        }

        /// <summary>
        /// This functions populates the test script tree view in IDEA
        /// by taking ABSOLUTE PATH of test script .XML file & Control
        /// on which to populate        
        /// </summary>
        public TestScriptOrganizer(string absXmlFilePath, TestSelectionControl testSelectioncontrol)
        {
            m_TestSelectionControl = testSelectioncontrol;
            ActionNodeList = new List<TestActionNode>();
            ReadXML(absXmlFilePath);
            m_XMLFilePath = absXmlFilePath;
        }

        /// <summary>
        /// This functions reads the tests scripts XML file and populates
        /// the nodes.
        /// Always returns true
        /// </summary>
        bool ReadXML(string absXmlFilePath)
        {
            XmlTextReader reader = null;
            string s = absXmlFilePath;
            try
            {
                using (reader = new XmlTextReader(absXmlFilePath))
                {
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // With no resolver, external resources such as DTDs or entities referenced by
                    // the script file are not fetched while it loads.
                    reader.XmlResolver = null;
                    XmlDocument xmldoc = new XmlDocument();

                    //Load the file into the XmlDocument
                    xmldoc.Load(reader);
                
                    // Walks the document's top-level children. The XML declaration is skipped, and
                    // only element children go to ProcessNode.
                    XmlNodeList nodeList = xmldoc.ChildNodes;

                    for (int i = 0; i < nodeList.Count; i++)
                    {
                        if (nodeList[i].NodeType == XmlNodeType.XmlDeclaration)
                        {                        
                            //* Do Nothing for Xml Declaration node */                    
                        }
                        else if (nodeList[i].NodeType == XmlNodeType.Element)
                        {                        
                            // ProcessNode rebuilds ActionNodeList on each call. If several
                            // top-level children reach it, only the last one's NODE entries
                            // remain.
                            ProcessNode(nodeList[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Read Test Script failed: " + ex.Message);
                if (System.IO.File.Exists(absXmlFilePath))
                    m_LoadFailed = true;
            }
            finally
            {
                // The using block has already disposed the reader by this point. Calling Close
                // again on a closed XmlTextReader does nothing.
                if (reader != null)
                    reader.Close();
            }
            return true;
        }

        /// <summary>
        /// This functions gets the child action nodes for the given child path like Project_Run\Import_Read 
        /// For an identifier path (Project_Run/Import_Read) in all Action Nodes. 
        /// The "retActionNodes" param is used to pass callee's (parent's) nodes.
        /// The functions returns back true incase found an identifier in the tree else it returns back false.
        /// The "retActionNodes" returns back the callee (parent) nodes - Useful in check for leaf nodes.
        /// </summary>
        public bool GetNode(string childPath, out List<TestActionNode> retActionNodes)
        {
            bool found = false;
            retActionNodes = new List<TestActionNode>();
            string reminingPath = "";
            
            // Delegates to the public GetLeafNode, so retActionNodes collects matches from every
            // top-level node.
            found = GetLeafNode(childPath, ref retActionNodes);
            return found;
        }

        /// <summary>
        /// This functions gets the leaf nodes for the given child path like Project_Run\Import_Read 
        /// The "retChildNodes" param is used to pass callee's (parent's) child nodes.
        /// The functions returns back true incase found an identifier in the tree else it returns back false.
        /// The "retChildNodes" returns back the callee (parent) child nodes - Useful in check for leaf nodes.
        /// </summary>
        public bool GetLeafNode(string childNodePath, ref List<TestActionNode> retChildNodes)
        {
            bool found = false;

            // The loop does not stop at the first hit. Every top-level node gets to add to
            // retChildNodes, and the result is true if any of them matched.
            for (int i = 0; i < ActionNodeList.Count; i++)
            {
                if (ActionNodeList[i].GetChildNode(childNodePath, ref retChildNodes))
                {
                    found = true;
                }
            }
            return found;
        }

        bool GetLeafNode(string childNodePath, List<TestActionNode> parentNodes, 
                    out List<TestActionNode> retChildNodes, out string reminingPath)
        {
            string[] childNodeList;
            bool found = false;
            retChildNodes = new List<TestActionNode>();
            do  
            {
                // Path segments are split on '/' only.
                childNodeList = childNodePath.Split('/');

                for (int i = 0; i < parentNodes.Count; i++)
                {
                    if (parentNodes[i].DisplayName == childNodeList[0])
                    {                        
                    }
                }
                if (childNodeList.Length == 1)
                {
                    reminingPath = childNodeList[0];
                    return true;
                }
                reminingPath = childNodeList[1];
                for (int k = 2; k < childNodeList.Length; k++)
                {
                    reminingPath = reminingPath + @"/" + childNodeList[k];
                }
            } while (!GetLeafNode(reminingPath, retChildNodes, out retChildNodes, out childNodePath));
            return found;
        }
        
        /// <summary>
        /// This functions reads individual NODES of the test script XML file into the action node list
        /// Always returns true
        /// </summary>
        bool ProcessNode(XmlNode node)
        {            
            // The list is replaced, not appended to. A second call discards the nodes read by the
            // first.
            ActionNodeList = new List<TestActionNode>();
            XmlNodeList childList = node.ChildNodes;

            for (int i = 0; i < childList.Count; i++)
            {
                string name = childList[i].Name;               
                string value = childList[i].InnerText.Trim();

                // Only direct children named exactly NODE become action nodes. Other elements and
                // text under the root are ignored.
                if (childList[i].Name == "NODE") // Top Level Tag NODE
                {
                    try
                    {
                        // A NODE that fails to construct is dropped without notice, and later
                        // siblings are still read.
                        TestActionNode testNode = new TestActionNode(childList[i]);
                        ActionNodeList.Add(testNode);
                    }
                    catch (Exception)
                    {                        
                    }
                }
            }
            Debug.WriteLine("Read Test Script successful");
            return true;
        }

        /// <summary>
        /// This functions updates the test script XML file from TestScript Organizer Class's variable
        /// i.e., ActionNodeList.
        /// Returns true if successfull, else false
        /// </summary>
        public bool UpdateXMLFile()
        {
            bool bRet = true;
            if (m_LoadFailed)
                return false;
            try
            {
                // This empty node is created only to supply the tag names used for the elements
                // written below.
                TestActionNode tag = new TestActionNode("");

                XmlDocument doc = new XmlDocument();

                //(1) the xml declaration is recommended, but not mandatory
                XmlNode xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                doc.AppendChild(xmldecl);

                XmlNode docNode = doc.CreateElement("Document");
                // Writes two levels: each top-level node and its direct children. Children of
                // those children are not written.
                for (int i = 0; i < ActionNodeList.Count; i++)
                {
                    XmlNode NewNode = doc.CreateElement(tag.TagNode);

                    XmlNode checkStateNode = doc.CreateElement(tag.TagCheckState);
                    checkStateNode.InnerText = ActionNodeList[i].SelectStatus.ToString();
                    NewNode.AppendChild(checkStateNode);

                    XmlNode displayNameNode = doc.CreateElement(tag.TagDisplayName);
                    displayNameNode.InnerText = ActionNodeList[i].DisplayName.ToString();
                    NewNode.AppendChild(displayNameNode);

                    for (int j = 0; j < ActionNodeList[i].ChildActionNodes.Count; j++)
                    {
                        var childAction = ActionNodeList[i].ChildActionNodes[j];

                        XmlNode childNode = doc.CreateElement(tag.TagNode);

                        XmlNode childCheckStateNode = doc.CreateElement(tag.TagCheckState);
                        childCheckStateNode.InnerText = childAction.SelectStatus.ToString();
                        childNode.AppendChild(childCheckStateNode);

                        XmlNode childNameNode = doc.CreateElement(tag.TagName);
                        childNameNode.InnerText = childAction.Name.ToString();
                        childNode.AppendChild(childNameNode);

                        XmlNode childDisplayNameNode = doc.CreateElement(tag.TagDisplayName);
                        childDisplayNameNode.InnerText = childAction.DisplayName.ToString();
                        childNode.AppendChild(childDisplayNameNode);

                        XmlNode detailNode = doc.CreateElement("DETAIL");
                        // Detail tag names and their inner texts are paired by index.
                        // DetailsNodesInnerText needs at least as many entries as
                        // DetailsNodesStructure, or the write fails and the method returns false.
                        ArrayList detailTags = new ArrayList((ICollection)childAction.DetailsNodesStructure);
                        for (int k = 0; k < detailTags.Count; k++)
                        {
                            XmlNode detailItem = doc.CreateElement(detailTags[k].ToString());
                            detailItem.InnerText = childAction.DetailsNodesInnerText[k].ToString();
                            detailNode.AppendChild(detailItem);
                        }

                        // Each child gets exactly one PRETEST and one POSTTEST element inside
                        // DETAIL, after the detail items.
                        MethodDetail method = childAction.Details.GetPreTestMethods();
                        XmlNode preTestNode = doc.CreateElement("PRETEST");
                        XmlNode preCheckStateNode = doc.CreateElement(tag.TagCheckState);
                        preCheckStateNode.InnerText = method.CheckState;
                        preTestNode.AppendChild(preCheckStateNode);
                        XmlNode preNameNode = doc.CreateElement(tag.TagDisplayName);
                        preNameNode.InnerText = method.MethodName;
                        preTestNode.AppendChild(preNameNode);
                        detailNode.AppendChild(preTestNode);

                        method = childAction.Details.GetPostTestMethods();
                        XmlNode postTestNode = doc.CreateElement("POSTTEST");
                        XmlNode postCheckStateNode = doc.CreateElement(tag.TagCheckState);
                        postCheckStateNode.InnerText = method.CheckState;
                        postTestNode.AppendChild(postCheckStateNode);
                        XmlNode postNameNode = doc.CreateElement(tag.TagDisplayName);
                        postNameNode.InnerText = method.MethodName;
                        postTestNode.AppendChild(postNameNode);
                        detailNode.AppendChild(postTestNode);

                        // Appending a node that is already in the tree moves it rather than
                        // copying it. The display name therefore still appears once, just before
                        // DETAIL.
                        childNode.AppendChild(childDisplayNameNode);
                        childNode.AppendChild(detailNode);
                        NewNode.AppendChild(childNode);
                    }

                    docNode.AppendChild(NewNode);
                }
                doc.AppendChild(docNode);
                // Overwrites the file this organizer was loaded from. Any exception before this
                // point leaves the file untouched and returns false.
                doc.Save(m_XMLFilePath);
            }
            catch (Exception)
            {
                // Exceptions are not rethrown. Callers only see false.
                bRet = false;
            }
            return bRet;
        } 
    }
}
