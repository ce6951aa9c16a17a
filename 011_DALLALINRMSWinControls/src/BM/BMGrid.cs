/*
 * Wraps a FlexCell.Grid in a user control that adds a paging bar, a "no data" panel and a registry
 * of BMGridColumn definitions held in ColumnDic. InitDgv turns those definitions into grid
 * columns: column 0 is hidden, optional row-number and checkbox columns follow, then one grid
 * column per definition, a hidden locked key column and an optional narrow filler column.
 * SetDataSource and AppendDataSource fill rows from a DataSet, DataTable, DataView or IList. Each
 * row gets a GUID written into the key column, and _rowDataDic maps that GUID back to the source
 * object, so lookups by row stay correct after rows are sorted or deleted. Optional auto-merge, a
 * subtotal row and a total row are applied after binding. Grid events are turned into this
 * control's own events, and the paging buttons raise PagingEvent, which leaves the reload to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FlexCell;
using System.Drawing;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using DALLALIN.RMS.Infrastructure;
using System.IO;
using DALLALIN.RMS.Business;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using System.Text.RegularExpressions;
using DALLALIN.SOLRITRA.WinControls.BM;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 自定义Grid
    /// </summary>
    public partial class BMGrid : UserControl
    {
        #region 属性

        /// <summary>
        /// Column order and width settings loaded by SortGridColumnsByConfig from a file named
        /// after the parent report form and this control. It stays null when the control has no
        /// such form above it.
        /// </summary>
        private GridColumnSetCollection _gridColumnSetCollection;

        /// <summary>
        /// Maps each row's GUID key, read from the hidden key column, to the object bound to that
        /// row. InitDgv and SetRowKeyData create it, SetDataSource clears it, and DeleteSelectRow
        /// removes entries for deleted rows.
        /// </summary>
        private Dictionary<string, object> _rowDataDic;

        /// <summary>
        /// Maps a grid row index to its GUID key. It goes stale whenever rows move, so
        /// RefreshRowKeyDictionary rebuilds it from the key cells after deletes and sorts.
        /// </summary>
        private Dictionary<int, string> _rowKeyDic;

        /// <summary>
        /// Grid index of the hidden, locked column that holds each row's GUID key. The ColumnsCount
        /// setter places it just before the filler column, or last when there is no filler.
        /// </summary>
        private int _rowKeyColIndex;

        /// <summary>
        /// Stored through IsShowCheckBoxHeader, but none of the methods here read it.
        /// </summary>
        private bool _isShowCheckBoxHeader;

        /// <summary>
        /// Read by AutoMergeRow. SetDataSource calls AutoMergeRow after binding, so a change takes
        /// effect on the next bind.
        /// </summary>
        private bool _isAutoMergeRow;

        /// <summary>
        /// Adds one frozen bottom row that RefreshSubtotal fills with column sums. GetEndRowIndex
        /// reserves a row for it whenever the flag is set.
        /// </summary>
        private bool _isShowSubtotalRow;

        /// <summary>
        /// Adds one frozen bottom row filled from the totalRowData dictionary. It sits below the
        /// subtotal row when both are shown.
        /// </summary>
        private bool _isShowTotalRow;

        /// <summary>
        /// Record count shown in the paging label by InitPageBar. AppendDataSource also uses it as
        /// the next row number.
        /// </summary>
        private int _currentRowCounts;

        /// <summary>
        /// Last row number written into the row-number column. RefreshRowNum resets it, and
        /// AddEmptyRow continues counting from it when there are no frozen rows.
        /// </summary>
        private int _lastRowNum;

        /// <summary>
        /// First grid row that holds data. It always equals the number of header rows, which
        /// ColumnHederRowsCount sets together with FixedRows.
        /// </summary>
        private int _dataRowBeginIndex = 1;

        /// <summary>
        /// First grid column that holds data: 1 plus one for each of the row-number and checkbox
        /// columns that is shown. ColumnDic key k lives in grid column k plus this value.
        /// </summary>
        private int _dataColBeginIndex = 2;

        /// <summary>
        /// Only SetColumnHeadText reads it, and it writes the header text into row BeginRowNum - 1.
        /// </summary>
        private int _beginRowNum = 1;

        /// <summary>
        /// Row numbers always go in grid column 1, just right of the hidden column 0.
        /// </summary>
        private int _rowNumColIndex = 1;

        /// <summary>
        /// Checkbox cells always go in grid column 2. CheckedRowIndexs reads "1" from these cells
        /// to mean checked.
        /// </summary>
        private int _chkColIndex = 2;

        /// <summary>
        /// Row selected or clicked before a reload. ReSelectRow uses it, and grid1_EnterRow takes
        /// it once and resets it to -1.
        /// </summary>
        private int _beforeReloadDataSourceSelectRowIndex = -1;

        /// <summary>
        /// Column counterpart of the remembered row, used once by grid1_EnterRow or
        /// grid1_CellChanging and then reset to -1.
        /// </summary>
        private int _beforeReloadDataSourceSelectColIndex = -1;

        /// <summary>
        /// When true and the grid is editable, editing the last data row inserts a new blank row
        /// below it in grid1_EditRow.
        /// </summary>
        private bool _isAddRowWhenEditEndRow = true;

        /// <summary>
        /// 数据源
        /// </summary>
        public Object DataSource { get; private set; }

        /// <summary>
        /// 当前是否正在绑定数据
        /// </summary>
        [Browsable(false)]
        protected bool IsBindingDataSource { get; set; }

        /// <summary>
        /// 1-based page number. The paging buttons change this field directly before PagingEvent is
        /// raised.
        /// </summary>
        private int _currentPageIndex = 1;
        /// <summary>
        /// 当前选择页码
        /// </summary>
        [Browsable(false)]
        public int CurrentPageIndex
        {
            get { return _currentPageIndex; }
            // Setting the page does not refresh the paging bar. Only the TotalRecords and PageSize
            // setters call InitPageBar.
            set { _currentPageIndex = value; }
        }

        /// <summary>
        /// Defaults to shown, which is why _dataColBeginIndex starts at 2.
        /// </summary>
        private bool _isShowRowNum = true;

        /// <summary>
        /// Total record count over all pages, supplied by the caller, since each bind receives one
        /// page of data.
        /// </summary>
        private int _totalRecords;
        /// <summary>
        /// 总数据记录数
        /// </summary>
        [Browsable(false)]
        public int TotalRecords
        {
            get { return _totalRecords; }
            set
            {
                _totalRecords = value;
                // Every assignment redraws the paging buttons and labels and clamps the current
                // page into the new page range.
                this.InitPageBar();
            }
        }

        /// <summary>
        /// 是否允许可通过单击列头排序
        /// </summary>
        [Browsable(true)]
        [Description("是否允许可通过单击列头排序")]
        public bool IsAllowSort
        {
            get { return _allowSort; }
            set
            {
                // The flag is read by SortColumn, which runs when a header cell is clicked, and by
                // ClearGridSortFlag.
                if (_allowSort != value)
                {
                    _allowSort = value;
                }
            }
        }

        /// <summary>
        /// 编辑最后一行时是否自动添加新行
        /// </summary>
        [Browsable(true)]
        [Description("是否允许可通过单击列头排序")]
        public bool IsAddRowWhenEditEndRow
        {
            get { return _isAddRowWhenEditEndRow; }
            set
            {
                if (_isAddRowWhenEditEndRow != value)
                {
                    _isAddRowWhenEditEndRow = value;
                }
            }
        }

        /// <summary>
        /// 是否已经初始化
        /// </summary>
        [Browsable(false)]
        public bool IsInited
        {
            // False after AddColumn or ClearColumn. Binding, merging and copying call InitDgv
            // first when it is false, so column changes are applied lazily.
            get;
            private set;
        }

        /// <summary>
        /// Records per page, used by PageCount and by SetDataSource's starting row number.
        /// </summary>
        private int _pageSize = 20;
        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                // With a nonzero TotalRecords, a PageSize of zero makes PageCount's decimal
                // division throw DivideByZeroException inside InitPageBar.
                _pageSize = value;
                this.InitPageBar();
            }
        }

        /// <summary>
        /// 列集合
        /// </summary>
        [Browsable(false)]
        public Dictionary<int, BMGridColumn> ColumnDic
        {
            // Keyed by data-column position starting at 0. AddColumn uses the current count as the
            // key, and SortGridColumnsByConfig and grid1_AfterReorderColumn rewrite the keys to
            // match display order.
            get;
            private set;
        }

        /// <summary>
        /// 行号列索引
        /// </summary>
        [Browsable(false)]
        public int RowNumColIndex
        {
            get { return _rowNumColIndex; }
        }

        /// <summary>
        /// 数据列初始索引
        /// </summary>
        [Browsable(false)]
        public int DataColBeginIndex
        {
            // Read-only outside: it is derived from IsShowRowNum and IsShowCheckBox.
            get { return _dataColBeginIndex; }
        }

        /// <summary>
        /// 数据行初始索引
        /// </summary>
        [Browsable(false)]
        public int DataRowBeginIndex
        {
            // Equals ColumnHederRowsCount, so data starts right below the last header row.
            get { return _dataRowBeginIndex; }
        }

        /// <summary>
        /// 行号起始值
        /// </summary>
        [DefaultValue(false)]
        [Description("行号起始值。")]
        public int BeginRowNum
        {
            // Despite its name, this only controls which row SetColumnHeadText writes into. Row
            // numbering itself comes from the page offset or RefreshRowNum.
            get { return _beginRowNum; }
            set { _beginRowNum = value; }
        }

        /// <summary>
        /// 是否显示小计行
        /// </summary>
        [DefaultValue(false)]
        [Description("是否显示小计行。")]
        public bool IsShowSubtotalRow
        {
            // Changing this after a bind does not add or remove the subtotal row. SetDataSource
            // creates it on the next bind.
            get { return _isShowSubtotalRow; }
            set { _isShowSubtotalRow = value; }
        }

        /// <summary>
        /// 是否显示合计行
        /// </summary>
        [DefaultValue(false)]
        [Description("是否显示合计行。")]
        public bool IsShowTotalRow
        {
            // Checked by SetTotalRowData and GetEndRowIndex. The row itself is only created when
            // SetDataSource receives a non-empty totalRowData.
            get { return _isShowTotalRow; }
            set { _isShowTotalRow = value; }
        }

        /// <summary>
        /// 是否自动合并相同列中相同值的行
        /// </summary>
        [DefaultValue(false)]
        [Description("是否自动合并行。")]
        public bool IsAutoMergeRow
        {
            // Works together with MergeGroupColumn and each column's IsAutoMerge flag.
            // AutoMergeRow does nothing while this is false.
            get { return _isAutoMergeRow; }
            set { _isAutoMergeRow = value; }
        }

        private int _columnHederRowsCount = 1;
        /// <summary>
        /// Grid表头使用了几行
        /// </summary>
        [DefaultValue(typeof(int), "1")]
        [Description("列头使用的行数。")]
        [Category("Data")]
        public int ColumnHederRowsCount
        {
            // Set this before columns are created: CreateColumns merges the prefix and filler
            // header cells vertically across this many rows.
            get { return _columnHederRowsCount; }
            set
            {
                // At least one header row is required, because column captions are written into
                // row ColumnHederRowsCount - 1.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("ColumnHederRowsCount", "列头占用的行数不能小于1");
                }
                _columnHederRowsCount = value;
                // Fixed rows and the first data row move together. For example, 2 header rows make
                // rows 0 and 1 fixed, and data starts at row 2.
                grid1.FixedRows = _columnHederRowsCount;
                _dataRowBeginIndex = _columnHederRowsCount;
            }
        }

        /// <summary>
        /// 合并分组列，如此属性值为非空字符串，则根据此列的相同值 左侧开启自动合并的列 合并
        /// 否则 列自动合并功能将按开启了自动合并的列进行自动合并行
        /// </summary>
        [Browsable(true)]
        [Category("Data")]
        [Description("合并分组列")]
        public string MergeGroupColumn
        {
            // Read by AutoMergeRow. A name that matches no column in ColumnDic makes AutoMergeRow
            // return without merging anything.
            get { return _mergeGroupColumn; }
            set
            {
                _mergeGroupColumn = value;
            }
        }

        /// <summary>
        /// 是否显示选择框标题
        /// </summary>
        public bool IsShowCheckBoxHeader
        {
            // Only stores the flag; the header text of the checkbox column is set in CreateColumns
            // regardless.
            get { return _isShowCheckBoxHeader; }
            set { _isShowCheckBoxHeader = value; }
        }

        /// <summary>
        /// Default row height in pixels, pushed straight to grid1.DefaultRowHeight.
        /// </summary>
        private short _defaultRowHeight = 26;
        /// <summary>
        /// 行高
        /// </summary>
        public short RowHeight
        {
            get { return _defaultRowHeight; }
            set
            {
                _defaultRowHeight = value;
                grid1.DefaultRowHeight = _defaultRowHeight;
            }
        }

        /// <summary>
        /// 是否显示行号
        /// </summary>
        [Browsable(true)]
        [Description("是否显示行号")]
        public bool IsShowRowNum
        {
            get { return _isShowRowNum; }
            set
            {
                // Recomputes _dataColBeginIndex. Set it before InitDgv, because the grid layout is
                // built from the value at that time. With the checkbox also shown, data starts at
                // column 3; with one of the two, at 2; with neither, at 1.
                _isShowRowNum = value;
                if (_isShowRowNum && _isShowCheckBox)
                {
                    _dataColBeginIndex = 3;
                }
                else if (_isShowRowNum || _isShowCheckBox)
                {
                    _dataColBeginIndex = 2;
                }
                else
                {
                    _dataColBeginIndex = 1;
                }
            }
        }

        private bool _isShowCheckBox = false;
        /// <summary>
        /// 是否显示选择
        /// </summary>
        [Browsable(true)]
        [Description("是否显示选择")]
        public bool IsShowCheckBox
        {
            get { return _isShowCheckBox; }
            set
            {
                // Mirrors IsShowRowNum: both flags together decide where data columns begin.
                _isShowCheckBox = value;
                if (_isShowRowNum && _isShowCheckBox)
                {
                    _dataColBeginIndex = 3;
                }
                else if (_isShowRowNum || _isShowCheckBox)
                {
                    _dataColBeginIndex = 2;
                }
                else
                {
                    _dataColBeginIndex = 1;
                }
            }
        }

        /// <summary>
        /// Defaults to read-only. Fill and merge routines unlock grid1 temporarily and then restore
        /// it from this field.
        /// </summary>
        private bool _isReadonly = true;
        /// <summary>
        /// 是否只读
        /// </summary>
        [Browsable(true)]
        [Description("是否只读")]
        [Category("Design")]
        public bool IsReadOnly
        {
            get { return _isReadonly; }
            set
            {
                _isReadonly = value;
                // Stands for the whole grid. Per-column Locked values come from each
                // BMGridColumn's IsReadOnly.
                grid1.Locked = _isReadonly;
            }
        }

        [Browsable(false)]
        public FlexCell.Cell this[int rowIndex, int colIndex]
        {
            // Raw grid indices, including header rows, hidden column 0 and any prefix columns.
            get { return grid1.Cell(rowIndex, colIndex); }
        }

        [Browsable(false)]
        public FlexCell.Cell this[int rowIndex, string colName]
        {
            // An unknown column name gives -1 from GetColumnIndex, and that -1 is passed on to
            // grid1.Cell as is.
            get { return grid1.Cell(rowIndex, this.GetColumnIndex(colName)); }
        }

        private DgvSectionMode _sectionMode = DgvSectionMode.FullRowSelect;
        /// <summary>
        /// 选择模式
        /// </summary>
        [Browsable(true)]
        [Description("选择模式。")]
        [Category("Design")]
        public DgvSectionMode SectionMode
        {
            get { return _sectionMode; }
            set
            {
                // Maps this control's mode onto FlexCell's mode; any value not listed falls back
                // to Free selection.
                _sectionMode = value;
                switch (_sectionMode)
                {
                    case DgvSectionMode.CellSelect:
                        grid1.SelectionMode = FlexCell.SelectionModeEnum.ByCell;
                        break;
                    case DgvSectionMode.FullRowSelect:
                        grid1.SelectionMode = FlexCell.SelectionModeEnum.ByRow;
                        break;
                    case DgvSectionMode.FullColumnSelect:
                        grid1.SelectionMode = FlexCell.SelectionModeEnum.ByColumn;
                        break;
                    default:
                        grid1.SelectionMode = FlexCell.SelectionModeEnum.Free;
                        break;
                }
            }
        }

        /// <summary>
        /// 是否允许多选
        /// </summary>
        [Browsable(true)]
        [Description("是否允许多选")]
        [Category("Design")]
        public bool MultiSelect
        {
            // Passes straight through to grid1.
            get { return grid1.MultiSelect; }
            set { grid1.MultiSelect = value; }
        }

        /// <summary>
        /// When true, a 1-pixel locked column after the key column absorbs the extra width so the
        /// headers span the whole grid area.
        /// </summary>
        private bool _isAddEndEmptyColumn = true;
        /// <summary>
        /// 是否需要在最后添加最后列
        /// 所有的数据列都会在最后一列添加一个空列做填充，是的所有列
        /// 的列头都可以占满整个Grid区域
        /// </summary>
        [Browsable(true)]
        [Description("是否在最后一列添加一个空行,让列得以铺满整个Grid")]
        [Category("Design")]
        public bool IsAddEndEmptyColumn
        {
            get { return _isAddEndEmptyColumn; }
            set
            {
                // Takes effect when ColumnsCount is set, which CreateColumns does during InitDgv.
                _isAddEndEmptyColumn = value;
            }
        }

        /// <summary>
        /// Defaults to false. The constructor runs the setter once, so the grid starts docked to
        /// fill.
        /// </summary>
        private bool _isShowPagingBar;
        /// <summary>
        ///  是否显示分页按钮和分页信息区域
        /// </summary>
        [Browsable(true)]
        [Description("是否显示分页按钮和分页信息区域")]
        [Category("Design")]
        public bool IsShowPagingBar
        {
            get
            {
                return _isShowPagingBar;
            }
            set
            {
                _isShowPagingBar = value;
                // panel1 holds the page buttons and the record count label.
                this.panel1.Visible = _isShowPagingBar;
                if (_isShowPagingBar)
                {
                    // Leaves 40 pixels below the grid for the 29-pixel paging panel.
                    this.grid1.Height = this.ClientSize.Height - 40;
                }
                else
                {
                    // Docking to Fill lets the grid take the space the hidden panel used to
                    // occupy.
                    this.grid1.Dock = DockStyle.Fill;
                }
            }
        }


        /// <summary>
        /// Index of the most recently selected data row; -1 after a reload until something is
        /// selected.
        /// </summary>
        private int _lastSelectionRowIndex = -1;
        /// <summary>
        /// 最后选中行索引
        /// </summary>
        [Browsable(false)]
        public int LastSelectionRowIndex
        {
            get { return _lastSelectionRowIndex; }
            private set
            {
                // The change check keeps SelectionRowChanged from firing when the same row is
                // entered again. SetDataSource writes the backing field directly to reset it
                // without raising the event.
                if (_lastSelectionRowIndex != value)
                {
                    _lastSelectionRowIndex = value;
                    this.OnSelectionRowChanged(_lastSelectionRowIndex);
                }
            }
        }

        /// <summary>
        /// Updated on clicks, double-clicks, EnterRow and programmatic SetSelectCell; it raises no
        /// event.
        /// </summary>
        private int _lastSelectionColIndex = -1;
        /// <summary>
        /// 最后选中行列索引
        /// </summary>
        [Browsable(false)]
        public int LastSelectionColIndex
        {
            get { return _lastSelectionColIndex; }
            private set
            {
                // Unlike the row index, a change here raises nothing.
                if (_lastSelectionColIndex != value)
                {
                    _lastSelectionColIndex = value;
                }
            }
        }


        /// <summary>
        /// 最后选中行对应的数据
        /// </summary>
        [Browsable(false)]
        public Object LastSelectionRowData { get; private set; }

        /// <summary>
        /// 是否存在输入错误
        /// </summary>
        [Browsable(false)]
        public bool HasInputError { get; set; }


        /// <summary>
        /// 总页数
        /// </summary>
        [Browsable(false)]
        public int PageCount
        {
            get
            {
                // Zero records means zero pages, which InitPageBar shows as "0/0".
                if (this.TotalRecords == 0)
                {
                    return 0;
                }
                // Rounds up. For example, 45 records with PageSize 20 gives ceiling(2.25) = 3
                // pages.
                return (int)Math.Ceiling(((decimal)this.TotalRecords) / this.PageSize);
            }
        }

        /// <summary>
        /// 最后一列索引
        /// </summary>
        [Browsable(false)]
        public int ColumnsCount
        {
            // Returns only the data-column count, by subtracting every non-data column from
            // grid1.Cols.
            get
            {
                // For example, Cols 9 with filler and row numbers shown and no checkbox: 9 - 1 - 1
                // = 7, then minus column 0 and the key column gives 5 data columns.
                int c = grid1.Cols;
                if (_isAddEndEmptyColumn)
                {
                    c--;
                }
                if (_isShowRowNum)
                {
                    c--;
                }
                if (_isShowCheckBox)
                {
                    c--;
                }
                // These two subtractions remove hidden column 0 and the hidden key column.
                c--;
                c--;
                return c;
            }
            private set
            {
                // value + 1 adds column 0, and the next increment adds the key column.
                int c = value + 1;
                c++;
                if (_isAddEndEmptyColumn)
                {
                    c++;
                }
                if (_isShowRowNum)
                {
                    c++;
                }
                if (_isShowCheckBox)
                {
                    c++;
                }

                // For example, 5 data columns plus column 0, key, filler and row numbers gives
                // Cols = 9: row numbers in column 1, data in columns 2 to 6, key in 7, filler in
                // 8.
                grid1.Cols = c;
                if (_isAddEndEmptyColumn)
                {
                    // The filler column is a 1-pixel, locked column without a tab stop and with
                    // empty header text.
                    FlexCell.Column column = grid1.Column(grid1.Cols - 1);
                    column.TabStop = false;
                    column.Width = 1;
                    grid1.Column(grid1.Cols - 1).Locked = true;
                    grid1.Cell(0, grid1.Cols - 1).Text = "";
                    // The key column sits just before the filler.
                    _rowKeyColIndex = grid1.Cols - 2;
                }
                else
                {
                    // Without a filler, the key column is the last grid column.
                    _rowKeyColIndex = grid1.Cols - 1;
                }
                // The key column is hidden and locked so that GUID keys are never shown or edited.
                grid1.Column(_rowKeyColIndex).Visible = false;
                grid1.Column(_rowKeyColIndex).Locked = true;
            }
        }

        /// <summary>
        /// Data 是否忽略
        /// </summary>
        public bool IgnoreFunData { get; set; }

        /// <summary>
        /// 数据源绑定标记
        /// </summary>
        [Browsable(false)]
        public string DataSourceBindFlag { get; set; }

        #endregion

        #region 公共方法

        /// <summary>
        /// 设置某列的列对齐方式
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="align">对齐方式</param>
        public void SetColumnAlign(string columnName, FlexCell.AlignmentEnum align)
        {
            // A blank name throws ArgumentException whose message is the name itself.
            if (String.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentException(columnName);
            }
            // GetColumnIndex returns -1 for a name that is not in ColumnDic.
            int colIndex = this.GetColumnIndex(columnName);
            if (colIndex == -1)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            // The second check covers a grid column that cannot be found even though the name was
            // resolved.
            FlexCell.Column column = grid1.Column(colIndex);
            if (column == null)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            // Changes the live grid column only; the BMGridColumn's DefaultAlignMent is reapplied
            // the next time columns are created.
            column.Alignment = align;
        }

        /// <summary>
        /// 设置某列是否只读
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="isReadonly">是否只读</param>
        public void SetColumnReadonly(string columnName, bool isReadonly)
        {
            // Same lookup and checks as SetColumnAlign, followed by the grid column's Locked flag.
            if (String.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentException(columnName);
            }
            int colIndex = this.GetColumnIndex(columnName);
            if (colIndex == -1)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            FlexCell.Column column = grid1.Column(colIndex);
            if (column == null)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            column.Locked = isReadonly;
        }

        /// <summary>
        /// 设置某列的可以见性
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="isVisible">可见性</param>
        public void SetColumnVisible(string columnName, bool isVisible)
        {
            // Same lookup and checks as SetColumnAlign.
            if (String.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentException(columnName);
            }
            int colIndex = this.GetColumnIndex(columnName);
            if (colIndex == -1)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            FlexCell.Column column = grid1.Column(colIndex);
            if (column == null)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            column.Visible = isVisible;
            // Also updates the definition, because CreateColumns copies IsVisible back onto the
            // column whenever InitDgv runs. Every definition with this name is updated.
            foreach (int index in ColumnDic.Keys)
            {
                if (ColumnDic[index].Name.Equals(columnName))
                {
                    ColumnDic[index].IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// 设置最后空白占位列的可见性
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetEndEmptyColumnVisible(bool isVisible)
        {
            // Assumes the last grid column is the filler; without IsAddEndEmptyColumn the last
            // column is the hidden key column.
            grid1.Column(grid1.Cols - 1).Visible = isVisible;
        }

        /// <summary>
        /// 设置行字体颜色
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="color"></param>
        public void SetRowForeColor(int rowIndex, Color color)
        {
            // The range runs from the first data column to the last grid column, so the key and
            // filler cells are coloured too.
            grid1.Range(rowIndex, _dataColBeginIndex, rowIndex, grid1.Cols - 1).ForeColor = color;
        }

        /// <summary>
        /// 设置行背景颜色
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="color"></param>
        public void SetRowBackColor(int rowIndex, Color color)
        {
            // Same range rule as SetRowForeColor.
            grid1.Range(rowIndex, _dataColBeginIndex, rowIndex, grid1.Cols - 1).BackColor = color;
        }

        /// <summary>
        /// 添加空行
        /// </summary>
        public void AddEmptyRow()
        {
            // Also writes the next row number.
            AddEmptyRow(true);
        }

        /// <summary>
        /// 添加空行
        /// </summary>
        public void AddEmptyRow(bool isFillRowNum)
        {
            // Frozen bottom rows are the subtotal and total rows, and new rows have to stay above
            // them.
            if (grid1.FrozenBottomRows > 0)
            {
                // Inserts at Rows - FrozenBottomRows - 1 so the frozen rows stay last.
                grid1.InsertRow(grid1.Rows - grid1.FrozenBottomRows - 1, 1);
                if (isFillRowNum && _isShowRowNum)
                {
                    // The insert shifted rows, so the whole number column is rewritten instead of
                    // appending one number.
                    this.RefreshRowNum();
                }
            }
            else
            {
                // With no frozen rows the blank row is appended at the end and gets the next
                // number after _lastRowNum.
                grid1.AddItem(string.Join("\t", new string(' ', grid1.Cols)), true);
                if (isFillRowNum && _isShowRowNum)
                {
                    _lastRowNum++;
                    grid1.Cell(grid1.Rows - 1, _rowNumColIndex).Text = _lastRowNum.ToString();
                }
            }
            // Once any row exists, the "no data" overlay must not cover it.
            if (panelNoData != null && panelNoData.Visible)
            {
                panelNoData.Visible = false;
            }
        }

        /// <summary>
        /// 删除指定列名的列
        /// </summary>
        /// <param name="columnName"></param>
        public void RemoveColumn(string columnName)
        {
            // An unknown name does nothing.
            int colIndex = this.GetColumnIndex(columnName);
            if (colIndex > -1)
            {
                this.RemoveColumn(colIndex);
            }
        }

        /// <summary>
        /// 删除列名
        /// </summary>
        /// <param name="columnIndex"></param>
        public void RemoveColumn(int columnIndex)
        {
            // The index is a raw grid index, counting hidden and prefix columns.
            FlexCell.Column column = grid1.Column(columnIndex);
            if (column != null)
            {
                column.Delete();
                // Converts the grid index back to a ColumnDic key using the current data start
                // column. The other keys are left as they are.
                int mydicIndex = columnIndex - _dataColBeginIndex;
                if (ColumnDic.ContainsKey(mydicIndex))
                {
                    ColumnDic.Remove(mydicIndex);
                }
            }
        }

        /// <summary>
        /// 设置列的样式
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="setStyle"></param>
        public void SetColumnStyle(List<String> columns, Action<BMGridColumn> setStyle)
        {
            // Runs setStyle on each definition whose Name is in the list. Layout settings reach
            // the grid the next time CreateColumns runs, and binding settings on the next bind.
            ColumnDic.Values.ToList().FindAll(t => columns.Contains(t.Name)).ForEach(setStyle);
        }

        /// <summary>
        /// 设置列宽
        /// </summary>
        /// <param name="dicWidths"></param>
        public void SetColumnWidth(Dictionary<string, int> dicWidths)
        {
            // Matches definitions by Name. Names in the dictionary that match no column are
            // ignored.
            List<BMGridColumn> columns = ColumnDic.Values.ToList();
            dicWidths.Keys.ToList().ForEach(t =>
            {
                columns.FindAll(o => o.Name == t).ForEach(p =>
                {
                    // A negative width means auto-fit: for example -1 sets IsAutoFit and keeps the
                    // old Width. CreateColumns sets the width first and then calls AutoFit.
                    if (dicWidths[t] < 0)
                    {
                        p.IsAutoFit = true;
                        return;
                    }
                    p.Width = dicWidths[t];
                });
            });
        }

        /// <summary>
        /// 设置列头显示文本
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="name"></param>
        public void SetColumnHeadText(string columnName, string name)
        {
            // Same validation pattern as SetColumnAlign.
            if (String.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentException(columnName);
            }
            int colIndex = this.GetColumnIndex(columnName);
            if (colIndex == -1)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            FlexCell.Column column = grid1.Column(colIndex);
            if (column == null)
            {
                throw new ArgumentException("找不到列名为[" + columnName + "]的列", "columnName");
            }
            // Writes the header text into row BeginRowNum - 1, which is row 0 by default.
            grid1.Cell(_beginRowNum - 1, colIndex).Text = name;
        }

        /// <summary>
        /// 提交BM Grid里面最后编辑的数据
        /// </summary>
        public void CommitGridData()
        {
            // Commits the cell editor's pending value into the cell so that code reading cells
            // afterwards sees it.
            grid1.EndCurrentEdit();
        }

        /// <summary>
        /// 合并列头中指定行数范围和指定列数范围内的部分单元格
        /// </summary>
        /// <param name="firstRowIndex">起始行索引</param>
        /// <param name="firstColIndex">起始列索引</param>
        /// <param name="endRowIndex">结束行索引</param>
        /// <param name="endColIndex">结束列索引</param>
        public void MergeCell(int firstRowIndex, int firstColIndex, int endRowIndex, int endColIndex)
        {
            // Column indices here count hidden column 0 but none of the prefix columns; the
            // private overload shifts them.
            this.MergeCell(firstRowIndex, firstColIndex, endRowIndex, endColIndex, null);
        }

        /// <summary>
        /// 合并列头中指定行数范围和指定列数范围内的部分单元格
        /// </summary>
        /// <param name="firstRowIndex">起始行索引</param>
        /// <param name="firstColIndex">起始列索引</param>
        /// <param name="endRowIndex">结束行索引</param>
        /// <param name="endColIndex">结束列索引</param>
        /// <param name="cellText">合并单元格后显示的文本</param>
        public void MergeCell(int firstRowIndex, int firstColIndex, int endRowIndex, int endColIndex, string cellText)
        {
            // Passes isResetColIndex = true, which shifts the indices past the row-number and
            // checkbox columns.
            this.MergeCell(firstRowIndex, firstColIndex, endRowIndex, endColIndex, cellText, true);
        }

        /// <summary>
        /// 合并列头中指定行数范围和指定列数范围内的部分单元格
        /// </summary>
        /// <param name="firstRowIndex"></param>
        /// <param name="firstColIndex"></param>
        /// <param name="endRowIndex"></param>
        /// <param name="endColIndex"></param>
        /// <param name="cellText"></param>
        /// <param name="isResetColIndex"></param>
        private void MergeCell(int firstRowIndex, int firstColIndex, int endRowIndex, int endColIndex, string cellText, bool isResetColIndex)
        {
            // Merging needs the grid columns to exist, so columns are built first if needed.
            if (!IsInited)
            {
                InitDgv();
            }
            // The grid lock is lifted so that columns and cells can be changed, and is restored
            // from _isReadonly at the end.
            if (grid1.Locked)
            {
                grid1.Locked = false;
            }
            //合并操作开始
            grid1.AutoRedraw = false;

            //有行号列的情况下，真正给到的列索引需要加后面的两列，其中一个是行号列，另一列是空列
            int realBeginColIndex = firstColIndex;
            int realEndColIndex = endColIndex;
            // Shifts the given indices past the prefix columns. For example, with both the
            // row-number and checkbox columns, index 1 becomes grid column 3, the first data
            // column.
            if (isResetColIndex)
            {
                if (this._isShowRowNum)
                {
                    realBeginColIndex++;
                    realEndColIndex++;
                }
                if (this._isShowCheckBox)
                {
                    realBeginColIndex++;
                    realEndColIndex++;
                }
            }
            // Range is built from shifted columns but unshifted rows: rows are raw grid indices.
            FlexCell.Range range = grid1.Range(firstRowIndex, realBeginColIndex, endRowIndex, realEndColIndex);
            if (range == null)
            {
                throw new ArgumentOutOfRangeException("索引值超过范围", new Exception("起止行/列索引超过范围"));
            }
            // Every column in the range is unlocked before Merge. The loop below sets each
            // column's lock again from its definition.
            for (int c = range.FirstCol; c <= range.LastCol; c++)
            {
                grid1.Column(c).Locked = false;
            }
            // Wrapping lets merged header captions spread over more than one line.
            range.WrapText = true;
            range.Merge();
            // A null text keeps whatever the top-left cell already holds; a non-null text replaces
            // it and is centred.
            if (cellText != null)
            {
                FlexCell.Cell temp = grid1.Cell(firstRowIndex, realBeginColIndex);
                temp.Text = cellText;
                temp.Alignment = FlexCell.AlignmentEnum.CenterCenter;
            }
            // Columns without a definition, such as the row-number, key and filler columns, are
            // locked again.
            for (int c = range.FirstCol; c <= range.LastCol; c++)
            {
                int mydicIndex = c - _dataColBeginIndex;
                if (ColumnDic.ContainsKey(mydicIndex))
                {
                    grid1.Column(c).Locked = ColumnDic[mydicIndex].IsReadOnly;
                }
                else
                {
                    grid1.Column(c).Locked = true;
                }
            }
            grid1.Locked = _isReadonly;
            // Only merges that start in the header area are recorded, with the unshifted indices
            // and the flag, so that CopyGridStructure, Copy and ExportExcel can replay them.
            if (firstRowIndex < _dataRowBeginIndex)
            {
                _mergeColumnCellList.Add(new GridMergeCell(firstRowIndex, firstColIndex, endRowIndex, endColIndex, cellText, isResetColIndex));
            }
        }

        //合并列头的方法变为全解锁，合并后再加上锁
        private void MergeCell(int firstRowIndex, int firstColIndex, int endRowIndex, int endColIndex, string cellText, bool isResetColIndex, bool isAddmergeColumnCellList)
        {
            // Variant used by ExportExcel: it unlocks single cells instead of whole columns,
            // redraws at once, and can skip recording the merge.
            if (!IsInited)
            {
                InitDgv();
            }
            if (grid1.Locked)
            {
                grid1.Locked = false;
            }
            //合并操作开始
            grid1.AutoRedraw = false;

            //有行号列的情况下，真正给到的列索引需要加后面的两列，其中一个是行号列，另一列是空列
            int realBeginColIndex = firstColIndex;
            int realEndColIndex = endColIndex;
            if (isResetColIndex)
            {
                if (_isShowRowNum)
                {
                    realBeginColIndex++;
                    realEndColIndex++;
                }
                if (_isShowCheckBox)
                {
                    realBeginColIndex++;
                    realEndColIndex++;
                }
            }
            FlexCell.Range range = grid1.Range(firstRowIndex, realBeginColIndex, endRowIndex, realEndColIndex);
            if (range == null)
            {
                throw new ArgumentOutOfRangeException("索引值超过范围", new Exception("起止行/列索引超过范围"));
            }
            //合并前所有单元格全解锁
            for (int r = range.FirstRow; r <= range.LastRow; r++)
            {
                for (int c = range.FirstCol; c <= range.LastCol; c++)
                {
                    // Every cell of the range is unlocked before merging. Their column-level locks
                    // are not restored here, because this path serves a grid that is about to be
                    // exported.
                    grid1.Cell(r, c).Locked = false;
                }
            }
            range.WrapText = true;
            range.Merge();
            if (cellText != null)
            {
                FlexCell.Cell temp = grid1.Cell(firstRowIndex, realBeginColIndex);
                temp.Text = cellText;
                temp.Alignment = FlexCell.AlignmentEnum.CenterCenter;
            }

            // Unlike the other overload, this one turns redraw back on and refreshes right away.
            grid1.AutoRedraw = true;
            grid1.Locked = _isReadonly;

            grid1.Refresh();

            // ExportExcel passes false, so replaying the recorded merges on shifted rows does not
            // add them to the list again.
            if (isAddmergeColumnCellList)
            {
                if (firstRowIndex < _dataRowBeginIndex)
                {
                    _mergeColumnCellList.Add(new GridMergeCell(firstRowIndex, firstColIndex, endRowIndex, endColIndex, cellText, isResetColIndex));
                }
            }
        }

        /// <summary>
        /// 合并列头中指定行数范围和指定列数范围内的部分单元格
        /// </summary>
        /// <param name="firstRowIndex">起始行索引</param>
        /// <param name="firstColName">起始列名</param>
        /// <param name="endRowIndex">结束行索引</param>
        /// <param name="endColName">结束列名</param>
        /// <param name="cellText">合并单元格后显示的文本</param>
        public void MergeCell(int firstRowIndex, string firstColName, int endRowIndex, string endColName, string cellText)
        {
            // GetColumnIndex already gives real grid indices, so the call below passes false to
            // skip the prefix shift.
            int firstColIndex = GetColumnIndex(firstColName);
            int endColIndex = GetColumnIndex(endColName);
            this.MergeCell(firstRowIndex, firstColIndex, endRowIndex, endColIndex, cellText, false);
        }

        #endregion

        #region 数据绑定
     
        /// <summary>
        /// 数据分页之前设置
        /// </summary>
        private void PrepareFillData()
        {
            // Every PrepareFillData is followed by AfterFillData, which undoes the lock, the
            // redraw suspension and the EnterRow detach.
            this.IsBindingDataSource = true;
            grid1.AutoRedraw = false;
            if (!IsInited)
            {
                InitDgv();
            }
            // Binding puts real rows on screen, so the "no data" overlay is hidden.
            this.panelNoData.Visible = false;
            // Cells can only be written while the grid is unlocked; AfterFillData locks it again
            // from _isReadonly.
            grid1.Locked = false;
            // Detached so that rows moving during filling do not change LastSelectionRowIndex or
            // raise SelectionRowChanged.
            grid1.EnterRow -= new FlexCell.Grid.EnterRowEventHandler(grid1_EnterRow);
        }

        /// <summary>
        /// 数据分页之后设置
        /// </summary>
        private void AfterFillData()
        {
            // Failures while redrawing are logged and not rethrown, so the EnterRow handler below
            // is always reattached.
            this.IsBindingDataSource = false;
            try
            {
                grid1.Locked = _isReadonly;
                grid1.AutoRedraw = true;
                grid1.Refresh();
            }
            catch (Exception ex)
            {
                LogUtil.Error("FlexCell 组件异常", ex);
            }
            grid1.EnterRow += new FlexCell.Grid.EnterRowEventHandler(grid1_EnterRow);
        }

        /// <summary>
        /// 增量添加数据源
        /// </summary>
        /// <param name="dataSource"></param>
        public void AppendDataSource(object dataSource)
        {
            // A null addition is ignored.
            if (dataSource == null)
            {
                return;
            }
            // The existing layout and key dictionaries are kept; rows go in after the last data
            // row, before any subtotal or total rows.
            PrepareFillData();

            //当有合计行时，新添加的数据得插入到合计行之前
            int firstRowIndex = this.GetEndRowIndex() + 1;

            //新添加的数据量
            int count = GetDataSourceCount(dataSource);

            // Nothing to add: the grid is restored and no rows are inserted.
            if (count <= 0)
            {
                this.AfterFillData();
                return;
            }
            // Without footer rows the grid grows at the end. For example, Rows 12 with subtotal
            // and total rows puts the new rows from row 10, inserted before them.
            if (firstRowIndex == grid1.Rows)
            {
                grid1.Rows = grid1.Rows + count;
            }
            else
            {
                // With footer rows present, inserting keeps the subtotal and total rows below the
                // new data.
                grid1.InsertRow(firstRowIndex, count);
            }
            //数据表进行合并，合成一个数据源，进行统一处理
            this.DataSourceMerge(dataSource);

            //获取最终的DataTable对象
            DataTable dt = DataSourceToTable(dataSource);

            // The new rows are bound starting where they were inserted.
            int tempRowIndex = firstRowIndex;

            // Row numbers continue from the running count. The number is written before the null
            // check, so a null row still takes a number but does not advance the count.
            int tempCurrentRowCounts = _currentRowCounts;
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (_isShowRowNum)
                    {
                        // Skipped when no row-number column is shown.
                        grid1.Cell(tempRowIndex, _rowNumColIndex).Text = tempCurrentRowCounts.ToString();
                    }
                    // Null rows leave their grid row unbound, without a key.
                    if (row != null)
                    {
                        tempCurrentRowCounts++;
                        try
                        {
                            //绑定数据源
                            BindDataRowData(tempRowIndex, row);
                        }
                        catch (Exception ex)
                        {
                            // The binding flag is cleared before the error is rethrown.
                            // AfterFillData is not reached on this path.
                            this.IsBindingDataSource = false;
                            LogUtil.Error("BMGrid绑定数据源发生错误,DataTable类型数据", ex);
                            throw;
                        }
                    }
                    tempRowIndex++;
                }
                // Saved count feeds the paging label and the next append.
                this._currentRowCounts = tempCurrentRowCounts;
            }
            else if (dataSource is System.Collections.IList)
            {
                // For lists, the element type is taken from the first non-null item and used for
                // every row.
                System.Collections.IList datalist = dataSource as System.Collections.IList;
                // Null until a non-null element is seen; BindRowData can also work the type out
                // itself.
                Type objType = null;
                foreach (object row in datalist)
                {
                    if (_isShowRowNum)
                    {
                        grid1.Cell(tempRowIndex, _rowNumColIndex).Text = tempCurrentRowCounts.ToString();
                    }
                    if (objType == null && row != null)
                    {
                        objType = row.GetType();
                    }
                    if (row != null)
                    {
                        tempCurrentRowCounts++;
                        try
                        {
                            //绑定数据源
                            BindRowData(tempRowIndex, objType, row);
                        }
                        catch (Exception ex)
                        {
                            this.IsBindingDataSource = false;
                            LogUtil.Error("BMGrid绑定数据源发生错误,IList类型数据", ex);
                            throw;
                        }
                    }
                    tempRowIndex++;
                }
                this._currentRowCounts = tempCurrentRowCounts;
            }
            else
            {
                // Other source types are rejected after the grid state is restored.
                this.AfterFillData();
                throw new Exception("数据源暂只支持IList和DataTable类型");
            }
            //重新计算小计
            RefreshSubtotal(false);
            // Runs after the subtotal row has been recomputed over the grown data.
            this.AfterFillData();
        }

        /// <summary>
        /// 添加一行数据
        /// </summary>
        /// <param name="rowData">行数据对象</param>
        /// <param name="cellDatas">各列显示的文本</param>
        public void AddRow(object rowData, string[] cellDatas)
        {
            // Binds one row from ready-made display strings instead of reading values from
            // rowData.
            grid1.AutoRedraw = false;
            if (!IsInited)
            {
                InitDgv();
            }
            this.panelNoData.Visible = false;
            // cellDatas is indexed by ColumnDic key, so it needs at least one entry per column.
            if (cellDatas.Length < this.ColumnDic.Count)
            {
                throw new ArgumentOutOfRangeException("cellDatas", "参数cellDatas数组长度必须大于等于Grid列数量");
            }
            // For example, with a subtotal row the new row goes just above it.
            int endRowIndex = this.GetEndRowIndex();
            int newRowIndex = endRowIndex + 1;
            // When the last row is data, a row is appended; otherwise one is inserted before the
            // footer rows.
            if (endRowIndex == grid1.Rows - 1)
            {
                grid1.AddItem("", true);
            }
            else
            {
                grid1.InsertRow(newRowIndex, 1);
            }
            // The key is set first so GetRowData can return rowData for this row.
            this.SetRowKeyData(newRowIndex, rowData);
            if (_isShowRowNum)
            {
                // The number is the data-object count after adding this one: with three rows
                // already stored, the new row shows 4.
                grid1.Cell(newRowIndex, _rowNumColIndex).Text = _rowDataDic.Count.ToString();
            }
            // Key k's text goes into consecutive grid columns starting at the first data column.
            int bindColIndex = this._dataColBeginIndex;
            this.ColumnDic.Keys.ToList().ForEach(k =>
            {
                grid1.Cell(newRowIndex, bindColIndex).Text = cellDatas[k];
                bindColIndex++;
            });
            // Redraw is re-enabled, but the grid lock is not changed here.
            grid1.AutoRedraw = true;
            grid1.Refresh();
        }

        /// <summary>
        /// 合并数据源，暂时只支持DataSet、DataTable、DataView类型,转为DataTable对象
        /// </summary>
        /// <param name="dataSource"></param>
        private void DataSourceMerge(object dataSource)
        {
            // Folds appended rows into the stored DataSource so it keeps describing every row
            // shown. The stored source must be of the same kind, or the cast throws
            // InvalidCastException.
            if (dataSource is DataSet)
            {
                if (dataSource != null)
                {
                    // For a DataSet only the first table takes part.
                    DataTable addRangeTable = ((DataSet)dataSource).Tables[0];
                    ((DataSet)this.DataSource).Tables[0].Merge(addRangeTable, true);
                }
            }
            else if (dataSource is DataTable)
            {
                // Merge with preserveChanges true adds the new rows to the stored table.
                DataTable dt = dataSource as DataTable;
                ((DataTable)this.DataSource).Merge(dt, true);
            }
            else if (dataSource is DataView)
            {
                DataTable addRangeTable = ((DataView)dataSource).ToTable();
                ((DataView)this.DataSource).ToTable().Merge(addRangeTable, true);
            }
        }

        /// <summary>
        /// 通过数据源获取DataTable对象，如果dataSource不是DataSet、DataTable、DataView，则返回null
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        private static DataTable DataSourceToTable(object dataSource)
        {
            // Returns null for anything that is not a DataSet, DataTable or DataView, so callers
            // fall through to the IList path.
            DataTable dt = null;
            if (dataSource is DataSet)
            {
                if (dataSource != null)
                {
                    // Only the first table of a DataSet is bound.
                    dt = ((DataSet)dataSource).Tables[0];
                }
            }
            else if (dataSource is DataTable)
            {
                // Bound as is, so the stored objects are the table's own DataRow instances.
                dt = dataSource as DataTable;
            }
            else if (dataSource is DataView)
            {
                // ToTable builds a new table, so the DataRow objects stored for each row belong to
                // that copy and not to the view's table.
                dt = ((DataView)dataSource).ToTable();
            }
            return dt;
        }

        /// <summary>
        /// 获取数据源行数，暂不支持非DataSet、DataTable、DataView、List类型
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        private static int GetDataSourceCount(object dataSource)
        {
            // A null source counts as zero rows.
            if (dataSource == null)
            {
                return 0;
            }
            // Tabular sources are counted by rows of the resolved table.
            DataTable dt = DataSourceToTable(dataSource);

            if (dt != null)
            {
                return dt.Rows.Count;
            }
            // Lists are counted by Count; any other type counts as zero.
            if (dataSource is System.Collections.IList)
            {
                System.Collections.IList list = dataSource as System.Collections.IList;
                if (list != null)
                {
                    return list.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// 自动合并开启了自动合并的列中相同值的行
        /// </summary>
        private void AutoMergeRow()
        {
            // Merges vertical runs of equal text in columns whose definition has IsAutoMerge.
            // SetDataSource calls it before adding footer rows, so only header and data rows exist
            // then.
            if (!_isAutoMergeRow)
            {
                return;
            }
            // Stops before the filler column. The key column has no definition, so the ContainsKey
            // checks below skip it.
            int lastDataColIndex = _isAddEndEmptyColumn ? grid1.Cols - 1 : grid1.Cols;
            // With a group column, merging only happens inside stretches of rows that share the
            // same group value.
            if (!string.IsNullOrWhiteSpace(_mergeGroupColumn))
            {
                // A group column name that matches no definition disables auto-merge altogether.
                if (this.ColumnDic.FirstOrDefault(o => o.Value.Name.Equals(_mergeGroupColumn)).Value == null)
                {
                    return;
                }
                int groupColIndex = this.GetColumnIndex(_mergeGroupColumn);
                // No first data cell means no data rows, so there is nothing to merge.
                if (grid1.Cell(_dataRowBeginIndex, groupColIndex) == null)
                {
                    return;
                }
                //按分组列的相同值划分行区间
                List<SpanData<int>> groupSpans = new List<SpanData<int>>();
                // Splits the rows into runs of equal group value. For example, values A,A,B,B,B in
                // rows 1 to 5 give spans (1,2) and (3,5).
                string groupValue = grid1.Cell(_dataRowBeginIndex, groupColIndex).Text;
                int groupBeginRowIndex = _dataRowBeginIndex;
                // Starts from the second data row, comparing each row with the current run's
                // value.
                for (int i = _dataRowBeginIndex + 1; i < grid1.Rows; i++)
                {
                    if (!string.Equals(groupValue, grid1.Cell(i, groupColIndex).Text))
                    {
                        groupValue = grid1.Cell(i, groupColIndex).Text;
                        // Runs of a single row are not recorded, since there is nothing to merge
                        // in them.
                        if (groupBeginRowIndex != i - 1)
                        {
                            groupSpans.Add(new SpanData<int>(groupBeginRowIndex, i - 1));
                        }
                        groupBeginRowIndex = i;
                    }
                }
                // The last run has no following change to close it, so it is added here when it
                // spans more than one row.
                string lastGroupValue = grid1.Cell(grid1.Rows - 1, groupColIndex).Text;
                if (string.Equals(groupValue, lastGroupValue) && groupBeginRowIndex != grid1.Rows - 1)
                {
                    groupSpans.Add(new SpanData<int>(groupBeginRowIndex, grid1.Rows - 1));
                }
                //在每个区间内合并自动合并列的相同值
                groupSpans.ForEach(span =>
                {
                    // Inside each span, each auto-merge column is merged separately.
                    for (int c = _dataColBeginIndex; c < lastDataColIndex; c++)
                    {
                        int mydicIndex = c - _dataColBeginIndex;
                        // Columns without a definition, or not marked IsAutoMerge, keep their
                        // cells.
                        if (!this.ColumnDic.ContainsKey(mydicIndex) || !this.ColumnDic[mydicIndex].IsAutoMerge)
                        {
                            continue;
                        }
                        // Tracks the start of the current run of equal text inside this span.
                        int mergeBeginRowIndex = span.Min;
                        string cellValue = grid1.Cell(mergeBeginRowIndex, c).Text;
                        // When the text changes, the finished run above is merged; a one-row run
                        // merges a single cell.
                        for (int r = span.Min; r <= span.Max; r++)
                        {
                            if (!string.Equals(cellValue, grid1.Cell(r, c).Text))
                            {
                                this.MergeColumnRows(mergeBeginRowIndex, r - 1, c, mydicIndex);
                                cellValue = grid1.Cell(r, c).Text;
                                mergeBeginRowIndex = r;
                            }
                        }
                        // Closes the final run, which reaches the end of the span.
                        if (string.Equals(cellValue, grid1.Cell(span.Max, c).Text))
                        {
                            this.MergeColumnRows(mergeBeginRowIndex, span.Max, c, mydicIndex);
                        }
                    }
                });
            }
            else
            {
                // Without a group column, each auto-merge column is merged over all data rows.
                for (int c = _dataColBeginIndex; c < lastDataColIndex; c++)
                {
                    // A missing first data cell ends the whole merge pass, not just this column.
                    if (grid1.Cell(_dataRowBeginIndex, c) == null)
                    {
                        return;
                    }
                    int mydicIndex = c - _dataColBeginIndex;
                    if (!this.ColumnDic.ContainsKey(mydicIndex) || !this.ColumnDic[mydicIndex].IsAutoMerge)
                    {
                        continue;
                    }
                    // Same run logic as the grouped branch, over every row from the first data row
                    // to the last.
                    int mergeBeginRowIndex = _dataRowBeginIndex;
                    string cellValue = grid1.Cell(_dataRowBeginIndex, c).Text;
                    for (int r = _dataRowBeginIndex; r < grid1.Rows; r++)
                    {
                        if (!string.Equals(cellValue, grid1.Cell(r, c).Text))
                        {
                            this.MergeColumnRows(mergeBeginRowIndex, r - 1, c, mydicIndex);
                            cellValue = grid1.Cell(r, c).Text;
                            mergeBeginRowIndex = r;
                        }
                    }
                    // Closes the final run at the last row.
                    if (string.Equals(cellValue, grid1.Cell(grid1.Rows - 1, c).Text))
                    {
                        this.MergeColumnRows(mergeBeginRowIndex, grid1.Rows - 1, c, mydicIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 合并某列中指定的行区间，合并前解锁该列，合并后恢复其只读设置
        /// </summary>
        private void MergeColumnRows(int firstRowIndex, int lastRowIndex, int colIndex, int mydicIndex)
        {
            // Merging needs the column unlocked; the lock is put back from the definition
            // afterwards.
            if (grid1.Column(colIndex).Locked)
            {
                grid1.Column(colIndex).Locked = false;
            }
            // Merges one column's cells from firstRowIndex to lastRowIndex.
            grid1.Range(firstRowIndex, colIndex, lastRowIndex, colIndex).Merge();
            // mydicIndex must be a key in ColumnDic; both callers check this first.
            grid1.Column(colIndex).Locked = this.ColumnDic[mydicIndex].IsReadOnly;
        }

        #endregion

        #region  绘图相关

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="column">自定义列信息</param>
        public void AddColumn(BMGridColumn column)
        {
            // The key is the current count, so keys run 0, 1, 2... in the order columns are added.
            ColumnDic.Add(ColumnDic.Count, column);
            // Forces InitDgv to rebuild the grid columns before the next bind or merge.
            this.IsInited = false;
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        public void AddColumn(string name, string headerText)
        {
            this.AddColumn(new BMGridColumn(name, headerText));
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="data">数据值自定义函数</param>
        public void AddColumn(string name, string headerText, Func<object, object> data)
        {
            this.AddColumn(new BMGridColumn(name, headerText, data));
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="width">列宽</param>
        public void AddColumn(string name, string headerText, int width)
        {
            // The named-argument overloads below build the same definition with more properties
            // set.
            this.AddColumn(new BMGridColumn(name, headerText) { Width = width });
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="width">列宽</param>
        /// <param name="data">数据值自定义函数</param>
        public void AddColumn(string name, string headerText, int width, Func<object, object> data)
        {
            this.AddColumn(new BMGridColumn(name, headerText, data) { Width = width });
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="width">列宽</param>
        /// <param name="data">数据值自定义函数</param>
        /// <param name="isReadOnly">是否只读</param>
        public void AddColumn(string name, string headerText, int width, Func<object, object> data, bool isReadOnly)
        {
            this.AddColumn(new BMGridColumn(name, headerText, data) { Width = width, IsReadOnly = isReadOnly });
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="data">数据值自定义函数</param>
        /// <param name="decimalLength">小数位数，大于0的整数</param>
        public void AddColumn(string name, string headerText, Func<object, object> data, int decimalLength)
        {
            // Numeric overloads that take a decimal length set IsSplit, which gives the column a
            // Number mask in CreateColumns.
            AddColumn(new BMGridNumericColumn() { Name = name, HeaderText = headerText, Data = data, DecimalLength = decimalLength, IsSplit = true, });
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="width">列宽</param>
        /// <param name="data">数据值自定义函数</param>
        /// <param name="decimalLength"></param>
        /// <param name="isNeedSum">是否需要计算合计</param>
        public void AddColumn(string name, string headerText, int width, Func<object, object> data, int decimalLength, bool isNeedSum)
        {
            // IsNeedSum makes RefreshSubtotal add this column into the subtotal row.
            AddColumn(new BMGridNumericColumn() { Name = name, HeaderText = headerText, Data = data, DecimalLength = decimalLength, IsNeedSum = isNeedSum, IsSplit = true, Width = width });
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="width">列宽</param>
        /// <param name="data">数据值自定义函数</param>
        /// <param name="decimalLength"></param>
        /// <param name="isNeedSum">是否需要计算合计</param>
        /// <param name="zeroString">如果为非空字符串并且值为零，显示的字符串</param>
        public void AddColumn(string name, string headerText, int width, Func<object, object> data, int decimalLength, bool isNeedSum, string zeroString)
        {
            // ZeroOrEmptyString replaces the text of cells whose value converts to zero in
            // BindCellData.
            AddColumn(new BMGridNumericColumn() { Name = name, HeaderText = headerText, Data = data, DecimalLength = decimalLength, IsNeedSum = isNeedSum, IsSplit = true, Width = width, ZeroOrEmptyString = zeroString });
        }

        /// <summary>
        /// 添加列信息
        /// </summary>      
        /// <param name="name">列名称</param>
        /// <param name="headerText">列头题目</param>
        /// <param name="data">数据值自定义函数</param>
        /// <param name="decimalLength"></param>
        /// <param name="isNeedSum">是否需要计算合计</param>
        public void AddColumn(string name, string headerText, Func<object, object> data, int decimalLength, bool isNeedSum)
        {
            AddColumn(new BMGridNumericColumn() { Name = name, HeaderText = headerText, Data = data, DecimalLength = decimalLength, IsNeedSum = isNeedSum, IsSplit = true });
        }

        /// <summary>
        /// 另外：只需要设置IsNeedSum，CanBeZero，AllowNegative三个属性
        /// </summary>
        /// <param name="name"></param>
        /// <param name="headerText"></param>
        /// <param name="isNeedSum"></param>
        /// <param name="decimalLength"></param>
        /// <param name="isHideDefault"></param>
        public void AddNumericColumn(string name, string headerText, bool isNeedSum = false, int decimalLength = 2, bool isHideDefault = false)
        {
            // Unlike the overloads above, IsSplit is not set here, so the column keeps the
            // definition's own default.
            this.AddColumn(new BMGridNumericColumn()
            {
                Name = name,
                HeaderText = headerText,
                IsNeedSum = isNeedSum,
                DecimalLength = decimalLength,
                IsHideDefault = isHideDefault
            });
        }

        /// <summary>
        /// 添加菜数统计列
        /// </summary>
        /// <param name="name">列属性名称</param>
        /// <param name="headerText">列头题目</param>
        public void AddDishNumColumn(string name, string headerText)
        {
            // IsDishNumColumn makes BindCellData format values with CommonUtil.ToFixDishNum and
            // RefreshSubtotal sum the column.
            this.AddColumn(new BMGridColumn()
            {
                Name = name,
                HeaderText = headerText,
                Width = 80,
                IsDishNumColumn = true,
                DefaultAlignMent = AlignmentEnum.RightCenter
            });
        }

        /// <summary>
        /// 获取当前行键索引
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private string GetRowKey(int rowIndex)
        {
            // Rows that were never bound, such as blank, subtotal and total rows, have an empty
            // key.
            string rowKey = string.Empty;
            // The key lives in a hidden grid cell, so it moves with the row when FlexCell sorts or
            // deletes rows.
            FlexCell.Cell keyCell = grid1.Cell(rowIndex, _rowKeyColIndex);
            if (keyCell != null)
            {
                rowKey = keyCell.Text;
            }
            return rowKey;
        }

        /// <summary>
        /// 获取对应索引的行对象
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public object GetRowData(int rowIndex)
        {
            // Returns null for rows with no key, or whose key is not in _rowDataDic.
            object rowData = null;
            if (_rowDataDic == null || _rowDataDic.Count == 0)
            {
                return rowData;
            }
            // Goes through the hidden key cell rather than _rowKeyDic, so the result stays correct
            // even when that map is stale.
            string rowKey = GetRowKey(rowIndex);
            if (!string.IsNullOrWhiteSpace(rowKey) && _rowDataDic.ContainsKey(rowKey))
            {
                rowData = _rowDataDic[rowKey];
            }
            return rowData;
        }

        /// <summary>
        /// 获取对应索引的泛型行对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public T GetRowData<T>(int rowIndex)
        {           
            // A direct cast: a missing row gives null for reference types, and unboxing that null
            // for a value type throws NullReferenceException.
            return (T)GetRowData(rowIndex);
        }

        /// <summary>
        /// 获取数据行对象列表
        /// </summary>
        /// <returns></returns>
        public List<T> GetRowData<T>()
        {
            if (_rowDataDic == null || _rowDataDic.Count == 0)
            {
                return new List<T>();
            }
            // Uses the dictionary's enumeration order, not necessarily grid row order, and skips
            // rows whose stored object is null.
            return _rowDataDic.Where(g => g.Value != null).Select(o => (T)o.Value).ToList();
        }

        /// <summary>
        /// 获取数据行对象列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Dictionary<int, T> GetRowDataDictionary<T>()
        {
            // Keys are grid row indices, and entries are in row order, from the first data row to
            // the last row.
            Dictionary<int, T> pageIndexDic = new Dictionary<int, T>();
            if (_rowDataDic == null || _rowDataDic.Count == 0)
            {
                return pageIndexDic;
            }
            for (int i = _dataRowBeginIndex; i <= grid1.Rows - 1; i++)
            {                
                // Footer and blank rows have no key, so they give the default value and are
                // skipped.
                T row = GetRowData<T>(i);
                if (row != null)
                {
                    pageIndexDic.Add(i,row);
                }
            }
            return pageIndexDic;
        }

        /// <summary>
        /// 获取集合行数
        /// </summary>
        /// <returns></returns>
        public int GetRowDataCount()
        {
            // Counts stored row objects, including null ones stored by AddRow.
            if (_rowDataDic != null)
            {
                return _rowDataDic.Count;
            }
            return 0;
        }

        /// <summary>
        /// 获取或设置选中行索引列表
        /// </summary>
        public int[] CheckedRowIndexs
        {
            // Checked rows are those whose checkbox cell text is "1". The result is empty when no
            // checkbox column is shown.
            get
            {
                List<int> indexs = new List<int>();
                if (_isShowCheckBox)
                {
                    for (int i = _dataRowBeginIndex; i < grid1.Rows; i++)
                    {
                        if (grid1.Cell(i, _chkColIndex) != null && "1".Equals(grid1.Cell(i, _chkColIndex).Text))
                        {
                            indexs.Add(i);
                        }
                    }
                }
                return indexs.ToArray();
            }
            // Setting checks exactly the given row indices and clears all the others.
            set
            {
                if (!_isShowCheckBox)
                {
                    return;
                }
                for (int i = _dataRowBeginIndex; i < grid1.Rows; i++)
                {
                    // Locked rows, such as the subtotal and total rows that RefreshSubtotal and
                    // SetTotalRowData lock, keep their cells.
                    if (grid1.Row(i).Locked)
                    {
                        continue;
                    }
                    // Writes "1" or "0", the same encoding the getter and grid1_CellChange read.
                    grid1.Cell(i, _chkColIndex).Text = value.Contains(i) ? "1" : "0";
                }
            }
        }

        /// <summary>
        /// 获取选取行数据列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetCheckedRowData<T>()
        {
            List<T> lst = new List<T>();
            if (_rowDataDic == null || _rowDataDic.Count == 0)
            {
                return lst;
            }
            // Checked rows are read through CheckedRowIndexs, so this is empty without a checkbox
            // column.
            if (_isShowCheckBox && _rowDataDic != null && _rowDataDic.Count > 0)
            {
                int[] rowIndexs = this.CheckedRowIndexs;
                if (rowIndexs.Length != 0)
                {
                    Array.ForEach(rowIndexs, index =>
                    {
                        // Unlike GetSelectRowData, rows without data are not filtered out, so the
                        // list can hold nulls.
                        lst.Add(GetRowData<T>(index));
                    });
                }
            }
            return lst;
        }

        /// <summary>
        /// 获取选择的行数
        /// 单选模式下此方法返回值为小于等于1，多选模式下返回多行
        /// </summary>
        /// <returns></returns>
        public int GetSelectRowCount()
        {
            // Counts the selected row span, after clamping to the data rows.
            int[] rowIndexs = this.GetSelectRowIndexs();
            if (rowIndexs != null)
            {
                return rowIndexs.Length;
            }
            return 0;
        }

        /// <summary>
        /// 获取当前选中数据行的第一行索引
        /// 若没有选中数据行则为-1
        /// </summary>
        /// <returns></returns>
        public int GetFirstSelectRowIndex()
        {
            // -1 when nothing is selected or the selection lies in the header.
            int[] rowIndexs = this.GetSelectRowIndexs();
            if (rowIndexs != null && rowIndexs.Length > 0)
            {
                return rowIndexs.First();
            }
            return -1;
        }

        /// <summary>
        /// 获取选择行索引列表
        /// </summary>
        /// <returns></returns>
        public int[] GetSelectRowIndexs()
        {
            // Null when the grid has no selection; callers check for this.
            if (grid1.Selection == null)
            {
                return null;
            }
            // Only the selection's first and last rows are used, as one span.
            int tmpBeginSelectRowIndex = grid1.Selection.FirstRow;
            int tmpEndSelectRowIndex = grid1.Selection.LastRow;
            // Clamps the start to the first data row. For example, selecting rows 0 to 3 with one
            // header row gives [1, 2, 3]. Footer rows in the selection are kept.
            int startColidx = Math.Max(tmpBeginSelectRowIndex, this._dataRowBeginIndex);
            List<int> rowIndexs = new List<int>();
            for (int i = startColidx; i <= tmpEndSelectRowIndex; i++)
            {
                rowIndexs.Add(i);
            }
            return rowIndexs.ToArray();
        }

        /// <summary>
        /// 获取当前范围选中的第一行的数据对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetFirstSelectRowData<T>()
        {
            // default(T) when nothing is selected.
            T selectRow = default(T);
            int[] rowIndexs = this.GetSelectRowIndexs();
            if (rowIndexs != null && rowIndexs.Length > 0)
            {
                selectRow = GetRowData<T>(rowIndexs[0]);
            }
            return selectRow;
        }

        /// <summary>
        /// 获取选择行数据列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetSelectRowData<T>()
        {
            List<T> lst = new List<T>();
            T rData;
            int[] rowIndexs = this.GetSelectRowIndexs();
            if (rowIndexs != null && rowIndexs.Length > 0)
            {
                Array.ForEach(rowIndexs, r =>
                {
                    // Rows without a data object, such as footer or blank rows, are left out.
                    rData = GetRowData<T>(r);
                    if (rData != null)
                    {
                        lst.Add(rData);
                    }
                });
            }
            return lst;
        }
              
        /// <summary>
        /// 获取行数据中的数据行结尾索引（应该是除去了合计行和小计行的集合的最后的索引值）
        /// </summary>
        /// <returns></returns>
        public int GetEndRowIndex()
        {
            // Derived from the flags rather than from the rows that actually exist. For example,
            // 12 rows with subtotal and total flags gives 9.
            int endRowIndex = grid1.Rows - 1;
            if (_isShowSubtotalRow)
            {
                endRowIndex--;
            }
            if (_isShowTotalRow)
            {
                endRowIndex--;
            }
            return endRowIndex;
        }

        /// <summary>
        /// 创建没有数据的提示行
        /// </summary>
        private void CreateNoDataRow()
        {
            // Positions the overlay panel right below the header rows.
            int h = 0;
            // Top offset is the last header row's height times the header row count; for example
            // 26 pixels times 1 header row places the panel at y = 26.
            h = grid1.Row(this._dataRowBeginIndex - 1).Height * this._dataRowBeginIndex;
            Point point = new Point(1, h);
            // Slightly narrower than the grid so the grid's border stays visible around the
            // overlay.
            this.panelNoData.Width = this.grid1.Width - 2;
            this.panelNoData.Height = 29;
            this.panelNoData.BorderStyle = BorderStyle.None;
            this.panelNoData.Visible = true;
            this.panelNoData.Location = point;
            //强制刷新控件，这一步不强制刷新的话，在循环内读取数据时，会出现创建的提示行会盖住数据行的问题。
            Application.DoEvents();
        }

        /// <summary>
        /// 将行对象绑定到指定行
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="data"></param>
        public void Bind(int rowIndex, object data)
        {
            // Passing no type makes BindRowData use rowData's runtime type. The row keeps its key,
            // or gets a new one, and its stored object is replaced.
            this.BindRowData(rowIndex, null, data);
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化DataGridView实例
        /// </summary>
        public BMGrid()
            : base()
        {
            InitializeComponent();
            // ColumnDic must exist before any AddColumn call, so it is created right after the
            // designer setup.
            this.ColumnDic = new Dictionary<int, BMGridColumn>();
            this.IsInited = false;
            this.IgnoreFunData = false;
            // Runs the setter with its default false: hides the paging panel and docks the grid to
            // fill.
            this.IsShowPagingBar = this._isShowPagingBar;
            // Keeps FlexCell's own active-cell colour so IsActiveCellUseSectionBgColor can switch
            // back to it.
            this._defaultActiveCellBgColor = this.grid1.BackColorActiveCellSel;
        }

        #endregion

        #region 分页及绘图相关

        /// <summary>
        /// Handles all four page buttons. It moves the page index and raises PagingEvent; the grid
        /// does not reload itself, so the handler has to call SetDataSource.
        /// </summary>
        private void BMDataGridViewButtonClick(object sender, EventArgs e)
        {
            if (sender.Equals(this.btnPrevFirst))
            {
                this._currentPageIndex = 1;
            }
            else if (sender.Equals(this.btnPrev))
            {
                // No range check here: InitPageBar disables Prev and First on page 1 and Next and
                // Last on the last page.
                this._currentPageIndex--;
            }
            else if (sender.Equals(this.btnNext))
            {
                this._currentPageIndex++;
            }
            else if (sender.Equals(this.btnLast))
            {
                // Last goes to PageCount, which can be 0 when TotalRecords is 0, but that case
                // leaves the button disabled.
                this._currentPageIndex = this.PageCount;
            }
            // The event carries the page index already moved, and the same value is used for row
            // numbering in the following SetDataSource.
            EventPagingArg pagingArg = new EventPagingArg(this._currentPageIndex);
            if (this.PagingEvent != null)
            {
                this.PagingEvent.Invoke(this, pagingArg);
            }
        }

        /// <summary>
        /// 设置行选中
        /// </summary>
        /// <param name="rowIndex"></param>
        public void SetSelectRowIndex(int rowIndex)
        {
            // Header rows cannot be selected through this method.
            if (rowIndex < this._dataRowBeginIndex)
            {
                return;
            }
            // Stops grid1_LeaveCell from validating the old cell or raising CellLeave while the
            // selection moves in code.
            this._isTempIgnoreCellLeave = true;
            try
            {
                // Selects through hidden column 0; in the default row-select mode this highlights
                // the whole row.
                FlexCell.Range range = grid1.Range(rowIndex, 0, rowIndex, 0);
                if (range != null)
                {
                    range.SelectCells();
                    // The property setter raises SelectionRowChanged when the index changes.
                    if (rowIndex != this._lastSelectionRowIndex)
                    {
                        this.LastSelectionRowIndex = rowIndex;
                    }
                }
            }
            catch
            {
                // Selection failures, such as an index past the last row, are swallowed and the
                // flag below is still cleared.
                ;
            }
            this._isTempIgnoreCellLeave = false;
        }

        /// <summary>
        /// 设置当前行列选中
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        public void SetSelectCell(int rowIndex, int colIndex)
        {
            // Header rows and the prefix columns are skipped.
            if (rowIndex < this._dataRowBeginIndex || colIndex < this._dataColBeginIndex)
            {
                return;
            }
            // Same suppression of LeaveCell handling as SetSelectRowIndex.
            this._isTempIgnoreCellLeave = true;
            try
            {
                FlexCell.Range range = grid1.Range(rowIndex, colIndex, rowIndex, colIndex);
                if (range != null)
                {
                    range.SelectCells();
                    if (rowIndex != this._lastSelectionRowIndex)
                    {
                        this.LastSelectionRowIndex = rowIndex;
                    }
                    if (colIndex != this._lastSelectionColIndex)
                    {
                        this.LastSelectionColIndex = colIndex;
                    }
                }
            }
            catch
            {
                ;
            }
            this._isTempIgnoreCellLeave = false;
        }
       
        /// <summary>
        /// 重新选择之前选定行
        /// </summary>
        public void ReSelectRow()
        {
            // Restores the row remembered at the last reload or click. Falls back to the first
            // data row.
            if (this._beforeReloadDataSourceSelectRowIndex >= this._dataRowBeginIndex)
            {
                this.SetSelectRowIndex(this._beforeReloadDataSourceSelectRowIndex);
            }
            else
            {
                this.SetSelectRowIndex(this._dataRowBeginIndex);
            }
        }

        /// <summary>
        /// 重新选择之前选定行列
        /// </summary>
        public void ReSelectCell()
        {
            // Needs both remembered indices inside the data area; otherwise it selects the first
            // data cell.
            if (this._beforeReloadDataSourceSelectRowIndex >= this._dataRowBeginIndex && this._beforeReloadDataSourceSelectColIndex >= this._dataColBeginIndex)
            {
                this.SetSelectCell(this._beforeReloadDataSourceSelectRowIndex, this._beforeReloadDataSourceSelectColIndex);
            }
            else
            {
                this.SetSelectCell(this._dataRowBeginIndex, this._dataColBeginIndex);
            }
            // Focus lets keyboard input go straight to the reselected cell.
            grid1.Focus();
        }

        /// <summary>
        /// 设置指定范围选中
        /// </summary>
        /// <param name="firstRowIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="endRowIndex"></param>
        /// <param name="endColumnIndex"></param>
        public void SetRangeSelect(int firstRowIndex, int firstColumnIndex, int endRowIndex, int endColumnIndex)
        {
            // Column indices are raw grid indices; only the start row is checked.
            if (firstRowIndex < this._dataRowBeginIndex)
            {
                return;
            }
            FlexCell.Range range = grid1.Range(firstRowIndex, firstColumnIndex, endRowIndex, endColumnIndex);
            if (range != null)
            {
                range.SelectCells();
            }
        }

        /// <summary>
        /// 设置指定范围选中
        /// </summary>
        /// <param name="firstRowIndex"></param>
        /// <param name="firstColumnName"></param>
        /// <param name="endRowIndex"></param>
        /// <param name="endColumnName"></param>
        public void SetRangeSelect(int firstRowIndex, string firstColumnName, int endRowIndex, string endColumnName)
        {
            if (firstRowIndex < this._dataRowBeginIndex)
            {
                return;
            }
            // Names go through GetColumnIndex, so an unknown name yields -1 for that end of the
            // range.
            int firstColumnIndex = this.GetColumnIndex(firstColumnName);
            int endColumnIndex = this.GetColumnIndex(endColumnName);
            FlexCell.Range range = grid1.Range(firstRowIndex, firstColumnIndex, endRowIndex, endColumnIndex);
            if (range != null)
            {
                range.SelectCells();
            }
        }

        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="dataSource">数据源IList 类型的对象</param>
        public void SetDataSource(object dataSource)
        {
            // Page 1, zero records, no totals and no padding rows, which leaves the paging label
            // at "0/0".
            this.SetDataSource(1, 0, dataSource, null, -1);
        }
        
        /// <summary>
        /// Keeps the "no data" overlay enabled and adds no padding rows.
        /// </summary>
        public void SetDataSource(int pgIndex, int recordCount, object dataSource)
        {
            this.SetDataSource(pgIndex, recordCount, dataSource, null);
        }

        /// <summary>
        /// 重置数据源
        /// </summary>
        /// <param name="pgIndex"></param>
        /// <param name="recordCount"></param>
        /// <param name="dataSource"></param>
        /// <param name="totalRowData"></param>
        public void SetDataSource(int pgIndex, int recordCount, object dataSource, Dictionary<string, object> totalRowData)
        {
            // -1 padding rows means none are added.
            this.SetDataSource(pgIndex, recordCount, dataSource, totalRowData, -1);
        }

        /// <summary>
        /// Defaults isShowNoDataPanel to true.
        /// </summary>
        public void SetDataSource(int pgIndex, int recordCount, object dataSource, Dictionary<string, object> totalRowData, int addEmptyRowCount)
        {
            this.SetDataSource(pgIndex, recordCount, dataSource, totalRowData, addEmptyRowCount, true);
        }

        /// <summary>
        /// Handles an empty source, either by stepping the pager back a page or by padding with
        /// blank rows or showing the overlay.
        /// </summary>
        private void SetDataSourceWhenEmpty(int addEmptyRowCount, bool isShowNoDataPanel)
        {
            // An empty page beyond the first usually means the records on it are gone, for example
            // after deletes.
            if (this.CurrentPageIndex > 1)
            {
                if (this.PagingEvent != null)
                {
                    // At or past the last page, the pager steps back one page and PagingEvent asks
                    // the caller to load it.
                    if (this.CurrentPageIndex >= this.PageCount)
                    {
                        this.CurrentPageIndex--;
                        EventPagingArg pagingArg = new EventPagingArg(this._currentPageIndex);
                        this.PagingEvent.Invoke(this, pagingArg);
                    }
                }
                // With padding requested, blank rows replace the overlay and the counters reset to
                // page 1 of nothing.
                if (addEmptyRowCount > 0)
                {
                    // Same blank-row text as AddEmptyRow.
                    string colStrings = string.Join("\t", new string(' ', grid1.Cols));
                    for (int i = 0; i < addEmptyRowCount; i++)
                    {
                        grid1.AddItem(colStrings, true);
                    }
                    this.RefreshRowNum();
                    grid1.AutoRedraw = true;
                    grid1.Locked = _isReadonly;
                    grid1.Refresh();
                    // TotalRecords is set after the count so InitPageBar shows "0/0" with zero
                    // rows on the page.
                    this._currentRowCounts = 0;
                    this.TotalRecords = 0;
                    this.CurrentPageIndex = 1;
                    return;
                }
            }
            // The overlay is shown only when padding was not requested.
            if (isShowNoDataPanel && addEmptyRowCount < 1)
            {
                CreateNoDataRow();
                grid1.AutoRedraw = true;
                grid1.Locked = _isReadonly;
                grid1.Refresh();
                this._currentRowCounts = 0;
                this.TotalRecords = 0;
                this.CurrentPageIndex = 1;
                return;
            }
        }

        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="pgIndex">当前页索引，如果为-1则不变</param>
        /// <param name="recordCount">总记录数如果为-1则不变</param>
        /// <param name="dataSource">数据源IList 类型的对象</param>
        /// <param name="totalRowData">合计列数据列表(合计行数据集合)</param>
        public void SetDataSource(int pgIndex, int recordCount, object dataSource, Dictionary<string, Object> totalRowData, int addEmptyRowCount, bool isShowNoDataPanel)
        {
            // The order matters: BindingSource is raised first with DataSourceBindFlag, then sort
            // arrows are cleared, then the grid is prepared, which calls InitDgv if needed.
            OnBindingSource(new GridBindingSourceEventArgs(this.DataSourceBindFlag));
            this.ClearGridSortFlag();
            // Must run before the dictionaries are cleared, because InitDgv is what creates them
            // on first use.
            this.PrepareFillData();          
            // Every row gets a new key, so the old object map and row map are dropped.
            _rowDataDic.Clear();
            _rowKeyDic.Clear();
            // Unfrozen so the old footer rows can be deleted with everything else.
            grid1.FrozenBottomRows = 0;
            //当前页面数据源记录数
            int currentRowCounts = 0;
            // Next grid row to bind; once the loop ends it is one past the last bound row.
            int bindRowIndex = this._dataRowBeginIndex;
            // One frozen row for each footer flag, applied once the footer rows exist.
            int frozenBottomRowsCount = 0;
            // Remembers the selection for ReSelectRow and grid1_EnterRow, then resets it through
            // the field so no event fires.
            this._beforeReloadDataSourceSelectRowIndex = this._lastSelectionRowIndex;
            this._beforeReloadDataSourceSelectColIndex = this._lastSelectionColIndex;
            this._lastSelectionRowIndex = -1;
            this.LastSelectionRowData = null;
            // Both footers means 2 frozen rows; one of them means 1.
            if (this._isShowSubtotalRow && this._isShowTotalRow)
            {
                frozenBottomRowsCount = 2;
            }
            else if (this._isShowSubtotalRow || this._isShowTotalRow)
            {
                frozenBottomRowsCount = 1;
            }
            try
            {
                // Deletes every row from the first data row down, including old footer rows.
                FlexCell.Range delRange = this.grid1.Range(this._dataRowBeginIndex, this._dataColBeginIndex, this.grid1.Rows - 1, this.grid1.Cols - 1);
                if (delRange != null)
                {
                    delRange.DeleteByRow();
                }
            }
            catch
            {
                // If deleting fails, the grid is cut back to the header rows and to one column
                // past the data start.
                this.grid1.Cols = this._dataColBeginIndex + 1;
                this.grid1.Rows = this._dataRowBeginIndex;
            }
            // A null source still updates the counters and shows the overlay. It returns without
            // AfterFillData, so it restores the lock and redraw itself.
            if (dataSource == null)
            {
                grid1.AutoRedraw = true;
                grid1.Locked = _isReadonly;               
                grid1.Refresh();
                this._currentRowCounts = currentRowCounts;
                this.TotalRecords = recordCount;
                this.CurrentPageIndex = pgIndex;
                // Shown after the grid has been redrawn so the overlay lands on top of it.
                this.CreateNoDataRow();
                this.IsBindingDataSource = false;
                return;
            }
            // Kept for AppendDataSource merges and for the rebind after a rejected column drag.
            this.DataSource = dataSource;
            // Tables take the DataRow path; anything else is tried as an IList.
            DataTable dt = DataSourceToTable(dataSource);
            if (dt != null)
            {
                // An empty table ends the bind the same way as a null source.
                if (dt.Rows.Count <= 0)
                {
                    grid1.AutoRedraw = true;
                    grid1.Locked = _isReadonly;
                    grid1.Refresh();
                    this._currentRowCounts = currentRowCounts;
                    this.TotalRecords = recordCount;
                    this.CurrentPageIndex = pgIndex;
                    this.CreateNoDataRow();
                    this.IsBindingDataSource = false;
                    return;
                }
                if (dt.Rows.Count == 0 && this.CurrentPageIndex > 1)
                {
                    this.SetDataSourceWhenEmpty(addEmptyRowCount, isShowNoDataPanel);
                    return;
                }
                // Counts loop iterations, null rows included.
                int pageDataRowCount = 0;
                // Numbering continues across pages, for example page 3 at 20 per page starts at
                // 41. It uses CurrentPageIndex as it stands before pgIndex is stored at the end;
                // the paging buttons have already moved it before PagingEvent.
                int dataRowNumbering = (this.CurrentPageIndex - 1) * this._pageSize + 1;
                if (dataRowNumbering < 1)
                {
                    dataRowNumbering = 1;
                }
                // Sized to exactly the header plus one row per table row, so the footer rows are
                // appended later.
                grid1.Rows = dt.Rows.Count + this._dataRowBeginIndex;
                foreach (DataRow row in dt.Rows)
                {
                    // The number is written even for null rows.
                    if (this._isShowRowNum)
                    {
                        this.grid1.Cell(bindRowIndex, this._rowNumColIndex).Text = dataRowNumbering.ToString();
                    }
                    pageDataRowCount++;
                    // Null rows are left blank and unkeyed.
                    if (row != null)
                    {
                        currentRowCounts++;
                        try
                        {
                            //绑定数据源
                            BindDataRowData(bindRowIndex, row);
                        }
                        catch (Exception ex)
                        {
                            // The binding flag is cleared before the error is rethrown, so
                            // IsBindingDataSource does not stay true.
                            this.IsBindingDataSource = false;
                            LogUtil.Error("BMGrid绑定数据源发生错误,DataTable类型数据", ex);
                            throw;
                        }
                    }
                    // Advances whether or not the row was bound, keeping grid rows aligned with
                    // source rows.
                    bindRowIndex++;
                    dataRowNumbering++;
                }
                currentRowCounts = bindRowIndex;
            }
            else if (dataSource is System.Collections.IList)
            {
                System.Collections.IList datalist = dataSource as System.Collections.IList;
                if (datalist != null)
                {
                    // An empty list goes through the empty handling, and the loop below then finds
                    // nothing to bind.
                    if (datalist.Count == 0)
                    {
                        this.SetDataSourceWhenEmpty(addEmptyRowCount, isShowNoDataPanel);
                    }
                    // Taken from the first non-null element and reused for all rows.
                    Type objType = null;
                    int dataRowNumbering = (this.CurrentPageIndex - 1) * this._pageSize + 1;
                    if (dataRowNumbering < 1)
                    {
                        dataRowNumbering = 1;
                    }
                    // Same exact sizing as the table path.
                    grid1.Rows = datalist.Count + this._dataRowBeginIndex;
                    foreach (object row in datalist)
                    {
                        if (this._isShowRowNum)
                        {
                            this.grid1.Cell(bindRowIndex, this._rowNumColIndex).Text = dataRowNumbering.ToString();
                        }
                        if (objType == null && row != null)
                        {
                            objType = row.GetType();
                        }
                        // Only non-null elements count towards the page's record count.
                        if (row != null)
                        {
                            currentRowCounts++;
                        }
                        if (row != null)
                        {
                            try
                            {
                                //绑定数据源
                                BindRowData(bindRowIndex, objType, row);
                            }
                            catch (Exception ex)
                            {
                                this.IsBindingDataSource = false;
                                LogUtil.Error("BMGrid绑定数据源发生错误,IList类型数据", ex);
                                throw;
                            }
                        }
                        bindRowIndex++;
                        dataRowNumbering++;
                    }
                }
            }
            else
            {
                // DataSet, DataTable, DataView and IList are the only supported source kinds.
                this.IsBindingDataSource = false;
                throw new Exception("数据源暂只支持IList和DataTable类型");
            }
            //自动合并行
            if (bindRowIndex > this._dataRowBeginIndex)
            {
                // Merging happens before the footers are appended, so the subtotal and total rows
                // never merge with data.
                this.AutoMergeRow();
            }
            //重新计算小计
            this.RefreshSubtotal(true);
            //绑定合计行数据
            this.SetTotalRowData(true, totalRowData);

            //添加空行
            if (addEmptyRowCount > 0)
            {
                // With footers present, padding goes above them; otherwise rows are appended.
                if (frozenBottomRowsCount > 0)
                {
                    // Uses the grid's current FrozenBottomRows, which is still 0 at this point.
                    this.grid1.InsertRow(this.grid1.Rows - this.grid1.FrozenBottomRows - 1, addEmptyRowCount);
                    bindRowIndex += addEmptyRowCount;
                }
                else
                {
                    // Each blank row is appended and counted towards bindRowIndex.
                    for (int i = 0; i < addEmptyRowCount; i++)
                    {
                        this.grid1.AddItem(new string('\t', grid1.Cols), false);
                        bindRowIndex++;
                    }
                }
                // Freezing before renumbering lets RefreshRowNum skip the footer rows.
                this.grid1.FrozenBottomRows = frozenBottomRowsCount;
                // The blank rows are numbered too. RefreshRowNum counts from 1, which replaces the
                // page offset used above.
                this.RefreshRowNum();
            }
            // Applied again for the case where no padding was requested.
            this.grid1.FrozenBottomRows = frozenBottomRowsCount;
            this._currentRowCounts = currentRowCounts;
            // The TotalRecords setter runs InitPageBar, which redraws buttons and labels with the
            // new count.
            this.TotalRecords = recordCount;
            // Stored after the page bar refresh; that refresh does not see this value.
            this.CurrentPageIndex = pgIndex;
            // Overlay only when no data row and no padding row was added.
            if (isShowNoDataPanel && bindRowIndex == this._dataRowBeginIndex)
            {
                this.CreateNoDataRow();
            }
            // Restores the lock and redraw and reattaches EnterRow.
            this.AfterFillData();
        }

        /// <summary>
        /// 重新计算小计
        /// </summary>
        public void RefreshSubtotal()
        {
            // The public form rewrites the existing subtotal row in place.
            this.RefreshSubtotal(false);
        }

        /// <summary>
        /// 重新计算小计
        /// </summary>
        /// <param name="isCreateSubtole"></param>
        private void RefreshSubtotal(bool isCreateSubtole)
        {
            // Does nothing unless the subtotal row is enabled.
            if (!_isShowSubtotalRow)
            {
                return;
            }
            // Number of footer rows expected, used to find where the data ends.
            int lastDataRowIndex = 0;
            if (_isShowSubtotalRow && _isShowTotalRow)
            {
                lastDataRowIndex = 2;
            }
            else if (_isShowSubtotalRow || _isShowTotalRow)
            {
                lastDataRowIndex = 1;
            }

            List<string> subtotalDataList = new List<string>();
            //两种情况：生成小计行时，此时还没生成小计行，所以得加1
            //非生成小计行时，此时已经生成了小计行行，所以剔除小计行+1，相当于剔除最后一行不管
            int endCalcRowIndex = grid1.Rows - lastDataRowIndex;
            // When creating, no footer row exists yet, so one is added back. For example, 5 data
            // rows under one header give Rows 6, end 6, and rows 1 to 5 are summed. When
            // refreshing with both footers, Rows 8 gives end 6 and the same rows.
            if (isCreateSubtole)
            {
                endCalcRowIndex += 1;
            }
            // Builds one text per grid column from the first data column to the last, in grid
            // order.
            for (int i = _dataColBeginIndex; i < grid1.Cols; i++)
            {
                decimal sumColData = 0;
                int mydicIndex = i - _dataColBeginIndex;
                // The chosen label column shows DisplaySubtotalString instead of a sum.
                if (!string.IsNullOrWhiteSpace(_displaySubtotalColName) &&
                    !string.IsNullOrWhiteSpace(_displaySubtotalString) &&
                    this.ColumnDic.ContainsKey(mydicIndex) &&
                    this.ColumnDic[mydicIndex].Name.Equals(_displaySubtotalColName))
                {
                    subtotalDataList.Add(this._displaySubtotalString);
                }
                else
                {
                    // Only numeric columns with IsNeedSum, and dish-number columns, are summed;
                    // other columns get an empty cell.
                    if (this.ColumnDic.ContainsKey(mydicIndex) && ((this.ColumnDic[mydicIndex].ColumnType == BMGridColumnType.Numeric && ((BMGridNumericColumn)this.ColumnDic[mydicIndex]).IsNeedSum) || this.ColumnDic[mydicIndex].IsDishNumColumn))
                    {
                        string tempCalcData;
                        // Without data rows the sum stays 0.
                        if (grid1.Rows > this._dataRowBeginIndex)
                        {
                            // Adds each cell's DoubleValue and converts the total to decimal at
                            // the end.
                            double tempTotalVlue = grid1.Cell(this._dataRowBeginIndex, i).DoubleValue;
                            for (int j = this._dataRowBeginIndex + 1; j < endCalcRowIndex; j++)
                            {
                                tempTotalVlue += grid1.Cell(j, i).DoubleValue;
                            }
                            sumColData = Convert.ToDecimal(tempTotalVlue);
                        }
                        tempCalcData = sumColData.ToString();
                        // Dish-number sums are formatted through CommonUtil.ToFixDishNum, as
                        // BindCellData does for their cells.
                        if (this.ColumnDic[mydicIndex].IsDishNumColumn)
                        {
                            tempCalcData = CommonUtil.ToFixDishNum(sumColData).ToString();
                        }
                        // When refreshing, the sum goes into the existing subtotal row at Rows
                        // minus the footer count, which is above the total row.
                        if (!isCreateSubtole)
                        {
                            grid1.Cell(grid1.Rows - lastDataRowIndex, i).Text = tempCalcData;
                        }
                        subtotalDataList.Add(tempCalcData);
                    }
                    else
                    {
                        // Columns that are not summed get an empty field so later fields keep
                        // their positions.
                        subtotalDataList.Add(string.Empty);
                    }
                }
            }
            // In create mode, the collected fields become a new row appended at the bottom.
            if (isCreateSubtole)
            {
                // Padding in front lines the first field up with the first data column.
                for (int i = 0; i < _dataColBeginIndex - 1; i++)
                {
                    subtotalDataList.Insert(0, string.Empty);
                }
                // Appended after the data rows; SetTotalRowData then appends the total row below
                // it.
                grid1.AddItem(string.Join("\t", subtotalDataList), false);
                try
                {
                    // Styling failures are ignored so that a styling problem never stops a bind.
                    grid1.Range(grid1.Rows - 1, 1, grid1.Rows - 1, grid1.Cols - 1).FontBold = true;
                }
                catch
                { }
                // Footer rows get no row number.
                grid1.Cell(grid1.Rows - 1, _rowNumColIndex).Text = string.Empty;
                try
                {
                    // Uses the same grey as the fixed header cells.
                    grid1.Range(grid1.Rows - 1, 0, grid1.Rows - 1, grid1.Cols - 1).BackColor = _fixdCellBgColor;
                }
                catch
                { }
            }
            var rowIndex = endCalcRowIndex + 1;
            if (_isShowCheckBox)
            {
                grid1.Cell(rowIndex, this._chkColIndex).CellType = FlexCell.CellTypeEnum.TextBox;
            }
            // Locks the last row, which CheckedRowIndexs' setter and CheckCellValue then skip.
            grid1.Row(grid1.Rows - 1).Locked = true;
        }

        /// <summary>
        /// 解除所有的行列冻结解除所有的行列冻结效果,可用于打印之前解除已冻结的行列
        /// </summary>
        public void CancelFrozenColAndRow()
        {
            // Unfreezes rows and columns and unlocks every column, which BillPrint needs in order
            // to append and write footer rows.
            grid1.FrozenBottomRows = 0;
            grid1.FrozenCols = 0;
            grid1.FixedCols = 1;
            // Includes the hidden, prefix, key and filler columns.
            for (int i = 0; i < grid1.Cols; i++)
            {
                grid1.Column(i).Locked = false;
            }
        }

        /// <summary>
        /// 清除选择行
        /// </summary>
        public void ClearSelectionRow()
        {
            // LeaveCell is detached so that moving focus to the corner cell runs no validation and
            // raises no CellLeave.
            grid1.LeaveCell -= new FlexCell.Grid.LeaveCellEventHandler(grid1_LeaveCell);
            // Cell (0,0) is the hidden header corner, so no data row stays selected.
            grid1.Cell(0, 0).SetFocus();
            grid1.LeaveCell += new FlexCell.Grid.LeaveCellEventHandler(grid1_LeaveCell);
        }

        /// <summary>
        /// 刷新Grid
        /// </summary>
        /// <param name="flag"></param>
        public void RefreshGrid(bool flag)
        {
            // Passing false suspends redraw for batches of changes; true redraws at once.
            grid1.AutoRedraw = flag;
            if (flag)
            {
                grid1.Refresh();
            }
        }

        /// <summary>
        /// 清除列
        /// </summary>
        public void ClearColumn()
        {
            // Resets the control to no columns so a new set can be added; the next bind calls
            // InitDgv again.
            grid1.AutoRedraw = false;
            if (_rowDataDic != null)
            {
                _rowDataDic.Clear();
            }
            if (_rowKeyDic != null)
            {
                _rowKeyDic.Clear();
            }            
            if (this.ColumnDic != null && this.ColumnDic.Count > 0)
            {
                this.ColumnDic.Clear();
            }
            // Cached PropertyInfo entries are keyed by column name only, so they are dropped along
            // with the columns.
            if (this._dataProperties != null)
            {
                this._dataProperties.Clear();
            }
            try
            {
                // Deletes every column and row from the row-number column on; failures are
                // swallowed.
                FlexCell.Range range = grid1.Range(0, this._rowNumColIndex, grid1.Rows - 1, grid1.Cols - 1);
                if (range != null)
                {
                    range.DeleteByCol();
                    range.DeleteByRow();
                }
            }
            catch { ;}
            // Rebuilds the minimal layout: column 0, the key column and any prefix or filler
            // columns.
            this.ColumnsCount = 0;
            this.IsInited = false;
        }

        /// <summary>
        /// 获取给定列名在部件中的索引值
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public int GetColumnIndex(string columnName)
        {
            // Returns the grid index of the first definition with this name, or -1. The comparison
            // is case-sensitive.
            int colIndex = -1;
            // Every definition needs a non-null Name, since Equals is called on each one.
            KeyValuePair<int, BMGridColumn> kvp = ColumnDic.Where(o => o.Value.Name.Equals(columnName)).FirstOrDefault();
            if (kvp.Value != null)
            {
                // Key plus the data start gives the grid column, for example key 2 with row
                // numbers shown gives column 4.
                colIndex = kvp.Key + _dataColBeginIndex;
            }
            return colIndex;
        }
                 
        /// <summary>
        /// 删除选定行
        /// </summary>
        public void DeleteSelectRow()
        {
            // Keeps the row count by inserting blank rows for the deleted ones.
            this.DeleteSelectRow(true);
        }

        private void RefreshRowKeyDictionary()
        {
            // Rebuilt from the hidden key cells, because deleting or sorting has moved rows away
            // from the indices recorded at bind time.
            _rowKeyDic.Clear();
            string key;
            // Rows without a key are left out.
            for (int i = _dataRowBeginIndex; i < grid1.Rows; i++)
            {
                key = GetRowKey(i);
                if (!string.IsNullOrWhiteSpace(key))
                {
                    _rowKeyDic.Add(i, key);
                }
            }
        }

        /// <summary>
        /// 删除选定行
        /// </summary>
        public void DeleteSelectRow(bool isAutoFillEmptyRow)
        {
           
            // Works on the current selection as one row span.
            if (grid1.Selection == null)
            {
                return;
            }
            int firstRowIndex = grid1.Selection.FirstRow;
            int lastRowIndex = grid1.Selection.LastRow;
            // For example, a selection of rows 3 to 5 gives 3.
            int rowCount = lastRowIndex - firstRowIndex + 1;
            // Nothing is deleted when the selection reaches into the header.
            if (firstRowIndex < _dataRowBeginIndex)
            {
                return;
            }
            // Nothing is deleted when it reaches into the subtotal or total rows.
            if (lastRowIndex > GetEndRowIndex())
            {
                return;
            }
            string rk;
            // Data objects are removed before the rows, while their key cells can still be read.
            for (int i = firstRowIndex; i <= lastRowIndex; i++)
            {
                rk = GetRowKey(i);
                if (!string.IsNullOrWhiteSpace(rk) && _rowDataDic.ContainsKey(rk))
                {
                    _rowDataDic.Remove(rk);
                }
            }
            // The lock is lifted so the rows can be deleted, and restored afterwards.
            bool isReadOnly = grid1.Locked;
            if (grid1.Locked)
            {
                grid1.Locked = false;
            }
            grid1.Selection.DeleteByRow();
            if (isReadOnly)
            {
                grid1.Locked = isReadOnly;
            }
            // Blank rows go above the footers, so the grid keeps the same height.
            if (isAutoFillEmptyRow)
            {
                grid1.InsertRow(this.GetEndRowIndex() + 1, rowCount);
            }
            // The order matters: keys are remapped, rows renumbered from 1, and the subtotal
            // recomputed over the remaining rows.
            this.RefreshRowKeyDictionary();
            RefreshRowNum();
            this.RefreshSubtotal();
            // The remembered selection is updated through the fields, so no SelectionRowChanged is
            // raised.
            if (grid1.Selection != null)
            {
                _lastSelectionRowIndex = grid1.Selection.FirstRow;
                _lastSelectionColIndex = grid1.Selection.FirstCol;
            }
        }

        /// <summary>
        /// 设置边框
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="lastColIndex"></param>
        public void SetRangeBoder(int rowIndex, int colIndex, int lastRowIndex, int lastColIndex)
        {
            // Thin borders on every edge of the given raw grid range.
            grid1.Range(rowIndex, colIndex, lastRowIndex, lastColIndex).set_Borders(FlexCell.EdgeEnum.All, FlexCell.LineStyleEnum.Thin);
        }

        /// <summary>
        /// 获取列
        /// </summary>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public FlexCell.Column GetColumn(int colIndex)
        {
            // Raw grid index, counting hidden and prefix columns.
            return grid1.Column(colIndex);
        }

        /// <summary>
        /// 获取列
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        public FlexCell.Column GetColumn(string colName)
        {
            // An unknown name passes -1 on to GetColumn.
            int colIndex = GetColumnIndex(colName);
            return GetColumn(colIndex);
        }

        /// <summary>
        /// 复制当前Grid结构（不会复制数据）
        /// </summary>
        /// <returns></returns>
        public BMGrid CopyGridStructure()
        {
            // The source grid has to be built first, because the copy replays its recorded merges.
            if (!IsInited)
            {
                InitDgv();
            }
            // Columns are copied without data. The same BMGridColumn instances are shared, not
            // cloned.
            BMGrid newGrid = new BMGrid();
            newGrid.ColumnHederRowsCount = this.ColumnHederRowsCount;
            this.ColumnDic.Keys.ToList().ForEach(k => newGrid.AddColumn(this.ColumnDic[k]));
            newGrid.IsShowTotalRow = this._isShowTotalRow;
            newGrid.IsAutoMergeRow = this._isAutoMergeRow;
            newGrid.IsShowRowNum = this._isShowRowNum;
            newGrid.grid1.BackColorFixed = Color.White;
            // The copy has no filler column.
            newGrid.IsAddEndEmptyColumn = false;
            newGrid.MergeGroupColumn = this._mergeGroupColumn;
            newGrid.IsShowSubtotalRow = this._isShowSubtotalRow;
            newGrid.DisplaySubtotalColName = this._displaySubtotalColName;
            newGrid.DisplaySubtotalString = this._displaySubtotalString;
            // The copy has no parent yet, so SortGridColumnsByConfig finds no report form and
            // keeps this grid's current order.
            newGrid.InitDgv();
            for (int i = 0; i < this.grid1.Cols; i++)
            {
                FlexCell.Column col = newGrid.grid1.Column(i);
                if (col != null)
                {
                    col.Visible = this.grid1.Column(i).Visible;
                }
            }
            // Replays header merges with their original indices and flag, so the copy applies the
            // prefix shift for its own layout.
            if (this._mergeColumnCellList != null && this._mergeColumnCellList.Count > 0)
            {
                this._mergeColumnCellList.ForEach(m => newGrid.MergeCell(m.FirstRowIndex, m.FirstColumnIndex, m.EndRowIndex, m.EndColumnIndex, m.MergeData, m.IsResetColIndex));
            }
            return newGrid;
        }

        /// <summary>
        /// 拷贝当前Grid
        /// </summary>
        /// <returns></returns>
        public BMGrid Copy()
        {
            // Copies the grid's contents through FlexCell's stream export and load. Returns null
            // after logging if any step throws.
            BMGrid temp;
            try
            {
                temp = new BMGrid();
                // The stream holds the grid's own layout and cells. It is loaded into the new grid
                // once the settings below are in place.
                using (Stream stream = grid1.ExportToStream())
                {
                    // Assigns the same dictionary instances, so both grids share one data map and
                    // one row map.
                    temp._rowDataDic = _rowDataDic;
                    temp._rowKeyDic = _rowKeyDic;
                    temp.ColumnHederRowsCount = this.ColumnHederRowsCount;
                    this.ColumnDic.Keys.ToList().ForEach(k => temp.AddColumn(this.ColumnDic[k]));
                    temp.IsShowTotalRow = this._isShowTotalRow;
                    temp.IsAutoMergeRow = this._isAutoMergeRow;
                    temp.IsShowRowNum = this._isShowRowNum;
                    temp.grid1.BackColorFixed = Color.White;
                    temp.IsAddEndEmptyColumn = false;
                    temp.MergeGroupColumn = this._mergeGroupColumn;
                    temp.IsShowSubtotalRow = this._isShowSubtotalRow;
                    temp.DisplaySubtotalColName = this._displaySubtotalColName;
                    temp.DisplaySubtotalString = this._displaySubtotalString;
                    // Loaded after the settings, so the loaded cells are not overwritten by them.
                    temp.grid1.LoadFromStream(stream);
                }
                // InitDgv is not run, since the layout came from the stream, so the event handlers
                // are wired here.
                temp.CreateEvent();
                // Marked as initialized so a later bind does not rebuild the columns over the
                // loaded layout.
                temp.IsInited = true;
                if (this._mergeColumnCellList != null && this._mergeColumnCellList.Count > 0)
                {
                    this._mergeColumnCellList.ForEach(m => temp.MergeCell(m.FirstRowIndex, m.FirstColumnIndex, m.EndRowIndex, m.EndColumnIndex, m.MergeData, m.IsResetColIndex));
                }
                return temp;
            }
            catch (Exception ex)
            {
                // The copy is abandoned and null is returned.
                LogUtil.Error("在复制Grid结构的时候发生异常", ex);
                return null;
            }
        }

        /// <summary>
        /// Numbers the rows from 1 between the header and the frozen footer rows, ignoring any page
        /// offset.
        /// </summary>
        private void RefreshRowNum()
        {
            if (!_isShowRowNum)
            {
                return;
            }
            // Always starts at 1, so numbers written by SetDataSource as 41, 42 and so on become
            // 1, 2 and so on.
            int rowNum = 1;
            for (int i = _dataRowBeginIndex; i < grid1.Rows; i++)
            {
                // Frozen footer rows are skipped and stay unnumbered.
                if (grid1.FrozenBottomRows > 0 && i >= grid1.Rows - grid1.FrozenBottomRows)
                {
                    continue;
                }
                grid1.Cell(i, _rowNumColIndex).Text = rowNum.ToString();
                rowNum++;
            }
            // Saved so AddEmptyRow can carry on with the next number. It is never negative.
            _lastRowNum = rowNum - 1;
            if (_lastRowNum < 0)
            {
                _lastRowNum = 0;
            }
        }
        
        /// <summary>
        /// 设置合计行数据
        /// </summary>
        /// <param name="totalRowData"></param>
        public void SetTotalRowData(Dictionary<string, Object> totalRowData)
        {
            // The public form rewrites the existing total row.
            this.SetTotalRowData(false, totalRowData);
        }

        /// <summary>
        /// Values are looked up by each column definition's Name; columns without a value show an
        /// empty cell.
        /// </summary>
        private void SetTotalRowData(bool isCreateTotalRow, Dictionary<string, Object> totalRowData)
        {
            // Nothing happens without the total-row flag or without any values.
            if (!this._isShowTotalRow || totalRowData == null || totalRowData.Count == 0)
            {
                return;
            }
            // One text per grid column from the first data column on.
            List<string> totalDataList = new List<string>();
            for (int i = this._dataColBeginIndex; i < grid1.Cols; i++)
            {
                int mydicIndex = i - _dataColBeginIndex;
                // A matching key gives the value's string form, where a null value becomes an
                // empty string.
                if (this.ColumnDic.ContainsKey(mydicIndex) && this.ColumnDic[mydicIndex] != null && !string.IsNullOrWhiteSpace(this.ColumnDic[mydicIndex].Name) && totalRowData.ContainsKey(this.ColumnDic[mydicIndex].Name))
                {
                    if (!isCreateTotalRow)
                    {
                        grid1.Cell(grid1.Rows - 1, i).Text = Convert.ToString(totalRowData[this.ColumnDic[mydicIndex].Name]);
                    }
                    // Collected for create mode, which appends them as one row.
                    totalDataList.Add(Convert.ToString(totalRowData[this.ColumnDic[mydicIndex].Name]));
                }
                else
                {
                    if (!isCreateTotalRow)
                    {
                        grid1.Cell(grid1.Rows - 1, i).Text = string.Empty;
                    }
                    totalDataList.Add(string.Empty);
                }
            }
            // Creates the total row below everything else, so it follows the subtotal row.
            if (isCreateTotalRow)
            {
                // Same padding as the subtotal row, so fields line up with data columns.
                for (int i = 0; i < this._dataColBeginIndex - 1; i++)
                {
                    totalDataList.Insert(0, string.Empty);
                }
                grid1.AddItem(string.Join("\t", totalDataList), false);
                grid1.Range(grid1.Rows - 1, 1, grid1.Rows - 1, grid1.Cols - 1).FontBold = true;
                grid1.Cell(grid1.Rows - 1, _rowNumColIndex).Text = string.Empty;
                if (_isShowCheckBox)
                {
                    grid1.Cell(grid1.Rows - 1, _chkColIndex).CellType = FlexCell.CellTypeEnum.TextBox;
                }
                grid1.Range(grid1.Rows - 1, 0, grid1.Rows - 1, grid1.Cols - 1).BackColor = _fixdCellBgColor;
                // Locked so checkbox bulk-setting and validation pass it by.
                grid1.Row(grid1.Rows - 1).Locked = true;
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 设置行键的值
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="rowData"></param>
        private void SetRowKeyData(int rowIndex, object rowData)
        {
            // The dictionaries are created lazily so AddRow works on a grid that has not been
            // initialised through binding.
            if (this._rowDataDic == null)
            {
                this._rowDataDic = new Dictionary<string, object>();
            }
            if (this._rowKeyDic == null)
            {
                this._rowKeyDic = new Dictionary<int, string>();
            }
            // A row index seen for the first time gets a new uppercase GUID, both in _rowKeyDic
            // and in the hidden key cell.
            if (!this._rowKeyDic.ContainsKey(rowIndex))
            {
                string rKey = System.Guid.NewGuid().ToString().ToUpper();
                this._rowKeyDic.Add(rowIndex, rKey);
                grid1.Cell(rowIndex, _rowKeyColIndex).Text = rKey;
            }
            // A row index already keyed keeps its key, and its stored object is replaced.
            string rowKey = this._rowKeyDic[rowIndex];
            if (this._rowDataDic.ContainsKey(rowKey))
            {
                this._rowDataDic[rowKey] = rowData;
            }
            else
            {
                this._rowDataDic.Add(rowKey, rowData);
            }
        }

        /// <summary>
        /// 绑定数据行数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="type"></param>
        /// <param name="rowData"></param>
        private void BindRowData(int rowIndex, Type type, Object rowData)
        {
            // Grid column for ColumnDic's first key; it advances once per column bound.
            int bindColIndex = this._dataColBeginIndex;
            // The key is set before any values, so even a null row gets a key, with a null stored
            // object.
            this.SetRowKeyData(rowIndex, rowData);
            if (type == null && rowData != null)
            {
                type = rowData.GetType();
            }
            // A null row clears every data cell.
            if (rowData == null)
            {
                this.ColumnDic.Keys.ToList().ForEach(k =>
                {
                    this.grid1.Cell(rowIndex, bindColIndex).Text = string.Empty;
                    bindColIndex++;
                });
                return;
            }
            //对非空行绑定行数据
            this.ColumnDic.Keys.ToList().ForEach(k =>
            {
                // A missing cell skips the rest of this step, including the column advance.
                if (this.grid1.Cell(rowIndex, bindColIndex) == null)
                {
                    return;
                }
                Object cellData = null;
                // Value order: the column's Data function unless IgnoreFunData, then a cached
                // property, then a new reflection lookup by Name.
                if (this.ColumnDic[k].Data != null && !this.IgnoreFunData)
                {
                    cellData = this.ColumnDic[k].Data(rowData);
                }
                else if (this._dataProperties.Count > 0 && this._dataProperties.ContainsKey(this.ColumnDic[k].Name))
                {
                    // The cache is keyed by column name alone and is emptied only by ClearColumn.
                    cellData = this._dataProperties[this.ColumnDic[k].Name].GetValue(rowData, null);
                }
                else
                {
                    // Property lookup by the column Name. No matching property leaves the value
                    // null.
                    PropertyInfo pInfo = type.GetProperty(this.ColumnDic[k].Name);
                    if (pInfo != null)
                    {
                        // Cached so later rows skip the reflection lookup.
                        this._dataProperties.Add(this.ColumnDic[k].Name, pInfo);
                        cellData = pInfo.GetValue(rowData, null);
                    }
                }
                // BindCellData formats by column type; a null value leaves the cell as it is.
                this.BindCellData(rowIndex, bindColIndex, k, cellData);
                bindColIndex++;
            });
        }

        /// <summary>
        /// 绑定数据行数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="rowData"></param>
        private void BindDataRowData(int rowIndex, DataRow rowData)
        {
            // DataRow version of BindRowData, with columns looked up by name in the row's table.
            int bindColIndex = this._dataColBeginIndex;
            this.SetRowKeyData(rowIndex, rowData);
            // A null row clears the data cells, as in BindRowData.
            if (rowData == null)
            {
                this.ColumnDic.Keys.ToList().ForEach(k =>
                {
                    this.grid1.Cell(rowIndex, bindColIndex).Text = string.Empty;
                    bindColIndex++;
                });
                return;
            }
            //对非空行绑定行数据
            this.ColumnDic.Keys.ToList().ForEach(k =>
            {
                try
                {
                    // A missing cell skips the column without advancing, as in BindRowData.
                    if (this.grid1.Cell(rowIndex, bindColIndex) == null)
                    {
                        return;
                    }
                    Object cellData = null;
                    // A Data function still wins over the table's columns unless IgnoreFunData is
                    // set.
                    if (this.ColumnDic[k].Data != null && !this.IgnoreFunData)
                    {
                        cellData = this.ColumnDic[k].Data(rowData);
                    }
                    else if (rowData.Table.Columns.Contains(this.ColumnDic[k].Name))
                    {
                        // A column name missing from the table leaves the value null and the cell
                        // unchanged.
                        cellData = rowData[this.ColumnDic[k].Name];
                    }
                    this.BindCellData(rowIndex, bindColIndex, k, cellData);
                    bindColIndex++;
                }
                catch (Exception ex)
                {
                    // Logged here and rethrown; the caller logs it again and rethrows it once
                    // more.
                    LogUtil.Error("设置数据源发生异常", ex);
                    throw ex;
                }
            });
        }

        /// <summary>
        /// Writes one value into one cell, formatted according to the type of column k.
        /// </summary>
        private void BindCellData(int rowIndex, int bindColIndex, int k, Object cellData)
        {
            // Combo columns scoped to a single row get a per-cell combo list, unlike FullColumn
            // combos set up in CreateColumns.
            if (this.ColumnDic[k].ColumnType == BMGridColumnType.Combox && ((BMGridComboxColumn)this.ColumnDic[k]).SourceRangeType == BMGridComboxColumnSourceRangeType.SingleRow)
            {
                this.grid1.Cell(rowIndex, bindColIndex).CellType = CellTypeEnum.ComboList;
            }
            // Null values do nothing, so the cell keeps whatever text it had.
            if (cellData != null)
            {
                switch (this.ColumnDic[k].ColumnType)
                {
                    case BMGridColumnType.Numeric:
                        // The cast holds because Numeric columns are created as
                        // BMGridNumericColumn.
                        BMGridNumericColumn ncloumn = (BMGridNumericColumn)this.ColumnDic[k];
                        //为了解决数字列清空后显示"0"的问题：原先是如果为空字符串则直接返回。但存在空白行，未绑定值的情况
                        if (!ncloumn.IsEmptyApplyMask)
                        {
                            // Unless IsEmptyApplyMask is set, an empty value gives an empty cell
                            // instead of going through the numeric path.
                            if (cellData == null || string.IsNullOrEmpty(cellData.ToString()))
                            {
                                this.grid1.Cell(rowIndex, bindColIndex).Text = string.Empty;
                                return;
                            }
                        }
                        // When ZeroOrEmptyString is set and the value converts to zero, that
                        // string is shown instead.
                        if (ncloumn.ZeroOrEmptyString != null && TryConvertUtil.ToDecimal(cellData, 0) == 0)
                        {
                            this.grid1.Cell(rowIndex, bindColIndex).Text = ncloumn.ZeroOrEmptyString;
                            return;
                        }
                        // Math.Round on a decimal rounds half to even: 12.345 with DecimalLength 2
                        // becomes 12.34, and 12.355 becomes 12.36.
                        this.grid1.Cell(rowIndex, bindColIndex).Text = Convert.ToString(Math.Round(TryConvertUtil.ToDecimal(cellData, 0), ncloumn.DecimalLength));
                        break;
                    case BMGridColumnType.DateTime:
                        // Without a format string the value's plain string form is shown.
                        if (string.IsNullOrWhiteSpace(this.ColumnDic[k].FormatString))
                        {
                            this.grid1.Cell(rowIndex, bindColIndex).Text = Convert.ToString(cellData);
                        }
                        else
                        {
                            // DateTime values are formatted directly; other values go through
                            // Convert.ToDateTime, which throws FormatException for text it cannot
                            // parse.
                            if (cellData.GetType().Equals(typeof(DateTime)))
                            {
                                this.grid1.Cell(rowIndex, bindColIndex).Text = ((DateTime)cellData).ToString(this.ColumnDic[k].FormatString);
                            }
                            else
                            {
                                this.grid1.Cell(rowIndex, bindColIndex).Text = Convert.ToDateTime(cellData).ToString(this.ColumnDic[k].FormatString);
                            }
                        }
                        break;
                    case BMGridColumnType.Text:
                    case BMGridColumnType.Combox:
                        // Dish-number columns go through CommonUtil.ToFixDishNum; other text and
                        // combo values are shown as strings.
                        if (this.ColumnDic[k].IsDishNumColumn)
                        {
                            this.grid1.Cell(rowIndex, bindColIndex).Text = CommonUtil.ToFixDishNum(TryConvertUtil.ToDecimal(cellData)).ToString();
                        }
                        else
                        {
                            this.grid1.Cell(rowIndex, bindColIndex).Text = Convert.ToString(cellData);
                        }
                        break;
                    case BMGridColumnType.Button:
                        // Button and hyperlink cells also get their cell type set per cell, on top
                        // of the column type.
                        this.grid1.Cell(rowIndex, bindColIndex).CellType = CellTypeEnum.Button;
                        this.grid1.Cell(rowIndex, bindColIndex).Text = Convert.ToString(cellData);
                        break;
                    case BMGridColumnType.HyperLink:
                        this.grid1.Cell(rowIndex, bindColIndex).CellType = CellTypeEnum.Hyperlink;
                        this.grid1.Cell(rowIndex, bindColIndex).Text = Convert.ToString(cellData);
                        break;
                    case BMGridColumnType.CheckBox:
                        // Checkbox cells take the value's string form, so "1" shows as checked.
                        this.grid1.Cell(rowIndex, bindColIndex).Text = Convert.ToString(cellData);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 初始化部件数据创建列，相当原子了
        /// </summary>
        protected virtual void InitDgv()
        {
            // Builds the grid columns from ColumnDic. It also replaces the row dictionaries, so
            // any earlier row mapping is dropped.
            this.grid1.BackColorBkg = Color.White;
            // At least one column has to be added before the grid can be built or bound.
            if (this.ColumnDic.Count == 0)
            {
                throw new Exception("请先添加列");
            }
            this._rowDataDic = new Dictionary<string, object>();
            this._rowKeyDic = new Dictionary<int, string>();
            // Stretches the last column into the remaining width.
            grid1.ExtendLastCol = true;
            grid1.NullText = string.Empty;
            grid1.DateFormat = FlexCell.DateFormatEnum.mmdd;
            grid1.TimeFormat = FlexCell.TimeFormatEnum.hh_mm;
            // The order matters: configured order and widths are applied to ColumnDic before
            // CreateColumns reads it.
            this.SortGridColumnsByConfig();
            this.CreateColumns();
            // Handlers are subscribed on every call; PrepareFillData and AfterFillData only toggle
            // EnterRow.
            this.CreateEvent();
            // Column 0 exists only as the hidden selection anchor used by SetSelectRowIndex.
            grid1.Column(0).Visible = false;
            this.IsInited = true;
        }

        /// <summary>
        /// 根据配置对触对列排序
        /// </summary>
        private void SortGridColumnsByConfig()
        {
            //第一次保存
            if (!this.IsInited || this._gridColumnSetCollection == null)
            {
                // The settings are looked up once per instance, or again while the grid is not
                // initialised, and only under a report form.
                string parentFormName = GetParentRptFormName(this);
                if (string.IsNullOrWhiteSpace(parentFormName))
                {
                    return;
                }
                //获取Column配置文件对象
                string fileName = parentFormName + "__" + this.Name;
                // The file name is the form name, two underscores and this control's Name.
                this._gridColumnSetCollection = GridColumnSetCollection.Load(fileName);
            }
            //排序
            if (this._gridColumnSetCollection == null)
            {
                // Without settings the order from AddColumn stands.
                return;
            }
            // A snapshot of the definitions, taken before ColumnDic is cleared and refilled in
            // place.
            List<BMGridColumn> lstCols = this.ColumnDic.Values.ToList();
            // Same dictionary instance as ColumnDic, so ColumnDic is what gets reordered.
            Dictionary<int, BMGridColumn> dic = this.ColumnDic;
            dic.Clear();
            //按配置的GridColumnSet排序
            int i = 0;
            // Configured columns come first, in configured order, with configured widths; names
            // with no matching definition are skipped.
            this._gridColumnSetCollection.List.ForEach(cols =>
            {
                // Matched by Name with a case-sensitive comparison.
                BMGridColumn column = lstCols.Find(o => o.Name.Equals(cols.ColumnName));
                if (column == null)
                {
                    return;
                }
                column.Width = cols.Width;
                dic.Add(i, column);
                i++;
            });
            // Columns missing from the settings follow in their previous order, so no definition
            // is lost.
            List<BMGridColumn> lstOld = lstCols.FindAll(o => !dic.Values.Contains(o));
            if (lstOld != null)
            {
                lstOld.ForEach(c =>
                {
                    dic.Add(i, c);
                    i++;
                });
            }
        }

        private string GetParentRptFormName(Control ctl)
        {
            // Walks up the parent chain until it finds a RptRightForm, and returns an empty string
            // if there is none.
            Control parent = ctl.Parent;
            if (parent == null)
            {
                return string.Empty;
            }
            else
            {
                if (parent is RptRightForm)
                {
                    return (parent as RptRightForm).Name;
                }
                else
                {
                    return GetParentRptFormName(parent);
                }
            }
        }

        /// <summary>
        /// 创建列
        /// </summary>
        private void CreateColumns()
        {
            // Sets grid1.Cols for the whole layout, which also places the key and filler columns.
            this.ColumnsCount = this.ColumnDic.Count;
            // Tracks the grid column being filled; after the prefix columns it equals
            // _dataColBeginIndex.
            int colIndex = 1;

            // Row-number column: 40 pixels wide, centred, no tab stop.
            if (_isShowRowNum)
            {
                grid1.Cell(0, _rowNumColIndex).Text = "行号";
                grid1.Column(_rowNumColIndex).Width = 40;
                grid1.Column(_rowNumColIndex).TabStop = false;
                grid1.Column(_rowNumColIndex).Alignment = AlignmentEnum.CenterCenter;
                colIndex += 1;
            }
            // Checkbox column: its cells are checkboxes read as "1" or "0".
            if (_isShowCheckBox)
            {
                grid1.Cell(0, _chkColIndex).Text = "选择";
                grid1.Column(_chkColIndex).Width = 40;
                grid1.Column(_chkColIndex).CellType = CellTypeEnum.CheckBox;
                grid1.Column(_chkColIndex).Alignment = AlignmentEnum.CenterCenter;
                grid1.Column(_chkColIndex).TabStop = false;
                colIndex += 1;
            }
            if (_isShowRowNum || _isShowCheckBox)
            {
                // FixedCols 2 keeps column 0 and column 1 fixed while scrolling.
                grid1.FixedCols = 2;
            }
            int columnRowIndex = 0;
            // With more than one header row, the prefix and filler header cells are merged
            // vertically over all header rows.
            if (this._columnHederRowsCount > 1)
            {
                if (grid1.Locked)
                {
                    grid1.Locked = false;
                }
                // Data captions go in the last header row, leaving the rows above for MergeCell
                // groupings.
                columnRowIndex = _columnHederRowsCount - 1;
                if (_isShowRowNum)
                {
                    grid1.Range(0, _rowNumColIndex, columnRowIndex, _rowNumColIndex).Merge();
                }
                if (_isShowCheckBox)
                {
                    grid1.Range(0, _chkColIndex, columnRowIndex, _chkColIndex).Merge();
                }
                // The filler column is unlocked just long enough to merge its header cells.
                if (_isAddEndEmptyColumn)
                {
                    grid1.Column(grid1.Cols - 1).Locked = false;
                    grid1.Range(0, grid1.Cols - 1, columnRowIndex, grid1.Cols - 1).Merge();
                    grid1.Cell(0, grid1.Cols - 1).Text = String.Empty;
                    grid1.Column(grid1.Cols - 1).Locked = true;
                }
            }

            // Goes through the definitions in key order, one grid column each.
            this.ColumnDic.Keys.ToList().ForEach(k =>
            {
                FlexCell.Cell cell = grid1.Cell(columnRowIndex, colIndex);
                cell.Text = this.ColumnDic[k].HeaderText;
                cell.WrapText = true;
                FlexCell.Column column = grid1.Column(colIndex);
                column.Alignment = this.ColumnDic[k].DefaultAlignMent;
                // Per-column lock, type, mask and width come from the definition.
                column.Locked = this.ColumnDic[k].IsReadOnly;
                column.TabStop = this.ColumnDic[k].TabStop;
                column.MaxLength = this.ColumnDic[k].MaxLength;
                if (this.ColumnDic[k].FormatString != null)
                {
                    column.FormatString = this.ColumnDic[k].FormatString;
                }
                column.Visible = this.ColumnDic[k].IsVisible;
                // The cell type decides the editor: text, button, hyperlink, combo, date or time
                // picker, or checkbox.
                switch (this.ColumnDic[k].ColumnType)
                {
                    case BMGridColumnType.Text:
                        column.CellType = CellTypeEnum.TextBox;
                        break;
                    case BMGridColumnType.Button:
                        column.CellType = CellTypeEnum.Button;
                        break;
                    case BMGridColumnType.HyperLink:
                        column.CellType = CellTypeEnum.Hyperlink;
                        break;
                    case BMGridColumnType.Numeric:
                        column.CellType = CellTypeEnum.TextBox;
                        // IsSplit gives the column a Number mask.
                        if (((BMGridNumericColumn)this.ColumnDic[k]).IsSplit)
                        {
                            column.Mask = MaskEnum.Number;
                        }
                        else
                        {
                            column.CellType = CellTypeEnum.TextBox;
                        }
                        column.FormatString = this.ColumnDic[k].FormatString;
                        column.DecimalLength = ((BMGridNumericColumn)this.ColumnDic[k]).DecimalLength;
                        break;
                    case BMGridColumnType.Combox:
                        BMGridComboxColumn cmbcol = this.ColumnDic[k] as BMGridComboxColumn;
                        // Only FullColumn combos share one column-wide list; SingleRow combos are
                        // set per cell in BindCellData.
                        if (cmbcol.SourceRangeType == BMGridComboxColumnSourceRangeType.FullColumn)
                        {
                            column.CellType = CellTypeEnum.ComboList;
                            FlexCell.ComboBox tempCombox = grid1.ComboBox(colIndex);
                            tempCombox.DataSource = cmbcol.DataSource;
                            tempCombox.DisplayMember = cmbcol.DisplayMember;
                            tempCombox.ValueMember = cmbcol.ValueMember;
                            // The list is locked, so values come from the list only, with
                            // incremental search on the first letters.
                            tempCombox.Locked = true;
                            tempCombox.AutoComplete = true;
                            tempCombox.SearchMode = SearchModeEnum.IncrementalStartWith;
                        }
                        break;
                    case BMGridColumnType.DateTime:
                        // Date, time or date-time editor according to the definition's
                        // DateTimeType.
                        switch (((BMGridDateTimeColumn)this.ColumnDic[k]).DateTimeType)
                        {
                            case BMGridDateTimeColumnType.Date:
                                column.CellType = CellTypeEnum.DateBox;
                                break;
                            case BMGridDateTimeColumnType.Time:
                                column.CellType = CellTypeEnum.TimeBox;
                                break;
                            case BMGridDateTimeColumnType.DateTime:
                                column.CellType = CellTypeEnum.DateTimeBox;
                                break;
                        }
                        break;
                    case BMGridColumnType.CheckBox:
                        column.CellType = CellTypeEnum.CheckBox;
                        break;
                    default:
                        break;
                }
                // Width is cast to short for FlexCell, then auto-fit when IsAutoFit is set.
                column.Width = (short)this.ColumnDic[k].Width;
                if (this.ColumnDic[k].IsAutoFit)
                {
                    column.AutoFit();
                }
                if (grid1.Cell(columnRowIndex, colIndex) != null)
                {
                    grid1.Cell(columnRowIndex, colIndex).Alignment = FlexCell.AlignmentEnum.CenterCenter;
                }
                colIndex++;
            });
            // Leaves 5 pixels of margin inside the control.
            grid1.Width = this.ClientSize.Width - 5;
        }

        /// <summary>
        /// 创建表格控件事件
        /// </summary>
        private void CreateEvent()
        {
            // All grid events go through the handlers below, which turn them into this control's
            // own events.
            grid1.PercentComplete += new FlexCell.Grid.PercentCompleteEventHandler(grid1_PercentComplete);
            grid1.LeaveCell += new FlexCell.Grid.LeaveCellEventHandler(grid1_LeaveCell);
            grid1.EnterRow += new FlexCell.Grid.EnterRowEventHandler(grid1_EnterRow);
            grid1.Click += new FlexCell.Grid.ClickEventHandler(grid1_Click);
            grid1.ComboDropDown += new FlexCell.Grid.ComboDropDownEventHandler(grid1_ComboDropDown);
            grid1.DoubleClick += new FlexCell.Grid.DoubleClickEventHandler(grid1_DoubleClick);
            grid1.CellChange += new FlexCell.Grid.CellChangeEventHandler(grid1_CellChange);
            grid1.Leave += new EventHandler(grid1_Leave);
            grid1.CellChanging += new FlexCell.Grid.CellChangingEventHandler(grid1_CellChanging);
            grid1.SelChange += new FlexCell.Grid.SelChangeEventHandler(grid1_SelChange);
            grid1.EditRow += new FlexCell.Grid.EditRowEventHandler(grid1_EditRow);
        }

        private void InitPageBar()
        {
            // Clamps the page into 1..PageCount and enables the buttons to match. For example, 45
            // records at 20 per page with page 5 gives page 3, disabled Next and Last, and "3/3".
            int tempPgIndex = PageCount;
            if (tempPgIndex <= 0)
            {
                tempPgIndex = 1;
            }
            // The page is pulled back when the page count shrinks.
            if (this._currentPageIndex > tempPgIndex)
            {
                this._currentPageIndex = tempPgIndex;
            }
            if (this._currentPageIndex < 1)
            {
                this._currentPageIndex = 1;
            }
            // On the last page, Next and Last are disabled with their disabled images.
            if (this._currentPageIndex >= tempPgIndex)
            {
                btnLast.BackgroundImage = Properties.Resources.page_last_disabled;
                btnNext.BackgroundImage = Properties.Resources.page_next_disabled;
                btnLast.Enabled = false;
                btnNext.Enabled = false;
            }
            else
            {
                btnLast.Enabled = true;
                btnNext.Enabled = true;
                btnLast.BackgroundImage = Properties.Resources.page_last;
                btnNext.BackgroundImage = Properties.Resources.page_next;
            }

            // On page 1, First and Prev are disabled.
            if (this._currentPageIndex == 1)
            {
                btnPrevFirst.Enabled = false;
                btnPrev.Enabled = false;
                btnPrevFirst.BackgroundImage = Properties.Resources.page_first_disabled;
                btnPrev.BackgroundImage = Properties.Resources.page_prev_disabled;
            }
            else
            {
                btnPrevFirst.Enabled = true;
                btnPrev.Enabled = true;
                btnPrevFirst.BackgroundImage = Properties.Resources.page_first;
                btnPrev.BackgroundImage = Properties.Resources.page_prev;
            }
            this.btnLast.Refresh();
            this.btnNext.Refresh();
            this.btnPrevFirst.Refresh();
            this.btnPrev.Refresh();
            // Zero pages shows "0/0"; otherwise it shows current/total.
            lblPageNum.Text = (this.PageCount == 0 ? "0" : this._currentPageIndex.ToString()) + "/" + this.PageCount;
            // Shows the row count on this page and the total count.
            lblRecordCount.Text = string.Format("查询结果：当前页{0}条，共{1}条", this._currentRowCounts, this.TotalRecords);
        }

        #endregion

        #region Grid事件

        /// <summary>
        /// 行选定改变事件，此事件上下光标移动时也触发
        /// </summary>
        [Category("Data")]
        [Description("行选择改变事件")]
        public event EventHandler<GridSelctionRowChangedEventArgs> SelectionRowChanged;

        /// <summary>
        /// 选择块变化事件，上下光标移动不引发此事件
        /// </summary>
        [Description("选择区域变化事件")]
        public event EventHandler<FlexCell.Grid.SelChangeEventArgs> SelectionChanged;

        /// <summary>
        /// 单元格改变事件，只有点击才响应这个事件用上下左右键利动选择焦点不会触发
        /// </summary>
        [Description("单元格改变事件")]
        public event EventHandler<GridCellClickEventArgs> CellChanging;

        /// <summary>
        /// 单元格单击事件,此事件先于SelectionRowChanged
        /// </summary>
        [Description("单元格单击事件")]
        public event EventHandler<GridCellClickEventArgs> CellClick;

        /// <summary>
        /// 单元格双击事件
        /// </summary>
        [Description("单元格双击事件")]
        public event EventHandler<GridCellClickEventArgs> CellDoubleClick;

        /// <summary>
        /// 单元格失去焦点前事件
        /// CellLeave 是输入验证事件， 在 CellLeave 事件处理程序中，将 e.Cancel 属性设置为 True 以取消此事件并防止单元格失去焦点。
        /// </summary>
        [Description("单元格失去焦点前事件")]
        public event EventHandler<GridCellLeaveEventArgs> CellLeave;

        /// <summary>
        /// 展开下拉框事件
        /// </summary>
        [Description("展开下拉框事件")]
        public event EventHandler<FlexCell.Grid.ComboDropDownEventArgs> ComboxDropDown;

        /// <summary>
        /// Grid中复选框选择状态改变事件
        /// </summary>
        [Description("行CheckChanged事件")]
        public event EventHandler<GridRowCheckChangedEventArgs> RowCheckChanged;

        /// <summary>
        /// 编辑结束事件
        /// 此事件在Grid失去焦点后发生，此事件不是Grid的事件
        /// </summary>
        [Description(" 编辑结束事件,此事件在Grid失去焦点后发生")]
        public event EventHandler EndEdit;

        /// <summary>
        /// 进度条事件，暂时忽略
        /// </summary>
        public event FlexCell.Grid.PercentCompleteEventHandler PercentComplete;

        /// <summary>
        /// 分页事件
        /// </summary>
        public event EventHandler<EventPagingArg> PagingEvent;

        /// <summary>
        /// 绑定数据源事件
        /// </summary>
        [Description("引发绑定数据源事件")]
        public event EventHandler<GridBindingSourceEventArgs> BindingSource;

        #endregion

        #region 打印相关

        #region 辅助类

        /// <summary>
        /// 账单打印时，grid下方除数据项外的内容信息封装类
        /// </summary>
        public class BillPrintOtherItem
        {
            /// <summary>
            /// 文本
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// 行数(即为Grid All rows之后的行数
            /// </summary>
            public int GridBottomRows { get; set; }

            /// <summary>
            /// 单元格的起始列索引
            /// </summary>
            public int BeginColIndex { get; set; }

            /// <summary>
            /// 单元格的结束列索引
            /// </summary>
            public int EndColIndex { get; set; }

            /// <summary>
            /// 对齐方式
            /// </summary>
            public FlexCell.AlignmentEnum DefaultAlignment { get; set; }

            /// <summary>
            /// Defaults: left-aligned, one row below the grid's last row.
            /// </summary>
            public BillPrintOtherItem()
            {
                this.DefaultAlignment = FlexCell.AlignmentEnum.LeftCenter;
                this.GridBottomRows = 1;
            }

            /// <summary>
            /// Column indices are raw grid indices; an end column after the begin column makes
            /// BillPrint merge the span.
            /// </summary>
            public BillPrintOtherItem(string text, int gridBottomRows, int beginColIndex, int endColIndex) : this()
            {
                this.Text = text;
                this.GridBottomRows = gridBottomRows;
                this.BeginColIndex = beginColIndex;
                this.EndColIndex = endColIndex;
            }

            /// <summary>
            /// Same as the four-argument constructor, plus an explicit alignment.
            /// </summary>
            public BillPrintOtherItem(string text, int gridBottomRows, int beginColIndex, int endColIndex, FlexCell.AlignmentEnum alignment)
                : this(text, gridBottomRows, beginColIndex, endColIndex)
            {
                this.DefaultAlignment = alignment;
            }
        }

        /// <summary>
        /// 合并单元格封装类
        /// </summary>
        private class GridMergeCell
        {
            /// <summary>
            /// Stores MergeCell arguments as they were passed, before the prefix shift, so a replay
            /// on another grid computes its own real columns.
            /// </summary>
            public Int32 FirstRowIndex { get; set; }

            public Int32 EndRowIndex { get; set; }

            public Int32 FirstColumnIndex { get; set; }

            public Int32 EndColumnIndex { get; set; }

            public String MergeData { get; set; }

            public Boolean IsResetColIndex { get; set; }

            /// <summary>
            /// IsResetColIndex tells the replay whether to apply the prefix shift.
            /// </summary>
            public GridMergeCell(int fRIndex, int fCIndex, int eRIndex, int eCIndex, string mergeData
                , Boolean isResetColIndex)
            {
                this.FirstRowIndex = fRIndex;
                this.FirstColumnIndex = fCIndex;
                this.EndRowIndex = eRIndex;
                this.EndColumnIndex = eCIndex;
                this.MergeData = mergeData;
                this.IsResetColIndex = isResetColIndex;
            }
        }

        /// <summary>
        /// 上下限区间封装类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        private class SpanData<T>
        {
            /// <summary>
            /// Inclusive row bounds of a span in AutoMergeRow.
            /// </summary>
            public T Min { get; set; }

            public T Max { get; set; }

            public SpanData()
            {

            }

            /// <summary>
            /// Both bounds are inclusive grid row indices.
            /// </summary>
            public SpanData(T min, T max)
            {
                this.Min = min;
                this.Max = max;
            }
        }
        #endregion

        /// <summary>
        /// 直接打印信息
        /// </summary>
        /// <param name="title"></param>
        public void Print(string title)
        {
            // Prints directly, with no preview.
            this.Print(false, title);
        }

        /// <summary>
        /// Sets up the page itself with 0.2 margins on every side and replaces the titles with the
        /// given list.
        /// </summary>
        public void Print(bool isPrintPreview, List<FlexCell.ReportTitle> reportTitles)
        {
            //打印页面设置
            grid1.PageSetup.PrintFixedColumn = true;
            grid1.PageSetup.PrintFixedRow = true;
            grid1.PageSetup.PrintGridLines = true;//是否打印表格线
            grid1.PageSetup.BlackAndWhite = true;//是否打印阴影
            grid1.PageSetup.CenterHorizontally = true;//是否横向居中打印
            grid1.PageSetup.TopMargin = 0.2f;//上边距
            grid1.PageSetup.BottomMargin = 0.2f;//下边距
            grid1.PageSetup.LeftMargin = 0.2f;//左边距
            grid1.PageSetup.RightMargin = 0.2f;//右边距
            grid1.HideGridLines = false;//是否显示表格横线
            // Titles from an earlier print are cleared first.
            grid1.ReportTitles.Clear();
            // A null or empty list prints without titles.
            if (reportTitles != null && reportTitles.Count > 0)
            {
                reportTitles.ForEach(p => grid1.ReportTitles.Add(p));
            }
            // Preview or direct print, after the setup above.
            if (isPrintPreview)
            {
                this.grid1.PrintPreview();
            }
            else
            {
                this.grid1.Print();
            }
        }

        /// <summary>
        /// Normal report printing, with grid lines.
        /// </summary>
        public void Print(bool isPrintPreview, string reportTitle, List<string> subReportTitles)
        {
            this.Print(isPrintPreview, false, reportTitle, subReportTitles);
        }

        /// <summary>
        /// 打印方法
        /// </summary>
        /// <param name="isPrintPreview"></param>
        /// <param name="isPrintBill"></param>
        /// <param name="reportTitle"></param>
        /// <param name="subReportTitles"></param>
        public void Print(bool isPrintPreview, bool isPrintBill, string reportTitle, List<string> subReportTitles)
        {
            //打印页面设置
            grid1.PageSetup.PrintFixedColumn = true;//打印时是否在每页打印固定列
            // Fixed rows and columns repeat on each printed page.
            grid1.PageSetup.PrintFixedRow = true;//打印时是否在每页打印固定行          

            // Bill printing turns grid lines off.
            if (!isPrintBill)
            {
                grid1.PageSetup.PrintGridLines = true;//是否打印表格线
            }
            else
            {
                grid1.PageSetup.PrintGridLines = false;//是否打印表格线：账单打印不打印表格线，可设置成本参数
            }

            // SetDefaultPageSetup turns grid lines on again, so the choice made just above does
            // not last.
            this.SetDefaultPageSetup();
            // Main title centred, subtitles left-aligned, all placed relative to the printout.
            this.SetPrintTitle(reportTitle, subReportTitles);

            if (isPrintPreview)
            {
                this.grid1.PrintPreview();
            }
            else
            {
                this.grid1.Print();
            }
        }

        /// <summary>
        /// 用于账单打印
        /// </summary>
        /// <param name="isPrintPreview"></param>
        /// <param name="reportTitle"></param>
        /// <param name="subReportTitles"></param>
        /// <param name="bottomItems"></param>
        public void BillPrint(bool isPrintPreview, string reportTitle, List<string> subReportTitles,
            List<BillPrintOtherItem> bottomItems)
        {
            // Prints the grid as a bill, with extra text rows below the last grid row.
            this.SetDefaultPageSetup();
            // Grid lines off here, after the default setup, so the bill stays without them.
            this.grid1.PageSetup.PrintGridLines = false;
            this.SetPrintTitle(reportTitle, subReportTitles);
            // Bottom items are placed relative to this row, and borders are drawn only down to it.
            int endGridRowIndex = this.grid1.Rows - 1;

            //账单打印直接打印行结束索引
            int lastGridRowIndex = endGridRowIndex;
            // Without bottom items the grid is printed as it is.
            if (bottomItems != null && bottomItems.Count > 0)
            {
                // Both calls unlock the grid and remove frozen rows, so AddEmptyRow appends at the
                // end and the new cells can be written. The grid stays this way after printing.
                this.IsReadOnly = false;
                this.CancelFrozenColAndRow();
                bottomItems.ForEach(b =>
                {
                    // Each item's row is the grid's last row plus GridBottomRows; rows are added
                    // until it exists.
                    int tempBottomIndex = endGridRowIndex + b.GridBottomRows;
                    // For example, with the last row 10 and items at offsets 1 and 3: the first
                    // adds row 11, and the second adds rows 12 and 13.
                    if (endGridRowIndex + b.GridBottomRows > lastGridRowIndex)
                    {
                        for (int i = endGridRowIndex + b.GridBottomRows - lastGridRowIndex; i > 0; i--)
                        {
                            this.AddEmptyRow(false);
                            lastGridRowIndex++;
                        }
                    }
                    // Merges only when the item spans more than one column.
                    if (b.EndColIndex > b.BeginColIndex)
                    {
                        this.grid1.Range(tempBottomIndex, b.BeginColIndex, tempBottomIndex, b.EndColIndex).Merge();
                    }
                    // Column indices are raw grid indices.
                    this.grid1.Cell(tempBottomIndex, b.BeginColIndex).Text = b.Text;
                    this.grid1.Cell(tempBottomIndex, b.BeginColIndex).Alignment = b.DefaultAlignment;
                });
            }
            // Borders on the original grid rows only; the added bottom rows stay unbordered.
            this.SetRangeBoder(0, 0, endGridRowIndex, this.grid1.Cols - 1);
            if (isPrintPreview)
            {
                this.grid1.PrintPreview();
            }
            else
            {
                this.grid1.Print();
            }
        }

        public void Print(bool isPrintPreview, string title)
        {
            // Default margins: 1 at top and bottom, 0.2 at the sides.
            this.SetDefaultPageSetup();

            //标题
            if (!string.IsNullOrWhiteSpace(title))
            {
                // A blank title leaves the titles from any earlier print in place.
                grid1.ReportTitles.Clear();
                // A centred 14-point bold title.
                grid1.ReportTitles.Add(new ReportTitle(title, new Font("宋体", 14, FontStyle.Bold), System.Windows.Forms.HorizontalAlignment.Center, System.Drawing.Color.Black, true, 20));
            }
            if (isPrintPreview)
            {
                this.grid1.PrintPreview();
            }
            else
            {
                this.grid1.Print();
            }
        }

        /// <summary>
        /// 打印预览信息
        /// </summary>
        /// <param name="title"></param>
        public void PrintPreview(string title)
        {
            // Preview with the given title.
            this.Print(true, title);
        }

        /// <summary>
        /// Shared page setup; callers change PrintGridLines afterwards where needed.
        /// </summary>
        private void SetDefaultPageSetup()
        {
            grid1.PageSetup.PrintFixedColumn = true;
            grid1.PageSetup.PrintFixedRow = true;
            grid1.PageSetup.PrintGridLines = true;//是否打印表格线
            grid1.PageSetup.BlackAndWhite = true;//是否打印阴影
            grid1.PageSetup.CenterHorizontally = true;//是否横向居中打印
            grid1.PageSetup.TopMargin = 1f;//上边距
            grid1.PageSetup.BottomMargin = 1f;//下边距
            grid1.PageSetup.LeftMargin =0.2f;//左边距
            grid1.PageSetup.RightMargin = 0.2f;//右边距      
            grid1.HideGridLines = false;//是否显示表格横线
        }

        /// <summary>
        /// Clears the titles and adds the given main title and subtitles.
        /// </summary>
        private void SetPrintTitle(string reportTitle, List<string> subReportTitles)
        {
            grid1.ReportTitles.Clear();
            // A blank main title is left out.
            if (!string.IsNullOrWhiteSpace(reportTitle))
            {
                grid1.ReportTitles.Add(new FlexCell.ReportTitle()
                {
                    Align = System.Windows.Forms.HorizontalAlignment.Center,
                    AlignTo = FlexCell.AlignToEnum.Printout,
                    Font = new Font("宋体", 16f, FontStyle.Bold),
                    Text = reportTitle
                });
            }
            // Each subtitle is one left-aligned 9-point line.
            if (subReportTitles != null && subReportTitles.Count > 0)
            {
                subReportTitles.ForEach(p =>
                {
                    grid1.ReportTitles.Add(new FlexCell.ReportTitle()
                    {
                        Align = System.Windows.Forms.HorizontalAlignment.Left,
                        AlignTo = FlexCell.AlignToEnum.Printout,
                        Font = new Font("宋体", 9f, FontStyle.Regular),
                        Text = p
                    });
                }
                );
            }
        }

        #endregion

        #region 导出

        /// <summary>
        /// 导出到表格
        /// </summary>
        /// <param name="fileName">文件名</param>
        public void ExportExcel(string fileName)
        {
            // Sheet "sheet1", with no titles.
            this.ExportExcel(fileName, "sheet1", null, null);
        }

        /// <summary>
        /// 导出到表格
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sheetName"></param>
        public void ExportExcel(string fileName, string sheetName)
        {
            // No titles.
            this.ExportExcel(fileName, sheetName, null, null);
        }

        /// <summary>
        /// 导出到表格
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sheetName"></param>
        /// <param name="reportTitle"></param>
        /// <param name="subTitles"></param>
        public void ExportExcel(string fileName, string sheetName, string reportTitle, params string[] subTitles)
        {
            // Refuses to export without bound data objects, with a MessageException.
            if (_rowDataDic == null || _rowDataDic.Count == 0)
            {
                throw new MessageException("当前没有数据供导出");
            }
            //所在行的索引
            int colIndex;
            // Unlocked so header copies and title rows can be written. The grid stays changed
            // after the export.
            grid1.Locked = false;
            //显示表格线
            grid1.HideGridLines = false;
            // Redraw is suspended while the grid is changed, and turned back on before exporting.
            grid1.AutoRedraw = false;
            // Inserts one row per header row right below the header, to hold a copy of the header
            // as ordinary cells.
            grid1.InsertRow(this._dataRowBeginIndex, this._dataRowBeginIndex);

            // Copies each header row's text from the data columns into the inserted rows, in
            // 14-point bold.
            for (int i = this._dataRowBeginIndex; i < this._dataRowBeginIndex + this._dataRowBeginIndex; i++)
            {
                for (int j = this._dataColBeginIndex; j < grid1.Cols; j++)
                {
                    this.grid1.Cell(i, j).Text = this.grid1.Cell(i - this._dataRowBeginIndex, j).Text;
                    this.grid1.Cell(i, j).Font = new Font("宋体", 14f, FontStyle.Bold);
                    this.grid1.Cell(i, j).Locked = false;
                    if (this.grid1.Column(j).Locked)
                    {
                        this.grid1.Column(j).Locked = false;
                    }
                }
            }
            // Replays the recorded header merges on the copied rows, shifted down by the header
            // row count and not recorded again.
            if (this._mergeColumnCellList != null && this._mergeColumnCellList.Count > 0)
            {

                this._mergeColumnCellList.ForEach(m =>
                {
                    this.MergeCell(m.FirstRowIndex + this._dataRowBeginIndex, m.FirstColumnIndex, m.EndRowIndex + this._dataRowBeginIndex, m.EndColumnIndex, m.MergeData, m.IsResetColIndex, false);
                });
            }
            this.grid1.Locked = false;
            // colIndex holds a row position here: the row below the header where inserts begin.
            colIndex = this._dataRowBeginIndex;
            //存在副标题
            if (subTitles != null && subTitles.Any())
            {
                // Subtitle rows go below the header, each merged across the data columns, 30
                // pixels high.
                grid1.InsertRow(colIndex, subTitles.Length);
                for (int i = 0; i < subTitles.Length; i++)
                {
                    this.grid1.Range(colIndex, _dataColBeginIndex, colIndex, grid1.Cols - 1).Merge();
                    FlexCell.Cell cell = this.grid1.Cell(colIndex, _dataColBeginIndex);
                    cell.Text = subTitles[i];
                    cell.Alignment = FlexCell.AlignmentEnum.CenterCenter;
                    cell.Font = new Font("宋体", 10f, FontStyle.Regular);
                    this.grid1.Row(colIndex).Height = 30;
                    colIndex += 1;
                }
            }
            //存在标题
            colIndex = this._dataRowBeginIndex;
            // The title row is inserted at the same position, above the subtitles, 40 pixels high.
            if (!string.IsNullOrWhiteSpace(reportTitle))
            {
                grid1.InsertRow(colIndex, 1);
                this.grid1.Range(colIndex, _dataColBeginIndex, colIndex, grid1.Cols - 1).Merge();
                FlexCell.Cell cell = this.grid1.Cell(colIndex, _dataColBeginIndex);
                cell.Text = reportTitle;
                cell.Alignment = FlexCell.AlignmentEnum.CenterCenter;
                cell.Font = new Font("宋体", 20f, FontStyle.Bold);
                this.grid1.Row(colIndex).Height = 40;
                colIndex += 1;
            }
            // Final order: fixed header, title, subtitles, header copy, data.
            grid1.Refresh();
            grid1.AutoRedraw = true;
            // Exports the grid as it now stands to the named sheet.
            grid1.ExportToExcel(fileName, sheetName, false, false);
        }

        /// <summary>
        /// Keeps ColumnDic's order in step with FlexCell's drag-reordering of columns, so binding
        /// keeps writing each value under its own header.
        /// </summary>
        private void grid1_AfterReorderColumn(object Sender, FlexCell.Grid.AfterReorderColumnEventArgs e)
        {
            try
            {
                List<BMGridColumn> cols = ColumnDic.Values.ToList();
                // Counts the prefix columns shown, to turn grid positions into ColumnDic
                // positions.
                int p = _isShowRowNum ? 1 : 0;
                p += _isShowCheckBox ? 1 : 0;
                // Subtracts the prefix columns and hidden column 0. For example, with row numbers
                // shown, grid column 4 becomes position 2.
                int origioPostion = e.OriginalPosition - p - 1;
                int newPosition = e.NewPosition - p - 1;
                // A position past the definitions is the hidden key column or the filler column,
                // and moving those is refused.
                if (origioPostion >= cols.Count)
                {
                    System.Windows.Forms.MessageBox.Show("空头列不能移动！");
                    // Rebuilding from the unchanged ColumnDic on the next bind puts the columns
                    // back where they were.
                    this.IsInited = false;
                    SetDataSource(DataSource);
                    return;
                }
                // Dropping a data column past the last definition is refused the same way.
                if (newPosition >= cols.Count)
                {
                    System.Windows.Forms.MessageBox.Show("数据列不能移动到空头列后面！");
                    this.IsInited = false;
                    SetDataSource(DataSource);
                    return;
                }

                // The moved definition is taken out and put back at its new position.
                BMGridColumn temp = cols[origioPostion];
                if (origioPostion < newPosition)
                {
                    cols.RemoveAt(origioPostion);
                    cols.Insert(newPosition, temp);
                }
                else
                {
                    cols.RemoveAt(origioPostion);
                    cols.Insert(newPosition, temp);
                }
                LogUtil.Debug("列移动事件后：");
                // Rewrites ColumnDic so that key i holds the definition now shown at data position
                // i, and logs the new order.
                for (int i = 0; i < ColumnDic.Count; i++)
                {
                    if (!ColumnDic[i].Name.Equals(cols[i].Name))
                    {
                        ColumnDic[i] = cols[i];
                    }
                    LogUtil.Debug(String.Format("移动列-->[{0}]{1}", ColumnDic[i].Name, ColumnDic[i].HeaderText));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged so a failed reorder does not interrupt the UI.
                LogUtil.Error("Grid列移动错误-->", ex);
            }
        }
        #endregion

        #region 新增属性

        private Dictionary<String, Action<object, object>> SetValusActions = new Dictionary<string, Action<object, object>>();

        /// <summary>
        /// PropertyInfo cache used by BindRowData, keyed by column name and cleared by ClearColumn.
        /// </summary>
        private Dictionary<string, System.Reflection.PropertyInfo> _dataProperties = new Dictionary<string, PropertyInfo>();

        /// <summary>
        /// Footer row background, the same grey as the header's BackColorFixed set in the designer.
        /// </summary>
        private Color _fixdCellBgColor = Color.FromArgb(233, 233, 233);

        //合并再打印相关使用
        private List<GridMergeCell> _mergeColumnCellList = new List<GridMergeCell>();

        /// <summary>
        /// When true, the active cell uses the selection colour, so the whole selected row looks
        /// uniform.
        /// </summary>
        private Boolean _isActiveCellUseSectionBgColor = false;

        /// <summary>
        /// Enables click-to-sort on data column headers; off by default.
        /// </summary>
        private Boolean _allowSort = false;

        /// <summary>
        /// 临时忽略cellleave事件
        /// </summary>
        private Boolean _isTempIgnoreCellLeave = false;

        #endregion

        #region 新增属性访问方法
        /// <summary>
        /// 活动单元格是否使用选择项相同背景色
        /// </summary>
        [Description("活动单元格是否使用选择项相同背景色")]
        [Browsable(true)]
        public bool IsActiveCellUseSectionBgColor
        {
            get { return _isActiveCellUseSectionBgColor; }
            set
            {
                if (_isActiveCellUseSectionBgColor != value)
                {
                    _isActiveCellUseSectionBgColor = value;
                    // Copies the selection colour, or restores the colour saved by the
                    // constructor.
                    if (value)
                    {
                        this.grid1.BackColorActiveCellSel = this.grid1.BackColorSel;
                    }
                    else
                    {
                        this.grid1.BackColorActiveCellSel = this._defaultActiveCellBgColor;
                    }
                }
            }
        }

        /// <summary>
        /// Replaced in the constructor by FlexCell's own active-cell colour.
        /// </summary>
        private Color _defaultActiveCellBgColor = Color.Wheat;

        /// <summary>
        /// Empty means auto-merge runs over all rows without grouping.
        /// </summary>
        private string _mergeGroupColumn = string.Empty;

        /// <summary>
        /// Empty means no column shows a label in the subtotal row; every column is then summed or
        /// left blank.
        /// </summary>
        private string _displaySubtotalColName = string.Empty;
        /// <summary>
        /// 小计标识显示列名
        /// </summary>
        [Description("小计标识显示列,指示在哪一列显示DisplaySubtotalString信息。")]
        [Category("Design")]
        public string DisplaySubtotalColName
        {
            get { return _displaySubtotalColName; }
            set { _displaySubtotalColName = value; }
        }

        /// <summary>
        /// Label text placed in the DisplaySubtotalColName column of the subtotal row.
        /// </summary>
        private string _displaySubtotalString = "合计";
        /// <summary>
        /// "小计"显示标识
        /// </summary>
        [DefaultValue(typeof(string), "小计")]
        [Description("\"小计\"显示标识。")]
        [Category("Design")]
        public string DisplaySubtotalString
        {
            get { return _displaySubtotalString; }
            set { _displaySubtotalString = value; }
        }
        #endregion

        #region 排序

        /// <summary>
        /// Clears the sort arrows from the first non-fixed column to the one before last.
        /// </summary>
        private void ClearGridSortFlag()
        {
            if (this._allowSort)
            {
                for (int i = this.grid1.FixedCols; i < this.grid1.Cols - 1; i++)
                {
                    this.grid1.Column(i).UserSortIndicator = FlexCell.SortIndicatorEnum.None;
                }
            }
        }

        /// <summary>
        /// Header click: toggles sort order on a data column; the last grid column is excluded.
        /// </summary>
        private void SortColumn(int colIndex)
        {
            if (this._allowSort && colIndex >= this._dataColBeginIndex && colIndex < (this.grid1.Cols - 1))
            {
                this.grid1.AutoRedraw = false;
                // Read before the arrows are cleared, so the next state can be chosen from it.
                FlexCell.SortIndicatorEnum oldIndicator = this.grid1.Column(colIndex).UserSortIndicator;
                this.ClearGridSortFlag();
                // Ascending becomes descending; descending or none becomes ascending.
                switch (oldIndicator)
                {
                    case SortIndicatorEnum.Ascending:
                        this.grid1.Column(colIndex).UserSortIndicator = SortIndicatorEnum.Descending;
                        this.grid1.Column(colIndex).Sort(SortEnum.Descending);
                        this.RefreshRowNum();
                        break;
                    case SortIndicatorEnum.Descending:
                    case SortIndicatorEnum.None:
                        // Rows are renumbered from 1 after every sort.
                        this.grid1.Column(colIndex).UserSortIndicator = SortIndicatorEnum.Ascending;
                        this.grid1.Column(colIndex).Sort(SortEnum.Ascending);
                        this.RefreshRowNum();
                        break;
                    default:
                        break;
                }
                this.grid1.AutoRedraw = true;
                this.grid1.Refresh();
                // Sorting moves rows, so the row-to-key map is rebuilt from the key cells.
                this.RefreshRowKeyDictionary();
                // The same row index now holds different data, so SelectionRowChanged is raised
                // again with the new object.
                this.OnSelectionRowChanged(this.LastSelectionRowIndex);
                // SelectionChanged is raised for the full width of the remembered row.
                grid1_SelChange(this, new FlexCell.Grid.SelChangeEventArgs(this.LastSelectionRowIndex, this._dataColBeginIndex, this.LastSelectionRowIndex, grid1.Cols - 1));
            }
        }
        #endregion

        #region Grid事件处理

        /// <summary>
        /// Looks up the row's data object before raising the event, so handlers can read
        /// LastSelectionRowData.
        /// </summary>
        private void OnSelectionRowChanged(int rowIndex)
        {
            this.LastSelectionRowData = null;
            this.LastSelectionRowData = this.GetRowData(rowIndex);
            this.OnSelectionRowChanged(new GridSelctionRowChangedEventArgs(rowIndex, this.LastSelectionRowData));
        }

        /// <summary>
        /// 此方法是虚方法
        /// </summary>        
        protected virtual void OnSelectionRowChanged(GridSelctionRowChangedEventArgs e)
        {
            // Override point for subclasses; raises SelectionRowChanged when it has handlers.
            if (this.SelectionRowChanged != null)
            {
                SelectionRowChanged(this, e);
            }
        }

        private void grid1_SelChange(object sender, FlexCell.Grid.SelChangeEventArgs e)
        {
            // Selections starting in the header raise nothing.
            if (e.FirstRow < _dataRowBeginIndex || this.SelectionChanged == null)
            {
                return;
            }
            this.SelectionChanged(this, e);
        }

        private void grid1_CellChanging(object Sender, FlexCell.Grid.CellChangingEventArgs e)
        {
            // Header cells and prefix columns are ignored.
            if (e.Col < _dataColBeginIndex || e.Row < _dataRowBeginIndex)
            {
                return;
            }
            // Starting a new edit clears the input-error flag.
            this.HasInputError = false;
            if (this.CellChanging != null)
            {
                Object rowData = this.GetRowData(e.Row);
                // The remembered column after a reload is used once, then cleared.
                if (this._beforeReloadDataSourceSelectColIndex > -1)
                {
                    this.LastSelectionColIndex = e.Col;
                    this._beforeReloadDataSourceSelectColIndex = -1;
                }
                // Handlers receive the row's data object along with the coordinates.
                this.CellChanging(this, new GridCellClickEventArgs() { RowIndex = e.Row, ColumnIndex = e.Col, RowData = rowData });
            }
        }

        /// <summary>
        /// 当编辑一个单元格后失去焦点，检查是否填入了正确的数值
        /// </summary>      
        private void grid1_Leave(object sender, EventArgs e)
        {
            // Validation on leaving runs only inside an EditBMGridBaseMsg form.
            if (this.ParentForm is EditBMGridBaseMsg)
            {
                // A read-only grid has nothing to validate.
                if (grid1.Locked)
                {
                    return;
                }
                // Commits the pending edit so validation reads the final text.
                grid1.EndCurrentEdit();

                if (grid1.Rows <= _dataRowBeginIndex)
                    return;
                // Stops above the frozen footer rows.
                int endRowIndex = grid1.Rows - grid1.FrozenBottomRows;
                // Full validation runs only when no input error is pending; the first invalid cell
                // throws a MessageException out of this handler.
                if (!this.HasInputError)
                {
                    for (int i = _dataRowBeginIndex; i < endRowIndex; i++)
                    {
                        for (int j = _dataColBeginIndex; j < grid1.Cols; j++)
                        {
                            this.CheckCellValue(i, j, true);
                        }
                    }
                }
                // EndEdit is raised only when the form is submitting.
                if (((EditBMGridBaseMsg)this.ParentForm).IsClickSubmit)
                {

                    if (EndEdit != null)
                    {
                        EndEdit(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// 检查指定的单元格数据是否符合要求
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="isShowRowNum"></param>
        private void CheckCellValue(int rowIndex, int colIndex, bool isShowRowNum)
        {
            // Inside an EditBMGridBaseMsg form, cells are checked only while it is submitting.
            if (this.ParentForm is EditBMGridBaseMsg && !(this.ParentForm as EditBMGridBaseMsg).IsClickSubmit)
            {
                return;
            }
            // Locked cells are skipped.
            if (grid1.Cell(rowIndex, colIndex).Locked)
            {
                return;
            }
            int mydicIndex = colIndex - this._dataColBeginIndex;
            if (!this.ColumnDic.ContainsKey(mydicIndex))
            {
                return;
            }
            // Only text and numeric columns have rules.
            if (this.ColumnDic[mydicIndex].ColumnType != BMGridColumnType.Numeric && this.ColumnDic[mydicIndex].ColumnType != BMGridColumnType.Text)
            {
                return;
            }
            switch (this.ColumnDic[mydicIndex].ColumnType)
            {
                case BMGridColumnType.Text:
                    BMGridTextColumn textColumn = this.ColumnDic[mydicIndex] as BMGridTextColumn;
                    // Text needs IsNeedCheck and a regex pattern before anything is checked.
                    if (textColumn == null || !textColumn.IsNeedCheck || string.IsNullOrWhiteSpace(textColumn.CheckRegularStr))
                    {
                        return;
                    }

                    // Rows with a blank first data cell or with no data object are not checked.
                    if (string.IsNullOrWhiteSpace(grid1.Cell(rowIndex, _dataColBeginIndex).Text) || this.GetRowData(rowIndex) == null)
                    {
                        return;
                    }
                    // Row numbers in messages count from the first data row, so row 3 under one
                    // header row is reported as row 3.
                    string info = (isShowRowNum ? "第[" + (rowIndex - _dataRowBeginIndex + 1).ToString() + "]行中" : "") + textColumn.HeaderText;
                    // A mismatch focuses the cell, sets HasInputError and throws.
                    if (!Regex.IsMatch(grid1.Cell(rowIndex, colIndex).Text, textColumn.CheckRegularStr))
                    {
                        this.HasInputError = true;
                        grid1.Cell(rowIndex, colIndex).SetFocus();
                        throw new MessageException(info + "输入非法");
                    }
                    break;
                case BMGridColumnType.Numeric:
                    BMGridNumericColumn numCol = this.ColumnDic[mydicIndex] as BMGridNumericColumn;
                    // Numeric checks need IsNeedCheckNumeric.
                    if (numCol == null || !numCol.IsNeedCheckNumeric)
                    {
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(grid1.Cell(rowIndex, _dataColBeginIndex).Text) || this.GetRowData(rowIndex) == null)
                    {
                        return;
                    }
                    string numInfo = (isShowRowNum ? "第[" + (rowIndex - _dataRowBeginIndex + 1).ToString() + "]行中" : "") + numCol.HeaderText;
                    // A blank cell in a column that does not allow empty is set to "0" and then
                    // checked as zero.
                    if (!numCol.IsAllowEmpty && string.IsNullOrWhiteSpace(grid1.Cell(rowIndex, colIndex).Text))
                    {
                        grid1.Cell(rowIndex, colIndex).Text = "0";
                    }
                    double value = grid1.Cell(rowIndex, colIndex).DoubleValue;
                    // Values above MaxValue are rejected first.
                    if (value > numCol.MaxValue)
                    {
                        grid1.Cell(rowIndex, colIndex).SetFocus();
                        this.HasInputError = true;
                        throw new MessageException(numInfo + "最大只能输入:" + numCol.MaxValue.ToString());
                    }
                    // With neither negatives nor zero allowed, any value at or below 0 is rejected
                    // with a single message.
                    if (!numCol.IsAllowNegative && !numCol.IsAllowZero && value <= 0)
                    {
                        grid1.Cell(rowIndex, colIndex).SetFocus();
                        this.HasInputError = true;
                        throw new MessageException(numInfo + "必须大于0");
                    }
                    // With negatives allowed but zero not, 0 reaches this check; for example 0 is
                    // rejected while -5 passes.
                    if (!numCol.IsAllowZero && value == 0)
                    {
                        grid1.Cell(rowIndex, colIndex).SetFocus();
                        this.HasInputError = true;
                        throw new MessageException(numInfo + "不能为0");
                    }
                    // With zero allowed but negatives not, values below 0 are rejected.
                    if (!numCol.IsAllowNegative && value < 0)
                    {
                        grid1.Cell(rowIndex, colIndex).SetFocus();
                        this.HasInputError = true;
                        throw new MessageException(numInfo + "必须大于等于0");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 复选框状态改变时。
        /// </summary>      
        private void grid1_CellChange(object sender, FlexCell.Grid.CellChangeEventArgs e)
        {
            // Header and frozen footer rows are ignored.
            if (e.Row < _dataRowBeginIndex || e.Row > grid1.Rows - grid1.FrozenBottomRows - 1)
            {
                return;
            }
            // Any change clears the input-error flag.
            this.HasInputError = false;
            if (e.Col == _chkColIndex && _isShowCheckBox && this.RowCheckChanged != null)
            {
                // "1" means checked, the same encoding CheckedRowIndexs uses.
                bool isChecked = "1".Equals(grid1.Cell(e.Row, e.Col).Text);
                this.RowCheckChanged(this, new GridRowCheckChangedEventArgs(e.Row, isChecked));
            }
        }

        /// <summary>
        /// 双击单元格时的事件。
        /// </summary>      
        private void grid1_DoubleClick(object sender, EventArgs e)
        {
            // The mouse position decides the double-clicked cell.
            int row = grid1.MouseRow;
            int col = grid1.MouseCol;
            // Remembered before any checks, so a reload afterwards reselects this cell.
            this._beforeReloadDataSourceSelectRowIndex = row;
            this._beforeReloadDataSourceSelectColIndex = col;
            Cursor current = Cursor.Current;
            // Ignored when the current cursor is not the grid's own cursor.
            if (!grid1.Cursor.Equals(current))
            {
                return;
            }
            // Header rows raise nothing.
            if (row < _dataRowBeginIndex)
            {
                return;
            }
            LastSelectionRowIndex = row;
            LastSelectionColIndex = col;
            // LastSelectionRowData is replaced only when this row has a data object.
            string rowKey = this.GetRowKey(row);
            if (_rowDataDic != null && _rowDataDic.ContainsKey(rowKey))
            {
                LastSelectionRowData = _rowDataDic[rowKey];
            }
            // An open editor clears the input-error flag.
            if (grid1.EditorVisible)
            {
                this.HasInputError = false;
            }
            var handle = this.CellDoubleClick;
            if (handle != null)
            {                
                // The sender is grid1, not this control.
                CellDoubleClick(grid1, new GridCellClickEventArgs(row, col, LastSelectionRowData));
            }
        }

        /// <summary>
        /// 下拉框展开事件。
        /// </summary>      
        private void grid1_ComboDropDown(object sender, FlexCell.Grid.ComboDropDownEventArgs e)
        {
            if (e.Col < _dataColBeginIndex || e.Row < _dataRowBeginIndex || this.ComboxDropDown != null)
            {
                this.ComboxDropDown(sender, e);
            }
        }

        /// <summary>
        /// 单元格失去焦点时。
        /// </summary>      
        private void grid1_LeaveCell(object sender, FlexCell.Grid.LeaveCellEventArgs e)
        {
            // Suppressed while SetSelectRowIndex or SetSelectCell move the selection in code.
            if (this._isTempIgnoreCellLeave)
            {
                return;
            }
            // Header cells, prefix columns and moves to the same cell are ignored.
            if (e.Row < _dataRowBeginIndex || e.Col < _dataColBeginIndex || (e.Col == e.NewCol && e.Row == e.NewRow))
            {
                return;
            }
            int tempCellColIndex = e.Col;
            int tempCellRowIndex = e.Row;
            // Validates the cell being left; an invalid value throws before CellLeave is raised.
            this.CheckCellValue(tempCellRowIndex, tempCellColIndex, false);
            // Handlers can redirect the target cell or cancel the move through the event
            // arguments.
            if (this.CellLeave != null)
            {
                GridCellLeaveEventArgs argsLeave = new GridCellLeaveEventArgs(e.Row, e.Col, e.NewRow, e.NewCol);
                this.CellLeave(sender, argsLeave);
                // The handler's choices are copied back into FlexCell's arguments.
                e.NewCol = argsLeave.NewColumnIndex;
                e.NewRow = argsLeave.NewRowIndex;
                e.Cancel = argsLeave.Cancel;
                // The edit is committed only when leaving is allowed.
                if (!e.Cancel)
                {
                    grid1.EndCurrentEdit();
                }
            }
        }

        /// <summary>
        /// 单击了单元格时
        /// </summary>       
        private void grid1_Click(object sender, EventArgs e)
        {
            // The mouse position decides the clicked cell.
            int row = grid1.MouseRow;
            int col = grid1.MouseCol;
            Cursor current = Cursor.Current;            
            // Remembered before the checks, as in grid1_DoubleClick.
            this._beforeReloadDataSourceSelectRowIndex = row;
            this._beforeReloadDataSourceSelectColIndex = col;
            if (!grid1.Cursor.Equals(current))
            {
                return;
            }
            // A click in a header row sorts that column when sorting is enabled.
            if (row > -1 && row < grid1.FixedRows)
            {
                this.SortColumn(col);
            }
            // Clicks outside the rows raise nothing.
            if (row < 0 || row > grid1.Rows - 1)
            {
                return;
            }
            // LastSelectionRowData is not cleared when the clicked row has no data object, so it
            // keeps the earlier value.
            if (row >= _dataRowBeginIndex)
            {
                LastSelectionRowIndex = row;
                string rowKey = this.GetRowKey(row);
                if (!string.IsNullOrWhiteSpace(rowKey) && this._rowDataDic != null && this._rowDataDic.ContainsKey(rowKey))
                {
                    LastSelectionRowData = _rowDataDic[rowKey];
                }
            }
            // Only data columns update the last column index.
            if (col >= _dataColBeginIndex)
            {
                LastSelectionColIndex = col;
            }
            // A click on a row number selects that row's data cells, with Leave and LeaveCell
            // detached so no validation runs.
            if (col == _rowNumColIndex)
            {
                grid1.Leave -= new EventHandler(grid1_Leave);
                grid1.LeaveCell -= new FlexCell.Grid.LeaveCellEventHandler(grid1_LeaveCell);
                grid1.Range(row, _dataColBeginIndex, row, grid1.Cols - 1).SelectCells();
                grid1.Leave += new EventHandler(grid1_Leave);
                grid1.LeaveCell += new FlexCell.Grid.LeaveCellEventHandler(grid1_LeaveCell);
            }
            // Raised after the selection state is updated; the sender is grid1.
            if (this.CellClick != null)
            {                
                this.CellClick(grid1, new GridCellClickEventArgs(row, col, LastSelectionRowData));
            }
        }

        private void grid1_EnterRow(object sender, FlexCell.Grid.EnterRowEventArgs e)
        {
            // Negative rows are ignored.
            if (e.Row < 0)
            {
                return;
            }
            // After a reload, the remembered row is used once instead of the row FlexCell reports.
            if (this._beforeReloadDataSourceSelectRowIndex > -1)
            {
                this.LastSelectionRowIndex = this._beforeReloadDataSourceSelectRowIndex;
                this._beforeReloadDataSourceSelectRowIndex = -1;
            }
            else
            {
                this.LastSelectionRowIndex = e.Row;
            }
            // The remembered column is used once; otherwise the selection's first column.
            if (this._beforeReloadDataSourceSelectColIndex > -1)
            {
                this.LastSelectionColIndex = this._beforeReloadDataSourceSelectColIndex;
                this._beforeReloadDataSourceSelectColIndex = -1;
            }
            else if (grid1.Selection != null)
            {
                this.LastSelectionColIndex = grid1.Selection.FirstCol;
            }
        }

        private void grid1_EditRow(object Sender, FlexCell.Grid.EditRowEventArgs e)
        {
            // Rows are added only on an editable grid with IsAddRowWhenEditEndRow.
            if (this._isReadonly || !this._isAddRowWhenEditEndRow)
            {
                return;
            }
            // The last data row, above any footer rows.
            int rowIndex = this.GetEndRowIndex();
            if (e.Row == rowIndex)
            {
                // Selection start is saved because inserting a row could move it.
                var selStart = grid1.SelectionStart;
                // The new blank row goes right below the edited row, above the footers; rows are
                // then renumbered from 1.
                grid1.InsertRow(rowIndex + 1, 1);
                this.RefreshRowNum();
                grid1.SelectionStart = selStart;
            }
        }

        private void grid1_PercentComplete(object sender, FlexCell.Grid.PercentCompleteEventArgs e)
        {
            // Forwards FlexCell progress reports.
            if (this.PercentComplete != null)
            {
                this.PercentComplete(sender, e);
            }
        }

        private void OnBindingSource(GridBindingSourceEventArgs e)
        {
            // Raised at the start of each SetDataSource with DataSourceBindFlag.
            if (this.BindingSource != null)
            {
                this.BindingSource(this, e);
            }
        }

        #endregion
    }
}
