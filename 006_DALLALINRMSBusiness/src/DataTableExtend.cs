/*
 * Extension methods that turn DataTable query results into typed objects and read single column
 * values, plus small number, date and URL helpers. ToList maps each column once to a writable
 * public property and then fills one new object per row. It prefers a TableMapping field name over
 * a property name, and both are compared without regard to case. ChangeType converts each cell to
 * the property type. Null and DBNull cells are skipped, so those properties keep whatever the
 * parameterless constructor set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 查询结果（DataTable / DataRow）与对象之间的转换，以及业务层常用的小扩展
    /// </summary>
    public static class DataTableExtend
    {
        /// <summary>
        /// 把查询结果转成对象列表：列名对应属性的 TableMapping 字段名，没有映射时对应属性名（不区分大小写）。
        /// 没有数据时，emptyWhenNoRows 为 true 返回空列表，否则返回 null。
        /// </summary>
        public static List<T> ToList<T>(this DataTable table, bool emptyWhenNoRows) where T : new()
        {
            if (table == null || table.Rows.Count == 0)
            {
                return emptyWhenNoRows ? new List<T>() : null;
            }
            var setters = new List<Tuple<DataColumn, PropertyInfo>>();
            var properties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanWrite).ToList();
            foreach (DataColumn column in table.Columns)
            {
                // The attribute match is tried across all properties before the name match. A
                // property whose mapping names this column therefore wins over another property
                // whose own name equals the column. Columns with no match are ignored. Two columns
                // can feed the same property, and within each row the later column wins when it is
                // not null.
                var property = properties.FirstOrDefault(p =>
                {
                    var mapping = p.GetCustomAttributes(typeof(TableMappingAttribute), true).OfType<TableMappingAttribute>().FirstOrDefault();
                    return mapping != null && string.Equals(mapping.FieldName, column.ColumnName, StringComparison.OrdinalIgnoreCase);
                }) ?? properties.FirstOrDefault(p => string.Equals(p.Name, column.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (property != null)
                {
                    setters.Add(Tuple.Create(column, property));
                }
            }
            var list = new List<T>(table.Rows.Count);
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var setter in setters)
                {
                    // Indexing by the DataColumn object avoids a name lookup for every cell.
                    var value = row[setter.Item1];
                    if (value == null || value == DBNull.Value)
                    {
                        continue;
                    }
                    // Any conversion failure throws and aborts the whole list, not just the
                    // current row.
                    setter.Item2.SetValue(item, ChangeType(value, setter.Item2.PropertyType), null);
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 把查询结果转成对象列表，没有数据时返回空列表
        /// </summary>
        public static List<T> ToList<T>(this DataTable table) where T : new()
        {
            return table.ToList<T>(true);
        }

        /// <summary>
        /// 取列值；行里没有这一列或值为 DBNull 时返回 null
        /// </summary>
        public static object GetValue(this DataRow row, string columnName)
        {
            // Unlike row[columnName], an unknown column returns null here instead of throwing.
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
            {
                return null;
            }
            var value = row[columnName];
            return value == DBNull.Value ? null : value;
        }

        /// <summary>
        /// 取列值转为整型；没有这一列或转换失败时返回默认值
        /// </summary>
        public static int ToInt(this DataRow row, string columnName, int defaultValue = 0)
        {
            return TryConvertUtil.ToInt(row.GetValue(columnName), defaultValue);
        }

        /// <summary>
        /// 转为无符号整型，转换失败返回 0
        /// </summary>
        public static uint ToUInt(this object value)
        {
            uint result;
            // Parses the value's text form. Example: "12" and 12L give 12, while "-1", "1.5",
            // 12.0m (whose text is "12.0") and anything above uint.MaxValue give 0.
            return value != null && value != DBNull.Value && uint.TryParse(value.ToString(), out result) ? result : 0U;
        }

        /// <summary>
        /// 日期部分，格式 yyyy-MM-dd
        /// </summary>
        public static string ToDateString(this DateTime time)
        {
            return time.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 是否 http/https 地址
        /// </summary>
        public static bool IsUrl(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            Uri uri;
            // Surrounding whitespace is trimmed first. Relative paths and other schemes, such as
            // ftp or file, give false.
            return Uri.TryCreate(text.Trim(), UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private static object ChangeType(object value, Type targetType)
        {
            // For a nullable property the underlying type is the target; boxing the converted
            // value then fills the nullable property.
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                // A numeric cell is first converted to the enum's underlying integer type so that
                // Enum.ToObject accepts it. Example: a long 2 for an int-based enum becomes the
                // member whose value is 2, even if no member is declared with that value.
                return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }
            if (type == typeof(bool))
            {
                // Booleans are read as integers: 0 is false and any other number is true. A string
                // such as "true" throws here because it is not numeric; a cell that is already
                // bool returned earlier.
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            if (type == typeof(Guid))
            {
                // Guids are parsed from the value's text, because Convert.ChangeType cannot
                // convert to Guid.
                return Guid.Parse(value.ToString());
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
