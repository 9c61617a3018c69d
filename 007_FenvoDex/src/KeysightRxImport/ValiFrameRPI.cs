/*
 * Client for a remote procedure server reached over TCP/IP with JSON commands. Most calls build a
 * list of target, "STATIC", method name and arguments, send it to IPAddress:PORT_No and read the
 * first element of the reply. RunTest starts a procedure by ID, polls every two seconds until it
 * is complete and records the ID. GetXmlResult then fetches that run's XML, saves it, parses it
 * with VFResults and writes the outcome, parameters, tables and file into the result report. A
 * user stop during polling sends Abort before being rethrown.
 */
using System;
using AppFrameWork.TCPIPServer;
using AppFrameWork.TestListObj;
using System.Collections.Generic;
using AppFrameWork;
using System.IO;

namespace FenvoDex.KeysightRxImport
{
    public class ValiFrameRPI
    {
        /// <summary>
        /// Defaults used by every call until Connect replaces them.
        /// </summary>
        public string IPAddress = "127.0.0.1";
        public string PORT_No = "53320";

        /// <summary>
        /// Only a "VoidDataType" reply counts as failure; any other reply returns true.
        /// </summary>
        public bool Connect(string strIPAddress, string strPortNo)
        {
            IPAddress = strIPAddress;
            PORT_No = strPortNo;

            TCPIPCommand oTCPIPCommand = new TCPIPCommand();
            // The probe goes to a different target name than the "VFrameRPI" commands below.
            oTCPIPCommand.Command = new List<Object>() { "GalriRio", "STATIC", "IsServerAccept" };
            var strResponse = FWAppObj.SendJSONCommandToRemoteServer(IPAddress, PORT_No, oTCPIPCommand);
            if (strResponse == "VoidDataType")
            {
                FWAppObj.ShowMessage("Error in Connecting to Remote Client", "BRIVATRA Remote Client", "OK");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prepends the fixed target, so SendCommand("RunProcedure", [7, null]) sends ["VFrameRPI",
        /// "STATIC", "RunProcedure", 7, null]. A null Params sends no arguments, and a
        /// "VoidDataType" reply returns null.
        /// </summary>
        public List<object> SendCommand(String Command, List<Object> Params)
        {
            TCPIPCommand oTCPIPCommand = new TCPIPCommand();
            var s_listParam = new List<Object>();
            s_listParam.Add(Command);
            if (Params != null)
                for (int index = 0; index < Params.Count; index++)
                {
                    s_listParam.Add(Params[index]);
                }

            oTCPIPCommand.Command = new List<object>() { "VFrameRPI", "STATIC" };
            oTCPIPCommand.Command.AddRange(s_listParam);

            var strResponse = FWAppObj.SendJSONCommandToRemoteServer(IPAddress, PORT_No, oTCPIPCommand);
            if (strResponse == "VoidDataType")
            {
                return null;
            }
            var oResponseCommand = JSONSerializer.Deserialize(typeof(TCPIPCommand), strResponse) as TCPIPCommand;
            return oResponseCommand.Command;
        }

        public bool InitApplication(string ApplicationName)
        {
            var oResults = SendCommand("InitApplication", new List<Object>() { ApplicationName });
            if (oResults == null || oResults.Count == 0 || oResults[0] == null)
                return false;
            // The first reply element is parsed as a bool, so any text other than true or false
            // throws FormatException.
            return bool.Parse(oResults[0].ToString());
        }

        public void PollTestTillFinished()
        {
            try
            {
                while (true)
                {
                    // The sleep comes before each poll, so completion is seen at most about two
                    // seconds after it happens. The loop ends only when the server answers true or
                    // an exception leaves it.
                    System.Threading.Thread.Sleep(2000);
                    FWAppObj.SetCheckCancelPoint();
                    DebugConsole.FWDebug.Print("Polling Test\n");
                    var oResults = SendCommand("PollTestComplete", null);
                    var strResult = oResults[0] as string;
                    var bResult = bool.Parse(strResult);
                    if (bResult == true)
                        break;
                }
            }
            catch (AppFrameworkUserStopException ex)
            {
                // The server is told to abort the running procedure before the stop propagates.
                SendCommand("Abort", null);
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void RunTest(int iID)
        {
            try
            {
                DebugConsole.FWDebug.Print("Running Test ID " + iID + "\n");

                // The procedure ID is sent with a null second argument.
                SendCommand("RunProcedure", new List<Object>() { iID, null });
                // Remembered so GetXmlResult can name the result file and look up the procedure
                // name.
                iCurrentID = iID;

                System.Threading.Thread.Sleep(100);
                while (true)
                {
                    System.Threading.Thread.Sleep(2000);
                    FWAppObj.SetCheckCancelPoint();
                    var oResults = SendCommand("PollTestComplete", null);
                    var strResult = oResults[0] as string;
                    var bResult = bool.Parse(strResult);
                    if (bResult == true)
                        break;
                }
            }
            catch (AppFrameworkUserStopException ex)
            {
                SendCommand("Abort", null);
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Zero until RunTest has run.
        /// </summary>
        private int iCurrentID = 0;
        public string GetXmlResult()
        {
            DebugConsole.FWDebug.Print("Getting XML result.\n");
            var oResults = SendCommand("GetXmlResult", null);
            var strResult = oResults[0] as string;
            // Names and IDs are parallel arrays. With IDs [3, 7], names ["A", "B"] and current ID
            // 7, the test name is "B"; no match leaves it empty.
            String[] oProcedureNames = GetProcedureNames();
            int[] iProcedureIDs = GetProcedureIDs();
            var strTestName = "";
            for (int index = 0; index < iProcedureIDs.Length; index++)
            {
                if (iProcedureIDs[index] == iCurrentID)
                {
                    strTestName = oProcedureNames[index];
                    break;
                }
            }

            // CreateDirectory does nothing if the folder already exists, so it can run on every
            // call.
            Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Report\\Result\\VFXml");
            var strTemp = "";
            // Condition "a,b" adds "_a__b_". During a stress run, "x=1,y=2" then adds "_x-1__y-2_"
            // after it.
            if (!string.IsNullOrEmpty(FWAppObj.GetCurrentTestCondition()))
                strTemp = "_" + FWAppObj.GetCurrentTestCondition().Replace(",", "__") + "_";
            if (PVTModuleObj.PVTStressTestPlan.IsRunStressTest)
                strTemp += "_" + FWAppObj.GetCurrentStressTestCondition().Replace("=", "-").Replace(",", "__") + "_";


            // ID 7, name "B" and condition "a,b" give Test_7_B_a__b_.xml.
            var strResultFile = FWAppObj.GetAppAppDataPath() + "\\Report\\Result\\VFXml\\Test_" + iCurrentID + "_" + strTestName + strTemp + ".xml";

            // An existing file with the same name is replaced, so repeating a test under the same
            // condition keeps only the latest result.
            StreamWriter sw = new StreamWriter(strResultFile);
            sw.WriteLine(strResult);
            sw.Close();
            sw.Dispose();

            //============Read xml result file

            DebugConsole.FWDebug.Print("Parsing Xml results.\n");

            var oVFResults = new VFResults();
            oVFResults = oVFResults.GetResultFromXml(strResultFile);

            // Anything but "Passed", including "Incomplete", is reported as "False".
            if (oVFResults.Result == "Passed")
                ReportModuleObj.ResultReport.WriteResult("True");
            else
                if (oVFResults.Result == "Failed")
                ReportModuleObj.ResultReport.WriteResult("False");
            else
                ReportModuleObj.ResultReport.WriteResult("False");

            if (oVFResults.lResultPair != null)
            {
                DebugConsole.FWDebug.Print("Writing Parameters to Report\n");
                for (int index = 0; index < oVFResults.lResultPair.Count; index++)
                {
                    ReportModuleObj.ResultReport.WriteText(oVFResults.lResultPair[index].Description, oVFResults.lResultPair[index].Value);
                }
            }

            if (oVFResults.lTables != null)
            {
                DebugConsole.FWDebug.Print("Writing Table to Report\n");
                // One TablePlot is reused: each table overwrites its fields and is titled "Table
                // 1", "Table 2" and so on in order.
                var oTablePlot = new ReportModuleObj.TablePlot();
                for (int index = 0; index < oVFResults.lTables.Count; index++)
                {
                    oTablePlot.lColumnTitle = oVFResults.lTables[index].lColumnTitle;
                    oTablePlot.lRowTitle = oVFResults.lTables[index].lRowTitle;
                    oTablePlot.lValues = oVFResults.lTables[index].lValues;
                    oTablePlot.TableMainTitle = "Table " + (index + 1);
                    // The file path returned here is what the report's table entry points to.
                    var strFile = oTablePlot.WriteToStream("Test_" + iCurrentID + "_" + strTestName + strTemp);
                    DebugConsole.FWDebug.Print("Writing Table to Report " + strFile);
                    ReportModuleObj.ResultReport.WriteTable("Table " + (index + 1), strFile);
                }
            }



            // The saved XML file itself is attached to the report, and its path is returned.
            ReportModuleObj.ResultReport.WriteData("VF Xml Result", strResultFile);
            return strResultFile;
        }

        public TestTree GetTestTree()
        {
            var oResults = SendCommand("GetTree", null);
            var strResult = oResults[0] as string;

            // The first reply element is JSON text for the test tree.
            return (TestTree)JSONSerializer.Deserialize(typeof(TestTree), strResult);
        }

        public void LoadProject(string ProjectFile)
        {
            // The reply is not checked.
            var oResults = SendCommand("LoadProject", new List<Object>() { ProjectFile });
        }

        public void SaveProject(string ProjectFile)
        {
            var oResults = SendCommand("SaveProject", new List<Object>() { ProjectFile });
        }

        public String[] GetProcedureNames()
        {
            var oResults = SendCommand("GetProcedureNames", null);
            var strResult = (string)oResults[0];
            // The reply holds the names as a JSON string array; null comes back when it does not
            // deserialize to one.
            var oProcedureNames = JSONSerializer.Deserialize(typeof(String[]), strResult) as String[];
            if (oProcedureNames != null)
                return oProcedureNames;
            return null;

        }

        public int[] GetProcedureIDs()
        {
            var oResults = SendCommand("GetProcedureIDs", null);
            var strResult = (string)oResults[0];

            var oProcedureIDs = JSONSerializer.Deserialize(typeof(int[]), strResult) as int[];
            if (oProcedureIDs != null)
                return oProcedureIDs;
            return null;
        }


        /// <summary>
        /// Builds the command directly rather than through SendCommand. A "VoidDataType" reply, or
        /// any error after a message box, yields an empty array.
        /// </summary>
        public String[] GetResults()
        {
            try
            {
                TCPIPCommand oTCPIPCommand = new TCPIPCommand();
                oTCPIPCommand.Command = new List<object>() { "VFrameRPI", "STATIC", "GetResults" };

                var strResponse = FWAppObj.SendJSONCommandToRemoteServer(IPAddress, PORT_No, oTCPIPCommand);
                if (strResponse == "VoidDataType")
                {
                    return new string[0];
                }
                var oResponseCommand = JSONSerializer.Deserialize(typeof(TCPIPCommand), strResponse) as TCPIPCommand;
                return JSONSerializer.Deserialize(typeof(String[]), oResponseCommand.Command[0].ToString()) as String[];
            }
            catch (Exception)
            {
                FWAppObj.ShowMessage("Error in Getting Results", "VF", "OK");
            }
            return new string[0];
        }

        /// <summary>
        /// Same pattern as GetResults, but lists the available applications.
        /// </summary>
        public String[] GetApplications()
        {
            try
            {
                TCPIPCommand oTCPIPCommand = new TCPIPCommand();
                oTCPIPCommand.Command = new List<object>() { "VFrameRPI", "STATIC", "GetApplications" };

                var strResponse = FWAppObj.SendJSONCommandToRemoteServer(IPAddress, PORT_No, oTCPIPCommand);
                if (strResponse == "VoidDataType")
                {
                    return new string[0];
                }
                var oResponseCommand = JSONSerializer.Deserialize(typeof(TCPIPCommand), strResponse) as TCPIPCommand;
                return JSONSerializer.Deserialize(typeof(String[]), oResponseCommand.Command[0].ToString()) as String[];
            }
            catch (Exception)
            {
                FWAppObj.ShowMessage("Error in Getting VF Applications", "VF", "OK");
            }
            return new string[0];

        }
    }
}
