/*
 * Implements one draggable step box in a flowchart-style script editor. When the step runs, it
 * either sends a text command to test equipment or calls a .NET method through reflection. Each
 * constructor chooses the mode string in mIOType and builds the right-click menus; for method
 * steps it adds one submenu per parameter, kept in dictParam and dictParamType. It then registers
 * the step in the shared StateOperation dictionaries under the current routine name and links it
 * into the graph through SetConnection. Run calls Execute(CreateOp()), fills %name% placeholders
 * from the routine's variables, and on success hands control to ObjectOUT. Mouse handlers on the
 * body select the step, drag it, link it when dropped on another step, and draw links with two
 * clicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// There are six constructors: a new and a loaded variant each for custom commands
    /// (CUSTOM_SCPI) and static methods (COMMON_FUNCTION), one for a new equipment method
    /// (FUNCTION) built from a CEquipmentMethod, and one that rebuilds a FUNCTION step from saved
    /// ParamInfo or duplicates it. The "new" variants take the next step number and link to the
    /// selected step; the loaded variants take a stored number and location.
    /// </summary>
    public class usrStepIO : CStepControl
    {

        #region Members

        /// <summary>
        /// Reflected method that Execute invokes. It is null for FUNCTION steps rebuilt from saved
        /// ParamInfo until the first Execute resolves it through GetMethod and caches it here.
        /// </summary>
        public MethodInfo m;

        string[] IODevices;

        /// <summary>
        /// Set when a left-button drag starts in pictureBox1_MouseMove. It is cleared on the next
        /// move with no button pressed, and that move checks whether the dropped step overlaps
        /// another step it can link to.
        /// </summary>
        bool BeingHeldDown = false;
        /// <summary>
        /// For FUNCTION steps this holds the equipment ID, or the alias looked up at load time,
        /// which may be empty. DuplicateThisNode passes it back as CEquipmentMethod.EquipID.
        /// </summary>
        private string strTitle = "Input / Output";

        /// <summary>
        /// Equipment key from the saved step data. DuplicateThisNode needs it to be non-empty to
        /// rebuild a copy from SavedInfo.
        /// </summary>
        public string SavedEquipmentID;
        /// <summary>
        /// Holds "DeclaringType.Method" or "Interface.Function". It is copied into Command and
        /// shown as the first tooltip line for method steps.
        /// </summary>
        private string strFunctionName = "";
        private string InterfaceName = "";
        /// <summary>
        /// Method name that GetMethod searches for when m is still null at run time.
        /// </summary>
        private string MethodName = "";
        /// <summary>
        /// Mode string that Execute switches on: "SCPI" and "CUSTOM_SCPI" send text,
        /// "COMMON_FUNCTION" and "FUNCTION" invoke methods, and any other value makes Execute
        /// return false. Every constructor here overwrites the initial "SCPI".
        /// </summary>
        private string mIOType = "SCPI";
        /// <summary>
        /// Equipment type string, passed on unchanged to duplicates of FUNCTION steps.
        /// </summary>
        public string mEquipmentType = "";

        /// <summary>
        /// Maps each parameter name to its submenu. For a parameter, DropDownItems[0] is the
        /// literal text box and DropDownItems[1] is the "From Variable" item. For the key
        /// "MethodReturn", DropDownItems[0] is the "Store To Variable" item. Execute, the tooltip
        /// and duplication all rely on these index positions.
        /// </summary>
        public Dictionary<string, ToolStripMenuItem> dictParam = new Dictionary<string, ToolStripMenuItem>();
        /// <summary>
        /// Equipment object taken from CEquipmentMethod. It is only copied into duplicates; Execute
        /// fetches the live instance by name instead.
        /// </summary>
        private AppFrameWork.TestEquipmentObj.Equipment mEquipmennt;
        /// <summary>
        /// Maps parameter names to full type names, plus "MethodReturn" when the method is not
        /// void. GetMethod subtracts that extra key before comparing counts with a candidate
        /// method's parameters.
        /// </summary>
        public Dictionary<string, string> dictParamType = new Dictionary<string, string>();

        // ToolStripMenuItem for User Defined Variable
        private ToolStripMenuItem  mmUserVariable;
        /// <summary>
        /// "Input Param" header placed at the top of the Function submenu, followed by mmSeparator.
        /// </summary>
        private ToolStripMenuItem  mmFormat;
        private ToolStripSeparator mmSeparator;

        /// <summary>
        /// Tick counter for tmrWait. It starts at 20, gains 10 per tick and triggers the link on
        /// reaching 90, which is the seventh tick (20 + 7 × 10). It is reset to 20 afterwards.
        /// </summary>
        private int intCursorPoint = 20;

        private string strVariable = string.Empty;
        private string strIOType = "OUTPUT";
        private string strFormating = string.Empty;
        private string strFormatType = string.Empty;
        /// <summary>
        /// Backing text for Command. For text-command steps, CreateOp substitutes variables into
        /// this text before it is sent.
        /// </summary>
        private string strCommand = string.Empty;
        /// <summary>
        /// Backing text for DeviceName. Method steps use this value as the key into
        /// overallDictEquipmentID for the current routine.
        /// </summary>
        private string strDeviceName = string.Empty;
        private string strDeviceClass = string.Empty;

        string[] arrDeviceName;

        // For Writing to Custom SCPI Device
        Font fntText = new Font("Trebuchet MS", 9, FontStyle.Bold);
        GraphicsPath shpRegion = new GraphicsPath(FillMode.Winding);

        /// <summary>
        /// Remembers which menu item opened the variable picker, so the picked variable can be
        /// written into that item when a ContextUserVariable entry is clicked.
        /// </summary>
        ToolStripMenuItem mmTemp_ForUserDefinedVariable = null;

        /// <summary>
        /// Handshake flag between Execute and the worker thread. Execute sets it before starting
        /// the thread and polls until the thread clears it. While it is set, any further call to
        /// Execute returns false at once.
        /// </summary>
        private bool blnExecuting = false;
        /// <summary>
        /// Set only by the worker thread when the write or query returns without an exception.
        /// Execute resets it to false before each start.
        /// </summary>
        private bool blnExecuteSuccess = false;

        /// <summary>
        /// Decided in Execute from whether the command contains '?'. The worker reads it to choose
        /// between Query and WriteCmd.
        /// </summary>
        private bool isQuery = false;

        /// <summary>
        /// Command text handed from Execute to the worker thread, which copies it into a local
        /// before sending.
        /// </summary>
        string strGPIB = string.Empty;
        /// <summary>
        /// Exception message from the worker thread. Execute shows it as the icon tooltip when the
        /// command fails.
        /// </summary>
        string strErrorMsg = string.Empty;

        string strVISAIP = string.Empty;

        /// <summary>
        /// Reply text from the last query. Execute shows it in the tooltip and may copy it into the
        /// chosen variable.
        /// </summary>
        private string _strReply = string.Empty;

        /// <summary>
        /// Worker thread of an in-flight text command. Execute sets it back to null when finished,
        /// so DeleteState only waits while a command is running.
        /// </summary>
        Thread thrStart = null;

        /// <summary>
        /// Parameter records this step was loaded from. DuplicateThisNode reuses them to rebuild an
        /// unresolved FUNCTION step.
        /// </summary>
        public List<ParamInfo> SavedInfo = new List<ParamInfo>();

        private static string strAppPath = Application.StartupPath;

        #endregion Members

        #region Constructor

        // For Custom GPIB Device
        public usrStepIO(Main Parent, string strCommand, string EquipID, string EquipmentType, string[] Devices)
            : base(Parent)
        {
            // New custom-command step. The order matters: the step is registered and linked while
            // objSelected still refers to the previously selected step, and only afterwards does
            // it become the selected step itself.
            myParent = Parent;
            mIOType = "CUSTOM_SCPI";
            strTitle = EquipID;
            this.Command = strCommand;

            InitializeComponent();

            PnlMain = pnlBody;

            // AddEquipmentID returns the device name that is stored. The label strips the "%_" and
            // "_%" markers from it, so "%_Scope_%" would display as "Scope".
            this.DeviceName = myParent.StateOperation.AddEquipmentID(myParent, EquipID, EquipmentType);

            IODevices = Devices;

            // Text-command steps have no parameters, so the Function submenu is emptied and
            // hidden. The Command submenu with Write, Query and Store to Variable stays available.
            this.ToolStripFunction.DropDownItems.Clear();
            this.ToolStripFunction.Visible = false;
            Application.DoEvents();

            this.lblEquipmentID.Text = this.DeviceName.Replace("%_", "").Replace("_%", "");
            this.lblName.Text = strCommand;
            this.lblTitle.Text = "Command";

            // Takes the next free step number from dictStepCount; the arguments passed here are
            // not read.
            createNewState("", 0);

            // Runs before this step is selected, so SetConnection sees the step chosen earlier and
            // can place and link the new step after it.
            SetConnection();

            // Makes the new step the only selected one so the next inserted step attaches after
            // it.
            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            Selected();

            this.deleteToolStripMenuItem.Enabled = this.CanDelete;

            InvalidateTopText();
        }

        // For Custom GPIB Device
        public usrStepIO(Main Parent, string strCommand, string EquipID, string[] Devices, int StateNo, Point ptLocation)
            : base(Parent)
        {
            // Custom-command step restored from saved data. It registers under the stored StateNo
            // without touching dictStepCount, and it is not selected afterwards.
            myParent = Parent;
            mIOType = "CUSTOM_SCPI";
            strTitle = EquipID;
            this.Command = strCommand;

            InitializeComponent();

            PnlMain = pnlBody;
            DeviceName = EquipID;

            IODevices = Devices;

            this.ToolStripFunction.DropDownItems.Clear();
            this.ToolStripFunction.Visible = false;

            this.ToolStripEquipment.DropDownItems.Clear();

            // Fills the Equipment submenu with one entry per device name and checks the entry
            // equal to EquipID. Duplicate names in Devices would produce duplicate entries.
            foreach (string s in Devices)
            {
                ToolStripMenuItem ttmp = new ToolStripMenuItem(s);
                ttmp.Name = s;
                this.ToolStripEquipment.DropDownItems.Add(ttmp);
                if (s == EquipID)
                {
                    ttmp.Checked = true;
                }
            }

            Application.DoEvents();

            this.lblEquipmentID.Text = EquipID;
            this.lblName.Text = strCommand;
            this.lblTitle.Text = "Command";

            // Dictionary.Add throws ArgumentException if "STEP" + StateNo is already registered in
            // this routine.
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);

            this.intState = StateNo;

            SetConnection();

            // The saved location replaces whatever position SetConnection chose.
            this.Location = ptLocation;

            this.deleteToolStripMenuItem.Enabled = this.CanDelete;
            InvalidateTopText();
        }

        public usrStepIO(Main Parent, string strCommand, MethodInfo FunctionParameter, string[] Devices)
            : base(Parent)
        {
            // New static-method step. The parameter menus are built from the MethodInfo's
            // signature, and Execute later invokes m with no target object.
            myParent = Parent;
            mIOType = "COMMON_FUNCTION";
            strTitle = "";
            strFunctionName = FunctionParameter.DeclaringType.Name + "." + FunctionParameter.Name;
            this.Command = strFunctionName;

            InitializeComponent();

            PnlMain = pnlBody;

            this.ToolStripFunction.DropDownItems.Clear();
            this.ToolStripCommand.DropDownItems.Clear();
            this.ToolStripCommand.Visible = false;

            // "Input Param" header with an empty Tag, followed by a separator. Parameter submenus
            // are appended after these two items.
            mmFormat = new ToolStripMenuItem("Input Param");
            mmFormat.Tag = "";

            mmSeparator = new ToolStripSeparator();

            this.ToolStripFunction.DropDownItems.Add(mmFormat);
            this.ToolStripFunction.DropDownItems.Add(mmSeparator);
           
            IODevices = Devices;

            m = FunctionParameter;

            ParameterInfo[] _parameters = FunctionParameter.GetParameters();
            ParameterInfo _returnParameter = FunctionParameter.ReturnParameter;

            // Packs the signature as "|ReturnType|name,Type|name,Type|". For example, int F(string
            // a, double b) gives "|System.Int32|a,System.String|b,System.Double|".
            string strParam = "|" + _returnParameter.ParameterType.FullName + "|";

            foreach (var item in _parameters)
            {
                dictParamType.Add(item.Name, item.ParameterType.FullName);
                strParam = strParam + item.Name + "," + item.ParameterType.FullName + "|";
            }

            // Splitting the packed signature gives ["", "System.Int32", "a,System.String",
            // "b,System.Double", ""]. Index 0 holds the leading segment, index 1 the return type,
            // and parameters start at index 2. The trailing empty entry is skipped by the loop's
            // empty check.
            string[] s1 = strParam.Split('|');
            string s1r = s1[0].Trim();
            string s1p = s1[1].Trim();

            for (int i = 2; i < s1.Length; i++)
            {
                if (s1[i] != string.Empty)
                {
                    string strParamName = s1[i].Split(',')[0];
                    string strParamType = s1[i].Split(',')[1];

                    // Each parameter gets a submenu named after it. Index 0 is a text box for a
                    // literal value, and pressing Enter in it clears the variable choice. Index 1
                    // is "From Variable", which opens the variable picker.
                    ToolStripMenuItem mmTxtParam = new ToolStripMenuItem(strParamName);
                    ToolStripTextBox mmTxt2 = new ToolStripTextBox(strParamType);
                    mmTxt2.KeyPress += new KeyPressEventHandler(mmTxtParam_KeyPress);

                    ToolStripMenuItem mmTxtParam2 = new ToolStripMenuItem("From Variable");
                    mmTxtParam2.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                    // Add params to dictionary.
                    mmTxtParam.DropDownItems.Add(mmTxt2);
                    mmTxtParam.DropDownItems.Add(mmTxtParam2);
                    this.ToolStripFunction.DropDownItems.Add(mmTxtParam);
                    dictParam.Add(strParamName, mmTxtParam);
                }
            }

            // Compares the lowercased type name, so only a void return skips the Output section.
            // Any other return type adds the "MethodReturn" keys that Execute reads after
            // invoking.
            string strReturnDataType = _returnParameter.ParameterType.ToString().ToLower();

            if (strReturnDataType != "system.void")
            {
                // Kept in dictParamType so that GetMethod and duplicates see the return entry;
                // GetMethod subtracts it from the parameter count.
                dictParamType.Add("MethodReturn", _returnParameter.ParameterType.FullName);

                ToolStripMenuItem mmTxtReturn = new ToolStripMenuItem("Output");
                mmTxtReturn.Tag = "";

                ToolStripSeparator mmSeparator2 = new ToolStripSeparator();

                this.ToolStripFunction.DropDownItems.Add(mmSeparator2);
                this.ToolStripFunction.DropDownItems.Add(mmTxtReturn);

                ToolStripMenuItem mmTxtStoreTo = new ToolStripMenuItem("Store To Variable");
                mmTxtStoreTo.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                mmTxtReturn.DropDownItems.Add(mmTxtStoreTo);

                dictParam.Add("MethodReturn", mmTxtReturn);
            }

            // Static methods are not tied to equipment, so the Equipment submenu and the equipment
            // label stay empty.
            this.ToolStripEquipment.DropDownItems.Clear();
            Application.DoEvents();

            this.lblEquipmentID.Text = "";
            this.lblName.Text = strCommand;
            this.lblTitle.Text = "Command";

            // Same sequence as the custom-command constructor: number, link, then select.
            createNewState("", 0);

            SetConnection();

            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            Selected();

            this.deleteToolStripMenuItem.Enabled = this.CanDelete;

            InvalidateTopText();
        }

        public usrStepIO(Main Parent, string strCommand, MethodInfo FunctionParameter, string[] Devices, int StateNo, Point ptLocation)
            : base(Parent)
        {
            // Static-method step restored from saved data. It builds the same menus as the
            // new-step variant but takes the stored StateNo and location.
            myParent = Parent;
            mIOType = "COMMON_FUNCTION";
            strTitle = "";
            strFunctionName = FunctionParameter.DeclaringType.Name + "." + FunctionParameter.Name;
            this.Command = strFunctionName;

            InitializeComponent();

            PnlMain = pnlBody;

            this.ToolStripFunction.DropDownItems.Clear();
            this.ToolStripCommand.DropDownItems.Clear();
            this.ToolStripCommand.Visible = false;

            mmFormat = new ToolStripMenuItem("Input Param");
            mmFormat.Tag = "";

            mmSeparator = new ToolStripSeparator();

            this.ToolStripFunction.DropDownItems.Add(mmFormat);
            this.ToolStripFunction.DropDownItems.Add(mmSeparator);

            IODevices = Devices;

            m = FunctionParameter;

            ParameterInfo[] parameters = FunctionParameter.GetParameters();
            ParameterInfo returnParameter = FunctionParameter.ReturnParameter;

            string strParam = "|" + returnParameter.ParameterType.FullName + "|";

            foreach (var item in parameters)
            {
                dictParamType.Add(item.Name, item.ParameterType.FullName);
                strParam = strParam + item.Name + "," + item.ParameterType.FullName + "|";
            }

            string[] s1 = strParam.Split('|');
            string s1r = s1[0].Trim();
            string s1p = s1[1].Trim();

            for (int i = 2; i < s1.Length; i++)
            {
                if (s1[i] != string.Empty)
                {
                    string strParamName = s1[i].Split(',')[0];
                    string strParamType = s1[i].Split(',')[1];

                    ToolStripMenuItem mmTxtParam = new ToolStripMenuItem(strParamName);
                    ToolStripTextBox mmTxt2 = new ToolStripTextBox(strParamType);
                    mmTxt2.KeyPress += new KeyPressEventHandler(mmTxtParam_KeyPress);

                    ToolStripMenuItem mmTxtParam2 = new ToolStripMenuItem("From Variable");
                    mmTxtParam2.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                    // Add params to dictionary.
                    mmTxtParam.DropDownItems.Add(mmTxt2);
                    mmTxtParam.DropDownItems.Add(mmTxtParam2);
                    this.ToolStripFunction.DropDownItems.Add(mmTxtParam);
                    dictParam.Add(strParamName, mmTxtParam);
                }
            }

            string strReturnDataType = returnParameter.ParameterType.ToString().ToLower();

            if (strReturnDataType != "system.void")
            {
                dictParamType.Add("MethodReturn", returnParameter.ParameterType.FullName);

                ToolStripMenuItem mmTxtReturn = new ToolStripMenuItem("Output");
                mmTxtReturn.Tag = "";

                ToolStripSeparator mmSeparator2 = new ToolStripSeparator();

                this.ToolStripFunction.DropDownItems.Add(mmSeparator2);
                this.ToolStripFunction.DropDownItems.Add(mmTxtReturn);

                ToolStripMenuItem mmTxtStoreTo = new ToolStripMenuItem("Store To Variable");
                mmTxtStoreTo.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                mmTxtReturn.DropDownItems.Add(mmTxtStoreTo);

                dictParam.Add("MethodReturn", mmTxtReturn);
            }

            this.ToolStripEquipment.DropDownItems.Clear();
            Application.DoEvents();

            this.lblEquipmentID.Text = "";
            this.lblName.Text = strCommand;
            this.lblTitle.Text = "Command";

            // Dictionary.Add throws ArgumentException if "STEP" + StateNo is already registered in
            // this routine.
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);

            this.intState = StateNo;

            SetConnection();

            // The saved location replaces whatever position SetConnection chose.
            this.Location = ptLocation;

            this.deleteToolStripMenuItem.Enabled = this.CanDelete;

            InvalidateTopText();
        }

        public usrStepIO(Main Parent, string strCommand, CEquipmentMethod FunctionParameter, string[] Devices)
            : base(Parent)
        {
            // New equipment-method step. It keeps the method, equipment object and type from
            // CEquipmentMethod so that Execute can invoke the method without looking it up by
            // name.
            myParent = Parent;
            mIOType = "FUNCTION";
            strTitle = FunctionParameter.EquipID;
            strFunctionName = FunctionParameter.method.DeclaringType.Name + "." + FunctionParameter.method.Name;
            this.Command = strFunctionName;

            InitializeComponent();
            
            PnlMain = pnlBody;

            this.ToolStripFunction.DropDownItems.Clear();
            this.ToolStripCommand.DropDownItems.Clear();
            this.ToolStripCommand.Visible = false;

            mmFormat = new ToolStripMenuItem("Input Param");
            mmFormat.Tag = "";

            mmSeparator = new ToolStripSeparator();

            this.ToolStripFunction.DropDownItems.Add(mmFormat);
            this.ToolStripFunction.DropDownItems.Add(mmSeparator);

            IODevices = Devices;

            // With m set at construction, Execute skips GetMethod but still checks that the
            // equipment is in EquipmentMapTable.
            m = FunctionParameter.method;
            mEquipmennt = FunctionParameter.Equip;
            mEquipmentType = FunctionParameter.EquipType;

            ParameterInfo[] _parameters = FunctionParameter.method.GetParameters();
            ParameterInfo _returnParameter = FunctionParameter.method.ReturnParameter;

            // The leading segment carries the equipment's text, or nothing when Equip is null,
            // because ?. yields null and null concatenates as empty. Only index 1 onward shapes
            // the menus.
            string strParam = FunctionParameter.Equip?.ToString() + "|" + _returnParameter.ParameterType.FullName + "|";

            foreach (var item in _parameters)
            {
                dictParamType.Add(item.Name, item.ParameterType.FullName);
                strParam = strParam + item.Name + "," + item.ParameterType.FullName + "|";
            }

            string[] s1 = strParam.Split('|');
            string s1r = s1[0].Trim();
            string s1p = s1[1].Trim();

            for (int i = 2; i < s1.Length; i++)
            {
                if (s1[i] != string.Empty)
                {
                    string strParamName = s1[i].Split(',')[0];
                    string strParamType = s1[i].Split(',')[1];

                    ToolStripMenuItem mmTxtParam = new ToolStripMenuItem(strParamName);
                    ToolStripTextBox mmTxt2 = new ToolStripTextBox(strParamType);
                    mmTxt2.KeyPress += new KeyPressEventHandler(mmTxtParam_KeyPress);

                    ToolStripMenuItem mmTxtParam2 = new ToolStripMenuItem("From Variable");
                    mmTxtParam2.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                    // Add params to dictionary.
                    mmTxtParam.DropDownItems.Add(mmTxt2);
                    mmTxtParam.DropDownItems.Add(mmTxtParam2);
                    this.ToolStripFunction.DropDownItems.Add(mmTxtParam);
                    dictParam.Add(strParamName, mmTxtParam);
                }
            }

            string strReturnDataType = _returnParameter.ParameterType.ToString().ToLower();

            if (strReturnDataType != "system.void")
            {
                dictParamType.Add("MethodReturn", _returnParameter.ParameterType.FullName);

                ToolStripMenuItem mmTxtReturn = new ToolStripMenuItem("Output");
                mmTxtReturn.Tag = "";

                ToolStripSeparator mmSeparator2 = new ToolStripSeparator();

                this.ToolStripFunction.DropDownItems.Add(mmSeparator2);
                this.ToolStripFunction.DropDownItems.Add(mmTxtReturn);

                var mmTxtStoreTo = new ToolStripMenuItem("Store To Variable");
                mmTxtStoreTo.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                mmTxtReturn.DropDownItems.Add(mmTxtStoreTo);

                dictParam.Add("MethodReturn", mmTxtReturn);
            }

            // Registers the equipment ID and type for the current routine and keeps the returned
            // name. Execute and the tooltip later use that name as the key into
            // overallDictEquipmentID.
            this.DeviceName = myParent.StateOperation.AddEquipmentID(myParent, FunctionParameter.EquipID, FunctionParameter.EquipType);

            Application.DoEvents();

            this.lblEquipmentID.Text = this.DeviceName.Replace("%_", "").Replace("_%", "");
            this.lblName.Text = strCommand;
            this.lblTitle.Text = "Command";

            // Same sequence as the other new-step constructors: number, link, then select.
            createNewState("", 0);

            SetConnection();

            myParent.StateOperation.SetDeselect();
            myParent.StateOperation.objSelected = this;
            Selected();

            this.deleteToolStripMenuItem.Enabled = this.CanDelete;

            InvalidateTopText();
        }

        public usrStepIO(Main Parent, string strCommand, string EquipmentID, string EquipmentType, string Interface, string FunctionName, List<ParamInfo> lstInfo, 
            string[] Devices, int StateNo, Point ptLocation, bool bDuplicatedStep)
            : base(Parent)
        {
            // Rebuilds a FUNCTION step from saved ParamInfo records without reflection; the method
            // is resolved by name at first Execute. With bDuplicatedStep true, it builds a copy
            // that gets a fresh step number instead.
            myParent = Parent;

            SavedInfo = lstInfo;
            SavedEquipmentID = EquipmentID;

            string alias = "";
            // If the equipment ID is not registered in this routine, the alias stays empty, so
            // strTitle and a later duplicate's EquipID are empty.
            if(myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName].ContainsKey(EquipmentID))
            {
                alias = myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][EquipmentID].EquipmentName;
            }

            mIOType = "FUNCTION";
            strTitle = alias;
            strFunctionName = Interface + "." + FunctionName;
            this.Command = strFunctionName;

            MethodName = FunctionName;
            this.InterfaceName = Interface;
            this.mEquipmentType = EquipmentType;

            InitializeComponent();

            PnlMain = pnlBody;

            this.ToolStripFunction.DropDownItems.Clear();
            this.ToolStripCommand.DropDownItems.Clear();
            this.ToolStripCommand.Visible = false;

            mmFormat = new ToolStripMenuItem("Input Param");
            mmFormat.Tag = "";

            mmSeparator = new ToolStripSeparator();

            this.ToolStripFunction.DropDownItems.Add(mmFormat);
            this.ToolStripFunction.DropDownItems.Add(mmSeparator);

            IODevices = Devices;

            // Both stay null; Execute resolves m through GetMethod on the first run using
            // MethodName and dictParamType.
            m = null;
            mEquipmennt = null;
            foreach (ParamInfo pm in lstInfo)
            {
                dictParamType.Add(pm.ParamName, pm.ParamValueType);

                // The saved list carries the return entry as a record named "MethodReturn". It
                // becomes the Output submenu rather than a parameter submenu, and its position in
                // the list decides where Output appears.
                if (pm.ParamName == "MethodReturn")
                {
                    ToolStripMenuItem mmTxtReturn = new ToolStripMenuItem("Output");
                    mmTxtReturn.Tag = "";

                    ToolStripSeparator mmSeparator2 = new ToolStripSeparator();

                    this.ToolStripFunction.DropDownItems.Add(mmSeparator2);
                    this.ToolStripFunction.DropDownItems.Add(mmTxtReturn);

                    ToolStripMenuItem mmTxtStoreTo = new ToolStripMenuItem("Store To Variable");
                    mmTxtStoreTo.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                    mmTxtReturn.DropDownItems.Add(mmTxtStoreTo);

                    // A ParamType of "NULL" means no variable was chosen for the result. Otherwise
                    // the saved value, a variable name such as "%Total%", becomes the checked
                    // Store item's text, which Execute later turns into the key "Total".
                    if (pm.ParamType != "NULL")
                    {
                        ((ToolStripMenuItem)mmTxtReturn.DropDownItems[0]).Checked = true;
                        ((ToolStripMenuItem)mmTxtReturn.DropDownItems[0]).Text = pm.ParamValue;
                    }

                    dictParam.Add(pm.ParamName, mmTxtReturn);
                }
                else
                {
                    ToolStripMenuItem mmTxtParam = new ToolStripMenuItem(pm.ParamName);
                    ToolStripTextBox mmTxt2 = new ToolStripTextBox(pm.ParamType);
                    mmTxt2.KeyPress += new KeyPressEventHandler(mmTxtParam_KeyPress);

                    ToolStripMenuItem mmTxtParam2 = new ToolStripMenuItem("From Variable");
                    mmTxtParam2.Click += new System.EventHandler(this.HandleUserVariableParamClick);

                    // Add params to dictionary.
                    mmTxtParam.DropDownItems.Add(mmTxt2);
                    mmTxtParam.DropDownItems.Add(mmTxtParam2);
                    this.ToolStripFunction.DropDownItems.Add(mmTxtParam);
                    dictParam.Add(pm.ParamName, mmTxtParam);

                    // "VAR" restores a variable choice by checking "From Variable" and setting its
                    // text. Any other type puts the saved literal into the text box at index 0.
                    if (pm.ParamType == "VAR")
                    {
                        ((ToolStripMenuItem)mmTxtParam.DropDownItems[1]).Checked = true;
                        ((ToolStripMenuItem)mmTxtParam.DropDownItems[1]).Text = pm.ParamValue;
                    }
                    else
                    {
                        ((ToolStripTextBox)mmTxtParam.DropDownItems[0]).TextBox.Text = pm.ParamValue;
                    }
                }
            }

            // Used as-is, without AddEquipmentID, so it must already be a key of
            // overallDictEquipmentID for Execute and the tooltip to work.
            DeviceName = EquipmentID;

            Application.DoEvents();

            this.lblEquipmentID.Text = this.DeviceName.Replace("%_", "").Replace("_%", "");
            this.lblName.Text = strCommand;
            this.lblTitle.Text = "Command";

            // A loaded step keeps its stored number and location. A duplicate takes the next
            // number from dictStepCount and is linked after the selected step like a new one;
            // DuplicateThisNode then places it.
            if (!bDuplicatedStep)
            {
                myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + StateNo.ToString(), this);

                this.intState = StateNo;

                SetConnection();

                this.Location = ptLocation;
            }
            else
            {
                createNewState("", 0);

                SetConnection();
            }

            this.deleteToolStripMenuItem.Enabled = this.CanDelete;

            InvalidateTopText();
        }

        #endregion Constructor

        #region Public Property

        /// <summary>
        /// Raw command text for text-command steps, or the function name for method steps. Only the
        /// text-command path sends it after CreateOp substitution.
        /// </summary>
        public string Command
        {
            get
            {
                return strCommand;
            }
            set
            {
                strCommand = value;
            }
        }

        /// <summary>
        /// Equipment key for this step. The label shows it with the "%_" and "_%" markers removed.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return strDeviceName;
            }
            set
            {
                strDeviceName = value;
            }
        }

        /// <summary>
        /// Exposes mIOType. Setting a value outside the four known modes makes Execute return false
        /// and Run report an error.
        /// </summary>
        public string IOType
        {
            get
            {
                return mIOType;
            }
            set
            {
                mIOType = value;
            }
        }

        #endregion Public Property

        #region Private Method

        public void HandleUserVariableParamClick(Object sender, EventArgs e)
        {
            // Opens the variable picker for a parameter's "From Variable" item or an Output's
            // "Store To Variable" item. The sender is remembered first, because the picker's
            // entries only receive their own click. The menu is rebuilt on every call, so it
            // reflects the current variables.
            mmTemp_ForUserDefinedVariable = (ToolStripMenuItem)sender;
            ToolStripMenuItem mmTemp_Item = null;
            this.ContextUserVariable.Items.Clear();

            ToolStripMenuItem itm = new ToolStripMenuItem("User Defined Variable");
            itm.Enabled = false;

            ToolStripSeparator sperator = new ToolStripSeparator();
            this.ContextUserVariable.Items.Add(itm);
            this.ContextUserVariable.Items.Add(sperator);

            // One entry per variable of the current routine, in the dictionary's enumeration
            // order. Each entry's text is wrapped as "%Name%", and clicking it runs
            // HandleVariableParamClick.
            foreach (var item in myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName])
            {
                usrStepVariable objVar = item.Value;
                mmTemp_Item = new ToolStripMenuItem("%" + objVar.VarName + "%");
                mmTemp_Item.Click += new EventHandler(HandleVariableParamClick);
                this.ContextUserVariable.Items.Add(mmTemp_Item);
            }
            // Shown relative to this control at one third of its width and 20 px down.
            this.ContextUserVariable.Show(this, this.Width / 3, 20);
        }

        private void HandleVariableParamClick(Object Sender, EventArgs e)
        {
            // Writes the picked variable into the item remembered by HandleUserVariableParamClick.
            // The loop first unchecks any menu-item children and empties any text-box children of
            // that item, and it also re-stores the item in dictParam under its Name.
            ToolStripMenuItem menuItem1 = (ToolStripMenuItem)Sender; // VAR1 (STORED VARIABLE);
            ToolStripMenuItem menuItem2 = mmTemp_ForUserDefinedVariable; // VAR1 (THE ACTIVED VARIABLE IN SCPI PNLOP);

            // Loop Each Item and Uncheck it.
            foreach (var i in menuItem2.DropDownItems)
            {
                ToolStripItem s = i as ToolStripItem;

                if (s.GetType().FullName.IndexOf("ToolStripMenuItem") != -1)
                {
                    ((ToolStripMenuItem)s).Checked = false;
                }
                else
                {
                    ((ToolStripTextBox)s).Text = string.Empty;
                    s.Tag = menuItem2.Text;

                    // Update dicOptions for saving purpose.
                    dictParam[menuItem2.Name] = menuItem2;
                }
            }

            // The item's text becomes "%Name%" and it is checked. Execute treats a checked item as
            // a variable reference and strips '%' and spaces, so "%Count%" is read from variable
            // "Count".
            menuItem2.Text = menuItem1.Text;

            // Check The %VAR1% Parameter
            menuItem2.Checked = true;
        }

        private void HandleVariableSCPIParamClick(Object Sender, EventArgs e)
        {
            // Picker callback for the Command submenu's Store to Variable item. It updates that
            // designer item directly rather than the remembered item, and Execute's query path
            // reads its text back after a query.
            ToolStripMenuItem menuItem1 = (ToolStripMenuItem)Sender; // VAR1 (STORED VARIABLE);
            ToolStripMenuItem menuItem2 = storeToVariableToolStripMenuItem; // VAR1 (THE ACTIVED VARIABLE IN SCPI PNLOP);

            menuItem2.Text = menuItem1.Text;

            // Check The %VAR1% Parameter
            menuItem2.Checked = true;
        }

        /// <summary>
        /// The step number comes only from dictStepCount for the current routine. For example, a
        /// count of 4 registers the key "STEP4", sets intState to 4 and leaves the count at 5.
        /// Calling this twice on one step would throw, because the key is added with
        /// Dictionary.Add.
        /// </summary>
        private void createNewState(string stateName, int CurrentStateNumber)
        {            
            //add state key
            myParent.StateOperation.dictOverallRoutine[myParent.CurrentStepsName].Add("STEP" + myParent.StateOperation.dictStepCount[myParent.CurrentStepsName].ToString(), this);

            //add count
            intState = myParent.StateOperation.dictStepCount[myParent.CurrentStepsName];
            // Incremented after use, so the stored count is always the next free number.
            myParent.StateOperation.dictStepCount[myParent.CurrentStepsName] += 1;           
        }

        protected override void DeleteState()
        {
            // Waits for an in-flight text command to finish before the base class removes the
            // step. Join blocks the UI thread until the equipment call returns.
            if (thrStart != null)
            {
                thrStart.Join();
                thrStart.Abort();
            }
            base.DeleteState();
        }

        /// <summary>
        /// Places this step and links it after the currently selected step. With nothing selected,
        /// or a Stop step selected, this step becomes the flow's entry point at (30, 30). Otherwise
        /// it attaches below or to the right of the selection, depending on whether the selection
        /// already has an outgoing link.
        /// </summary>
        private void SetConnection()
        {
            // No selection means this step becomes StateOperation.IN, the entry point.
            if (myParent.StateOperation.objSelected == null)
            {
                myParent.StateOperation.IN = this;
                this.Location = new Point(30, 30);
            }
            else if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepStop))
            {
                myParent.StateOperation.IN = this;
                this.Location = new Point(30, 30);
            }
            else if (myParent.StateOperation.GetSelectedOut() == null)
            {
                // The selected step has no outgoing link, so this step goes 20 px below it. For
                // example, a source at (100, 200) with height 58 puts this step at (100, 278).
                UserControl ucSource = (UserControl)myParent.StateOperation.objSelected;
                this.Location = new Point(ucSource.Location.X, ucSource.Location.Y + ucSource.Height + 20);

                // From a condition step, the dialog chooses the branch: OK links the TRUE output
                // and any other result links the FALSE output.
                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    ConditionalDialog dlg = new ConditionalDialog();
                    if (dlg.ShowDialog()== DialogResult.OK)
                    {
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                    else
                    {
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    
                }
                else
                {
                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
                }
            }
            else
            {
                // The selected step already has an outgoing link. A condition step with both
                // outputs used gets only a message, and this step stays unlinked where it was
                // placed. With one output free, that output is used without asking.
                if (myParent.StateOperation.objSelected.GetType() == typeof(usrStepCondition))
                {
                    if(((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE != null &&
                        ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE != null)
                    {
                        MessageBox.Show("Conditional output full.\nPlease select other steps for inserting new step.");
                    }
                    else if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null &&
                        ((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_TRUE == null)
                    {
                        // Right-hand placement: 20 px past the source's right edge, level with its
                        // vertical middle. For example, a source at (100, 200) sized 72×58 gives
                        // (192, 229).
                        UserControl ucSource = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new Point(ucSource.Location.X + ucSource.Width + 20, ucSource.Location.Y + ucSource.Height / 2);

                        ConditionalDialog dlg = new ConditionalDialog();
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                        }
                        else
                        {
                            myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                        }
                    }
                    else if (((usrStepCondition)myParent.StateOperation.objSelected).LinkageOUT_FALSE == null)
                    {
                        UserControl ucSource = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new Point(ucSource.Location.X + ucSource.Width + 20, ucSource.Location.Y + ucSource.Height / 2);

                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.FALSE);
                    }
                    else
                    {
                        UserControl ucSource = (UserControl)myParent.StateOperation.objSelected;
                        this.Location = new Point(ucSource.Location.X + ucSource.Width + 20, ucSource.Location.Y + ucSource.Height / 2);

                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this, usrLinkage.enumLinkageType.TRUE);
                    }
                }
                else
                {
                    // Inserts this step into an existing chain. The old next step is remembered,
                    // the selection's link is cleared, the selection is linked to this step, and
                    // the old next step becomes this step's ObjectOUT.
                    object ObjectNextOut = myParent.StateOperation.GetSelectedOut();

                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, null);

                    UserControl ucSource = (UserControl)myParent.StateOperation.objSelected;

                    this.Location = new Point(ucSource.Location.X + ucSource.Width + 20, ucSource.Location.Y + ucSource.Height / 2);

                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objSelected, this);
                    // Without this assignment the steps that followed the selection would be cut
                    // off from the flow after the insert.
                    ObjectOUT = ObjectNextOut;  // Assign Next Step Info To Current Step

                }

                
            }

            // While a subroutine is being created or edited, every context-menu item except
            // "Execute" is disabled on this step.
            if (myParent.mSubroutineAction == SubroutineAction.NEW || myParent.mSubroutineAction == SubroutineAction.EDIT)
            {
                foreach (ToolStripItem tmp in contextMenuStrip1.Items)
                {
                    if (tmp.Text != "Execute") tmp.Enabled = false;
                }
            }
        }
          
        /// <summary>
        /// The breakpoint yellow takes priority over the normal white background.
        /// </summary>
        public override void DeSelect()
        {
            if (Breakpoint)
            {
                pnlBody.BackColor = Color.Yellow;
            }
            else
            {
                pnlBody.BackColor = Color.White;
            }
        }

        /// <summary>
        /// The breakpoint yellow takes priority over the light-gray selection color. The base class
        /// is called afterwards.
        /// </summary>
        public override void Selected()
        {
            if (Breakpoint)
            {
                pnlBody.BackColor = Color.Yellow;
            }
            else
            {
                pnlBody.BackColor = Color.LightGray;
            }
            base.Selected();
        }

        public override void HighlightBreakpoint()
        {
            pnlBody.BackColor = Color.Yellow;
            base.HighlightBreakpoint();
        }

        /// <summary>
        /// Dim gray marks this step as the chosen start of a link in line-drawing mode.
        /// </summary>
        public void SelectedDrawLine()
        {
            pnlBody.BackColor = Color.DimGray;
        }

        private void ClearOUT(object obj)
        {
            myParent.StateOperation.ClearOutLinkage(obj);
        }

        private void ClearOUT(object obj, usrLinkage.enumLinkageType Type)
        {
            myParent.StateOperation.ClearOutLinkage(obj, Type);
        }

        private void ClearIN(object obj, object objOUT)
        {
            myParent.StateOperation.ClearINLinkage(obj, objOUT);
        }
        
        /// <summary>
        /// Pressing Enter in a parameter's text box makes the typed literal take effect. Every menu
        /// item in the same dropdown, which is the "From Variable" sibling, is unchecked and
        /// renamed back, so Execute and the tooltip read the text box instead.
        /// </summary>
        private void mmTxtParam_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                ToolStripTextBox mmTxt = (ToolStripTextBox)sender;
                string strValue = mmTxt.TextBox.Text.Trim();

                //Strip Off All Items
                ToolStrip ts = mmTxt.Owner;

                // Matches on the type name, so the ToolStripTextBox itself is left untouched.
                foreach (var item in ts.Items)
                {
                    if (item.GetType().FullName.IndexOf("ToolStripMenuItem") != -1)
                    {
                        ((ToolStripMenuItem )item).Checked = false;
                        ((ToolStripMenuItem )item).Text  = "From Variable";
                    }
                }
            }
        }

        #endregion Private Method

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (myParent.StateOperation.ControlMove)
            {
            }
        }

        /// <summary>
        /// Delayed link for a dragged step. With no pending source in StateOperation.OUT it stops
        /// at once. Otherwise it counts ticks via intCursorPoint and then links OUT to this step,
        /// following the same condition-branch rules as SetConnection but without moving any step.
        /// </summary>
        private void tmrWait_Tick(object sender, EventArgs e)
        {
            // With no source to link from there is nothing to wait for, so the timer stops and the
            // counter resets.
            if (myParent.StateOperation.OUT == null && enumWaitType == CStepControl.WaitType.Linkage)
            {
                tmrWait.Enabled = false;
                intCursorPoint = 20;
            }
            else
            {
                // Nothing happens until the counter reaches 90.
                intCursorPoint += 10;
                if (intCursorPoint == 90)
                {
                    switch (enumWaitType)
                    {
                        case WaitType.RightClick:
                            break;
                        case WaitType.Linkage:
                            //The Output Is Conditional
                            if (myParent.StateOperation.OUT.GetType() == typeof(usrStepCondition))
                            {
                                usrStepCondition objTemp = (usrStepCondition)myParent.StateOperation.OUT;
                                // If both branches of the source condition are taken, the timer
                                // simply stops without linking.
                                if (objTemp.LinkageOUT_FALSE != null && objTemp.LinkageOUT_TRUE != null)
                                {
                                }
                                else if (objTemp.LinkageOUT_FALSE == null && objTemp.LinkageOUT_TRUE == null)
                                {
                                    ConditionalDialog dlg = new ConditionalDialog();
                                    if (dlg.ShowDialog() == DialogResult.OK)
                                    {
                                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                    }
                                    else
                                    {
                                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                    }
                                }
                                else if (objTemp.LinkageOUT_FALSE == null)
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.FALSE);
                                }
                                else
                                {
                                    myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this, usrLinkage.enumLinkageType.TRUE);
                                }
                            }
                            else
                            {
                                myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.OUT, this);
                            }

                            break;
                    }
                    tmrWait.Enabled = false;
                    intCursorPoint = 20;
                }
            }
        }

        private void StateOUT_Click(object sender, EventArgs e)
        {

        }

        private void CancelLinkage_Click(object sender, EventArgs e)
        {
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Moving the mouse with the left button pressed drags the step. The first move after the
        /// button is released checks whether the step was dropped onto another step that can link
        /// to it. Both parts are skipped while line drawing is active.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // Line-drawing mode is handled by clicks in pictureBox1_Click, so moves do nothing
            // then.
            if (myParent.StateOperation.DrawLine)
            {
            }
            else
            {
                if (e.Button == MouseButtons.Left)
                {
                    BeingHeldDown = true;
                    this.BringToFront();
                    myParent.StateOperation.ControlMove = true;
                    myParent.StateOperation.CurrentMove = this;
                    myParent.StateOperation.IN = this;

                    this.enumWaitType = CStepControl.WaitType.Linkage;
                    
                    // Indices are hidden while the control moves and shown again afterwards.
                    HideIndices();

                    // Get the initial location before moving
                    Point pptBegin = this.Location;

                    // Releasing capture and sending a caption mouse-down makes Windows move the
                    // control as if its title bar were dragged. SendMessage returns only after the
                    // button is released, so the code below runs once the move is finished.
                    ReleaseCapture();
                    SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);

                    // Get the final location after moving
                    Point pptEnd = this.Location;

                    ShowIndices();


                    myParent.StateOperation.ControlMove = false;
                    myParent.StateOperation.CurrentMove = null;
                    myParent.StateOperation.OUT = null;
                    myParent.StateOperation.IN = null;

                    // After the move, the shared panel's auto-scroll range and position are synced
                    // to pnlProcess's scroll bars. A hidden bar gets maximum 100 and position 0,
                    // and its offset counts as 0 in the clamp below.
                    myParent.StatePanel.AutoScroll = true;

                    myParent.StatePanel.Focus();
                    // Set Horizontal and  Vertical Scroll Position To Maximum Value If Visible is true
                    int mHValue = (this.myParent.pnlProcess.HorizontalScroll.Value > 0) ? this.myParent.pnlProcess.HorizontalScroll.Value : 0;
                    int mVValue = (this.myParent.pnlProcess.VerticalScroll.Value > 0) ? this.myParent.pnlProcess.VerticalScroll.Value : 0;
                    if (!myParent.pnlProcess.HorizontalScroll.Visible)
                    {
                        myParent.StatePanel.AutoScrollHorizontalMaximum = 100;
                        myParent.StatePanel.AutoScrollHPos = 0;
                        mHValue = 0;
                    }
                    else
                    {
                        myParent.StatePanel.AutoScrollHorizontalMaximum = myParent.pnlProcess.HorizontalScroll.Maximum;
                        myParent.StatePanel.AutoScrollHPos = myParent.pnlProcess.HorizontalScroll.Value;
                    }

                    if (!myParent.pnlProcess.VerticalScroll.Visible)
                    {
                        myParent.StatePanel.AutoScrollVerticalMaximum = 100;
                        myParent.StatePanel.AutoScrollVPos = 0;
                        mVValue = 0;
                    }
                    else
                    {
                        myParent.StatePanel.AutoScrollVerticalMaximum = myParent.pnlProcess.VerticalScroll.Maximum;
                        myParent.StatePanel.AutoScrollVPos = myParent.pnlProcess.VerticalScroll.Value;
                    }
                    
                    // Keeps the step from ending up at a negative coordinate once the scroll
                    // offset is added. For example, with a horizontal offset of 50, a drop at X =
                    // -80 gives -30, so X is set to 50.
                    if ((this.Location.X + mHValue) < 0) this.Location = new Point(mHValue, this.Location.Y);
                    if ((this.Location.Y + mVValue) < 0) this.Location = new Point(this.Location.X, mVValue);

                    // Redraws the links because the step's position changed.
                    InvalidateLinkage();

                    myParent.StateOperation.SetDeselect();
                    myParent.StateOperation.objSelected = this;
                    Selected();
                }

                // MouseButtons.None is 0, so this is the first move after the drag ended.
                // BeingHeldDown makes it run once per drag.
                if ((int)e.Button == 0 && BeingHeldDown)
                {
                    BeingHeldDown = false;
                    foreach (Control ctrl in myParent.pnlProcess.Controls)
                    {
                        if (ctrl is CStepControl && !ctrl.Equals(this))
                        {
                            CStepControl ctrlTarget = ctrl as CStepControl;

                            if (ctrlTarget != null)
                            {
                                // Uses the first step in pnlProcess.Controls order that overlaps
                                // this one's bounds. Overlapping steps that already have an
                                // outgoing link are passed over.
                                if (this.Bounds.IntersectsWith(ctrlTarget.Bounds) )
                                {
                                    if (ctrlTarget.ObjectOUT == null)
                                    {
                                        myParent.StateOperation.SetDeselect();
                                        myParent.StateOperation.objSelected = ctrlTarget;
                                        ctrlTarget.Selected();
                                        // The target is made the selection, and SetConnection then
                                        // links it to this step and moves this step below it.
                                        SetConnection();

                                        InvalidateLinkage();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Builds the hover tooltip from the current menu state rather than from saved data, so it
        /// shows unsaved edits.
        /// </summary>
        private void lblEquipmentID_MouseEnter(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;

            string strTip = "";
            // For FUNCTION steps the lines are: function name, equipment name looked up by
            // DeviceName, then one line per dictParam entry in insertion order. DeviceName must be
            // a key of overallDictEquipmentID for the current routine.
            if (mIOType == "FUNCTION")
            {
                strTip = strTip + strFunctionName + "\n";
                strTip = strTip + "Equipment ID: " + myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][DeviceName].EquipmentName + "\n";
                foreach (var item in dictParam)
                {
                    ToolStripMenuItem temp = dictParam[item.Key];
                    // The return entry shows the chosen variable only when its Store item is
                    // checked. Otherwise it shows "RETURN: " with nothing after it.
                    if (item.Key == "MethodReturn")
                    {
                        if (((ToolStripMenuItem)item.Value.DropDownItems[0]).Checked)
                        {
                            strTip = strTip + "RETURN: " + ((ToolStripMenuItem)temp.DropDownItems[0]).Text + "\n";
                        }
                        else
                        {
                            strTip += "RETURN: \n";
                        }
                    }
                    else
                    {
                        if (((ToolStripMenuItem)item.Value.DropDownItems[1]).Checked)
                        {
                            strTip = strTip + item.Key + ": " + ((ToolStripMenuItem)temp.DropDownItems[1]).Text + "\n";
                        }
                        else
                        {
                            strTip = strTip + item.Key + ": " + ((ToolStripTextBox)temp.DropDownItems[0]).TextBox.Text + "\n";
                        }
                    }
                }
            }
            else if (mIOType == "COMMON_FUNCTION")
            {
                // Static-method steps list their parameters in signature order from m, reading
                // each from dictParam by name. A checked "From Variable" takes priority over the
                // text box.
                strTip = strTip + strFunctionName + "\n";
                ParameterInfo[] parameters = m.GetParameters();
                int j = 1;

                foreach (var item in parameters)
                {
                    ToolStripMenuItem temp = dictParam[item.Name];
                    if (((ToolStripMenuItem)temp.DropDownItems[1]).Checked)
                    {
                        strTip = strTip + item.Name + ": " + ((ToolStripMenuItem)temp.DropDownItems[1]).Text + "\n";
                    }
                    else
                    {
                        strTip = strTip + item.Name + ": " + ((ToolStripTextBox)temp.DropDownItems[0]).TextBox.Text + "\n";
                    }

                    j++;
                }
            }
            else
            {
                strTip = strTip + strCommand + "\n";
            }

            // The tooltip is attached to whichever control the mouse entered: the body panel or
            // one of the labels.
            toolTip1.SetToolTip(ctrl, strTip);
        }

        /// <summary>
        /// Deletes the step and disposes the control.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The condition reduces to the subroutine action being NEW, EDIT or NONE; any other
            // action leaves the step in place.
            if(!(myParent.mSubroutineAction != SubroutineAction.NEW && myParent.mSubroutineAction != SubroutineAction.EDIT) || myParent.mSubroutineAction == SubroutineAction.NONE)
            {
                DeleteState();
                Dispose();
            }
        }

        /// <summary>
        /// Runs only this step once, for testing. Unlike Run, it does not follow ObjectOUT.
        /// </summary>
        private void ToolStripExecute_Click(object sender, EventArgs e)
        {
            Execute(CreateOp());
        }

        /// <summary>
        /// In line-drawing mode, a first click on a step with no outgoing link marks it as the
        /// start. A click on a different step then links start to it with the chosen link type and
        /// ends the mode. Outside that mode, a click selects this step.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            if (myParent.StateOperation.DrawLine)
            {
                myParent.StateOperation.SetDeselect();
                myParent.StateOperation.objSelected = null;

                // A start candidate that already has an outgoing link is ignored, and the mode
                // stays active waiting for another click.
                if (myParent.StateOperation.objDrawLineStart == null)
                {
                    if (this.ObjectOUT == null)
                    {
                        myParent.StateOperation.objDrawLineStart = this;
                        SelectedDrawLine();
                    }
                }
                else if (myParent.StateOperation.objDrawLineEnd == null )
                {
                    // Clicking the start step itself again does nothing.
                    if(myParent.StateOperation.objDrawLineStart != this)
                    {
                        myParent.ClearFollwer();
                        myParent.StateOperation.SetDeselectStart();
                        myParent.StateOperation.SelectedSetOUT(myParent.StateOperation.objDrawLineStart, this, myParent.StateOperation.enumDrawLineType);
                        myParent.StateOperation.objDrawLineStart = null;
                        myParent.StateOperation.DrawLine = false;
                    }
                    
                }
            }
            else
            {
                myParent.StateOperation.SetDeselect();
                myParent.StateOperation.objSelected = this;
                Selected();
            }
        }
        /// <summary>
        /// Runtime entry point. It executes this step and then continues with the step linked after
        /// it, or stops with a message when there is none.
        /// </summary>
        public override void Run()
        {
            try
            {
                // CreateOp is evaluated first, so an unknown %name% throws before Execute runs and
                // is caught below.
                if (Execute(CreateOp()))
                {
                    if (ObjectOUT != null)
                    {
                        object objProcess = ObjectOUT;
                        // In single-step mode the next step is only marked and colored, so the run
                        // pauses there. Otherwise RunNext runs it straight away.
                        if (myParent.StateOperation.SingleStep)
                        {
                            myParent.StateOperation.NextToExecute = objProcess;
                            myParent.StateOperation.Set_StepIn_Color(objProcess);
                        }
                        else
                        {
                            myParent.StateOperation.NextToExecute = objProcess;
                            myParent.StateOperation.RunNext(objProcess);
                        }

                        DeSelect();
                    }
                    else
                    {
                        // A step with no outgoing link ends the run. The panel is re-enabled so
                        // the user can edit again.
                        MessageBox.Show("InComplete Link, Exit RunTime.");
                        myParent.StatePanel.Enabled = true;
                    }
                }
                else
                {
                    // Any failed execute ends the run with this message; the exact reason goes to
                    // the icon tooltip inside Execute.
                    MessageBox.Show("Error on Executing GPIB Command, Exit RunTime.");
                    myParent.StatePanel.Enabled = true;
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show("Error on Executing GPIB Command, Exit RunTime.");
                myParent.StatePanel.Enabled = true;
            }
        }

        /// <summary>
        /// Replaces each %name% in the command with that variable's value in the current routine.
        /// Names not found in dictOverallVars throw KeyNotFoundException.
        /// </summary>
        private string CreateOp()
        {
            // THIS LINE EXECUTE VARIABLE THAT START AND END WITH %

            #region Replace Variable Values

            string cmd = strCommand;

            // Pairs '%' signs left to right. For "a%b%c%d%" it collects "%b%" and "%d%", not
            // "%c%". A lone trailing '%' stops the scan and stays in the text.
            int sta = 0;
            ArrayList al = new ArrayList();
            while (cmd.IndexOf("%", sta) != -1)
            {
                int start = cmd.IndexOf("%", sta);                    
                int end = -1;
                end = cmd.IndexOf("%", start + 1);

                if (end != -1)
                {
                    al.Add(cmd.Substring(start, end - start + 1));
                    sta = end + 1;
                }
                else
                {
                    break;
                }
            }

            // String.Replace swaps every occurrence of each placeholder. For example, with V1 =
            // "5", "VOLT %V1%;VOLT? %V1%" becomes "VOLT 5;VOLT? 5".
            foreach (string s in al)
            {
                string varValue = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][s.Replace("%", "")].VarValue;
                cmd = cmd.Replace(s, varValue);
            }

            return cmd;

            #endregion Replace Variable Values
        }

        private string CreateOp_temp()
        {
            try
            {
                string tmpCommand = string.Empty;
                string tmpTitle = string.Empty;
                tmpCommand = strCommand;

                if (IOType == "OUTPUT")
                {
                    tmpCommand += " ";
                }
                else
                {
                    if (strCommand.IndexOf("?") == -1) tmpCommand += "? ";

                    tmpCommand += " ";
                }
                return tmpCommand;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Finds a method on the named equipment. It must have the given name, carry
        /// RunScriptAttribute with IsPublic set, and have exactly the parameter names stored in
        /// dictParamType; parameter types are not compared. Returns the first match, or null when
        /// none matches.
        /// </summary>
        private MethodInfo GetMethod(string FunctionName, string DeviceID)
        {
            var eq = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(DeviceID);
            // If the equipment's class implements interfaces, only methods declared on those
            // interfaces are searched. Otherwise the class's own public methods are.
            var cls = eq.GetType().GetInterfaces();

            if (cls.Length == 0)
            {
                foreach (MethodInfo mi in eq.GetType().GetMethods())
                {
                    if (mi.Name == FunctionName)
                    {
                        // Get all attached custimised attributes of this method
                        foreach (System.Attribute attr in mi.GetCustomAttributes(true))
                        {
                            // check if it is the required attribute
                            AppFrameWork.RunScriptAttribute ma = attr as AppFrameWork.RunScriptAttribute;
                            if (ma != null)
                            {
                                // Methods whose attribute has IsPublic false are never returned,
                                // even when their name and parameters match.
                                if (ma.IsPublic == true)
                                {
                                    bool isMatched = true;

                                    // The result slot is not a parameter. For example, {ch, volt,
                                    // MethodReturn} gives a count of 2, which matches SetVolt(int
                                    // ch, double volt).
                                    int totalCount = dictParamType.Count;
                                    if (dictParamType.ContainsKey("MethodReturn"))
                                    {
                                        totalCount = dictParamType.Count - 1;
                                    }

                                    // A method with fewer or more parameters is rejected before
                                    // any names are compared. With the same count, every parameter
                                    // name must be a key of dictParamType.
                                    if (totalCount == mi.GetParameters().Length)
                                    {
                                        foreach (var item in mi.GetParameters())
                                        {
                                            if (dictParamType.ContainsKey(item.Name))
                                            {
                                                isMatched = true;
                                            }
                                            else
                                            {
                                                isMatched = false;
                                                break;
                                            }
                                        }
                                        
                                    }
                                    else
                                    {
                                        isMatched = false;
                                    }

                                    // Among overloads with the same names, the first one in
                                    // reflection order is the one returned.
                                    if (isMatched == true)
                                    {
                                        return mi;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var ccls in cls)
                {
                    foreach (MethodInfo mi in ccls.GetMethods())
                    {
                        if (mi.Name == FunctionName)
                        {
                            // Get all attached custimised attributes of this method
                            foreach (System.Attribute attr in mi.GetCustomAttributes(true))
                            {
                                // check if it is the required attribute
                                AppFrameWork.RunScriptAttribute ma = attr as AppFrameWork.RunScriptAttribute;
                                if (ma != null)
                                {
                                    if (ma.IsPublic == true)
                                    {
                                        bool isMatched = true;

                                        int totalCount = dictParamType.Count;
                                        if (dictParamType.ContainsKey("MethodReturn"))
                                        {
                                            totalCount = dictParamType.Count - 1;
                                        }

                                        if (totalCount == mi.GetParameters().Length)
                                        {
                                            foreach (var item in mi.GetParameters())
                                            {
                                                if (dictParamType.ContainsKey(item.Name))
                                                {
                                                    isMatched = true;
                                                }
                                                else
                                                {
                                                    isMatched = false;
                                                    break;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            isMatched = false;
                                        }

                                        if (isMatched == true)
                                        {
                                            return mi;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            return null;
        }

        /// <summary>
        /// Runs the step once and returns whether it succeeded. Method steps build their arguments
        /// from the menus and invoke directly. Text-command steps send strOp on a worker thread
        /// while the UI keeps pumping messages. Failures become the icon tooltip and a false
        /// result.
        /// </summary>
        private bool Execute(string strOp)
        {
            try
            {
                // Prevents re-entry. A second call made during the DoEvents wait below, for
                // example a repeated Execute click, returns false immediately.
                if (blnExecuting) return false;

                isQuery = false;

                switch (mIOType)
                {
                    // Text-command modes only check for an empty command here, then break out of
                    // the switch to the threaded send below.
                    case "SCPI":
                    case "CUSTOM_SCPI":
                        if (strOp == string.Empty) { this.Cursor = Cursors.Default; return false; }
                        break;
                    // Static-method path. Each argument comes from the parameter's submenu and is
                    // converted to the declared type, then m is invoked with no target object.
                    case "COMMON_FUNCTION":
                        {
                            ParameterInfo[] parameters = m.GetParameters();

                            //massage parameters
                            object[] mParam = new object[parameters.Length];
                            int j = 0;

                            //massage parameters
                            foreach (ParameterInfo parameter in parameters)
                            {
                                object retParamObj = null;
                                string strToCast = "";
                                ToolStripMenuItem temp = dictParam[parameter.Name];
                                // A checked "From Variable" reads that variable's current value.
                                // Its text "%Name%" becomes the key "Name" once '%' and spaces are
                                // removed.
                                if (((ToolStripMenuItem)temp.DropDownItems[1]).Checked)
                                {
                                    usrStepVariable tmp = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][((ToolStripMenuItem)temp.DropDownItems[1]).Text.Replace("%", "").Replace(" ", "")];
                                    strToCast = tmp.VarValue;
                                }
                                else
                                {
                                    // A literal is taken from the text box and has %name%
                                    // placeholders filled in, using the same pairing as CreateOp.
                                    string strText = temp.DropDownItems[0].Text;

                                    // Replace the variables that start and end with % by their values
                                    int sta = 0;
                                    ArrayList al = new ArrayList();
                                    while (strText.IndexOf("%", sta) != -1)
                                    {
                                        int start = strText.IndexOf("%", sta);
                                        int end = -1;
                                        end = strText.IndexOf("%", start + 1);

                                        if (end != -1)
                                        {
                                            al.Add(strText.Substring(start, end - start + 1));
                                            sta = end + 1;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    foreach (string v in al)
                                    {
                                        string varValue = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][v.Replace("%", "")].VarValue;
                                        strText = strText.Replace(v, varValue);
                                    }

                                    // Regex.Unescape turns escape sequences typed as text, such as
                                    // \n or \t, into the real characters. Values read from a
                                    // variable are not unescaped.
                                    strToCast = Regex.Unescape(strText);
                                }

                                //get the parameter Type (primitive type or not)
                                Type s = parameter.ParameterType;
                                // A string parameter receives the text unchanged.
                                if (s == typeof(string))
                                {
                                    retParamObj = strToCast;
                                }
                                else
                                {
                                    // Numeric, bool, char and decimal parameters are converted by
                                    // calling the type's static Parse(string) through reflection.
                                    // For example, "42" becomes 42 for an int. Text that fails to
                                    // parse throws, which ends in the catch below. Any other
                                    // parameter type receives null.
                                    if (s.IsPrimitive || s == typeof(decimal) || s == typeof(string))
                                    {
                                        retParamObj = s.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { strToCast });
                                    }
                                }

                                //pass it in
                                mParam[j++] = retParamObj;
                            }

                            // Invoke wraps exceptions thrown by the method in
                            // TargetInvocationException, so the tooltip shows that wrapper's
                            // message.
                            object ret = m.Invoke(null, mParam);
                            // Invoke returns null for void methods and for null results, so
                            // neither case writes a variable.
                            if (ret != null)
                            {
                                ParameterInfo returnParameter = m.ReturnParameter;
                                string strReturnDataType = returnParameter.ParameterType.ToString().ToLower();

                                if (strReturnDataType != "system.void")
                                {
                                    // Present whenever the method returns a value, because the
                                    // constructors add "MethodReturn" for every non-void return
                                    // type.
                                    ToolStripMenuItem temp1 = dictParam["MethodReturn"];

                                    if (((ToolStripMenuItem)temp1.DropDownItems[0]).Checked)
                                    {
                                        var temp = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][((ToolStripMenuItem)temp1.DropDownItems[0]).Text.Replace("%", "").Replace(" ", "")];
                                        usrStepVariable tmp5 = (usrStepVariable)temp;
                                        tmp5.VarValue = ret?.ToString() ?? "";
                                    }
                                }
                            }

                            this.Cursor = Cursors.Default;
                            return true;
                        }
                    // Equipment-method path. The method is invoked on the live equipment object,
                    // looked up by the name registered for DeviceName in this routine.
                    case "FUNCTION":
                        {

                            // Steps rebuilt from saved data resolve m here on their first run and
                            // keep it, so later runs skip GetMethod.
                            if (m == null)
                            {
                                if (myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][DeviceName].EquipmentName == "")
                                {
                                    MessageBox.Show("No Equipment Found");
                                    return false;
                                }
                                 
                                // An empty equipment name, or one missing from EquipmentMapTable,
                                // stops the step with "No Equipment Found" and returns false.
                                if(AppFrameWork.TestEquipmentObj.Equipment.EquipmentMapTable.ContainsKey
                                    (myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][DeviceName].EquipmentName))
                                {
                                    m = GetMethod(MethodName, myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][DeviceName].EquipmentName);
                                }
                                else
                                {
                                    MessageBox.Show("No Equipment Found");
                                    return false;
                                }
                                
                            }
                            else
                            {
                                if (!AppFrameWork.TestEquipmentObj.Equipment.EquipmentMapTable.ContainsKey
                                    (myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][DeviceName].EquipmentName))
                                {
                                    MessageBox.Show("No Equipment Found");
                                    return false;
                                }
                                
                            }

                            // The live equipment instance used as the invocation target.
                            var mDevice = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(myParent.StateOperation.overallDictEquipmentID[myParent.CurrentStepsName][DeviceName].EquipmentName);

                            ParameterInfo[] parameters = m.GetParameters();

                            //massage parameters
                            object[] mParam = new object[parameters.Length];
                            int j = 0;

                            //massage parameters
                            foreach (ParameterInfo parameter in parameters)
                            {
                                object retParamObj = null;
                                string strToCast = "";
                                ToolStripMenuItem temp = dictParam[parameter.Name];
                                if (((ToolStripMenuItem)temp.DropDownItems[1]).Checked)
                                {
                                    usrStepVariable tmp = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][((ToolStripMenuItem)temp.DropDownItems[1]).Text.Replace("%", "").Replace(" ", "")];
                                    strToCast = tmp.VarValue;
                                }
                                else
                                {
                                    // Unlike the static-method path, the literal text is used
                                    // without %name% substitution.
                                    strToCast = ((ToolStripTextBox)temp.DropDownItems[0]).TextBox.Text;
                                }

                                //get the parameter Type (primitive type or not)
                                Type s = parameter.ParameterType;
                                // Only string parameters are unescaped here. Numeric text goes to
                                // Parse as typed.
                                if (s == typeof(string))
                                {
                                    retParamObj = Regex.Unescape(strToCast);
                                }
                                else
                                {
                                    if (s.IsPrimitive || s == typeof(decimal) || s == typeof(string))
                                    {
                                        retParamObj = s.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { strToCast });
                                    }
                                }

                                //pass it in
                                mParam[j++] = retParamObj;
                            }

                            // For example, a step whose MethodReturn Store item reads "%Reading%"
                            // puts the result's ToString() into variable "Reading".
                            object ret = m.Invoke(mDevice, mParam);
                            if (ret!= null )
                            {
                                ParameterInfo returnParameter = m.ReturnParameter;
                                string strReturnDataType = returnParameter.ParameterType.ToString().ToLower();

                                if (strReturnDataType != "system.void")
                                {
                                    ToolStripMenuItem temp1 = dictParam["MethodReturn"];

                                    if (((ToolStripMenuItem)temp1.DropDownItems[0]).Checked)
                                    {
                                        var temp = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][((ToolStripMenuItem)temp1.DropDownItems[0]).Text.Replace("%", "").Replace(" ", "")];
                                        usrStepVariable tmp5 = (usrStepVariable)temp;
                                        tmp5.VarValue = ret?.ToString() ?? "";
                                    }
                                }
                            }

                            this.Cursor = Cursors.Default;
                            return true;
                        }
                    // An unknown mode reports failure to the caller.
                    default:
                        this.Cursor = Cursors.Default;
                        return false;
                }

                // Only text-command modes reach this point. A '?' anywhere makes the command a
                // query, so "*IDN?" is queried and "VOLT 5" is written.
                if (strOp.Contains("?"))
                {
                    isQuery = true;
                }
                else
                {
                    isQuery = false;
                }

                DestroyCursor(this.Cursor.Handle);

                this.Cursor = Cursors.WaitCursor;
                string strReply = string.Empty;

                // The worker thread reads its inputs from fields, so they are set before it
                // starts.
                strGPIB = strOp;
                strErrorMsg = string.Empty;

                // The flags are set before Start so the polling loop cannot see a stale false.
                thrStart = new Thread(new ThreadStart(thrExecuteCommand));
                blnExecuting = true;
                blnExecuteSuccess = false;
                thrStart.Start();

                // Polls every 100 ms and pumps messages so the UI keeps painting while the
                // equipment call runs.
                while (blnExecuting)
                {
                    Thread.Sleep(100);
                    Application.DoEvents();
                }

                // The worker clears blnExecuting before it stores the query reply, so Join makes
                // sure _strReply has been written before it is read below.
                thrStart.Join();
                thrStart.Abort();
                thrStart = null;

                // On failure the worker's exception message becomes the icon tooltip.
                if (!blnExecuteSuccess)
                {
                    toolTip1.SetToolTip(pictureBox1, strErrorMsg);
                    this.Cursor = Cursors.Default;
                    return false;
                }

                // The reply is always shown in the icon tooltip.
                if (isQuery)
                {
                    toolTip1.SetToolTip(pictureBox1, _strReply);

                    // The default text "Store to Variable" contains no '%', so the reply is only
                    // stored once a variable has been picked.
                    if (storeToVariableToolStripMenuItem.Text.IndexOf("%") != -1)
                    {
                        string vt = storeToVariableToolStripMenuItem.Text;
                        // Turns the item text back into a variable key by keeping the part between
                        // the outer '%' marks and dropping spaces and brackets. For example,
                        // "Store to [%V1%]" becomes "%V1%", then "V1".
                        vt = vt.Substring(vt.IndexOf("%"), vt.LastIndexOf("%") - vt.IndexOf("%") + 1).Replace(" ", "").Replace("[", "").Replace("]", "");

                        object tmp4 = myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName][vt.Replace("%", "").Replace(" ", "")];
                        usrStepVariable tmp5 = (usrStepVariable)tmp4;
                        tmp5.VarValue = _strReply;
                    }

                    this.Cursor = Cursors.Default;
                    return true;
                }

                this.Cursor = Cursors.Default;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception on the UI side, including Parse and Invoke errors, becomes the
                // icon tooltip and a false result.
                toolTip1.SetToolTip(pictureBox1, ex.Message);
                this.Cursor = Cursors.Default;
                return false;
            }
        }

        /// <summary>
        /// Worker-thread body for text commands. It sends strGPIB to the equipment named by
        /// myParent.EquipmentID, which is not this step's DeviceName, and reports back through the
        /// shared flag and reply fields.
        /// </summary>
        private void thrExecuteCommand()
        {
            try
            {
                string strCommand = strGPIB;
                string strDevice = strVISAIP;
                string orgCommand = string.Empty;


                // Stores a point 100 px left of and 50 px above the parent window's centre. For
                // example, a window at (0, 0) sized 1000×800 gives (400, 350).
                myParent.StateOperation.PointCenter = new Point(myParent.Location.X + (myParent.Width / 2) - 100, myParent.Location.Y + myParent.Height / 2 - 50);

                if (isQuery)
                {

                    // Query sends the command and waits for the instrument's response text.
                    string response = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(myParent.EquipmentID).Query(strCommand);
                    blnExecuteSuccess = true;
                    blnExecuting = false;

                    // Assigned after the flags are cleared, which is why Execute joins the thread
                    // before reading the reply.
                    _strReply = response;
                }
                else
                {
                    AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(myParent.EquipmentID).WriteCmd(strCommand);
                    blnExecuting = false;
                    blnExecuteSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // blnExecuteSuccess keeps the false set by Execute, so the caller takes the
                // failure path and shows this message.
                blnExecuting = false;
                strErrorMsg = ex.Message;
            }
        }

        /// <summary>
        /// The title label is dim gray on the bright scheme and white otherwise, so it stays
        /// readable against either background.
        /// </summary>
        public override void InvalidateTopText()
        {
            base.InvalidateTopText();

            if (myParent.bBrightScheme)
            {
                lblTitle.ForeColor = Color.DimGray;
            }
            else
            {
                lblTitle.ForeColor = Color.White;
            }
        }

        private void usrStepIO_ParentChanged(object sender, EventArgs e)
        {
            string count = "";
        }

        /// <summary>
        /// Variable picker for the Command submenu's Store to Variable item. It rebuilds
        /// ContextUserVariable with a disabled header and one "%Name%" entry per variable.
        /// </summary>
        private void storeToVariableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mmTemp_ForUserDefinedVariable = (ToolStripMenuItem)sender;
            ToolStripMenuItem mmTemp_Item = null;
            this.ContextUserVariable.Items.Clear();


            ToolStripMenuItem itm = new ToolStripMenuItem("User Defined Variable");
            itm.Enabled = false;

            ToolStripSeparator sperator = new ToolStripSeparator();
            this.ContextUserVariable.Items.Add(itm);
            this.ContextUserVariable.Items.Add(sperator);

            foreach (var item in myParent.StateOperation.dictOverallVars[myParent.CurrentStepsName])
            {
                usrStepVariable objVar = item.Value;
                mmTemp_Item = new ToolStripMenuItem("%" + objVar.VarName + "%");
                // These entries route to HandleVariableSCPIParamClick, which always updates the
                // designer's storeToVariable item.
                mmTemp_Item.Click += new EventHandler(HandleVariableSCPIParamClick);
                this.ContextUserVariable.Items.Add(mmTemp_Item);
            }
            this.ContextUserVariable.Show(this, this.Width / 3, 20);
        }

        /// <summary>
        /// Breakpoint changes the colors chosen by Selected, DeSelect and HighlightBreakpoint.
        /// </summary>
        private void setBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Breakpoint = true;
        }

        private void clearBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Breakpoint = false;
        }

        private void duplicateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DuplicateThisNode();
        }

        /// <summary>
        /// Creates a copy of this step at the mouse position. Resolved FUNCTION steps are rebuilt
        /// from a CEquipmentMethod, unresolved ones from SavedInfo, and static-method steps from m.
        /// Text-command steps get no copy. Each copy takes a new step number and is linked after
        /// the current selection.
        /// </summary>
        public override void DuplicateThisNode()
        {
            base.DuplicateThisNode();

            usrStepIO newUsrStep = null;

            // A resolved method reuses the equipment-method constructor, passing the title, type,
            // equipment object and method of this step.
            if (mIOType == "FUNCTION" && m!= null)
            {
                CEquipmentMethod objFunctions = new CEquipmentMethod();
                objFunctions.EquipID = strTitle;
                objFunctions.EquipType = mEquipmentType;
                objFunctions.Equip = mEquipmennt;
                objFunctions.method = m;
                // The copy builds fresh menus from the signature, so the current values are copied
                // over afterwards.
                var tmp = new usrStepIO(myParent, this.Command, objFunctions, this.IODevices);

                // A new dictionary with the same entries, so later changes to either step's types
                // do not affect the other.
                tmp.dictParamType = new Dictionary<string, string>(this.dictParamType);

                // The copy's own menu items, with this step's DropDownItems[0] texts written into
                // them by DuplicateOriginalDictToCopy.
                var tmp1 = new Dictionary<string, ToolStripMenuItem>(tmp.dictParam);
                DuplicateOriginalDictToCopy(ref tmp1);
                tmp.dictParam = tmp1;

                newUsrStep = tmp;

            }
            else if (mIOType == "FUNCTION" && m == null)
            {
                // Needs both saved records and an equipment key; otherwise no copy is made.
                if (SavedInfo.Count > 0 && SavedEquipmentID.Length > 0)
                {
                    // bDuplicatedStep is true, so the copy gets a new number and link instead of
                    // reusing intState and Location. Values come from the records as loaded and
                    // are then overwritten with the current texts.
                    var u = new usrStepIO(myParent, lblName.Text, SavedEquipmentID, this.mEquipmentType, this.InterfaceName, this.MethodName,
                               SavedInfo, this.IODevices, this.intState, this.Location, true);
                    u.dictParamType = new Dictionary<string, string>(this.dictParamType);

                    var tmp1 = new Dictionary<string, ToolStripMenuItem>(u.dictParam);
                    DuplicateOriginalDictToCopy(ref tmp1);
                    u.dictParam = tmp1;

                    newUsrStep = u;
                }
            }
            else if (mIOType == "COMMON_FUNCTION")
            {
                // Removing "FWAppObj." only changes the copy's label text; the method itself is
                // passed unchanged.
                var tmp = new usrStepIO(myParent, this.Command.Replace("FWAppObj.", ""), this.m, this.IODevices);
                tmp.dictParamType = new Dictionary<string, string>(this.dictParamType);
                var tmp1 = new Dictionary<string, ToolStripMenuItem>(tmp.dictParam);
                DuplicateOriginalDictToCopy(ref tmp1);
                tmp.dictParam = tmp1;

                newUsrStep = tmp;
            }

            // The new step's position is set after it has been added to pnlProcess: 20 px up and
            // left of the cursor, converted to panel coordinates.
            if (newUsrStep != null)
            {
                myParent.pnlProcess.Controls.Add(newUsrStep);
                newUsrStep.Location = myParent.pnlProcess.PointToClient (new Point(Control.MousePosition.X - 20, Control.MousePosition.Y - 20));
                newUsrStep.BringToFront();
                newUsrStep.Selected();
            }
        }

        /// <summary>
        /// For each key present in both maps, copies this step's DropDownItems[0] text into the
        /// copy's matching item. That is the literal text box for parameters and the Store item's
        /// text for the return. Check marks and the "From Variable" choice at index 1 are not
        /// copied.
        /// </summary>
        private void DuplicateOriginalDictToCopy(ref Dictionary<string, ToolStripMenuItem> Duplicate)
        {
            foreach (var original in Duplicate)
            {
                foreach (var duplicated in this.dictParam)
                {
                    if (original.Key == duplicated.Key)
                    {
                        if (Duplicate[original.Key].DropDownItems.Count > 0)
                        {
                            // A copied item with no dropdown children is skipped.
                            Duplicate[original.Key].DropDownItems[0].Text = duplicated.Value.DropDownItems[0].Text;
                        }
                        break;
                    }
                }
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components such as the context menus, tooltip and timer, then the
        /// control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. pnlBody, both labels, lblTitle and pictureBox1 all route Click to
        /// pictureBox1_Click and MouseMove to pictureBox1_MouseMove, so any part of the step works
        /// as a handle. The body and labels share contextMenuStrip1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripExecute = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.setBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripEquipment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.writeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.queryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.storeToVariableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripFunction = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.duplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblName = new System.Windows.Forms.Label();
            this.lblEquipmentID = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblTitle = new System.Windows.Forms.Label();
            this.ContextUserVariable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmrWait = new System.Windows.Forms.Timer(this.components);
            this.pnlBody.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlBody.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBody.ContextMenuStrip = this.contextMenuStrip1;
            this.pnlBody.Controls.Add(this.lblName);
            this.pnlBody.Controls.Add(this.lblEquipmentID);
            this.pnlBody.Controls.Add(this.pictureBox1);
            this.pnlBody.Location = new System.Drawing.Point(0, 16);
            this.pnlBody.Margin = new System.Windows.Forms.Padding(2);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(72, 42);
            this.pnlBody.TabIndex = 0;
            this.pnlBody.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pnlBody.MouseEnter += new System.EventHandler(this.lblEquipmentID_MouseEnter);
            this.pnlBody.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripExecute,
            this.toolStripSeparator3,
            this.toolStripMenuItem1,
            this.ToolStripEquipment,
            this.toolStripSeparator1,
            this.ToolStripCommand,
            this.ToolStripFunction,
            this.toolStripSeparator2,
            this.duplicateToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(133, 176);
            // 
            // ToolStripExecute
            // 
            this.ToolStripExecute.Name = "ToolStripExecute";
            this.ToolStripExecute.Size = new System.Drawing.Size(132, 22);
            this.ToolStripExecute.Text = "Execute";
            this.ToolStripExecute.Click += new System.EventHandler(this.ToolStripExecute_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(129, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setBreakpointToolStripMenuItem,
            this.clearBreakpointToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(132, 22);
            this.toolStripMenuItem1.Text = "Debug";
            // 
            // setBreakpointToolStripMenuItem
            // 
            this.setBreakpointToolStripMenuItem.Name = "setBreakpointToolStripMenuItem";
            this.setBreakpointToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.setBreakpointToolStripMenuItem.Text = "Set Breakpoint";
            this.setBreakpointToolStripMenuItem.Click += new System.EventHandler(this.setBreakpointToolStripMenuItem_Click);
            // 
            // clearBreakpointToolStripMenuItem
            // 
            this.clearBreakpointToolStripMenuItem.Name = "clearBreakpointToolStripMenuItem";
            this.clearBreakpointToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.clearBreakpointToolStripMenuItem.Text = "Clear Breakpoint";
            this.clearBreakpointToolStripMenuItem.Click += new System.EventHandler(this.clearBreakpointToolStripMenuItem_Click);
            // 
            // ToolStripEquipment
            // 
            this.ToolStripEquipment.Name = "ToolStripEquipment";
            this.ToolStripEquipment.Size = new System.Drawing.Size(132, 22);
            this.ToolStripEquipment.Text = "Equipment";
            this.ToolStripEquipment.Visible = false;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(129, 6);
            // 
            // ToolStripCommand
            // 
            this.ToolStripCommand.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.writeToolStripMenuItem,
            this.queryToolStripMenuItem});
            this.ToolStripCommand.Name = "ToolStripCommand";
            this.ToolStripCommand.Size = new System.Drawing.Size(132, 22);
            this.ToolStripCommand.Text = "Command";
            // 
            // writeToolStripMenuItem
            // 
            this.writeToolStripMenuItem.Name = "writeToolStripMenuItem";
            this.writeToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.writeToolStripMenuItem.Text = "Write";
            // 
            // queryToolStripMenuItem
            // 
            this.queryToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.storeToVariableToolStripMenuItem});
            this.queryToolStripMenuItem.Name = "queryToolStripMenuItem";
            this.queryToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.queryToolStripMenuItem.Text = "Query";
            // 
            // storeToVariableToolStripMenuItem
            // 
            this.storeToVariableToolStripMenuItem.Name = "storeToVariableToolStripMenuItem";
            this.storeToVariableToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.storeToVariableToolStripMenuItem.Text = "Store to Variable";
            this.storeToVariableToolStripMenuItem.Click += new System.EventHandler(this.storeToVariableToolStripMenuItem_Click);
            // 
            // ToolStripFunction
            // 
            this.ToolStripFunction.Name = "ToolStripFunction";
            this.ToolStripFunction.Size = new System.Drawing.Size(132, 22);
            this.ToolStripFunction.Text = "Function";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(129, 6);
            // 
            // duplicateToolStripMenuItem
            // 
            this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
            this.duplicateToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.duplicateToolStripMenuItem.Text = "Duplicate";
            this.duplicateToolStripMenuItem.Click += new System.EventHandler(this.duplicateToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.ContextMenuStrip = this.contextMenuStrip1;
            this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new System.Drawing.Point(1, 27);
            this.lblName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(79, 13);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "SaveWaveform";
            this.lblName.Click += new System.EventHandler(this.pictureBox1_Click);
            this.lblName.MouseEnter += new System.EventHandler(this.lblEquipmentID_MouseEnter);
            this.lblName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // lblEquipmentID
            // 
            this.lblEquipmentID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEquipmentID.ContextMenuStrip = this.contextMenuStrip1;
            this.lblEquipmentID.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEquipmentID.ForeColor = System.Drawing.Color.DimGray;
            this.lblEquipmentID.Location = new System.Drawing.Point(23, 0);
            this.lblEquipmentID.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblEquipmentID.Name = "lblEquipmentID";
            this.lblEquipmentID.Size = new System.Drawing.Size(48, 29);
            this.lblEquipmentID.TabIndex = 1;
            this.lblEquipmentID.Text = "ID: Scope";
            this.lblEquipmentID.Click += new System.EventHandler(this.pictureBox1_Click);
            this.lblEquipmentID.MouseEnter += new System.EventHandler(this.lblEquipmentID_MouseEnter);
            this.lblEquipmentID.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.LightSkyBlue;
            this.pictureBox1.BackgroundImage = global::AppFrameWork.Properties.Resources.IO2;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(-1, -1);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 23);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.DimGray;
            this.lblTitle.Location = new System.Drawing.Point(1, 3);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(34, 10);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "Function";
            this.lblTitle.Click += new System.EventHandler(this.pictureBox1_Click);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // ContextUserVariable
            // 
            this.ContextUserVariable.Name = "ContextUserVariable";
            this.ContextUserVariable.Size = new System.Drawing.Size(61, 4);
            // 
            // tmrWait
            // 
            this.tmrWait.Tick += new System.EventHandler(this.tmrWait_Tick);
            // 
            // usrStepIO
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlBody);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "usrStepIO";
            this.Size = new System.Drawing.Size(72, 58);
            this.ParentChanged += new System.EventHandler(this.usrStepIO_ParentChanged);
            this.pnlBody.ResumeLayout(false);
            this.pnlBody.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblEquipmentID;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ToolStripMenuItem ToolStripExecute;
        private System.Windows.Forms.ToolStripMenuItem ToolStripEquipment;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ToolStripCommand;
        private System.Windows.Forms.ToolStripMenuItem writeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem queryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripFunction;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        /// <summary>
        /// Emptied and refilled each time a variable picker opens, so it never keeps entries from a
        /// previous pick.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip ContextUserVariable;
        private System.Windows.Forms.Timer tmrWait;
        /// <summary>
        /// The constructors assign it to PnlMain, and its back color shows the selected, breakpoint
        /// and line-start states.
        /// </summary>
        public System.Windows.Forms.Panel pnlBody;
        /// <summary>
        /// Its text carries the variable chosen for a query reply. Execute extracts the name
        /// between the outer '%' signs after a successful query.
        /// </summary>
        public System.Windows.Forms.ToolStripMenuItem storeToVariableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem setBreakpointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearBreakpointToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem duplicateToolStripMenuItem;

        #endregion
    }
}
