/*
 * Maps one row of the consumption_ticket_pay_cache table, tying a ticket id and its raw ticket
 * data to a consumption and one payment under it.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 消费卡券支付缓存数据表 数据对象模型
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_ticket_pay_cache")]
    public class ConsumptionTicketPayCacheInfo : Model
    {
        #region Public Properties

        [TableMapping(FieldName = "ticket_cache_id", PrimaryKey = true)]
        public long TicketCacheId { get; set; }

        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        [TableMapping(FieldName = "payment_id")]
        public long PaymentId { get; set; }
        
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// ConsumeTimes is an int count with no bound enforced here, so zero or negative values are
        /// accepted.
        /// </summary>
        [TableMapping(FieldName = "consume_times")]
        public int ConsumeTimes { get; set; }

        [TableMapping(FieldName = "ticket_id")]
        public int TicketId { get; set; }

        /// <summary>
        /// TicketData is stored as text exactly as given; this class never parses it.
        /// </summary>
        [TableMapping(FieldName = "ticket_data")]
        public string TicketData { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        #endregion

    }
}
