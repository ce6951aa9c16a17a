// Replacement for the maker's Evt.Framework.Common (lenient conversions and DataTable to JSON-ready lists).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 类型转换，转换失败（含 null、DBNull、空串）时返回默认值
    /// </summary>
    public static class ConvertUtil
    {
        public static int ToInt(object value)
        {
            return ToInt(value, 0);
        }

        public static int ToInt(object value, int defaultValue)
        {
            decimal number;
            if (!TryDecimal(value, out number) || number > int.MaxValue || number < int.MinValue)
            {
                return defaultValue;
            }
            return (int)decimal.Truncate(number);
        }

        public static decimal ToDecimal(object value)
        {
            decimal number;
            return TryDecimal(value, out number) ? number : 0M;
        }

        public static DateTime ToDateTime(object value)
        {
            return ToDateTime(value, DateTime.MinValue);
        }

        public static DateTime ToDateTime(object value, DateTime defaultValue)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            if (IsEmpty(value))
            {
                return defaultValue;
            }
            DateTime result;
            if (DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(Convert.ToString(value).Trim(), out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// 每行转为 列名->值 的字典，DBNull 为 null
        /// </summary>
        public static List<Dictionary<string, object>> ConvertDataTableToList(DataTable table)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            if (table == null)
            {
                return list;
            }
            foreach (DataRow row in table.Rows)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                foreach (DataColumn column in table.Columns)
                {
                    object value = row[column];
                    item[column.ColumnName] = value == DBNull.Value ? null : value;
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 表名 -> 该表的行列表
        /// </summary>
        public static Dictionary<string, List<Dictionary<string, object>>> ConvertDataSetToDictionary(DataSet dataSet)
        {
            Dictionary<string, List<Dictionary<string, object>>> result = new Dictionary<string, List<Dictionary<string, object>>>();
            if (dataSet == null)
            {
                return result;
            }
            foreach (DataTable table in dataSet.Tables)
            {
                result[table.TableName] = ConvertDataTableToList(table);
            }
            return result;
        }

        private static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value || (value is string && string.IsNullOrWhiteSpace((string)value));
        }

        private static bool TryDecimal(object value, out decimal number)
        {
            number = 0M;
            if (IsEmpty(value))
            {
                return false;
            }
            if (value is bool)
            {
                number = (bool)value ? 1M : 0M;
                return true;
            }
            if (value is string)
            {
                return decimal.TryParse(((string)value).Trim(), NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out number);
            }
            try
            {
                number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }
    }
}
