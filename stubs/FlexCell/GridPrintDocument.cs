// Replacement for the FlexCell grid control: printing. The visible columns are scaled down to the page width
// when wider; the report titles and (with PrintFixedRow) the header rows print at the top of each page.
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;

namespace FlexCell
{
    /// <summary>
    /// Prints the grid page by page. OnBeginPrint picks the columns (visible, wider than zero,
    /// fixed ones only with PrintFixedColumn), splits the rows into header and body lists, and
    /// resets the page count and the next body row. Each OnPrintPage draws the titles due on that
    /// page, then the header rows and as many body rows as fit below them. When any body rows
    /// remain, at least one goes on each page, even if it is too tall. The whole table shrinks by
    /// one factor when it is wider than the margins. A merged block is drawn once with its first
    /// cell's content, cut to the rows on that page. HasMorePages stays true until every body row
    /// is used.
    /// </summary>
    internal sealed class GridPrintDocument : PrintDocument
    {
        // Screen pixels (96 per inch) to the printer's hundredths of an inch.
        private const float PixelToPage = 100f / 96f;

        private readonly Grid _grid;
        private readonly PageSetup _setup;
        private List<int> _cols;
        private List<int> _headerRows;
        private List<int> _bodyRows;
        private int _nextRow;
        private int _page;

        public GridPrintDocument(Grid grid)
        {
            _grid = grid;
            _setup = grid.PageSetup;
            DocumentName = string.IsNullOrEmpty(grid.Name) ? "Grid" : grid.Name;
            DefaultPageSettings.Margins = new Margins(Hundredths(_setup.LeftMargin), Hundredths(_setup.RightMargin),
                Hundredths(_setup.TopMargin), Hundredths(_setup.BottomMargin));
        }

        private static int Hundredths(float centimetres)
        {
            return (int)Math.Round(centimetres / 2.54f * 100f);
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            int firstCol = _setup.PrintFixedColumn ? 0 : _grid.FixedCols;
            _cols = Enumerable.Range(firstCol, Math.Max(0, _grid.Cols - firstCol))
                .Where(c => _grid.ColumnList[c].Visible && _grid.ColumnList[c].Width > 0).ToList();
            int fixedRows = Math.Min(_grid.FixedRows, _grid.Rows);
            _headerRows = _setup.PrintFixedRow ? Enumerable.Range(0, fixedRows).ToList() : new List<int>();
            _bodyRows = Enumerable.Range(fixedRows, _grid.Rows - fixedRows).ToList();
            _nextRow = 0;
            _page = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            var g = e.Graphics;
            var bounds = e.MarginBounds;
            float y = bounds.Top;

            foreach (var title in _grid.ReportTitles.Where(t => _page == 0 || t.PrintOnAllPages))
            {
                var font = title.Font ?? _grid.DefaultFont;
                var size = g.MeasureString(title.Text ?? string.Empty, font, bounds.Width);
                float height = Math.Max(size.Height, title.Height * PixelToPage);
                using (var brush = new SolidBrush(_setup.BlackAndWhite ? Color.Black : title.Color))
                using (var format = new StringFormat { LineAlignment = StringAlignment.Center })
                {
                    format.Alignment = title.Align == HorizontalAlignment.Center ? StringAlignment.Center
                        : title.Align == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near;
                    g.DrawString(title.Text ?? string.Empty, font, brush, new RectangleF(bounds.Left, y, bounds.Width, height), format);
                }
                y += height;
            }

            float tableWidth = _cols.Sum(c => _grid.ColumnList[c].Width) * PixelToPage;
            float scale = tableWidth > bounds.Width ? bounds.Width / tableWidth : 1f;
            float left = bounds.Left + (_setup.CenterHorizontally ? (bounds.Width - tableWidth * scale) / 2 : 0);

            // Rows of this page and where they go, in pixels from the table's top left.
            var rowTops = new Dictionary<int, float>();
            float rowY = 0;
            foreach (int r in _headerRows)
            {
                rowTops[r] = rowY;
                rowY += _grid.RowList[r].Height;
            }
            float available = (bounds.Bottom - y) / (PixelToPage * scale);
            bool any = false;
            while (_nextRow < _bodyRows.Count)
            {
                int r = _bodyRows[_nextRow];
                if (any && rowY + _grid.RowList[r].Height > available) break;
                rowTops[r] = rowY;
                rowY += _grid.RowList[r].Height;
                _nextRow++;
                any = true;
            }

            var colLefts = new Dictionary<int, float>();
            float colX = 0;
            foreach (int c in _cols)
            {
                colLefts[c] = colX;
                colX += _grid.ColumnList[c].Width;
            }

            var state = g.Save();
            g.TranslateTransform(left, y);
            g.ScaleTransform(scale, scale);
            var merges = new HashSet<MergeArea>();
            foreach (var row in rowTops)
            {
                foreach (var col in colLefts)
                {
                    var merge = _grid.MergeAt(row.Key, col.Key);
                    if (merge != null)
                    {
                        merges.Add(merge);
                        continue;
                    }
                    PrintCell(g, row.Key, col.Key, Rect(row.Key, row.Key, col.Key, col.Key, rowTops, colLefts));
                }
            }
            foreach (var merge in merges)
            {
                PrintCell(g, merge.FirstRow, merge.FirstCol, Rect(merge.FirstRow, merge.LastRow, merge.FirstCol, merge.LastCol, rowTops, colLefts));
            }
            g.Restore(state);

            _page++;
            e.HasMorePages = _nextRow < _bodyRows.Count;
        }

