/*
 * Describes a test's configuration: an ordered list of method entries, a single pre-test and
 * post-test entry each with a check state, and the test id, RO mode, trace file and trainer file
 * strings. ReadXML fills these from a DETAIL element and uppercases every value. The XmlNode
 * constructor runs ReadXML after Initialize, so any field the XML does not supply stays an empty
 * string. Entries join the list only through AddMethod, and GetMethods returns that same list, so
 * changes made through it affect this object.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace AppFrameWork
{
    /// <summary>
    /// A method name with a check state and a parameter list; the parameterless constructor leaves
    /// CheckState null.
    /// </summary>
    public class MethodDetail
    {
        public string MethodName;
        public string CheckState;
        public List<string> Parameters;

        public MethodDetail()
        {
            MethodName = "";
            Parameters = new List<string>();
        }

        /// <summary>
        /// new MethodDetail("RUN", "") and new MethodDetail("RUN", null) both end with CheckState
        /// "UNCHECKED".
        /// </summary>
        public MethodDetail(string name, string checkstate = "UNCHECKED")
        {
            checkstate = checkstate ?? "UNCHECKED";
            if (checkstate == "")
                checkstate = "UNCHECKED";

            MethodName = name;
            CheckState = checkstate;
            Parameters = new List<string>();
        }

    }

    public class MethodList
    {
        private List<MethodDetail> m_MethodList;
        public string m_TestID;
        public string m_RO_Mode;
        public string m_Trace_File_Name;
        public string m_TrainerFile;

        public MethodDetail m_PreTestMethods;
        public MethodDetail m_PostTestMethods;

        public MethodList()
        {
            Initialize(true);
        }
        public MethodList(XmlNode nodeList)
        {
            Initialize(true);
            ReadXML(nodeList);
        }

        public MethodList(bool isPredefined)
        {
            Initialize(isPredefined);
        }

        /// <summary>
        /// Resets every field; the pre-test and post-test entries start as parameterless
        /// MethodDetail objects rather than null.
        /// </summary>
        private void Initialize(bool isPredefined)
        {
            m_TestID = "";
            m_RO_Mode = "";
            m_Trace_File_Name = "";
            m_TrainerFile = "";

            m_MethodList = new List<MethodDetail>();
            m_PostTestMethods = new MethodDetail();
            m_PreTestMethods = new MethodDetail();
        }

        public void AddMethod(MethodDetail obj)
        {
            m_MethodList.Add(obj);
        }

        /// <summary>
        /// Replaces the single pre-test entry rather than adding to it; AddPostTestMethod does the
        /// same for the post-test entry.
        /// </summary>
        public void AddPreTestMethod(MethodDetail obj)
        {
            m_PreTestMethods = obj;
        }

        public void AddPostTestMethod(MethodDetail obj)
        {
            m_PostTestMethods = obj;
        }

        public int GetTotalMethods()
        {
            return m_MethodList.Count;
        }

        public List<MethodDetail> GetMethods()
        {
            return m_MethodList;
        }

        public MethodDetail GetPreTestMethods()
        {
            return m_PreTestMethods;
        }

        public MethodDetail GetPostTestMethods()
        {
            return m_PostTestMethods;
        }

        public bool ReadXML(XmlNode node)
        {
            bool result = true;
            try
            {
                // A node not named DETAIL, compared case-sensitively after trimming, is ignored
                // and the method still returns true.
                if (node.Name.Trim() == "DETAIL")
                {
                    XmlNodeList nodelist = node.ChildNodes;
                    for (int i = 0; i < nodelist.Count; i++)
                    {
                        XmlNode currentnode = nodelist[i];

                        string nodename = nodelist[i].Name.Trim().ToUpper();

                        if (nodename == "METHOD")
                        {
                        }
                        else
                        {
                            string checkstate, methodname;

                            if(nodename == "PRETEST")
                            {
                                // The first child's text is the check state and the last child's
                                // text is the method name; with one child both come from it, so
                                // <PRETEST><X>run</X></PRETEST> gives name RUN and state RUN.
                                checkstate = nodelist[i].FirstChild.InnerText.Trim().ToUpper();
                                methodname = nodelist[i].LastChild.InnerText.Trim().ToUpper();
                                m_PreTestMethods = new MethodDetail(methodname, checkstate);
                            }
                            else if (nodename == "POSTTEST")
                            {
                                checkstate = nodelist[i].FirstChild.InnerText.Trim().ToUpper();
                                methodname = nodelist[i].LastChild.InnerText.Trim().ToUpper();
                                m_PostTestMethods = new MethodDetail(methodname, checkstate);
                            }
                            else if (nodename == "RO_MODE")
                            {
                                // These elements take the last child's text, which for plain text
                                // content is the element's text itself, uppercased.
                                methodname = nodelist[i].LastChild.InnerText.Trim().ToUpper();
                                m_RO_Mode = methodname;
                            }
                            else if (nodename == "TRACE_FILE")
                            {
                                methodname = nodelist[i].LastChild.InnerText.Trim().ToUpper();
                                m_Trace_File_Name = methodname;
                            }
                            else if (nodename == "TRAINER_FILE")
                            {
                                methodname = nodelist[i].LastChild.InnerText.Trim().ToUpper();
                                m_TrainerFile = methodname;
                            }
                            else if (nodename == "TEST_ID")
                            {
                                methodname = nodelist[i].LastChild.InnerText.Trim().ToUpper();
                                m_TestID = methodname;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception makes the result false, for example a PRETEST element with no
                // children, whose FirstChild is null; values already assigned from earlier
                // children stay set.
                result = false;
            }

            return result;
        }
    }
}
