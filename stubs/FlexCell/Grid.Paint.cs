// Replacement for the FlexCell grid control: layout (what rows and columns show where), scrolling and drawing.
using System.Drawing;
using System.Windows.Forms;

namespace FlexCell
{
    public partial class Grid
    {
        private struct Slot
        {
            public int Index;
            public int Pos;
            public int Size;
        }

        private VScrollBar _vScroll;
        private HScrollBar _hScroll;
        private readonly List<Slot> _rowSlots = new List<Slot>();
        private readonly List<Slot> _colSlots = new List<Slot>();
        private bool _layoutValid;
        private bool _layingOut;
        private int _topRow;
        private int _leftCol;

        private int FirstScrollCol => _fixedCols + _frozenCols;

        private int FirstBottomRow => Math.Max(_fixedRows, RowList.Count - _frozenBottomRows);

        private Rectangle CellArea
        {
            get
            {
                var area = ClientRectangle;
                if (_borderStyle == BorderStyleEnum.FixedSingle)
                {
                    area.Inflate(-1, -1);
                }
                if (_vScroll != null && _vScroll.Visible) area.Width -= _vScroll.Width;
                if (_hScroll != null && _hScroll.Visible) area.Height -= _hScroll.Height;
                return area;
            }
        }

        private List<int> ScrollColumns()
        {
            var list = new List<int>();
            for (int c = FirstScrollCol; c < ColumnList.Count; c++)
            {
                if (ColumnList[c].Visible && ColumnList[c].Width > 0) list.Add(c);
            }
            return list;
        }

        private void EnsureLayout()
        {
            if (_layoutValid || _layingOut) return;
            _layingOut = true;
            try
            {
                UpdateScrollBars();
                var area = CellArea;

                _colSlots.Clear();
                int x = area.Left;
                for (int c = 0; c < Math.Min(FirstScrollCol, ColumnList.Count); c++)
                {
                    if (!ColumnList[c].Visible || ColumnList[c].Width == 0) continue;
                    _colSlots.Add(new Slot { Index = c, Pos = x, Size = ColumnList[c].Width });
                    x += ColumnList[c].Width;
                }
                var scrollCols = ScrollColumns();
                for (int i = _leftCol; i < scrollCols.Count && x < area.Right; i++)
                {
                    int c = scrollCols[i];
                    _colSlots.Add(new Slot { Index = c, Pos = x, Size = ColumnList[c].Width });
                    x += ColumnList[c].Width;
                }
                if (ExtendLastCol && _colSlots.Count > 0 && x < area.Right)
                {
                    var last = _colSlots[_colSlots.Count - 1];
                    if (scrollCols.Count == 0 || last.Index == scrollCols[scrollCols.Count - 1])
                    {
                        last.Size += area.Right - x;
                        _colSlots[_colSlots.Count - 1] = last;
                    }
                }

                _rowSlots.Clear();
                int y = area.Top;
                for (int r = 0; r < Math.Min(_fixedRows, RowList.Count); r++)
                {
                    _rowSlots.Add(new Slot { Index = r, Pos = y, Size = RowList[r].Height });
                    y += RowList[r].Height;
                }
                int bottomHeight = 0;
                for (int r = FirstBottomRow; r < RowList.Count; r++) bottomHeight += RowList[r].Height;
                int scrollBottom = area.Bottom - bottomHeight;
                for (int r = _fixedRows + _topRow; r < FirstBottomRow && y < scrollBottom; r++)
                {
                    _rowSlots.Add(new Slot { Index = r, Pos = y, Size = RowList[r].Height });
                    y += RowList[r].Height;
                }
                y = Math.Min(y, scrollBottom);
                for (int r = FirstBottomRow; r < RowList.Count; r++)
                {
                    _rowSlots.Add(new Slot { Index = r, Pos = y, Size = RowList[r].Height });
                    y += RowList[r].Height;
                }
                _layoutValid = true;
                PlaceEditor();
            }
            finally
            {
                _layingOut = false;
            }
        }

