/*
 * Carries the page index that a paging container has reached after a page turn. The value is set
 * once in the constructor and cannot be changed afterwards.
 */
using System;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页容器翻页结束事件参数
    /// </summary>
    public class PagingContainerPagingEventArgs : EventArgs
    {
        /// <summary>
        /// 翻页后的页索引
        /// </summary>
        public int PageIndex { get; private set; }

        public PagingContainerPagingEventArgs(int pageIndex)
        {
            this.PageIndex = pageIndex;
        }
    }
}
