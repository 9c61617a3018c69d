/*
 * Reads a result XML file into a new VFResults. The overall outcome comes from the first Result
 * element, a name/value pair from each child of every Parameters element, and one table from each
 * Columns element. The instance the method is called on is left untouched. Parse errors are
 * swallowed, so the caller gets whatever was read before the failure, with Result still
 * "Incomplete" if the outcome was never reached.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.IO;

namespace FenvoDex.KeysightRxImport
{
    public class VFResults
    {
        /// <summary>
        /// Stays "Incomplete" unless the Result text is exactly "Passed" or "Failed".
        /// </summary>
        public string Result = "Incomplete";
        public List<ResultParamPair> lResultPair = new List<ResultParamPair>();
        public List<Table> lTables = new List<Table>();

        public VFResults GetResultFromXml(string strFile)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the file are not
            // fetched.
            xmlDoc.XmlResolver = null;
            // The true flag lets the reader detect the encoding from a byte order mark.
            StreamReader sr = new StreamReader(strFile, true);
            VFResults vfr = new VFResults();
            try
            {
                xmlDoc.Load(sr);
                XmlNodeList nodeList;
                nodeList = xmlDoc.GetElementsByTagName("Result");

                // With no Result element, nodeList[0] is null, so the exception is caught and
                // nothing further is parsed.
                if (nodeList[0].InnerText == "Passed")
                {
                    vfr.Result = "Passed";
                }
                else
                   if (nodeList[0].InnerText == "Failed")
                {
                    vfr.Result = "Failed";
                }

                nodeList = xmlDoc.GetElementsByTagName("Parameters");
                for (int index = 0; index < nodeList.Count; index++)
                {
                    for (int param_index = 0; param_index < nodeList[index].ChildNodes.Count; param_index++)
                    {
                        string strKeyName = "";
                        string strValue = "";
                        // A parameter that lacks a name or value attribute keeps an empty string
                        // for it.
                        for (int attr_index = 0; attr_index < nodeList[index].ChildNodes[param_index].Attributes.Count; attr_index++)
                        {
                            if (nodeList[index].ChildNodes[param_index].Attributes[attr_index].Name == "name")
                            {
                                strKeyName = nodeList[index].ChildNodes[param_index].Attributes[attr_index].Value;
                            }
                            if (nodeList[index].ChildNodes[param_index].Attributes[attr_index].Name == "value")
                            {
                                strValue = nodeList[index].ChildNodes[param_index].Attributes[attr_index].Value;
                            }
                        }
                        if (vfr.lResultPair == null)
                            vfr.lResultPair = new List<ResultParamPair>();
                        var oResultPair = new ResultParamPair();
                        oResultPair.Description = strKeyName;
                        oResultPair.Value = strValue;
                        vfr.lResultPair.Add(oResultPair);
                    }
                }

                nodeList = xmlDoc.GetElementsByTagName("Columns");
                vfr.lTables = new List<Table>();
                for (int index = 0; index < nodeList.Count; index++)
                {
                    var oTable = new Table();

                    // Each child of Columns is one column: its name attribute becomes a column
                    // title and its Value children fill the rows.
                    for (int param_index = 0; param_index < nodeList[index].ChildNodes.Count; param_index++)
                    {
                        for (int attr_index = 0; attr_index < nodeList[index].ChildNodes[param_index].Attributes.Count; attr_index++)
                        {
                            if (nodeList[index].ChildNodes[param_index].Attributes[attr_index].Name == "name")
                            {
                                oTable.lColumnTitle.Add(nodeList[index].ChildNodes[param_index].Attributes[attr_index].Value);
                            }
                        }

                        for (int child_index = 0; child_index < nodeList[index].ChildNodes[param_index].ChildNodes.Count; child_index++)
                        {
                            if (nodeList[index].ChildNodes[param_index].ChildNodes[child_index].Name == "Value")
                            {
                                if (oTable.lValues == null)
                                    oTable.lValues = new List<List<string>>();
                                // A row is added when this column reaches a position no earlier
                                // column had, so rows are indexed by child position. Columns with
                                // values a,b and c,d give the rows [a,c] and [b,d].
                                if (!(oTable.lValues.Count > child_index))
                                    oTable.lValues.Add(new List<string>());
                                oTable.lValues[child_index].Add(nodeList[index].ChildNodes[param_index].ChildNodes[child_index].InnerText);
                            }
                        }
                    }
                    // Row titles are 1-based numbers, one per row: "1", "2" and so on.
                    oTable.lRowTitle = new List<string>();
                    for (int i = 0; i < oTable.lValues.Count; i++)
                    {
                        oTable.lRowTitle.Add((i + 1).ToString());
                    }

                    vfr.lTables.Add(oTable);
                }
            }
            catch (Exception ex)
            {
                String strerr = ex.Message;
            }
            finally
            {
                // The reader is closed in finally, whether parsing succeeded or not.
                sr.Close();
                sr.Dispose();
            }
            return vfr;
        }




    }
}