        /// <summary>
        /// Shows the scroll bars the content needs and keeps the scroll position inside it.
        /// </summary>
        private void UpdateScrollBars()
        {
            if (_vScroll == null) return;
            var outer = ClientRectangle;
            if (_borderStyle == BorderStyleEnum.FixedSingle) outer.Inflate(-1, -1);

            int fixedHeight = 0, scrollHeight = 0, scrollRows = FirstBottomRow - _fixedRows;
            for (int r = 0; r < RowList.Count; r++)
            {
                if (r >= _fixedRows && r < FirstBottomRow) scrollHeight += RowList[r].Height;
                else fixedHeight += RowList[r].Height;
            }
            int fixedWidth = 0, scrollWidth = 0;
            var scrollCols = ScrollColumns();
            for (int c = 0; c < Math.Min(FirstScrollCol, ColumnList.Count); c++)
            {
                if (ColumnList[c].Visible) fixedWidth += ColumnList[c].Width;
            }
            scrollCols.ForEach(c => scrollWidth += ColumnList[c].Width);

            bool needV = fixedHeight + scrollHeight > outer.Height;
            bool needH = fixedWidth + scrollWidth > outer.Width - (needV ? _vScroll.Width : 0);
            needV = fixedHeight + scrollHeight > outer.Height - (needH ? _hScroll.Height : 0);
            int viewHeight = outer.Height - (needH ? _hScroll.Height : 0) - fixedHeight;
            int viewWidth = outer.Width - (needV ? _vScroll.Width : 0) - fixedWidth;

            // How many rows (columns) fit at the end decides the last scroll position.
            int fitRows = 0;
            for (int r = FirstBottomRow - 1, h = 0; r >= _fixedRows && h + RowList[r].Height <= viewHeight; r--, fitRows++) h += RowList[r].Height;
            int fitCols = 0;
            for (int i = scrollCols.Count - 1, w = 0; i >= 0 && w + ColumnList[scrollCols[i]].Width <= viewWidth; i--, fitCols++) w += ColumnList[scrollCols[i]].Width;

            _topRow = Math.Max(0, Math.Min(_topRow, scrollRows - Math.Max(1, fitRows)));
            _leftCol = Math.Max(0, Math.Min(_leftCol, scrollCols.Count - Math.Max(1, fitCols)));
            if (!needV) _topRow = 0;
            if (!needH) _leftCol = 0;

            SetScrollBar(_vScroll, needV, scrollRows, Math.Max(1, fitRows), _topRow,
                new Rectangle(outer.Right - _vScroll.Width, outer.Top, _vScroll.Width, outer.Height - (needH ? _hScroll.Height : 0)));
            SetScrollBar(_hScroll, needH, scrollCols.Count, Math.Max(1, fitCols), _leftCol,
                new Rectangle(outer.Left, outer.Bottom - _hScroll.Height, outer.Width - (needV ? _vScroll.Width : 0), _hScroll.Height));
        }

        private static void SetScrollBar(ScrollBar bar, bool visible, int count, int page, int value, Rectangle bounds)
        {
            bar.Bounds = bounds;
            if (visible)
            {
                bar.Minimum = 0;
                bar.Maximum = Math.Max(0, count - 1);
                bar.LargeChange = page;
                bar.SmallChange = 1;
                bar.Value = Math.Min(value, Math.Max(0, bar.Maximum - bar.LargeChange + 1));
            }
            bar.Visible = visible;
        }

        private void OnScrolled(object sender, ScrollEventArgs e)
        {
            if (sender == _vScroll) _topRow = e.NewValue;
            else _leftCol = e.NewValue;
            _layoutValid = false;
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!_vScroll.Visible) return;
            _topRow = Math.Max(0, _topRow - e.Delta / 120 * 3);
            _layoutValid = false;
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _layoutValid = false;
            Invalidate();
        }

