// Stand-in for DevComponents DotNetBar (not available here): the docking manager. Bars are docked
// into dock sites (the four edges and the fill area of the host form or user control); inside a
// site they are split side by side or one above the other, each taking a share of the room in
// proportion to its minimum (or requested) size. Bars can be floated in a small tool window,
// closed (hidden), removed and docked again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class DotNetBarManager : Component
    {
        public delegate void BarClosingEventHandler(object sender, BarClosingEventArgs e);

        private DockSite m_Left, m_Right, m_Top, m_Bottom, m_Fill;
        private DockSite m_TbLeft, m_TbRight, m_TbTop, m_TbBottom;
        private Form m_ParentForm;
        private UserControl m_ParentUserControl;
        private bool m_SuspendLayout;

        public DotNetBarManager() { Bars = new BarsCollection(this); }
        public DotNetBarManager(IContainer container) : this() { container?.Add(this); }

        public event BarClosingEventHandler BarClosing;
        public event EventHandler BarTearOff;

        public BarsCollection Bars { get; }
        public List<eShortcut> AutoDispatchShortcuts { get; } = new List<eShortcut>();
        public bool ApplyDocumentBarStyle { get; set; }
        public bool EnableFullSizeDock { get; set; }
        public string LicenseKey { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public Form ParentForm { get { return m_ParentForm; } set { m_ParentForm = value; AttachSites(); } }
        public UserControl ParentUserControl { get { return m_ParentUserControl; } set { m_ParentUserControl = value; AttachSites(); } }

        /// <summary>While true, dock sites keep their layout; setting it back to false lays them all out.</summary>
        public bool SuspendLayout
        {
            get { return m_SuspendLayout; }
            set
            {
                m_SuspendLayout = value;
                if (!value) foreach (var site in AllSites()) site.RecalcLayout();
            }
        }

        public DockSite LeftDockSite { get { return Site(ref m_Left, DockStyle.Left); } set { SetSite(ref m_Left, value); } }
        public DockSite RightDockSite { get { return Site(ref m_Right, DockStyle.Right); } set { SetSite(ref m_Right, value); } }
        public DockSite TopDockSite { get { return Site(ref m_Top, DockStyle.Top); } set { SetSite(ref m_Top, value); } }
        public DockSite BottomDockSite { get { return Site(ref m_Bottom, DockStyle.Bottom); } set { SetSite(ref m_Bottom, value); } }
        public DockSite ToolbarLeftDockSite { get { return Site(ref m_TbLeft, DockStyle.Left); } set { SetSite(ref m_TbLeft, value); } }
        public DockSite ToolbarRightDockSite { get { return Site(ref m_TbRight, DockStyle.Right); } set { SetSite(ref m_TbRight, value); } }
        public DockSite ToolbarTopDockSite { get { return Site(ref m_TbTop, DockStyle.Top); } set { SetSite(ref m_TbTop, value); } }
        public DockSite ToolbarBottomDockSite { get { return Site(ref m_TbBottom, DockStyle.Bottom); } set { SetSite(ref m_TbBottom, value); } }

        /// <summary>The document area: the room the edge sites leave.</summary>
        public DockSite FillDockSite { get { return Site(ref m_Fill, DockStyle.Fill); } }

        private Control HostControl { get { return (Control)m_ParentForm ?? m_ParentUserControl; } }

        private IEnumerable<DockSite> AllSites()
        {
            return new[] { m_Left, m_Right, m_Top, m_Bottom, m_Fill, m_TbLeft, m_TbRight, m_TbTop, m_TbBottom }.Where(s => s != null);
        }

        private DockSite Site(ref DockSite field, DockStyle dock)
        {
            if (field == null)
            {
                field = new DockSite { Dock = dock, Manager = this, MadeByManager = true };
                AttachSite(field);
            }
            return field;
        }

        private void SetSite(ref DockSite field, DockSite value)
        {
            field = value;
            if (value != null) value.Manager = this;
        }

        private void AttachSites()
        {
            foreach (var site in AllSites()) AttachSite(site);
        }

        /// <summary>Puts a site the manager made itself (not one the host set) onto the host; the fill site goes last in docking order.</summary>
        private void AttachSite(DockSite site)
        {
            var host = HostControl;
            if (host == null || site.Parent != null || !site.MadeByManager) return;
            host.Controls.Add(site);
            if (site.Dock == DockStyle.Fill) site.BringToFront();
        }

        /// <summary>Takes the bar out of its site and shows it in a tool window.</summary>
        public void Float(Bar bar) { Float(bar, Point.Empty); }

        public void Float(Bar bar, Point location)
        {
            if (bar == null || bar.FloatForm != null) return;
            Size size = bar.Size;
            Detach(bar);
            var form = new Form
            {
                FormBorderStyle = FormBorderStyle.SizableToolWindow,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Location = location,
                ClientSize = new Size(Math.Max(size.Width, 200), Math.Max(size.Height, 150)),
                Text = bar.Text,
                Owner = HostControl?.FindForm(),
            };
            form.FormClosing += (s, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing || bar.FloatForm != form) return;
                e.Cancel = true;
                bar.RequestClose();
            };
            bar.FloatForm = form;
            bar.Dock = DockStyle.Fill;
            form.Controls.Add(bar);
            if (bar.Shown) form.Show();
            BarTearOff?.Invoke(bar, EventArgs.Empty);
            bar.RaiseBarUndock();
        }

        /// <summary>Removes the bar from the manager and from the screen; the bar and its control are kept for reuse.</summary>
        public void RemoveBar(Bar bar)
        {
            if (bar == null) return;
            Detach(bar);
            Bars.Remove(bar);
            bar.Owner = null;
        }

        /// <summary>Takes a bar out of its dock site or tool window.</summary>
        internal void Detach(Bar bar)
        {
            bar.Site?.Remove(bar);
            if (bar.FloatForm != null)
            {
                var form = bar.FloatForm;
                bar.FloatForm = null;
                form.Controls.Remove(bar);
                bar.Dock = DockStyle.None;
                form.Close();
                form.Dispose();
            }
            else if (bar.Parent != null)
                bar.Parent.Controls.Remove(bar);
        }

        internal void RaiseBarClosing(Bar bar, BarClosingEventArgs e) { BarClosing?.Invoke(bar, e); }
    }

    /// <summary>The bars a manager holds.</summary>
    public class BarsCollection : IEnumerable
    {
        private readonly List<Bar> m_Bars = new List<Bar>();
        private readonly DotNetBarManager m_Owner;

        internal BarsCollection(DotNetBarManager owner) { m_Owner = owner; }

        public int Count { get { return m_Bars.Count; } }
        public Bar this[int index] { get { return m_Bars[index]; } }
        /// <summary>The bar with that name, or null.</summary>
        public Bar this[string name] { get { return m_Bars.FirstOrDefault(b => b.Name == name); } }

        public void Add(Bar bar)
        {
            if (m_Bars.Contains(bar)) return;
            m_Bars.Add(bar);
            bar.Owner = m_Owner;
        }

        internal void Remove(Bar bar) { m_Bars.Remove(bar); }

        public IEnumerator GetEnumerator() { return m_Bars.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// A node of a dock site's layout: either one bar, or a row (side by side) or column (one above the
    /// other) of nodes.
    /// </summary>
    public class DocumentDockContainer
    {
        internal Bar Bar;
        internal bool Horizontal = true;
        internal DocumentDockContainer Owner;
        internal readonly List<DocumentDockContainer> Children = new List<DocumentDockContainer>();

        public DocumentDockContainer() { }

        internal bool HasShownBar { get { return Bar != null ? Bar.Shown : Children.Any(c => c.HasShownBar); } }

        /// <summary>Wanted length along one axis: a bar's minimum (or requested height), a row's sum, a column's largest.</summary>
        internal int Preferred(bool alongWidth)
        {
            if (Bar != null)
            {
                int v = alongWidth ? Bar.MinimumSize.Width : Math.Max(Bar.MinimumSize.Height, Bar.RequestedHeight);
                return v > 0 ? v : 100;
            }
            var shown = Children.Where(c => c.HasShownBar).Select(c => c.Preferred(alongWidth)).ToList();
            if (shown.Count == 0) return 0;
            return Horizontal == alongWidth ? shown.Sum() : shown.Max();
        }

        internal DocumentDockContainer Find(Bar bar)
        {
            if (Bar == bar) return this;
            foreach (var c in Children)
            {
                var found = c.Find(bar);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Share of the room set by dragging a splitter; 0 until the user drags one.</summary>
        internal int DraggedLength;

        private int Weight { get { return Math.Max(1, DraggedLength > 0 ? DraggedLength : Preferred(Owner?.Horizontal ?? true)); } }

        /// <summary>Places the bars in rc, with a splitter gap between neighbours (recorded in splitters).</summary>
        internal void Layout(Rectangle rc, List<KeyValuePair<DocumentDockContainer, Rectangle>> splitters)
        {
            if (Bar != null)
            {
                Bar.Bounds = rc;
                return;
            }
            var shown = Children.Where(c => c.HasShownBar).ToList();
            int total = shown.Sum(c => c.Weight);
            int room = Math.Max(0, (Horizontal ? rc.Width : rc.Height) - SplitterSize * (shown.Count - 1));
            int pos = Horizontal ? rc.Left : rc.Top;
            for (int i = 0; i < shown.Count; i++)
            {
                int len = i == shown.Count - 1 ? (Horizontal ? rc.Right : rc.Bottom) - pos : (int)((long)room * shown[i].Weight / total);
                shown[i].Layout(Horizontal ? new Rectangle(pos, rc.Top, len, rc.Height) : new Rectangle(rc.Left, pos, rc.Width, len), splitters);
                pos += len;
                if (i == shown.Count - 1) break;
                splitters.Add(new KeyValuePair<DocumentDockContainer, Rectangle>(shown[i],
                    Horizontal ? new Rectangle(pos, rc.Top, SplitterSize, rc.Height) : new Rectangle(rc.Left, pos, rc.Width, SplitterSize)));
                pos += SplitterSize;
            }
        }

        internal const int SplitterSize = 4;

        /// <summary>Moves the splitter after child 'before' by delta pixels: the two neighbours trade room, the others keep theirs.</summary>
        internal void MoveSplitter(DocumentDockContainer before, int delta)
        {
            var shown = Children.Where(c => c.HasShownBar).ToList();
            int i = shown.IndexOf(before);
            if (i < 0 || i + 1 >= shown.Count) return;
            foreach (var c in shown) c.DraggedLength = c.Extent(Horizontal);
            int sum = shown[i].DraggedLength + shown[i + 1].DraggedLength;
            shown[i].DraggedLength = Math.Max(20, Math.Min(sum - 20, shown[i].DraggedLength + delta));
            shown[i + 1].DraggedLength = sum - shown[i].DraggedLength;
        }

        /// <summary>Current on-screen length of a node along one axis.</summary>
        private int Extent(bool alongWidth)
        {
            if (Bar != null) return alongWidth ? Bar.Width : Bar.Height;
            var all = new List<Bar>();
            Collect(all);
            var shownBars = all.Where(b => b.Shown).ToList();
            if (shownBars.Count == 0) return 0;
            return alongWidth ? shownBars.Max(b => b.Right) - shownBars.Min(b => b.Left) : shownBars.Max(b => b.Bottom) - shownBars.Min(b => b.Top);
        }

        private void Collect(List<Bar> bars)
        {
            if (Bar != null) bars.Add(Bar);
            foreach (var c in Children) c.Collect(bars);
        }
    }

    /// <summary>Docks bars into one dock site.</summary>
    public class DocumentDockUIManager
    {
        private readonly DockSite m_Site;
        internal DocumentDockUIManager(DockSite site) { m_Site = site; }

        /// <summary>Adds the bar to the site, after the bars already there.</summary>
        public void Dock(Bar bar)
        {
            if (bar == null) return;
            bool wasFloating = bar.FloatForm != null;
            Release(bar);
            var root = m_Site.Root;
            var leaf = new DocumentDockContainer { Bar = bar };
            if (root.Bar != null)
            {
                var old = new DocumentDockContainer { Bar = root.Bar, Owner = root };
                root.Bar = null;
                root.Children.Add(old);
            }
            leaf.Owner = root;
            if (root.Children.Count <= 1) root.Horizontal = m_Site.Dock != DockStyle.Left && m_Site.Dock != DockStyle.Right;
            root.Children.Add(leaf);
            m_Site.Adopt(bar, wasFloating);
        }

        /// <summary>Docks the bar beside referenceBar on the given side of it.</summary>
        public void Dock(Bar referenceBar, Bar bar, eDockSide side)
        {
            if (bar == null) return;
            var refNode = referenceBar == null ? null : m_Site.Root.Find(referenceBar);
            if (refNode == null || referenceBar == bar)
            {
                Dock(bar);
                return;
            }
            bool wasFloating = bar.FloatForm != null;
            Release(bar);
            refNode = m_Site.Root.Find(referenceBar);
            bool horizontal = side == eDockSide.Left || side == eDockSide.Right;
            bool before = side == eDockSide.Left || side == eDockSide.Top;
            var leaf = new DocumentDockContainer { Bar = bar };
            var parent = refNode.Owner;
            if (parent != null && parent.Horizontal == horizontal)
            {
                leaf.Owner = parent;
                parent.Children.Insert(parent.Children.IndexOf(refNode) + (before ? 0 : 1), leaf);
            }
            else
            {
                // The reference bar's place becomes a row or column of the two bars.
                var moved = new DocumentDockContainer { Bar = refNode.Bar, Owner = refNode };
                refNode.Bar = null;
                refNode.Horizontal = horizontal;
                leaf.Owner = refNode;
                refNode.Children.Add(before ? leaf : moved);
                refNode.Children.Add(before ? moved : leaf);
            }
            m_Site.Adopt(bar, wasFloating);
        }

        /// <summary>Gives the bar the height it asks for in the site's layout.</summary>
        public void SetBarHeight(Bar bar, int height)
        {
            if (bar == null) return;
            bar.RequestedHeight = height;
            bar.Site?.RecalcLayout();
        }

        private void Release(Bar bar)
        {
            if (bar.Owner != null) bar.Owner.Detach(bar);
            else
            {
                bar.Site?.Remove(bar);
                bar.Parent?.Controls.Remove(bar);
            }
        }
    }

    /// <summary>One edge (or the fill area) of the host where bars are docked.</summary>
    public class DockSite : Control
    {
        private DocumentDockContainer m_Root = new DocumentDockContainer();
        internal DotNetBarManager Manager;
        internal bool MadeByManager;

        public DockSite() { SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true); }

        public DocumentDockContainer DocumentDockContainer
        {
            get { return m_Root; }
            set { m_Root = value ?? new DocumentDockContainer(); RecalcLayout(); }
        }

        internal DocumentDockContainer Root { get { return m_Root; } }

        public DocumentDockUIManager GetDocumentUIManager() { return new DocumentDockUIManager(this); }

        internal void Adopt(Bar bar, bool wasFloating)
        {
            bar.Dock = DockStyle.None;
            bar.Site = this;
            Controls.Add(bar);
            RecalcLayout();
            if (wasFloating) bar.RaiseBarDock();
        }

        /// <summary>Takes the bar out of the layout; a row or column left with one node is folded into its parent.</summary>
        internal void Remove(Bar bar)
        {
            var node = m_Root.Find(bar);
            if (node != null)
            {
                if (node == m_Root) m_Root.Bar = null;
                else
                {
                    var parent = node.Owner;
                    parent.Children.Remove(node);
                    if (parent.Children.Count == 1)
                    {
                        var only = parent.Children[0];
                        parent.Children.Clear();
                        parent.Bar = only.Bar;
                        parent.Horizontal = only.Horizontal;
                        foreach (var c in only.Children) { c.Owner = parent; parent.Children.Add(c); }
                    }
                }
            }
            if (bar.Site == this) bar.Site = null;
            if (bar.Parent == this) Controls.Remove(bar);
            RecalcLayout();
        }

        /// <summary>Sizes an edge site to its bars and lays the bars out.</summary>
        public void RecalcLayout()
        {
            if (Manager != null && Manager.SuspendLayout) return;
            bool shown = m_Root.HasShownBar;
            if (Dock == DockStyle.Left || Dock == DockStyle.Right) Width = shown ? m_Root.Preferred(true) : 0;
            else if (Dock == DockStyle.Top || Dock == DockStyle.Bottom) Height = shown ? m_Root.Preferred(false) : 0;
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            m_Splitters.Clear();
            if (m_Root.HasShownBar) m_Root.Layout(ClientRectangle, m_Splitters);
        }

        // Dragging the gap between two bars moves the split between them.
        private readonly List<KeyValuePair<DocumentDockContainer, Rectangle>> m_Splitters = new List<KeyValuePair<DocumentDockContainer, Rectangle>>();
        private DocumentDockContainer m_Dragged;
        private Point m_DragStart;

        private int SplitterAt(Point p) { return m_Splitters.FindIndex(s => s.Value.Contains(p)); }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int i = SplitterAt(e.Location);
            if (i < 0) return;
            m_Dragged = m_Splitters[i].Key;
            m_DragStart = e.Location;
            Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_Dragged == null)
            {
                int i = SplitterAt(e.Location);
                Cursor = i < 0 ? Cursors.Default : m_Splitters[i].Key.Owner.Horizontal ? Cursors.VSplit : Cursors.HSplit;
                return;
            }
            var owner = m_Dragged.Owner;
            int delta = owner.Horizontal ? e.X - m_DragStart.X : e.Y - m_DragStart.Y;
            if (delta == 0) return;
            owner.MoveSplitter(m_Dragged, delta);
            m_DragStart = e.Location;
            PerformLayout();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_Dragged = null;
            Capture = false;
        }
    }
}
