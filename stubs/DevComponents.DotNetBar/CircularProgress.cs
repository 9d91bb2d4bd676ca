// Stand-in for the DevComponents DotNetBar CircularProgress: a spinning activity indicator.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class CircularProgress : Control
    {
        private const int Spokes = 12;
        /// <summary>
        /// This stub always spins at a fixed 80 ms per step and draws in ForeColor, whereas
        /// DotNetBar's CircularProgress has AnimationSpeed and ProgressColor settings for these.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 80 };
        private int step;

        public CircularProgress()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            ForeColor = Color.FromArgb(49, 99, 146);
            timer.Tick += (s, e) => { step = (step + 1) % Spokes; Invalidate(); };
        }

        /// <summary>While true the spokes turn; while false nothing is drawn.</summary>
        public bool IsRunning
        {
            get { return timer.Enabled; }
            set { timer.Enabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!timer.Enabled)
            {
                return;
            }
            float radius = Math.Min(Width, Height) / 2f - 2;
            if (radius <= 0)
            {
                return;
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            PointF c = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < Spokes; i++)
            {
                double angle = 2 * Math.PI * i / Spokes;
                int alpha = 255 * ((i - step + Spokes) % Spokes + 1) / Spokes;
                using (Pen pen = new Pen(Color.FromArgb(alpha, ForeColor), Math.Max(2f, radius / 6)))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pen,
                        c.X + (float)Math.Cos(angle) * radius / 2, c.Y + (float)Math.Sin(angle) * radius / 2,
                        c.X + (float)Math.Cos(angle) * radius, c.Y + (float)Math.Sin(angle) * radius);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
