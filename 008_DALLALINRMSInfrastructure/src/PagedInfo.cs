/*
 * Derives paging figures from a fixed record count. PageCount is recomputed on every read as the
 * record count divided by the page size, rounded up; for example, 25 records at size 10 gives 3
 * pages. PageIndex is clamped into that range when it is set.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 描述分页计算相关信息
    /// </summary>
    public class PagedInfo
    {
        private int _recordCount;
        private int _pageIndex = 1;
        private int _pageSize = 10;
          
        public PagedInfo(int recordCount, int pageIndex, int pageSize)
        {
            _recordCount = recordCount;
            // The size must be set before the index, because the index setter clamps against
            // PageCount, which depends on PageSize. For example, 25 records, size 10 and index 5
            // gives an index of 3.
            this.PageSize = pageSize;
            this.PageIndex = pageIndex;
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        public int TotalCount { get { return this._recordCount; } }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return this._pageIndex; }
            set
            {
                // With zero records, PageCount is 0, so the index is forced to 0. Both IsFirstPage
                // and IsEndPage are then true.
                if (this.PageCount == 0)
                {
                    _pageIndex = 0;
                    return;
                }

                if (1 > value)
                {
                    _pageIndex = 1;
                    return;
                }
                else if (value > this.PageCount)
                {
                    _pageIndex = this.PageCount;
                    return;
                }

                _pageIndex = value;
            }
        }

        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                // Zero or negative sizes are ignored and the previous size (default 10) is kept,
                // so PageCount never divides by zero.
                if (value > 0)
                {
                    _pageSize = value;
                }
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount { get { return (int)Math.Ceiling((decimal)this.TotalCount / this.PageSize); } }

        /// <summary>
        /// 是否首页
        /// </summary>
        public bool IsFirstPage { get { return this.PageIndex <= 1; } }

        /// <summary>
        /// 是否尾页
        /// </summary>
        public bool IsEndPage { get { return this.PageIndex == this.PageCount; } }
    }
}
