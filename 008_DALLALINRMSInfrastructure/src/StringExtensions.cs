/*
 * Adds a Split overload that cuts text at every whole separator string and keeps the empty entries
 * between adjacent separators.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 按分隔字符串拆分（保留空项）
        /// </summary>
        public static string[] Split(this string text, string separator)
        {
            return text.Split(new string[] { separator }, StringSplitOptions.None);
        }
    }
}
