/*
 * Drop-down column. It adds the list's data source, its display and value member names, and a
 * setting for the range where that source is looked up.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGridComboxColumn:BMGridColumn
    {
        /// <summary>
        /// 对应下拉框数据源
        /// </summary>
        public Object DataSource { get; set; }

        /// <summary>
        /// 下拉框显示成员
        /// </summary>
        public String DisplayMember { get; set; }

        /// <summary>
        /// 下拉框值成员
        /// </summary>
        public String ValueMember { get; set; }

        /// <summary>
        /// 数据源查找范围
        /// </summary>
        public BMGridComboxColumnSourceRangeType SourceRangeType { get; set; }

        public override BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.Combox;
            }
        }

        public BMGridComboxColumn()
        {
            // The lookup range starts as FullColumn; DataSource, DisplayMember and ValueMember
            // stay null until the caller sets them.
            this.SourceRangeType = BMGridComboxColumnSourceRangeType.FullColumn;
        }
    }
}
