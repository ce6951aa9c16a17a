using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Converts between millimetres, screen pixels and printer dots for receipt layout. The screen
    /// DPI is read once and cached in a static field.
    /// </summary>
    public class DpiUtils
    {        
        /// <summary>
        /// 获取设备参数
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int Index);        

        /// <summary>
        /// 1mm的Pixel
        /// </summary>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static int getOneMmPointInt(int dpi)
        {
            // Any dpi other than 200, 203, 300 or 600 returns 0 dots per millimetre.
            int bit = 0;
            switch (dpi)
            {
                // 1mm的像素
                case 200: // 203 的dpi实际为200
                // 203 dpi is counted as 8 dots per millimetre, the same as 200.
                case 203:
                    bit = 8;
                    break;
                case 300:
                    bit = 12;
                    break;
                case 600:
                    bit = 24;
                    break;
            }
            return bit;
        }

        /// <summary>
        /// dots转像素
        /// </summary>
        /// <param name="dots"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static int DotsToPixels(int dots, int dpi)
        {
            int dot = getOneMmPointInt(dpi);
            // With an unlisted dpi the divisor is 0 and Convert.ToInt32 throws OverflowException.
            // Example: 80 dots at 203 dpi is 10 mm, which is 38 px on a 96 dpi screen.
            return Convert.ToInt32(MillimetersToPixelsWidth(dots / (double)dot));
        }
        
        /// <summary>
        /// 像素转dots
        /// </summary>
        /// <param name="pixel"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static int PixelsToDots(int pixel, int dpi)
        {
            double mm = PixelsWidthToMillimeters(pixel);
            return MillimetersToDots(dpi, mm);
        }

        /// <summary>
        /// 毫米转dots
        /// </summary>
        /// <param name="dpi"></param>
        /// <param name="mill"></param>
        /// <returns></returns>
        public static int MillimetersToDots(int dpi, double milli)
        {
            int dot = getOneMmPointInt(dpi);
            return Convert.ToInt32(milli * dot);
        }

        /// <summary>
        /// 毫米像素转毫米
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        public static double PixelsWidthToMillimeters(int pixel)
        {
            // Pixels per millimetre is kept unrounded. At 96 dpi it is 3.78, so 100
            // px gives about 26.5 mm.
            return pixel / PixelsPerMillimetre;
        }
        /// <summary>
        /// 得到一行能打几个字 
        /// </summary>
        /// <param name="printerDpi"></param>
        /// <param name="milli"></param>
        /// <returns></returns>
        public static int GetStrNumOneRow(int printerDpi,double milli) 
        {
           int pixel = MillimetersToDots(printerDpi, milli);
           // Each character is counted as 12 dots wide. Example: 72 mm at 203 dpi is 576 dots,
           // which gives 48 characters.
           return pixel / 12;
        }
        /// <summary>
        /// 打印DPI
        /// </summary>
        private static float _dpi = -1f;
        /// <summary>
        /// 屏幕DPI
        /// </summary>
        private static float Dpi
        {
            get
            {
                // -1 marks the DPI as not yet read. A throwaway Panel supplies the window handle
                // needed to read it. Later calls reuse the cached value.
                if (_dpi == -1)
                {
                    System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(panel.Handle);
                    _dpi = graphics.DpiX;
                    graphics.Dispose();
                    panel.Dispose();
                }
                return _dpi;
            }
        }
        private static double PixelsPerMillimetre => Dpi / 25.4;
        /// <summary>
        /// 1毫米像素
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static int MillimetersToPixelsWidth(double length)
        {
            // Example: at 96 dpi, 10 mm is 37.8 px, which rounds to 38.
            return Convert.ToInt32(PixelsPerMillimetre * length);
        }

        public static int MillimetersToPixelsWidth(decimal length)
        {
            return MillimetersToPixelsWidth(Convert.ToDouble(length));
        }
    }
}
