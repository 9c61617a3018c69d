/*
 * Wraps one shared static remote-control object so a test framework can drive its receiver test
 * application: InitApplication subscribes the event handlers and starts the named application,
 * LoadProject opens a project, GetTree turns the remote procedures tree view into a TestTree, and
 * RunProcedure starts a single procedure without waiting for it. The ProcedureCompleted event
 * hands the XML result back through the static TestResult and ProcedureCompleted fields, which
 * callers read with PollTestComplete and GetXmlResult. Dialogs raised during a run are forwarded
 * over TCP to a server that launches a Python script, and the button index it returns is clicked
 * on the dialog. SendCommand lets a TCPIPCommand call any public static method of the class by
 * name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using BitifEye.ValiFrame.ValiFrameRemote;
using AppFrameWork;
using AppFrameWork.TestListObj;
using AppFrameWork.TCPIPServer;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Net;
using BitifEye.ValiFrame;


namespace GalriRio
{
    /// <summary>
    /// All members are static, so every caller shares one remote object and one set of run state;
    /// only one procedure can be tracked at a time.
    /// </summary>
    public class VFrameRPI
    {
        //vario parameters
        public static BitifEye.ValiFrame.ValiFrameRemote.ValiFrameRemote oVFRemote = new BitifEye.ValiFrame.ValiFrameRemote.ValiFrameRemote();
        /// <summary>
        /// Cleared by RunProcedure and set by the ProcedureCompleted handler; PollTestComplete just
        /// returns it.
        /// </summary>
        public static bool ProcedureCompleted=false;
        /// <summary>
        /// ServerIP and ServerPort give the endpoint every forwarded dialog connects to; ServerPort
        /// goes through int.Parse on each connect, so a non-numeric value makes each forwarding
        /// attempt throw.
        /// </summary>
        public static string ServerIP = "127.0.0.1";
        public static string ServerPort = "53356";
        /// <summary>
        /// Reset to an empty string when a run starts, so GetXmlResult returns "" until the
        /// completion handler stores the new XML.
        /// </summary>
        public static string TestResult="";
        /// <summary>
        /// -1 lets the OS choose the local port; after the first CallPythonScript connection it
        /// holds that port, so later calls bind the same one.
        /// </summary>
        public static int PortNo = -1;

        /// <summary>
        /// Returns the same constant text on every call and reads no state.
        /// </summary>
        public static string GetBuffer()
        {
            return "Testing";
        }
        /// <summary>
        /// The exception is printed and rethrown, so a SendCommand caller receives it as
        /// "Exception:" text rather than an empty list.
        /// </summary>
        public static string[] GetApplications()
        {
            try
            {
                FWRPIObj.Print("Getting Applications");
                return (oVFRemote.GetApplications());
            }
            catch (Exception ex)
            {
                FWRPIObj.Print(ex.Message);
                throw ex;
            }

        }
        /// <summary>
        /// Failures are only printed, never rethrown, so a caller cannot tell a failed save from a
        /// successful one.
        /// </summary>
        public static void SaveProject(string strFilePath)
        {
            try
            {
                
                oVFRemote.SaveProject(strFilePath);
            }
            catch (Exception ex)
            {
                FWRPIObj.Print("Error Saving File." + ex.Message);
            }
        }

        /// <summary>
        /// Subscribed in InitApplication but empty, so log entries from the remote object are
        /// dropped.
        /// </summary>
        public static void m_VfRemote_LogChanged(string logEntry)
        {

        }
        public static string GetXmlResult()
        {
            return (TestResult);
        }

        /// <summary>
        /// The result is stored before the flag is raised, so a caller that sees PollTestComplete
        /// return true and then calls GetXmlResult reads this procedure's XML.
        /// </summary>
        public static void m_VfRemote_ProcedureCompleted(int procedureId, string xmlResult)
        {
            FWRPIObj.Print("ProcComplete\n");
            TestResult = xmlResult;
            ProcedureCompleted = true;
        }
        /// <summary>
        /// Also reached indirectly when a forwarded dialog is answered with a Cancel or Abort
        /// button.
        /// </summary>
        public static void Abort()
        {
            oVFRemote.Abort();
        }
        /// <summary>
        /// Sends one fixed LaunchPythonProcess command carrying a long generated message and reads
        /// the reply, which is decoded but not used; any exception is printed and swallowed.
        /// </summary>
        public static void CallPythonScript()
        {
            try
            {
                TcpClient tcpclnt = new TcpClient();

                //If bound to a different port, check if the port is available and if so, bind it in order to avoid an ephemeral 
                //port being assigned to this client. This will allow us to have a deterministic port that
                //the server will know about ahead of time.
                if (PortNo != -1)
                {

                    // IPAddress.Any with the remembered port binds that port on every local
                    // interface before connecting.
                    var localEP = new IPEndPoint(IPAddress.Any, PortNo);
                    tcpclnt.Client.Bind(localEP);
                }

                //Over-ride the default behaviour and allow the sockets to be reused.
                //This will provide us with more fuzziness in finding open sockets.
                tcpclnt.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                //Connect to the server
                tcpclnt.Connect(ServerIP, int.Parse(ServerPort));

                // Remembers the port actually used so the next call binds to it instead of taking
                // a new one.
                PortNo = ((IPEndPoint)tcpclnt.Client.LocalEndPoint).Port;

                // A 10 ms pause before Connected is checked; if the connection is not up, nothing
                // is sent and nothing is closed.
                Thread.Sleep(10);
                if (tcpclnt.Connected == true)
                {
                    Stream stm = tcpclnt.GetStream();
                    TCPIPCommand oCommand = new TCPIPCommand();
                    string str = "\"erere rrere.rerre re ret e re re rere r re\nrFRrrrereeeerrrreee>rrerererrenreneenrenrnenrenrenrerenrereirnenerenre ";
                    // Five doublings make the message 32 times the length of the seed string
                    // above.
                    for (int i = 0; i < 5; i++)
                    {
                        str += str;
                    }
                    // Element order is target object, method name, script file, then one argument
                    // string made of two double-quoted tokens, the button set and the message.
                    oCommand.Command = new List<object>() { "FWAppObj", "LaunchPythonProcess", "RedirectRxAppMessage.py", "\"OKCancel\" \"" + str + "\"" };

                    ASCIIEncoding asen = new ASCIIEncoding();
                    // The command is serialized to JSON and encoded as ASCII, so any non-ASCII
                    // character is sent as '?'.
                    byte[] ba = asen.GetBytes(JSONSerializer.Serialize(oCommand));

                    // WriteTimeout is in milliseconds, so a blocked write can wait about 500
                    // seconds before failing.
                    stm.WriteTimeout = 500000;
                    stm.Write(ba, 0, ba.Length);

                    // A read that fills the whole 10000-byte buffer is taken as a sign that more
                    // data follows; a shorter read ends the loop. For example, a 12000-byte reply
                    // read as 10000 and then 2000 bytes collects all 12000.
                    int intMaxBuf = 10000;
                    byte[] bt = new byte[intMaxBuf];
                    List<byte> lstData = new List<byte>();
                    while (true)
                    {
                        int ret = stm.Read(bt, 0, intMaxBuf);
                        if (ret != 0)
                        {
                            lstData.AddRange(bt.Take(ret).ToArray());
                        }
                        if (ret < intMaxBuf) { break; }
                    }

                    string data = ASCIIEncoding.ASCII.GetString(lstData.ToArray());

                    stm.Read(bt, 0, intMaxBuf);


                    // Stream, socket and client are closed in that order, but only on the
                    // connected path.
                    if (stm != null)
                        stm.Close();
                    if (tcpclnt != null)
                    {
                        if (tcpclnt.Client != null)
                        {
                            tcpclnt.Client.Close();
                            
                        }
                        tcpclnt.Close();
                    }
                }
            }


            catch (Exception ex)
            {
                FWRPIObj.Print("eee");
                FWRPIObj.Print(ex.Message);
            }
        }

        /// <summary>
        /// Builds display text according to the dialog type, sends it with the button set to the
        /// server's Python script, and maps the index in the reply to a button, clicking it and
        /// setting the dialog results; a null dialogInformation does nothing.
        /// </summary>
        public static void m_VfRemote_DialogPopUp(object sender, BitifEye.ValiFrame.ValiFrameRemote.VFDialogInformation dialogInformation)
        {
            FWRPIObj.Print("DialogPopup\n");
            FWRPIObj.Print("Type =" + sender.GetType().Name);
            string strDisplayText ="";
            string strDisplayTemp ="";
            string strPrevTemp = "";

            if (dialogInformation != null)
            {
                switch (dialogInformation.DialogType)
                {
                    // Connection diagrams are shown only for the procedure started last, and a
                    // repeat of the previous dialog text is answered OK locally.
                    case VFDialogE.ConnectionDiagram:
                        FWRPIObj.Print("Connection Diagram");
                        strDisplayText = "Connection Diagram:";
                        // should only get the connection diagram text if the procedure being completed is the current test.
                        int[] arID;
                        string[] arName;


                        // Only the ID array is used here, to check that iCurrentTestID, set by
                        // RunProcedure, is a known procedure; if it is not, strDisplayTemp stays
                        // empty and an empty text is still forwarded.
                        oVFRemote.GetProcedures(out arID, out arName);

                        for (int i = 0; i < arID.Length;i++ )
                        {
                            if (arID[i]==iCurrentTestID)
                            {
                                // DialogText is preferred; the form's own Text is used only when
                                // DialogText is null or empty.
                                strDisplayTemp = dialogInformation.DialogText;

                                if (string.IsNullOrEmpty(strDisplayTemp))
                                {
                                    strDisplayTemp = dialogInformation.Dialog.Text;
                                }

                                // Double quotes become single quotes because this text is later
                                // wrapped in double quotes inside strArgs.
                                strDisplayTemp = strDisplayTemp.Replace("\"", "'");
                                // Splits on the literal rich-text control word backslash-tab and
                                // keeps the odd-indexed pieces, turning backslash-par into line
                                // breaks. For example, pieces A, B, C, D keep B and D;
                                // RemoveEmptyEntries drops empty pieces, which shifts which pieces
                                // count as odd.
                                string[] strTemp = strDisplayTemp.Split(new string[] { "\\tab" }, StringSplitOptions.RemoveEmptyEntries);
                                string strtempJam = "";

                                for (int iJam=0 ; iJam < strTemp.Length;iJam++)
                                {
                                    if (iJam % 2 ==1)
                                    {
                                    strtempJam += strTemp[iJam].Replace("\\par", "\r\n");  
                                    }
                                }
                                
                                if (!string.IsNullOrEmpty(strtempJam))
                                {
                                    // Removes colour control words (backslash, cf and digits) and
                                    // trims the result.
                                    strtempJam = System.Text.RegularExpressions.Regex.Replace(strtempJam, @"\\cf\d+", "").Trim();  
                                }
                                // If nothing is left after this cleanup, the untouched dialog text
                                // is used instead.
                                if (!string.IsNullOrEmpty(strtempJam))
                                {
                                    strDisplayTemp = strtempJam;
                                }
                                
                               
 
                            // Caps the forwarded text at 2048 characters; the break stops the
                            // search at the first matching ID.
                            strDisplayTemp = strDisplayTemp.Substring(0, Math.Min(2048, strDisplayTemp.Length));
                            break;
                            }
                        }

                        // the below statement to handle a race condition in which the connection diagram event is fired twice.
                        //try to only display the connection diagram if the connection diagram changes from the previous time. 
                        strPrevTemp = dialogInformation.DialogText;

                        if (string.IsNullOrEmpty(strPrevTemp))
                        {
                            strPrevTemp = dialogInformation.Dialog.Text;
                        }

                        // The raw dialog text, not the cleaned text, is compared with the last
                        // one; an equal text is answered OK without forwarding until LoadProject
                        // clears strPrevDialog.
                        string strCurrTemp = strPrevTemp;
                        FWRPIObj.Print("Prev Dialog:" + strPrevDialog);
                        FWRPIObj.Print("Current Dialog:" + strCurrTemp);
                        if (strPrevDialog == strCurrTemp)
                        {
                            dialogInformation.Dialog.DialogResult = DialogResult.OK;
                            return;
                        }

                        strPrevDialog = strCurrTemp;
                        break;

                    // User dialogs forward DialogText and the form text joined by a colon, with no
                    // rich-text cleanup.
                    case VFDialogE.UserDialog:
                        FWRPIObj.Print("User Dialog");
                        strDisplayText = "User Dialog:";
                        //bring up a dialog and send the result to the VF remote.
                        strDisplayTemp = dialogInformation.DialogText + ":" + dialogInformation.Dialog.Text;
                        break;
                    // Any other dialog type is forwarded the same way as a user dialog.
                    default:
                        FWRPIObj.Print("Other Dialog"); 
                        strDisplayTemp = dialogInformation.DialogText + ":" + dialogInformation.Dialog.Text;
                        break;
                }

                FWRPIObj.Print("Display Text = " + strDisplayTemp);
                FWRPIObj.Print("Button Type=" + dialogInformation.Buttons.ToString());

                try
                {
                    // A fresh connection is made for each dialog; unlike CallPythonScript, no
                    // local port is bound here.
                    TcpClient tcpclnt = new TcpClient();
                    //Over-ride the default behaviour and allow the sockets to be reused.
                    //This will provide us with more fuzziness in finding open sockets.
                    tcpclnt.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    //Connect to the server
                    tcpclnt.Connect(ServerIP, int.Parse(ServerPort));

                    Thread.Sleep(10);

                    if (tcpclnt.Connected == true)
                    {
                        Stream stm = tcpclnt.GetStream();
                        TCPIPCommand oCommand = new TCPIPCommand();
                        // Three double-quoted tokens: the Buttons value's text, the display text,
                        // and the form text. For example, OKCancel, Connect cable and Setup give
                        // "OKCancel" "Connect cable" "Setup".
                        string strArgs = "\"" + dialogInformation.Buttons.ToString() + "\" \"" + strDisplayTemp + "\" \"" + dialogInformation.Dialog.Text + "\"";

                        FWRPIObj.Print("Launching RedirectRxAppMessage.py");
                        FWRPIObj.Print("arguments=" + strArgs+"\n\n");
                        oCommand.Command = new List<object>() { "FWAppObj", "LaunchPythonProcess", "RedirectRxAppMessage.py", strArgs };

                        ASCIIEncoding asen = new ASCIIEncoding();
                        byte[] ba = asen.GetBytes(JSONSerializer.Serialize(oCommand));
                        FWRPIObj.Print("Sending command to server. IP:"+ServerIP+" Port: "+ServerPort);
                        stm.Write(ba, 0, ba.Length);
                        FWRPIObj.Print("Sent");

                        int intMaxBuf = 10000;
                        byte[] bt = new byte[intMaxBuf];
                        List<byte> lstData = new List<byte>();
                        while (true)
                        {   
                            FWRPIObj.Print("Read");
                           int ret = stm.Read(bt, 0, intMaxBuf);
                            FWRPIObj.Print("Read Done");
                            // Each read is followed by a 500 ms pause, so even a one-read reply
                            // adds half a second before the dialog is answered.
                            Thread.Sleep(500);

                            if (ret != 0)
                            {
                                lstData.AddRange(bt.Take(ret).ToArray());
                            }
                            if (ret < intMaxBuf) { break; }
                        }

                        stm.Read(bt, 0, intMaxBuf);

                        // The connection is closed before the reply is parsed, so a malformed
                        // reply cannot leave it open.
                        if (stm != null)
                            stm.Close();
                        if (tcpclnt != null)
                        {
                            if (tcpclnt.Client != null)
                            {
                                tcpclnt.Client.Close();
                            }
                            tcpclnt.Close();
                        }

                        FWRPIObj.Print("Response received");
                        string data = ASCIIEncoding.ASCII.GetString(lstData.ToArray());
                        // The first element of the reply command is expected to be the chosen
                        // button index as text; int.Parse throws on anything else, and the catch
                        // below leaves the dialog unanswered by this handler.
                        TCPIPCommand oResCommand = TCPIPCommand.Deserialize(data);
                        FWRPIObj.Print("Command:" + oResCommand.Command[0]);

                        int iPopUpResult = int.Parse(oResCommand.Command[0].ToString());
                        FWRPIObj.Print("Popup return:" + iPopUpResult);

                        // The two arrays are parallel: index 1 maps to the name Cancel and to
                        // DialogResult.Cancel, so a reply of "1" clicks the Cancel button and then
                        // aborts the run.
                        string[] buttonNames = new string[] {"OK", "Cancel","Ignore","Abort","Retry","Yes","No"};
                        DialogResult[] dialogResults = new DialogResult[] {DialogResult.OK, DialogResult.Cancel,DialogResult.Ignore,DialogResult.Abort,DialogResult.Retry,DialogResult.Yes,DialogResult.No};

                        // Only the upper bound is checked; a negative index throws on array access
                        // and ends up in the catch below.
                        if (iPopUpResult < buttonNames.Length)
                           {
                               FWRPIObj.Print("Dialog Response:" + buttonNames[iPopUpResult]);
                               Form oDialog = dialogInformation.Dialog;
                               foreach (Control oControl in oDialog.Controls)
                               {
                                   if (oControl is Button)
                                   {
                                       // Button text is matched ignoring case and surrounding
                                       // spaces; only the first matching button is clicked.
                                       if (oControl.Text.ToUpper().Trim() == buttonNames[iPopUpResult].ToUpper())
                                       {
                                           FWRPIObj.Print("Clicked Response:" + oControl.Text);
                                           ((Button)oControl).PerformClick();
                                           dialogInformation.Dialog.DialogResult = dialogResults[iPopUpResult];
                                           dialogInformation.DefaultDialogResult = dialogResults[iPopUpResult];
                                           // The run is aborted only when the button text is
                                           // exactly Cancel or Abort, compared case-sensitively.
                                           if (oControl.Text == "Cancel" || oControl.Text == "Abort") { 
                                               oVFRemote.Abort();
                                           }
                                           break;
                                       }
                                   }
                               }
                           }


                    } //if
                } //try
                catch (Exception ex)
                {
                    FWRPIObj.Print("Error in handling Dialog popup event");
                    FWRPIObj.Print(ex.Message);
                }
            }

            
        }

        /// <summary>
        /// Subscribed in InitApplication but empty, so status changes are ignored.
        /// </summary>
        public static void m_VfRemote_StatusChanged(object sender, string description)
        {

        }



        /// <summary>
        /// Each call adds another subscription to the four events, so calling it twice makes each
        /// handler run twice per event; the XML result format is set before the application is
        /// initialized.
        /// </summary>
        public static bool InitApplication(string strAppName)
        {
            FWRPIObj.Print("Initializing Application " + strAppName);
            oVFRemote.LogChanged += new BitifEye.ValiFrame.ValiFrameRemote.LogChangedEventHandler(m_VfRemote_LogChanged);
            oVFRemote.StatusChanged += new BitifEye.ValiFrame.ValiFrameRemote.StatusChangedEventHandler(m_VfRemote_StatusChanged);
            oVFRemote.ProcedureCompleted += new BitifEye.ValiFrame.ValiFrameRemote.ProcedureCompletedEventHandler(m_VfRemote_ProcedureCompleted);
            oVFRemote.DialogPopUp += new BitifEye.ValiFrame.ValiFrameRemote.DialogShowEventHandler(m_VfRemote_DialogPopUp);
            oVFRemote.SetXmlResultFormat(BitifEye.ValiFrame.ValiFrameRemote.ResultFormatE.Xml);
            

            bool bInitialized = oVFRemote.InitApplication(strAppName);
           
            
            FWRPIObj.Print("Init = "+bInitialized.ToString()+"\n");
            return (bInitialized);
        }

        /// <summary>
        /// Non-blocking; callers must poll it until it returns true.
        /// </summary>
        public static bool PollTestComplete()
        {
            return ProcedureCompleted;
        }

        /// <summary>
        /// Raw text of the last connection diagram dialog, used to answer duplicates with OK; reset
        /// by LoadProject.
        /// </summary>
        static string strPrevDialog = "";

        public static int iCurrentTestID =0;

        /// <summary>
        /// Running group counter shared by GetTree and the traversal, so group tags stay unique
        /// across the whole tree.
        /// </summary>
        static int iGroupTag = 0;

        /// <summary>
        /// Sets the current test ID, clears the previous result and the completion flag, selects
        /// only this procedure and starts the run; it returns an empty string at once, and
        /// completion arrives through ProcedureCompleted.
        /// </summary>
        public static string RunProcedure(int iD, string strPath)
        
        {
            iCurrentTestID = iD;
            string strResult = "";
            TestResult = "";
            
            ProcedureCompleted = false;

            
            FWRPIObj.Print("Running Test ID = " + iD+"\n");
            FWRPIObj.Print("Test Name = " + oVFRemote.GetProcedure(iD).Name + "\n");
            if (strPath == null)
            {
                oVFRemote.SelectProcedures(new int[] { iD });
                oVFRemote.StartRun();
            }
            else
            {

                oVFRemote.SelectProcedures(new int[] { iD });
                
                oVFRemote.StartRun();
            }
            return (strResult);
        }



        /// <summary>
        /// Clearing strPrevDialog first means the first connection diagram of the new project is
        /// always forwarded; a missing file throws, and the error is printed and rethrown.
        /// </summary>
        public static void LoadProject(string strFilePath)
        {
            try
            {
                strPrevDialog = "";
                if (File.Exists(strFilePath)==false)
                {
                    throw new Exception("Error: File " + strFilePath + " cannot be found.");
                }
                oVFRemote.LoadProject(strFilePath);

                FWRPIObj.Print("Done Loading Project file " + strFilePath);
            }
            catch (Exception ex)
            {
                FWRPIObj.Print("Error in Loading Project. "+ex.Message+"\n");
                throw (ex);
            }
        }


        //returns the wrapper test tree to import to the framework
        public static TestTree GetTree()
        {
            TestTree oTree = new TestTree();
            iGroupTag = 0;
            try
            {
                FWRPIObj.Print("Getting test tree");
                if (oVFRemote.ProceduresTreeView != null)
                {
                    if (oVFRemote.ProceduresTreeView.Nodes != null)
                    {
                        for (int iIndex = 0; iIndex < oVFRemote.ProceduresTreeView.Nodes.Count; iIndex++)
                        {
                            TestNode oTemp = new TestNode();
                            oTemp.TestEntity = "KeysightRx";
                            oTemp.IsGroup = true;
                            iGroupTag = iGroupTag + 1;
                            oTemp.TestNodeName = oVFRemote.ProceduresTreeView.Nodes[iIndex].Text;
                            oTemp.Tag = "TestGroup" + iGroupTag;
                            oTree.AddNodeToTree(oTemp);
                            FWRPIObj.Print("AddedRoot:" + oTemp.TestNodeName);
                            TraverseTreeAndCreateBRIVATRATreeNodes(oVFRemote.ProceduresTreeView.Nodes[iIndex], ref oTree, iGroupTag);
                        }
                    }
                }
                FWRPIObj.Print("Done Adding Tree");

                AppFrameWork.XmlEncription o= new XmlEncription();
                o.EncriptXml = false;
                o.Serialize(oTree, "C:\\Temp\\Testing.xml");
                FWRPIObj.Print("Done fetching test tree");

            }
            catch (Exception ex)
            {
                FWRPIObj.Print(ex.Message);


            }
            return oTree;
            
            
            
        }

        /// <summary>
        /// Children whose Tag is a procedure become compliance test nodes under the parent group;
        /// all other children become group nodes and are visited in turn, so test nodes are leaves
        /// and recursion descends only through groups.
        /// </summary>
        public static void TraverseTreeAndCreateBRIVATRATreeNodes(TreeNode oNode, ref TestTree oTree, int iGroupIndex)
        {

            if (oNode == null)
                return;
            if (oNode.Nodes == null)
                return;
            if (oNode.Nodes.Count == 0)
                return;

            if (oNode != null)
            {

                if (oNode.Nodes != null)
                {
                    

                    FWRPIObj.Print("Curr Node = " + oNode.Text);
                    for (int iIndexA = 0; iIndexA < oNode.Nodes.Count; iIndexA++)
                    {
                        bool bNodeIsTest = false;

                        try
                        {
                            // A Tag that is not an IVFProcedure gives null here, so the member
                            // access throws, the catch swallows it, and the node is treated as a
                            // group; an ID that int.Parse rejects has the same effect.
                            IVFProcedure oNodeTag = oNode.Nodes[iIndexA].Tag as IVFProcedure;
                            Int32 Procid = Int32.Parse( oNodeTag.ProcedureID.ToString());
                             string TestName= oNodeTag.Name.ToString();
                             bNodeIsTest=true;

                        }
                        catch (Exception e1) { }

                        TestNode oTemp = new TestNode();
                        
                        if (bNodeIsTest)
                        {
                            IVFProcedure oSubNodeTag = oNode.Nodes[iIndexA].Tag as IVFProcedure;
                            FWRPIObj.Print("Adding Child Node");
                            FWRPIObj.Print("Curr Node = " + oNode.Nodes[iIndexA].Text);
                            oTemp = new TestNode();
                            oTemp.TestType = AppFrameWork.TestListObj.TestType.Compliance;
                            oTemp.ComplianceLimit = new ComplianceLimit();
                            FWRPIObj.Print("Adding Limit");
                            oTemp.ComplianceLimit.LimitType = AppFrameWork.TestListObj.LimitType.NoLimit;
                            oTemp.TestEntity = "KeysightRx";
                            oTemp.GroupName = oNode.Text;
                            oTemp.GroupTag = "TestGroup" + iGroupIndex;
                            oTemp.IsGroup = false;
                            oTemp.IsConditional = false;
                            oTemp.RunCommad = "RxAppRemoteTestStep";
                            FWRPIObj.Print("Adding Procedure");
                            // A procedure named Jitter with ID 12 gets the name Jitter(12), the
                            // tag Rx_TestID_12 and the test parameter 12.
                            oTemp.TestNodeName = oSubNodeTag.Name + "("+ oSubNodeTag.ProcedureID +")";
                            oTemp.Tag = "Rx_TestID_" + oSubNodeTag.ProcedureID;
                            oTemp.TestParam = oSubNodeTag.ProcedureID.ToString();
                            FWRPIObj.Print(oTemp.GroupName + ":" + oTemp.TestNodeName);
                            FWRPIObj.Print("Add Child Node");
                            oTree.AddNodeToTree(oTemp);
                            FWRPIObj.Print("Done Add child Node");

                        }
                        else
                        {
                            FWRPIObj.Print("Adding Child Group Node");
                            FWRPIObj.Print("Curr Node = " + oNode.Nodes[iIndexA].Text);
                            oTemp.TestEntity = "KeysightRx";
                            // GroupTag links the node to its parent group's tag, and Tag takes the
                            // next counter value so that later children can point at it.
                            oTemp.GroupTag = "TestGroup" + iGroupIndex;
                            oTemp.GroupName = oNode.Text;
                            oTemp.IsGroup = true;
                            oTemp.TestNodeName = oNode.Nodes[iIndexA].Text;
                            iGroupTag = iGroupTag + 1;
                            oTemp.Tag = "TestGroup" + iGroupTag;
                            FWRPIObj.Print("Add Group Node");
                            FWRPIObj.Print("GroupTag=" + oTemp.GroupTag);
                            FWRPIObj.Print("TestTag=" + oTemp.Tag);
                            oTree.AddNodeToTree(oTemp);
                            FWRPIObj.Print("Done Add Group Node");
                        }

                        if (bNodeIsTest == false)
                        {
                            // iGroupTag now holds the tag just assigned to this group, so its
                            // children receive it as their GroupTag.
                            TraverseTreeAndCreateBRIVATRATreeNodes(oNode.Nodes[iIndexA], ref oTree, iGroupTag);
                        }
                        
                    }
                }
            }

        }

        /// <summary>
        /// Each call fetches the procedure list afresh; only the ID array is returned.
        /// </summary>
        public static int[] GetProcedureIDs()
        {
            int[] arID;
            string[] arName;
            oVFRemote.GetProcedures(out arID, out arName);

            return (arID);

        }
        /// <summary>
        /// Fetches the list separately from GetProcedureIDs, so the two arrays come from different
        /// calls.
        /// </summary>
        public static string[] GetProcedureNames()
        {
            int[] arID;
            string[] arName;
            oVFRemote.GetProcedures(out arID, out arName);

            return (arName);

        }

        /// <summary>
        /// Returns only the procedure's name for the given ID.
        /// </summary>
        public static string GetProcedure(int ID)
        {
            VFProcedure oProc = oVFRemote.GetProcedure(ID);
            return (oProc.Name);

        }

        public static string[] GetResults()
        {
            return (oVFRemote.Results);

        }

        /// <summary>
        /// Collected once when the type is initialized; GetMethods returns public instance methods
        /// as well as static ones, including those inherited from object.
        /// </summary>
        static MethodInfo[] lStaticMethods = typeof(VFrameRPI).GetMethods();
        /// <summary>
        /// Command layout: element 2 is the method name and elements from 3 on are its arguments;
        /// element 1 is compared with STATIC but does not change anything. A method is chosen by
        /// name and argument count, first match in list order. For example, X, STATIC,
        /// GetProcedure, 7 calls GetProcedure(7). A one-element command returns null, and a
        /// two-element command fails on index 2 and returns exception text.
        /// </summary>
        public static string SendCommand(TCPIPCommand oCommand)
        {
            try
            {
                int iFirstParamIndex = 3;
                if (oCommand.Command.Count == 1)
                {
                    return (null);
                }
                Object oCurrentAppObject = null;

                if (oCommand.Command[1].ToString().ToUpper() == "STATIC")
                {
                }

                MethodInfo mInfo = null;
                if (true)
                {
                    foreach (MethodInfo oTempInfo in lStaticMethods)
                    {
                        if (oTempInfo.Name == oCommand.Command[iFirstParamIndex - 1].ToString())
                        {
                            if (oTempInfo.GetParameters().Length == oCommand.Command.Count - iFirstParamIndex)
                            {
                                mInfo = oTempInfo;
                                break;
                            }

                        }
                    }

                    if (mInfo == null)
                    {
                        return ("Exception: Method " + oCommand.Command[iFirstParamIndex - 1] + " with " + (oCommand.Command.Count - iFirstParamIndex) + " parameters are not found!");

                    }

                }


                ParameterInfo[] c = mInfo.GetParameters();
                Type t = mInfo.GetType();
                int iParameterProcCount = iFirstParamIndex;
                Object[] mParas = new Object[oCommand.Command.Count - iFirstParamIndex];

                if (c.Length == oCommand.Command.Count - iFirstParamIndex)
                {
                    foreach (ParameterInfo p in c)
                    {
                        Type pt = p.ParameterType;
                        if (pt == typeof(String))
                        {
                            // String parameters take the command element as is; an element of
                            // another type makes Invoke throw, which is reported as exception
                            // text.
                            mParas[iParameterProcCount - iFirstParamIndex] = oCommand.Command[iParameterProcCount];
                        }
                        else if (pt.IsPrimitive || pt == typeof(decimal))
                        {
                            // Primitive and decimal parameters are converted with the type's
                            // static Parse(string), such as int.Parse for "7".
                            mParas[iParameterProcCount - iFirstParamIndex] = pt.GetMethod("Parse", new Type[] { typeof(String) }).Invoke(null, new Object[] { oCommand.Command[iParameterProcCount].ToString() });
                        }
                        else
                        {
                            // Any other parameter type is read from the element's JSON text.
                            mParas[iParameterProcCount - iFirstParamIndex] = JSONSerializer.Deserialize(pt, oCommand.Command[iParameterProcCount].ToString());
                        }
                        iParameterProcCount++;
                    }
                }
                else
                {
                    return ("Exception: invalid call of " + oCommand.Command[iFirstParamIndex - 1] + ". Parameters unmatched.");
                }

                if (mInfo.DeclaringType == typeof(void))
                {
                    return ("");
                }
                // A null target works only for static methods, so a matched instance method such
                // as ToString throws and is reported as exception text; a void method returns null
                // and gives an empty string.
                Object o1 = mInfo.Invoke(oCurrentAppObject, mParas);
                if (o1 == null)
                {
                    return ("");
                }
                else
                {

                    // Strings and primitives are wrapped as their text in a one-element command;
                    // any other result is JSON-serialized first and then wrapped the same way.
                    if (o1.GetType() == typeof(string) || o1.GetType().IsPrimitive)
                    {
                        TCPIPCommand oFWCommand = new TCPIPCommand();
                        oFWCommand.Command = new List<object>();
                        oFWCommand.Command.Add(o1.ToString());
                        return (TCPIPCommand.SerializeCommand(oFWCommand));


                    }
                    else
                    {
                        TCPIPCommand oFWCommand = new TCPIPCommand();
                        oFWCommand.Command = new List<object>();
                        oFWCommand.Command.Add(JSONSerializer.Serialize(o1));
                        return (TCPIPCommand.SerializeCommand(oFWCommand));

                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are returned as text starting with "Exception:" instead of being thrown;
                // an exception thrown inside the invoked method arrives wrapped by reflection, so
                // the message is the wrapper's.
                FWRPIObj.Print(ex.Message);
                return ("Exception:" + ex.Message);
            }

        }
    }//VFrameRPI
}
