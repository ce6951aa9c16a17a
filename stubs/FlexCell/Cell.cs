// Replacement for FlexCell.Cell: one cell of the grid, read and written in place.
using System.Drawing;

namespace FlexCell
{
    public class Cell
    {
        private readonly Grid _grid;
        private readonly int _row;
        private readonly int _col;

        internal Cell(Grid grid, int row, int col)
        {
            _grid = grid;
            _row = row;
            _col = col;
        }

        private CellData Data => _grid.RowList[_row].Cells[_col];

        public string Text
        {
            get { return Data.Text; }
            set
            {
                Data.Text = value ?? string.Empty;
                _grid.ContentChanged();
            }
        }

        /// <summary>
        /// The text as a number; 0 when it is none.
        /// </summary>
        public double DoubleValue
        {
            get { return Grid.ToDouble(Data.Text); }
        }

        public AlignmentEnum Alignment
        {
            get { return _grid.AlignmentOf(_row, _col); }
            set
            {
                Data.Alignment = value;
                _grid.ContentChanged();
            }
        }

        public Font Font
        {
            get { return _grid.FontOf(_row, _col); }
            set
            {
                Data.Font = value;
                _grid.ContentChanged();
            }
        }

        /// <summary>
        /// True when the cell, its row or its column is locked.
        /// </summary>
        public bool Locked
        {
            get { return Data.Locked || _grid.RowList[_row].Locked || _grid.ColumnList[_col].Locked; }
            set { Data.Locked = value; }
        }

        public CellTypeEnum CellType
        {
            get { return _grid.CellTypeOf(_row, _col); }
            set
            {
                Data.CellType = value;
                _grid.ContentChanged();
            }
        }

        public bool WrapText
        {
            get { return Data.WrapText; }
            set
            {
                Data.WrapText = value;
                _grid.ContentChanged();
            }
        }

        /// <summary>
        /// Makes this the current cell and gives the grid the focus.
        /// </summary>
        public void SetFocus()
        {
            _grid.MoveTo(_row, _col, _row, _col, true);
            _grid.Focus();
        }
    }
}
