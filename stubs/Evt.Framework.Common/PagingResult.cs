// Replacement for the maker's Evt.Framework.Common (one page of a query with the total count).
namespace Evt.Framework.Common
{
    /// <summary>
    /// 分页查询结果
    /// </summary>
    public class PagingResult<T>
    {
        /// <summary>
        /// 总记录数
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// 当前页数据
        /// </summary>
        public T Data { get; set; }
    }
}
