/*
 * Maps the online_bank_pay table, one row per online payment record, tied to a consumption_id and
 * a payment_id. Each row stores the trade amount, the order number, the trade number and a
 * separate cancel trade number. It also stores a pay status with a fail reason, the trade type,
 * the trade time, and the terminal type and terminal id. Creator and status columns follow. Each
 * property is bound to its column by TableMapping, with online_bank_pay_id as primary key, and the
 * class holds no logic.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// RMS_MAIN_TABLE must stay equal to the TableMapping table name, or code using the constant
    /// and code relying on the attribute will address different tables. The consumption and payment
    /// ids are Int64, while PaymentType, PayStatus, TradeType and TradeTerminalType are ints whose
    /// codes are not defined here. TradeMoney is decimal, so an amount such as 0.10 is held exactly
    /// rather than as a binary floating value. Unlike several models here, this one has no
    /// modified_by or modified_on columns.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "online_bank_pay")]
    public class OnlineBankPayInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "online_bank_pay";


        /// <summary>
        /// online_bank_pay_id
        /// </summary>		
        [TableMapping(FieldName = "online_bank_pay_id", PrimaryKey = true)]
        public Int64 OnlineBankPayId { get; set; }

        /// <summary>
        /// consumption_id
        /// </summary>		
        [TableMapping(FieldName = "consumption_id")]
        public Int64 ConsumptionId { get; set; }

        /// <summary>
        /// payment_id
        /// </summary>		
        [TableMapping(FieldName = "payment_id")]
        public Int64 PaymentId { get; set; }

        /// <summary>
        /// payment_type
        /// </summary>		
        [TableMapping(FieldName = "payment_type")]
        public int PaymentType { get; set; }

        /// <summary>
        /// trade_money
        /// </summary>		
        [TableMapping(FieldName = "trade_money")]
        public decimal TradeMoney { get; set; }

        /// <summary>
        /// order_no
        /// </summary>		
        [TableMapping(FieldName = "order_no")]
        public string OrderNo { get; set; }

        /// <summary>
        /// trade_no
        /// </summary>		
        [TableMapping(FieldName = "trade_no")]
        public string TradeNo { get; set; }

        /// <summary>
        /// cancel_trade_no
        /// </summary>		
        [TableMapping(FieldName = "cancel_trade_no")]
        public string CancelTradeNo { get; set; }

        /// <summary>
        /// pay_status
        /// </summary>		
        [TableMapping(FieldName = "pay_status")]
        public int PayStatus { get; set; }

        /// <summary>
        /// trade_type
        /// </summary>		
        [TableMapping(FieldName = "trade_type")]
        public int TradeType { get; set; }

        /// <summary>
        /// fail_reason
        /// </summary>		
        [TableMapping(FieldName = "fail_reason")]
        public string FailReason { get; set; }

        /// <summary>
        /// trade_time
        /// </summary>		
        [TableMapping(FieldName = "trade_time")]
        public DateTime TradeTime { get; set; }

        /// <summary>
        /// trade_terminal_type
        /// </summary>		
        [TableMapping(FieldName = "trade_terminal_type")]
        public int TradeTerminalType { get; set; }

        /// <summary>
        /// created_by
        /// </summary>		
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// terminal_id
        /// </summary>		
        [TableMapping(FieldName = "terminal_id")]
        public int TerminalId { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
