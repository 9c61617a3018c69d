/*
 * Lets the user view and edit the compliance limits stored on the condition iterations of
 * conditional tests in the test tree. PanelComplianceLimits builds one tab for each conditional
 * test that has iterations, and fills each tab with a grid of CustComplianceButton controls, each
 * bound to one ConditionIteration. Clicking one of these buttons opens DlgComplianceLimit, which
 * loads that iteration's limit and, on OK, writes a new limit object back to it. "Add Conditional
 * Limits" replaces a test's iteration list with the ones chosen in another dialog and rebuilds the
 * tabs; Save writes the whole test tree to XML.
 */
using AppFrameWork.TestListObj;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace AppFrameWork.ComplianceLimitsPanelObj
{
 /// <summary>
 /// oConditionIter must be set before the first click, because the click reads its ComplianceLimit
 /// directly.
 /// </summary>
 class CustComplianceButton : Button
 {
  public TestConditionsObj.ConditionIteration oConditionIter = null;
  protected override void OnClick(EventArgs e)
  {
   base.OnClick(e);

   DlgComplianceLimit dlg_CL = new ComplianceLimitsPanelObj.DlgComplianceLimit();
   dlg_CL.UploadInfoFromLimitContainter(oConditionIter.ComplianceLimit);
   if (dlg_CL.ShowDialog() == DialogResult.OK)
   {
    // A new object is assigned before writing because several iterations can hold the same limit
    // object (the override handler gives each one the test node's own limit), so editing in place
    // would change them all; Cancel leaves the old limit as it was.
    oConditionIter.ComplianceLimit = new ComplianceLimit();
    dlg_CL.DownloadInfoToLimitContainter(ref oConditionIter.ComplianceLimit);
   }
  }
 }

 /// <summary>
 /// Modal editor for one limit. The combo chooses the type and enables only the boxes that type
 /// uses; OK copies the boxes into the public properties that DownloadInfoToLimitContainter reads.
 /// </summary>
 public class DlgComplianceLimit : Form
 {
  private Panel panel3;
  private Label label11;
  private TextBox txtUpperLimit;
  private Label label7;
  private Label lblUpperLimit;
  private TextBox txtLowerLimit;
  private TextBox txtUnit;
  private ComboBox comboTestLimit;
  private Label label5;
  private Label lblLowerLimit;
  private Button btnOK;
  private Button btnCancel;

  /// <summary>
  /// Upload info based on Limit Type
  /// </summary>
  /// <param name="oLimit"></param>
  public void UploadInfoFromLimitContainter(ComplianceLimit oLimit)
  {
   if (oLimit == null)
   {
    txtUpperLimit.Text = "";
    txtLowerLimit.Text = "";
    txtLowerLimit.Text = "";
    comboTestLimit.SelectedIndex = 0;
   }
   else
   {
    // Indexes follow the item order in InitializeComponent; setting SelectedIndex raises
    // SelectedIndexChanged, which sets TestLimitType and the enabled boxes. An unknown type keeps
    // the current selection.
    switch (oLimit.LimitType)
    {
     case LimitType.TrueFalse: comboTestLimit.SelectedIndex = 0; break;
     case LimitType.LessThan: comboTestLimit.SelectedIndex = 1; break;
     case LimitType.LessThanEqual: comboTestLimit.SelectedIndex = 2; break;
     case LimitType.Range: comboTestLimit.SelectedIndex = 3; break;
     case LimitType.RangeEqual: comboTestLimit.SelectedIndex = 4; break;
     case LimitType.GreaterThan: comboTestLimit.SelectedIndex = 5; break;
     case LimitType.GreaterThanEqual: comboTestLimit.SelectedIndex = 6; break;
     case LimitType.Equal: comboTestLimit.SelectedIndex = 7; break;
     case LimitType.Dynamic: comboTestLimit.SelectedIndex = 8; break;
     default: break;
    }

    txtUpperLimit.Text = oLimit.UpperLimit;
    // For Equal the single value box shows EqualLimit instead of UpperLimit.
    if (oLimit.LimitType == LimitType.Equal)
    {
     txtUpperLimit.Text = oLimit.EqualLimit;
    }
    txtLowerLimit.Text = oLimit.LowerLimit;
    txtUnit.Text = oLimit.Unit;
   }
  }
  /// <summary>
  /// Download info to the limit container
  /// </summary>
  /// <param name="oLimit"></param>
  public void DownloadInfoToLimitContainter(ref ComplianceLimit oLimit)
  {
   if (oLimit == null)
   {
    oLimit = new ComplianceLimit();
   }

   oLimit.LimitType = TestLimitType;
   oLimit.UpperLimit = UpperLimit;
   oLimit.LowerLimit = LowerLimit;
   // EqualLimit always comes from the upper box, the same box the upload fills with EqualLimit for
   // the Equal type.
   oLimit.EqualLimit = UpperLimit;
   oLimit.Unit = Unit;

  }

  public LimitType TestLimitType { set; get; }
  public string UpperLimit { set; get; }
  public string LowerLimit { set; get; }
  public string Unit { set; get; }

  private System.ComponentModel.IContainer components = null;

  public DlgComplianceLimit()
  {
   InitializeComponent();
   // Selecting index 0 fires the change handler, so TestLimitType starts as TrueFalse with both
   // limit boxes disabled.
   comboTestLimit.SelectedIndex = 0;
  }

  private void comboTestLimit_SelectedIndexChanged(object sender, EventArgs e)
  {
   if (comboTestLimit.SelectedIndex == -1)
   {
    return; //initializing
   }
   // Reset first because the "=" case renames this label to "Equal:" and no other case renames it
   // back.
   lblUpperLimit.Text = "Upper Limit:";
   // Matches on item text, so every case string must stay identical to an item in
   // InitializeComponent; an unmatched text leaves TestLimitType and the boxes unchanged.
   switch (comboTestLimit.Items[comboTestLimit.SelectedIndex].ToString())
   {
    case "True or False":
     TestLimitType = LimitType.TrueFalse;
     txtLowerLimit.Enabled = false;
     lblLowerLimit.Enabled = false;

     txtUpperLimit.Enabled = false;
     lblUpperLimit.Enabled = false;
     break;
    case "<":
     TestLimitType = LimitType.LessThan;
     txtLowerLimit.Enabled = false;
     lblLowerLimit.Enabled = false;

     txtUpperLimit.Enabled = true;
     lblUpperLimit.Enabled = true;
     break;
    case "<=":
     TestLimitType = LimitType.LessThanEqual;
     txtLowerLimit.Enabled = false;
     lblLowerLimit.Enabled = false;

     txtUpperLimit.Enabled = true;
     lblUpperLimit.Enabled = true;
     break;
    case "< >":
     TestLimitType = LimitType.Range;

     txtLowerLimit.Enabled = true;
     lblLowerLimit.Enabled = true;

     txtUpperLimit.Enabled = true;
     lblUpperLimit.Enabled = true;
     break;
    case "=<>=":
     TestLimitType = LimitType.RangeEqual;

     txtLowerLimit.Enabled = true;
     lblLowerLimit.Enabled = true;

     txtUpperLimit.Enabled = true;
     lblUpperLimit.Enabled = true;
     break;
    case ">":
     TestLimitType = LimitType.GreaterThan;

     txtLowerLimit.Enabled = true;
     lblLowerLimit.Enabled = true;

     txtUpperLimit.Enabled = false;
     lblUpperLimit.Enabled = false;
     break;
    case ">=":
     TestLimitType = LimitType.GreaterThanEqual;

     txtLowerLimit.Enabled = true;
     lblLowerLimit.Enabled = true;

     txtUpperLimit.Enabled = false;
     lblUpperLimit.Enabled = false;
     break;
    case "=":
     lblUpperLimit.Text = "Equal:";
     TestLimitType = LimitType.Equal;

     txtLowerLimit.Enabled = false;
     lblLowerLimit.Enabled = false;

     txtUpperLimit.Enabled = true;
     lblUpperLimit.Enabled = true;
     break;

    case "Dynamic":
     TestLimitType = LimitType.Dynamic;
     txtLowerLimit.Enabled = false;
     lblLowerLimit.Enabled = false;

     txtUpperLimit.Enabled = false;
     lblUpperLimit.Enabled = false;
     break;
   }
  }

  private void btnOK_Click(object sender, EventArgs e)
  {
   // Runs before the dialog returns OK (the button's DialogResult), so the properties are filled
   // when the caller downloads them; disabled boxes are copied too, with whatever text they still
   // hold.
   UpperLimit = txtUpperLimit.Text;
   LowerLimit = txtLowerLimit.Text;
   Unit = txtUnit.Text;

  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing)
  {
   if (disposing && (components != null))
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  #region Windows Form Designer generated code

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.panel3 = new System.Windows.Forms.Panel();
   this.label11 = new System.Windows.Forms.Label();
   this.txtUpperLimit = new System.Windows.Forms.TextBox();
   this.label7 = new System.Windows.Forms.Label();
   this.lblUpperLimit = new System.Windows.Forms.Label();
   this.txtLowerLimit = new System.Windows.Forms.TextBox();
   this.txtUnit = new System.Windows.Forms.TextBox();
   this.comboTestLimit = new System.Windows.Forms.ComboBox();
   this.label5 = new System.Windows.Forms.Label();
   this.lblLowerLimit = new System.Windows.Forms.Label();
   this.btnOK = new System.Windows.Forms.Button();
   this.btnCancel = new System.Windows.Forms.Button();
   this.panel3.SuspendLayout();
   this.SuspendLayout();
   //
   // panel3
   //
   this.panel3.BackColor = System.Drawing.Color.White;
   this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
   this.panel3.Controls.Add(this.label11);
   this.panel3.Controls.Add(this.txtUpperLimit);
   this.panel3.Controls.Add(this.label7);
   this.panel3.Controls.Add(this.lblUpperLimit);
   this.panel3.Controls.Add(this.txtLowerLimit);
   this.panel3.Controls.Add(this.txtUnit);
   this.panel3.Controls.Add(this.comboTestLimit);
   this.panel3.Controls.Add(this.label5);
   this.panel3.Controls.Add(this.lblLowerLimit);
   this.panel3.Location = new System.Drawing.Point(38, 12);
   this.panel3.Name = "panel3";
   this.panel3.Size = new System.Drawing.Size(228, 185);
   this.panel3.TabIndex = 30;
   //
   // label11
   //
   this.label11.AutoSize = true;
   this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
   this.label11.Location = new System.Drawing.Point(13, 11);
   this.label11.Name = "label11";
   this.label11.Size = new System.Drawing.Size(72, 13);
   this.label11.TabIndex = 21;
   this.label11.Text = "Test Limits:";
   //
   // txtUpperLimit
   //
   this.txtUpperLimit.Location = new System.Drawing.Point(79, 71);
   this.txtUpperLimit.Name = "txtUpperLimit";
   this.txtUpperLimit.Size = new System.Drawing.Size(118, 20);
   this.txtUpperLimit.TabIndex = 15;
   //
   // label7
   //
   this.label7.AutoSize = true;
   this.label7.Location = new System.Drawing.Point(13, 126);
   this.label7.Name = "label7";
   this.label7.Size = new System.Drawing.Size(29, 13);
   this.label7.TabIndex = 20;
   this.label7.Text = "Unit:";
   //
   // lblUpperLimit
   //
   this.lblUpperLimit.AutoSize = true;
   this.lblUpperLimit.Location = new System.Drawing.Point(13, 75);
   this.lblUpperLimit.Name = "lblUpperLimit";
   this.lblUpperLimit.Size = new System.Drawing.Size(63, 13);
   this.lblUpperLimit.TabIndex = 16;
   this.lblUpperLimit.Text = "Upper Limit:";
   //
   // txtLowerLimit
   //
   this.txtLowerLimit.Location = new System.Drawing.Point(79, 97);
   this.txtLowerLimit.Name = "txtLowerLimit";
   this.txtLowerLimit.Size = new System.Drawing.Size(118, 20);
   this.txtLowerLimit.TabIndex = 17;
   //
   // txtUnit
   //
   this.txtUnit.Location = new System.Drawing.Point(79, 123);
   this.txtUnit.Name = "txtUnit";
   this.txtUnit.Size = new System.Drawing.Size(118, 20);
   this.txtUnit.TabIndex = 19;
   //
   // comboTestLimit
   //
   this.comboTestLimit.FormattingEnabled = true;
   this.comboTestLimit.Items.AddRange(new object[] {
            "True or False",
            "<",
            "<=",
            "< >",
            "=<>=",
            ">",
            ">=",
            "=",
            "Dynamic"});
   this.comboTestLimit.Location = new System.Drawing.Point(79, 44);
   this.comboTestLimit.Name = "comboTestLimit";
   this.comboTestLimit.Size = new System.Drawing.Size(118, 21);
   this.comboTestLimit.TabIndex = 14;
   this.comboTestLimit.SelectedIndexChanged += new System.EventHandler(this.comboTestLimit_SelectedIndexChanged);
   //
   // label5
   //
   this.label5.AutoSize = true;
   this.label5.Location = new System.Drawing.Point(13, 47);
   this.label5.Name = "label5";
   this.label5.Size = new System.Drawing.Size(60, 13);
   this.label5.TabIndex = 12;
   this.label5.Text = "Test Limits:";
   //
   // lblLowerLimit
   //
   this.lblLowerLimit.AutoSize = true;
   this.lblLowerLimit.Location = new System.Drawing.Point(13, 104);
   this.lblLowerLimit.Name = "lblLowerLimit";
   this.lblLowerLimit.Size = new System.Drawing.Size(63, 13);
   this.lblLowerLimit.TabIndex = 18;
   this.lblLowerLimit.Text = "Lower Limit:";
   //
   // btnOK
   //
   this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
   this.btnOK.Location = new System.Drawing.Point(38, 230);
   this.btnOK.Name = "btnOK";
   this.btnOK.Size = new System.Drawing.Size(102, 36);
   this.btnOK.TabIndex = 31;
   this.btnOK.Text = "OK";
   this.btnOK.UseVisualStyleBackColor = true;
   this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
   //
   // btnCancel
   //
   this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
   this.btnCancel.Location = new System.Drawing.Point(164, 230);
   this.btnCancel.Name = "btnCancel";
   this.btnCancel.Size = new System.Drawing.Size(102, 36);
   this.btnCancel.TabIndex = 32;
   this.btnCancel.Text = "Cancel";
   this.btnCancel.UseVisualStyleBackColor = true;
   //
   // DlgComplianceLimit
   //
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.ClientSize = new System.Drawing.Size(310, 295);
   this.Controls.Add(this.btnCancel);
   this.Controls.Add(this.btnOK);
   this.Controls.Add(this.panel3);
   this.Name = "DlgComplianceLimit";
   this.ShowIcon = false;
   this.Text = "Compliance Limits";
   this.panel3.ResumeLayout(false);
   this.panel3.PerformLayout();
   this.ResumeLayout(false);

  }
  #endregion

 }

 public class PanelComplianceLimits : BaseBRIVATRAPanel, IAppPanel
 {
  private ComboBox comboBoxAllTests;
  private Button btnOverrideLimits;
  private Button btnSave;
  private TabControl oTabControl = new TabControl();
  private System.ComponentModel.IContainer components = null;

  public PanelComplianceLimits()
  {
   InitializeComponent();
   AppPanelType = PanelType.LIMITS;
   this.Icon = AppFrameWork.Properties.Resources.Limits;
   this.HostRef = null;
   this.DisplayName = "Compliance Limits";
   this.PanelName = "LIMITS";
   oTabControl.Location = new Point(0, 0);
   this.Controls.Add(oTabControl);
  }

  /// <summary>
  /// If InitializePanel throws, or the base call fails or throws, the method returns false and the
  /// tabs are not built.
  /// </summary>
  public bool Initiaize(Host host)
  {
   try
   {
    InitializePanel();
    if (!base.Initiaize(host))
    {
     return false;
    }
   }
   catch (Exception)
   {
    return false;
   }

   this.CreateComplianceLimitsControls();

   return true;
  }

  public void InitializePanel()
  {
   oTabControl.Location = new Point(30, 70);
   oTabControl.Size = new Size(600, 150);
   // Cleared first, so a null or empty test list leaves nothing selected even though the old items
   // stay in the list.
   comboBoxAllTests.SelectedIndex = -1;
   List<TestNode> lAllTests = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
   if (lAllTests == null)
   {
    return;
   }
   if (lAllTests.Count == 0)
   {
    return;
   }
   //update UI
   comboBoxAllTests.Items.Clear();
   foreach (TestNode t in lAllTests)
   {
    if (t.IsConditional)
    {
     comboBoxAllTests.Items.Add(t);
    }
   }
   // With no conditional test in the list there is no index 0, so the selection stays empty.
   if (comboBoxAllTests.Items.Count > 0)
   {
    comboBoxAllTests.SelectedIndex = 0;
   }
  }

  IAppPanel IAppPanel.GetUI()
  {
   return this;
  }


  /// <summary>
  /// UpdateProperties and UpdateUI refresh only the combo; tab pages are rebuilt only in Initiaize
  /// and after the add dialog.
  /// </summary>
  bool IAppPanel.UpdateProperties()
  {
   bool bR = true;
   try
   {
    InitializePanel();
   }
   catch (Exception)
   {
    bR = false;
   }
   return bR;
  }

  bool IAppPanel.UpdateUI()
  {
   bool bR = true;
   try
   {
    InitializePanel();
   }
   catch (Exception)
   {
    bR = false;
   }
   return bR;
  }

  /// <summary>
  /// Builds one page per conditional test whose ConditionalLimits is non-null with at least one
  /// item. Each page is named by the test's Tag and titled by its name.
  /// </summary>
  private void CreateComplianceLimitsControls()
  {
   oTabControl.TabPages.Clear();
   List<TestNode> lAllTests = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
   if (lAllTests == null)
   {
    return;
   }
   foreach (TestNode t in lAllTests)
   {
    if (t.IsConditional == false)
    {
     continue;
    }
    if (t.ConditionalLimits == null)
    {
     continue;
    }
    if (t.ConditionalLimits.lConditionalItems.Count == 0)
    {
     continue;
    }

    TabPage oPage = new TabPage();
    oPage.BackColor = Color.White;
    oPage.Name = t.Tag;
    oPage.Text = t.TestNodeName;
    oPage.Size = new Size(200, 500);
    oTabControl.TabPages.Add(oPage);
    this.CreateComplianceLimitsButton(oPage, t);
   }
  }
  public void CreateComplianceLimitsButton(TabPage oPage, TestNode oNode)
  {
   ConditionalComplianceLimitsContainer oInfo = oNode.ConditionalLimits;
   if (oInfo == null)
   {
    return;
   }
   if (oInfo.lConditionalItems.Count == 0)
   {
    return;
   }

   // Every button gets the same size, taken from the longest comma-separated part and the largest
   // part count across all iterations. Buttons fill rows no wider than iMaxWidth, and iStartY is
   // used as the gap between rows.
   int iMine_LabelPanelRelativeX = 10;
   int iMine_LabelPanelRelativeY = 10;
   int iGap = 10;
   int iStartY = 10;
   int iMaxWidth = 600;
   int iMaxChar = 0;
   int iLineCount = 0;
   foreach (TestConditionsObj.ConditionIteration c in oInfo.lConditionalItems)
   {
    string strT = c.ToString();
    string[] strlist = strT.Split(',');
    if (strlist.Length > iLineCount)
    {
     iLineCount = strlist.Length;
    }
    foreach (string s in strlist)
    {
     if (s.Length > iMaxChar)
     {
      iMaxChar = s.Length;
     }
    }
   }

   // Each character or line adds 15 pixels, with floors of 50 and 30. Example: a longest part of 8
   // characters and 3 parts gives width 5 + 8*15 = 125 and height 5 + 3*15 = 50.
   int iItemWidth = Math.Max(5 + iMaxChar * 15, 50);
   int iItemHeight = Math.Max(5 + iLineCount * 15, 30);

   // Width 125 gives 600 / 125 = 4 columns; the floor of 1 prevents a division by zero below when
   // a single button is wider than 600.
   int iMaxCol = Math.Max(iMaxWidth / iItemWidth, 1);
   //create controls for overridelimits
   for (int i = 0; i < oInfo.lConditionalItems.Count; i++)
   {
    CustComplianceButton oB = new CustComplianceButton();
    oB.Name = "Button" + i.ToString();
    // Commas become line breaks, so the text matches the line count used for the height.
    oB.Text = oInfo.lConditionalItems[i].ToString().Replace(",", Environment.NewLine);
    oB.oConditionIter = oInfo.lConditionalItems[i];
    oB.Font = new Font(FontFamily.GenericSansSerif, 7);
    oPage.Controls.Add(oB);
    oB.Size = new Size(iItemWidth, iItemHeight);
    // Column is i % iMaxCol and row is i / iMaxCol. With 4 columns, width 125 and height 50,
    // button 5 sits at column 1, row 1: x = 10 + 135 = 145, y = 10 + 60 = 70.
    oB.Location = new System.Drawing.Point(iMine_LabelPanelRelativeX + (i % iMaxCol) * (iItemWidth + iGap), iMine_LabelPanelRelativeY + (i / iMaxCol) * (iItemHeight + iStartY));
    oB.Visible = true;
   }
  }

  private void btnOverrideLimits_Click(object sender, EventArgs e)
  {

   ConditionalComplianceLimitsDlg dlg = new ConditionalComplianceLimitsDlg();
   // With no test selected the handler returns and the tabs are not rebuilt; after OK or Cancel
   // they are.
   if (comboBoxAllTests.SelectedIndex == -1)
   {
    return;
   }
   dlg.TestNode = (TestNode)comboBoxAllTests.Items[comboBoxAllTests.SelectedIndex];
   if (dlg.ShowDialog() == DialogResult.OK)
   {
    if (dlg.TestNode != null)
    {
     if (dlg.TestNode.ConditionalLimits == null)
     {
      dlg.TestNode.ConditionalLimits = new ConditionalComplianceLimitsContainer();
     }
     List<TestConditionsObj.ConditionIteration> lIteration = dlg.GetSelectedNode();
     //update ComplianceLimit from original stuff
     foreach (TestConditionsObj.ConditionIteration t in lIteration)
     {
      t.ComplianceLimit = dlg.TestNode.ComplianceLimit;
      if (dlg.TestNode.ConditionalLimits.lConditionalItems == null)
      {
       dlg.TestNode.ConditionalLimits.lConditionalItems = new List<TestConditionsObj.ConditionIteration>();
      }
      foreach (TestConditionsObj.ConditionIteration oCond in dlg.TestNode.ConditionalLimits.lConditionalItems)
      {
       if (oCond == null)
       {
        continue;
       }

       if (t.ToString() == oCond.ToString())
       {
        t.ComplianceLimit = oCond.ComplianceLimit;
       }
      }
     }
     // The chosen iterations become the whole list, so stored iterations that were not chosen are
     // dropped.
     dlg.TestNode.ConditionalLimits.lConditionalItems = lIteration;
    }

   }
   this.CreateComplianceLimitsControls();
  }

  public override void SavePanel()
  {
   //Save tree
   XmlEncription xen = new XmlEncription();
   // Serializes the entire test tree, not just the limits, to TestTree.xml in the application
   // config folder.
   xen.Serialize(FWAppObj.TestTree, FWAppObj.GetAppConfigPath() + "\\TestTree.xml");
  }

  private void btnSave_Click(object sender, EventArgs e)
  {
   SavePanel();
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing)
  {
   if (disposing && (components != null))
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  #region Windows Form Designer generated code

  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.comboBoxAllTests = new System.Windows.Forms.ComboBox();
   this.btnOverrideLimits = new System.Windows.Forms.Button();
   this.btnSave = new System.Windows.Forms.Button();
   this.SuspendLayout();
   // 
   // comboBoxAllTests
   // 
   this.comboBoxAllTests.BackColor = System.Drawing.Color.White;
   this.comboBoxAllTests.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
   this.comboBoxAllTests.FormattingEnabled = true;
   this.comboBoxAllTests.Location = new System.Drawing.Point(56, 14);
   this.comboBoxAllTests.Name = "comboBoxAllTests";
   this.comboBoxAllTests.Size = new System.Drawing.Size(284, 21);
   this.comboBoxAllTests.TabIndex = 0;
   // 
   // btnOverrideLimits
   // 
   this.btnOverrideLimits.BackColor = System.Drawing.Color.White;
   this.btnOverrideLimits.Location = new System.Drawing.Point(412, 12);
   this.btnOverrideLimits.Name = "btnOverrideLimits";
   this.btnOverrideLimits.Size = new System.Drawing.Size(137, 23);
   this.btnOverrideLimits.TabIndex = 1;
   this.btnOverrideLimits.Text = "Add Conditional Limits";
   this.btnOverrideLimits.UseVisualStyleBackColor = false;
   this.btnOverrideLimits.Click += new System.EventHandler(this.btnOverrideLimits_Click);
   // 
   // btnSave
   // 
   this.btnSave.BackColor = System.Drawing.Color.White;
   this.btnSave.Location = new System.Drawing.Point(647, 53);
   this.btnSave.Name = "btnSave";
   this.btnSave.Size = new System.Drawing.Size(71, 27);
   this.btnSave.TabIndex = 2;
   this.btnSave.Text = "Save";
   this.btnSave.UseVisualStyleBackColor = false;
   this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
   // 
   // PanelComplianceLimits
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.BackColor = System.Drawing.Color.White;
   this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
   this.Controls.Add(this.btnSave);
   this.Controls.Add(this.btnOverrideLimits);
   this.Controls.Add(this.comboBoxAllTests);
   this.Name = "PanelComplianceLimits";
   this.Size = new System.Drawing.Size(798, 208);
   this.ResumeLayout(false);

  }


  #endregion

  int IAppPanel.Width
  {
   get
   {
    return Width;
   }

   set
   {
    Width = value;
   }
  }

  int IAppPanel.Height
  {
   get
   {
    return Height;
   }

   set
   {
    Height = value;
   }
  }
 }
}
