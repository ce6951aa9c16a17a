/*
 * Holds one row of dining_order_extend_history with the same properties and column names as
 * DiningOrderExtendInfo, differing only in the table it maps to, so a row can be copied field by
 * field from one to the other.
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
    [TableMapping(TableName = "dining_order_extend_history")]
    public class DiningOrderExtendHistroyInfo : Model
    {

        #region Public Properties

        [TableMapping(FieldName = "order_id", PrimaryKey = true)]
        public long OrderId { get; set; }

        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        [TableMapping(FieldName = "is_takeup_dish")]
        public int IsTakeupDish { get; set; }

        [TableMapping(FieldName = "table_banquet_num")]
        public int TableBanquetNum { get; set; }

        [TableMapping(FieldName = "takeup_banquet_num")]
        public int TakeupBanquetNum { get; set; }

        /// <summary>
        /// TakeupTime is nullable, so an order with no takeup time keeps null instead of
        /// DateTime.MinValue.
        /// </summary>
        [TableMapping(FieldName = "takeup_time")]
        public Nullable<DateTime> TakeupTime { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        #endregion

    }
}