        /// <summary>
        /// Scrolls so that the given cell shows.
        /// </summary>
        private void EnsureVisible(int row, int col)
        {
            EnsureLayout();
            if (row >= _fixedRows && row < FirstBottomRow)
            {
                if (row - _fixedRows < _topRow)
                {
                    _topRow = row - _fixedRows;
                    _layoutValid = false;
                }
                else
                {
                    var area = CellArea;
                    int bottom = area.Bottom;
                    for (int r = FirstBottomRow; r < RowList.Count; r++) bottom -= RowList[r].Height;
                    var slot = _rowSlots.FirstOrDefault(s => s.Index == row);
                    while (_topRow < row - _fixedRows && (slot.Size == 0 || slot.Pos + slot.Size > bottom))
                    {
                        _topRow++;
                        _layoutValid = false;
                        EnsureLayout();
                        slot = _rowSlots.FirstOrDefault(s => s.Index == row);
                    }
                }
            }
            if (col >= FirstScrollCol && col < ColumnList.Count && ColumnList[col].Visible)
            {
                var scrollCols = ScrollColumns();
                int i = scrollCols.IndexOf(col);
                if (i >= 0 && i < _leftCol)
                {
                    _leftCol = i;
                    _layoutValid = false;
                }
                else if (i >= 0)
                {
                    var slot = _colSlots.FirstOrDefault(s => s.Index == col);
                    while (_leftCol < i && (slot.Size == 0 || slot.Pos + slot.Size > CellArea.Right))
                    {
                        _leftCol++;
                        _layoutValid = false;
                        EnsureLayout();
                        slot = _colSlots.FirstOrDefault(s => s.Index == col);
                    }
                }
            }
            EnsureLayout();
        }

        /// <summary>
        /// The screen rectangle of a cell (of its whole merge area); empty when it does not show.
        /// </summary>
        internal Rectangle CellBounds(int row, int col)
        {
            EnsureLayout();
            var merge = MergeAt(row, col);
            int r1 = merge?.FirstRow ?? row, r2 = merge?.LastRow ?? row;
            int c1 = merge?.FirstCol ?? col, c2 = merge?.LastCol ?? col;
            Rectangle bounds = Rectangle.Empty;
            foreach (var rs in _rowSlots)
            {
                if (rs.Index < r1 || rs.Index > r2) continue;
                foreach (var cs in _colSlots)
                {
                    if (cs.Index < c1 || cs.Index > c2) continue;
                    var rect = new Rectangle(cs.Pos, rs.Pos, cs.Size, rs.Size);
                    bounds = bounds.IsEmpty ? rect : Rectangle.Union(bounds, rect);
                }
            }
            return bounds;
        }

