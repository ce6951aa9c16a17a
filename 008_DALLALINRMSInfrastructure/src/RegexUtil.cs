using System.Text.RegularExpressions;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 正则校验
    /// </summary>
    public static class RegexUtil
    {
        /// <summary>
        /// 去掉输入首尾的空白（写回 input）后按 pattern 校验；null 按空字符串处理
        /// </summary>
        public static bool IsMatch(ref string input, string pattern)
        {
            input = (input ?? string.Empty).Trim();
            return Regex.IsMatch(input, pattern);
        }
    }
}
