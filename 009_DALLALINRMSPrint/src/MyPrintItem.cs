/*
 * Describes one printable cell (title, value, byte width, font size, alignment, color, overflow
 * handling, prefix and suffix) and builds such cells through static factory overloads. Every
 * overload of MyPrintItemCreater funnels into GetNormalItem, which fills the remaining fields with
 * fixed defaults: an empty title where none is given, an empty data format, empty prefix and
 * suffix, PrintEmpty set to 1, and a FontSize derived from FontSizeType. The overloads differ only
 * in which of alignment, data type, overflow mode, line flag and color the caller may choose.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Print
{
    public class MyPrintItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 字节数长度
        /// </summary>
        public int ByteWidth { get; set; }

        /// <summary>
        /// 字体大小
        /// </summary>
        public decimal FontSize { get; set; }

        /// <summary>
        /// 数据格式，如5.00%，99.99，等等
        /// </summary>
        public string DataFormat { get; set; }

        /// <summary>
        /// 数据格式类型
        /// </summary>
        public DataFormatType DataType { get; set; }

        /// <summary>
        /// 标题和数据间对齐方式
        /// </summary>
        public TextAlign ItemAlign { get; set; }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public PrtFontColor FontColor { get; set; }

        /// <summary>
        /// 排满一行情况处理方法
        /// </summary>
        public OverCutType OverCutType { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string ItemValue { get; set; }

        /// <summary>
        /// Holds 1 or 0: GetNormalItem stores 1 when its enableLine argument is true and 0
        /// otherwise.
        /// </summary>
        public int EnableLine { get; set; }

        /// <summary>
        /// 前缀
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// 后缀
        /// </summary>
        public string Suffix { get; set; }

        /// <summary>
        /// 是否打印空数据
        /// </summary>
        public int PrintEmpty { get; set; }
    }

    /// <summary>
    /// MyPrintItem 生产器
    /// </summary>
    public class MyPrintItemCreater
    {
        /// <summary>
        /// 默认生成9号字体的数据行
        /// </summary>
        /// <param name="title"> 标题</param>
        /// <param name="text"> 数据</param>
        /// <param name="textAlign"> 对齐方式</param>
        /// <param name="fontSizeType"> 文字大小</param>
        /// <returns> 返回生成的输出对象</returns>
        public static MyPrintItem GetNormalItemRow(string title, string text, TextAlign textAlign,
                                                   int byteWidth, FontSizeType fontSizeType)
        {
            // Always passes enableLine as true. A call with exactly five arguments binds here and
            // not to the next overload, because C# prefers the candidate that needs no default
            // values; such a call therefore gets enableLine true instead of false.
            return GetNormalItem(title, text, textAlign, byteWidth, DataFormatType.StringType, string.Empty, true,
                                 fontSizeType, OverCutType.CutRight, PrtFontColor.Black);
        }

        public static MyPrintItem GetNormalItemRow(string title, string text, TextAlign textAlign,
                                                   int byteWidth, FontSizeType fontSizeType,
                                                    OverCutType overCutType = OverCutType.CutRight, bool enableLine = false)
        {
            // The overflow mode and line flag can be chosen here; if they are left out, the row
            // cuts on the right and the line flag is false.
            return GetNormalItem(title, text, textAlign, byteWidth, DataFormatType.StringType, string.Empty, enableLine,
                                 fontSizeType, overCutType, PrtFontColor.Black);
        }

        public static MyPrintItem GetNormalItemRow(string title, string text, TextAlign textAlign,
                                                   int byteWidth, FontSizeType fontSizeType, OverCutType overCutType, bool enableLine, PrtFontColor fontColor)
        {
            // Same as the previous overload, except that the caller also chooses the font color
            // instead of getting black.
            return GetNormalItem(title, text, textAlign, byteWidth, DataFormatType.StringType, string.Empty, enableLine,
                                 fontSizeType, overCutType, fontColor);
        }

        public static MyPrintItem GetNormalItemRow(string text, int byteWidth)
        {
            // Builds a value-only row: no title, left-aligned, normal font, line flag on, overflow
            // cut on the right.
            return GetNormalItem(string.Empty, text, TextAlign.Left, byteWidth, DataFormatType.StringType, string.Empty,
                                 true, FontSizeType.Normal, OverCutType.CutRight, PrtFontColor.Black);
        }

        public static MyPrintItem GetQRItemRow(string text, int byteWidth)
        {
            // Same defaults as the value-only text row, but DataType is DataFormatType.QRCode, so
            // the value is flagged as QR data instead of plain text.
            return GetNormalItem(string.Empty, text, TextAlign.Left, byteWidth, DataFormatType.QRCode, string.Empty,
                                 true, FontSizeType.Normal, OverCutType.CutRight, PrtFontColor.Black);
        }

        public static MyPrintItem GetLineItemRow(int byteWidth)
        {
            // The row text is a run of '-' produced by StringExpand.PadBRight from an empty
            // string, using byteWidth as the target width.
            string text = StringExpand.PadBRight("", byteWidth, '-');
            return GetNormalItem(string.Empty, text, TextAlign.Left, byteWidth, DataFormatType.StringType, string.Empty,
                                 true, FontSizeType.Normal, OverCutType.CutRight, PrtFontColor.Black);
        }

        public static MyPrintItem GetLineItemRow(int byteWidth, PrtFontColor fontColor)
        {
            // Same dash row as the overload above, but the caller chooses the font color.
            string text = StringExpand.PadBRight("", byteWidth, '-');
            return GetNormalItem(string.Empty, text, TextAlign.Left, byteWidth, DataFormatType.StringType, string.Empty,
                                 true, FontSizeType.Normal, OverCutType.CutRight, fontColor);
        }

        public static MyPrintItem GetNormalItemCell(string text, int byteWidth, OverCutType overCutType = OverCutType.CutRight, bool enableLine = false)
        {
            // Cell variant: no title, normal font, black, left-aligned; unlike the value-only row,
            // the line flag defaults to false.
            return GetNormalItem(string.Empty, text, TextAlign.Left, byteWidth, DataFormatType.StringType, string.Empty,
                                 enableLine, FontSizeType.Normal, overCutType, PrtFontColor.Black);
        }

        public static MyPrintItem GetNormalItemCell(string text, int byteWidth, TextAlign textAlign, OverCutType overCutType = OverCutType.CutRight, bool enableLine = false)
        {
            // Same as the previous cell overload, but the caller also chooses the alignment.
            return GetNormalItem(string.Empty, text, textAlign, byteWidth, DataFormatType.StringType, string.Empty,
                                 enableLine, FontSizeType.Normal, overCutType, PrtFontColor.Black);
        }

        /// <summary>
        /// 获取默认的MyPrintItem信息
        /// </summary>
        public static MyPrintItem GetNormalItem(string title, string text, TextAlign itemAlign,
                                                int byteWidth, DataFormatType dataFormatType, string dataFormat,
                                                bool enableLine, FontSizeType fontSizeType, OverCutType overCutType, PrtFontColor fontColor)
        {
            // FontSizeType.Normal maps to 9; every other type is stored as its negated enum value.
            // For example, a type whose numeric value is 3 is stored as -3, so the number written
            // into FontSize depends on which branch was taken.
            decimal fontsize = 9m;
            if (fontSizeType != FontSizeType.Normal)
                fontsize = -((int)fontSizeType);
            return new MyPrintItem()
            {
                Title = title,
                ItemValue = text,
                ByteWidth = byteWidth,
                ItemAlign = itemAlign,
                DataType = dataFormatType,
                DataFormat = dataFormat,
                EnableLine = enableLine ? 1 : 0,
                FontColor = fontColor,
                FontSize = fontsize,
                OverCutType = overCutType,
                Prefix = string.Empty,
                Suffix = string.Empty,
                PrintEmpty = 1,
            };
        }
    }
}
