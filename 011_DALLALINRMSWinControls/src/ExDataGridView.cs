/*
 * Wraps a DataGridView in a user control that adds a paging bar, a right-click menu, two-level
 * spanned column headers, and vertical merging of equal adjacent cells in chosen columns. Callers
 * first register columns with AddColumn. Assigning DataSource then rebuilds the grid columns from
 * those registrations and calls Bind, which fills rows from a DataSet, DataTable, DataView or
 * IList. The CellPainting handler reads SpanRows and MergeColumnNames each time it paints, so both
 * can change before or after binding. The paging buttons only move the page index and raise
 * OnPagingEvent; the caller loads that page, sets TotalRecords and rebinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    /// <summary>
    /// User control whose public grid and callback fields let a host form supply data and react to
    /// paging, refreshing and double clicks on cells.
    /// </summary>
    public class ExDataGridView : UserControl
    {
        /// <summary>
        /// 生成器要求的字段
        /// </summary>
        Panel pnlPagingBar;
        /// <summary>
        /// Public, so host code can configure or read the inner grid directly alongside the
        /// wrappers this control provides.
        /// </summary>
        public DataGridView dataGridView1;
        private Label lblPageNum;
        private Button btnPrevFirst;
        private Button btnLast;
        private Button btnNext;
        private Button btnPrev;
        private Label lblRecordCount;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

        /// <summary>
        /// 通用的事件处理
        /// </summary>
        public Action<object, EventPagingArg> OnPagingEvent;
        /// <summary>
        /// Called by the context menu's refresh item with this control as the argument. When it is
        /// unset, that item rebinds the stored DataSource instead.
        /// </summary>
        public Action<object> OnRefresh;

        public Action<object> OnDelete;
        public Action<object> OnAddNew;
        public Action<object> OnEidtSelected;
        /// <summary>
        /// Raised only for double clicks on data cells. dataGridView1_CellDoubleClick drops header
        /// and row-header clicks, which report index -1.
        /// </summary>
        public Action<object, DataGridViewCellEventArgs> CellDbClick;
        public Action<object> OnViewSelected;
        /// <summary>
        /// Runs after the designer setup. It turns the paging bar on, hooks the custom header and
        /// merge painting, the right-click menu and the double-click forwarding. It also keeps
        /// editing under program control, so users cannot edit, add or delete rows.
        /// </summary>
        public ExDataGridView()
        {
            InitializeComponent();
            // OnPaint hides the bar only when this is false, and nothing there shows it again.
            this.ShowPagingBar = true;
            this.dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(dataGridView1_CellPainting);
            //控制默认选中行不能编辑
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            // dataGridView1_MouseClick treats this mode as read-only, so with this setting the
            // paste menu item stays disabled.
            this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            //右键菜单
            dataGridView1.MouseClick += new MouseEventHandler(dataGridView1_MouseClick);
            dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(dataGridView1_CellDoubleClick);
        }
        /// <summary>
        /// Maps each registered data field (a DataTable column name or an object property name) to
        /// its header text. The DataSource setter and Bind both walk these keys to create and fill
        /// columns.
        /// </summary>
        Dictionary<string, string> Columns = new Dictionary<string, string>();
        /// <summary>
        /// Width per data field. A value of zero or less makes the DataSource setter auto-size that
        /// column to all its cells.
        /// </summary>
        Dictionary<string, int> ColumnsWidth = new Dictionary<string, int>();
        /// <summary>
        /// Describes one column's place under a spanned header. Text is the group caption, and Left
        /// and Right are the first and last column indexes of the group. Position is 1 for the
        /// leftmost column, 3 for the rightmost and 2 for the columns between.
        /// </summary>
        struct SpanInfo
        {
            public SpanInfo(string Text, int Position, int Left, int Right)
            {
                this.Text = Text;
                this.Position = Position;
                this.Left = Left;
                this.Right = Right;
            }
            public string Text;
            public int Position;
            public int Left;
            public int Right;
        }
        /// <summary>
        /// Bind applies this height to each row it adds. Changing it later does not resize rows
        /// already in the grid.
        /// </summary>
        public int RowHeight
        {
            get
            {
                return _rowHeight;
            }
            set
            {
                _rowHeight = value;
            }
        }
        /// <summary>
        /// The default of 26 matches the row template height set in InitializeComponent.
        /// </summary>
        public int _rowHeight = 26;
        /// <summary>
        /// 右键菜单时 是否选中选择的行
        /// </summary>
        public bool SelectRowWhenRightClicked
        {
            get
            {
                return _SelectRowWhenRightClicked;
            }
            set
            {
                _SelectRowWhenRightClicked = value;
            }
        }

        /// <summary>
        /// Read in OnPaint to decide whether to attach the right-click selection handler.
        /// </summary>
        private bool _SelectRowWhenRightClicked = true;
        /// <summary>
        /// Ensures OnPaint attaches the CellMouseDown handler only once, on the first paint where
        /// SelectRowWhenRightClicked is true. Setting the property to false afterwards does not
        /// detach the handler.
        /// </summary>
        private bool _rightClickHooked = false;
        public bool ShowPagingBar
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the record count label shows TotalRecords minus one.
        /// </summary>
        public bool MinusTotalRow
        {
            get;
            set;
        }

        private Color _mergecolumnheaderbackcolor = SystemColors.Control;
        /// <summary>
        /// Maps a column index to its span info; AddSpanHeader fills it. Any key present here makes
        /// that column's header paint in two halves: the group caption above and the column's own
        /// header below.
        /// </summary>
        Dictionary<int, SpanInfo> SpanRows = new Dictionary<int, SpanInfo>();
        /// <summary>
        /// Names of grid columns whose equal adjacent values are painted as one merged block.
        /// </summary>
        List<string> _mergecolumnname = new List<string>();
        /// <summary>
        /// Index of the first selected row, kept up to date by dataGridView1_RowStateChanged. It
        /// holds -1 when nothing is selected, and ReSelectRow uses it to restore the selection.
        /// </summary>
        private int _currentSelectedIndex = -1;
        public List<string> MergeColumnNames
        {
            get
            {
                return _mergecolumnname;
            }
            set
            {
                _mergecolumnname = value;
            }
        }
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color MergeColumnHeaderBackColor
        {
            get
            {
                return _mergecolumnheaderbackcolor;
            }
            set
            {
                _mergecolumnheaderbackcolor = value;
            }
        }
        /// <summary>
        /// Groups ColCount consecutive columns starting at ColIndex under Text. For example,
        /// ColIndex 2 with ColCount 3 gives Right 4: column 2 gets Position 1, column 3 gets
        /// Position 2 and column 4 gets Position 3. A later call overwrites entries for any columns
        /// it shares with an earlier one. A ColCount below 2 throws.
        /// </summary>
        public void AddSpanHeader(int ColIndex, int ColCount, string Text)
        {
            if (ColCount < 2)
            {
                throw new Exception("行宽应大于等于2，合并1列无意义。");
            }
            int Right = ColIndex + ColCount - 1;
            SpanRows[ColIndex] = new SpanInfo(Text, 1, ColIndex, Right);
            SpanRows[Right] = new SpanInfo(Text, 3, ColIndex, Right);
            for (int i = ColIndex + 1; i < Right; i++)
            {
                SpanRows[i] = new SpanInfo(Text, 2, ColIndex, Right);
            }
            // A 40-pixel header with resizing disabled leaves room for the two stacked text rows.
            this.dataGridView1.ColumnHeadersHeight = 40;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        }
        /// <summary>
        /// Removes all groups. The header height set by AddSpanHeader is left as it is.
        /// </summary>
        public void ClearSpanInfo()
        {
            this.SpanRows.Clear();
        }
        #region 列合并打印
        /// <summary>
        /// Handles two cases. A header cell in a spanned column paints its top half with the group
        /// caption across the whole group and its bottom half with the column's own header. A data
        /// cell in a merge column counts the matching values above and below it; a run of equal
        /// values then paints as one block, with the text placed over the run and no inner
        /// horizontal lines. Every other cell falls back to default painting.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Cells in the row-header column (index -1) always use default painting.
            if (e.ColumnIndex == -1)
            {
                return;
            }
            if (e.RowIndex == -1)   //绘制自定义列
            {
                if (SpanRows.ContainsKey(e.ColumnIndex))
                {
                    Graphics g = e.Graphics;
                    //整个大背景
                    e.Paint(e.CellBounds,
                        DataGridViewPaintParts.Background |
                        DataGridViewPaintParts.Border);
                    //背景颜色
                    int x = e.CellBounds.Left;
                    // width and height hold the cell's right and bottom edges, not sizes; the code
                    // derives sizes as width - x and height - y.
                    int y = e.CellBounds.Top + 2;
                    int width = e.CellBounds.Right;
                    int height = e.CellBounds.Bottom;
                    //特殊处理，不画前面分割线。
                    if (SpanRows[e.ColumnIndex].Position == 1)
                        x += 2;
                    // Every column fills its top half edge to edge, so the columns of a group form
                    // one continuous band. Only the group's outer ends are inset by 2 pixels.
                    if (SpanRows[e.ColumnIndex].Position == 3)
                        width -= 2;

                    // With bounds Top 0 and Bottom 40, y is 2, the band is (40-2)/2 = 19 pixels
                    // high, and the dividing line is at (2+40)/2 = 21.
                    g.FillRectangle(new SolidBrush(_mergecolumnheaderbackcolor), x, y, width - x, (height - y) / 2);
                    //下方分割线
                    g.DrawLine(new Pen(dataGridView1.GridColor), x, (y + height) / 2, width, (y + height) / 2);
                    StringFormat sf = new StringFormat();//字符串格式
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString((e.Value?.ToString() ?? ""), e.CellStyle.Font, Brushes.Black, new Rectangle(x, (y + height) / 2, width - x, (height - y) / 2), sf); //绘制 下方字符串
                                                                                                                                                                       //绘制 上方字符串
                    x = dataGridView1.GetColumnDisplayRectangle(SpanRows[e.ColumnIndex].Left, true).Left - 2;
                    if (x < 0)
                        x = dataGridView1.GetCellDisplayRectangle(-1, -1, true).Width;
                    width = dataGridView1.GetColumnDisplayRectangle(SpanRows[e.ColumnIndex].Right, true).Right - 2;
                    if (width < 0)
                        width = this.Width;
                    g.DrawString(SpanRows[e.ColumnIndex].Text, e.CellStyle.Font, Brushes.Black, new Rectangle(x, y, width - x, (height - y) / 2), sf); //绘制 上方字符串

                    //表示绘制完成
                    e.Handled = true;
                }
                // A header cell outside any group leaves Handled false, so the grid paints it
                // normally.
                return;
            }
            // Merge painting applies only to data rows of the columns listed in MergeColumnNames.
            if (MergeColumnNames.Contains(dataGridView1.Columns[e.ColumnIndex].Name) && e.RowIndex != -1)
            {
                //处理垂直对齐
                if (e.CellStyle.Alignment == DataGridViewContentAlignment.NotSet)
                {
                    // NotSet is replaced by MiddleCenter so that PaintingFont has a concrete
                    // alignment to place the text.
                    e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                SolidBrush gridLineBrush = new SolidBrush(dataGridView1.GridColor);
                SolidBrush backgroundBrush = new SolidBrush(e.CellStyle.BackColor);
                SolidBrush forcolorBrush = new SolidBrush(e.CellStyle.ForeColor);
                int firstwidth;
                int DownRows = 0;
                int UpRows = 0;
                int count = 0;
                // Starts at this cell's width and shrinks to the narrowest cell in the run.
                // PaintingFont uses it for horizontal placement.
                firstwidth = e.CellBounds.Width;
                Pen gridLinePen = new Pen(gridLineBrush);
                // This value is trimmed, but neighbouring cells are compared using their untrimmed
                // ToString, so a neighbour matches only when its raw text equals this trimmed
                // text.
                string current = ((e.Value == null) ? "" : e.Value.ToString().Trim());
                if (dataGridView1.CurrentRow != null && dataGridView1.CurrentRow.Cells[e.ColumnIndex].Value != null)
                {
                    dataGridView1.CurrentRow.Cells[e.ColumnIndex].Value.ToString().Trim();
                }
                // For an empty value, no counting happens and all counts stay 0. The cell still
                // gets merge styling but no bottom line, so blank runs look joined.
                if (!string.IsNullOrEmpty(current))
                {
                    //向下搜索相等的行数
                    for (int dr = e.RowIndex; dr < dataGridView1.Rows.Count; dr++)
                    {
                        if (!dataGridView1.Rows[dr].Cells[e.ColumnIndex].Value.ToString().Equals(current))
                        {
                            break;
                        }
                        else
                        {
                            UpRows++;
                            //取最小的宽度
                            if (e.RowIndex != dr)
                            {
                                firstwidth = firstwidth < dataGridView1.Rows[dr].Cells[e.ColumnIndex].Size.Width ? firstwidth : dataGridView1.Rows[dr].Cells[e.ColumnIndex].Size.Width;
                            }
                        }
                    }
                    //向上搜索相等的行数
                    for (int ur = e.RowIndex; ur >= 0; ur--)
                    {

                        if (!dataGridView1.Rows[ur].Cells[e.ColumnIndex].Value.ToString().Equals(current))
                        {
                            break;
                        }
                        else
                        {
                            DownRows++;
                            //取最小的宽度
                            if (e.RowIndex != ur)
                            {
                                firstwidth = firstwidth < dataGridView1.Rows[ur].Cells[e.ColumnIndex].Size.Width ? firstwidth : dataGridView1.Rows[ur].Cells[e.ColumnIndex].Size.Width;
                            }
                        }
                    }
                    // Both counters include the current row, so one is subtracted. For example, if
                    // rows 3 to 5 are equal, painting row 4 gives UpRows 2, DownRows 2 and a count
                    // of 3.
                    count = UpRows + DownRows - 1;
                    // A value that appears in only one row returns without setting Handled and
                    // gets default painting.
                    if (count < 2)
                    {
                        return;
                    }
                }

                // The grid uses full-row selection, so a selected row switches the whole merged
                // cell to the selection colours.
                if (dataGridView1.Rows[e.RowIndex].Selected)
                {
                    backgroundBrush.Color = e.CellStyle.SelectionBackColor;
                    forcolorBrush.Color = e.CellStyle.SelectionForeColor;
                }
                //使用用户自定义绘制相关内容
                e.Graphics.FillRectangle(backgroundBrush, e.CellBounds);
                // PaintingFont receives DownRows (rows from the top of the run down to this one)
                // as its UpRows parameter, and UpRows (rows from this one to the bottom) as its
                // DownRows parameter.
                PaintingFont(e, firstwidth, DownRows, UpRows, count);

                // UpRows equal to 1 means this is the last row of the run, so only that row draws
                // a bottom grid line.
                if (UpRows == 1)
                {
                    e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left,
                e.CellBounds.Bottom - 1, e.CellBounds.Right - 1,
                e.CellBounds.Bottom - 1);
                    count = 0;
                }

                // The right-hand border is drawn for every row, so merged columns keep their
                // vertical separators.
                e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1,
                e.CellBounds.Top, e.CellBounds.Right - 1,
                e.CellBounds.Bottom);

                // Handled suppresses the grid's own painting, which would otherwise redraw the
                // text and the inner borders.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        /// <summary>
        /// Draws the cell's text as if the cell were the whole merged run. Each row of the run
        /// calls this and offsets the same text by its place in the run, so all rows aim at one
        /// spot. In the middle case, with row height 26, count 3 and text height 12, the second row
        /// (UpRows 2, Y 52) draws at 52 - 26 + (78 - 12) / 2 = 59. Bottom cases use DownRows (rows
        /// from here to the end) to reach the run's bottom edge.
        /// </summary>
        private void PaintingFont(DataGridViewCellPaintingEventArgs e, int cellwidth, int UpRows, int DownRows, int count)
        {
            SolidBrush ft = new SolidBrush(e.CellStyle.ForeColor);
            // The text size sets the vertical offset of bottom and middle placements and the
            // horizontal offset of centred and right placements.
            int maxHeight = (int)(e.Graphics.MeasureString(e.Value.ToString(), e.CellStyle.Font).Height);
            int width = (int)(e.Graphics.MeasureString(e.Value.ToString(), e.CellStyle.Font).Width);
            int hight = e.CellBounds.Height;
            if (e.CellStyle.Alignment == DataGridViewContentAlignment.BottomCenter)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X + (cellwidth - width) / 2, e.CellBounds.Y + hight * DownRows - (maxHeight));
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.BottomLeft)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X, e.CellBounds.Y + hight * DownRows - (maxHeight));
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.BottomRight)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X + cellwidth - width, e.CellBounds.Y + hight * DownRows - (maxHeight));
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X + (cellwidth - width) / 2, e.CellBounds.Y - (hight * (UpRows - 1)) + (hight * count - maxHeight) / 2);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleLeft)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X, e.CellBounds.Y - (hight * (UpRows - 1)) + (hight * count - maxHeight) / 2);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleRight)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X + cellwidth - width, e.CellBounds.Y - (hight * (UpRows - 1)) + (hight * count - maxHeight) / 2);
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.TopCenter)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X + (cellwidth - width) / 2, e.CellBounds.Y - (hight * (UpRows - 1)));
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.TopLeft)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X, e.CellBounds.Y - (hight * (UpRows - 1)));
            }
            else if (e.CellStyle.Alignment == DataGridViewContentAlignment.TopRight)
            {
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X + cellwidth - width, e.CellBounds.Y - (hight * (UpRows - 1)));
            }
            else
            {
                // Any other alignment is placed the same way as MiddleCenter.
                e.Graphics.DrawString(Convert.ToString(e.Value), e.CellStyle.Font, ft, e.CellBounds.X + (cellwidth - width) / 2, e.CellBounds.Y - (hight * (UpRows - 1)) + (hight * count - maxHeight) / 2);
            }
        }
        #endregion

        /// <summary>
        /// Applies settings that may be changed after construction. It runs on every paint, so each
        /// step is guarded or gives the same result when repeated.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!ShowPagingBar)
            {
                // The grid sits at y 3, so it is stretched to the control height minus 6 once the
                // bar is hidden.
                dataGridView1.Height = Height - 6;
                pnlPagingBar.Visible = false;
            }

            if (this.SelectRowWhenRightClicked && !_rightClickHooked)
            {
                _rightClickHooked = true;
                // On a right click over a data cell, moves the current cell there so the menu acts
                // on that row. Over a row header, keeps an existing multi-row selection if that
                // row is already in it; otherwise it clears the selection, then selects the row
                // and its first cell.
                dataGridView1.CellMouseDown += (obj, ev) =>
                {
                    if (ev.Button == MouseButtons.Right)
                    {
                        if (ev.RowIndex != -1 && ev.ColumnIndex != -1)
                            dataGridView1.CurrentCell = dataGridView1.Rows[ev.RowIndex].Cells[ev.ColumnIndex];
                        else if (ev.ColumnIndex == -1 && ev.RowIndex != -1)
                        {
                            bool flag = true;
                            foreach (DataGridViewRow r in dataGridView1.SelectedRows)
                            {
                                if (dataGridView1.Rows.IndexOf(r) == ev.RowIndex)
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            if (flag)
                                dataGridView1.ClearSelection();
                            dataGridView1.Rows[ev.RowIndex].Selected = true;
                            dataGridView1.Rows[ev.RowIndex].Cells[0].Selected = true;
                        }
                    }
                };
            }
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1) return;
            CellDbClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Builds a new context menu on every right click: copy, copy row, paste, a separator,
        /// refresh, and then the customMenu entries. Each item's enabled state reflects the grid's
        /// state at the moment of the click.
        /// </summary>
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                List<MenuItem> menus = new List<MenuItem>();
                MenuItem copy = new MenuItem("复制");
                if (dataGridView1.CurrentCell == null)
                {
                    copy.Enabled = false;
                }
                copy.Click += new EventHandler(copyMenu_Click);
                menus.Add(copy);
                MenuItem copyrow = new MenuItem("复制行");
                // Copy row needs both rows and a current row, because copyRowMenu_Click reads
                // CurrentRow.Cells.
                if (dataGridView1.Rows.Count == 0 || dataGridView1.CurrentRow == null)
                {
                    copyrow.Enabled = false;
                }
                copyrow.Click += new EventHandler(copyRowMenu_Click);
                menus.Add(copyrow);
                MenuItem paste = new MenuItem("粘贴");
                //判断是否可以编辑。
                if (dataGridView1.EditMode == DataGridViewEditMode.EditProgrammatically
                    || dataGridView1.ReadOnly
                    || dataGridView1.CurrentCell == null
                    || dataGridView1.CurrentCell.ReadOnly)
                {
                    // The constructor sets EditProgrammatically, so paste stays disabled unless a
                    // host changes the grid's EditMode.
                    paste.Enabled = false;
                }
                paste.Click += new EventHandler(pasteMenu_Click);
                menus.Add(paste);
                menus.Add(new MenuItem("-"));
                MenuItem refmenu = new MenuItem("刷新列表");
                refmenu.Click += new EventHandler(refmenu_Click);
                menus.Add(refmenu);
                // Entries are processed in list order. A key from 0 to Count-1 inserts at that
                // position and any other key appends, so earlier insertions shift later positions.
                // With the five built-in items, key 2 lands before paste, while key 9 or -1 goes
                // last.
                foreach (KeyValuePair<int, MenuItem> item in customMenu)
                {
                    if (item.Key < 0 || item.Key > menus.Count - 1)
                    {
                        menus.Add(item.Value);
                    }
                    else
                    {
                        menus.Insert(item.Key, item.Value);
                    }
                }
                ContextMenu cs = new ContextMenu(menus.ToArray());
                cs.Show(dataGridView1, new Point(e.X, e.Y));
            }
        }
        /// <summary>
        /// Joins the current row's text-box cell values, each followed by a space; a row holding A
        /// and B copies "A B ". Columns created by the DataSource setter are text-box columns, so
        /// every registered column is included.
        /// </summary>
        private void copyRowMenu_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataGridViewCell cellData in dataGridView1.CurrentRow.Cells)
            {

                if (cellData.OwningColumn.CellTemplate is DataGridViewTextBoxCell)
                {
                    sb.AppendFormat("{0} ", cellData.Value);
                }
            }
            Clipboard.SetText(sb.ToString());
        }
        /// <summary>
        /// Stores the clipboard text as the new value of the current cell.
        /// </summary>
        private void pasteMenu_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell != null)
            {
                dataGridView1.CurrentCell.Value = Clipboard.GetText();
            }
        }
        /// <summary>
        /// Copies nothing when the current cell is missing, null or empty, so the clipboard keeps
        /// its previous content.
        /// </summary>
        private void copyMenu_Click(object sender, EventArgs e)
        {
            if ((dataGridView1.CurrentCell != null)
                && (dataGridView1.CurrentCell.Value != null)
                    && (dataGridView1.CurrentCell.Value.ToString() != ""))
            {
                Clipboard.SetText(dataGridView1.CurrentCell.Value.ToString());
            }
        }
        private void addnewmenu_Click(object sender, EventArgs e)
        {
            OnAddNew.Invoke(this);
        }
        private void deletemenu_Click(object sender, EventArgs e)
        {
            OnDelete.Invoke(this.dataGridView1);
        }
        /// <summary>
        /// OnRefresh takes precedence; rebinding the stored source happens only when no callback is
        /// set.
        /// </summary>
        private void refmenu_Click(object sender, EventArgs e)
        {
            if (OnRefresh != null)
            {
                OnRefresh.Invoke(this);
            }
            else if (_DataSource != null)
            {
                Bind();
            }
        }

        #region 翻页
        /// <summary>
        /// 分页时每页显示的记录数
        /// </summary>
        int _PageSize = 30;
        /// <summary>
        /// The setter refreshes the page bar, because the page count depends on it.
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; this.InitPageBar(); }
        }

        /// <summary>
        /// Each public overload passes to the private overload that takes an object. The (object)
        /// casts select that overload, and a missing width defaults to 0, which means auto-size.
        /// </summary>
        public void AddColumn(string dataField, string displayName)
        {
            AddColumn(dataField, displayName, 0);
        }
        public void AddColumn(string dataField, string displayName, int width)
        {
            AddColumn(dataField, displayName, width, (object)null);
        }
        public void AddColumn(string dataField, string displayName, Func<object, String> fuc)
        {
            AddColumn(dataField, displayName, 0, (object)fuc);
        }
        public void AddColumn(string dataField, string displayName, int width, Func<object, String> fuc)
        {
            AddColumn(dataField, displayName, width, (object)fuc);
        }
        public void AddColumn(string dataField, string displayName, Action<DataGridViewCell, object> fuc)
        {
            AddColumn(dataField, displayName, 0, (object)fuc);
        }
        public void AddColumn(string dataField, string displayName, int width, Action<DataGridViewCell, object> fuc)
        {
            AddColumn(dataField, displayName, width, (object)fuc);
        }
        /// <summary>
        /// Registering a field again replaces its header, width and formatter. All three maps
        /// always receive an entry for the field, which Bind relies on when it indexes
        /// ColumnsSelftFuc.
        /// </summary>
        private void AddColumn(string dataField, string displayName, int width, object fuc)
        {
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


        }


        /// <summary>
        /// Formatter per data field: null, a Func&lt;object, String&gt; that converts the raw
        /// value, or an Action&lt;DataGridViewCell, object&gt; that fills the cell itself.
        /// </summary>
        Dictionary<string, object> ColumnsSelftFuc = new Dictionary<string, object>();
        /// <summary>
        /// 当前在第几页
        /// </summary>
        int _CurrentPageIndex = 1;
        /// <summary>
        /// The setter does not refresh the page bar; the next call to InitPageBar clamps the index
        /// into range.
        /// </summary>
        public int CurrentPageIndex
        {
            get { return _CurrentPageIndex; }
            set { _CurrentPageIndex = value; }
        }
        /// <summary>
        /// 总记录数
        /// </summary>
        int _TotalRecords = 0;
        /// <summary>
        /// Setting this refreshes the page bar and the record count label.
        /// </summary>
        public int TotalRecords
        {
            get { return _TotalRecords; }
            set
            {
                _TotalRecords = value;
                InitPageBar();
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        int PageCount
        {
            get
            {
                if (TotalRecords == 0) return 0;
                // Rounds up. For example, 61 records with PageSize 30 give 3 pages, and 0 records
                // give 0 pages.
                return (int)Math.Ceiling((decimal)TotalRecords / PageSize);
            }
        }

        /// <summary>
        /// Clears and refills every row from _DataSource into the columns created by the DataSource
        /// setter, so it must run after those columns exist. Each row's Tag holds its source
        /// DataRow or list object. All source rows are added; choosing which rows belong on a page
        /// is left to the caller.
        /// </summary>
        private void Bind()
        {
            this.dataGridView1.Rows.Clear();
            int irow = 0;
            // A DataSet uses its first table. A DataView uses its underlying Table, so Rows comes
            // from the whole table rather than from the view.
            DataTable tb = _DataSource as DataTable;
            if (_DataSource is DataSet)
            {
                DataSet ds = _DataSource as DataSet;
                if (_DataSource != null)
                {
                    tb = ds.Tables[0];
                }
            }
            else if (_DataSource is DataTable)
            {
                tb = _DataSource as DataTable;
            }
            else if (_DataSource is DataView)
            {
                DataView dv = _DataSource as DataView;
                tb = dv.Table;
            }
            if (tb != null)
            {
                int index = 0;
                foreach (DataRow row in tb.Rows)
                {
                    this.dataGridView1.Rows.Add();
                    // One style is created per row. Its alignment is overwritten column by column,
                    // so the row ends up with the alignment of the last column whose value was
                    // stored directly: right for decimal, centred otherwise.
                    DataGridViewCellStyle ctstyle = new DataGridViewCellStyle();
                    index++;
                    foreach (string ck in Columns.Keys)
                    {
                        string dk = ck;
                        // Every registered field must exist as a column in the table, because the
                        // DataRow indexer is read for each one.
                        object value = row[dk];
                        bool change = true;
                        // A Func replaces the value before it is stored. An Action receives the
                        // cell and the whole DataRow, and the default store, alignment and tooltip
                        // are skipped.
                        if (ColumnsSelftFuc[ck] != null)
                        {
                            if (ColumnsSelftFuc[ck] is Func<object, String>)
                            {
                                value = (ColumnsSelftFuc[ck] as Func<object, String>).Invoke(value);
                            }
                            else if (ColumnsSelftFuc[ck] is Action<DataGridViewCell, object>)
                            {
                                change = false;
                                (ColumnsSelftFuc[ck] as Action<DataGridViewCell, object>).Invoke(this.dataGridView1.Rows[irow].Cells[ck], row);
                            }
                        }
                        if (change)
                        {
                            if (value.GetType().Equals(typeof(decimal)))
                            {
                                ctstyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                            else
                            {
                                ctstyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            }
                            this.dataGridView1.Rows[irow].Cells[ck].Value = value;
                            // The tooltip shows the header text, a line break, then the value.
                            this.dataGridView1.Rows[irow].Cells[ck].ToolTipText = Columns[ck] + "：\n  " + value.ToString();
                        }
                    }
                    this.dataGridView1.Rows[irow].Tag = row;
                    this.dataGridView1.Rows[irow].Height = this.RowHeight;
                    this.dataGridView1.Rows[irow].DefaultCellStyle = ctstyle;
                    irow++;
                }
            }
            else if (_DataSource is IList)
            {
                IList objs = _DataSource as IList;

                if (objs != null)
                {
                    int index = 0;
                    Type type = null;
                    foreach (object obj in objs)
                    {
                        this.dataGridView1.Rows.Add();
                        if (type == null)
                        {
                            // Properties of every element are read through the first element's
                            // type, by name, using InvokeMember with GetProperty.
                            type = obj.GetType();
                        }
                        DataGridViewCellStyle style = new DataGridViewCellStyle();
                        index++;
                        foreach (string column in Columns.Keys)
                        {
                            var change = true;
                            if (ColumnsSelftFuc[column] != null)
                            {
                                if (ColumnsSelftFuc[column] is Func<object, String>)
                                {
                                    string t = column;
                                    // For list sources, a Func result is stored directly, without
                                    // the tooltip and without the alignment set in the default
                                    // path.
                                    object transValue = type.InvokeMember(t, System.Reflection.BindingFlags.GetProperty, null, obj, null);
                                    transValue = (ColumnsSelftFuc[column] as Func<object, String>).Invoke(transValue);
                                    this.dataGridView1.Rows[irow].Cells[column].Value = transValue;
                                    change = false;
                                }
                                else if (ColumnsSelftFuc[column] is Action<DataGridViewCell, object>)
                                {
                                    change = false;
                                    (ColumnsSelftFuc[column] as Action<DataGridViewCell, object>).Invoke(this.dataGridView1.Rows[irow].Cells[column], obj);

                                }
                            }
                            if (change)
                            {
                                string t = column;
                                object value = type.InvokeMember(t, System.Reflection.BindingFlags.GetProperty, null, obj, null);
                                this.dataGridView1.Rows[irow].Cells[column].Value = value;

                                if (value.GetType().Equals(typeof(decimal)))
                                {
                                    style.Alignment = DataGridViewContentAlignment.MiddleRight;
                                }
                                else
                                {
                                    style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                                }
                                this.dataGridView1.Rows[irow].Cells[column].ToolTipText = Columns[column] + "：\n  " + value.ToString();
                            }
                        }
                        this.dataGridView1.Rows[irow].Tag = obj;
                        this.dataGridView1.Rows[irow].Height = this.RowHeight;
                        this.dataGridView1.Rows[irow].DefaultCellStyle = style;
                        irow++;
                    }
                }
            }
            else
            {
                // A null source or any other type reaches this branch and throws.
                throw new Exception("DataSource只支DataTable、ILIST类型");
            }
            // The bar is refreshed after binding, so the current page index is clamped to the
            // present page count.
            InitPageBar();
        }

        /// <summary>
        /// Clamps the current page to the range 1..max(PageCount, 1), enables the buttons that can
        /// move, and updates both labels. For example, TotalRecords 0 gives page 1, all four
        /// buttons disabled and the label "0/0". Page 2 of 3 enables all four buttons.
        /// </summary>
        private void InitPageBar()
        {
            int pageCount = this.PageCount;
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
            if (_CurrentPageIndex >= pageCount)
            {
                btnLast.Enabled = false;
                btnNext.Enabled = false;
            }
            else
            {
                btnLast.Enabled = true;
                btnNext.Enabled = true;
            }
            if (_CurrentPageIndex == 1)
            {
                btnPrevFirst.Enabled = false;
                btnPrev.Enabled = false;
            }
            else
            {
                btnPrevFirst.Enabled = true;
                btnPrev.Enabled = true;
            }
            this.btnLast.Refresh();
            this.btnNext.Refresh();
            this.btnPrevFirst.Refresh();
            this.btnPrev.Refresh();

            this.lblPageNum.Text = (this.PageCount == 0 ? "0" : _CurrentPageIndex.ToString()) + "/" + PageCount.ToString();
            // MinusTotalRow drops one from the displayed count only; PageCount still uses the full
            // TotalRecords.
            this.lblRecordCount.Text = String.Format("当前查询结果：{0}条", MinusTotalRow ? (TotalRecords - 1) : TotalRecords);
        }

        //翻页的按钮
        private void ExDataGridViewButtonClick(object sender, EventArgs e)
        {
            if (sender.Equals(this.btnPrevFirst))
            {
                _CurrentPageIndex = 1;
            }
            else if (sender.Equals(this.btnPrev))
            {
                _CurrentPageIndex--;
            }
            else if (sender.Equals(this.btnNext))
            {
                _CurrentPageIndex++;
            }
            else if (sender.Equals(this.btnLast))
            {
                _CurrentPageIndex = this.PageCount;
            }
            // The bar is not refreshed here; setting TotalRecords or binding again calls
            // InitPageBar. The buttons are disabled at each end, which keeps the index from moving
            // past the ends.
            EventPagingArg inputArg = new EventPagingArg(_CurrentPageIndex);
            OnPagingEvent?.Invoke(this, inputArg);
        }
        #endregion

        object _DataSource = null;
        /// <summary>
        /// 绑定的列表数据源
        /// </summary>
        public object DataSource
        {
            // Write-only. It recreates the grid columns from the registrations, stores the source
            // and binds, so AddColumn calls must come before this assignment.
            set
            {
                this.dataGridView1.Columns.Clear();

                foreach (string k in Columns.Keys)
                {
                    this.dataGridView1.Columns.Add(k, Columns[k]);
                    // A positive width fixes the column; otherwise it auto-sizes to all its cells.
                    if (ColumnsWidth[k] > 0)
                    {
                        this.dataGridView1.Columns[k].Width = ColumnsWidth[k];
                    }
                    else
                    {
                        this.dataGridView1.Columns[k].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    }
                    // Sorting is turned off, because reordering rows would break the runs of equal
                    // values used by merge painting.
                    this.dataGridView1.Columns[k].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
                _DataSource = value;
                Bind();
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
        bool _ShowPrintMenu = true;
        /// <summary>
        /// Pairs of menu position and item that dataGridView1_MouseClick merges into the context
        /// menu.
        /// </summary>
        List<KeyValuePair<int, MenuItem>> customMenu = new List<KeyValuePair<int, MenuItem>>();
        /// <summary>
        /// Focuses the grid and selects the row remembered by dataGridView1_RowStateChanged again,
        /// if it still exists. For example, index 4 needs at least 5 rows.
        /// </summary>
        public void ReSelectRow()
        {
            dataGridView1.Focus();
            if (_currentSelectedIndex != -1 && dataGridView1.Rows.Count >= _currentSelectedIndex + 1)
            {
                dataGridView1.Rows[_currentSelectedIndex].Selected = true;
            }
        }

        #region Component Designer generated code

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.pnlPagingBar = new System.Windows.Forms.Panel();
            this.lblRecordCount = new DALLALIN.RMS.WinControls.ExLabel();
            this.lblPageNum = new DALLALIN.RMS.WinControls.ExLabel();
            this.btnPrevFirst = new System.Windows.Forms.Button();
            this.btnLast = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.pnlPagingBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(115)))), ((int)(((byte)(115)))));
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeight = 26;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.Location = new System.Drawing.Point(0, 3);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 26;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(622, 379);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dataGridView1_RowStateChanged);
            // 
            // pnlPagingBar
            // 
            this.pnlPagingBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPagingBar.BackColor = System.Drawing.Color.Transparent;
            this.pnlPagingBar.Controls.Add(this.lblRecordCount);
            this.pnlPagingBar.Controls.Add(this.lblPageNum);
            this.pnlPagingBar.Controls.Add(this.btnPrevFirst);
            this.pnlPagingBar.Controls.Add(this.btnLast);
            this.pnlPagingBar.Controls.Add(this.btnNext);
            this.pnlPagingBar.Controls.Add(this.btnPrev);
            this.pnlPagingBar.Location = new System.Drawing.Point(0, 388);
            this.pnlPagingBar.Name = "pnlPagingBar";
            this.pnlPagingBar.Size = new System.Drawing.Size(622, 27);
            this.pnlPagingBar.TabIndex = 4;
            // 
            // lblRecordCount
            // 
            this.lblRecordCount.AutoSize = true;
            this.lblRecordCount.Location = new System.Drawing.Point(0, 7);
            this.lblRecordCount.Name = "lblRecordCount";
            this.lblRecordCount.Size = new System.Drawing.Size(11, 12);
            this.lblRecordCount.TabIndex = 10;
            this.lblRecordCount.Text = "-";
            // 
            // lblPageNum
            // 
            this.lblPageNum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPageNum.BackColor = System.Drawing.Color.Transparent;
            this.lblPageNum.Location = new System.Drawing.Point(485, 1);
            this.lblPageNum.Name = "lblPageNum";
            this.lblPageNum.Size = new System.Drawing.Size(67, 25);
            this.lblPageNum.TabIndex = 9;
            this.lblPageNum.Text = "1/1";
            this.lblPageNum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnPrevFirst
            // 
            this.btnPrevFirst.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnPrevFirst.Enabled = false;
            this.btnPrevFirst.Location = new System.Drawing.Point(420, 1);
            this.btnPrevFirst.Name = "btnPrevFirst";
            this.btnPrevFirst.Size = new System.Drawing.Size(30, 25);
            this.btnPrevFirst.TabIndex = 5;
            this.btnPrevFirst.Text = "|<";
            this.btnPrevFirst.UseVisualStyleBackColor = true;
            this.btnPrevFirst.Click += new System.EventHandler(this.ExDataGridViewButtonClick);
            // 
            // btnLast
            // 
            this.btnLast.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnLast.Enabled = false;
            this.btnLast.Location = new System.Drawing.Point(589, 1);
            this.btnLast.Name = "btnLast";
            this.btnLast.Size = new System.Drawing.Size(30, 25);
            this.btnLast.TabIndex = 8;
            this.btnLast.Text = ">|";
            this.btnLast.UseVisualStyleBackColor = true;
            this.btnLast.Click += new System.EventHandler(this.ExDataGridViewButtonClick);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnNext.Enabled = false;
            this.btnNext.Location = new System.Drawing.Point(553, 1);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(30, 25);
            this.btnNext.TabIndex = 7;
            this.btnNext.Text = ">";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.ExDataGridViewButtonClick);
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnPrev.Enabled = false;
            this.btnPrev.Location = new System.Drawing.Point(456, 1);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(30, 25);
            this.btnPrev.TabIndex = 6;
            this.btnPrev.Text = "<";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.ExDataGridViewButtonClick);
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
            // ExDataGridView
            // 
            this.Controls.Add(this.pnlPagingBar);
            this.Controls.Add(this.dataGridView1);
            this.Name = "ExDataGridView";
            this.Size = new System.Drawing.Size(625, 418);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.pnlPagingBar.ResumeLayout(false);
            this.pnlPagingBar.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Records the index of the first selected row on every row state change, or -1 when no row
        /// is selected.
        /// </summary>
        private void dataGridView1_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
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
    }
}
