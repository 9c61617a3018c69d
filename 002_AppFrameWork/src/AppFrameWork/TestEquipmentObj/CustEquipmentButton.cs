/*
 * Implements the per-equipment buttons of the equipment setup panel as one Button subclass whose
 * click action depends on its ButtonType. SetButtonProperty must run first: it stores the
 * equipment record, the owning panel and that panel's table, which the edit and delete actions
 * use. The connect action connects the instrument through the static Equipment.GetEquipment lookup
 * by ID. For equipment that needs installed files, it then finds a remote proxy port in the UDP
 * listener's dictionary, queries the proxy over TCP and reports the outcome through the button
 * image and message boxes. SendCommandAndReadReturnData carries each one-shot TCP exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppFrameWork.ControlObjects;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.Net.Sockets;
using AppFrameWork.TCPIPServer;
using System.Threading;


namespace AppFrameWork.TestEquipmentObj
{
    public class CustEquipmentButton : System.Windows.Forms.Button
    {
        /// <summary>
        /// Passed by ref to the edit dialog, so the dialog may update or replace the record held by
        /// this button.
        /// </summary>
        public EquipmentInfo EquipmentObj;
        public ButtonType ButtonType;

        /// <summary>
        /// Set only by SetButtonProperty; an edit or delete click before that call finds these
        /// null.
        /// </summary>
        private PanelEquipmentSetup PanelEquipment;
        private EquimentTable EquipmentTable;

        /// <summary>
        /// Must be called before the button is clicked; the table is fetched once here, so later
        /// clicks use the reference stored now.
        /// </summary>
        public void SetButtonProperty(EquipmentInfo oEquipment, ButtonType oButtonType, PanelEquipmentSetup oPanel)
        {
            this.EquipmentObj = oEquipment;
            this.ButtonType = oButtonType;
            this.PanelEquipment = oPanel;
            this.EquipmentTable = oPanel.GetEquipmentTable();
        }

        private string GetIPAddressFromResource(string resource)
        {
            try
            {
                if (resource.Trim().ToLower() == "localhost")
                {
                    return resource;
                }

                // Use regular expression to match an IP address in the string
                string pattern = @"\b(?:\d{1,3}\.){3}\d{1,3}\b";
                System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(resource, pattern);

                if (match.Success)
                {
                    return match.Value;
                }

                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        /// <summary>
        /// Returns the third colon-separated field of a proxy announcement, e.g. "x:y:5025" gives
        /// "5025". With fewer than three fields the index fails, the error is logged and "0" is
        /// returned, which the caller reads as no proxy found.
        /// </summary>
        private string GetUDPRemoteProxyPortFromData(string data)
        {
            try
            {
                string[] words = data.Split(':'); 
                return words[2];
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Error GetUDPRemoteProxyPortFromData: " + ex.Message);
                return "0";
            }
        }
        /// <summary>
        /// The base click handling runs first, then at most one branch applies, since the four
        /// checks compare ButtonType against distinct values.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            //show modify equipment dialog
            if (this.ButtonType == ButtonType.EditButton)
            {
                DlgAddEquipment dlgAdd = new DlgAddEquipment();

                dlgAdd.InitializeDialogByEquipmentObj(EquipmentObj);

                // The record is only written back on OK, but the list is refreshed after either
                // outcome.
                if (DialogResult.OK == dlgAdd.ShowDialog())
                {
                    dlgAdd.UpdateEquipmentObjFromDialog(ref this.EquipmentObj);
                }
                this.PanelEquipment.UpdateEquipmentList();
            }

            //delete button
            if (this.ButtonType == ButtonType.DeleteButton)
            {
                // Removes the record from the table obtained in SetButtonProperty, then asks the
                // panel to rebuild its list.
                this.EquipmentTable.RemoveEquipment(this.EquipmentObj);
                this.PanelEquipment.UpdateEquipmentList();
            }

            //connet button
            if (this.ButtonType == ButtonType.ConnectButton)
            {
                // Every step looks the equipment up again by ID; a failed Connect shows the
                // disconnected image and skips all further checks.
                if (Equipment.GetEquipment(EquipmentObj.ID).Connect() == true)
                {
                    try
                    {
                        string strVendorName = Equipment.GetEquipment(EquipmentObj.ID).GetVendorName();

                        // The vendor name read from the device is passed back to CheckDevice; only
                        // when it passes is the connected image shown, otherwise the disconnected
                        // image.
                        if (Equipment.GetEquipment(EquipmentObj.ID).CheckDevice(strVendorName))
                        {
                            this.Image = AppFrameWork.Properties.Resources.btnConnect;

                            // The remote proxy checks below run only for equipment marked as
                            // needing installed files; for other equipment the connected image is
                            // the final state.
                            if (Equipment.GetEquipment(EquipmentObj.ID).EquipmentRequireInstallFile == true)
                            {

                                try
                                {
                                    // The port is reset so that every click rediscovers it, which
                                    // makes the following == 0 test always true.
                                    Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort = 0;

                                    bool bUDPSuccess = true;

                                    if (Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort == 0) // Try to look for Remote Proxy, if not found, give warning
                                    {
                                        string strResourceName = GetIPAddressFromResource(Equipment.GetEquipment(EquipmentObj.ID).ResourceName);
                                        // With no address in the resource name, bUDPSuccess is
                                        // cleared and every later proxy check is skipped, leaving
                                        // the connected image.
                                        if (strResourceName != "")
                                        {
                                            // The loop does not stop at a match, so if several
                                            // senders match, the port from the last one enumerated
                                            // is kept; only the first packet stored for a sender
                                            // is parsed.
                                            foreach (var entry in UDP.UDPRemoteProxyDataListener.RemoteProxyDataDictionary)
                                            {
                                                if (strResourceName.Trim() == entry.Key.Address.ToString().Trim() || (strResourceName.Trim().ToLower() == "localhost" && (System.Net.IPAddress.IsLoopback(entry.Key.Address) || System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()).Contains(entry.Key.Address))))
                                                {
                                                    string strRemoteProxyInfo = entry.Value[0].PacketData;

                                                    // Convert.ToInt32 throws on a non-numeric field;
                                                    // that exception reaches the outer catch, which only
                                                    // logs it.
                                                    Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort = Convert.ToInt32(GetUDPRemoteProxyPortFromData(strRemoteProxyInfo));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            bUDPSuccess = false;
                                        }
                                    }

                                    if (bUDPSuccess)
                                    {
                                        // A port still at 0 means no matching sender was found or
                                        // its packet gave "0"; the button shows the partial image
                                        // and the user is asked to start the proxy.
                                        if (Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort == 0)
                                        {
                                            FWDebug.Print("Error connecting to Remote Proxy " + Equipment.GetEquipment(EquipmentObj.ID).ResourceName + ", Port " + Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort.ToString());
                                            this.Image = AppFrameWork.Properties.Resources.btnConnectPartial;
                                            FWAppObj.ShowMessage("BRIVATRA Remote Proxy Application is not detected. Please ensure BRIVATRA Remote Proxy is started.", "Remote Proxy is not detected", "OK");
                                        }
                                        else
                                        {
                                            try
                                            {
                                                TcpClient tcpRemoteProxyClient = new TcpClient();
                                                tcpRemoteProxyClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                                                string strIPAddress = GetIPAddressFromResource(Equipment.GetEquipment(EquipmentObj.ID).ResourceName);

                                                // Same extraction as above, so this normally
                                                // succeeds; an empty result shows the disconnected
                                                // image.
                                                if (strIPAddress != "")
                                                {
                                                    // Connect blocks until the TCP handshake completes
                                                    // or throws; a refused connection lands in the catch
                                                    // below, which shows the disconnected image.
                                                    tcpRemoteProxyClient.Connect(strIPAddress, Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort);
                                                    Thread.Sleep(10);
                                                    if (tcpRemoteProxyClient.Connected)
                                                    {
                                                        // The identification query's reply is only logged;
                                                        // it does not affect the button state.
                                                        TCPIPCommand oCommand = new TCPIPCommand();
                                                        oCommand.Command = new List<object>();
                                                        oCommand.Command.Add("*IDN?");
                                                        string strResponse = this.SendCommandAndReadReturnData(tcpRemoteProxyClient, oCommand);
                                                        FWDebug.Print("Remote Proxy response: " + strResponse);
                                                    }

                                                    string strFilePath = Equipment.GetEquipment(EquipmentObj.ID).GetSavedFilePath();

                                                    // A fresh client is needed because
                                                    // SendCommandAndReadReturnData closes the client it
                                                    // is given after reading the reply.
                                                    tcpRemoteProxyClient = new TcpClient();

                                                    tcpRemoteProxyClient.Connect(strIPAddress, Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort);
                                                    Thread.Sleep(10);
                                                    if (tcpRemoteProxyClient.Connected)
                                                    {
                                                        TCPIPCommand oCommand = new TCPIPCommand();
                                                        oCommand.Command = new List<object>();
                                                        // The command list holds a file command name, the
                                                        // operation name and the path, and is serialized as
                                                        // one JSON request.
                                                        oCommand.Command.Add("BRIVATRAFileCommand");
                                                        oCommand.Command.Add("FolderExists");
                                                        oCommand.Command.Add(strFilePath);
                                                        FWDebug.Print("Query: BRIVATRAFileCommand; FolderExists; " + strFilePath);
                                                        string strResponse = this.SendCommandAndReadReturnData(tcpRemoteProxyClient, oCommand);
                                                        // Only the exact reply "False" marks the
                                                        // installation as incomplete; any other reply,
                                                        // including an empty one, leaves the connected
                                                        // image.
                                                        if (strResponse == "False")
                                                        {
                                                            this.Image = AppFrameWork.Properties.Resources.btnConnectPartial;
                                                            FWAppObj.ShowMessage("Installation files not found in " + EquipmentObj.ID + ". Please ensure all requires files are installed.", "Installation Incomplete", "OK");
                                                        }

                                                        FWDebug.Print("Remote Proxy response: " + strResponse); 
                                                    }
                                                }
                                                else
                                                {
                                                    FWDebug.Print("Error connecting to Remote Proxy " + Equipment.GetEquipment(EquipmentObj.ID).ResourceName + ", Port " + Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort.ToString());
                                                    this.Image = AppFrameWork.Properties.Resources.btnDisconnect;
                                                    FWAppObj.ShowMessage("Remote Proxy is not detected. Please ensure Remote Proxy is enabled at equipment", "Remote Proxy is not detected", "OK");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                FWDebug.Print("Error connecting to Remote Proxy " + Equipment.GetEquipment(EquipmentObj.ID).ResourceName + ", Port " + Equipment.GetEquipment(EquipmentObj.ID).EquipmentRemoteProxyPort.ToString());
                                                this.Image = AppFrameWork.Properties.Resources.btnDisconnect;
                                                FWAppObj.ShowMessage("Remote Proxy is not detected. Please ensure Remote Proxy is enabled at equipment", "Remote Proxy is not detected", "OK");
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors from parsing the port or from the discovery loop end
                                    // here and are only logged, so the button keeps whatever image
                                    // it had at that point.
                                    FWDebug.PrintLine("Remote Proxy Connection Error: " + ex.Message);
                                }
                            }
                        }
                        else
                            this.Image = AppFrameWork.Properties.Resources.btnDisconnect;

                    }
                    catch (Exception ex)
                    {
                        // Failures while reading the vendor name or checking the device end here;
                        // this path does not change the button image.
                        FWAppObj.ShowMessage("Error in establising connection with Equipment", "Error", "OK");
                    }

                }
                else
                    this.Image = AppFrameWork.Properties.Resources.btnDisconnect;
            }

            // Keeps at most one IO command window per equipment ID in the static
            // FormIOCommand.lCommandForm list, which is created on first use.
            if (this.ButtonType == ButtonType.EquipmentIOButton)
            {
                // 1. Find Supported Vendors
                string strVendorName = this.EquipmentObj.SupportedVendors[0];
                // 2. Find Resource
                string strResourceName = this.EquipmentObj.ID;

                if (FormIOCommand.lCommandForm == null)
                    FormIOCommand.lCommandForm = new List<FormIOCommand>();
                
                bool bFound = false;
                // The list is changed inside the foreach, which works only because the loop breaks
                // right after Remove.
                foreach (FormIOCommand oCommandForm in FormIOCommand.lCommandForm)
                {
                    if (oCommandForm.EquipmentID == this.EquipmentObj.ID)
                    {
                        // A visible window is brought to the front; a hidden one counts as not
                        // found and is replaced by a new window. In both cases the matching entry
                        // leaves the list.
                        if (oCommandForm.Visible)
                        {
                            oCommandForm.Activate();
                            bFound = true;
                        }
                        FormIOCommand.lCommandForm.Remove(oCommandForm);
                        break;
                    }
                }
                if(bFound == false)
                {
                    FormIOCommand oFIOC = new FormIOCommand();
                    oFIOC.EquipmentID = this.EquipmentObj.ID;
                    oFIOC.Show();
                    FormIOCommand.lCommandForm.Add(oFIOC);
                }
            }
        }

        /// <summary>
        /// Sends one command and reads its reply over a connection used for this exchange only. The
        /// command is JSON-serialized and ASCII-encoded, so any non-ASCII character is sent as '?',
        /// and the reply is decoded as UTF-8.
        /// </summary>
        private string SendCommandAndReadReturnData(TcpClient tcpClient, TCPIPCommand oCommand)
        {
            NetworkStream serverStream = tcpClient.GetStream();
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            
            string strCommand = AppFrameWork.JSONSerializer.Serialize(oCommand);
            byte[] outStream = asciiEncoding.GetBytes(strCommand);
            
            serverStream.Write(outStream, 0, outStream.Length);
            int BufferSize = 100000;
            
            byte[] inStream = new byte[BufferSize];
            List<byte> lBytes = new List<byte>();

            while(true)
            {
                // Read returns 0 only when the remote side closes the connection, so the reply
                // ends at connection close and the call blocks until then; chunks of at most
                // 100000 bytes are joined in order.
                int numBytesReadThisTime = serverStream.Read(inStream, 0, BufferSize);
                if(numBytesReadThisTime != 0)
                {
                    lBytes.AddRange(inStream.Take(numBytesReadThisTime).ToArray());
                }
                if(numBytesReadThisTime == 0)
                {
                    break;
                }
            }
            // Closing here means the caller cannot reuse tcpClient for another command.
            tcpClient.Close();

            return Encoding.UTF8.GetString(lBytes.ToArray());
        }
    }
}
