// Replacement for the FlexCell grid control (Grid2000 FlexCell): a WinForms grid of text cells with fixed
// header rows and columns, frozen bottom rows, merged cells, cell types (text, check box, list, date, button,
// link), in-place editing, sorting, printing and Excel export. This file holds the content and its API.
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace FlexCell
{
    public partial class Grid : UserControl
    {
        private const int DefaultColumnWidth = 64;

        internal readonly List<Row> RowList = new List<Row>();
        internal readonly List<Column> ColumnList = new List<Column>();
        internal readonly List<MergeArea> Merges = new List<MergeArea>();

        private int _fixedRows = 1;
        private int _fixedCols = 1;
        private int _frozenCols;
        private int _frozenBottomRows;
        private int _defaultRowHeight = 20;
        private bool _autoRedraw = true;
        private Font _defaultFont;
        private Color _backColorFixed = SystemColors.Control;
        private Color _backColorSel = Color.FromArgb(198, 218, 245);
        private Color _backColorBkg = SystemColors.AppWorkspace;
        private Color _backColorActiveCellSel = Color.White;
        private Color _gridColor = Color.Silver;
        private bool _hideGridLines;
        private BorderStyleEnum _borderStyle = BorderStyleEnum.FixedSingle;

        public Grid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            InitializeInput();
            Cols = 2;
            Rows = 2;
        }

        #region Content

        [DefaultValue(2)]
        public int Rows
        {
            get { return RowList.Count; }
            set
            {
                CommitEdit();
                value = Math.Max(0, value);
                while (RowList.Count > value)
                {
                    RowList.RemoveAt(RowList.Count - 1);
                }
                while (RowList.Count < value)
                {
                    RowList.Add(new Row(this, _defaultRowHeight, ColumnList.Count));
                }
                Merges.RemoveAll(m => m.LastRow >= value);
                ClampCurrentCell();
                ContentChanged();
            }
        }

        [DefaultValue(2)]
        public int Cols
        {
            get { return ColumnList.Count; }
            set
            {
                CommitEdit();
                value = Math.Max(0, value);
                while (ColumnList.Count > value)
                {
                    ColumnList.RemoveAt(ColumnList.Count - 1);
                    RowList.ForEach(r => r.Cells.RemoveAt(r.Cells.Count - 1));
                }
                while (ColumnList.Count < value)
                {
                    ColumnList.Add(new Column(this, DefaultColumnWidth));
                    RowList.ForEach(r => r.Cells.Add(new CellData()));
                }
                Merges.RemoveAll(m => m.LastCol >= value);
                ClampCurrentCell();
                ContentChanged();
            }
        }

        /// <summary>
        /// Header rows at the top: not scrolled, not edited, drawn in BackColorFixed.
        /// </summary>
        [DefaultValue(1)]
        public int FixedRows
        {
            get { return _fixedRows; }
            set
            {
                _fixedRows = Math.Max(0, value);
                ClampCurrentCell();
                ContentChanged();
            }
        }

        /// <summary>
        /// Header columns at the left: not scrolled, not edited, drawn in BackColorFixed.
        /// </summary>
        [DefaultValue(1)]
        public int FixedCols
        {
            get { return _fixedCols; }
            set
            {
                _fixedCols = Math.Max(0, value);
                ClampCurrentCell();
                ContentChanged();
            }
        }

        /// <summary>
        /// Columns after the fixed ones that stay in place when the grid scrolls sideways.
        /// </summary>
        [DefaultValue(0)]
        public int FrozenCols
        {
            get { return _frozenCols; }
            set
            {
                _frozenCols = Math.Max(0, value);
                ContentChanged();
            }
        }

        /// <summary>
        /// Rows at the bottom (totals) that always show below the scrolled rows.
        /// </summary>
        [DefaultValue(0)]
        public int FrozenBottomRows
        {
            get { return _frozenBottomRows; }
            set
            {
                _frozenBottomRows = Math.Max(0, value);
                ContentChanged();
            }
        }

        /// <summary>
        /// Height of rows added from now on.
        /// </summary>
        [DefaultValue(20)]
        public int DefaultRowHeight
        {
            get { return _defaultRowHeight; }
            set { _defaultRowHeight = Math.Max(1, value); }
        }

        public Cell Cell(int row, int col)
        {
            if (row < 0 || row >= RowList.Count || col < 0 || col >= ColumnList.Count)
            {
                return null;
            }
            return new Cell(this, row, col);
        }

        public Column Column(int col)
        {
            return col >= 0 && col < ColumnList.Count ? ColumnList[col] : null;
        }

        public Row Row(int row)
        {
            return row >= 0 && row < RowList.Count ? RowList[row] : null;
        }

        public Range Range(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            if (Math.Min(firstRow, lastRow) < 0 || Math.Max(firstRow, lastRow) >= RowList.Count
                || Math.Min(firstCol, lastCol) < 0 || Math.Max(firstCol, lastCol) >= ColumnList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(firstRow), "The range lies outside the grid.");
            }
            return new Range(this, firstRow, firstCol, lastRow, lastCol);
        }

        /// <summary>
        /// The item list of a ComboList column.
        /// </summary>
        public ComboBox ComboBox(int col)
        {
            var column = ColumnList[col];
            return column.Combo ?? (column.Combo = new ComboBox());
        }

        /// <summary>
        /// Inserts count empty rows before row index (at the end when index is Rows); an edit in progress
        /// goes on.
        /// </summary>
        public void InsertRow(int index, int count)
        {
            if (index < 0 || index > RowList.Count) throw new ArgumentOutOfRangeException(nameof(index));
            if (count <= 0) return;
            for (int i = 0; i < count; i++)
            {
                RowList.Insert(index, new Row(this, _defaultRowHeight, ColumnList.Count));
            }
            foreach (var m in Merges)
            {
                if (m.FirstRow >= index) m.FirstRow += count;
                if (m.LastRow >= index) m.LastRow += count;
            }
            if (_row >= index) _row += count;
            if (_editRow >= index) _editRow += count;
            if (_selRow1 >= index) _selRow1 += count;
            if (_selRow2 >= index) _selRow2 += count;
            ContentChanged();
        }

        /// <summary>
        /// Adds a row at the end; the tab-separated items fill it from column 1 on.
        /// </summary>
        public void AddItem(string itemText, bool redraw)
        {
            InsertRow(RowList.Count, 1);
            var items = (itemText ?? string.Empty).Split('\t');
            var cells = RowList[RowList.Count - 1].Cells;
            for (int i = 0; i < items.Length && i + 1 < cells.Count; i++)
            {
                cells[i + 1].Text = items[i];
            }
            if (redraw)
            {
                Refresh();
            }
        }

        internal void DeleteRows(int firstRow, int lastRow)
        {
            CommitEdit();
            int count = lastRow - firstRow + 1;
            RowList.RemoveRange(firstRow, count);
            Merges.RemoveAll(m => m.FirstRow <= lastRow && m.LastRow >= firstRow);
            foreach (var m in Merges.Where(m => m.FirstRow > lastRow))
            {
                m.FirstRow -= count;
                m.LastRow -= count;
            }
            if (_row > lastRow) _row -= count;
            ClampCurrentCell();
            ContentChanged();
        }

        internal void DeleteColumns(int firstCol, int lastCol)
        {
            CommitEdit();
            int count = lastCol - firstCol + 1;
            ColumnList.RemoveRange(firstCol, count);
            RowList.ForEach(r => r.Cells.RemoveRange(firstCol, count));
            Merges.RemoveAll(m => m.FirstCol <= lastCol && m.LastCol >= firstCol);
            foreach (var m in Merges.Where(m => m.FirstCol > lastCol))
            {
                m.FirstCol -= count;
                m.LastCol -= count;
            }
            if (_col > lastCol) _col -= count;
            ClampCurrentCell();
            ContentChanged();
        }

        internal void Merge(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            var area = new MergeArea { FirstRow = firstRow, FirstCol = firstCol, LastRow = lastRow, LastCol = lastCol };
            Merges.RemoveAll(m => m.FirstRow <= lastRow && m.LastRow >= firstRow && m.FirstCol <= lastCol && m.LastCol >= firstCol);
            if (lastRow > firstRow || lastCol > firstCol)
            {
                Merges.Add(area);
            }
            ContentChanged();
        }

        internal MergeArea MergeAt(int row, int col)
        {
            foreach (var m in Merges)
            {
                if (m.Contains(row, col)) return m;
            }
            return null;
        }

        /// <summary>
        /// Sorts whole rows between the fixed rows and the frozen bottom rows by one column; merges among
        /// those rows no longer fit them and are dropped.
        /// </summary>
        internal void SortRows(int col, SortEnum order)
        {
            CommitEdit();
            int first = _fixedRows;
            int count = RowList.Count - _frozenBottomRows - first;
            if (count < 2) return;
            var rows = RowList.GetRange(first, count);
            IComparer<string> comparer = new CellTextComparer();
            var sorted = order == SortEnum.Ascending
                ? rows.OrderBy(r => r.Cells[col].Text, comparer).ToList()
                : rows.OrderByDescending(r => r.Cells[col].Text, comparer).ToList();
            RowList.RemoveRange(first, count);
            RowList.InsertRange(first, sorted);
            Merges.RemoveAll(m => m.LastRow >= first && m.FirstRow < first + count);
            ContentChanged();
        }

        internal void AutoFitColumn(int col)
        {
            int width = 0;
            using (var g = CreateGraphics())
            {
                for (int r = 0; r < RowList.Count; r++)
                {
                    if (MergeAt(r, col) != null) continue;
                    var text = RowList[r].Cells[col].Text;
                    if (text.Length == 0) continue;
                    width = Math.Max(width, TextRenderer.MeasureText(g, text, FontOf(r, col)).Width);
                }
            }
            if (width > 0)
            {
                ColumnList[col].Width = width + 8;
            }
        }

        internal static double ToDouble(string text)
        {
            double value;
            if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        internal static bool IsNumber(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Numbers before texts, numbers by value, texts as the current culture orders them.
        /// </summary>
        private sealed class CellTextComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                bool xn = IsNumber(x), yn = IsNumber(y);
                if (xn && yn) return ToDouble(x).CompareTo(ToDouble(y));
                if (xn != yn) return xn ? -1 : 1;
                return string.Compare(x, y, StringComparison.CurrentCulture);
            }
        }

        internal AlignmentEnum AlignmentOf(int row, int col)
        {
            return RowList[row].Cells[col].Alignment ?? ColumnList[col].AlignmentOrNull ?? AlignmentEnum.LeftCenter;
        }

        internal CellTypeEnum CellTypeOf(int row, int col)
        {
            if (row < _fixedRows || col < _fixedCols) return CellTypeEnum.TextBox;
            return RowList[row].Cells[col].CellType ?? ColumnList[col].CellType;
        }

        internal Font FontOf(int row, int col)
        {
            var data = RowList[row].Cells[col];
            var font = data.Font ?? DefaultFont;
            bool bold = data.Bold || (_boldFixedCell && (row < _fixedRows || col < _fixedCols));
            return bold && !font.Bold ? BoldFont(font) : font;
        }

        private readonly Dictionary<Font, Font> _boldFonts = new Dictionary<Font, Font>();

        private Font BoldFont(Font font)
        {
            Font bold;
            if (!_boldFonts.TryGetValue(font, out bold))
            {
                bold = new Font(font, font.Style | FontStyle.Bold);
                _boldFonts[font] = bold;
            }
            return bold;
        }

        #endregion

        #region Appearance

        /// <summary>
        /// Font of cells that have none of their own.
        /// </summary>
        public Font DefaultFont
        {
            get { return _defaultFont ?? Font; }
            set
            {
                _defaultFont = value;
                ContentChanged();
            }
        }

        /// <summary>
        /// While false the grid is not redrawn; set it back to true and call Refresh after bulk changes.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoRedraw
        {
            get { return _autoRedraw; }
            set { _autoRedraw = value; }
        }

        public Color BackColorFixed
        {
            get { return _backColorFixed; }
            set { _backColorFixed = value; ContentChanged(); }
        }

        public Color BackColorSel
        {
            get { return _backColorSel; }
            set { _backColorSel = value; ContentChanged(); }
        }

        /// <summary>
        /// Colour of the area below and right of the cells.
        /// </summary>
        public Color BackColorBkg
        {
            get { return _backColorBkg; }
            set { _backColorBkg = value; ContentChanged(); }
        }

        /// <summary>
        /// Colour of the current cell inside a selection.
        /// </summary>
        public Color BackColorActiveCellSel
        {
            get { return _backColorActiveCellSel; }
            set { _backColorActiveCellSel = value; ContentChanged(); }
        }

        public Color GridColor
        {
            get { return _gridColor; }
            set { _gridColor = value; ContentChanged(); }
        }

        [DefaultValue(false)]
        public bool HideGridLines
        {
            get { return _hideGridLines; }
            set { _hideGridLines = value; ContentChanged(); }
        }

        private bool _boldFixedCell = true;

        [DefaultValue(true)]
        public bool BoldFixedCell
        {
            get { return _boldFixedCell; }
            set { _boldFixedCell = value; ContentChanged(); }
        }

        /// <summary>
        /// Draws an arrow in column 0 of the current row.
        /// </summary>
        [DefaultValue(false)]
        public bool DisplayRowArrow { get; set; }

        /// <summary>
        /// The last visible column stretches to the grid's right edge.
        /// </summary>
        [DefaultValue(false)]
        public bool ExtendLastCol { get; set; }

        /// <summary>
        /// Shown in empty data cells.
        /// </summary>
        public string NullText { get; set; } = string.Empty;

        public Image CheckedImage { get; set; }

        public Image UncheckedImage { get; set; }

        public new BorderStyleEnum BorderStyle
        {
            get { return _borderStyle; }
            set { _borderStyle = value; ContentChanged(); }
        }

        #endregion

        #region Printing and export

        public PageSetup PageSetup { get; } = new PageSetup();

        public List<ReportTitle> ReportTitles { get; } = new List<ReportTitle>();

        /// <summary>
        /// Prints the grid on the default printer, as PageSetup and ReportTitles say.
        /// </summary>
        public void Print()
        {
            CommitEdit();
            using (var document = new GridPrintDocument(this))
            {
                document.Print();
            }
        }

        public void PrintPreview()
        {
            CommitEdit();
            using (var document = new GridPrintDocument(this))
            using (var dialog = new PrintPreviewDialog { Document = document, WindowState = FormWindowState.Maximized })
            {
                dialog.ShowDialog(FindForm());
            }
        }

        /// <summary>
        /// Writes the visible columns to an Excel (.xls) sheet, raising PercentComplete as rows are written
        /// and 100 once the file is closed.
        /// </summary>
        public void ExportToExcel(string fileName, string sheetName, bool exportFixedRow, bool exportFixedCol)
        {
            CommitEdit();
            new ExcelExporter(this).Export(fileName, sheetName, exportFixedRow, exportFixedCol);
        }

        /// <summary>
        /// The grid's content (cells, styles, merges, rows, columns) as a stream LoadFromStream reads.
        /// </summary>
        public Stream ExportToStream()
        {
            CommitEdit();
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new GridContent
            {
                Rows = RowList,
                Columns = ColumnList,
                Merges = Merges,
                FixedRows = _fixedRows,
                FixedCols = _fixedCols,
                FrozenCols = _frozenCols,
                FrozenBottomRows = _frozenBottomRows
            });
            stream.Position = 0;
            return stream;
        }

        public void LoadFromStream(Stream stream)
        {
            CommitEdit();
            var content = (GridContent)new BinaryFormatter().Deserialize(stream);
            RowList.Clear();
            RowList.AddRange(content.Rows);
            RowList.ForEach(r => r.Grid = this);
            ColumnList.Clear();
            ColumnList.AddRange(content.Columns);
            ColumnList.ForEach(c => c.Grid = this);
            Merges.Clear();
            Merges.AddRange(content.Merges);
            _fixedRows = content.FixedRows;
            _fixedCols = content.FixedCols;
            _frozenCols = content.FrozenCols;
            _frozenBottomRows = content.FrozenBottomRows;
            _row = -1;
            ClampCurrentCell();
            ContentChanged();
        }

        [Serializable]
        private sealed class GridContent
        {
            public List<Row> Rows;
            public List<Column> Columns;
            public List<MergeArea> Merges;
            public int FixedRows;
            public int FixedCols;
            public int FrozenCols;
            public int FrozenBottomRows;
        }

        /// <summary>
        /// Reports progress of a long operation (export) in percent.
        /// </summary>
        public event PercentCompleteEventHandler PercentComplete;

        internal void OnPercentComplete(int percent)
        {
            PercentComplete?.Invoke(this, new PercentCompleteEventArgs(percent));
        }

        #endregion

        /// <summary>
        /// Called after every change of content or layout: redraws unless AutoRedraw is off.
        /// </summary>
        internal void ContentChanged()
        {
            _layoutValid = false;
            if (_autoRedraw && IsHandleCreated)
            {
                Invalidate();
            }
        }

        public override void Refresh()
        {
            _layoutValid = false;
            UpdateScrollBars();
            base.Refresh();
        }
    }
}
