/*
 * Shows rows from one of four sources in a DevComponents SuperGridControl and lets the user filter
 * by values in chosen columns. The sources are a host results table, a list of row lists, a list
 * of rows that point into a results table, and bus segments. Each Load method records the source
 * in SourceMode, builds the columns and the filter-column map, hooks a LoadVirtualRow handler in
 * virtual mode, and then calls InitializeBRIVATRASuperGrid, which enables filtering only when some
 * column is filterable. Opening a filter popup fills m_FilterColumnData (column, then cell text,
 * then row keys), loading the popup turns those values into buttons, and clicking one computes
 * m_FilteredRowIndex and swaps in the mode's filtered handler. 'Show All' restores the unfiltered
 * handler and the full row count, and most methods log their errors to the host instead of
 * throwing.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AppFrameWork
{
    /// <summary>
    /// The constructor only builds the child grid. Nothing shows until a Load method is called with
    /// a Host, and the catch blocks then use that Host as their logger.
    /// </summary>
    public class BRIVATRASuperGrid : UserControl
    {
        /// <summary>
        /// Set by InitializeBRIVATRASuperGrid. The other methods reach the panel through
        /// BRIVATRAGrid.PrimaryGrid instead.
        /// </summary>
        GridPanel PrimaryGrid;

        /// <summary>
        /// Filter index: display name of a filterable column, then the text of each distinct cell
        /// value in it, then the row keys holding that value. In table and array modes a key is the
        /// integer in the row's first cell. In bus mode it is the element index.
        /// </summary>
        Dictionary<string, Dictionary<string, List<long>>> m_FilterColumnData = new Dictionary<string, Dictionary<string, List<long>>>();
        /// <summary>
        /// Display name of a filterable column mapped to that column's position in the row data,
        /// hidden columns included. If this map is empty, InitializeBRIVATRASuperGrid leaves
        /// filtering off.
        /// </summary>
        Dictionary<string, int> m_GridColumnNamesForFiltering = new Dictionary<string, int>();

        /// <summary>
        /// One segment per grid column, in column order, so cell i of a row comes from
        /// m_BusSegments[i].
        /// </summary>
        List<IBusSegment> m_BusSegments = new List<IBusSegment>();
        /// <summary>
        /// Value names whose buttons are currently selected. The popup re-checks these buttons when
        /// it loads, and clicking one of them again deselects it.
        /// </summary>
        HashSet<string> m_PreviousButtonName = new HashSet<string>();
        /// <summary>
        /// Header of the column whose popup loaded last. Button clicks look up values under this
        /// column.
        /// </summary>
        string m_ClickedColumnName = "";
        /// <summary>
        /// Popup panels that have taken part in the current filter. Their Name is the column
        /// header, which the click handler uses both to detect a second pick in the same column and
        /// to index m_FilterColumnData.
        /// </summary>
        HashSet<ItemPanel> m_PreviousFilterPanel = new HashSet<ItemPanel>();
        /// <summary>
        /// Selected value names from all columns, with no column attached. Each panel's column is
        /// probed for every name with ContainsKey when the filter is recomputed.
        /// </summary>
        HashSet<string> m_PreviousFilterName = new HashSet<string>();

        /// <summary>
        /// Row count that 'Show All' restores in bus mode. The caller of LoadBusSegmentsIntoGrid
        /// supplies it.
        /// </summary>
        int m_TotalBusSegmentsCount;
        /// <summary>
        /// Chooses which pair of row handlers (unfiltered and filtered) is swapped in and how
        /// CollectFilteringData reads the source.
        /// </summary>
        BRIVATRASuperGridSourceMode SourceMode;

        /// <summary>
        /// Keys of the rows that pass the current filter, kept in ascending order by the sorted
        /// set.
        /// </summary>
        SortedSet<long> m_FilteredRowIndex = new SortedSet<long>();
        /// <summary>
        /// Indexable copy of m_FilteredRowIndex. The filtered handlers read entry n to serve grid
        /// row n.
        /// </summary>
        ArrayList m_ArrayOfFilteredRowIndex = new ArrayList();

        /// <summary>
        /// Provides the results keeper, the bus and the debug logger. The Load methods assign it.
        /// </summary>
        public Host m_HostRef;

        /// <summary>
        /// Table used by the IRESULT_TABLE and ARRAYLIST_OF_ROW_INDEX modes to fetch row values.
        /// </summary>
        IResultsTable m_IResultTable;

        /// <summary>
        /// Column whose TestResult value colours the row. -1 turns colouring off.
        /// </summary>
        int m_RowColoringColumnIndex;
        /// <summary>
        /// Private copy of the caller's rows in the two ArrayList modes. It stays null until one of
        /// those modes is loaded.
        /// </summary>
        ArrayList m_RowsArrayList;

        /// <summary>
        /// Position, inside each row list of ARRAYLIST_OF_ROW_INDEX mode, of the element that holds
        /// the results-table row number. The elements after it fill the extra grid columns.
        /// </summary>
        int m_IndexofRowIndex;
        /// <summary>
        /// Name of the filter button clicked last. It is the cell text, or 'Show All'.
        /// </summary>
        string m_FilterName;


        /// <summary>
        /// Created in InitializeComponent. The Load methods overwrite its Name with the table name,
        /// and FilterVirtualRow and 'Show All' use that Name to fetch the table again from
        /// ResultsKeeper.
        /// </summary>
        public DevComponents.DotNetBar.SuperGrid.SuperGridControl BRIVATRAGrid;

        //Extra
        bool m_NeedFilteringData = true;
        /// <summary>
        /// First bus element index of the next 10000-element chunk that CollectFilteringData will
        /// read.
        /// </summary>
        int m_PrevIndex = 0;

        private IContainer components = null;

        /// <summary>
        /// Columns, handlers and data come later through one of the Load methods.
        /// </summary>
        public BRIVATRASuperGrid()
        {
            InitializeComponent();
        }

        #region BRIVATRASuperGrid_Initialization

        /// <summary>
        /// Resets the grid rows and all filter state so that a new load starts with no selections.
        /// The callers add their new columns after this call.
        /// </summary>
        public void ClearGridContents()
        {
            try
            {
                BRIVATRAGrid.PrimaryGrid.ClearAll();
                // Because the filter maps are reset below, the next popup opening rebuilds them
                // from the new source.
                BRIVATRAGrid.PrimaryGrid.Rows.Clear();

                m_GridColumnNamesForFiltering.Clear();
                m_PreviousButtonName.Clear();
                m_FilterColumnData = new Dictionary<string, Dictionary<string, List<long>>>();
                m_NeedFilteringData = true;
                m_PreviousFilterPanel.Clear();
                m_PreviousFilterName.Clear();
                m_FilterName = "";
                m_ClickedColumnName = "";
                m_FilteredRowIndex.Clear();
                // Makes bus-mode value collection restart at element 0.
                m_PrevIndex = 0;

                // m_RowsArrayList is null until an ArrayList mode has been loaded. In that case
                // this line throws after everything above has been reset, and the exception is
                // only logged.
                m_RowsArrayList.Clear();

            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | ClearBRIVATRASuperGrid() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// Subscribed to the host's run-button delegate, so each run empties the visible rows.
        /// Columns, the source, the handlers and the filter maps are kept.
        /// </summary>
        public void ClearGridRows()
        {
            try
            {
                BRIVATRAGrid.PrimaryGrid.VirtualRowCount = 0;
                BRIVATRAGrid.PrimaryGrid.Rows.Clear();
                BRIVATRAGrid.PrimaryGrid.VirtualRows.Clear();
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | ClearGridRows() -> " + ex.ToString());
            }
        }
        /// <summary>
        /// Applies the shared grid settings and wires the filter popups. Each Load method calls it
        /// last, after SourceMode and m_GridColumnNamesForFiltering are final, because both decide
        /// what gets wired here.
        /// </summary>
        public void InitializeBRIVATRASuperGrid()
        {
            try
            {
                PrimaryGrid = BRIVATRAGrid.PrimaryGrid;
                // Every call adds ClearGridRows to the host delegate.
                if (m_HostRef.DelegateRunButtonClick == null)
                    m_HostRef.DelegateRunButtonClick = new DelegateOnRunButtonClick(ClearGridRows);
                else
                    this.m_HostRef.DelegateRunButtonClick += new DelegateOnRunButtonClick(ClearGridRows);

                BRIVATRAGrid.PrimaryGrid.AutoGenerateColumns = false;

                // Filtering and the popup handlers are switched on only when at least one column
                // is filterable. A source with no filter columns therefore gets no popups at all.
                if (m_GridColumnNamesForFiltering.Count != 0)
                {
                    BRIVATRAGrid.PrimaryGrid.EnableRowFiltering = true;
                    BRIVATRAGrid.PrimaryGrid.EnableColumnFiltering = true;
                    BRIVATRAGrid.PrimaryGrid.EnableFiltering = true;

                    // The same three popup handlers are attached in every source mode. The
                    // handlers themselves branch on SourceMode.
                    if (SourceMode == BRIVATRASuperGridSourceMode.IRESULT_TABLE)
                    {
                        BRIVATRAGrid.FilterPopupOpening += new EventHandler<GridFilterPopupOpeningEventArgs>(BRIVATRASuperGridController_FilterPopupOpening);
                        BRIVATRAGrid.FilterPopupLoaded += new EventHandler<GridFilterPopupLoadedEventArgs>(BRIVATRASuperGridController_FilterPopupLoaded);
                        BRIVATRAGrid.FilterPopupClosing += new EventHandler<GridFilterPopupClosingEventArgs>(BRIVATRASuperGridController_FilterPopupClosing);
                    }
                    else if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROWS)
                    {
                        BRIVATRAGrid.FilterPopupOpening += new EventHandler<GridFilterPopupOpeningEventArgs>(BRIVATRASuperGridController_FilterPopupOpening);
                        BRIVATRAGrid.FilterPopupLoaded += new EventHandler<GridFilterPopupLoadedEventArgs>(BRIVATRASuperGridController_FilterPopupLoaded);
                        BRIVATRAGrid.FilterPopupClosing += new EventHandler<GridFilterPopupClosingEventArgs>(BRIVATRASuperGridController_FilterPopupClosing);
                    }
                    else if (SourceMode == BRIVATRASuperGridSourceMode.BUS_SEGMENT)
                    {
                        BRIVATRAGrid.FilterPopupOpening += new EventHandler<GridFilterPopupOpeningEventArgs>(BRIVATRASuperGridController_FilterPopupOpening);
                        BRIVATRAGrid.FilterPopupLoaded += new EventHandler<GridFilterPopupLoadedEventArgs>(BRIVATRASuperGridController_FilterPopupLoaded);
                        BRIVATRAGrid.FilterPopupClosing += new EventHandler<GridFilterPopupClosingEventArgs>(BRIVATRASuperGridController_FilterPopupClosing);
                    }
                    else if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROW_INDEX)
                    {
                        BRIVATRAGrid.FilterPopupOpening += new EventHandler<GridFilterPopupOpeningEventArgs>(BRIVATRASuperGridController_FilterPopupOpening);
                        BRIVATRAGrid.FilterPopupLoaded += new EventHandler<GridFilterPopupLoadedEventArgs>(BRIVATRASuperGridController_FilterPopupLoaded);
                        BRIVATRAGrid.FilterPopupClosing += new EventHandler<GridFilterPopupClosingEventArgs>(BRIVATRASuperGridController_FilterPopupClosing);
                    }

                }

                // Arial 9.75pt is the default cell font. Per-cell background colours from
                // UpdateCellColor are set on top of it.
                BRIVATRAGrid.DefaultVisualStyles.CellStyles.Default.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                BRIVATRAGrid.PrimaryGrid.AutoGenerateColumns = false;
                BRIVATRAGrid.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
                // Header clicks do nothing, so rows are never re-sorted in a way that would break
                // the row-index mapping of the virtual handlers.
                BRIVATRAGrid.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
                BRIVATRAGrid.PrimaryGrid.AllowEdit = false;
                BRIVATRAGrid.PrimaryGrid.UseAlternateRowStyle = true;
                BRIVATRAGrid.PrimaryGrid.ShowRowHeaders = false;

                BRIVATRAGrid.PrimaryGrid.ColumnHeader.RowHeight = 25;
                BRIVATRAGrid.PrimaryGrid.MultiSelect = false;
                BRIVATRAGrid.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
                BRIVATRAGrid.PrimaryGrid.AllowRowResize = true;
                BRIVATRAGrid.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
                m_NeedFilteringData = true;
                // Dropping any materialised rows makes the grid request them again through
                // whatever LoadVirtualRow handler is attached now.
                BRIVATRAGrid.PrimaryGrid.Rows.Clear();
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | InitializeBRIVATRASuperGrid() -> " + ex.ToString());
            }
        }
        #endregion

        #region Load_IResultsTable
        /// <summary>
        /// Paints the background of every cell in the row, the colouring column included, in the
        /// given colour. columnIndex is painted first and is then covered again by the loop.
        /// </summary>
        private void UpdateCellColor(GridRow gridRow, int columnIndex, Color color)
        {
            try
            {
                gridRow.Cells[columnIndex].CellStyles.Default.Background.Color1 = color;
                for (int colIndex = 0; colIndex < gridRow.Cells.Count; colIndex++)
                {
                    gridRow.Cells[colIndex].CellStyles.Default.Background.Color1 = color;
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | UpdateCellColor() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// Shows rows that each point at a results-table row through the element at
        /// IndexOfRowIndex, followed by extra values for additional columns. The columns come from
        /// ColumnMetaData. ColumnNamesForFiltering, if given, replaces the filter columns taken
        /// from the metadata. The coloring column defaults to 8.
        /// </summary>
        public void LoadIndexArrayListIntoGrid(string MainTableName, ArrayList RowIndexList, bool VirtulaMode, Host HostRef,
                                               List<ResultsColumnMetaData> ColumnMetaData = null, int ColoringColumnIndex = 8,
                                               Dictionary<string, int> ColumnNamesForFiltering = null, int IndexOfRowIndex = 0)
        {
            try
            {
                SourceMode = BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROW_INDEX;
                this.m_HostRef = HostRef;
                // Clearing runs before m_RowsArrayList is reassigned, so it empties the previous
                // copy and not the new one.
                ClearGridContents();
                BRIVATRAGrid.Name = MainTableName;
                m_IResultTable = m_HostRef.ResultsKeeper.GetTable(MainTableName);
                m_IndexofRowIndex = IndexOfRowIndex;
                // ArrayList's copy constructor copies the outer list only. The inner row lists are
                // shared with the caller.
                m_RowsArrayList = new ArrayList(RowIndexList);
                m_RowColoringColumnIndex = ColoringColumnIndex;

                int columnIndex = 0;
                // ColumnMetaData has to be supplied. With its null default this loop throws, and
                // the catch logs the error before any column or handler has been set up.
                foreach (var attributes in ColumnMetaData)
                {
                    GridColumn column = new GridColumn
                    {
                        ToolTip = attributes.DisplayName,
                        HeaderText = attributes.DisplayName,
                        FillWeight = attributes.ColumnWidth,
                        Name = attributes.Name,
                        Visible = attributes.Visible,
                        ReadOnly = true
                    };

                    column.CellStyles.Default.Alignment = attributes.ColumnAlignment;

                    if (attributes.IsFilterdColumn)
                    {
                        // columnIndex counts every metadata column, visible or not, so it matches
                        // the position of the value in the row data. A second filterable column
                        // with the same display name makes Add throw, and the catch then skips the
                        // remaining columns and initialisation.
                        m_GridColumnNamesForFiltering.Add(attributes.DisplayName, columnIndex);
                    }

                    BRIVATRAGrid.PrimaryGrid.Columns.Add(column);
                    columnIndex++;
                }
                // Without virtual mode this method adds columns only; no rows are created here.
                if (VirtulaMode)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromRowIndexArray);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromRowIndexArray);
                    // The filtered handler is detached so that a filter from an earlier load no
                    // longer serves rows.
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromRowIndexArray);
                    if (BRIVATRAGrid.PrimaryGrid.VirtualMode == false)
                    {
                        BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromRowIndexArray);
                        BRIVATRAGrid.PrimaryGrid.VirtualMode = true;
                    }
                    // The grid requests rows 0 to Count-1, and each index is looked up in
                    // m_RowsArrayList.
                    BRIVATRAGrid.PrimaryGrid.VirtualRowCount = RowIndexList.Count;
                }

                // Applied after the column loop, so a supplied map overrides the filterable flags
                // in the metadata.
                if (ColumnNamesForFiltering != null)
                    m_GridColumnNamesForFiltering = new Dictionary<string, int>(ColumnNamesForFiltering);

                this.InitializeBRIVATRASuperGrid();
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadIndexArrayListIntoGrid() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// Fills grid row n from m_RowsArrayList[n]. The table row named by its index element
        /// supplies the first cells, and the elements after the index element supply the extra
        /// columns.
        /// </summary>
        private void LoadVirtualRowFromRowIndexArray(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GridRow gridRow = e.GridRow;
                int index = gridRow.Index;

                double tempRowIndex = 0; 
                IList values = new ArrayList();

                // Entries that are not ArrayLists leave the row empty.
                if (m_RowsArrayList[index].GetType() == typeof(ArrayList))
                {
                    // Parsing as double accepts either integer or decimal text, and the cast drops
                    // any fraction. When parsing fails, tempRowIndex is 0, so table row 0 is
                    // shown.
                    double.TryParse(((ArrayList)m_RowsArrayList[index])[m_IndexofRowIndex].ToString(), out tempRowIndex);
                    values = m_IResultTable.GetTableRow((int)tempRowIndex);
                    if (values != null)
                    {
                        // Writes cells 0 to Count-2 from the table row; cell Count-1 is not
                        // written by this loop.
                        for (int i = 0; i < m_IResultTable.ColumsMetaData.Count - 1; i++)
                        {
                            gridRow.Cells[i].Value = values[i];
                        }
                        // Example: with 5 metadata columns, 7 grid columns and IndexOfRowIndex 0,
                        // cells 5 and 6 get row elements 1 and 2.
                        int j = m_IndexofRowIndex;
                        for (int i = m_IResultTable.ColumsMetaData.Count; i < BRIVATRAGrid.PrimaryGrid.Columns.Count; i++)
                        {
                            gridRow.Cells[i].Value = ((ArrayList)m_RowsArrayList[index])[++j];
                        }

                        if (m_RowColoringColumnIndex != -1)
                        {
                            // Case-insensitive enum parse of the cell text. Text that names no
                            // TestResult throws, and the catch logs it, leaving the row filled but
                            // uncoloured.
                            TestResult resultValue = (TestResult)Enum.Parse(typeof(TestResult), gridRow[m_RowColoringColumnIndex].Value.ToString(), true);
                            if (resultValue == TestResult.PASS)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.GreenYellow);
                            }
                            else if (resultValue == TestResult.FAIL)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Red);
                            }
                            else if (resultValue == TestResult.SKIPPED)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Orange);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadVirtualRowFromRowIndexArray() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Serves grid row n while a filter is active. It takes key n from
        /// m_ArrayOfFilteredRowIndex, finds the row list whose index element equals that key, and
        /// fills the cells as LoadVirtualRowFromRowIndexArray does.
        /// </summary>
        private void FilterVirtualRowsFromRowIndexArray(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GridRow gridRow = e.GridRow;
                GridPanel gridPanel = e.GridPanel;

                int index = gridRow.Index;
                IList values = new ArrayList();
                IList idx = new ArrayList();

                index = gridRow.Index;
                // Keys come from PopulateFilterDictionary, which stores the integer in the table
                // row's first cell.
                int.TryParse(m_ArrayOfFilteredRowIndex[index].ToString(), out int tableIndex);

                int k = 0;
                // Linear search, so each row costs up to one pass over m_RowsArrayList. The index
                // element must be a boxed long for the cast. If no entry matches, k stops at
                // Count, the indexing below throws, and the row is left blank after the error is
                // logged.
                while (((long)((ArrayList)m_RowsArrayList[k])[m_IndexofRowIndex]) != tableIndex)
                {
                    k++;
                    if (k >= m_RowsArrayList.Count)
                    {
                        break;
                    }
                }
                int idxRowIndex;
                // Reads the table row number from the entry that was found, not from the key
                // itself.
                int.TryParse(((ArrayList)m_RowsArrayList[k])[m_IndexofRowIndex].ToString(), out idxRowIndex);
                values = m_IResultTable.GetTableRow(idxRowIndex);
                if (values != null)
                {
                    for (int i = 0; i < m_IResultTable.ColumsMetaData.Count - 1; i++)
                    {
                        gridRow.Cells[i].Value = values[i];
                    }
                    int j = m_IndexofRowIndex;
                    for (int i = m_IResultTable.ColumsMetaData.Count; i < BRIVATRAGrid.PrimaryGrid.Columns.Count; i++)
                    {
                        gridRow.Cells[i].Value = ((ArrayList)m_RowsArrayList[k])[++j];
                    }

                    if (m_RowColoringColumnIndex != -1)
                    {
                        // Compares the cell text with the enum name, case-sensitively, so values
                        // in other casings stay uncoloured.
                        if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.PASS.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.GreenYellow);
                        }
                        else if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.FAIL.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Red);
                        }
                        else if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.SKIPPED.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Orange);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | FilterVirtualRowsFromRowIndexArray() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Load_TableIntoGrid
        /// <summary>
        /// Resolves the table by name through ResultsKeeper and hands it to the IResultsTable
        /// overload.
        /// </summary>
        public void LoadTabelIntoGrid(string sTableName, bool VirtulaMode, Host HostRef, int ColoringColumnIndex = -1)
        {
            try
            {
                SourceMode = BRIVATRASuperGridSourceMode.IRESULT_TABLE;
                this.m_HostRef = HostRef;
                IResultsTable cTable = m_HostRef.ResultsKeeper.GetTable(sTableName);
                LoadTabelIntoGrid(cTable, VirtulaMode, HostRef, ColoringColumnIndex);
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadTabelIntoGrid() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// Shows a whole results table. The table's column metadata becomes the grid columns, and
        /// its IsFilterdColumn flags are the only source of filter columns in this mode.
        /// </summary>
        public void LoadTabelIntoGrid(IResultsTable cTable, bool VirtulaMode, Host HostRef, int ColoringColumnIndex = -1)
        {
            try
            {
                SourceMode = BRIVATRASuperGridSourceMode.IRESULT_TABLE;
                // Columns from a previous load are removed before the new ones are built.
                BRIVATRAGrid.PrimaryGrid.Columns.Clear();
                ClearGridContents();
                m_RowColoringColumnIndex = ColoringColumnIndex;
                m_IResultTable = cTable;

                this.m_HostRef = HostRef;
                BRIVATRAGrid.Name = m_IResultTable.Name;
                BRIVATRAGrid.PrimaryGrid.Name = m_IResultTable.Name;
                List<ResultsColumnMetaData> columnMetaData = m_IResultTable.ColumsMetaData;

                int columnIndex = 0;
                foreach (var attributes in columnMetaData)
                {
                    GridColumn column = new GridColumn
                    {
                        ToolTip = attributes.DisplayName,
                        HeaderText = attributes.DisplayName,
                        FillWeight = attributes.ColumnWidth,
                        Name = attributes.Name,
                        Visible = attributes.Visible,
                        ReadOnly = true
                    };
                    column.CellStyles.Default.Alignment = attributes.ColumnAlignment;

                    // columnIndex counts hidden columns too, matching the value position in
                    // GetTableRow's list.
                    if (attributes.IsFilterdColumn)
                    {
                        m_GridColumnNamesForFiltering.Add(attributes.DisplayName, columnIndex);
                    }

                    BRIVATRAGrid.PrimaryGrid.Columns.Add(column);
                    columnIndex++;
                }

                if (VirtulaMode)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(this.LoadVirtualRowsIntoGrid);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(this.LoadVirtualRowsIntoGrid);
                    BRIVATRAGrid.PrimaryGrid.VirtualMode = true;
                    // The grid requests every table row, and grid row n is table row n.
                    BRIVATRAGrid.PrimaryGrid.VirtualRowCount = (int)m_IResultTable.GetTotalRows();
                }

                this.InitializeBRIVATRASuperGrid();
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadTabelIntoGrid() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// Fills grid row n with GetTableRow(n). Cells are written by position, and values[i] goes
        /// into column i.
        /// </summary>
        private void LoadVirtualRowsIntoGrid(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GridRow gridRow = e.GridRow;
                int index = gridRow.Index;
                IList values = new ArrayList();
                values = m_IResultTable.GetTableRow(index);
                if (values != null)
                {
                    for (int i = 0; i < values.Count; i++)
                    {
                        // Each cell is guarded on its own, so one value the cell rejects does not
                        // leave the rest of the row empty.
                        try
                        {
                            gridRow.Cells[i].Value = values[i];
                        }
                        catch (Exception ex)
                        {
                            m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadVirtualRowsIntoGrid() -> " + ex.ToString());
                        }
                    }

                    if (m_RowColoringColumnIndex != -1)
                    {
                        // The value must be a boxed TestResult for the casts below. Any other type
                        // throws, and the outer catch logs it, leaving the row uncoloured.
                        if (gridRow[m_RowColoringColumnIndex].Value != null && gridRow[m_RowColoringColumnIndex].Value != "")
                        {
                            if ((TestResult)gridRow[m_RowColoringColumnIndex].Value == TestResult.PASS)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.GreenYellow);
                            }
                            else if ((TestResult)gridRow[m_RowColoringColumnIndex].Value == TestResult.FAIL)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Red);
                            }
                            else if ((TestResult)gridRow[m_RowColoringColumnIndex].Value == TestResult.SKIPPED)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Orange);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadVirtualRowsIntoGrid() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Filter

        /// <summary>
        /// Filtered handler for table mode. Grid row n shows the table row whose position equals
        /// filter key n, because the key is passed to GetTableRow as a row number.
        /// </summary>
        private void FilterVirtualRow(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GridRow gridRow = e.GridRow;
                GridPanel gridPanel = e.GridPanel;

                int index = gridRow.Index;
                // Fetches the table again through the grid's Name, which the Load methods set to
                // the table's name.
                IResultsTable resultTable = this.m_HostRef.ResultsKeeper.GetTable(BRIVATRAGrid.Name);
                IList values = new ArrayList();
                IList idx = new ArrayList();

                index = gridRow.Index;
                int.TryParse(m_ArrayOfFilteredRowIndex[index].ToString(), out int tableIndex);
                values = resultTable.GetTableRow(tableIndex);

                if (values != null)
                {
                    for (int i = 0; i < values.Count; i++)
                    {

                        // Cells receive strings here, which is why colouring compares text. A null
                        // value throws, and the catch logs it, leaving the rest of that row
                        // unfilled.
                        gridRow.Cells[i].Value = values[i].ToString();
                    }
                    if (m_RowColoringColumnIndex != -1)
                    {
                        if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.PASS.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.GreenYellow);
                        }
                        else if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.FAIL.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Red);
                        }
                        else if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.SKIPPED.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Orange);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | FilterVirtualRow() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Detaches only the unfiltered table handler. Filtered handlers and other modes are not
        /// affected.
        /// </summary>
        public void UnassignVirtualLoadMethods()
        {
            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(this.LoadVirtualRowsIntoGrid);
        }

        /// <summary>
        /// Re-attaches the unfiltered table handler and resets the row count to the whole table.
        /// m_IResultTable must already have been loaded.
        /// </summary>
        public void AssignVirtualLoadMethods()
        {
            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(this.LoadVirtualRowsIntoGrid);
            BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(this.LoadVirtualRowsIntoGrid);
            BRIVATRAGrid.PrimaryGrid.VirtualRowCount = (int)m_IResultTable.GetTotalRows();
        }
        #endregion

        #region Load_ArrayList

        /// <summary>
        /// Shows a list of rows in which each entry is an ArrayList of cell values or a single
        /// value. No columns are created here, so cells are written by position into the columns
        /// the grid already has.
        /// </summary>
        public void LoadArrayListIntoGrid(ArrayList Rows, bool VirtulaMode, Host HostRef, int ColoringColumnIndex = -1, Dictionary<string, int> ColumnNamesForFiltering = null)
        {
            try
            {
                SourceMode = BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROWS;
                this.m_HostRef = HostRef;
                ClearGridContents();

                // ClearGridContents has already emptied the previous copy, so this fresh copy is
                // the only row store.
                m_RowsArrayList = new ArrayList(Rows);
                m_RowColoringColumnIndex = ColoringColumnIndex;

                if (VirtulaMode)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromArray);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromArray);
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromArray);
                    if (BRIVATRAGrid.PrimaryGrid.VirtualMode == false)
                    {
                        BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromArray);
                        BRIVATRAGrid.PrimaryGrid.VirtualMode = true;
                    }
                    BRIVATRAGrid.PrimaryGrid.VirtualRowCount = Rows.Count;
                }
                // This mode has no metadata, so filtering is available only when the caller passes
                // the filter columns.
                if (ColumnNamesForFiltering != null)
                    m_GridColumnNamesForFiltering = new Dictionary<string, int>(ColumnNamesForFiltering);

                this.InitializeBRIVATRASuperGrid();
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadArrayListIntoGrid() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// Fills grid row n from m_RowsArrayList[n]. An ArrayList entry fills cells by position,
        /// and any other entry is shown in the first cell alone.
        /// </summary>
        private void LoadVirtualRowFromArray(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                GridRow gridRow = e.GridRow;
                int index = gridRow.Index;
                IList values = new ArrayList();
                if (m_RowsArrayList[index].GetType() == typeof(ArrayList))
                {
                    values = (IList)m_RowsArrayList[index];
                    if (values != null)
                    {
                        for (int i = 0; i < values.Count; i++)
                        {
                            gridRow.Cells[i].Value = values[i];
                        }

                        if (m_RowColoringColumnIndex != -1)
                        {
                            // Direct cast: the colouring cell must hold a boxed TestResult. Any
                            // other value throws after the cells are written, so the row stays
                            // filled but uncoloured.
                            if ((TestResult)gridRow[m_RowColoringColumnIndex].Value == TestResult.PASS)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.GreenYellow);
                            }
                            else if ((TestResult)gridRow[m_RowColoringColumnIndex].Value == TestResult.FAIL)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Red);
                            }
                            else if ((TestResult)gridRow[m_RowColoringColumnIndex].Value == TestResult.SKIPPED)
                            {
                                UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Orange);
                            }
                        }
                    }
                }
                else
                {
                    gridRow.Cells[0].Value = m_RowsArrayList[index];
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadVirtualRowFromArray() -> " + ex.ToString());
            }

            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Filtered handler for the row-list mode. It takes filter key n and finds the row whose
        /// first element equals it.
        /// </summary>
        private void FilterVirtualRowsFromArray(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GridRow gridRow = e.GridRow;
                GridPanel gridPanel = e.GridPanel;

                int index = gridRow.Index;
                IList values = new ArrayList();
                IList idx = new ArrayList();

                index = gridRow.Index;
                int.TryParse(m_ArrayOfFilteredRowIndex[index].ToString(), out int tableIndex);

                int k = 0;
                // The first element must be a boxed long matching the integer that
                // PopulateFilterDictionary parsed from it. The loop has no upper bound, so an
                // unmatched key runs past the list, and the exception is logged with the row left
                // blank.
                while (((long)((ArrayList)m_RowsArrayList[k])[0]) != tableIndex)
                {
                    k++;
                }

                values = (ArrayList)m_RowsArrayList[k];

                if (values != null)
                {
                    for (int i = 0; i < values.Count; i++)
                    {
                        // Values are written as strings, so the colouring below compares enum
                        // names as text.
                        gridRow.Cells[i].Value = values[i].ToString();
                    }

                    if (m_RowColoringColumnIndex != -1)
                    {
                        if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.PASS.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.GreenYellow);
                        }
                        else if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.FAIL.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Red);
                        }
                        else if (gridRow[m_RowColoringColumnIndex].Value.ToString() == TestResult.SKIPPED.ToString())
                        {
                            UpdateCellColor(gridRow, m_RowColoringColumnIndex, Color.Orange);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | FilterVirtualRowsFromArray() -> " + ex.ToString());
            }

            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Load_BusSegments
        /// <summary>
        /// Shows bus segments side by side. Each segment is one column, and row n is element n of
        /// every segment. TotalRowCount sets the virtual row count, and 'Show All' restores it.
        /// </summary>
        public void LoadBusSegmentsIntoGrid(List<IBusSegment> BusSegment, bool VirtulaMode, Host HostRef, int TotalRowCount, Dictionary<string, int> ColumnNamesForFiltering = null, int RowColoringIndex = -1)
        {
            try
            {
                SourceMode = BRIVATRASuperGridSourceMode.BUS_SEGMENT;
                this.m_HostRef = HostRef;

                // Copying the list keeps the caller's later changes to it from shifting the
                // column-to-segment mapping.
                m_BusSegments = new List<IBusSegment>(BusSegment);
                SourceMode = BRIVATRASuperGridSourceMode.BUS_SEGMENT;
                m_RowColoringColumnIndex = RowColoringIndex;
                m_TotalBusSegmentsCount = TotalRowCount;

                BRIVATRAGrid.PrimaryGrid.Columns.Clear();
                ClearGridContents();

                // Each column is named after its segment's Title. Filter-map keys must match these
                // titles so the popup can find its values, and CollectFilteringData resolves them
                // with the host bus's GetBusSegment.
                for (int i = 0; i < BusSegment.Count(); i++)
                {
                    GridColumn gridColumn = new GridColumn();
                    gridColumn.HeaderText = BusSegment[i].Title;
                    gridColumn.Name = BusSegment[i].Title;
                    gridColumn.ReadOnly = true;

                    BRIVATRAGrid.PrimaryGrid.Columns.Add(gridColumn);
                }


                if (VirtulaMode)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowsIntoGridFromBusSegments);
                    // Both handlers are detached before the unfiltered one is added, so a filter
                    // from an earlier load no longer applies.
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromBusSegments);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowsIntoGridFromBusSegments);
                    BRIVATRAGrid.PrimaryGrid.VirtualMode = true;
                    BRIVATRAGrid.PrimaryGrid.VirtualRowCount = TotalRowCount;
                }
                if (ColumnNamesForFiltering != null)
                    m_GridColumnNamesForFiltering = new Dictionary<string, int>(ColumnNamesForFiltering);

                this.InitializeBRIVATRASuperGrid();
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadBusSegmentsIntoGrid() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// For grid row n, asks every segment for element n. A null element leaves that cell as it
        /// was.
        /// </summary>
        private void LoadVirtualRowsIntoGridFromBusSegments(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GridRow gridRow = e.GridRow;
                GridPanel gridPanel = e.GridPanel;

                int index = gridRow.Index;

                int i = 0;
                foreach (var tempBusSegment in m_BusSegments)
                {
                    IBusElement ele = tempBusSegment.GetBusElement(index);
                    if (ele != null)
                    {
                        gridRow.Cells[i].Value = ele.Data;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | LoadVirtualRowsIntoGridFromBusSegments() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Filtered bus handler. Every column of grid row n shows the element at filter key n.
        /// </summary>
        private void FilterVirtualRowsFromBusSegments(object sender, GridVirtualRowEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GridRow gridRow = e.GridRow;
                GridPanel gridPanel = e.GridPanel;

                int index = gridRow.Index;

                int i = 0;
                foreach (var tempBusSegment in m_BusSegments)
                {
                    // The key is the bus element index stored by CollectFilteringData. The modulo
                    // keeps the index inside the list. Example: with 3 keys, row 4 reads entry 4 %
                    // 3 = 1. The row count normally equals the key count, so it rarely changes
                    // anything.
                    int.TryParse(m_ArrayOfFilteredRowIndex[index % m_ArrayOfFilteredRowIndex.Count].ToString(), out int idx);
                    IBusElement ele = tempBusSegment.GetBusElement(idx);
                    if (ele != null)
                    {
                        gridRow.Cells[i].Value = ele.Data;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | FilterVirtualRowsFromBusSegments() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Filter_Popup

        /// <summary>
        /// Replaces the popup's items with 'Show All' and one button per distinct value of the
        /// column, and re-checks the buttons that are currently selected. FilterPopUpButtonClick
        /// depends on the names set here.
        /// </summary>
        private void BRIVATRASuperGridController_FilterPopupLoaded(object sender, GridFilterPopupLoadedEventArgs e)
        {
            try
            {
                // Later button clicks look up values under this header.
                m_ClickedColumnName = e.GridColumn.HeaderText;
                ItemPanel filterPopup = e.FilterPopup.Control as ItemPanel;
                // The panel name is what the click handler compares across picks and uses as a key
                // into m_FilterColumnData.
                filterPopup.Name = e.GridColumn.HeaderText;
                filterPopup.Items.Clear();
                filterPopup.BackColor = Color.FromArgb(244, 235, 235);
                // 'Show All' is added first, so a missing column still leaves a popup containing
                // only that button.
                ButtonItem showAllButton = GetPopUpMenuButtons("Show All", filterPopup);
                filterPopup.Items.Add(showAllButton);
                // Throws KeyNotFoundException if no values were collected for the header; the
                // catch logs it.
                Dictionary<string, List<long>> columnData = m_FilterColumnData[m_ClickedColumnName];
                foreach (var item in columnData)
                {
                    filterPopup.Items.Add(GetPopUpMenuButtons(item.Key, filterPopup));
                }

                #region Checking Previously selected button
                if (m_PreviousFilterPanel != null)
                {
                    foreach (var item in filterPopup.Items)
                    {
                        foreach (var buttonName in m_PreviousButtonName)
                        {
                            // Selected names carry no column, so a value with the same text in
                            // another column is checked as well.
                            if (((ButtonItem)item).Name == buttonName)
                            {
                                ((ButtonItem)item).Checked = true;
                            }
                        }
                    }
                    // GetChecked returns null when no button is checked, and in that case 'Show
                    // All' is shown as the active choice.
                    if (filterPopup.GetChecked() == null)
                    {
                        showAllButton.Checked = true;
                    }
                    else
                    {
                        showAllButton.Checked = false;
                    }

                }
                #endregion
            }
            catch(Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | BRIVATRASuperGridController_FilterPopupLoaded() -> " + ex.ToString());
            }
        }

        /// <summary>
        /// Builds m_FilterColumnData from the source named by SourceMode. Table and array modes
        /// scan every row in one call. Bus mode adds the next 10000 elements on each popup opening.
        /// </summary>
        private void CollectFilteringData(GridFilterPopupOpeningEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                ArrayList rowData;
                if (SourceMode == BRIVATRASuperGridSourceMode.IRESULT_TABLE)
                {

                    // Reads each table row once and files its row key under the cell text of every
                    // filterable column.
                    for (int i = 0; i < m_IResultTable.GetTotalRows(); i++)
                    {
                        rowData = m_IResultTable.GetTableRow(i);
                        foreach (var columnName in m_GridColumnNamesForFiltering.Keys)
                        {
                            if (m_FilterColumnData.ContainsKey(columnName))
                            {
                                // The column's map is copied, extended and stored back, so each
                                // row costs one copy of that map.
                                var temp = new Dictionary<string, List<long>>(m_FilterColumnData[columnName]);
                                PopulateFilterDictionary(rowData, m_GridColumnNamesForFiltering[columnName], temp);
                                m_FilterColumnData[columnName] = temp;
                            }
                            else
                            {
                                var temp = new Dictionary<string, List<long>>();
                                PopulateFilterDictionary(rowData, m_GridColumnNamesForFiltering[columnName], temp);
                                m_FilterColumnData.Add(columnName, temp);
                            }
                        }
                    }
                }
                else if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROWS)
                {
                    for (int i = 0; i < m_RowsArrayList.Count; i++)
                    {
                        // Each entry must be an ArrayList. Any other entry throws, and collection
                        // stops at that row after the error is logged.
                        rowData = (ArrayList)m_RowsArrayList[i];
                        foreach (var columnName in m_GridColumnNamesForFiltering.Keys)
                        {
                            if (m_FilterColumnData.ContainsKey(columnName))
                            {
                                var temp = new Dictionary<string, List<long>>(m_FilterColumnData[columnName]);
                                PopulateFilterDictionary(rowData, m_GridColumnNamesForFiltering[columnName], temp);
                                m_FilterColumnData[columnName] = temp;
                            }
                            else
                            {

                                var temp = new Dictionary<string, List<long>>();
                                PopulateFilterDictionary(rowData, m_GridColumnNamesForFiltering[columnName], temp);
                                m_FilterColumnData.Add(columnName, temp);
                            }
                        }
                    }
                }
                else if (SourceMode == BRIVATRASuperGridSourceMode.BUS_SEGMENT)
                {
                    // Example: the first opening reads elements 0 to 9999 and the second reads
                    // 10000 to 19999, because m_PrevIndex grows by 10000 after every call.
                    int TotalItemCountToCollectAtOnce = 10000;
                    int preIdx = m_PrevIndex;
                    foreach (var cols in m_GridColumnNamesForFiltering.Keys)
                    {
                        // The filter-map key must name a segment the host bus knows.
                        var busSegment = this.m_HostRef.DisplayInfo.Bus.GetBusSegment(cols);

                        if (!m_FilterColumnData.ContainsKey(cols))
                        {
                            // This opening's range is already fixed by preIdx. The reset only
                            // changes where the next opening starts: 0 plus 10000 at the end of
                            // this call.
                            m_PrevIndex = 0;
                        }

                        var TotalCountofBusElementForThisColumn = busSegment.GetTotalElements();
                        // Once the start is past a segment's end, the whole column loop stops, so
                        // columns listed after it get nothing from this opening.
                        if(preIdx > TotalCountofBusElementForThisColumn)
                        {
                            break;
                        }

                        for (int i = preIdx; i < preIdx + TotalItemCountToCollectAtOnce; i++)
                        {
                            IBusElement ele = busSegment.GetBusElement(i);
                            if (ele == null)
                            {
                                // Missing elements are skipped, so a value list holds only indices
                                // that exist.
                                continue;
                            }

                            // The stored key is the bus element index, which
                            // FilterVirtualRowsFromBusSegments later passes to GetBusElement.
                            if (m_FilterColumnData.ContainsKey(cols))
                            {
                                var temp = new Dictionary<string, List<long>>(m_FilterColumnData[cols]);
                                if (temp.ContainsKey(ele.Data))
                                {
                                    var values = new List<long>(temp[ele.Data]);
                                    values.Add(i);
                                    temp[ele.Data] = values;

                                    m_FilterColumnData[cols] = temp;
                                }
                                else
                                {
                                    var values = new List<long>();
                                    values.Add(i);
                                    temp.Add(ele.Data, values);
                                    m_FilterColumnData[cols] = temp;
                                }
                            }
                            else
                            {
                                var temp = new Dictionary<string, List<long>>();
                                var values = new List<long>();
                                values.Add(i);
                                temp.Add(ele.Data, values);
                                m_FilterColumnData.Add(cols, temp);
                            }
                        }
                    }
                    m_PrevIndex += 10000;
                }
                else if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROW_INDEX)
                {
                    for (int i = 0; i < m_RowsArrayList.Count; i++)
                    {
                        // Resolves the table row through the index element. A failed parse gives
                        // table row 0.
                        double.TryParse(((ArrayList)m_RowsArrayList[i])[m_IndexofRowIndex].ToString(), out double tempRowIndex);
                        rowData = m_IResultTable.GetTableRow((int)tempRowIndex);
                        foreach (var columnName in m_GridColumnNamesForFiltering.Keys)
                        {
                            if (m_FilterColumnData.ContainsKey(columnName))
                            {
                                var temp = new Dictionary<string, List<long>>(m_FilterColumnData[columnName]);
                                // Passing the list position i lets PopulateFilterDictionary read
                                // the extra columns that live only in the row list.
                                PopulateFilterDictionary(rowData, m_GridColumnNamesForFiltering[columnName], temp, i);
                                m_FilterColumnData[columnName] = temp;
                            }
                            else
                            {
                                var temp = new Dictionary<string, List<long>>();
                                PopulateFilterDictionary(rowData, m_GridColumnNamesForFiltering[columnName], temp, i);
                                m_FilterColumnData.Add(columnName, temp);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | CollectFilteringData() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Files the integer in rowData[0] under the text of the given column in ColumnDictionary.
        /// That integer is the row key the filtered handlers later look up. A failed parse stores
        /// 0, and a null cell throws, so the row is skipped for that column after the error is
        /// logged.
        /// </summary>
        private void PopulateFilterDictionary(ArrayList rowData, int columnIndex, Dictionary<string, List<long>> ColumnDictionary, int RowCount = 0)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROW_INDEX)
                {
                    // The column lies past the table values, so its text comes from the row list.
                    // Example: with 5 table values and column 6, element 6 - 4 = 2 of
                    // m_RowsArrayList[RowCount] is read.
                    if (rowData.Count <= columnIndex)
                    {
                        if (ColumnDictionary.ContainsKey(((ArrayList)m_RowsArrayList[RowCount])[columnIndex - (rowData.Count - 1)].ToString()))
                        {
                            // The list is copied, extended and stored back. Keys that occur more
                            // than once in a value are added once per row.
                            var temp = new List<long>(ColumnDictionary[((ArrayList)m_RowsArrayList[RowCount])[columnIndex - (rowData.Count - 1)].ToString()]);
                            int.TryParse(rowData[0].ToString(), out int result);
                            temp.Add(result);
                            ColumnDictionary[((ArrayList)m_RowsArrayList[RowCount])[columnIndex - (rowData.Count - 1)].ToString()] = temp;
                        }
                        else
                        {
                            var temp = new List<long>();
                            int.TryParse(rowData[0].ToString(), out int result);
                            temp.Add(result);
                            ColumnDictionary.Add(((ArrayList)m_RowsArrayList[RowCount])[columnIndex - (rowData.Count - 1)].ToString(), temp);
                        }
                    }
                    else
                    {
                        if (ColumnDictionary.ContainsKey(rowData[columnIndex].ToString()))
                        {
                            var temp = new List<long>(ColumnDictionary[rowData[columnIndex].ToString()]);
                            int.TryParse(rowData[0].ToString(), out int result);
                            temp.Add(result);
                            ColumnDictionary[rowData[columnIndex].ToString()] = temp;
                        }
                        else
                        {
                            var temp = new List<long>();
                            int.TryParse(rowData[0].ToString(), out int result);
                            temp.Add(result);
                            ColumnDictionary.Add(rowData[columnIndex].ToString(), temp);
                        }
                    }

                }
                else
                {
                    if (ColumnDictionary.ContainsKey(rowData[columnIndex].ToString()))
                    {
                        var temp = new List<long>(ColumnDictionary[rowData[columnIndex].ToString()]);
                        int.TryParse(rowData[0].ToString(), out int result);
                        temp.Add(result);
                        ColumnDictionary[rowData[columnIndex].ToString()] = temp;
                    }
                    else
                    {
                        var temp = new List<long>();
                        int.TryParse(rowData[0].ToString(), out int result);
                        temp.Add(result);
                        ColumnDictionary.Add(rowData[columnIndex].ToString(), temp);
                    }
                }
            }
            catch(Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | PopulateFilterDictionary() -> " + ex.ToString());
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Creates a filter button whose Name and text are both the value. It is linked to its
        /// panel so the click handler can find the column, and it returns null if creation fails.
        /// </summary>
        private ButtonItem GetPopUpMenuButtons(string ButtonName, ItemPanel ParentPanel)
        {
            try
            {
                var item = new ButtonItem(ButtonName, ButtonName);
                item.Click += new EventHandler(FilterPopUpButtonClick);
                item.ContainerControl = ParentPanel;
                item.BeginGroup = false;
                return item;
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | GetPopUpMenuButtons() -> " + ex.ToString());

            }

            return null;
        }
        /// <summary>
        /// Applies one filter-button click. 'Show All' clears everything. Clicking a selected value
        /// removes it. A second value in the same column is ORed in, and a value in another column
        /// narrows the result. The handler then swaps the filtered row handler in and resets the
        /// virtual row count.
        /// </summary>
        private void FilterPopUpButtonClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // handleOnlyShowAllButton marks a click on an already selected value, which
                // deselects it. orOperation marks a pick in the same column as the previous one.
                bool handleOnlyShowAllButton = false;
                bool orOperation = false;

                m_FilterName = ((ButtonItem)sender).Name;
                ItemPanel filterPopup = ((ButtonItem)sender).ContainerControl as ItemPanel;
                // A HashSet ignores a panel instance it already holds, so the count grows only
                // when the popup supplies a different panel.
                m_PreviousFilterPanel.Add(filterPopup);

                if (m_PreviousFilterPanel.Count >= 2)
                {
                    // Compares the panel before the current one by name, so two panels that belong
                    // to the same column count as an OR.
                    if (m_PreviousFilterPanel.ElementAt(m_PreviousFilterPanel.Count - 2).Name == filterPopup.Name)
                    {
                        orOperation = true;
                    }
                }

                foreach (var buttonName in m_PreviousButtonName)
                {
                    // A repeated click is treated as a deselection, and the value is removed
                    // before the set is recomputed.
                    if (buttonName == m_FilterName)
                    {
                        m_PreviousFilterName.Remove(m_FilterName);
                        handleOnlyShowAllButton = true;
                    }
                }

                // The loop exists so that the deselection branch can fall back to 'Show All' with
                // continue. Every other path leaves through break or return.
                while (true)
                {
                    // Drops every selection and restores the mode's unfiltered handler and full
                    // row count.
                    if (m_FilterName == "Show All")
                    {
                        m_PreviousButtonName.Clear();
                        m_FilteredRowIndex.Clear();
                        m_PreviousFilterPanel.Clear();
                        m_PreviousFilterName.Clear();
                        if (SourceMode == BRIVATRASuperGridSourceMode.IRESULT_TABLE)
                        {
                            IResultsTable resultTable = this.m_HostRef.ResultsKeeper.GetTable(BRIVATRAGrid.Name);
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRow);
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(this.LoadVirtualRowsIntoGrid);
                            BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(this.LoadVirtualRowsIntoGrid);
                            BRIVATRAGrid.PrimaryGrid.VirtualRowCount = (int)resultTable.GetTotalRows();
                        }
                        else if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROWS)
                        {
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromArray);
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromArray);
                            BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromArray);

                            BRIVATRAGrid.PrimaryGrid.VirtualRowCount = m_RowsArrayList.Count;
                        }
                        else if (SourceMode == BRIVATRASuperGridSourceMode.BUS_SEGMENT)
                        {
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromBusSegments);
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowsIntoGridFromBusSegments);
                            BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowsIntoGridFromBusSegments);

                            BRIVATRAGrid.PrimaryGrid.VirtualRowCount = m_TotalBusSegmentsCount;
                        }
                        else if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROW_INDEX)
                        {
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromRowIndexArray);
                            BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromRowIndexArray);
                            BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromRowIndexArray);

                            BRIVATRAGrid.PrimaryGrid.VirtualRowCount = m_RowsArrayList.Count;
                        }

                        // Clearing materialised rows makes the grid request them again through the
                        // restored handler.
                        BRIVATRAGrid.PrimaryGrid.Rows.Clear();
                        BRIVATRAGrid.PrimaryGrid.VirtualRows.Clear();
                        // Returns before the bookkeeping below, so 'Show All' is never recorded as
                        // a selected name.
                        return;
                    }
                    // If no values were collected for the clicked column, m_FilteredRowIndex stays
                    // as it was.
                    if (m_FilterColumnData.ContainsKey(m_ClickedColumnName))
                    {
                        Dictionary<string, List<long>> columnData = m_FilterColumnData[m_ClickedColumnName];
                        try
                        {
                            // A value that is not in the column leaves the filter set unchanged.
                            if (columnData.ContainsKey(m_FilterName))
                            {
                                if ((m_FilteredRowIndex.Count == 0) || orOperation || handleOnlyShowAllButton)
                                {
                                    if (orOperation && !handleOnlyShowAllButton)
                                    {

                                        // An OR pick unions the stored values within each column,
                                        // the new value included in its own column, and
                                        // intersects the columns.
                                        SortedSet<long> orRows = null;
                                        foreach (var panel in m_PreviousFilterPanel)
                                        {
                                            columnData = m_FilterColumnData[panel.Name];
                                            var temp = new HashSet<long>();
                                            foreach (var filterName in m_PreviousFilterName)
                                            {
                                                if (columnData.ContainsKey(filterName))
                                                    temp.UnionWith(columnData[filterName]);
                                            }
                                            if (panel.Name == filterPopup.Name)
                                                temp.UnionWith(columnData[m_FilterName]);
                                            if (temp.Count == 0)
                                                continue;
                                            if (orRows == null)
                                                orRows = new SortedSet<long>(temp);
                                            else
                                                orRows.IntersectWith(temp);
                                        }
                                        m_FilteredRowIndex = orRows ?? new SortedSet<long>();
                                    }
                                    else if (handleOnlyShowAllButton && m_PreviousFilterPanel.Count != 0)
                                    {
                                        // The set becomes the union of every value still selected,
                                        // found in any panel's column. Example: if A (rows 1, 2)
                                        // and B (rows 3) remain, the result is rows 1, 2 and 3.
                                        m_FilteredRowIndex = new SortedSet<long>();
                                        foreach (var panel in m_PreviousFilterPanel)
                                        {
                                            columnData = m_FilterColumnData[panel.Name];
                                            foreach (var filterName in m_PreviousFilterName)
                                            {
                                                if (columnData.ContainsKey(filterName))
                                                {
                                                    var temp = new HashSet<long>(columnData[filterName]);
                                                    if (m_FilteredRowIndex.Count == 0)
                                                        m_FilteredRowIndex = new SortedSet<long>(temp);
                                                    else
                                                        m_FilteredRowIndex.UnionWith(temp);
                                                }
                                            }
                                        }

                                        // When nothing remains selected, the loop runs again as
                                        // 'Show All'.
                                        if (m_FilteredRowIndex.Count == 0)
                                        {
                                            m_FilterName = "Show All";
                                            continue;
                                        }
                                    }
                                    else if (m_PreviousFilterPanel.Count != 0)
                                    {
                                        // The set starts from the clicked value's keys and is
                                        // intersected with every earlier value found in each
                                        // panel's column. On the very first pick no earlier names
                                        // exist, so it is just the clicked value's keys.
                                        m_FilteredRowIndex = new SortedSet<long>(columnData[m_FilterName]);
                                        foreach (var panel in m_PreviousFilterPanel)
                                        {
                                            columnData = m_FilterColumnData[panel.Name];
                                            foreach (var filterName in m_PreviousFilterName)
                                            {
                                                if (columnData.ContainsKey(filterName))
                                                {
                                                    var temp = new SortedSet<long>(columnData[filterName]);
                                                    m_FilteredRowIndex.IntersectWith(temp);
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (m_PreviousFilterPanel.Count != 0)
                                {
                                    // A pick in a new column keeps its keys only where they match
                                    // an earlier selection in every other filtered column.
                                    m_FilteredRowIndex = new SortedSet<long>(columnData[m_FilterName]);
                                    foreach (var panel in m_PreviousFilterPanel)
                                    {
                                        SortedSet<long> temp2 = new SortedSet<long>();
                                        columnData = m_FilterColumnData[panel.Name];
                                        foreach (var filterName in m_PreviousFilterName)
                                        {
                                            if (columnData.ContainsKey(filterName))
                                            {
                                                var temp = new SortedSet<long>(columnData[filterName]);
                                                temp2.UnionWith(temp);
                                            }
                                        }
                                        if (temp2.Count != 0)
                                            m_FilteredRowIndex.IntersectWith(temp2);
                                    }

                                }
                                else
                                {
                                    HashSet<long> values = new HashSet<long>(columnData[m_FilterName]);
                                    m_FilteredRowIndex.IntersectWith(values);
                                }
                            }
                            // Leaves the loop on success. If an exception is thrown, control
                            // reaches the outer break instead.
                            break;
                        }
                        catch (Exception ex)
                        {
                            // A failed computation empties the filter, so the grid then shows no
                            // rows.
                            m_FilteredRowIndex.Clear();
                            m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | FilterPopUpButtonClick() -> " + ex.ToString());
                        }
                    }
                    break;
                }
                // Recorded for the next recomputation. A deselected name is removed again below.
                m_PreviousFilterName.Add(m_FilterName);

                // Swaps the unfiltered handler for the mode's filtered one, which serves rows
                // through m_ArrayOfFilteredRowIndex.
                if (SourceMode == BRIVATRASuperGridSourceMode.IRESULT_TABLE)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowsIntoGrid);
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRow);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRow);
                }
                if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROWS)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromArray);
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromArray);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromArray);
                }
                if (SourceMode == BRIVATRASuperGridSourceMode.BUS_SEGMENT)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowsIntoGridFromBusSegments);
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromBusSegments);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromBusSegments);
                }
                if (SourceMode == BRIVATRASuperGridSourceMode.ARRAYLIST_OF_ROW_INDEX)
                {
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(LoadVirtualRowFromRowIndexArray);
                    BRIVATRAGrid.LoadVirtualRow -= new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromRowIndexArray);
                    BRIVATRAGrid.LoadVirtualRow += new EventHandler<GridVirtualRowEventArgs>(FilterVirtualRowsFromRowIndexArray);
                }

                // Scrolls to the top before the rows are replaced, so the view does not stay past
                // the end of a shorter result.
                if (BRIVATRAGrid.PrimaryGrid.Rows.Count > 0)
                    BRIVATRAGrid.PrimaryGrid.GetRowFromIndex(0).EnsureVisible();

                // Ascending keys from the sorted set become grid rows 0 to Count-1.
                m_ArrayOfFilteredRowIndex = new ArrayList(m_FilteredRowIndex.ToArray<long>());

                BRIVATRAGrid.PrimaryGrid.Rows.Clear();
                BRIVATRAGrid.PrimaryGrid.VirtualRows.Clear();
                // The grid requests exactly one row per remaining key.
                BRIVATRAGrid.PrimaryGrid.VirtualRowCount = m_FilteredRowIndex.Count;

                if (m_FilteredRowIndex.Count == 0)
                {
                    BRIVATRAGrid.PrimaryGrid.NoRowsText = "No Rows Found With Current Filter Settings";
                }

                // The panel is normally already in the set from the start of this method. If not,
                // adding it here makes the next click compare against it.
                if (m_PreviousFilterPanel.Last().Name != filterPopup.Name)
                {
                    m_PreviousFilterPanel.Add(filterPopup);
                }
                if (handleOnlyShowAllButton)
                {
                    // Both records of the deselected value are dropped, so the popup no longer
                    // checks its button.
                    m_PreviousFilterName.Remove(m_FilterName);
                    m_PreviousButtonName.Remove(m_FilterName);
                }
                else
                {
                    // The button will show as checked the next time this column's popup loads.
                    m_PreviousButtonName.Add(m_FilterName);
                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | FilterPopUpButtonClick() -> " + ex.ToString());
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Cancels the popup for columns that are not filterable, and otherwise makes sure the
        /// value lists exist before FilterPopupLoaded reads them. The header is matched
        /// case-insensitively, and the column's Name is used when it has no header text.
        /// </summary>
        private void BRIVATRASuperGridController_FilterPopupOpening(object sender, GridFilterPopupOpeningEventArgs e)
        {
            try
            {
                bool filteringEnabledForThisColumn = false;
                string ColumnHeaderText = "";
                if (e.GridColumn.HeaderText != null)
                    ColumnHeaderText = e.GridColumn.HeaderText;
                else if (e.GridColumn.Name != null)
                    ColumnHeaderText = e.GridColumn.Name;

                foreach (var columnName in m_GridColumnNamesForFiltering.Keys)
                {
                    if (columnName.Equals(ColumnHeaderText, StringComparison.OrdinalIgnoreCase))
                        filteringEnabledForThisColumn = true;
                }

                if (!filteringEnabledForThisColumn)
                {
                    // Cancelling stops the grid from showing its filter popup for this column.
                    e.Cancel = true;
                }
                else
                {
                    
                    // In bus mode the value lists are extended on every opening (see the chunking
                    // in CollectFilteringData). In the other modes they are built once per load,
                    // because ClearGridContents and InitializeBRIVATRASuperGrid set
                    // m_NeedFilteringData back to true.
                    if (m_NeedFilteringData || (BRIVATRASuperGridSourceMode.BUS_SEGMENT == SourceMode))
                    {
                        // The flag is cleared before collecting, so an error during collection
                        // leaves partial lists in place until the next load resets the flag.
                        m_NeedFilteringData = false;
                        CollectFilteringData(e);
                    }

                }
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | BRIVATRASuperGridController_FilterPopupOpening() -> " + ex.ToString());
            }

        }

        /// <summary>
        /// Empty body: closing a popup changes no filter state. Only FilterPopUpButtonClick does
        /// that.
        /// </summary>
        private void BRIVATRASuperGridController_FilterPopupClosing(object sender, GridFilterPopupClosingEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                m_HostRef.WriteToDebugLogger(DebugModeType.STATUS, "BRIVATRASuperGrid | BRIVATRASuperGridController_FilterPopupOpening() -> " + ex.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Disposes the designer container when there is one, then the control and its child grid
        /// through the base class.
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
        /// Creates the docked SuperGridControl with its default cell alignment and adds it as this
        /// control's only child.
        /// </summary>
        private void InitializeComponent()
        {
            this.BRIVATRAGrid = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.SuspendLayout();
            // 
            // BRIVATRAGrid
            // 
            this.BRIVATRAGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BRIVATRAGrid.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.BRIVATRAGrid.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.BRIVATRAGrid.Location = new System.Drawing.Point(0, 0);
            this.BRIVATRAGrid.Name = "BRIVATRAGrid";
            this.BRIVATRAGrid.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.BRIVATRAGrid.Size = new System.Drawing.Size(341, 265);
            this.BRIVATRAGrid.TabIndex = 0;
            this.BRIVATRAGrid.Text = "BRIVATRASuperGridController";
            // 
            // BRIVATRASuperGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BRIVATRAGrid);
            this.Name = "BRIVATRASuperGrid";
            this.Size = new System.Drawing.Size(341, 265);
            this.ResumeLayout(false);
        }

    }
}
