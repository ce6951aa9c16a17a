/*
 * Holds process-wide POS settings. ScreenPixel parses the configured screen resolution on first
 * read and caches the result in a static field.
 */
using System;
using DALLALIN.RMS.DTO;
using System.Drawing;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.POS
{
    public class POSGlobalConfig
    {
        /// <summary>
        /// Rectangle.Empty marks the value as not yet computed; once set, it is never refreshed.
        /// </summary>
        static Rectangle _screenPixel = Rectangle.Empty;
        public static bool IsChangeSettleAmountLocation = false;
        public static Rectangle ScreenPixel
        {
            get
            {
                if (_screenPixel == Rectangle.Empty)
                {
                    // A value such as "1024*768" or "1024x768" splits into two parts. Any other
                    // count of parts falls back to the primary screen bounds.
                    string[] pixelArr = (DeviceConfig.Default.ScreenPixel ?? "").Split(new char[] { ',', '*', 'X', 'x', '×', '，' });
                    Rectangle rect = Screen.PrimaryScreen.Bounds;

                    if (pixelArr.Length != 2)
                    {
                        _screenPixel = rect;
                    }
                    else
                    {
                        // The primary screen's width and height are passed to ToInt as defaults
                        // for the two parsed parts.
                        _screenPixel = new Rectangle(0, 0, pixelArr[0].ToInt(rect.Width), pixelArr[1].ToInt(rect.Height));

                    }
                }
                return _screenPixel;
            }
        }
    }
}
