/*
 * Shows the rows of the host's "ScreenShot" results table as a two-column grid of
 * ScreenShotCheckUp panels, each with a header, a note and an optional image, and lets the user
 * add, delete, reorder and save them. GetScreenShotTable builds objList from the table so that
 * objList[i] stands for row i; the add, delete and move handlers change the table through
 * ResultsKeeper, then lay the panels out again with ReloadSpread or ReloadTable. Clicking a panel
 * checks its checkbox, and chkSelect_CheckedChanged turns that single selection into enabled
 * toolbar buttons. Save_Click rewrites the whole table from the panels' current text and paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;

namespace AppFrameWork
{
    /// <summary>
    /// Panel list control. Child controls are matched back to their panel by comparing Name
    /// strings, and every name ends in the panel's 1-based position, so the names must be
    /// renumbered whenever the order of objList changes.
    /// </summary>
    public class ScreenShotReportList : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Scratch row: the ArrayList most recently taken from the table or built for a new row. In
        /// rows read from the table, index 1 is the header, 2 the note and 3 the image path.
        /// </summary>
        ArrayList objImageList;
        /// <summary>
        /// Row count read at the start of an add or delete. BtnUpdate_Click compares the loop index
        /// against it to find the one slot that needs a new panel.
        /// </summary>
        private long m_resultsCount;
        /// <summary>
        /// Cached table, used by the selection, image, move and close handlers. It is re-read in
        /// GetScreenShotTable, Delete_Click, ReloadSpread and ReloadTable, and stays null until one
        /// of them finds the table.
        /// </summary>
        private ResultsTable objTableScrnShot;
        /// <summary>
        /// Holds the panel most recently created.
        /// </summary>
        ScreenShotCheckUp checkUpPanel;
        /// <summary>
        /// Panels in table row order; objList[i] is shown for row i. Several loops are bounded by
        /// the table's row count rather than by objList.Count, so the two counts are expected to
        /// match.
        /// </summary>
        private List<ScreenShotCheckUp> objList = new List<ScreenShotCheckUp>();
        /// <summary>
        /// Name of the results table that every ResultsKeeper call in this control reads or writes.
        /// </summary>
        private string m_TableScreen = "ScreenShot";
        /// <summary>
        /// Grid row that the next right-column panel goes into. It is reset by BtnUpdate_Click and
        /// Delete_Click; the other layout methods use a local variable of the same name instead.
        /// </summary>
        private int newrow = 0;
        /// <summary>
        /// Designer container. InitializeComponent never assigns it, so Dispose only reaches
        /// base.Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tblMain;
        private FlowLayoutPanel flowLayoutPanel1;
        private ButtonX Add;
        private ButtonX Delete;
        private DevComponents.DotNetBar.Controls.Line line1;
        private ButtonX Up;
        private ButtonX Down;
        private ButtonX Left;
        private ButtonX Right;
        private TableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.Controls.Line line2;
        private ButtonX Close;

        /// <summary>
        /// Builds the toolbar and the empty grid only; the panels appear once GetScreenShotTable is
        /// called with a host.
        /// </summary>
        public ScreenShotReportList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds every panel from the table held by HostRef. It clears objList, the grid's
        /// controls and its row styles first, so calling it again replaces the list rather than
        /// adding to it. Any failure, such as a missing image file, is logged, and the panels built
        /// before it stay in place.
        /// </summary>
        public void GetScreenShotTable(Host HostRef)
        {
            try
            {
                // A null result means the table does not exist yet; the grid is then left empty.
                objTableScrnShot = (ResultsTable)HostRef.ResultsKeeper.GetTable(m_TableScreen);
                objList.Clear();
                tblMain.Controls.Clear();
                tblMain.RowStyles.Clear();

                if (objTableScrnShot != null)
                {
                    m_resultsCount = objTableScrnShot.GetTotalRows();
                    // Local copy that hides the field; the layout below is computed fresh on each
                    // call.
                    int newrow = 0;

                    for (int i = 0; i < objTableScrnShot.GetTotalRows(); i++)
                    {
                        // Row layout used below: index 1 header, 2 note, 3 image path (empty when
                        // no image was chosen).
                        objImageList = objTableScrnShot.GetRow(i);

                        checkUpPanel = new ScreenShotCheckUp();
                        objList.Add(checkUpPanel);
                        // With Dock set to Fill, the panel stretches to its grid cell, so this
                        // Size and Location are only starting values.
                        objList[i].Size = new System.Drawing.Size(381, 230);
                        objList[i].Dock = DockStyle.Fill;
                        objList[i].Location = new System.Drawing.Point(3, 3);
                        objList[i].Margin = new System.Windows.Forms.Padding(12, 3, 6, 3);
                        // The 1-based suffix given to the panel and its child controls is what the
                        // click handlers compare. The event handlers are attached here once for
                        // each new panel.
                        objList[i].Name = "objList" + (i + 1).ToString();
                        objList[i].TabIndex = i;
                        objList[i].picScreenPanel.Name = "SignalImage" + (i + 1).ToString();
                        objList[i].picScreenPanel.Click += scrnSignalImage_Click;
                        objList[i].checkBoxX1.Name = "checkBoxX1" + (i + 1).ToString();
                        objList[i].tblp2.Name = "tblp2" + (i + 1).ToString();
                        objList[i].grouper.Name = "grouper" + (i + 1).ToString();
                        objList[i].checkBoxX1.CheckedChanged += chkSelect_CheckedChanged;
                        objList[i].Click += ScreenShotReportList_Click;
                        objList[i].grouper.Click += grouper_Click;
                        objList[i].tblp2.Click += tblp2_Click;
                        // Assumed true at first and set to false below when the row has no path;
                        // false makes scrnSignalImage_Click open a file picker.
                        objList[i].ImageAvailable = true;
                        objList[i].grouper.Text = (i + 1).ToString();
                        objList[i].txtHeader.Text = objImageList[1].ToString();
                        objList[i].txtNote.Text = objImageList[2].ToString();
                        objList[i].picScreenPanel.BackgroundImageLayout = ImageLayout.Stretch;

                        // A non-empty path means an image was attached. The image is loaded
                        // straight from that file, and the SizeAll cursor marks it as already set.
                        if (!string.IsNullOrEmpty(objImageList[3].ToString()))
                        {
                            System.IO.FileStream fs = new System.IO.FileStream(objImageList[3].ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            objList[i].picScreenPanel.BackgroundImage = System.Drawing.Image.FromFile(objImageList[3].ToString());
                            objList[i].picScreenPanel.Visible = true;
                            objList[i].Path = objImageList[3].ToString();
                            objList[i].picScreenPanel.Cursor = Cursors.SizeAll;
                            fs.Close();
                        }

                        else
                        {
                            // No image: Zoom layout and the PanNorth cursor, with ImageAvailable
                            // false, so clicking the picture asks for a file.
                            objList[i].picScreenPanel.BackgroundImageLayout = ImageLayout.Zoom;
                            objList[i].picScreenPanel.Cursor = Cursors.PanNorth;
                            objList[i].ImageAvailable = false;
                            objList[i].picScreenPanel.Visible = true;
                        }

                        // Two panels per grid row. An even index i goes to column 0 of row i and
                        // records that row; the next odd index goes to column 1 of the recorded
                        // row. Example: i=0 gives (0,0), i=1 gives (1,0), i=2 gives (0,2), i=3
                        // gives (1,2). Grid rows with odd indexes therefore get no control.
                        if ((i + 1) % 2 == 0)
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            // A row style is added for every panel, so the grid ends up with as
                            // many AutoSize row styles as there are panels.
                            tblMain.Controls.Add(objList[i], 1, newrow);
                        }

                        else
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            tblMain.Controls.Add(objList[i], 0, i);
                            newrow = i;
                        }

                        objList[i].Dock = DockStyle.Fill;
                        tblMain.AutoScroll = true;
                    }
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : GetScreenShotTable() - ", ex);
            }
        }

        /// <summary>
        /// Add button handler. It appends one blank panel and one blank table row. When the table
        /// exists, it walks every existing index plus one extra (i runs up to totalRows inclusive),
        /// creates a panel only at the extra index, and re-places the others in the grid with the
        /// same column rule as GetScreenShotTable. When the table is missing, it creates the first
        /// panel at cell (0,0).
        /// </summary>
        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                ResultsTable objTableScrnShot = (ResultsTable)FWAppObj.FWHost.ResultsKeeper.GetTable(this.m_TableScreen);
                // Layout is suspended while panels are added and resumed once, at the end.
                tblMain.SuspendLayout();

                if (objTableScrnShot != null)
                {
                    newrow = 0;
                    this.m_resultsCount = objTableScrnShot.GetTotalRows();
                    int totalRows = (int)objTableScrnShot.GetTotalRows();

                    for (int i = 0; i <= totalRows; i++)
                    {
                        objImageList = new ArrayList();

                        // Only the index equal to the old row count is new. Example: with 3 rows,
                        // i=0..2 re-place existing panels and i=3 creates panel "4".
                        if (i == this.m_resultsCount)
                        {
                            this.checkUpPanel = new ScreenShotCheckUp();
                            this.objList.Add(checkUpPanel);
                            objList[i].Size = new System.Drawing.Size(381, 230);
                            objList[i].Dock = DockStyle.Fill;
                            objList[i].Location = new System.Drawing.Point(3, 3);
                            objList[i].Margin = new System.Windows.Forms.Padding(12, 3, 6, 3);
                            objList[i].Name = "checkUpPanel" + (i + 1).ToString();
                            objList[i].TabIndex = i;
                            objList[i].picScreenPanel.Name = "SignalImage" + (i + 1).ToString();
                            objList[i].picScreenPanel.Click += scrnSignalImage_Click;
                            objList[i].checkBoxX1.Name = "checkBoxX1" + (i + 1).ToString();
                            objList[i].checkBoxX1.CheckedChanged += chkSelect_CheckedChanged;
                            objList[i].ImageAvailable = false;
                            this.objList[i].Click += ScreenShotReportList_Click;
                            // The new panel's number is its 1-based position, which
                            // scrnSignalImage_Click later turns back into a row index.
                            objList[i].grouper.Text = (i + 1).ToString();
                            objList[i].txtHeader.Text = string.Empty;
                            objList[i].txtNote.Text = string.Empty;
                            objImageList.Add(i);
                            objImageList.Add(objList[i].txtHeader.Text);
                            objImageList.Add(objList[i].txtNote.Text);
                            objImageList.Add(string.Empty);
                        }

                        if ((i + 1) % 2 == 0)
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            tblMain.Controls.Add(objList[i], 1, newrow);
                        }

                        else
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            tblMain.Controls.Add(objList[i], 0, i);
                            newrow = i;
                        }

                        // The blank row is written to the table only for the new panel, after it
                        // has been placed. Its fields are the header, the note and an empty path,
                        // the same order Save_Click uses.
                        if (i == m_resultsCount)
                        {
                            FWAppObj.FWHost.ResultsKeeper.AddRow(this.m_TableScreen, new ArrayList() { objList[i].txtHeader.Text, objList[i].txtNote.Text, string.Empty });
                        }

                        tblMain.AutoSize = true;
                    }
                }

                else
                {
                    // The table did not exist, so this panel is taken as the first entry,
                    // objList[0]. AddRow is then called with the first row.
                    this.checkUpPanel = new ScreenShotCheckUp();
                    objList.Add(checkUpPanel);
                    objList[0].Size = new System.Drawing.Size(381, 230);
                    objList[0].Dock = DockStyle.Fill;
                    objList[0].Location = new System.Drawing.Point(3, 3);
                    objList[0].Margin = new System.Windows.Forms.Padding(12, 3, 6, 3);
                    objList[0].Name = "checkUpPanel" + (1).ToString();
                    objList[0].TabIndex = 1;
                    objList[0].picScreenPanel.Name = "SignalImage" + (1).ToString();
                    objList[0].picScreenPanel.Click += scrnSignalImage_Click;
                    objList[0].ImageAvailable = false;
                    objList[0].grouper.Text = (1).ToString();
                    objList[0].txtHeader.Text = string.Empty;
                    objList[0].txtNote.Text = string.Empty;
                    objImageList = new ArrayList();
                    objImageList.Add(0);
                    objImageList.Add(objList[0].txtHeader.Text);
                    objImageList.Add(objList[0].txtNote.Text);
                    objImageList.Add(string.Empty);
                    FWAppObj.FWHost.ResultsKeeper.AddRow(this.m_TableScreen, new ArrayList() { objList[0].txtHeader.Text, objList[0].txtNote.Text, string.Empty });
                    tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    tblMain.Controls.Add(objList[0], 0, 0);
                }

                tblMain.ResumeLayout();
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : Add_Click() - ", ex);
            }
        }

        /// <summary>
        /// Selects the clicked panel. The clicked one gets a LimeGreen border and a checked box;
        /// every other panel gets Maroon and is unchecked. Each change of a checkbox raises
        /// chkSelect_CheckedChanged, which updates the toolbar.
        /// </summary>
        public void ScreenShotReportList_Click(Object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    // The sender is cast to ScreenShotCheckUp, so this handler only fits events
                    // raised by a panel itself; a cast failure is logged.
                    if (objList[i].Name == ((ScreenShotCheckUp)sender).Name)
                    {
                        objList[i].Select();
                        objList[i].grouper.Style.BorderColor = Color.LimeGreen;
                        objList[i].checkBoxX1.Checked = true;
                    }

                    else
                    {
                        objList[i].grouper.Style.BorderColor = Color.Maroon;
                        objList[i].checkBoxX1.Checked = false;
                    }
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : ScreenShotReportList_Click() - ", ex);
            }
        }

        /// <summary>
        /// Same selection as ScreenShotReportList_Click, but the panel is found through the Name of
        /// its grouper control, so a click on the group frame selects the whole panel.
        /// </summary>
        public void grouper_Click(Object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    if (objList[i].grouper.Name == ((Control)sender).Name)
                    {
                        objList[i].Select();
                        objList[i].grouper.Style.BorderColor = Color.LimeGreen;
                        objList[i].checkBoxX1.Checked = true;
                    }

                    else
                    {
                        objList[i].grouper.Style.BorderColor = Color.Maroon;
                        objList[i].checkBoxX1.Checked = false;
                    }
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : grouper_Click() - ", ex);
            }
        }

        /// <summary>
        /// Same selection again, matched through the Name of the panel's tblp2 control.
        /// </summary>
        public void tblp2_Click(Object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    if (objList[i].tblp2.Name == ((Control)sender).Name)
                    {
                        objList[i].Select();
                        objList[i].grouper.Style.BorderColor = Color.LimeGreen;
                        objList[i].checkBoxX1.Checked = true;
                    }

                    else
                    {
                        objList[i].grouper.Style.BorderColor = Color.Maroon;
                        objList[i].checkBoxX1.Checked = false;
                    }
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : grouper_Click() - ", ex);
            }
        }

        /// <summary>
        /// Keeps the toolbar in step with the selection. Checking a box leaves only that box
        /// enabled and turns on Delete and the four move buttons; when the last box is cleared,
        /// every box is re-enabled and those buttons are turned off.
        /// </summary>
        private void chkSelect_CheckedChanged(Object sender, EventArgs e)
        {
            try
            {
                // A click handler unchecks the other boxes and checks one, and each of those
                // changes lands here. This early return keeps an uncheck from turning the buttons
                // off while some other box is still checked.
                if (!((DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked && objList.Exists(t => t.checkBoxX1.Checked))
                {
                    return;
                }

                // Bounded by the cached table's row count, so objTableScrnShot must already be
                // loaded and objList must hold at least that many panels; otherwise the exception
                // is logged.
                for (int i = 0; i < objTableScrnShot.GetTotalRows(); i++)
                {
                    if (((DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
                    {
                        if (objList[i].checkBoxX1.Name == ((DevComponents.DotNetBar.Controls.CheckBoxX)sender).Name)
                        {
                            objList[i].checkBoxX1.Enabled = true;
                        }

                        else
                        {
                            objList[i].checkBoxX1.Enabled = false;
                        }

                        Delete.Enabled = true;
                        Up.Enabled = true;
                        Down.Enabled = true;
                        Left.Enabled = true;
                        Right.Enabled = true;
                    }

                    else
                    {
                        objList[i].checkBoxX1.Enabled = true;
                        Delete.Enabled = false;
                        Up.Enabled = false;
                        Down.Enabled = false;
                        Left.Enabled = false;
                        Right.Enabled = false;
                    }
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : chkSelect_CheckedChanged() - ", ex);
            }
        }

        /// <summary>
        /// Lets the user pick an image, but only for a panel that has none yet (ImageAvailable
        /// false); clicking a panel that already shows an image does nothing.
        /// </summary>
        private void scrnSignalImage_Click(Object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    if (objList[i].picScreenPanel.Name == ((PictureBox)sender).Name)
                    {
                        if (objList[i].ImageAvailable == false)
                        {
                            OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
                            OpenFileDialog1.Filter = "jpg Files (*.jpg)|*.jpg|bmp files (*.bmp)|*.bmp|gif files (*.gif)|*.gif";
                            OpenFileDialog1.InitialDirectory = FWAppObj.FWHost.ModuleManager.ActiveModule.AppDataFolder + @"\Images";
                            OpenFileDialog1.Title = "Select Image file";

                            int g_num = 0;
                            // The grouper text is the 1-based panel number, so row g_num - 1
                            // belongs to this panel. Example: grouper "3" reads row 2. If the text
                            // does not parse, g_num stays 0 and GetRow is asked for -1.
                            int.TryParse(objList[i].grouper.Text, out g_num);
                            objImageList = objTableScrnShot.GetRow(g_num - 1);
                            // Copies the panel's current header and note into the row list
                            // returned by GetRow.
                            objImageList[1] = objList[g_num - 1].txtHeader.Text;
                            objImageList[2] = objList[g_num - 1].txtNote.Text;

                            if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
                            {
                                string filePath = OpenFileDialog1.FileName;
                                objImageList = objTableScrnShot.GetRow(g_num - 1);
                                // The chosen path goes into slot 3 of the row list; the picture is
                                // updated only if the file exists.
                                objImageList[3] = filePath;

                                if (System.IO.File.Exists(filePath))
                                {
                                    // The old background image is disposed before it is replaced,
                                    // so its resources are freed.
                                    if (objList[i].picScreenPanel.BackgroundImage != null)
                                    {
                                        objList[i].picScreenPanel.BackgroundImage.Dispose();
                                    }

                                    Bitmap b = new Bitmap(filePath);
                                    System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                                    // Image.FromStream needs its stream for as long as the image
                                    // lives, so the image is copied into a new Bitmap. That copy
                                    // no longer depends on the stream, and both the temporary
                                    // image and the stream can be closed.
                                    using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(fs))
                                    {
                                        objList[i].picScreenPanel.BackgroundImage = new Bitmap(streamImage);
                                    }
                                    objList[i].picScreenPanel.BackgroundImageLayout = ImageLayout.Stretch;
                                    objList[i].Path = filePath;
                                    fs.Close();
                                    objList[i].ImageAvailable = true;
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : scrnSignalImage_Click() - ", ex);
            }
        }

        /// <summary>
        /// Replaces the table's contents with the panels as they are now. RemoveAll clears the
        /// table first, then each panel is written back in objList order as header, note and Path.
        /// The grid order on screen therefore becomes the stored order.
        /// </summary>
        public void Save_Click(Object sender, EventArgs e)
        {
            try
            {
                FWAppObj.FWHost.ResultsKeeper.RemoveAll(this.m_TableScreen, new ArrayList() { "", "", "" });

                for (int i = 0; i < objList.Count; i++)
                {
                    FWAppObj.FWHost.ResultsKeeper.AddRow(this.m_TableScreen, new ArrayList() { objList[i].txtHeader.Text, objList[i].txtNote.Text, objList[i].Path });
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : BtnSave_Click() - ", ex);
            }
        }

        /// <summary>
        /// Deletes every checked panel after a Yes/No confirmation. For each removal the row goes
        /// out of the table, the panel goes out of the grid and out of objList, and ReloadSpread
        /// renumbers and re-places the panels that remain. On any failure the whole list is rebuilt
        /// from the table with GetScreenShotTable.
        /// </summary>
        private void Delete_Click(Object sender, EventArgs e)
        {
            try
            {
                if ((MessageBox.Show("Do want to delete this item ?", FWAppObj.FWHost.ModuleManager.ActiveModule.AppDisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
                {
                    objTableScrnShot = (ResultsTable)FWAppObj.FWHost.ResultsKeeper.GetTable(this.m_TableScreen);
                    tblMain.SuspendLayout();

                    if (objTableScrnShot != null)
                    {
                        newrow = 0;
                        this.m_resultsCount = objTableScrnShot.GetTotalRows();
                        int count = (int)objTableScrnShot.GetTotalRows();

                        for (int i = 0; i < count; i++)
                        {
                            // Re-enables each box as it is visited; chkSelect_CheckedChanged may
                            // have disabled the unselected ones.
                            objList[i].checkBoxX1.Enabled = true;

                            if (objList[i].checkBoxX1.Checked == true)
                            {
                                // Row i is removed by index, with the panel's header and note
                                // passed along with it.
                                FWAppObj.FWHost.ResultsKeeper.RemoveAt(this.m_TableScreen, new ArrayList() { objList[i].txtHeader.Text, objList[i].txtNote.Text, string.Empty }, i);
                                tblMain.Controls.Remove(objList[i]);
                                objList.RemoveAt(i);
                                // Removing item i shifts the next panel into slot i; lowering both
                                // count and i makes the loop check that slot again. Example:
                                // deleting index 1 of 4 leaves count 3, and the old index 2 is
                                // checked as the new index 1.
                                count--;
                                i--;

                                this.ReloadSpread();
                            }
                        }
                    }                

                tblMain.ResumeLayout();
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : Delete_Click() - ", ex);
                this.GetScreenShotTable(FWAppObj.FWHost);
            }
        }

        /// <summary>
        /// Renumbers the panels after a delete. Each remaining panel and its child controls are
        /// renamed to match its new 1-based position, and it is placed into the grid again. Header,
        /// note and image are kept; only a row with an empty path resets the layout to Zoom and
        /// ImageAvailable to false.
        /// </summary>
        private void ReloadSpread()
        {
            try
            {
                objTableScrnShot = (ResultsTable)FWAppObj.FWHost.ResultsKeeper.GetTable(this.m_TableScreen);

                if (this.objTableScrnShot != null)
                {
                    this.m_resultsCount = this.objTableScrnShot.GetTotalRows();
                    int newrow = 0;

                    // Walks the table's current row count, which must not exceed objList.Count
                    // after the removal.
                    for (int i = 0; (i <= ((int)(this.objTableScrnShot.GetTotalRows() - 1))); i++)
                    {
                        objImageList = this.objTableScrnShot.GetRow(i);
                        objList[i].Size = new System.Drawing.Size(381, 230);
                        objList[i].Dock = DockStyle.Fill;
                        objList[i].Location = new System.Drawing.Point(3, 3);
                        objList[i].Margin = new System.Windows.Forms.Padding(12, 3, 6, 3);
                        objList[i].Name = "objList" + (i + 1).ToString();
                        objList[i].picScreenPanel.Name = "SignalImage" + (i + 1).ToString();
                        objList[i].checkBoxX1.Name = "checkBoxX1" + (i + 1).ToString();
                        objList[i].tblp2.Name = "tblp2" + (i + 1).ToString();
                        objList[i].grouper.Name = "grouper" + (i + 1).ToString();
                        objList[i].TabIndex = i;
                        objList[i].grouper.Text = (i + 1).ToString();

                        objList[i].picScreenPanel.BackgroundImageLayout = ImageLayout.Stretch;

                        if (string.IsNullOrEmpty(objImageList[3].ToString()))
                        {
                            objList[i].picScreenPanel.BackgroundImageLayout = ImageLayout.Zoom;
                            objList[i].ImageAvailable = false;
                        }

                        if ((i + 1) % 2 == 0)
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            tblMain.Controls.Add(objList[i], 1, newrow);
                        }

                        else
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            tblMain.Controls.Add(objList[i], 0, i);
                            newrow = i;
                        }

                        tblMain.AutoSize = true;
                    }
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : ReloadSpread() - ", ex);
            }
        }

        /// <summary>
        /// Refreshes every panel from the table after a move: header, note and image are reloaded
        /// row by row, and the grid placement is recomputed. The panels keep their names and
        /// identity; only their content follows the new row order.
        /// </summary>
        private void ReloadTable()
        {
            try
            {
                tblMain.SuspendLayout();
                objTableScrnShot = (ResultsTable)FWAppObj.FWHost.ResultsKeeper.GetTable(this.m_TableScreen);

                if (objTableScrnShot != null)
                {
                    // Created variable to keep track of the row being added //
                    int newrow = 0;

                    for (int i = 0; (i <= (int)(objTableScrnShot.GetTotalRows() - 1)); i++)
                    {
                        objImageList = this.objTableScrnShot.GetRow(i);
                        objList[i].Size = new System.Drawing.Size(381, 230);
                        objList[i].Dock = DockStyle.Fill;
                        objList[i].Location = new System.Drawing.Point(3, 3);
                        objList[i].Margin = new System.Windows.Forms.Padding(12, 3, 6, 3);
                        objList[i].Name = "objList" + (i + 1).ToString();
                        objList[i].TabIndex = i;
                        objList[i].grouper.Text = (i + 1).ToString();
                        objList[i].txtHeader.Text = objImageList[1].ToString();
                        objList[i].txtNote.Text = objImageList[2].ToString();
                        objList[i].picScreenPanel.BackgroundImageLayout = ImageLayout.Stretch;

                        // The previous image is disposed before a new one is set, because this
                        // method runs after every move.
                        if (objList[i].picScreenPanel.BackgroundImage != null)
                        {
                            objList[i].picScreenPanel.BackgroundImage.Dispose();
                        }

                        if (!string.IsNullOrEmpty(objImageList[3].ToString()))
                        {
                            System.IO.FileStream fsRead = new System.IO.FileStream(objImageList[3].ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            objList[i].picScreenPanel.BackgroundImage = System.Drawing.Image.FromFile(objImageList[3].ToString());
                            objList[i].Path = objImageList[3].ToString();
                            objList[i].picScreenPanel.Cursor = Cursors.SizeAll;
                            fsRead.Close();
                            objList[i].ImageAvailable = true;
                        }

                        else
                        {
                            // Rows with no path show the built-in No_Image resource at Zoom, and
                            // the panel is marked as having no image, so a click opens the picker.
                            objList[i].picScreenPanel.BackgroundImage = AppFrameWork.Properties.Resources.No_Image;
                            objList[i].picScreenPanel.BackgroundImageLayout = ImageLayout.Zoom;
                            objList[i].picScreenPanel.Cursor = Cursors.PanNorth;
                            objList[i].ImageAvailable = false;
                        }

                        if ((i + 1) % 2 == 0)
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            tblMain.Controls.Add(objList[i], 1, newrow);
                        }

                        else
                        {
                            tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                            tblMain.Controls.Add(objList[i], 0, i);
                            newrow = i;
                        }

                        tblMain.AutoSize = true;
                    }
                }

                tblMain.ResumeLayout();
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : ReloadTable() - ", ex);
            }
        }

        /// <summary>
        /// Moves the checked panel up one grid row by swapping table rows i-2 and i (two panels per
        /// row), then reloads all panels from the table. The grid is hidden during the change, so
        /// the reload is not drawn step by step.
        /// </summary>
        private void Up_Click(Object sender, EventArgs e)
        {
            try
            {
                if (objTableScrnShot != null)
                {
                    int count = (int)objTableScrnShot.GetTotalRows();
                    tblMain.Visible = false;

                    for (int i = 0; i < count; i++)
                    {
                        if (objList[i].checkBoxX1.Checked == true)
                        {
                            // Indexes 0 and 1 make up the top grid row, so those panels cannot
                            // move up.
                            if ((i == 0 || i == 1))
                            {
                                MessageBox.Show("The selected entry is already at the top of the list.", FWAppObj.FWCurrentAppModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                break;
                            }

                            else
                            {
                                FWAppObj.FWHost.ResultsKeeper.Interchange(this.m_TableScreen, i - 2, i);
                                // The check moves with the item so that it stays selected. The
                                // loop goes on without a break, but the newly checked index i-2
                                // has already been passed, so it is not moved again.
                                objList[i].checkBoxX1.Checked = false;
                                objList[i - 2].checkBoxX1.Checked = true;
                            }
                        }
                    }

                    ReloadTable();
                    tblMain.Visible = true;
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : Up_Click() - ", ex);
            }
        }

        /// <summary>
        /// Moves the checked panel down one grid row by swapping rows i and i+2, then reloads all
        /// panels from the table.
        /// </summary>
        private void Down_Click(Object sender, EventArgs e)
        {
            try
            {
                if (objTableScrnShot != null)
                {
                    int count = (int)objTableScrnShot.GetTotalRows();
                    tblMain.Visible = false;

                    for (int i = 0; i < count; i++)
                    {
                        if (objList[i].checkBoxX1.Checked == true)
                        {
                            // The last two indexes are taken as the bottom row. Example: with 6
                            // rows, indexes 4 and 5 show the message.
                            if (i >= count - 2)
                            {
                                MessageBox.Show("The selected entry is already at the bottom of the list.", FWAppObj.FWCurrentAppModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                break;
                            }

                            else
                            {
                                FWAppObj.FWHost.ResultsKeeper.Interchange(this.m_TableScreen, i, i + 2);
                                objList[i].checkBoxX1.Checked = false;
                                objList[i + 2].checkBoxX1.Checked = true;
                                // The break is needed because the newly checked panel at i+2 is
                                // still ahead in the loop and would be moved again.
                                break;
                            }
                        }
                    }

                    ReloadTable();
                    tblMain.Visible = true;
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : Down_Click() - ", ex);
            }
        }

        /// <summary>
        /// Moves the checked panel one place earlier by swapping rows i-1 and i, which switches
        /// columns and, from a left-column panel, wraps to the previous row. No break is needed,
        /// since the newly checked i-1 was already visited.
        /// </summary>
        private void Left_Click(Object sender, EventArgs e)
        {
            try
            {
                if (objTableScrnShot != null)
                {
                    int count = (int)objTableScrnShot.GetTotalRows();
                    tblMain.Visible = false;

                    for (int i = 0; i < count; i++)
                    {
                        if (objList[i].checkBoxX1.Checked == true)
                        {
                            if (i == 0)
                            {
                                MessageBox.Show("The selected entry is already at the Left of the list.", FWAppObj.FWCurrentAppModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                break;
                            }

                            else
                            {
                                FWAppObj.FWHost.ResultsKeeper.Interchange(this.m_TableScreen, i - 1, i);
                                objList[i].checkBoxX1.Checked = false;
                                objList[i - 1].checkBoxX1.Checked = true;
                            }
                        }
                    }

                    ReloadTable();
                    tblMain.Visible = true;
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : Left_Click() - ", ex);
            }
        }

        /// <summary>
        /// Moves the checked panel one place later by swapping rows i and i+1. The break keeps the
        /// newly checked i+1 from being moved again, and the last index cannot move right.
        /// </summary>
        private void Right_Click(Object sender, EventArgs e)
        {
            try
            {
                if (objTableScrnShot != null)
                {
                    int count = (int)objTableScrnShot.GetTotalRows();
                    tblMain.Visible = false;

                    for (int i = 0; i < count; i++)
                    {
                        if (objList[i].checkBoxX1.Checked == true)
                        {
                            if (i == count - 1)
                            {
                                MessageBox.Show("The selected entry is already at the right of the list.", FWAppObj.FWCurrentAppModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                break;
                            }

                            else
                            {
                                FWAppObj.FWHost.ResultsKeeper.Interchange(this.m_TableScreen, i, i + 1);
                                objList[i].checkBoxX1.Checked = false;
                                objList[i + 1].checkBoxX1.Checked = true;
                                break;
                            }
                        }
                    }

                    ReloadTable();
                    tblMain.Visible = true;
                }
            }

            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "HostApplication : Right_Click() - ", ex);
            }
        }

        /// <summary>
        /// Tears the control down: it disposes both images of each panel, removes the panels from
        /// the grid and disposes this control. Any exception, for example from a panel whose
        /// picZoom has no image, ends the teardown without being logged.
        /// </summary>
        public void Close_Click(Object sender, EventArgs e)
        {
            try
            {
                tblMain.Visible = false;
                tblMain.SuspendLayout();

                if (objTableScrnShot != null)
                {
                    for (int i = 0; i < (int)objTableScrnShot.GetTotalRows(); i++)
                    {
                        objList[i].picZoom.BackgroundImage.Dispose();
                        objList[i].picScreenPanel.BackgroundImage.Dispose();
                        tblMain.Controls.Remove(objList[i]);
                    }
                }
                tblMain.ResumeLayout();
                this.Dispose();
            }

            catch
            {
            }
        }

        /// <summary>
        /// Only the designer container is released here; the panel images are released in
        /// Close_Click.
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
        /// Builds a two-row layout: the toolbar flow panel sits in an auto-sized top row, and
        /// tblMain fills the rest with two 50% columns that scroll. Delete and the four move
        /// buttons start disabled until chkSelect_CheckedChanged sees a selection, the Close button
        /// is hidden, and the Add button is wired to BtnUpdate_Click.
        /// </summary>
        private void InitializeComponent()
        {
            tblMain = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            Add = new ButtonX();
            Delete = new ButtonX();
            line1 = new DevComponents.DotNetBar.Controls.Line();
            Up = new ButtonX();
            Down = new ButtonX();
            Left = new ButtonX();
            Right = new ButtonX();
            line2 = new DevComponents.DotNetBar.Controls.Line();
            Close = new ButtonX();
            tableLayoutPanel1 = new TableLayoutPanel();
            flowLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tblMain
            // 
            tblMain.AutoScroll = true;
            tblMain.BackColor = Color.Transparent;
            tblMain.CellBorderStyle = TableLayoutPanelCellBorderStyle.OutsetPartial;
            tblMain.ColumnCount = 2;
            tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tblMain.Dock = DockStyle.Fill;
            tblMain.Location = new Point(0, 32);
            tblMain.Margin = new System.Windows.Forms.Padding(0);
            tblMain.Name = "tblMain";
            tblMain.Padding = new System.Windows.Forms.Padding(1);
            tblMain.RowCount = 1;
            tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tblMain.Size = new Size(848, 455);
            tblMain.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(Add);
            flowLayoutPanel1.Controls.Add(Delete);
            flowLayoutPanel1.Controls.Add(line1);
            flowLayoutPanel1.Controls.Add(Up);
            flowLayoutPanel1.Controls.Add(Down);
            flowLayoutPanel1.Controls.Add(Left);
            flowLayoutPanel1.Controls.Add(Right);
            flowLayoutPanel1.Controls.Add(line2);
            flowLayoutPanel1.Controls.Add(Close);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(3, 2);
            flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(842, 30);
            flowLayoutPanel1.TabIndex = 5;
            // 
            // Add
            // 
            Add.AccessibleRole = AccessibleRole.PushButton;
            Add.BackColor = Color.Transparent;
            Add.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            Add.Location = new Point(3, 3);
            Add.Name = "Add";
            Add.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            Add.Size = new Size(30, 25);
            Add.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            Add.Symbol = "\uF055";
            Add.SymbolColor = Color.Maroon;
            Add.SymbolSize = 18F;
            Add.TabIndex = 52;
            Add.TextColor = Color.White;
            Add.Tooltip = "Add";
            Add.Click += BtnUpdate_Click;
            // 
            // Delete
            // 
            Delete.AccessibleRole = AccessibleRole.PushButton;
            Delete.BackColor = Color.Transparent;
            Delete.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            Delete.Enabled = false;
            Delete.Location = new Point(39, 3);
            Delete.Name = "Delete";
            Delete.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            Delete.Size = new Size(30, 24);
            Delete.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            Delete.Symbol = "\uF056";
            Delete.SymbolColor = Color.Maroon;
            Delete.SymbolSize = 18F;
            Delete.TabIndex = 53;
            Delete.TextColor = Color.White;
            Delete.Tooltip = "Delete";
            Delete.Click += Delete_Click;
            // 
            // line1
            // 
            line1.ForeColor = Color.Maroon;
            line1.Location = new Point(75, 3);
            line1.Name = "line1";
            line1.Size = new Size(13, 23);
            line1.TabIndex = 58;
            line1.Text = "line1";
            line1.VerticalLine = true;
            // 
            // Up
            // 
            Up.AccessibleRole = AccessibleRole.PushButton;
            Up.BackColor = Color.Transparent;
            Up.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            Up.Enabled = false;
            Up.Location = new Point(94, 3);
            Up.Name = "Up";
            Up.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            Up.Size = new Size(30, 24);
            Up.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            Up.Symbol = "\uF062";
            Up.SymbolColor = Color.Maroon;
            Up.SymbolSize = 18F;
            Up.TabIndex = 54;
            Up.TextColor = Color.White;
            Up.Tooltip = "Up";
            Up.Click += Up_Click;
            // 
            // Down
            // 
            Down.AccessibleRole = AccessibleRole.PushButton;
            Down.BackColor = Color.Transparent;
            Down.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            Down.Enabled = false;
            Down.Location = new Point(130, 3);
            Down.Name = "Down";
            Down.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            Down.Size = new Size(30, 24);
            Down.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            Down.Symbol = "\uF063";
            Down.SymbolColor = Color.Maroon;
            Down.SymbolSize = 18F;
            Down.TabIndex = 55;
            Down.TextColor = Color.White;
            Down.Tooltip = "Down";
            Down.Click += Down_Click;
            // 
            // Left
            // 
            Left.AccessibleRole = AccessibleRole.PushButton;
            Left.BackColor = Color.Transparent;
            Left.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            Left.Enabled = false;
            Left.Location = new Point(166, 3);
            Left.Name = "Left";
            Left.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            Left.Size = new Size(30, 24);
            Left.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            Left.Symbol = "\uF060";
            Left.SymbolColor = Color.Maroon;
            Left.SymbolSize = 18F;
            Left.TabIndex = 56;
            Left.TextColor = Color.White;
            Left.Tooltip = "Left";
            Left.Click += Left_Click;
            // 
            // Right
            // 
            Right.AccessibleRole = AccessibleRole.PushButton;
            Right.BackColor = Color.Transparent;
            Right.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            Right.Enabled = false;
            Right.Location = new Point(202, 3);
            Right.Name = "Right";
            Right.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            Right.Size = new Size(30, 24);
            Right.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            Right.Symbol = "\uF061";
            Right.SymbolColor = Color.Maroon;
            Right.SymbolSize = 18F;
            Right.TabIndex = 57;
            Right.TextColor = Color.White;
            Right.Tooltip = "Right";
            Right.Click += Right_Click;
            // 
            // line2
            // 
            line2.ForeColor = Color.Maroon;
            line2.Location = new Point(238, 3);
            line2.Name = "line2";
            line2.Size = new Size(13, 23);
            line2.TabIndex = 59;
            line2.Text = "line2";
            line2.VerticalLine = true;
            // 
            // Close
            // 
            Close.AccessibleRole = AccessibleRole.PushButton;
            Close.BackColor = Color.Transparent;
            Close.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            Close.Location = new Point(739, 3);
            Close.Margin = new System.Windows.Forms.Padding(485, 3, 3, 3);
            Close.Name = "Close";
            Close.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(4);
            Close.Size = new Size(60, 24);
            Close.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            Close.Symbol = "\uF00D";
            Close.SymbolColor = Color.Maroon;
            Close.SymbolSize = 18F;
            Close.TabIndex = 61;
            Close.Text = "Close";
            Close.TextColor = Color.Black;
            Close.Tooltip = "Right";
            Close.Visible = false;
            Close.Click += Close_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 0);
            tableLayoutPanel1.Controls.Add(tblMain, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(848, 487);
            tableLayoutPanel1.TabIndex = 6;
            // 
            // ScreenShotReportList
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ScreenShotReportList";
            Size = new Size(848, 487);
            flowLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
