// Stand-in for the DevComponents DotNetBar simple controls (ButtonX, LabelX, PanelEx, ExpandableSplitter, TextBoxX, RichTextBoxEx, ProgressBarX, Line).
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button
    {
        public eButtonColor ColorTable { get; set; }
        public RoundRectangleShapeDescriptor Shape { get; set; }
        public eDotNetBarStyle Style { get; set; }
        /// <summary>Icon-font glyph; no icon font ships here, so only the text is drawn.</summary>
        public string Symbol { get; set; } = "";
        public Color SymbolColor { get; set; }
        public float SymbolSize { get; set; }
    }

    public class LabelX : Label
    {
    }

    public class PanelEx : Panel
    {
        public PanelEx()
        {
            VerticalScroll = new VerticalScrollRange(this);
        }

        /// <summary>Vertical scrolling as on Windows: Value never scrolls past the content.</summary>
        public new VerticalScrollRange VerticalScroll { get; }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (AutoScroll)
            {
                // Mono sizes the scroll range from where the children were before this layout
                // moved them: measure again, then keep the view within the new range.
                base.OnLayout(levent);
                VerticalScroll.Value = -AutoScrollPosition.Y;
            }
        }
    }

    public class VerticalScrollRange
    {
        private readonly ScrollableControl owner;

        internal VerticalScrollRange(ScrollableControl owner)
        {
            this.owner = owner;
        }

        public int Minimum
        {
            get { return owner.VerticalScroll.Minimum; }
        }

        public int Maximum
        {
            get { return owner.VerticalScroll.Maximum; }
        }

        public int Value
        {
            get { return -owner.AutoScrollPosition.Y; }
            set { owner.AutoScrollPosition = new Point(-owner.AutoScrollPosition.X, value); }
        }
    }

    public class ExpandableSplitter : Splitter
    {
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox
    {
    }

    public class RichTextBoxEx : RichTextBox
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    public class ProgressBarX : ProgressBar
    {
    }

    /// <summary>A horizontal line across the middle of the control.</summary>
    public class Line : Control
    {
        public Line()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            ForeColor = SystemColors.ControlDark;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(ForeColor))
            {
                e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
            }
        }
    }
}
