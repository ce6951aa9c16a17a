/*
 * Maps one row of dining_order_timer, which records a timing span for a dining order: its begin
 * and end times, a manual discount, a stop flag, a status and the time-charge offer it uses.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// RMS_MAIN_TABLE repeats the table name from the TableMapping attribute as a plain constant,
    /// so the two strings must be changed together. IsStop and StatusCode are int flags, not bool.
    /// TimeChargeOfferId is a string while the order key is a long, and it has the same type and
    /// column name as the time_charge_offer_id field on DiningTableTypeInfo.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dining_order_timer")]
    public class DiningOrderTimerInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "dining_order_timer";

        /// <summary>
        /// 计时信息主键
        /// </summary>
        [TableMapping(FieldName = "dining_order_timer_id", PrimaryKey = true)]
        public long DiningOrderTimerId { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }

        /// <summary>
        /// 计时开始时间
        /// </summary>
        [TableMapping(FieldName = "begin_time")]
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 计时结束时间
        /// </summary>
        [TableMapping(FieldName = "end_time")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 手工折扣比率
        /// </summary>
        [TableMapping(FieldName = "manual_discount")]
        public int ManualDiscount { get; set; }

        /// <summary>
        /// 是否停止计时
        /// </summary>
        [TableMapping(FieldName = "is_stop")]
        public int IsStop { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 计时Id
        /// </summary>
        [TableMapping(FieldName = "time_charge_offer_id")]
        public string TimeChargeOfferId { get; set; }
    }
}
