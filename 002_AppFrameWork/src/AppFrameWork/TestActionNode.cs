/*
 * Builds and holds one node of a tree of test actions that can be read from an XML NODE element
 * and written back out as an XML string. Both constructors call Initialize first, which sets the
 * element-name fields and empty collections. The XmlNode constructor then reads a NODE element's
 * children into this node's fields and recurses into nested NODE elements to fill
 * ChildActionNodes. GetXML walks the same tree to emit the display name, check state and detail
 * pairs, while GetChildNode resolves a slash-separated path of display names against it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Xml;


namespace AppFrameWork
{
    public class TestActionNode
    {
        /// <summary>
        /// Parallel to m_DetailNodesInnerText: GetXML loops over this list's count and reads the
        /// other list with the same index, so the two must always grow together and keep equal
        /// length.
        /// </summary>
        private ArrayList m_DetailNodesStructure;      // E.G [PARAMETER,PARAMTER]
        private ArrayList m_DetailNodesInnerText;      // E.G [10, 20]

        /// <summary>
        /// These hold element names rather than data; Initialize sets them, and parsing compares
        /// upper-cased element names against them.
        /// </summary>
        private string m_TagNode;
        private string m_TestID;
        private string m_RO_Mode;
        private string m_TraceFileName;
        private string m_TrainerFile;
        private string m_TagDisplayName;
        private string m_TagName;
        private string m_TagTestName;
        private string m_TagCheckState;
        private string m_TagDetails;
        private string m_TagCSValueChecked;
        private string m_TagCSValueUnChecked;
        private string m_TagCSValuePartialyChecked;
        

        
        // The structure for holding the Parameter Nodes
        public ArrayList DetailsNodesStructure
        {
            get { return m_DetailNodesStructure; }
            set { m_DetailNodesStructure = value; }
        }

        // The inner text of the Parameter Node each element corresponds to the node in DetailsNodesStructure
        // E.G if Detail node <DETAIL><PARAMETER>10</PARAMETER></DETAIL> 
        // DetailStructure[0] will be "PARAMETER" and DetailsNodesInnerText[0] = "10"
        public ArrayList DetailsNodesInnerText
        {
            get { return m_DetailNodesInnerText; }
            set { m_DetailNodesInnerText = value; }
        }

        /// <summary>
        /// Filled from the TEST_ID element; it is 0 when that element is absent or its text does
        /// not parse.
        /// </summary>
        private int m_TestID_Value;
        private string m_DisplayName;
        private string m_Name;

        private MethodList  m_Details;
        private CheckStatus m_SelectStatus;
        private List<TestActionNode> m_ChildActionNodes;

        public string TestID
        {
            get { return m_TestID; }
            
        }
        public string RoMode
        {
            get { return m_RO_Mode; }
            
        }
        public string TraceFile
        {
            get { return m_TraceFileName; }
            
        }
        public string TrainerFile
        {
            get { return m_TrainerFile; }
            
        }
        

        public string TagNode
        {
            get { return m_TagNode; }
            
        }
        public string TagDisplayName
        {
            get { return m_TagDisplayName; }
            
        }
        public string TagName
        {
            get { return m_TagName; }
            
        }
        public string TagCheckState
        {
            get { return m_TagCheckState; }
            
        }
        public string TagDetails
        {
            get { return m_TagDetails; }
            
        }
        public int TestID_Value
        {
            get { return m_TestID_Value; }
            set { m_TestID_Value = value; }
        }
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
       
        public MethodList Details
        {
            get { return m_Details; }
            set { m_Details = value; }
        }
        public CheckStatus SelectStatus
        {
            get { return m_SelectStatus; }
            set { m_SelectStatus = value; }
        }


        /// <summary>
        /// The first path segment must equal this node's DisplayName; if it is the only segment,
        /// this node is added, otherwise the rest of the path is passed to every child. For
        /// "Root/A/B" on Root, each child gets "A/B", and A's children get "B". Every match is
        /// appended to childNodes and the result is true if any branch matched.
        /// </summary>
        public bool GetChildNode(string path, ref List<TestActionNode> childNodes)
        {
            bool bFlag = false;

            string[] paths = path.Split('/');

            if (paths.Length > 0)
            {
                if (DisplayName == paths[0])
                {
                    if (paths.Length == 1)
                    {
                        // Find the Node
                        bFlag = true;
                        childNodes.Add(this);
                    }
                    else
                    {
                        // Rejoins the segments after the first with '/', so "Root/A/B" becomes
                        // "A/B".
                        string remainingPath = paths[1];
                        for (int i = 2; i < paths.Length; i++)
                        {
                            remainingPath += "/" + paths[i];
                        }

                        // No early exit: every child is searched, so several nodes sharing a
                        // display name at the same level are all collected.
                        for (int i = 0; i < m_ChildActionNodes.Count; i++)
                        {
                            if (ChildActionNodes[i].GetChildNode(remainingPath, ref childNodes))
                            {
                                bFlag = true;
                            }
                        }
                    }
                }
            }
            return bFlag;
        }
        public List<TestActionNode> ChildActionNodes
        {
            get { return m_ChildActionNodes; }
            set { m_ChildActionNodes = value; }
        }
        /// <summary>
        /// The string is built recursively. Each NODE element holds its display name, check
        /// state and details, followed by the NODE elements of its children.
        /// </summary>
        public string GetXML()
        {
            // For a fresh node named "Root" this yields
            // <NODE><DISPLAY_NAME>Root</DISPLAY_NAME><CHECK_STATE>UNCHECKED</CHECK_STATE><DETAIL></DETAIL></NODE>.
            // Values are concatenated as they are, and Name, TestID_Value and Details are not
            // written.
            string xmlString = "";
            
            xmlString = "<" + m_TagNode + ">";
            string displayNode = "<" + m_TagDisplayName + ">" + m_DisplayName + "</" + m_TagDisplayName + ">";
            string checkStatus = "<" + m_TagCheckState + ">";

            // CHECKED and PARTIAL_CHECKED map to their own text; any other status is written as
            // UNCHECKED.
            if (m_SelectStatus == CheckStatus.CHECKED)
            {
                checkStatus += m_TagCSValueChecked;
            }
            else if(m_SelectStatus == CheckStatus.PARTIAL_CHECKED) 
            {
                checkStatus += m_TagCSValuePartialyChecked;
            }
            else
            {
                checkStatus += m_TagCSValueUnChecked;
            }
            checkStatus = checkStatus + "</" + m_TagCheckState + ">";


            string detailsNode = "<" + m_TagDetails + ">";
            // Detail pairs are written back in the order they were read, one child element per
            // index.
            for (int j = 0; j < m_DetailNodesStructure.Count; j++)
            {
                detailsNode += "<" + m_DetailNodesStructure[j] + ">" + m_DetailNodesInnerText[j] + "</" + m_DetailNodesStructure[j] + ">";
            }
            detailsNode = detailsNode + "</" + m_TagDetails + ">";

            xmlString += displayNode + checkStatus + detailsNode;
                        
            // Children are appended after the details and before the closing tag, so the nesting
            // mirrors the tree.
            for (int i = 0; i < m_ChildActionNodes.Count; i++)
            {
                xmlString += m_ChildActionNodes[i].GetXML();
            }

            xmlString = xmlString + "</" + m_TagNode + ">";

            return xmlString;
        }
        /// <summary>
        /// Creates a node with no children, no detail pairs and UNCHECKED state, named only by its
        /// display name.
        /// </summary>
        public TestActionNode(string strName)
        {
            Initialize();
            m_DisplayName = strName;
        }
        /// <summary>
        /// Allocates every collection so GetXML and GetChildNode can iterate without null checks,
        /// and sets the tag names that parsing and output depend on; both constructors call it
        /// before anything else.
        /// </summary>
        private void Initialize()
        {
            m_DisplayName = "";
            m_Name = "";
            m_TestID_Value = 0;

            m_Details = new MethodList(); 
            m_SelectStatus = CheckStatus.UNCHECKED;
            m_ChildActionNodes = new List<TestActionNode>();

            m_DetailNodesStructure = new ArrayList();
            m_DetailNodesInnerText = new ArrayList();

            // Like the tags below, this is the element name looked for in the XML, not a test id
            // value.
            m_TestID = "TEST_ID";                           // <NODE><TEST_ID>100</TEST_ID></NODE>
            m_RO_Mode = "RO_MODE";
            m_TraceFileName = "TRACE_FILE";
            m_TrainerFile = "TRAINER_FILE";

            m_TagNode = "NODE";
            m_TagDisplayName = "DISPLAY_NAME";
            m_TagName = "NAME";
            m_TagTestName = "TEST_NAME";
            m_TagCheckState = "CHECK_STATE";
            m_TagDetails = "DETAIL";
            m_TagCSValueChecked = "CHECKED";
            m_TagCSValueUnChecked = "UNCHECKED";
            m_TagCSValuePartialyChecked = "PARTIAL_CHECKED";
        }

        /// <summary>
        /// The element name is upper-cased and trimmed, so "node" is accepted too. Any exception,
        /// including the NotSupportedException for a non-NODE element, is caught and dropped,
        /// leaving the node with its initialized values plus whatever was parsed before the
        /// failure.
        /// </summary>
        public TestActionNode(XmlNode node)
        {
            Initialize();
            try
            {
                if (node.Name.ToUpper().Trim() == m_TagNode)
                {
                    XmlNodeList nodeList = node.ChildNodes;
                    for (int i = 0; i < nodeList.Count; i++)
                    {
                        // Element names are compared case-insensitively through ToUpper, but
                        // values such as the check-state text are compared exactly after trimming.
                        string strNodeName = nodeList[i].Name.ToUpper().Trim();
                        string strValue = nodeList[i].InnerText.Trim();
                        
                            if (strNodeName == m_TagCheckState)
                            {
                                // Only exact "CHECKED" or "PARTIAL_CHECKED" change the state;
                                // anything else, including "checked", gives UNCHECKED.
                                if (strValue == m_TagCSValueChecked)
                                {
                                    m_SelectStatus = CheckStatus.CHECKED;
                                }
                                else if (strValue == m_TagCSValuePartialyChecked)
                                {
                                    m_SelectStatus = CheckStatus.PARTIAL_CHECKED;
                                }
                                else if (strValue == m_TagCSValueUnChecked)
                                {
                                    m_SelectStatus = CheckStatus.UNCHECKED;
                                }
                                else
                                {
                                    m_SelectStatus = CheckStatus.UNCHECKED;
                                }
                            }

                            // DISPLAY_NAME and TEST_NAME both set the display name; if both
                            // appear, the later element in document order wins.
                            if (strNodeName == m_TagDisplayName || strNodeName == m_TagTestName)
                            {
                                m_DisplayName = strValue;
                            }
                            if (strNodeName == m_TestID)
                            {
                                // TryParse writes 0 on failure, so a later unparsable TEST_ID
                                // overwrites an earlier valid one.
                                Int32.TryParse(strValue.Trim(), out m_TestID_Value);
                            }
                            if (strNodeName == m_TagName)
                            {
                                m_Name = strValue;
                            }
                            if (strNodeName == m_TagDetails)
                            {
                                // The whole DETAIL element goes to MethodList; a second DETAIL
                                // element replaces Details, while the pair lists below keep
                                // accumulating.
                                m_Details = new MethodList(nodeList[i]);

                                for(int j=0;j<nodeList[i].ChildNodes.Count;j++)
                                {
                                   // Only read parameter information
                                    // Ignore anything else

                                    if (nodeList[i].ChildNodes[j].ChildNodes.Count == 1 || nodeList[i].ChildNodes[j].ChildNodes.Count == 0)
                                    {
                                        m_DetailNodesStructure.Add(nodeList[i].ChildNodes[j].Name);
                                        m_DetailNodesInnerText.Add(nodeList[i].ChildNodes[j].InnerText );
                                    }
                                }
                            }
                            if (nodeList[i].Name.ToUpper() == m_TagNode)
                            {
                                // Nested NODE elements are parsed recursively; a failing child
                                // swallows its own exception and is still added with whatever it
                                // managed to read.
                                TestActionNode tan = new TestActionNode(nodeList[i]);
                                m_ChildActionNodes.Add(tan);
                            }
                    }
                }
                else
                {
                    throw new NotSupportedException("Node value " + node.Name + " is not supported");
                }
            }
                catch (Exception ) { };

        }
    }
    
}
