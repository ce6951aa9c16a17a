/*
 * Cell click data. It adds the column index to the row index and row data inherited from
 * GridSelctionRowChangedEventArgs.
 */
namespace DALLALIN.RMS.WinControls.BM
{
    public class GridCellClickEventArgs : GridSelctionRowChangedEventArgs
    {
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Leaves both indexes at 0 and RowData null.
        /// </summary>
        public GridCellClickEventArgs()
        {
            
        }

        public GridCellClickEventArgs(int rowIndex, int colIndex, object rowData)
        {
            this.RowIndex = rowIndex;
            this.ColumnIndex = colIndex;
            this.RowData = rowData;
        }
    }
}
