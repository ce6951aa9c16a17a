#region using

using System.Collections.Generic;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// 分页列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PagedList<T> : PagedList
    {
        /// <summary>
        /// 列表
        /// </summary>
        public List<T> Items { get; set; }

        /// <summary>
        /// 统计行的数据;可选，视接口情况
        /// </summary>
        public List<T> SummaryData { get; set; }

        #region Mehtods

        /// <summary>
        /// 定义隐式转换:将 Tuple&lt;T, int&gt; 转换为 PagedList&lt;T&gt;
        /// </summary>
        public static implicit operator PagedList<T>((List<T>, int) tuple)
        {
            // Only Items and TotalCount are set, so SummaryData stays null.
            return new PagedList<T>
            {
                Items = tuple.Item1,
                TotalCount = tuple.Item2,
            };
        }

        /// <summary>
        /// 定义隐式转换:将 Tuple&lt;T, T, int&gt; 转换为 PagedList&lt;T&gt;
        /// </summary>
        public static implicit operator PagedList<T>((List<T>, List<T>, int) tuple)
        {
            // The tuple order is (items, summary rows, total count), but Item3 is assigned first;
            // keep the positions matched when building the tuple.
            return new PagedList<T>
            {
                Items = tuple.Item1,
                TotalCount = tuple.Item3,
                SummaryData = tuple.Item2,
            };
        }

        /// <summary>
        /// 清空列表数据
        /// </summary>
        public void Clear()
        {
            // The null-conditional calls let Clear run on lists that were never assigned. It
            // empties the existing list objects, so other code holding the same references also
            // sees them emptied.
            Items?.Clear();
            // Resets the count so it matches the now-empty Items.
            TotalCount = 0;
            SummaryData?.Clear();
        }

        #endregion Mehtods
    }

    /// <summary>
    /// 分页列表基类
    /// </summary>
    public class PagedList
    {
        /// <summary>
        /// 总行数
        /// </summary>
        public int TotalCount { get; set; }
    }
}
