/*
 * Turns non-negative long values into base-62 text and back; A and B are inverses, e.g. A(62)
 * yields "10" and B("10") yields 62.
 */
namespace MessagePackResolvers
{
    /// <summary>
    /// 条码数值与字符互转：62 进制（0-9、A-Z、a-z），用于 EncodeBarcodeRule / DecodeBarcodeRule
    /// </summary>
    internal static class BarcodeCodec
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// 数值转字符
        /// </summary>
        public static string A(long value)
        {
            if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
            if (value == 0) return Digits[0].ToString();
            // Remainders arrive least significant first; the stack's ToArray returns the last push
            // first, so the most significant digit leads.
            var chars = new Stack<char>();
            while (value > 0)
            {
                chars.Push(Digits[(int)(value % Digits.Length)]);
                value /= Digits.Length;
            }
            return new string(chars.ToArray());
        }

        /// <summary>
        /// 字符转数值，含非法字符时抛出 FormatException
        /// </summary>
        public static long B(string text)
        {
            long value = 0;
            foreach (var c in text)
            {
                int digit = Digits.IndexOf(c);
                if (digit < 0) throw new FormatException($"条码字符非法：{c}");
                // Lookup is case-sensitive ('A' is 10, 'a' is 36); checked turns text too large
                // for a long into OverflowException, and empty text yields 0.
                value = checked(value * Digits.Length + digit);
            }
            return value;
        }
    }
}
