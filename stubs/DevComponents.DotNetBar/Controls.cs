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
