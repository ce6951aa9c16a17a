/*
 * Collects static helpers used across the program: decimal rounding and display formats,
 * integer-to-short-text conversion, phone masking and text cleanup, detection of network failures
 * from exception text, MD5 and Base64, GZip compression of UTF-8 text, and JSON through Json.NET.
 * The only shared data are three read-only tables: two alphabets for the short-text conversion and
 * a list of network error phrases. No method keeps state between calls. Several are extension
 * methods on string, decimal or object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 常用方法：数值格式、编码、压缩、JSON 等
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// 短ID字符：数字 + 大小写字母
        /// </summary>
        private const string CONVERT62_KEYS = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// 短ID字符：去除了 0OIl 容易看错的字符
        /// </summary>
        private const string CONVERT58_KEYS = "123456789abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// 网络异常信息中的关键字
        /// </summary>
        private static readonly string[] NET_ERROR_KEYS = new string[]
        {
            "无法连接到远程服务器", "操作超时", "基础连接已经关闭", "未能解析此远程名称", "远程主机强迫关闭", "请求被中止", "连接尝试失败",
            "Unable to connect to the remote server", "timed out", "The underlying connection was closed", "could not be resolved",
            "NameResolutionFailure", "forcibly closed", "The request was aborted", "A connection attempt failed", "Connection refused",
            "Error: ConnectFailure", "Error: ReceiveFailure", "Error: SendFailure", "A task was canceled"
        };

        #region 数值
        /// <summary>
        /// 四舍五入到指定小数位
        /// </summary>
        public static decimal ToFixed(decimal value, int decimals)
        {
            // AwayFromZero rounds halves away from zero instead of to the even digit: 2.665
            // becomes 2.67 and -2.665 becomes -2.67, where the default rule would give 2.66.
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 四舍五入并格式化为指定小数位的文本，如 12.5 保留2位为 "12.50"
        /// </summary>
        public static string ToFixedStr(decimal value, int decimals = 2)
        {
            // Rounding before formatting makes the text follow the away-from-zero rule; decimals
            // is also the digit count, so 3 with 2.5 gives "2.500".
            return ToFixed(value, decimals).ToString("F" + decimals.ToString());
        }

        /// <summary>
        /// 金额显示格式（两位小数）
        /// </summary>
        public static string DecimalFormat(this decimal value)
        {
            return ToFixedStr(value, 2);
        }

        /// <summary>
        /// 菜品数量：保留3位小数并去掉末尾的0，如 2.500 为 2.5
        /// </summary>
        public static decimal ToFixDishNum(decimal value)
        {
            decimal result = ToFixed(value, 3);
            // Dividing by a one with many trailing zeros normalizes the decimal's scale, dropping
            // trailing zeros without changing the value: 1.2345 rounds to 1.235, and 3.000 comes
            // back as 3.
            return result / 1.000000000000000000000000000000000m;
        }

        /// <summary>
        /// 是否全为数字
        /// </summary>
        public static bool IsNumber(this string value)
        {
            // Only ASCII 0-9 count, so full-width digits, signs, spaces and decimal points all
            // make it false; null and empty are false as well.
            return !string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9');
        }

        /// <summary>
        /// 非负整数转为62进制文本
        /// </summary>
        public static string ConvertTo62(long value)
        {
            return ConvertTo(value, CONVERT62_KEYS);
        }

        /// <summary>
        /// 非负整数转为58进制文本
        /// </summary>
        public static string ConvertTo58(long value)
        {
            return ConvertTo(value, CONVERT58_KEYS);
        }

        private static string ConvertTo(long value, string keys)
        {
            // Zero and negative input both return the first alphabet character, "0" for base 62
            // and "1" for base 58, so a negative value reads the same as zero.
            if (value <= 0)
            {
                return keys[0].ToString();
            }
            StringBuilder sb = new StringBuilder();
            while (value > 0)
            {
                // Digits come out least-significant first and are inserted at the front: 62 in
                // base 62 gives remainder 0, then 1, producing "10"; 58 in base 58 gives "21"
                // because that alphabet starts at 1.
                sb.Insert(0, keys[(int)(value % keys.Length)]);
                value /= keys.Length;
            }
            return sb.ToString();
        }

        /// <summary>
        /// 由新 GUID 生成的非负长整数ID
        /// </summary>
        public static long GuidToLongID()
        {
            // Reads the first eight bytes of a fresh GUID as an Int64 and clears the sign bit with
            // the mask, so the result is never negative, though zero is possible.
            return BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0) & long.MaxValue;
        }
        #endregion

        #region 文本
        /// <summary>
        /// 文本的打印宽度（gb2312 字节数，中文为2）
        /// </summary>
        public static int GetStringLen(string text)
        {
            return text.BLength();
        }

        /// <summary>
        /// 隐藏手机号中间四位，如 13812345678 为 138****5678；不足7位时原样返回
        /// </summary>
        public static string HideMoblie(this string mobile, string merchantCode)
        {
            // Null input returns an empty string, and blank input is returned as it is; a
            // 7-character number becomes its first three characters plus four stars.
            if (string.IsNullOrWhiteSpace(mobile) || mobile.Length < 7)
            {
                return mobile ?? string.Empty;
            }
            return mobile.Substring(0, 3) + "****" + mobile.Substring(7);
        }

        /// <summary>
        /// 去掉表情符号（四字节字符），数据库 utf8 字段无法保存
        /// </summary>
        public static string FilterEmoji(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                // Both halves of every surrogate pair are dropped, so any character outside the
                // Basic Multilingual Plane disappears, not only emoji.
                if (!char.IsSurrogate(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 逗号分隔的文本拆分为列表（去掉空项和首尾空格）
        /// </summary>
        public static List<string> ResolveCommaSeparatedList(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return new List<string>();
            }
            // Trimming runs before the empty filter, so " a, ,b " yields ["a","b"]; duplicates are
            // kept in order.
            return text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        /// <summary>
        /// 异常信息是否为网络异常（连接失败、超时等）
        /// </summary>
        public static bool IsNetError(this string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }
            // Matching is a case-insensitive substring search over both the Chinese and English
            // phrases, so any message that merely contains "timed out" counts as a network error.
            return NET_ERROR_KEYS.Any(k => message.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        #endregion

        #region 编码
        /// <summary>
        /// 文本的 MD5，32位小写十六进制
        /// </summary>
        public static string GetMd5Hash(string text)
        {
            return SecurityUtil.ConvertToMD5(text);
        }

        public static string EncodeBase64(Encoding encoding, string text)
        {
            // Null text is encoded as empty, giving an empty Base64 string rather than an
            // exception.
            return Convert.ToBase64String(encoding.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// 是否为 Base64 文本
        /// </summary>
        public static bool IsBase64Formatted(string text)
        {
            // The length and character checks reject most inputs before the decode attempt: "YQ=="
            // passes, "YQ=" fails on length, and padding in the middle fails the pattern.
            if (string.IsNullOrWhiteSpace(text) || text.Length % 4 != 0 || !Regex.IsMatch(text, "^[A-Za-z0-9+/]*={0,2}$"))
            {
                return false;
            }
            try
            {
                Convert.FromBase64String(text);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
        #endregion

        #region 压缩
        /// <summary>
        /// 文本（UTF8）GZip 压缩
        /// </summary>
        public static byte[] Compress(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }
                // The inner using must close the GZipStream first so that it writes its final
                // block and the GZip trailer; ToArray still works on the MemoryStream after that.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// GZip 解压
        /// </summary>
        public static byte[] UnCompressed(byte[] data)
        {
            using (MemoryStream input = new MemoryStream(data))
            using (GZipStream zip = new GZipStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                zip.CopyTo(output);
                return output.ToArray();
            }
        }
        #endregion

        #region JSON
        public static string ToJSON(this object obj)
        {
            // Uses Json.NET defaults, so a reference cycle in obj throws instead of being skipped
            // as in ToJSON2, and dates use Json.NET's ISO 8601 form.
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 序列化为 JSON，忽略循环引用，日期格式 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToJSON2(this object obj)
        {
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DateFormatString = "yyyy-MM-dd HH:mm:ss"
            });
        }
        #endregion
    }
}
