// Stand-in for DevComponents AdvTree (part of DotNetBar, not available here): a tree whose nodes are
// rows of cells, each cell showing an image, a text or a hosted control. The hosted controls are
// children of the tree and are placed on their node's row; collapsed rows hide them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public delegate void AdvTreeCellEventHandler(object sender, AdvTreeCellEventArgs e);
    public delegate void TreeDragDropEventHandler(object sender, TreeDragDropEventArgs e);
    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);

    public class AdvTreeCellEventArgs : EventArgs
    {
        public AdvTreeCellEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
    }

    public class TreeDragDropEventArgs : EventArgs
    {
        public TreeDragDropEventArgs(Node node, Node oldParent, Node newParent) { Node = node; OldParentNode = oldParent; NewParentNode = newParent; }
        public Node Node { get; }
        public Node OldParentNode { get; }
        public Node NewParentNode { get; }
    }

    public class TreeNodeMouseEventArgs : MouseEventArgs
    {
        public TreeNodeMouseEventArgs(Node node, MouseEventArgs e) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { Node = node; }
        public Node Node { get; }
    }

    public class NodeConnector
    {
        public Color LineColor { get; set; }
    }

    public class CellImages
    {
        public Image Image { get; set; }
    }

    public class ElementStyleCollection : List<ElementStyle> { }

    public class Cell
    {
        private Control m_HostedControl;
        internal Node Owner;

        public Cell() { }
        public Cell(string text) { Text = text; }

        public string Name { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public CellImages Images { get; } = new CellImages();
        public ElementStyle StyleMouseOver { get; set; }

        /// <summary>A control shown in the cell in place of its text.</summary>
        public Control HostedControl
        {
            get { return m_HostedControl; }
            set { m_HostedControl = value; Owner?.Tree?.RefreshLayout(); }
        }
    }

    public class CellCollection : IEnumerable
    {
        private readonly List<Cell> m_Items = new List<Cell>();
        private readonly Node m_Owner;
        internal CellCollection(Node owner) { m_Owner = owner; }

        public int Count { get { return m_Items.Count; } }
        public Cell this[int index] { get { return m_Items[index]; } }

        public void Add(Cell cell)
        {
            cell.Owner = m_Owner;
            m_Items.Add(cell);
            m_Owner.Tree?.RefreshLayout();
        }

        public IEnumerator GetEnumerator() { return m_Items.ToList().GetEnumerator(); }
    }

    public class NodeCollection : IEnumerable
    {
        private readonly List<Node> m_Items = new List<Node>();
        private readonly Node m_OwnerNode;
        internal AdvTree OwnerTree;

        internal NodeCollection(Node ownerNode, AdvTree ownerTree) { m_OwnerNode = ownerNode; OwnerTree = ownerTree; }

        private AdvTree Tree { get { return OwnerTree ?? m_OwnerNode?.Tree; } }

        public int Count { get { return m_Items.Count; } }
        public Node this[int index] { get { return m_Items[index]; } }

        public void Add(Node node)
        {
            node.Parent?.Nodes.Remove(node);
            node.Parent = m_OwnerNode;
            node.ParentCollection = this;
            m_Items.Add(node);
            Tree?.RefreshLayout();
        }

        public void AddRange(Node[] nodes) { foreach (var n in nodes) Add(n); }

        public void Remove(Node node)
        {
            if (!m_Items.Remove(node)) return;
            var tree = Tree;
            node.Parent = null;
            node.ParentCollection = null;
            tree?.OnNodeRemoved(node);
        }

        public void Clear()
        {
            var tree = Tree;
            foreach (var n in m_Items.ToList()) { n.Parent = null; n.ParentCollection = null; tree?.OnNodeRemoved(n); }
            m_Items.Clear();
            tree?.RefreshLayout();
        }

        internal List<Node> Items { get { return m_Items; } }
        public IEnumerator GetEnumerator() { return m_Items.ToList().GetEnumerator(); }
    }

    public class Node
    {
        private bool m_Expanded;
        internal NodeCollection ParentCollection;

        public Node()
        {
            Cells = new CellCollection(this);
            Nodes = new NodeCollection(this, null);
        }

        public CellCollection Cells { get; }
        public NodeCollection Nodes { get; }
        public Node Parent { get; internal set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public string Tooltip { get; set; }
        public bool CheckBoxThreeState { get; set; }
        public bool CheckBoxVisible { get; set; }
        public bool DragDropEnabled { get; set; } = true;
        public bool Editable { get; set; } = true;

        public bool Expanded
        {
            get { return m_Expanded; }
            set { m_Expanded = value; Tree?.RefreshLayout(); }
        }

        /// <summary>The tree the node belongs to, or null.</summary>
        internal AdvTree Tree
        {
            get
            {
                var n = this;
                while (n.Parent != null) n = n.Parent;
                return n.ParentCollection?.OwnerTree;
            }
        }

        /// <summary>Expands the node and all nodes below it.</summary>
        public void ExpandAll()
        {
            m_Expanded = true;
            foreach (Node n in Nodes.Items) n.ExpandAll();
            Tree?.RefreshLayout();
        }

        internal IEnumerable<Node> SelfAndDescendants()
        {
            yield return this;
            foreach (var n in Nodes.Items)
                foreach (var d in n.SelfAndDescendants()) yield return d;
        }
    }

    public class AdvTree : ScrollableControl, System.ComponentModel.ISupportInitialize
    {
        private const int Indent = 18;
        private const int ImageSize = 16;
        private readonly List<KeyValuePair<Node, Rectangle>> m_Rows = new List<KeyValuePair<Node, Rectangle>>();
        private readonly ToolTip m_ToolTip = new ToolTip();
        private readonly HashSet<Control> m_Adopted = new HashSet<Control>();
        private Node m_SelectedNode;
        private Cell m_SelectedCell;
        private bool m_Initializing;

        public AdvTree()
        {
            Nodes = new NodeCollection(null, this);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        public event TreeDragDropEventHandler AfterNodeDrop;
        public event AdvTreeCellEventHandler CellSelected;
        public event AdvTreeCellEventHandler CellUnselected;
        public event TreeNodeMouseEventHandler NodeClick;
        public event EventHandler SelectedIndexChanged;

        public NodeCollection Nodes { get; }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public ElementStyleCollection Styles { get; } = new ElementStyleCollection();
        public bool HScrollBarVisible { get; set; }
        public string LicenseKey { get; set; }
        public int NodeHorizontalSpacing { get; set; }
        public int NodeSpacing { get; set; }
        public ElementStyle NodeStyle { get; set; }
        public NodeConnector NodesConnector { get; set; }
        public bool PaintDragDropInsertMarker { get; set; }
        public string PathSeparator { get; set; }
        public Size TileSize { get; set; }

        public Node SelectedNode
        {
            get { return m_SelectedNode; }
            set
            {
                if (value == m_SelectedNode) return;
                m_SelectedNode = value;
                Invalidate();
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Position of the selected node among the shown rows, or -1.</summary>
        public int SelectedIndex { get { return m_Rows.FindIndex(r => r.Key == m_SelectedNode); } }

        public void BeginInit() { m_Initializing = true; }
        public void EndInit() { m_Initializing = false; RefreshLayout(); }

        public void ExpandAll()
        {
            foreach (Node n in Nodes.Items) n.ExpandAll();
            RefreshLayout();
        }

        /// <summary>Removes all nodes and disposes the controls their cells host.</summary>
        public void ClearAndDisposeAllNodes()
        {
            var hosted = Nodes.Items.SelectMany(n => n.SelfAndDescendants()).SelectMany(n => n.Cells.Cast<Cell>())
                .Select(c => c.HostedControl).Where(c => c != null).ToList();
            Nodes.Clear();
            foreach (var c in hosted) c.Dispose();
        }

        internal void OnNodeRemoved(Node node)
        {
            if (m_SelectedNode != null && node.SelfAndDescendants().Contains(m_SelectedNode)) SelectedNode = null;
            RefreshLayout();
        }

        /// <summary>Places every shown row and its hosted controls; hosted controls of hidden or removed nodes leave the view.</summary>
        internal void RefreshLayout()
        {
            if (m_Initializing) return;
            m_Rows.Clear();
            var shownControls = new HashSet<Control>();
            int y = AutoScrollPosition.Y + 2;
            int right = 0;
            foreach (Node n in Nodes.Items) LayoutNode(n, 0, ref y, ref right, shownControls);

            var allHosted = new HashSet<Control>(Nodes.Items.SelectMany(n => n.SelfAndDescendants())
                .SelectMany(n => n.Cells.Cast<Cell>()).Select(c => c.HostedControl).Where(c => c != null));
            foreach (Control c in m_Adopted.ToList())
            {
                if (shownControls.Contains(c)) continue;
                if (allHosted.Contains(c)) c.Visible = false;
                else
                {
                    m_Adopted.Remove(c);
                    if (c.Parent == this) Controls.Remove(c);
                }
            }
            AutoScrollMinSize = new Size(HScrollBarVisible ? right - AutoScrollPosition.X : 0, y - AutoScrollPosition.Y);
            Invalidate();
        }

        private void LayoutNode(Node node, int depth, ref int y, ref int right, HashSet<Control> shown)
        {
            int x = AutoScrollPosition.X + 2 + depth * Indent + Indent;
            int height = 20;
            foreach (Cell c in node.Cells) if (c.HostedControl != null) height = Math.Max(height, c.HostedControl.Height + 2);
            if (!string.IsNullOrEmpty(node.Text)) x += TextRenderer.MeasureText(node.Text, Font).Width + 4;
            foreach (Cell c in node.Cells)
            {
                if (c.Images.Image != null) x += ImageSize + 2;
                if (c.HostedControl != null)
                {
                    var hc = c.HostedControl;
                    if (hc.Parent != this) Controls.Add(hc);
                    m_Adopted.Add(hc);
                    hc.Location = new Point(x, y + (height - hc.Height) / 2);
                    hc.Visible = true;
                    shown.Add(hc);
                    x += hc.Width + 4;
                }
                else if (!string.IsNullOrEmpty(c.Text)) x += TextRenderer.MeasureText(c.Text, Font).Width + 4;
            }
            m_Rows.Add(new KeyValuePair<Node, Rectangle>(node, new Rectangle(0, y, Math.Max(Width, x), height)));
            right = Math.Max(right, x);
            y += height + NodeSpacing;
            if (node.Expanded)
                foreach (Node child in node.Nodes.Items) LayoutNode(child, depth + 1, ref y, ref right, shown);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            RefreshLayout();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            RefreshLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RefreshLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var row in m_Rows)
            {
                Node node = row.Key;
                Rectangle rc = row.Value;
                int depth = 0;
                for (var p = node.Parent; p != null; p = p.Parent) depth++;
                int x = AutoScrollPosition.X + 2 + depth * Indent;
                if (node == m_SelectedNode) e.Graphics.FillRectangle(SystemBrushes.Highlight, rc);
                Color fore = node == m_SelectedNode ? SystemColors.HighlightText : ForeColor;
                if (node.Nodes.Count > 0)
                    TextRenderer.DrawText(e.Graphics, node.Expanded ? "-" : "+", Font, new Rectangle(x, rc.Y, Indent, rc.Height), fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                x += Indent;
                if (!string.IsNullOrEmpty(node.Text))
                {
                    TextRenderer.DrawText(e.Graphics, node.Text, Font, new Point(x, rc.Y + (rc.Height - Font.Height) / 2), fore);
                    x += TextRenderer.MeasureText(node.Text, Font).Width + 4;
                }
                foreach (Cell c in node.Cells)
                {
                    if (c.Images.Image != null)
                    {
                        e.Graphics.DrawImage(c.Images.Image, new Rectangle(x, rc.Y + (rc.Height - ImageSize) / 2, ImageSize, ImageSize));
                        x += ImageSize + 2;
                    }
                    if (c.HostedControl != null) x += c.HostedControl.Width + 4;
                    else if (!string.IsNullOrEmpty(c.Text))
                    {
                        TextRenderer.DrawText(e.Graphics, c.Text, Font, new Point(x, rc.Y + (rc.Height - Font.Height) / 2), fore);
                        x += TextRenderer.MeasureText(c.Text, Font).Width + 4;
                    }
                }
            }
        }

        /// <summary>A click on a row selects its node (the +/- box expands or collapses it) and raises the node and cell events.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int i = m_Rows.FindIndex(r => r.Value.Contains(e.Location));
            if (i < 0) return;
            Node node = m_Rows[i].Key;
            int depth = 0;
            for (var p = node.Parent; p != null; p = p.Parent) depth++;
            int boxX = AutoScrollPosition.X + 2 + depth * Indent;
            if (node.Nodes.Count > 0 && e.X >= boxX && e.X < boxX + Indent)
            {
                node.Expanded = !node.Expanded;
                return;
            }
            var oldCell = m_SelectedCell;
            SelectedNode = node;
            m_SelectedCell = node.Cells.Count > 0 ? node.Cells[node.Cells.Count - 1] : null;
            if (oldCell != null && oldCell != m_SelectedCell) CellUnselected?.Invoke(this, new AdvTreeCellEventArgs(oldCell));
            if (m_SelectedCell != null && oldCell != m_SelectedCell) CellSelected?.Invoke(this, new AdvTreeCellEventArgs(m_SelectedCell));
            NodeClick?.Invoke(this, new TreeNodeMouseEventArgs(node, e));
            m_ToolTip.SetToolTip(this, node.Tooltip);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_ToolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
