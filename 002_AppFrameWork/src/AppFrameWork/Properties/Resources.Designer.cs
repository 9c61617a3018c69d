namespace AppFrameWork.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AppFrameWork.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static global::System.Drawing.Bitmap GetBitmap(string name)
        {
            object obj = ResourceManager.GetObject(name, resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }

        internal static global::System.Drawing.Bitmap AddPhoto { get { return GetBitmap("AddPhoto"); } }
        internal static global::System.Drawing.Bitmap Border_B1 { get { return GetBitmap("Border_B1"); } }
        internal static global::System.Drawing.Bitmap Border_L1 { get { return GetBitmap("Border_L1"); } }
        internal static global::System.Drawing.Bitmap Border_R1 { get { return GetBitmap("Border_R1"); } }
        internal static global::System.Drawing.Bitmap BOTTOM_LEFT2 { get { return GetBitmap("BOTTOM_LEFT2"); } }
        internal static global::System.Drawing.Bitmap BOTTOM_RIGHT2 { get { return GetBitmap("BOTTOM_RIGHT2"); } }
        internal static global::System.Drawing.Bitmap BOTTOM2 { get { return GetBitmap("BOTTOM2"); } }
        internal static global::System.Drawing.Bitmap btnConnect { get { return GetBitmap("btnConnect"); } }
        internal static global::System.Drawing.Bitmap btnConnectPartial { get { return GetBitmap("btnConnectPartial"); } }
        internal static global::System.Drawing.Bitmap btnDelete { get { return GetBitmap("btnDelete"); } }
        internal static global::System.Drawing.Bitmap btnDisconnect { get { return GetBitmap("btnDisconnect"); } }
        internal static global::System.Drawing.Bitmap btnEdit { get { return GetBitmap("btnEdit"); } }
        internal static global::System.Drawing.Bitmap btnEquipment { get { return GetBitmap("btnEquipment"); } }
        internal static global::System.Drawing.Bitmap Camera { get { return GetBitmap("Camera"); } }
        internal static global::System.Drawing.Bitmap Checked { get { return GetBitmap("Checked"); } }
        internal static global::System.Drawing.Bitmap Checked1 { get { return GetBitmap("Checked1"); } }
        internal static global::System.Drawing.Bitmap Checked2 { get { return GetBitmap("Checked2"); } }
        internal static global::System.Drawing.Bitmap Command { get { return GetBitmap("Command"); } }
        internal static global::System.Drawing.Bitmap Command1 { get { return GetBitmap("Command1"); } }
        internal static global::System.Drawing.Bitmap ConditionPanelIcon { get { return GetBitmap("ConditionPanelIcon"); } }
        internal static global::System.Drawing.Bitmap ConnectionFail { get { return GetBitmap("ConnectionFail"); } }
        internal static global::System.Drawing.Bitmap ConnectionPanelIcon { get { return GetBitmap("ConnectionPanelIcon"); } }
        internal static global::System.Drawing.Bitmap ConnectionPass { get { return GetBitmap("ConnectionPass"); } }
        internal static global::System.Drawing.Bitmap Connector { get { return GetBitmap("Connector"); } }
        internal static global::System.Drawing.Bitmap DeleteAllReport { get { return GetBitmap("DeleteAllReport"); } }
        internal static global::System.Drawing.Bitmap DeleteReport { get { return GetBitmap("DeleteReport"); } }
        internal static global::System.Drawing.Bitmap EvenOverrideIcon { get { return GetBitmap("EvenOverrideIcon"); } }
        internal static global::System.Drawing.Bitmap Fail { get { return GetBitmap("Fail"); } }
        internal static global::System.Drawing.Bitmap GetImage { get { return GetBitmap("GetImage"); } }
        internal static global::System.Drawing.Bitmap GetImage1 { get { return GetBitmap("GetImage1"); } }
        internal static global::System.Drawing.Bitmap IfElse { get { return GetBitmap("IfElse"); } }
        internal static global::System.Drawing.Bitmap InfoOnly { get { return GetBitmap("InfoOnly"); } }
        internal static global::System.Drawing.Bitmap IO { get { return GetBitmap("IO"); } }
        internal static global::System.Drawing.Bitmap IO_TOP { get { return GetBitmap("IO_TOP"); } }
        internal static global::System.Drawing.Bitmap IO_TOP2 { get { return GetBitmap("IO_TOP2"); } }
        internal static global::System.Drawing.Bitmap IO2 { get { return GetBitmap("IO2"); } }
        internal static global::System.Drawing.Bitmap IOProcess { get { return GetBitmap("IOProcess"); } }
        internal static global::System.Drawing.Bitmap IOProcess1 { get { return GetBitmap("IOProcess1"); } }
        internal static global::System.Drawing.Bitmap IOProcess2 { get { return GetBitmap("IOProcess2"); } }
        internal static global::System.Drawing.Bitmap IOProcess3 { get { return GetBitmap("IOProcess3"); } }
        internal static global::System.Drawing.Bitmap LEFT2 { get { return GetBitmap("LEFT2"); } }
        internal static global::System.Drawing.Bitmap Limits { get { return GetBitmap("Limits"); } }
        internal static global::System.Drawing.Bitmap Line { get { return GetBitmap("Line"); } }
        internal static global::System.Drawing.Bitmap Logo_Python { get { return GetBitmap("Logo_Python"); } }
        internal static global::System.Drawing.Bitmap Loop { get { return GetBitmap("Loop"); } }
        internal static global::System.Drawing.Bitmap Message { get { return GetBitmap("Message"); } }
        internal static global::System.Drawing.Bitmap Minimize { get { return GetBitmap("Minimize"); } }
        internal static global::System.Drawing.Bitmap new_file { get { return GetBitmap("new_file"); } }
        internal static global::System.Drawing.Bitmap new_file1 { get { return GetBitmap("new_file1"); } }
        internal static global::System.Drawing.Bitmap NewReport { get { return GetBitmap("NewReport"); } }
        internal static global::System.Drawing.Bitmap No_Image { get { return GetBitmap("No_Image"); } }
        internal static global::System.Drawing.Bitmap No_Image1 { get { return GetBitmap("No_Image1"); } }
        internal static global::System.Drawing.Bitmap open_folder { get { return GetBitmap("open_folder"); } }
        internal static global::System.Drawing.Bitmap open_folder1 { get { return GetBitmap("open_folder1"); } }
        internal static global::System.Drawing.Bitmap Operation { get { return GetBitmap("Operation"); } }
        internal static global::System.Drawing.Bitmap PartialChecked { get { return GetBitmap("PartialChecked"); } }
        internal static global::System.Drawing.Bitmap PartialChecked1 { get { return GetBitmap("PartialChecked1"); } }
        internal static global::System.Drawing.Bitmap PartialChecked2 { get { return GetBitmap("PartialChecked2"); } }
        internal static global::System.Drawing.Bitmap PartialCheckedNA { get { return GetBitmap("PartialCheckedNA"); } }
        internal static global::System.Drawing.Bitmap Pass { get { return GetBitmap("Pass"); } }
        internal static global::System.Drawing.Bitmap Pause { get { return GetBitmap("Pause"); } }
        internal static global::System.Drawing.Bitmap Play { get { return GetBitmap("Play"); } }

        internal static global::System.Drawing.Icon Properties
        {
            get
            {
                object obj = ResourceManager.GetObject("Properties", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap PVTIcon { get { return GetBitmap("PVTIcon"); } }
        internal static global::System.Drawing.Bitmap RIGHT2 { get { return GetBitmap("RIGHT2"); } }
        internal static global::System.Drawing.Bitmap Run2 { get { return GetBitmap("Run2"); } }
        internal static global::System.Drawing.Bitmap save { get { return GetBitmap("save"); } }
        internal static global::System.Drawing.Bitmap save1 { get { return GetBitmap("save1"); } }
        internal static global::System.Drawing.Bitmap search { get { return GetBitmap("search"); } }
        internal static global::System.Drawing.Bitmap search1 { get { return GetBitmap("search1"); } }
        internal static global::System.Drawing.Bitmap Start { get { return GetBitmap("Start"); } }
        internal static global::System.Drawing.Bitmap Step { get { return GetBitmap("Step"); } }
        internal static global::System.Drawing.Bitmap StepIn { get { return GetBitmap("StepIn"); } }
        internal static global::System.Drawing.Bitmap Stop { get { return GetBitmap("Stop"); } }
        internal static global::System.Drawing.Bitmap Stop1 { get { return GetBitmap("Stop1"); } }
        internal static global::System.Drawing.Bitmap StressTestFail { get { return GetBitmap("StressTestFail"); } }
        internal static global::System.Drawing.Bitmap StressTestPass { get { return GetBitmap("StressTestPass"); } }
        internal static global::System.Drawing.Bitmap Switch { get { return GetBitmap("Switch"); } }
        internal static global::System.Drawing.Bitmap SwitchMatrixFramework { get { return GetBitmap("SwitchMatrixFramework"); } }
        internal static global::System.Drawing.Bitmap TestStatsImageList { get { return GetBitmap("TestStatsImageList"); } }
        internal static global::System.Drawing.Bitmap TOP_IF_Else { get { return GetBitmap("TOP_IF_Else"); } }
        internal static global::System.Drawing.Bitmap TOP_IMAGE { get { return GetBitmap("TOP_IMAGE"); } }
        internal static global::System.Drawing.Bitmap TOP_LEFT { get { return GetBitmap("TOP_LEFT"); } }
        internal static global::System.Drawing.Bitmap TOP_LEFT2 { get { return GetBitmap("TOP_LEFT2"); } }
        internal static global::System.Drawing.Bitmap TOP_Loop { get { return GetBitmap("TOP_Loop"); } }
        internal static global::System.Drawing.Bitmap TOP_MSGBOX { get { return GetBitmap("TOP_MSGBOX"); } }
        internal static global::System.Drawing.Bitmap TOP_OPERATION { get { return GetBitmap("TOP_OPERATION"); } }
        internal static global::System.Drawing.Bitmap TOP_RIGHT { get { return GetBitmap("TOP_RIGHT"); } }
        internal static global::System.Drawing.Bitmap TOP_RIGHT2 { get { return GetBitmap("TOP_RIGHT2"); } }
        internal static global::System.Drawing.Bitmap TOP_Variable { get { return GetBitmap("TOP_Variable"); } }
        internal static global::System.Drawing.Bitmap Unchecked { get { return GetBitmap("Unchecked"); } }
        internal static global::System.Drawing.Bitmap Unchecked1 { get { return GetBitmap("Unchecked1"); } }
        internal static global::System.Drawing.Bitmap Var { get { return GetBitmap("Var"); } }
        internal static global::System.Drawing.Bitmap view_512 { get { return GetBitmap("view_512"); } }
        internal static global::System.Drawing.Bitmap view_5121 { get { return GetBitmap("view_5121"); } }
        internal static global::System.Drawing.Bitmap WhileLoop { get { return GetBitmap("WhileLoop"); } }
        internal static global::System.Drawing.Bitmap WPF_fts { get { return GetBitmap("WPF_fts"); } }
        internal static global::System.Drawing.Bitmap WPF_icon_hand { get { return GetBitmap("WPF_icon_hand"); } }
        internal static global::System.Drawing.Bitmap WPF_move { get { return GetBitmap("WPF_move"); } }
        internal static global::System.Drawing.Bitmap WPF_undo { get { return GetBitmap("WPF_undo"); } }
        internal static global::System.Drawing.Bitmap WPF_zoom { get { return GetBitmap("WPF_zoom"); } }
        internal static global::System.Drawing.Bitmap WPF_zoom_out { get { return GetBitmap("WPF_zoom_out"); } }
    }
}
