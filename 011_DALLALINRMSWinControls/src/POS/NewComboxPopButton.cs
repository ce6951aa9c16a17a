/*
 * A flat drop-down button drawn on top of ExButton. The constructor sets a 90×35 size, an 11-point
 * font, a four-sided gray border and a gray two-color background. OnPaint then adds a vertical
 * separator and a filled down-pointing triangle in the rightmost DropWidth pixels.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 下拉按钮
    /// </summary>
    public class NewComboxPopButton : ExButton
    {
        public NewComboxPopButton()
            : base()
        {
            Font = new Font
            (
                 "微软雅黑",
                11f
            );
            Size = new Size(90, 35);
            Border = new bool[] { true, true, true, true };
            // Field initializers run before the constructor body, so _borderColor is already Gray
            // here.
            BorderColor = this._borderColor;
            this.Arc = 0;
            MyBackColor = MyClickBackColor = MyHoverBackColor = new Color[2] { Color.FromArgb(220, 220, 220), Color.FromArgb(209, 209, 209) };
        }
        public void SetNoSelectable()
        {
            // Clears the Selectable style so the button is no longer treated as a focusable
            // control.
            SetStyle(ControlStyles.Selectable, false);
        }
        private Color _borderColor = Color.Gray;
        private Color _dropDownColor = Color.FromArgb(111, 111, 111);
        /// <summary>
        /// Width in pixels of the right-hand arrow area; the separator and triangle are placed
        /// relative to it.
        /// </summary>
        private int DropWidth = 35;

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base painting runs first, so the separator and arrow are drawn over it.
            base.OnPaint(e);
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.DrawLine(new Pen(this._borderColor), new PointF(Width - DropWidth, 0), new PointF(Width - DropWidth, Height));
            Pen _rotationPen = new Pen(this._borderColor, 1);

            int Spaceheight = 10, width = 15;
            // For a 90×35 button the arrow area starts at x=55 and is inset by (35−15)/2=10. This
            // gives h1=(65,12), h2=(80,12) and h3=(72,22), using integer division for 35/2 and
            // 15/2.
            var h1 = new Point(Width - DropWidth + (DropWidth - width) / 2, Height / 2 - Spaceheight / 2);
            var h2 = new Point(Width - DropWidth + (DropWidth - width) / 2 + width, Height / 2 - Spaceheight / 2);
            var h3 = new Point(Width - DropWidth + (DropWidth - width) / 2 + width / 2, (Height / 2 - Spaceheight / 2) + Spaceheight);
            e.Graphics.DrawLine(_rotationPen, h1, h2);
            e.Graphics.DrawLine(_rotationPen, h1, h3);
            e.Graphics.DrawLine(_rotationPen, h3, h2);
            Brush _drawBush = new SolidBrush(this._dropDownColor);
            var points = new Point[3] { h1, h2, h3 };
            e.Graphics.FillPolygon(_drawBush, points);
        }
    }
}
