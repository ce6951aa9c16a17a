/*
 * Holds one row of the consumption_pickup_remind_log table as a serializable Model. Each property
 * is tagged with the column it maps to, and Id is marked as the primary key.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 到店消费 取餐提醒服务反序列化数据对象
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_pickup_remind_log")]
    public class ConsumptionPickupRemindLogInfo : Model
    {
        #region Public Properties

        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public long Id { get; set; }

        [TableMapping(FieldName = "consumption_id")]  
        public long ConsumptionId { get; set; }

        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// IsReminded is stored as an int rather than a bool, so a new instance starts at 0 until
        /// it is set.
        /// </summary>
        [TableMapping(FieldName = "is_reminded")]
        public int IsReminded { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        #endregion
    }
}
