// Replacement for the maker's Evt.Framework.Common (ORDER BY items for the data layer).
using System.Collections.Generic;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum SortTypeEnum
    {
        Asc = 0,
        Desc = 1,
        ASC = Asc,
        DESC = Desc,
        Ascending = Asc,
        ASCENDING = Asc
    }

    /// <summary>
    /// 排序字段，FieldName可为属性名或表字段名
    /// </summary>
    public class OrderBy
    {
        public string FieldName { get; set; }

        public SortTypeEnum SortType { get; set; }
    }

    /// <summary>
    /// 排序字段集合，按加入顺序排序
    /// </summary>
    public class OrderByCollection : List<OrderBy>
    {
        public void Add(string fieldName, SortTypeEnum sortType)
        {
            Add(new OrderBy { FieldName = fieldName, SortType = sortType });
        }
    }
}
