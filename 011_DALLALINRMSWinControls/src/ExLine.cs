/*
 * Draws one straight line across the control, either horizontally through its vertical middle or
 * vertically through its horizontal middle. The line uses the color, pen width and dash style set
 * in the properties. The constructor sets the defaults and hooks ExLine_Paint to the Paint event.
 * Every repaint, including those forced by a resize, therefore redraws the line from the current
 * property values.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class ExLine:Control
    {
        /// <summary>
        /// 构造函数默认属性赋值
        /// </summary>
        public ExLine()
        {
            // Double buffering with ResizeRedraw and UserPaint makes the control repaint itself in
            // full after each size change, so the line stays centred.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            LineColor = Color.FromArgb(100,100,100);
            LineWidth = 1;
            LineType = LineDirectionType.Horizontal;
            LineBorderType = DashStyle.Solid;

            Width = 200;
            Height = 16;

            Paint += new PaintEventHandler(ExLine_Paint);
        }

        /// <summary>
        /// 线条颜色
        /// </summary>
        [Browsable(true), Description("设置/获取线条颜色"), DefaultValue(typeof(Color))]
        public Color LineColor { get; set; }
        /// <summary>
        /// 线条宽度
        /// </summary>
        [Browsable(true), Description("设置/获取线条宽度"), DefaultValue(1)]
        public int LineWidth { get; set; }
        /// <summary>
        /// 线条方向类型
        /// </summary>
        [Browsable(true), Description("设置/获取线条方向类型"), DefaultValue(LineDirectionType.Horizontal)]
        public LineDirectionType LineType { get; set; }
        /// <summary>
        /// 线条方向样式(边框类型)
        /// </summary>
        [Browsable(true), Description("设置/获取线条方向样式"), DefaultValue(DashStyle.Solid)]
        public DashStyle LineBorderType { get; set; }

        #region Event Handle
        private void ExLine_Paint(object sender, PaintEventArgs e)
        {
            // The pen is built from the current properties on every paint, so a property change
            // shows at the next repaint.
            using(var pen = new Pen(LineColor, LineWidth))
            {
                pen.DashStyle = LineBorderType;

                var lineType = LineType;
                switch(lineType)
                {
                    case LineDirectionType.Horizontal:
                        // A horizontal line sits at half the height, rounded down by integer
                        // division: Height 16 gives y 8, and a height of 2 or less puts it at y 0.
                        // It runs from x 0 to Right, and anything beyond the client area is
                        // clipped.
                        var axisY = Height > 2 ? Height / 2 : 0;
                        e.Graphics.DrawLine(pen, new Point(0, axisY), new Point(Right, axisY));
                        break;
                    // Any value other than Horizontal draws a vertical line at half the width, by
                    // the same rule.
                    default:
                        var axisX = Width > 2 ? Width / 2 : 0;
                        e.Graphics.DrawLine(pen, new Point(axisX, 0), new Point(axisX, Bottom));
                        break;
                }
            }
        }
        #endregion
    }
}
