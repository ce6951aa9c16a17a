/*
 * Extension helpers for strings and collections, most of which measure text in GB2312 bytes, where
 * a Chinese character takes 2 bytes and an ASCII character 1, so fixed-width printer lines can be
 * padded, cut, wrapped or shortened. BLength is the one measure that every padding and cutting
 * method uses. Null counts as 0 bytes and becomes an empty string in results. Padding goes through
 * GetPadding, which adds only whole padding characters and so never passes the requested width.
 */
using System.Collections.Generic;
using System.Text;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 字符串扩展。名称中带 B 的方法按打印机的字节宽度（gb2312 编码，中文占2个字节）计算
    /// </summary>
    public static class StringExpand
    {
        private static readonly Encoding GB2312 = Encoding.GetEncoding("gb2312");

        public static bool IsNullEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullEmptyWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// 字节长度
        /// </summary>
        public static int BLength(this string value)
        {
            return string.IsNullOrEmpty(value) ? 0 : GB2312.GetByteCount(value);
        }

        /// <summary>
        /// 字节长度，同 BLength
        /// </summary>
        public static int GetStringLen(this string value)
        {
            return BLength(value);
        }

        /// <summary>
        /// 中文按2计算的长度，同 BLength
        /// </summary>
        public static int CnLength(this string value)
        {
            return BLength(value);
        }

        /// <summary>
        /// 右边补字符到指定字节宽度（不超过该宽度）
        /// </summary>
        public static string PadBRight(this string value, int totalWidth, char paddingChar)
        {
            return (value ?? string.Empty) + GetPadding(totalWidth - BLength(value), paddingChar);
        }

        /// <summary>
        /// 左边补字符到指定字节宽度（不超过该宽度）
        /// </summary>
        public static string PadBLeft(this string value, int totalWidth, char paddingChar)
        {
            return GetPadding(totalWidth - BLength(value), paddingChar) + (value ?? string.Empty);
        }

        /// <summary>
        /// 两边补字符到指定字节宽度，文本居中（左边少补的一份补在右边）
        /// </summary>
        public static string PadBSide(this string value, int totalWidth, char paddingChar)
        {
            int width = totalWidth - BLength(value);
            int padChar = BLength(paddingChar.ToString());
            // Left padding is half the free bytes, rounded down to whole padding characters, and
            // the rest goes right. Example: "AB" padded to width 9 with a space gets 3 on the left
            // and 4 on the right. With a 2-byte padding character, the 7 free bytes give 2 on the
            // left and 5 on the right, of which GetPadding fills only 4.
            int left = width / padChar / 2 * padChar;
            return GetPadding(left, paddingChar) + (value ?? string.Empty) + GetPadding(width - left, paddingChar);
        }

        private static string GetPadding(int width, char paddingChar)
        {
            int padChar = BLength(paddingChar.ToString());
            // A width below one padding character adds nothing, including the negative width left
            // when the text is already too long, so overlong text comes back unchanged.
            if (width < padChar)
            {
                return string.Empty;
            }
            // Integer division drops any leftover byte, e.g. width 5 with a 2-byte character
            // yields 2 characters (4 bytes).
            return new string(paddingChar, width / padChar);
        }

        /// <summary>
        /// 截断右端：保留左边不超过指定字节宽度的部分
        /// </summary>
        public static string CutBRightString(this string value, int length)
        {
            if (string.IsNullOrEmpty(value) || BLength(value) <= length)
            {
                return value ?? string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            int current = 0;
            foreach (char c in value)
            {
                int charLength = BLength(c.ToString());
                // Stops at the first character that would pass the limit: "中文ab" with length 3
                // keeps only "中", since adding "文" would make 4.
                if (current + charLength > length)
                {
                    break;
                }
                sb.Append(c);
                current += charLength;
            }
            return sb.ToString();
        }

        /// <summary>
        /// 截断左端：保留右边不超过指定字节宽度的部分
        /// </summary>
        public static string CutBLeftString(this string value, int length)
        {
            if (string.IsNullOrEmpty(value) || BLength(value) <= length)
            {
                return value ?? string.Empty;
            }
            int current = 0;
            int start = value.Length;
            // Walks from the end and remembers the leftmost index still inside the limit, so
            // "ab中文" with length 3 returns "文".
            for (int i = value.Length - 1; i >= 0; i--)
            {
                int charLength = BLength(value[i].ToString());
                if (current + charLength > length)
                {
                    break;
                }
                current += charLength;
                start = i;
            }
            return value.Substring(start);
        }

        /// <summary>
        /// 按字节宽度折行：字符依次放入当前行，放不下时从下一行开始
        /// </summary>
        public static List<string> CutBRightStringArray(this string value, int length)
        {
            List<string> result = new List<string>();
            if (BLength(value) <= length)
            {
                result.Add(value ?? string.Empty);
                return result;
            }
            StringBuilder line = new StringBuilder();
            int current = 0;
            foreach (char c in value)
            {
                int charLength = BLength(c.ToString());
                // The line.Length check lets a character wider than the limit sit alone on a line
                // instead of producing an empty line. Example: "中文ab" with length 3 gives "中",
                // "文a" and "b".
                if (current + charLength > length && line.Length > 0)
                {
                    result.Add(line.ToString());
                    line.Clear();
                    current = 0;
                }
                line.Append(c);
                current += charLength;
            }
            if (line.Length > 0)
            {
                result.Add(line.ToString());
            }
            return result;
        }

        /// <summary>
        /// 超过字节宽度时截断右端并以省略号结尾
        /// </summary>
        public static string FillRightOmit(this string value, int length)
        {
            const string omit = "...";
            if (BLength(value) <= length)
            {
                return value ?? string.Empty;
            }
            // When even the three dots do not fit, a prefix of them is returned: length 2 gives
            // "..", and a negative length gives an empty string.
            if (length <= omit.Length)
            {
                return omit.Substring(0, length < 0 ? 0 : length);
            }
            // Room is kept for the 3-byte suffix, so "中文中文" at length 5 becomes "中" plus "...", 5
            // bytes in all.
            return CutBRightString(value, length - omit.Length) + omit;
        }

        /// <summary>
        /// 转换为整数，无法转换时为 defaultValue
        /// </summary>
        public static int TryConvert(this object value, int defaultValue = 0)
        {
            return TryConvertUtil.ToInt(value, defaultValue);
        }

        /// <summary>
        /// 集合为 null 或没有元素
        /// </summary>
        public static bool IsNullEmpty<T>(this ICollection<T> list)
        {
            return list == null || list.Count == 0;
        }
    }
}
