/*
 * Static stores hold test results and let test scripts and remote commands write and read them.
 * AllResults holds ordinary runs, and StressTestResults holds one entry per stress condition
 * string. A writer finds the test node by tag in FWAppObj.TestTree and then looks up its
 * ResultsContainer by tag, or by tag and condition when the node is conditional. When no container
 * exists, it creates one with AddTestResult or AddStressTestResult, then stores a value, items or
 * limits. PVTStressTestPlan.IsRunStressTest decides which store is used. Readers follow the same
 * lookup, and further methods save the stores as XML, export them as CSV, delete referenced files
 * and dispatch TCPIPCommand calls by method name through reflection.
 */
using AppFrameWork.DebugConsole;
using AppFrameWork.TestConditionsObj;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Linq;
using System.Windows.Forms;

namespace AppFrameWork.ReportModuleObj
{
    public class ResultReport
    {
        /// <summary>
        /// Filled once when the type is initialised with GetMethods(), which returns the public
        /// static and instance methods, including those inherited from object.
        /// SendCommand(oCommand) searches this array, so any public method added here can be called
        /// by name from a command.
        /// </summary>
        static MethodInfo[] lMethods = typeof(ResultReport).GetMethods();
        /// <summary>
        /// Store for ordinary (non-stress) runs. Containers are appended by AddTestResult,
        /// reordered and filtered by SortResultList, and replaced outright by LoadResultsFromXML.
        /// </summary>
        public static ResultList AllResults = new ResultList();
        public static bool IsRunningStress = false;
        /// <summary>
        /// Store for stress runs: each StressTestResult pairs a cloned stress condition
        /// (PVTCondition) with its own ResultList. GetStressResultList finds an entry by its
        /// "Var=Value,..." string, and LoadStressResultsFromXML can replace the whole object.
        /// </summary>
        public static StressTestResults StressTestResults = new StressTestResults();
        /// <summary>
        /// The two locks are taken only by the XML save and load methods. StressResultLock guards
        /// the stress file and Resultlock guards Results.xml; the other methods read and change the
        /// same lists without taking them.
        /// </summary>
        private static readonly object StressResultLock = new object();
        private static readonly object Resultlock = new object();

        /// <summary>
        /// Finds the stress entry whose stored condition matches a string such as
        /// "Temperature=T1,Voltage=V2". Each comma-separated pair is split at '=', and the count
        /// goes up once for every stored variable whose ParentVar equals the trimmed name and whose
        /// Variable equals the trimmed value. An entry is returned when the count equals its number
        /// of variables. For example, stored {Temperature=T1, Voltage=V2} against "Voltage=V2,
        /// Temperature=T1" counts 2 of 2, so pair order does not matter.
        /// </summary>
        public static StressTestResult GetStressResultList(string StressConditions)
        {
            if (StressTestResults == null) return null;
            foreach(StressTestResult oResult in StressTestResults.listStressTestsResult)
            {
                // Entries with no condition or no variable list can never match, so they are
                // passed over instead of being dereferenced.
                if (oResult == null) continue;
                if (oResult.PVTCondition == null) continue;
                if (oResult.PVTCondition.lTestVars == null) continue;
                int iCondition = 0;
                string[] sConditions = StressConditions.Split(',');

                // A string with a different number of pairs than the stored condition has
                // variables cannot name that condition, so the search stops here with null.
                if (sConditions.Length != oResult.PVTCondition.lTestVars.Count) return null;

                foreach (TestVar oVar in oResult.PVTCondition.lTestVars)
                {
                    for (int i = 0; i < sConditions.Length; i++)
                    {
                        string[] sCondition = sConditions[i].Split('=');
                        if (sCondition[0].Trim() == oVar.ParentVar)
                        {
                            if (sCondition[1].Trim() == oVar.Variable)
                            {
                                iCondition++;
                            }
                        }
                    }
                }
                if (iCondition == oResult.PVTCondition.lTestVars.Count)
                {
                    return oResult;
                }
            }
            return null;
        }

