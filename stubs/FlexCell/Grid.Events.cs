// Replacement for the FlexCell grid control: the grid's events, their handlers and arguments.
namespace FlexCell
{
    public partial class Grid
    {
        public delegate void ClickEventHandler(object sender, EventArgs e);

        public delegate void DoubleClickEventHandler(object sender, EventArgs e);

        public delegate void EnterRowEventHandler(object sender, EnterRowEventArgs e);

        public delegate void LeaveCellEventHandler(object sender, LeaveCellEventArgs e);

        public delegate void SelChangeEventHandler(object sender, SelChangeEventArgs e);

        public delegate void CellChangingEventHandler(object sender, CellChangingEventArgs e);

        public delegate void CellChangeEventHandler(object sender, CellChangeEventArgs e);

        public delegate void EditRowEventHandler(object sender, EditRowEventArgs e);

        public delegate void ComboDropDownEventHandler(object sender, ComboDropDownEventArgs e);

        public delegate void AfterReorderColumnEventHandler(object sender, AfterReorderColumnEventArgs e);

        public delegate void PercentCompleteEventHandler(object sender, PercentCompleteEventArgs e);

        /// <summary>
        /// A cell was clicked (MouseRow and MouseCol tell which).
        /// </summary>
        public new event ClickEventHandler Click;

        public new event DoubleClickEventHandler DoubleClick;

        /// <summary>
        /// The current cell moved to another row.
        /// </summary>
        public event EnterRowEventHandler EnterRow;

        /// <summary>
        /// The current cell is about to move; the handler may change the target or cancel the move.
        /// </summary>
        public event LeaveCellEventHandler LeaveCell;

        public event SelChangeEventHandler SelChange;

        /// <summary>
        /// The user is about to change a cell's text.
        /// </summary>
        public event CellChangingEventHandler CellChanging;

        /// <summary>
        /// The user changed a cell's text.
        /// </summary>
        public event CellChangeEventHandler CellChange;

        /// <summary>
        /// The user starts editing a cell of a row.
        /// </summary>
        public event EditRowEventHandler EditRow;

        /// <summary>
        /// A ComboList cell's list opens.
        /// </summary>
        public event ComboDropDownEventHandler ComboDropDown;

        /// <summary>
        /// The user dragged a column to another position.
        /// </summary>
        public event AfterReorderColumnEventHandler AfterReorderColumn;

        public class EnterRowEventArgs : EventArgs
        {
            public EnterRowEventArgs(int row)
            {
                Row = row;
            }

            public int Row { get; }
        }

        public class LeaveCellEventArgs : EventArgs
        {
            public LeaveCellEventArgs(int row, int col, int newRow, int newCol)
            {
                Row = row;
                Col = col;
                NewRow = newRow;
                NewCol = newCol;
            }

            public int Row { get; }

            public int Col { get; }

            public int NewRow { get; set; }

            public int NewCol { get; set; }

            public bool Cancel { get; set; }
        }

        public class SelChangeEventArgs : EventArgs
        {
            public SelChangeEventArgs(int firstRow, int firstCol, int lastRow, int lastCol)
            {
                FirstRow = firstRow;
                FirstCol = firstCol;
                LastRow = lastRow;
                LastCol = lastCol;
            }

            public int FirstRow { get; }

            public int FirstCol { get; }

            public int LastRow { get; }

            public int LastCol { get; }
        }

        public class CellChangingEventArgs : EventArgs
        {
            public CellChangingEventArgs(int row, int col)
            {
                Row = row;
                Col = col;
            }

            public int Row { get; }

            public int Col { get; }
        }

        public class CellChangeEventArgs : EventArgs
        {
            public CellChangeEventArgs(int row, int col)
            {
                Row = row;
                Col = col;
            }

            public int Row { get; }

            public int Col { get; }
        }

        public class EditRowEventArgs : EventArgs
        {
            public EditRowEventArgs(int row)
            {
                Row = row;
            }

            public int Row { get; }
        }

        public class ComboDropDownEventArgs : EventArgs
        {
            public ComboDropDownEventArgs(int row, int col)
            {
                Row = row;
                Col = col;
            }

            public int Row { get; }

            public int Col { get; }
        }

        public class AfterReorderColumnEventArgs : EventArgs
        {
            public AfterReorderColumnEventArgs(int originalPosition, int newPosition)
            {
                OriginalPosition = originalPosition;
                NewPosition = newPosition;
            }

            public int OriginalPosition { get; }

            public int NewPosition { get; }
        }

        public class PercentCompleteEventArgs : EventArgs
        {
            public PercentCompleteEventArgs(int percent)
            {
                Percent = percent;
            }

            public int Percent { get; }
        }
    }
}
