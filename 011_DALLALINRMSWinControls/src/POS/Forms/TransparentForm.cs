/*
 * A form that paints its whole outer size with BackColor, black by default, at alpha 125 of 255.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.CSharp;
using System.CodeDom.Compiler;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    public class TransparentForm : Form
    {
        public TransparentForm()
        {
            // Opaque skips the normal background painting, so OnPaint draws the entire surface.
            this.SetStyle(ControlStyles.Opaque, true);
            this.BackColor = Color.Black;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color alphacolor = Color.FromArgb(125, BackColor);
            Pen p = new Pen(alphacolor, 0);
            SolidBrush b = new SolidBrush(alphacolor);
            float width = this.Size.Width;
            float height = this.Size.Height;
            e.Graphics.DrawRectangle(p, 0, 0, width, height);
            e.Graphics.FillRectangle(b, 0, 0, width, height);
        }
    }
}
