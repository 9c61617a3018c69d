/*
 * Builds a tabbed view of detailed test results taken from ResultReport.AllResults.listResults.
 * Each result page's Tag is the result's list position and its test tag joined by an underscore.
 * AddResultPage asks AddResultTabPage for a page, which comes back null if that tag is already
 * shown (the existing page is selected instead); otherwise the page is filled with a table from
 * GetInputValues. Plain results sit directly on tabResults, while conditional results are grouped
 * under one outer tab per test name that holds an inner TabControl. A shared right-click menu
 * closes or rebuilds a page, and CheckmarkAllMainTabPages recomputes the outer-tab icons after
 * every add.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AppFrameWork.ReportModuleObj.Beta_Impl_Files
{
    public partial class DetailedResultDlg : UserControl
    {
        /// <summary>
        /// Column count given to each result table; only the first two columns get explicit widths,
        /// 30% and 70%.
        /// </summary>
        int ColumnCount = 3;

        /// <summary>
        /// Set by the right-click handlers to whichever control was clicked, outer or inner, so
        /// that Close and Refresh act on that control's pages.
        /// </summary>
        TabControl TabControlReference = null;

        /// <summary>
        /// Shared context menu. Items[0] is Refresh and Items[1] is Close, and the right-click
        /// handlers rely on that order to hide Refresh on outer tabs. Its Tag holds the Tag of the
        /// right-clicked page.
        /// </summary>
        ContextMenuStrip CMS = new ContextMenuStrip();

        public DetailedResultDlg()
        {
            InitializeComponent();
            tabResults.Font = new Font(this.Font, FontStyle.Bold);
            LoadImageResource();

            ToolStripMenuItem item = new ToolStripMenuItem("Refresh");
            item.Click += RefreshToolStrip_Click;
            ToolStripMenuItem item2 = new ToolStripMenuItem("Close Tab Page");
            item2.Click += CloseTabPageToolStrip_Click;
            CMS.Items.Add(item);
            CMS.Items.Add(item2);
        }

        /// <summary>
        /// Cuts the icon strip resource into 17-pixel-wide slices and keeps slices 1 to 3 (x = 17,
        /// 34, 51), so image list indexes 0, 1 and 2 are those slices. The rest of the class uses 0
        /// for pass, 2 for not pass and 1 for a mixed group. Any exception is swallowed, which
        /// leaves the tabs with no icons or only some of them.
        /// </summary>
        private void LoadImageResource()
        {
            try
            {
                List<Image> listimg = new List<Image>();
                Image imgSource = Properties.Resources.TestStatsImageList;

                int devider = 17;
                for (int i = 0; i < 8; i++)
                {
                    switch (i)
                    {
                        case 1:
                        case 2:
                        case 3:
                            Image TempImage = CropImage(imgSource, new Rectangle((i) * devider, 0, devider, imgSource.Height));
                            listimg.Add(TempImage);
                            break;
                    }
                }


                tabResults.ImageList = new ImageList();
                tabResults.ImageList.ImageSize = new Size(17, 15);
                tabResults.ImageList.ColorDepth = ColorDepth.Depth32Bit;
                tabResults.ImageList.Images.AddRange(listimg.ToArray());
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Copies the image into a Bitmap and clones the requested rectangle with the same pixel
        /// format; the clone fails if the area reaches outside the image.
        /// </summary>
        private Image CropImage(Image image, Rectangle area)
        {
            Bitmap src = new Bitmap(image);
            return src.Clone(area, src.PixelFormat);
        }

        /// <summary>
        /// Finds the result whose position-prefixed tag equals TestTag (the third result with tag
        /// "ABC" matches "2_ABC") and returns its labels and values. A null list or no match gives
        /// an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetInputValues(string TestTag, int index)
        {
            Dictionary<string, string> DictInput = new Dictionary<string, string>();

            if (ResultReport.AllResults.listResults != null)
            {
                int i = 0;
                // i counts every result, so the prefix always equals the result's position in the
                // list.
                foreach (ResultsContainer result in ResultReport.AllResults.listResults)
                {
                    // Lets's evaluate the test tag first
                    if (TestTag == (i.ToString() + "_" + result.TestTag))
                    {
                        DictInput.Add("Test Name", result.TestName);

                        DictInput.Add("Result Limits", result.Limits.GetLimits());

                        Regex rx = new Regex(@"[.0-9]+");

                        if (result.IsConditional)
                        {
                            string Condition = "";
                            // Each condition description is followed by " ,", so two conditions A
                            // and B give "A ,B ,".
                            foreach (TestConditionsObj.TestVar var in result.Condition.lTestVars)
                            {
                                Condition = Condition + var.Description + " ,";
                            }

                            DictInput.Add("Conditions", Condition);
                        }

                        DictInput.Add("Results", result.Result.ToString());
                        DictInput.Add("Value", result.Value);

                        // Items are added in two passes. Text items come first as "value unit",
                        // then items whose value contains ".png" are added as a path under the
                        // report folder's Image subfolder. A description already present as a key,
                        // including the fixed keys above, is skipped, so the first occurrence
                        // wins.
                        foreach (ResultItem item in result.listResultItem)
                        {
                            if (!(item.Value.Contains(".png")))
                            {
                                if (!DictInput.ContainsKey(item.Description))
                                {
                                    DictInput.Add(item.Description, item.Value + " " + item.Unit);
                                }
                            }
                        }

                        foreach (ResultItem item in result.listResultItem)
                        {
                            if ((item.Value.Contains(".png")))
                            {
                                if (!DictInput.ContainsKey(item.Description))
                                {
                                    DictInput.Add(item.Description, FWAppObj.GetAppReportPath() + "\\Image\\" + item.Value);
                                }
                            }
                        }

                        // Only the first matching result is used.
                        break;
                    }

                    i++;
                }
            }

            return DictInput;
        }

        /// <summary>
        /// Outer group tabs carry the test name plus "__Outer" as their Tag; this matches on that
        /// Tag.
        /// </summary>
        private bool CheckIfMainPageTabExist(string MainTab)
        {
            foreach (TabPage tabs in tabResults.TabPages)
            {
                if (MainTab + "__Outer" == tabs.Tag.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches both levels for a page tagged TestTag. A top-level page holding a
        /// TableLayoutPanel is a plain result and its own Tag is compared; any other content is
        /// treated as an inner TabControl whose pages are checked. A hit selects the page, and its
        /// outer tab if it has one, and returns true.
        /// </summary>
        private bool CheckIfResultTabExist(string TestTag)
        {
            foreach (Control tab in tabResults.Controls)
            {
                TabPage p = tab as TabPage;
                foreach (Control cc in p.Controls)
                {
                    if (cc.GetType().Equals(typeof(TableLayoutPanel)))
                    {
                        if (TestTag == p.Tag.ToString())
                        {
                            tabResults.SelectedTab = p;
                            return true;
                        }

                    }
                    else
                    {
                        TabControl T = cc as TabControl;
                        foreach (TabPage t in T.TabPages)
                        {
                            if (TestTag == t.Tag.ToString())
                            {
                                tabResults.SelectedTab = p;
                                T.SelectedTab = t;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends the page for TestTag. Plain results go straight onto tabResults. Conditional
        /// ones go into the inner TabControl of the outer tab named after the test, and that outer
        /// tab is created on first use. A null page, as when the tag is already shown, adds
        /// nothing.
        /// </summary>
        public void AddResultPage(string TestTag, int index)
        {
            bool IsConditionalTab = false;
            string TabName = "";
            TabPage tabpage = AddResultTabPage(TestTag, index, ref IsConditionalTab, ref TabName);
            if (tabpage != null)
            {
                if (!IsConditionalTab)
                {
                    tabResults.TabPages.Add(tabpage);
                    tabResults.SelectTab(tabResults.TabPages.Count - 1);
                }
                else
                {
                    bool MainTabExist = this.CheckIfMainPageTabExist(TabName);
                    if (!MainTabExist)
                    {
                        TabPage MainTab = new TabPage();
                        MainTab.Text = TabName;
                        MainTab.Tag = TabName + "__Outer";

                        tabResults.TabPages.Add(MainTab);

                        // The inner control shares tabResults' image list so its icons match. It
                        // gets its own right-click handler because tabResults_MouseClick only
                        // tests tabResults' own tab headers.
                        TabControl T = new TabControl();
                        T.Size = tabResults.Size;
                        T.ImageList = tabResults.ImageList;
                        T.TabPages.Add(tabpage);
                        T.SelectTab(T.TabPages.Count - 1);
                        T.MouseClick += InnerTabControl_MouseClick;
                        tabResults.TabPages[tabResults.TabPages.Count - 1].Controls.Add(T);
                        tabResults.SelectTab(tabResults.TabPages.Count - 1);
                    }
                    else
                    {
                        // The outer tab already exists, so the page is added to its inner control
                        // and both levels are selected.
                        string Temp = TabName + "__Outer";
                        foreach (TabPage tab in tabResults.TabPages)
                        {
                            if (Temp == tab.Tag.ToString())
                            {
                                foreach (Control ctrl in tab.Controls)
                                {
                                    TabControl C = ctrl as TabControl;
                                    C.TabPages.Add(tabpage);
                                    C.SelectTab(C.TabPages.Count - 1);

                                    tabResults.SelectTab(tab);
                                }
                                break;
                            }
                        }

                    }
                }
            }

            CheckmarkAllMainTabPages();
        }

        /// <summary>
        /// On a right-click over an inner tab header, stores that page's Tag in CMS.Tag and this
        /// control in TabControlReference, hides Refresh for outer tags, and shows the menu at the
        /// cursor.
        /// </summary>
        void InnerTabControl_MouseClick(object sender, MouseEventArgs e)
        {

            TabControl tb = sender as TabControl;

            if (e.Button == MouseButtons.Right)
            {
                for (int i = 0; i < tb.TabCount; i++)
                {
                    if (tb.GetTabRect(i).Contains(e.Location))
                    {
                        CMS.Tag = tb.TabPages[i].Tag;

                        if (CMS.Tag.ToString().Contains("__Outer"))
                        {
                            CMS.Items[0].Visible = false;
                        }
                        else
                        {
                            CMS.Items[0].Visible = true;
                        }


                        TabControlReference = tb;
                        CMS.Show(Cursor.Position);
                        break;

                    }
                }
            }
        }


        /// <summary>
        /// Works like the other overload but inserts at TabIndex; Refresh uses it to put a rebuilt
        /// page back where the old one was. For conditional results the page goes into the inner
        /// control of the matching outer tab, and no outer tab is created here.
        /// </summary>
        public void AddResultPage(string TestTag, int index, int TabIndex)
        {
            bool IsConditionalTab = false;
            string TabName = "";
            TabPage tabpage = AddResultTabPage(TestTag, index, ref IsConditionalTab, ref TabName);

            if (tabpage != null)
            {
                if (!IsConditionalTab)
                {
                    tabResults.TabPages.Insert(TabIndex, tabpage);
                    tabResults.SelectedIndex = TabIndex;
                }
                else
                {
                    string Temp = TabName + "__Outer";
                    foreach (TabPage tab in tabResults.TabPages)
                    {
                        if (Temp == tab.Tag.ToString())
                        {
                            tabResults.SelectedTab = tab;
                            foreach (Control ctrl in tab.Controls)
                            {
                                TabControl C = ctrl as TabControl;
                                C.TabPages.Insert(TabIndex, tabpage);
                                C.SelectedIndex = TabIndex;
                            }
                        }
                    }

                }
            }

            CheckmarkAllMainTabPages();
        }

        /// <summary>
        /// Returns null if the tag is already shown or no result matches. Otherwise it builds a
        /// page titled with the condition text for conditional results and with the test name for
        /// the rest. The ref parameters report whether the result is conditional and which test
        /// name groups it.
        /// </summary>
        public TabPage AddResultTabPage(string TestTag, int index, ref bool IsConditional, ref string RealTestName)
        {
            bool IsExist = CheckIfResultTabExist(TestTag);

            if (ResultReport.AllResults.listResults != null && IsExist == false)
            {
                int i = 0;
                foreach (ResultsContainer result in ResultReport.AllResults.listResults)
                {
                    // Lets's evaluate the test tag first
                    if (TestTag == (i.ToString() + "_" + result.TestTag))
                    {
                        string TabName = "";
                        if (result.IsConditional)
                        {
                            TabName = result.Condition.ToString();
                        }
                        else
                        {
                            TabName = result.TestName;
                        }

                        RealTestName = result.TestName;

                        TabPage page = new TabPage(TabName);
                        page.AutoScroll = true;
                        page.Tag = TestTag;

                        TableLayoutPanel tlp = new TableLayoutPanel();
                        tlp.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
                        tlp.AutoSize = true;
                        tlp.ColumnCount = ColumnCount;
                        tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30.0f));
                        tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70.0f));

                        // One table row is added per dictionary entry, with the label in column 0
                        // and the value in column 1.
                        Dictionary<string, string> dictInputVals = GetInputValues(TestTag, index);

                        foreach (KeyValuePair<string, string> val in dictInputVals)
                        {
                            tlp.RowCount = tlp.RowCount + 1;

                            // Values containing ".png" become a 400x300 zoomed PictureBox that
                            // loads that path and opens a larger view on click. Other values
                            // become a label with a Copy Value menu whose item Tag carries the
                            // value.
                            if (val.Value.Contains(".png"))
                            {
                                tlp.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                                Label lblKey = new Label() {Text = val.Key ?? "", Font = new Font("Arial", this.Font.Size, FontStyle.Bold) };
                                
                                tlp.Controls.Add(lblKey, 0, tlp.RowCount - 1);

                                PictureBox pb = new PictureBox() { ImageLocation = val.Value, SizeMode = PictureBoxSizeMode.Zoom, Height = 300, Width = 400 };
                                pb.Click += TempPicBox_Click;
                                
                                tlp.Controls.Add(pb, 1, tlp.RowCount - 1);
                            }
                            else
                            {
                                tlp.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                                Label lblKey = new Label() { Text = val.Key ?? "", Font = new Font("Arial", this.Font.Size, FontStyle.Bold)  };
                                
                                tlp.Controls.Add(lblKey, 0, tlp.RowCount - 1);

                                Label lblValue = new Label() { Text = val.Key ?? "", Font = new Font("Arial", this.Font.Size, FontStyle.Regular) };
                                lblValue.Text = val.Value ?? "";
                                lblValue.AutoSize = true;

                                ContextMenuStrip cm = new ContextMenuStrip();
                                ToolStripMenuItem item = new ToolStripMenuItem("Copy Value");

                                item.Tag = val.Value;
                                item.Click += ValueLabelMenuStrip_Click;
                                cm.Items.Add(item);

                                lblValue.ContextMenuStrip = cm;

                                tlp.Controls.Add(lblValue, 1, tlp.RowCount - 1);
                            }

                            // The Results row sets the page icon: exactly "Pass" gives index 0,
                            // and any other text gives index 2.
                            if (val.Key == "Results")
                            {
                                if (val.Value == "Pass")
                                {
                                    page.ImageIndex = 0;
                                }
                                else
                                {
                                    page.ImageIndex = 2;
                                }
                            }

                        }

                        page.Width = tlp.Width;

                        page.Controls.Add(tlp);

                        if (result.IsConditional)
                        {
                            IsConditional = true;
                        }
                        else
                        {
                            IsConditional = false;
                        }

                        return page;
                    }

                    i++;
                }
            }
            return null;
        }

        /// <summary>
        /// Clipboard.SetText rejects an empty string, so an empty value clears the clipboard
        /// instead.
        /// </summary>
        void ValueLabelMenuStrip_Click(object sender, EventArgs e)
        {
            string text = ((ToolStripMenuItem)(sender)).Tag.ToString();
            if (text.Length > 0)
            {
                Clipboard.SetText(text);
            }
            else
            {
                Clipboard.Clear();
            }
        }

        /// <summary>
        /// Opens a separate modeless 500x500 window showing the clicked picture stretched to fill
        /// it.
        /// </summary>
        void TempPicBox_Click(object sender, EventArgs e)
        {
            Form frm = new Form() { Height = 500, Width = 500, ShowIcon = false };
            frm.Controls.Clear();
            Panel pb = new Panel() { AutoSize = true, Dock = DockStyle.Fill };
            pb.BackgroundImage = ((PictureBox)(sender)).Image;
            pb.BackgroundImageLayout = ImageLayout.Stretch;
            pb.AutoScroll = true;
            pb.Invalidate();
            frm.Controls.Add(pb);
           
            frm.Show();
        }

        public void ClearTabs()
        {
            // Removes every top-level page, and any inner group controls go with their outer tabs.
            tabResults.TabPages.Clear();
        }

        /// <summary>
        /// Applies the same right-click logic as InnerTabControl_MouseClick to the top-level
        /// headers. Outer group tabs hide Refresh because their Tag names no single result.
        /// </summary>
        private void tabResults_MouseClick(object sender, MouseEventArgs e)
        {

           
                if (e.Button == MouseButtons.Right)
                {
                    for (int i = 0; i < tabResults.TabCount; i++)
                    {
                        if (tabResults.GetTabRect(i).Contains(e.Location))
                        {
                            CMS.Tag = tabResults.TabPages[i].Tag;

                            if (CMS.Tag.ToString().Contains("__Outer"))
                            {
                                CMS.Items[0].Visible = false;
                            }
                            else
                            {
                                CMS.Items[0].Visible = true;
                            }

                            TabControlReference = tabResults;
                            CMS.Show(Cursor.Position);
                            break;

                        }
                    }
                }
            

        }

        /// <summary>
        /// Removes the first page of the remembered control whose Tag matches CMS.Tag.
        /// </summary>
        void CloseTabPageToolStrip_Click(object sender, EventArgs e)
        {
            if (TabControlReference != null)
            {
                for (int i = 0; i < TabControlReference.TabCount; i++)
                {
                    if (TabControlReference.TabPages[i].Tag.ToString() == CMS.Tag.ToString())
                    {
                        TabControlReference.TabPages.Remove(TabControlReference.TabPages[i]);
                        TabControlReference.Invalidate();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the matching page while remembering its position, then rebuilds it from the
        /// current results and inserts it there. The index comes from the Tag prefix, so "4_ABC"
        /// gives 4. If no page matched, removedIndex stays 0 and the rebuilt page goes first.
        /// </summary>
        void RefreshToolStrip_Click(object sender, EventArgs e)
        {
            if (TabControlReference != null)
            {
                int removedIndex = 0;
                for (int i = 0; i < TabControlReference.TabCount; i++)
                {
                    if (TabControlReference.TabPages[i].Tag.ToString() == CMS.Tag.ToString())
                    {
                        removedIndex = i;
                        TabControlReference.TabPages.Remove(TabControlReference.TabPages[i]);
                        TabControlReference.Invalidate();
                        break;
                    }
                }

                string[] str = CMS.Tag.ToString().Split('_');
                AddResultPage(CMS.Tag.ToString(), Int32.Parse(str[0]), removedIndex);

            }
        }

        /// <summary>
        /// For each outer tab holding an inner control, counts inner pages with icon 0 as pass and
        /// all others as fail. All pass gives 0, all fail gives 2, and a mix or an empty inner
        /// control gives 1. Plain top-level pages keep their own icon.
        /// </summary>
        private void CheckmarkAllMainTabPages()
        {
            foreach (TabPage tab in tabResults.TabPages)
            {
                foreach (Control ctrl in tab.Controls)
                {
                    if (ctrl.GetType().Equals(typeof(TabControl)))
                    {
                        int pass = 0;
                        int fail = 0;

                        TabControl tb = ctrl as TabControl;
                        foreach (TabPage page in tb.TabPages)
                        {
                            if (page.ImageIndex == 0)
                            {
                                pass++;
                            }
                            else // for fail and inconclusive
                            {
                                fail++;
                            }
                        }

                        if (pass > 0 && fail == 0)
                        {
                            tab.ImageIndex = 0;
                        }
                        else if (pass == 0 && fail > 0)
                        {
                            tab.ImageIndex = 2;
                        }
                        else
                        {
                            tab.ImageIndex = 1;
                        }
                    }
                }
            }
        }

        

    }
}
