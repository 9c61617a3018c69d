/*
 * Dialog that imports a Keysight Rx test list. On Import it connects to a remote host, loads a
 * named .vfp project there and removes the KeysightRx tests and groups from the shared
 * FWAppObj.TestTree. It then adds the tree the remote side returns, registers a Python load event,
 * stores the IP and project name, calls RxAppImport.ConfigureUI and copies any missing template
 * scripts. The IP and project text boxes, which GetInfoFromRxEntity can fill, feed every remote
 * call and path. One ValiFrameRPI instance is shared by the import, save and connect handlers, and
 * each handler connects it again before use.
 */
namespace FenvoDex.KeysightRxImport
{
    using AppFrameWork;
    using AppFrameWork.DebugConsole;
    using AppFrameWork.TCPIPServer;
    using AppFrameWork.TestListObj;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    public class KeysightRxImportDlg : Form
    {
        private Button btnSaveProject;
        private Button btnCancel;
        private Button btnImport;
        private TextBox txtProjectPath;
        private Label label1;
        private Label label5;
        private ComboBox cbApplicationLists;
        private Label label2;
        private TextBox textIPAddress;
        private Button btnConnect;
        private Label label3;
        private TextBox txtGroupName;
        private ListBox lbAddedGroup;
        private Label lblAddedGroup;
        private IContainer components = null;
        /// <summary>
        /// One remote client shared by the import, save and connect handlers; each handler calls
        /// Connect on it again with the same port string "53320" before using it.
        /// </summary>
        private ValiFrameRPI ValiFameRemoteAte = new ValiFrameRPI();

        public KeysightRxImportDlg()
        {
          this.InitializeComponent();
        }

        /// <summary>
        /// Copies the entity's IP and project name into the two text boxes that every remote call
        /// and project path below is built from.
        /// </summary>
        public void GetInfoFromRxEntity(RxAppEntity oAppEntity)
        {
            this.textIPAddress.Text = oAppEntity.IPAddress;
            this.txtProjectPath.Text = oAppEntity.ProjectFileName;
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                TCPIPCommand oCommand = new TCPIPCommand();
                // ShowMessage returns the chosen button as a string, and only the exact strings
                // "No" and "Yes" are tested; any other answer skips the whole tree update but
                // still runs the event, settings and script steps after it.
                string result = FWAppObj.ShowMessage("This will delete all previously defined tests and replaced with test list from active application.\nWould you like to proceed?", "Test List", "YesNo");
                
                if (result == "No")
                {
                    // The Import button carries DialogResult.OK, which would close the dialog on
                    // click; resetting it to None keeps the dialog open after a No.
                    this.DialogResult = DialogResult.None;
                    return;
                }
                else if (result == "Yes")
                {
                    // A failed connect is reported and stops the import before any test is removed.
                    if(this.ValiFameRemoteAte.Connect(this.textIPAddress.Text, "53320"))
                    {
                        // Only the first application name is initialised; a null or empty list
                        // skips initialisation, and the project load below still runs.
                        string[] strApplications = this.ValiFameRemoteAte.GetApplications();

                        if (strApplications != null)
                        {
                            if (strApplications.Length > 0)
                            {
                                this.ValiFameRemoteAte.InitApplication(strApplications[0]);
                            }
                        }
                    }
                    else
                    {
                        FWAppObj.ShowMessage("Unable to connect to Remote PC " + this.textIPAddress.Text, "Connect", "OK");
                        return;
                    }
                                        
                    try
                    {
                        // Built from the app name and the project box, e.g. app Demo and project
                        // P1 give C:\BRIVATRA\RxAppProject\Demo\P1.vfp, which the error message
                        // below refers to as a file on the Remote PC.
                        string project_path = "C:\\BRIVATRA\\RxAppProject\\" + FWAppObj.GetAppName() + "\\" + txtProjectPath.Text + ".vfp";
                        FWDebug.Print("Loading Project File " + project_path + "\n");
                        this.ValiFameRemoteAte.LoadProject(project_path);
                        FWDebug.Print("Project Loaded\n");
                    }
                    catch(Exception)
                    {
                        FWAppObj.ShowMessage("Error in recalling project file " + txtProjectPath.Text + "! File is not found on Remote PC.\nPlease make sure required project file is present in directory C:\\BRIVATRA\\RxAppProject\\"
                            + FWAppObj.GetAppName() + "\\ of Remote PC", "Recalling Project", "OK");
                        // Stops here, before any test is removed, so the tree keeps its tests and no
                        // event, settings or scripts are written.
                        return;
                    }

                    // The tree counts as empty when it or its root node is null, and only then is
                    // the removal pass skipped.
                    bool bTreeEmpty = false;
                    if (FWAppObj.TestTree == null)
                    {
                        bTreeEmpty = true;
                    }
                    else
                    {
                        if (FWAppObj.TestTree.Node == null)
                        {
                            bTreeEmpty = true;
                        }
                    }

                    if (bTreeEmpty == false)
                    {
                        // Tests are gathered into a separate list and deleted afterwards, so the
                        // tree is not changed during the scan; only non-group KeysightRx nodes
                        // other than the root are taken, and nodes of any other entity stay.
                        List<TestNode> listAllTest = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                        List<TestNode> lstRemoveTest = new List<TestNode>();

                        if (listAllTest != null)
                        {
                            for (int i = 0; i < listAllTest.Count; i++)
                            {
                                if (listAllTest[i].TestEntity == "KeysightRx")
                                {
                                    if (listAllTest[i] != FWAppObj.TestTree.Node)
                                    {
                                        if (!listAllTest[i].IsGroup)
                                        {
                                            lstRemoveTest.Add(listAllTest[i]);
                                        }
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < lstRemoveTest.Count; i++)
                        {
                            FWAppObj.TestTree.DeleteNode(FWAppObj.TestTree.Node, lstRemoveTest[i]);
                        }

                        // Groups are fetched again after the test deletions and removed the same
                        // way, sparing the root, whose Tag and name the merge below copies into
                        // the remote root.
                        List<TestNode> listAllGroup = FWAppObj.TestTree.GetAllGroupsName(FWAppObj.TestTree.Node);
                        List<TestNode> lstRemoveGroup = new List<TestNode>();

                        if (listAllGroup != null)
                        {
                            for (int i = 0; i < listAllGroup.Count; i++)
                            {
                                if (listAllGroup[i].TestEntity == "KeysightRx")
                                {
                                    if (listAllGroup[i] != FWAppObj.TestTree.Node)
                                    {
                                        if (listAllGroup[i].IsGroup)
                                        {
                                            lstRemoveGroup.Add(listAllGroup[i]);
                                        }
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < lstRemoveGroup.Count; i++)
                        {
                            FWAppObj.TestTree.DeleteNode(FWAppObj.TestTree.Node, lstRemoveGroup[i]);
                        }
                    }
                                
                    // A failure here or in the merge goes to the outer catch after the local
                    // KeysightRx entries have already been removed.
                    TestTree vali_test_tree = this.ValiFameRemoteAte.GetTestTree();
                    FWDebug.Print("Successfully getting test tree from remote client.\n");

                    // With no local tree the remote tree is adopted whole; otherwise it is merged
                    // into the existing tree.
                    if (FWAppObj.TestTree == null)
                    {
                        FWDebug.Print("Assigning new Tree\n");
                        FWAppObj.TestTree = vali_test_tree;
                    }
                    else
                    {
                        // bCompleted is set only when the remote root has children and is passed
                        // on with the local root's Tag and name; any other case hands the remote
                        // root to AddNodeToTree unchanged.
                        bool bCompleted = false;
                        if (vali_test_tree != null)
                        {
                            if (vali_test_tree.Node != null)
                            {
                                if (vali_test_tree.Node.ListTreeNode != null)
                                {
                                    if (vali_test_tree.Node.ListTreeNode.Count != 0)
                                    {
                                        FWDebug.Print("appending Tree\n");

                                        // A local tree without a root gets a new KeysightRx group
                                        // root, tagged RxRootNode and named after the application.
                                        if (FWAppObj.TestTree.Node == null)
                                        {
                                            FWAppObj.TestTree.Node = new TestNode();
                                            FWAppObj.TestTree.Node.Tag = "RxRootNode";
                                            FWAppObj.TestTree.Node.TestNodeName = FWAppObj.GetAppName();
                                            FWAppObj.TestTree.Node.IsGroup = true;
                                            FWAppObj.TestTree.Node.TestEntity = "KeysightRx";
                                        }

                                        // Copies the local root's Tag and name into the remote
                                        // root's GroupTag and GroupName before the remote root is
                                        // passed to AddNodeToTree.
                                        vali_test_tree.Node.GroupTag = FWAppObj.TestTree.Node.Tag;
                                        vali_test_tree.Node.GroupName = FWAppObj.TestTree.Node.TestNodeName;

                                        FWAppObj.TestTree.AddNodeToTree(vali_test_tree.Node);
                                        bCompleted = true;
                                    }
                                }
                            }
                        }

                        if (!bCompleted)
                        {
                            FWDebug.Print("adding Tree Nodes\n");
                            FWAppObj.TestTree.AddNodeToTree(vali_test_tree.Node);
                        }
                    }
                }

                // Add OnLoadRxAppProjectEvent to python event DB
                if (AppFrameWork.EventPanelObj.FWPythonEventHandler.PythonEventMap == null)
                {
                    // Created only when absent, so events already in the map are kept and written
                    // back together with the new one.
                    AppFrameWork.EventPanelObj.FWPythonEventHandler.PythonEventMap = new AppFrameWork.EventPanelObj.EventList();
                }

                if (AppFrameWork.EventPanelObj.FWPythonEventHandler.PythonEventMap.EventMap == null)
                {
                    AppFrameWork.EventPanelObj.FWPythonEventHandler.PythonEventMap.EventMap = new System.Collections.Generic.List<AppFrameWork.EventPanelObj.EventObj>();
                }

                // The list is not searched first, so every import that reaches this point appends
                // a further OnLoadRxAppProjectEvent entry.
                AppFrameWork.EventPanelObj.EventObj obj = new AppFrameWork.EventPanelObj.EventObj();
                obj.strEventName = "OnLoadRxAppProjectEvent";
                obj.ScriptType = "Python";
                obj.strScriptName = "OnLoadRxAppProjectEvent.py";

                AppFrameWork.EventPanelObj.FWPythonEventHandler.PythonEventMap.EventMap.Add(obj);

                var serializer = new XmlEncription();
                // The whole map, including earlier entries, is written to EventHandler.xml in the
                // application config folder.
                serializer.Serialize(AppFrameWork.EventPanelObj.FWPythonEventHandler.PythonEventMap, FWAppObj.GetAppConfigPath() + "\\EventHandler.xml");

                // The IP and project name used for this import are stored in
                // RxAppImport.RxAppProjEntity, and then RxAppImport.ConfigureUI is called.
                RxAppImport.RxAppProjEntity.ProjectFileName = this.txtProjectPath.Text;
                RxAppImport.RxAppProjEntity.IPAddress = this.textIPAddress.Text;

                RxAppImport.ConfigureUI();

                // Each of the three template scripts is copied from the framework's
                // bin\RxAppLib\Template folder only when the app script folder lacks it, so an
                // existing copy is never overwritten.
                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\RxAppRemoteTestStep.py"))
                {
                    File.Copy(FWAppObj.GetBRIVATRAFrameworkPath() + "\\bin\\RxAppLib\\Template\\RxAppRemoteTestStep.py", FWAppObj.GetAppScriptPath() + "\\RxAppRemoteTestStep.py");
                }

                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\OnReceiveRxAppMessage.py"))
                {
                    File.Copy(FWAppObj.GetBRIVATRAFrameworkPath() + "\\bin\\RxAppLib\\Template\\OnReceiveRxAppMessage.py", FWAppObj.GetAppScriptPath() + "\\OnReceiveRxAppMessage.py");
                }

                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\RedirectRxAppMessage.py"))
                {
                    File.Copy(FWAppObj.GetBRIVATRAFrameworkPath() + "\\bin\\RxAppLib\\Template\\RedirectRxAppMessage.py", FWAppObj.GetAppScriptPath() + "\\RedirectRxAppMessage.py");
                }                
            }
            catch (Exception ex)
            {
                // Any exception not handled above, including ones from the remote tree fetch, the
                // serialization or the file copies, ends here with its message shown.
                FWAppObj.ShowMessage("Error in Importing Rx App Module. " + ex.Message, "Import Error", "OK");
            }
        }

        private void KeysightRxImportDlg_Load(object sender, EventArgs e)
        {
            try
            {
            }
            catch(Exception)
            {
                FWAppObj.ShowMessage("No Rx Application is being detected", "Rx Port", "OK");
                this.Close();
            }
        }

        /// <summary>
        /// Reads the requested name and returns null for every request.
        /// </summary>
        private Assembly domain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string name = args.Name;

            return null;
        }

        /// <summary>
        /// Asks the remote side to save its current configuration as &lt;project&gt;.vfp under
        /// C:\BRIVATRA\RxAppProject\&lt;app name&gt;\; if InitApplication returns false, a message
        /// is shown and the save does not run.
        /// </summary>
        private void btnSaveProject_Click(object sender, EventArgs e)
        {
            try
            {
                if(this.ValiFameRemoteAte.Connect(this.textIPAddress.Text, "53320"))
                {
                    string[] appList = this.ValiFameRemoteAte.GetApplications();
                    FWDebug.Print("Rx App list: " + appList[0] + "\n");
                    
                    try
                    {
                        if (appList != null)
                        {
                            if (appList.Length > 0)
                            {
                                if (!this.ValiFameRemoteAte.InitApplication(appList[0]))
                                {
                                    FWAppObj.ShowMessage("Error in initializing application. please make sure BRIVATRA Remote Client and RX Application is opened", "Error", "OK");
                                    return;
                                }
                            }
                        }
                    }
                    catch(Exception)
                    {
                        FWAppObj.ShowMessage("Error in initializing application", "Init", "OK");
                        return;
                    }
                }

                string vfp_file = "C:\\BRIVATRA\\RxAppProject\\" + FWAppObj.GetAppName() + "\\" + txtProjectPath.Text + ".vfp";

                // The folder is checked and created on this machine, and the same path string is
                // then passed to the remote SaveProject.
                if (!Directory.Exists("C:\\BRIVATRA\\RxAppProject\\" + FWAppObj.GetAppName() + "\\"))
                {
                    Directory.CreateDirectory("C:\\BRIVATRA\\RxAppProject\\" + FWAppObj.GetAppName() + "\\");
                }

                try
                {
                    this.ValiFameRemoteAte.SaveProject(vfp_file);
                }
                catch (Exception)
                {
                    // A save failure is reported here and does not reach the outer catch.
                    FWAppObj.ShowMessage("Error in saving project " + vfp_file, "Save project", "OK");
                }                
            }
            catch(Exception)
            {
                FWAppObj.ShowMessage("Error in Saving Project File", "Saving Project", "OK");
            }
        }

        /// <summary>
        /// Connects to the IP in the text box and, on success, sends a GetBuffer command with no
        /// arguments.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            if (this.ValiFameRemoteAte.Connect(this.textIPAddress.Text, "53320"))
            {
                List<object> lstReturn = this.ValiFameRemoteAte.SendCommand("GetBuffer", null);
            }
        }
       
        /// <summary>
        /// Disposes the designer components only on an explicit Dispose, then lets Form release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }        

        /// <summary>
        /// Designer layout: the save, connect, application list and group controls are created
        /// hidden, Import closes the dialog with OK and Cancel with Cancel, and the Load handler is
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSaveProject = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.txtProjectPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbApplicationLists = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textIPAddress = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtGroupName = new System.Windows.Forms.TextBox();
            this.lbAddedGroup = new System.Windows.Forms.ListBox();
            this.lblAddedGroup = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnSaveProject
            // 
            this.btnSaveProject.Location = new System.Drawing.Point(573, 111);
            this.btnSaveProject.Name = "btnSaveProject";
            this.btnSaveProject.Size = new System.Drawing.Size(83, 79);
            this.btnSaveProject.TabIndex = 25;
            this.btnSaveProject.Text = "Save Current Scope App Config As Project";
            this.btnSaveProject.UseVisualStyleBackColor = true;
            this.btnSaveProject.Visible = false;
            this.btnSaveProject.Click += new System.EventHandler(this.btnSaveProject_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(422, 318);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(101, 54);
            this.btnCancel.TabIndex = 24;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnImport
            // 
            this.btnImport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnImport.Location = new System.Drawing.Point(71, 317);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(101, 54);
            this.btnImport.TabIndex = 17;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // txtProjectPath
            // 
            this.txtProjectPath.Location = new System.Drawing.Point(174, 150);
            this.txtProjectPath.Name = "txtProjectPath";
            this.txtProjectPath.Size = new System.Drawing.Size(273, 20);
            this.txtProjectPath.TabIndex = 16;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(31, 157);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Project Name:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(31, 111);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(113, 13);
            this.label5.TabIndex = 26;
            this.label5.Text = "Available Applications:";
            this.label5.Visible = false;
            // 
            // cbApplicationLists
            // 
            this.cbApplicationLists.FormattingEnabled = true;
            this.cbApplicationLists.Location = new System.Drawing.Point(174, 111);
            this.cbApplicationLists.Name = "cbApplicationLists";
            this.cbApplicationLists.Size = new System.Drawing.Size(121, 21);
            this.cbApplicationLists.TabIndex = 27;
            this.cbApplicationLists.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 28;
            this.label2.Text = "IP Address:";
            // 
            // textIPAddress
            // 
            this.textIPAddress.Location = new System.Drawing.Point(174, 53);
            this.textIPAddress.Name = "textIPAddress";
            this.textIPAddress.Size = new System.Drawing.Size(163, 20);
            this.textIPAddress.TabIndex = 29;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(353, 32);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(80, 60);
            this.btnConnect.TabIndex = 30;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Visible = false;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(31, 194);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.TabIndex = 31;
            this.label3.Text = "Project Group:";
            this.label3.Visible = false;
            // 
            // txtGroupName
            // 
            this.txtGroupName.Location = new System.Drawing.Point(174, 191);
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Size = new System.Drawing.Size(273, 20);
            this.txtGroupName.TabIndex = 32;
            this.txtGroupName.Visible = false;
            // 
            // lbAddedGroup
            // 
            this.lbAddedGroup.FormattingEnabled = true;
            this.lbAddedGroup.Location = new System.Drawing.Point(175, 217);
            this.lbAddedGroup.Name = "lbAddedGroup";
            this.lbAddedGroup.Size = new System.Drawing.Size(272, 95);
            this.lbAddedGroup.TabIndex = 33;
            this.lbAddedGroup.Visible = false;
            // 
            // lblAddedGroup
            // 
            this.lblAddedGroup.AutoSize = true;
            this.lblAddedGroup.Location = new System.Drawing.Point(33, 217);
            this.lblAddedGroup.Name = "lblAddedGroup";
            this.lblAddedGroup.Size = new System.Drawing.Size(73, 13);
            this.lblAddedGroup.TabIndex = 34;
            this.lblAddedGroup.Text = "Added Group:";
            this.lblAddedGroup.Visible = false;
            // 
            // KeysightRxImportDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 383);
            this.Controls.Add(this.lblAddedGroup);
            this.Controls.Add(this.lbAddedGroup);
            this.Controls.Add(this.txtGroupName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.textIPAddress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbApplicationLists);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnSaveProject);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.txtProjectPath);
            this.Controls.Add(this.label1);
            this.Name = "KeysightRxImportDlg";
            this.ShowIcon = false;
            this.Text = "Import Rx App";
            this.Load += new System.EventHandler(this.KeysightRxImportDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
