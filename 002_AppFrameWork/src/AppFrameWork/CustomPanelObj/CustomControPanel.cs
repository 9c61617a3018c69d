/*
 * Lets a developer lay out named input controls on tabbed pages, and lets a user run the action
 * bound to each button. The constructor scans a TestMethodDll folder beside the application and
 * records every type that implements IFWControlImpl. Initiaize then deserializes the saved layout
 * from CustomPage.xml into CustomPageContainer and builds one tab per CustomGUI, creating each
 * control from its SharedControlComponent. The editing handlers keep the tab pages and
 * CustomPageContainer.listCustomGUI in step, matching pages by tab text and controls by
 * ControlName, and they act on lastFocusedControl, which the mouse and focus handlers set. In user
 * mode a button click is dispatched by CodeTestType to a loaded C# type, an external script or
 * executable, or a visual script, and SavePanel writes the container back to the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

using AppFrameWork.ControlObjects;
using AppFrameWork.TestListObj;
using RunScript;

namespace AppFrameWork.CustomPanelObj
{
    /// <summary>
    /// Builds on BaseBRIVATRAPanel and implements IAppPanel. The page model lives in
    /// CustomPageContainer and the visible pages live in tabControlCustomUI, so every handler that
    /// adds, removes, renames or reorders a page must change both, or lookups by name will go
    /// wrong.
    /// </summary>
    public class CustomControPanel : BaseBRIVATRAPanel, IAppPanel
    {
        /// <summary>
        /// Holds the persisted model of all pages. LoadTemplate replaces this object with a new one
        /// when a saved file exists, so any reference to the old instance taken before Initiaize
        /// goes stale.
        /// </summary>
        public CustomPages CustomPageContainer = new CustomPages();

        /// <summary>
        /// Loads the list of control types before the designer controls are built. It then sets up
        /// the drag preview panel and the coordinate label, which come from field initializers and
        /// not from InitializeComponent.
        /// </summary>
        public CustomControPanel()
        {
            LoadCustomControlModule();

            InitializeComponent();

            mPanelDragDropEffect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            mPanelDragDropEffect.BackColor = Color.Transparent;
            mPanelDragDropEffect.Visible = false;
            mPanelDragDropEffect.Name = "TempDragPane";
            mMouseDragLocation.Name = "lblTempMouseDrag";
            mMouseDragLocation.Size = new System.Drawing.Size(100, 10);
            mMouseDragLocation.Location = new System.Drawing.Point(0, 0);

            // Runs a layout pass now that the designer controls and the extra settings above are
            // in place.
            this.ResumeLayout();

            AppPanelType = PanelType.CUSTOM;
            Icon = AppFrameWork.Properties.Resources.Properties.ToBitmap();
            HostRef = null;
            DisplayName = "Setup Configuration";

            PanelName = "SETUP";
            // Leaves the panel with no pages at this point. Saved pages arrive later, when
            // Initiaize calls LoadTemplate.
            if (CustomPageContainer.listCustomGUI != null)
                CustomPageContainer.listCustomGUI.Clear();

            // Enables the editing buttons even though the designer creates them disabled.
            // btnUserMode_Click later sets Enabled again to match the current mode.
            btnAddControl.Enabled = true;
            btnEditControl.Enabled = true;
            btnRemove.Enabled = true;
            btnAddPage.Enabled = true;
            btnRemovePage.Enabled = true;
            btnRename.Enabled = true;
            btnRight.Enabled = true;
            btnLeft.Enabled = true;

            // The field initializer sets DeveloperMode to true, but it starts as false here. The
            // button caption always names the mode that the next click switches to, so "Developer
            // Mode" means the panel is in user mode now.
            DeveloperMode = false;
            btnUserMode.Text = "Developer Mode";
        }

        /// <summary>
        /// Rebuilds the shared static list of control implementation types. The list is cleared
        /// first, so building a second panel does not add duplicate entries. If the folder is
        /// missing, the method returns with the list left empty. Errors from LoadFrom or GetTypes,
        /// such as ReflectionTypeLoadException, are not caught and propagate out of the
        /// constructor.
        /// </summary>
        void LoadCustomControlModule()
        {
            ControlObjectMethodCollections.ControlObjectListCollections.Clear();

            string strPath = FWAppObj.GetAppPath() + @"\TestMethodDll";
            if (!Directory.Exists(strPath))
                return;

            // Searches only the top level of the folder; subfolders are not scanned.
            string[] strFiles = Directory.GetFiles(strPath);
            if (strFiles == null)
                return;

            foreach (string strFile in strFiles)
            {
                // The extension test ignores case, because the name is upper-cased first: both
                // "Tests.dll" and "TESTS.DLL" are loaded.
                if (!strFile.ToUpper().EndsWith(".DLL"))
                    continue;

                Assembly assembly = Assembly.LoadFrom(strFile);
                Type[] types = assembly.GetTypes();

                foreach (Type type in types)
                {
                    // Interfaces are matched by exact type identity. A class that inherits
                    // IFWControlImpl from a base class also qualifies, and so does an interface
                    // that extends it.
                    Type[] intTypes = type.GetInterfaces();
                    foreach (Type intType in intTypes)
                    {
                        if (intType.Equals(typeof(IFWControlImpl)))
                            ControlObjectMethodCollections.ControlObjectListCollections.Add(type);
                    }
                }
            }
        }

        /// <summary>
        /// The order of steps matters. LoadTemplate must replace the container before
        /// UpdateControls builds tabs from it, and the base initialization runs last.
        /// </summary>
        public bool Initiaize(Host host)
        {
            LoadTemplate();
            UpdateControls();
            return base.Initiaize(host);
        }

        /// <summary>
        /// Searches linearly for an exact, case-sensitive name, and the first match wins, so
        /// duplicate page names resolve to the earliest page. Returns null when the list is null or
        /// nothing matches. Callers pass the selected tab's Text, which relies on tab text staying
        /// equal to CustomGUI.Name.
        /// </summary>
        CustomGUI GetCustomPage(string strName)
        {
            if (CustomPageContainer.listCustomGUI == null)
                return null;

            foreach (CustomGUI oCusGUI in CustomPageContainer.listCustomGUI)
            {
                if (oCusGUI.Name == strName)
                    return oCusGUI;
            }
            return null;
        }

        /// <summary>
        /// Adds a control to the selected page. Names must be unique across the host's PropertyBag,
        /// not only within the page lists, so a name used on any page, or by any other property, is
        /// refused.
        /// </summary>
        void btnAddControl_Click(object sender, EventArgs e)
        {
            if (tabControlCustomUI.SelectedIndex == -1)
                MessageBox.Show("Please add a page before adding control.");
            else
            {
                AddCustomControlDlg dlg = new AddCustomControlDlg();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    SharedControlComponent oNewControl = new SharedControlComponent();
                    
                    if(FWAppObj.FWHost.PropertyBag.IsExists(dlg.ControlName))
                    {
                        MessageBox.Show("Property with same name \"" + dlg.ControlName + "\" has already been added.\nControl will not be added.");
                    }
                    else
                    {
                        oNewControl.ControlName = dlg.ControlName;
                        // A blank or whitespace-only description falls back to the control name.
                        // For example, name "Port" with description "  " gets the text "Port".
                        if (dlg.ControlDescription.Trim() == "")
                            dlg.ControlDescription = dlg.ControlName;

                        oNewControl.ControlText = dlg.ControlDescription;
                        oNewControl.DefaultText = dlg.ControlDefaultText;
                        oNewControl.ControlType = dlg.ControlType;
                        oNewControl.ControlItems = dlg.Items;

                        oNewControl.AutoSize = dlg.checkBoxAutoSize.Checked;
                        // Converts the up-down's decimal value to int through its string form.
                        // This works while the value has no fractional digits: 12 becomes "12",
                        // which parses to 12.
                        oNewControl.Size = int.Parse(dlg.numericUpDownSize.Value.ToString());

                        // The wiring below reaches the same control again through GetControl(). It
                        // casts that control to CustFWButton only when ControlType is exactly
                        // "Button".
                        Control oControl = oNewControl.CreateControl();
                        // MouseClick fires both OnUpdateFocus and the MouseDown handler, so one
                        // click updates lastFocusedControl once from focus and once from the
                        // sender. Controls rebuilt by UpdateControls wire OnUpdateFocus to Enter
                        // instead.
                        oControl.MouseClick += new MouseEventHandler(OnUpdateFocus);
                        oControl.MouseDown += new MouseEventHandler(CustomControPanel_MouseDown);
                        oControl.MouseClick += new MouseEventHandler(CustomControPanel_MouseDown);

                        // Buttons take plain delegates on CustFWButton, not .NET events. The
                        // double-click delegate opens the binding editor in developer mode, and
                        // the single-click delegate runs the binding in user mode.
                        if (oNewControl.ControlType == "Button")
                        {
                            ((CustFWButton)oNewControl.GetControl()).DoubleClickEventHandler = new CustFWButton.DoubleClickEvent(oControl_DoubleClick);
                            ((CustFWButton)oNewControl.GetControl()).SingleClickEventHandler = new CustFWButton.SingleClickEvent(oControl_ButtonClick);
                            ((CustFWButton)oNewControl.GetControl()).ClickEventFunctionName = oNewControl.ClickEventFunctionName;
                        }

                        // The control goes onto the selected tab, and its model entry is found by
                        // that tab's text. listControls is created when the page gets its first
                        // control.
                        tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Controls.Add(oControl);

                        CustomGUI cgui = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
                        if (cgui.listControls == null)
                            cgui.listControls = new List<SharedControlComponent>();
                        cgui.listControls.Add(oNewControl);
                    }
                }
            }
        }

        /// <summary>
        /// Edits a button's click binding, and only in developer mode. DlgControlEvent reads its
        /// values from the button and writes them back on OK. The new function name is then copied
        /// into the model entry with the same name so that SavePanel keeps it. Only
        /// ClickEventFunctionName is copied here.
        /// </summary>
        private void oControl_DoubleClick(object sender)
        {
            CustFWButton oFWButton = (CustFWButton)sender;
            if (oFWButton.AppMode == AppMode.Developer)
            {
                DlgControlEvent dlgControlEvent = new DlgControlEvent();
                dlgControlEvent.oFWButton = oFWButton;
                dlgControlEvent.UpdateFromButton();
                if (dlgControlEvent.ShowDialog() == DialogResult.OK)
                {
                    dlgControlEvent.DownloadToButton();
                    // Looks for the button on the selected page only, so it assumes the
                    // double-clicked button sits on that page.
                    CustomGUI cgui = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
                    foreach (SharedControlComponent oTmpControl in cgui.listControls)
                    {
                        if (oTmpControl.ControlName == oFWButton.Name)
                        {
                            oTmpControl.ClickEventFunctionName = oFWButton.ClickEventFunctionName;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a button's action, and only when the button is in user mode. ClickEventFunctionName
        /// names the C# class, the script, or the executable, depending on CodeTestType.
        /// </summary>
        private void oControl_ButtonClick(object sender)
        {
            CustFWButton oFWButton = (CustFWButton)sender;
            if (oFWButton.AppMode == AppMode.User)
            {
                if (oFWButton.AppMode == AppMode.User)
                {
                    string strClassName = oFWButton.ClickEventFunctionName;
                    switch (oFWButton.CodeTestType)
                    {
                        case TestType.CSharp:
                            // Compares the text after the last dot of each type's full name,
                            // trimmed, with the function name. For example, type
                            // "Tests.Ctl.RunPump" matches "RunPump". A nested type prints as
                            // "Ns.Outer+Inner", so it matches only "Outer+Inner". There is no
                            // break, so every loaded type with that simple name is created and
                            // run, in list order.
                            foreach (Type type in ControlObjectMethodCollections.ControlObjectListCollections)
                            {
                                string[] name = type.ToString().Split('.');
                                if (name.Length > 0)
                                    if (name[name.Length - 1].Trim() == strClassName.Trim())
                                    {
                                        // Loaded types are only known to implement IFWControlImpl,
                                        // which is what the cast asks for.
                                        IFWControlImpl fwApi = (IFWControlImpl)Activator.CreateInstance(type);
                                        fwApi.RunOnClick();
                                    }
                            }
                            break;

                        case TestType.Python:
                            // Invoke runs the lambda on the panel's UI thread and blocks until it
                            // returns. The lambda returns as soon as the process has started or
                            // the missing-file message has been shown.
                            this.Invoke(new MethodInvoker(() =>
                                {
                                    ProcessStartInfo processInfo = new ProcessStartInfo();
                                    // By default this starts a fixed interpreter path, with the
                                    // quoted path of "<function name>.py" in the app script folder
                                    // as its argument. The quotes keep a path with spaces as one
                                    // argument.
                                    string strPythonProgram = @"C:\Python27\python.exe";
                                    processInfo.FileName = strPythonProgram;
                                    processInfo.Arguments = "\"" + FWAppObj.GetAppScriptPath() + @"\" + strClassName + ".py\"";
                                    // In user mode, or when the UserRunMode property equals "true"
                                    // in any letter case, a prebuilt "<function name>.exe" from
                                    // the app's bin folder runs instead, with no arguments.
                                    if (FWAppObj.AppMode == AppMode.User || (FWAppObj.GetProperty("UserRunMode").ToUpper() == "TRUE"))
                                    {
                                        strPythonProgram = FWAppObj.GetAppPath() + @"\bin\" + strClassName + ".exe";
                                        processInfo.FileName = strPythonProgram;
                                        processInfo.Arguments = "";
                                        if (!File.Exists(strPythonProgram))
                                        {
                                            // A missing file shows a message and returns without
                                            // starting anything. The reply to the message is not
                                            // read.
                                            FWAppObj.ShowMessage(strPythonProgram + " is not found. Would you like to abort test?", "Error", "OK");
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (!File.Exists(FWAppObj.GetAppScriptPath() + @"\" + strClassName + ".py"))
                                        {
                                            FWAppObj.ShowMessage(FWAppObj.GetAppScriptPath() + @"\" + strClassName + ".py is not found. Would you like to abort test?", "Error", "OK");
                                            return;
                                        }
                                    }
                                    // Output and error are redirected with no window and read in
                                    // the background so the program never stalls on a full pipe;
                                    // nothing here waits for the program to finish.
                                    processInfo.UseShellExecute = false;
                                    processInfo.RedirectStandardOutput = true;
                                    processInfo.RedirectStandardError = true;
                                    processInfo.CreateNoWindow = true;
                                    processInfo.Verb = "runas";
                                    Process process = Process.Start(processInfo);
                                    process.BeginOutputReadLine();
                                    process.BeginErrorReadLine();
                                }));
                            break;

                        case TestType.Visual:
                            // An empty function name does nothing. Otherwise the XML file of that
                            // name in the visualscripts folder is loaded.
                            if (strClassName == "")
                                break;

                            string strLocalVisualFile = FWAppObj.GetAppPath() + @"\visualscripts\" + strClassName + @".xml";
                            Main visualFW = new Main(strLocalVisualFile, "");
                            // Looks up the "&_Main_&" routine with the dictionary indexer, which
                            // throws KeyNotFoundException if the loaded script has no such
                            // routine.
                            foreach (KeyValuePair<string, object> kpair in visualFW.StateOperation.dictOverallRoutine["&_Main_&"])
                            {
                                // Matches the exact runtime type, so a subclass of usrStepStart is
                                // not treated as the start step. Only the first start step found
                                // is run, and the loaded script is disposed right after Run
                                // returns.
                                if (kpair.Value.GetType() == typeof(usrStepStart))
                                {
                                    ((usrStepStart)kpair.Value).Run();
                                    break;
                                }
                            }
                            visualFW.Dispose();
                            break;
                    }
                }
            }
        }

        bool IAppPanel.UpdateProperties()
        {
            bool bRet = true;
            try
            {
            }
            catch (Exception)
            {
                bRet = false;
            }
            return bRet;
        }

        bool IAppPanel.UpdateUI()
        {
            bool bRet = true;
            try
            {
            }
            catch (Exception)
            {
                bRet = false;
            }
            return bRet;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Accepting the drag with Move is what lets the later DragOver and DragDrop events reach
        /// this panel. The dragged data is expected to be a string holding a ControlName.
        /// </summary>
        private void CustomControPanel_DragEnter(object sender, DragEventArgs e)
        {
            currSelectedControl = (string)e.Data.GetData(typeof(System.String));
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// With false, the selected page turns gray and every control on it is put into drag-over
        /// mode, for the length of a drag. With true, the page turns white again. In both cases
        /// every control is sent to the back, so the preview panel stays on top, and its background
        /// is set to white.
        /// </summary>
        void EnableAllCurrentPageControls(bool bEnable)
        {
            if (tabControlCustomUI.SelectedIndex == -1)
                return;

            if (bEnable)
                tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].BackColor = Color.White;
            else
                tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].BackColor = Color.Gray;

            CustomGUI cGUI = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
            foreach (SharedControlComponent oSenderData in cGUI.listControls)
            {
                oSenderData.EnableControlDragOverMode(bEnable);
                oSenderData.GetControl().SendToBack();
                oSenderData.GetControl().BackColor = Color.White;
            }
        }

        Control CloneControl(Control o, string strName)
        {
            Type t = o.GetType();
            PropertyInfo[] properties = t.GetProperties();
            Control newControl = (Control)t.InvokeMember("", BindingFlags.CreateInstance, null, o, null);
            foreach (PropertyInfo p in properties)
                if (p.Name == "Name")
                    p.SetValue(newControl, strName, null);
                else
                    if (p.CanWrite)
                        p.SetValue(newControl, p.GetValue(o, null), null);

            return newControl;
        }

        /// <summary>
        /// The first DragOver of a drag, while the preview is still hidden, sets the preview up. It
        /// grays the page, finds the dragged control by name, and sizes the preview 2 pixels larger
        /// than that control in each direction, so a 100x20 control gets a 102x22 preview. Later
        /// events only move the preview.
        /// </summary>
        protected override void OnDragOver(System.Windows.Forms.DragEventArgs drgevent)
        {
            if (tabControlCustomUI.SelectedIndex == -1)
                return;

            TabPage page = tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex];
            // Shows the drag event's raw screen coordinates, before any conversion.
            mMouseDragLocation.Text = "X=" + drgevent.X.ToString() + ",Y=" + drgevent.Y.ToString();
            if (!mPanelDragDropEffect.Visible)
            {
                EnableAllCurrentPageControls(false);
                mPanelDragDropEffect.Visible = true;
                mPanelDragDropEffect.BringToFront();

                string strDecoded = (string)drgevent.Data.GetData(typeof(System.String));
                SharedControlComponent cSelected = null;
                CustomGUI cgui = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
                // The loop does not break, so if two controls share the dragged name, the last one
                // becomes cSelected and oCurrentlyEditingControl.
                foreach (SharedControlComponent oSenderData in cgui.listControls)
                {
                    if (oSenderData.ControlName == strDecoded)
                    {
                        cSelected = oSenderData;
                        oCurrentlyEditingControl = oSenderData.GetControl();
                    }

                }
                mPanelDragDropEffect.Size = new Size(cSelected.GetControl().Size.Width + 2, cSelected.GetControl().Size.Height + 2);
                mPanelDragDropEffect.Paint += new PaintEventHandler(mPanelDragDropEffect_Paint);

            }

            // Adds the preview to the selected page the first time it is needed there, so the
            // preview is positioned in that page's coordinates.
            if (!page.Controls.Contains(mPanelDragDropEffect))
            {
                page.Controls.Add(mPanelDragDropEffect);
                mPanelDragDropEffect.Visible = true;
                mPanelDragDropEffect.BackColor = Color.Transparent;
            }

            Point pt = new Point();
            // Converts the screen point, shifted by one pixel up and left, to page coordinates.
            // Example: screen (500,300) with the page's client origin at screen (400,250) puts the
            // preview at (99,49). That is one pixel short of the spot where DragDrop places the
            // control, so the preview border wraps around the control's final place.
            pt = page.PointToClient(new Point(drgevent.X - 1, drgevent.Y - 1));
            mPanelDragDropEffect.Location = new Point(pt.X, pt.Y);
            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Draws a snapshot of the control being dragged into a new bitmap of the control's size,
        /// then paints it at the preview's top-left corner, so the preview looks like the control.
        /// </summary>
        void mPanelDragDropEffect_Paint(object sender, PaintEventArgs e)
        {
            if (mPanelDragDropEffect.Visible)
            {
                Bitmap bmpTemp = new Bitmap(oCurrentlyEditingControl.Size.Width, oCurrentlyEditingControl.Size.Height);
                oCurrentlyEditingControl.DrawToBitmap(bmpTemp, new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height));
                e.Graphics.DrawImage(bmpTemp, new Point(0, 0));
            }
        }

        /// <summary>
        /// Finds the dropped control on the selected page by name and converts the drop point from
        /// screen to page coordinates. It then moves the control there and stores the point in
        /// ControlPoint so that SavePanel keeps the position. If no name matches, the page stays
        /// gray and the preview stays visible.
        /// </summary>
        private void CustomControPanel_DragDrop(object sender, DragEventArgs e)
        {
            string strDecoded = (string)e.Data.GetData(typeof(System.String));

            CustomGUI cGUI = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
            foreach (SharedControlComponent oSenderData in cGUI.listControls)
            {
                if (oSenderData.ControlName == strDecoded)
                {
                    Point point = tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].PointToClient(new Point(e.X, e.Y));
                    oSenderData.GetControl().Location = point;
                    oSenderData.ControlPoint = point;

                    EnableAllCurrentPageControls(true);
                    mPanelDragDropEffect.Visible = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Serializes the whole page model with XmlEncription to CustomPage.xml under the app
        /// config path, the same path LoadTemplate reads.
        /// </summary>
        public override void SavePanel()
        {
            XmlEncription xml = new XmlEncription();
            xml.Serialize(CustomPageContainer, FWAppObj.GetAppConfigPath() + @"\CustomPage.xml");
        }

        private void LoadTemplate()
        {
            // Loads when either the plain file or its ".BRIVATRACrypt" companion exists, but it
            // always passes the plain file name to DeSerialize. With neither file present, the
            // existing container is kept.
            if (File.Exists(FWAppObj.GetAppConfigPath() + @"\CustomPage.xml") ||
                File.Exists(FWAppObj.GetAppConfigPath() + @"\CustomPage.xml.BRIVATRACrypt"))
            {
                XmlEncription xml = new XmlEncription();
                CustomPageContainer = xml.DeSerialize(FWAppObj.GetAppConfigPath() + @"\CustomPage.xml", typeof(CustomPages)) as CustomPages;
            }
        }

        void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        /// <summary>
        /// Hides every editing button, including Save and the mode toggle, so this panel offers no
        /// way back to developer mode. Controls that already exist keep their AppMode until
        /// UpdateControls or btnUserMode_Click sets it.
        /// </summary>
        public override void DoUserMode()
        {
            DeveloperMode = false;
            btnAddControl.Visible = false;
            btnRemove.Visible = false;
            btnAddPage.Visible = false;
            btnRemovePage.Visible = false;
            btnRename.Visible = false;
            btnRight.Visible = false;
            btnLeft.Visible = false;
            btnEditControl.Visible = false;
            btnSave.Visible = false;
            btnUserMode.Visible = false;
            base.DoUserMode();
        }

        /// <summary>
        /// Flips the mode; the caption then names the mode that the next click switches to. With no
        /// pages, only the editing buttons change. Otherwise every control on every page gets the
        /// matching AppMode: developer mode makes a double-click edit a binding, and user mode
        /// makes a click run it. The Save button is never disabled here.
        /// </summary>
        void btnUserMode_Click(object sender, EventArgs e)
        {
            DeveloperMode = !DeveloperMode;
            if (DeveloperMode)
                btnUserMode.Text = "User Mode";
            else
                btnUserMode.Text = "Developer Mode";

            bool bEmpty = false;
            if (CustomPageContainer.listCustomGUI == null)
                bEmpty = true;
            if (CustomPageContainer.listCustomGUI != null)
                if (CustomPageContainer.listCustomGUI.Count == 0)
                    bEmpty = true;

            if (bEmpty)
            {
                if (DeveloperMode)
                {
                    btnAddControl.Enabled = true;
                    btnEditControl.Enabled = true;
                    btnRemove.Enabled = true;
                    btnAddPage.Enabled = true;
                    btnRemovePage.Enabled = true;
                    btnRename.Enabled = true;
                    btnRight.Enabled = true;
                    btnLeft.Enabled = true;
                }
                else
                {
                    btnEditControl.Enabled = false;
                    btnAddControl.Enabled = false;
                    btnRemove.Enabled = false;
                    btnAddPage.Enabled = false;
                    btnRemovePage.Enabled = false;
                    btnRename.Enabled = false;
                    btnRight.Enabled = false;
                    btnLeft.Enabled = false;
                }
            }
            else
            {
                foreach (CustomGUI cGUI in CustomPageContainer.listCustomGUI)
                {
                    if (DeveloperMode)
                    {
                        if (cGUI.listControls != null)
                            foreach (SharedControlComponent shControl in cGUI.listControls)
                            {
                                ((IFWControls)shControl.GetControl()).AppMode = AppMode.Developer;
                            }
                        btnEditControl.Enabled = true;
                        btnAddControl.Enabled = true;
                        btnRemove.Enabled = true;
                        btnAddPage.Enabled = true;
                        btnRemovePage.Enabled = true;
                        btnRename.Enabled = true;
                        btnRight.Enabled = true;
                        btnLeft.Enabled = true;
                    }
                    else
                    {
                        if (cGUI.listControls != null)
                            foreach (SharedControlComponent shControl in cGUI.listControls)
                            {
                                ((IFWControls)shControl.GetControl()).AppMode = AppMode.User;
                            }
                        btnEditControl.Enabled = false;
                        btnAddControl.Enabled = false;
                        btnRemove.Enabled = false;
                        btnAddPage.Enabled = false;
                        btnRemovePage.Enabled = false;
                        btnRename.Enabled = false;
                        btnRight.Enabled = false;
                        btnLeft.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Throws away every tab and rebuilds the tabs from CustomPageContainer in list order,
        /// creating each control fresh from its model entry. Setting AutoScaleMode to None stops
        /// the rebuilt layout from being rescaled, and in user mode the tab control gets a fixed
        /// 800x220 size.
        /// </summary>
        public void UpdateControls()
        {
            this.AutoScaleMode = AutoScaleMode.None;

            if (GetMode() == AppMode.User)
            {
                tabControlCustomUI.Size = new Size(800, 220);
            }

            tabControlCustomUI.TabPages.Clear();
            if (CustomPageContainer.listCustomGUI == null)
                return;

            foreach (CustomGUI cGUI in CustomPageContainer.listCustomGUI)
            {
                TabPage tabPage = new TabPage();
                tabPage.BackColor = Color.White;
                tabPage.Name = cGUI.Name;
                tabPage.Text = cGUI.Name;
                tabPage.AutoScroll = true;
                tabControlCustomUI.TabPages.Add(tabPage);
                if (cGUI.listControls == null)
                    continue;

                foreach (SharedControlComponent oSenderData in cGUI.listControls)
                {
                    // Adds to the last tab, which is always the tab created in this iteration.
                    tabControlCustomUI.TabPages[tabControlCustomUI.TabPages.Count - 1].Controls.Add(oSenderData.CreateControl());
                    oSenderData.GetControl().Location = oSenderData.ControlPoint;
                    oSenderData.GetControl().Enter += new EventHandler(OnUpdateFocus);
                    oSenderData.GetControl().MouseDown += new MouseEventHandler(CustomControPanel_MouseDown);
                    oSenderData.GetControl().MouseClick += new MouseEventHandler(CustomControPanel_MouseDown);

                    // Each control's AppMode follows the panel's DeveloperMode at the time of the
                    // rebuild.
                    if (DeveloperMode)
                        ((IFWControls)oSenderData.GetControl()).AppMode = AppMode.Developer;
                    else
                        ((IFWControls)oSenderData.GetControl()).AppMode = AppMode.User;

                    if (oSenderData.ControlType == "Button")
                    {
                        ((CustFWButton)oSenderData.GetControl()).DoubleClickEventHandler = new CustFWButton.DoubleClickEvent(oControl_DoubleClick);
                        ((CustFWButton)oSenderData.GetControl()).SingleClickEventHandler = new CustFWButton.SingleClickEvent(oControl_ButtonClick);
                        ((CustFWButton)oSenderData.GetControl()).ClickEventFunctionName = oSenderData.ClickEventFunctionName;
                        // Maps the stored type text back to CodeTestType using the exact,
                        // case-sensitive strings "CSharp", "Visual" and "Python". Any other value
                        // leaves the button's default CodeTestType in place.
                        if (oSenderData.ClickEventFunctionType == "CSharp")
                            ((CustFWButton)oSenderData.GetControl()).CodeTestType = TestType.CSharp;
                        else if (oSenderData.ClickEventFunctionType == "Visual")
                            ((CustFWButton)oSenderData.GetControl()).CodeTestType = TestType.Visual;
                        else if (oSenderData.ClickEventFunctionType == "Python")
                            ((CustFWButton)oSenderData.GetControl()).CodeTestType = TestType.Python;
                    }
                    // Applies the model's remaining properties to the newly created control after
                    // it has been placed and wired.
                    oSenderData.UpdateControl();
                }
            }
        }

        /// <summary>
        /// Removes the control that was last focused or clicked, matched by its Name against
        /// ControlName, and also removes that name's property from the host bag.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (tabControlCustomUI.SelectedIndex == -1)
                return;

            if (lastFocusedControl != null)
            {
                CustomGUI cGUI = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
                if (cGUI.listControls == null)
                    return;
                foreach (SharedControlComponent oSenderData in cGUI.listControls)
                {
                    if (oSenderData.ControlName == lastFocusedControl.Name)
                    {
                        cGUI.listControls.Remove(oSenderData);
                        FWAppObj.FWHost.PropertyBag.RemoveProperty(oSenderData.ControlName);
                        tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Controls.Remove(lastFocusedControl);
                        // Returns right after the removal, so the foreach never continues over the
                        // list it has just changed.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets lastFocusedControl to any page control that has focus, and also to the sender when
        /// the sender is one of the page controls. The loop does not stop early, so a later match
        /// overrides an earlier one. A click on the empty panel keeps whichever control has focus.
        /// </summary>
        private void CustomControPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (tabControlCustomUI.SelectedIndex == -1)
                return;

            CustomGUI cGUI = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
            if (cGUI == null)
                return;
            if (cGUI.listControls == null)
                return;

            foreach (SharedControlComponent oSenderData in cGUI.listControls)
            {
                if (oSenderData.GetControl().Focused)
                {
                    lastFocusedControl = oSenderData.GetControl();
                }
                if (sender == oSenderData.GetControl())
                {
                    lastFocusedControl = oSenderData.GetControl();
                }
            }
        }

        /// <summary>
        /// Sets lastFocusedControl to the last control on the selected page that has focus,
        /// skipping null entries and entries without a control. It needs a selected tab, because it
        /// indexes TabPages with SelectedIndex.
        /// </summary>
        void OnUpdateFocus(object sender, EventArgs e)
        {
            CustomGUI cGUI = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
            foreach (SharedControlComponent oSenderData in cGUI.listControls)
            {
                if (oSenderData == null)
                {
                    continue;
                }
                if (oSenderData.GetControl() == null)
                {
                    continue;
                }
                if (oSenderData.GetControl().Focused)
                {
                    lastFocusedControl = oSenderData.GetControl();
                }
            }
        }

        /// <summary>
        /// Adds an empty page to both the model and the tab control; an empty name is ignored.
        /// Names are not checked for duplicates, and because lookups go by name, two pages with one
        /// name both resolve to the first page's model entry.
        /// </summary>
        private void btnAddPage_Click(object sender, EventArgs e)
        {
            DlgCustomPage dlg = new DlgCustomPage();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (dlg.PageName != "")
                {
                    CustomGUI cGUI = new CustomGUI();
                    if (CustomPageContainer.listCustomGUI == null)
                        CustomPageContainer.listCustomGUI = new List<CustomGUI>();

                    CustomPageContainer.listCustomGUI.Add(cGUI);
                    cGUI.Name = dlg.PageName;
                    TabPage tabPage = new TabPage();
                    tabPage.BackColor = Color.White;
                    tabPage.Name = cGUI.Name;
                    tabPage.Text = cGUI.Name;
                    tabControlCustomUI.TabPages.Add(tabPage);
                    // Enables Add Control, since at least one page now exists.
                    btnAddControl.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Deletes a page by name. It removes the property of every control on the page from the
        /// host bag, removes the model entry, and then removes the first tab whose text matches.
        /// </summary>
        public void DeletePage(string strName)
        {
            CustomGUI cGUI = GetCustomPage(strName);
            if (cGUI.listControls != null)
                for (int i = 0; i < cGUI.listControls.Count; i++)
                    FWAppObj.FWHost.PropertyBag.RemoveProperty(cGUI.listControls[i].ControlName);

            CustomPageContainer.listCustomGUI.Remove(cGUI);

            for (int i = 0; i < tabControlCustomUI.TabPages.Count; i++)
                if (tabControlCustomUI.TabPages[i].Text == strName)
                {
                    tabControlCustomUI.TabPages[i].Controls.Clear();
                    tabControlCustomUI.TabPages.RemoveAt(i);
                    break;
                }
        }

        /// <summary>
        /// Does the same as DeletePage, but for the selected tab. The tab's controls are cleared
        /// before the tab itself is removed.
        /// </summary>
        private void btnRemovePage_Click(object sender, EventArgs e)
        {
            if (tabControlCustomUI.SelectedIndex == -1)
                return;

            CustomGUI cGUI = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
            if (cGUI.listControls != null)
                for (int i = 0; i < cGUI.listControls.Count; i++)
                    FWAppObj.FWHost.PropertyBag.RemoveProperty(cGUI.listControls[i].ControlName);

            CustomPageContainer.listCustomGUI.Remove(cGUI);
            tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Controls.Clear();
            tabControlCustomUI.TabPages.RemoveAt(tabControlCustomUI.SelectedIndex);
        }

        /// <summary>
        /// Moves the selected tab one place to the left and swaps its model entry with the entry
        /// before it, so the saved order matches the tab order. Example: tabs A,B,C with B selected
        /// (index 1) become B,A,C with index 0 selected, and the model entries at 1 and 0 swap. The
        /// first tab cannot move left.
        /// </summary>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            if (tabControlCustomUI.TabPages == null)
                return;

            if (tabControlCustomUI.TabPages.Count == 0 || tabControlCustomUI.SelectedIndex == -1)
                return;

            if (tabControlCustomUI.SelectedIndex == 0)
                return;

            int nPage = tabControlCustomUI.SelectedIndex;
            TabPage nTabPage = tabControlCustomUI.TabPages[nPage];
            tabControlCustomUI.TabPages.Remove(nTabPage);
            tabControlCustomUI.TabPages.Insert(nPage - 1, nTabPage);

            if (nPage - 1 < 0)
                nPage = 0;

            tabControlCustomUI.SelectedIndex = nPage - 1;
            if (CustomPageContainer != null)
            {
                if (CustomPageContainer.listCustomGUI != null)
                {
                    for (int i = 0; i < CustomPageContainer.listCustomGUI.Count; i++)
                    {
                        if (CustomPageContainer.listCustomGUI[i] != null)
                        {
                            // Finds the model entry by the selected tab's Name. Rename keeps the
                            // tab Name equal to the page name for this reason.
                            if (CustomPageContainer.listCustomGUI[i].Name == tabControlCustomUI.SelectedTab.Name)
                            {
                                CustomGUI cCusGUI = CustomPageContainer.listCustomGUI[i];
                                CustomPageContainer.listCustomGUI[i] = CustomPageContainer.listCustomGUI[i - 1];
                                CustomPageContainer.listCustomGUI[i - 1] = cCusGUI;
                                break;
                            }
                        }
                    }
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// Moves the selected tab one place to the right and swaps its model entry with the entry
        /// after it. Example: tabs A,B,C with B selected (index 1) become A,C,B with index 2
        /// selected, and the model entries at 1 and 2 swap. The last tab cannot move right.
        /// </summary>
        private void btnRight_Click(object sender, EventArgs e)
        {
            if (tabControlCustomUI.TabPages == null)
                return;

            if (tabControlCustomUI.TabPages.Count == 0 || tabControlCustomUI.SelectedIndex == -1)
                return;

            if (tabControlCustomUI.SelectedIndex == tabControlCustomUI.TabPages.Count - 1)
                return;

            int nPage = tabControlCustomUI.SelectedIndex;
            TabPage nTabPage = tabControlCustomUI.TabPages[nPage];
            tabControlCustomUI.TabPages.Remove(nTabPage);
            tabControlCustomUI.TabPages.Insert(nPage + 1, nTabPage);

            tabControlCustomUI.SelectedIndex = nPage + 1;
            if (CustomPageContainer != null)
            {
                if (CustomPageContainer.listCustomGUI != null)
                {
                    for (int i = 0; i < CustomPageContainer.listCustomGUI.Count; i++)
                    {
                        if (CustomPageContainer.listCustomGUI[i] != null)
                        {
                            if (CustomPageContainer.listCustomGUI[i].Name == tabControlCustomUI.SelectedTab.Name)
                            {
                                CustomGUI cCusGUI = CustomPageContainer.listCustomGUI[i];
                                CustomPageContainer.listCustomGUI[i] = CustomPageContainer.listCustomGUI[i + 1];
                                CustomPageContainer.listCustomGUI[i + 1] = cCusGUI;
                                break;
                            }
                        }
                    }
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Renames the selected page in three places: the first model entry with the old name, and
        /// the tab's Text and Name. The dialog opens prefilled with the current name. Unlike Add
        /// Page, an empty new name is not rejected here.
        /// </summary>
        private void btnRename_Click(object sender, EventArgs e)
        {
            if (tabControlCustomUI.TabPages == null)
                return;

            if (tabControlCustomUI.TabPages.Count == 0 || tabControlCustomUI.SelectedIndex == -1)
                return;

            DlgCustomPage dlg = new DlgCustomPage();
            dlg.Text = "Rename Page";
            string strOrigName = tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text;
            dlg.PageName = tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < CustomPageContainer.listCustomGUI.Count; i++)
                {
                    if (CustomPageContainer.listCustomGUI[i].Name == strOrigName)
                    {
                        CustomPageContainer.listCustomGUI[i].Name = dlg.PageName;
                        break;
                    }
                }
                tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text = dlg.PageName;
                tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Name = dlg.PageName;
            }

        }

        /// <summary>
        /// Edits the last focused control on the selected page through the add dialog in edit mode,
        /// prefilled from its model entry. On OK the dialog's fields are written back to the model,
        /// and UpdateControl refreshes the live control.
        /// </summary>
        private void btnEditControl_Click(object sender, EventArgs e)
        {
            if (tabControlCustomUI.SelectedIndex == -1)
                return;

            if (lastFocusedControl != null)
            {
                CustomGUI cGUI = GetCustomPage(tabControlCustomUI.TabPages[tabControlCustomUI.SelectedIndex].Text);
                if (cGUI.listControls == null)
                    return;
                foreach (SharedControlComponent oSenderData in cGUI.listControls)
                {
                    if (oSenderData.ControlName == lastFocusedControl.Name)
                    {
                        AddCustomControlDlg dlg = new AddCustomControlDlg();
                        dlg.bEdit = true;
                        dlg.GetControlFromCustomUI(oSenderData);
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (dlg.ControlDescription.Trim() == "")
                                dlg.ControlDescription = dlg.ControlName;

                            // When the control is renamed, the old name's property is removed from
                            // the host bag, so the bag does not keep an entry for a name that no
                            // longer exists.
                            if (oSenderData.ControlName != dlg.ControlName)
                            {
                                if(FWAppObj.FWHost.PropertyBag.IsExists(oSenderData.ControlName))
                                    FWAppObj.FWHost.PropertyBag.RemoveProperty(oSenderData.ControlName);
                            }
                            oSenderData.ControlName = dlg.ControlName;
                            oSenderData.ControlText = dlg.ControlDescription;
                            oSenderData.DefaultText = dlg.ControlDefaultText;
                            oSenderData.ControlType = dlg.ControlType;
                            oSenderData.AutoSize = dlg.checkBoxAutoSize.Checked;
                            oSenderData.ClickEventFunctionName = dlg.ControlClickEventName;
                            // Stores the script type as its ToString text. UpdateControls later
                            // maps this text back by comparing it with "CSharp", "Visual" and
                            // "Python".
                            oSenderData.ClickEventFunctionType = dlg.ControlClickEventScriptType.ToString();
                            oSenderData.Size = int.Parse(dlg.numericUpDownSize.Value.ToString());
                            // Items are replaced in place only when the entry already has an item
                            // list.
                            if (oSenderData.ControlItems != null)
                            {
                                oSenderData.ControlItems.Clear();
                                oSenderData.ControlItems.AddRange(dlg.Items);
                            }
                            oSenderData.UpdateControl();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the tab control 50 pixels shorter than the panel. In dock style, user mode makes
        /// the tabs 50 pixels narrower than the panel. Developer mode makes them 200 narrower and
        /// moves the button column to the tab width plus 100, and the right arrow to the tab width
        /// plus 40. Example: a panel 800 wide gives tabs 600 wide, buttons at x=700 and the arrow
        /// at x=640. Any exception in the width step is swallowed, which leaves the widths
        /// unchanged.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            tabControlCustomUI.Height = this.Height - 50;
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    if (FWAppObj.AppMode == AppMode.User)
                    {
                        tabControlCustomUI.Width = this.Width - 50;
                    }
                    else
                    {
                        tabControlCustomUI.Width = this.Width - 200;
                        int nRight = tabControlCustomUI.Width + 100;
                        btnAddControl.Location = new Point(nRight, btnAddControl.Location.Y);
                        btnEditControl.Location = new Point(nRight, btnEditControl.Location.Y);
                        btnRemove.Location = new Point(nRight, btnRemove.Location.Y);
                        btnAddPage.Location = new Point(nRight, btnAddPage.Location.Y);
                        btnRemovePage.Location = new Point(nRight, btnRemovePage.Location.Y);
                        btnRename.Location = new Point(nRight, btnRename.Location.Y);
                        btnRight.Location = new Point(tabControlCustomUI.Width + 40, btnRight.Location.Y);
                        btnSave.Location = new Point(nRight, btnSave.Location.Y);
                        btnUserMode.Location = new Point(nRight, btnUserMode.Location.Y);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// checkBoxIncludePanel is configured and added here but is not declared in this class, so
        /// it comes from the base panel. AllowDrop is what enables the drag events handled above.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAddControl = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnUserMode = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAddPage = new System.Windows.Forms.Button();
            this.btnRemovePage = new System.Windows.Forms.Button();
            this.tabControlCustomUI = new System.Windows.Forms.TabControl();
            this.btnRight = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.btnRename = new System.Windows.Forms.Button();
            this.btnEditControl = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(20, 225);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(300, 24);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // btnAddControl
            // 
            this.btnAddControl.BackColor = System.Drawing.Color.White;
            this.btnAddControl.Enabled = false;
            this.btnAddControl.Location = new System.Drawing.Point(668, 53);
            this.btnAddControl.Name = "btnAddControl";
            this.btnAddControl.Size = new System.Drawing.Size(111, 23);
            this.btnAddControl.TabIndex = 0;
            this.btnAddControl.Text = "Add Control";
            this.btnAddControl.UseVisualStyleBackColor = false;
            this.btnAddControl.Click += new System.EventHandler(this.btnAddControl_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(668, 148);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(111, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnUserMode
            // 
            this.btnUserMode.BackColor = System.Drawing.Color.White;
            this.btnUserMode.Location = new System.Drawing.Point(668, 172);
            this.btnUserMode.Name = "btnUserMode";
            this.btnUserMode.Size = new System.Drawing.Size(111, 23);
            this.btnUserMode.TabIndex = 2;
            this.btnUserMode.Text = "Developer Mode";
            this.btnUserMode.UseVisualStyleBackColor = false;
            this.btnUserMode.Click += new System.EventHandler(this.btnUserMode_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.BackColor = System.Drawing.Color.White;
            this.btnRemove.Enabled = false;
            this.btnRemove.Location = new System.Drawing.Point(668, 79);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(111, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove Control";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAddPage
            // 
            this.btnAddPage.BackColor = System.Drawing.Color.White;
            this.btnAddPage.Enabled = false;
            this.btnAddPage.Location = new System.Drawing.Point(668, 3);
            this.btnAddPage.Name = "btnAddPage";
            this.btnAddPage.Size = new System.Drawing.Size(111, 23);
            this.btnAddPage.TabIndex = 4;
            this.btnAddPage.Text = "Add Page";
            this.btnAddPage.UseVisualStyleBackColor = false;
            this.btnAddPage.Click += new System.EventHandler(this.btnAddPage_Click);
            // 
            // btnRemovePage
            // 
            this.btnRemovePage.BackColor = System.Drawing.Color.White;
            this.btnRemovePage.Enabled = false;
            this.btnRemovePage.Location = new System.Drawing.Point(668, 28);
            this.btnRemovePage.Name = "btnRemovePage";
            this.btnRemovePage.Size = new System.Drawing.Size(111, 23);
            this.btnRemovePage.TabIndex = 5;
            this.btnRemovePage.Text = "Remove Page";
            this.btnRemovePage.UseVisualStyleBackColor = false;
            this.btnRemovePage.Click += new System.EventHandler(this.btnRemovePage_Click);
            // 
            // tabControlCustomUI
            // 
            this.tabControlCustomUI.Location = new System.Drawing.Point(37, 17);
            this.tabControlCustomUI.Multiline = true;
            this.tabControlCustomUI.Name = "tabControlCustomUI";
            this.tabControlCustomUI.SelectedIndex = 0;
            this.tabControlCustomUI.Size = new System.Drawing.Size(584, 185);
            this.tabControlCustomUI.TabIndex = 6;
            // 
            // btnRight
            // 
            this.btnRight.Location = new System.Drawing.Point(627, 17);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(24, 23);
            this.btnRight.TabIndex = 7;
            this.btnRight.Text = ">";
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Location = new System.Drawing.Point(7, 17);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(24, 23);
            this.btnLeft.TabIndex = 8;
            this.btnLeft.Text = "<";
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // btnRename
            // 
            this.btnRename.BackColor = System.Drawing.Color.White;
            this.btnRename.Enabled = false;
            this.btnRename.Location = new System.Drawing.Point(668, 102);
            this.btnRename.Name = "btnRename";
            this.btnRename.Size = new System.Drawing.Size(111, 23);
            this.btnRename.TabIndex = 9;
            this.btnRename.Text = "Rename";
            this.btnRename.UseVisualStyleBackColor = false;
            this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
            // 
            // btnEditControl
            // 
            this.btnEditControl.BackColor = System.Drawing.Color.White;
            this.btnEditControl.Enabled = false;
            this.btnEditControl.Location = new System.Drawing.Point(668, 125);
            this.btnEditControl.Name = "btnEditControl";
            this.btnEditControl.Size = new System.Drawing.Size(111, 23);
            this.btnEditControl.TabIndex = 10;
            this.btnEditControl.Text = "Edit Control";
            this.btnEditControl.UseVisualStyleBackColor = false;
            this.btnEditControl.Click += new System.EventHandler(this.btnEditControl_Click);
            // 
            // CustomControPanel
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Controls.Add(this.btnEditControl);
            this.Controls.Add(this.btnRename);
            this.Controls.Add(this.btnLeft);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.tabControlCustomUI);
            this.Controls.Add(this.btnRemovePage);
            this.Controls.Add(this.btnAddPage);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnUserMode);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnAddControl);
            this.DoubleBuffered = true;
            this.Name = "CustomControPanel";
            this.Size = new System.Drawing.Size(796, 206);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.CustomControPanel_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.CustomControPanel_DragEnter);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomControPanel_MouseDown);
            this.Controls.SetChildIndex(this.btnAddControl, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnUserMode, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.btnAddPage, 0);
            this.Controls.SetChildIndex(this.btnRemovePage, 0);
            this.Controls.SetChildIndex(this.tabControlCustomUI, 0);
            this.Controls.SetChildIndex(this.btnRight, 0);
            this.Controls.SetChildIndex(this.btnLeft, 0);
            this.Controls.SetChildIndex(this.btnRename, 0);
            this.Controls.SetChildIndex(this.btnEditControl, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code

        private Button btnAddControl;
        private Button btnSave;
        private Button btnUserMode;
        private Button btnRemove;
        private Button btnAddPage;
        private Button btnRemovePage;
        private TabControl tabControlCustomUI;
        private Button btnRight;
        private Button btnLeft;
        private Button btnRename;
        private Button btnEditControl;
        /// <summary>
        /// Decides the mode the button captions describe and the AppMode given to controls when
        /// pages are rebuilt or the mode is toggled.
        /// </summary>
        private bool DeveloperMode = true;
        /// <summary>
        /// Preview panel shown during a drag. While visible it is placed on the selected page, and
        /// its Paint handler draws oCurrentlyEditingControl into it.
        /// </summary>
        private Panel mPanelDragDropEffect = new Panel();
        /// <summary>
        /// Label whose text shows the raw screen coordinates during a drag.
        /// </summary>
        private Label mMouseDragLocation = new Label();
        private string currSelectedControl = "";
        /// <summary>
        /// The control being dragged. OnDragOver sets it, and mPanelDragDropEffect_Paint reads it.
        /// </summary>
        private Control oCurrentlyEditingControl = null;
        private System.ComponentModel.IContainer components = null;

        #region IAppPanel Members
        /// <summary>
        /// Forwards to the control's own Width, so setting it through IAppPanel resizes the panel
        /// and triggers OnResize.
        /// </summary>
        int IAppPanel.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        /// <summary>
        /// Forwards to the control's own Height, so setting it through IAppPanel resizes the panel
        /// and triggers OnResize.
        /// </summary>
        int IAppPanel.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }
        #endregion

        /// <summary>
        /// The control that Edit Control and Remove Control act on. The mouse handlers and
        /// OnUpdateFocus set it, and it is cleared by neither removal nor page change.
        /// </summary>
        private Control lastFocusedControl = null;
    }
}
