// Stand-in for the DevComponents DotNetBar ToastNotification: a short-lived message over a form.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public static class ToastNotification
    {
        /// <summary>Shows message over the parent's form at position and removes it after timeoutMs.</summary>
        public static void Show(Control parent, string message, Image image, int timeoutMs, eToastGlowColor glowColor, eToastPosition position)
        {
            Control host = (Control)parent.FindForm() ?? parent.TopLevelControl ?? parent;
            // InvokeRequired is false while no handle exists, so a form not shown yet gets the toast directly.
            if (host.InvokeRequired)
            {
                host.BeginInvoke(new MethodInvoker(() => Show(parent, message, image, timeoutMs, glowColor, position)));
                return;
            }
            Font font = new Font(host.Font.FontFamily, host.Font.Size + 1);
            Label toast = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(Math.Max(120, host.ClientSize.Width - 40), 0),
                Padding = new Padding(image == null ? 12 : image.Width + 16, 10, 12, 10),
                BackColor = Color.FromArgb(64, 64, 64),
                ForeColor = Color.White,
                Font = font,
                Text = message,
                Image = image,
                ImageAlign = ContentAlignment.MiddleLeft
            };
            toast.Paint += (s, e) =>
            {
                using (Pen pen = new Pen(Color.DodgerBlue, 3))
                {
                    e.Graphics.DrawRectangle(pen, 1, 1, toast.Width - 3, toast.Height - 3);
                }
            };
            host.Controls.Add(toast);
            Size size = toast.PreferredSize;
            Size area = host.ClientSize;
            // eToastPosition runs row by row: column = value % 3, row = value / 3 (0 near, 1 middle, 2 far).
            int column = (int)position % 3, row = (int)position / 3;
            int x = 10 + column * (area.Width - size.Width - 20) / 2;
            int y = 10 + row * (area.Height - size.Height - 20) / 2;
            toast.Location = new Point(Math.Max(0, x), Math.Max(0, y));
            toast.BringToFront();
            Timer timer = new Timer { Interval = Math.Max(1, timeoutMs) };
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                toast.Dispose();
                font.Dispose();
            };
            timer.Start();
        }
    }
}
