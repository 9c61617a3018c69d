// Stand-in for DevComponents DotNetBar (not available here): bar items. A ButtonItem is shown through
// a Windows Forms ToolStripMenuItem (text, check mark, sub-items, shortcut, Click); a
// DockContainerItem carries the control a docking bar shows.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Base of the items a bar, a button or an item panel holds.</summary>
    public class BaseItem
    {
        private bool m_Visible = true;
        private string m_Text;

        /// <summary>The control that shows the item (a Bar or an ItemPanel), set when the item is added.</summary>
        public Control ContainerControl { get; set; }
        /// <summary>The control the item sits in.</summary>
        public Control Parent { get { return ContainerControl; } }
        public virtual string Name { get; set; }
        public Size Size { get; set; }
        public Size MinimumSize { get; set; }
        internal BaseItem ParentItem { get; set; }

        public virtual string Text
        {
            get { return m_Text; }
            set { m_Text = value; OnChanged(); }
        }

        public virtual bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; OnChanged(); }
        }

        /// <summary>Redraws the control that shows the item.</summary>
        public void Refresh() { ContainerControl?.Refresh(); }

        internal virtual void OnChanged() { (ContainerControl as Bar)?.SyncItems(); }
    }

    /// <summary>Items of a bar, an item panel or a button's sub-menu.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly BaseItem m_OwnerItem;
        private readonly Control m_OwnerControl;

        internal SubItemsCollection(BaseItem ownerItem, Control ownerControl)
        {
            m_OwnerItem = ownerItem;
            m_OwnerControl = ownerControl;
        }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items) Add(item);
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            item.ParentItem = m_OwnerItem;
            item.ContainerControl = m_OwnerControl ?? m_OwnerItem?.ContainerControl;
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            this[index].ParentItem = null;
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            foreach (BaseItem item in this) item.ParentItem = null;
            base.ClearItems();
            Changed();
        }

        private void Changed()
        {
            (m_OwnerItem as ButtonItem)?.SyncSubItems();
            (m_OwnerControl as Bar)?.SyncItems();
        }
    }

    /// <summary>The shortcuts of a button; the first one is bound to the button's menu item.</summary>
    public class ShortcutsCollection : Collection<eShortcut>
    {
        private readonly ButtonItem m_Owner;
        internal ShortcutsCollection(ButtonItem owner) { m_Owner = owner; }

        protected override void InsertItem(int index, eShortcut item)
        {
            base.InsertItem(index, item);
            if (m_Owner.MenuItem.ShortcutKeys == Keys.None)
                m_Owner.MenuItem.ShortcutKeys = (Keys)(int)item;
        }
    }

    /// <summary>A menu or toolbar button; shown as a ToolStripMenuItem.</summary>
    public class ButtonItem : BaseItem
    {
        internal readonly ToolStripMenuItem MenuItem = new ToolStripMenuItem();

        public ButtonItem()
        {
            SubItems = new SubItemsCollection(this, null);
            Shortcuts = new ShortcutsCollection(this);
            MenuItem.Click += (s, e) => Click?.Invoke(this, e);
        }

        public ButtonItem(string name, string text) : this()
        {
            Name = name;
            Text = text;
        }

        public event EventHandler Click;

        public SubItemsCollection SubItems { get; }
        public ShortcutsCollection Shortcuts { get; }
        public bool BeginGroup { get; set; }
        public eButtonColor ColorTable { get; set; }
        public int ImagePaddingHorizontal { get; set; }
        public bool Stretch { get; set; }

        public override string Name { get { return MenuItem.Name; } set { MenuItem.Name = value; } }
        public override string Text { get { return MenuItem.Text; } set { MenuItem.Text = value; } }
        public override bool Visible { get { return base.Visible; } set { MenuItem.Visible = value; base.Visible = value; } }
        public bool Checked { get { return MenuItem.Checked; } set { MenuItem.Checked = value; } }
        public bool AutoCheckOnClick { get { return MenuItem.CheckOnClick; } set { MenuItem.CheckOnClick = value; } }

        internal void SyncSubItems() { FillMenu(MenuItem.DropDownItems, SubItems); }

        /// <summary>Puts the menu items of the given items into a ToolStrip collection, with a separator before each group.</summary>
        internal static void FillMenu(ToolStripItemCollection target, SubItemsCollection items)
        {
            target.Clear();
            foreach (BaseItem item in items)
            {
                if (!(item is ButtonItem b)) continue;
                if (b.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(b.MenuItem);
            }
        }
    }

    /// <summary>The item of a docking bar that carries the control the bar shows.</summary>
    public class DockContainerItem : BaseItem
    {
        private Control m_Control;

        public Control Control
        {
            get { return m_Control; }
            set { m_Control = value; OnChanged(); }
        }
    }
}
