/*
 * Cell-leave event data: the current and target cell positions, plus a Cancel flag that handlers
 * can set.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 当前选中单元格将要转到新的单元时，触发事件参数
    /// </summary>
    public class GridCellLeaveEventArgs : EventArgs
    {
        public int RowIndex { get; set; }

        public int ColumIndex { get; set; }

        public int NewRowIndex { get; set; }

        public int NewColumnIndex { get; set; }

        public bool Cancel { get; set; }

        public GridCellLeaveEventArgs()
        {
            
        }

        /// <summary>
        /// Cancel starts false. The parameterless constructor also leaves it false, with all four
        /// indexes at 0.
        /// </summary>
        public GridCellLeaveEventArgs(int rowIndex, int colIndex, int newRowIndex, int newColIndex)
        {
            this.RowIndex = rowIndex;
            this.ColumIndex = colIndex;
            this.NewRowIndex = newRowIndex;
            this.NewColumnIndex = newColIndex;
            this.Cancel = false;
        }
    }
}
