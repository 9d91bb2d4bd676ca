// Stand-in for the DevComponents DotNetBar items (BaseItem, ButtonItem, ControlContainerItem, TabItem) and ItemPanel, built on MenuStrip.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>An item shown by an owner control (menu bar or tab strip).</summary>
    public class BaseItem : Component
    {
        private string text = "";
        private bool visible = true;
        private bool enabled = true;
        private ToolStripItem toolItem;

        public event EventHandler Click;
        internal event EventHandler Changed;

        public string Name { get; set; } = "";
        public object Tag { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OnChanged(); }
        }

        /// <summary>The menu entry that shows this item when it sits in an ItemPanel or a ButtonItem.</summary>
        internal ToolStripItem ToolItem
        {
            get
            {
                if (toolItem == null)
                {
                    toolItem = CreateToolItem();
                    toolItem.Click += (s, e) => RaiseClick();
                    SyncToolItem();
                }
                return toolItem;
            }
        }

        protected virtual ToolStripItem CreateToolItem()
        {
            return new ToolStripLabel();
        }

        internal void RaiseClick()
        {
            if (enabled && Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        private void SyncToolItem()
        {
            if (toolItem != null)
            {
                toolItem.Text = text;
                toolItem.Available = visible;
                toolItem.Enabled = enabled;
            }
        }

        protected void OnChanged()
        {
            SyncToolItem();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Item list that tells its owner whenever the list or one of its items changes.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly Action changed;

        internal SubItemsCollection(Action changed)
        {
            this.changed = changed;
        }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items)
            {
                Add(item);
            }
        }

        private void ItemChanged(object sender, EventArgs e)
        {
            changed();
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            item.Changed += ItemChanged;
            changed();
        }

        protected override void SetItem(int index, BaseItem item)
        {
            this[index].Changed -= ItemChanged;
            base.SetItem(index, item);
            item.Changed += ItemChanged;
            changed();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Changed -= ItemChanged;
            base.RemoveItem(index);
            changed();
        }

        protected override void ClearItems()
        {
            foreach (BaseItem item in this)
            {
                item.Changed -= ItemChanged;
            }
            base.ClearItems();
            changed();
        }

        /// <summary>Puts the items' menu entries into target, in order, when they are not there already.</summary>
        internal void SyncTo(ToolStripItemCollection target)
        {
            bool same = target.Count == Count;
            for (int i = 0; same && i < Count; i++)
            {
                same = target[i] == this[i].ToolItem;
            }
            if (!same)
            {
                target.Clear();
                foreach (BaseItem item in this)
                {
                    target.Add(item.ToolItem);
                }
            }
        }
    }

    /// <summary>A menu entry; its SubItems open as a drop-down, and Click fires when the user picks it.</summary>
    public class ButtonItem : BaseItem
    {
        private readonly ToolStripMenuItem menuItem = new ToolStripMenuItem();

        public ButtonItem()
        {
            SubItems = new SubItemsCollection(() => SubItems.SyncTo(menuItem.DropDownItems));
        }

        public SubItemsCollection SubItems { get; }

        protected override ToolStripItem CreateToolItem()
        {
            return menuItem;
        }
    }

    /// <summary>Hosts any control inside a menu bar.</summary>
    public class ControlContainerItem : BaseItem
    {
        private readonly Panel holder = new Panel();
        private Control control;

        public Control Control
        {
            get { return control; }
            set
            {
                holder.Controls.Clear();
                control = value;
                if (value != null)
                {
                    holder.Size = value.Size;
                    value.Location = new System.Drawing.Point(0, 0);
                    holder.Controls.Add(value);
                    ToolItem.Size = value.Size;
                }
            }
        }

        protected override ToolStripItem CreateToolItem()
        {
            return new ToolStripControlHost(holder);
        }
    }

    /// <summary>
    /// This stub adds nothing to BaseItem, whereas DotNetBar's TabItem also holds the
    /// AttachedControl panel that it shows.
    /// </summary>
    public class TabItem : BaseItem
    {
    }

    /// <summary>Shows its items as a menu bar.</summary>
    public class ItemPanel : Control
    {
        private readonly MenuStrip menu = new MenuStrip();

        public ItemPanel()
        {
            menu.Dock = DockStyle.Fill;
            menu.GripStyle = ToolStripGripStyle.Hidden;
            menu.RenderMode = ToolStripRenderMode.System;
            Items = new SubItemsCollection(() => Items.SyncTo(menu.Items));
            Controls.Add(menu);
        }

        public SubItemsCollection Items { get; }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            menu.BackColor = BackColor;
        }
    }
}
