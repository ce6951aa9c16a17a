// Replacement for the maker's Evt.Framework.Common (cuts one page out of a list).
using System.Collections.Generic;
using System.Linq;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 内存分页，页码从1开始
    /// </summary>
    public class PagedList<T>
    {
        public PagedList(IList<T> source, int pageIndex, int pageSize)
        {
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            List = source == null || pageSize <= 0
                ? new List<T>()
                : source.Skip((int)System.Math.Min((long)(pageIndex - 1) * pageSize, int.MaxValue)).Take(pageSize).ToList();
        }

        /// <summary>
        /// 当前页数据
        /// </summary>
        public List<T> List { get; private set; }
    }
}
