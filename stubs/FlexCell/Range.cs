// Replacement for FlexCell.Range: a block of cells styled, merged, selected or deleted together.
using System.Drawing;

namespace FlexCell
{
    public class Range
    {
        private readonly Grid _grid;

        internal Range(Grid grid, int firstRow, int firstCol, int lastRow, int lastCol)
        {
            _grid = grid;
            FirstRow = Math.Min(firstRow, lastRow);
            LastRow = Math.Max(firstRow, lastRow);
            FirstCol = Math.Min(firstCol, lastCol);
            LastCol = Math.Max(firstCol, lastCol);
        }

        public int FirstRow { get; }

        public int LastRow { get; }

        public int FirstCol { get; }

        public int LastCol { get; }

        public Color ForeColor
        {
            set { ForEach(c => c.ForeColor = value); }
        }

        public Color BackColor
        {
            set { ForEach(c => c.BackColor = value); }
        }

        public bool FontBold
        {
            set { ForEach(c => c.Bold = value); }
        }

        public bool WrapText
        {
            set { ForEach(c => c.WrapText = value); }
        }

        /// <summary>
        /// Shows the block as one cell; merges it overlaps are taken into it.
        /// </summary>
        public void Merge()
        {
            _grid.Merge(FirstRow, FirstCol, LastRow, LastCol);
        }

        /// <summary>
        /// Draws (Thin) or clears (None) the lines around every cell of the block.
        /// </summary>
        public void set_Borders(EdgeEnum edge, LineStyleEnum lineStyle)
        {
            ForEach(c => c.Border = lineStyle != LineStyleEnum.None);
        }

        /// <summary>
        /// Selects the block and makes its first cell the current cell.
        /// </summary>
        public void SelectCells()
        {
            _grid.MoveTo(FirstRow, FirstCol, LastRow, LastCol, true);
        }

        public void DeleteByRow()
        {
            _grid.DeleteRows(FirstRow, LastRow);
        }

        public void DeleteByCol()
        {
            _grid.DeleteColumns(FirstCol, LastCol);
        }

        private void ForEach(Action<CellData> set)
        {
            for (int r = FirstRow; r <= LastRow; r++)
            {
                for (int c = FirstCol; c <= LastCol; c++)
                {
                    set(_grid.RowList[r].Cells[c]);
                }
            }
            _grid.ContentChanged();
        }
    }
}
