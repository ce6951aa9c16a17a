/*
 * Builds MySQL statements that keep a numeric sort column ordered, where a larger value places a
 * row earlier in lists. A helper is made through CreateInstance with a repository and property
 * names. The sort, status and category property names are turned into column names through the
 * repository's property-to-column mapping, and a name with no mapping turns the matching filter
 * off or disables the helper. Each public call first stores its category field and value in
 * instance fields, and the filter properties read those fields while the SQL is formatted, so the
 * category filter reflects the latest call.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 排序值处理类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SortIndexHelper<T> where T : Evt.Framework.DataAccess.Model, new()
    {
        #region 构造函数

        /// <summary>
        /// 不允许外部直接实例化,使用工厂方法创建
        /// </summary>
        private SortIndexHelper() { }

        #endregion

        #region 属性

        /// <summary>
        /// 数据访问对象
        /// </summary>
        private DataAccessExtend<T> _dataAccessExtend { get; set; }

        /// <summary>
        /// 排序字段名,该字段必须为数案类型(如int,decimal)
        /// 排序值数字越大,排在列表越前面
        /// 请务必在相应的数据库表添加此字段
        /// 默认值:"SortIndex"
        /// </summary>
        private string _sortIndexFieldName { get; set; }

        /// <summary>
        /// 状态字段名
        /// 默认值:"StatusCode"
        /// </summary>
        private string _statusFieldName { get; set; }

        /// <summary>
        /// 类别字段名
        /// 默认值:""
        /// </summary>
        private string _categoryFieldName { get; set; }

        /// <summary>
        /// 类别值
        /// 默认值:""
        /// </summary>
        private string _categoryValue { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        private string SortField
        {
            get
            {
                // Empty when the model has no such property; both public methods then return
                // without building SQL.
                if (_dataAccessExtend.ModelPropertyFieldsMapping.Keys.Contains(_sortIndexFieldName))
                {
                    return _dataAccessExtend.ModelPropertyFieldsMapping[_sortIndexFieldName];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 状态字段
        /// </summary>
        private string StatusWhere
        {
            get
            {
                if (_dataAccessExtend.ModelPropertyFieldsMapping.Keys.Contains(_statusFieldName))
                {
                    // Limits numbering to active rows, those with status 1.
                    return $"AND {_dataAccessExtend.ModelPropertyFieldsMapping[_statusFieldName]} = 1";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 类别字段
        /// </summary>
        private string CategoryWhere
        {
            get
            {
                // With the default empty category name no mapping matches, so no category filter
                // is added.
                if (_dataAccessExtend.ModelPropertyFieldsMapping.Keys.Contains(_categoryFieldName))
                {
                    if (!string.IsNullOrWhiteSpace(_categoryValue))
                    {
                        // Backslashes and single quotes are doubled so the value stays inside the
                        // quoted literal.
                        var categoryValue = _categoryValue.Replace("\\", "\\\\").Replace("'", "''");
                        return $"AND {_dataAccessExtend.ModelPropertyFieldsMapping[_categoryFieldName]} = '{categoryValue}'";
                    }
                    else
                    {
                        // An empty category value matches rows whose column is NULL or empty, by
                        // way of IFNULL.
                        return $"AND IFNULL({_dataAccessExtend.ModelPropertyFieldsMapping[_categoryFieldName]}, '') = ''";
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 表名
        /// </summary>
        private string TableName
        {
            get
            {
                return _dataAccessExtend.ReceiveTableName;
            }
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 静态工厂方法,用于得到SortIndexHelper类的实例
        /// 请务必在相应的数据库表添加sortFieldName参数指定的字段
        /// </summary>
        /// <param name="dataAccessExtend">数据访问对象</param>
        /// <param name="sortIndexFieldName">排序字段名,该字段必须为数案类型(如int,decimal),默认值:"SortIndex"</param>
        /// <param name="statusFieldName">状态字段名,默认值:"StatusCode"</param>
        /// <returns>SortIndexHelper类的实例</returns>
        public static SortIndexHelper<T> CreateInstance(DataAccessExtend<T> dataAccessExtend, string sortIndexFieldName = "SortIndex", string statusFieldName = "StatusCode")
        {
            SortIndexHelper<T> helper = new SortIndexHelper<T>();
            helper._sortIndexFieldName = sortIndexFieldName;
            helper._dataAccessExtend = dataAccessExtend;
            helper._statusFieldName = statusFieldName;
            return helper;
        }

        /// <summary>
        /// 获取更新排序字段的sql
        /// </summary>
        /// <param name="newSortIndex">新的排序值</param>
        /// <param name="oldSortIndex">老的排序值</param>
        /// <param name="categoryFieldName">类别字段名</param>
        /// <param name="categoryValue">类别值</param>
        /// <returns>更新排序字段的sql</returns>
        public string GetUpdateSortIndexSql(decimal newSortIndex, decimal oldSortIndex, string categoryFieldName = "", string categoryValue = "")
        {
            // Returns empty SQL when the index is unchanged, the table has no primary key name, or
            // the sort column is unmapped.
            var needUpdateSort = newSortIndex != oldSortIndex;
            var pk = _dataAccessExtend.ReceivePrimaryKeyName;
            if (!needUpdateSort || string.IsNullOrWhiteSpace(pk) || string.IsNullOrWhiteSpace(SortField))
            {
                return string.Empty;
            }
            _categoryFieldName = categoryFieldName;
            _categoryValue = categoryValue;
            // If any active row in the category already holds newSortIndex, every such row with an
            // index at or above it moves up by one, capped at 99999; otherwise EXISTS is false and
            // nothing changes. Example: indexes 3, 4, 6 with new index 4 become 3, 5, 7, which
            // leaves 4 free.
            return string.Format(@"UPDATE {0} t,
                                                (
                                                    SELECT {1}, ({2} + 1) AS new_index FROM {0} 
                                                    WHERE EXISTS (SELECT 1 FROM {0} WHERE {2} = {3} {4} {5}) 
                                                            AND {2} >= {3} {4} {5}
                                                    ORDER BY {2}
                                                ) temp
                                    SET t.{2} = IF(temp.new_index < 99999, temp.new_index, 99999)  WHERE t.{1} = temp.{1};
                                    ", TableName, pk, SortField, newSortIndex, StatusWhere, CategoryWhere);
        }

        /// <summary>
        /// 获取当前新的排序值
        /// </summary>
        /// <param name="categoryFieldName">类别字段名</param>
        /// <param name="categoryValue">类别值</param>
        /// <returns>当前新的排序值</returns>
        public int GetCurrentNewSortIndex(string categoryFieldName = "", string categoryValue = "")
        {
            // With no mapped sort column there is nothing to number, so 0 is returned.
            if (string.IsNullOrWhiteSpace(SortField))
            {
                return 0;
            }
            _categoryFieldName = categoryFieldName;
            _categoryValue = categoryValue;
            string sql = string.Empty;
            // MAX plus one over the active rows of the category. With no rows, MAX is NULL and so
            // is the sum, and 0 is passed to ToInt as the fallback.
            sql = string.Format(@"SELECT (MAX({1}) + 1) AS new_index FROM {0} WHERE 1 = 1 {2} {3};
                                    ", TableName, SortField, StatusWhere, CategoryWhere);
            var sortIndex = TryConvertUtil.ToInt(_dataAccessExtend.DBManager.IData.ExecuteScalar(sql), 0);
            // Capped at 99999, the same ceiling GetUpdateSortIndexSql applies: a MAX of 99999
            // gives 100000, and 99999 is returned.
            if (sortIndex <= 99999)
            {
                return sortIndex;
            }
            return 99999;
        }

        #endregion
    }
}
