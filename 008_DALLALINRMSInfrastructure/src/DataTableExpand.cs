/*
 * Extension method that copies one column of a DataTable into a typed list.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// DataTable 扩展
    /// </summary>
    public static class DataTableExpand
    {
        /// <summary>
        /// 取一列的值（空值跳过）转为指定类型的列表
        /// </summary>
        public static List<T> ColumnValue2List<T>(this DataTable table, string columnName)
        {
            List<T> result = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                object value = row[columnName];
                // DBNull cells are skipped, so the list can be shorter than Rows.Count and indexes
                // no longer line up with rows.
                if (value == null || value == DBNull.Value)
                {
                    continue;
                }
                // Convert.ChangeType turns e.g. a long 5 into an int 5 when T is int; it throws
                // when the value cannot be converted or does not fit.
                result.Add((T)Convert.ChangeType(value, typeof(T)));
            }
            return result;
        }
    }
}
