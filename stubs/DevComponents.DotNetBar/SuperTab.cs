// Stand-in for the DevComponents DotNetBar tab types (SuperTabItem, SuperTabStrip, SuperTabControl, SuperTabControlPanel).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class SuperTabItem : BaseItem
    {
        private Control attachedControl;

        /// <summary>The page shown in a SuperTabControl while this tab is selected.</summary>
        public Control AttachedControl
        {
            get { return attachedControl; }
            set
            {
                attachedControl = value;
                if (value is SuperTabControlPanel panel && panel.TabItem != this)
                {
                    panel.TabItem = this;
                }
                OnChanged();
            }
        }

        public string Tooltip { get; set; } = "";
        public bool GlobalItem { get; set; }
    }

    public class SuperTabControlPanel : Panel
    {
        private SuperTabItem tabItem;

        public SuperTabItem TabItem
        {
            get { return tabItem; }
            set
            {
                tabItem = value;
                if (value != null && value.AttachedControl != this)
                {
                    value.AttachedControl = this;
                }
            }
        }
    }

    /// <summary>
    /// This stub's event data carries nothing, whereas DotNetBar's version reports the newly and
    /// the previously selected tab.
    /// </summary>
    public class SuperTabStripSelectedTabChangedEventArgs : EventArgs
    {
    }

    /// <summary>A row of tab headers; clicking one selects it.</summary>
    public class SuperTabStrip : Control
    {
        private readonly ToolTip toolTip = new ToolTip { ShowAlways = true };
        private string shownTip;
        private int selectedTabIndex;

        public event EventHandler<SuperTabStripSelectedTabChangedEventArgs> SelectedTabChanged;

        /// <summary>Called after the tab list or a tab changed (used by SuperTabControl).</summary>
        internal Action TabsChanged;

        public SuperTabStrip()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            Tabs = new SubItemsCollection(OnTabsChanged);
            Size = new Size(200, 26);
        }

        public SubItemsCollection Tabs { get; }

        /// <summary>Index into Tabs of the selected tab; setting another valid index raises SelectedTabChanged.</summary>
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                if (value == selectedTabIndex || value < 0 || value >= Tabs.Count)
                {
                    return;
                }
                selectedTabIndex = value;
                Invalidate();
                TabsChanged?.Invoke();
                SelectedTabChanged?.Invoke(this, new SuperTabStripSelectedTabChangedEventArgs());
            }
        }

        private void OnTabsChanged()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(OnTabsChanged));
                return;
            }
            Invalidate();
            TabsChanged?.Invoke();
        }

        private Rectangle[] TabBounds()
        {
            Rectangle[] bounds = new Rectangle[Tabs.Count];
            int x = 2;
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (Tabs[i].Visible)
                {
                    int width = TextRenderer.MeasureText(Tabs[i].Text, Font).Width + 20;
                    bounds[i] = new Rectangle(x, 2, width, Height - 3);
                    x += width + 2;
                }
            }
            return bounds;
        }

        private int TabAt(Point p)
        {
            Rectangle[] bounds = TabBounds();
            for (int i = 0; i < bounds.Length; i++)
            {
                if (bounds[i].Contains(p))
                {
                    return i;
                }
            }
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle[] bounds = TabBounds();
            for (int i = 0; i < bounds.Length; i++)
            {
                if (bounds[i].IsEmpty)
                {
                    continue;
                }
                bool selected = i == selectedTabIndex;
                using (Brush back = new SolidBrush(selected ? SystemColors.Window : SystemColors.ControlLight))
                {
                    e.Graphics.FillRectangle(back, bounds[i]);
                }
                e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds[i]);
                Color color = Tabs[i].Enabled ? (selected ? SystemColors.HotTrack : ForeColor) : SystemColors.GrayText;
                TextRenderer.DrawText(e.Graphics, Tabs[i].Text, Font, bounds[i], color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int index = TabAt(e.Location);
            if (index >= 0 && Tabs[index].Enabled)
            {
                SelectedTabIndex = index;
                Tabs[index].RaiseClick();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = TabAt(e.Location);
            SuperTabItem tab = index >= 0 ? Tabs[index] as SuperTabItem : null;
            string tip = tab != null ? tab.Tooltip : null;
            if (tip != shownTip)
            {
                shownTip = tip;
                toolTip.SetToolTip(this, tip);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A tab header row above a body that shows the selected tab's AttachedControl.</summary>
    public class SuperTabControl : Control
    {
        /// <summary>
        /// This stub's SuperTabControl raises no SelectedTabChanged event of its own, unlike
        /// DotNetBar's, which does; here only this inner strip raises it.
        /// </summary>
        private readonly SuperTabStrip header = new SuperTabStrip();

        public SuperTabControl()
        {
            header.TabsChanged = ShowSelected;
            Controls.Add(header);
        }

        /// <summary>The body below the header row, where docked pages go.</summary>
        public override Rectangle DisplayRectangle
        {
            get { return new Rectangle(0, header.Height, ClientSize.Width, Math.Max(0, ClientSize.Height - header.Height)); }
        }

        public SubItemsCollection Tabs
        {
            get { return header.Tabs; }
        }

        public int SelectedTabIndex
        {
            get { return header.SelectedTabIndex; }
            set { header.SelectedTabIndex = value; }
        }

        public SuperTabItem SelectedTab
        {
            get { return SelectedTabIndex < Tabs.Count ? Tabs[SelectedTabIndex] as SuperTabItem : null; }
            set { SelectedTabIndex = Tabs.IndexOf(value); }
        }

        /// <summary>Shows the selected tab's page filling the body and hides the other pages.</summary>
        private void ShowSelected()
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                SuperTabItem tab = Tabs[i] as SuperTabItem;
                Control page = tab != null ? tab.AttachedControl : null;
                if (page == null)
                {
                    continue;
                }
                if (page.Parent != this)
                {
                    Controls.Add(page);
                }
                page.Dock = DockStyle.Fill;
                page.Visible = i == SelectedTabIndex && tab.Visible;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is SuperTabControlPanel)
            {
                ShowSelected();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            header.Width = ClientSize.Width;
        }
    }
}
