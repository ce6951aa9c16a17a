/*
 * A Panel that covers its area with a translucent colour, black at alpha 150 by default. It keeps
 * a bitmap of its own size filled with that colour, rebuilds it on every size change, and draws it
 * at the origin on each paint. Because the Opaque and UserPaint styles are set, the panel does not
 * fill a background first; the bitmap is the only thing it paints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.Base
{

    [System.ComponentModel.ToolboxItem(true)]
    public class MaskLayer : System.Windows.Forms.Panel
    {
        //the color bac mask.
        private System.Drawing.Color maskColor;
        //image for backup mask panel background.
        private System.Drawing.Bitmap bgImg;
        // Get window params.
        const int GWL_EXSTYLE = -20;
        const int WS_EX_TRANSPARENT = 0x20;
        const int WS_EX_LAYERED = 0x00080000;
        const int LWA_ALPHA = 0x00000002;
        //使用Win api 函数 得到窗口 style 扩展 params.
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern long GetWindowLong(System.IntPtr hwnd, int nIndex);
        //使用Win api 函数 设置窗口 style 扩展 params.
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern long SetWindowLong(System.IntPtr hwnd, int nIndex, long dwNewLong);
        //设置窗口的透明度.
        [System.Runtime.InteropServices.DllImport("user32")]
        private static extern int SetLayeredWindowAttributes(IntPtr Handle, int crKey, byte bAlpha, int dwFlags);

        /// <summary>
        /// Container disposed together with the panel in Dispose.
        /// </summary>
        private System.ComponentModel.Container components = new System.ComponentModel.Container();

        /// <summary>
        /// Styles are set before CreateControl so the handle is created with them; CreateBgImage
        /// then runs at the panel's current size and leaves no bitmap if that size is still zero.
        /// </summary>
        public MaskLayer()
        {
            //设置为true can reflection control style.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);

            //默认的背景遮罩颜色
            maskColor = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Black);
            //背景的图片重设为透明背景.
            this.BackColor = System.Drawing.Color.Transparent;
            //创建该控件
            this.CreateControl();
            //创建这个背景图片
            CreateBgImage();
            this.DoubleBuffered = true;
        }
        #region release resouce
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion resouce
        //size change reflection background image size.
        protected override void OnSizeChanged(System.EventArgs e)
        {
            // The base handler runs first, so Width and Height already hold the new size when the
            // bitmap is rebuilt.
            base.OnSizeChanged(e);
            //resize background image.
            CreateBgImage();
        }
        // Create background image.
        private void CreateBgImage()
        {
            //由于背景图片每次得到尺寸都不同,因此重设之前需要释放原来图片占用的内存
            if (bgImg != null)
            {
                // Each resize allocates a new bitmap of the new size, so the old one is released
                // first rather than left to the finalizer.
                bgImg.Dispose();
                bgImg = null;
            }
            // A zero or negative width or height leaves bgImg null, and OnPaint then draws nothing
            // beyond the base paint.
            if (this.Width <= 0 || this.Height <= 0)
                return;
            bgImg = new System.Drawing.Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bgImg); // g context.
            //填充矩形区域.表示全屏的透明度区域
            using (SolidBrush sb = new SolidBrush(maskColor))
            {
                int width = this.Size.Width;//绘制尺寸宽度
                int height = this.Size.Height;//绘制尺寸高度

                // Fills the whole bitmap; for example, a 200x100 panel gets a 200x100 rectangle of
                // black at alpha 150.
                g.FillRectangle(sb, 0, 0, width, height);//这是填充窗口大小的
            }
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The bitmap is drawn unscaled at (0,0); it matches Width and Height because it is
            // rebuilt on every size change.
            if (bgImg != null)
                e.Graphics.DrawImage(bgImg, 0, 0);
        }
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
        }
    }
}
