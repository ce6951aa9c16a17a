/*
 * Wraps a DataGridView with a paging bar, optional row-number and checkbox columns, vertically
 * merged cells, two-level spanned headers, a totals row and a right-click menu. Callers register
 * columns with AddColumn, which fills four dictionaries keyed by data field, and then assign
 * DataSource. The DataSource setter rebuilds the grid columns from those dictionaries and calls
 * Bind, which fills rows from a table or list and ends by refreshing the paging bar. Each row
 * keeps its source row or object in Tag, which the checkbox, selection and navigation helpers read
 * back. The paging buttons only change CurrentPageIndex and raise OnPagingEvent.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.WinControls.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// The column dictionaries, DataSource, display flags and page counters are plain fields shared
    /// by the painting, binding and paging code. Changes to columns or to the row-number and
    /// checkbox flags only show after DataSource is assigned again, because that is when the grid
    /// columns are rebuilt.
    /// </summary>
    public class BMDataGridView : UserControl
    {


        /// <summary>
        /// 页码事件
        /// </summary>
        public Action<object, EventPagingArg> OnPagingEvent;

        /// <summary>
        /// 刷新事件
        /// </summary>
        public Action<object> OnRefresh;

        /// <summary>
        /// 删除事件
        /// </summary>
        public Action<object> OnDelete;

        /// <summary>
        /// 新增事件
        /// </summary>
        public Action<object> OnAddNew;

        /// <summary>
        /// 编辑事件
        /// </summary>
        public Action<object> OnEidtSelected;

        /// <summary>
        /// 双击事件
        /// </summary>
        public Action<object, DataGridViewCellEventArgs> CellDbClick;

        /// <summary>
        /// 打印预览
        /// </summary>
        public Action<object> OnViewSelected;

        /// <summary>
        /// 选择的Row的索引
        /// </summary>
        private int _currentSelectedIndex = -1;

        /// <summary>
        /// 是否显示背景色
        /// </summary>
        private bool _clearColumning = false;

        /// <summary>
        /// Hosted inside the grid, this panel holds the 暂无数据 label. Bind hides it first, and
        /// CreateNoDataRow shows it just under the header when no row was produced.
        /// </summary>
        GradientPanel panelNoData;
        BMLabel bmLabel1;

        public bool IsShowCheckBoxHeader
        {
            get { return _isShowCheckBoxHeader; }
            set
            {
                // Read by CreateDgvColumns, which shows the check-all box over the header instead
                // of the header text 选择. The cell click handler also reads it and only toggles
                // rows while it is true.
                _isShowCheckBoxHeader = value;
            }
        }

        public bool HasNullRow
        {
            get { return _hasNullRow; }
            // When true, PageCount adds one extra page if TotalRecords is an exact multiple of
            // PageSize. For example, 60 records at 30 per page give 3 pages instead of 2.
            set { _hasNullRow = value; }
        }

        /// <summary>
        /// 每行高度
        /// </summary>
        public int RowHeight { get => _rowHeight; set => _rowHeight = value; }

        #region 字段

        /// <summary>
        /// 显示行号(防止和原型冲突)
        /// </summary>
        bool _isShowRowNum = false;

        /// <summary>
        /// 是否显示行号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("是否显示行号")]
        public bool IsShowRowNum
        {
            get { return _isShowRowNum; }
            // Takes effect when CreateDgvColumns runs from the DataSource setter. The frozen
            // row-number column is then inserted first, which shifts every later grid column index
            // by one; this matters for AddSpanHeader indexes.
            set { _isShowRowNum = value; }
        }

        /// <summary>
        /// 是否显示选择框
        /// </summary>
        bool _isShowCheckBox = false;

        /// <summary>
        /// 是否显示选择框
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("是否显示选择")]
        public bool IsShowCheckBox
        {
            get { return _isShowCheckBox; }
            // Like IsShowRowNum, this is only applied on the next DataSource assignment. The
            // checkbox column then follows the row-number column and shifts later column indexes
            // by one more.
            set { _isShowCheckBox = value; }
        }
        bool _hasNullRow = false;
        bool _isShowCheckBoxHeader = false;

        /// <summary>
        /// 右键控件后选中所在行
        /// </summary>
        public bool SelectRowWhenRightClicked
        {
            get { return _SelectRowWhenRightClicked; }
            // OnPaint hooks the right-click handler on the first paint where this is true. Once
            // that hook exists, setting the property back to false does not remove it.
            set { _SelectRowWhenRightClicked = value; }
        }

        public int RowSelectedAmount
        {
            // InitializeComponent turns MultiSelect off, so selection normally leaves at most one
            // row selected here.
            get { return dataGridView1.SelectedRows.Count; }
        }

        /// <summary>
        /// 是否显示页码条
        /// </summary>
        public bool ShowPagingBar
        {
            get { return _showPagingBar; }
            set
            {
                _showPagingBar = value;
                panel1.Visible = _showPagingBar;
                // Hiding the bar gives its space to the grid. The grid height becomes the client
                // height minus 2 without the bar, or minus 33 with it. The value is computed from
                // the current size only, so later resizes rely on the grid's anchors.
                if (!_showPagingBar)
                {
                    dataGridView1.Height = this.ClientSize.Height - 2;
                }
                else
                {
                    dataGridView1.Height = this.ClientSize.Height - 33;

                }
            }
        }

        /// <summary>
        /// 结尾增加一行统计
        /// </summary>
        public Dictionary<String, Object> MinusTotal { get; set; }

        /// <summary>
        /// 是否减去最后一行统计行
        /// </summary>
        public bool MinusTotalRow { get; set; }

        /// <summary>
        /// 每行的高度
        /// </summary>
        public int _rowHeight = 26;

        /// <summary>
        /// DataGridView的高度
        /// </summary>
        int _dataGridViewHeight = 100;

        /// <summary>
        /// 行号列的Name
        /// </summary>
        string _rowNumColumnName = "dgc_row_id";

        /// <summary>
        /// 选择列的Name
        /// </summary>
        string _checkColumnName = "dgc_sel_check";

        /// <summary>
        /// 右键控件后选中所在行
        /// </summary>
        bool _SelectRowWhenRightClicked = true;

        /// <summary>
        /// 是否显示页码条
        /// </summary>
        private bool _showPagingBar = true;

        /// <summary>
        /// 列类型
        /// </summary>
        public Dictionary<String, DataGridViewColumn> ColumnsType = new Dictionary<String, DataGridViewColumn>();

        /// <summary>
        /// 表头
        /// </summary>
        public Dictionary<String, String> Columns = new Dictionary<String, String>();

        /// <summary>
        /// 表头宽度
        /// </summary>
        public Dictionary<String, int> ColumnsWidth = new Dictionary<String, int>();

        /// <summary>
        /// 表显数据处理函数
        /// </summary>
        public Dictionary<String, object> ColumnsSelftFuc = new Dictionary<String, object>();

        /// <summary>
        /// 自定义右键菜单
        /// </summary>
        private List<KeyValuePair<int, System.Windows.Forms.MenuItem>> customMenu = new List<KeyValuePair<int, System.Windows.Forms.MenuItem>>();

        /// <summary>
        /// 是否自动定位
        //  true - 不管控件容不容得下都会自动调整大小
        /// false - 根据容器的高度自动填充GridView
        /// </summary>
        private bool _autoPosition = false;

        /// <summary>
        /// 总记录数
        /// </summary>
        private int _TotalRecords = 0;

        /// <summary>
        /// Holds the number of rows shown on the current page; it is set at the end of Bind and
        /// printed in lblRecordCount. The DataTable path counts every row, while the IList path
        /// counts only non-null items.
        /// </summary>
        private int _currentRowCounts = 0;

        /// <summary>
        /// 每页数据量
        /// </summary>
        private int _PageSize = 30;

        /// <summary>
        /// 当前页码
        /// </summary>
        private int _CurrentPageIndex = 1;

        /// <summary>
        /// 是否显示打印菜单
        /// </summary>
        private bool _ShowPrintMenu = true;

        Color _mergecolumnheaderbackcolor = Color.FromArgb(233, 233, 233);
        #endregion


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public BMDataGridView()
        {
            // InitializeComponent must run first because every following line uses the controls it
            // creates.
            this.InitializeComponent();
            dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(dataGridView1_CellPainting);
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            // Users never edit cells directly. The checkbox column is toggled from code in the
            // click handler, and Paste stays disabled in the context menu while this mode is set.
            this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.MouseClick += new MouseEventHandler(dataGridView1_MouseClick);
            this.dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(dataGridView1_CellDoubleClick);

            this.btnLast.SetExBitmap(Resources.page_last, Resources.page_last_over, Resources.page_last_click);
            this.btnNext.SetExBitmap(Resources.page_next, Resources.page_next_over, Resources.page_next_click);
            this.btnPrev.SetExBitmap(Resources.page_prev, Resources.page_prev_over, Resources.page_prev_click);
            this.btnPrevFirst.SetExBitmap(Resources.page_first, Resources.page_first_over, Resources.page_first_click);

            // Consts.DEFAULT_FONT_SETTING replaces the cell and header fonts set in
            // InitializeComponent, so the designer fonts are overridden from here on.
            this.dataGridView1.DefaultCellStyle.Font = Consts.DEFAULT_FONT_SETTING;
            this.dataGridView1.Font = Consts.DEFAULT_FONT_SETTING;
            this.dataGridView1.ColumnHeadersDefaultCellStyle.Font = Consts.DEFAULT_FONT_SETTING;

            // Span titles are drawn at positions taken from the display rectangles of their first
            // and last columns. Any resize or column-width change therefore repaints the header
            // through ReDrawHead.
            dataGridView1.Resize += (object sender, EventArgs ev) =>
            {
                ReDrawHead();
            };
            dataGridView1.SizeChanged += (object sender, EventArgs ev) =>
            {
                ReDrawHead();
            };

            dataGridView1.ColumnWidthChanged += (object sender, DataGridViewColumnEventArgs ev) =>
            {
                ReDrawHead();
            };
            // CellClick is wired rather than CellContentClick, so a click anywhere in a data row,
            // not only on the checkbox, toggles that row's check state.
            this.dataGridView1.CellClick += new DataGridViewCellEventHandler(dataGridView1_CellContentClick);

            this._isShowCheckBox = false;
            this._isShowCheckBox = false;
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // The row is toggled only when both the checkbox column and the check-all header are
            // shown. Header-row clicks and an empty grid are excluded by the index and count
            // tests.
            if (this._isShowCheckBox && _isShowCheckBoxHeader && e.ColumnIndex >= 0 && e.RowIndex >= 0 && this.dataGridView1.Rows.Count > 0)
            {
                bool isChecked = true;
                dataGridView1[_checkColumnName, e.RowIndex].Value = !TryConvertUtil.ToBool(dataGridView1[_checkColumnName, e.RowIndex].Value);
                // After one row is flipped, the header box is checked only if every row with a
                // non-null Tag is checked; untagged rows such as the totals row are ignored. For
                // example, with three data rows and two checked, clicking the third leaves
                // isChecked true and checks the header.
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    if (dataGridView1.Rows[i].Tag != null && !TryConvertUtil.ToBool(dataGridView1[_checkColumnName, i].Value))
                    {
                        isChecked = false;
                        break;
                    }
                }
                // The CheckedChanged handler is detached while the header box is updated.
                // Otherwise, turning the box off would write false into every row and wipe the
                // partial selection just made.
                this.dgvCheckAll.CheckedChanged -= new System.EventHandler(this.dgvCheckAll_CheckedChanged);
                this.dgvCheckAll.Checked = isChecked;
                this.dgvCheckAll.CheckedChanged += new System.EventHandler(this.dgvCheckAll_CheckedChanged);
            }
        }


        /// <summary>
        /// 进行列合并的列集
        /// </summary>
        public List<string> MergeColumnNames
        {
            get { return this._mergecolumnname; }
            set { this._mergecolumnname = value; }
        }

        /// <summary>
        /// 当合并的列值相同，进入此列分组状态
        /// </summary>
        public string GroupFlagColumnName
        {
            // Names a column that must also match for rows to merge. When it is set, a run of
            // equal values in a merge column stops at the first row whose flag value differs from
            // the painted row's flag.
            get { return this._groupFlagColumnName; }
            set { this._groupFlagColumnName = value; }
        }

        /// <summary>
        /// 合并列的背景色
        /// </summary>
        public Color MergeColumnHeaderBackColor
        {
            get { return this._mergecolumnheaderbackcolor; }
            set { this._mergecolumnheaderbackcolor = value; }
        }

        /// <summary>
        /// Spans added by AddSpanHeader. Each span covers grid column indexes from StartColumnIndex
        /// up to, but not including, EndColumnIndex, and is looked up for every header cell while
        /// painting.
        /// </summary>
        public List<SpanColumnInfo> SpanColumns = new List<SpanColumnInfo>();
        /// <summary>
        /// Grid column names, which are the data-field keys, whose body cells
        /// dataGridView1_CellPainting merges vertically.
        /// </summary>
        private List<String> _mergecolumnname = new List<string>();
        private string _groupFlagColumnName;
        /// <summary>
        /// 添加合并表头的合并信息
        /// </summary>
        /// <param name="ColIndex">启始列</param>
        /// <param name="ColCount">列合并宽度</param>
        public void AddSpanHeader(int ColIndex, int ColCount, string Text, bool dock = false)
        {
            // Indexes are grid column indexes, so the row-number and checkbox columns count. For
            // example, AddSpanHeader(2, 3, "X") stores Start 2 and End 5, covering columns 2, 3
            // and 4, and the title is drawn when column 4 is painted.
            if (ColCount < 1)
            {
                throw new Exception("行宽应大于等于1，合并0列无意义。");
            }
            // Rejects a span whose start or end lies strictly inside a stored span. For example,
            // with 2..5 stored, a new start of 3 or a new end of 4 throws.
            foreach (var item in SpanColumns)
            {
                if ((ColIndex > item.StartColumnIndex && ColIndex < item.EndColumnIndex)
                    || (ColCount + ColIndex > item.StartColumnIndex && ColCount + ColIndex < item.EndColumnIndex)
                    || (ColIndex > item.StartColumnIndex && (ColIndex + ColCount) < item.EndColumnIndex))
                {
                    throw new Exception("不能重复设置合并表");
                }
            }
            SpanColumnInfo info = new SpanColumnInfo
            {
                Dock = dock,
                EndColumnIndex = ColIndex + ColCount,
                HeaderText = Text,
                StartColumnIndex = ColIndex
            };
            SpanColumns.Add(info);
            // The header height is raised to a fixed 40 and resizing is disabled, which leaves
            // room for the title half above each column's text. ClearSpanInfo leaves this height
            // in place.
            this.dataGridView1.ColumnHeadersHeight = 40;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        }

        public void ClearSpanInfo()
        {
            // Only the span list is dropped. The raised header height is kept and nothing is
            // invalidated here.
            this.SpanColumns.Clear();
        }


        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Row-header cells are never custom-painted.
            if (e.ColumnIndex == -1) return;
            // In the header row, a column inside a span gets two levels: a grey top half for the
            // span title and the column's own text centred in the bottom half. Columns outside
            // every span return with Handled still false, so the grid paints them normally.
            if (e.RowIndex == -1)
            {
                SpanColumnInfo spanColumnInfo = SpanColumns.Find((o) => o.StartColumnIndex <= e.ColumnIndex && o.EndColumnIndex > e.ColumnIndex);
                if (spanColumnInfo != null)
                {
                    Graphics g = e.Graphics;
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);

                    int left = e.CellBounds.Left;
                    int top = e.CellBounds.Top + 1;
                    int right = e.CellBounds.Right;
                    int bottom = e.CellBounds.Bottom;
                    //头部高度的一般用来写表名，如[]区域
                    g.FillRectangle(new SolidBrush(Color.FromArgb(233, 233, 233)), left, top, right - left, (bottom - top) / 2);
                    //下部分用来写列名 
                    g.DrawLine(new Pen(dataGridView1.GridColor), left, (top + bottom) / 2, right, (top + bottom) / 2);
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    g.DrawString(e.Value == null ? "" : e.Value.ToString(), e.CellStyle.Font, Brushes.Black, new Rectangle(left, (top + bottom) / 2 + 2, right - left, (bottom - top) / 2), format);
                    //如果是最后一个单元格就画上表名，并画右边距

                    if (spanColumnInfo.EndColumnIndex - 1 == e.ColumnIndex)
                    {
                        // Only the last column of a span draws the title, centred between the left
                        // edge of the first column's display rectangle and the right edge of the
                        // last. It then draws a 2-pixel line at the span's right edge. Because the
                        // title crosses several cells, the whole header must repaint, which
                        // ReDrawHead and the scroll handler force.
                        Rectangle startDisplayRectangle = dataGridView1.GetCellDisplayRectangle(spanColumnInfo.StartColumnIndex, -1, true);
                        Rectangle endDisplayRectangle = dataGridView1.GetCellDisplayRectangle(spanColumnInfo.EndColumnIndex - 1, -1, true);
                        g.DrawString(spanColumnInfo.HeaderText, e.CellStyle.Font, Brushes.Black, startDisplayRectangle.Left + (endDisplayRectangle.Right - startDisplayRectangle.Left) / 2, (startDisplayRectangle.Height - 18) / 2, format);
                        g.DrawLine(new Pen(dataGridView1.GridColor, 2), endDisplayRectangle.Right, top, endDisplayRectangle.Right, top + bottom);
                        //头部单元格的上下右边 
                    }
                    // Marking the cell handled stops the grid from painting its default header
                    // over this drawing.
                    e.Handled = true;
                }
                return;
            }

            //设置进行列合并的列
            if (this.MergeColumnNames.Contains(this.dataGridView1.Columns[e.ColumnIndex].Name) && e.RowIndex != -1)
            {
                // The appended totals row, which is the last row whenever MinusTotal has entries,
                // is left to default painting, so sums never merge with the data above.
                if (MinusTotal != null && MinusTotal.Count > 0 && e.RowIndex == dataGridView1.Rows.Count - 1)
                {
                    e.Handled = false;
                    return;
                }

                // NotSet becomes MiddleCenter, which is also the alignment PaintingFont falls back
                // to.
                if (e.CellStyle.Alignment == DataGridViewContentAlignment.NotSet)
                {
                    e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                SolidBrush backbkgd = new SolidBrush(this.dataGridView1.GridColor);
                SolidBrush backBrush = new SolidBrush(e.CellStyle.BackColor);
                SolidBrush foreBrush = new SolidBrush(e.CellStyle.ForeColor);
                int cellwidth = 0;
                int upcount = 0;
                int downcount = 0;
                int totalcount = 0;
                cellwidth = e.CellBounds.Width;
                System.Drawing.Pen gridLinePen = new Pen(backbkgd);

                string strval = e.Value == null ? "" : e.Value.ToString().Trim();
                string currCellVal = "";

                if (null != dataGridView1.CurrentRow && null != dataGridView1.CurrentRow.Cells[e.ColumnIndex].Value)
                {
                    currCellVal = dataGridView1.CurrentRow.Cells[e.ColumnIndex].Value.ToString().Trim();
                }

                // Runs are found by walking from the painted row. The first loop goes to higher
                // indexes and counts matching rows into upcount; the second goes to lower indexes
                // and counts into downcount; both include the painted row. A row matches when its
                // value equals this one and, if GroupFlagColumnName is set, its flag value equals
                // this row's flag. A null value or null flag ends the run.
                if (!string.IsNullOrEmpty(strval))
                {
                    for (int i = e.RowIndex; i < dataGridView1.Rows.Count; i++)
                    {
                        if (dataGridView1.Rows[i].Cells[e.ColumnIndex].Value == null
                            || (!string.IsNullOrWhiteSpace(GroupFlagColumnName) && dataGridView1.Rows[i].Cells[dataGridView1.Columns[GroupFlagColumnName].Index].Value == null)
                            || ((!dataGridView1.Rows[i].Cells[e.ColumnIndex].Value.ToString().Equals(strval))
                                || !string.IsNullOrWhiteSpace(GroupFlagColumnName))
                                && (
                                (string.IsNullOrWhiteSpace(GroupFlagColumnName))
                                || (!(dataGridView1.Rows[i].Cells[e.ColumnIndex].Value.ToString().Equals(strval)
                                        && (dataGridView1.Rows[i].Cells[dataGridView1.Columns[GroupFlagColumnName].Index].Value).ToString().Equals(dataGridView1.Rows[e.RowIndex].Cells[dataGridView1.Columns[GroupFlagColumnName].Index].Value.ToString()))
                                    )
                                   )
                                )
                            break;
                        upcount++;
                        // cellwidth keeps the narrowest cell width found across the run, and
                        // PaintingFont uses it for horizontal placement.
                        if (e.RowIndex != i) cellwidth = cellwidth < dataGridView1.Rows[i].Cells[e.ColumnIndex].Size.Width ? cellwidth : dataGridView1.Rows[i].Cells[e.ColumnIndex].Size.Width;
                    }
                    for (int i = e.RowIndex; i >= 0; i--)
                    {
                        if (dataGridView1.Rows[i].Cells[e.ColumnIndex].Value == null
                            || (!string.IsNullOrWhiteSpace(GroupFlagColumnName) && dataGridView1.Rows[i].Cells[dataGridView1.Columns[GroupFlagColumnName].Index].Value == null)
                            || ((!dataGridView1.Rows[i].Cells[e.ColumnIndex].Value.ToString().Equals(strval))
                                || !string.IsNullOrWhiteSpace(GroupFlagColumnName))
                                && (
                                (string.IsNullOrWhiteSpace(GroupFlagColumnName))
                                || (!(dataGridView1.Rows[i].Cells[e.ColumnIndex].Value.ToString().Equals(strval)
                                        && dataGridView1.Rows[i].Cells[dataGridView1.Columns[GroupFlagColumnName].Index].Value.ToString().Equals(dataGridView1.Rows[e.RowIndex].Cells[dataGridView1.Columns[GroupFlagColumnName].Index].Value.ToString()))
                                    )
                                   )
                                )
                            break;


                        downcount++;

                        if (e.RowIndex != i) cellwidth = cellwidth < dataGridView1.Rows[i].Cells[e.ColumnIndex].Size.Width ? cellwidth : dataGridView1.Rows[i].Cells[e.ColumnIndex].Size.Width;
                    }
                    // Suppose rows 0 to 2 hold A, A, A and row 1 is painted: upcount is 2,
                    // downcount is 2, so totalcount is 3. A lone value gives 1, and the return
                    // leaves that cell to default painting.
                    totalcount = upcount + downcount - 1;

                    if (totalcount < 2)
                    {
                        return;
                    }
                }
                // This point is reached for runs of two or more rows and for empty values, whose
                // counts stay 0. Selected rows keep the selection colours even though default
                // painting is bypassed.
                if (dataGridView1.Rows[e.RowIndex].Selected)
                {
                    backBrush.Color = e.CellStyle.SelectionBackColor;
                    foreBrush.Color = e.CellStyle.SelectionForeColor;
                }

                e.Graphics.FillRectangle(backBrush, e.CellBounds);

                // PaintingFont receives downcount as its UpRows and upcount as its DownRows. These
                // are the rows from the group's top through this row and from this row through the
                // group's bottom. The text is placed relative to the whole group, so every cell of
                // a run computes the same text position.
                PaintingFont(e, cellwidth, downcount, upcount, totalcount);

                // Only the last row of a run, where upcount is 1, draws a bottom grid line, so no
                // horizontal lines appear inside a merged block. The right border is drawn for
                // every cell.
                if (upcount == 1)
                {
                    e.Graphics.DrawLine(gridLinePen, e.CellBounds.X, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                    totalcount = 0;
                }

                e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1, e.CellBounds.Y, e.CellBounds.Right - 1, e.CellBounds.Bottom);
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 重绘表头
        /// </summary>
        public void ReDrawHead()
        {
            // Invalidation is skipped when there are no spans, when fewer columns exist than
            // spans, or while the DataSource setter removes and recreates columns. During that
            // rebuild the column events would otherwise repaint a half-built header.
            if (SpanColumns == null || SpanColumns.Count == 0
                || dataGridView1.Columns.Count < SpanColumns.Count
                || _clearColumning == true)
            {
                return;
            }
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// 清空列
        /// </summary>
        public void ClearColumn()
        {
            // Clears the four column dictionaries together. Bind indexes ColumnsSelftFuc and
            // ColumnsType by every key of Columns, so they must hold the same keys. Grid columns
            // already built stay until DataSource is set again.
            ColumnsType.Clear();
            ColumnsSelftFuc.Clear();
            ColumnsWidth.Clear();
            Columns.Clear();
            Columns = new Dictionary<string, string>();
        }

        /// <summary>
        /// UpRows counts group rows from the top through this row, DownRows counts from this row
        /// through the bottom, and count is the group size. For example, with cell height 26, font
        /// height 12 and the second row of three painted, y = Y - 26 + (78 - 12) / 2 = Y + 7.
        /// </summary>
        private void PaintingFont(DataGridViewCellPaintingEventArgs e, int cellwidth, int UpRows, int DownRows, int count)
        {
            // A null value draws nothing, although the caller has already filled the background.
            if (e.Value == null) return;
            SolidBrush fontcolor = new SolidBrush(e.CellStyle.ForeColor);
            int fontheigth = (int)e.Graphics.MeasureString(e.Value.ToString(), e.CellStyle.Font).Height;
            int fontwidth = (int)e.Graphics.MeasureString(e.Value.ToString(), e.CellStyle.Font).Width;
            int cellheight = e.CellBounds.Height;
            // Horizontal placement uses cellwidth. Centred text starts at (cellwidth - text width)
            // / 2 from the left edge, left text adds 2 pixels, and right text subtracts the text
            // width and 2 pixels; the top variants use no padding. Bottom variants end at the
            // group's bottom, middle ones centre in the group's full height, and top ones start at
            // the group's top.
            if (e.CellStyle.Alignment == DataGridViewContentAlignment.BottomCenter)
            {
                //底部居中
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + (cellwidth - fontwidth) / 2, e.CellBounds.Y + cellheight * DownRows - fontheigth);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.BottomLeft)
            {
                //底部左边
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + 2, e.CellBounds.Y + cellheight * DownRows - fontheigth);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.BottomRight)
            {
                //底部右边
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + cellwidth - fontwidth - 2, e.CellBounds.Y + cellheight * DownRows - fontheigth);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter)
            {
                //中部居中
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + (cellwidth - fontwidth) / 2, e.CellBounds.Y - cellheight * (UpRows - 1) + (cellheight * count - fontheigth) / 2);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleLeft)
            {
                //中部左边
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + 2, e.CellBounds.Y - cellheight * (UpRows - 1) + (cellheight * count - fontheigth) / 2);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleRight)
            {
                //中部右边
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + cellwidth - fontwidth - 2, e.CellBounds.Y - cellheight * (UpRows - 1) + (cellheight * count - fontheigth) / 2);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.TopCenter)
            {
                //顶部居中
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + (cellwidth - fontwidth) / 2, e.CellBounds.Y - cellheight * (UpRows - 1));
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.TopLeft)
            {
                //顶部左边
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X, e.CellBounds.Y - cellheight * (UpRows - 1));
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.TopRight)
            {
                //顶部右边
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + cellwidth - fontwidth, e.CellBounds.Y - cellheight * (UpRows - 1));
            }
            else
            {
                //中部居中
                e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, fontcolor, e.CellBounds.X + (cellwidth - fontwidth) / 2, e.CellBounds.Y - cellheight * (UpRows - 1) + (cellheight * count - fontheigth) / 2);
            }
        }


        /// <summary>
        /// Prevents CellMouseDown from being hooked again on every later paint. OnPaint runs many
        /// times, and each hook would add another handler.
        /// </summary>
        private bool _rightClickHooked = false;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.SelectRowWhenRightClicked && !_rightClickHooked)
            {
                _rightClickHooked = true;
                this.dataGridView1.CellMouseDown += new DataGridViewCellMouseEventHandler((object obj, DataGridViewCellMouseEventArgs ev) =>
                {
                    if (ev.Button == MouseButtons.Right)
                    {
                        // A right-click on a body cell makes it the current cell. With
                        // FullRowSelect that also selects the row, so the menu built in MouseClick
                        // acts on the clicked row.
                        if (ev.RowIndex != -1 && ev.ColumnIndex != -1)
                        {
                            this.dataGridView1.CurrentCell = this.dataGridView1.Rows[ev.RowIndex].Cells[ev.ColumnIndex];
                        }
                        else if (ev.ColumnIndex == -1 && ev.RowIndex != -1)
                        {
                            // A right-click on a row header keeps an existing selection if that
                            // row is already part of it; otherwise it replaces the selection with
                            // that row and selects the row's first cell. InitializeComponent hides
                            // row headers, so this branch needs them turned on.
                            bool allow = true;
                            foreach (DataGridViewRow item in this.dataGridView1.SelectedRows)
                            {
                                if (dataGridView1.Rows.IndexOf(item) == ev.RowIndex)
                                {
                                    allow = false;
                                    break;
                                }
                            }
                            if (allow) dataGridView1.ClearSelection();
                            this.dataGridView1.Rows[ev.RowIndex].Selected = true;
                            this.dataGridView1.Rows[ev.RowIndex].Cells[0].Selected = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 双击单元格事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row and row-header double clicks are dropped, so CellDbClick only ever sees
            // body cells.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }
            if (CellDbClick != null)
            {
                this.CellDbClick(sender, e);
            }
        }

        void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            // The menu is rebuilt on every right-click, so the enabled states reflect the current
            // cell and row at that moment.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                List<System.Windows.Forms.MenuItem> menus = new List<System.Windows.Forms.MenuItem>();
                System.Windows.Forms.MenuItem copyItem = new System.Windows.Forms.MenuItem("复制");
                if (dataGridView1.CurrentCell == null)
                {
                    copyItem.Enabled = false;
                }
                copyItem.Click += new EventHandler(copyMenu_Click);
                menus.Add(copyItem);

                System.Windows.Forms.MenuItem copyRowItem = new System.Windows.Forms.MenuItem("复制行");
                if (dataGridView1.Rows.Count == 0 || dataGridView1.CurrentRow == null)
                {
                    copyRowItem.Enabled = false;
                }
                copyRowItem.Click += new EventHandler(copyRowMenu_Click);
                menus.Add(copyRowItem);

                System.Windows.Forms.MenuItem pasteItem = new System.Windows.Forms.MenuItem("粘贴");
                // Paste is disabled while the grid is in EditProgrammatically mode, which the
                // constructor sets. It only becomes available if the public inner grid's EditMode
                // is changed and the current cell is writable.
                if (dataGridView1.EditMode == DataGridViewEditMode.EditProgrammatically
                    || dataGridView1.ReadOnly || dataGridView1.CurrentCell == null
                    || dataGridView1.CurrentCell.ReadOnly)
                {
                    pasteItem.Enabled = false;
                }
                pasteItem.Click += new EventHandler(pasteMenu_Click);
                menus.Add(pasteItem);
                menus.Add(new System.Windows.Forms.MenuItem("-"));
                System.Windows.Forms.MenuItem refItem = new System.Windows.Forms.MenuItem("刷新列表");
                refItem.Click += new EventHandler(refmenu_Click);
                menus.Add(refItem);
                // Custom items are inserted at their key position, in list order, into the growing
                // menu; a negative or too-large key appends the item. For example, with the five
                // built-in entries, key 0 puts an item first and key 9 adds it at the end.
                foreach (var item in customMenu)
                {
                    if (item.Key < 0 || item.Key > (menus.Count - 1))
                        menus.Add(item.Value);
                    else
                        menus.Insert(item.Key, item.Value);
                }

                System.Windows.Forms.ContextMenu menu = new System.Windows.Forms.ContextMenu(menus.ToArray());
                menu.Show(dataGridView1, new Point(e.X, e.Y));
            }
        }

        void copyRowMenu_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Joins the values of text-box columns in the current row, each followed by a space.
            // Checkbox columns are skipped, while the row-number and trailing filler columns are
            // text boxes and are included.
            foreach (DataGridViewCell item in dataGridView1.CurrentRow.Cells)
            {
                if (item.OwningColumn.CellTemplate is DataGridViewTextBoxCell)
                    sb.AppendFormat("{0} ", item.Value);
            }
            Clipboard.SetText(sb.ToString());
        }
        void pasteMenu_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell != null)
            {
                // Writes the clipboard text straight into the cell's Value without any type
                // conversion.
                dataGridView1.CurrentCell.Value = Clipboard.GetText();
            }
        }
        void copyMenu_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell != null)
            {
                // Null or empty values are not copied, so the clipboard keeps its previous content
                // in that case.
                if (dataGridView1.CurrentCell.Value != null && dataGridView1.CurrentCell.Value.ToString() != "")
                {
                    Clipboard.SetText(dataGridView1.CurrentCell.Value.ToString());
                }
            }
        }

        /// <summary>
        /// 右键新建菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void addnewmenu_Click(object sender, EventArgs e)
        {
            this.OnAddNew(this);
        }

        /// <summary>
        /// 右键删除菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void deletemenu_Click(object sender, EventArgs e)
        {
            // Unlike the add handler, this passes the inner DataGridView to OnDelete rather than
            // this control.
            this.OnDelete(dataGridView1);
        }


        /// <summary>
        /// 刷新按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void refmenu_Click(object sender, EventArgs e)
        {
            // Without an OnRefresh subscriber, Bind re-renders the current DataSource. This
            // rebuilds the rows but not the columns.
            if (OnRefresh != null)
            {
                OnRefresh(this);

            }
            else
            {
                Bind();
            }
        }
        #endregion

        /// <summary>
        /// 换页事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BMDataGridViewButtonClick(object sender, EventArgs e)
        {
            // The buttons only move CurrentPageIndex. InitPageBar keeps them in range by disabling
            // First and Prev on page 1 and Next and Last on the last page. For example, on page 2
            // of 5, Next sets the index to 3 and raises OnPagingEvent with 3.
            if (sender.Equals(this.btnPrevFirst))
            {
                this._CurrentPageIndex = 1;
            }
            else if (sender.Equals(this.btnPrev))
            {
                this._CurrentPageIndex--;
            }
            else if (sender.Equals(this.btnNext))
            {
                this._CurrentPageIndex++;
            }
            else if (sender.Equals(this.btnLast))
            {
                this._CurrentPageIndex = PageCount;
            }


            // Nothing is reloaded here. The grid keeps its old rows until some handler binds new
            // data, and the index changes even when no handler is attached.
            EventPagingArg arg = new EventPagingArg(_CurrentPageIndex);
            if (OnPagingEvent != null)
                OnPagingEvent(this, arg);
        }

        #region 公开属性

        /// <summary>
        /// 每页数据量
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
            set
            {
                // Both this setter and the TotalRecords setter call InitPageBar at once, which may
                // clamp CurrentPageIndex to the new page count.
                _PageSize = value;
                InitPageBar();
            }
        }

        public bool AutoPosition
        {
            get { return _autoPosition; }
            // AutoPosition makes IsDesignMode report true, which stops SetPageBarLocation from
            // moving the grid and the bar.
            set { _autoPosition = value; }
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        public void AddColumn(String dataField, String displayName)
        {
            // A width of 0 means CreateDgvColumns auto-sizes the column to all its cells.
            AddColumn(dataField, displayName, 0);
        }
        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        public void AddColumn(String dataField, String displayName, Type dataGridViewColumnType)
        {
            // A type that is not a DataGridViewColumn subclass falls back to a text-box column. A
            // subclass is created once here through its parameterless constructor, and that same
            // instance is re-added every time the columns are rebuilt.
            if (dataGridViewColumnType.IsSubclassOf(typeof(DataGridViewColumn)))
            {
                AddColumn(dataField, displayName, 0, null, (DataGridViewColumn)Activator.CreateInstance(dataGridViewColumnType));
            }
            else
            {
                AddColumn(dataField, displayName, 0);
            }
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="width">列宽</param>
        public void AddColumn(String dataField, String displayName, int width)
        {
            AddColumn(dataField, displayName, width, null, new DataGridViewTextBoxColumn());
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="fuc">数据展示处理函数</param>
        public void AddColumn(String dataField, String displayName, Func<Object, String> fuc)
        {
            // A Func formatter turns the raw value into display text before the default path
            // stores it, sets the tooltip and sets the alignment.
            AddColumn(dataField, displayName, 0, fuc, new DataGridViewTextBoxColumn());
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="fuc">数据展示处理函数</param>
        public void AddColumn(String dataField, String displayName, Func<Object, String> fuc, Type dataGridViewColumnType)
        {
            if (dataGridViewColumnType.IsSubclassOf(typeof(DataGridViewColumn)))
            {
                AddColumn(dataField, displayName, 0, fuc, (DataGridViewColumn)Activator.CreateInstance(dataGridViewColumnType));
            }
            else
            {
                AddColumn(dataField, displayName, 0, fuc, new DataGridViewTextBoxColumn());
            }
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="width">列宽</param>
        /// <param name="fuc">数据展示处理函数</param>
        public void AddColumn(String dataField, String displayName, int width, Func<Object, String> fuc)
        {
            AddColumn(dataField, displayName, width, fuc, new DataGridViewTextBoxColumn());
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="fuc">数据展示处理函数</param>
        public void AddColumn(String dataField, String displayName, Action<DataGridViewCell, Object> fuc)
        {
            // An Action formatter receives the cell together with the whole source DataRow or
            // object and fills the cell itself. The default value, tooltip and decimal alignment
            // are then skipped.
            AddColumn(dataField, displayName, 0, fuc, new DataGridViewTextBoxColumn());
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="fuc">数据展示处理函数</param>
        public void AddColumn(String dataField, String displayName, Action<DataGridViewCell, Object> fuc, Type dataGridViewColumnType)
        {
            if (dataGridViewColumnType.IsSubclassOf(typeof(DataGridViewColumn)))
            {
                AddColumn(dataField, displayName, 0, fuc, (DataGridViewColumn)Activator.CreateInstance(dataGridViewColumnType));
            }
            else
            {
                AddColumn(dataField, displayName, 0, fuc, new DataGridViewTextBoxColumn());
            }
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="width">列宽</param>
        /// <param name="fuc">数据展示处理函数</param>
        public void AddColumn(String dataField, String displayName, int width, Action<DataGridViewCell, Object> fuc)
        {
            AddColumn(dataField, displayName, width, fuc, new DataGridViewTextBoxColumn());
        }

        /// <summary>
        /// 添加显示列
        /// </summary>
        /// <param name="dataField">绑定的字段名</param>
        /// <param name="displayName">显示的列名</param>
        /// <param name="width">列宽</param>
        /// <param name="fuc">数据展示处理函数</param>
        private void AddColumn(String dataField, String displayName, int width, Object fuc, DataGridViewColumn columnType)
        {
            // Re-adding a data field overwrites its display name, width, formatter and column
            // type. This keeps the four dictionaries on the same key set, which Bind and
            // CreateDgvColumns rely on when indexing them by every key of Columns.
            if (!Columns.ContainsKey(dataField))
            {
                Columns.Add(dataField, displayName);
            }
            else
            {
                Columns[dataField] = displayName;
            }

            if (!ColumnsWidth.ContainsKey(dataField))
            {
                ColumnsWidth.Add(dataField, width);
            }
            else
            {
                ColumnsWidth[dataField] = width;
            }

            if (!ColumnsSelftFuc.ContainsKey(dataField))
            {
                ColumnsSelftFuc.Add(dataField, fuc);
            }
            else
            {
                ColumnsSelftFuc[dataField] = fuc;
            }

            if (!ColumnsType.ContainsKey(dataField))
            {
                ColumnsType.Add(dataField, columnType);
            }
            else
            {
                ColumnsType[dataField] = columnType;
            }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPageIndex
        {
            // Setting the index directly does not refresh the paging bar or raise OnPagingEvent.
            // Bind uses the index to number rows and then calls InitPageBar.
            get { return _CurrentPageIndex; }
            set { _CurrentPageIndex = value; }
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalRecords
        {
            get { return _TotalRecords; }
            set
            {
                // Setting the total re-clamps CurrentPageIndex. For example, lowering it from 90
                // to 40 records at 30 per page moves page 3 back to page 2.
                _TotalRecords = value;
                InitPageBar();
            }
        }

        public bool ShowPrintMenu
        {
            get
            {
                return _ShowPrintMenu;
            }

            set
            {
                _ShowPrintMenu = value;
            }
        }

        /// <summary>
        /// 总页数（自动计算）
        /// </summary>
        public int PageCount
        {
            get
            {
                // Zero records give 0 pages, which InitPageBar treats as one page when clamping
                // and shows as 0/0.
                if (TotalRecords == 0)
                {
                    return 0;
                }
                else
                {
                    // PageSize is the divisor here, so it must be non-zero. For example, 61
                    // records at 30 per page give ceil(2.03) = 3, and 60 records give 2, or 3 when
                    // HasNullRow is set.
                    int pageCount = (int)Math.Ceiling((TotalRecords / (decimal)PageSize));
                    if (_hasNullRow && (TotalRecords % PageSize == 0))
                    {
                        pageCount++;
                    }
                    return pageCount;
                }
            }
        }

        /// <summary>
        /// 新建自动生成一行数据
        /// </summary>
        public int AddEmptyRow()
        {
            // The new row is blanked through Bind(index, null), which leaves the row-number cell
            // alone. The row has no Tag, so the checkbox and checked-row helpers skip it.
            int index = this.dataGridView1.Rows.Add();
            Bind(index, null);
            return index;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 动态绑定行数据
        /// </summary>
        public void Bind(int rowIndex, Object data)
        {
            // When rowIndex is past the last row, exactly one row is appended, so rowIndex should
            // then equal the current row count. With row numbers shown, the new row gets the
            // previous row's number plus one, which requires that cell to hold an int.
            if (dataGridView1.Rows.Count - 1 < rowIndex)
            {
                dataGridView1.Rows.Add();

                if (this.IsShowRowNum)
                {
                    dataGridView1[_rowNumColumnName, rowIndex].Value = (int)dataGridView1[_rowNumColumnName, rowIndex - 1].Value + 1;
                }
            }
            // Null data clears every cell except the row number and returns without touching Tag.
            if (data == null)
            {
                for (Int32 index = 0; index < dataGridView1.Columns.Count; index++)
                {
                    if (dataGridView1.Columns[index].Name != this._rowNumColumnName)
                    {
                        dataGridView1[index, rowIndex].Value = null;
                    }
                }
                return;
            }

            // Uses the same per-column rules as Bind. DataRow values are read by column key, and
            // other objects by a public property of that name through reflection. Tag is replaced
            // with the new source, so the checked-row and navigation helpers return it.
            if (data is System.Data.DataRow)
            {
                DataRow d = data as DataRow;
                foreach (String key in this.Columns.Keys)
                {
                    DataGridViewCellStyle style = new DataGridViewCellStyle();
                    string fieldname = key;

                    Object value = d[fieldname];
                    bool defaultSetting = true;

                    DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleCenter;
                    if (this.ColumnsSelftFuc[key] != null)
                    {
                        if (this.ColumnsSelftFuc[key] is Func<object, string>)
                        {
                            value = ((Func<object, string>)this.ColumnsSelftFuc[key]).Invoke(value);
                        }
                        else if (this.ColumnsSelftFuc[key] is Action<DataGridViewCell, Object>)
                        {
                            dataGridView1.Rows[rowIndex].Cells[key].Style.Alignment = alignment;
                            defaultSetting = false;
                            ((Action<DataGridViewCell, Object>)this.ColumnsSelftFuc[key]).Invoke(dataGridView1.Rows[rowIndex].Cells[key], d);
                        }
                    }
                    if (defaultSetting)
                    {
                        if (value is decimal)
                        {
                            alignment = DataGridViewContentAlignment.MiddleRight;
                        }

                        dataGridView1.Rows[rowIndex].Cells[key].Value = value;
                        dataGridView1.Rows[rowIndex].Cells[key].ToolTipText = this.Columns[key] + "：\n  " + (value == null ? "Null" : value.ToString());
                        dataGridView1.Rows[rowIndex].Cells[key].Style.Alignment = alignment;
                    }
                }
                dataGridView1.Rows[rowIndex].Tag = d;
            }
            else
            {
                Object d = data;
                // The type comes from this object itself, whereas Bind's IList path uses the first
                // non-null item's type for all rows.
                Type t = d.GetType();
                foreach (String key in this.Columns.Keys)
                {
                    if (d != null)
                    {
                        bool defaultSetting = true;
                        DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleCenter;
                        if (this.ColumnsSelftFuc[key] != null)
                        {
                            if (this.ColumnsSelftFuc[key] is Func<object, string>)
                            {
                                String fieldname = key;
                                Object value = t.InvokeMember(fieldname, BindingFlags.GetProperty, null, d, null);
                                value = ((Func<object, string>)this.ColumnsSelftFuc[key]).Invoke(value);
                                dataGridView1.Rows[rowIndex].Cells[key].Value = value;
                                defaultSetting = false;

                                dataGridView1.Rows[rowIndex].Cells[key].Style.Alignment = alignment;
                            }
                            else if (this.ColumnsSelftFuc[key] is Action<DataGridViewCell, Object>)
                            {
                                defaultSetting = false;
                                dataGridView1.Rows[rowIndex].Cells[key].Style.Alignment = alignment;
                                ((Action<DataGridViewCell, Object>)this.ColumnsSelftFuc[key]).Invoke(dataGridView1.Rows[rowIndex].Cells[key], d);
                            }
                        }

                        if (defaultSetting)
                        {
                            String fieldname = key;
                            Object value = t.InvokeMember(fieldname, BindingFlags.GetProperty, null, d, null);
                            dataGridView1.Rows[rowIndex].Cells[key].Value = value;

                            if (value != null)
                            {
                                if (value.GetType().Equals(typeof(decimal)))
                                {
                                    alignment = DataGridViewContentAlignment.MiddleRight;
                                }

                                dataGridView1.Rows[rowIndex].Cells[key].ToolTipText = this.Columns[key] + "：\n  " + value.ToString();
                            }

                            dataGridView1.Rows[rowIndex].Cells[key].Style.Alignment = alignment;
                        }
                    }
                }
                dataGridView1.Rows[rowIndex].Tag = d;
            }
        }

        private void CreateDgvColumns()
        {


            // Columns are built in a fixed order: row number (frozen, 55 wide), checkbox, one
            // column per Columns key, and finally an unnamed Fill column. AddSpanHeader indexes
            // follow this order; for example, with row numbers and checkboxes on, the first data
            // field is at index 2.
            if (_isShowRowNum)
            {
                this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn()
                {
                    Name = _rowNumColumnName,
                    HeaderText = "行号",
                    Width = 55,
                    ReadOnly = true,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Frozen = true,
                    DefaultCellStyle = new DataGridViewCellStyle()
                    {
                        Alignment = DataGridViewContentAlignment.MiddleCenter,
                        BackColor = TryConvertUtil.ToColor("#E9E9E9")
                    }
                });

            }
            if (_isShowCheckBox)
            {
                DataGridViewCheckBoxColumn gridChk = new DataGridViewCheckBoxColumn()
                {
                    Name = _checkColumnName,
                    HeaderText = "",
                    Resizable = DataGridViewTriState.False,
                    Width = 80,
                    ReadOnly = false,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    DefaultCellStyle = new DataGridViewCellStyle()
                    {
                        Alignment = DataGridViewContentAlignment.MiddleCenter,
                        //head单元格，除去字体颜色等效果
                        SelectionBackColor = Color.White
                    }
                };
                this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
                // With the header option, the check-all box is moved to (2, 4) of this control and
                // brought to the front, above the grid's header row. Without it, the column header
                // reads 选择 and the box is hidden.
                if (_isShowCheckBoxHeader)
                {
                    this.dgvCheckAll.Location = new System.Drawing.Point(2, 4);
                    this.dgvCheckAll.Visible = true;
                    this.dgvCheckAll.BringToFront();
                }
                else
                {
                    gridChk.HeaderText = "选择";
                    this.dgvCheckAll.Visible = false;
                }
                this.dataGridView1.Columns.Add(gridChk);
            }
            foreach (String key in this.Columns.Keys)
            {
                // The stored column instance itself is added after its name, header text, width or
                // auto-size mode, sort mode and read-only flag are overwritten. Every user column
                // therefore ends up read-only and unsortable.
                DataGridViewColumn column = this.ColumnsType[key];
                column.Name = key;
                column.HeaderText = this.Columns[key];

                if (ColumnsWidth[key] > 0)
                {
                    column.Width = ColumnsWidth[key];
                }
                else
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.ReadOnly = true;
                this.dataGridView1.Columns.Add(column);
            }

            // The trailing filler column has no name or data. It takes up the leftover width, and
            // its white selection colour keeps the row highlight from showing in it.
            DataGridViewTextBoxColumn emptyColumn = new DataGridViewTextBoxColumn()
            {
                Selected = false,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    SelectionBackColor = Color.White
                }
            };
            this.dataGridView1.Columns.Add(emptyColumn);

        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            // Rows are cleared and the no-data panel hidden before any source is read, so every
            // rebind starts from an empty grid.
            dataGridView1.Rows.Clear();
            panelNoData.Visible = false;

            int rowindex = 0;
            int count = 0;

            // A DataSet contributes only its first table, and a DataView contributes its
            // underlying Table, whose full Rows collection is read. A non-null source that is
            // neither one of these nor an IList throws below.
            DataTable dt = this._DataSource as DataTable;
            if (this._DataSource is DataSet)
            {
                if (this._DataSource != null)
                {
                    dt = (this._DataSource as DataSet).Tables[0];
                }
            }
            else if (this._DataSource is DataTable)
            {
                dt = this._DataSource as DataTable;
            }
            else if (this._DataSource is DataView)
            {
                dt = (this._DataSource as DataView).Table;
            }

            if (dt != null)
            {
                // On an empty result for a page after the first, if a paging handler exists and
                // the page is at or past the last one, the index steps back one page and
                // OnPagingEvent requests that page. Either way the method returns before
                // InitPageBar, leaving the grid empty.
                if (dt.Rows.Count == 0 && this.CurrentPageIndex > 1)
                {
                    if (this.OnPagingEvent != null && this.CurrentPageIndex >= this.PageCount)
                    {
                        this.CurrentPageIndex--;
                        EventPagingArg arg = new EventPagingArg(_CurrentPageIndex);
                        this.OnPagingEvent(this, arg);
                    }
                    return;
                }

                Int32 count2 = 0;
                // Row numbers continue across pages. For example, on page 3 with 30 rows per page,
                // the first row is numbered 61.
                Int32 rowId = (CurrentPageIndex - 1) * _PageSize;
                foreach (DataRow d in dt.Rows)
                {
                    dataGridView1.Rows.Add();
                    count2++;
                    if (IsShowRowNum)
                    {
                        rowId++;
                        dataGridView1[_rowNumColumnName, rowindex].Value = rowId;
                        dataGridView1[_rowNumColumnName, rowindex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }
                    foreach (String key in this.Columns.Keys)
                    {
                        DataGridViewCellStyle style = new DataGridViewCellStyle();
                        string fieldname = key;

                        Object value = d[fieldname];
                        bool defaultSetting = true;

                        DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleCenter;
                        // A Func result replaces the value and then goes through the default path,
                        // while an Action fills the cell and skips that path. In the default path,
                        // decimals align right and other values are centred. The tooltip shows the
                        // display name and the value, or Null for a null reference.
                        if (this.ColumnsSelftFuc[key] != null)
                        {
                            if (this.ColumnsSelftFuc[key] is Func<object, string>)
                            {
                                value = ((Func<object, string>)this.ColumnsSelftFuc[key]).Invoke(value);
                            }
                            else if (this.ColumnsSelftFuc[key] is Action<DataGridViewCell, Object>)
                            {
                                dataGridView1.Rows[rowindex].Cells[key].Style.Alignment = alignment;
                                defaultSetting = false;
                                ((Action<DataGridViewCell, Object>)this.ColumnsSelftFuc[key]).Invoke(dataGridView1.Rows[rowindex].Cells[key], d);
                            }
                        }
                        if (defaultSetting)
                        {
                            if (value is decimal)
                            {
                                alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                            dataGridView1.Rows[rowindex].Cells[key].Value = value;
                            dataGridView1.Rows[rowindex].Cells[key].ToolTipText = this.Columns[key] + "：\n  " + (value == null ? "Null" : value.ToString());
                            dataGridView1.Rows[rowindex].Cells[key].Style.Alignment = alignment;
                        }
                    }
                    // Tag holds the source DataRow, which GetCheckedRowData and the navigation
                    // helpers later cast back. RowHeight is applied to each row as it is added.
                    dataGridView1.Rows[rowindex].Tag = d;
                    dataGridView1.Rows[rowindex].Height = this.RowHeight;
                    rowindex++;
                }
                count = rowindex;
            }
            else if (this._DataSource is System.Collections.IList)
            {
                System.Collections.IList list = this._DataSource as System.Collections.IList;
                if (list != null)
                {
                    if (list.Count == 0 && this.CurrentPageIndex > 1)
                    {
                        if (this.OnPagingEvent != null && this.CurrentPageIndex >= this.PageCount)
                        {
                            this.CurrentPageIndex--;
                            EventPagingArg arg = new EventPagingArg(_CurrentPageIndex);
                            this.OnPagingEvent(this, arg);
                        }
                        return;
                    }
                    Int32 count2 = 0;
                    // The property type is taken from the first non-null item and reused for every
                    // later item, so all items must expose properties named after the column keys
                    // on that type.
                    Type beanType = null;
                    Int32 rowId = (CurrentPageIndex - 1) * _PageSize;
                    foreach (Object d in list)
                    {
                        dataGridView1.Rows.Add();
                        if (beanType == null && d != null)
                        {
                            beanType = d.GetType();
                        }

                        count2++;
                        if (_isShowRowNum)
                        {
                            rowId++;
                            dataGridView1[_rowNumColumnName, rowindex].Value = rowId;
                            dataGridView1[_rowNumColumnName, rowindex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        }
                        // Only this path initialises check cells to false; rows built from a
                        // DataTable start with a null check value.
                        if (_isShowCheckBox)
                        {
                            dataGridView1[_checkColumnName, rowindex].Value = false;
                        }
                        // A null item still gets a row, with a row number and a null Tag. It is
                        // not counted in _currentRowCounts, and its data cells stay empty.
                        if (d != null)
                        {
                            count++;
                        }
                        foreach (String key in this.Columns.Keys)
                        {
                            if (d != null)
                            {

                                bool defaultSetting = true;
                                DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleCenter;
                                if (this.ColumnsSelftFuc[key] != null)
                                {
                                    if (this.ColumnsSelftFuc[key] is Func<object, string>)
                                    {
                                        String fieldname = key;
                                        Object value = beanType.InvokeMember(fieldname, BindingFlags.GetProperty, null, d, null);

                                        value = ((Func<object, string>)this.ColumnsSelftFuc[key]).Invoke(value);
                                        dataGridView1.Rows[rowindex].Cells[key].Value = value;
                                        defaultSetting = false;

                                        dataGridView1.Rows[rowindex].Cells[key].Style.Alignment = alignment;
                                    }
                                    else if (this.ColumnsSelftFuc[key] is Action<DataGridViewCell, Object>)
                                    {
                                        defaultSetting = false;
                                        dataGridView1.Rows[rowindex].Cells[key].Style.Alignment = alignment;
                                        ((Action<DataGridViewCell, Object>)this.ColumnsSelftFuc[key]).Invoke(dataGridView1.Rows[rowindex].Cells[key], d);
                                    }
                                }

                                if (defaultSetting)
                                {
                                    String fieldname = key;
                                    Object value = beanType.InvokeMember(fieldname, BindingFlags.GetProperty, null, d, null);

                                    dataGridView1.Rows[rowindex].Cells[key].Value = value;

                                    if (value != null)
                                    {
                                        if (value.GetType().Equals(typeof(decimal)))
                                        {
                                            alignment = DataGridViewContentAlignment.MiddleRight;
                                        }

                                        // No tooltip is set on a data column whose key matches the
                                        // row-number or checkbox column name.
                                        if (!_rowNumColumnName.Equals(key) && !_checkColumnName.Equals(key))
                                        {
                                            dataGridView1.Rows[rowindex].Cells[key].ToolTipText = this.Columns[key] + "：\n  " + value.ToString();
                                        }

                                    }
                                    dataGridView1.Rows[rowindex].Cells[key].Style.Alignment = alignment;

                                }
                            }
                        }
                        dataGridView1.Rows[rowindex].Tag = d;
                        dataGridView1.Rows[rowindex].Height = this.RowHeight;
                        rowindex++;
                    }
                }
            }
            else if (this._DataSource != null)
            {
                throw new Exception("DataSource只支DataTable、ILIST类型");
            }

            // The totals row appended below does not count toward _currentRowCounts.
            this._currentRowCounts = count;
            if (rowindex == 0)
            {
                rowindex++;
                CreateNoDataRow();
            }
            // The totals row is appended after the data, or into the empty grid, and has no Tag,
            // so check-all and the checked-row queries skip it. Each MinusTotal key must name a
            // grid column. Decimals go through CommonUtil.ToFixed with 2 digits and show "-" when
            // that gives 0. Other values use ToString and are centred only in the row-number
            // column.
            if (MinusTotal != null && MinusTotal.Count > 0)
            {
                rowindex++;
                Int32 minusIndex = dataGridView1.Rows.Add();

                foreach (String key in MinusTotal.Keys)
                {
                    DataGridViewCell cell = dataGridView1.Rows[minusIndex].Cells[key];
                    cell.Style.Font = new Font(dataGridView1.DefaultCellStyle.Font.Name, dataGridView1.DefaultCellStyle.Font.Size, FontStyle.Bold);
                    Object val = MinusTotal[key];
                    cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    if (val is decimal)
                    {
                        Decimal dec = CommonUtil.ToFixed(TryConvertUtil.ToDecimal(val), 2);
                        if (dec == 0)
                        {
                            cell.Value = "-";
                        }
                        else
                        {
                            cell.Value = CommonUtil.ToFixedStr(dec, 2);
                        }
                    }
                    else
                    {
                        cell.Value = val.ToString();
                        if (key == this._rowNumColumnName)
                        {
                            cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        }
                    }
                }
            }

            // Runs after every fill that was not abandoned, so the labels show this page's count
            // and the buttons match the clamped page.
            InitPageBar();
        }

        private void CreateNoDataRow()
        {
            // The panel is only placed when users cannot add rows, which the constructor sets. It
            // sits just under the header at ColumnHeadersHeight - 2.
            if (!this.dataGridView1.AllowUserToAddRows)
            {
                Point p = new Point(0, this.dataGridView1.ColumnHeadersHeight - 2);

                panelNoData.Visible = true;
                panelNoData.Location = p;
            }

        }
        #endregion

        #region UI线程操作方法
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// 是否处于设计模式
        /// </summary>
        private bool IsDesignMode()
        {

            // Design time is detected through a designer-host service or the license manager's
            // usage mode. AutoPosition counts as well, so SetPageBarLocation returns early when it
            // is on.
            if ((this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) != null)
                    || (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime) || this.AutoPosition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置页码条的位置
        /// </summary>
        private void SetPageBarLocation()
        {
            // If _dataGridViewHeight + 17 is below the control height - 17, the grid takes that
            // height with the bar right under it. Otherwise the grid fills the control less 47
            // with the bar shown, or less 17 without it, and the bar is pinned to the bottom. For
            // example, 100 + 17 = 117 in a 251-high control gives a 117-high grid with the bar at
            // y 117.
            if (IsDesignMode())
            {
                return;
            }

            panel1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            int dataGridViewHeight = _dataGridViewHeight;
            dataGridViewHeight += 17;
            if (dataGridViewHeight < (this.Height - 17))
            {
                dataGridView1.Height = dataGridViewHeight;
                dataGridView1.Width = this.Width;
                dataGridView1.Location = new Point(0, 0);
                panel1.Location = new Point(0, dataGridViewHeight);
                panel1.BringToFront();
            }
            else
            {
                if (ShowPagingBar)
                {
                    dataGridView1.Height = this.Height - 47;
                }
                else
                {
                    dataGridView1.Height = this.Height - 17;
                }
                dataGridView1.Width = this.Width;
                dataGridView1.Location = new Point(0, 0);
                panel1.Location = new Point(0, this.Height - panel1.Height);
                panel1.BringToFront();
            }
            dataGridView1.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        }

        private bool HasScrollBar(ScrollBars barType)
        {
            bool haveVScroll = false;
            bool haveHScroll = false;
            // Scroll bars are found among the grid's child controls and only count when visible.
            // None returns true only when neither is visible, and Both only when both are.
            foreach (var item in dataGridView1.Controls)
            {
                if (item is HScrollBar && ((HScrollBar)item).Visible)
                {
                    haveHScroll = true;
                    continue;
                }
                if (item is VScrollBar && ((VScrollBar)item).Visible)
                {
                    haveVScroll = true;
                    continue;
                }
            }
            if (barType == ScrollBars.Both)
            {
                return haveVScroll && haveHScroll;
            }
            if (barType == ScrollBars.Horizontal)
            {
                return haveHScroll;
            }
            if (barType == ScrollBars.Vertical)
            {
                return haveVScroll;
            }
            if (barType == ScrollBars.None)
            {
                return !haveHScroll && !haveVScroll;
            }
            return false;
        }


        /// <summary>
        /// 初始化页码条
        /// </summary>
        private void InitPageBar()
        {
            // A PageCount of 0 (no records) is treated as one page for clamping, so the index
            // always ends up between 1 and max(PageCount, 1).
            int pageCount = PageCount;
            if (pageCount <= 0)
            {
                pageCount = 1;
            }
            if (_CurrentPageIndex > pageCount)
            {
                _CurrentPageIndex = pageCount;
            }
            if (_CurrentPageIndex < 1)
            {
                _CurrentPageIndex = 1;
            }

            // Next and Last are disabled on or past the last page, and First and Prev on page 1,
            // each with its disabled image. These states keep BMDataGridViewButtonClick within
            // range.
            if (_CurrentPageIndex >= pageCount)
            {
                btnLast.BackgroundImage = Resources.page_last_disabled;
                btnNext.BackgroundImage = Resources.page_next_disabled;

                this.btnLast.Enabled = false;
                this.btnNext.Enabled = false;
            }
            else
            {
                this.btnLast.Enabled = true;
                this.btnNext.Enabled = true;
                btnLast.BackgroundImage = Resources.page_last;
                btnNext.BackgroundImage = Resources.page_next;
            }

            if (this._CurrentPageIndex == 1)
            {
                this.btnPrevFirst.Enabled = false;
                this.btnPrev.Enabled = false;
                btnPrevFirst.BackgroundImage = Resources.page_first_disabled;
                btnPrev.BackgroundImage = Resources.page_prev_disabled;
            }
            else
            {

                this.btnPrevFirst.Enabled = true;
                this.btnPrev.Enabled = true;
                btnPrevFirst.BackgroundImage = Resources.page_first;
                btnPrev.BackgroundImage = Resources.page_prev;
            }
            // Refresh makes the swapped background images show at once.
            this.btnLast.Refresh();
            this.btnNext.Refresh();
            this.btnPrevFirst.Refresh();
            this.btnPrev.Refresh();
            // With no records the label reads 0/0 although the index is 1. The count label uses
            // _currentRowCounts from Bind and subtracts one from the total when MinusTotalRow is
            // set; for example, TotalRecords 31 shows 30.
            lblPageNum.Text = (PageCount == 0 ? "0" : this._CurrentPageIndex.ToString()) + "/" + this.PageCount.ToString();
            lblRecordCount.Text = string.Format("查询结果：当前页{0}条，共{1}条", this._currentRowCounts, (MinusTotalRow ? TotalRecords - 1 : TotalRecords));
        }
        #endregion

        #region 对外提供的方法

        public int[] CheckedRowIndexs
        {
            get
            {
                // Returns nothing unless the checkbox column is shown. Only rows with a non-null
                // Tag count, so the totals row, rows from AddEmptyRow and null list items are
                // never reported as checked.
                List<int> index = new List<int>();
                if (this.IsShowCheckBox && dataGridView1.Rows.Count > 0)
                {
                    for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    {
                        if (dataGridView1.Rows[i].Tag != null && TryConvertUtil.ToBool(dataGridView1[_checkColumnName, i].Value))
                        {
                            index.Add(i);
                        }
                    }
                }

                return index.ToArray();
            }
            set
            {
                // Only the listed rows are set to checked. Rows not listed keep their current
                // state, indexes outside the grid are ignored, and the header box is not updated.
                if (this.IsShowCheckBox
                    && dataGridView1.Rows.Count >= 1
                    && value != null
                    && value.Length >= 1)
                {
                    for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    {
                        if (value.Contains(i) && dataGridView1.Rows[i].Tag != null)
                        {
                            dataGridView1[_checkColumnName, i].Value = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each Tag is cast to T, so T must be DataRow for table sources or the list's item type
        /// for IList sources. An incompatible T throws InvalidCastException.
        /// </summary>
        public List<T> GetCheckedRowData<T>()
        {
            List<T> lst = new List<T>();
            int[] indexs = CheckedRowIndexs;
            if (indexs.Length > 0)
            {
                Array.ForEach<int>(indexs, (index) =>
                {
                    lst.Add((T)dataGridView1.Rows[index].Tag);
                });
            }

            return lst;
        }

        /// <summary>
        /// Setting the box to true and then false guarantees a CheckedChanged that ends at false.
        /// If the box was unchecked, the first change checks every row and the second clears them;
        /// if it was checked, only the second change fires. Either way, every tagged row ends up
        /// unchecked.
        /// </summary>
        public void ClearCheckedRow()
        {
            dgvCheckAll.Checked = true;
            dgvCheckAll.Checked = false;
        }

        /// <summary>
        /// 数据源
        /// </summary>
        Object _DataSource = null;

        public object DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                // The order matters here. The flag makes ReDrawHead ignore the column events fired
                // while all columns are removed and rebuilt from the dictionaries, and only
                // afterwards are the source stored, the header box cleared and Bind run.
                // Reassigning a source therefore also applies changed column settings.
                _clearColumning = true;

                if (dataGridView1.Columns.Count > 0)
                {
                    for (int loop = dataGridView1.Columns.Count - 1; loop >= 0; loop--)
                    {
                        dataGridView1.Columns.RemoveAt(loop);
                    }
                }

                this.CreateDgvColumns();

                _clearColumning = false;

                this._DataSource = value;
                dgvCheckAll.Checked = false;
                this.Bind();
            }
        }
        /// <summary>
        /// 重新选择上次选择的行
        /// </summary>
        public void ReSelectRow()
        {
            dataGridView1.Focus();
            // The index is the one remembered by the grid's Click handler. The grid takes focus
            // first, and the row is reselected only while at least that many rows exist.
            if (_currentSelectedIndex != -1 && dataGridView1.Rows.Count >= _currentSelectedIndex + 1)
            {
                dataGridView1.Rows[_currentSelectedIndex].Selected = true;
            }
        }
        #endregion
        #region Event
        private void dataGridView1_Click(object sender, EventArgs e)
        {
            // Remembers the first selected row on each click, or -1 when none is selected, for
            // ReSelectRow.
            if (dataGridView1.SelectedRows.Count > 0)
            {
                _currentSelectedIndex = dataGridView1.SelectedRows[0].Index;
            }
            else
            {
                _currentSelectedIndex = -1;
            }
        }
        #endregion

        #region Designer

        private Label lblPageNum;
        private Label lblRecordCount;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// The inner grid is public, so callers can change settings such as EditMode, which this
        /// control's menu and click logic read.
        /// </summary>
        public DataGridView dataGridView1;
        private Panel panel1;
        private ExPictureBox btnPrevFirst;
        private System.ComponentModel.IContainer components;
        private ExPictureBox btnLast;
        private ExPictureBox btnNext;
        private ExPictureBox btnPrev;

        /// <summary>
        /// Sets up full-row selection with MultiSelect off, hidden row headers, and visual header
        /// styles off so the grey header style applies. It also hosts the no-data panel inside the
        /// grid, wires all four paging buttons to one handler, and adds the check-all box before
        /// the grid so it stacks above it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BMDataGridView));
            this.lblRecordCount = new ExLabel();
            this.lblPageNum = new ExLabel();
            this.dataGridView1 = new DataGridView();
            this.panelNoData = new GradientPanel(this.components);
            this.panel1 = new Panel();
            this.btnLast = new ExPictureBox(this.components);
            this.btnNext = new ExPictureBox(this.components);
            this.btnPrev = new ExPictureBox(this.components);
            this.btnPrevFirst = new ExPictureBox(this.components);
            this.dgvCheckAll = new BMCheckBox();
            this.bmLabel1 = new BMLabel();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.dataGridView1.SuspendLayout();
            this.panelNoData.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnLast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrevFirst)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRecordCount
            // 
            this.lblRecordCount.Anchor = AnchorStyles.Left;
            this.lblRecordCount.AutoSize = true;
            this.lblRecordCount.Font = new Font("宋体", 9.75F);
            this.lblRecordCount.Location = new Point(-3, 10);
            this.lblRecordCount.Margin = new Padding(0);
            this.lblRecordCount.Name = "lblRecordCount";
            this.lblRecordCount.Size = new Size(14, 13);
            this.lblRecordCount.TabIndex = 10;
            this.lblRecordCount.Text = "-";
            // 
            // lblPageNum
            // 
            this.lblPageNum.Anchor = AnchorStyles.Right;
            this.lblPageNum.BackColor = Color.Transparent;
            this.lblPageNum.Font = new Font("宋体", 9.75F);
            this.lblPageNum.Location = new Point(352, 7);
            this.lblPageNum.Name = "lblPageNum";
            this.lblPageNum.Size = new Size(54, 19);
            this.lblPageNum.TabIndex = 9;
            this.lblPageNum.Text = "1/1";
            this.lblPageNum.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            dataGridViewCellStyle1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(115)))), ((int)(((byte)(115)))));
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeight = 26;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.Controls.Add(this.panelNoData);
            this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 26;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(456, 210);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.dataGridView1_ColumnWidthChanged);
            this.dataGridView1.Scroll += new ScrollEventHandler(this.dataGridView1_Scroll);
            this.dataGridView1.Click += new EventHandler(this.dataGridView1_Click);
            this.dataGridView1.Paint += new PaintEventHandler(this.dataGridView1_Paint);
            // 
            // panelNoData
            // 
            this.panelNoData.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.panelNoData.BackColor = Color.White;
            this.panelNoData.BorderColor = Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.panelNoData.BorderDashStyle = DashStyle.Solid;
            this.panelNoData.BottomBorder = true;
            this.panelNoData.Controls.Add(this.bmLabel1);
            this.panelNoData.EndColor = Color.Transparent;
            this.panelNoData.LeftBorder = true;
            this.panelNoData.LinearGradientMode = LinearGradientMode.Vertical;
            this.panelNoData.Location = new Point(0, 24);
            this.panelNoData.Name = "panelNoData";
            this.panelNoData.RightBorder = true;
            this.panelNoData.Size = new Size(456, 28);
            this.panelNoData.StartColor = Color.Transparent;
            this.panelNoData.TabIndex = 15;
            this.panelNoData.TopBorder = true;
            this.panelNoData.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.btnLast);
            this.panel1.Controls.Add(this.btnNext);
            this.panel1.Controls.Add(this.btnPrev);
            this.panel1.Controls.Add(this.btnPrevFirst);
            this.panel1.Controls.Add(this.lblPageNum);
            this.panel1.Controls.Add(this.lblRecordCount);
            this.panel1.Location = new Point(0, 220);
            this.panel1.Margin = new Padding(0, 3, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(456, 29);
            this.panel1.TabIndex = 11;
            // 
            // btnLast
            // 
            this.btnLast.Anchor = AnchorStyles.Right;
            this.btnLast.ExDisableBitmap = null;
            this.btnLast.ExDownBitmap = ((Bitmap)(resources.GetObject("btnLast.ExDownBitmap")));
            this.btnLast.ExFont = new Font("宋体", 11F, FontStyle.Bold);
            this.btnLast.ExFontColor = Color.White;
            this.btnLast.ExManualPoint = true;
            this.btnLast.ExPaintChange = false;
            this.btnLast.ExPoint = new Point(0, 0);
            this.btnLast.ExText = "";
            this.btnLast.ExTextSet = null;
            this.btnLast.ExUpBitmap = ((Bitmap)(resources.GetObject("btnLast.ExUpBitmap")));
            this.btnLast.KeepOverStatus = false;
            this.btnLast.Location = new Point(436, 6);
            this.btnLast.Name = "btnLast";
            this.btnLast.Size = new Size(20, 20);
            this.btnLast.TabIndex = 14;
            this.btnLast.TabStop = false;
            this.btnLast.Click += new EventHandler(this.BMDataGridViewButtonClick);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = AnchorStyles.Right;
            this.btnNext.ExDisableBitmap = null;
            this.btnNext.ExDownBitmap = ((Bitmap)(resources.GetObject("btnNext.ExDownBitmap")));
            this.btnNext.ExFont = new Font("宋体", 11F, FontStyle.Bold);
            this.btnNext.ExFontColor = Color.White;
            this.btnNext.ExManualPoint = true;
            this.btnNext.ExPaintChange = false;
            this.btnNext.ExPoint = new Point(0, 0);
            this.btnNext.ExText = "";
            this.btnNext.ExTextSet = null;
            this.btnNext.ExUpBitmap = ((Bitmap)(resources.GetObject("btnNext.ExUpBitmap")));
            this.btnNext.KeepOverStatus = false;
            this.btnNext.Location = new Point(410, 6);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(20, 20);
            this.btnNext.TabIndex = 13;
            this.btnNext.TabStop = false;
            this.btnNext.Click += new EventHandler(this.BMDataGridViewButtonClick);
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = AnchorStyles.Right;
            this.btnPrev.ExDisableBitmap = null;
            this.btnPrev.ExDownBitmap = ((Bitmap)(resources.GetObject("btnPrev.ExDownBitmap")));
            this.btnPrev.ExFont = new Font("宋体", 11F, FontStyle.Bold);
            this.btnPrev.ExFontColor = Color.White;
            this.btnPrev.ExManualPoint = true;
            this.btnPrev.ExPaintChange = false;
            this.btnPrev.ExPoint = new Point(0, 0);
            this.btnPrev.ExText = "";
            this.btnPrev.ExTextSet = null;
            this.btnPrev.ExUpBitmap = ((Bitmap)(resources.GetObject("btnPrev.ExUpBitmap")));
            this.btnPrev.KeepOverStatus = false;
            this.btnPrev.Location = new Point(325, 6);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new Size(20, 20);
            this.btnPrev.TabIndex = 12;
            this.btnPrev.TabStop = false;
            this.btnPrev.Click += new EventHandler(this.BMDataGridViewButtonClick);
            // 
            // btnPrevFirst
            // 
            this.btnPrevFirst.Anchor = AnchorStyles.Right;
            this.btnPrevFirst.ExDisableBitmap = null;
            this.btnPrevFirst.ExDownBitmap = ((Bitmap)(resources.GetObject("btnPrevFirst.ExDownBitmap")));
            this.btnPrevFirst.ExFont = new Font("宋体", 11F, FontStyle.Bold);
            this.btnPrevFirst.ExFontColor = Color.White;
            this.btnPrevFirst.ExManualPoint = true;
            this.btnPrevFirst.ExPaintChange = false;
            this.btnPrevFirst.ExPoint = new Point(0, 0);
            this.btnPrevFirst.ExText = "";
            this.btnPrevFirst.ExTextSet = null;
            this.btnPrevFirst.ExUpBitmap = ((Bitmap)(resources.GetObject("btnPrevFirst.ExUpBitmap")));
            this.btnPrevFirst.KeepOverStatus = false;
            this.btnPrevFirst.Location = new Point(299, 6);
            this.btnPrevFirst.Name = "btnPrevFirst";
            this.btnPrevFirst.Size = new Size(20, 20);
            this.btnPrevFirst.TabIndex = 11;
            this.btnPrevFirst.TabStop = false;
            this.btnPrevFirst.Click += new EventHandler(this.BMDataGridViewButtonClick);
            // 
            // dgvCheckAll
            // 
            this.dgvCheckAll.AutoSize = true;
            this.dgvCheckAll.BackColor = Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.dgvCheckAll.Font = new Font("宋体", 9.75F);
            this.dgvCheckAll.ForeColor = Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(115)))), ((int)(((byte)(115)))));
            this.dgvCheckAll.Location = new Point(14, 4);
            this.dgvCheckAll.Name = "dgvCheckAll";
            this.dgvCheckAll.Size = new Size(73, 17);
            this.dgvCheckAll.TabIndex = 12;
            this.dgvCheckAll.Text = "全选(&A)";
            this.dgvCheckAll.UseVisualStyleBackColor = false;
            this.dgvCheckAll.Visible = false;
            this.dgvCheckAll.CheckedChanged += new EventHandler(this.dgvCheckAll_CheckedChanged);
            // 
            // bmLabel1
            // 
            this.bmLabel1.BackColor = Color.Transparent;
            this.bmLabel1.Dock = DockStyle.Fill;
            this.bmLabel1.Font = new Font("宋体", 9.75F);
            this.bmLabel1.ForeColor = SystemColors.AppWorkspace;
            this.bmLabel1.Location = new Point(0, 0);
            this.bmLabel1.Name = "bmLabel1";
            this.bmLabel1.Size = new Size(456, 28);
            this.bmLabel1.TabIndex = 0;
            this.bmLabel1.Text = "暂无数据";
            this.bmLabel1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Column1";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 311;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Column2";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 310;
            // 
            // BMDataGridView
            // 
            this.Controls.Add(this.dgvCheckAll);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dataGridView1);
            this.Name = "BMDataGridView";
            this.Size = new Size(456, 251);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.dataGridView1.ResumeLayout(false);
            this.panelNoData.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnLast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrevFirst)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// While the no-data panel is visible, a grey frame is drawn around the grid area, 18
        /// pixels short of the grid's height.
        /// </summary>
        private void dataGridView1_Paint(object sender, PaintEventArgs e)
        {
            if (panelNoData.Visible)
            {
                int height = this.dataGridView1.Height - 18;
                e.Graphics.DrawRectangle(new Pen(Color.FromArgb(160, 160, 160)), new Rectangle(0, 0, this.dataGridView1.Width - 1, height));
            }
        }

        /// <summary>
        /// Repaints the no-data panel when a column width changes. This handler runs alongside the
        /// constructor's ReDrawHead hook on the same event.
        /// </summary>
        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (panelNoData.Visible)
            {
                panelNoData.Invalidate();
            }
        }

        /// <summary>
        /// Merged cells and span titles draw across several cells, so scrolling invalidates the
        /// whole grid rather than only the newly exposed strip.
        /// </summary>
        private void dataGridView1_Scroll(object sender, ScrollEventArgs e)
        {
            this.dataGridView1.Invalidate();
        }

        private void dgvCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            // Copies the header box state into every row that has a Tag. The cell click handler
            // detaches this handler while it syncs the box back, so the two do not trigger each
            // other.
            bool b = dgvCheckAll.Checked;

            if (dataGridView1.Rows.Count > 0)
            {
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    if (dataGridView1.Rows[i].Tag != null)
                    {
                        dataGridView1[_checkColumnName, i].Value = b;
                    }
                }
            }
        }

        #endregion

        private BMCheckBox dgvCheckAll;

        public T GetPrevRowData<T>()
        {
            // Moves the selection one row up, wrapping from the first row to the last, and returns
            // the new row's Tag as T. It works only when exactly one row is selected and otherwise
            // returns default(T). For example, with 5 rows and row 0 selected, row 4 becomes
            // selected.
            if (this.dataGridView1.SelectedRows.Count == 1)
            {
                int selectIndex = this.dataGridView1.SelectedRows[0].Index;
                selectIndex--;
                if (selectIndex < 0)
                {
                    selectIndex = this.dataGridView1.RowCount - 1;
                }
                // With MultiSelect off, selecting the new row drops the old one, so
                // SelectedRows[0] is the row just chosen.
                this.dataGridView1.Rows[selectIndex].Selected = true;
                return (T)this.dataGridView1.SelectedRows[0].Tag;
            }
            return default(T);
        }
        public T GetNextRowData<T>()
        {
            // Mirrors GetPrevRowData, moving down one row and wrapping from the last row back to
            // row 0.
            if (this.dataGridView1.SelectedRows.Count == 1)
            {
                int selectIndex = this.dataGridView1.SelectedRows[0].Index;
                selectIndex++;
                if (selectIndex >= this.dataGridView1.RowCount)
                {
                    selectIndex = 0;
                }
                this.dataGridView1.Rows[selectIndex].Selected = true;
                return (T)this.dataGridView1.SelectedRows[0].Tag;
            }
            return default(T);
        }
    }
}
