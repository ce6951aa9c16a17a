/*
 * Arguments raised before a paging container changes page; they carry the target page index and
 * inherit Cancel, which a handler sets to true to stop the change.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页容器翻页前事件参数，设置Cancel为true取消翻页
    /// </summary>
    public class PagingContainerBeforePagingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// 将要显示的页索引
        /// </summary>
        public int PageIndex { get; private set; }

        public PagingContainerBeforePagingEventArgs(int pageIndex)
        {
            this.PageIndex = pageIndex;
        }
    }
}
