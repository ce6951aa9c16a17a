/*
 * Turns text into PrintRow objects for receipt printing, measuring width in bytes instead of
 * characters. BytesOfLine asks PrtUnitl for the byte capacity of a 58 or 76 page width, depending
 * on the static DefaultShowType; the double, triple and quadruple variants shrink that capacity by
 * the ratio of the base font size to the larger size. The public row builders pad, center, split
 * or side-align text and add it as cells. The helpers in the internal region pad, truncate or
 * split strings to a byte budget, and GetRealLenth first converts that budget for larger fonts.
 * DefaultShowType and SaleReportPrintForNewLine are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Print
{
    public class PrinterStyle
    {
        /// <summary>
        /// 默认显示类型
        /// </summary>
        private static int _defaultShowType = 0;
        public static int DefaultShowType
        {
            get
            {
                return _defaultShowType;
            }
            set
            {
                // Only 1 is kept as given; any other value is replaced by
                // DeviceConfig.Default.ShiftExchangePrintPaperType. Setting 0, for example, stores
                // the configured paper type, and BytesOfLine chooses the 58 width only when the
                // stored value is 1.
                _defaultShowType = value == 1 ? 1 : DeviceConfig.Default.ShiftExchangePrintPaperType;
            }
        }


        /// <summary>
        /// Padding character used by the alignment and cut helpers below.
        /// </summary>
        protected char emptyChar = ' ';

        /// <summary>
        /// 点菜单多余的是否另起单元格打印 true 另起  false 不另起
        /// </summary>
        private static bool _saleReportPrintForNewLine = false;
        public static bool SaleReportPrintForNewLine
        {
            get
            {
                return _saleReportPrintForNewLine;
            }
            set
            {
                _saleReportPrintForNewLine = value;
            }
        }
        /// <summary>
        /// 每行所能打印的字节数
        /// </summary>
        protected int BytesOfLine
        {
            get
            {  
                // Computed again on every read, so a change to DefaultShowType takes effect on the
                // next width calculation of every instance.
                return PrtUnitl.GetByteLengthByPageWidth((DefaultShowType == 1)?PageWidthType.Width58:PageWidthType.Width76);
            }
        }

        /// <summary>
        /// 菜名部分打印的大小
        /// </summary>
        public DALLALIN.RMS.DTO.FontSizeType DishItemFontSizeType { get; set; }

        /// <summary>
        /// 菜名部分打印的大小
        /// </summary>
        public float DishItemFontSize { get; set; }

        protected int DoubleFontBytesOfLine
        {
            get
            {
                // Integer truncation applies. Example: if BytesOfLine is 48, the result is 48 *
                // 8.33 / 16.66 = 24.
                return (int)(BytesOfLine * PrinterGlobal.PrtFontSize / PrinterGlobal.PrintDoubleFontSize);
            }
        }

        protected int ThreeFontBytesOfline
        {
            get
            {
                return (int)(BytesOfLine * PrinterGlobal.PrtFontSize / PrinterGlobal.PrintThreeFontSize);
            }
        }

        protected int FourFontBytesOfline
        {
            get
            {
                return (int)(BytesOfLine * PrinterGlobal.PrtFontSize / PrinterGlobal.PrintThreeFontSize);
            }
        }

        /// <summary>
        /// 获得一个空行
        /// </summary>
        public PrintRow GetEmptyPrintRow()
        {
            PrintRow row = new PrintRow();
            // A single space gives the row one cell with visible width, so the empty row is still
            // a real line.
            var txt = " ";
            row.AddCell(txt);
            return row;
        }

        /// <summary>
        /// 获得一行可打印的文本
        /// </summary>
        /// <param name="text">要打印的文本</param>
        /// <returns>文本行</returns>
        public PrintRow GetPrintRow(string text)
        {
            return GetPrintRow(text, TextAlign.Left);
        }

        public List<PrintRow> GetPrintRows(string text)
        {
            List<PrintRow> rows = new List<PrintRow>();

            // Splits the text into pieces no wider than one full line, and puts each piece on its
            // own left-aligned row at the current PrintFontSize.
            foreach (var txt in CutBRightStringArray(text, BytesOfLine))
            {
                var row = new PrintRow();
                row.AddCell(txt, TextAlign.Left, FontSizeType.Normal, PrinterGlobal.PrintFontSize);
                rows.Add(row);
            }
            return rows;
        }

        private int GetCnLength(string txt)
        {
            // Width depends on the system default code page. Under a double-byte code page, a CJK
            // character counts as 2 and an ASCII character as 1.
            return Encoding.Default.GetBytes(txt).Length;
        }

        private List<string> CutBRightStringArray(string str, int length)
        {
            List<string> outList = new List<string>();
            // If the whole string fits, it is returned as a single element, even when that element
            // is shorter than the line.
            if (GetCnLength(str) <= length)
            {
                outList.Add(str);
                return outList;
            }

            string curString = string.Empty;
            int curLength = 0;
            int charLength = 1;

            char[] curChars = str.ToCharArray();

            for (int i = 0; i < curChars.Length; i++)
            {
                charLength = GetCnLength(curChars[i].ToString());
                curLength += charLength;

                // Example with length 4 and "ab中文" (Chinese characters 2 bytes each): a, b and 中
                // reach 4 and fit; 文 would make 6, so "ab中" is emitted and "文" starts the next
                // piece with a running width of 2.
                if (curLength > length)
                {
                    outList.Add(curString);
                    curString = curChars[i].ToString();
                    curLength = charLength;
                }
                else
                {
                    curString += curChars[i].ToString();
                }
            }
            
            // The last, partly filled piece is added only when it holds characters.
            if (!string.IsNullOrEmpty(curString))
            {
                outList.Add(curString);
            }

            return outList;
        }

        /// <summary>
        /// 获得一行可打印的文本(可设置对齐方式，默认左对齐)
        /// </summary>
        /// <param name="text">要打印的文本</param>
        /// <param name="align">设置文本对齐方式</param>
        /// <returns>文本行</returns>
        public PrintRow GetPrintRow(string text, TextAlign align)
        {
            return GetPrintRow(text, align, FontSizeType.Normal, PrinterGlobal.PrintFontSize);
        }

        public PrintRow GetPrintRow(string text, TextAlign align, FontSizeType fontSizeType)
        {
            return GetPrintRow(text, align, fontSizeType, PrinterGlobal.PrintFontSize);
        }

        public PrintRow GetPrintRow(string text, TextAlign align, float fontSize)
        {
            return GetPrintRow(text, align, FontSizeType.Normal, fontSize);
        }

        public PrintRow GetPrintRow(string text, TextAlign align, FontSizeType fontSizeType, float fontSize)
        {
            PrintRow row = new PrintRow();
            switch (align)
            {
                case TextAlign.Left:
                    // Left alignment leaves the text unchanged. Only Center and Right add padding,
                    // and any other align value also passes the text through as it is.
                    text = GetLeftStr(text);
                    break;
                case TextAlign.Center:
                    text = GetCenterStr(text, fontSizeType);
                    break;
                case TextAlign.Right:
                    text = GetRightStr(text);
                    break;
                default:
                    break;
            }

            row.AddCell(text, align, fontSizeType, fontSize);
            return row;
        }

        /// <summary>
        /// 获得一行装饰线(-横线)
        /// </summary>
        /// <param name="text">装饰线中的文字</param>
        /// <returns>装饰行</returns>
        public PrintRow GetLineTextPrintRow(string text)
        {
            PrintRow row = new PrintRow();
            string txt = text;
            int len = CommonUtil.GetStringLen(text);
            if (len < BytesOfLine)
            {
                //左边补充
                txt = txt.PadLeft((BytesOfLine - len) / 2 + text.Length, '-');
            }

            //右边补充
            txt = txt.PadRight(text.Length + BytesOfLine - len, '-');
            row.AddCell(txt);
            return row;
        }

        public PrintRow GetLinePrintRow(char c = '-')
        {
            PrintRow row = new PrintRow();
            // A full line of the given character, one byte per repetition, sized to BytesOfLine.
            string txt = string.Empty.PadLeft(BytesOfLine, c);
            row.AddCell(txt, TextAlign.Left, FontSizeType.Normal, PrinterGlobal.PrtFontSize);
            return row;
        }

        public PrintRow GetSidePrintRow(string leftText, string rightText)
        {
            return GetSidePrintRow(leftText, rightText, FontSizeType.Normal);
        }
      

        public PrintRow GetSidePrintRow(string leftText, string rightText, FontSizeType fontSizeType)
        {
            PrintRow row = new PrintRow();
            // The enum value is passed on as the fontSize argument, so GetSideStr's GetRealLenth
            // call turns the line width into the width available at that font size.
            string text = GetSideStr(leftText, rightText, (int)fontSizeType);
            row.AddCell(text, TextAlign.Left, fontSizeType, PrinterGlobal.PrtFontSize).SetFontSize((int)fontSizeType);
            return row;
        }


        /// <summary>
        /// One column for the params overload of GetPrintRow: Width is a percentage of the line
        /// width, not a byte count.
        /// </summary>
        public class PrintRowParam
        {
            public string Text { get; set; }
            public int Width { get; set; }
        }

        public PrintRow GetPrintRow(params PrintRowParam[] texts)
        {
            var text=string.Empty;
            var index = 1;
            foreach (var p in texts)
            {
                // Every column gets BytesOfLine * Width / 100 as its budget, using integer
                // division (e.g. 32 * 30 / 100 = 9). Only the last column of a multi-column call
                // is right-aligned; a single column is left-aligned.
                if (index == texts.Length && texts.Length > 1)
                {
                    text += GetRightStr(p.Text, BytesOfLine * p.Width / 100);
                }
                else
                    text += GetLeftStr(p.Text, BytesOfLine * p.Width / 100);

                index++;
            }
            // The joined columns are added as one left-aligned cell, which leaves them unchanged.
            return GetPrintRow(text);
        }

        #region 内部方法
        /// <summary>
        /// 设置字符串左靠
        /// </summary>
        protected string GetLeftStr(string text)
        {
            return text;
        }

        protected string GetLeftStr(string item, int maxLen, decimal fontSize = 9m)
        {
            // Converts the budget for the font size, removes characters from the end until the
            // text fits, then pads on the right to exactly the converted width.
            maxLen = GetRealLenth(maxLen, fontSize);
            int charLen = CommonUtil.GetStringLen(item);
            if (charLen > maxLen)
            {
                while (charLen > maxLen)
                {
                    item = item.Substring(0, item.Length - 1);
                    charLen = CommonUtil.GetStringLen(item);
                }
            }
            if (charLen < maxLen)
            {
                item = item.PadRight(maxLen - charLen + item.Length, emptyChar);
            }
            return item;
        }

        protected List<string> GetLeftStrArray(string itemStr, int maxLen)
        {
            List<string> outList = new List<string>();
            string outCurStr = string.Empty;
            // Each time GetLeftStrWithCut reports a cut, the cut piece is kept and the rest of the
            // string goes through the loop again. The final piece, padded to maxLen, is added
            // after the loop.
            while (GetLeftStrWithCut(itemStr, maxLen, out outCurStr))
            {
                outList.Add(outCurStr);
                if (itemStr.Length > outCurStr.Length)
                {
                    itemStr = itemStr.Substring(outCurStr.Length);
                }
            }
            outList.Add(outCurStr);
            return outList;
        }

        private bool GetLeftStrWithCut(string itemStr, int maxLen, out string outStr)
        {
            bool res = false;
            int charLen = CommonUtil.GetStringLen(itemStr);
            outStr = itemStr;
            if (charLen < maxLen)
            {
                outStr = itemStr.PadRight(maxLen - charLen + itemStr.Length, emptyChar);
            }
            else if (charLen > maxLen)
            {
                // Returns true only when the text was wider than maxLen; the piece is then
                // truncated from the end instead of padded.
                res = charLen > maxLen;
                if (maxLen > 2 * charLen)
                {
                    maxLen = 2 * charLen;
                }
                while ((charLen) > maxLen)
                {
                    outStr = outStr.Substring(0, outStr.Length - 1);
                    charLen = CommonUtil.GetStringLen(outStr);
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the leading part of the text padded with spaces to exactly bytes wide, and hands
        /// back the rest through overStr. Text that already fits is padded and overStr stays empty.
        /// </summary>
        protected string GetCutOverLeftStr(string text, out string overStr, int bytes)
        {
            overStr = string.Empty;
            string str = string.Empty;
            int lenth = CommonUtil.GetStringLen(text);
            if (lenth <= bytes)
            {
                str = text.PadRight(text.Length + bytes - lenth, ' ');
            }
            else
            {
                // Starts at bytes/2 characters and adds one character at a time until the width
                // passes bytes, then steps back one. Example: with bytes 6 and "abcdefgh" (1 byte
                // each), the search reaches 7 characters, backs off to 6, and overStr becomes
                // "gh".
                int tempLen = bytes / 2;
                str = text.Substring(0, tempLen);
                lenth = CommonUtil.GetStringLen(str);
                while (lenth <= bytes)
                {
                    tempLen++;
                    str = text.Substring(0, tempLen);
                    lenth = CommonUtil.GetStringLen(str);
                    if (lenth > bytes)
                    {
                        tempLen--;
                    }
                }
                str = text.Substring(0, tempLen);
                // Pads to exactly bytes. This fills the leftover byte when the next character is 2
                // bytes wide and could not be included.
                str = str + "".PadRight(bytes - CommonUtil.GetStringLen(str), ' ');
                overStr = text.Substring(tempLen);
            }
            return str;
        }

        /// <summary>
        /// 设置字符串居中
        /// </summary>
        protected string GetCenterStr(string text, FontSizeType fontSizeType)
        {
            var length = CommonUtil.GetStringLen(text);
            if (length < BytesOfLine)
            {
                // For the length check, every size is compared with BytesOfLine. For wider fonts,
                // left padding is then based on the scaled line width and nothing is added on the
                // right; only normal text is padded on both sides.
                if (fontSizeType.Equals(FontSizeType.DoubleWidth) || fontSizeType.Equals(FontSizeType.DoubleHeightWidth))
                {
                    //左边补充
                    text = text.PadLeft((DoubleFontBytesOfLine - length) / 2 + text.Length, emptyChar);
                }
                else if (fontSizeType.Equals(FontSizeType.ThreeWidth) || fontSizeType.Equals(FontSizeType.ThreeHeightWidth))
                {
                    //左边补充
                    text = text.PadLeft((ThreeFontBytesOfline - length) / 2 + text.Length, emptyChar);
                }
                else if (fontSizeType.Equals(FontSizeType.FourHeightWidth))
                {
                    text = text.PadLeft((FourFontBytesOfline - length) / 2 + text.Length, emptyChar);
                }
                else//正常字体
                {
                    //左边补充
                    text = text.PadLeft((BytesOfLine - length) / 2 + text.Length, emptyChar);
                    //右边补充
                    text = text.PadRight((BytesOfLine - length) / 2 + text.Length, emptyChar);
                }
            }
            
            return text;
        }

        public string GetCenterStr(string text, FontSizeType fontSizeType, string padStr)
        {
            text = GetCenterStr(text, fontSizeType);
            // Every space becomes '-', including spaces inside the text itself, not only the
            // padding.
            text = text.Replace(" ", "-");
            return text;
        }

        /// <summary>
        /// fontSize may be a FontSizeType value or a point size. The enum cases map to 9, 18, 27 or
        /// 36, and any other value is used as it is. The budget is then scaled by 9 divided by that
        /// size.
        /// </summary>
        private int GetRealLenth(int maxLen, decimal fontSize)
        {
            int retLenth = maxLen;
            decimal curFontSize = 9m;
            switch (fontSize)
            {
                case (decimal)FontSizeType.Normal:
                case (decimal)FontSizeType.DoubleHeight:
                case (decimal)FontSizeType.ThreeHeight:
                    curFontSize = 9m;
                    break;
                case (decimal)FontSizeType.DoubleWidth:
                case (decimal)FontSizeType.DoubleHeightWidth:
                    curFontSize = 18m;
                    break;
                case (decimal)FontSizeType.ThreeWidth:
                case (decimal)FontSizeType.ThreeHeightWidth:
                    curFontSize = 27m;
                    break;
                case (decimal)FontSizeType.FourHeightWidth:
                    curFontSize = 36m;
                    break;
                default:
                    curFontSize = fontSize;
                    break;
            }
            // The cast truncates. Example: 32 with a triple-width type gives 32 * 9 / 27 = 10.67,
            // which becomes 10; with a double-width type it gives 16.
            retLenth = (int)(retLenth * (9m / curFontSize));
            return retLenth;
        }

        protected string GetCenterStr(string item, int maxLen, decimal fontSize = 9m)
        {
            maxLen = GetRealLenth(maxLen, fontSize);
            // A null item is treated as empty, so the result is padding only.
            if (item == null)
            {
                item = string.Empty;
            }
            int charLen = CommonUtil.GetStringLen(item);
            if (charLen < maxLen)
            {
                // Adds half of the free width on the left; the right padding below then brings the
                // total to exactly maxLen.
                item = item.PadLeft((maxLen - charLen) / 2 + item.Length, emptyChar);
            }
            else if (charLen > maxLen)
            {
                while (charLen > maxLen)
                {
                    item = item.Substring(0, item.Length - 1);
                    charLen = CommonUtil.GetStringLen(item);
                }
            }

            charLen = CommonUtil.GetStringLen(item);
            item = item.PadRight(maxLen - charLen + item.Length, emptyChar);
            return item;
        }

        /// <summary>
        /// 设置字符串右靠
        /// </summary>
        protected string GetRightStr(string text)
        {
            var length = CommonUtil.GetStringLen(text);
            if (length < BytesOfLine)
            {
                // Pads on the left to the full line width. Text that is already as wide as the
                // line or wider is returned untruncated, unlike the overload with a maxLen.
                text = text.PadLeft(BytesOfLine - length + text.Length, emptyChar);
            }
            return text;
        }

        protected string GetRightStr(string item, int maxLen, decimal fontSize = 9m)
        {
            maxLen = GetRealLenth(maxLen, fontSize);
            int charLen = CommonUtil.GetStringLen(item);
            if (charLen < maxLen)
            {
                // Shorter text is padded on the left to the converted budget; longer text loses
                // characters from its end until it fits.
                item = item.PadLeft(maxLen - charLen + item.Length, emptyChar);
            }
            else if (charLen > maxLen)
            {
                while (charLen > maxLen)
                {
                    item = item.Substring(0, item.Length - 1);
                    charLen = CommonUtil.GetStringLen(item);
                }
            }
            return item;
        }

        /// <summary>
        ///  打印两端文字
        /// </summary>
        protected string GetSideStr(string leftText, string rightText, decimal fontSize = (decimal)FontSizeType.Normal)
        {
            int maxLen = BytesOfLine;
            maxLen = GetRealLenth(maxLen, fontSize);
            string text = string.Empty;
            int leftCharLen = CommonUtil.GetStringLen(leftText);
            int rightCharLen = CommonUtil.GetStringLen(rightText);
            // Example with a 32-byte line, a left text 4 bytes wide (2 characters) and a right
            // text 5 bytes wide: the left text is padded to 25 characters, adding 23 spaces, so
            // the line totals 32. If the two texts together are as wide as the line or wider, they
            // are joined without any gap and may exceed it.
            if (leftCharLen + rightCharLen < maxLen)
            {
                text = leftText.PadRight(maxLen - leftCharLen - rightCharLen + leftText.Length, emptyChar) + rightText;
            }
            else
            {
                text = leftText + rightText;
            }
            return text;
        }
        #endregion
    }
}
