/*
 * Event data for a change of selected row: its index and its data object. GridCellClickEventArgs
 * extends it with a column index.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 表格选定行变更
    /// </summary>
    public class GridSelctionRowChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 选择选定行索引
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// 行数据
        /// </summary>
        public object RowData { get; set; }

        /// <summary>
        /// Leaves RowIndex at 0 and RowData null. The derived click arguments call this constructor
        /// before setting their own values.
        /// </summary>
        public GridSelctionRowChangedEventArgs()
        {
            
        }

        public GridSelctionRowChangedEventArgs(int rowIndex, object data)
        {
            this.RowIndex = rowIndex;
            this.RowData = data;
        }
    }
}