        /// <summary>
        /// Stress counterpart of GetResultContainerByTag. It first picks the entry for the stress
        /// condition and then returns that entry's first container whose TestTag equals strTestTag.
        /// Null means either no entry or no container.
        /// </summary>
        public static ResultsContainer GetStressResultContainer(string StressConditions, string strTestTag)
        {
            StressTestResult oResult = GetStressResultList(StressConditions);
            if (oResult == null) return null;
            return GetResultContainer(oResult, strTestTag, "TestTag");
        }
        /// <summary>
        /// Stress counterpart of the tag-and-condition lookup. Inside the selected stress entry,
        /// the container must have the tag and must also match the "Var=Value" test-condition
        /// string. The "Any" wildcard is honoured only on the query side.
        /// </summary>
        public static ResultsContainer GetStressResultContainer(string StressConditions, string strTestTag, string Condition)
        {
            StressTestResult oResult = GetStressResultList(StressConditions);
            if (oResult == null) return null;
            return GetResultContainerByTagAndCondition(oResult, strTestTag, Condition);
        }
        /// <summary>
        /// For every stress entry, this deletes the files named by its Data and Image items,
        /// empties its container list, and removes the stress CSV files and folders under the
        /// application data path. A value without ':' is taken as relative to the report folder, so
        /// "plot.csv" becomes ReportPath\plot.csv, while "C:\x\plot.csv" is used as given.
        /// </summary>
        public static void DeleteAllStressResults()
        {
            if (StressTestResults != null)
            {
                foreach (StressTestResult oTestResult in StressTestResults.listStressTestsResult)
                {
                    if (oTestResult != null)
                    {
                        if (oTestResult.TestResult == null) continue;
                        if (oTestResult.TestResult.listResults != null)
                        {
                            foreach (ResultsContainer oResult in oTestResult.TestResult.listResults)
                            {
                                foreach (ResultItem oItem in oResult.listResultItem)
                                {
                                    if (oItem.ItemType == ReportItemType.Data || oItem.ItemType == ReportItemType.Image)
                                    {
                                        string fileName = oItem.Value;
                                        if (!fileName.Contains(":"))
                                        {
                                            fileName = FWAppObj.GetAppReportPath() + "\\" + fileName;
                                        }
                                        if (File.Exists(fileName))
                                        {
                                            File.Delete(fileName);
                                        }
                                    }
                                }
                            }
                            // The list is cleared only after every referenced file has been tried,
                            // so the items are still there to give their file names during the
                            // loop.
                            oTestResult.TestResult.listResults.Clear();
                        }   
                    }
                    // Files are deleted first, then every subfolder of StressResults, recursively.
                    // Files lying directly in StressResults are left in place.
                    if (Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\StressResults\\" + "\\Data\\CSV\\"))
                    {
                        string[] Files = Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\StressResults\\" + "\\Data\\CSV\\");
                        foreach (string File in Files)
                        {
                            System.IO.File.Delete(File);
                        }
                    }
                    if (Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\StressResults\\"))
                    {
                        string[] Directories = Directory.GetDirectories(FWAppObj.GetAppAppDataPath() + "\\StressResults\\");
                        foreach (string subDir in Directories)
                        {
                            System.IO.Directory.Delete(subDir, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resets the ordinary store and its files on disk. It deletes the Data and Image files
        /// that the items reference, clears the containers and general info, then deletes the CSV
        /// files and every subfolder of the report path recursively, which includes the Data,
        /// Image, Table and StressResults folders. Files directly in the report folder stay.
        /// </summary>
        public static void DeleteAllResults()
        {
            if (AllResults != null)
            {
                if (AllResults.listResults != null)
                {
                    foreach (ResultsContainer oResult in AllResults.listResults)
                    {
                        foreach (ResultItem oItem in oResult.listResultItem)
                        {
                            if (oItem.ItemType == ReportItemType.Data || oItem.ItemType == ReportItemType.Image)
                            {
                                string fileName = oItem.Value;
                                // A value holding a drive colon is treated as a full path;
                                // otherwise it is joined to the report folder with a backslash.
                                if (!fileName.Contains(":"))
                                {
                                    fileName = FWAppObj.GetAppReportPath() + "\\" + fileName;
                                }
                                if (System.IO.File.Exists(fileName))
                                {
                                    System.IO.File.Delete(fileName);
                                }
                            }
                        }
                    }
                    AllResults.listResults.Clear();
                    // The try absorbs a null GeneralItems or ListGeneralGroup, so clearing results
                    // still works when no general info was ever added.
                    try { AllResults.GeneralItems.ListGeneralGroup.Clear(); } catch (Exception) { };
                }
            }
            if (Directory.Exists(FWAppObj.GetAppReportPath() + "\\Data\\CSV\\"))
            {
                string[] Files = Directory.GetFiles(FWAppObj.GetAppReportPath() + "\\Data\\CSV\\");
                foreach (string File in Files)
                {
                    System.IO.File.Delete(File);
                }
            }
            if (Directory.Exists(FWAppObj.GetAppReportPath()))
            {
                string[] Directories = Directory.GetDirectories(FWAppObj.GetAppReportPath());
                foreach (string subDir in Directories)
                {
                    System.IO.Directory.Delete(subDir, true);
                }
            }
        }
        /// <summary>
        /// Empties the general-info groups written to TestInfo.csv. It does nothing when the store,
        /// its GeneralItems or the group list is null.
        /// </summary>
        public static void ClearGeneralItems()
        {
            if (AllResults == null) return;
            if (AllResults.GeneralItems == null) return;
            if (AllResults.GeneralItems.ListGeneralGroup != null)
                AllResults.GeneralItems.ListGeneralGroup.Clear();
        }
        /// <summary>
        /// Adds or updates one name/description pair inside a named group, creating the
        /// GeneralItems object and lists on demand. For example,
        /// AddGeneralItem("DUT","Serial","A1") followed by AddGeneralItem("DUT","Serial","A2")
        /// leaves one group "DUT" with one item Serial=A2. A new group name adds a new group
        /// holding that single item.
        /// </summary>
        public static void AddGeneralItem(string strGroup, string strName, string strDescription)
        {
            if (AllResults == null) return;
            if (AllResults.GeneralItems == null) AllResults.GeneralItems = new GeneralInfoGroups();
            if (AllResults.GeneralItems.ListGeneralGroup == null) AllResults.GeneralItems.ListGeneralGroup = new List<GeneralInfo>();
            GeneralInfo oInfoGroup = null;
            // Group names are compared exactly and case-sensitively. The first group with that
            // name is used, so a duplicated group name never receives further items.
            foreach (GeneralInfo oInfo in AllResults.GeneralItems.ListGeneralGroup)
            {
                if (oInfo.GroupName == strGroup)
                {
                    oInfo.GroupName = strGroup;
                    oInfoGroup = oInfo;
                    break;
                }
            }
            if (oInfoGroup == null)
            {
                GeneralInfo oNewInfo = new GeneralInfo();
                oNewInfo.GroupName = strGroup;
                oNewInfo.ListGeneralItem = new List<GeneralItem>();
                GeneralItem oItem = new GeneralItem();
                oItem.Description = strDescription;
                oItem.Name = strName;
                oNewInfo.ListGeneralItem.Add(oItem);
                AllResults.GeneralItems.ListGeneralGroup.Add(oNewInfo);
            }
            else
            {
                if (oInfoGroup.ListGeneralItem == null)
                    oInfoGroup.ListGeneralItem = new List<GeneralItem>();
                bool bExist = false;
                // Same upsert rule for items: the first item with the same Name has its
                // Description overwritten, and no second item with that name is added.
                foreach (GeneralItem oItem in oInfoGroup.ListGeneralItem)
                {
                    if (oItem.Name == strName)
                    {
                        oItem.Description = strDescription;
                        bExist = true;
                        break;
                    }
                }
                if (!bExist)
                {
                    GeneralItem oNewItem = new GeneralItem();
                    oNewItem.Name = strName;
                    oNewItem.Description = strDescription;
                    oInfoGroup.ListGeneralItem.Add(oNewItem);
                }
            }
        }

        /// <summary>
        /// Both wrappers return the first container in AllResults whose TestName or TestTag equals
        /// the argument exactly. With several conditional containers under one tag,
        /// GetResultContainerByTag returns the earliest one in list order, whatever its condition.
        /// </summary>
        public static ResultsContainer GetResultContainerByName(string strName)
        {
            return GetResultContainer(strName, "TestName");
        }

        public static ResultsContainer GetResultContainerByTag(string strTag)
        {
            return GetResultContainer(strTag, "TestTag");
        }

        /// <summary>
        /// Matches the tag and then leaves the condition test to ConditionIteration.Compare against
        /// the container's Condition. Containers with no Condition are skipped.
        /// </summary>
        public static ResultsContainer GetResultContainerByTagAndCondition(string strTag, ConditionIteration oCondition)
        {
            return GetResultContainerWithCondition(strTag, "TestTag", oCondition);
        }

        /// <summary>
        /// Parses strCondition such as "DataRate=5G,SJ=Any" into parallel name and value lists,
        /// then searches the containers of one stress entry. A pair that does not split into
        /// exactly two parts shows a message box and returns null before any search.
        /// </summary>
        public static ResultsContainer GetResultContainerByTagAndCondition(StressTestResult TestResult, string strTag, string strCondition)
        {
            if (TestResult == null) return null;
            string[] sConditions = strCondition.Split(',');
            List<string> lstrVars = new List<string>();
            List<string> lstrValues = new List<string>();
            foreach (string condition in sConditions)
            {
                string[] vars = condition.Split('=');
                if (vars.Length != 2) { System.Windows.Forms.MessageBox.Show("GetResultContainerByTagAndCondition returns error. Missing element in condition pair " + condition); return null; }
                lstrVars.Add(vars[0].Trim());
                lstrValues.Add(vars[1].Trim());
            }
            if (TestResult.TestResult == null) return null;
            if (TestResult.TestResult.listResults == null) return null;
            // A container matches when it has the tag and every one of its condition variables is
            // counted at least once. A variable counts when a query pair has its ParentVar and
            // either the same Variable or the value "Any". Query pairs naming variables the
            // container lacks are ignored.
            foreach (ResultsContainer oContainer in TestResult.TestResult.listResults)
            {
                if (oContainer != null)
                {
                    if (oContainer.TestTag == strTag)
                    {
                        if (oContainer.Condition != null)
                        {
                            if (oContainer.Condition.lTestVars != null)
                            {
                                int i = 0;

                                foreach (TestVar oVar in oContainer.Condition.lTestVars)
                                {
                                    for (int x = 0; x < lstrVars.Count; x++)
                                    {
                                        if (oVar.ParentVar == lstrVars[x])
                                        {
                                            if (oVar.Variable == lstrValues[x])
                                            {
                                                i++;
                                            }
                                            else
                                            {
                                                // Here only a query value of "Any" acts as a
                                                // wildcard. A stored Variable of "Any" must be
                                                // matched literally, unlike the AllResults overload
                                                // below.
                                                if (lstrValues[x] == "Any")
                                                {
                                                    i++;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (i == oContainer.Condition.lTestVars.Count)
                                {
                                    return oContainer;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same parsing and matching as the stress overload, but over AllResults.listResults. A
        /// stored Variable of "Any" also matches any query value. Example: a container with
        /// DataRate=5G and SJ=1UI, queried with "DataRate=5G,SJ=Any", counts DataRate (equal) and
        /// SJ (query "Any") for 2 of 2 and is returned. Dropping the SJ pair counts 1 of 2, so
        /// nothing matches.
        /// </summary>
        public static ResultsContainer GetResultContainerByTagAndCondition(string strTag, string strCondition)
        {
            string[] sConditions = strCondition.Split(',');
            List<string> lstrVars = new List<string>();
            List<string> lstrValues = new List<string>();
            foreach (string condition in sConditions)
            {
                string[] vars = condition.Split('=');
                if (vars.Length != 2) { System.Windows.Forms.MessageBox.Show("GetResultContainerByTagAndCondition returns error. Missing element in condition pair " + condition); return null; }
                lstrVars.Add(vars[0].Trim());
                lstrValues.Add(vars[1].Trim());
            }
            // Only the list is checked for null here; AllResults itself is assumed set, as it is
            // from type initialisation and after every successful load.
            if (AllResults.listResults == null) return null;
            foreach (ResultsContainer oContainer in AllResults.listResults)
            {
                if (oContainer != null)
                {
                    if (oContainer.TestTag == strTag)
                    {
                        if (oContainer.Condition != null)
                        {
                            if (oContainer.Condition.lTestVars != null)
                            {
                                int i = 0;

                                foreach (TestVar oVar in oContainer.Condition.lTestVars)
                                {
                                    for (int x = 0;x < lstrVars.Count; x ++)
                                    {
                                        if (oVar.ParentVar == lstrVars[x])
                                        {
                                            if (oVar.Variable == lstrValues[x])
                                            {
                                                i++;
                                            }
                                            else
                                            {
                                                if (lstrValues[x] == "Any" || oVar.Variable == "Any")
                                                {
                                                    i++;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (i == oContainer.Condition.lTestVars.Count)
                                {
                                    return oContainer;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Reads the property named by strPropertyType ("TestName" or "TestTag") through reflection
        /// and compares it as a string. The first container in list order wins. A null entry in the
        /// list, or a property name that ResultsContainer lacks, raises an exception.
        /// </summary>
        private static ResultsContainer GetResultContainer(string strName, string strPropertyType)
        {
            if (AllResults.listResults == null) return null;
            foreach (ResultsContainer oContainer in AllResults.listResults)
            {
                if ((string)oContainer.GetType().GetProperty(strPropertyType).GetValue(oContainer, null) == strName)
                {
                    return oContainer;
                }
            }
            return null;
        }
        /// <summary>
        /// Same reflective first-match search, limited to the container list of one stress entry.
        /// It returns null on any missing level.
        /// </summary>
        private static ResultsContainer GetResultContainer(StressTestResult StressTest, string strName, string strPropertyType)
        {
            if (StressTest == null) return null;
            if (StressTest.TestResult == null) return null;
            if (StressTest.TestResult.listResults == null) return null;
            foreach (ResultsContainer oContainer in StressTest.TestResult.listResults)
            {
                if ((string)oContainer.GetType().GetProperty(strPropertyType).GetValue(oContainer, null) == strName)
                {
                    return oContainer;
                }
            }
            return null;
        }

        private static ResultsContainer GetResultContainerWithCondition(string strName, string strPropertyType, ConditionIteration iterCondition)
        {
            if (AllResults.listResults == null) return null;
            foreach (ResultsContainer oContainer in AllResults.listResults)
            {
                if ((string)oContainer.GetType().GetProperty(strPropertyType).GetValue(oContainer, null) == strName)
                {
                    if (oContainer.Condition == null) continue;
                    if (iterCondition.Compare(oContainer.Condition))
                    {
                        return oContainer;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Clears the stored items and marks the container Untested. SortResultList later drops
        /// Untested containers, so a reset test with nothing written afterwards disappears from the
        /// saved results. The tag must already have a container.
        /// </summary>
        public static void ResetResult(string strTestTag)
        {
            ResultsContainer oContainer = GetResultContainerByTag(strTestTag);
            oContainer.listResultItem.Clear();
            oContainer.Result = ResultValue.Untested;
        }
        /// <summary>
        /// Finds or creates the stress entry for StressCondition, then finds the container for the
        /// node's tag (and the current condition iteration when the node is conditional), appending
        /// a new one if none exists. Unlike AddTestResult it returns an existing container, and on
        /// every call it rewrites IsInfoOnly, Condition and Limits from the node.
        /// </summary>
        public static ResultsContainer AddStressTestResult(string StressCondition, TestListObj.TestNode oNode)
        {
            StressTestResult oStressTestResult = GetStressResultList(StressCondition);
            if (oStressTestResult == null)
            {
                oStressTestResult = new StressTestResult();
                StressTestResults.listStressTestsResult.Add(oStressTestResult);
                // New entries keep a clone of the current stress condition, so a later change to
                // CurrStressTestCondition does not change the key already stored.
                oStressTestResult.PVTCondition = PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.Clone();
                oStressTestResult.TestResult = new ResultList();
                oStressTestResult.TestResult.listResults = new List<ResultsContainer>();
            }

            ResultsContainer oRtnContainer = null;
            
            if (oNode.IsConditional)
            {
                // The lookup key is the descriptive string of
                // TestConditionContainer.CurrentConditionInteration, so the current iteration must
                // be set before results of a conditional node are written.
                oRtnContainer = GetStressResultContainer(StressCondition,oNode.Tag,TestConditionContainer.CurrentConditionInteration.ToDescriptiveString());
            }
            else
            {
                oRtnContainer = GetStressResultContainer(StressCondition,oNode.Tag);
            }

            if (oRtnContainer == null)
            {
                // The entry's stored condition is refreshed from the current stress condition each
                // time a new container is added to it.
                oStressTestResult.PVTCondition = PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.Clone();
                oRtnContainer = new ResultsContainer(oNode);
                if (oStressTestResult.TestResult.listResults == null)
                {
                    oStressTestResult.TestResult.listResults = new List<ResultsContainer>();
                }
                oStressTestResult.TestResult.listResults.Add(oRtnContainer);
            }
            
            oRtnContainer.IsInfoOnly = oNode.IsInformative;
            if (oNode.IsConditional)
            {
                // The container takes the current iteration object itself as its Condition.
                oRtnContainer.Condition = TestConditionContainer.CurrentConditionInteration;
                
                // Check if Conditional Limits is NULL or Empty
                bool CondLimitsCheck = true;
                // Conditional limits are used only when the node has a ConditionalLimits object
                // with at least one item. Otherwise the node's plain ComplianceLimit applies.
                if (oNode.ConditionalLimits == null)
                {
                    CondLimitsCheck = false;
                }
                else
                {
                    if (oNode.ConditionalLimits.lConditionalItems.Count == 0)
                    {
                        CondLimitsCheck = false;
                    }
                }
                if (!CondLimitsCheck)
                {
                    oRtnContainer.Limits = oNode.ComplianceLimit;
                }
                else
                {
                    if (oNode.ConditionalLimits != null)
                    {
                        // Each limit item is tried in order. j counts pairs of (container
                        // variable, limit variable) with equal Variable values, and k is the
                        // number of limit variables; ParentVar is not compared. When j equals k
                        // the item's limit is taken, so a later matching item overwrites an
                        // earlier one. Example: container values {5G, 1UI} against a limit item
                        // {5G} gives j=1, k=1, so that limit applies. A limit item with no
                        // variables gives j=0, k=0 and always applies.
                        foreach (ConditionIteration oCondition in oNode.ConditionalLimits.lConditionalItems)
                        {
                            if (oCondition != null)
                            {
                                int j = 0; int k = oCondition.lTestVars.Count;
                                if (oCondition.lTestVars.Count != 0)
                                {
                                    foreach (TestVar oVar in oRtnContainer.Condition.lTestVars)
                                    {
                                        foreach (TestVar oVar2 in oCondition.lTestVars)
                                        {
                                            if (oVar.Variable == oVar2.Variable)
                                            {
                                                j++;
                                            }
                                        }
                                    }
                                }
                                if (j == k)
                                {
                                    oRtnContainer.Limits = oCondition.ComplianceLimit;
                                }
                            }
                        }
                    }
                }
            }
            return oRtnContainer;
        }
        /// <summary>
        /// Appends a new container for the node to AllResults on every call; it never looks for an
        /// existing one. The writer methods look a container up first and call this only when none
        /// is found. Limits are chosen exactly as in AddStressTestResult.
        /// </summary>
        public static ResultsContainer AddTestResult(TestListObj.TestNode oNode)
        {
            if (AllResults.listResults == null) AllResults.listResults = new List<ResultsContainer>();
            ResultsContainer oRtnContainer = new ResultsContainer(oNode);
            oRtnContainer.IsInfoOnly = oNode.IsInformative;
            if (oNode.IsConditional)
            {
                // The condition comes from the current iteration, so this overload serves writes
                // made while the test loop runs a condition.
                oRtnContainer.Condition = TestConditionContainer.CurrentConditionInteration;
                // Check if Conditional Limits is NULL or Empty
                bool CondLimitsCheck = true;
                if (oNode.ConditionalLimits == null)
                {
                    CondLimitsCheck = false;
                }
                else
                {
                    if (oNode.ConditionalLimits.lConditionalItems.Count == 0)
                    {
                        CondLimitsCheck = false;
                    }
                }
                if (!CondLimitsCheck)
                {
                    oRtnContainer.Limits = oNode.ComplianceLimit;
                }
                else
                {
                    if (oNode.ConditionalLimits != null)
                    {
                        foreach (ConditionIteration oCondition in oNode.ConditionalLimits.lConditionalItems)
                        {
                            if (oCondition != null)
                            {
                                int j = 0; int k = oCondition.lTestVars.Count;
                                if (oCondition.lTestVars.Count != 0)
                                {
                                    foreach (TestVar oVar in oRtnContainer.Condition.lTestVars)
                                    {
                                        foreach (TestVar oVar2 in oCondition.lTestVars)
                                        {
                                            if (oVar.Variable == oVar2.Variable)
                                            {
                                                j++;
                                            }
                                        }
                                    }
                                }
                                if (j == k)
                                {
                                    oRtnContainer.Limits = oCondition.ComplianceLimit;
                                }
                            }
                        }
                    }
                }
            }
            AllResults.listResults.Add(oRtnContainer);
            return oRtnContainer;
        }
        /// <summary>
        /// Like AddTestResult(oNode), but the condition is taken from the node's own TestConditions
        /// list: the first one whose ToDescriptiveString equals strCondition exactly. This lets a
        /// result be written for a condition other than the one currently running.
        /// </summary>
        public static ResultsContainer AddTestResult(TestListObj.TestNode oNode, string strCondition)
        {
            if (AllResults.listResults == null) AllResults.listResults = new List<ResultsContainer>();
            ResultsContainer oRtnContainer = new ResultsContainer(oNode);
            oRtnContainer.IsInfoOnly = oNode.IsInformative;
            if (oNode.IsConditional)
            {

                for (int i = 0; i < oNode.TestConditions.Count; i++)
                {
                    if (oNode.TestConditions[i].ToDescriptiveString() == strCondition)
                    {
                        oRtnContainer.Condition = oNode.TestConditions[i];
                        break;
                    }
                }
                
                // Check if Conditional Limits is NULL or Empty
                bool CondLimitsCheck = true;
                // When no listed condition matched, Condition keeps whatever the constructor gave
                // it. A null Condition sends the code to the plain ComplianceLimit, because the
                // matching loop below reads Condition.lTestVars.
                if (oNode.ConditionalLimits == null || oRtnContainer.Condition == null)
                {
                    CondLimitsCheck = false;
                }
                else
                {
                    if (oNode.ConditionalLimits.lConditionalItems.Count == 0)
                    {
                        CondLimitsCheck = false;
                    }
                }
                if (!CondLimitsCheck)
                {
                    oRtnContainer.Limits = oNode.ComplianceLimit;
                }
                else
                {
                    if (oNode.ConditionalLimits != null)
                    {
                        foreach (ConditionIteration oCondition in oNode.ConditionalLimits.lConditionalItems)
                        {
                            if (oCondition != null)
                            {
                                int j = 0; int k = oCondition.lTestVars.Count;
                                if (oCondition.lTestVars.Count != 0)
                                {
                                    foreach (TestVar oVar in oRtnContainer.Condition.lTestVars)
                                    {
                                        foreach (TestVar oVar2 in oCondition.lTestVars)
                                        {
                                            if (oVar.Variable == oVar2.Variable)
                                            {
                                                j++;
                                            }
                                        }
                                    }
                                }
                                if (j == k)
                                {
                                    oRtnContainer.Limits = oCondition.ComplianceLimit;
                                }
                            }
                        }
                    }
                }
            }
            AllResults.listResults.Add(oRtnContainer);
            return oRtnContainer;
        }
        /// <summary>
        /// Looks up a container and returns the Value of its first item whose trimmed Description
        /// equals strDescription. In a stress run, nodes marked IsStressTestItem are looked up
        /// under the current stress condition and other nodes in AllResults. An empty strCondition
        /// means a lookup by tag only. A container with no matching item returns an empty string.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetResultValue", "strTag:string, strDescripton:string, strCondition:string",
            new string[] { "Gets the result value of a test",
                "Example Usage:","GetResultValue(\"TestTagName\", \"ResultParam1\", \"DataRate=5G,SJ=Any\")"})]
        public static string GetResultValue(string strTag, string strDescription, string strCondition)
        {
            try
            {
                ResultsContainer oResultContainer = null;
                if (PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                {
                    // If the tag is unknown in a stress run, the container stays null and the loop
                    // below throws, which lands in the catch.
                    TestListObj.TestNode oNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, strTag, "Tag");
                    if (oNode != null)
                    {
                        if (oNode.IsStressTestItem)
                        {
                            if (string.IsNullOrEmpty(strCondition))
                            {
                                oResultContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), strTag);
                            }
                            else
                            {
                                oResultContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), strTag, strCondition);
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(strCondition))
                            {
                                oResultContainer = GetResultContainerByTag(strTag);
                            }
                            else
                            {
                                oResultContainer = GetResultContainerByTagAndCondition(strTag, strCondition);
                            }
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(strCondition))
                    {
                        oResultContainer = GetResultContainerByTag(strTag);
                    }
                    else
                    {
                        oResultContainer = GetResultContainerByTagAndCondition(strTag, strCondition);
                    }
                }

                // Only stored descriptions are trimmed, so strDescription must already be free of
                // surrounding spaces to match.
                foreach (ResultItem oItem in oResultContainer.listResultItem)
                {
                    if (oItem.Description.Trim() == strDescription)
                        return oItem.Value;
                }
            }
            catch (Exception)
            {
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Error in getting results data from " + strTag + "\n");
                // A failure during a test run is logged and the method returns an empty string, so
                // the script keeps running. Outside a run the failure becomes an
                // AppFrameworkException naming the tag, description and condition.
                if (FWAppObj.IsTestRunning())
                {
                }
                else
                {
                    throw new AppFrameworkException("Not Entry found for GetResultValue: \nTestTag:" + strTag + "\nDescription: " + strDescription + "\nCondition: " + strCondition);
                }
            }
            return "";
        }

        /// <summary>
        /// Same lookup as GetResultValue, but it returns every item of the container as
        /// "Description,Value,ItemType,Unit,Precision". For example, a VALUE item "Rise Time" with
        /// value 1E-07, unit s and precision 0.0001 becomes "Rise Time,1E-07,Value,s,0.0001". Item
        /// type names come from ReportItemType.ToString().
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetResultParams", "strTag:string, strCondition:string",
            new string[] { "Gets the all result params given a Test Tag and Condition.",
                "Example Usage:","GetResultParams(\"TestTagName\", \"Condition\")"})]
        public static List<string> GetResultParams(string strTag, string strCondition)
        {
            List<string> lstrRtnResultItem = new List<string>();
            try
            {
                ResultsContainer oResultContainer = null;
                if (PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                {
                    TestListObj.TestNode oNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, strTag, "Tag");
                    if (oNode != null)
                    {
                        if (oNode.IsStressTestItem)
                        {
                            if (string.IsNullOrEmpty(strCondition))
                            {
                                oResultContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), strTag);
                            }
                            else
                            {
                                oResultContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), strTag, strCondition);
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(strCondition))
                            {
                                oResultContainer = GetResultContainerByTag(strTag);
                            }
                            else
                            {
                                oResultContainer = GetResultContainerByTagAndCondition(strTag, strCondition);
                            }
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(strCondition))
                    {
                        oResultContainer = GetResultContainerByTag(strTag);
                    }
                    else
                    {
                        oResultContainer = GetResultContainerByTagAndCondition(strTag, strCondition);
                    }
                }

                foreach (ResultItem oItem in oResultContainer.listResultItem)
                {
                    lstrRtnResultItem.Add(oItem.Description + "," + oItem.Value + "," + oItem.ItemType.ToString() + "," + oItem.Unit + "," + oItem.Precision);
                }
            }
            catch (Exception)
            {
                // During a run the error goes to the run statistics, and the list built so far,
                // possibly empty, is returned. Outside a run an AppFrameworkException is thrown.
                if (FWAppObj.IsTestRunning())
                {
                    FWAppObj.UpdateRunStats("Error in getting results params from " + strTag + "\n");
                }
                else
                {
                    throw new AppFrameworkException("Not Entry found for GetResultParams: \nTestTag:" + strTag + "\nCondition: " + strCondition);
                }
            }
            return lstrRtnResultItem;
        }

        /// <summary>
        /// Wraps GetResult(strTag, "") so that any exception from the lookup becomes null. A tag
        /// that is simply not found still gives an empty string.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetResult", "strTag:string",
            new string[] { "Gets the result given a Test Tag.",
                "Example Usage:","GetResult(\"TestTagName\")"})]
        public static string GetResult(string strTag)
        {
            try
            {
                return GetResult(strTag, "");
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the container's Value as a string, using the same stress/ordinary routing as
        /// GetResultValue. It returns an empty string when no container is found, including a
        /// stress run whose tag is not in the test tree.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetResult", "strTag:string, strCondition:string",
            new string[] { "Gets the result given a Test Tag and Condition.",
                "Example Usage:","GetResult(\"TestTagName\", \"DataRate=5G,SJ=Any\")"})]
        public static string GetResult(string strTag, string strCondition)
        {
            ResultsContainer oResultContainer = null;
            if (PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
            {
                TestListObj.TestNode oNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, strTag, "Tag");
                if (oNode != null)
                {
                    if (oNode.IsStressTestItem)
                    {
                        if (string.IsNullOrEmpty(strCondition))
                        {
                            oResultContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), strTag);
                        }
                        else
                        {
                            oResultContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), strTag, strCondition);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(strCondition))
                        {
                            oResultContainer = GetResultContainerByTag(strTag);
                        }
                        else
                        {
                            oResultContainer = GetResultContainerByTagAndCondition(strTag, strCondition);
                        }
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(strCondition))
                {
                    oResultContainer = GetResultContainerByTag(strTag);
                }
                else
                {
                    oResultContainer = GetResultContainerByTagAndCondition(strTag, strCondition);
                }
            }
            if (oResultContainer != null)
            {
                return oResultContainer.Value.ToString();
            }
            return "";
        }
        /// <summary>
        /// Reads a result for an explicitly named stress condition, whatever the current stress
        /// state. It looks only at nodes marked IsStressTestItem; any other node gives an empty
        /// string.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetStressResult", "strTag:string, strCondition:string, strStressCondition:string",
            new string[] {
                "Gets the result given a Test Tag and Condition of a stressed parameter of PVT test plan",
                "Example Usage:","GetResult(\"TestTagName\", \"DataRate=5G,SJ=Any\", \"Temperature=T1)"
            })]
        public static string GetStressResult(string strTag, string strCondition, string strStressCondition)
        {
            ResultsContainer oResultContainer = null;
            TestListObj.TestNode oNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, strTag, "Tag");
            if (oNode != null)
            {
                if (oNode.IsStressTestItem)
                {
                    if (string.IsNullOrEmpty(strCondition))
                    {
                        oResultContainer = GetStressResultContainer(strStressCondition, strTag);
                    }
                    else
                    {
                        oResultContainer = GetStressResultContainer(strStressCondition, strTag, strCondition);
                    }
                }
            }
            if (oResultContainer != null)
            {
                return oResultContainer.Value.ToString();
            }
            return "";
        }
        /// <summary>
        /// Same selection as GetStressResult, but it returns the container's Result
        /// (ResultValue.ToString()) instead of its measured Value.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetStressResultPassFail", "strTag:string, strCondition:string, strStressCondition:string",
            new string[] {
                "Gets the result given a Test Tag and Condition of a stressed parameter of PVT test plan.", 
                "Returns a string of \"Pass\" or \"Fail\"",
                "Example Usage:","GetStressResultPassFail(\"TestTagName\", \"DataRate=5G,SJ=Any\", \"Temperature=T1)"
            })]
        public static string GetStressResultPassFail(string strTag, string strCondition, string strStressCondition)
        {
            ResultsContainer oResultContainer = null;
            TestListObj.TestNode oNode = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, strTag, "Tag");
            if (oNode != null)
            {
                if (oNode.IsStressTestItem)
                {
                    if (string.IsNullOrEmpty(strCondition))
                    {
                        oResultContainer = GetStressResultContainer(strStressCondition, strTag);
                    }
                    else
                    {
                        oResultContainer = GetStressResultContainer(strStressCondition, strTag, strCondition);
                    }
                }
            }
            if (oResultContainer != null)
            {
                return oResultContainer.Result.ToString();
            }
            return "";
        }
        /// <summary>
        /// Pass/fail text for the first container with this tag.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetResultPassFail", "strTag:string",
            new string[] { "Gets the result given a Test Tag.", "Returns a string of \"Pass\" or \"Fail\"",
                "Example Usage:","GetResultPassFail(\"TestTagName\")"})]
        public static string GetResultPassFail(string strTag)
        {
            return GetResultPassFail(strTag, "");
        }
        /// <summary>
        /// Searches only AllResults, whatever the stress-run state, and returns Result.ToString()
        /// or an empty string when nothing matches.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("GetResultPassFail", "strTag:string, strCondition:string",
            new string[] { "Gets the result given a Test Tag and Condition.", "Returns a string of \"Pass\" or \"Fail\"",
                "Example Usage:","GetResultPassFail(\"TestTagName\", \"DataRate=5G,SJ=Any\")"})]
        public static string GetResultPassFail(string strTag, string strCondition)
        {
            ResultsContainer oResultContainer = null;
            if (string.IsNullOrEmpty(strCondition))
            {
                oResultContainer = GetResultContainerByTag(strTag);
            }
            else
            {
                oResultContainer = GetResultContainerByTagAndCondition(strTag, strCondition);
            }
            if (oResultContainer != null)
            {
                return oResultContainer.Result.ToString();
            }
            return "";
        }

        /// <summary>
        /// Records a numeric item of type VALUE under the current test tag. The value and precision
        /// are turned into text with double.ToString(), so the current culture sets the decimal
        /// separator.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("WriteMeasValue", "strDescription:string, dValue:double, strUnit:string, dPrecision:double",
            new string[] { "Writes the measurement value to report",
                "Example Usage:","WriteMeasValue(\"Rise Time\", \"0.1e-6\", \"s\", \"0.0001\")"})]
        public static void WriteMeasValue(string strDescription, double dValue, string strUnit, double dPrecision)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), "VALUE", strDescription, dValue.ToString(), strUnit, dPrecision.ToString());
        }

        /// <summary>
        /// Same as above but for an explicit test tag instead of the CurrentTestTag property.
        /// </summary>
        public static void WriteMeasValue(string TestTag, string strDescription, double dValue, string strUnit, double dPrecision)
        {
            WriteResultItem(TestTag, "VALUE", strDescription, dValue.ToString(), strUnit, dPrecision.ToString());
        }

        /// <summary>
        /// TEXT items carry only a description and a free-text value, with unit and precision left
        /// empty.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteText", "Write a text to add to the result for the report", "strDescription:string, strText:string" })]
        public static void WriteText(string strDescription, string strText)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), "TEXT", strDescription, strText, "", "");
        }

        public static void WriteText(string TestTag, string strDescription, string strText)
        {
            WriteResultItem(TestTag, "TEXT", strDescription, strText, "", "");
        }

        /// <summary>
        /// Stores the text unchanged as a HYPERLINK item; no file is copied.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteHyperlink", "Write a hyperlink to add to the result for the report", "strDescription:string, strText:string" })]
        public static void WriteHyperlink(string strDescription, string strText)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), "HYPERLINK", strDescription, strText, "", "");
        }

