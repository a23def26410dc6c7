/*
 * A user control that paints a one-pixel border in BorderColor around its edge, then draws Text in
 * ForeColor and Font, centred both ways in the client area.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PocketDayz
{
    public class BorderLabel : UserControl
    {
        Color borderColor = Color.Black;
        static readonly StringFormat centerFormat;

        static BorderLabel()
        {
            centerFormat = new StringFormat();
            centerFormat.Alignment = StringAlignment.Center;
            centerFormat.LineAlignment = StringAlignment.Center;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Pen p = new Pen(borderColor))
            {
                // Width - 1 and Height - 1 keep the right and bottom border lines inside the
                // control, because DrawRectangle's outline reaches one pixel past the given size.
                g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }

            using (Brush b = new SolidBrush(ForeColor))
            {
                g.DrawString(Text, Font, b, ClientRectangle, centerFormat);
            }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }
    }
}
