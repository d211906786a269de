/*
 * Fills the whole client area with a left-to-right gradient between the two colours. ResizeRedraw
 * repaints on every resize so the gradient stretches to the new width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Controls
{
    /// <summary>
    /// A rule shaded from FirstColor on the left to SecondColor on the right.
    /// </summary>
    public class HorizontalRuleControl : Control
    {
        public HorizontalRuleControl()
        {
            ResizeRedraw = true;
        }

        public Color FirstColor { get; set; }

        public Color SecondColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A LinearGradientBrush cannot be built on an empty rectangle, so a zero width or
            // height paints nothing.
            if (Width > 0 && Height > 0)
                using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, FirstColor, SecondColor, LinearGradientMode.Horizontal))
                    e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }
}