        public static void WriteHyperlink(string TestTag, string strDescription, string strText)
        {
            WriteResultItem(TestTag, "HYPERLINK", strDescription, strText, "", "");
        }

        /// <summary>
        /// Passes the image path on as an IMAGE item. WriteResultItem copies the file into the
        /// report's Image folder and keeps only the file name.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteImage", "Writes an image file to the result for the report", "strDescription:string, strImageFile:string" })]
        public static void WriteImage(string strDescription, string strImageFile)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), "IMAGE", strDescription, strImageFile, "", "");
        }

        /// <summary>
        /// Captures every screen of the named equipment when it supports screenshots and records
        /// each file as an image item. With strPreTag "Scope_" the descriptions are "Scope_Screen
        /// shots 1", "Scope_Screen shots 2" and so on. Because items with the same description
        /// replace each other, a second capture with the same prefix replaces the first set.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteAllScreenshots", "Writes an image file to the result for the report", "strEquipmeID:string, strPreTag:string, strImageFile:string" })]
        public static void WriteAllScreenshots(string strEquipmentID, string strPreTag)
        {
            AppFrameWork.TestEquipmentObj.Equipment Equip = TestEquipmentObj.Equipment.GetEquipment(strEquipmentID);
            if (Equip.IsScreenshotSupported())
            {
                string[] saFilenames = Equip.CaptureAllScreenShots(strPreTag);
                if (saFilenames != null)
                {
                    for (int i = 0; i < saFilenames.Length; i++)
                    {
                        AppFrameWork.ReportModuleObj.ResultReport.WriteImage(strPreTag + "Screen shots " + (i + 1).ToString(), saFilenames[i]);
                    }
                }

            }
        }

        /// <summary>
        /// TABLE items are copied into the report's Table folder unless they already live there;
        /// the stored value becomes the bare file name.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteTable", "Writes a table to the result for the report", "strDescription:string, strTableFile:string" })]
        public static void WriteTable(string strDescription, string strTableFile)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), "TABLE", strDescription, strTableFile, "", "");
        }
        /// <summary>
        /// DATA items are stored with the path as given. DeleteAllResults and a later write with
        /// the same description delete the referenced file.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("WriteData", "strDescription:string, strDataFile:string",
            new string[] { "Writes additional data file to the result for the report" })]
        public static void WriteData(string strDescription, string strDataFile)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), "DATA", strDescription, strDataFile, "", "");
        }
        /// <summary>
        /// HIDDENVAR items are stored like any other item; keeping them out of the report is left
        /// to the report side.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("WriteHiddenVar", "strDescriptoin:string, strHiddenVar:string",
            new string[] { "Writes a hidden variable to the result for the report.", "Hidden var will not be shown in report." })]
        public static void WriteHiddenVar(string strDescription, string strHiddenVar)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), "HIDDENVAR", strDescription, strHiddenVar, "", "");
        }

        public static void WriteResultItem(string strType, string strDescription, string strValue, string strUnit, string strPrecision)
        {
            WriteResultItem(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), strType, strDescription, strValue, strUnit, strPrecision);
        }

        /// <summary>
        /// Adds one item to the container of strTestTag, creating that container if needed. An
        /// earlier item with the same Description is removed first, and its Data or Image file is
        /// deleted. Image and Table files are then copied into the report folders before the item
        /// is stored. The tag must exist in the test tree.
        /// </summary>
        public static void WriteResultItem(string strTestTag, string strType, string strDescription, string strValue, string strUnit, string strPrecision)
        {
            TestListObj.TestNode CurrentTestNode = AppFrameWork.FWAppObj.TestTree.GetNode(AppFrameWork.FWAppObj.TestTree.Node, strTestTag, "Tag");
            ResultsContainer rContainer = null;
            // The lookup depends on two switches: whether the node is conditional (use the current
            // condition iteration) and whether a stress run is active (use the current stress
            // condition entry).
            if (!CurrentTestNode.IsConditional)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = GetResultContainerByTag(CurrentTestNode.Tag);
                else
                    rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag);
            }
            else
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = GetResultContainerByTagAndCondition(CurrentTestNode.Tag, TestConditionContainer.CurrentConditionInteration);
                else
                    rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag, TestConditionContainer.CurrentConditionInteration.ToDescriptiveString());
            }
            // Nothing matched, so a new container is created in whichever store the current run
            // uses.
            if (rContainer == null)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = AddTestResult(CurrentTestNode);
                else
                    rContainer = AddStressTestResult(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode);
            }

            ResultItem rItemOut = new ResultItem();
            rItemOut.Description = strDescription;
            rItemOut.Precision = strPrecision;
            rItemOut.Unit = strUnit;
            // The type text is parsed case-insensitively, so "image" and "IMAGE" both work. An
            // unknown type throws here, before any earlier item is removed.
            rItemOut.ItemType = (ReportItemType)Enum.Parse(typeof(ReportItemType), strType, true);

            if (rContainer.listResultItem == null)
            {
                rContainer.listResultItem = new List<ResultItem>();
            }
            else
            {
                try
                {
                    if (rContainer.listResultItem != null)
                    {
                        // Matching items are first gathered into a separate list, because removing
                        // them from listResultItem while indexing through it would skip entries.
                        List<ResultItem> TempResult = new List<ResultItem>();

                        for (int i = 0; i < rContainer.listResultItem.Count; i++)
                        {
                            if (rContainer.listResultItem[i] != null)
                            {
                                if (rContainer.listResultItem[i].Description != null)
                                {
                                    if (rContainer.listResultItem[i].Description == strDescription)
                                    {
                                        TempResult.Add(rContainer.listResultItem[i]);
                                    }
                                }
                            }
                        }


                        for (int i = 0; i < TempResult.Count; i++)
                        {
                            if (rContainer.listResultItem != null)
                            {
                                if (TempResult[i].ItemType == ReportItemType.Data ||
                                    TempResult[i].ItemType == ReportItemType.Image)
                                {
                                    AppFrameWork.DebugConsole.FWDebug.PrintLine(" Item To delete");
                                    if (TempResult[i].Value != null)
                                    {
                                        string fileName = TempResult[i].Value;
                                        // A Value with no slash is a bare name. For an Image it is
                                        // looked up in ReportPath\Image, where images are copied;
                                        // a bare Data name is checked as it stands, against the
                                        // working directory.
                                        if ((!TempResult[i].Value.Contains("\\")) &&
                                            (!TempResult[i].Value.Contains("/")))
                                        {
                                            if (TempResult[i].ItemType == ReportItemType.Image)
                                            {
                                                fileName = Path.Combine(Path.Combine(FWAppObj.GetAppReportPath(), "Image"), TempResult[i].Value);
                                            }
                                        }
                                        if (File.Exists(fileName))
                                        {
                                            // The old file is kept when it is the same file that
                                            // is being written again, because the copy step below
                                            // still reads from strValue.
                                            if (Path.GetFullPath(fileName) != Path.GetFullPath(strValue))
                                            {
                                                File.Delete(fileName);
                                            }
                                        }
                                    }
                                }
                                // Each earlier item with the same description is removed, whatever
                                // its type, so one description holds one item per container.
                                rContainer.listResultItem.Remove(TempResult[i]);
                            }
                        }
                    }
                }
                catch (Exception) { };
            }

            // The type check here is case-insensitive and trimmed, like the parse above. Paths
            // that do not exist are stored unchanged without any copy.
            if (strType.ToUpper().Trim() == ReportItemType.Image.ToString().ToUpper())
            {
                if (System.IO.File.Exists(strValue))
                {
                    // The file's name after its last '\' or '/', as on Windows (Mono's Path splits at '/' only).
                    string sFileName = System.IO.Path.GetFileName(strValue.Replace("\\", "/")).Replace("/", "\\");
                    string sDirName = System.IO.Path.GetDirectoryName(strValue).Replace("/", "\\");

                    if (!System.IO.Directory.Exists(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Image")))
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Image"));
                    }
                    try
                    {
                        // Name clashes are avoided by numbering. If "scope.png" is already in the
                        // Image folder, "scope_1.png" is tried, then "scope_2.png", until a free
                        // name is found. The stored value takes the same numbered name.
                        string Destination = System.IO.Path.Combine(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Image"), sFileName.Trim('\\'));
                        if (System.IO.File.Exists(Destination))
                        {
                            string NewFileName = Path.GetFileNameWithoutExtension(Destination);
                            string extName = Path.GetExtension(Destination).TrimStart('.');
                            string DirName = Path.GetDirectoryName(Destination);
                            int count = 0;
                            while (true)
                            {
                                count++;
                                Destination = Path.Combine(DirName,
                                    NewFileName + "_" + count.ToString() + "." + extName);
                                sFileName = NewFileName + "_" + count.ToString() + "." + extName;
                                if (!System.IO.File.Exists(Destination))
                                {
                                    break;
                                }
                            }
                        }
                        System.IO.File.Copy(strValue, Destination, true);
                    }
                    catch (Exception)
                    {
                        FWDebug.Print("Result Image unable to  Write Image " + strValue);
                    }
                    // This runs even if the copy failed, so the item always refers to the bare
                    // file name once the source file exists.
                    strValue = sFileName;
                }

            }
            else if (strType.ToUpper().Trim() == ReportItemType.Table.ToString().ToUpper())
            {
                // Tables are copied only when they are not already in ReportPath\Table, and then
                // the same name overwrites any existing copy; there is no numbering as for images.
                if (System.IO.File.Exists(strValue))
                {
                    string sFileName = System.IO.Path.GetFileName(strValue).Replace("/", "\\");
                    string sDirName = System.IO.Path.GetDirectoryName(strValue).Replace("/", "\\");
                    if (Path.GetFullPath(sDirName) != Path.GetFullPath(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table")))
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table")))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table"));
                        }
                        try
                        {
                            System.IO.File.Copy(strValue, System.IO.Path.Combine(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table"), sFileName.Trim('\\')), true);
                        }
                        catch (Exception)
                        {
                            FWDebug.Print("Result Table unable to  Write Table " + strValue);
                        }
                    }
                    strValue = sFileName;
                }
            }
            // Value is set last so that it holds the converted file name for images and tables and
            // the original text otherwise.
            rItemOut.Value = strValue;
            rContainer.listResultItem.Add(rItemOut);
        }

        /// <summary>
        ///  Writes a result item for the given test tag and condition.
        ///  An image or table file is copied into the Image or Table folder of the report.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteResultItemByCondition", "Writes the result item base on condition", "strTestTag:string,strCondition:string,strType:string,strDescription:string,strValue:string,strUnit:string,strPrecision:string" })]
        public static void WriteResultItemByCondition(string strTestTag, string strCondition, string strType,
            string strDescription, string strValue, string strUnit, string strPrecision)
        {
            // Files are handled first here. An Image is copied into ReportPath\Image unless it
            // already lies in that folder, with the same _1, _2 numbering on a clash. A Table is
            // copied into ReportPath\Table. Either way the value becomes the bare file name. After
            // that the container is found by tag and the given condition string and not by the
            // current iteration.
            if (strType.ToUpper().Trim() == ReportItemType.Image.ToString().ToUpper())
            {
                if (System.IO.File.Exists(strValue))
                {
                    string sFileName = System.IO.Path.GetFileName(strValue).Replace("/", "\\");
                    string sDirName = System.IO.Path.GetDirectoryName(strValue).Replace("/", "\\");
                    if (Path.GetFullPath(sDirName) != Path.GetFullPath(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Image")))
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Image")))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Image"));
                        }
                        try
                        {
                            string Destination = System.IO.Path.Combine(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Image"), sFileName.Trim('\\'));
                            if (File.Exists(Destination))
                            {
                                string NewFileName = Path.GetFileNameWithoutExtension(Destination);
                                string extName = Path.GetExtension(Destination).TrimStart('.');
                                string DirName = Path.GetDirectoryName(Destination);
                                int count = 0;
                                while (true)
                                {
                                    count++;
                                    Destination = System.IO.Path.Combine(DirName,
                                        NewFileName + "_" + count.ToString() + "." + extName);
                                    sFileName = NewFileName + "_" + count.ToString() + "." + extName;
                                    if (!File.Exists(Destination))
                                    {
                                        break;
                                    }
                                }
                            }
                            System.IO.File.Copy(strValue, Destination, true);
                        }
                        catch (Exception)
                        {
                            FWDebug.Print("Result Image unable to  Write Image " + strValue);
                        }
                    }
                    strValue = sFileName;
                }
            }
            else if (strType.ToUpper().Trim() == ReportItemType.Table.ToString().ToUpper())
            {
                if (System.IO.File.Exists(strValue))
                {
                    string sFileName = System.IO.Path.GetFileName(strValue).Replace("/", "\\");
                    string sDirName = System.IO.Path.GetDirectoryName(strValue).Replace("/", "\\");
                    if (Path.GetFullPath(sDirName) != Path.GetFullPath(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table")))
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table")))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table"));
                        }
                        try
                        {
                            System.IO.File.Copy(strValue, System.IO.Path.Combine(System.IO.Path.Combine(FWAppObj.GetAppReportPath(), "Table"), sFileName.Trim('\\')), true);
                        }
                        catch (Exception)
                        {
                            FWDebug.Print("Result Table unable to  Write Table " + strValue);
                        }
                    }
                    strValue = sFileName;
                }
            }
            // The node must exist in the test tree. For a conditional node the container is
            // matched by strCondition, and when none is found AddTestResult(node, strCondition)
            // creates one tied to that condition.
            TestListObj.TestNode CurrentTestNode = AppFrameWork.FWAppObj.TestTree.GetNode(AppFrameWork.FWAppObj.TestTree.Node, strTestTag, "Tag");
            ResultsContainer rContainer = null;
            if (!CurrentTestNode.IsConditional)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = GetResultContainerByTag(CurrentTestNode.Tag);
                else
                    rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag);
            }
            else
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = GetResultContainerByTagAndCondition(CurrentTestNode.Tag, strCondition);
                else
                    rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag, strCondition);
            }
            if (rContainer == null)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = AddTestResult(CurrentTestNode, strCondition);
                else
                    rContainer = AddStressTestResult(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode);
            }

            ResultItem rItemOut = new ResultItem();
            rItemOut.Description = strDescription;
            rItemOut.Value = strValue;
            rItemOut.Precision = strPrecision;
            rItemOut.Unit = strUnit;
            // As above, the type is parsed case-insensitively and an unknown type throws before
            // earlier items are touched.
            rItemOut.ItemType = (ReportItemType)Enum.Parse(typeof(ReportItemType), strType, true);
            if (rContainer.listResultItem == null)
            {
                rContainer.listResultItem = new List<ResultItem>();
            }
            else
            {
                try
                {
                    if (rContainer.listResultItem != null)
                    {
                        List<ResultItem> TempResult = new List<ResultItem>();

                        for (int i = 0; i < rContainer.listResultItem.Count; i++)
                        {
                            if (rContainer.listResultItem[i] != null)
                            {
                                if (rContainer.listResultItem[i].Description != null)
                                {
                                    if (rContainer.listResultItem[i].Description == strDescription)
                                    {
                                        TempResult.Add(rContainer.listResultItem[i]);
                                    }
                                }
                            }
                        }

                        // Earlier items with the same description are removed. Their Data or Image
                        // files are deleted only when the stored value exists as a path from the
                        // working directory; no report-folder prefix is added here.
                        for (int i = 0; i < TempResult.Count; i++)
                        {
                            if (rContainer.listResultItem != null)
                            {
                                if (TempResult[i].ItemType == ReportItemType.Data ||
                                    TempResult[i].ItemType == ReportItemType.Image)
                                {
                                    if (TempResult[i].Value != null)
                                    {
                                        if (System.IO.File.Exists(TempResult[i].Value))
                                        {
                                            System.IO.File.Delete(TempResult[i].Value);
                                        }
                                    }
                                }
                                rContainer.listResultItem.Remove(TempResult[i]);
                            }
                        }
                    }
                }
                catch (Exception) { };
            }
            rContainer.listResultItem.Add(rItemOut);
        }

        /// <summary>
        /// Writes the pass/fail value for the current test tag.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteResult", "Writes the result to the report", "strResult:string" })]
        public static void WriteResult(string strResult)
        {
            WriteResult(AppFrameWork.FWAppObj.GetProperty("CurrentTestTag"), strResult);
        }
        /// <summary>
        /// Replaces the container's limits with a new ComplianceLimit built from the arguments. The
        /// limit type name is parsed case-sensitively. Only the bounds that the type uses are
        /// filled: Range and RangeEqual set both, the LessThan types only the upper bound, the
        /// GreaterThan types only the lower bound. Any other type leaves both bounds as the new
        /// object starts. Later WriteResult validation reads LimitType from this object.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription("SetComplianceLimitOnRunTime",
            "strLimitType:string, LowerBound:string, UpperBound:string, strUnit:string, dPrecision:double",
            new string[] { "Sets compliance limit during run time. Applies only when Test Limit type set to dynamic" })]
        public static void SetComplianceLimitOnRunTime(string strLimitType, string LowerBound, string UpperBound, string strUnit, double dPrecision)
        {
            TestListObj.TestNode CurrentTestNode = AppFrameWork.FWAppObj.TestTree.GetNode(AppFrameWork.FWAppObj.TestTree.Node, AppFrameWork.FWAppObj.GetCurrentTestTag(), "Tag");
            ResultsContainer rContainer = null;
            // The tag lookup comes first; for a conditional node it is replaced by the lookup for
            // the current condition iteration, so a conditional node never falls back to another
            // condition's container.
            if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                rContainer = GetResultContainerByTag(CurrentTestNode.Tag);
            else
                rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag);
            if (CurrentTestNode.IsConditional)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = GetResultContainerByTagAndCondition(CurrentTestNode.Tag, TestConditionContainer.CurrentConditionInteration);
                else
                    rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag, TestConditionContainer.CurrentConditionInteration.ToDescriptiveString());
            }
            if (rContainer == null)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = AddTestResult(CurrentTestNode);
                else
                    rContainer = AddStressTestResult(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode);
            }
            rContainer.Limits = new TestListObj.ComplianceLimit();
            rContainer.Limits.LimitType = (TestListObj.LimitType)Enum.Parse(typeof(TestListObj.LimitType), strLimitType);
            rContainer.Limits.Precision = dPrecision.ToString();
            rContainer.Limits.Unit = strUnit;
            switch (rContainer.Limits.LimitType)
            {
                case TestListObj.LimitType.Range:
                    {
                        rContainer.Limits.LowerLimit = LowerBound;
                        rContainer.Limits.UpperLimit = UpperBound;
                        break;
                    }
                case TestListObj.LimitType.RangeEqual:
                    {
                        rContainer.Limits.LowerLimit = LowerBound;
                        rContainer.Limits.UpperLimit = UpperBound;
                        break;
                    }
                case TestListObj.LimitType.LessThan:
                    {
                        rContainer.Limits.UpperLimit = UpperBound;
                        break;
                    }
                case TestListObj.LimitType.LessThanEqual:
                    {
                        rContainer.Limits.UpperLimit = UpperBound;
                        break;
                    }
                case TestListObj.LimitType.GreaterThan:
                    {
                        rContainer.Limits.LowerLimit = LowerBound;
                        break;
                    }
                case TestListObj.LimitType.GreaterThanEqual:
                    {
                        rContainer.Limits.LowerLimit = LowerBound;
                        break;
                    }
            }

        }

        /// <summary>
        /// Binds in preference to the optional-parameter overload when called with two arguments,
        /// and forwards an empty condition.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteResult", "Write results to test with corresponding test tag", "strTestTag:string, strResult:string" })]
        public static void WriteResult(string strTestTag, string strResult)
        {
            WriteResult(strTestTag, strResult, "");
        }

        /// <summary>
        /// Stores strResult as the container's Value after checking it against the limit type. With
        /// an empty strCondition a conditional node uses the current iteration; otherwise it uses
        /// the given condition string. Stress runs always use the current iteration.
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteResult", "Write results to test with corresponding test tag and condition", "strTestTag:string, strResult:string, strCondition:string" })]
        public static void WriteResult(string strTestTag, string strResult, string strCondition = "")
        {
            TestListObj.TestNode CurrentTestNode = AppFrameWork.FWAppObj.TestTree.GetNode(AppFrameWork.FWAppObj.TestTree.Node, strTestTag, "Tag");
            ResultsContainer rContainer = null;
            if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                rContainer = GetResultContainerByTag(CurrentTestNode.Tag);
            else
                rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag);
            // The nested if/else without braces attaches the inner else to the strCondition test.
            // The outer else, the stress branch, belongs to the IsRunStressTest test.
            if (CurrentTestNode.IsConditional)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    if (strCondition == "")
                        rContainer = GetResultContainerByTagAndCondition(CurrentTestNode.Tag, TestConditionContainer.CurrentConditionInteration);
                    else rContainer = GetResultContainerByTagAndCondition(CurrentTestNode.Tag, strCondition);
                else
                    rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag, TestConditionContainer.CurrentConditionInteration.ToDescriptiveString());
            }
            if (rContainer == null)
            {
                if (!PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = strCondition == "" ? AddTestResult(CurrentTestNode) : AddTestResult(CurrentTestNode, strCondition);
                else
                    rContainer = AddStressTestResult(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode);
            }

            // The check comes after the container lookup, so an empty result can still leave a
            // newly created empty container behind before the exception.
            if (string.IsNullOrEmpty(strResult))
            {
                throw new AppFrameworkException("Result string return null and cannot be written in " + FWAppObj.GetCurrentTestTag());
            }

            // Informative containers accept any text. For a TrueFalse limit only "true" or "false"
            // in any case is accepted. Every other limit type needs text that double.Parse accepts
            // in the current culture, for example "1.5e-3" passes and "PASS" is rejected. This
            // reads Limits.LimitType, so the container's Limits must be set.
            if (!rContainer.IsInfoOnly)
            {
                if (rContainer.Limits.LimitType == TestListObj.LimitType.TrueFalse)
                {
                    if (strResult.ToUpper() != "TRUE")
                        if (strResult.ToUpper() != "FALSE")
                            throw new AppFrameworkException("Result type " + rContainer.Limits.LimitType.ToString() + "does not match with result value " + strResult);
                }
                else
                {
                    try
                    {
                        double i = double.Parse(strResult);
                    }
                    catch (Exception)
                    {
                        throw new AppFrameworkException("Result type " + rContainer.Limits.LimitType.ToString() + "does not match with result value " + strResult);
                    }
                }
            }
            rContainer.Value = strResult;
        }
        /// <summary>
        /// Same as WriteResult with an explicit condition, except that stress runs also use
        /// strCondition instead of the current iteration, and creation always goes through
        /// AddTestResult(node, strCondition).
        /// </summary>
        [RunScriptAttribute(true)]
        [MethodDescription(new string[] { "WriteResultByCondition", "Write results to test with corresponding test tag and condition", "strTestTag:string, strCondition:string, strResult:string" })]
        public static void WriteResultByCondition(string strTestTag, string strCondition, string strResult)
        {
            TestListObj.TestNode CurrentTestNode = AppFrameWork.FWAppObj.TestTree.GetNode(AppFrameWork.FWAppObj.TestTree.Node, strTestTag, "Tag");
            ResultsContainer rContainer = null;
            if (!AppFrameWork.PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                rContainer = GetResultContainerByTag(CurrentTestNode.Tag);
            else
                rContainer = GetStressResultContainer(AppFrameWork.PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag);
            if (CurrentTestNode.IsConditional)
            {
                if (!AppFrameWork.PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = GetResultContainerByTagAndCondition(CurrentTestNode.Tag, strCondition);
                else
                    rContainer = GetStressResultContainer(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode.Tag, strCondition);
            }
            if (rContainer == null)
            {
                if (!AppFrameWork.PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                    rContainer = AddTestResult(CurrentTestNode, strCondition);
                else
                    rContainer = AddStressTestResult(AppFrameWork.PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString(), CurrentTestNode);
            }

            if (string.IsNullOrEmpty(strResult))
            {
                throw new AppFrameworkException("Result string return null and cannot be written in " + FWAppObj.GetCurrentTestTag());
            }

            if (!rContainer.IsInfoOnly)
            {
                if (rContainer.Limits.LimitType == TestListObj.LimitType.TrueFalse)
                {
                    if (strResult.ToUpper() != "TRUE")
                        if (strResult.ToUpper() != "FALSE")
                            throw new AppFrameworkException("Result type " + rContainer.Limits.LimitType.ToString() + "does not match with result value " + strResult);
                }
                else
                {
                    try
                    {
                        double i = double.Parse(strResult);
                    }
                    catch (Exception)
                    {
                        throw new AppFrameworkException("Result type " + rContainer.Limits.LimitType.ToString() + "does not match with result value " + strResult);
                    }
                }
            }
            rContainer.Value = strResult;
        }

        /// <summary>
        /// Rebuilds AllResults.listResults in test-tree order and keeps only tested containers.
        /// Example: tree tags [A, B, C] and list [C(Pass), A(Untested), B(Fail), null] give [B, C].
        /// Containers whose tag is not in the tree are dropped, and containers sharing a tag keep
        /// their relative order.
        /// </summary>
        public static void SortResultList()
        {
            List<ResultsContainer> lContainer = new List<ResultsContainer>();
            // An empty or missing tree returns before the list is touched, so the results are
            // never cleared for lack of tag order.
            List<TestListObj.TestNode> lNode = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
            List<String> lTags = new List<String>();
            if (lNode == null) return;
            if (lNode.Count == 0) return;
            foreach (TestListObj.TestNode oNode in lNode)
            {
                lTags.Add(oNode.Tag);
            }
            if (AllResults == null) return;
            if (AllResults.listResults == null) return;
            foreach (ResultsContainer oContainer in AllResults.listResults)
            {
                if (oContainer != null)
                {
                    lContainer.Add(oContainer);
                }
            }
            // The non-null containers are copied out first, because the list is cleared and
            // refilled in the new order.
            AllResults.listResults.Clear();
            if (lContainer != null)
            {
                foreach (String strTag in lTags)
                {
                    foreach (ResultsContainer oContainer in lContainer)
                    {
                        if (oContainer.Result != ResultValue.Untested)
                        {
                            if (oContainer.TestTag == strTag)
                            {
                                AllResults.listResults.Add(oContainer);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the whole stress store to ReportPath\StressResults\Data\XML\StressResults.xml,
        /// stamping each entry's ApplicationInfo with the current application name. FileMode.Create
        /// truncates any previous file before serializing. A serialization error is swallowed and
        /// the stream is closed in finally.
        /// </summary>
        public static void SaveStressTestResults()
        {
            lock (StressResultLock)
            {
                Directory.CreateDirectory(FWAppObj.GetAppReportPath() + "\\StressResults\\Data\\XML\\");
                string XmlFileName = FWAppObj.GetAppReportPath() + "\\StressResults\\Data\\XML\\" + "StressResults.xml";
                XmlSerializer xs = new XmlSerializer(typeof(StressTestResults));
                FileStream writer = new FileStream(XmlFileName, FileMode.Create);
                try
                {
                    if (StressTestResults != null)
                    {
                        if (StressTestResults.listStressTestsResult != null)
                        {
                            foreach (StressTestResult oContainer in StressTestResults.listStressTestsResult)
                            {
                                if (oContainer != null)
                                {
                                    if (oContainer.TestResult != null)
                                    {
                                        if (oContainer.TestResult.ApplicationInfo == null) oContainer.TestResult.ApplicationInfo = new AppInfo();
                                        oContainer.TestResult.ApplicationInfo.AppName = FWAppObj.GetAppName();
                                    }
                                }
                            }
                        }
                    }
                    xs.Serialize(writer, StressTestResults);
                }
                catch (Exception)
                {
                }
                finally
                {
                    writer.Close();
                }
            }
        }
        /// <summary>
        /// Replaces StressTestResults with the contents of StressResults.xml when that file exists.
        /// If reading fails, the user is asked whether to discard the results; OK resets the store
        /// and deletes the file, Cancel keeps the store as it was.
        /// </summary>
        public static void LoadStressResultsFromXML()
        {
            lock (StressResultLock)
            {
                string XmlFileName = FWAppObj.GetAppReportPath() + "\\StressResults\\Data\\XML\\" + "StressResults.xml";
                if (File.Exists(XmlFileName))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(StressTestResults));
                    FileStream reader = new FileStream(XmlFileName, FileMode.Open);
                    bool success = false;
                    try
                    {
                        StressTestResults = xs.Deserialize(reader) as StressTestResults;
                        reader.Close();
                        success = true;
                    }
                    catch (Exception)
                    {
                        // success is set only after a normal Close, so the catch closes the reader
                        // exactly once on the failure path.
                        if (!success)
                        {
                            reader.Close();
                        }
                        if (MessageBox.Show("Error in formatting results. Would you like to delete all results.", "Error", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            StressTestResults = new StressTestResults();
                            File.Delete(XmlFileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts AllResults, which drops Untested containers, then serializes it to
        /// ReportPath\Data\XML\Results.xml with the application name stamped into ApplicationInfo.
        /// Errors while serializing are swallowed and the stream is still closed.
        /// </summary>
        public static void SaveResultsToXML()
        {
            lock (Resultlock)
            {
                if (AllResults != null)
                {
                    SortResultList();
                }
                Directory.CreateDirectory(FWAppObj.GetAppReportPath() + "\\Data\\XML\\");
                string XmlFileName = FWAppObj.GetAppReportPath() + "\\Data\\XML\\" + "Results.xml";
                XmlSerializer xs = new XmlSerializer(typeof(ResultList));
                FileStream writer = new FileStream(XmlFileName, FileMode.Create);
                try
                {
                    if (AllResults.ApplicationInfo == null) AllResults.ApplicationInfo = new AppInfo();
                    AllResults.ApplicationInfo.AppName = FWAppObj.GetAppName();
                    xs.Serialize(writer, AllResults);
                }
                catch (Exception)
                {
                }
                finally
                {
                    writer.Close();
                }
            }
        }
        /// <summary>
        /// Loads Results.xml into AllResults and, when the file was not yet marked Sorted, sorts
        /// it, sets the flag and writes it back once. A failed read offers to delete the file and
        /// start empty.
        /// </summary>
        public static void LoadResultsFromXML()
        {
            lock (Resultlock)
            {
                string XmlFileName = FWAppObj.GetAppReportPath() + "\\Data\\XML\\" + "Results.xml";
                if (File.Exists(XmlFileName))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(ResultList));
                    FileStream reader = new FileStream(XmlFileName, FileMode.Open);
                    bool success = false;
                    try
                    {
                        AllResults = xs.Deserialize(reader) as ResultList;
                        if (AllResults.ApplicationInfo == null)
                            AllResults.ApplicationInfo = new AppInfo();
                        AllResults.ApplicationInfo.AppName = FWAppObj.GetAppName();
                        reader.Close();
                        success = true;
                    }
                    catch (Exception)
                    {
                        if (!success)
                        {
                            reader.Close();
                        }
                        if (MessageBox.Show("Error in formatting results. Would you like to delete all results.", "Error", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            AllResults = new ResultList();
                            File.Delete(XmlFileName);
                        }
                    }
                    if (AllResults != null)
                    {
                        if (!AllResults.Sorted)
                        {
                            SortResultList();
                            AllResults.Sorted = true;
                            // SaveResultsToXML takes Resultlock again on this thread; C# lock is
                            // re-entrant for the owning thread, so this nested call does not
                            // block.
                            SaveResultsToXML();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports AllResults as CSV under ReportPath\Data\CSV. TestInfo.csv holds each general
        /// group as a "TitleN,GroupName" line followed by its "Name,Description" lines, with N
        /// counting groups from 0. Then each container gets its own file with Result, ResultValue,
        /// Limits and LimitType lines, a blank line and one line per item.
        /// </summary>
        public static void WriteResultsToCSV()
        {
            if (AllResults.listResults == null)
            {
                return;
            }
            else
            {
                if(AllResults.GeneralItems != null)
                {
                    Directory.CreateDirectory(FWAppObj.GetAppReportPath() + "\\Data\\CSV\\");
                    if(AllResults.GeneralItems.ListGeneralGroup != null)
                    {
                        StreamWriter sw = new StreamWriter(FWAppObj.GetAppReportPath() + "\\Data\\CSV\\" + "TestInfo.csv");
                        for (int i = 0; i < AllResults.GeneralItems.ListGeneralGroup.Count; i++)
                        {
                            GeneralInfo oTemp = AllResults.GeneralItems.ListGeneralGroup[i];
                            sw.WriteLine("Title" + i.ToString() + "," + oTemp.GroupName);
                            if (oTemp.ListGeneralItem != null)
                            {
                                foreach (GeneralItem oItem in oTemp.ListGeneralItem)
                                {
                                    sw.WriteLine(oItem.Name + "," + oItem.Description);
                                }
                            }
                        }
                        sw.Close();
                        sw.Dispose();
                    }
                }
                foreach (ResultsContainer oContainer in AllResults.listResults)
                {
                    Directory.CreateDirectory(FWAppObj.GetAppReportPath() + "\\Data\\CSV\\");
                    String TestTag = oContainer.TestTag;
                    // Conditional containers get the condition text in the file name. Commas
                    // become "__" and every "Any__" is removed, so a condition whose ToString() is
                    // "5G,Any,1UI" gives "5G__1UI_Tag.csv". Two containers that produce the same
                    // name write to the same file, and the later one overwrites it.
                    if (oContainer.IsConditional)
                    {
                        if (oContainer.Condition != null)
                        {
                            if (oContainer.Condition.ToString() != "")
                            {
                                TestTag = oContainer.Condition.ToString().Replace(",", "__").Replace("Any__", "") + "_" + oContainer.TestTag;
                            }
                        }
                    }
                    String fileName = FWAppObj.GetAppReportPath() + "\\Data\\CSV\\" + TestTag + ".csv";
                    StreamWriter sw = new StreamWriter(fileName);
                    sw.WriteLine("Result, " + oContainer.Result.ToString());
                    sw.WriteLine("ResultValue, " + oContainer.Value);
                    // Limits.GetLimits() is called on every container, so each exported container
                    // needs a Limits object.
                    sw.WriteLine("Limits, " + oContainer.Limits.GetLimits());
                    sw.WriteLine("LimitType, " + oContainer.Limits.LimitType.ToString());
                    if (oContainer.listResultItem != null)
                    {
                        sw.WriteLine();
                        foreach (ResultItem oItem in oContainer.listResultItem)
                        {
                            sw.WriteLine(oItem.Description + "," + oItem.Value + "," + oItem.ItemType.ToString() + "," + oItem.Unit + "," + oItem.Precision);
                        }

                    }
                    sw.Close();
                }
            }
        }
        /// <summary>
        /// Exports only the stress entry for the current stress condition to
        /// ReportPath\StressResults\Data\CSV. TestInfo.csv still comes from
        /// AllResults.GeneralItems. Each file name starts with the entry's PVTCondition text,
        /// commas turned into "__", then "___" and the tag part; "Any__" is not removed here. The
        /// per-container files leave out the ResultValue line.
        /// </summary>
        public static void WriteStressResultsToCSV()
        {
            StressTestResult targerResult = GetStressResultList(PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToDescriptiveString());
            if (targerResult == null)
            {
                return;
            }
            else
            {
                if (targerResult.TestResult == null)
                {
                    return;
                }
                if (AllResults.GeneralItems != null)
                {
                    Directory.CreateDirectory(FWAppObj.GetAppReportPath() + "\\StressResults\\Data\\CSV\\");
                    if (AllResults.GeneralItems.ListGeneralGroup != null)
                    {
                        StreamWriter sw = new StreamWriter(FWAppObj.GetAppReportPath() + "\\StressResults\\Data\\CSV\\" + "TestInfo.csv");
                        for (int i = 0; i < AllResults.GeneralItems.ListGeneralGroup.Count; i++)
                        {
                            GeneralInfo oTemp = AllResults.GeneralItems.ListGeneralGroup[i];
                            sw.WriteLine("Title" + i.ToString() + "," + oTemp.GroupName);
                            if (oTemp.ListGeneralItem != null)
                            {
                                foreach (GeneralItem oItem in oTemp.ListGeneralItem)
                                {
                                    sw.WriteLine(oItem.Name + "," + oItem.Description);
                                }
                            }
                        }
                        sw.Close();
                        sw.Dispose();
                    }
                }

                foreach (ResultsContainer oContainer in  targerResult.TestResult.listResults)
                {
                    Directory.CreateDirectory(FWAppObj.GetAppReportPath() + "\\StressResults\\Data\\CSV\\");
                    String TestTag = oContainer.TestTag;
                    if (oContainer.IsConditional)
                    {
                        if (oContainer.Condition != null)
                        {
                            if (oContainer.Condition.ToString() != "")
                            {
                                TestTag = oContainer.Condition.ToString().Replace(",", "__") + "_" + oContainer.TestTag;
                            }
                        }
                    }
                    String fileName = FWAppObj.GetAppReportPath() + "\\StressResults\\Data\\CSV\\" + targerResult.PVTCondition.ToString().Replace(",", "__")+ "___" + TestTag + ".csv";
                    StreamWriter sw = new StreamWriter(fileName);
                    sw.WriteLine("Result, " + oContainer.Result.ToString());
                    sw.WriteLine("Limits, " + oContainer.Limits.GetLimits());
                    sw.WriteLine("LimitType, " + oContainer.Limits.LimitType.ToString());
                    if (oContainer.listResultItem != null)
                    {
                        sw.WriteLine();
                        foreach (ResultItem oItem in oContainer.listResultItem)
                        {
                            sw.WriteLine(oItem.Description + "," + oItem.Value + "," + oItem.ItemType.ToString() + "," + oItem.Unit + "," + oItem.Precision);
                        }

                    }
                    sw.Close();

                }
            }
        }

        /// <summary>
        /// Calls the public method of this class named in the command with the given parameters
        /// and returns its result serialized as a string.
        /// </summary>
        public static string SendCommand(TCPIPServer.TCPIPCommand oCommand)
        {
            // Dispatches over lMethods, the public methods of ResultReport gathered at type
            // initialisation.
            return SendCommand(oCommand, lMethods);
        }

        /// <summary>
        /// Calls the static method of lMethods named in the command, as above.
        /// </summary>
        public static string SendCommand(TCPIPServer.TCPIPCommand oCommand, MethodInfo[] lMethods)
        {
            try
            {
                // Command[1] is the method name and Command[2] onward are its arguments;
                // Command[0] is used only in messages. A command with a single element returns
                // null, and anything else that fails returns an empty string after
                // FWAppObj.ShowMessage.
                if (oCommand.Command.Count == 1) { return null; }
                MethodInfo tMethod = null;
                // The first method with that name and the same number of parameters as supplied
                // arguments is chosen. For example, ["X","GetResult","TagA"] has one argument and
                // selects GetResult(string) over GetResult(string,string). Overloads with equal
                // parameter counts are picked by array order.
                foreach (MethodInfo method in lMethods)
                {
                    if (method.Name == oCommand.Command[1].ToString())
                    {
                        if (method.GetParameters().Length == (oCommand.Command.Count - 2))
                        {
                            tMethod = method;
                            break;
                        }
                    }
                }
                if (tMethod == null)
                {
                    throw new Exception("Method " + oCommand.Command[1]?.ToString() + " with " + (oCommand.Command.Count - 2).ToString() + " parameters are not found!");
                }
                ParameterInfo[] tInfo = tMethod.GetParameters();
                object p = tMethod.GetType();
                int count = 2;
                object[] tParams = new object[oCommand.Command.Count - 2];

                if (tInfo.Length != (oCommand.Command.Count - 2))
                {
                    MessageBox.Show("Error: invalid call of " + oCommand.Command[0]?.ToString() + ". Parameters unmatched.");
                    return "False";
                }
                // Arguments are converted by parameter type. A string is passed as it is. A
                // primitive type or decimal goes through its static Parse(string), using the
                // current culture. Any other type must offer a static JSONDeserialize method, and
                // a missing one raises an exception that the catch below handles.
                foreach (ParameterInfo info in tInfo)
                {
                    Type infoType = info.ParameterType;
                    if (infoType == typeof(string))
                    {
                        tParams[count - 2] = (oCommand.Command[count]);
                    }
                    else if (infoType.IsPrimitive || infoType == typeof(decimal))
                    {
                        tParams[count - 2] = infoType.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { (oCommand.Command[count]).ToString() });
                    }
                    else
                    {
                        tParams[count - 2] = infoType.GetMethod("JSONDeserialize").Invoke(null, new object[] { oCommand.Command[count] });
                    }
                    count++;
                }
                if (tMethod.DeclaringType == typeof(void))
                {
                    return "";
                }
                else
                {
                    // Every method is invoked without an instance. An instance method such as an
                    // inherited ToString found by name raises an exception, which ends in the
                    // error message and an empty reply.
                    object result = tMethod.Invoke(null, tParams);
                    if (result == null)
                    {
                        return "";
                    }
                    else
                    {
                        // A string or primitive result is wrapped as a one-element TCPIPCommand
                        // and serialized. For example, GetResult returning "1.25" is sent back as
                        // a command whose single element is "1.25".
                        if (result.GetType() == typeof(string) || result.GetType().IsPrimitive)
                        {
                            TCPIPServer.TCPIPCommand oTCPCommand = new TCPIPServer.TCPIPCommand();
                            oTCPCommand.Command = new List<object>();
                            oTCPCommand.Command.Add(result.ToString());
                            return TCPIPServer.TCPIPCommand.SerializeCommand(oTCPCommand);
                        }
                        else
                        {
                            // Results that have a ToJSON method are sent as that JSON. A
                            // List<string> becomes a command with one element per string. A result
                            // of any other type falls through to the empty reply.
                            if (result.GetType().GetMethod("ToJSON") != null)
                            {
                                return (string)result.GetType().GetMethod("ToJSON").Invoke(result, null);
                            }
                            if (result.GetType() == typeof(List<string>))
                            {
                                TCPIPServer.TCPIPCommand oTCPCommand = new TCPIPServer.TCPIPCommand();
                                oTCPCommand.Command = new List<object>();
                                foreach(string HW in result as List<string>)
                                {
                                    oTCPCommand.Command.Add(HW.ToString());
                                }
                                return TCPIPServer.TCPIPCommand.SerializeCommand(oTCPCommand);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
                // The error message names the requested method; the exception detail is not shown.
                FWAppObj.ShowMessage("Error in calling " + oCommand.Command[1]?.ToString(), "Error", "OK");
            }
            finally
            {
            }
            return "";
        }
    }
}
