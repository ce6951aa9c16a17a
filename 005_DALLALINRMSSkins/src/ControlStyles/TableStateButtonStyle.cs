/*
 * Extends ButtonStyle with a table state and colours for a small round mark, and builds the
 * button's background bitmaps from those colours when they are read.
 */
using System.Drawing;
using DALLALIN.RMS.DTO;
using System.Drawing.Drawing2D;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    public class TableStateButtonStyle:ButtonStyle
    {
        public TableStateType TableStateType { get; set; }
        /// <summary>
        /// Each read draws a new bitmap from the selected back colour and selected mark colour;
        /// BackgroundBmp does the same with the normal pair.
        /// </summary>
        public Bitmap SelectedBackgroundBmp
        {
            get
            {
                return GetBackgroundImage(SelectedBackColor, SelectedNumBorderColor);
            }
        }
        public Bitmap BackgroundBmp
        {
            get
            {
                return GetBackgroundImage(BackColor, NumBorderColor);
            }
        }
        public SolidBrush FontSolidBrush
        {
            get
            {
                return new SolidBrush(this.ForeColor);
            }
        }
        public Color NumColor { get; set; }
        public Color SelectedNumBorderColor { get; set; }
        public Color NumBorderColor { get; set; }

        /// <summary>
        /// 控件绘制
        /// </summary>
        /// <param name="back">背景颜色</param>
        /// <param name="flag">圆形标记颜色</param>
        public Bitmap GetBackgroundImage(Color back, Color flag)
        {
            // The mark is a 16-pixel circle at x 14, y 12, which centres it vertically in the
            // 40-pixel height: (40 - 16) / 2 = 12.
            var bmp = new Bitmap(120, 40);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.FillRectangle(new SolidBrush(back), 0, 0, bmp.Width, bmp.Height);
                g.FillEllipse(new SolidBrush(flag), 14, 12, 16, 16);
            }
            return bmp;
        }
    }
}
