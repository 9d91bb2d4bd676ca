// Stand-in for the DevComponents DotNetBar BalloonTip: shows a caption and a text while the mouse is over a control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class BalloonTip : Component
    {
        /// <summary>
        /// A plain ToolTip with IsBalloon left unset, so the tip shows as an ordinary rectangle,
        /// unlike DotNetBar's BalloonTip, which shows a balloon-shaped tip.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip { AutoPopDelay = 30000, InitialDelay = 300, ShowAlways = true };
        private readonly Dictionary<Control, string> captions = new Dictionary<Control, string>();
        private readonly Dictionary<Control, string> texts = new Dictionary<Control, string>();

        public BalloonTip()
        {
        }

        public BalloonTip(IContainer container) : this()
        {
            container.Add(this);
        }

        public void SetBalloonText(Control control, string text)
        {
            texts[control] = text;
            Apply(control);
        }

        public void SetBalloonCaption(Control control, string caption)
        {
            captions[control] = caption;
            Apply(control);
        }

        public void Remove(Control control)
        {
            texts.Remove(control);
            captions.Remove(control);
            control.MouseEnter -= OnMouseEnter;
            toolTip.SetToolTip(control, null);
        }

        private void Apply(Control control)
        {
            control.MouseEnter -= OnMouseEnter;
            control.MouseEnter += OnMouseEnter;
            string text;
            texts.TryGetValue(control, out text);
            toolTip.SetToolTip(control, text);
        }

        /// <summary>The caption is the tip's title, switched to the control under the mouse.</summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            string caption;
            captions.TryGetValue((Control)sender, out caption);
            toolTip.ToolTipTitle = caption ?? "";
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
}
