/*
 * Panel that takes its colors and font from a skin region style. When BorderStyle is FixedSingle,
 * it also paints a solid border in a chosen color and width. Each Paint event calls DrawBorder.
 * DrawBorder draws through the whole window's device context rather than the graphics passed to
 * the handler, so the border can cover the frame area as well.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DALLALIN.RMS.Skins;

namespace DALLALIN.RMS.WinControls
{
    public class ExPanel : Panel
    {
        DALLALIN.RMS.Skins.ControlStyles.RegionType _regionType = DALLALIN.RMS.Skins.ControlStyles.RegionType.None;
        DALLALIN.RMS.Skins.ControlStyles.ControlStyle _style;
        public DALLALIN.RMS.Skins.ControlStyles.RegionType RegionType
        {
            get { return _regionType; }
            set
            {
                this._regionType = value;
                // The first region style whose region matches is used. With None or no match, the
                // current colors and font are kept, but the panel still repaints.
                this._style = DALLALIN.RMS.Skins.ApplicationStyle.Current.RegionStyles.FirstOrDefault(t => t.RegionType == this._regionType);

                if (this._regionType != DALLALIN.RMS.Skins.ControlStyles.RegionType.None && this._style != null)
                {
                    this.BackColor = _style.BackColor;
                    this.ForeColor = _style.ForeColor;
                    this.Font = _style.Font;
                }
                this.Invalidate();
            }
        }
        public ExPanel()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            this.SetStyle(ControlStyles.ResizeRedraw, true);   //调整大小时重绘
            this.SetStyle(ControlStyles.UserPaint, true);//控件将绘制本身，而不是通过操作系统来绘制
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);//是否支持透明背景色，需要UserPain为true


            // BorderWidth is left at 0 here, so no border is drawn until it is set to 1 or more.
            BorderColor = Color.FromArgb(100, 100, 100);
            this.Paint += new PaintEventHandler(ExPanel_Paint);
        }

        #region Private Struct

        /// <summary>
        /// 边框颜色
        /// </summary>
        [Browsable(true), Description("设置边框颜色，BorderStyle=FixedSingle时生效"), DefaultValue(typeof(Color))]
        public Color BorderColor { get; set; }

        /// <summary>
        /// 边框宽度
        /// </summary>
        [Browsable(true), Description("设置边框宽度，BorderStyle=FixedSingle时生效"), DefaultValue(0)]
        public int BorderWidth { get; set; }
        #endregion

        #region Paint Method
        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="e"></param>
        private void ExPanel_Paint(object sender, PaintEventArgs e)
        {
            DrawBorder();
        }
        /// <summary>
        /// 绘制边框
        /// </summary>
        private void DrawBorder()
        {
            // There are three guards: only FixedSingle panels get a border, panels under 2 pixels
            // wide or high are skipped, and a border width below 1 draws nothing.
            if (this.BorderStyle != BorderStyle.FixedSingle)
            {
                return;
            }
            if (this.Width < 2 || this.Height < 2)
            {
                return;
            }
            if (BorderWidth < 1)
            {
                return;
            }
            var borderColor = BorderColor;//边框颜色
            var borderWidth = BorderWidth;//边框宽度
            var borderStyle = ButtonBorderStyle.Solid;//边框风格始终为SOLID
            // GetWindowDC returns a context for the whole window, including the non-client area,
            // and it is released with ReleaseDC once drawing ends.
            var hdc = GetWindowDC(Handle);
            using (Graphics g = Graphics.FromHdc(hdc))
            {
                // The rectangle spans the full Width by Height of the window from its top-left
                // corner. Each side is drawn inward with the same color and width.
                ControlPaint.DrawBorder(g, new Rectangle(0, 0, this.Width, this.Height),
                  borderColor, borderWidth, borderStyle, //左线 
                  borderColor, borderWidth, borderStyle, //上线 
                  borderColor, borderWidth, borderStyle, //右线 
                  borderColor, borderWidth, borderStyle);//底线 
                g.Dispose();
                ReleaseDC(Handle, hdc);
            }
        }


        /// <summary>
        /// 获取控件的绘图句柄
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        static extern IntPtr GetWindowDC(IntPtr hwnd);
        [DllImport("user32.dll")]
        static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
        #endregion
    }
}
