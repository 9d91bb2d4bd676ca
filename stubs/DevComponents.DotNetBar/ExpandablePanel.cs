// Stand-in for the DevComponents DotNetBar ExpandablePanel: a panel with a title bar that collapses it to that bar.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ExpandablePanel : Panel
    {
        private const int TitleHeight = 26;
        private bool expanded = true;
        private int expandedHeight;
        private string titleText = "";

        public ExpandablePanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>The body below the title bar. While collapsed it keeps the expanded height, so the
        /// children stay laid out at full size out of sight (Mono does not draw controls that were
        /// squeezed to height 0 when they grow again).</summary>
        public override Rectangle DisplayRectangle
        {
            get { return new Rectangle(0, TitleHeight, ClientSize.Width, Math.Max(0, (expanded ? Height : expandedHeight) - TitleHeight)); }
        }

        public string TitleText
        {
            get { return titleText; }
            set { titleText = value ?? ""; Invalidate(); }
        }

        /// <summary>Collapsed shows only the title bar; expanding restores the height the panel had.</summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (value == expanded)
                {
                    return;
                }
                if (!value)
                {
                    expandedHeight = Height;
                }
                expanded = value;
                Height = value ? expandedHeight : TitleHeight;
                Invalidate();
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // While collapsed a new height is kept for the next expand.
            if (!expanded && (specified & BoundsSpecified.Height) != 0 && height != TitleHeight)
            {
                expandedHeight = height;
                height = TitleHeight;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle title = new Rectangle(0, 0, Width, TitleHeight);
            using (Brush back = new SolidBrush(Color.FromArgb(221, 231, 238)))
            {
                e.Graphics.FillRectangle(back, title);
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, titleText, Font, new Rectangle(6, 0, Width - 30, TitleHeight), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            int cx = Width - 15, cy = TitleHeight / 2;
            Point[] arrow = expanded
                ? new[] { new Point(cx - 5, cy + 3), new Point(cx + 5, cy + 3), new Point(cx, cy - 3) }
                : new[] { new Point(cx - 5, cy - 3), new Point(cx + 5, cy - 3), new Point(cx, cy + 3) };
            e.Graphics.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && e.Y < TitleHeight)
            {
                Expanded = !expanded;
            }
        }
    }
}
