// Stand-in for DevComponents DotNetBar (not available here): Bar, the docking window and menu bar.
// A bar holding DockContainerItems shows a caption (text and close box) above the selected item's
// control; a bar holding ButtonItems shows them in a MenuStrip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class BarClosingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class Bar : Control, ISupportInitialize
    {
        private const int CaptionHeight = 20;
        private MenuStrip m_Menu;
        private bool m_ShownFlag = true;
        internal Form FloatForm;
        internal DockSite Site;
        internal DotNetBarManager Owner;
        /// <summary>Height asked for through SetBarHeight; 0 when none.</summary>
        internal int RequestedHeight;

        public Bar()
        {
            Items = new SubItemsCollection(null, this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public Bar(string text) : this() { Text = text; }

        public event EventHandler BarDock;
        public event EventHandler BarUndock;
        public event EventHandler TabStripStyleChanged;
        public event DotNetBarManager.BarClosingEventHandler Closing;

        public SubItemsCollection Items { get; }
        public ColorScheme ColorScheme { get; } = new ColorScheme();
        public bool AcceptDropItems { get; set; }
        public bool AutoHide { get; set; }
        public int AutoHideAnimationTime { get; set; }
        public bool AutoSyncBarCaption { get; set; }
        public eBarType BarType { get; set; }
        public bool CanCustomize { get; set; }
        public bool CanDockBottom { get; set; } = true;
        public bool CanDockDocument { get; set; } = true;
        public bool CanDockLeft { get; set; } = true;
        public bool CanDockRight { get; set; } = true;
        public bool CanDockTab { get; set; } = true;
        public bool CanDockTop { get; set; } = true;
        public bool CanHide { get; set; }
        public bool CanUndock { get; set; } = true;
        public int DockOrderTopToBottom { get; set; }
        public eDockSide DockSide { get; set; }
        public eTabStripAlignment DockTabAlignment { get; set; }
        public eDoubleClickBarBehavior DoubleClickBehavior { get; set; }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public Guid Guid { get; set; }
        public bool ImageScaling { get; set; }
        public bool IsMaximized { get; set; }
        public bool IsMaximizedBeforeFullScreen { get; set; }
        public int ItemSpacing { get; set; }
        public eOrientation LayoutOrientation { get; set; }
        public eLayoutType LayoutType { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public eDotNetBarStyle StyleMetro { get; set; }

        /// <summary>True while the bar sits in a dock site (not floating, not removed).</summary>
        public bool Docked { get { return Site != null; } }

        /// <summary>The dock site the bar sits in, or null.</summary>
        public DockSite DockedSite { get { return Site; } }

        /// <summary>The first visible DockContainerItem, or null.</summary>
        public DockContainerItem SelectedDockContainerItem
        {
            get { return Items.OfType<DockContainerItem>().FirstOrDefault(i => i.Visible); }
        }

        /// <summary>Whether the program wants the bar shown (Visible also reads false while a parent is hidden).</summary>
        internal bool Shown { get { return m_ShownFlag; } }

        private bool HasCaption { get { return Items.OfType<DockContainerItem>().Any(); } }

        private string CaptionText
        {
            get
            {
                var item = SelectedDockContainerItem;
                return AutoSyncBarCaption && item != null && !string.IsNullOrEmpty(item.Text) ? item.Text : Text;
            }
        }

        private Rectangle CloseBox { get { return new Rectangle(Width - CaptionHeight, 0, CaptionHeight, CaptionHeight); } }

        public void BeginInit() { }
        public void EndInit() { SyncItems(); }

        /// <summary>Lays out the bar's contents again.</summary>
        public void RecalcSize()
        {
            PerformLayout();
            Invalidate();
        }

        public void SetSize(Size size)
        {
            if (FloatForm != null) FloatForm.ClientSize = size;
            else Size = size;
        }

        /// <summary>Brings the controls and menu items of the items into the bar.</summary>
        internal void SyncItems()
        {
            foreach (var item in Items.OfType<DockContainerItem>())
            {
                if (item.Control == null) continue;
                if (item.Control.Parent != this) Controls.Add(item.Control);
                item.Control.Visible = item.Visible && item == SelectedDockContainerItem;
            }
            if (Items.OfType<ButtonItem>().Any())
            {
                if (m_Menu == null)
                {
                    m_Menu = new MenuStrip { Dock = DockStyle.Fill, BackColor = BackColor, Font = Font, GripStyle = ToolStripGripStyle.Hidden };
                    Controls.Add(m_Menu);
                }
                ButtonItem.FillMenu(m_Menu.Items, Items);
                foreach (var b in Items.OfType<ButtonItem>()) b.SyncSubItems();
            }
            PerformLayout();
            Invalidate();
        }

        /// <summary>What the close box does: ask the handlers, then hide the bar unless one cancelled.</summary>
        internal void RequestClose()
        {
            var e = new BarClosingEventArgs();
            Closing?.Invoke(this, e);
            if (!e.Cancel) Owner?.RaiseBarClosing(this, e);
            if (!e.Cancel) Visible = false;
        }

        internal void RaiseBarDock() { BarDock?.Invoke(this, EventArgs.Empty); }
        internal void RaiseBarUndock() { BarUndock?.Invoke(this, EventArgs.Empty); }

        protected override void SetVisibleCore(bool value)
        {
            m_ShownFlag = value;
            base.SetVisibleCore(value);
            if (FloatForm != null) FloatForm.Visible = value;
            Site?.RecalcLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (!HasCaption)
            {
                base.OnLayout(levent);
                return;
            }
            var content = new Rectangle(0, CaptionHeight, Width, Math.Max(0, Height - CaptionHeight));
            foreach (var item in Items.OfType<DockContainerItem>())
                if (item.Control != null && item.Control.Parent == this) item.Control.Bounds = content;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Items.Count == 0 && !string.IsNullOrEmpty(Text))
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 0, Width - 4, Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (!HasCaption) return;
            var caption = new Rectangle(0, 0, Width, CaptionHeight);
            using (var back = new SolidBrush(ColorScheme.BarCaptionBackground))
                e.Graphics.FillRectangle(back, caption);
            TextRenderer.DrawText(e.Graphics, CaptionText, Font, new Rectangle(4, 0, Width - CaptionHeight - 4, CaptionHeight),
                ColorScheme.BarCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (CanHide)
                TextRenderer.DrawText(e.Graphics, "x", Font, CloseBox, ColorScheme.BarCaptionText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            if (!ColorScheme.BarDockedBorder.IsEmpty)
                using (var pen = new Pen(ColorScheme.BarDockedBorder))
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (HasCaption && CanHide && e.Button == MouseButtons.Left && CloseBox.Contains(e.Location)) RequestClose();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (FloatForm != null) FloatForm.Text = CaptionText;
            Invalidate();
        }
    }

    /// <summary>A bar whose items serve as context menus; it is not shown on the form.</summary>
    public class ContextMenuBar : Bar
    {
        public ContextMenuBar() { Visible = false; }
        public int ItemPaddingBottom { get; set; }
        public int ItemPaddingLeft { get; set; }
        public int ItemPaddingRight { get; set; }
        public int ItemPaddingTop { get; set; }
    }
}
