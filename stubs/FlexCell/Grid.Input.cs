// Replacement for the FlexCell grid control: the current cell and selection, mouse and keyboard, column
// resizing and reordering, and the in-place editors.
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace FlexCell
{
    public partial class Grid
    {
        private const int ResizeMargin = 3;

        private int _row = -1;
        private int _col = -1;
        private int _selRow1 = -1, _selCol1 = -1, _selRow2 = -1, _selCol2 = -1;
        private int _mouseRow = -1;
        private int _mouseCol = -1;
        private bool _locked;
        private SelectionModeEnum _selectionMode = SelectionModeEnum.Free;

        private int _resizeCol = -1;
        private int _resizeStartX;
        private int _resizeStartWidth;
        private int _dragCol = -1;
        private int _dragStartX;
        private bool _dragged;
        private bool _selecting;

        private TextBox _textEditor;
        private System.Windows.Forms.ComboBox _comboEditor;
        private DateTimePicker _dateEditor;
        private Control _editor;
        private int _editRow = -1;
        private int _editCol = -1;
        private bool _committing;

        private void InitializeInput()
        {
            _vScroll = new VScrollBar { Visible = false, TabStop = false, Cursor = Cursors.Default };
            _hScroll = new HScrollBar { Visible = false, TabStop = false, Cursor = Cursors.Default };
            _vScroll.Scroll += OnScrolled;
            _hScroll.Scroll += OnScrolled;
            _textEditor = new TextBox { Visible = false, BorderStyle = System.Windows.Forms.BorderStyle.None };
            _comboEditor = new System.Windows.Forms.ComboBox { Visible = false };
            _dateEditor = new DateTimePicker { Visible = false, Format = DateTimePickerFormat.Custom };
            _textEditor.KeyPress += OnTextEditorKeyPress;
            _comboEditor.DropDown += (s, e) => ComboDropDown?.Invoke(this, new ComboDropDownEventArgs(_editRow, _editCol));
            foreach (var editor in new Control[] { _textEditor, _comboEditor, _dateEditor })
            {
                editor.KeyDown += OnEditorKeyDown;
                editor.Leave += (s, e) => CommitEdit();
            }
            Controls.AddRange(new Control[] { _vScroll, _hScroll, _textEditor, _comboEditor, _dateEditor });
        }

        #region Current cell and selection

        /// <summary>
        /// A locked grid can't be edited.
        /// </summary>
        [DefaultValue(false)]
        public bool Locked
        {
            get { return _locked; }
            set
            {
                _locked = value;
                if (value) CommitEdit();
            }
        }

        public SelectionModeEnum SelectionMode
        {
            get { return _selectionMode; }
            set
            {
                _selectionMode = value;
                if (_row >= 0) SetSelection(_row, _col, _row, _col);
                ContentChanged();
            }
        }

        /// <summary>
        /// Whether dragging or Shift selects more than one cell (row, column).
        /// </summary>
        [DefaultValue(true)]
        public bool MultiSelect { get; set; } = true;

        /// <summary>
        /// The selected cells, or null while the grid has no current cell.
        /// </summary>
        [Browsable(false)]
        public Range Selection
        {
            get { return _row < 0 ? null : new Range(this, _selRow1, _selCol1, _selRow2, _selCol2); }
        }

        /// <summary>
        /// Row under the mouse at the last click (the first row of a merge area); -1 outside the cells.
        /// </summary>
        [Browsable(false)]
        public int MouseRow => _mouseRow;

        [Browsable(false)]
        public int MouseCol => _mouseCol;

        [DefaultValue(ResizeEnum.Columns)]
        public ResizeEnum AllowUserResizing { get; set; } = ResizeEnum.Columns;

        /// <summary>
        /// Whether the user may drag a header to move its column.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowUserReorderColumn { get; set; }

        /// <summary>
        /// Whether Tab moves between cells instead of to the next control.
        /// </summary>
        [DefaultValue(false)]
        public bool EnableTabKey { get; set; }

        /// <summary>
        /// Whether text the editor can't take (not a number, not a date) is reported in a message box.
        /// </summary>
        [DefaultValue(true)]
        public bool DisplayErrorMessage { get; set; } = true;

        public DateFormatEnum DateFormat { get; set; }

        public TimeFormatEnum TimeFormat { get; set; }

        private void ClampCurrentCell()
        {
            if (RowList.Count <= _fixedRows || ColumnList.Count == 0)
            {
                _row = _col = -1;
                _selRow1 = _selCol1 = _selRow2 = _selCol2 = -1;
                return;
            }
            int row = _row < 0 ? _fixedRows : Math.Min(_row, RowList.Count - 1);
            int col = _col < 0 ? Math.Min(_fixedCols, ColumnList.Count - 1) : Math.Min(_col, ColumnList.Count - 1);
            _row = row;
            _col = col;
            SetSelection(Math.Min(_selRow1 < 0 ? row : _selRow1, RowList.Count - 1), Math.Min(_selCol1 < 0 ? col : _selCol1, ColumnList.Count - 1),
                Math.Min(_selRow2 < 0 ? row : _selRow2, RowList.Count - 1), Math.Min(_selCol2 < 0 ? col : _selCol2, ColumnList.Count - 1));
        }

        private void SetSelection(int row1, int col1, int row2, int col2)
        {
            switch (_selectionMode)
            {
                case SelectionModeEnum.ByRow:
                    col1 = Math.Min(_fixedCols, ColumnList.Count - 1);
                    col2 = ColumnList.Count - 1;
                    break;
                case SelectionModeEnum.ByColumn:
                    row1 = Math.Min(_fixedRows, RowList.Count - 1);
                    row2 = RowList.Count - 1;
                    break;
                case SelectionModeEnum.ByCell:
                    row2 = row1;
                    col2 = col1;
                    break;
            }
            if (!MultiSelect && _selectionMode != SelectionModeEnum.ByRow && _selectionMode != SelectionModeEnum.ByColumn)
            {
                row2 = row1;
                col2 = col1;
            }
            _selRow1 = Math.Min(row1, row2);
            _selRow2 = Math.Max(row1, row2);
            _selCol1 = Math.Min(col1, col2);
            _selCol2 = Math.Max(col1, col2);
        }

        private bool InSelection(int row, int col)
        {
            return _row >= 0 && row >= _selRow1 && row <= _selRow2 && col >= _selCol1 && col <= _selCol2;
        }

        /// <summary>
        /// Makes (row1, col1) the current cell and selects the block up to (row2, col2). A pending edit is
        /// committed first; LeaveCell may redirect or cancel the move; EnterRow and SelChange follow.
        /// </summary>
        internal bool MoveTo(int row1, int col1, int row2, int col2, bool raiseEvents)
        {
            if (RowList.Count == 0 || ColumnList.Count == 0) return false;
            CommitEdit();
            int newRow = Math.Max(0, Math.Min(row1, RowList.Count - 1));
            int newCol = Math.Max(0, Math.Min(col1, ColumnList.Count - 1));
            if (raiseEvents && _row >= 0 && (newRow != _row || newCol != _col) && LeaveCell != null)
            {
                var args = new LeaveCellEventArgs(_row, _col, newRow, newCol);
                LeaveCell(this, args);
                if (args.Cancel) return false;
                if (args.NewRow != newRow || args.NewCol != newCol)
                {
                    newRow = Math.Max(0, Math.Min(args.NewRow, RowList.Count - 1));
                    newCol = Math.Max(0, Math.Min(args.NewCol, ColumnList.Count - 1));
                    row2 = newRow;
                    col2 = newCol;
                }
            }
            int oldRow = _row;
            _row = newRow;
            _col = newCol;
            SetSelection(newRow, newCol, Math.Max(0, Math.Min(row2, RowList.Count - 1)), Math.Max(0, Math.Min(col2, ColumnList.Count - 1)));
            EnsureVisible(newRow, newCol);
            Invalidate();
            if (raiseEvents)
            {
                if (newRow != oldRow) EnterRow?.Invoke(this, new EnterRowEventArgs(newRow));
                SelChange?.Invoke(this, new SelChangeEventArgs(_selRow1, _selCol1, _selRow2, _selCol2));
            }
            return true;
        }

        /// <summary>
        /// Moves the current cell by rows and columns, skipping hidden columns (and, for Tab and Enter,
        /// columns that are no tab stop).
        /// </summary>
        private void MoveBy(int rows, int cols, bool tabStopsOnly)
        {
            if (_row < 0) return;
            int row = Math.Max(_fixedRows, Math.Min(RowList.Count - 1, _row + rows));
            int col = _col;
            if (cols != 0)
            {
                int step = Math.Sign(cols);
                int c = col;
                while (true)
                {
                    c += step;
                    if (c >= ColumnList.Count)
                    {
                        if (!tabStopsOnly || row + 1 >= RowList.Count) return;
                        row++;
                        c = _fixedCols - 1;
                        continue;
                    }
                    if (c < _fixedCols)
                    {
                        if (!tabStopsOnly || row - 1 < _fixedRows) return;
                        row--;
                        c = ColumnList.Count;
                        continue;
                    }
                    var column = ColumnList[c];
                    if (column.Visible && column.Width > 0 && (!tabStopsOnly || column.TabStop)) break;
                }
                col = c;
            }
            var merge = MergeAt(row, col);
            if (merge != null && rows != 0 && merge.FirstRow == _row)
            {
                row = Math.Min(RowList.Count - 1, merge.LastRow + 1);
            }
            MoveTo(row, col, row, col, true);
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Focused && _editor == null) Focus();
            HitTest(e.Location, out _mouseRow, out _mouseCol);
            _dragged = false;
            if (e.Button != MouseButtons.Left || _mouseRow < 0 || _mouseCol < 0) return;

            if (_mouseRow < _fixedRows)
            {
                int border = ColumnBorderAt(e.X);
                if (border >= 0 && AllowUserResizing == ResizeEnum.Columns)
                {
                    _resizeCol = border;
                    _resizeStartX = e.X;
                    _resizeStartWidth = ColumnList[border].Width;
                    return;
                }
                if (AllowUserReorderColumn && _mouseCol >= FirstScrollCol)
                {
                    _dragCol = _mouseCol;
                    _dragStartX = e.X;
                }
                return;
            }
            if (_mouseCol < _fixedCols) return;

            if ((ModifierKeys & Keys.Shift) != 0 && MultiSelect && _row >= 0)
            {
                SetSelection(_row, _col, _mouseRow, _mouseCol);
                Invalidate();
                SelChange?.Invoke(this, new SelChangeEventArgs(_selRow1, _selCol1, _selRow2, _selCol2));
                return;
            }
            bool wasCurrent = _mouseRow == _row && _mouseCol == _col;
            if (!MoveTo(_mouseRow, _mouseCol, _mouseRow, _mouseCol, true)) return;
            _selecting = MultiSelect;
            var type = CellTypeOf(_row, _col);
            if (type == CellTypeEnum.CheckBox && CanChange(_row, _col))
            {
                var data = RowList[_row].Cells[_col];
                ChangeText(_row, _col, data.Text == "1" ? "0" : "1");
            }
            else if (wasCurrent && (type == CellTypeEnum.ComboList || type == CellTypeEnum.DateBox || type == CellTypeEnum.TimeBox || type == CellTypeEnum.DateTimeBox))
            {
                BeginEdit(null);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_resizeCol >= 0)
            {
                ColumnList[_resizeCol].Width = Math.Max(2, _resizeStartWidth + e.X - _resizeStartX);
                return;
            }
            if (_dragCol >= 0)
            {
                _dragged |= Math.Abs(e.X - _dragStartX) > 4;
                Cursor = _dragged ? Cursors.SizeWE : Cursors.Default;
                return;
            }
            if (_selecting && e.Button == MouseButtons.Left && _row >= 0)
            {
                int row, col;
                HitTest(e.Location, out row, out col);
                if (row >= _fixedRows && col >= _fixedCols && (row != _selRow2 || col != _selCol2))
                {
                    SetSelection(_row, _col, row, col);
                    Invalidate();
                }
                return;
            }
            int hoverRow, hoverCol;
            HitTest(e.Location, out hoverRow, out hoverCol);
            if (hoverRow >= 0 && hoverRow < _fixedRows && AllowUserResizing == ResizeEnum.Columns && ColumnBorderAt(e.X) >= 0)
            {
                Cursor = Cursors.VSplit;
            }
            else if (hoverRow >= _fixedRows && hoverCol >= _fixedCols && CellTypeOf(hoverRow, hoverCol) == CellTypeEnum.Hyperlink)
            {
                Cursor = Cursors.Hand;
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_selecting)
            {
                _selecting = false;
                if (_selRow1 != _selRow2 || _selCol1 != _selCol2)
                {
                    SelChange?.Invoke(this, new SelChangeEventArgs(_selRow1, _selCol1, _selRow2, _selCol2));
                }
            }
            if (_resizeCol >= 0)
            {
                _resizeCol = -1;
                Cursor = Cursors.Default;
                return;
            }
            if (_dragCol >= 0)
            {
                int from = _dragCol;
                _dragCol = -1;
                Cursor = Cursors.Default;
                if (_dragged)
                {
                    int row, to;
                    HitTest(e.Location, out row, out to);
                    if (to >= FirstScrollCol && to != from)
                    {
                        MoveColumn(from, to);
                        AfterReorderColumn?.Invoke(this, new AfterReorderColumnEventArgs(from, to));
                    }
                    return;
                }
            }
            if (e.Button == MouseButtons.Left)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button != MouseButtons.Left) return;
            DoubleClick?.Invoke(this, EventArgs.Empty);
            if (_mouseRow == _row && _mouseCol == _col && CellTypeOf(_row, _col) != CellTypeEnum.CheckBox)
            {
                BeginEdit(null);
            }
        }

        /// <summary>
        /// The column whose right edge (in the header) is at x, or -1.
        /// </summary>
        private int ColumnBorderAt(int x)
        {
            EnsureLayout();
            foreach (var s in _colSlots)
            {
                if (Math.Abs(s.Pos + s.Size - x) <= ResizeMargin) return s.Index;
            }
            return -1;
        }

        private void MoveColumn(int from, int to)
        {
            CommitEdit();
            var column = ColumnList[from];
            ColumnList.RemoveAt(from);
            ColumnList.Insert(to, column);
            foreach (var row in RowList)
            {
                var cell = row.Cells[from];
                row.Cells.RemoveAt(from);
                row.Cells.Insert(to, cell);
            }
            int first = Math.Min(from, to), last = Math.Max(from, to);
            Merges.RemoveAll(m => m.LastCol >= first && m.FirstCol <= last);
            if (_col == from) _col = to;
            ContentChanged();
        }

        #endregion

        #region Keyboard

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Enter:
                    return true;
                case Keys.Tab:
                    return EnableTabKey;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (_row < 0 || e.Handled) return;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    MoveBy(-1, 0, false);
                    break;
                case Keys.Down:
                    MoveBy(1, 0, false);
                    break;
                case Keys.Left:
                    MoveBy(0, -1, false);
                    break;
                case Keys.Right:
                    MoveBy(0, 1, false);
                    break;
                case Keys.PageUp:
                    MoveBy(-Math.Max(1, _vScroll.LargeChange), 0, false);
                    break;
                case Keys.PageDown:
                    MoveBy(Math.Max(1, _vScroll.LargeChange), 0, false);
                    break;
                case Keys.Home:
                    MoveTo(_fixedRows, _col, _fixedRows, _col, true);
                    break;
                case Keys.End:
                    MoveTo(RowList.Count - 1, _col, RowList.Count - 1, _col, true);
                    break;
                case Keys.Enter:
                    MoveBy(0, 1, true);
                    break;
                case Keys.Tab:
                    MoveBy(0, e.Shift ? -1 : 1, true);
                    break;
                case Keys.F2:
                    BeginEdit(null);
                    break;
                case Keys.Space:
                    if (CellTypeOf(_row, _col) == CellTypeEnum.CheckBox && CanChange(_row, _col))
                    {
                        ChangeText(_row, _col, RowList[_row].Cells[_col].Text == "1" ? "0" : "1");
                    }
                    else
                    {
                        return;
                    }
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || _row < 0 || char.IsControl(e.KeyChar)) return;
            if (CellTypeOf(_row, _col) == CellTypeEnum.TextBox)
            {
                BeginEdit(e.KeyChar);
                e.Handled = true;
            }
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    CancelEdit();
                    break;
                case Keys.Enter:
                    MoveBy(0, 1, true);
                    break;
                case Keys.Tab:
                    if (!EnableTabKey) return;
                    MoveBy(0, e.Shift ? -1 : 1, true);
                    break;
                case Keys.Up:
                    if (_editor == _comboEditor && _comboEditor.DroppedDown || _editor == _dateEditor) return;
                    MoveBy(-1, 0, false);
                    break;
                case Keys.Down:
                    if (_editor == _comboEditor || _editor == _dateEditor) return;
                    MoveBy(1, 0, false);
                    break;
                default:
                    return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        private void OnTextEditorKeyPress(object sender, KeyPressEventArgs e)
        {
            if (_editCol < 0 || ColumnList[_editCol].Mask != MaskEnum.Number || char.IsControl(e.KeyChar)) return;
            var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var text = _textEditor.Text.Remove(_textEditor.SelectionStart, _textEditor.SelectionLength)
                .Insert(_textEditor.SelectionStart, e.KeyChar.ToString());
            e.Handled = !IsNumberInput(text, decimalSeparator, ColumnList[_editCol].DecimalLength);
        }

        /// <summary>
        /// Whether text is (the start of) a signed decimal number with at most the given decimals.
        /// </summary>
        private static bool IsNumberInput(string text, string decimalSeparator, int decimals)
        {
            if (text.StartsWith("-")) text = text.Substring(1);
            var parts = text.Split(new[] { decimalSeparator }, StringSplitOptions.None);
            if (parts.Length > 2 || parts.Any(p => p.Any(ch => !char.IsDigit(ch)))) return false;
            return parts.Length == 1 || decimals <= 0 || parts[1].Length <= decimals;
        }

        #endregion

        #region Editing

        /// <summary>
        /// Whether an editor is shown.
        /// </summary>
        [Browsable(false)]
        public bool EditorVisible => _editor != null;

        /// <summary>
        /// Caret position in the text editor; 0 while none is shown.
        /// </summary>
        [Browsable(false)]
        public int SelectionStart
        {
            get { return _editor == _textEditor ? _textEditor.SelectionStart : 0; }
            set
            {
                if (_editor == _textEditor)
                {
                    _textEditor.SelectionStart = Math.Min(Math.Max(0, value), _textEditor.TextLength);
                }
            }
        }

        /// <summary>
        /// Commits what the editor holds into its cell.
        /// </summary>
        public void EndCurrentEdit()
        {
            CommitEdit();
        }

        private bool CanChange(int row, int col)
        {
            return !_locked && row >= _fixedRows && col >= _fixedCols
                && !RowList[row].Cells[col].Locked && !RowList[row].Locked && !ColumnList[col].Locked;
        }

        private void BeginEdit(char? firstChar)
        {
            if (_editor != null || _row < 0 || !CanChange(_row, _col)) return;
            var type = CellTypeOf(_row, _col);
            var text = RowList[_row].Cells[_col].Text;
            var column = ColumnList[_col];
            switch (type)
            {
                case CellTypeEnum.TextBox:
                    _textEditor.MaxLength = column.MaxLength > 0 ? column.MaxLength : 32767;
                    _textEditor.TextAlign = AlignmentOf(_row, _col) == AlignmentEnum.RightCenter ? HorizontalAlignment.Right
                        : AlignmentOf(_row, _col) == AlignmentEnum.CenterCenter ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                    _textEditor.Text = firstChar.HasValue ? firstChar.ToString() : text;
                    _textEditor.SelectionStart = _textEditor.TextLength;
                    _editor = _textEditor;
                    break;
                case CellTypeEnum.ComboList:
                    var combo = column.Combo ?? new ComboBox();
                    _comboEditor.Items.Clear();
                    _comboEditor.Items.AddRange(ComboItems(combo).ToArray());
                    _comboEditor.DropDownStyle = combo.Locked ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
                    _comboEditor.AutoCompleteMode = combo.AutoComplete && !combo.Locked ? AutoCompleteMode.SuggestAppend : AutoCompleteMode.None;
                    _comboEditor.AutoCompleteSource = combo.AutoComplete && !combo.Locked ? AutoCompleteSource.ListItems : AutoCompleteSource.None;
                    _comboEditor.SelectedIndex = _comboEditor.Items.IndexOf(text);
                    if (!combo.Locked) _comboEditor.Text = text;
                    _editor = _comboEditor;
                    break;
                case CellTypeEnum.DateBox:
                case CellTypeEnum.TimeBox:
                case CellTypeEnum.DateTimeBox:
                    DateTime value;
                    _dateEditor.CustomFormat = EditorDateFormat(type);
                    _dateEditor.ShowUpDown = type == CellTypeEnum.TimeBox;
                    _dateEditor.Value = DateTime.TryParse(text, out value) ? value : DateTime.Now;
                    _editor = _dateEditor;
                    break;
                default:
                    return;
            }
            _editRow = _row;
            _editCol = _col;
            PlaceEditor();
            _editor.Visible = true;
            _editor.Focus();
            EditRow?.Invoke(this, new EditRowEventArgs(_editRow));
        }

        /// <summary>
        /// The column's FormatString, else the grid's DateFormat (mmdd) and TimeFormat (hh_mm).
        /// </summary>
        private string EditorDateFormat(CellTypeEnum type)
        {
            if (!string.IsNullOrEmpty(ColumnList[_col].FormatString)) return ColumnList[_col].FormatString;
            string date = DateFormat == DateFormatEnum.mmdd ? "MM-dd" : null;
            string time = TimeFormat == TimeFormatEnum.hh_mm ? "HH:mm" : null;
            return type == CellTypeEnum.DateBox ? date : type == CellTypeEnum.TimeBox ? time : date + " " + time;
        }

        private static IEnumerable<string> ComboItems(ComboBox combo)
        {
            IEnumerable items = combo.DataSource as DataTable != null ? ((DataTable)combo.DataSource).DefaultView : combo.DataSource as IEnumerable;
            if (items == null || combo.DataSource is string) yield break;
            foreach (var item in items)
            {
                if (string.IsNullOrEmpty(combo.DisplayMember))
                {
                    yield return Convert.ToString(item);
                }
                else if (item is DataRowView)
                {
                    yield return Convert.ToString(((DataRowView)item)[combo.DisplayMember]);
                }
                else
                {
                    yield return Convert.ToString(TypeDescriptor.GetProperties(item)[combo.DisplayMember]?.GetValue(item));
                }
            }
        }

        private void PlaceEditor()
        {
            if (_editor == null) return;
            var bounds = CellBounds(_editRow, _editCol);
            if (bounds.IsEmpty)
            {
                _editor.Visible = false;
                return;
            }
            if (_editor == _textEditor)
            {
                bounds.Inflate(-2, -(bounds.Height - _textEditor.PreferredHeight) / 2);
            }
            _editor.Bounds = bounds;
        }

        /// <summary>
        /// Writes the editor's text into its cell, raising CellChanging and CellChange when it differs.
        /// </summary>
        private void CommitEdit()
        {
            if (_editor == null || _committing) return;
            _committing = true;
            try
            {
                var editor = _editor;
                int row = _editRow, col = _editCol;
                string text;
                if (editor == _dateEditor)
                {
                    text = _dateEditor.Value.ToString(_dateEditor.CustomFormat);
                }
                else
                {
                    text = editor.Text;
                }
                CloseEditor();
                if (row >= RowList.Count || col >= ColumnList.Count || text == RowList[row].Cells[col].Text) return;
                if (ColumnList[col].Mask == MaskEnum.Number && text.Length > 0 && !IsNumber(text.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".")))
                {
                    if (DisplayErrorMessage)
                    {
                        MessageBox.Show(this, "请输入数字。", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }
                ChangeText(row, col, text);
            }
            finally
            {
                _committing = false;
            }
        }

        private void CancelEdit()
        {
            CloseEditor();
        }

        private void CloseEditor()
        {
            var editor = _editor;
            _editor = null;
            _editRow = _editCol = -1;
            if (editor == null) return;
            bool hadFocus = editor.ContainsFocus;
            editor.Visible = false;
            if (hadFocus) Focus();
            Invalidate();
        }

        private void ChangeText(int row, int col, string text)
        {
            CellChanging?.Invoke(this, new CellChangingEventArgs(row, col));
            RowList[row].Cells[col].Text = text;
            ContentChanged();
            CellChange?.Invoke(this, new CellChangeEventArgs(row, col));
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #endregion
    }
}
