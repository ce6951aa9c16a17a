using System;
using System.Collections.Generic;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 分页数据源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PageDataSource<T>
    {
        /// <summary>
        /// 分页数据改变的事件
        /// </summary>
        public event PageDataChangedHandle PageDataChangedEvent;

        /// <summary>
        /// 完整的数据源
        /// </summary>
        private List<T> _dataSource = new List<T>();

        /// <summary>
        /// 当前页的数据源
        /// </summary>
        private List<T> _pageData = new List<T>();

        /// <summary>
        ///  构造
        /// </summary>
        /// <param name="pageSize"></param>
        public PageDataSource(int pageSize)
        {
            // A size of zero or less is rejected here, although PageSizeChanged and
            // DataSourceChanged later accept zero.
            if (pageSize <= 0)
            {
                throw new MessageException("分页大小不能小于等于0");
            }

            // 初始化分页变量
            PageSize = pageSize;
            // An empty source is treated as one page, and that page is both first and last.
            PageCount = 1;
            PageIndex = 1;
            IsFirstPage = true;
            IsEndPage = true;
        }

        /// <summary>
        /// Placeholders reserve slots on each page, so each page holds PageSize minus that many
        /// items from the source.
        /// </summary>
        public PageDataSource(int pageSize, int dynamicPlaceHolderCount)
            : this(pageSize)
        {
            // At least one real item must fit per page. Negative counts are stored as zero below.
            if (dynamicPlaceHolderCount >= pageSize)
            {
                throw new MessageException("分页动态占位数必须小于分页大小");
            }

            // 给动态占位赋值
            this.DynamicPlaceHolderCount = dynamicPlaceHolderCount < 0 ? 0 : dynamicPlaceHolderCount;
        }

        #region 变量

        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize { get; private set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount { get; private set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        /// 是否首页
        /// </summary>
        public bool IsFirstPage { get; private set; }

        /// <summary>
        /// 是否尾页
        /// </summary>
        public bool IsEndPage { get; private set; }

        /// <summary>
        /// 当前页的数据
        /// </summary>
        public List<T> PageData
        {
            get { return _pageData; }
        }

        /// <summary>
        /// 每次加载数据的动态占位个数
        /// </summary>
        public int DynamicPlaceHolderCount { get; private set; }

        /// <summary>
        /// 到达末页后，是否自动跳转到首页
        /// </summary>
        public bool IsAutoGoFirstPage { get; set; }

        /// <summary>
        /// 配置的数据源
        /// </summary>
        public List<T> DataSource => _dataSource;

        #endregion 变量

        /// <summary>
        /// 显示上一页
        /// </summary>
        public List<T> PreviousPage()
        {
            if (PageIndex <= 1)
            {
                throw new MessageException("当前页已是首页了");
            }

            // 页码改变
            return PageIndexChanged(PageIndex - 1);
        }

        /// <summary>
        /// 显示下一页
        /// </summary>
        public List<T> NextPage()
        {
            // Wrap-around only applies on the last page. Without IsAutoGoFirstPage, moving past
            // the end throws.
            if (PageIndex >= PageCount)
            {
                // 是否自动跳转到首页
                if (this.IsAutoGoFirstPage)
                {
                    // 跳转到首页
                    return PageIndexChanged(1);
                }

                throw new MessageException("当前页已是最后一页了");
            }

            // 页码改变
            return PageIndexChanged(PageIndex + 1);
        }

        /// <summary>
        /// 跳转到指定页
        /// </summary>
        /// <param name="pageIndex"></param>
        public List<T> PageIndexChanged(int pageIndex)
        {
            // 验证页码
            if (pageIndex < 1)
            {
                // Out-of-range indexes are clamped instead of rejected, so callers can pass any
                // value.
                pageIndex = 1;
            }
            else if (pageIndex > PageCount)
            {
                pageIndex = PageCount;
            }

            // 设置当前页变量
            PageIndex = pageIndex;
            // Both flags are true at once when PageCount is 1.
            IsFirstPage = pageIndex <= 1;
            IsEndPage = pageIndex >= PageCount;

            // 致新数据
            RefreshCurrentPageData();

            // 分页数据改变
            PageDataChangedEvent?.Invoke(PageIndex, PageSize, PageData);

            // This is the same list instance every time. It is cleared and refilled on each
            // change, so keep a copy if the old page is needed.
            return _pageData;
        }

        /// <summary>
        /// 页大小改变
        /// </summary>
        /// <param name="pageSize"></param>
        public void PageSizeChanged(int pageSize)
        {
            // 从第一页开始
            PageIndex = 1;

            // 页大小
            PageSize = pageSize < 0 ? 0 : pageSize;

            // 重新计算页码
            this.ReCalculatePageCount();

            // 页码改变
            PageIndexChanged(1);
        }

        /// <summary>
        /// 数据源改变
        /// </summary>
        public void DataSourceChanged(List<T> dataSource)
        {
            // Reuses the current size, which resets the view to page 1.
            DataSourceChanged(dataSource, this.PageSize);
        }

        /// <summary>
        /// 数据源改变
        /// </summary>
        public void DataSourceChanged(List<T> dataSource, int pageSize)
        {
            // 从第一页开始
            PageIndex = 1;

            // 设置页大小
            PageSize = pageSize < 0 ? 0 : pageSize;

            // 设置数据源
            _dataSource = dataSource;

            // 重新计算页码
            this.ReCalculatePageCount();

            // 设置变量
            IsFirstPage = PageIndex <= 1;
            // These flags must be set after ReCalculatePageCount, because IsEndPage depends on the
            // new count.
            IsEndPage = PageIndex >= PageCount;

            // 致新数据
            RefreshCurrentPageData();

            // 分页数据改变
            PageDataChangedEvent?.Invoke(PageIndex, PageSize, PageData);
        }

        /// <summary>
        /// 重新计算页码
        /// </summary>
        private void ReCalculatePageCount()
        {
            // 页大小
            var pageSize = PageSize - DynamicPlaceHolderCount;

            // 验证
            if (_dataSource == null ||
                _dataSource.Count <= pageSize ||
                pageSize <= 0)
            {
                // A null list, a list no longer than the items per page, or no room left after placeholders
                // all give a single page.
                PageCount = 1;
                return;
            }

            // 重新计算总页数
            PageCount = _dataSource.Count / pageSize;
            // Ceiling division. For example, with PageSize 10 and 2 placeholders there are 8 items
            // per page, so 20 items make 2 full pages plus 4 left over, giving 3 pages.
            if (_dataSource.Count % pageSize != 0)
            {
                PageCount++;
            }
        }

        /// <summary>
        /// 致新当前页数据
        /// </summary>
        private void RefreshCurrentPageData()
        {
            // 清空旧数据
            _pageData.Clear();
            if (_dataSource == null)
            {
                return;
            }

            // 验证
            if (PageCount <= 1)
            {
                // With one page, the whole source is copied, including any items beyond the
                // effective page size.
                _pageData.AddRange(_dataSource);
                return;
            }

            // 页大小
            var pageSize = PageSize - DynamicPlaceHolderCount;

            // 配置新数据
            var begin = (PageIndex - 1) * pageSize;
            // end is inclusive. On page 3 of 20 items at 8 per page, begin is 16 and end is 23.
            var end = begin + pageSize - 1;

            // The last page may be partial, so 23 is clamped to 19 in the example above.
            if (end >= _dataSource.Count)
            {
                // 索引下表超出数据范围，则将结束下标设置为最后一条数据
                end = (_dataSource.Count - 1);
            }

            for (int i = begin; i <= end; i++)
            {
                _pageData.Add(_dataSource[i]);
            }
        }

        /// <summary>
        /// 页数据改变的委托
        /// </summary>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">当前页大小</param>
        /// <param name="pageData">分所有页数据</param>
        public delegate void PageDataChangedHandle(int pageIndex, int pageSize, List<T> pageData);
    }
}
