/*
 * Prints a BMDataGridView's rows as a table with a title block, column headers and a page-number
 * footer, splitting tables wider than the page into horizontal slices. Print clones the source
 * grid's settings into a private grid and passes its inner DataGridView to Print_DataGridView.
 * Print_DataGridView picks the visible named columns, wires the PrintDocument handlers and opens
 * the preview dialog. BeginPrint resets row and page counters and estimates the vertical page
 * count, and PrintPage draws every slice for one block of rows before moving on to the next block.
 * The layout caches pageAndCols, ColumnLefts, ColumnWidths and ColumnTypes persist between runs
 * until ResetPager clears them, and when StartPrint is set PrintPage outputs stored preview images
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMDataPrint
    {
        #region Declaration

        /// <summary>
        /// Preview dialog created once in the constructor with this instance; Print_DataGridView
        /// assigns printDoc to it and Dispose releases it.
        /// </summary>
        private BMPrintPreviewDialog ppvw;
        /// <summary>
        /// Shared format for cell and header text; its Alignment is overwritten before each draw,
        /// while the centred LineAlignment and ellipsis trimming set in BeginPrint stay fixed.
        /// </summary>
        StringFormat StrFormat;
        /// <summary>
        /// Single-line format used only for the text laid over combo-box cell images.
        /// </summary>
        StringFormat StrFormatComboBox;
        /// <summary>
        /// Off-screen controls created in BeginPrint and reused for every cell of their kind: each
        /// is resized, rendered to a bitmap, and the bitmap is drawn on the page.
        /// </summary>
        Button CellButton;
        CheckBox CellCheckBox;
        ComboBox CellComboBox;
        /// <summary>
        /// Sum of the selected columns' widths, recomputed in BeginPrint.
        /// </summary>
        int TotalWidth;
        /// <summary>
        /// Index of the first grid row of the current vertical page; reset to 0 in BeginPrint and
        /// advanced only after the last horizontal slice of that page is drawn.
        /// </summary>
        int RowPos;
        /// <summary>
        /// Running page number shown in the footer; starts at 1 in BeginPrint, grows by one per
        /// finished page, and is copied to VerticalPages in EndPrint.
        /// </summary>
        int PageNo;
        /// <summary>
        /// Height of the row being drawn, reused for the cell rectangles and the page-overflow
        /// test.
        /// </summary>
        int CellHeight;
        string _title;
        string _subTitle;
        /// <summary>
        /// Private grid built by Print; all layout and event code reads this field, not the grid
        /// passed to Print_DataGridView.
        /// </summary>
        BMDataGridView dgv;
        /// <summary>
        /// 表头高度
        /// </summary>
        private int HeaderHeight;
        /// <summary>
        /// 打印次数
        /// </summary>
        int printCounter;
        /// <summary>
        /// 临时行数
        /// </summary>
        int tempRow = 0;
        /// <summary>
        /// 打印行数计数
        /// </summary>
        int rowCounter = 0;

        /// <summary>
        /// 获取 或  设置一个值表示是否开始打印
        /// </summary>
        public bool StartPrint { get; set; }
        #endregion

        #region 纸张属性(设置打印列，分页)
        
        /// <summary>
        /// 设置打印列坐标X(Key:列名,Value:列x坐标）
        /// </summary>
        private Dictionary<string, int> ColumnLefts = new Dictionary<string, int>();
        /// <summary>
        /// 设置打印列宽(Key:列名,Value:列宽)
        /// </summary>
        private Dictionary<string, int> ColumnWidths = new Dictionary<string, int>();
        /// <summary>
        /// 设置打印列的dataType(Key:列名,Value:列类变量）
        /// </summary>
        private Dictionary<string, Type> ColumnTypes = new Dictionary<string, Type>();
        

        /// <summary>
        /// 打印文档
        /// </summary>
        private PrintDocument printDoc = new PrintDocument();
        /// <summary>
        /// 选中打印的列名列表
        /// </summary>
        private List<string> SelectedColumns = new List<string>();

        /// <summary>
        /// 页数
        /// </summary>
        private int _totalPages = 1;
        /// <summary>
        /// 打印垂直页数(提供页码控制)
        /// </summary>
        private int _verticalPages = 1;
        /// <summary>
        /// 获取总垂直页数
        /// </summary>
        public int VerticalPages
        {
            get { return _verticalPages; }
            set
            { _verticalPages = value; }
        }
        /// <summary>
        /// 水平打印页数(提供页码控制)
        /// </summary>
        public int HorizontalPages { get; set; }
        #endregion

        #region 预览
        /// <summary>
        /// 获取 或 设置 预览页数信息 
        /// </summary>
        public PreviewPageInfo[] PreviewPages { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// 初始化BMDataPrint
        /// </summary>
        public BMDataPrint()
        {
            VerticalPages = 1;
            HorizontalPages = 1;
            // Default face and size for all printed text; bold variants for the title and bold
            // cells are derived from it.
            PrintFont = new Font("微软雅黑", 9.25f);
            // Created once per instance and reused by every Print call.
            ppvw = new BMPrintPreviewDialog(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// 设置打印字体
        /// </summary>
        public Font PrintFont { get; set; }
        #endregion

        #region 打印
        /// <summary>
        /// 调用打印方法
        /// </summary>
        /// <param name="_dgv">表格控件</param>
        /// <param name="title">打印标题</param>
        public void Print(BMDataGridView _dgv, object dataSource, string title, string subTitle)
        {
            // Null titles become empty strings so the header code always measures and draws a
            // string.
            _title = title;
            _subTitle = subTitle;

            if (_title == null)
            {
                _title = string.Empty;
            }
            if (_subTitle == null)
            {
                _subTitle = string.Empty;
            }

            // Each call prints from a new BMDataGridView fed with dataSource; the source grid's
            // other settings are assigned to it as they are.
            dgv = new BMDataGridView();
            dgv.MinusTotal = _dgv.MinusTotal;
            Dictionary<string, DataGridViewColumn> _ColumnsType = new Dictionary<string, DataGridViewColumn>();
            foreach (string k in _dgv.ColumnsType.Keys)
            {
                // Column definitions are cloned one by one, so the print grid gets its own column
                // objects for each ColumnsType entry.
                _ColumnsType.Add(k, (DataGridViewColumn)_dgv.ColumnsType[k].Clone());
            }
            dgv.IsShowRowNum = _dgv.IsShowRowNum;
            dgv.ColumnsType = _ColumnsType;
            dgv.Columns = _dgv.Columns;
            dgv.ColumnsWidth = _dgv.ColumnsWidth;
            dgv.ColumnsSelftFuc = _dgv.ColumnsSelftFuc;
            dgv.dataGridView1.ColumnHeadersDefaultCellStyle = _dgv.dataGridView1.ColumnHeadersDefaultCellStyle;
            dgv.SpanColumns = _dgv.SpanColumns;
            dgv.DataSource = dataSource;

            //调整打印宽度与表格宽度一致
            foreach (DataGridViewColumn col in _dgv.dataGridView1.Columns)
            {
                // Widths are matched by column name; columns present in only one grid keep their
                // own width.
                if (dgv.dataGridView1.Columns.Contains(col.Name))
                {
                    dgv.dataGridView1.Columns[col.Name].Width = col.Width;
                    // The whole grid's DefaultCellStyle is replaced on each match, so the grid
                    // ends with the style of the last matching column.
                    dgv.dataGridView1.DefaultCellStyle = col.DefaultCellStyle;//加列样式定义
                }
            }
            // Only the inner DataGridView is passed on; the event handlers read it back through
            // the dgv field.
            Print_DataGridView(dgv.dataGridView1);

        }

        /// <summary>
        /// 打印BMDataGridView
        /// </summary>
        public void Print_DataGridView(DataGridView dgv)
        {
            try
            {
                //4.5 寻找选中打印的列 从datagridView里面  
                Dictionary<string, string> dataColumns = new Dictionary<string, string>();
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    //列名为空的列不打印
                    if (col.Visible && !string.IsNullOrWhiteSpace(col.Name.Trim()))
                    {
                        dataColumns.Add(col.Name, col.HeaderText);
                    }
                }
                // The keys are the column names; a repeated name makes Add throw, which the catch
                // below reports in a message box without opening the preview.
                SelectedColumns = dataColumns.Keys.ToList<string>();
                // Margins are in hundredths of an inch: 20 on three sides and 60 at the bottom,
                // leaving room for the footer that DrawFooter writes 10 units below the margin
                // bounds.
                printDoc.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(20, 20, 20, 60);
                ppvw.Document = printDoc;

                // Add a BeginPrint event handler to initialize several variables
                printDoc.BeginPrint -= new PrintEventHandler(PrintDoc_BeginPrint);
                printDoc.BeginPrint += new PrintEventHandler(PrintDoc_BeginPrint);
                // Each handler is removed before it is added, so repeated calls attach it once.
                printDoc.PrintPage -= new PrintPageEventHandler(PrintDoc_PrintPage);
                printDoc.PrintPage += new PrintPageEventHandler(PrintDoc_PrintPage);
                printDoc.EndPrint -= new PrintEventHandler(printDoc_EndPrint);
                printDoc.EndPrint += new PrintEventHandler(printDoc_EndPrint);

                // ShowDialog blocks until the preview is closed.
                ppvw.ShowDialog();
            }
            catch (Exception er)
            {
                // Setup or dialog exceptions are shown to the user and not rethrown, so the caller
                // returns normally.
                MessageBox.Show(er.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// After a StartPrint run this only clears the flag; after a layout run it stores PageNo as
        /// VerticalPages and passes the page count and a one-row grid HorizontalPages wide to the
        /// preview control.
        /// </summary>
        void printDoc_EndPrint(object sender, PrintEventArgs e)
        {
            if (StartPrint)
            {
                StartPrint = false;
                return;
            }
            StartPrint = false;
            // PageNo counts every page drawn, horizontal slices included, so VerticalPages here
            // receives the total page count.
            VerticalPages = PageNo;

            ppvw.previewControl.TotalPage = PageNo;
            ppvw.previewControl.Columns = HorizontalPages;
            ppvw.previewControl.Rows = 1;
            ppvw.previewControl.StartPage = 0;
            ppvw.StartPageChanged();
        }

        /// <summary>
        /// Printing events
        /// </summary>
        private void PrintDoc_BeginPrint(object sender, PrintEventArgs e)
        {
            try
            {
                // In StartPrint mode the grid layout state is left untouched, because only the
                // stored preview images and page numbers drive the output.
                if (!StartPrint)
                {
                    // Initialize StrFormat. 
                    StrFormat = new StringFormat();
                    StrFormat.Alignment = StringAlignment.Near;
                    StrFormat.LineAlignment = StringAlignment.Center;
                    StrFormat.Trimming = StringTrimming.EllipsisCharacter;

                    // Initialize StrFormatComboBox. // 
                    StrFormatComboBox = new StringFormat();
                    StrFormatComboBox.LineAlignment = StringAlignment.Center;
                    StrFormatComboBox.FormatFlags = StringFormatFlags.NoWrap;
                    StrFormatComboBox.Trimming = StringTrimming.EllipsisCharacter;

                    // Initialize the cell height. 
                    CellHeight = 0;
                    CellButton = new Button();
                    CellCheckBox = new CheckBox();
                    CellComboBox = new ComboBox();

                    // Calculate the total width of the grid. // 
                    TotalWidth = 0;
                    foreach (DataGridViewColumn GridCol in dgv.dataGridView1.Columns)
                    {
                        if (SelectedColumns.Contains(GridCol.Name))
                        {
                            TotalWidth += GridCol.Width;
                        }
                    }
                    // Set PageNo to 1. 
                    PageNo = 1;

                    // Set RowPos to 0. 
                    RowPos = 0;

                    // Calculate the no of pages by calling "CalculatePageNo" function
                    this.CalculatePageNo();
                }
                else
                {
                    // The document name becomes the number of pages queued in PrintPages;
                    // PrintPages must be set before a StartPrint run, or reading Count throws and
                    // the catch reports it.
                    printDoc.DocumentName = PrintPages.Count.ToString();
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// This funciton is to calculate the number of pages. 自动计算页码
        /// </summary>
        void CalculatePageNo()
        {
            //临时页数
            int TmpPage = 0;
            // Bounds and margins come from DefaultPageSettings rather than the per-page settings
            // given to PrintPage, so this count is an estimate made before any page is laid out.
            Rectangle r = printDoc.DefaultPageSettings.Bounds;

            // margins set by the uses
            Margins M = printDoc.DefaultPageSettings.Margins;

            // physical margins
            Rectangle relativeMargins = new Rectangle(M.Left, M.Top, r.Width - M.Left - M.Right, r.Height - M.Top - M.Bottom);

            if (relativeMargins.Width < GetMaxColumnWidth())
            {
                TmpPage = 0;
            }
            if (relativeMargins.Height < 0 || relativeMargins.Height <= dgv.dataGridView1.ColumnHeadersHeight * 2)
            {
                TmpPage = 0;
            }

            //Find out the total of rows to be printed.
            int TotalRows = dgv.dataGridView1.Rows.Count;

            //If Last Row of DataGridView is (New Empty Row) - it will be avoided
            if (TotalRows > 0 && dgv.dataGridView1.Rows[TotalRows - 1].IsNewRow)
            {
                TotalRows--;
            }
            TmpPage = 0;
            //declare variables used for calculation
            int CurrentRow = 0;
            int posRow = 0;
            int limitRow = 0;
            int rowHeight = 0;
            bool firstPage = true;

            //Loop until all rows processed.
            while (CurrentRow < TotalRows)
            {
                //Increase the page counter
                if (firstPage)
                {
                    posRow = relativeMargins.Top;
                    // GetHeaderHeight measures the column header band itself, so the result
                    // does not depend on the HeaderHeight field set later during PrintPage.
                    posRow += GetHeaderHeight(relativeMargins);
                    firstPage = false;
                }

                DataGridViewRow GridRow = dgv.dataGridView1.Rows[CurrentRow];
                if (GridRow.IsNewRow)
                {
                    tempRow++;
                    continue;
                }
                posRow += GridRow.Height;
                // rowHeight keeps the row just added, standing in for the next row's height in the
                // overflow test.
                rowHeight = GridRow.Height;
                CurrentRow++;

                // A page ends when another row of the same height would reach the bottom margin.
                // Example: top 20, printable height 1000, header 100, rows 25 high: posRow starts
                // at 120, after 35 rows 995 + 25 reaches 1020, so 80 rows give pages of 35, 35 and
                // 10.
                if ((posRow + rowHeight) >= (relativeMargins.Height + relativeMargins.Top))
                {
                    //Increase the page count
                    TmpPage++;

                    //Set the current posRow to Top Margin
                    posRow = 0;

                    //Treat this Row as the first row in the next page as well.
                    firstPage = true;
                }
            }
            // Counts the last, partly filled page; with no rows the loop never runs and the total
            // is 1.
            TmpPage++;

            // /Return the no of pages assign to _totalpage
            _totalPages = TmpPage;
        }

        /// <summary>
        /// 纸张物理边界组
        /// </summary>
        public List<int> PrintPages { get; set; }
        /// <summary>
        /// The PrintPage event handler. 打印每一页
        /// </summary>
        private void PrintDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // StartPrint mode: each call outputs one stored preview image whose 1-based page
            // number is still in PrintPages, removes that number, and requests another page while
            // numbers remain.
            if (StartPrint)
            {
                if (PreviewPages != null && PreviewPages.Length > 0)
                {
                    for (int i = 0; i < PreviewPages.Length; i++)
                    {
                        if (PrintPages.Contains(i + 1))
                        {
                            // Images are drawn at the page origin at their own size, not fitted to
                            // the margins.
                            e.Graphics.DrawImage(PreviewPages[i].Image, new Point(0, 0));
                            PrintPages.Remove(i + 1);
                            if (PrintPages.Count > 0)
                            {
                                e.HasMorePages = true;
                                return;
                            }
                        }
                    }
                }
                return;
            }

            // PrintPageEvent 开始打印事件
            int tmpTop = e.MarginBounds.Top;

            int TotalRows = dgv.dataGridView1.Rows.Count;

            // 验证纸张是否大小小于数据表列最宽度或物理边界小于纸张头部高度
            if (e.MarginBounds.Width < GetMaxColumnWidth() || e.MarginBounds.Height < 0 || e.MarginBounds.Height <= dgv.dataGridView1.ColumnHeadersHeight * 2)
            {
                // If the page is too narrow for the widest selected column or too short for twice
                // the header row, nothing is drawn and HasMorePages stays false, so the document
                // ends with an empty page.
                return;
            }

            //If Last Row of DataGridView is (New Empty Row) - it will be avoided
            if (TotalRows > 0 && dgv.dataGridView1.Rows[TotalRows - 1].IsNewRow)
            {
                TotalRows--;
            }

            try
            {
                //计算纸张头部标题信息
                if (pageAndCols.Count == 0)
                {
                    // Column slices, their x positions and the header height are computed on the
                    // first page of a run and reused until ResetPager clears pageAndCols.
                    this.CalculatePaperColumnProperty(e);
                }

                HorizontalPages = pageAndCols.Count;

                //计数打印次数
                printCounter++;

                // printCounter is the 1-based slice key into pageAndCols and pageSpan. BeginPrint
                // does not reset it, so a new run arrives here past HorizontalPages and is wrapped
                // back to 1 while RowPos is 0.
                if (printCounter > HorizontalPages)
                {
                    // If every row has already been printed, the document ends here.
                    if (RowPos >= TotalRows)
                    {
                        e.HasMorePages = false;
                        return;
                    }

                    printCounter = 1;

                }
                if (printCounter <= HorizontalPages)
                {
                    //循环换行打印
                    tempRow = RowPos;

                    // Every slice of the same vertical page starts at RowPos and redraws the same
                    // rows with only its own columns; rowCounter counts how many of them fit.
                    rowCounter = 0;
                    tmpTop = e.MarginBounds.Top;
                    // Draws the title block and this slice's column headers, moving tmpTop below
                    // them.
                    DrawPrintHeader(e, ref tmpTop);
                    while (tempRow <= dgv.dataGridView1.Rows.Count - 1)
                    {

                        DataGridViewRow GridRow = dgv.dataGridView1.Rows[tempRow];
                        if (GridRow.IsNewRow)
                        {
                            tempRow++;
                            continue;
                        }
                        // endRow used to go from page to another
                        CellHeight = GridRow.Height;
                        // The row does not fit above the bottom margin, so the page is closed with
                        // a footer before the row is drawn.
                        if (tmpTop + CellHeight >= e.MarginBounds.Height + e.MarginBounds.Top)
                        {

                            DrawFooter(e);

                            PageNo++;
                            // Only the last slice advances RowPos, by the rows it drew, so every
                            // slice of the next vertical page starts at the same row; earlier
                            // slices leave RowPos so the next slice redraws these rows.
                            if (printCounter == HorizontalPages)
                            {
                                //如果打印次数等于水平页数，则重新打印
                                if (tempRow >= TotalRows)
                                {
                                    PageNo--;
                                    e.HasMorePages = false;

                                    return;
                                }
                                RowPos += rowCounter;
                            }
                            //如果没有打印完，则打印下一页
                            e.HasMorePages = true;
                            return;

                        }
                        int tmpCellCount = 0;
                        //循环单元格
                        foreach (DataGridViewCell dcell in GridRow.Cells)
                        {
                            DataGridViewColumn column = dcell.OwningColumn;
                            // Columns outside the selection never print.
                            if (!SelectedColumns.Contains(column.Name))
                            {
                                continue;
                            }
                            //判断打印列是否符合该页列，否则跳过
                            if (!pageAndCols[printCounter].Contains(column.Name))
                                continue;

                            // The cell kind is chosen by the column class name recorded in
                            // CalculatePaperColumnProperty; subclasses of these column types have
                            // other names and fall through to the text branch.
                            if (ColumnTypes[column.Name].Name == "DataGridViewButtonColumn")
                            {
                                StrFormat.Alignment = GetContentStyleAlignment(dcell.Style.Alignment);
                                CellButton.Text = dcell.Value == null ? string.Empty : dcell.Value.ToString();
                                // The button is sized to the cell and rendered with the cell text,
                                // so its look comes from the WinForms control rather than the grid
                                // style.
                                CellButton.Size = new Size(ColumnWidths[column.Name], CellHeight);
                                Bitmap bmp = new Bitmap(CellButton.Width, CellButton.Height);
                                CellButton.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                                e.Graphics.DrawImage(bmp, new Point(ColumnLefts[column.Name], tmpTop));
                            }
                            else if (ColumnTypes[column.Name].Name == "DataGridViewCheckBoxColumn")
                            {
                                StrFormat.Alignment = GetContentStyleAlignment(dcell.Style.Alignment);
                                // The box keeps a fixed 14 by 14 size and is centred on a white
                                // bitmap of the cell's size; in an 80 by 22 cell it is drawn at
                                // offset (33, 4).
                                CellCheckBox.Size = new Size(14, 14);
                                // A null or non-bool value is drawn unchecked.
                                CellCheckBox.Checked = dcell.Value is bool && (bool)dcell.Value;
                                Bitmap bmp = new Bitmap(ColumnWidths[column.Name], CellHeight);
                                Graphics g = Graphics.FromImage(bmp);
                                g.FillRectangle(Brushes.White, new Rectangle(0, 0, bmp.Width, bmp.Height));
                                CellCheckBox.DrawToBitmap(bmp, new Rectangle((bmp.Width - CellCheckBox.Width) / 2, (bmp.Height - CellCheckBox.Height) / 2, CellCheckBox.Width, CellCheckBox.Height));
                                e.Graphics.DrawImage(bmp, new Point(ColumnLefts[column.Name], tmpTop));
                            }
                            else if (ColumnTypes[column.Name].Name == "DataGridViewComboBoxColumn")
                            {
                                StrFormat.Alignment = GetContentStyleAlignment(dcell.Style.Alignment);
                                // The empty combo-box control is rendered as the background, then
                                // the value text is drawn over it, stopping 16 units short of the
                                // cell's right edge.
                                CellComboBox.Size = new Size(ColumnWidths[column.Name], CellHeight);
                                Bitmap bmp = new Bitmap(CellComboBox.Width, CellComboBox.Height);
                                CellComboBox.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                                e.Graphics.DrawImage(bmp, new Point(ColumnLefts[column.Name], tmpTop));
                                e.Graphics.DrawString(dcell.Value == null ? string.Empty : dcell.Value.ToString(), PrintFont, new SolidBrush(dcell.InheritedStyle.ForeColor), new RectangleF(ColumnLefts[column.Name] + 1, tmpTop, ColumnWidths[column.Name] - 16, CellHeight), StrFormatComboBox);
                            }
                            else if (ColumnTypes[column.Name].Name == "DataGridViewImageColumn")
                            {
                                StrFormat.Alignment = GetContentStyleAlignment(dcell.Style.Alignment);

                                Rectangle cellRect = new Rectangle(ColumnLefts[column.Name], tmpTop, ColumnWidths[column.Name], CellHeight);

                                // FormattedValue must be an Image here; the picture keeps its own
                                // size and is centred, so a 16 by 16 image in a 60 by 24 cell
                                // lands 22 right and 4 down from the cell corner.
                                var imageSize = ((Image)dcell.FormattedValue).Size;
                                e.Graphics.DrawImage(((Image)dcell.FormattedValue), new Rectangle(ColumnLefts[column.Name] + (cellRect.Width - imageSize.Width) / 2, tmpTop + (cellRect.Height - imageSize.Height) / 2, ((Image)dcell.FormattedValue).Width, ((Image)dcell.FormattedValue).Height));
                            }
                            else
                            {
                                StrFormat.Alignment = GetContentStyleAlignment(dcell.Style.Alignment);
                                Font pfont = PrintFont;
                                // Bold comes only from the cell's own Style.Font, not from
                                // inherited styles; face and size always come from PrintFont.
                                if (dcell.Value != null && dcell.Style.Font != null && dcell.Style.Font.Bold)
                                {
                                    pfont = new Font(PrintFont.Name, PrintFont.Size, FontStyle.Bold);
                                }
                                // Text is trimmed to the cell with an ellipsis by StrFormat; an
                                // empty cell draws an empty string.
                                e.Graphics.DrawString(dcell.Value == null ? string.Empty : dcell.Value.ToString(), pfont, new SolidBrush(dcell.InheritedStyle.ForeColor), new RectangleF(ColumnLefts[column.Name], tmpTop, ColumnWidths[column.Name], CellHeight), StrFormat);
                            }

                            // Every printed cell, whatever its kind, gets a black border.
                            e.Graphics.DrawRectangle(Pens.Black, new Rectangle(ColumnLefts[column.Name], tmpTop, ColumnWidths[column.Name], CellHeight));
                            tmpCellCount++;
                        }
                        //打印一行结束，则增加行的y轴值
                        tmpTop = tmpTop + CellHeight;
                        rowCounter++;
                        tempRow++;
                    }

                    // All remaining rows fit on this page: add the footer, then either end after
                    // the last slice or go on to the next slice of the same rows.
                    DrawFooter(e);

                    if (printCounter == HorizontalPages)
                    {
                        e.HasMorePages = false;
                    }
                    else
                    {
                        PageNo++;
                        e.HasMorePages = true;
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region 水平分列计算
        /// <summary>
        /// 水平分列计算
        /// </summary>
        /// <param name="e"></param>
        private void CalculatePaperColumnProperty(PrintPageEventArgs e)
        {
            // Splits the selected columns, in column order, into page slices by cumulative width
            // and records each column's x position within its slice. Example with margin width 500
            // and widths 200, 200 and 150: the first two fill slice 1 at left+0 and left+200, and
            // the third raises the sum to 550, so it opens slice 2 at the left margin.
            int tmpLeft = e.MarginBounds.Left;
            int striderWith = 0;
            int pageNum = 1;
            // Measured with the printer's Graphics; DrawPrintHeader replaces this value with 42
            // when span columns exist.
            HeaderHeight = MeasureColumnHeaderHeight(e.Graphics);
            foreach (DataGridViewColumn col in dgv.dataGridView1.Columns)
            {
                if (SelectedColumns.Contains(col.Name))
                {
                    striderWith += col.Width;

                    // Reaching exactly the margin width also starts a new slice, and the column
                    // that overflows begins the new slice's running width.
                    if (striderWith >= e.MarginBounds.Width)
                    {
                        pageNum++;
                        striderWith = col.Width;
                        tmpLeft = e.MarginBounds.Left;
                        pageAndCols.Add(pageNum, new List<string>() { col.Name });
                    }
                    else
                    {
                        if (!pageAndCols.ContainsKey(pageNum))
                        {
                            pageAndCols.Add(pageNum, new List<string>() { col.Name });
                        }
                        else
                        {
                            pageAndCols[pageNum].Add(col.Name);
                        }
                    }
                    // Positions, widths and types are only added and never replaced, so they keep
                    // the first run's values until ResetPager clears them.
                    if (!ColumnLefts.ContainsKey(col.Name))
                    {
                        ColumnLefts.Add(col.Name, tmpLeft);
                    }
                    if (!ColumnWidths.ContainsKey(col.Name))
                    {
                        ColumnWidths.Add(col.Name, col.Width);
                    }
                    if (!ColumnTypes.ContainsKey(col.Name))
                    {
                        ColumnTypes.Add(col.Name, col.GetType());
                    }
                    tmpLeft += col.Width;
                }
            }

            // Span headers are assigned per slice using column indexes, with EndColumnIndex one
            // past the last covered column, which is how DrawPrintHeader reads them.
            if (dgv.SpanColumns != null && dgv.SpanColumns.Count > 0)
            {
                pageSpan.Clear();
                foreach (int k in pageAndCols.Keys)
                {
                    List<string> cl = pageAndCols[k];
                    int startIndex = dgv.dataGridView1.Columns[cl[0]].Index;
                    int endIndex = dgv.dataGridView1.Columns[cl[cl.Count - 1]].Index;
                    pageSpan.Add(k, new List<SpanColumnInfo>());
                    foreach (SpanColumnInfo info in dgv.SpanColumns)
                    {
                        // Spans are copied into new SpanColumnInfo objects, so the grid's own
                        // entries are never changed; a span lying wholly within the slice's index
                        // range keeps both ends.
                        if (startIndex <= info.StartColumnIndex && endIndex >= info.EndColumnIndex)
                        {
                            //包含
                            SpanColumnInfo inf = new SpanColumnInfo();
                            inf.Dock = info.Dock;
                            inf.StartColumnIndex = info.StartColumnIndex;
                            inf.EndColumnIndex = info.EndColumnIndex;
                            inf.HeaderText = info.HeaderText;
                            pageSpan[k].Add(inf);
                        }
                        else if (startIndex >= info.StartColumnIndex && endIndex > info.EndColumnIndex && startIndex <= info.EndColumnIndex)
                        {
                            //交集 后包含
                            SpanColumnInfo inf = new SpanColumnInfo();
                            inf.Dock = info.Dock;
                            // A span starting before the slice and ending inside it is clipped to
                            // begin at the slice's first column.
                            inf.StartColumnIndex = startIndex;
                            inf.EndColumnIndex = info.EndColumnIndex;
                            inf.HeaderText = info.HeaderText;
                            pageSpan[k].Add(inf);
                        }
                        else if (startIndex <= info.StartColumnIndex && endIndex <= info.EndColumnIndex && endIndex >= startIndex)
                        {
                            //交集 前包含

                            SpanColumnInfo inf = new SpanColumnInfo();
                            inf.Dock = info.Dock;
                            inf.StartColumnIndex = info.StartColumnIndex;
                            // A span starting at or after the slice's first column and running
                            // past its last column is clipped to end one past that last column.
                            inf.EndColumnIndex = endIndex + 1;
                            inf.HeaderText = info.HeaderText;
                            pageSpan[k].Add(inf);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 页码对应指定的列
        /// </summary>
        private Dictionary<int, List<string>> pageAndCols = new Dictionary<int, List<string>>();
        #endregion

        #region 纸张生成头部
        /// <summary>
        /// DrawPrintHeader
        /// </summary>
        /// <param name="e"></param>
        /// <param name="tmpTop"></param>
        private void DrawPrintHeader(PrintPageEventArgs e, ref int tmpTop)
        {
            //1.写表头名
            string s = _title;
            // The title is measured in the regular PrintFont but drawn bold, and is centred within
            // the margin width using that measurement.
            var _size = e.Graphics.MeasureString(s, PrintFont, e.MarginBounds.Width);
            Font font = new Font(PrintFont.FontFamily, PrintFont.Size, FontStyle.Bold);
            e.Graphics.DrawString(s, font, Brushes.Black, e.MarginBounds.Left + (e.MarginBounds.Width - _size.Width) / 2, tmpTop);
            // The title takes one line; subtitle, creator and time then share the next line,
            // placed left, centre and right.
            tmpTop = tmpTop + (int)_size.Height;

            //2.写副标题和制表人信息
            s = _subTitle;
            _size = e.Graphics.MeasureString(s, PrintFont, e.MarginBounds.Width);
            e.Graphics.DrawString(s, PrintFont, Brushes.Black, e.MarginBounds.Left, tmpTop);

            s = string.Format("制表人：{0}", ServiceContext.Current.User.LoginName);
            _size = e.Graphics.MeasureString(s, PrintFont, e.MarginBounds.Width);
            e.Graphics.DrawString(s, PrintFont, Brushes.Black, e.MarginBounds.Left + (e.MarginBounds.Width - _size.Width) / 2, tmpTop);

            //3.写打印时间
            s = "制表时间：{0}";
            // The time comes from RMSDateTime.Now, formatted as yyyy-MM-dd HH:mm:ss and placed 10
            // units in from the right margin.
            DateTime currentDate = RMSDateTime.Now;
            s = string.Format(s, currentDate.ToString("yyyy-MM-dd HH:mm:ss"));
            _size = e.Graphics.MeasureString(s, PrintFont, e.MarginBounds.Width);
            e.Graphics.DrawString(s, PrintFont, Brushes.Black, e.MarginBounds.Left + e.MarginBounds.Width - _size.Width - 10f, tmpTop);
            // Only the time string's height advances tmpTop for the shared line, and the extra 4
            // adds a gap before the header band.
            tmpTop = tmpTop + (int)_size.Height;

            tmpTop = tmpTop + 4;

            //写列头
            foreach (DataGridViewColumn col in dgv.dataGridView1.Columns)
            {
                // Only columns in the current slice get header cells, at the x positions stored
                // for that slice.
                if (SelectedColumns.Contains(col.Name) && pageAndCols[printCounter].Contains(col.Name))
                {
                    if (dgv.SpanColumns != null && dgv.SpanColumns.Count > 0)
                    {
                        // With any span columns the band is fixed at 42: a 20-unit top row for
                        // span captions and 22 units for the column names.
                        HeaderHeight = 42;
                    }

                    SpanColumnInfo sp = null;
                    if (pageSpan != null && pageSpan.Count > 0)
                    {
                        // A column belongs to the span whose range [StartColumnIndex,
                        // EndColumnIndex) contains its index within this slice; pageSpan is only
                        // filled when the grid has span columns.
                        sp = pageSpan[printCounter].Find(o => { return o.StartColumnIndex <= col.Index && o.EndColumnIndex > col.Index; });
                    }
                    if (sp == null)
                    {
                        //第一行标题-主标题
                        e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), new Rectangle(ColumnLefts[col.Name], tmpTop, ColumnWidths[col.Name], HeaderHeight));
                        e.Graphics.DrawRectangle(Pens.Black, new Rectangle(ColumnLefts[col.Name], tmpTop, ColumnWidths[col.Name], HeaderHeight));
                        StrFormat.Alignment = GetContentStyleAlignment(dgv.dataGridView1.ColumnHeadersDefaultCellStyle.Alignment);
                        e.Graphics.DrawString(col.HeaderText, PrintFont, new SolidBrush(col.InheritedStyle.ForeColor), new RectangleF(ColumnLefts[col.Name], tmpTop, ColumnWidths[col.Name], HeaderHeight), StrFormat);
                    }
                    else
                    {
                        //第二行标题-子标题
                        int h = 20;
                        // Spanned columns draw their own name in the lower part of the band, below
                        // the 20-unit caption row.
                        e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), new Rectangle(ColumnLefts[col.Name], tmpTop + h, ColumnWidths[col.Name], HeaderHeight - h));
                        e.Graphics.DrawRectangle(Pens.Black, new Rectangle(ColumnLefts[col.Name], tmpTop + h, ColumnWidths[col.Name], HeaderHeight - h));
                        StrFormat.Alignment = GetContentStyleAlignment(dgv.dataGridView1.ColumnHeadersDefaultCellStyle.Alignment);
                        e.Graphics.DrawString(col.HeaderText, PrintFont, new SolidBrush(col.InheritedStyle.ForeColor), new RectangleF(ColumnLefts[col.Name], tmpTop + h, ColumnWidths[col.Name], HeaderHeight - h), StrFormat);
                        // The span caption is drawn once, at the span's last column in this slice,
                        // across the summed widths of all its columns from the start column's left
                        // edge; columns of 80 and 70 give one 150-wide caption cell.
                        if (sp.EndColumnIndex - 1 == col.Index)
                        {
                            //第一行标题-主标题
                            int tempColumnTotalWith = 0;  //这个列的总数
                            string startColName = string.Empty;
                            foreach (DataGridViewColumn tempCol in dgv.dataGridView1.Columns)
                            {
                                if (sp.StartColumnIndex <= tempCol.Index && sp.EndColumnIndex > tempCol.Index)
                                {
                                    if (sp.StartColumnIndex == tempCol.Index)
                                    {
                                        startColName = tempCol.Name;
                                    }

                                    tempColumnTotalWith += ColumnWidths[tempCol.Name];
                                }
                            }
                            e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), new Rectangle(ColumnLefts[startColName], tmpTop, tempColumnTotalWith, h));
                            e.Graphics.DrawRectangle(Pens.Black, new Rectangle(ColumnLefts[startColName], tmpTop, tempColumnTotalWith, h));
                            StrFormat.Alignment = GetContentStyleAlignment(dgv.dataGridView1.ColumnHeadersDefaultCellStyle.Alignment);

                            e.Graphics.DrawString(sp.HeaderText, PrintFont, new SolidBrush(col.InheritedStyle.ForeColor), new RectangleF(ColumnLefts[startColName], tmpTop, tempColumnTotalWith, h), StrFormat);
                        }
                    }
                }
            }

            //表头线条画出
            tmpTop = tmpTop + HeaderHeight;
        }
        /// <summary>
        /// 获取表体头部高度
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        private int GetHeaderHeight(Rectangle r)
        {
            // Adds up the same vertical space DrawPrintHeader uses (title line, the shared
            // subtitle/creator/time line, 4 units and the column header band), measured with the
            // grid control's Graphics rather than the printer's.
            int height = 0;
            var graphics = dgv.CreateGraphics();
            SizeF size = graphics.MeasureString(_title, PrintFont, r.Width);
            height += (int)size.Height;
            size = graphics.MeasureString(_subTitle, PrintFont, r.Width);
            string s = string.Format("制表人：{0}", ServiceContext.Current.User.UserName);
            size = graphics.MeasureString(s, PrintFont, r.Width);
            height += (int)size.Height;
            height += 4;

            //列头高度
            int colHeaderHeight = dgv.SpanColumns != null && dgv.SpanColumns.Count > 0 ? 42 : MeasureColumnHeaderHeight(graphics);
            height += colHeaderHeight;
            graphics.Dispose();
            return height;
        }

        /// <summary>
        /// Returns the tallest header of the selected columns, each wrapped to its column's width,
        /// plus 11, or 0 when no column is selected.
        /// </summary>
        private int MeasureColumnHeaderHeight(Graphics g)
        {
            int height = 0;
            foreach (DataGridViewColumn col in dgv.dataGridView1.Columns)
            {
                if (SelectedColumns.Contains(col.Name))
                {
                    // Each header is wrapped to its column width, so a long name in a narrow
                    // column measures as several lines and sets the band height for all columns.
                    height = Math.Max(height, (int)g.MeasureString(col.HeaderText, PrintFont, col.Width).Height + 11);
                }
            }
            return height;
        }
        #endregion
        /// <summary>
        /// 获得列最宽值
        /// </summary>
        /// <returns></returns>
        private int GetMaxColumnWidth()
        {
            // Returns 0 when no column is selected, so both page-size checks that compare the
            // printable width against it pass.
            int maxWidth = 0;
            foreach (DataGridViewColumn col in dgv.dataGridView1.Columns)
            {
                if (SelectedColumns.Contains(col.Name))
                {
                    if (col.Width > maxWidth)
                    {
                        maxWidth = col.Width;
                    }
                }
            }
            return maxWidth;
        }

        /// <summary>
        /// Get Column Style Alignment 获得列居中现实样式
        /// </summary>
        /// <param name="align"></param>
        /// <returns></returns>
        StringAlignment GetContentStyleAlignment(DataGridViewContentAlignment align)
        {
            // Only the horizontal part of the grid alignment is used; vertical placement stays
            // centred from StrFormat.LineAlignment, and NotSet falls to Near.
            switch (align)
            {
                case DataGridViewContentAlignment.BottomCenter:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.TopCenter:
                    return StringAlignment.Center;
                case DataGridViewContentAlignment.BottomLeft:
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.TopLeft:
                    return StringAlignment.Near;
                case DataGridViewContentAlignment.BottomRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.TopRight:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Near;
            }
        }

        #region 绘制当前页范围
        /// <summary>
        /// 绘制当前页范围
        /// </summary>
        /// <param name="e"></param>
        void DrawFooter(PrintPageEventArgs e)
        {

            //Write Page Number 
            string pg = " 第 " + PageNo.ToString() + " 页，共 " + (_totalPages * HorizontalPages).ToString() + " 页";
            // The total multiplies the estimated vertical pages by the slice count, so 3 row pages
            // and 2 slices print a total of 6; the text is centred 10 units below the bottom
            // margin bound.
            e.Graphics.DrawString(pg, PrintFont, Brushes.Black, e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(pg, PrintFont, e.MarginBounds.Width).Width) / 2, e.MarginBounds.Top + e.MarginBounds.Height + 10);
        }
        #endregion

        /// <summary>
        /// dispose打印对象及方法
        /// </summary>
        public void Dispose()
        {
            // The three handlers are detached first, then the preview dialog and the document are
            // disposed.
            this.printDoc.BeginPrint -= new PrintEventHandler(this.PrintDoc_BeginPrint);
            this.printDoc.PrintPage -= new PrintPageEventHandler(this.PrintDoc_PrintPage);
            this.printDoc.EndPrint -= new PrintEventHandler(printDoc_EndPrint);
            if (ppvw != null)
            {
                ppvw.Dispose();
            }
            printDoc.Dispose();
        }

        /// <summary>
        /// 重置分页信息
        /// </summary>
        public void ResetPager()
        {
            // Clears the cached slices, positions and types so the next PrintPage recomputes them,
            // and sets printCounter to 0 so the next run starts at slice 1; RowPos and pageSpan
            // are reset by BeginPrint and CalculatePaperColumnProperty.
            this.HorizontalPages = 1;
            this.VerticalPages = 1;
            this.PageNo = 1;
            this.printCounter = 0;
            this.pageAndCols.Clear();
            this.ColumnLefts.Clear();
            this.ColumnWidths.Clear();
            this.ColumnTypes.Clear();
        }

        /// <summary>
        /// 获取各页Span组
        /// </summary>
        private Dictionary<int, List<SpanColumnInfo>> pageSpan = new Dictionary<int, List<SpanColumnInfo>>();
    }
}
