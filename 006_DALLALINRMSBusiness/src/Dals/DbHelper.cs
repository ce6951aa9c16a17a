/*
 * Provides SqlSugar helpers: a one-time, per-type call to the client's mapping initialization, and
 * conversion of DataTable rows into model instances. Mapping initialization is recorded in a
 * static set of type full names shared by all callers and all clients, under a double-checked
 * lock. Conversion matches each data column to an entity column by database column name, then by
 * property name, and converts the cell by the column's runtime type name.
 */
using DALLALIN.RMS.Common;
using System.Data;
using System.Reflection;
using SqlSugar;

namespace DALLALIN.RMS.Business.Dals;

public static class DbHelper
{
    /// <summary>
    /// 缓存初始化实体映射过的类的全名
    /// </summary>
    /// <remarks>解决SqlSugarCore在生成动态表达式时多次调用“InitMappingInfo”（线程安全的实现方式-双重检查锁定）</remarks>
    private static HashSet<string> _hasInitMappingInfo = [];

    /// <summary>
    /// Taken only when a type name is not yet recorded, so the common already-initialized path runs
    /// without locking.
    /// </summary>
    private static readonly object _initMappingInfoLocker = new();

    /// <summary>
    /// 初始化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="db"></param>
    public static void InitMappingInfo<T>(SqlSugarClient db)
    {
        var fullName = typeof(T).FullName!;
        if (!_hasInitMappingInfo.Contains(fullName))
        {
            lock (_initMappingInfoLocker)
            {
                // The second check inside the lock keeps a thread that waited on the lock from
                // repeating an initialization that another thread just finished.
                if (!_hasInitMappingInfo.Contains(fullName))
                {
                    db.InitMappingInfo<T>();
                    // The name is added only after the mapping call returns, so if that call
                    // throws, nothing is recorded and the next call tries again.
                    _hasInitMappingInfo.Add(fullName);
                }
            }
        }
    }

    /// <summary>
    /// 数据表转为实体列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dt"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    public static List<T> ConvertFromDataTable<T>(DataTable dt, SqlSugarClient db) where T : Model, new()
    {
        // A null or row-less table yields a new empty list, never null.
        if (dt == null || dt.Rows.Count == 0)
        {
            return new List<T>();
        }

        var entityInfo = db.EntityMaintenance.GetEntityInfo<T>();
        // Grouping keeps the first entity column for each name and drops blank names, so duplicate
        // names cannot make ToDictionary throw.
        var distinctDbColumns = entityInfo.Columns.GroupBy(d => d.DbColumnName).Where(d => !d.Key.IsNullOrWhiteSpace()).ToDictionary(d => d.Key!, d => d.FirstOrDefault());
        var distinctPropertys = entityInfo.Columns.GroupBy(d => d.PropertyName).Where(d => !d.Key.IsNullOrWhiteSpace()).ToDictionary(d => d.Key!, d => d.FirstOrDefault());
        var lists = new List<T>();
        var columns = dt.Columns;
        foreach (DataRow row in dt.Rows)
        {
            var model = new T();

            foreach (DataColumn column in columns)
            {
                PropertyInfo? propertyInfo = null;
                // The lookup uses the default case-sensitive string comparison. A column named as
                // its database column matches here; a column named like the property falls through
                // to the property-name lookup.
                if (distinctDbColumns.TryGetValue(column.ColumnName, out EntityColumnInfo? dbColumn))
                {
                    propertyInfo = dbColumn!.PropertyInfo;
                }
                else if (distinctPropertys.TryGetValue(column.ColumnName, out EntityColumnInfo? property))
                {
                    propertyInfo = property!.PropertyInfo;
                }

                // Columns with no matching entity column are ignored, and those properties keep
                // the values set by new T().
                if (propertyInfo != default)
                {
                    var value = row[column.ColumnName];
                    try
                    {
                        // The switch uses the column's CLR type name, not the property's type, so
                        // signed and unsigned integers share one converter.
                        switch (column.DataType.Name)
                        {
                            case "MySqlDateTime":
                            case "DateTime":
                                propertyInfo.SetValue(model, TryConvertUtil.ToDateTime(value), null);
                                break;
                            case "Int64":
                            case "UInt64":
                                propertyInfo.SetValue(model, TryConvertUtil.ToLong(value, 0), null);
                                break;
                            case "Int32":
                            case "UInt32":
                                propertyInfo.SetValue(model, TryConvertUtil.ToInt(value), null);
                                break;
                            case "Decimal":
                                propertyInfo.SetValue(model, TryConvertUtil.ToDecimal(value), null);
                                break;
                            case "Double":
                                propertyInfo.SetValue(model, TryConvertUtil.ToDouble(value, 0), null);
                                break;
                            case "String":
                                propertyInfo.SetValue(model, TryConvertUtil.ToString(value), null);
                                break;
                            default:
                                propertyInfo.SetValue(model, value, null);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("数据转成实体失败", ex);
                        // A failed cell is logged and skipped; the row is still added with the
                        // properties already set.
                        continue;
                    }
                }
            }
            lists.Add(model);
        }

        return lists;
    }
}
