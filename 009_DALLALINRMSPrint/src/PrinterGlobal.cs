/*
 * Holds process-wide print settings in static members: a shared CashPrintStyle and the font sizes
 * used for normal, double, triple and quadruple text. Those sizes are 1, 2, 3 and 4 times the 8.33
 * base (16.66, 24.99, 33.32). PrinterStyle divides by them to work out how many bytes fit on a
 * line at each size.
 */
namespace DALLALIN.RMS.Print
{
    public class PrinterGlobal
    {
        public static readonly float PrtFontSize = 8.33f;

        public static CashPrintStyle CashStyle = new CashPrintStyle();

        /// <summary>
        /// Starts at PrtFontSize and has a setter, while PrtFontSize itself is readonly, so the
        /// fixed base stays available as the reference for width ratios.
        /// </summary>
        private static float _printFontSize = PrtFontSize;
        /// <summary>
        /// 默认字体
        /// </summary>
        public static float PrintFontSize
        {
            get
            {
                return _printFontSize;
            }

            set
            {
                _printFontSize = value;
            }
        }

        private static float _printDoubleFontSize = 16.66f;
        public static float PrintDoubleFontSize
        {
            get
            {
                return _printDoubleFontSize;
            }
        }

        public static float _printThreeFontSize = 24.99f;
        public static float PrintThreeFontSize
        {
            get
            {
                return _printThreeFontSize;
            }
        }

        public static float _printFourFontSize = 33.32f;
        public static float PrintFourFontSize
        {
            get
            {
                return _printFourFontSize;
            }
        }
    }
}
