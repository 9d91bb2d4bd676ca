// Stand-in for the DevComponents DotNetBar RatingStar: a question text followed by five stars the user clicks.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class RatingStar : Control
    {
        private const int Stars = 5;
        private int rating;

        public event EventHandler RatingChanged;

        public RatingStar()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(300, 24);
        }

        /// <summary>Number of stars chosen, 0 (none) to 5.</summary>
        public int Rating
        {
            get { return rating; }
            set
            {
                value = Math.Max(0, Math.Min(Stars, value));
                if (value != rating)
                {
                    rating = value;
                    Invalidate();
                    RatingChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        private Rectangle StarBounds(int index)
        {
            int size = Math.Max(8, Math.Min(Height - 4, 22));
            int left = string.IsNullOrEmpty(Text) ? 2 : TextRenderer.MeasureText(Text, Font).Width + 8;
            return new Rectangle(left + index * (size + 4), (Height - size) / 2, size, size);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, StarBounds(0).Left, Height), ForeColor,
                TextFormatFlags.VerticalCenter);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < Stars; i++)
            {
                Rectangle r = StarBounds(i);
                PointF[] points = new PointF[10];
                for (int k = 0; k < 10; k++)
                {
                    double angle = -Math.PI / 2 + k * Math.PI / 5;
                    float radius = k % 2 == 0 ? r.Width / 2f : r.Width / 5f;
                    points[k] = new PointF(r.X + r.Width / 2f + (float)Math.Cos(angle) * radius,
                        r.Y + r.Height / 2f + (float)Math.Sin(angle) * radius);
                }
                if (i < rating)
                {
                    e.Graphics.FillPolygon(Brushes.Gold, points);
                }
                e.Graphics.DrawPolygon(i < rating ? Pens.Orange : Pens.Gray, points);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < Stars; i++)
            {
                if (StarBounds(i).Contains(e.Location))
                {
                    Rating = i + 1;
                }
            }
        }
    }
}
