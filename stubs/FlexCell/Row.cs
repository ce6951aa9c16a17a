// Replacement for FlexCell.Row: one grid row with its cells.
using System.Drawing;

namespace FlexCell
{
    [Serializable]
    public class Row
    {
        [NonSerialized]
        internal Grid Grid;
        internal readonly List<CellData> Cells = new List<CellData>();
        private int _height;
        private bool _locked;

        internal Row(Grid grid, int height, int cols)
        {
            Grid = grid;
            _height = height;
            for (int i = 0; i < cols; i++)
            {
                Cells.Add(new CellData());
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                _height = Math.Max(0, value);
                Grid?.ContentChanged();
            }
        }

        /// <summary>
        /// A locked row's cells can't be edited.
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }
    }

    /// <summary>
    /// What a cell holds; unset styles fall back to the column and the grid.
    /// </summary>
    [Serializable]
    internal class CellData
    {
        public string Text = string.Empty;
        public AlignmentEnum? Alignment;
        public Color? ForeColor;
        public Color? BackColor;
        public Font Font;
        public bool Bold;
        public bool Locked;
        public CellTypeEnum? CellType;
        public bool WrapText;
        public bool Border;
    }

    /// <summary>
    /// Cells shown as one, drawn with the text of the first.
    /// </summary>
    [Serializable]
    internal class MergeArea
    {
        public int FirstRow;
        public int FirstCol;
        public int LastRow;
        public int LastCol;

        public bool Contains(int row, int col)
        {
            return row >= FirstRow && row <= LastRow && col >= FirstCol && col <= LastCol;
        }
    }
}
