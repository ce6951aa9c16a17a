// A replacement for the TinyPinyin library (PinyinHelper), which no registry serves for net48: only the
// pinyin initials the project asks for. A Chinese character is looked up by its GB2312 code: the 3755
// level-1 characters of GB2312 are ordered by pinyin, so the range its code falls in gives the initial.
using System;
using System.Text;

namespace TinyPinyin
{
    public static class PinyinHelper
    {
        /// <summary>
        /// First GB2312 code of each initial in the level-1 block (B0A1-D7F9), in the order of Initials.
        /// </summary>
        private static readonly int[] RangeStarts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1
        };

        private const string Initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        private const int LevelOneEnd = 0xD7F9;

        private static readonly Lazy<Encoding> Gb2312 = new Lazy<Encoding>(() => Encoding.GetEncoding(936));

        /// <summary>
        /// Whether the character is a CJK unified ideograph.
        /// </summary>
        public static bool IsChinese(char c)
        {
            return c >= '\u4E00' && c <= '\u9FA5';
        }

        /// <summary>
        /// The upper-case pinyin initial of each Chinese character of the text; other characters are
        /// kept as they are, and so is a Chinese character outside the GB2312 level-1 block.
        /// </summary>
        public static string GetPinyinInitials(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            var result = new StringBuilder(str.Length);
            foreach (var c in str)
            {
                result.Append(IsChinese(c) ? GetInitial(c) : c);
            }
            return result.ToString();
        }

        private static char GetInitial(char c)
        {
            var bytes = Gb2312.Value.GetBytes(new[] { c });
            if (bytes.Length != 2)
            {
                return c;
            }
            var code = (bytes[0] << 8) | bytes[1];
            if (code < RangeStarts[0] || code > LevelOneEnd)
            {
                return c;
            }
            var i = RangeStarts.Length - 1;
            while (code < RangeStarts[i])
            {
                i--;
            }
            return Initials[i];
        }
    }
}