        /// <summary>
        /// The cell under a point (the first cell of a merge area), or -1s.
        /// </summary>
        private void HitTest(Point p, out int row, out int col)
        {
            EnsureLayout();
            row = -1;
            col = -1;
            for (int i = _rowSlots.Count - 1; i >= 0; i--)
            {
                if (p.Y >= _rowSlots[i].Pos && p.Y < _rowSlots[i].Pos + _rowSlots[i].Size)
                {
                    row = _rowSlots[i].Index;
                    break;
                }
            }
            foreach (var s in _colSlots)
            {
                if (p.X >= s.Pos && p.X < s.Pos + s.Size)
                {
                    col = s.Index;
                    break;
                }
            }
            if (row >= 0 && col >= 0)
            {
                var merge = MergeAt(row, col);
                if (merge != null)
                {
                    row = merge.FirstRow;
                    col = merge.FirstCol;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!_autoRedraw) return;
            EnsureLayout();
            var g = e.Graphics;
            var area = CellArea;
            using (var bkg = new SolidBrush(_backColorBkg))
            {
                g.FillRectangle(bkg, area);
            }
            var merges = new HashSet<MergeArea>();
            var clip = g.Clip;
            g.SetClip(area);
            foreach (var rs in _rowSlots)
            {
                foreach (var cs in _colSlots)
                {
                    var merge = MergeAt(rs.Index, cs.Index);
                    if (merge != null)
                    {
                        merges.Add(merge);
                        continue;
                    }
                    PaintCell(g, rs.Index, cs.Index, new Rectangle(cs.Pos, rs.Pos, cs.Size, rs.Size));
                }
            }
            foreach (var merge in merges)
            {
                PaintCell(g, merge.FirstRow, merge.FirstCol, CellBounds(merge.FirstRow, merge.FirstCol));
            }
            g.Clip = clip;
            if (_borderStyle == BorderStyleEnum.FixedSingle)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }

        private void PaintCell(Graphics g, int row, int col, Rectangle rect)
        {
            var data = RowList[row].Cells[col];
            bool isFixed = row < _fixedRows || col < _fixedCols;
            bool isCurrent = row == _row && col == _col;
            Color back = data.BackColor ?? (isFixed ? _backColorFixed : BackColor);
            if (!isFixed && InSelection(row, col))
            {
                back = isCurrent ? _backColorActiveCellSel : _backColorSel;
            }
            using (var brush = new SolidBrush(back))
            {
                g.FillRectangle(brush, rect);
            }

            var type = CellTypeOf(row, col);
            var text = data.Text.Length == 0 && !isFixed ? NullText ?? string.Empty : data.Text;
            var textRect = Rectangle.Inflate(rect, -2, 0);
            var fore = data.ForeColor ?? ForeColor;
            var font = FontOf(row, col);
            switch (type)
            {
                case CellTypeEnum.CheckBox:
                    PaintCheckBox(g, rect, data.Text == "1");
                    text = null;
                    break;
                case CellTypeEnum.Button:
                    ControlPaint.DrawButton(g, Rectangle.Inflate(rect, -1, -1), ButtonState.Normal);
                    TextRenderer.DrawText(g, text, font, textRect, fore, TextFlags(AlignmentEnum.CenterCenter, false));
                    text = null;
                    break;
                case CellTypeEnum.Hyperlink:
                    fore = data.ForeColor ?? Color.Blue;
                    font = new Font(font, font.Style | FontStyle.Underline);
                    break;
            }
            if (!string.IsNullOrEmpty(text))
            {
                TextRenderer.DrawText(g, text, font, textRect, fore, TextFlags(AlignmentOf(row, col), data.WrapText));
            }
            if (type == CellTypeEnum.Hyperlink)
            {
                font.Dispose();
            }

            if (row == _fixedRows - 1 && col < ColumnList.Count && ColumnList[col].UserSortIndicator != SortIndicatorEnum.None)
            {
                PaintSortIndicator(g, rect, ColumnList[col].UserSortIndicator);
            }
            if (col == 0 && row == _row && DisplayRowArrow && row >= _fixedRows)
            {
                int cy = rect.Top + rect.Height / 2;
                g.FillPolygon(Brushes.Black, new[] { new Point(rect.Left + 4, cy - 4), new Point(rect.Left + 8, cy), new Point(rect.Left + 4, cy + 4) });
            }
            if (!_hideGridLines || isFixed)
            {
                using (var pen = new Pen(isFixed ? SystemColors.ControlDark : _gridColor))
                {
                    g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                    g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                }
            }
            if (data.Border)
            {
                g.DrawRectangle(Pens.Black, rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
            }
            if (isCurrent && Focused && !isFixed && _selRow1 == _selRow2 && _selCol1 == _selCol2)
            {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(rect, -1, -1));
            }
        }

        private void PaintCheckBox(Graphics g, Rectangle rect, bool isChecked)
        {
            var image = isChecked ? CheckedImage : UncheckedImage;
            if (image != null)
            {
                g.DrawImage(image, rect.Left + (rect.Width - image.Width) / 2, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);
                return;
            }
            int size = Math.Min(13, Math.Min(rect.Width, rect.Height) - 2);
            var box = new Rectangle(rect.Left + (rect.Width - size) / 2, rect.Top + (rect.Height - size) / 2, size, size);
            ControlPaint.DrawCheckBox(g, box, isChecked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
        }

        private static void PaintSortIndicator(Graphics g, Rectangle rect, SortIndicatorEnum indicator)
        {
            int cx = rect.Right - 9, cy = rect.Top + rect.Height / 2;
            var points = indicator == SortIndicatorEnum.Ascending
                ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 3) }
                : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) };
            g.FillPolygon(Brushes.DimGray, points);
        }

        internal static TextFormatFlags TextFlags(AlignmentEnum alignment, bool wrap)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
            flags |= wrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            switch (alignment)
            {
                case AlignmentEnum.CenterCenter:
                    return flags | TextFormatFlags.HorizontalCenter;
                case AlignmentEnum.RightCenter:
                    return flags | TextFormatFlags.Right;
                default:
                    return flags | TextFormatFlags.Left;
            }
        }
    }
}
