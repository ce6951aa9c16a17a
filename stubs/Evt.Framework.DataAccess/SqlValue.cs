// Replacement for the maker's Evt.Framework.DataAccess (parameter values and SQL literals for the data-change callback).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Evt.Framework.Common;
using MySql.Data.MySqlClient;

namespace Evt.Framework.DataAccess
{
    internal static class SqlValue
    {
        /// <summary>
        /// 属性值转为参数值：枚举按数值，null为DBNull
        /// </summary>
        public static object ToDb(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is Enum)
            {
                return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>
        /// 值转为SQL字面量
        /// </summary>
        public static string ToLiteral(object value)
        {
            value = ToDb(value);
            if (value is DBNull)
            {
                return "NULL";
            }
            if (value is string)
            {
                return "'" + MySqlHelper.EscapeString((string)value) + "'";
            }
            if (value is char)
            {
                return "'" + MySqlHelper.EscapeString(value.ToString()) + "'";
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                string format = dt.Millisecond > 0 || dt.Ticks % TimeSpan.TicksPerSecond != 0 ? "yyyy-MM-dd HH:mm:ss.ffffff" : "yyyy-MM-dd HH:mm:ss";
                return "'" + dt.ToString(format, CultureInfo.InvariantCulture) + "'";
            }
            if (value is DateTimeOffset)
            {
                return "'" + ((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            }
            if (value is TimeSpan)
            {
                return "'" + ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture) + "'";
            }
            if (value is Guid)
            {
                return "'" + value + "'";
            }
            if (value is byte[])
            {
                byte[] bytes = (byte[])value;
                return bytes.Length == 0 ? "''" : "0x" + BitConverter.ToString(bytes).Replace("-", string.Empty);
            }
            if (value is IFormattable)
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            return "'" + MySqlHelper.EscapeString(value.ToString()) + "'";
        }

        /// <summary>
        /// 参数名统一为 @name
        /// </summary>
        public static string ParameterName(string name)
        {
            string n = name.Trim();
            if (n.StartsWith("@") || n.StartsWith("?"))
            {
                n = n.Substring(1);
            }
            return "@" + n;
        }

        /// <summary>
        /// 把参数值代入SQL文本（用于数据变更同步）
        /// </summary>
        public static string Inline(string sql, ParameterCollection parameters)
        {
            if (parameters == null)
            {
                return sql;
            }
            List<KeyValuePair<string, object>> list = parameters
                .Select(p => new KeyValuePair<string, object>(ParameterName(p.Key).Substring(1), p.Value))
                .OrderByDescending(p => p.Key.Length)
                .ToList();
            if (list.Count == 0)
            {
                return sql;
            }
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in list)
            {
                values[p.Key] = p.Value;
            }
            string pattern = "[@?](" + string.Join("|", list.Select(p => Regex.Escape(p.Key))) + ")(?![A-Za-z0-9_])";
            return Regex.Replace(sql, pattern, m => ToLiteral(values[m.Groups[1].Value]));
        }
    }
}
