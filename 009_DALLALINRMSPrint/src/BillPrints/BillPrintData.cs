/*
 * Describes a bill print template: a header, a grid body and a bottom area, each a positioned
 * rectangle with its own items and data source. BillPrintData holds the three areas together with
 * the page size and the gap between split print areas. SetDataSorce fills all three sources at
 * once and ClearSource empties them while keeping the layout. Delete removes the template file,
 * found by Id under the application's Data\Config folder, and then resets the three areas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Print.BillPrints
{
    /// <summary>
    /// Base for every rectangular region of a bill; the parameterless constructor leaves Location
    /// at (0,0) and Size empty.
    /// </summary>
    [Serializable]
    public class BillArea
    {
        /// <summary>
        /// 区域大小
        /// </summary>
        public Size Size { get; set; }

        /// <summary>
        /// 区域位置
        /// </summary>
        public Point Location { get; set; }

        public BillArea() { }

        /// <summary>
        /// Chains to the parameterless constructor first, so any defaults it sets are applied
        /// before location and size are assigned.
        /// </summary>
        public BillArea(Point location, Size size)
            : this()
        {
            Location = location;
            Size = size;
        }
    }

    /// <summary>
    /// 表单表身
    /// </summary>
    [Serializable]
    public class BillGridBody : BillArea
    {
        /// <summary>
        /// 单据表身项目
        /// </summary>
        public List<BillGridItem> Items { get; set; }
        /// <summary>
        /// 单据表身数据源
        /// </summary>
        public object Source { get; set; }

        /// <summary>
        /// 表身每行的高度
        /// </summary>
        public int PerLineHeight { get; set; }

        /// <summary>
        /// 是否打印小计行
        /// </summary>
        public bool IsPrintSubTotal { get; set; }

        /// <summary>
        /// 是否空行打印
        /// </summary>
        public bool IsPrintEmptyLine { get; set; }

        /// <summary>
        /// Items starts as an empty list, so callers can add columns without a null check; each row
        /// defaults to 20 high and empty-line printing is off.
        /// </summary>
        public BillGridBody()
        {
            Items = new List<BillGridItem>();
            PerLineHeight = 20;
            IsPrintEmptyLine = false;
        }
    }

    /// <summary>
    /// 单据表身项目
    /// </summary>
    [Serializable]
    public class BillGridItem : PrintItem
    {
        public int Index { get; set; }

        /// <summary>
        /// 单据自动汇总
        /// </summary>
        public bool AutoSum { get; set; }

        /// <summary>
        /// 汇总值
        /// </summary>
        public Func<object, decimal> SumValue { get; set; }

        /// <summary>
        /// 小计行文字
        /// </summary>
        public string SubTotalLineText { get; set; }

        /// <summary>
        /// 合计行文字
        /// </summary>
        public string TotalLineText { get; set; }

        /// <summary>
        /// Column totals are opt-in; AutoSum stays false unless the template sets it.
        /// </summary>
        public BillGridItem()
        {
            AutoSum = false;
        }
    }

    /// <summary>
    /// 单据表头表尾
    /// </summary>
    [Serializable]
    public class BillHeaderOrBottom : BillArea
    {
        /// <summary>
        /// 单据表头表尾项目
        /// </summary>
        public List<BillHeaderOrBottomItem> Items { get; set; }
        /// <summary>
        /// 单据表头表尾打印模式
        /// </summary>
        public EHeaderOrBottomPrintMode PrintMode { get; set; }

        /// <summary>
        /// Filled and cleared together with the other two areas by SetDataSorce and ClearSource.
        /// </summary>
        public object Source { get; set; }

        /// <summary>
        /// 是否打印页数信息
        /// </summary>
        public bool IsPrintPage { get; set; }

        /// <summary>
        /// A new header or bottom starts with no items and prints on all pages by default.
        /// </summary>
        public BillHeaderOrBottom()
        {
            Items = new List<BillHeaderOrBottomItem>();
            PrintMode = EHeaderOrBottomPrintMode.AllPage;
        }
    }

    /// <summary>
    /// 单据表头表尾项目
    /// </summary>
    [Serializable]
    public class BillHeaderOrBottomItem : PrintItem
    {
        /// <summary>
        /// 单据表头表尾项目位置
        /// </summary>
        public Point Location { get; set; }
        /// <summary>
        /// 单据边框线类型
        /// </summary>
        public EBorderLineType BorderLineType { get; set; }

        /// <summary>
        /// New items get an underline border, a 10.5-point font and a 200-wide, 21-high box.
        /// </summary>
        public BillHeaderOrBottomItem()
        {
            BorderLineType = EBorderLineType.UnderLine;
            Font = new Font("宋体", 10.5f);
            Height = 21;
            Width = 200;
        }

        /// <summary>
        /// Appends the geometry to the base text; for example, Location (10,20) with the default
        /// size gives " X:10,Y:20,W:200,H:21".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + string.Format(" X:{0},Y:{1},W:{2},H:{3}", Location.X, Location.Y, Width, Height);
        }

        /// <summary>
        /// Runs the default constructor first, so the font, size and border defaults are already
        /// set when Text is assigned.
        /// </summary>
        public BillHeaderOrBottomItem(string text)
            : this()
        {
            Text = text;
        }
    }

    [Serializable]
    public class BillPrintData
    {
        public int Id { get; set; }

        /// <summary>
        /// 单据表头
        /// </summary>
        public BillHeaderOrBottom Header { get; set; }
        /// <summary>
        /// 单据表身
        /// </summary>
        public BillGridBody Detail { get; set; }
        /// <summary>
        /// 单据表尾
        /// </summary>
        public BillHeaderOrBottom Bottom { get; set; }

        /// <summary>
        /// 页面大小
        /// </summary>
        public Size PageSize { get; set; }

        /// <summary>
        /// 是否是默认模板
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        ///  每次分段打印时，页面区域之间的间隔高度。
        /// </summary>
        public int SpiltPrintAreaSpaceHeight { get; set; }

        /// <summary>
        /// Defaults to an 850 x 590 page with a 5-unit gap between split print areas; all three
        /// areas start empty.
        /// </summary>
        public BillPrintData()
        {
            Header = new BillHeaderOrBottom();
            Detail = new BillGridBody();
            Bottom = new BillHeaderOrBottom();
            PageSize = new Size(850, 590);
            SpiltPrintAreaSpaceHeight = 5;
        }

        /// <summary>
        /// 设置表头、表身、表尾的数据源
        /// </summary>
        /// <param name="headerSource">表头的数据源</param>
        /// <param name="detailSource">表身的数据源</param>
        /// <param name="bottomSource">表尾的数据源</param>
        public void SetDataSorce(object headerSource, object detailSource, object bottomSource)
        {
            // Assigns all three sources at once; passing null for one clears that area's source.
            Header.Source = headerSource;
            Detail.Source = detailSource;
            Bottom.Source = bottomSource;
        }

        /// <summary>清空设置的数据源</summary>
        public void ClearSource()
        {
            // Only the sources are dropped; the items, positions and page settings stay intact.
            Header.Source = null;
            Detail.Source = null;
            Bottom.Source = null;
        }

        /// <summary>删除打印模板文件</summary>
        public void Delete()
        {
            // The file path comes from Id alone, so two instances with the same Id point at the
            // same template file.
            var fileName = GetFileName(this.Id);
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch(Exception ex)
                {
                    // A failed delete is logged and not rethrown, so the areas below are still
                    // reset.
                    LogUtil.Error("删除单据套打模板文件发生异常", ex);
                }
               
                // The areas are reset only when the file existed at the time of the check, even if
                // the delete itself failed.
                this.Header = new BillHeaderOrBottom();
                this.Detail = new BillGridBody();
                this.Bottom = new BillHeaderOrBottom();
            }
        }

        /// <summary>
        /// Builds &lt;base directory&gt;\Data\Config\&lt;id&gt;.prt, for example 7.prt for id 7,
        /// and creates the folder as a side effect if it is missing.
        /// </summary>
        private static string GetFileName(int prtId)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Config");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.Combine(path, prtId + ".prt");
        }
    }
}