        /// <summary>
        /// The page rectangle of the printed part of a block of cells.
        /// </summary>
        private RectangleF Rect(int r1, int r2, int c1, int c2, Dictionary<int, float> rowTops, Dictionary<int, float> colLefts)
        {
            var rows = rowTops.Keys.Where(r => r >= r1 && r <= r2).ToList();
            var cols = colLefts.Keys.Where(c => c >= c1 && c <= c2).ToList();
            float top = rows.Min(r => rowTops[r]), bottom = rows.Max(r => rowTops[r] + _grid.RowList[r].Height);
            float x = cols.Min(c => colLefts[c]), right = cols.Max(c => colLefts[c] + _grid.ColumnList[c].Width);
            return new RectangleF(x * PixelToPage, top * PixelToPage, (right - x) * PixelToPage, (bottom - top) * PixelToPage);
        }

        private void PrintCell(Graphics g, int row, int col, RectangleF rect)
        {
            var data = _grid.RowList[row].Cells[col];
            bool isFixed = row < _grid.FixedRows || col < _grid.FixedCols;
            if (!_setup.BlackAndWhite)
            {
                var back = data.BackColor ?? (isFixed ? _grid.BackColorFixed : Color.Empty);
                if (!back.IsEmpty)
                {
                    using (var brush = new SolidBrush(back))
                    {
                        g.FillRectangle(brush, rect);
                    }
                }
            }
            var type = _grid.CellTypeOf(row, col);
            string text = type == CellTypeEnum.CheckBox ? (data.Text == "1" ? "√" : string.Empty) : data.Text;
            if (text.Length > 0)
            {
                var alignment = type == CellTypeEnum.CheckBox ? AlignmentEnum.CenterCenter : _grid.AlignmentOf(row, col);
                using (var brush = new SolidBrush(_setup.BlackAndWhite ? Color.Black : data.ForeColor ?? _grid.ForeColor))
                using (var format = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None })
                {
                    format.Alignment = alignment == AlignmentEnum.CenterCenter ? StringAlignment.Center
                        : alignment == AlignmentEnum.RightCenter ? StringAlignment.Far : StringAlignment.Near;
                    if (!data.WrapText) format.FormatFlags |= StringFormatFlags.NoWrap;
                    g.DrawString(text, _grid.FontOf(row, col), brush, RectangleF.Inflate(rect, -2, 0), format);
                }
            }
            if (_setup.PrintGridLines || data.Border)
            {
                using (var pen = new Pen(Color.Black, data.Border ? 1f : 0.5f))
                {
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }
    }
}
