/*
 * Sealed event data for a material selection: the row index and the row's previous data, set
 * through the properties after the parameterless constructor.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    public sealed class GridMaterialSelctedEventArgs : EventArgs
    {
        /// <summary>
        /// 选择物料行索引
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// 原行数据
        /// </summary>
        public object OldRowData { get; set; }

        public GridMaterialSelctedEventArgs()
        { 
        
        }
    }
}
