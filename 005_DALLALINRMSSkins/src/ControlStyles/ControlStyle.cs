/*
 * Holds the appearance settings every style class here builds on (region type, colors, background
 * image, font, disabled colors) and also owns the process-wide default font. The static
 * constructor runs once, before the type is first used, and tries to load Font\Default.ttf and
 * Font\Default_bd.ttf from the application base directory into private font collections. The
 * CreateDefaultFont overloads then build fonts from whichever families were loaded, and fall back
 * to the installed font named by DEFAULT_FONT_NAME when the regular file is missing.
 */
using System;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 控件样式
    /// </summary>
    public class ControlStyle
    {
        #region [ Fields ]

        public const string DEFAULT_FONT_NAME = "微软雅黑";
        public const string DEFAULT_EN_FONT_NAME = "Arial";
        private const string Default_Font_File = @"Font\Default.ttf";
        private const string Default_Font_Blod_File = @"Font\Default_bd.ttf";
        #endregion

        #region [ Properties ]

        /// <summary>
        /// 默认字体
        /// </summary>
        public static Font DefaultFont { get; private set; }

        /// <summary>
        /// Both stay null when the regular font file is missing. The bold family is set only when
        /// both files exist.
        /// </summary>
        public static FontFamily DefaultFontFamily { get; private set; }
        public static FontFamily DefaultFontBlodFamily { get; private set; }

        /// <summary>
        /// Static construct initialize DefaultFont and DefaultFontFamily
        /// </summary>
        static ControlStyle()
        {
            string fontFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Default_Font_File);
            string boldFontFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Default_Font_Blod_File);

            // The bold file is only checked inside this branch. If the regular file is absent, a
            // bold file on its own is ignored.
            if (System.IO.File.Exists(fontFile))
            {
                System.Drawing.Text.PrivateFontCollection fonts = new System.Drawing.Text.PrivateFontCollection();
                fonts.AddFontFile(fontFile);

                DefaultFontFamily = fonts.Families[0];
                DefaultFont = new Font(DefaultFontFamily, 9.5f);
                if (System.IO.File.Exists(boldFontFile))
                {
                    System.Drawing.Text.PrivateFontCollection blodFonts = new System.Drawing.Text.PrivateFontCollection();
                    blodFonts.AddFontFile(boldFontFile);
                    DefaultFontBlodFamily = blodFonts.Families[0];
                }
            }
            else
            {
                DefaultFont = new Font(DEFAULT_FONT_NAME, 9.5f);
            }
        }

        /// <summary>
        /// For exactly 9.5f this returns the one shared DefaultFont object, so disposing it would
        /// affect every other holder. Any other size gets a new Font; for example, 12f with the
        /// private family loaded gives new Font(DefaultFontFamily, 12).
        /// </summary>
        public static Font CreateDefaultFont(float fontSize)
        {
            if (fontSize == 9.5f)
                return DefaultFont;
            if (DefaultFontFamily != null)
                return new Font(DefaultFontFamily, fontSize);
            return new Font(DEFAULT_FONT_NAME, fontSize);
        }

        public static Font CreateDefaultFont(float fontSize, FontStyle fontStyle)
        {
            // Only a style of exactly FontStyle.Bold prefers the bold family. Bold|Italic goes to
            // the path below and uses the regular family with those flags. This overload never
            // returns the shared DefaultFont.
            if (fontStyle == FontStyle.Bold)
            {
                //特殊处理 字体
                if (DefaultFontBlodFamily != null)
                    return new Font(DefaultFontBlodFamily, fontSize, fontStyle);

                if (DefaultFontFamily != null)
                    return new Font(DefaultFontFamily, fontSize, fontStyle);
                return new Font(DEFAULT_FONT_NAME, fontSize, fontStyle);
            }
            if (DefaultFontFamily != null)
                return new Font(DefaultFontFamily, fontSize, fontStyle);
            return new Font(DEFAULT_FONT_NAME, fontSize, fontStyle);
        }

        /// <summary>
        /// 区域类型
        /// </summary>
        public RegionType RegionType { get; set; }

        /// <summary>
        /// 背景
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// 边框
        /// </summary>
        public Color BorderColor { get; set; }

        /// <summary>
        /// 前景
        /// </summary>
        public Color ForeColor { get; set; }

        /// <summary>
        /// 背景图片
        /// </summary>
        public Image BackgroundImg { get; set; }

        /// <summary>
        /// 字体
        /// </summary>
        public Font Font { get; set; }

        /// <summary>
        /// Disabled时前景色(空则表示取消设置禁用的颜色)
        /// </summary>
        public Color DisabledForeColor { get; set; }

        /// <summary>
        /// Disabled时背景色(空则表示取消设置禁用的颜色)
        /// </summary>
        public Color DisabledBackColor { get; set; }
        #endregion
    }
}
