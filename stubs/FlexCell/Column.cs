// Replacement for FlexCell.Column: a grid column's settings (width, visibility, editing, type, sorting).
namespace FlexCell
{
    [Serializable]
    public class Column
    {
        [NonSerialized]
        internal Grid Grid;
        [NonSerialized]
        internal ComboBox Combo;
        private int _width;
        private bool _visible = true;
        private AlignmentEnum? _alignment;
        private CellTypeEnum _cellType = CellTypeEnum.TextBox;
        private SortIndicatorEnum _userSortIndicator;

        internal Column(Grid grid, int width)
        {
            Grid = grid;
            _width = width;
        }

        internal AlignmentEnum? AlignmentOrNull => _alignment;

        internal int Index => Grid == null ? -1 : Grid.ColumnList.IndexOf(this);

        public int Width
        {
            get { return _width; }
            set
            {
                _width = Math.Max(0, value);
                Grid?.ContentChanged();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                Grid?.ContentChanged();
            }
        }

        /// <summary>
        /// A locked column's cells can't be edited.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Whether Tab and Enter stop on this column.
        /// </summary>
        public bool TabStop { get; set; } = true;

        public AlignmentEnum Alignment
        {
            get { return _alignment ?? AlignmentEnum.LeftCenter; }
            set
            {
                _alignment = value;
                Grid?.ContentChanged();
            }
        }

        public CellTypeEnum CellType
        {
            get { return _cellType; }
            set
            {
                _cellType = value;
                Grid?.ContentChanged();
            }
        }

        public SortIndicatorEnum UserSortIndicator
        {
            get { return _userSortIndicator; }
            set
            {
                _userSortIndicator = value;
                Grid?.ContentChanged();
            }
        }

        /// <summary>
        /// Longest text the editor takes; 0 for no limit.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Format the editors write dates and times in.
        /// </summary>
        public string FormatString { get; set; }

        /// <summary>
        /// Number lets the editor take a signed decimal number only.
        /// </summary>
        public MaskEnum Mask { get; set; }

        /// <summary>
        /// Decimals a Number mask allows.
        /// </summary>
        public int DecimalLength { get; set; }

        /// <summary>
        /// Sorts the rows between the fixed rows and the frozen bottom rows by this column's text;
        /// texts that are numbers compare as numbers.
        /// </summary>
        public void Sort(SortEnum order)
        {
            Grid.SortRows(Index, order);
        }

        /// <summary>
        /// Makes the column as wide as its widest text.
        /// </summary>
        public void AutoFit()
        {
            Grid.AutoFitColumn(Index);
        }

        public void Delete()
        {
            Grid.DeleteColumns(Index, Index);
        }
    }
}
