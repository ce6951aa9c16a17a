/*
 * Prints a stock bill on a System.Drawing PrintDocument from a BillPrintData model: a header area,
 * a bordered detail grid that can run over several pages, and a bottom area. Print checks for a
 * printer and for data, then Init reads the detail source into a DataTable or IList and splits its
 * rows into per-page index spans. The first, middle and end pages get different row capacities,
 * depending on which pages the header and bottom print on. Each PrintPage event runs PrintData,
 * which draws the header, detail and bottom for the current page index and then advances it; the
 * handler keeps asking for pages until that index passes the last one. The page index, the row
 * spans and the running column totals are fields shared across these calls, and Init runs only
 * once per instance.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using System.Data;

#endregion

namespace DALLALIN.RMS.Print.BillPrints
{
    /// <summary>
    /// Holds the paging state of one print job: Init fills the fields below, and they advance page
    /// by page while PrtDoc prints.
    /// </summary>
    public class BillPrinter
    {
        #region"成员变量声明，及简单的构造函数"

        /// <summary>
        /// Layout and data for the bill; Print throws ArgumentNullException when it is null.
        /// </summary>
        public BillPrintData Data { get; set; }

        /// <summary>
        /// Created once by the constructor with its PrintPage event bound to printDoc_PrintPage;
        /// the setter is private.
        /// </summary>
        public PrintDocument PrtDoc { get; private set; }

        
        public BillPrinter()
        {
            this.PrtDoc = new PrintDocument();
            this.PrtDoc.DocumentName = @"库存单据打印";
            // Every page the printer asks for runs printDoc_PrintPage, which draws the current
            // page and decides whether another follows.
            this.PrtDoc.PrintPage += printDoc_PrintPage;
            // StandardPrintController sends the pages to the printer without a progress dialog.
            this.PrtDoc.PrintController = new StandardPrintController();
        }

        /// <summary>
        /// Chains to the default constructor so the document is set up before Data is stored.
        /// </summary>
        public BillPrinter(BillPrintData data)
            : this()
        {
            this.Data = data;
        }

        #endregion

        #region 打印初始化设置

        /// <summary>
        /// Zero-based index of the page being drawn; PrintData increments it after each page, and
        /// the page-mode checks compare it with 0 and _maxPageIndex.
        /// </summary>
        private int _currentPageIndex = 0; //当前打印页码
        /// <summary>
        /// Zero-based index of the last page, so the page count is this value plus one; Init sets
        /// it.
        /// </summary>
        private int _maxPageIndex = 0; //总页码数 从0页开始

        /// <summary>
        /// Set when every row fits on the first page, with room left for a header or footer that
        /// prints only on the end page; then no subtotal text is drawn and the total row takes the
        /// line right under the last detail row.
        /// </summary>
        private bool _isSinglePage = false; //单页数据标记
        /// <summary>
        /// Row count of the detail source, taken from DataTable.Rows.Count or IList.Count.
        /// </summary>
        private int _totalDetailCount = 0; //明细信息总数
        private int _currentPageFirstRecordIndex = 0; //当前页码第一笔记录的索引

        /// <summary>
        /// Set at the end of Init; Print and PrintData both check it, so the paging is worked out
        /// once.
        /// </summary>
        private bool _isInited = false; //初始化标记

        /// <summary>
        /// Init sets at most one of _sourceDT and _sourceList; row lookups in PrintDetail use the
        /// table when it is present.
        /// </summary>
        private DataTable _sourceDT = null; //数据源
        private IList _sourceList = null;

        /// <summary>
        /// Inclusive range of detail row indexes printed on one page; a page with no rows is
        /// written with BeginIndex one past EndIndex, e.g. (10, 9).
        /// </summary>
        private class PagePrintRowIndexSpan
        {
            public int BeginIndex { get; set; } //开始位置
            public int EndIndex { get; set; } //结束位置
             
            public PagePrintRowIndexSpan()
            { 
            }

            public PagePrintRowIndexSpan(int bgIndex, int edIndex)
            {
                BeginIndex = bgIndex;
                EndIndex = edIndex;
            }
        }
        /// <summary>
        /// One span per page, indexed by _currentPageIndex; Init builds it and PrintDetail reads
        /// it.
        /// </summary>
        private List<PagePrintRowIndexSpan> _pageRowIndexSpanList = new List<PagePrintRowIndexSpan>();


        /// <summary>
        /// Both checks run before any paging: no installed printer raises BusinessException, and
        /// missing Data raises ArgumentNullException.
        /// </summary>
        public void Print()
        {
            if (PrinterSettings.InstalledPrinters.Count <= 0)
            {
                throw new BusinessException(@"未找到打印机!");
            }

            if (Data == null)
            {
                throw new ArgumentNullException("Data", @"打印数据不能为空");
            }

            if (!_isInited)
            {
                Init();
            }

            // Runs synchronously, raising PrintPage once per page until the handler sets
            // HasMorePages to false.
            this.PrtDoc.Print();
        }

        /// <summary>
        /// Builds the page spans. A page's capacity in rows is its usable height divided by
        /// PerLineHeight, less one for the column title row and one more when subtotals print. The
        /// usable height depends on the page kind, because a header or bottom set to OnlyFirstPage
        /// or OnlyEndPage takes room only on that page.
        /// </summary>
        private void Init()
        {
            _sourceDT = null;
            _sourceList = null;

            _pageRowIndexSpanList.Clear();

            // With no detail source nothing is paged: the span list stays empty, _maxPageIndex
            // keeps its value, and PrintDetail draws nothing.
            if (Data != null && Data.Detail.Source != null)
            {
                if (Data.Detail.Source is DataSet)
                {
                    if (((DataSet)Data.Detail.Source) != null)
                    {
                        // Only the first table of a DataSet is printed.
                        _sourceDT = (((DataSet)Data.Detail.Source)).Tables[0];
                    }
                }
                else if (Data.Detail.Source is DataTable)
                {
                    _sourceDT = Data.Detail.Source as DataTable;
                }
                else if (Data.Detail.Source is DataView)
                {
                    // A DataView is copied into a new table with ToTable, so the view's filter and
                    // sort order carry over.
                    _sourceDT = ((DataView)Data.Detail.Source).ToTable();
                }
                else if (Data.Detail.Source is IList)
                {
                    // Any IList is accepted; each element is passed as it is to the column Value
                    // and SumValue delegates.
                    _sourceList = (IList) Data.Detail.Source;
                }

                // Any other source type ends here, e.g. an IEnumerable that is not an IList.
                if (_sourceDT == null && _sourceList == null)
                {
                    throw new BusinessException(@"数据源目前仅支持DataTable 及 IList");
                }

                _totalDetailCount = _sourceDT != null ? _sourceDT.Rows.Count : _sourceList.Count;


                //计算总页码
                this._maxPageIndex = 0;
                //计算单页最大容纳行数



                int total = _totalDetailCount;
                int perPageCapacity = 0;
                int pageHeight = 0;
                int y = 0;


                //验证纸张能容纳的明细行数，是否小于一行，如果小于直接抛异常
                //注：设定的单据明细是可以跨页打印的
                pageHeight = Data.PageSize.Height;

                //设定的表头表尾打印模式为只有首页或只有尾页的情况下，页面空间是可以被完全利用的，所以只有表头表尾模式是全部打印的时候才需要扣除表头表尾占用的高度
                if (Data.Header.PrintMode == EHeaderOrBottomPrintMode.AllPage ||
                    Data.Header.PrintMode == EHeaderOrBottomPrintMode.OnlyFirstPage)
                {
                    // First-page height: the header and the bottom count when they print on the
                    // first page (AllPage or OnlyFirstPage).
                    pageHeight -= Data.Header.Size.Height;
                }

                //如果表尾是全部页打印或只有首页打印，则需要从总高度中减去表尾的高度
                if (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.AllPage ||
                    Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.OnlyFirstPage)
                {
                    pageHeight -= Data.Bottom.Size.Height;
                }

                if (pageHeight < 0)
                {
                    throw new BusinessException(@"设置的纸张高度不足以支持当前打印");
                }

                //earch page max can store lines
                //这里需要先减去表头的行，和打印计量总计可能占用的行数
                perPageCapacity = (pageHeight / Data.Detail.PerLineHeight) - 1;
                // Example: page height 1100, header 200 on all pages, bottom 100 only on the end
                // page, PerLineHeight 30: (1100 - 200) / 30 - 1 = 29 rows, or 28 with subtotals.
                if (perPageCapacity < 1)
                {
                    throw new BusinessException(@"设置的纸张高度不足以支持当前打印");
                }

                if (Data.Detail.IsPrintSubTotal)
                {
                    //如果打印小计，则需要扣除一行
                    perPageCapacity--;
                }


                // total becomes the number of rows left after the first page; with 50 rows and a
                // capacity of 28 it is 22.
                total -= perPageCapacity;
                if (total > 0) //总数大于首页承载数，强行划分了两页 1：首页 2: 末页
                {
                    // The first page takes rows 0 to capacity - 1, e.g. 0 to 27.
                    _pageRowIndexSpanList.Add(new PagePrintRowIndexSpan(0, perPageCapacity - 1));

                }
                else
                {
                    //只有一页时首页也是尾页，还需扣除只在尾页打印的表头表尾高度
                    int endPageHeight = pageHeight;
                    if (Data.Header.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage)
                    {
                        endPageHeight -= Data.Header.Size.Height;
                    }
                    if (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage)
                    {
                        endPageHeight -= Data.Bottom.Size.Height;
                    }
                    // In the example, a 100-high bottom printed only on the end page turns 900
                    // into 800, so capacity drops from 28 to 24 (800 / 30 - 1 - 1).
                    int endPageCapacity = (endPageHeight / Data.Detail.PerLineHeight) - 1 - (Data.Detail.IsPrintSubTotal ? 1 : 0);

                    // Page 0 holds every row in both outcomes below.
                    _pageRowIndexSpanList.Add(new PagePrintRowIndexSpan(0, _totalDetailCount - 1));
                    // The rows still fit after the end-only areas are taken off, so one page is
                    // enough and _maxPageIndex stays 0.
                    if (_totalDetailCount <= endPageCapacity)
                    {
                        _isSinglePage = true;
                    }
                    else
                    {
                        //首页放下全部明细，尾页只打印表头表尾及总计
                        _pageRowIndexSpanList.Add(new PagePrintRowIndexSpan(_totalDetailCount, _totalDetailCount - 1));
                        // The empty span (N, N-1) makes page 1 draw only the title row plus the
                        // end-page header, bottom and total; e.g. 26 rows against an end capacity
                        // of 24 give two pages.
                        _maxPageIndex = 1;
                    }

                }




                //如果明细行数大于首页的最大容纳行数，则计算出剩余的行数，还有需要的页数
                //并按照每页的最大容纳行数划分需要打印的明细区域行索引区间
                y = perPageCapacity; //y:被截取为首页的行索引(包含y本身，所以下标为x的数据为第x+1行)

                if (total > 0)
                {
                    pageHeight = Data.PageSize.Height;
                    //设定的表头表尾打印模式为只有首页或只有尾页的情况下，页面空间是可以被完全利用的，所以只有表头表尾模式是全部打印的时候才需要扣除表头表尾占用的高度
                    if (Data.Header.PrintMode == EHeaderOrBottomPrintMode.AllPage)
                    {
                        pageHeight -= Data.Header.Size.Height;
                    }

                    //如果表尾是全部页打印，则需要从总高度中减去表尾的高度
                    if (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.AllPage)
                    {
                        pageHeight -= Data.Bottom.Size.Height;
                    }
                    if (pageHeight < 0)
                    {
                        throw new BusinessException(@"设置的纸张高度不足以支持当前打印");
                    }


                    //这里需要先减去表头的行，和打印计量总计可能占用的行数
                    perPageCapacity = (pageHeight / Data.Detail.PerLineHeight) - 1;

                    if (Data.Detail.IsPrintSubTotal)
                    {
                        //如果打印小计，则需要扣除一行
                        perPageCapacity--;
                    }

                    // Continuing the example, middle capacity is (1100 - 200) / 30 - 1 - 1 = 28,
                    // so 22 remaining rows give pageNum 0 and all 22 are left for the end page.
                    int pageNum = total / perPageCapacity;
                    total = total % perPageCapacity;

                    for (int i = 0; i < pageNum; i++)
                    {

                        // Middle pages follow the first page's rows directly: with a capacity of
                        // 28, middle page i covers rows 28 + 28i to 55 + 28i.
                        int bgIndex = y + i * perPageCapacity;
                        int endIndex = bgIndex + perPageCapacity - 1;
                        _pageRowIndexSpanList.Add(new PagePrintRowIndexSpan(bgIndex, endIndex));


                    }

                    // y moves to the first row not yet placed; the remainder left in total goes to
                    // the end page.
                    y = _totalDetailCount - total;
                    _maxPageIndex = _maxPageIndex + pageNum;
                }

                if (total > 0) //计算尾页所需页数 如果剩余的行数与最大容纳行数相同还是需要分一页
                {
                    // End-page height: the header and the bottom count when they print on all
                    // pages or only on the end page.
                    pageHeight = Data.PageSize.Height;
                    if (Data.Header.PrintMode == EHeaderOrBottomPrintMode.AllPage ||
                        Data.Header.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage)
                    {
                        pageHeight -= Data.Header.Size.Height;
                    }

                    if (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.AllPage ||
                        Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage)
                    {
                        pageHeight -= Data.Bottom.Size.Height;
                    }

                    //这里需要先减去表头的行，和打印计量总计可能占用的行数
                    perPageCapacity = (pageHeight / Data.Detail.PerLineHeight) - 1;

                    if (Data.Detail.IsPrintSubTotal)
                    {
                        //如果打印小计，则需要扣除一行
                        perPageCapacity--;
                    }

                    //比最大容纳行数小,预留一行
                    perPageCapacity--;

                    // Example: end capacity is (1100 - 200 - 100) / 30 - 1 - 1 - 1 = 23, so 22
                    // leftover rows fit and span (28, 49) is the last page; 25 leftover rows would
                    // first get a page of 2 rows, then a last page of 23.
                    if (total > perPageCapacity)
                    {
                        //尾页放不下的行先单独占一页
                        int lastPageRows = Math.Max(perPageCapacity, 0);
                        _pageRowIndexSpanList.Add(new PagePrintRowIndexSpan(y, this._totalDetailCount - lastPageRows - 1));
                        y = this._totalDetailCount - lastPageRows;
                        _maxPageIndex = _maxPageIndex + 1;
                    }

                    // The last page's span always ends at the final row.
                    _pageRowIndexSpanList.Add(new PagePrintRowIndexSpan(y, this._totalDetailCount - 1));

                    _maxPageIndex = _maxPageIndex + 1;
                }


                // Columns are put in Index order whenever a source is present; PrintDetail draws
                // them in list order and keys subtotals and totals by 1-based position in that
                // order.
                Data.Detail.Items = Data.Detail.Items.OrderBy(t => t.Index).ToList();
            }

            _isInited = true;
        }

        /// <summary>
        /// 打印文档页代理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Any drawing failure stops the job: HasMorePages is cleared, the original exception
            // is logged, and a new BusinessException without it as inner exception propagates out
            // of PrtDoc.Print.
            try
            {
                PrintData(e.Graphics);
            }
            catch (Exception err)
            {
                e.HasMorePages = false;
                LogUtil.Error(@"单据套打发生异常", err);
                throw new BusinessException(@"单据套打格式可能设置错误");
            }

            // PrintData has already advanced the index, so this asks for another page while one is
            // still unprinted; with _maxPageIndex 1, the first event leaves index 1 (more pages)
            // and the second leaves 2 (stop).
            if (_currentPageIndex <= _maxPageIndex)
            {
                e.HasMorePages = true;
                return;
            }

            e.HasMorePages = false;
        }


        /// <summary>
        /// 执行打印数据动作
        /// </summary>
        /// <param name="g"></param>
        public void PrintData(Graphics g)
        {
            //如果还未初始化 则先执行初始化过程 进行换页判断处理
            if (!_isInited)
            {
                Init();
            }

            // The header and bottom are drawn at their own fixed locations, and all three steps
            // read _currentPageIndex, so it may only change after them.
            PrintHeader(g);
            PrintDetail(g);
            PrintBottom(g);

            //打印下一页
            _currentPageIndex++;
        }


        /// <summary>
        /// 打印表头
        /// </summary>
        /// <param name="g"></param>
        private void PrintHeader(Graphics g)
        {
            // Calls past the last page draw nothing.
            if (_currentPageIndex > this._maxPageIndex)
            {
                return;
            }

            // Same page-mode test as in GetCurrentPageDetailPrintYPoint and PrintBottom: page 0 is
            // the first page, _maxPageIndex is the end page, and on a single page both apply.
            if ((Data.Header.PrintMode == EHeaderOrBottomPrintMode.AllPage)
                || (Data.Header.PrintMode == EHeaderOrBottomPrintMode.OnlyFirstPage && _currentPageIndex == 0)
                || (Data.Header.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage && _currentPageIndex == this._maxPageIndex))
            {
                PrintHeaderData(g);
            }
        }

        /// <summary>
        /// 执行打印表头数据
        /// </summary>
        /// <param name="g"></param>
        private void PrintHeaderData(Graphics g)
        {
            // Header items get Data.Header.Source as the input to their Value and are offset from
            // Data.Header.Location.
            Data.Header.Items.ForEach(t => { PrintTextValueItem(g, t, Data.Header.Source, Data.Header.Location); });
        }

        /// <summary>
        /// 获取在页面中打印当前单据明细数据的有效区域
        /// </summary>
        /// <returns></returns>
        private int[] GetCurrentPageDetailPrintYPoint()
        {
            // The detail area spans the whole page height when neither the header nor the bottom
            // prints on this page.
            int pointY1 = 0;
            int pointY2 = Data.PageSize.Height;
            if ((Data.Header.PrintMode == EHeaderOrBottomPrintMode.AllPage)
                || (Data.Header.PrintMode == EHeaderOrBottomPrintMode.OnlyFirstPage && _currentPageIndex == 0)
                || (Data.Header.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage && _currentPageIndex == this._maxPageIndex)
                )
            {
                // The top sits below the header plus the gap, and the bottom (next test) sits
                // above the bottom area less the gap; e.g. a header at Y 20 with height 200 and a
                // gap of 10 gives a top of 230.
                pointY1 = Data.Header.Location.Y + Data.Header.Size.Height + Data.SpiltPrintAreaSpaceHeight;
            }

            if ((Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.AllPage)
                || (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.OnlyFirstPage && _currentPageIndex == 0)
                || (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage && _currentPageIndex == this._maxPageIndex)
                )
            {
                pointY2 = Data.Bottom.Location.Y - Data.SpiltPrintAreaSpaceHeight;
            }

            if (pointY1 >= pointY2)
            {
                //设定的表头表尾，包括分页占用的区域超出了当前页面的可用空间
                throw new BusinessException(@"设定的纸张大小不足以打印表头表尾");
            }

            // Returned as {top, bottom}; PrintDetail starts the grid at the top and uses the
            // bottom only for its row-count figure.
            return new int[] {pointY1, pointY2};
        }

        /// <summary>
        /// 计算单据明细栏里面的项目实际打印开始点（显示内容区域的X Y坐标） 
        /// </summary>
        /// <param name="item">打印对象</param>
        /// <param name="g">内容输出类</param>
        /// <param name="valueStr">打印内容文本</param>
        /// <param name="itemPoint">默认情况下显示内容的起始坐标</param>
        /// <param name="strSize">显示内容占用的区域大小</param>
        /// <returns></returns>
        private Point GetPrintItemStartPrintPoint(PrintItem item, Graphics g, string valueStr, Point itemPoint, out SizeF strSize)
        {
            // Shorthand for full horizontal and vertical alignment.
            return GetPrintItemStartPrintPoint(item, g, valueStr, itemPoint, CalcItemStartPrintPointType.XAndY, out strSize);
        }

        /// <summary>
        /// 打印期间用到的 设定打印内容在单据明细表格哥内部绘制时，打印内容的坐标计算方式
        /// </summary>
        private enum CalcItemStartPrintPointType
        {
            X,//只计算X坐标，打印内容属性为可以跨列打印时使用此类型
            Y,//只计算Y坐标，单据表头表尾使用此类型
            XAndY//计算X Y坐标 单据明细栏使用此类型
        }

        /// <summary>
        /// 计算单据明细栏里面的项目实际打印开始点（显示内容区域的X Y坐标） 
        /// </summary>
        /// <param name="item">打印对象</param>
        /// <param name="g">内容输出类</param>
        /// <param name="valueStr">打印内容文本</param>
        /// <param name="itemPoint">默认情况下显示内容的起始坐标</param>
        /// <param name="calcType">计算类型类型</param>
        /// <param name="strSize">显示内容占用的区域大小</param>
        /// <returns></returns>
        private Point GetPrintItemStartPrintPoint(PrintItem item, Graphics g, string valueStr, Point itemPoint, CalcItemStartPrintPointType calcType, out SizeF strSize)
        {
            // Starts at the cell's top-left corner and moves only right or down, by the slack
            // between the cell and the text.
            Point sp = new Point(itemPoint.X, itemPoint.Y);

            //计算实际文字打印范围
            SizeF resulat = g.MeasureString(valueStr, item.Font);

            //计算带标签的内容的文本大小
            SizeF textSize = new SizeF(0, 0);
            // For header or bottom items with a label, the label's measured width is taken off the
            // cell width before aligning, so the horizontal slack is item.Width minus label width
            // minus text width.
            if (item is BillHeaderOrBottomItem && !string.IsNullOrWhiteSpace(item.Text))
            {
                textSize = g.MeasureString(item.Text, item.Font);
            }

            //计算打印内容x坐标
            if (calcType == CalcItemStartPrintPointType.X || calcType == CalcItemStartPrintPointType.XAndY)
            {
                //打印的文本内容小于显示区域才能进行水平排列，否则表示内容需要折行并且未给指定区域设定折行算法，传入的sp就是默认的打印开始位置坐标
                if (resulat.Width < item.Width - textSize.Width)
                {
                    switch (item.TextAlign)
                    {
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.BottomCenter:
                            // Example: Width 100, no label, text 40 wide: center adds 30 and right
                            // adds 60; left alignment needs no case.
                            sp.X += (int)(((item.Width - textSize.Width) - resulat.Width) / 2);
                            break;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            sp.X += (int)(((item.Width - textSize.Width) - resulat.Width));
                            break;
                    }
                }
            }

            //计算打印内容y坐标
            if (calcType == CalcItemStartPrintPointType.Y || calcType == CalcItemStartPrintPointType.XAndY)
            {
                //打印文本行高小于显示区域行高才能进行垂直排列，否则表示内容需要折行并且未给指定区域设定折行算法，传入的sp就是默认的打印开始位置坐标
                if (resulat.Height < item.Height)
                {
                    switch (item.TextAlign)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.TopRight:
                            break;
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            // Example: Height 20, text 14 high: bottom adds 6 and middle adds 3;
                            // the int casts drop any fraction.
                            sp.Y += (int)(item.Height - resulat.Height);
                            break;
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight:
                            sp.Y += (int)((item.Height - resulat.Height) / 2);
                            break;
                    }
                }
            }

            strSize = resulat; //输出显示内容占用的区域大小
            return sp;
        }

        /// <summary>
        /// 打印单据明细
        /// </summary>
        /// <param name="g"></param>
        private bool PrintDetail(Graphics g)
        {


            // Returns false without drawing when the page index is past the last page or has no
            // span, which is the case on every page when there was no detail source.
            if (_currentPageIndex > this._maxPageIndex || _currentPageIndex >= this._pageRowIndexSpanList.Count)
            {
                return false;
            }

            PagePrintRowIndexSpan rowPoint = this._pageRowIndexSpanList[_currentPageIndex];

            int[] posYArgs = GetCurrentPageDetailPrintYPoint();


            // Size.Width is used as the absolute x of the right edge, not as a width added to
            // Location.X: the grid lines run from Location.X to this value.
            int pdwidth = Data.Detail.Size.Width;


            SizeF itemSize;
            int pointX = Data.Detail.Location.X;
            int pointY = posYArgs[0];

            int tempColumnIndex = 0;
            int tempRowIndex = 0;

            // realPrintRowCount and newPageFirstRecordIdx measure how many rows fit in this page's
            // area and advance _currentPageFirstRecordIndex; the rows actually drawn come from
            // rowPoint.
            int realPrintRowCount = (posYArgs[1] - posYArgs[0]) / Data.Detail.PerLineHeight - 1;

            int newPageFirstRecordIdx = Math.Min(_currentPageFirstRecordIndex + realPrintRowCount, _totalDetailCount);

            // When subtotals print and the area is full, one row is given up for the subtotal
            // line.
            if (Data.Detail.IsPrintSubTotal && (newPageFirstRecordIdx - _currentPageFirstRecordIndex >= realPrintRowCount))
            {
                newPageFirstRecordIdx--;
                realPrintRowCount--;
            }


            // Cut down below when columns would cross the right edge.
            int canPrintItemCount = Data.Detail.Items.Count; //可以打印的报表项数 计算打印区域宽度和计算后的实际可打印区域宽度



            #region 打印明细栏边框

            //绘制横线
            g.DrawLine(Pens.Black, new Point(pointX, pointY), new Point(pdwidth, pointY));
            // Draws one line under the title row and one under each data row: a span of rows 28 to
            // 49 draws 23 lines after the top one, and an empty span draws only the line under the
            // title.
            for (int i = rowPoint.BeginIndex; i < (rowPoint.EndIndex + 2); i++) 
           {
                pointY += Data.Detail.PerLineHeight;
                g.DrawLine(Pens.Black, new Point(pointX, pointY), new Point(pdwidth, pointY));
            }

            // maxY is the bottom of the grid and ends the vertical lines; the subtotal and total
            // lines print below it without borders.
            int maxY = pointY;


            //绘制竖线
            pointX = Data.Detail.Location.X;
            pointY = posYArgs[0];
             
            g.DrawLine(Pens.Black, new Point(pointX, pointY), new Point(pointX, maxY));
            for (int j = 0; j < Data.Detail.Items.Count; j++)
            {
                pointX = pointX + Data.Detail.Items[j].Width;
                // A column whose right edge passes pdwidth is dropped along with every column
                // after it: Location.X 10 and widths 100, 200 and 300 against 500 keep 2 columns.
                if (pointX > pdwidth)
                {
                    canPrintItemCount = j;
                    break;
                }
                g.DrawLine(Pens.Black, new Point(pointX, pointY), new Point(pointX, maxY));

            }
            // A closing vertical line sits 5 units inside the right edge, wherever the last kept
            // column ends.
            g.DrawLine(Pens.Black, new Point(pdwidth - 5, pointY), new Point(pdwidth - 5, maxY));
             

            #endregion

            #region 打印明细栏标题栏内容

            pointX = Data.Detail.Location.X;
            pointY = posYArgs[0];
            // Column positions are 1-based, matching canPrintItemCount and the subtotal keys.
            tempColumnIndex = 1;
            Data.Detail.Items.ForEach(title =>
                                          {
                                              // return inside ForEach only skips this column, so
                                              // columns past the cut-off are still visited but not
                                              // drawn.
                                              if (tempColumnIndex > canPrintItemCount)
                                              {
                                                  return;
                                              }
                                              using (SolidBrush solidBrush = new SolidBrush(title.Color))
                                              {
                                                  // Titles are aligned only vertically and start at
                                                  // the column's left edge.
                                                  g.DrawString(title.Text, title.Font, solidBrush,
                                                               GetPrintItemStartPrintPoint(title, g, title.Text,
                                                                                           new Point(pointX, pointY),
                                                                                           CalcItemStartPrintPointType.Y,
                                                                                           out itemSize));
                                              }
                                              pointX = pointX + title.Width;
                                              tempColumnIndex++;
                                          });

            #endregion

            // Data rows start one line below the title row.
            pointY += Data.Detail.PerLineHeight;


            pointX = Data.Detail.Location.X;
            // Sums for this page only, keyed by 1-based column position.
            Dictionary<int, decimal> subTotalRow = new Dictionary<int, decimal>();
            //填充明细项内容
            for (tempRowIndex = rowPoint.BeginIndex; tempRowIndex <= rowPoint.EndIndex; tempRowIndex++)
            {
                pointX = Data.Detail.Location.X;

                // The row passed to each column's delegates is a DataRow or a list element.
                object tempRowData = _sourceDT != null ? _sourceDT.Rows[tempRowIndex] : _sourceList[tempRowIndex];

                tempColumnIndex = 1;
                Data.Detail.Items.ForEach(t =>
                                              {

                                                  if (tempColumnIndex > canPrintItemCount)
                                                  {
                                                      return;
                                                  }

                                                  string textValue;
                                                  // Value is invoked for every drawn column, and the
                                                  // text it returns is aligned inside the cell by
                                                  // TextAlign.
                                                  using (SolidBrush solidBrush = new SolidBrush(t.Color))
                                                  {
                                                      //计算打印内容

                                                      textValue = t.Value.Invoke(tempRowData);

                                                      //直接打印内容
                                                      g.DrawString(textValue, t.Font, solidBrush,
                                                                   GetPrintItemStartPrintPoint(t, g, textValue,
                                                                                               new Point(pointX,
                                                                                                         pointY),
                                                                                               out itemSize));
                                                  }

                                                  //计算明细栏项统计值
                                                  if (t.AutoSum && t.SumValue != null)
                                                  {
                                                      // Only drawn AutoSum columns with a SumValue
                                                      // delegate are summed; e.g. rows of 1.5, 2 and 3
                                                      // give 6.5 for that column.
                                                      if (subTotalRow.ContainsKey(tempColumnIndex))
                                                      {
                                                          
                                                          subTotalRow[tempColumnIndex] = subTotalRow[tempColumnIndex] +
                                                                                         t.SumValue.Invoke(tempRowData);
                                                      }
                                                      else
                                                      {
                                                          subTotalRow.Add(tempColumnIndex,
                                                                          t.SumValue.Invoke(tempRowData));
                                                      }
                                                  }

                                                  pointX = pointX + t.Width;
                                                  tempColumnIndex++;
                                              });



                pointY = pointY + Data.Detail.PerLineHeight;
            }


            pointX = Data.Detail.Location.X;
            //输出小计内容
            if (Data.Detail.IsPrintSubTotal )
            {
                tempColumnIndex = 1;
                Data.Detail.Items.ForEach(t =>
                                              {

                                                  if (tempColumnIndex > canPrintItemCount)
                                                  {
                                                      return;
                                                  }

                                                  // A single-page bill draws no subtotal text; its
                                                  // total row takes that line instead.
                                                  if (!_isSinglePage)
                                                  {
                                                      using (SolidBrush solidBrush = new SolidBrush(t.Color))
                                                      {

                                                          // Summed columns show their page sum; other columns
                                                          // show their SubTotalLineText when it is set.
                                                          if (subTotalRow.ContainsKey(tempColumnIndex))
                                                          {
                                                              //调整数据精度 暂时设定为 保留两位小数
                                                              string subTotalValue =
                                                                  CommonUtil.ToFixed(subTotalRow[tempColumnIndex], 2)
                                                                           .ToString();


                                                              g.DrawString(subTotalValue, t.Font, solidBrush,

                                                                           GetPrintItemStartPrintPoint(t, g,
                                                                                                       subTotalValue,
                                                                                                       new Point(pointX,
                                                                                                                 pointY),
                                                                                                       out itemSize));
                                                          }
                                                          else if (!string.IsNullOrWhiteSpace(t.SubTotalLineText))
                                                          {
                                                              g.DrawString(t.SubTotalLineText, t.Font, solidBrush,

                                                                           GetPrintItemStartPrintPoint(t, g,
                                                                                                       t.SubTotalLineText,
                                                                                                       new Point(pointX,
                                                                                                                 pointY),
                                                                                                       out itemSize));
                                                          }
                                                      }
                                                  }

                                                  pointX = pointX + t.Width;
                                                  tempColumnIndex++;
                                              });
            }

            // Page sums are added into _totalRowValues, so the end page's total covers every page
            // drawn so far.
            if (subTotalRow.Count > 0)
            {
                subTotalRow.Keys.ToList().ForEach(k =>
                                                      {
                                                          if (_totalRowValues.ContainsKey(k))
                                                          {
                                                              _totalRowValues[k] = _totalRowValues[k] + subTotalRow[k];
                                                          }
                                                          else
                                                          {
                                                              _totalRowValues.Add(k, subTotalRow[k]);
                                                          }
                                                      });
            }

            pointX = Data.Detail.Location.X;
            // Except on a single page, the total goes one line below the subtotal line, even when
            // no subtotal was drawn.
            if (!_isSinglePage)
            {
                pointY += Data.Detail.PerLineHeight;
            }

            //输出总计内容 只有在尾页展示总计内容
            if (_currentPageIndex == _maxPageIndex)
            {
                // Only the last page draws totals: summed columns show the running sum, and the
                // others show their TotalLineText.
                tempColumnIndex = 1;
                Data.Detail.Items.ForEach(t =>
                                              {

                                                  if (tempColumnIndex > canPrintItemCount)
                                                  {
                                                      return;
                                                  }

                                                  using (SolidBrush solidBrush = new SolidBrush(t.Color))
                                                  {
                                                      if (_totalRowValues.ContainsKey(tempColumnIndex))
                                                      {

                                                          string strTotalValue =
                                                              CommonUtil.ToFixed(_totalRowValues[tempColumnIndex], 2)
                                                                       .ToString();
                                                          g.DrawString(strTotalValue, t.Font, solidBrush,

                                                          GetPrintItemStartPrintPoint(t, g, strTotalValue, new Point(pointX, pointY), out itemSize));
                                                      }
                                                      else if (!string.IsNullOrWhiteSpace(t.TotalLineText))
                                                      {

                                                       

                                                          g.DrawString(t.TotalLineText, t.Font, solidBrush,

                                                                       GetPrintItemStartPrintPoint(t, g, t.TotalLineText, new Point(pointX, pointY), out itemSize));
                                                      }
                                                  }

                                                  pointX = pointX + t.Width;
                                                  tempColumnIndex++;
                                              });
            }


            _currentPageFirstRecordIndex = newPageFirstRecordIdx;

            return true;
        }


        /// <summary>
        /// 打印单据表尾
        /// </summary>
        /// <param name="g"></param>
        private void PrintBottom(Graphics g)
        {
            // Same page tests as PrintHeader, applied to Data.Bottom.PrintMode.
            if (_currentPageIndex > this._maxPageIndex)
            {
                return;
            }

            if ((Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.AllPage)
                || (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.OnlyFirstPage && _currentPageIndex == 0)
                || (Data.Bottom.PrintMode == EHeaderOrBottomPrintMode.OnlyEndPage && _currentPageIndex == this._maxPageIndex))
            {
                PrintBottomData(g);
            }
        }

        /// <summary>
        /// 执行打印表尾数据
        /// </summary>
        /// <param name="g"></param>
        private void PrintBottomData(Graphics g)
        {

            // Bottom items get Data.Bottom.Source as the input to their Value and are offset from
            // Data.Bottom.Location.
            Data.Bottom.Items.ForEach(t => PrintTextValueItem(g, t, Data.Bottom.Source, Data.Bottom.Location));

            if (Data.Bottom.IsPrintPage)
            {
                // Page numbers are shown 1-based: index 0 with a last index of 1 prints 1/2.
                string strPage = string.Format("页码:{0}/{1}", this._currentPageIndex + 1, this._maxPageIndex + 1);
                using (SolidBrush solidBrush = new SolidBrush(Color.Black))
                {
                    // Drawn at x 5, 30 units above the lower edge of the bottom area, in a fixed
                    // 10-point font.
                    g.DrawString(strPage, new Font("宋体", 10), solidBrush,
                                 new Point(5, Data.Bottom.Location.Y + Data.Bottom.Size.Height - 30));
                }
            }
        }

        /// <summary>
        /// Grand totals keyed by 1-based column position; entries are only ever added to, so they
        /// hold the sums of every page drawn so far.
        /// </summary>
        private Dictionary<int, decimal> _totalRowValues = new Dictionary<int, decimal>();

        /// <summary>
        /// Draws one header or bottom item at its Location plus the area's start point. Without a
        /// Value delegate only its Text is drawn, fully aligned; with one, Text is drawn as a label
        /// and the value follows it.
        /// </summary>
        private void PrintTextValueItem(Graphics g, BillHeaderOrBottomItem item, object itemSource,
                                        Point billAreaStartPoint)
        {
            int sx = item.Location.X + billAreaStartPoint.X;
            int sy = item.Location.Y + billAreaStartPoint.Y;

            Point sp = new Point(sx, sy);
            using (SolidBrush solidBrush = new SolidBrush(item.Color))
            {
                if (item.Value == null)
                {
                    SizeF resulat;
                    g.DrawString(item.Text, item.Font, solidBrush,
                                 GetPrintItemStartPrintPoint(item, g, item.Text, sp, out resulat));
                }
                else
                {
                    // The label is aligned only vertically, so it stays at the cell's left edge.
                    SizeF resulat;

                    //绘制左侧说明文字
                    g.DrawString(item.Text, item.Font, solidBrush,
                                 GetPrintItemStartPrintPoint(item, g, item.Text, sp, CalcItemStartPrintPointType.Y,
                                                             out resulat));

                    //动态计算打印说明和下划线所占区域 并打印下划线
                    float lableWidth = resulat.Width;

                    //打印内容
                    string printValue = item.Value.Invoke(itemSource);

                    // The value starts right after the label's measured width, e.g. sx 40 and a
                    // 60-wide label give 100.
                    int newSx = (int)(sx + resulat.Width);
                    // The value's position is aligned from the measurements of the label text, not
                    // of printValue, and inside the call the label width is also taken off the
                    // cell width.
                    Point itemValuePoint = GetPrintItemStartPrintPoint(item, g, item.Text,
                                                                       new Point(newSx, sy),
                                                                       CalcItemStartPrintPointType.XAndY, out resulat);
                    g.DrawString(printValue, item.Font, solidBrush, itemValuePoint);

                    if (item.BorderLineType == EBorderLineType.UnderLine)
                    {
                        g.DrawLine(Pens.Black, new Point(newSx, sy + item.Height),
                                   new Point((int)(newSx + item.Width - lableWidth), sy + item.Height));
                    }
                }
            }
        }

        #endregion
    }
}
