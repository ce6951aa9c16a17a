/*
 * Models one row of the consumption_rms_pay_log table, joining a consumption and one of its
 * payment entries to the member, card, ticket and creditor ids used. Amounts are decimal so money
 * values keep exact cents, and the class is a plain data holder with no logic.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 消费中心-支付日志表 数据对象模型
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_rms_pay_log")]
    public class ConsumptionRmsPayLogInfo : Model
    {
        #region Public Properties

        /// <summary>
        /// The key and the two consumption links are long, while the other reference ids below are
        /// int, so those values must fit in 32 bits.
        /// </summary>
        [TableMapping(FieldName = "pay_log_id", PrimaryKey = true)]
        public long PayLogId { get; set; }

        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        [TableMapping(FieldName = "consumption_payment_id")]
        public long ConsumptionPaymentId { get; set; }

        [TableMapping(FieldName = "payment_pattern_id")]
        public int PaymentPatternId { get; set; }

        [TableMapping(FieldName = "member_id")]
        public int MemberId { get; set; }

        [TableMapping(FieldName = "card_id")]
        public int CardId { get; set; }

        [TableMapping(FieldName = "ticket_id")]
        public int TicketId { get; set; }

        [TableMapping(FieldName = "creditor_id")]
        public int CreditorId { get; set; }

        /// <summary>
        /// Flag and state columns are ints rather than bools or enums. Nothing here limits their
        /// values, and each defaults to 0 on a new instance.
        /// </summary>
        [TableMapping(FieldName = "is_member_credit")]
        public int IsMemberCredit { get; set; }

        [TableMapping(FieldName = "business_type")]
        public int BusinessType { get; set; }

        [TableMapping(FieldName = "business_status")]
        public int BusinessStatus { get; set; }

        /// <summary>
        /// OutLogId and ErrorMsg are strings that stay null until set.
        /// </summary>
        [TableMapping(FieldName = "out_log_id")]
        public string OutLogId { get; set; }

        [TableMapping(FieldName = "error_msg")]
        public string ErrorMsg { get; set; }

        /// <summary>
        /// None of the four amounts is derived from the others in this class; each is set and read
        /// on its own.
        /// </summary>
        [TableMapping(FieldName = "pay_amount")]
        public decimal PayAmount { get; set; }

        [TableMapping(FieldName = "principal_amount")]
        public decimal PrincipalAmount { get; set; }

        [TableMapping(FieldName = "consumption_need_pay_amount")]
        public decimal ConsumptionNeedPayAmount { get; set; }

        [TableMapping(FieldName = "limit_use_card_balance_dish_amount")]
        public decimal LimitUseCardBalanceDishAmount { get; set; }

        [TableMapping(FieldName = "int_1")]
        public int Int1 { get; set; }

        [TableMapping(FieldName = "str_1")]
        public string Str1 { get; set; }

        [TableMapping(FieldName = "str_2")]
        public string Str2 { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        #endregion

    }
}
