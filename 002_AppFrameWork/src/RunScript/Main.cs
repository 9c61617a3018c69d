/*
 * Hosts a visual script editor and runner on a Windows Forms window: step controls are placed on
 * the pnlProcess canvas, linked by drawn lines, and run through the window's own CStateOperation.
 * Each constructor seeds the StateOperation tables with one entry under the MAIN key and creates
 * the variable, watchlist, equipment and console side forms. It then calls LoadMain, which builds
 * the tool menus by reflection over the equipment objects and helper types, and either opens a
 * script file or lays down default Start and Stop nodes. Run and Step first check the graph with
 * VerifyStep and the saved equipment aliases with VerifyEquipment, then start at the Start step
 * and advance through StateOperation.RunNext. OpenFile and SaveScript move the whole script
 * through XmlSerializer as a list of Entry records typed %CRITICAL%, EQUIPMENT, VAR, MAIN and
 * SUBROUTINE, and subroutines are edited or run in further Main windows built with the
 * three-argument constructor.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections;
using System.IO;

using AppFrameWork;
using System.Collections.Generic;

namespace RunScript
{
	/// <summary>
	/// One window holds one routine. The main script uses the two-argument constructor, and each
	/// subroutine gets its own Main instance from the three-argument constructor. Callers read that
	/// subroutine window's result through DialogResult once it closes.
	/// </summary>
	public class Main : System.Windows.Forms.Form
	{
        /// <summary>
        /// Key for the top-level routine in every StateOperation table (dictOverallRoutine,
        /// dictStepCount, dictMainObject, dictOverallVars, overallDictEquipmentID). Every place in
        /// this class that sets CurrentStepsName sets it to this value, so lookups by
        /// CurrentStepsName and by MAIN reach the same entries.
        /// </summary>
        private const string MAIN = "&_Main_&";
        /// <summary>
        /// Equipment IDs copied from FWAppObj.EquipmentTable in LoadCommonFunctions, in list order.
        /// The array is passed to each new usrStepIO, so it must be filled before any IO step is
        /// added.
        /// </summary>
        public string[] EquipmentTable;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem scopeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iSIToolStripMenuItem;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel pnlDock;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStrip toolStrip2;
        /// <summary>
        /// Hidden scrollable panel that shares the canvas mouse handlers with pnlProcess; both
        /// constructors set its MYParent back to this window.
        /// </summary>
        public ScrollablePanel StatePanel;
        // Vars 
        private int     StepTesterCount = 0;
        /// <summary>
        /// Chooses the canvas colour: true gives a white background, false gives MediumPurple.
        /// Flipped by toolbtnChangeColorScheme_Click.
        /// </summary>
        public  bool    bBrightScheme = true;
        public  string  TestParams="";
        private System.Windows.Forms.ToolStripButton toolBtnCondition;
        private System.Windows.Forms.ToolStripButton toolOperation;
        private System.Windows.Forms.Panel pnlVariable;
        private System.Windows.Forms.Panel pnlBottom;
        public  static System.Collections.Generic.List<Main> lScriptForm;
        private System.Windows.Forms.ToolStrip toolMenu;
        private System.Windows.Forms.ImageList imgImage;
        /// <summary>
        /// Last mouse position seen during a middle-button pan. Point.Empty means no pan position
        /// has been recorded yet, so the first middle-button move only stores a position and does
        /// not scroll.
        /// </summary>
        private Point PanPoint = new Point();
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem endToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem messageInputBoxToolStripMenuItem;

        public System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        public System.Windows.Forms.ToolStripButton toolBtnImage;
        /// <summary>
        /// Per-window engine state, created fresh in each constructor and exposed read-only through
        /// the StateOperation property.
        /// </summary>
        private CStateOperation mStateOperation = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuVar;
        private System.Windows.Forms.ContextMenuStrip contextMenuCommon;
        private System.Windows.Forms.ToolStripMenuItem scopeToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem bERTToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem iSIToolStripMenuItem1;
        private System.Windows.Forms.ToolStripButton toolCommonFunction;
        private System.Windows.Forms.ContextMenuStrip contextMenuVarType;
        private System.Windows.Forms.ToolStripMenuItem sTRINGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dOUBLEToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bOOLEANToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuSCPI;
        private System.Windows.Forms.ToolStripMenuItem iDNToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rSTToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userDefinedVariablesToolStripMenuItem;
        private System.Windows.Forms.ComboBox cmbEquipment;
        private System.Windows.Forms.Button btnAddSCPICommand;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox txtSCPICommand;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripAddPhyton;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolBtnSave;
        private System.Windows.Forms.ToolStripButton toolBtnOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripRUN;
        private System.Windows.Forms.ToolStripButton toolStripSTEP;
        private System.Windows.Forms.ToolStripButton toolStripSTOP;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripButton toolbtnReset;
        public System.Windows.Forms.ToolStripMenuItem mmUserDefinedVariable = null;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripButton toolBtnAddVariable;
        private ToolStripButton toolStripStart;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton toolStripButton8;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton toolStripButton9;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripButton toolStripButton10;
        private ToolStripSeparator toolStripSeparator10;
        /// <summary>
        /// Rubber-band link shown while the user picks the end of a new connection. timer1_Tick
        /// redraws it and ClearFollwer hides it.
        /// </summary>
        private usrLinkage LineFollower = null;
        private System.Windows.Forms.Timer timer1;
        private ContextMenuStrip contextMenuSubroutine;
        /// <summary>
        /// Set by the Add Group Panel button. Together with DrawGroupDown, it decides whether
        /// canvas mouse events create and size a usrStepGrouping. Every step-adding button clears
        /// both flags, and so does mouse-up.
        /// </summary>
        private bool DrawGroup = false;
        /// <summary>
        /// Becomes true on a canvas mouse-down, so MouseMove only resizes a group while the button
        /// that started it is held.
        /// </summary>
        private bool DrawGroupDown = false;
        private ContextMenuStrip CMS = new ContextMenuStrip();
        /// <summary>
        /// Latest mouse position on the canvas while a link is being drawn; timer1_Tick uses it as
        /// the free end of LineFollower.
        /// </summary>
        private Point ptLineFollower;
        /// <summary>
        /// Floating variable list; toolStripButton5 and toolStripButton6 dock it inside
        /// pnlVariable.
        /// </summary>
        public frmVariable formVar = null;
        /// <summary>
        /// Watchlist form. It receives separate copies of each variable, made by
        /// CreateWatchlistVariableCopy, rather than the controls shown in formVar.
        /// </summary>
        public frmWatchlistVariable DefVarForm = null;
        private frmEquipment formEqp = null;
        private CommandConsole formConsole = null;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripLabel toolStripLabel3;
        private ToolStripTextBox toolStripTxtSCPI;
        private ToolStripDropDownButton toolStripDropDownEquipment;

        /// <summary>
        /// Canvas point where the group rectangle being drawn was started; the group's size is
        /// measured from here.
        /// </summary>
        private Point ptStartGroup;
        private ToolStripButton toolStripCommonFunction;
        private ToolStripSeparator toolStripSeparator13;
        private ContextMenuStrip contextMenuCommonFunctions;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripLabel toolStripLabel4;
        private ToolStripButton toolbtnLine;

        private Point ptCurrentPoint;
        private List<object> NodesChecked = new List<object>();
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripButton toolStripSinkTest;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripButton toolStripGroup;
        private ToolStripLabel toolStripLabel5;
        private ToolStripButton toolStripBtnViewEquipment;
        private ToolStripSeparator toolStripSeparator18;
        private ContextMenuStrip contextMenuConditional;
        private Splitter splitter2;
        private ContextMenuStrip contextMenuFileIOFunctions;
        private ToolStripMenuItem fileIOFunctionsToolStripMenuItem;
        private ToolStripMenuItem stringFunctionsToolStripMenuItem;
        private ToolStripMenuItem mathematicFunctionsToolStripMenuItem;
        private ToolStripButton toolBtnSendCommand;
        private ToolStripButton toolBtnAddStep;
        /// <summary>
        /// The drawing canvas. It holds every step control, the four usrIndice markers and
        /// LineFollower, and ClearAllBackColors and HighlightErrorNode walk its Controls.
        /// </summary>
        public System.Windows.Forms.Panel pnlProcess;

        /// <summary>
        /// Four hidden usrIndice controls created once per window. OnNew adds them back after
        /// clearing the canvas, because Controls.Clear removes them too.
        /// </summary>
        public usrIndice Indice_1 = null;
        public usrIndice Indice_2 = null;
        public usrIndice Indice_3 = null;
        public usrIndice Indice_4 = null;
        private bool isLastStep = false;
        /// <summary>
        /// Routine key used to index the StateOperation tables for this window. It is seeded to
        /// MAIN and read by variable, equipment and save code.
        /// </summary>
        public string CurrentStepsName = "";
        /// <summary>
        /// True only in the three-argument constructor. It changes the close behaviour and stops
        /// LoadMain from opening strScriptName as a file.
        /// </summary>
        private bool isSubroutine = false;
        /// <summary>
        /// File path for a main script or the subroutine name for a subroutine window. An empty
        /// value makes Save ask for a path and skips the save prompt on close.
        /// </summary>
        private string strScriptName = "";
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripButton toolStripBtnReporting;
        private ContextMenuStrip contextMenuReportingFunctions;
        public SubroutineAction mSubroutineAction = SubroutineAction.NONE;
        /// <summary>
        /// Reset at the start of VerifyStep. Once set, later HighlightErrorNode calls in the same
        /// pass leave the first highlighted node as the only one painted.
        /// </summary>
        private bool ErrorSpotted = false;
        private bool isSubroutineView = false;
        

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        public string EquipmentID="";
        /// <summary>
        /// Equipment family handed to MenuBarLoader.LoadCommandFamily in LoadMain to build the top
        /// command menu.
        /// </summary>
        public string EquipmentFamily="";
        public string m_strFamily="";

        /// <summary>
        /// Builds a subroutine window. Action decides which editing tools are disabled, whether the
        /// routine file is read from the visualscripts folder, and whether LoadMain starts running
        /// it straight away.
        /// </summary>
        public Main(string strType,string SubroutineName, SubroutineAction Action)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.Text = SubroutineName;
            
            mStateOperation = new CStateOperation();
            Indice_1 = new usrIndice(this);
            Indice_2 = new usrIndice(this);
            Indice_3 = new usrIndice(this);
            Indice_4 = new usrIndice(this);
            Indice_1.Visible = false;
            pnlProcess.Controls.Add(Indice_1);
            Indice_2.Visible = false;
            pnlProcess.Controls.Add(Indice_2);
            Indice_3.Visible = false;
            pnlProcess.Controls.Add(Indice_3);
            Indice_4.Visible = false;
            pnlProcess.Controls.Add(Indice_4);
            isSubroutine = true;
            mSubroutineAction = Action;

            // Viewing and running a subroutine hide the tool dock and disable saving, opening,
            // adding variables, drawing links and sending or adding commands, so the user can
            // watch the routine but not change it.
            switch (Action)
            {
                case SubroutineAction.VIEW:
                case SubroutineAction.RUN_SINGESTEP:
                case SubroutineAction.RUN:
                    pnlDock.Visible = false;
                    toolBtnSave.Enabled = false;
                    toolBtnOpen.Enabled = false;
                    toolBtnAddVariable.Enabled = false;
                    toolbtnLine.Enabled = false;
                    toolBtnSendCommand.Enabled = false;
                    toolBtnAddStep.Enabled = false;
                    toolStripTxtSCPI.Enabled = false;
                    break;
            }

            // Clears and reseeds this window's StateOperation tables so each holds exactly one
            // MAIN entry before any step or variable is created.
            CurrentStepsName = MAIN;
            StateOperation.objSelected = null;
            StateOperation.dictOverallVars.Clear();
            StateOperation.overallDictEquipmentID.Clear();
            StateOperation.dictOverallRoutine.Clear();
            StateOperation.dictStepCount.Clear();
            StateOperation.dictMainObject.Clear();

            // Later code indexes these entries directly, for example
            // dictStepCount[CurrentStepsName] in OnClosed and dictOverallRoutine[MAIN] in Run,
            // Step and Save. Without the seed those lookups would throw KeyNotFoundException.
            StateOperation.dictOverallRoutine.Add(CurrentStepsName, new Dictionary<string, object>());
            StateOperation.dictStepCount.Add(CurrentStepsName, 0);
            StateOperation.dictMainObject.Add(CurrentStepsName, this);
            StateOperation.dictOverallVars.Add(CurrentStepsName, new Dictionary<string, usrStepVariable>());
            StateOperation.overallDictEquipmentID.Add(CurrentStepsName, new Dictionary<string, EquipmentInfo>());

            StateOperation.StepCount = 0;
            StateOperation.VarCount = 0;

            strScriptName = SubroutineName;

            formConsole = new CommandConsole(this);
            formVar = new frmVariable(this);
            // Side forms sit 60 pixels below the window top and inset from its right edge. For
            // example, with Right = 900 and a 200-wide formVar, X = 900 - 200 - 30 = 670.
            formVar.Location = new System.Drawing.Point(this.Right - formVar.Width-30, this.Top + 60);
            DefVarForm = new frmWatchlistVariable(this);
            DefVarForm.Location = new System.Drawing.Point(this.Right - DefVarForm.Width - 30, this.Top + 60);

            formEqp = new frmEquipment(this);
            formEqp.Location = new System.Drawing.Point(this.Right - formEqp.Width - 130, this.Top + 60);

            // A new subroutine starts with a Start and a Stop node, and Start is selected. The
            // Start and End buttons are disabled because their handlers would only find and
            // reselect these existing nodes.
            if (Action == SubroutineAction.NEW)
            {
                usrStepStart step = new usrStepStart(this,true);
                pnlProcess.Controls.Add(step);

                usrStepStop step1 = new usrStepStop(this, true);
                pnlProcess.Controls.Add(step1);

                StateOperation.SetDeselect();
                StateOperation.objSelected = step;
                step.Selected();
                toolStripStart.Enabled = false;
                toolStripButton9.Enabled = false;
            }
            else if (Action == SubroutineAction.VIEW || Action == SubroutineAction.RUN_SINGESTEP || Action == SubroutineAction.EDIT)
            {
                isSubroutineView = true;
                OpenFile(AppFrameWork.FWAppObj.GetAppPath() + "\\visualscripts\\" + SubroutineName + ".xml");
                StateOperation.SetDeselect();

                toolStripStart.Enabled = false;
                toolStripButton9.Enabled = false;
            }
            else if (Action == SubroutineAction.UNPACK)
            {
                // The tables were seeded with MAIN above; the caller fills them.
            }
            EquipmentFamily = strType;

            StatePanel.MYParent = this;



            formConsole = new CommandConsole(this);
            formVar = new frmVariable(this);
            formVar.Location = new System.Drawing.Point(this.Right - formVar.Width-30, this.Top + 60);

            formEqp = new frmEquipment(this);
            formEqp.Location = new System.Drawing.Point(this.Right - formEqp.Width - 130, this.Top + 60);

            // The rubber-band link is created after the other canvas controls and kept hidden
            // until a link is being drawn.
            LineFollower = new usrLinkage(this,true);
            LineFollower.Visible = false;
            pnlProcess.Controls.Add(LineFollower);
            // Builds the menus. For RUN and RUN_SINGESTEP it also starts the first Start step
            // found in the MAIN routine.
            LoadMain();

        }
        /// <summary>
        /// Builds the main script window. isSubroutine stays false and mSubroutineAction stays
        /// NONE, so LoadMain opens ScriptName as a file when the name is not empty.
        /// </summary>
        public Main(string ScriptName,string strType)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            strScriptName = ScriptName;
            this.Text = strScriptName;

            mStateOperation = new CStateOperation();
            Indice_1 = new usrIndice(this);
            Indice_2 = new usrIndice(this);
            Indice_3 = new usrIndice(this);
            Indice_4 = new usrIndice(this);
            Indice_1.Visible = false;
            pnlProcess.Controls.Add(Indice_1);
            Indice_2.Visible = false;
            pnlProcess.Controls.Add(Indice_2);
            Indice_3.Visible = false;
            pnlProcess.Controls.Add(Indice_3);
            Indice_4.Visible = false;
            pnlProcess.Controls.Add(Indice_4);

            CurrentStepsName = MAIN;
            StateOperation.objSelected = null;
            StateOperation.dictOverallVars.Clear();
            StateOperation.overallDictEquipmentID.Clear();
            StateOperation.dictOverallRoutine.Clear();
            StateOperation.dictStepCount.Clear();
            StateOperation.dictMainObject.Clear();

            StateOperation.dictOverallRoutine.Add(MAIN, new Dictionary<string, object>());
            StateOperation.dictStepCount.Add(MAIN, 0);
            StateOperation.dictMainObject.Add(MAIN, this);
            StateOperation.dictOverallVars.Add(CurrentStepsName, new Dictionary<string, usrStepVariable>());
            StateOperation.overallDictEquipmentID.Add(CurrentStepsName, new Dictionary<string, EquipmentInfo>());
            StateOperation.StepCount = 0;
            StateOperation.VarCount = 0;

            EquipmentFamily = strType;

            StatePanel.MYParent = this;


            formConsole = new CommandConsole(this);
            formVar = new frmVariable(this);
            formVar.Location = new System.Drawing.Point(this.Right - formVar.Width-30, this.Top + 60);

            DefVarForm = new frmWatchlistVariable(this);
            DefVarForm.Location = new System.Drawing.Point(this.Right - DefVarForm.Width - 30, this.Top + 60);

            formEqp = new frmEquipment(this);
            formEqp.Location = new System.Drawing.Point(this.Right - formEqp.Width - 130, this.Top + 60);

            // Each variable is placed in formVar's panel, and a separate copy goes to the
            // watchlist. One Windows Forms control can have only one parent, and the two lists use
            // different display modes.
            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                AddVarToPanel(kvp.Value);
            }
            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                usrStepVariable newVar = kvp.Value.CreateWatchlistVariableCopy();
                AddVarToWatchlistPanel(newVar);
            }

            DefVarForm.InitializeStartingTable(); // adds variables not previously listed in the watchlist

            LineFollower = new usrLinkage(this,true);
            LineFollower.Visible = false;
            pnlProcess.Controls.Add(LineFollower);
            // Opens ScriptName if it is set. If the open fails, LoadMain lays down default Start
            // and Stop nodes instead.
            LoadMain();

        }

        public bool IsSubroutine
        {
            get
            {
                return isSubroutine;
            }
        }

        public CStateOperation StateOperation
        {
            get
            {
                return mStateOperation;
            }
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Closes the three side forms before the designer components go away, because they are
            // separate top-level windows owned by this one.
            if (disposing && components != null)
            {
                OnDispose();
                components.Dispose();
            }
		
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.scopeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iSIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.pnlProcess = new System.Windows.Forms.Panel();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.StatePanel = new RunScript.ScrollablePanel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.pnlVariable = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbEquipment = new System.Windows.Forms.ComboBox();
            this.btnAddSCPICommand = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.txtSCPICommand = new System.Windows.Forms.TextBox();
            this.contextMenuVar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.userDefinedVariablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlDock = new System.Windows.Forms.Panel();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolCommonFunction = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripCommonFunction = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnReporting = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSinkTest = new System.Windows.Forms.ToolStripButton();
            this.toolBtnImage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnCondition = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolOperation = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripAddPhyton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripStart = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripGroup = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.label1 = new System.Windows.Forms.Label();
            this.toolMenu = new System.Windows.Forms.ToolStrip();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolBtnOpen = new System.Windows.Forms.ToolStripButton();
            this.toolBtnSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripRUN = new System.Windows.Forms.ToolStripButton();
            this.toolStripSTEP = new System.Windows.Forms.ToolStripButton();
            this.toolStripSTOP = new System.Windows.Forms.ToolStripButton();
            this.toolbtnReset = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            this.toolBtnAddVariable = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripBtnViewEquipment = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTxtSCPI = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripDropDownEquipment = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolBtnSendCommand = new System.Windows.Forms.ToolStripButton();
            this.toolBtnAddStep = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
            this.toolbtnLine = new System.Windows.Forms.ToolStripButton();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.imgImage = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.messageInputBoxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuCommon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.scopeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.bERTToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.iSIToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuVarType = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sTRINGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dOUBLEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bOOLEANToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuSCPI = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.iDNToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rSTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.contextMenuSubroutine = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuCommonFunctions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuFileIOFunctions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.fileIOFunctionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stringFunctionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mathematicFunctionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuReportingFunctions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuConditional = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.pnlProcess.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.contextMenuVar.SuspendLayout();
            this.pnlDock.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.contextMenuCommon.SuspendLayout();
            this.contextMenuVarType.SuspendLayout();
            this.contextMenuSCPI.SuspendLayout();
            this.contextMenuFileIOFunctions.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scopeToolStripMenuItem,
            this.bertToolStripMenuItem,
            this.iSIToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(107, 70);
            // 
            // scopeToolStripMenuItem
            // 
            this.scopeToolStripMenuItem.Name = "scopeToolStripMenuItem";
            this.scopeToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.scopeToolStripMenuItem.Text = "Scope";
            // 
            // bertToolStripMenuItem
            // 
            this.bertToolStripMenuItem.Name = "bertToolStripMenuItem";
            this.bertToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.bertToolStripMenuItem.Text = "Bert";
            // 
            // iSIToolStripMenuItem
            // 
            this.iSIToolStripMenuItem.Name = "iSIToolStripMenuItem";
            this.iSIToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.iSIToolStripMenuItem.Text = "ISI";
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.pnlProcess);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.pnlVariable);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitter1);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.pnlBottom);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.pnlDock);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(851, 538);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(851, 598);
            this.toolStripContainer1.TabIndex = 4;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.BackColor = System.Drawing.Color.Maroon;
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolMenu);
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // pnlProcess
            // 
            this.pnlProcess.AutoScroll = true;
            this.pnlProcess.AutoSize = true;
            this.pnlProcess.BackColor = System.Drawing.Color.White;
            this.pnlProcess.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProcess.Controls.Add(this.splitter2);
            this.pnlProcess.Controls.Add(this.StatePanel);
            this.pnlProcess.Controls.Add(this.statusStrip1);
            this.pnlProcess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProcess.Location = new System.Drawing.Point(96, 0);
            this.pnlProcess.Name = "pnlProcess";
            this.pnlProcess.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlProcess.Size = new System.Drawing.Size(555, 499);
            this.pnlProcess.TabIndex = 6;
            this.pnlProcess.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StatePanel_MouseDown);
            this.pnlProcess.MouseMove += new System.Windows.Forms.MouseEventHandler(this.StatePanel_MouseMove);
            this.pnlProcess.MouseUp += new System.Windows.Forms.MouseEventHandler(this.StatePanel_MouseUp);
            // 
            // splitter2
            // 
            this.splitter2.Location = new System.Drawing.Point(0, 0);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(3, 480);
            this.splitter2.TabIndex = 6;
            this.splitter2.TabStop = false;
            // 
            // StatePanel
            // 
            this.StatePanel.AutoScroll = true;
            this.StatePanel.AutoScrollHorizontalMaximum = 100;
            this.StatePanel.AutoScrollHorizontalMinimum = 0;
            this.StatePanel.AutoScrollHPos = 0;
            this.StatePanel.AutoScrollVerticalMaximum = 100;
            this.StatePanel.AutoScrollVerticalMinimum = 0;
            this.StatePanel.AutoScrollVPos = 0;
            this.StatePanel.AutoSize = true;
            this.StatePanel.BackColor = System.Drawing.Color.White;
            this.StatePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.StatePanel.EnableAutoScrollHorizontal = true;
            this.StatePanel.EnableAutoScrollVertical = true;
            this.StatePanel.Location = new System.Drawing.Point(447, 21);
            this.StatePanel.MYParent = null;
            this.StatePanel.Name = "StatePanel";
            this.StatePanel.Size = new System.Drawing.Size(163, 118);
            this.StatePanel.TabIndex = 5;
            this.StatePanel.Visible = false;
            this.StatePanel.VisibleAutoScrollHorizontal = false;
            this.StatePanel.VisibleAutoScrollVertical = false;
            this.StatePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.StatePanel_Paint);
            this.StatePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StatePanel_MouseDown);
            this.StatePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.StatePanel_MouseMove);
            this.StatePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.StatePanel_MouseUp);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 458);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(610, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.Visible = false;
            // 
            // pnlVariable
            // 
            this.pnlVariable.AutoScroll = true;
            this.pnlVariable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlVariable.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlVariable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlVariable.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlVariable.Location = new System.Drawing.Point(651, 0);
            this.pnlVariable.Margin = new System.Windows.Forms.Padding(1);
            this.pnlVariable.Name = "pnlVariable";
            this.pnlVariable.Size = new System.Drawing.Size(200, 499);
            this.pnlVariable.TabIndex = 6;
            this.pnlVariable.Visible = false;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.SkyBlue;
            this.splitter1.Location = new System.Drawing.Point(93, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 499);
            this.splitter1.TabIndex = 5;
            this.splitter1.TabStop = false;
            this.splitter1.Visible = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.DarkGray;
            this.pnlBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBottom.Controls.Add(this.panel1);
            this.pnlBottom.Controls.Add(this.cmbEquipment);
            this.pnlBottom.Controls.Add(this.btnAddSCPICommand);
            this.pnlBottom.Controls.Add(this.button1);
            this.pnlBottom.Controls.Add(this.txtSCPICommand);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(93, 499);
            this.pnlBottom.Margin = new System.Windows.Forms.Padding(2);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(758, 39);
            this.pnlBottom.TabIndex = 7;
            this.pnlBottom.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(29, 26);
            this.panel1.TabIndex = 0;
            // 
            // cmbEquipment
            // 
            this.cmbEquipment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEquipment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEquipment.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbEquipment.FormattingEnabled = true;
            this.cmbEquipment.Location = new System.Drawing.Point(458, 4);
            this.cmbEquipment.Margin = new System.Windows.Forms.Padding(2);
            this.cmbEquipment.Name = "cmbEquipment";
            this.cmbEquipment.Size = new System.Drawing.Size(105, 26);
            this.cmbEquipment.TabIndex = 3;
            // 
            // btnAddSCPICommand
            // 
            this.btnAddSCPICommand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddSCPICommand.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSCPICommand.Location = new System.Drawing.Point(662, 2);
            this.btnAddSCPICommand.Margin = new System.Windows.Forms.Padding(2);
            this.btnAddSCPICommand.Name = "btnAddSCPICommand";
            this.btnAddSCPICommand.Size = new System.Drawing.Size(87, 33);
            this.btnAddSCPICommand.TabIndex = 2;
            this.btnAddSCPICommand.Text = "Add";
            this.btnAddSCPICommand.UseVisualStyleBackColor = true;
            this.btnAddSCPICommand.Click += new System.EventHandler(this.btnAddSCPICommand_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(569, 2);
            this.button1.Margin = new System.Windows.Forms.Padding(2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(91, 33);
            this.button1.TabIndex = 1;
            this.button1.Text = "Send Command";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtSCPICommand
            // 
            this.txtSCPICommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSCPICommand.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSCPICommand.ContextMenuStrip = this.contextMenuVar;
            this.txtSCPICommand.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSCPICommand.Location = new System.Drawing.Point(37, 5);
            this.txtSCPICommand.Margin = new System.Windows.Forms.Padding(2);
            this.txtSCPICommand.Name = "txtSCPICommand";
            this.txtSCPICommand.Size = new System.Drawing.Size(413, 25);
            this.txtSCPICommand.TabIndex = 0;
            // 
            // contextMenuVar
            // 
            this.contextMenuVar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userDefinedVariablesToolStripMenuItem});
            this.contextMenuVar.Name = "contextMenuVar";
            this.contextMenuVar.Size = new System.Drawing.Size(191, 26);
            this.contextMenuVar.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuVar_Opening);
            // 
            // userDefinedVariablesToolStripMenuItem
            // 
            this.userDefinedVariablesToolStripMenuItem.Name = "userDefinedVariablesToolStripMenuItem";
            this.userDefinedVariablesToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.userDefinedVariablesToolStripMenuItem.Text = "User Defined Variables";
            this.userDefinedVariablesToolStripMenuItem.Click += new System.EventHandler(this.userDefinedVariablesToolStripMenuItem_Click);
            // 
            // pnlDock
            // 
            this.pnlDock.BackColor = System.Drawing.Color.Azure;
            this.pnlDock.Controls.Add(this.toolStrip2);
            this.pnlDock.Controls.Add(this.label1);
            this.pnlDock.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlDock.Location = new System.Drawing.Point(0, 0);
            this.pnlDock.Name = "pnlDock";
            this.pnlDock.Size = new System.Drawing.Size(93, 538);
            this.pnlDock.TabIndex = 4;
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = System.Drawing.Color.FromArgb(229, 229, 216);
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolCommonFunction,
            this.toolStripSeparator17,
            this.toolStripCommonFunction,
            this.toolStripSeparator13,
            this.toolStripBtnReporting,
            this.toolStripSeparator15,
            this.toolStripSinkTest,
            this.toolBtnImage,
            this.toolStripSeparator5,
            this.toolBtnCondition,
            this.toolStripSeparator8,
            this.toolOperation,
            this.toolStripSeparator9,
            this.toolStripSeparator6,
            this.toolStripAddPhyton,
            this.toolStripSeparator2,
            this.toolStripStart,
            this.toolStripSeparator10,
            this.toolStripButton9,
            this.toolStripSeparator7,
            this.toolStripButton8,
            this.toolStripButton10,
            this.toolStripSeparator16,
            this.toolStripGroup,
            this.toolStripSeparator11});
            this.toolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip2.Location = new System.Drawing.Point(0, 38);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip2.Size = new System.Drawing.Size(93, 500);
            this.toolStrip2.Stretch = true;
            this.toolStrip2.TabIndex = 0;
            this.toolStrip2.Click += new System.EventHandler(this.toolStrip2_Click);
            // 
            // toolCommonFunction
            // 
            this.toolCommonFunction.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolCommonFunction.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.IOProcess));
            this.toolCommonFunction.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolCommonFunction.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolCommonFunction.Name = "toolCommonFunction";
            this.toolCommonFunction.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolCommonFunction.Size = new System.Drawing.Size(91, 65);
            this.toolCommonFunction.Text = "Equip Functions";
            this.toolCommonFunction.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolCommonFunction.Click += new System.EventHandler(this.toolCommonFunction_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(91, 6);
            // 
            // toolStripCommonFunction
            // 
            this.toolStripCommonFunction.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripCommonFunction.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Message));
            this.toolStripCommonFunction.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripCommonFunction.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCommonFunction.Name = "toolStripCommonFunction";
            this.toolStripCommonFunction.Size = new System.Drawing.Size(91, 65);
            this.toolStripCommonFunction.Text = "Common Functions";
            this.toolStripCommonFunction.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripCommonFunction.Click += new System.EventHandler(this.toolStripCommonFunction_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(91, 6);
            // 
            // toolStripBtnReporting
            // 
            this.toolStripBtnReporting.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripBtnReporting.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Message));
            this.toolStripBtnReporting.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripBtnReporting.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnReporting.Name = "toolStripBtnReporting";
            this.toolStripBtnReporting.Size = new System.Drawing.Size(91, 65);
            this.toolStripBtnReporting.Text = "Reporting Functions";
            this.toolStripBtnReporting.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnReporting.Click += new System.EventHandler(this.toolStripBtnReporting_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(91, 6);
            // 
            // toolStripSinkTest
            // 
            this.toolStripSinkTest.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripSinkTest.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Message));
            this.toolStripSinkTest.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSinkTest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSinkTest.Name = "toolStripSinkTest";
            this.toolStripSinkTest.Size = new System.Drawing.Size(91, 65);
            this.toolStripSinkTest.Text = "Other Functions";
            this.toolStripSinkTest.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripSinkTest.Click += new System.EventHandler(this.toolStripSinkTest_Click);
            // 
            // toolBtnImage
            // 
            this.toolBtnImage.Enabled = false;
            this.toolBtnImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtnImage.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.toolBtnImage.Name = "toolBtnImage";
            this.toolBtnImage.Size = new System.Drawing.Size(91, 17);
            this.toolBtnImage.Text = "Get Image";
            this.toolBtnImage.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.toolBtnImage.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolBtnImage.ToolTipText = "Get Image";
            this.toolBtnImage.Visible = false;
            this.toolBtnImage.Click += new System.EventHandler(this.toolBtnImage_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(91, 6);
            // 
            // toolBtnCondition
            // 
            this.toolBtnCondition.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolBtnCondition.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.IfElse));
            this.toolBtnCondition.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtnCondition.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnCondition.Name = "toolBtnCondition";
            this.toolBtnCondition.Size = new System.Drawing.Size(91, 65);
            this.toolBtnCondition.Text = "Conditional";
            this.toolBtnCondition.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolBtnCondition.Click += new System.EventHandler(this.toolBtnCondition_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(91, 6);
            // 
            // toolOperation
            // 
            this.toolOperation.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.toolOperation.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolOperation.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Operation));
            this.toolOperation.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolOperation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolOperation.Name = "toolOperation";
            this.toolOperation.Size = new System.Drawing.Size(91, 65);
            this.toolOperation.Text = "Operation";
            this.toolOperation.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolOperation.Click += new System.EventHandler(this.toolOperation_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(91, 6);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(91, 6);
            this.toolStripSeparator6.Visible = false;
            // 
            // toolStripAddPhyton
            // 
            this.toolStripAddPhyton.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripAddPhyton.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Logo_Python));
            this.toolStripAddPhyton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripAddPhyton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripAddPhyton.Name = "toolStripAddPhyton";
            this.toolStripAddPhyton.Size = new System.Drawing.Size(82, 57);
            this.toolStripAddPhyton.Text = "Phyton Module";
            this.toolStripAddPhyton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripAddPhyton.Click += new System.EventHandler(this.toolStripAddPhyton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(137, 6);
            // 
            // toolStripStart
            // 
            this.toolStripStart.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStart.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Start));
            this.toolStripStart.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStart.Name = "toolStripStart";
            this.toolStripStart.Size = new System.Drawing.Size(52, 65);
            this.toolStripStart.Text = "Start";
            this.toolStripStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripStart.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(137, 6);
            // 
            // toolStripButton9
            // 
            this.toolStripButton9.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripButton9.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Stop1));
            this.toolStripButton9.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton9.Name = "toolStripButton9";
            this.toolStripButton9.Size = new System.Drawing.Size(52, 65);
            this.toolStripButton9.Text = "End";
            this.toolStripButton9.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton9.Click += new System.EventHandler(this.toolStripButton9_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(137, 6);
            // 
            // toolStripButton8
            // 
            this.toolStripButton8.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripButton8.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Var));
            this.toolStripButton8.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton8.Name = "toolStripButton8";
            this.toolStripButton8.Size = new System.Drawing.Size(63, 65);
            this.toolStripButton8.Text = "Subroutine";
            this.toolStripButton8.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton8.Visible = false;
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click_1);
            // 
            // toolStripButton10
            // 
            this.toolStripButton10.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripButton10.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Line));
            this.toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton10.Name = "toolStripButton10";
            this.toolStripButton10.Size = new System.Drawing.Size(30, 33);
            this.toolStripButton10.Text = "Line";
            this.toolStripButton10.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton10.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(137, 6);
            // 
            // toolStripGroup
            // 
            this.toolStripGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripGroup.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripGroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripGroup.Name = "toolStripGroup";
            this.toolStripGroup.Size = new System.Drawing.Size(91, 17);
            this.toolStripGroup.Text = "Add Group Panel";
            this.toolStripGroup.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripGroup.Visible = false;
            this.toolStripGroup.Click += new System.EventHandler(this.toolStripGroup_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(137, 6);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.DarkSalmon;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 38);
            this.label1.TabIndex = 1;
            this.label1.Text = "Scripting Tools:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolMenu
            // 
            this.toolMenu.BackColor = System.Drawing.SystemColors.Control;
            this.toolMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.toolMenu.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolMenu.Location = new System.Drawing.Point(0, 0);
            this.toolMenu.Name = "toolMenu";
            this.toolMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolMenu.Size = new System.Drawing.Size(851, 25);
            this.toolMenu.Stretch = true;
            this.toolMenu.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolBtnOpen,
            this.toolBtnSave,
            this.toolStripSeparator1,
            this.toolStripRUN,
            this.toolStripSTEP,
            this.toolStripSTOP,
            this.toolbtnReset,
            this.toolStripSeparator3,
            this.toolStripLabel1,
            this.toolStripTextBox1,
            this.toolStripButton7,
            this.toolStripSeparator4,
            this.toolStripLabel2,
            this.toolStripButton5,
            this.toolBtnAddVariable,
            this.toolStripSeparator12,
            this.toolStripLabel5,
            this.toolStripBtnViewEquipment,
            this.toolStripSeparator18,
            this.toolStripLabel3,
            this.toolStripTxtSCPI,
            this.toolStripDropDownEquipment,
            this.toolBtnSendCommand,
            this.toolBtnAddStep,
            this.toolStripSeparator14,
            this.toolStripLabel4,
            this.toolbtnLine});
            this.toolStrip1.Location = new System.Drawing.Point(3, 25);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(848, 35);
            this.toolStrip1.TabIndex = 1;
            // The top panel holds both strips, one row each; Mono sizes it to the taller one alone.
            this.toolStripContainer1.TopToolStripPanel.MinimumSize = new System.Drawing.Size(0, this.toolMenu.Height + this.toolStrip1.Height);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.AutoSize = false;
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.new_file));
            this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(32, 32);
            this.toolStripButton1.Text = "New Script";
            this.toolStripButton1.Visible = false;
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolBtnOpen
            // 
            this.toolBtnOpen.AutoSize = false;
            this.toolBtnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnOpen.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.open_folder));
            this.toolBtnOpen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnOpen.Name = "toolBtnOpen";
            this.toolBtnOpen.Size = new System.Drawing.Size(32, 32);
            this.toolBtnOpen.Text = "Open";
            this.toolBtnOpen.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolBtnSave
            // 
            this.toolBtnSave.AutoSize = false;
            this.toolBtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnSave.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.save));
            this.toolBtnSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnSave.Name = "toolBtnSave";
            this.toolBtnSave.Size = new System.Drawing.Size(32, 32);
            this.toolBtnSave.Text = "Save";
            this.toolBtnSave.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripRUN
            // 
            this.toolStripRUN.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripRUN.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Run2));
            this.toolStripRUN.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripRUN.Name = "toolStripRUN";
            this.toolStripRUN.Size = new System.Drawing.Size(23, 32);
            this.toolStripRUN.Text = "toolStripRUN";
            this.toolStripRUN.ToolTipText = "Run";
            this.toolStripRUN.Click += new System.EventHandler(this.toolStripRUN_Click);
            // 
            // toolStripSTEP
            // 
            this.toolStripSTEP.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSTEP.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.StepIn));
            this.toolStripSTEP.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSTEP.Name = "toolStripSTEP";
            this.toolStripSTEP.Size = new System.Drawing.Size(23, 32);
            this.toolStripSTEP.Text = "toolStripButton5";
            this.toolStripSTEP.ToolTipText = "Step";
            this.toolStripSTEP.Click += new System.EventHandler(this.toolStripSTEP_Click);
            // 
            // toolStripSTOP
            // 
            this.toolStripSTOP.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSTOP.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Stop));
            this.toolStripSTOP.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSTOP.Name = "toolStripSTOP";
            this.toolStripSTOP.Size = new System.Drawing.Size(23, 32);
            this.toolStripSTOP.Text = "toolStripButton6";
            this.toolStripSTOP.ToolTipText = "Stop";
            this.toolStripSTOP.Click += new System.EventHandler(this.toolStripSTOP_Click);
            // 
            // toolbtnReset
            // 
            this.toolbtnReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolbtnReset.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.WPF_undo));
            this.toolbtnReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnReset.Name = "toolbtnReset";
            this.toolbtnReset.Size = new System.Drawing.Size(23, 32);
            this.toolbtnReset.Text = "toolStripButton4";
            this.toolbtnReset.ToolTipText = "Reset Engine";
            this.toolbtnReset.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(45, 32);
            this.toolStripLabel1.Text = "Search:";
            this.toolStripLabel1.Visible = false;
            this.toolStripLabel1.Click += new System.EventHandler(this.toolStripLabel1_Click);
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.Size = new System.Drawing.Size(100, 35);
            this.toolStripTextBox1.Visible = false;
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton7.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.search));
            this.toolStripButton7.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(28, 32);
            this.toolStripButton7.Text = "toolStripButton7";
            this.toolStripButton7.Visible = false;
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(51, 32);
            this.toolStripLabel2.Text = "Variable:";
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton5.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.view_512));
            this.toolStripButton5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new System.Drawing.Size(28, 32);
            this.toolStripButton5.Text = "toolStripButton5";
            this.toolStripButton5.ToolTipText = "View Variables";
            this.toolStripButton5.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolBtnAddVariable
            // 
            this.toolBtnAddVariable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnAddVariable.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.AddPhoto));
            this.toolBtnAddVariable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnAddVariable.Name = "toolBtnAddVariable";
            this.toolBtnAddVariable.Size = new System.Drawing.Size(23, 32);
            this.toolBtnAddVariable.Text = "toolStripButton6";
            this.toolBtnAddVariable.ToolTipText = "Add New Variable";
            this.toolBtnAddVariable.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Size = new System.Drawing.Size(73, 32);
            this.toolStripLabel5.Text = "Equipments:";
            // 
            // toolStripBtnViewEquipment
            // 
            this.toolStripBtnViewEquipment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnViewEquipment.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.view_512));
            this.toolStripBtnViewEquipment.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripBtnViewEquipment.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnViewEquipment.Name = "toolStripBtnViewEquipment";
            this.toolStripBtnViewEquipment.Size = new System.Drawing.Size(28, 32);
            this.toolStripBtnViewEquipment.Text = "toolStripButton14";
            this.toolStripBtnViewEquipment.Click += new System.EventHandler(this.toolStripBtnViewEquipment_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripLabel3.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Command));
            this.toolStripLabel3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(24, 32);
            // 
            // toolStripTxtSCPI
            // 
            this.toolStripTxtSCPI.Name = "toolStripTxtSCPI";
            this.toolStripTxtSCPI.Size = new System.Drawing.Size(280, 35);
            this.toolStripTxtSCPI.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripTxtSCPI_KeyDown);
            this.toolStripTxtSCPI.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTxtSCPI_KeyPress);
            // 
            // toolStripDropDownEquipment
            // 
            this.toolStripDropDownEquipment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownEquipment.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.btnEquipment));
            this.toolStripDropDownEquipment.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripDropDownEquipment.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownEquipment.Name = "toolStripDropDownEquipment";
            this.toolStripDropDownEquipment.Size = new System.Drawing.Size(37, 32);
            this.toolStripDropDownEquipment.Text = "EquipmentID";
            this.toolStripDropDownEquipment.Click += new System.EventHandler(this.toolStripDropDownEquipment_Click);
            // 
            // toolBtnSendCommand
            // 
            this.toolBtnSendCommand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolBtnSendCommand.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnSendCommand.Name = "toolBtnSendCommand";
            this.toolBtnSendCommand.Size = new System.Drawing.Size(97, 19);
            this.toolBtnSendCommand.Text = "Send Command";
            this.toolBtnSendCommand.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // toolBtnAddStep
            // 
            this.toolBtnAddStep.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnAddStep.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.AddPhoto));
            this.toolBtnAddStep.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnAddStep.Name = "toolBtnAddStep";
            this.toolBtnAddStep.Size = new System.Drawing.Size(23, 20);
            this.toolBtnAddStep.Text = "Add To Script";
            this.toolBtnAddStep.Click += new System.EventHandler(this.toolStripButton12_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new System.Drawing.Size(38, 15);
            this.toolStripLabel4.Text = "Tools:";
            // 
            // toolbtnLine
            // 
            this.toolbtnLine.AutoSize = false;
            this.toolbtnLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolbtnLine.Image = ((System.Drawing.Image)(global::AppFrameWork.Properties.Resources.Line));
            this.toolbtnLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnLine.Name = "toolbtnLine";
            this.toolbtnLine.Size = new System.Drawing.Size(50, 32);
            this.toolbtnLine.Text = "Line";
            this.toolbtnLine.Click += new System.EventHandler(this.toolStripButton13_Click);
            // 
            // StatusLabel
            // 
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(124, 41);
            this.StatusLabel.Text = "GPIB V2";
            this.StatusLabel.Click += new System.EventHandler(this.toolStripStatusLabel1_Click);
            // 
            // imgImage
            // 
            this.imgImage.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgImage.ImageSize = new System.Drawing.Size(16, 16);
            this.imgImage.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToolStripMenuItem,
            this.endToolStripMenuItem,
            this.messageInputBoxToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(190, 70);
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.startToolStripMenuItem.Text = "Start";
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // endToolStripMenuItem
            // 
            this.endToolStripMenuItem.Name = "endToolStripMenuItem";
            this.endToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.endToolStripMenuItem.Text = "End";
            this.endToolStripMenuItem.Click += new System.EventHandler(this.endToolStripMenuItem_Click);
            // 
            // messageInputBoxToolStripMenuItem
            // 
            this.messageInputBoxToolStripMenuItem.Name = "messageInputBoxToolStripMenuItem";
            this.messageInputBoxToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.messageInputBoxToolStripMenuItem.Text = "Message / Input Box";
            this.messageInputBoxToolStripMenuItem.Click += new System.EventHandler(this.messageInputBoxToolStripMenuItem_Click);
            // 
            // contextMenuCommon
            // 
            this.contextMenuCommon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scopeToolStripMenuItem1,
            this.bERTToolStripMenuItem1,
            this.iSIToolStripMenuItem1});
            this.contextMenuCommon.Name = "contextMenuCommon";
            this.contextMenuCommon.Size = new System.Drawing.Size(107, 70);
            // 
            // scopeToolStripMenuItem1
            // 
            this.scopeToolStripMenuItem1.Name = "scopeToolStripMenuItem1";
            this.scopeToolStripMenuItem1.Size = new System.Drawing.Size(106, 22);
            this.scopeToolStripMenuItem1.Text = "Scope";
            // 
            // bERTToolStripMenuItem1
            // 
            this.bERTToolStripMenuItem1.Name = "bERTToolStripMenuItem1";
            this.bERTToolStripMenuItem1.Size = new System.Drawing.Size(106, 22);
            this.bERTToolStripMenuItem1.Text = "BERT";
            // 
            // iSIToolStripMenuItem1
            // 
            this.iSIToolStripMenuItem1.Name = "iSIToolStripMenuItem1";
            this.iSIToolStripMenuItem1.Size = new System.Drawing.Size(106, 22);
            this.iSIToolStripMenuItem1.Text = "ISI";
            // 
            // contextMenuVarType
            // 
            this.contextMenuVarType.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sTRINGToolStripMenuItem,
            this.dOUBLEToolStripMenuItem,
            this.bOOLEANToolStripMenuItem});
            this.contextMenuVarType.Name = "contextMenuVarType";
            this.contextMenuVarType.Size = new System.Drawing.Size(129, 70);
            // 
            // sTRINGToolStripMenuItem
            // 
            this.sTRINGToolStripMenuItem.Name = "sTRINGToolStripMenuItem";
            this.sTRINGToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.sTRINGToolStripMenuItem.Text = "STRING";
            // 
            // dOUBLEToolStripMenuItem
            // 
            this.dOUBLEToolStripMenuItem.Name = "dOUBLEToolStripMenuItem";
            this.dOUBLEToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.dOUBLEToolStripMenuItem.Text = "DOUBLE";
            // 
            // bOOLEANToolStripMenuItem
            // 
            this.bOOLEANToolStripMenuItem.Name = "bOOLEANToolStripMenuItem";
            this.bOOLEANToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.bOOLEANToolStripMenuItem.Text = "BOOLEAN";
            // 
            // contextMenuSCPI
            // 
            this.contextMenuSCPI.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.iDNToolStripMenuItem,
            this.rSTToolStripMenuItem});
            this.contextMenuSCPI.Name = "contextMenuSCPI";
            this.contextMenuSCPI.Size = new System.Drawing.Size(105, 48);
            // 
            // iDNToolStripMenuItem
            // 
            this.iDNToolStripMenuItem.Name = "iDNToolStripMenuItem";
            this.iDNToolStripMenuItem.Size = new System.Drawing.Size(104, 22);
            this.iDNToolStripMenuItem.Text = "*IDN?";
            this.iDNToolStripMenuItem.Click += new System.EventHandler(this.iDNToolStripMenuItem_Click);
            // 
            // rSTToolStripMenuItem
            // 
            this.rSTToolStripMenuItem.Name = "rSTToolStripMenuItem";
            this.rSTToolStripMenuItem.Size = new System.Drawing.Size(104, 22);
            this.rSTToolStripMenuItem.Text = "*RST";
            this.rSTToolStripMenuItem.Click += new System.EventHandler(this.rSTToolStripMenuItem_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // contextMenuSubroutine
            // 
            this.contextMenuSubroutine.Name = "contextMenuSubroutine";
            this.contextMenuSubroutine.Size = new System.Drawing.Size(61, 4);
            // 
            // contextMenuCommonFunctions
            // 
            this.contextMenuCommonFunctions.Name = "contextMenuCommonFunctions";
            this.contextMenuCommonFunctions.Size = new System.Drawing.Size(61, 4);
            // 
            // contextMenuFileIOFunctions
            // 
            this.contextMenuFileIOFunctions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileIOFunctionsToolStripMenuItem,
            this.stringFunctionsToolStripMenuItem,
            this.mathematicFunctionsToolStripMenuItem});
            this.contextMenuFileIOFunctions.Name = "contextMenuFileIOFunctions";
            this.contextMenuFileIOFunctions.Size = new System.Drawing.Size(163, 70);
            // 
            // fileIOFunctionsToolStripMenuItem
            // 
            this.fileIOFunctionsToolStripMenuItem.Name = "fileIOFunctionsToolStripMenuItem";
            this.fileIOFunctionsToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.fileIOFunctionsToolStripMenuItem.Text = "File IO Functions";
            // 
            // stringFunctionsToolStripMenuItem
            // 
            this.stringFunctionsToolStripMenuItem.Name = "stringFunctionsToolStripMenuItem";
            this.stringFunctionsToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.stringFunctionsToolStripMenuItem.Text = "String Functions";
            // 
            // mathematicFunctionsToolStripMenuItem
            // 
            this.mathematicFunctionsToolStripMenuItem.Name = "mathematicFunctionsToolStripMenuItem";
            this.mathematicFunctionsToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.mathematicFunctionsToolStripMenuItem.Text = "Other Functions";
            this.mathematicFunctionsToolStripMenuItem.Click += new System.EventHandler(this.mathematicFunctionsToolStripMenuItem_Click);
            // 
            // contextMenuReportingFunctions
            // 
            this.contextMenuReportingFunctions.Name = "contextMenuReportingFunctions";
            this.contextMenuReportingFunctions.Size = new System.Drawing.Size(61, 4);
            // 
            // contextMenuConditional
            // 
            this.contextMenuConditional.Name = "contextMenuConditional";
            this.contextMenuConditional.Size = new System.Drawing.Size(61, 4);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(851, 598);
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "Main";
            this.ShowIcon = false;
            this.Text = "Main";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.SizeChanged += new System.EventHandler(this.Main_SizeChanged);
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.PerformLayout();
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.pnlProcess.ResumeLayout(false);
            this.pnlProcess.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.contextMenuVar.ResumeLayout(false);
            this.pnlDock.ResumeLayout(false);
            this.pnlDock.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip2.ResumeLayout(false);
            this.contextMenuCommon.ResumeLayout(false);
            this.contextMenuVarType.ResumeLayout(false);
            this.contextMenuSCPI.ResumeLayout(false);
            this.contextMenuFileIOFunctions.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private void Main_Load(object sender, EventArgs e)
        {
            

        }

        /// <summary>
        /// A subroutine window reports DialogResult.OK once its step count is above 2, and the
        /// callers only add a subroutine step on OK. Only NONE and NEW windows with a name, and
        /// named main windows, offer to save. OnDispose then closes the side forms.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            
            if (isSubroutine)
            {
                if (StateOperation.dictStepCount[CurrentStepsName] > 2)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                switch (mSubroutineAction)
                {
                    case SubroutineAction.NONE:
                    case SubroutineAction.NEW:
                        if (strScriptName != "")
                        {
                            if (MessageBox.Show("Do you want to save the script before close?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                SaveScript(strScriptName);
                            }
                        }
                        break;

                }
            }
            else
            {
                if (strScriptName != "")
                {
                    if (MessageBox.Show("Do you want to save the script before close?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        SaveScript(strScriptName);
                    }
                }
            }
            
            OnDispose();
			base.OnClosed(e);
        }
        /// <summary>
        /// Resets the window to an empty script. It clears the canvas and every StateOperation
        /// table, reseeds the MAIN entries, and empties the variable, watchlist and equipment
        /// panels. Open calls this before OpenFile so loaded steps are not merged into the current
        /// ones.
        /// </summary>
        public void OnNew()
        {
            CurrentStepsName = MAIN;
            pnlProcess.Controls.Clear();
            StateOperation.objSelected = null;
            StateOperation.dictOverallVars.Clear();
            StateOperation.overallDictEquipmentID.Clear();
            StateOperation.dictOverallRoutine.Clear();
            StateOperation.dictStepCount.Clear();
            StateOperation.dictMainObject.Clear();

            StateOperation.dictOverallRoutine.Add(MAIN, new Dictionary<string, object>());
            StateOperation.dictStepCount.Add(MAIN, 0);
            StateOperation.dictMainObject.Add(MAIN, this);
            StateOperation.dictOverallVars.Add(CurrentStepsName, new Dictionary<string, usrStepVariable>());
            StateOperation.overallDictEquipmentID.Add(CurrentStepsName, new Dictionary<string, EquipmentInfo>());
            StateOperation.StepCount = 0;
            StateOperation.VarCount = 0;

            formVar.pnlVariable.Controls.Clear();

            DefVarForm.pnlVariable.Controls.Clear();
            DefVarForm.VariableControls.Clear();
            // Rebuilds the watchlist table from the now-empty variable set so it shows no rows
            // left over from the previous script.
            DefVarForm.InitializeStartingTable();

            formEqp.pnlVariable.Controls.Clear();
            Indice_1.Visible = false;
            // Controls.Clear above also removed the indicator controls, so they are put back
            // hidden.
            pnlProcess.Controls.Add(Indice_1);
            Indice_2.Visible = false;
            pnlProcess.Controls.Add(Indice_2);
            Indice_3.Visible = false;
            pnlProcess.Controls.Add(Indice_3);
            Indice_4.Visible = false;
            pnlProcess.Controls.Add(Indice_4);
        }
        /// <summary>
        /// Empties each side form's panel and closes the form. Dispose and OnClosed both call this.
        /// </summary>
        public void OnDispose()
        {
            formVar.pnlVariable.Controls.Clear();
            formVar.Close();

            formEqp.pnlVariable.Controls.Clear();
            formEqp.Close();

            DefVarForm.pnlVariable.Controls.Clear();
            DefVarForm.VariableControls.Clear();
            DefVarForm.Close();
        }

        private void toolStripStatusLabel1_Click(object sender, EventArgs e)
        {

        }

        private void toolStrip2_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Keeps the docked variable form as tall as its host panel and pins the watchlist form to
        /// the window's right edge after a resize.
        /// </summary>
        private void Main_SizeChanged(object sender, EventArgs e)
        {
            if(formVar!=null)            
                formVar.Height = pnlVariable.Height;

            if(DefVarForm!=null)
                DefVarForm.Location = new System.Drawing.Point(this.Right - DefVarForm.Width - 30, this.Top + 60);
        }

        /// <summary>
        /// In group mode a mouse-down creates a gray usrStepGrouping at the cursor. It is named
        /// "grp" plus the new count, so with two groups already present it becomes "grp3", and
        /// MouseMove finds it again by that name.
        /// </summary>
        private void StatePanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            if (DrawGroup == true)
            {
                ptStartGroup = new Point(e.X, e.Y);
                ptCurrentPoint = new Point(e.X, e.Y);
                usrStepGrouping grp = new usrStepGrouping(ptStartGroup, this);
                grp.pnlMain.BackColor = System.Drawing.Color.Gainsboro;
                grp.Name = "grp" + (StateOperation.dictGrouping.Count + 1).ToString();
                grp.Location = ptStartGroup;
                pnlProcess.Controls.Add(grp);
                StateOperation.dictGrouping.Add(grp.Name, grp);
            }
            // In link mode, a click on empty canvas after a start step was chosen cancels the
            // link. Drawing is switched off, the follower is hidden and the start step is
            // deselected. If no start was chosen yet, the early return also leaves DrawGroupDown
            // unchanged.
            if (StateOperation.DrawLine == true)
            {

                if (StateOperation.objDrawLineStart == null)
                    return;
                else
                {




                    StateOperation.DrawLine = false;
                    ClearFollwer();
                    StateOperation.SetDeselectStart();


                    CStepControl ctrl = (CStepControl)StateOperation.objDrawLineStart;
                    ctrl.DeSelect();

                    StateOperation.objDrawLineStart = null;

                }

            }
            DrawGroupDown = true;
        }
        /// <summary>
        /// Handles three modes: middle-button panning, tracking the free end of a link being drawn,
        /// and sizing a group rectangle while the button is held.
        /// </summary>
        private void StatePanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                if (PanPoint == Point.Empty)
                    PanPoint = e.Location;
                else
                {
                    // Each move event scrolls one SmallChange step toward the mouse direction,
                    // clamped to the scrollbar range. Example: Value 10, SmallChange 5, moving
                    // left gives 5. At Value 3, moving left computes -2 and clamps to Minimum 0.
                    if (pnlProcess.HorizontalScroll.Visible)
                    {
                        int i = 0;
                        if (e.X < PanPoint.X)
                        {
                            i = pnlProcess.HorizontalScroll.Value - pnlProcess.HorizontalScroll.SmallChange;
                            if (i <= pnlProcess.HorizontalScroll.Minimum)
                            {
                                pnlProcess.HorizontalScroll.Value = pnlProcess.HorizontalScroll.Minimum;
                            }
                            else
                            {
                                pnlProcess.HorizontalScroll.Value = (pnlProcess.HorizontalScroll.Value - pnlProcess.HorizontalScroll.SmallChange);
                            }
                        }
                        if (e.X > PanPoint.X)
                        {
                            i = pnlProcess.HorizontalScroll.Value + pnlProcess.HorizontalScroll.SmallChange;
                            if (i >= pnlProcess.HorizontalScroll.Maximum)
                            {
                                pnlProcess.HorizontalScroll.Value = pnlProcess.HorizontalScroll.Maximum;
                            }
                            else
                            {
                                pnlProcess.HorizontalScroll.Value = (pnlProcess.HorizontalScroll.Value + pnlProcess.HorizontalScroll.SmallChange);
                            }
                        }
                    }
                    if (pnlProcess.VerticalScroll.Visible)
                    {
                        int j = 0;
                        if (e.Y < PanPoint.Y)
                        {
                            j = pnlProcess.VerticalScroll.Value - pnlProcess.VerticalScroll.SmallChange;
                            if (j <= pnlProcess.VerticalScroll.Minimum)
                            {
                                pnlProcess.VerticalScroll.Value = pnlProcess.VerticalScroll.Minimum;
                            }
                            else
                            {
                                pnlProcess.VerticalScroll.Value = (pnlProcess.VerticalScroll.Value - pnlProcess.VerticalScroll.SmallChange);
                            }
                        }
                        if (e.Y > PanPoint.Y)
                        {
                            j = pnlProcess.VerticalScroll.Value + pnlProcess.VerticalScroll.SmallChange;
                            if (j >= pnlProcess.VerticalScroll.Maximum)
                            {
                                pnlProcess.VerticalScroll.Value = pnlProcess.VerticalScroll.Maximum;
                            }
                            else
                            {
                                pnlProcess.VerticalScroll.Value = (pnlProcess.VerticalScroll.Value + pnlProcess.VerticalScroll.SmallChange);
                            }
                        }
                    }
                    // Stores the new position so the next move event compares against the latest
                    // point rather than where the pan began.
                    PanPoint = e.Location;
                }
            }
            if (StateOperation.DrawLine == true)
            {

                // Only the position is recorded here; timer1_Tick does the drawing, so the link is
                // redrawn on the timer's schedule rather than on every move event.
                if (StateOperation.objDrawLineStart != null)
                {
                    ptLineFollower = new Point(e.Location.X, e.Location.Y);
                }
            }
            else
            {
                // The group created on mouse-down is always the newest one, "grp" plus Count. It
                // is sent behind the steps and sized from its start corner to the cursor.
                if (DrawGroup == true && DrawGroupDown == true)
                {
                    int diff_X = (ptCurrentPoint.X - e.X) * -1;
                    int diff_Y = (ptCurrentPoint.Y - e.Y) * -1;

                    ptCurrentPoint = new Point(e.X, e.Y);


                    ((usrStepGrouping)StateOperation.dictGrouping["grp" + StateOperation.dictGrouping.Count.ToString()]).SendToBack();
                    ((usrStepGrouping)StateOperation.dictGrouping["grp" + StateOperation.dictGrouping.Count.ToString()]).Size =
                        new Size(e.X - ptStartGroup.X, e.Y - ptStartGroup.Y);
                }
                // Outside link mode the timer and follower are switched off, so a leftover
                // rubber-band line does not stay on screen.
                timer1.Enabled = false;
                LineFollower.Visible = false;
            }
        }

        /// <summary>
        /// Ends any group drag. A new group needs the Add Group Panel button again, because
        /// DrawGroup is cleared too.
        /// </summary>
        private void StatePanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
        }

        private void toolStripTxtSCPI_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Pressing Enter sends the typed command at once. CreateOp replaces %name% placeholders,
        /// and the target is the checked equipment item, or an empty ID if none is checked. Text
        /// containing '?' is sent as a query and its reply is logged; other text is written. Any
        /// exception is swallowed and the text is left in place, because clearing it is the last
        /// statement in the try.
        /// </summary>
        private void toolStripTxtSCPI_KeyDown(object sender, KeyEventArgs e)
        {
            if (toolStripTxtSCPI.Text == "")
            {

            }
            else if (e.KeyCode == Keys.Enter)
            {
                
                try
                {

                    string strCommandRuntime = CreateOp(toolStripTxtSCPI.Text);
                    string strEquipmentID = "";
                    foreach (ToolStripMenuItem mm in toolStripDropDownEquipment.DropDownItems)
                    {
                        if (mm.Checked == true)
                        {
                            strEquipmentID = mm.Name;
                        }
                    }

                    if (strCommandRuntime.Contains("?"))
                    {
                        string strResult = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(strEquipmentID).Query(strCommandRuntime);

                        if (formConsole != null)
                        {
                            RichTextBox txt = formConsole.richTextBoxIOCommandLog;
                            txt.Text += strCommandRuntime + " " + strResult + "\n";
                        }
                        formConsole.Show();
                    }
                    else
                    {
                        AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(strEquipmentID).WriteCmd(strCommandRuntime);
                        if (formConsole != null)
                        {
                            RichTextBox txt = formConsole.richTextBoxIOCommandLog;
                            txt.Text += strCommandRuntime + "\n";
                        }
                        formConsole.Show();
                    }

                    toolStripTxtSCPI.Text = "";
                }
                catch (Exception)
                {

                }


            }
        }


        private void toolBtnIO_Click(object sender, System.EventArgs e)
        {

        }

        private void toolBtnImage_Click(object sender, System.EventArgs e)
        {

        }

        #region Operations
        private void toolBtnVar_Click(object sender, System.EventArgs e)
        {
           AddVariableToBothPanels();
        }

        /// <summary>
        /// Creates a default "VAR" variable, puts it in formVar's panel and a copy in the
        /// watchlist, refreshes the watchlist table and shows formVar as a floating window.
        /// </summary>
        public void AddVariableToBothPanels()
        {
            usrStepVariable newVar = new usrStepVariable(this, "VAR");
       
            AddVarToPanel(newVar);
            

            usrStepVariable newVar2 = newVar.CreateWatchlistVariableCopy();
            
            AddVarToWatchlistPanel(newVar2);

            DefVarForm.InitializeStartingTable();
            formVar.Show();
        }

        /// <summary>
        /// Adds a blank operation step to the canvas and cancels any pending group drawing.
        /// </summary>
        private void toolOperation_Click(object sender, System.EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            usrStepOperation newStep = new usrStepOperation(this);
            pnlProcess.Controls.Add(newStep);
            StatePanel.Update();
        }

        /// <summary>
        /// Each palette button that opens a menu first cancels group and link drawing, so the next
        /// canvas click is not taken as a group corner or a link cancel. The menu opens at the
        /// button's top-left in screen coordinates, and only if LoadCommonFunctions gave it items.
        /// </summary>
        private void toolBtnCondition_Click(object sender, System.EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            StateOperation.DrawLine = false;
            StateOperation.objDrawLineStart = null;

            if (contextMenuConditional.Items.Count > 0)
            {
                contextMenuConditional.Show(toolStrip2.PointToScreen(toolBtnCondition.Bounds.Location));
            }
        }

        private void toolStripAdditional_Click(object sender, EventArgs e)
        {
            contextMenuStrip2.Show(this, 10, 350);
        }

        private void toolCommonFunction_Click(object sender, System.EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            StateOperation.DrawLine = false;
            StateOperation.objDrawLineStart = null;
            if (contextMenuCommon.Items.Count > 0)
            {
                contextMenuCommon.Show(toolStrip2.PointToScreen(toolCommonFunction.Bounds.Location));
            }
        }

        private void toolStripCommonFunction_Click(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            StateOperation.DrawLine = false;
            StateOperation.objDrawLineStart = null;
            if (contextMenuCommonFunctions.Items.Count > 0)
            {
                contextMenuCommonFunctions.Show(toolStrip2.PointToScreen(toolStripCommonFunction.Bounds.Location));
            }
        }

        private void toolStripBtnReporting_Click(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            StateOperation.DrawLine = false;
            StateOperation.objDrawLineStart = null;
            if (contextMenuReportingFunctions.Items.Count > 0)
            {
                contextMenuReportingFunctions.Show(toolStrip2.PointToScreen(toolStripBtnReporting.Bounds.Location));
            }
        }

        private void toolStripSinkTest_Click(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            StateOperation.DrawLine = false;
            StateOperation.objDrawLineStart = null;
            if (contextMenuFileIOFunctions.Items.Count > 0)
            {
                contextMenuFileIOFunctions.Show(toolStrip2.PointToScreen(toolStripSinkTest.Bounds.Location));
            }
        }

        /// <summary>
        /// OK in the name dialog creates a step for a new file in the script folder, adding ".py"
        /// unless the name already ends with it in any case. For example, "calc" becomes &lt;script
        /// path&gt;\calc.py and "calc.PY" is kept as typed. Cancel opens a file picker for an
        /// existing .py file.
        /// </summary>
        private void toolStripAddPhyton_Click(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;

            frmSubroutine newSubroutine = new frmSubroutine(this);
            newSubroutine.lblTitle.Text = "Please enter the new python file name. Select cancel if selecting from existing file.";

            if (newSubroutine.ShowDialog() == DialogResult.OK)
            {
                string temp = newSubroutine.SubName;

                string tempName = temp;

                string tempPath = "";

                tempPath = FWAppObj.GetAppScriptPath() + "\\" + tempName + ".py";

                if (temp.ToUpper().EndsWith(".PY"))
                {
                    tempPath = FWAppObj.GetAppScriptPath() + "\\" + tempName;
                }

                usrStepPython newPython = new usrStepPython(this, tempPath);

                pnlProcess.Controls.Add(newPython);
                newSubroutine.Dispose();
            }
            else
            {
                OpenFileDialog objDialog = new OpenFileDialog();
                objDialog.Filter = "|*.py";
                objDialog.InitialDirectory = FWAppObj.GetAppScriptPath();
                objDialog.Title = "Please select an python file.";

                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    string tempPath = objDialog.FileName;
                    usrStepPython newPython = new usrStepPython(this, tempPath);
                    pnlProcess.Controls.Add(newPython);
                    newSubroutine.Dispose();
                }
            }
        }

        /// <summary>
        /// Start button. It looks for an existing usrStepStart on the canvas by trying a cast on
        /// each control. Other control types throw InvalidCastException, which is ignored. If one
        /// is found it is selected instead of adding a second Start, matching VerifyStep's rule of
        /// exactly one Start.
        /// </summary>
        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            bool bFound = false;
            usrStepStart step;
            foreach (Control c in pnlProcess.Controls)
            {
                try
                {
                    usrStepStart item = (usrStepStart)(object)c;
                    StateOperation.SetDeselect();
                    StateOperation.objSelected = item;
                    item.Selected();
                    bFound = true;
                }
                catch (Exception)
                {
                }
            }
            if (bFound) return;
            step = new usrStepStart(this);
            pnlProcess.Controls.Add(step);
        }

        /// <summary>
        /// End button, using the same search as the Start button. An existing usrStepStop is
        /// selected rather than duplicated, because VerifyStep fails when two Stop steps are
        /// present.
        /// </summary>
        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            bool bFound = false;
            usrStepStop step;
            foreach (Control c in pnlProcess.Controls)
            {
                try
                {
                    usrStepStop item = (usrStepStop)(object)c;
                    StateOperation.SetDeselect();
                    StateOperation.objSelected = item;
                    item.Selected();

                    bFound = true;
                }
                catch (Exception)
                {
                }
            }
            if (bFound) return;
            step = new usrStepStop(this);
            pnlProcess.Controls.Add(step);
        }



        /// <summary>
        /// If dictOverallRoutine holds only MAIN, the name dialog opens directly. Otherwise a menu
        /// lists "Add New" and every existing subroutine. The new window is registered in
        /// dictMainObject before it is shown, and a step referencing it is added only when the
        /// window closes with DialogResult.OK.
        /// </summary>
        private void toolStripButton8_Click_1(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            

            if (StateOperation.dictOverallRoutine.Count == 1)
            {
                formVar.Hide();
                frmSubroutine newSubroutine = new frmSubroutine(this);
                if (newSubroutine.ShowDialog() == DialogResult.OK)
                {
                    Main pop = new Main("", newSubroutine.SubName, SubroutineAction.NEW);
                    StateOperation.dictMainObject.Add(newSubroutine.SubName, pop);
                    if (pop.ShowDialog() == DialogResult.OK)
                    {
                        usrStepSubroutine newStep = new usrStepSubroutine(this);
                        newStep.Command = newSubroutine.SubName;
                        pnlProcess.Controls.Add(newStep);
                    }
                    newSubroutine.Dispose();
                }
                else
                {
                    newSubroutine.Dispose();
                }
            }
            else
            {
                contextMenuSubroutine.Items.Clear();
                ToolStripMenuItem AddNew = new System.Windows.Forms.ToolStripMenuItem("Add New");
                AddNew.Click += new EventHandler(mmAddNew_Click);
                ToolStripSeparator sep = new System.Windows.Forms.ToolStripSeparator();
                contextMenuSubroutine.Items.Add(AddNew);
                contextMenuSubroutine.Items.Add(sep);

                foreach (KeyValuePair<string, Dictionary<string, object>> kvp in StateOperation.dictOverallRoutine)
                {
                    if (kvp.Key != MAIN)
                    {
                        ToolStripMenuItem newItem = new ToolStripMenuItem(kvp.Key);
                        newItem.Name = kvp.Key;
                        newItem.Click += new EventHandler(mmSub_Click);
                        contextMenuSubroutine.Items.Add(newItem);
                    }
                }
                contextMenuSubroutine.Show(toolStrip2.PointToScreen(toolStripButton8.Bounds.Location));
            }

            
        }
        #endregion operations
        /// <summary>
        /// Enters link mode from the palette. Any link type is accepted, and timer1 starts drawing
        /// the rubber-band follower once a start step is chosen.
        /// </summary>
        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            StateOperation.enumDrawLineType = usrLinkage.enumLinkageType.EITHER;
            StateOperation.DrawLine = true;
            timer1.Enabled = true;
        }
        /// <summary>
        /// Arms group drawing; the rectangle is created by the next mouse-down on the canvas.
        /// </summary>
        private void toolStripGroup_Click(object sender, EventArgs e)
        {
            DrawGroup = true;
            DrawGroupDown = false;

        }
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            usrStepStart newStep = new usrStepStart(this);
            pnlProcess.Controls.Add(newStep);
        }

        private void endToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void sleepToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void messageInputBoxToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Makes the equipment drop-down behave like a radio group: all items are unchecked, then
        /// the clicked one is checked. The command senders take the checked item's Name as the
        /// equipment ID.
        /// </summary>
        private void mmEquip_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem mm in toolStripDropDownEquipment.DropDownItems)
            {
                mm.Checked = false;
            }
            ((ToolStripMenuItem)sender).Checked = true;
            toolStripDropDownEquipment.ToolTipText = "Equipment: " + ((ToolStripMenuItem)sender).Name;
        }

        /// <summary>
        /// Add Node for an equipment method. The item's Tag is the CEquipmentMethod built in
        /// LoadCommonFunctions, carrying the equipment ID, type, method and instance for the new IO
        /// step.
        /// </summary>
        private void mmScopeFunctions_Click(object sender, EventArgs e)
        {
            string temp = sender.ToString();
            ToolStripDropDownItem s = (ToolStripDropDownItem)sender;
            string functionName = s.Name;
            string tmpTag= s.Tag!=null ? s.Tag.ToString():"";

            usrStepIO newStep = new usrStepIO(this, functionName, s.Tag as CEquipmentMethod, EquipmentTable);
            
            pnlProcess.Controls.Add(newStep);
            contextMenuCommon.Hide();
        }

        /// <summary>
        /// Add Node for the common, reporting, file, string and conversion helpers, whose Tag is a
        /// plain MethodInfo. All helper menus are hidden afterwards, since the same handler serves
        /// each of them.
        /// </summary>
        private void mmCommonFunctions_Click(object sender, EventArgs e)
        {
            string temp = sender.ToString();
            ToolStripDropDownItem s = (ToolStripDropDownItem)sender;
            string functionName = s.Name;
            string tmpTag= s.Tag!=null ? s.Tag.ToString():"";

            usrStepIO newStep = new usrStepIO(this, functionName, s.Tag as MethodInfo, EquipmentTable);

            pnlProcess.Controls.Add(newStep);
            contextMenuCommonFunctions.Hide();
            contextMenuReportingFunctions.Hide();
            contextMenuConditional.Hide();
        }

        /// <summary>
        /// "Add New" from the subroutine menu. It follows the same steps as the first-subroutine
        /// path in toolStripButton8_Click_1.
        /// </summary>
        private void mmAddNew_Click(object sender, EventArgs e)
        {
            formVar.Hide();
            frmSubroutine newSubroutine = new frmSubroutine(this);
            if (newSubroutine.ShowDialog() == DialogResult.OK)
            {
                Main pop = new Main( "", newSubroutine.SubName, SubroutineAction.NEW);
                StateOperation.dictMainObject.Add(newSubroutine.SubName, pop);
                if (pop.ShowDialog() == DialogResult.OK)
                {
                    usrStepSubroutine newStep = new usrStepSubroutine(this);
                    newStep.Command = newSubroutine.SubName;
                    pnlProcess.Controls.Add(newStep);
                }
                newSubroutine.Dispose();
            }
            else
            {
                newSubroutine.Dispose();
            }
        }

        /// <summary>
        /// The menu item's Name is the subroutine's key in dictOverallRoutine, which becomes the
        /// new step's Command.
        /// </summary>
        private void mmSub_Click(object sender, EventArgs e)
        {
            usrStepSubroutine newStep = new usrStepSubroutine(this);
            newStep.Command = ((ToolStripMenuItem)sender).Name;
            pnlProcess.Controls.Add(newStep);
        }

        
        /// <summary>
        /// Rebuilds the menu each time it opens, so it always lists the current variables. The
        /// first item is a disabled header, and each variable appears as %name%, the form CreateOp
        /// replaces when a command is sent.
        /// </summary>
        private void contextMenuVar_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ToolStripMenuItem mmItem = null;
            contextMenuVar.Items.Clear();
            ToolStripMenuItem mm = new ToolStripMenuItem("User Defined Variable");
            mm.Enabled = false;
            ToolStripSeparator sep = new ToolStripSeparator();
            contextMenuVar.Items.Add(mm);
            contextMenuVar.Items.Add(sep);

            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                usrStepVariable var = kvp.Value;
                mmItem = new ToolStripMenuItem("%" + var.VarName + "%");
                mmItem.Click += new EventHandler(HandleVariableOpClick);
                contextMenuVar.Items.Add(mmItem);
            }


        }

        /// <summary>
        /// Inserts the chosen placeholder at the caret and moves the caret to just after it. For
        /// example, text "MEAS " with the caret at 5 and "%V1%" chosen gives "MEAS %V1%" with the
        /// caret at 9.
        /// </summary>
        private void HandleVariableOpClick(Object Sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)Sender;
            string txt;
            int pos = toolStripTxtSCPI.TextBox.SelectionStart;
            txt = toolStripTxtSCPI.TextBox.Text;
            txt = txt.Insert(pos, item.Text);
            toolStripTxtSCPI.TextBox.Text = txt;
            toolStripTxtSCPI.TextBox.SelectionStart = item.Text.Length + pos;
            toolStripTxtSCPI.TextBox.Focus();
        }


        /// <summary>
        /// Opens a script chosen from the visualscripts folder. The .xml check is case-sensitive,
        /// so "A.XML" is refused. Any exception, including one from OnNew, ends in a single error
        /// box.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog objDialog = new OpenFileDialog();
                objDialog.InitialDirectory = FWAppObj.GetAppPath() + "\\visualscripts\\";
				objDialog.Filter = "|*.xml";
                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    string APScript = objDialog.FileName;
					if(APScript.EndsWith(".xml"))
					{
					    OnNew();
						OpenFile(APScript);
					}
					else
					{
						MessageBox.Show("Not supported file format.");
					}
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error Opening File");
            }
            
        }

        /// <summary>
        /// Refuses to save while the MAIN routine has no steps. With no script name it asks for a
        /// path; that path is used for this save only, because only SaveAs stores it in
        /// strScriptName.
        /// </summary>
        public void toolStripButton2_Click(object sender, EventArgs e)
        {
            try
            {
                if (StateOperation.dictOverallRoutine[MAIN].Count == 0)
                {
					MessageBox.Show("There's no step defined in script, cannot save to file");
                    return;
                }
                if (strScriptName == "")
                {
					SaveFileDialog objDialog = new SaveFileDialog();
					objDialog.InitialDirectory = FWAppObj.GetAppPath() + "\\visualscripts\\";
					objDialog.Filter = "|*.xml";
					if (objDialog.ShowDialog() == DialogResult.OK)
					{
                        if(SaveScript(objDialog.FileName))MessageBox.Show("File Saved");
					}
                }
                else
                {
                    if (SaveScript(strScriptName)) MessageBox.Show("File Saved");
                }

            }
            catch (Exception)
            {
                MessageBox.Show("Error Saving File");
            }
        }

        /// <summary>
        /// Toolbar Send Command button. It follows the same path as pressing Enter in the command
        /// box, plus a prompt when the box is empty.
        /// </summary>
        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            if (toolStripTxtSCPI.Text == "")
            {
                MessageBox.Show("Please enter SCPI Command");
            }
            else
            {
                try
                {
                    
                    string strCommandRuntime = CreateOp(toolStripTxtSCPI.Text);
                    string strEquipmentID = "";
                    foreach (ToolStripMenuItem mm in toolStripDropDownEquipment.DropDownItems)
                    {
                        if (mm.Checked == true)
                        {
                            strEquipmentID = mm.Name;
                        }
                    }
                    
                    if(strCommandRuntime.Contains("?"))
                    {
                        string strResult = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(strEquipmentID).Query(strCommandRuntime);

                        if (formConsole != null)
                        {
                            RichTextBox txt = formConsole.richTextBoxIOCommandLog;
                            txt.Text += strCommandRuntime + " " + strResult + "\n";
                        }
                        formConsole.Show();
                    }
                    else
                    {
                        AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(strEquipmentID).WriteCmd(strCommandRuntime);
                        if (formConsole != null)
                        {
                            RichTextBox txt = formConsole.richTextBoxIOCommandLog;
                            txt.Text += strCommandRuntime + "\n";
                        }
                        formConsole.Show();
                    }

                    toolStripTxtSCPI.Text = "";
                }
                catch (Exception)
                {

                }
                

            }

        }

        private void toolStripDropDownEquipment_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Turns the typed command into an IO step for the checked equipment. The equipment type
        /// comes from the item's Tag, set in LoadCommonFunctions. The raw text is passed on with
        /// any %name% placeholders still in it.
        /// </summary>
        private void toolStripButton12_Click(object sender, EventArgs e)
        {

            if (toolStripTxtSCPI.Text == "")
            {
                MessageBox.Show("Please enter SCPI Command");
            }
            else
            {
                string strEquipmentID = "";
                string strEquipmentType = "";
                foreach (ToolStripMenuItem mm in toolStripDropDownEquipment.DropDownItems)
                {
                    if (mm.Checked == true)
                    {
                        strEquipmentID = mm.Name;
                        strEquipmentType = mm.Tag!=null? mm.Tag.ToString(): "";
                    }
                }

                usrStepIO newIO = new usrStepIO(this, toolStripTxtSCPI.Text, strEquipmentID, strEquipmentType, EquipmentTable);
                pnlProcess.Controls.Add(newIO);

                
            }
        }

        /// <summary>
        /// Link tool on the top strip. Unlike the palette Line button, it leaves the group-drawing
        /// flags as they are.
        /// </summary>
        private void toolStripButton13_Click(object sender, EventArgs e)
        {
            StateOperation.enumDrawLineType = usrLinkage.enumLinkageType.EITHER;
            StateOperation.DrawLine = true;
            timer1.Enabled = true;
        }

        /// <summary>
        /// Rebuilds the equipment list from the current alias table before showing it, so rows
        /// added or changed since the last view appear.
        /// </summary>
        private void toolStripBtnViewEquipment_Click(object sender, EventArgs e)
        {
            LoadEquipmentID();
            formEqp.Location = new System.Drawing.Point(this.Right - formVar.Width - 130, this.Top + 60);
            formEqp.Show();
        }

        /// <summary>
        /// Add Variable button. It rebuilds both variable lists from dictOverallVars, appends a new
        /// "VAR" variable to each, and docks formVar inside pnlVariable. formVar must stop being
        /// top-level before it can be added to a panel's Controls, or Windows Forms throws.
        /// </summary>
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            formVar.pnlVariable.Controls.Clear();


            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                AddVarToPanel(kvp.Value);
            }

            DefVarForm.pnlVariable.Controls.Clear();
            DefVarForm.VariableControls.Clear();
            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                usrStepVariable newVar = kvp.Value.CreateWatchlistVariableCopy();
                AddVarToWatchlistPanel(newVar);
            }

            usrStepVariable newVar3 = new usrStepVariable(this, "VAR");
            AddVarToPanel(newVar3);

            usrStepVariable newVar2 = newVar3.CreateWatchlistVariableCopy();
            AddVarToWatchlistPanel(newVar2);

            DefVarForm.InitializeStartingTable();

            IsMdiContainer = true;

            formVar.TopLevel = false;

            formVar.Location = new System.Drawing.Point(0, 0);
            formVar.AutoScrollPosition = new System.Drawing.Point(0, 0); ;
            formVar.Height = pnlVariable.Height;
            formVar.Width = pnlVariable.Width;

            formVar.VisibleChanged += new EventHandler(FormVar_VisibleChanged);

            pnlVariable.Controls.Add(formVar);
            pnlVariable.BringToFront();
            pnlVariable.Show();
            formVar.Show();
            // Docking is laid out in reverse z-order. Bringing the Fill-docked canvas to the front
            // lets the right-docked variable panel claim its width first, and the canvas fills
            // what remains.
            pnlProcess.BringToFront();
        }
        /// <summary>
        /// When the docked variable form is hidden, its host panel is hidden too, so the canvas
        /// expands back over that space.
        /// </summary>
        private void FormVar_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                Form frm = sender as Form;

                if (!frm.Visible)
                {
                    pnlVariable.Visible = false;
                    pnlProcess.BringToFront();
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// View Variables button. It refreshes and docks formVar like the Add Variable button but
        /// creates no variable and leaves the watchlist untouched.
        /// </summary>
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            formVar.pnlVariable.Controls.Clear();

            //refresh to show the latest variables:
            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                AddVarToPanel(kvp.Value);
            }

            IsMdiContainer = true;
            
            formVar.TopLevel = false;
            formVar.Location = new System.Drawing.Point(0, 0);
            formVar.AutoScrollPosition = new System.Drawing.Point(0, 0);;
            formVar.Height = pnlVariable.Height;
            formVar.Width = pnlVariable.Width;
            // Set the Location to the left inside of the target panel.
            formVar.Location = new System.Drawing.Point(0, 0);
            formVar.AutoScrollPosition = new System.Drawing.Point(0, 0);;

            formVar.VisibleChanged += new EventHandler(FormVar_VisibleChanged);

            pnlVariable.Controls.Add(formVar);
            pnlVariable.BringToFront();
            pnlVariable.Show();
            formVar.Show();
            
            pnlVariable.BringToFront();
            pnlProcess.BringToFront();
        }

        private void toolStripSTOP_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Stopping Test");
            STOPTEST();
        }

        /// <summary>
        /// Marks the test stopped. In a subroutine with a known continuation step
        /// (objSubroutineNext), control passes straight to that step. In single-step mode this
        /// window is closed first, and DoEvents lets the close be processed. Otherwise the run
        /// state is cleared and the canvas enabled again. Step highlighting is always cleared, and
        /// exceptions are swallowed because FormClosing also calls this.
        /// </summary>
        private void STOPTEST()
        {
            try
            {
                StateOperation.StoppedTest = true;
                if (IsSubroutine == true)
                {
                    if (StateOperation.objSubroutineNext != null)
                    {
                        StateOperation.NextToExecute = StateOperation.objSubroutineNext;
                        if (StateOperation.SingleStep == true)
                        {
                            this.Close();
                            Application.DoEvents();
                        }
                        StateOperation.RunNext(StateOperation.objSubroutineNext);
                    }
                    else
                    {
                        StateOperation.NextToExecute = null;
                        StateOperation.objStartStep = null;
                        StatePanel.Enabled = true;
                        StateOperation.SingleStep = false;
                    }
                }
                else
                {
                    StateOperation.NextToExecute = null;
                    StateOperation.objStartStep = null;
                    StatePanel.Enabled = true;
                    StateOperation.SingleStep = false;
                }
                ClearAllBackColors();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// After a stopped run, the first Step resets the variables. With nothing queued it
        /// verifies the script and equipment, then runs objStartStep or, failing that, the first
        /// usrStepStart in the MAIN routine. With a step queued it executes just that step through
        /// RunNext.
        /// </summary>
        private void toolStripSTEP_Click(object sender, EventArgs e)
        {
            if (StateOperation.StoppedTest == true)
            {
                ResetVariables();
            }
            StateOperation.SingleStep = true;
            StateOperation.StoppedTest = false;
            if (StateOperation.NextToExecute == null)
            {
                if (VerifyStep() == false)
                {
                    MessageBox.Show("Incomplete Script, please complete it before running");
                    return;
                }
                if (VerifyEquipment() == false)
                {
                    MessageBox.Show("Some of the equipment id saved are not found in current Equipment setup. Please select avalaible equipment id for associated type, or create new equipment.");
                    toolStripBtnViewEquipment_Click(this, null);
                    return;
                }
                if (StateOperation.objStartStep == null)
                {

                    foreach (KeyValuePair<string, object> kvp in StateOperation.dictOverallRoutine[MAIN])
                    {
                        if (kvp.Value.GetType() == typeof(usrStepStart))
                        {
                            ((usrStepStart)(kvp.Value)).Run();
                            return;
                        }

                    }
                    MessageBox.Show("Please added Start Step to the script to begin Debug Step");

                }
                else
                    StateOperation.objStartStep.Run();
            }
            else
            {
                // Reaching Stop closes a single-step subroutine window, or reports completion in
                // the main window. The Stop step itself is still executed by RunNext below; in the
                // main window the run is then marked stopped, as a finished Run is, so the next
                // Step or Run resets variables first.
                bool bCompleted = false;
                if (StateOperation.NextToExecute.GetType() == typeof(usrStepStop))
                {
                    if (mSubroutineAction == SubroutineAction.RUN_SINGESTEP)
                    {
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Completed Run");
                        bCompleted = true;
                        
                    }
                }
                StateOperation.RunNext(StateOperation.NextToExecute);
                if (bCompleted) StateOperation.StoppedTest = true;
            }
        }
        /// <summary>
        /// Returns every variable of the current routine to its reset state, skipping null entries,
        /// before a fresh Run or Step.
        /// </summary>
        private void ResetVariables()
        {
            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                if(kvp.Value!=null)
                { 
                    kvp.Value.ResetVariable();
                }
            }
        }
        /// <summary>
        /// Full run. The finally block marks the test stopped even after a verify failure or an
        /// exception, so the next Run or Step resets variables first. When a single-step session
        /// left a step queued, Run continues from that step with SingleStep off instead of starting
        /// over. Exceptions are rethrown as AppFrameworkException carrying only the message.
        /// </summary>
        private void toolStripRUN_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    if (StateOperation.StoppedTest == true)
                    {
                        ResetVariables();
                    }
                    StateOperation.StoppedTest = false;

                    if (VerifyStep() == false)
                    {
                        MessageBox.Show("Incomplete Script, please complete it before running");
                        return;

                    }
                    if (VerifyEquipment() == false)
                    {
                        MessageBox.Show("Some of the equipment id saved are not found in current Equipment setup. Please select avalaible equipment id for associated type, or create new equipment.");
                        toolStripBtnViewEquipment_Click(this, null);
                        return;
                    }
                    StateOperation.SingleStep = false;
                    if (StateOperation.NextToExecute == null)
                    {
                        if (StateOperation.objStartStep == null)
                        {
                            foreach (KeyValuePair<string, object> kvp in StateOperation.dictOverallRoutine[MAIN])
                            {
                                if (kvp.Value.GetType() == typeof(usrStepStart))
                                {
                                    ((usrStepStart)(kvp.Value)).Run();
                                    return;
                                }

                            }
                            MessageBox.Show("Please added Start Step to the script to begin Debug Step");
                            return;
                        }

                        StateOperation.objStartStep.Run();
                    }
                    else
                    {
                        if (StateOperation.NextToExecute.GetType() == typeof(usrStepStop))
                        {
                            if (mSubroutineAction == SubroutineAction.RUN_SINGESTEP)
                            {
                                this.Close();
                            }
                            else
                            {
                                MessageBox.Show("Completed Run");
                            }
                        }
                        StateOperation.RunNext(StateOperation.NextToExecute);
                    }
                }
                catch (Exception ex)
                {
                    throw new AppFrameworkException(ex.Message);

                }
            }
            finally
            {
                StateOperation.StoppedTest = true;
            }
        }

        /// <summary>
        /// Reset Engine only acts in single-step mode. Clearing NextToExecute and objStartStep
        /// makes the next Step start again from verification.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            if (StateOperation.SingleStep == true)
            {
                StateOperation.SetDeselect();
                StateOperation.NextToExecute = null;
                StateOperation.objStartStep = null;
                ClearAllBackColors();
            }
        }
        /// <summary>
        /// Only controls derived from CStepControl are repainted white; the indicator controls and
        /// LineFollower are skipped by the as-cast.
        /// </summary>
        private void ClearAllBackColors()
        {
            foreach (Control ctrl in pnlProcess.Controls)
            {
                CStepControl step = ctrl as CStepControl;
                if (step != null)
                {
                    step.PnlMain.BackColor = Color.White;
                }
            }
        }
        public void UpdateVariableMenuItem()
        {
        }

        /// <summary>
        /// Attaches the variable menu to the command box and builds the top command menu for
        /// EquipmentFamily. DoEvents processes pending window messages first. LoadCommonFunctions
        /// then fills the palette menus, and RUN and RUN_SINGESTEP windows start the first
        /// usrStepStart found in the MAIN routine.
        /// </summary>
        private void LoadMain()
        {
            toolStripTxtSCPI.TextBox.ContextMenuStrip = contextMenuVar;

            mmUserDefinedVariable = new System.Windows.Forms.ToolStripMenuItem();
            mmUserDefinedVariable.Name = "mmUserDefinedVariable";
            mmUserDefinedVariable.Text = "User Defined Variable";


            RunScript.MenuBarLoader helper = new RunScript.MenuBarLoader(this, toolMenu, contextMenuStrip1);
            Application.DoEvents();
            helper.LoadCommandFamily(this.EquipmentFamily);
            helper = null;

            LoadCommonFunctions();
            StatePanel.Update();

            formVar.Location = new System.Drawing.Point(this.Right - formVar.Width-30, this.Top + 60);

            formVar.Location = new System.Drawing.Point(this.Right - formVar.Width - 30, this.Top + 60);

            if (mSubroutineAction == SubroutineAction.RUN || mSubroutineAction == SubroutineAction.RUN_SINGESTEP)
            {
                if (mSubroutineAction == SubroutineAction.RUN_SINGESTEP)
                {
                    StateOperation.SingleStep = true;
                }
                foreach (KeyValuePair<string, object> kvp in StateOperation.dictOverallRoutine[MAIN])
                {
                    if (kvp.Value.GetType() == typeof(usrStepStart))
                    {
                        ((usrStepStart)(kvp.Value)).Run();
                        break;
                    }

                }
            }
            {
                // Three outcomes: a subroutine window keeps bOpen true and adds nothing; a main
                // window with a name opens that file; and if that open fails, default nodes are
                // created. A main window with an empty name also keeps bOpen true, so it gets no
                // default nodes.
                bool bOpen = true;
                if (!isSubroutine)
                {
                    if (strScriptName != "") bOpen = OpenFile(strScriptName);
                }
                if (!bOpen)
                {
                    CreateDefaultStartEndNodes();  
                }
            }
        }
        /// <summary>
        /// Puts Start at (20,10) and Stop 90 pixels below it at (20,100), then selects Start so the
        /// first link can be drawn from it.
        /// </summary>
        private void CreateDefaultStartEndNodes()
        {
            usrStepStart step = new usrStepStart(this);
            step.Location = new Point(20, 10);
            pnlProcess.Controls.Add(step);

            usrStepStop step1 = new usrStepStop(this);
            step1.Location = new Point(20, 100);
            pnlProcess.Controls.Add(step1);

            StateOperation.SetDeselectStart();
            StateOperation.objSelected = step;
            step.Selected();
            step1.DeSelect();
            pnlProcess.Refresh();
        }
        /// <summary>
        /// Copies a call snippet for a menu function to the clipboard, using parameter names as
        /// placeholders. Choice 0 gives a SendCommand form: no arguments becomes None, one becomes
        /// a quoted name, and several become a list. For example, prefix "FWAppObj", function Foo
        /// and parameters a, b give FWAppObj.SendCommand("Foo",["a","b"]);. Choice 1 gives a direct
        /// call, Foo(a,b);.
        /// </summary>
        private void FunctionRightClick(object sender, string PreFix, System.EventArgs e, ParameterInfo[] p, string FunctionName, int Choice)
        {
            try
            {
                ArrayList tmpParm = new ArrayList();

                int counted = 0;

                foreach (ParameterInfo factoryType in p)
                {
                    tmpParm.Add(factoryType.Name);
                    counted++;
                }

                string strFunctionParm = "";
                string strPython = "";

                if (Choice == 0)
                {
                    if (counted == 1)
                    {

                        strFunctionParm += "\"" + tmpParm[0].ToString() + "\"";
                    }
                    else if (counted > 1)
                    {
                        for (int x = 0; x < tmpParm.Count; x++)
                        {
                            if (x == 0)
                            {
                                strFunctionParm += "\"" + tmpParm[x].ToString() + "\"";
                            }
                            else
                            {
                                strFunctionParm += ",\"" + tmpParm[x].ToString() + "\"";
                            }
                        }
                    }
                    else
                    {
                    }

                    if (counted == 0)
                    {
                        if (PreFix != "")
                        {
                            strPython = PreFix + ".SendCommand(\"" + FunctionName + "\", None);";
                        }
                        else
                        {
                            strPython = "SendCommand(\"" + FunctionName + "\", None);";
                        }
                    }
                    else if (counted == 1)
                    {
                        if (PreFix != "")
                        {
                            strPython = PreFix + ".SendCommand(\"" + FunctionName + "\"," + strFunctionParm + ");";
                        }
                        else
                        {
                            strPython = "SendCommand(\"" + FunctionName + "\"," + strFunctionParm + ");";
                        }
                    }
                    else
                    {
                        if (PreFix != "")
                        {
                            strPython = PreFix + ".SendCommand(\"" + FunctionName + "\",[" + strFunctionParm + "]);";
                        }
                        else
                        {
                            strPython = "SendCommand(\"" + FunctionName + "\",[" + strFunctionParm + "]);";
                        }
                    }

                    Clipboard.SetText(strPython);
                }
                else if (Choice == 1)
                {
                    if (counted == 1)
                    {
                        strFunctionParm += tmpParm[0].ToString();
                    }
                    else if (counted > 1)
                    {
                        for (int x = 0; x < tmpParm.Count; x++)
                        {
                            if (x == 0)
                            {
                                strFunctionParm += tmpParm[x].ToString();
                            }
                            else
                            {
                                strFunctionParm += "," + tmpParm[x].ToString();
                            }
                        }
                    }
                    else
                    {
                    }

                    if (counted == 0)
                    {
                        strPython = FunctionName + "();";
                    }
                    else
                    {
                        strPython = FunctionName + "(" + strFunctionParm + ");";
                    }

                    Clipboard.SetText(strPython);
                }
            }
            catch (Exception ex)
            {
                // Clipboard access can throw when another process holds it; the message is shown
                // instead of letting it escape the mouse handler.
                MessageBox.Show(ex.Message);

            }


        }

        private void OpenMethodInfoBox(object sender, System.EventArgs e, MethodDescriptionAttribute MethodName)
        {
            MethodInfoBox InfoBox = new MethodInfoBox(MethodName);
            InfoBox.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the equipment function menu, the equipment selectors and the helper menus by
        /// reflection. Only methods carrying RunScriptAttribute with IsPublic set are listed,
        /// sorted by name. Each gets an "Add Node" item, copy-as-script items where added, and an
        /// "API Info" item when a MethodDescriptionAttribute is present.
        /// </summary>
        public void LoadCommonFunctions()
        {
            contextMenuCommon.Items.Clear();
            cmbEquipment.Items.Clear();
            toolStripDropDownEquipment.DropDownItems.Clear();

            AppFrameWork.TestEquipmentObj.EquimentTable ListEqp = AppFrameWork.FWAppObj.EquipmentTable;

            // The array is sized from GetCount and filled in EquipmentList order. If EquipmentList
            // is null the loop is skipped and every entry stays null.
            EquipmentTable = new string[ListEqp.GetCount()];
            int iCount = 0;
            if (ListEqp.EquipmentList != null)
            {
                
                foreach (AppFrameWork.TestEquipmentObj.EquipmentInfo ID in ListEqp.EquipmentList)
                {
                    string EquipmentType = ID.EquipmentType;
                    EquipmentTable[iCount++] = ID.ID;

                    ToolStripMenuItem tmpEquipMenu = new ToolStripMenuItem(ID.Name);

                    ToolStripMenuItem tmpEquipMenu_Type = null;
                    contextMenuCommon.Items.Add(tmpEquipMenu);
                    // The live equipment instance for this ID. Its runtime type or interfaces
                    // decide which methods are offered, and it is stored in each CEquipmentMethod
                    // Tag.
                    AppFrameWork.TestEquipmentObj.Equipment tmpEquip = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(ID.ID);

                    // With no interfaces, the concrete type's methods go straight under the
                    // equipment's menu item. With one interface, that interface's methods go
                    // there. With several, each interface gets a submenu named after it with its
                    // first character dropped, so "IScope" becomes "Scope".
                    Type[] Ifs = tmpEquip.GetType().GetInterfaces();
                    if (Ifs.Length == 0)
                    {
                        tmpEquipMenu_Type = tmpEquipMenu;

                        MethodInfo[] methodInfos = tmpEquip.GetType().GetMethods();
                        Array.Sort(methodInfos, (x, y) => String.Compare(x.Name, y.Name));
                        foreach (MethodInfo methodInfo in methodInfos)
                        {
                            RunScriptAttribute runscriptatt = null;
                            MethodDescriptionAttribute MethodDescription = null;



                            // Attributes are matched by exact type, so a class derived from
                            // RunScriptAttribute or MethodDescriptionAttribute is not recognised.
                            foreach (Attribute a in methodInfo.GetCustomAttributes(true))
                            {
                                Attribute attrib = null;

                                if (a.GetType() == typeof(RunScriptAttribute)) { runscriptatt = (a as RunScriptAttribute); }

                                if (a.GetType() == typeof(MethodDescriptionAttribute)) { MethodDescription = (a as MethodDescriptionAttribute); }

                            }

                            if (runscriptatt != null)
                            {
                                if (runscriptatt.IsPublic)
                                {
                                    ToolStripMenuItem mmScopeFunctions = new System.Windows.Forms.ToolStripMenuItem(methodInfo.Name);
                                    ToolStripMenuItem mmScopeFunctions_AddNode = new ToolStripMenuItem("Add Node");
                                    ToolStripMenuItem mmScopeFunctions_AddScript = new ToolStripMenuItem("Copy As Python//Remote C#");
                                    ToolStripMenuItem mmScopeFunctions_CopyScript = new ToolStripMenuItem("Copy As C#");

                                    mmScopeFunctions.Name = methodInfo.Name;

                                    // Bundles the equipment ID, type, method and instance. The
                                    // same object is the Tag of the method's item and its "Add
                                    // Node" child, where mmScopeFunctions_Click reads it.
                                    CEquipmentMethod tmpT = new CEquipmentMethod();
                                    tmpT.EquipID = ID.ID;
                                    tmpT.EquipType = EquipmentType;
                                    tmpT.method = methodInfo;
                                    tmpT.Equip = tmpEquip;
                                    mmScopeFunctions.Tag = tmpT;

                                    // Lists parameter names one per line, numbered from 1; for
                                    // example, "Input Parameters:\n(1) channel\n(2) level\n".
                                    string strTooltip = "Input Parameters:\n";
                                    int iNum = 1;
                                    ParameterInfo[] p = methodInfo.GetParameters();
                                    foreach (ParameterInfo factoryType in p)
                                    {
                                        strTooltip += "(" + iNum.ToString() + ") " + factoryType.Name + "\n";
                                        iNum++;
                                    }

                                    mmScopeFunctions.ToolTipText = strTooltip;

                                    mmScopeFunctions_AddNode.Name = mmScopeFunctions.Name;
                                    mmScopeFunctions_AddNode.ToolTipText = strTooltip;
                                    mmScopeFunctions_AddNode.Tag = tmpT;

                                    mmScopeFunctions_AddNode.Click += new EventHandler(mmScopeFunctions_Click);

                                    // p and tmpT are declared inside the loop body, so each lambda
                                    // captures that method's own parameters and equipment ID
                                    // rather than the last ones in the loop.
                                    mmScopeFunctions_AddScript.MouseDown += (sender, e) => FunctionRightClick(sender, "Equipment.GetEquipment(\"" + tmpT.EquipID + "\")", e, p, mmScopeFunctions.Name, 0);

                                    mmScopeFunctions_CopyScript.MouseDown += (sender, e) => FunctionRightClick(sender, "", e, p, mmScopeFunctions.Name, 1);



                                    tmpEquipMenu_Type.DropDownItems.Add(mmScopeFunctions);

                                    mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddNode);
                                    mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddScript);
                                    mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_CopyScript);

                                    if (MethodDescription != null)
                                    {
                                        ToolStripMenuItem mmScriptInfo = new ToolStripMenuItem("API Info");

                                        mmScriptInfo.MouseDown += (sender, e) => OpenMethodInfoBox(sender, e, MethodDescription);

                                        mmScopeFunctions.DropDownItems.Add(mmScriptInfo);
                                    }


                                    // Writes each listed method's name and IsPublic flag to the
                                    // console as the menu is built.
                                    Console.WriteLine("Description of {0}:\n{1}",
                                        methodInfo.Name, runscriptatt.IsPublic);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Builds one group of methods per interface. tmpEquipMenu_Type is either
                        // the equipment item itself or a new submenu for this interface.
                        foreach (Type i in Ifs)
                        {
                            if (Ifs.Length == 1)
                            {
                                tmpEquipMenu_Type = tmpEquipMenu;
                            }
                            else
                            {
                                tmpEquipMenu_Type = new ToolStripMenuItem(i.Name.Remove(0, 1));
                                tmpEquipMenu.DropDownItems.Add(tmpEquipMenu_Type);
                            }

                            MethodInfo[] methodInfos = i.GetMethods();
                            Array.Sort(methodInfos, (x, y) => String.Compare(x.Name, y.Name));
                            foreach (MethodInfo methodInfo in methodInfos)
                            {
                                RunScriptAttribute runscriptatt = null;
                                MethodDescriptionAttribute MethodDescription = null;



                                foreach (Attribute a in methodInfo.GetCustomAttributes(true))
                                {
                                    if (a.GetType() == typeof(RunScriptAttribute)) { runscriptatt = (a as RunScriptAttribute); }

                                    if (a.GetType() == typeof(MethodDescriptionAttribute)) { MethodDescription = (a as MethodDescriptionAttribute); }

                                }

                                if (runscriptatt != null)
                                {
                                    if (runscriptatt.IsPublic)
                                    {
                                        ToolStripMenuItem mmScopeFunctions = new System.Windows.Forms.ToolStripMenuItem(methodInfo.Name);
                                        ToolStripMenuItem mmScopeFunctions_AddNode = new ToolStripMenuItem("Add Node");
                                        ToolStripMenuItem mmScopeFunctions_AddScript = new ToolStripMenuItem("Copy As Python//Remote C#");
                                        ToolStripMenuItem mmScopeFunctions_CopyScript = new ToolStripMenuItem("Copy As C#");

                                        mmScopeFunctions.Name = methodInfo.Name;

                                        CEquipmentMethod tmpT = new CEquipmentMethod();
                                        tmpT.EquipID = ID.ID;
                                        tmpT.EquipType = EquipmentType;
                                        tmpT.method = methodInfo;
                                        tmpT.Equip = tmpEquip;


                                        string strTooltip = "Input Parameters:\n";
                                        int iNum = 1;
                                        ParameterInfo[] p = methodInfo.GetParameters();
                                        foreach (ParameterInfo factoryType in p)
                                        {
                                            strTooltip += "(" + iNum.ToString() + ") " + factoryType.Name + "\n";
                                            iNum++;
                                        }

                                        mmScopeFunctions.ToolTipText = strTooltip;
                                        mmScopeFunctions.Tag = tmpT;

                                        mmScopeFunctions_AddNode.Name = mmScopeFunctions.Name;
                                        mmScopeFunctions_AddNode.ToolTipText = strTooltip;
                                        mmScopeFunctions_AddNode.Tag = tmpT;
                                        mmScopeFunctions_AddNode.Click += new EventHandler(mmScopeFunctions_Click);

                                        mmScopeFunctions_AddScript.MouseDown += (sender, e) => FunctionRightClick(sender, "Equipment.GetEquipment(\"" + tmpT.EquipID + "\")", e, p, mmScopeFunctions.Name, 0);

                                        mmScopeFunctions_CopyScript.MouseDown += (sender, e) => FunctionRightClick(sender, "", e, p, mmScopeFunctions.Name, 1);



                                        tmpEquipMenu_Type.DropDownItems.Add(mmScopeFunctions);

                                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddNode);
                                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddScript);
                                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_CopyScript);

                                        if (MethodDescription != null)
                                        {
                                            ToolStripMenuItem mmScriptInfo = new ToolStripMenuItem("API Info");

                                            mmScriptInfo.MouseDown += (sender, e) => OpenMethodInfoBox(sender, e, MethodDescription);

                                            mmScopeFunctions.DropDownItems.Add(mmScriptInfo);
                                        }
                                    }

                                    Console.WriteLine("Description of {0}:\n{1}",
                                        methodInfo.Name, runscriptatt.IsPublic);
                                }
                            }
                        }
                    }

                    // Adds the equipment to the drop-down and the combo box. The item's Name
                    // carries the ID, and its Tag carries the equipment type, or an empty string
                    // when there is none, for toolStripButton12_Click.
                    ToolStripMenuItem mmIQSCDevice = new ToolStripMenuItem(ID.ID);
                    mmIQSCDevice.Name = ID.ID;
                    mmIQSCDevice.Tag = (ID.EquipmentType == null) ? "" : ID.EquipmentType;
                    mmIQSCDevice.Click += new EventHandler(mmEquip_Click);
                    toolStripDropDownEquipment.DropDownItems.Add(mmIQSCDevice);

                    cmbEquipment.Items.Add(ID.ID);

                    // iCount was already incremented for this entry, so 1 means the first
                    // equipment in the list. It is checked by default, so commands have a target
                    // without a selection.
                    if (iCount == 1)
                    {
                        mmIQSCDevice.Checked = true;
                        toolStripDropDownEquipment.ToolTipText = "Equipment: " + ID.ID;
                    }
                }
            }

            // Helpers on FWAppObj go into the Common Functions menu, with a plain MethodInfo as
            // Tag and "FWAppObj" as the prefix in copied Python snippets.
            Type myType = typeof(AppFrameWork.FWAppObj);
            MethodInfo[] methods = myType.GetMethods();
            Array.Sort(methods, (x, y) => String.Compare(x.Name, y.Name));
            foreach (MethodInfo methodInfo in methods)
            {
                MethodDescriptionAttribute MethodDescription = null;
                RunScriptAttribute runscriptatt = null;
                foreach (Attribute a in methodInfo.GetCustomAttributes(true))
                {
                    if (a.GetType() == typeof(RunScriptAttribute)) { runscriptatt = (a as RunScriptAttribute); }
                    if (a.GetType() == typeof(MethodDescriptionAttribute)) { MethodDescription = (a as MethodDescriptionAttribute); }
                }
                if (runscriptatt != null)
                {
                    if (runscriptatt.IsPublic)
                    {
                        ToolStripMenuItem mmScopeFunctions = new System.Windows.Forms.ToolStripMenuItem(methodInfo.Name);
                        ToolStripMenuItem mmScopeFunctions_AddNode = new ToolStripMenuItem("Add Node");
                        ToolStripMenuItem mmScopeFunctions_AddScript = new ToolStripMenuItem("Copy As Python//Remote C#");
                        ToolStripMenuItem mmScopeFunctions_CopyScript = new ToolStripMenuItem("Copy As C#");

                        mmScopeFunctions.Name = methodInfo.Name;

                        string strTooltip = "Input Parameters:\n";
                        int iNum = 1;
                        ParameterInfo[] p = methodInfo.GetParameters();
                        foreach (ParameterInfo factoryType in p)
                        {
                            strTooltip += "(" + iNum.ToString() + ") " + factoryType.Name + "\n";
                            iNum++;
                        }

                        mmScopeFunctions.ToolTipText = strTooltip;
                        mmScopeFunctions.Tag = methodInfo;

                        mmScopeFunctions_AddNode.Name = mmScopeFunctions.Name;
                        mmScopeFunctions_AddNode.ToolTipText = strTooltip;
                        mmScopeFunctions_AddNode.Tag = methodInfo;
                        mmScopeFunctions_AddNode.Click += new EventHandler(mmCommonFunctions_Click);

                        mmScopeFunctions_AddScript.MouseDown += (sender, e) => FunctionRightClick(sender, "FWAppObj", e, p, mmScopeFunctions.Name, 0);

                        mmScopeFunctions_CopyScript.MouseDown += (sender, e) => FunctionRightClick(sender, "", e, p, mmScopeFunctions.Name, 1);


                        contextMenuCommonFunctions.Items.Add(mmScopeFunctions);

                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddNode);
                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddScript);
                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_CopyScript);

                        if (MethodDescription != null)
                        {
                            ToolStripMenuItem mmScriptInfo = new ToolStripMenuItem("API Info");

                            mmScriptInfo.MouseDown += (sender, e) => OpenMethodInfoBox(sender, e, MethodDescription);

                            mmScopeFunctions.DropDownItems.Add(mmScriptInfo);
                        }
                    }
                }
            }

            // Reporting helpers from ResultReport go into the Reporting Functions menu, with
            // "ResultReport" as the snippet prefix.
            Type myType2 = typeof(AppFrameWork.ReportModuleObj.ResultReport);
            MethodInfo[] methods2 = myType2.GetMethods();
            Array.Sort(methods2, (x, y) => String.Compare(x.Name, y.Name));
            foreach (MethodInfo methodInfo in methods2)
            {
                MethodDescriptionAttribute MethodDescription = null;
                RunScriptAttribute runscriptatt = null;
                foreach (Attribute a in methodInfo.GetCustomAttributes(true))
                {
                    if (a.GetType() == typeof(RunScriptAttribute)) { runscriptatt = (a as RunScriptAttribute); }
                    if (a.GetType() == typeof(MethodDescriptionAttribute)) { MethodDescription = (a as MethodDescriptionAttribute); }
                }
                if (runscriptatt != null)
                {
                    if (runscriptatt.IsPublic)
                    {
                        ToolStripMenuItem mmScopeFunctions = new System.Windows.Forms.ToolStripMenuItem(methodInfo.Name);
                        ToolStripMenuItem mmScopeFunctions_AddNode = new ToolStripMenuItem("Add Node");
                        ToolStripMenuItem mmScopeFunctions_AddScript = new ToolStripMenuItem("Copy As Python//Remote C#");
                        ToolStripMenuItem mmScopeFunctions_CopyScript = new ToolStripMenuItem("Copy As C#");

                        mmScopeFunctions.Name = methodInfo.Name;

                        string strTooltip = "Input Parameters:\n";
                        int iNum = 1;
                        ParameterInfo[] p = methodInfo.GetParameters();
                        foreach (ParameterInfo factoryType in p)
                        {
                            strTooltip += "(" + iNum.ToString() + ") " + factoryType.Name + "\n";
                            iNum++;
                        }

                        mmScopeFunctions.ToolTipText = strTooltip;
                        mmScopeFunctions.Tag = methodInfo;

                        mmScopeFunctions_AddNode.Name = mmScopeFunctions.Name;
                        mmScopeFunctions_AddNode.ToolTipText = strTooltip;
                        mmScopeFunctions_AddNode.Tag = methodInfo;
                        mmScopeFunctions_AddNode.Click += new EventHandler(mmCommonFunctions_Click);

                        mmScopeFunctions_AddScript.MouseDown += (sender, e) => FunctionRightClick(sender, "ResultReport", e, p, mmScopeFunctions.Name, 0);

                        mmScopeFunctions_CopyScript.MouseDown += (sender, e) => FunctionRightClick(sender, "", e, p, mmScopeFunctions.Name, 1);


                        contextMenuReportingFunctions.Items.Add(mmScopeFunctions);

                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddNode);
                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddScript);
                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_CopyScript);

                        if (MethodDescription != null)
                        {
                            ToolStripMenuItem mmScriptInfo = new ToolStripMenuItem("API Info");

                            mmScriptInfo.MouseDown += (sender, e) => OpenMethodInfoBox(sender, e, MethodDescription);

                            mmScopeFunctions.DropDownItems.Add(mmScriptInfo);
                        }
                    }
                }
            }

            // File helpers are nested under the "File IO Functions" item of the Other Functions
            // menu, with only "Add Node" and, where present, "API Info" beneath each.
            Type myType3 = typeof(FileIOFunctions);
            MethodInfo[] methods3 = myType3.GetMethods();
            Array.Sort(methods3, (x, y) => String.Compare(x.Name, y.Name));
            foreach (MethodInfo methodInfo in methods3)
            {
                MethodDescriptionAttribute MethodDescription = null;
                RunScriptAttribute runscriptatt = null;
                foreach (Attribute a in methodInfo.GetCustomAttributes(true))
                {
                    if (a.GetType() == typeof(RunScriptAttribute)) { runscriptatt = (a as RunScriptAttribute); }
                    if (a.GetType() == typeof(MethodDescriptionAttribute)) { MethodDescription = (a as MethodDescriptionAttribute); }
                }
                if (runscriptatt != null)
                {
                    if (runscriptatt.IsPublic)
                    {
                        ToolStripMenuItem mmScopeFunctions = new System.Windows.Forms.ToolStripMenuItem(methodInfo.Name);
                        ToolStripMenuItem mmScopeFunctions_AddNode = new ToolStripMenuItem("Add Node");
                        ToolStripMenuItem mmScopeFunctions_AddScript = new ToolStripMenuItem("Copy As Python//Remote C#");
                        ToolStripMenuItem mmScopeFunctions_CopyScript = new ToolStripMenuItem("Copy As C#");

                        mmScopeFunctions.Name = methodInfo.Name;

                        string strTooltip = "Input Parameters:\n";
                        int iNum = 1;
                        ParameterInfo[] p = methodInfo.GetParameters();
                        foreach (ParameterInfo factoryType in p)
                        {
                            strTooltip += "(" + iNum.ToString() + ") " + factoryType.Name + "\n";
                            iNum++;
                        }

                        mmScopeFunctions.ToolTipText = strTooltip;
                        mmScopeFunctions.Tag = methodInfo;

                        mmScopeFunctions_AddNode.Name = mmScopeFunctions.Name;
                        mmScopeFunctions_AddNode.ToolTipText = strTooltip;
                        mmScopeFunctions_AddNode.Tag = methodInfo;
                        mmScopeFunctions_AddNode.Click += new EventHandler(mmCommonFunctions_Click);

                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddNode);
                        fileIOFunctionsToolStripMenuItem.DropDownItems.Add(mmScopeFunctions);

                        if (MethodDescription != null)
                        {
                            ToolStripMenuItem mmScriptInfo = new ToolStripMenuItem("API Info");

                            mmScriptInfo.MouseDown += (sender, e) => OpenMethodInfoBox(sender, e, MethodDescription);

                            mmScopeFunctions.DropDownItems.Add(mmScriptInfo);
                        }
                    }
                }
            }

            // String helpers are nested under the "String Functions" item, built the same way as
            // the file helpers.
            Type myType4 = typeof(StringFunctions);
            MethodInfo[] methods4 = myType4.GetMethods();
            Array.Sort(methods4, (x, y) => String.Compare(x.Name, y.Name));
            foreach (MethodInfo methodInfo in methods4)
            {
                MethodDescriptionAttribute MethodDescription = null;
                RunScriptAttribute runscriptatt = null;
                foreach (Attribute a in methodInfo.GetCustomAttributes(true))
                {
                    if (a.GetType() == typeof(RunScriptAttribute)) { runscriptatt = (a as RunScriptAttribute); }
                    if (a.GetType() == typeof(MethodDescriptionAttribute)) { MethodDescription = (a as MethodDescriptionAttribute); }
                }
                if (runscriptatt != null)
                {
                    if (runscriptatt.IsPublic)
                    {
                        ToolStripMenuItem mmScopeFunctions = new System.Windows.Forms.ToolStripMenuItem(methodInfo.Name);
                        ToolStripMenuItem mmScopeFunctions_AddNode = new ToolStripMenuItem("Add Node");
                        ToolStripMenuItem mmScopeFunctions_AddScript = new ToolStripMenuItem("Copy As Python//Remote C#");
                        ToolStripMenuItem mmScopeFunctions_CopyScript = new ToolStripMenuItem("Copy As C#");

                        mmScopeFunctions.Name = methodInfo.Name;

                        string strTooltip = "Input Parameters:\n";
                        int iNum = 1;
                        ParameterInfo[] p = methodInfo.GetParameters();
                        foreach (ParameterInfo factoryType in p)
                        {
                            strTooltip += "(" + iNum.ToString() + ") " + factoryType.Name + "\n";
                            iNum++;
                        }

                        mmScopeFunctions.ToolTipText = strTooltip;
                        mmScopeFunctions.Tag = methodInfo;

                        mmScopeFunctions_AddNode.Name = mmScopeFunctions.Name;
                        mmScopeFunctions_AddNode.ToolTipText = strTooltip;
                        mmScopeFunctions_AddNode.Tag = methodInfo;
                        mmScopeFunctions_AddNode.Click += new EventHandler(mmCommonFunctions_Click);

                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddNode);
                        stringFunctionsToolStripMenuItem.DropDownItems.Add(mmScopeFunctions);

                        if (MethodDescription != null)
                        {
                            ToolStripMenuItem mmScriptInfo = new ToolStripMenuItem("API Info");

                            mmScriptInfo.MouseDown += (sender, e) => OpenMethodInfoBox(sender, e, MethodDescription);

                            mmScopeFunctions.DropDownItems.Add(mmScriptInfo);
                        }
                    }
                }
            }


            // Conversion helpers go under the item labelled "Other Functions", built the same way
            // as the file and string helpers.
            Type myType5 = typeof(ConversionFunctions);
            MethodInfo[] methods5 = myType5.GetMethods();
            Array.Sort(methods5, (x, y) => String.Compare(x.Name, y.Name));
            foreach (MethodInfo methodInfo in methods5)
            {
                MethodDescriptionAttribute MethodDescription = null;
                RunScriptAttribute runscriptatt = null;
                foreach (Attribute a in methodInfo.GetCustomAttributes(true))
                {
                    if (a.GetType() == typeof(RunScriptAttribute)) { runscriptatt = (a as RunScriptAttribute); }
                    if (a.GetType() == typeof(MethodDescriptionAttribute)) { MethodDescription = (a as MethodDescriptionAttribute); }
                }
                if (runscriptatt != null)
                {
                    if (runscriptatt.IsPublic)
                    {
                        ToolStripMenuItem mmScopeFunctions = new System.Windows.Forms.ToolStripMenuItem(methodInfo.Name);
                        ToolStripMenuItem mmScopeFunctions_AddNode = new ToolStripMenuItem("Add Node");
                        ToolStripMenuItem mmScopeFunctions_AddScript = new ToolStripMenuItem("Copy As Python//Remote C#");
                        ToolStripMenuItem mmScopeFunctions_CopyScript = new ToolStripMenuItem("Copy As C#");

                        mmScopeFunctions.Name = methodInfo.Name;

                        string strTooltip = "Input Parameters:\n";
                        int iNum = 1;
                        ParameterInfo[] p = methodInfo.GetParameters();
                        foreach (ParameterInfo factoryType in p)
                        {
                            strTooltip += "(" + iNum.ToString() + ") " + factoryType.Name + "\n";
                            iNum++;
                        }

                        mmScopeFunctions.ToolTipText = strTooltip;
                        mmScopeFunctions.Tag = methodInfo;

                        mmScopeFunctions_AddNode.Name = mmScopeFunctions.Name;
                        mmScopeFunctions_AddNode.ToolTipText = strTooltip;
                        mmScopeFunctions_AddNode.Tag = methodInfo;
                        mmScopeFunctions_AddNode.Click += new EventHandler(mmCommonFunctions_Click);

                        mmScopeFunctions.DropDownItems.Add(mmScopeFunctions_AddNode);
                        mathematicFunctionsToolStripMenuItem.DropDownItems.Add(mmScopeFunctions);

                        if (MethodDescription != null)
                        {
                            ToolStripMenuItem mmScriptInfo = new ToolStripMenuItem("API Info");

                            mmScriptInfo.MouseDown += (sender, e) => OpenMethodInfoBox(sender, e, MethodDescription);

                            mmScopeFunctions.DropDownItems.Add(mmScriptInfo);
                        }
                    }
                }
            }

            // Fixed entries for the Conditional palette menu; each click handler creates the
            // matching node on the canvas.
            ToolStripMenuItem cmdIfElse = new ToolStripMenuItem("If Else");
            ToolStripMenuItem cmdSwitchCase = new ToolStripMenuItem("Switch Case");
            ToolStripMenuItem cmdSubroutine = new ToolStripMenuItem("Subroutine");
            ToolStripMenuItem cmdLoop = new ToolStripMenuItem("Loop");

           

            cmdIfElse.Click += new EventHandler(CreateIfElseNode);
            cmdSwitchCase.Click += new EventHandler(CreateSwitchCaseNode);
            cmdSubroutine.Click += new EventHandler(CreateSubroutineNode);
            cmdLoop.Click += new EventHandler(CreateLoopNode);

            contextMenuConditional.Items.Add(cmdIfElse);
            contextMenuConditional.Items.Add(cmdSwitchCase);
            contextMenuConditional.Items.Add(cmdSubroutine);
            contextMenuConditional.Items.Add(cmdLoop);

            // With no equipment the combo is disabled; otherwise the first entry is selected,
            // because button1_Click reads SelectedItem directly.
            if (cmbEquipment.Items.Count == 0)
            {
                cmbEquipment.Enabled = false;
            }
            else
            {
                cmbEquipment.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Adds a loop node that refers to a visual script by name. OK uses the typed name. Cancel
        /// offers a file picker, and the chosen file's name without extension is used, so
        /// "Sweep.xml" becomes "Sweep".
        /// </summary>
        private void CreateLoopNode(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            frmSubroutine newSubroutine = new frmSubroutine(this);
            newSubroutine.lblTitle.Text = "Please enter the new visual script file name. Select cancel if selecting from existing file.";

            if (newSubroutine.ShowDialog() == DialogResult.OK)
            {
                string temp = newSubroutine.SubName;

                string tempName = temp;

                string tempPath = FWAppObj.GetAppPath() + "\\visualscripts\\" + tempName + ".xml";

                usrStepLoop newPython = new usrStepLoop(this,true);
                newPython.ChangeSubroutineName(tempName);
                pnlProcess.Controls.Add(newPython);
                newSubroutine.Dispose();
            }
            else
            {
                OpenFileDialog objDialog = new OpenFileDialog();
                objDialog.Filter = "|*.xml";
                objDialog.InitialDirectory = FWAppObj.GetAppPath() + "\\visualscripts\\";
                objDialog.Title = "Please select a visualscript file.";

                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    usrStepLoop newPython = new usrStepLoop(this,true);
                    newPython.ChangeSubroutineName(Path.GetFileNameWithoutExtension(objDialog.FileName));
                    pnlProcess.Controls.Add(newPython);
                    newSubroutine.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds an If Else node. VerifyStateMachine accepts a usrStepCondition when either of its
        /// two branches reaches Stop.
        /// </summary>
        private void CreateIfElseNode(object sender,EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            usrStepCondition newStep = new usrStepCondition(this);
            pnlProcess.Controls.Add(newStep);
        }

        private void CreateSwitchCaseNode(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            usrStepSwitch newStep = new usrStepSwitch(this,true);
            pnlProcess.Controls.Add(newStep);
        }

        /// <summary>
        /// Adds a subroutine node. The name comes from the dialog, or from a picked .xml file
        /// without its extension, in the same way as CreateLoopNode.
        /// </summary>
        private void CreateSubroutineNode(object sender, EventArgs e)
        {
            DrawGroup = false;
            DrawGroupDown = false;
            frmSubroutine newSubroutine = new frmSubroutine(this);
            newSubroutine.lblTitle.Text = "Please enter the new visual script file name. Select cancel if selecting from existing file.";
            if (newSubroutine.ShowDialog() == DialogResult.OK)
            {
                string temp = newSubroutine.SubName;

                string tempName = temp;

                string tempPath="";

                tempPath = FWAppObj.GetAppPath() + "\\visualscripts\\" +tempName+".xml";
                usrStepSubroutine newStep = new usrStepSubroutine(this, true);
                newStep.ChangeSubroutineName(tempName);
                pnlProcess.Controls.Add(newStep);
                newSubroutine.Dispose();
            }
            else
            {
                OpenFileDialog objDialog = new OpenFileDialog();
                objDialog.Filter = "|*.xml";
                objDialog.InitialDirectory = FWAppObj.GetAppPath() + "\\visualscripts\\";
                objDialog.Title = "Please select a visualscript file.";

                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    usrStepSubroutine newStep = new usrStepSubroutine(this,true);
                    newStep.ChangeSubroutineName(Path.GetFileNameWithoutExtension(objDialog.FileName));
                    pnlProcess.Controls.Add(newStep);
                    newSubroutine.Dispose();
                }
            }
        }

        public void RefreshVariablesInWatchlist()
        {
            DefVarForm.InitializeStartingTable();
        }

        /// <summary>
        /// Fits the copy to the watchlist width and switches it to the watchlist display mode. It
        /// is recorded in VariableControls rather than added to the panel directly.
        /// </summary>
        public void AddVarToWatchlistPanel(usrStepVariable newVar)
        {
            newVar.Width = DefVarForm.pnlVariable.Width;
            int iCounter = DefVarForm.pnlVariable.Controls.Count;

            int iHeight = newVar.Height;

            int ypos = iCounter * iHeight;

            newVar.Location = new System.Drawing.Point(0, ypos);
            newVar.SetDisplayNormalValueVar(true);

            DefVarForm.VariableControls.Add(newVar);
        }

        /// <summary>
        /// Stacks variable rows by count times row height, assuming equal heights. With three rows
        /// of height 30 already present, the new one lands at y = 90.
        /// </summary>
        public void AddVarToPanel(usrStepVariable newVar)
        {
            newVar.Width = formVar.pnlVariable.Width;
            int iCounter = formVar.pnlVariable.Controls.Count;
            
            int iHeight = newVar.Height;

            int ypos = iCounter * iHeight;
            
            newVar.Location =new System.Drawing.Point(0, ypos);
            newVar.SetDisplayNormalValueVar(false);

            formVar.pnlVariable.Controls.Add(newVar);
        }
        /// <summary>
        /// Stacks equipment rows in formEqp the same way as AddVarToPanel, without changing the
        /// display mode.
        /// </summary>
        public void AddEquipToPanel(usrStepVariable newVar)
        {
            newVar.Width = formEqp.pnlVariable.Width;
            int iCounter = formEqp.pnlVariable.Controls.Count;

            int iHeight = newVar.Height;

            int ypos = iCounter * iHeight;

            newVar.Location = new System.Drawing.Point(0, ypos);

            formEqp.pnlVariable.Controls.Add(newVar);
        }
        /// <summary>
        /// Rebuilds formVar's panel and the watchlist from dictOverallVars, so both lists and their
        /// row positions follow the dictionary's current contents.
        /// </summary>
        public void RearrangeVar()
        {
            formVar.pnlVariable.Controls.Clear();

            DefVarForm.pnlVariable.Controls.Clear();
            DefVarForm.VariableControls.Clear();
            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                AddVarToPanel(kvp.Value);
            }

            foreach (KeyValuePair<string, usrStepVariable> kvp in StateOperation.dictOverallVars[CurrentStepsName])
            {
                usrStepVariable newVar = kvp.Value.CreateWatchlistVariableCopy();
                AddVarToWatchlistPanel(newVar);
            }
            DefVarForm.InitializeStartingTable();
        }

        
        private void InitXMLFile()
        {
            try
            {
                AppXML.XMLFile = Application.StartupPath + "\\Script.xml";
                AppXML.GetInstance().Childs["STATES"].Clear();
                AppXML.GetInstance().Childs["STATES"].Add("MAXCOUNT");
                AppXML.GetInstance().Childs["STATES"].Childs["MAXCOUNT"].Attributes["Max"] = "0";
                AppXML.Save();

                AppXML.GetInstance().Childs["VARS"].Clear();
                AppXML.GetInstance().Childs["VARS"].Add("MAXCOUNT");
                AppXML.GetInstance().Childs["VARS"].Childs["MAXCOUNT"].Attributes["Max"] = "0";
                AppXML.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collects %...% spans in pairs of percent signs from left to right; a lone trailing %
        /// ends the scan. Each span is replaced by the value of the variable named inside it. For
        /// example, "VOLT %V1%;CURR %I%" with V1 = 3.3 and I = 0.5 gives "VOLT 3.3;CURR 0.5". An
        /// unknown name, such as " B " from "50% B %V%", throws KeyNotFoundException.
        /// </summary>
        private string CreateOp(string strCommand)
        {
        string tmpCommand = strCommand;
            int startPos = 0;
            ArrayList lstParm = new ArrayList();
            while (tmpCommand.IndexOf("%", startPos) != -1)
            {
                int pos = tmpCommand.IndexOf("%", startPos);
                int endPos = -1;
                endPos = tmpCommand.IndexOf("%", pos + 1);
                if (endPos != -1)
                {
                    lstParm.Add(tmpCommand.Substring(pos, endPos - pos + 1));
                    startPos = endPos + 1;
                }
                else
                {
                    break;
                }
            }

            foreach (string str in lstParm)
            {

                string ProcessString = StateOperation.dictOverallVars[CurrentStepsName][str.Replace("%", "")].VarValue;

                // Replace swaps every occurrence at once, so a placeholder used twice is already
                // gone when its second listed copy is processed.
                tmpCommand = tmpCommand.Replace(str, ProcessString);
            }
            return tmpCommand;
        }

        /// <summary>
        /// Counts saved equipment aliases whose assigned ID exists in the current equipment table
        /// with the same type. For example, 3 aliases with 2 matches returns false. With no
        /// aliases, 0 &lt; 0 is false, so it returns true.
        /// </summary>
        private bool VerifyEquipment()
        {
            int overallCount = StateOperation.overallDictEquipmentID[CurrentStepsName].Count;
            int validCount = 0;

            foreach (KeyValuePair<string, EquipmentInfo> kvp in StateOperation.overallDictEquipmentID[CurrentStepsName])
            {
                string EquipmentName = kvp.Value.EquipmentName;
                foreach (AppFrameWork.TestEquipmentObj.EquipmentInfo ID in AppFrameWork.FWAppObj.EquipmentTable.EquipmentList)
                {
                    string devID = ID.ID;
                    if (ID.EquipmentType == kvp.Value.EquipmenType)
                    {
                        if (devID == EquipmentName)
                        {
                            validCount++;
                            break;
                        }
                    }
                }
            }

            if (validCount < overallCount)
            {
                return false; // not all equipment id is valid
            }
            else
            {
                return true; // all equipment id is valid
            }
        }

        /// <summary>
        /// Checks only the MAIN routine. It needs exactly one Start and one Stop, matched by exact
        /// type, and a path from Start's ObjectOUT that reaches Stop under VerifyStateMachine's
        /// rules. A second Start or Stop fails at once.
        /// </summary>
        private bool VerifyStep()
        {
            if (NodesChecked != null) { NodesChecked.Clear(); }

            bool bStart = false;
            bool bEnd = false;

            ErrorSpotted = false;


            foreach (KeyValuePair<string, object> kvp in StateOperation.dictOverallRoutine[MAIN])
            {
                if (kvp.Value.GetType() == typeof(usrStepStart))
                {
                    if (!bStart) bStart = true;
                    else return false;
                }

                if (kvp.Value.GetType() == typeof(usrStepStop))
                {
                    if (!bEnd) bEnd = true;
                    else return false;
                }
            }

            if (!bStart) return false;

            if (!bEnd) return false;

            StepTesterCount = 0;
            foreach (KeyValuePair<string, object> kvp in StateOperation.dictOverallRoutine[MAIN])
            {
                if (kvp.Value.GetType() == typeof(usrStepStart))
                {

                    
                    List<object> tempNodes = new List<object>();
                    if (VerifyStateMachine(((usrStepStart)kvp.Value).ObjectOUT,tempNodes) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The first call in a verify pass deselects every step and paints this node pale red.
        /// Because recursion unwinds from the failure outward, the painted node is the one nearest
        /// the missing link or repeated node.
        /// </summary>
        private void HighlightErrorNode(object node)
        {
            if (!ErrorSpotted)
            {
                foreach (Control ctrl in pnlProcess.Controls)
                {
                    try
                    {
                        CStepControl step = (CStepControl)ctrl;
                        step.DeSelect();
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    CStepControl step = (CStepControl)node;
                    step.PnlMain.BackColor = Color.PaleVioletRed;
                }
                catch (Exception)
                {
                }
            }

            ErrorSpotted = true;
        }

        /// <summary>
        /// Walks the step graph depth-first. Each call copies the visited list, so a node repeated
        /// on one path fails it while separate branches may still share nodes. A null link fails
        /// and Stop succeeds. usrStepCondition needs either branch to succeed, usrStepCondition2
        /// needs both, and any other step follows ObjectOUT.
        /// </summary>
        private bool VerifyStateMachine(object NEXT, List<object> lTempNode)
        {
            List<object> NODES = new List<object>();
            if (lTempNode != null)
            {
                for (int i = 0; i < lTempNode.Count; i++)
                {
                    NODES.Add(lTempNode[i]);
                }
            }
            if (NEXT == null) return false;
            else
            {
                if (NODES != null)
                {
                    // Reaching a node already on this path means a cycle. For example,
                    // Start→Op→Cond with TRUE linking back to Op fails on that branch, but
                    // succeeds overall if FALSE links to Stop.
                    if (NODES.Contains(NEXT))
                    {
                        return false;
                    }
                }
                NODES.Add(NEXT);

                if (NEXT.GetType() == typeof(usrStepStop))
                {
                    return true;
                }
                else if (NEXT.GetType() == typeof(usrStepCondition))
                {
                    if (VerifyStateMachine(((CStepControl)NEXT).ObjectOUT_TRUE,NODES) == false)
                    {
                        HighlightErrorNode(NEXT);
                        if (VerifyStateMachine(((CStepControl)NEXT).ObjectOUT_FALSE, NODES) == false)
                        {
                            HighlightErrorNode(NEXT);
                            return false;
                        }
                        else
                            return true;
                    }
                    else
                        return true;
                }
                else if (NEXT.GetType() == typeof(usrStepCondition2))
                {
                    if (VerifyStateMachine(((CStepControl)NEXT).ObjectOUT_TRUE, NODES) == false)
                    {
                        HighlightErrorNode(NEXT);
                        return false;
                    }
                    else if (VerifyStateMachine(((CStepControl)NEXT).ObjectOUT_FALSE, NODES) == false)
                    {
                        HighlightErrorNode(NEXT);
                        return false;
                    }
                    else return true;
                }
                else
                {
                    bool tempReturn=VerifyStateMachine(((CStepControl)NEXT).ObjectOUT,NODES);
                    if (tempReturn == false)
                    {
                        HighlightErrorNode(NEXT);
                    }
                    return tempReturn;
                }
            }
        }

        /// <summary>
        /// Stops the redraw timer and hides the rubber-band link; called when link drawing ends.
        /// </summary>
        public void ClearFollwer()
        {
            timer1.Enabled = false;
            LineFollower.Visible = false;
        }

        /// <summary>
        /// Shows each saved equipment alias as an "EQUIP" row giving the alias, its type and the
        /// equipment ID assigned to it.
        /// </summary>
        public void LoadEquipmentID()
        {
            formEqp.pnlVariable.Controls.Clear();
            foreach (KeyValuePair<string, EquipmentInfo> kvp in StateOperation.overallDictEquipmentID[CurrentStepsName])
            {
                string name = kvp.Key;
                string eqpID = kvp.Value.EquipmentName;
                usrStepVariable newVar = new usrStepVariable(this, name, kvp.Value.EquipmenType, eqpID, "EQUIP");
                AddEquipToPanel(newVar);
            }
        }

        
        private void btnAddSCPICommand_Click(object sender, EventArgs e)
        {

        }

        private void iDNToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void rSTToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Send button on the bottom panel. It targets the combo's selected equipment and has no
        /// exception handler, so a bad placeholder or equipment error escapes the click handler.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (txtSCPICommand.Text == "")
            {
                MessageBox.Show("Please enter SCPI Command");
            }
                else
                {
                string strCommandRuntime = CreateOp(txtSCPICommand.Text);
                if (strCommandRuntime.Contains("?"))
                {
                    string strResult = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cmbEquipment.SelectedItem.ToString()).Query(strCommandRuntime);
                }
                else
                {
                    AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cmbEquipment.SelectedItem.ToString()).WriteCmd(strCommandRuntime);
                }
            }
        }

        private void userDefinedVariablesToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void toolStripButton7_Click(object sender, EventArgs e)
        {

        }

        private void mathematicFunctionsToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void StatePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        /// <summary>
        /// Draws the follower from a point 50 pixels right of and below the start step's top-left
        /// corner to the last mouse position. It is sent behind the other controls so it does not
        /// cover the steps.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if(StateOperation.objDrawLineStart!=null)
            {
                System.Windows.Forms.Control tmpControl = (System.Windows.Forms.Control)StateOperation.objDrawLineStart;
                LineFollower.DrawLine(new Point(tmpControl.Location.X + 50, tmpControl.Location.Y + 50), ptLineFollower,11);
                LineFollower.SendToBack();
                LineFollower.Visible = true;
            }
        }
    
        /// <summary>
        /// Like Save, but it always asks for a path and, when the save succeeds, keeps that path so
        /// later saves and the close prompt use it.
        /// </summary>
        public void SaveAs()
        {
            if (StateOperation.dictOverallRoutine[MAIN].Count == 0)
                {
                    MessageBox.Show("There's no step defined in script, cannot save to file");
                    return;
                }
            
                    SaveFileDialog objDialog = new SaveFileDialog();
                    objDialog.InitialDirectory = FWAppObj.GetAppPath() + "\\visualscripts\\";
                    objDialog.Filter = "|*.xml";
                    if (objDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (SaveScript(objDialog.FileName))
                        {
                            strScriptName = objDialog.FileName;
                            MessageBox.Show("File Saved");
                        }
                    }
                
        }

        /// <summary>
        /// Reads a List&lt;Entry&gt; from XML and handles the entries in file order; SaveScript
        /// writes %CRITICAL%, EQUIPMENT, VAR, MAIN and then SUBROUTINE. Only the equipment table is
        /// cleared here, so variables and steps are added to whatever is already loaded. Any
        /// exception shows a message and returns false.
        /// </summary>
        public bool OpenFile(string strPath)
        {
            try
            {
                string file = strPath;
                StreamReader reader = new StreamReader(file);
                List<Entry> lstEntry = new List<Entry>();
                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(lstEntry.GetType());
                lstEntry = (List<Entry>)x.Deserialize(reader);
                reader.Close();
                StateOperation.overallDictEquipmentID[CurrentStepsName].Clear();

                StateInfo CriticalInfo = null;
                foreach (Entry mEntry in lstEntry)
                {

                    switch (mEntry.Type)
                    {

                        // Held until every entry is processed, because its counts must replace the
                        // step count worked out while loading MAIN.
                        case "%CRITICAL%":
                            CriticalInfo = mEntry.Value[0];
                            break;
                        // Each parameter maps an alias to an equipment ID and type. A repeated
                        // alias makes Add throw, and the whole load fails.
                        case "EQUIPMENT":
                            foreach (StateInfo mInfo in mEntry.Value)
                            {
                                foreach (ParamInfo param in mInfo.lstParam)
                                {
                                    EquipmentInfo mEquipInfo = new EquipmentInfo();
                                    mEquipInfo.EquipmentName = param.ParamValue;
                                    mEquipInfo.EquipmenType = param.ParamValueType;
                                    StateOperation.overallDictEquipmentID[CurrentStepsName].Add(param.ParamName, mEquipInfo);
                                }
                            }
                            break;
                        // Each saved variable is rebuilt by DeConvert, shown in formVar, and
                        // copied into the watchlist; the table is refreshed once after the loop.
                        case "VAR":
                            foreach (StateInfo mInfo in mEntry.Value)
                            {
                                usrStepVariable newVar = (usrStepVariable)StateOperation.DeConvert(mInfo, this);
                                AddVarToPanel(newVar);
                                usrStepVariable newVar2 = newVar.CreateWatchlistVariableCopy();
                                AddVarToWatchlistPanel(newVar2);
                            }
                            DefVarForm.InitializeStartingTable();
                            break;
                        // Two passes are needed, because a link can only be made once both of its
                        // steps exist. The first pass creates every step and tracks the highest
                        // step number; the count becomes that maximum plus one. For example, steps
                        // 1, 2 and 5 give a count of 6.
                        case "MAIN":
                            foreach (StateInfo mInfo in mEntry.Value)
                            {
                                Control mControl = (Control)StateOperation.DeConvert(mInfo, this);
                                if (mControl != null)
                                {
                                    pnlProcess.Controls.Add(mControl);
                                    if (Int32.Parse(mInfo.StateName) > StateOperation.dictStepCount[MAIN])
                                    {
                                        StateOperation.dictStepCount[MAIN] = Int32.Parse(mInfo.StateName);
                                    }

                                }

                            }
                            StateOperation.dictStepCount[MAIN]++;

                            // Links are resolved by looking up "STEP" plus the step number in
                            // dictOverallRoutine[MAIN]. An empty StateOut or StateOut_False means
                            // that output was saved unlinked.
                            foreach (StateInfo mInfo in mEntry.Value)
                            {
                                if (mInfo.IOType == "CONDITION")
                                {
                                    if (mInfo.StateOut_False != "")
                                    {
                                        StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateOut_False], usrLinkage.enumLinkageType.FALSE);
                                    }
                                    if (mInfo.StateOut != "")
                                    {
                                        StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateOut], usrLinkage.enumLinkageType.TRUE);
                                    }
                                }
                                else if (mInfo.IOType == "CONDITION2")
                                {
                                    if (mInfo.StateOut_False != "")
                                    {
                                        StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateOut_False], usrLinkage.enumLinkageType.FALSE);
                                    }
                                    if (mInfo.StateOut != "")
                                    {
                                        StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateOut], usrLinkage.enumLinkageType.TRUE);
                                    }
                                }
                                else
                                {
                                    // A bad link on a plain step is reported and skipped, so the
                                    // rest of the script still loads.
                                    try
                                    {
                                        if (mInfo.StateOut != "")
                                        {
                                            StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[MAIN]["STEP" + mInfo.StateOut]);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(ex.Message);
                                    }
                                }

                            }
                            break;
                        // Builds a hidden UNPACK window for the subroutine. The parent's
                        // dictOverallRoutine entry for this name is the same dictionary object as
                        // the sub window's MAIN routine, so steps recorded there are reached under
                        // the subroutine name. The window is switched to VIEW at the end.
                        case "SUBROUTINE":
                            Main sub = new Main("",mEntry.Key, SubroutineAction.UNPACK);
                            StateOperation.dictMainObject.Add(mEntry.Key, sub);
                            StateOperation.dictOverallRoutine.Add(mEntry.Key, sub.StateOperation.dictOverallRoutine[MAIN]);
                            StateOperation.dictStepCount.Add(mEntry.Key, 0);
                            foreach (StateInfo mInfo in mEntry.Value)
                            {
                                Control mControl = (Control)StateOperation.DeConvert(mInfo, sub);
                                sub.pnlProcess.Controls.Add(mControl);
                                if (Int32.Parse(mInfo.StateName) > StateOperation.dictStepCount[mEntry.Key])
                                {
                                    StateOperation.dictStepCount[mEntry.Key] = Int32.Parse(mInfo.StateName);
                                }


                            }
                            StateOperation.dictStepCount[mEntry.Key]++;
                            foreach (StateInfo mInfo in mEntry.Value)
                            {
                                if (mInfo.IOType == "CONDITION" || mInfo.IOType == "CONDITION2")
                                {
                                    if (mInfo.StateOut_False != "")
                                    {
                                        StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[mEntry.Key]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[mEntry.Key]["STEP" + mInfo.StateOut_False], usrLinkage.enumLinkageType.FALSE);
                                    }
                                    if (mInfo.StateOut != "")
                                    {
                                        StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[mEntry.Key]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[mEntry.Key]["STEP" + mInfo.StateOut], usrLinkage.enumLinkageType.TRUE);
                                    }
                                }
                                else
                                {
                                    if (mInfo.StateOut != "")
                                    {
                                        StateOperation.SelectedSetOUT(StateOperation.dictOverallRoutine[mEntry.Key]["STEP" + mInfo.StateName], StateOperation.dictOverallRoutine[mEntry.Key]["STEP" + mInfo.StateOut]);
                                    }
                                }

                            }
                            sub.mSubroutineAction = SubroutineAction.VIEW;
                            break;
                    }
                }

                //assign the param at the last 
                if (CriticalInfo != null)
                {
                    // Restores the counters saved in the %CRITICAL% record, reusing the Device and
                    // CommandName fields as SaveScript wrote them, and then checks that saved
                    // equipment aliases still match the current setup.
                    StateOperation.dictStepCount[MAIN] = Int32.Parse(CriticalInfo.Device);
                    StateOperation.VarCount = Int32.Parse(CriticalInfo.CommandName);
                    if (VerifyEquipment() == false)
                    {
                        MessageBox.Show("Some of the equipment id saved are not found in current Equipment setup. Please select avalaible equipment id for associated type, or create new equipment.");
                        toolStripBtnViewEquipment_Click(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: "+ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serialises the script to memory first and only then creates the file. A serialisation
        /// failure therefore never truncates an existing file. Any exception shows a message and
        /// returns false.
        /// </summary>
        public bool SaveScript(string strFileName)
        {
            string file = strFileName;
            try
            {

                AppFrameWork.XmlEncription encryption = new AppFrameWork.XmlEncription();
                List<Entry> lstEntry = new List<Entry>();

                List<StateInfo> lstValue = new List<StateInfo>();
                StateInfo mInfo = new StateInfo();
                // The %CRITICAL% record reuses StateInfo fields to carry counters: CommandName
                // holds VarCount and Device holds MAIN's step count, which OpenFile reads back the
                // same way.
                mInfo.CommandName = StateOperation.VarCount.ToString();
                mInfo.Device = StateOperation.dictStepCount[MAIN].ToString();
                lstValue.Add(mInfo);
                lstEntry.Add(new Entry("%CRITICAL%", "%CRITICAL%", lstValue));

                List<StateInfo> lstParm3 = new List<StateInfo>();
                // One StateInfo per equipment alias, each carrying a single parameter of alias
                // name, equipment type and assigned ID.
                foreach (KeyValuePair<string, EquipmentInfo> kvp in StateOperation.overallDictEquipmentID[CurrentStepsName])
                {
                    StateInfo mInfo3 = new StateInfo();
                    mInfo3.IOType = "EQUIPMENT";
                    mInfo3.lstParam = new List<ParamInfo>();
                    ParamInfo mParam = new ParamInfo();
                    mParam.ParamName = kvp.Key;
                    mParam.ParamValueType = kvp.Value.EquipmenType;
                    mParam.ParamValue = kvp.Value.EquipmentName;
                    mInfo3.lstParam.Add(mParam);
                    lstParm3.Add(mInfo3);
                }
                lstEntry.Add(new Entry("EQUIPMENT", "EQUIPMENT", lstParm3));

                List<StateInfo> lstParm2 = new List<StateInfo>();

                foreach (string key2 in StateOperation.dictOverallVars[CurrentStepsName].Keys)
                {
                    lstParm2.Add(StateOperation.Convert(StateOperation.dictOverallVars[CurrentStepsName][key2.ToString()]));
                }
                lstEntry.Add(new Entry("VAR", "Variables", lstParm2));

                // Writes every routine, the main one included. MAIN is tagged "MAIN" so OpenFile's
                // MAIN case picks it up, and each other routine is tagged "SUBROUTINE" with its
                // name as the key.
                foreach (string tmpStepsName in StateOperation.dictOverallRoutine.Keys)
                {
                    List<StateInfo> lstParm = new List<StateInfo>();
                    foreach (string key in StateOperation.dictOverallRoutine[tmpStepsName].Keys)
                    {
                        lstParm.Add(StateOperation.Convert(StateOperation.dictOverallRoutine[tmpStepsName.ToString()][key]));

                    }
                    if (tmpStepsName == MAIN)
                    {
                        lstEntry.Add(new Entry("MAIN", tmpStepsName, lstParm));
                    }
                    else
                    {
                        lstEntry.Add(new Entry("SUBROUTINE", tmpStepsName, lstParm));
                    }
                }


                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(lstEntry.GetType());

                MemoryStream stream1 = new MemoryStream();
                x.Serialize(stream1, lstEntry);

                FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write);
                stream1.WriteTo(stream);
                stream1.Close();
                stream.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
                return false;
            }
            return true;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Flips the colour scheme, sets the canvas background, and asks each linkage and step on
        /// the canvas to repaint its drawing and top text.
        /// </summary>
        private void toolbtnChangeColorScheme_Click(object sender, EventArgs e)
        {
            if (bBrightScheme == true) bBrightScheme = false;
            else bBrightScheme = true;

            if (bBrightScheme == true)
            {
                pnlProcess.BackColor = System.Drawing.Color.White;
                

            }
            else
            {

                pnlProcess.BackColor = System.Drawing.Color.MediumPurple;

            }

            foreach (Control ctrl in pnlProcess.Controls)
            {

                usrLinkage linkage = ctrl as usrLinkage;
                if (linkage != null)
                {

                    linkage.InvalidateLinkage();
                }

                CStepControl step = ctrl as CStepControl;
                if (step != null)
                {
                    step.InvalidateTopText();
                }
            }
        }

        /// <summary>
        /// Stops any run first, so a subroutine hands control back or clears its run state before
        /// closing. A subroutine with a step count above 2 reports OK. NONE and NEW subroutine
        /// windows with a name ask whether to save, and Cancel keeps the window open.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {

            STOPTEST();
            if (isSubroutine)
            {
                if (StateOperation.dictStepCount[CurrentStepsName] > 2)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                switch (mSubroutineAction)
                {
                    case SubroutineAction.NONE:
                    case SubroutineAction.NEW:
                        if (strScriptName != "")
                        {
                            DialogResult diag = MessageBox.Show("Do you want to save the script before closing?", "", MessageBoxButtons.YesNoCancel);
                            if (diag == DialogResult.Yes)
                            {
                                SaveScript(strScriptName);
                            }
                            else if (diag == DialogResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
                        break;

                }
            }
        }

        private void toolStripLabel1_Click(object sender, EventArgs e)
        {
        }
    }
}
