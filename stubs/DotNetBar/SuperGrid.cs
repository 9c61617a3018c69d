// Stand-in for DevComponents DotNetBar SuperGrid (not available here). The grid model (panels, rows,
// cells, columns, nested sub-table panels, virtual rows loaded through LoadVirtualRow) holds the
// data the program writes and reads back; SuperGridControl shows it through a Windows Forms
// DataGridView in virtual mode, nested panels as indented rows under their expanded parent row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    /// <summary>Base of rows, panels and cells.</summary>
    public abstract class GridElement
    {
        internal GridElement Owner;
        internal virtual SuperGridControl Grid { get { return Owner?.Grid; } }
        internal void Changed(bool structure) { Grid?.RequestRefresh(structure); }
    }

    /// <summary>An element that holds rows (a panel, or a row with nested panels).</summary>
    public abstract class GridContainer : GridElement
    {
        private bool m_Expanded;

        protected GridContainer() { Rows = new GridItemsCollection(this); }

        public GridItemsCollection Rows { get; }

        public bool Expanded
        {
            get { return m_Expanded; }
            set { m_Expanded = value; Changed(true); }
        }
    }

    /// <summary>Rows (or nested panels) of a container. On a panel in virtual mode it reads the virtual rows.</summary>
    public class GridItemsCollection : IEnumerable
    {
        private readonly List<GridElement> m_Items = new List<GridElement>();
        private readonly GridContainer m_Owner;

        internal GridItemsCollection(GridContainer owner) { m_Owner = owner; }

        private GridPanel VirtualPanel { get { return m_Owner is GridPanel p && p.VirtualMode ? p : null; } }

        public int Count { get { return VirtualPanel?.VirtualRowCount ?? m_Items.Count; } }

        public GridElement this[int index]
        {
            get { return VirtualPanel != null ? VirtualPanel.GetVirtualRow(index) : m_Items[index]; }
        }

        internal int IndexOf(GridElement item) { return m_Items.IndexOf(item); }
        internal List<GridElement> Items { get { return m_Items; } }

        public void Add(GridElement item) { Insert(m_Items.Count, item); }

        public void Insert(int index, GridElement item)
        {
            item.Owner = m_Owner;
            m_Items.Insert(index, item);
            m_Owner.Changed(true);
        }

        public void RemoveAt(int index)
        {
            m_Items[index].Owner = null;
            m_Items.RemoveAt(index);
            m_Owner.Changed(true);
        }

        public void Clear()
        {
            foreach (var item in m_Items) item.Owner = null;
            m_Items.Clear();
            VirtualPanel?.VirtualRows.Clear();
            m_Owner.Changed(true);
        }

        public IEnumerator GetEnumerator() { return m_Items.ToList().GetEnumerator(); }
    }

    /// <summary>The loaded rows of a panel in virtual mode, by row index.</summary>
    public class VirtualRowCollection
    {
        private readonly GridPanel m_Owner;
        internal readonly Dictionary<int, GridRow> Rows = new Dictionary<int, GridRow>();
        internal VirtualRowCollection(GridPanel owner) { m_Owner = owner; }

        /// <summary>Drops the loaded rows; they are loaded again when next needed.</summary>
        public void Clear()
        {
            Rows.Clear();
            m_Owner.Changed(true);
        }
    }

    public class GridColumnCollection : IEnumerable
    {
        private readonly List<GridColumn> m_Items = new List<GridColumn>();
        private readonly GridPanel m_Owner;
        internal GridColumnCollection(GridPanel owner) { m_Owner = owner; }

        public int Count { get { return m_Items.Count; } }
        public GridColumn this[int index] { get { return m_Items[index]; } }

        public void Add(GridColumn column)
        {
            column.Panel = m_Owner;
            m_Items.Add(column);
            m_Owner.Changed(true);
        }

        public void Clear()
        {
            m_Items.Clear();
            m_Owner.Changed(true);
        }

        public IEnumerator GetEnumerator() { return m_Items.ToList().GetEnumerator(); }
    }

    /// <summary>The header row of a panel.</summary>
    public class ColumnHeaderRow
    {
        public int RowHeight { get; set; }
    }

    public class GridPanel : GridContainer
    {
        private bool m_VirtualMode;
        private int m_VirtualRowCount;
        internal SuperGridControl HostGrid;

        public GridPanel()
        {
            Columns = new GridColumnCollection(this);
            VirtualRows = new VirtualRowCollection(this);
        }

        internal override SuperGridControl Grid { get { return HostGrid ?? base.Grid; } }

        public string Name { get; set; }
        public GridColumnCollection Columns { get; }
        public VirtualRowCollection VirtualRows { get; }
        public ColumnHeaderRow ColumnHeader { get; } = new ColumnHeaderRow();
        public DefaultVisualStyles DefaultVisualStyles { get; } = new DefaultVisualStyles();
        public bool AllowEdit { get; set; } = true;
        public bool AllowRowResize { get; set; }
        public bool AutoGenerateColumns { get; set; }
        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
        public ColumnDragBehavior ColumnDragBehavior { get; set; }
        public ColumnHeaderClickBehavior ColumnHeaderClickBehavior { get; set; }
        public bool EnableColumnFiltering { get; set; }
        public bool EnableFiltering { get; set; }
        public bool EnableRowFiltering { get; set; }
        public FilterMatchType FilterMatchType { get; set; }
        public RelativeSelection InitialSelection { get; set; }
        public bool MultiSelect { get; set; } = true;
        public string NoRowsText { get; set; }
        public int RowHeaderWidth { get; set; }
        public SelectionGranularity SelectionGranularity { get; set; }
        public bool ShowRowHeaders { get; set; } = true;
        public bool ShowTreeButton { get; set; }
        public bool ShowTreeButtons { get; set; }
        public bool ShowTreeLines { get; set; }
        public SortLevel SortLevel { get; set; }
        public bool UseAlternateRowStyle { get; set; }

        public bool VirtualMode
        {
            get { return m_VirtualMode; }
            set { m_VirtualMode = value; VirtualRows.Rows.Clear(); Changed(true); }
        }

        /// <summary>Number of rows in virtual mode; changing it drops the loaded rows.</summary>
        public int VirtualRowCount
        {
            get { return m_VirtualRowCount; }
            set { m_VirtualRowCount = Math.Max(0, value); VirtualRows.Rows.Clear(); Changed(true); }
        }

        /// <summary>Removes all rows and columns.</summary>
        public void ClearAll()
        {
            Rows.Clear();
            VirtualRows.Rows.Clear();
            Columns.Clear();
        }

        /// <summary>Expands every row, nested ones included.</summary>
        public void ExpandAll() { Expand(this); }

        private static void Expand(GridContainer container)
        {
            foreach (GridElement e in container.Rows.Items)
                if (e is GridContainer c) { c.Expanded = true; Expand(c); }
        }

        /// <summary>The nested panel with that name, or null.</summary>
        public GridPanel FindGridPanel(string name, bool includeNested)
        {
            return Find(this, name, includeNested);
        }

        private static GridPanel Find(GridContainer container, string name, bool nested)
        {
            foreach (GridElement e in container.Rows.Items)
            {
                if (e is GridPanel p && p.Name == name) return p;
                if (nested && e is GridContainer c)
                {
                    var found = Find(c, name, true);
                    if (found != null) return found;
                }
            }
            return null;
        }

        public GridCell GetCell(int rowIndex, int columnIndex) { return GetRowFromIndex(rowIndex)?.Cells[columnIndex]; }

        public GridRow GetRowFromIndex(int index) { return Rows[index] as GridRow; }

        /// <summary>The virtual row at that index, loaded through LoadVirtualRow the first time.</summary>
        internal GridRow GetVirtualRow(int index)
        {
            if (index < 0 || index >= m_VirtualRowCount) throw new ArgumentOutOfRangeException(nameof(index));
            if (VirtualRows.Rows.TryGetValue(index, out GridRow row)) return row;
            row = new GridRow { Owner = this, VirtualIndex = index };
            for (int i = 0; i < Columns.Count; i++) row.Cells.Add(new GridCell());
            VirtualRows.Rows[index] = row;
            Grid?.RaiseLoadVirtualRow(new GridVirtualRowEventArgs(this, row, index));
            return row;
        }
    }

    public class GridCellCollection : IEnumerable
    {
        private readonly List<GridCell> m_Items = new List<GridCell>();
        private readonly GridRow m_Owner;
        internal GridCellCollection(GridRow owner) { m_Owner = owner; }

        public int Count { get { return m_Items.Count; } }
        public GridCell this[int index] { get { return m_Items[index]; } }

        public void Add(GridCell cell)
        {
            cell.Owner = m_Owner;
            m_Items.Add(cell);
            m_Owner.Changed(false);
        }

        public IEnumerator GetEnumerator() { return m_Items.ToList().GetEnumerator(); }
    }

    public class GridRow : GridContainer
    {
        internal int VirtualIndex = -1;

        public GridRow() { Cells = new GridCellCollection(this); }

        public GridCellCollection Cells { get; }
        public GridCell this[int index] { get { return Cells[index]; } }

        /// <summary>Position of the row in its container (the row number in virtual mode).</summary>
        public int Index { get { return VirtualIndex >= 0 ? VirtualIndex : (Owner as GridContainer)?.Rows.IndexOf(this) ?? -1; } }

        /// <summary>Scrolls the grid so that the row is in view.</summary>
        public void EnsureVisible() { Grid?.EnsureVisible(this); }
    }

    public class GridCell : GridElement
    {
        private object m_Value;

        public GridCell() { }
        public GridCell(object value) { m_Value = value; }

        public bool AllowEdit { get; set; } = true;
        public CellVisualStyles CellStyles { get; } = new CellVisualStyles();

        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; Changed(false); }
        }
    }

    public class GridColumn
    {
        private IGridCellEditControl m_EditControl;
        internal GridPanel Panel;

        public GridColumn() { }
        public GridColumn(string name) { Name = name; HeaderText = name; }

        public string Name { get; set; }
        public string HeaderText { get; set; }
        public string ToolTip { get; set; }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public CellVisualStyles CellStyles { get; } = new CellVisualStyles();
        public int FillWeight { get; set; } = 100;
        public bool ReadOnly { get; set; }
        public bool Visible { get; set; } = true;
        public int Width { get; set; }
        public Type EditorType { get; set; }

        /// <summary>The editor of the column's cells (a text editor unless EditorType names another).</summary>
        public IGridCellEditControl EditControl
        {
            get
            {
                var type = EditorType ?? typeof(GridTextBoxXEditControl);
                if (m_EditControl == null || m_EditControl.GetType() != type)
                    m_EditControl = (IGridCellEditControl)Activator.CreateInstance(type);
                if (m_EditControl.EditorCell == null) m_EditControl.EditorCell = new GridCell();
                return m_EditControl;
            }
        }
    }

    /// <summary>An editor of grid cells; EditorCell is the cell being edited.</summary>
    public interface IGridCellEditControl
    {
        GridCell EditorCell { get; set; }
    }

    public class GridTextBoxXEditControl : Controls.TextBoxX, IGridCellEditControl { public GridCell EditorCell { get; set; } }
    public class GridButtonXEditControl : ButtonX, IGridCellEditControl { public GridCell EditorCell { get; set; } }
    public class GridCheckBoxXEditControl : Controls.CheckBoxX, IGridCellEditControl { public GridCell EditorCell { get; set; } }
    public class GridComboBoxExEditControl : Controls.ComboBoxEx, IGridCellEditControl { public GridCell EditorCell { get; set; } }
    public class GridProgressBarXEditControl : Controls.ProgressBarX, IGridCellEditControl { public GridCell EditorCell { get; set; } }

    public class GridVirtualRowEventArgs : EventArgs
    {
        public GridVirtualRowEventArgs(GridPanel gridPanel, GridRow gridRow, int index) { GridPanel = gridPanel; GridRow = gridRow; Index = index; }
        public GridPanel GridPanel { get; }
        public GridRow GridRow { get; }
        public int Index { get; }
    }

    /// <summary>The popup of a column filter.</summary>
    public class FilterPopup
    {
        public Control Control { get; } = new ItemPanel();
    }

    public class GridFilterPopupOpeningEventArgs : EventArgs
    {
        public GridFilterPopupOpeningEventArgs(GridColumn column) { GridColumn = column; }
        public GridColumn GridColumn { get; }
        public bool Cancel { get; set; }
    }

    public class GridFilterPopupLoadedEventArgs : EventArgs
    {
        public GridFilterPopupLoadedEventArgs(GridColumn column, FilterPopup popup) { GridColumn = column; FilterPopup = popup; }
        public GridColumn GridColumn { get; }
        public FilterPopup FilterPopup { get; }
    }

    public class GridFilterPopupClosingEventArgs : EventArgs { }

    /// <summary>State of the grid's vertical scroll bar.</summary>
    public class GridScrollBar
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>The grid control: shows PrimaryGrid (and expanded nested panels) in a DataGridView.</summary>
    public class SuperGridControl : UserControl
    {
        /// <summary>A shown line: a row of a panel, or the header line of a nested panel.</summary>
        private struct Line
        {
            public GridPanel Panel;
            public int Index;
            public GridRow Row;
            public int Depth;
            public bool Header;
        }

        private readonly DataGridView m_View;
        private List<Line> m_Lines = new List<Line>();
        private bool m_RefreshPosted;
        private bool m_StructureDirty = true;
        private bool m_VScrollBarVisible = true;

        public SuperGridControl()
        {
            PrimaryGrid = new GridPanel { HostGrid = this };
            m_View = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                ReadOnly = true,
                BackgroundColor = SystemColors.Window,
            };
            m_View.CellValueNeeded += View_CellValueNeeded;
            m_View.CellValuePushed += View_CellValuePushed;
            m_View.CellFormatting += View_CellFormatting;
            m_View.CellDoubleClick += View_CellDoubleClick;
            Controls.Add(m_View);
        }

        public event EventHandler<GridVirtualRowEventArgs> LoadVirtualRow;
        public event EventHandler<GridFilterPopupOpeningEventArgs> FilterPopupOpening;
        public event EventHandler<GridFilterPopupLoadedEventArgs> FilterPopupLoaded;
        public event EventHandler<GridFilterPopupClosingEventArgs> FilterPopupClosing;

        public GridPanel PrimaryGrid { get; }
        public DefaultVisualStyles DefaultVisualStyles { get; } = new DefaultVisualStyles();
        public FilterExprColors FilterExprColors { get; } = new FilterExprColors();
        public string LicenseKey { get; set; }
        public GridScrollBar VScrollBar { get; } = new GridScrollBar();

        public bool VScrollBarVisible
        {
            get { return m_VScrollBarVisible; }
            set { m_VScrollBarVisible = value; RequestRefresh(true); }
        }

        internal void RaiseLoadVirtualRow(GridVirtualRowEventArgs e) { LoadVirtualRow?.Invoke(this, e); }

        /// <summary>Brings the view up to date with the model; repeated requests are folded into one.</summary>
        internal void RequestRefresh(bool structure)
        {
            m_StructureDirty |= structure;
            if (m_RefreshPosted || !IsHandleCreated) return;
            m_RefreshPosted = true;
            try { BeginInvoke((MethodInvoker)RefreshView); }
            catch (InvalidOperationException) { m_RefreshPosted = false; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            m_StructureDirty = true;
            RefreshView();
        }

        private void RefreshView()
        {
            m_RefreshPosted = false;
            if (m_StructureDirty)
            {
                m_StructureDirty = false;
                try
                {
                    RebuildColumns();
                    var lines = new List<Line>();
                    AddLines(PrimaryGrid, 0, lines);
                    m_Lines = lines;
                    if (m_View.RowCount != m_Lines.Count) m_View.RowCount = m_Lines.Count;
                }
                catch (Exception)
                {
                    // The model was changed by another thread meanwhile; the next change refreshes again.
                    m_StructureDirty = true;
                }
            }
            m_View.Invalidate();
        }

        private void RebuildColumns()
        {
            var panel = PrimaryGrid;
            var font = DefaultVisualStyles.CellStyles.Default.Font ?? panel.DefaultVisualStyles.CellStyles.Default.Font;
            if (font != null) m_View.DefaultCellStyle.Font = font;
            var align = panel.DefaultVisualStyles.CellStyles.Default.Alignment;
            if (align == Alignment.NotSet) align = DefaultVisualStyles.CellStyles.Default.Alignment;
            m_View.DefaultCellStyle.Alignment = ToContent(align);
            m_View.RowHeadersVisible = panel.ShowRowHeaders && panel.RowHeaderWidth != 0;
            m_View.MultiSelect = panel.MultiSelect;
            m_View.SelectionMode = panel.SelectionGranularity == SelectionGranularity.Cell ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            m_View.ScrollBars = m_VScrollBarVisible ? ScrollBars.Both : ScrollBars.Horizontal;
            if (panel.ColumnHeader.RowHeight > 0) m_View.ColumnHeadersHeight = panel.ColumnHeader.RowHeight;

            int nestedWidth = MaxNestedColumns(panel);
            int count = Math.Max(panel.Columns.Count, nestedWidth);
            bool same = m_View.Columns.Count == count;
            for (int i = 0; same && i < panel.Columns.Count; i++)
                same = m_View.Columns[i].Tag == panel.Columns[i];
            if (!same)
            {
                m_View.Columns.Clear();
                for (int i = 0; i < count; i++)
                {
                    var gc = i < panel.Columns.Count ? panel.Columns[i] : null;
                    DataGridViewColumn col = gc?.EditorType == typeof(GridButtonXEditControl) ? (DataGridViewColumn)new DataGridViewButtonColumn() : new DataGridViewTextBoxColumn();
                    col.Tag = gc;
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    m_View.Columns.Add(col);
                }
            }
            for (int i = 0; i < count; i++)
            {
                var gc = i < panel.Columns.Count ? panel.Columns[i] : null;
                var col = m_View.Columns[i];
                col.HeaderText = gc?.HeaderText ?? gc?.Name ?? "";
                col.Name = gc?.Name ?? "";
                col.ToolTipText = gc?.ToolTip ?? "";
                col.Visible = gc == null || gc.Visible || nestedWidth > i;
                col.ReadOnly = gc == null || gc.ReadOnly || !panel.AllowEdit;
                if (gc != null && gc.CellStyles.Default.Alignment != Alignment.NotSet)
                    col.DefaultCellStyle.Alignment = ToContent(gc.CellStyles.Default.Alignment);
                var mode = gc != null && gc.AutoSizeMode != ColumnAutoSizeMode.NotSet ? gc.AutoSizeMode : panel.ColumnAutoSizeMode;
                if (gc != null && gc.Width > 0 && gc.AutoSizeMode != ColumnAutoSizeMode.Fill)
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    col.Width = gc.Width;
                }
                else if (mode == ColumnAutoSizeMode.Fill)
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    col.FillWeight = Math.Max(1, Math.Min(1000, gc?.FillWeight ?? 100));
                }
                else col.AutoSizeMode = mode == ColumnAutoSizeMode.AllCells ? DataGridViewAutoSizeColumnMode.DisplayedCells : DataGridViewAutoSizeColumnMode.None;
            }
            m_View.ReadOnly = m_View.Columns.Cast<DataGridViewColumn>().All(c => c.ReadOnly);
        }

        private static int MaxNestedColumns(GridContainer container)
        {
            int max = 0;
            if (container is GridPanel p && p.VirtualMode) return 0;
            foreach (GridElement e in container.Rows.Items)
            {
                if (e is GridPanel np) max = Math.Max(max, np.Columns.Count);
                if (e is GridContainer c) max = Math.Max(max, MaxNestedColumns(c));
            }
            return max;
        }

        private static void AddLines(GridPanel panel, int depth, List<Line> lines)
        {
            if (depth > 0) lines.Add(new Line { Panel = panel, Index = -1, Depth = depth, Header = true });
            int n = panel.VirtualMode ? panel.VirtualRowCount : panel.Rows.Items.Count;
            for (int i = 0; i < n; i++)
            {
                if (panel.VirtualMode)
                {
                    lines.Add(new Line { Panel = panel, Index = i, Depth = depth });
                    continue;
                }
                if (!(panel.Rows.Items[i] is GridRow row)) continue;
                lines.Add(new Line { Panel = panel, Index = i, Row = row, Depth = depth });
                if (row.Expanded)
                    foreach (GridElement e in row.Rows.Items)
                        if (e is GridPanel nested) AddLines(nested, depth + 1, lines);
            }
        }

        private GridRow RowOf(Line line)
        {
            if (line.Header) return null;
            return line.Row ?? line.Panel.GetVirtualRow(line.Index);
        }

        private void View_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_Lines.Count) return;
            var line = m_Lines[e.RowIndex];
            if (line.Header)
            {
                e.Value = e.ColumnIndex < line.Panel.Columns.Count ? line.Panel.Columns[e.ColumnIndex].HeaderText : null;
                return;
            }
            try
            {
                GridRow row = RowOf(line);
                if (e.ColumnIndex < row.Cells.Count) e.Value = row.Cells[e.ColumnIndex].Value;
                if (e.ColumnIndex == 0 && row.Rows.Items.OfType<GridPanel>().Any())
                    e.Value = (row.Expanded ? "- " : "+ ") + e.Value;
            }
            catch (Exception) { }  // a row removed (or a virtual row count lowered) since the view was laid out
        }

        private void View_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_Lines.Count) return;
            var row = RowOf(m_Lines[e.RowIndex]);
            if (row != null && e.ColumnIndex < row.Cells.Count && row.Cells[e.ColumnIndex].AllowEdit)
                row.Cells[e.ColumnIndex].Value = e.Value;
        }

        private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_Lines.Count) return;
            var line = m_Lines[e.RowIndex];
            if (e.ColumnIndex == 0 && line.Depth > 0)
                e.CellStyle.Padding = new Padding(line.Depth * 16, 0, 0, 0);
            if (line.Header)
            {
                e.CellStyle.BackColor = SystemColors.Control;
                var font = line.Panel.DefaultVisualStyles.ColumnHeaderStyles.Default.Font;
                if (font != null) e.CellStyle.Font = font;
                return;
            }
            if (IsAlternate(line)) e.CellStyle.BackColor = Color.FromArgb(240, 240, 240);
            if (line.Row == null && !line.Panel.VirtualRows.Rows.ContainsKey(line.Index)) return;
            var row = RowOf(line);
            var cells = row.Cells;
            if (e.ColumnIndex < cells.Count)
            {
                var back = cells[e.ColumnIndex].CellStyles.Default.Background.Color1;
                if (!back.IsEmpty) e.CellStyle.BackColor = back;
            }
        }

        private static bool IsAlternate(Line line) { return line.Panel.UseAlternateRowStyle && line.Index % 2 == 1; }

        private void View_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_Lines.Count) return;
            var row = m_Lines[e.RowIndex].Row;
            if (row != null && row.Rows.Items.OfType<GridPanel>().Any()) row.Expanded = !row.Expanded;
        }

        internal void EnsureVisible(GridRow row)
        {
            if (!IsHandleCreated) return;
            if (m_StructureDirty) RefreshView();
            int i = m_Lines.FindIndex(l => l.Row == row || (l.Row == null && !l.Header && l.Panel == row.Owner && l.Index == row.Index));
            if (i < 0) return;
            try { m_View.FirstDisplayedScrollingRowIndex = i; }
            catch (InvalidOperationException) { }
        }

        private static DataGridViewContentAlignment ToContent(Alignment a)
        {
            switch (a)
            {
                case Alignment.MiddleCenter: return DataGridViewContentAlignment.MiddleCenter;
                case Alignment.MiddleRight: return DataGridViewContentAlignment.MiddleRight;
                default: return DataGridViewContentAlignment.MiddleLeft;
            }
        }
    }
}

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    public class Background
    {
        public Color Color1 { get; set; }
    }

    public class CellVisualStyle
    {
        public Alignment Alignment { get; set; }
        public Background Background { get; } = new Background();
        public Font Font { get; set; }
    }

    public class CellVisualStyles
    {
        public CellVisualStyle Default { get; } = new CellVisualStyle();
    }

    public class DefaultVisualStyles
    {
        public CellVisualStyles CellStyles { get; } = new CellVisualStyles();
        public CellVisualStyles ColumnHeaderStyles { get; } = new CellVisualStyles();
    }

    /// <summary>Colours of the filter expression editor.</summary>
    public class FilterExprColors
    {
        public Color SysFunction { get; set; }
    }
}
