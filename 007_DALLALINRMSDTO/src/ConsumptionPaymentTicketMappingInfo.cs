using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// POS消费券和支付关系映射
    /// </summary>
    [Serializable, TableMapping(TableName = "consumption_payment_ticket_mapping")]
    public class ConsumptionPaymentTicketMappingInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "consumption_payment_ticket_mapping";


        /// <summary>
        /// 支付消费券ID
        /// </summary>
        [TableMapping(FieldName = "mapping_id", PrimaryKey = true)]
        public long MappingId { get; set; }
        /// <summary>
        /// 支付ID
        /// </summary>
        [TableMapping(FieldName = "payment_id")]
        public long PaymentId { get; set; }
        /// <summary>
        /// 消费券ID
        /// </summary>
        [TableMapping(FieldName = "ticket_id")]
        public int TicketId { get; set; }
        /// <summary>
        /// 消费券编码
        /// </summary>
        [TableMapping(FieldName = "ticket_consume_no")]
        public string TicketConsumeNo { get; set; }
        /// <summary>
        /// 券类型名称
        /// </summary>
        [TableMapping(FieldName = "ticket_type_name")]
        public string TicketTypeName { get; set; }
        /// <summary>
        /// 券类型ID
        /// </summary>
        [TableMapping(FieldName = "ticket_type_id")]
        public int TicketTypeId { get; set; }
        /// <summary>
        /// 消费券核销时间
        /// </summary>
        [TableMapping(FieldName = "verify_date")]
        public DateTime VerifyDate { get; set; }
        /// <summary>
        /// 排序字段，一个支付方式下多张消费券核销记录
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }
        /// <summary>
        /// 状态码
        /// 0-初始；1-正常；-1-已删除
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 核销的金额
        /// </summary>
        [TableMapping(FieldName = "sold_amt")]
        public decimal SoldAmt { get; set; }
        /// <summary>
        ///  会员ID
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public int MemberId { get; set; }
    }
}
