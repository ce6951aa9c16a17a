using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// payment_pattern表的实体类：付款方式
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "payment_pattern")]
    public class PaymentPatternInfo : Model
    {
        /// <summary>
        /// 付款方式ID
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_id", PrimaryKey = true)]
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 付款方式编码
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_serial")]
        public string PaymentPatternSerial { get; set; }

        /// <summary>
        /// 付款方式名称
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_name")]
        public string PaymentPatternName { get; set; }

        /// <summary>
        /// 付款方式类型(PaymentPatternType)
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_type")]
        public int PaymentPatternType { get; set; }

        /// <summary>
        /// 第三方支付类型(ThirdPaymentType)
        /// </summary>
        [TableMapping(FieldName = "third_payment_type")]
        public int ThirdPaymentType { get; set; }

        /// <summary>
        /// 付款属性
        /// </summary>
        [TableMapping(FieldName = "payment_property")]
        public int PaymentProperty { get; set; }

        /// <summary>
        /// 货币符号
        /// </summary>
        [TableMapping(FieldName = "symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        [TableMapping(FieldName = "shortcut_key")]
        public string ShortcutKey { get; set; }

        /// <summary>
        /// 是否系统内置 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }

        /// <summary>
        /// 是否开发票 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_invoice")]
        public int IsInvoice { get; set; }

        /// <summary>
        /// 是否找零 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_change")]
        public int IsChange { get; set; }

        /// <summary>
        /// 是否允许负数 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_allow_negative")]
        public int IsAllowNegative { get; set; }

        /// <summary>
        /// 是否线上券 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_online_ticket")]
        public int IsOnlineTicket { get; set; }

        /// <summary>
        /// 是否定额券 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_fixed_ticket")]
        public int IsFixedTicket { get; set; }

        /// <summary>
        /// 定额券单次可用张数
        /// </summary>
        [TableMapping(FieldName = "fixed_ticket_number")]
        public long FixedTicketNumber { get; set; }

        /// <summary>
        /// 券面额
        /// </summary>
        [TableMapping(FieldName = "denomination_amount")]
        public decimal DenominationAmount { get; set; }

        /// <summary>
        /// 券实收金额
        /// </summary>
        [TableMapping(FieldName = "real_amount")]
        public decimal RealAmount { get; set; }

        /// <summary>
        /// 是否启用 1是 0否
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
