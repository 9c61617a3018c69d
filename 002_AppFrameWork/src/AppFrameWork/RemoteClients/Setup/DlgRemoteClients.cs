/*
 * Manages the remote client list held in FWAppObj.RemoteClients, which every handler here reads
 * and changes directly. On load the list is read from RemoteClientList.xml in the app config
 * folder. Add and Edit open a RemoteClientConfig dialog, Remove acts on the selected entry, and
 * each then calls UpdateListBox. UpdateListBox rebuilds the list box, restores the selection and
 * calls Save, so every button click rewrites the whole file, even when a dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace AppFrameWork.RemoteClients.Setup
{
    public partial class DlgRemoteClients : DevComponents.DotNetBar.OfficeForm
    {
        public DlgRemoteClients()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Suggests the next ID as "RC" plus count+1, e.g. two clients give "RC3"; if that ID is
        /// already taken, the number is raised until it matches no existing client.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            RemoteClientConfig client = new RemoteClientConfig();

            int num = 1;

            // A missing container or a missing list counts as empty, so the first suggested ID is
            // "RC1".
            if (FWAppObj.RemoteClients == null)
            {
                num = 1;
            }
            else
            {
                if (FWAppObj.RemoteClients.Clients == null)
                {
                    num = 1;
                }
                else
                {
                    num = FWAppObj.RemoteClients.Clients.Count + 1;
                    while (FWAppObj.RemoteClients.Clients.Exists(c => c.Name == "RC" + num.ToString()))
                    {
                        num++;
                    }
                }
            }

            // The suggested ID is only prefilled; whatever the user leaves in the ID box becomes
            // the client's Name.
            client.txtID.Text = "RC" + num.ToString();

            // A client is added only on OK. The container and list are created here on first use,
            // because load may have left either one null.
            if (client.ShowDialog() == DialogResult.OK)
            {
                if (FWAppObj.RemoteClients == null)
                {
                    FWAppObj.RemoteClients = new RemoteClients();
                }

                Client NewClient = new Client(client.txtID.Text, client.txtIPAddress.Text, client.txtPortNo.Text);
                NewClient.RedirectMessage = client.chkBoxRedirectMessage.Checked;
                NewClient.WorkingDir = client.txtRemoteWorkDir.Text;
                NewClient.RedirectScriptName = client.txtRemoteScriptPath.Text;

                if (FWAppObj.RemoteClients.Clients == null)
                {
                    FWAppObj.RemoteClients.Clients = new List<Client>();
                }

                FWAppObj.RemoteClients.Clients.Add(NewClient);
            }
            // This runs even after Cancel, so the list is rebuilt and saved either way.
            UpdateListBox();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Looks up the client whose Name equals the text of the selected list item, and the
            // first match wins. With no selection or no match, selectedClient stays null and no
            // dialog opens.
            Client selectedClient = null;

            if (listBoxRemoteClient.SelectedIndex >= 0)
            {
                if (FWAppObj.RemoteClients != null)
                {
                    if (FWAppObj.RemoteClients.Clients != null)
                    {
                        foreach (Client clnt in FWAppObj.RemoteClients.Clients)
                        {
                            if (clnt.Name == listBoxRemoteClient.Items[listBoxRemoteClient.SelectedIndex].ToString())
                            {
                                selectedClient = clnt;
                                break;
                            }
                        }
                    }
                }
            }
            if (selectedClient != null)
            {
                RemoteClientConfig client = new RemoteClientConfig();

                client.txtID.Text = selectedClient.Name;
                client.txtIPAddress.Text = selectedClient.IPAddress;
                client.txtPortNo.Text = selectedClient.PortNo;
                client.chkBoxRedirectMessage.Checked = selectedClient.RedirectMessage;
                client.txtRemoteWorkDir.Text = selectedClient.WorkingDir;
                client.txtRemoteScriptPath.Text = selectedClient.RedirectScriptName;

                if (client.ShowDialog() == DialogResult.OK)
                {
                    // The Client object in the shared list is changed in place, so a renamed ID
                    // shows once UpdateListBox rebuilds the list.
                    selectedClient.Name = client.txtID.Text;
                    selectedClient.IPAddress = client.txtIPAddress.Text;
                    selectedClient.PortNo = client.txtPortNo.Text;
                    selectedClient.RedirectMessage = client.chkBoxRedirectMessage.Checked;
                    selectedClient.WorkingDir = client.txtRemoteWorkDir.Text;
                    selectedClient.RedirectScriptName = client.txtRemoteScriptPath.Text;

                }
            }
            UpdateListBox();
        }

        /// <summary>
        /// Uses the same name lookup as Edit, then removes the first matching client from the
        /// shared list.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            Client selectedClient = null;

            if (listBoxRemoteClient.SelectedIndex >= 0)
            {
                if (FWAppObj.RemoteClients != null)
                {
                    if (FWAppObj.RemoteClients.Clients != null)
                    {
                        foreach (Client clnt in FWAppObj.RemoteClients.Clients)
                        {
                            if (clnt.Name == listBoxRemoteClient.Items[listBoxRemoteClient.SelectedIndex].ToString())
                            {
                                selectedClient = clnt;
                                break;
                            }
                        }
                    }
                }
            }
            if (selectedClient != null)
            {
                FWAppObj.RemoteClients.Clients.Remove(selectedClient);
            }
            UpdateListBox();
        }

        /// <summary>
        /// Rebuilds the list box from the shared clients, skipping an object already listed. It
        /// then restores the selection by index. With no earlier selection, the first item is
        /// selected if there is one. An index past the new end selects the last item: removing the
        /// third of three leaves index 2 and count 2, so index 1 is selected. An empty list with an
        /// old index of 0 sets -1, which clears the selection. It ends by saving.
        /// </summary>
        private void UpdateListBox()
        {
            int Selected_index = listBoxRemoteClient.SelectedIndex;

            listBoxRemoteClient.Items.Clear();

            if (FWAppObj.RemoteClients != null)
            {
                if (FWAppObj.RemoteClients.Clients != null)
                {
                    foreach (Client clnt in FWAppObj.RemoteClients.Clients)
                    {
                        if (!listBoxRemoteClient.Items.Contains(clnt))
                        {
                            listBoxRemoteClient.Items.Add(clnt);
                        }
                    }
                }
            }

            if (Selected_index <= -1)
            {
                if (listBoxRemoteClient.Items.Count > 0)
                {
                    listBoxRemoteClient.SelectedIndex = 0;
                }
            }
            else
            {
                if (Selected_index < (listBoxRemoteClient.Items.Count))
                {
                    listBoxRemoteClient.SelectedIndex = Selected_index;
                }
                else
                {
                    listBoxRemoteClient.SelectedIndex = listBoxRemoteClient.Items.Count - 1;
                }
            }
            Save();
        }

        /// <summary>
        /// Writes the whole RemoteClients object to RemoteClientList.xml in the app config folder
        /// through XmlEncription.
        /// </summary>
        public void Save()
        {
            XmlEncription obj = new XmlEncription();
            obj.Serialize(FWAppObj.RemoteClients, FWAppObj.GetAppConfigPath() + "\\RemoteClientList.xml");
        }

        private void DlgRemoteClients_Load(object sender, EventArgs e)
        {
            // Loads if either the plain file or the ".BRIVATRACrypt" variant exists; the
            // deserializer is given the plain path in both cases.
            if (File.Exists(FWAppObj.GetAppConfigPath() + "\\RemoteClientList.xml")
                || File.Exists(FWAppObj.GetAppConfigPath() + "\\RemoteClientList.xml.BRIVATRACrypt"))
            {
                XmlEncription obj = new XmlEncription();
                // The result is cast with as, so anything other than a RemoteClients instance
                // leaves the shared list null.
                FWAppObj.RemoteClients = obj.DeSerialize(FWAppObj.GetAppConfigPath() + "\\RemoteClientList.xml", typeof(RemoteClients)) as RemoteClients;
                // Filling the list box also saves the loaded data straight back to the file.
                UpdateListBox();
            }
        }
    }
}
