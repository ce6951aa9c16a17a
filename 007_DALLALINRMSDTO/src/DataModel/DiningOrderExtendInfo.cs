/*
 * Maps one row of the dining_order_extend table, keyed by OrderId and linked to a consumption. The
 * history model repeats these fields, so a column added here needs the same change there to keep
 * the two in step.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 堂食到店订单  data对象
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dining_order_extend")]
    public class DiningOrderExtendInfo : Model
    {
        #region Public Properties

        [TableMapping(FieldName = "order_id", PrimaryKey = true)]
        public long OrderId { get; set; }

        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        /// IsTakeupDish is an int flag, and the two banquet counts are plain ints with no range
        /// check; all start at 0.
        /// </summary>
        [TableMapping(FieldName = "is_takeup_dish")]
        public int IsTakeupDish { get; set; }

        [TableMapping(FieldName = "table_banquet_num")]
        public int TableBanquetNum { get; set; }

        [TableMapping(FieldName = "takeup_banquet_num")]
        public int TakeupBanquetNum { get; set; }

        [TableMapping(FieldName = "takeup_time")]
        public Nullable<DateTime> TakeupTime { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        #endregion

    }
}
