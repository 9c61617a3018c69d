/*
 * Provides a WinForms dialog that replaces the framework's imported tests with the test list of an
 * application running on a remote scope, or keeps the connection settings without importing.
 * ScopeAppEntity carries default connection values, and GetInfoFromScopeEntity copies them into
 * the text boxes that every button handler reads. Import first collects the existing leaf nodes
 * whose TestEntity is "KeysightTx". It then checks for the remote .proj file and opens it, deletes
 * the collected nodes, and adds one measurement node per remote test under the tree root. Import
 * and Save without Import both write the box values back to ScopeAppImport.ScopeAppProjEntity.
 * Import also registers a Python event, reconfigures the UI and copies script templates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using AppFrameWork;
using Agilent.Infiniium.AppFW.Remote;

namespace FenvoDex.KeysightTxImport
{
    /// <summary>
    /// Field initializers call FWAppObj when each instance is created, so the two paths always sit
    /// under the framework path's bin\ScopeAppLib folder and ProjectName defaults to the
    /// application name.
    /// </summary>
    public class ScopeAppEntity
    {
        public string ProjectName = FWAppObj.GetAppName();
        /// <summary>
        /// The loopback default points at a scope application on the same machine.
        /// </summary>
        public string IPAddress = "127.0.0.1";
        public string VFAppName = "";
        public string RemoteConfigurationFile = FWAppObj.GetBRIVATRAFrameworkPath() + "\\bin\\ScopeAppLib\\RemoteConfig.exe.config";
        /// <summary>
        /// Names a folder, not a file, and keeps its trailing backslash.
        /// </summary>
        public string RemoteRPIDLL = FWAppObj.GetBRIVATRAFrameworkPath() + "\\bin\\ScopeAppLib\\";
    }

    public class KeysightTxImportDlg : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtProjectPath;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtIPAddress;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtRemoteRPIPath;
        private System.Windows.Forms.TextBox txtRemoteConfigPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSaveProject;
        private System.Windows.Forms.Button btnSaveWithoutImport;
        private System.ComponentModel.IContainer components = null;
        
        public KeysightTxImportDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the four boxes that Import, Save Project and Save without Import read. A null
        /// oEntity throws before any box changes.
        /// </summary>
        public void GetInfoFromScopeEntity(ScopeAppEntity oEntity)
        {
            txtIPAddress.Text = oEntity.IPAddress;
            txtProjectPath.Text = oEntity.ProjectName;
            txtRemoteConfigPath.Text = oEntity.RemoteConfigurationFile;
            txtRemoteRPIPath.Text = oEntity.RemoteRPIDLL;
        }

        /// <summary>
        /// Import's DialogResult is OK, and WinForms sets the form's DialogResult before raising
        /// Click. The dialog therefore closes after this handler unless the handler resets it to
        /// None, which only the No answer does. The early returns after error messages and the
        /// outer catch all still close the dialog with OK.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the exact strings "Yes" and "No" are tested. Any answer, No included, still
                // reaches the event, store, UI and template steps after this if/else.
                string strResult = FWAppObj.ShowMessage("This will delete all previously defined tests and replaced with test list from active application.\nWould you like to proceed?", "Test List", "YesNo");

                if (strResult == "No")
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                }
                else if (strResult == "Yes")
                {

                    // True when there is no tree or no root, in which case there is nothing to
                    // collect.
                    bool bEmptyNode = false;

                    if (FWAppObj.TestTree == null)
                        bEmptyNode = true;
                    else
                    {
                        if (FWAppObj.TestTree.Node == null)
                            bEmptyNode = true;
                    }

                    // Step 1, Find all previously defined test with KeysightTx. They are deleted
                    // once the project is open, so a failed open keeps them.
                    List<TestListObj.TestNode> lNodeFound = new List<TestListObj.TestNode>();
                    if (!bEmptyNode)
                    {
                        // From everything under the root, the loop keeps nodes whose TestEntity is
                        // "KeysightTx" and that are neither the root nor a group. These are the
                        // kind of nodes this handler creates further down.
                        List<TestListObj.TestNode> lNode = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);

                        if (lNode != null)
                        {
                            for (int i = 0; i < lNode.Count; i++)
                            {
                                if (lNode[i].TestEntity == "KeysightTx")
                                {
                                    if (lNode[i] != FWAppObj.TestTree.Node)
                                    {
                                        if (!lNode[i].IsGroup)
                                        {
                                            lNodeFound.Add(lNode[i]);
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // Step 2, Find out if project exist
                    DebugConsole.FWDebug.Print("Checking if file exist.\n");
                    // This one remote handle is reused for the file check, the project open and
                    // the test-info query.
                    IRemoteAte oRemoteAte = RemoteAteUtilities.GetRemoteAte(txtIPAddress.Text);
                    try
                    {
                        bool bFileExist = false;
                        // Project layout on the scope is
                        // C:\BRIVATRA\ScopeAppProject\<app>\<name>\<name>.proj. For example, app
                        // "A" and name "P" give ...\A\P\P.proj. A failure to open it ends the
                        // import before the local tests are deleted.
                        using (System.IO.FileStream fs = oRemoteAte.GetRemoteFile("C:\\BRIVATRA\\ScopeAppProject\\" + FWAppObj.GetAppName() + "\\" + txtProjectPath.Text + "\\" + txtProjectPath.Text + ".proj"))
                        {
                            // A null stream shows an error and returns before any node is deleted.
                            if (fs != null)
                                bFileExist = true;
                            else
                            {
                                FWAppObj.ShowMessage("Error in recalling project file " + txtProjectPath.Text + "! File Stream is empty.", "Recalling Project", "OK");
                                return;
                            }
                            fs.Close();
                        }


                        if (bFileExist)
                        {
                            OpenProjectOptions oOpenProj = new OpenProjectOptions();
                            oOpenProj.DiscardUnsaved = true;
                            oOpenProj.FullPath = "C:\\BRIVATRA\\ScopeAppProject\\" + FWAppObj.GetAppName() + "\\" + txtProjectPath.Text + "\\" + txtProjectPath.Text + ".proj";
                            oRemoteAte.OpenProjectCustom(oOpenProj);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Every exception from the file check or the open lands here, not only a
                        // missing file, and the collected nodes are kept.
                        FWAppObj.ShowMessage("Error in recalling project file " + txtProjectPath.Text + "! File is not found on Scope.", "Recalling Project", "OK");
                        return;
                    }

                    for (int i = 0; i < lNodeFound.Count; i++)
                    {
                        // Each collected node is removed from under the current root node.
                        FWAppObj.TestTree.DeleteNode(FWAppObj.TestTree.Node, lNodeFound[i]);
                    }

                    // Now once we enter this loop, load project file and get the test info.
                    // Step 3) query user test info (loop)

                    DebugConsole.FWDebug.Print("Getting Test Info.\n");
                    //get all test info
                    object[] testInfoArray = oRemoteAte.GetCurrentOptions("TestsInfo");

                    ResultOptions options = new ResultOptions();

                    if (FWAppObj.TestTree == null)
                        FWAppObj.TestTree = new TestListObj.TestTree();

                    TestListObj.TestNode oRootNode = new TestListObj.TestNode();

                    // A tree that has no root is replaced by a new TestTree instance.
                    if (FWAppObj.TestTree.Node == null)
                        FWAppObj.TestTree = new TestListObj.TestTree();

                    // When there is still no root, a group node named after the application and
                    // tagged KeysightTxRootNode becomes the root.
                    if (FWAppObj.TestTree.Node == null)
                    {
                        oRootNode.TestNodeName = FWAppObj.GetAppName();
                        oRootNode.Tag = "KeysightTxRootNode";
                        oRootNode.IsGroup = true;
                        FWAppObj.TestTree.AddNodeToTree(oRootNode);

                    }

                    // A null array adds no tests. Otherwise each TestInfo becomes one leaf
                    // measurement node that takes its group from the root node.
                    if (testInfoArray != null)
                    {
                        for (int i = 0; i < testInfoArray.Length; i++)
                        {
                            TestInfo info1 = testInfoArray[i] as TestInfo;

                            TestListObj.TestNode oNode = new TestListObj.TestNode();
                            oNode.TestNodeName = info1.Name;
                            oNode.IsGroup = false;
                            oNode.GroupName = FWAppObj.TestTree.Node.GroupName;
                            oNode.GroupTag = FWAppObj.TestTree.Node.Tag;
                            // Tag and TestParam both carry the remote test ID. For ID 12 they
                            // become "TestID_12" and "12". RunCommad names the step script that is
                            // copied into the script folder further down.
                            oNode.Tag = "TestID_" + info1.ID.ToString();
                            options.TestIds = new int[] { info1.ID };
                            oNode.ComplianceLimit = new TestListObj.ComplianceLimit();
                            oNode.ComplianceLimit.LimitType = TestListObj.LimitType.NONE;
                            oNode.TestEntity = "KeysightTx";
                            oNode.IsConditional = false;
                            oNode.TestType = TestListObj.TestType.MEASUREMENT;
                            oNode.TestParam = info1.ID.ToString();
                            oNode.RunCommad = "ScopeAppRemoteTestStep";

                            FWAppObj.TestTree.AddNodeToTree(oNode);
                        }
                    }
                }

                // This block runs after Yes and No alike. Each run appends another
                // OnLoadScopeAppProjectEvent entry without checking for an existing one, then
                // rewrites EventHandler.xml in the app config folder.
                if (EventPanelObj.FWPythonEventHandler.PythonEventMap == null)
                    EventPanelObj.FWPythonEventHandler.PythonEventMap = new EventPanelObj.EventList();

                if (EventPanelObj.FWPythonEventHandler.PythonEventMap.EventMap == null)
                    EventPanelObj.FWPythonEventHandler.PythonEventMap.EventMap = new List<EventPanelObj.EventObj>();

                {
                    EventPanelObj.EventObj oEvent = new EventPanelObj.EventObj();
                    oEvent.strEventName = "OnLoadScopeAppProjectEvent";
                    oEvent.ScriptType = "Python";
                    oEvent.strScriptName = "OnLoadScopeAppProjectEvent.py";
                    EventPanelObj.FWPythonEventHandler.PythonEventMap.EventMap.Add(oEvent);
                    XmlEncription oEncrpt = new XmlEncription();
                    oEncrpt.Serialize(EventPanelObj.FWPythonEventHandler.PythonEventMap, FWAppObj.GetAppConfigPath() + "\\EventHandler.xml");
                }

                // Now store the info for next time use.
                ScopeAppImport.ScopeAppProjEntity.IPAddress = txtIPAddress.Text;
                ScopeAppImport.ScopeAppProjEntity.ProjectName = txtProjectPath.Text;
                ScopeAppImport.ScopeAppProjEntity.RemoteConfigurationFile = txtRemoteConfigPath.Text;
                ScopeAppImport.ScopeAppProjEntity.RemoteRPIDLL = txtRemoteRPIPath.Text;

                DebugConsole.FWDebug.Print("Configuring Application UI.\n");
                // Runs after the stored values are updated, so it sees the values currently in the
                // boxes.
                ScopeAppImport.ConfigureUI();

                // Each template is copied only when absent, so an edited copy in the script folder
                // is never replaced. A missing template makes File.Copy throw into the catch
                // below.
                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\ScopeAppRemoteTestStep.py"))
                {
                    File.Copy(FWAppObj.GetBRIVATRAFrameworkPath() + "\\bin\\ScopeAppLib\\Template\\ScopeAppRemoteTestStep.py",
                        FWAppObj.GetAppScriptPath() + "\\ScopeAppRemoteTestStep.py");
                }

                if (!File.Exists(FWAppObj.GetAppScriptPath() + "\\OnReceiveScopeAppMessage.py"))
                {
                    File.Copy(FWAppObj.GetBRIVATRAFrameworkPath() + "\\bin\\ScopeAppLib\\Template\\OnReceiveScopeAppMessage.py",
                        FWAppObj.GetAppScriptPath() + "\\OnReceiveScopeAppMessage.py");
                }
            }
            catch (Exception ex)
            {
                // Reports any failure in the handler. The dialog still closes with OK.
                FWAppObj.ShowMessage("Error in Importing Scope App Module:" + ex.Message, "Import Error", "OK");
            }
        }

        private void txtIPAddress_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Asks the remote application to save its current state as a project named by the Project
        /// Name box, in the same base folder that Import builds its .proj path from, replacing an
        /// existing one. This button has no DialogResult, so the form stays open and any error only
        /// shows a message.
        /// </summary>
        private void btnSaveProject_Click(object sender, EventArgs e)
        {
            try
            {

                IRemoteAte oRemoteAte = RemoteAteUtilities.GetRemoteAte(txtIPAddress.Text);
                SaveProjectOptions saveProjOpt = new SaveProjectOptions();
                saveProjOpt.BaseDirectory = "C:\\BRIVATRA\\ScopeAppProject\\" + FWAppObj.GetAppName() + "\\";
                saveProjOpt.Name = txtProjectPath.Text;
                saveProjOpt.OverwriteExisting = true;

                oRemoteAte.SaveProjectCustom(saveProjOpt);
            }
            catch (Exception exc)
            {
                FWAppObj.ShowMessage("Error in Saving Project File", "Saving Project", "OK");
            }
        }

        private void txtProjectPath_TextChanged(object sender, EventArgs e)
        {

        }

        private void KeysightTxImportDlg_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stores the four values without touching the test tree or the scope. The button's
        /// DialogResult of OK closes the form once the warning is dismissed.
        /// </summary>
        private void btnSaveWithoutImport_Click(object sender, EventArgs e)
        {
            // Now store the info for next time use.
            ScopeAppImport.ScopeAppProjEntity.IPAddress = txtIPAddress.Text;
            ScopeAppImport.ScopeAppProjEntity.ProjectName = txtProjectPath.Text;
            ScopeAppImport.ScopeAppProjEntity.RemoteConfigurationFile = txtRemoteConfigPath.Text;
            ScopeAppImport.ScopeAppProjEntity.RemoteRPIDLL = txtRemoteRPIPath.Text;

            FWAppObj.ShowMessage("You have saved without importing test lists from Scope App.\nThis might cause potential error if test lists of Scope App in current configuration does not match previously saved test lists.", "Warning", "OK");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Import and Save without Import close the form with OK and Cancel closes it with Cancel.
        /// Save Project has no DialogResult, so it leaves the form open.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtProjectPath = new System.Windows.Forms.TextBox();
            this.btnImport = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtIPAddress = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtRemoteRPIPath = new System.Windows.Forms.TextBox();
            this.txtRemoteConfigPath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSaveProject = new System.Windows.Forms.Button();
            this.btnSaveWithoutImport = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(55, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Project Name:";
            // 
            // txtProjectPath
            // 
            this.txtProjectPath.Location = new System.Drawing.Point(198, 47);
            this.txtProjectPath.Name = "txtProjectPath";
            this.txtProjectPath.Size = new System.Drawing.Size(337, 20);
            this.txtProjectPath.TabIndex = 1;
            this.txtProjectPath.TextChanged += new System.EventHandler(this.txtProjectPath_TextChanged);
            // 
            // btnImport
            // 
            this.btnImport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnImport.Location = new System.Drawing.Point(134, 261);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(101, 54);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(55, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "IP Address:";
            // 
            // txtIPAddress
            // 
            this.txtIPAddress.Location = new System.Drawing.Point(198, 21);
            this.txtIPAddress.Name = "txtIPAddress";
            this.txtIPAddress.Size = new System.Drawing.Size(148, 20);
            this.txtIPAddress.TabIndex = 4;
            this.txtIPAddress.TextChanged += new System.EventHandler(this.txtIPAddress_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(55, 109);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "RemoteRPI DLL Path:";
            // 
            // txtRemoteRPIPath
            // 
            this.txtRemoteRPIPath.Location = new System.Drawing.Point(198, 106);
            this.txtRemoteRPIPath.Name = "txtRemoteRPIPath";
            this.txtRemoteRPIPath.Size = new System.Drawing.Size(295, 20);
            this.txtRemoteRPIPath.TabIndex = 6;
            // 
            // txtRemoteConfigPath
            // 
            this.txtRemoteConfigPath.Location = new System.Drawing.Point(198, 136);
            this.txtRemoteConfigPath.Name = "txtRemoteConfigPath";
            this.txtRemoteConfigPath.Size = new System.Drawing.Size(295, 20);
            this.txtRemoteConfigPath.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(55, 139);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(137, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Remote Configuration Path:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(460, 261);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(101, 54);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSaveProject
            // 
            this.btnSaveProject.Location = new System.Drawing.Point(554, 15);
            this.btnSaveProject.Name = "btnSaveProject";
            this.btnSaveProject.Size = new System.Drawing.Size(83, 79);
            this.btnSaveProject.TabIndex = 14;
            this.btnSaveProject.Text = "Save Current Scope App Config As Project";
            this.btnSaveProject.UseVisualStyleBackColor = true;
            this.btnSaveProject.Click += new System.EventHandler(this.btnSaveProject_Click);
            // 
            // btnSaveWithoutImport
            // 
            this.btnSaveWithoutImport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSaveWithoutImport.Location = new System.Drawing.Point(293, 261);
            this.btnSaveWithoutImport.Name = "btnSaveWithoutImport";
            this.btnSaveWithoutImport.Size = new System.Drawing.Size(101, 54);
            this.btnSaveWithoutImport.TabIndex = 15;
            this.btnSaveWithoutImport.Text = "Save without Import";
            this.btnSaveWithoutImport.UseVisualStyleBackColor = true;
            this.btnSaveWithoutImport.Click += new System.EventHandler(this.btnSaveWithoutImport_Click);
            // 
            // KeysightTxImportDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 383);
            this.Controls.Add(this.btnSaveWithoutImport);
            this.Controls.Add(this.btnSaveProject);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtRemoteConfigPath);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtRemoteRPIPath);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtIPAddress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.txtProjectPath);
            this.Controls.Add(this.label1);
            this.Name = "KeysightTxImportDlg";
            this.ShowIcon = false;
            this.Text = "Import Keysight App";
            this.Load += new System.EventHandler(this.KeysightTxImportDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
} 
