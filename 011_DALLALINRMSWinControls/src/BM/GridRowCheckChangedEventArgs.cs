/*
 * Event data for a change in a row's check state: the row index and whether the row is checked.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 行选择状态变更
    /// </summary>
    public class GridRowCheckChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 行索引
        /// </summary>
        public int RowIndex { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>
        /// Leaves RowIndex at 0 and IsChecked false until the properties are set.
        /// </summary>
        public GridRowCheckChangedEventArgs()
        {
            
        }

        public GridRowCheckChangedEventArgs(int rowIndex, bool isChecked)
        {
            this.RowIndex = rowIndex;
            this.IsChecked = isChecked;
        }
    }
}
