/*
 * Shows the rows of a flash results table in a SuperGrid and keeps the grid in step as the table
 * changes. Initialize stores the host and table and hands the table delegates that point at
 * UpdateDatagridview, EditDatagridView, UpdateLastRowCellColor, UpdateCellValue and
 * ButtonClickEvent, so the table drives the grid by calling back into this panel. LoadGridView
 * builds the grid columns once from the table's column metadata, so it has to run after Initialize
 * and before rows arrive. When rows are built, element 0 of a table row never becomes a cell, so
 * column metadata i pairs with row element i+1, and a sub-table column becomes a nested grid panel
 * named "SubTable_" plus the row index. Each public method shares the m_Busy flag: it waits in
 * short sleeps while the flag is set, holds the flag while it works, and clears it afterwards,
 * also after a logged exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.Editors;
using DevComponents.DotNetBar;
using DevComponents.Editors.DateTimeAdv;
using DevComponents.DotNetBar.Controls;
using System.Linq;
using System.Threading;
using System.Collections;

namespace AppFrameWork
{
    public partial class BaseBRIVATRAFlashResultsPanel : UserControl
    {
        #region declarations
        /// <summary>
        /// Host that supplies the debug logger, the StopRunSequence flag and the ResultsKeeper
        /// lookup; set by Initialize and used by nearly every method, including inside catch
        /// blocks.
        /// </summary>
        private Host m_Host;
        /// <summary>
        /// Table whose rows and column metadata feed the grid; set by Initialize, and LoadGridView,
        /// UpdateDatagridview, EditDatagridView and UpdateCellValue all read from it.
        /// </summary>
        private BRIVATRAFlashResultsTable m_objTable = null;
        /// <summary>
        /// Set by LoadGridView to sdgvTestList.PrimaryGrid, so it names the same panel that the
        /// other methods reach through sdgvTestList.
        /// </summary>
        private GridPanel ResPanel;
        /// <summary>
        /// Second grid created by AddResultsGrid; each call replaces this reference with a new
        /// control.
        /// </summary>
        private SuperGridControl objsdgvTestResult = null;
        /// <summary>
        /// m_Busy marks that a method is working on the grid; updateonlyrow turns true once
        /// LoadGridView has built the columns, so later calls leave the columns alone.
        /// </summary>
        private bool m_Busy, updateonlyrow = false;
        /// <summary>
        /// Wait settings for the m_Busy loops: up to 200 sleeps of 1 ms each, so a caller waits
        /// roughly 200 ms or more and then carries on even if the flag is still set.
        /// </summary>
        private int SLEEP_TIME = 1, MAX_WAIT = 200;
        /// <summary>
        /// Applied to each row that UpdateDatagridview or EditDatagridView adds, deciding whether
        /// its nested sub-table panel starts expanded.
        /// </summary>
        public bool ExpandRows = false;
        /// <summary>
        /// Set by UpdateDatagridview from its rowIndex argument and left one past the row it read.
        /// </summary>
        private int RowIndex = 0;
        /// <summary>
        /// Holds the sub-table of the last row built with one.
        /// </summary>
        private SubTable m_objSubTable;
        #endregion

        #region constructors
        /// <summary>
        /// Clears the busy flag before the designer builds the controls, so the first call made to
        /// the panel does not wait.
        /// </summary>
        public BaseBRIVATRAFlashResultsPanel()
        {
            m_Busy = false;
            InitializeComponent();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Event callers can subscribe to.
        /// </summary>
        public event EventHandler UpdateResult = null;
        #endregion

        #region public methods
        /// <summary>
        /// Binds the panel to a host and a table and points the table's update delegates at this
        /// panel's methods, so later changes to the table reach the grid through those methods.
        /// </summary>
        public void Initialize(Host HostRef, BRIVATRAFlashResultsTable tableName)
        {
            // If another call holds the flag, sleep in 1 ms steps until it clears or MAX_WAIT
            // steps pass; the same wait opens each method below.
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            m_Busy = true;
            try
            {
                m_Host = HostRef;
                m_objTable = tableName;
                // From here on the table calls UpdateDatagridview to add a row and
                // EditDatagridView to replace one, passing the row index.
                tableName.objDeleUpdateFlashResultsTable = new DelegateUpdateFlashResult(UpdateDatagridview);
                tableName.objDeleEditFlashResultTbale = new DelegateEditFlashResult(EditDatagridView);
                tableName.EvntUpdateLastRowCellColor = new DelegateUpdateLastRowColor(UpdateLastRowCellColor);
                tableName.EvntUpdateCellData = new DelegateUpdateCellData(UpdateCellValue);
                tableName.EvntButtonClick = new DelegateButtonClick(ButtonClickEvent);

                // Expands any rows already in the grid so their nested sub-table panels show.
                sdgvTestList.PrimaryGrid.ExpandAll();
            }
            catch (Exception ex)
            {
                // m_Host is assigned first inside the try, so it is set here unless the call was
                // given a null host.
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BaseBRIVATRAFlashResultsPanel : Initialize() ->", ex);
            }
            m_Busy = false;
        }

       /// <summary>
       /// Sets the background color of one cell in the grid's bottom row; with 5 rows and cellIndex
       /// 2 it colors cell (4, 2).
       /// </summary>
       public void UpdateLastRowCellColor(int cellIndex, Color clr)
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            m_Busy = true;
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "RowCellColor is caleld");
            try
            {
                m_Busy = true;
                int lastRow = this.sdgvTestList.PrimaryGrid.Rows.Count;
                // Does nothing on an empty grid, since there is no last row to color.
                if (lastRow - 1 >= 0)
                {
                    int colCnt = this.sdgvTestList.PrimaryGrid.Columns.Count;
                    // Skips a cellIndex at or beyond the column count; with 4 columns, index 4 is
                    // ignored.
                    if(colCnt > cellIndex)
                        sdgvTestList.PrimaryGrid.GetCell(lastRow - 1, cellIndex).CellStyles.Default.Background.Color1 = clr;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "UpdateLastRowCellColor", ex);
            }
            m_Busy = false;
        }

        /// <summary>
        /// Wired as the table's button-click callback in Initialize; it logs the call and checks
        /// that a last row exists and that cellIndex is within the column count.
        /// </summary>
        public void ButtonClickEvent(int cellIndex)
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            m_Busy = true;
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Row Button Click is called");
            try
            {
                m_Busy = true;
                int lastRow = this.sdgvTestList.PrimaryGrid.Rows.Count;
                if (lastRow - 1 >= 0)
                {
                    int colCnt = this.sdgvTestList.PrimaryGrid.Columns.Count;
                    if (colCnt > cellIndex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ButtonClickEvent", ex);
            }
            m_Busy = false;
        }

        /// <summary>
        /// Changes one cell of an existing grid row, or for a sub-table column appends a row to
        /// that row's nested panel and to the table's own sub-table.
        /// </summary>
        public void UpdateCellValue(int row, int cell, object value)
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            m_Busy = true;
            try
            {
                // A row of -1 resolves to the last row.
                // With 3 rows, row -1 becomes row 2.
                if (row == -1)
                {
                    row = (int)m_objTable.GetTotalRows() - 1;
                }
                // A cell index past the column metadata returns at once, clearing the flag itself
                // because it leaves before the final reset.
                if (m_objTable.ColumsMetaData.Count <= cell)
                {
                    m_Busy = false;
                    return;
                }
                // Plain columns get the new value written straight into the grid cell; the row is
                // reached by index, so the grid row order must match the table row order.
                if (m_objTable.ColumsMetaData[cell].Type != ResultsTableField.SUB_TABLE)
                {
                    GridRow row_Error = (GridRow)sdgvTestList.PrimaryGrid.Rows[row];
                    row_Error.Cells[cell].Value = value;
                }
                else
                {
                    // For a sub-table column, value must be an ArrayList holding one row of
                    // sub-table values.
                    GridContainer row_Error = (GridContainer)sdgvTestList.PrimaryGrid.Rows[row];
                    if (sdgvTestList.PrimaryGrid.Rows.Count > row)
                    {
                        // Looks up the nested panel by the name UpdateDatagridview or
                        // EditDatagridView gave it; if no panel with that name exists, nothing is
                        // added.
                        GridPanel gp = sdgvTestList.PrimaryGrid.FindGridPanel("SubTable_" + row, true);
                        if (gp != null)
                        {
                            ArrayList temprows = (ArrayList)value;
                            GridRow rw = new GridRow();
                            for (int j = 0; j < temprows.Count; j++)
                            {
                                try
                                {
                                    // Each value becomes a text cell; a value whose ToString
                                    // throws is logged and skipped, so the new row ends up one
                                    // cell shorter.
                                    rw.Cells.Add(new GridCell(temprows[j].ToString()));
                                }
                                catch (Exception ex)
                                {
                                    m_Host.WriteToDebugLogger(DebugModeType.Error, "UpdateCellValue" + ex.ToString());
                                }
                            }
                            // Adds the row on screen and then to the table's SubTable object; the
                            // table row is read at cell + 1 because element 0 of a table row has
                            // no grid column, so cell 2 is element 3.
                            gp.Rows.Add(rw);
                            ((SubTable)m_objTable.GetTableRow(row)[cell + 1]).Rows.Add(temprows);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.Error, "UpdateCellValue" + ex.ToString());
            }
            m_Busy = false;
        }

        /// <summary>
        /// Reads table row rowIndex, turns it into a new grid row and appends it at the bottom of
        /// the grid; a rowIndex of -1 clears the grid instead.
        /// </summary>
        public void UpdateDatagridview(bool enable, int rowIndex)
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            try
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Update Data GridView Called");

                // While the host is stopping a run sequence, incoming rows are dropped.
                if (m_Host.StopRunSequence)
                {
                    m_Busy = false;
                    return;
                }
                m_Busy = true;
                enable = true;
                // An index of -1 means clear all rows; m_Busy is already set at this point, so
                // ClearRowData's own wait loop runs its full count before it clears.
                if (rowIndex == -1)
                {
                    ClearRowData();
                    m_Busy = false;
                    return;
                }
                ArrayList objRow = new ArrayList();
                int cntCol = (int)m_objTable.GetTotalRows(); ;
  
                RowIndex = rowIndex;

                // Reads the row at rowIndex and leaves RowIndex at rowIndex + 1.
                objRow = m_objTable.GetTableRow(RowIndex++);
                GridRow row = new GridRow();

                // Starts at element 1 and pairs element i with column metadata i - 1, so a table
                // row of 4 elements gives 3 grid cells.
                for (int i = 1; i < objRow.Count; i++)
                {
                    // Custom types are recognised by the text CUSTOM in the type name; an unknown
                    // custom type falls through to a plain text cell further down.
                    if (m_objTable.ColumsMetaData[i-1].Type.ToString().Contains("CUSTOM"))
                    {
                        if (m_objTable.ColumsMetaData[i - 1].Type == ResultsTableField.CUSTOM_BUTTON)
                        {
                            // For each custom editor type, an edit control is made only to carry
                            // the value through its EditorCell; only the string reaches the row
                            // cell, and the editor shown comes from the column type set in
                            // GetColumnType.
                            row.Cells.Add(new GridCell());
                            GridButtonXEditControl edit = new GridButtonXEditControl();
                            edit.EditorCell = new GridCell();
                            edit.EditorCell.Value = objRow[i].ToString();
                            row.Cells[i-1].Value = edit.EditorCell.Value;
                        }
                        else if (m_objTable.ColumsMetaData[i - 1].Type == ResultsTableField.CUSTOM_CHECKBOX)
                        {
                            row.Cells.Add(new GridCell());
                            GridCheckBoxXEditControl edit = new GridCheckBoxXEditControl();
                            edit.EditorCell = new GridCell();
                            edit.EditorCell.Value = objRow[i].ToString();
                            row.Cells[i - 1].Value = edit.EditorCell.Value;
                        }
                        else if (m_objTable.ColumsMetaData[i - 1].Type == ResultsTableField.CUSTOM_COMBOBOX)
                        {
                            row.Cells.Add(new GridCell());
                            GridComboBoxExEditControl edit = new GridComboBoxExEditControl();
                            edit.EditorCell = new GridCell();
                            edit.EditorCell.Value = objRow[i].ToString();
                            row.Cells[i - 1].Value = edit.EditorCell.Value;
                        }
                        else if(m_objTable.ColumsMetaData[i - 1].Type == ResultsTableField.CUSTOM_PROGRESSBAR)
                        {
                            row.Cells.Add(new GridCell());
                            GridProgressBarXEditControl edit = new GridProgressBarXEditControl();
                            edit.EditorCell = new GridCell();
                            edit.EditorCell.Value = objRow[i].ToString();
                            row.Cells[i - 1].Value = edit.EditorCell.Value;
                        }
                        else
                        {
                            row.Cells.Add(new GridCell(objRow[i].ToString()));
                        }
                    }
                    else if (m_objTable.ColumsMetaData[i-1].Type != ResultsTableField.SUB_TABLE)
                    {
                        row.Cells.Add(new GridCell(objRow[i].ToString()));
                    }
                    else
                    {
                        // A failure while building the sub-table is logged and the row is still
                        // added, without its nested panel.
                        try
                        {
                            // Keeps the row's SubTable in the field; after the loop the field
                            // holds the sub-table of the last such column read.
                            m_objSubTable = null;
                            m_objSubTable = (SubTable)objRow[i];
                            GridPanel gp = new GridPanel();
                            gp.ShowRowHeaders = false;
                            gp.SelectionGranularity = SelectionGranularity.Row;
                            for (int j = 0; j < m_objSubTable.ColumnHeaders.Count; j++)
                            {    
                                GridColumn Gr = new GridColumn(m_objSubTable.ColumnHeaders[j].ToString());

                                // Uses a fixed width of 200 when the sub-table lists no column
                                // widths, and fills the panel width otherwise; the listed widths
                                // themselves are not applied.
                                if (m_objSubTable.ColumnWidth.Count == 0)
                                {
                                    Gr.Width = 200;
                                }
                                else
                                {
                                    Gr.AutoSizeMode = ColumnAutoSizeMode.Fill;
                                }
                                gp.Columns.Add(Gr);
                            }
                            gp.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 8.75F, FontStyle.Regular);
                            ArrayList Rows = m_objSubTable.Rows;

                            for (int k = 0; k < Rows.Count; k++)
                            {
                                // Each sub-table row is itself an ArrayList of cell values, turned
                                // into text cells.
                                ArrayList Temprows = (ArrayList)Rows[k];
                                GridRow rw = new GridRow();
                                for (int j = 0; j < Temprows.Count;j++)
                                {
                                    try
                                    {
                                        rw.Cells.Add(new GridCell(Temprows[j].ToString()));
                                    }
                                    catch (Exception ex)
                                    {
                                        m_Host.WriteToDebugLogger(DebugModeType.Error, "UpdateDatagridview -> Internal check1" + ex.ToString());
                                    }
                                }
                                gp.Rows.Add(rw);
                            }
                            // The name carries the table row index so that UpdateCellValue can
                            // find this panel with FindGridPanel; the row is appended at the
                            // bottom, so the name matches the grid position only when rows arrive
                            // as 0, 1, 2 in order.
                            gp.Name = "SubTable_" + rowIndex.ToString();
                            row.Rows.Add(gp);
                            // Tree buttons and lines let the user expand and collapse nested
                            // sub-table panels.
                            sdgvTestList.PrimaryGrid.ShowTreeButton = true;
                            sdgvTestList.PrimaryGrid.ShowTreeButtons = true;
                            sdgvTestList.PrimaryGrid.ShowTreeLines = true;
                        }
                        catch (Exception ex)
                        {
                            m_Host.WriteToDebugLogger(DebugModeType.Error, "UpdateDatagridview -> Internal check2" + ex.ToString());
                        }
                    }
                }

                // The row is added to the grid before Expanded is set, so the ExpandRows setting
                // applies to the row already shown.
                sdgvTestList.PrimaryGrid.Rows.Add(row);
                row.Expanded = this.ExpandRows;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAFlashResultsPanel : UpdateDatagridview ->", ex);
            }
            m_Busy = false;
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Update Data GridView End");
        }

        /// <summary>
        /// Rebuilds table row rowIndex and puts it in place of the grid row at the same position,
        /// so a changed table row shows without touching the other rows.
        /// </summary>
        public void EditDatagridView(bool enable, int rowIndex)
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            try
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Update Data GridView Called");

                // Same stop check and -1 clear as in UpdateDatagridview.
                if (m_Host.StopRunSequence)
                {
                    m_Busy = false;
                    return;
                }
                m_Busy = true;
                enable = true;
                if (rowIndex == -1)
                {
                    ClearRowData();
                    m_Busy = false;
                    return;
                }
                ArrayList objRow = new ArrayList();
                int cntCol = (int)m_objTable.GetTotalRows(); ;


                objRow = m_objTable.GetTableRow(rowIndex);
                GridRow row = new GridRow();

                // Unlike UpdateDatagridview, custom column types get no special handling here and
                // every non-sub-table value becomes a plain text cell.
                for (int i = 1; i < objRow.Count; i++)
                {
                    if (m_objTable.ColumsMetaData[i - 1].Type != ResultsTableField.SUB_TABLE)
                    {
                        row.Cells.Add(new GridCell(objRow[i].ToString()));
                    }
                    else
                    {
                        try
                        {
                            m_objSubTable = null;
                            m_objSubTable = (SubTable)objRow[i];
                            // Nested panel built like the one in UpdateDatagridview, but row
                            // headers are left on and every column has a fixed width of 200.
                            GridPanel gp = new GridPanel();
                            gp.SelectionGranularity = SelectionGranularity.Row;
                            for (int j = 0; j < m_objSubTable.ColumnHeaders.Count; j++)
                            {
                                GridColumn Gr = new GridColumn(m_objSubTable.ColumnHeaders[j].ToString());
                                Gr.Width = 200;
                                gp.Columns.Add(Gr);
                            }
                            gp.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 8.75F, FontStyle.Regular);
                            ArrayList Rows = m_objSubTable.Rows;

                            for (int k = 0; k < Rows.Count; k++)
                            {
                                ArrayList Temprows = (ArrayList)Rows[k];
                                GridRow rw = new GridRow();
                                for (int j = 0; j < Temprows.Count; j++)
                                {
                                    try
                                    {
                                        rw.Cells.Add(new GridCell(Temprows[j].ToString()));
                                    }
                                    catch (Exception ex)
                                    {
                                        m_Host.WriteToDebugLogger(DebugModeType.Error, "UpdateDatagridview -> Internal check1" + ex.ToString());
                                    }
                                }
                                gp.Rows.Add(rw);
                            }
                            // Reuses the "SubTable_" plus index name, so UpdateCellValue finds the
                            // rebuilt panel.
                            gp.Name = "SubTable_" + rowIndex.ToString();
                            row.Rows.Add(gp);
                            sdgvTestList.PrimaryGrid.ShowTreeButton = true;
                            sdgvTestList.PrimaryGrid.ShowTreeButtons = true;
                            sdgvTestList.PrimaryGrid.ShowTreeLines = true;
                        }
                        catch (Exception ex)
                        {
                            m_Host.WriteToDebugLogger(DebugModeType.Error, "UpdateDatagridview -> Internal check2" + ex.ToString());
                        }
                    }
                }

                // Remove then insert keeps the row at the same position; an index outside the grid
                // makes RemoveAt throw, which is logged and leaves the grid as it was.
                sdgvTestList.PrimaryGrid.Rows.RemoveAt(rowIndex);
                sdgvTestList.PrimaryGrid.Rows.Insert(rowIndex, row);
                row.Expanded = this.ExpandRows;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAFlashResultsPanel : EditDatagridView ->", ex);
            }
            m_Busy = false;
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Update Data GridView End");
        }

        /// <summary>
        /// Fills a virtual row on demand by finding the table through the grid's own name, which
        /// LoadGridView sets to the table name.
        /// </summary>
        private void sdgvTestList_LoadVirtualRow(object sender, GridVirtualRowEventArgs e)
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            m_Busy = true;
            try
            {
                GridRow gridRow = e.GridRow;
                GridPanel gridPanel = e.GridPanel;
                int rowIndex = gridRow.Index;
                string tabelname = ((SuperGridControl)(sender)).Name.ToString();
                // The host's ResultsKeeper resolves the name back to a results table.
                IResultsTable table = m_Host.ResultsKeeper.GetTable(tabelname);
                ArrayList Rows = new ArrayList();
                Rows = table.GetTableRow(rowIndex);
                if (Rows != null)
                {
                    // Here element j goes to cell j, starting from element 0, unlike the row
                    // builders above that skip element 0; a null row leaves the cells as they are.
                    for (int j = 0; j < Rows.Count; j++)
                    {
                        gridRow.Cells[j].Value = Rows[j].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAFlashResultsPanel : UpdateDatagridview -> sdgvTestList_LoadVirtualRow", ex);
            }
            m_Busy = false;
        }

        /// <summary>
        /// Builds the grid columns from the table metadata on the first successful call only; later
        /// calls just take and release the busy flag.
        /// </summary>
        public void LoadGridView()
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            m_Busy = true;
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "LoadGridView Started");
            try
            {
                // Once updateonlyrow is true the columns stay; if building throws first, the flag
                // stays false and a later call tries again.
                if (!updateonlyrow)
                {
                    IResultsTable objTable = m_objTable;

                    // The grid takes the table's name so that sdgvTestList_LoadVirtualRow can look
                    // the table up through ResultsKeeper.
                    sdgvTestList.Name = m_objTable.Name;
                    ResPanel = sdgvTestList.PrimaryGrid;
                    sdgvTestList.VScrollBar.Enabled = true;
                    sdgvTestList.VScrollBarVisible = true;

                    ResPanel.FilterMatchType = FilterMatchType.Wildcards;
                    ResPanel.SortLevel = SortLevel.All;
                    ResPanel.RowHeaderWidth = 0;
                    ResPanel.MultiSelect = false;
                    ResPanel.SelectionGranularity = SelectionGranularity.RowWithCellHighlight;
                    ResPanel.AllowRowResize = true;
                    ResPanel.AutoGenerateColumns = false;
                    // Fill mode splits the grid width among visible columns by FillWeight, which
                    // the name checks below adjust.
                    ResPanel.ColumnAutoSizeMode = ColumnAutoSizeMode.Fill;
                    List<ResultsColumnMetaData> ColumsMetaData = objTable.ColumsMetaData;

                    for (int i = 0; i < ColumsMetaData.Count; i++)
                    {
                        GridColumn gc = new GridColumn();
                        gc.HeaderText = ColumsMetaData[i].DisplayName;
                        gc.Name = ColumsMetaData[i].Name;
                        gc.Visible = ColumsMetaData[i].Visible;
                        // Columns start read-only; only custom types are made editable and given
                        // an editor type.
                        gc.ReadOnly = true;
                        if (ColumsMetaData[i].Type.ToString().Contains("CUSTOM"))
                        {
                            gc.ReadOnly = false;
                            gc.EditControl.EditorCell.AllowEdit = true;
                            GetColumnType(gc, ColumsMetaData[i]);
                        }
                        // Relative widths by column name: with only Index, TestName, Result and
                        // PassFail, their weights 25, 150, 30 and 30 give TestName 150 of 235
                        // parts of the width.
                        if (gc.Name == "Index")
                        {
                            gc.FillWeight = 25;
                        }
                        else if (gc.Name == "TestName")
                        {
                            gc.FillWeight = 150;
                        }
                        else if (gc.Name == "Result")
                        {
                            gc.FillWeight = 30;
                        }
                        else if (gc.Name == "PassFail")
                        {
                            gc.FillWeight = 30;
                        }
                        ResPanel.Columns.Add(gc);
                    }

                    this.sdgvTestList.BringToFront();
                    ResPanel.ColumnDragBehavior = ColumnDragBehavior.DragAndDrop;
                    // Marks the columns as built so later calls skip this block.
                    updateonlyrow = true;
                }        
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "pnlResults : LoadGridView() - ", ex);
            }
            m_Busy = false;
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "LoadGridView End");
        }

        /// <summary>
        /// Sets the editor type of a column from its metadata type
        /// </summary>
        /// <param name="column"></param>
        /// <param name="resultsColumnMetaData"></param>
        private void GetColumnType(GridColumn column, ResultsColumnMetaData resultsColumnMetaData)
        {
            try
            {
                // Only the four custom types get an editor; any other type, including another
                // custom one, keeps the column's default editor.
                switch (resultsColumnMetaData.Type)
                {
                    case ResultsTableField.CUSTOM_BUTTON:
                        column.EditorType = typeof(GridButtonXEditControl);
                        break;
                    case ResultsTableField.CUSTOM_CHECKBOX:
                        column.EditorType = typeof(GridCheckBoxXEditControl);
                        break;
                    case ResultsTableField.CUSTOM_COMBOBOX:
                        column.EditorType = typeof(GridComboBoxExEditControl);
                        break;
                    case ResultsTableField.CUSTOM_PROGRESSBAR:
                        column.EditorType = typeof(GridProgressBarXEditControl);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "pnlResults : GetColumnType() - ", ex);
            }
        }

        /// <summary>
        /// Adds a second, empty SuperGrid filling the results panel; it always returns true, even
        /// when creating the grid throws and is logged.
        /// </summary>
        public bool AddResultsGrid(IResultsTable tableName)
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Add Results Grid start"); 
            m_Busy = true;
            bool rt = true;
            try
            {
                // A new control is made on every call, and each is added to PanResultTable, so
                // repeated calls stack grids in the same panel.
                this.objsdgvTestResult = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
                this.objsdgvTestResult.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
                this.objsdgvTestResult.Location = new System.Drawing.Point(12, 18);
                // This grid is named "sdgvPacket", a name that differs from the table name
                // sdgvTestList is given.
                this.objsdgvTestResult.Name = "sdgvPacket";
                this.objsdgvTestResult.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.Select;
                this.objsdgvTestResult.PrimaryGrid.FilterMatchType = DevComponents.DotNetBar.SuperGrid.FilterMatchType.Wildcards;
                this.objsdgvTestResult.PrimaryGrid.UseAlternateRowStyle = true;
                this.objsdgvTestResult.Size = new System.Drawing.Size(252, 218);
                this.objsdgvTestResult.TabIndex = 1;
                this.objsdgvTestResult.Text = "superGridControl1";
                this.PanResultTable.Controls.Add(this.objsdgvTestResult);
                this.objsdgvTestResult.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "AddResultsGrid", ex);
            }
            m_Busy = false;
            m_Host.WriteToDebugLogger(DebugModeType.STATUS, "Add Results Grid End");
            return rt;
        }

        /// <summary>
        /// Removes every row from the main grid but keeps the columns, so LoadGridView does not
        /// have to run again before new rows arrive.
        /// </summary>
        public void ClearRowData()
        {
            if (m_Busy)
            {
                int cnt = 0;
                do
                {
                    Thread.Sleep(SLEEP_TIME);
                    cnt++;
                }
                while (m_Busy && cnt < MAX_WAIT);
            }

            m_Busy = true;
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Clear Row Data Start"); 
            try
            {
                // Clearing the rows also drops their nested sub-table panels, so UpdateCellValue
                // finds no "SubTable_" panel until the rows are added again.
                sdgvTestList.PrimaryGrid.Rows.Clear();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAFlashResultsPanel : ClearRowData() ->", ex);
            }
            m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Clear Row Data End");
            m_Busy = false;
        }
        #endregion

    }
}
