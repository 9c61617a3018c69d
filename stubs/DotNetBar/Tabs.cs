// Stand-in for DevComponents DotNetBar (not available here): the tab control. A strip of tab
// headers along the top selects which TabControlPanel (a child of the control) is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class TabStripTabChangedEventArgs : EventArgs
    {
        public TabStripTabChangedEventArgs(TabItem oldTab, TabItem newTab) { OldTab = oldTab; NewTab = newTab; }
        public TabItem OldTab { get; }
        public TabItem NewTab { get; }
    }

    /// <summary>The header strip of a TabControl: one header per tab, a click selects.</summary>
    public class TabStrip : Control
    {
        public delegate void SelectedTabChangedEventHandler(object sender, TabStripTabChangedEventArgs e);

        private readonly TabControl m_Owner;
        private readonly List<Rectangle> m_Headers = new List<Rectangle>();

        internal TabStrip(TabControl owner)
        {
            m_Owner = owner;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            m_Headers.Clear();
            int x = 2;
            var tabs = m_Owner.Tabs;
            for (int i = 0; i < tabs.Count; i++)
            {
                bool selected = tabs[i] == m_Owner.SelectedTab;
                Font font = selected && m_Owner.SelectedTabFont != null ? m_Owner.SelectedTabFont : Font;
                int w = TextRenderer.MeasureText(tabs[i].Text ?? "", font).Width + 16;
                var rc = new Rectangle(x, 2, w, Height - 2);
                m_Headers.Add(rc);
                e.Graphics.FillRectangle(selected ? Brushes.White : SystemBrushes.Control, rc);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, rc.X, rc.Y, rc.Width, rc.Height);
                TextRenderer.DrawText(e.Graphics, tabs[i].Text, font, rc, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                x += w;
            }
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            for (int i = 0; i < m_Headers.Count && i < m_Owner.Tabs.Count; i++)
                if (m_Headers[i].Contains(e.Location)) m_Owner.SelectedTab = m_Owner.Tabs[i];
        }
    }

    /// <summary>Tabs of a TabControl. Removing a tab leaves its panel among the control's children.</summary>
    public class TabsCollection : IEnumerable
    {
        private readonly List<TabItem> m_Items = new List<TabItem>();
        private readonly TabControl m_Owner;

        internal TabsCollection(TabControl owner) { m_Owner = owner; }

        public int Count { get { return m_Items.Count; } }
        public TabItem this[int index] { get { return m_Items[index]; } }

        public void Add(TabItem item)
        {
            m_Items.Add(item);
            item.Owner = m_Owner;
            m_Owner.OnTabsChanged();
        }

        public void Remove(TabItem item)
        {
            if (!m_Items.Remove(item)) return;
            item.Owner = null;
            m_Owner.OnTabsChanged();
        }

        public void Clear()
        {
            foreach (var item in m_Items) item.Owner = null;
            m_Items.Clear();
            m_Owner.OnTabsChanged();
        }

        public int IndexOf(TabItem item) { return m_Items.IndexOf(item); }
        public IEnumerator GetEnumerator() { return m_Items.ToList().GetEnumerator(); }
    }

    public class TabItem : Component
    {
        private string m_Text;
        private Control m_AttachedControl;
        internal TabControl Owner;

        public TabItem() { }
        public TabItem(IContainer container) { container?.Add(this); }

        public string Name { get; set; }
        public Image Image { get; set; }
        public object ItemData { get; set; }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; Owner?.OnTabsChanged(); }
        }

        /// <summary>The panel the tab shows.</summary>
        public Control AttachedControl
        {
            get { return m_AttachedControl; }
            set { m_AttachedControl = value; Owner?.OnTabsChanged(); }
        }
    }

    public class TabControlPanel : Panel
    {
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color DisabledBackColor { get; set; }
        public ItemStyle Style { get; } = new ItemStyle();
        public TabItem TabItem { get; set; }
    }

    public class TabControl : Control, ISupportInitialize
    {
        private const int StripHeight = 24;
        private readonly TabStrip m_Strip;
        private TabItem m_Selected;
        private int m_PendingIndex;

        public TabControl()
        {
            Tabs = new TabsCollection(this);
            m_Strip = new TabStrip(this) { Dock = DockStyle.None };
            Controls.Add(m_Strip);
        }

        public event TabStrip.SelectedTabChangedEventHandler SelectedTabChanged;

        public TabsCollection Tabs { get; }
        public bool CanReorderTabs { get; set; }
        public Font SelectedTabFont { get; set; }
        public eTabStripStyle Style { get; set; }
        public eTabLayoutType TabLayoutType { get; set; }

        public TabItem SelectedTab
        {
            get { return m_Selected; }
            set
            {
                if (value == m_Selected) return;
                var old = m_Selected;
                m_Selected = value;
                ShowSelected();
                SelectedTabChanged?.Invoke(this, new TabStripTabChangedEventArgs(old, value));
            }
        }

        public int SelectedTabIndex
        {
            get { return m_Selected == null ? -1 : Tabs.IndexOf(m_Selected); }
            set
            {
                m_PendingIndex = value;
                if (value >= 0 && value < Tabs.Count) SelectedTab = Tabs[value];
            }
        }

        /// <summary>Adds a tab with a new panel and returns it.</summary>
        public TabItem CreateTab(string text)
        {
            var panel = new TabControlPanel { Name = text, Dock = DockStyle.Fill };
            var item = new TabItem { Text = text, Name = text, AttachedControl = panel };
            panel.TabItem = item;
            Controls.Add(panel);
            Tabs.Add(item);
            return item;
        }

        public void BeginInit() { }
        public void EndInit() { SelectedTabIndex = m_PendingIndex; }

        internal void OnTabsChanged()
        {
            if (m_Selected != null && m_Selected.Owner != this) m_Selected = null;
            if (m_Selected == null && Tabs.Count > 0)
            {
                int i = m_PendingIndex >= 0 && m_PendingIndex < Tabs.Count ? m_PendingIndex : 0;
                SelectedTab = Tabs[i];
            }
            else ShowSelected();
        }

        private void ShowSelected()
        {
            var shown = m_Selected?.AttachedControl;
            if (shown != null && shown.Parent != this) Controls.Add(shown);
            foreach (Control c in Controls)
                if (c is TabControlPanel || c == shown) c.Visible = c == shown;
            PerformLayout();
            m_Strip.Invalidate();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is TabControlPanel) e.Control.Visible = m_Selected != null && e.Control == m_Selected.AttachedControl;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            m_Strip.Bounds = new Rectangle(0, 0, Width, StripHeight);
            var page = new Rectangle(0, StripHeight, Width, Math.Max(0, Height - StripHeight));
            foreach (Control c in Controls)
                if (c is TabControlPanel) c.Bounds = page;
        }
    }
}
