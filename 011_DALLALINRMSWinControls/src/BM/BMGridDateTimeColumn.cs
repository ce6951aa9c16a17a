/*
 * Date-time column. It adds the kind of date value the column holds and reports DateTime as its
 * type.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGridDateTimeColumn : BMGridColumn
    {
        /// <summary>
        /// 表格时间列日期类型
        /// </summary>
        public BMGridDateTimeColumnType DateTimeType { get; set; }

        public override BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.DateTime;
            }
        }
        /// <summary>
        /// DateTimeType is not set here, so it starts at the enum's zero value.
        /// </summary>
        public BMGridDateTimeColumn()
        { 
        }
    }
}
