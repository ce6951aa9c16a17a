/*
 * Maps one row of the consumption_payment table, also named in RMS_MAIN_TABLE, to properties
 * through TableMapping attributes. Four amount columns are backed by private fields:
 * payment_money, actually_pay_money, sale_income and principal_amount. For these four, the setter
 * stores the assigned value as is and the getter returns it through tommmmmde on each read. Other
 * amounts, such as ChangeMoney, are auto-properties that return what was stored. GetEncodeAmount
 * reads the four backed fields by column name without applying tommmmmde.
 */
using System;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;

    /// <summary>
    ///  [consumption_payment]
    /// </summary>
    [System.Serializable()]
    [TableMapping(TableName = "consumption_payment")]
    public class ConsumptionPaymentInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "consumption_payment";

        #region Properties
        /// <summary>
        ///  [payment_id]
        /// </summary>
        [TableMapping(FieldName = "payment_id", PrimaryKey = true)]
        public long PaymentId { get; set; }
        /// <summary>
        ///  [payment_money]
        /// </summary>
        [TableMapping(FieldName = "payment_money")]
        public decimal PaymentMoney
        {
            // Each read passes _paymentMoney through tommmmmde, so reading back an assigned x
            // gives x.tommmmmde().
            get
            {
                return _paymentMoney.tommmmmde();
            }
            // The value is stored without conversion; GetEncodeAmount("payment_money") returns it
            // exactly.
            set
            {
                _paymentMoney = value;
            }
        }
        /// <summary>
        ///  [actually_pay_money]
        /// </summary>
        [TableMapping(FieldName = "actually_pay_money")]
        public decimal ActuallyPayMoney
        {
            // This uses the same read-through-tommmmmde pattern as PaymentMoney, keyed
            // "actually_pay_money" in GetEncodeAmount.
            get
            {
                return _actuallyPayMoney.tommmmmde();
            }
            set
            {
                _actuallyPayMoney = value;
            }
        }
        /// <summary>
        ///  [change_money]
        /// </summary>
        [TableMapping(FieldName = "change_money")]
        public decimal ChangeMoney { get; set; }
        /// <summary>
        ///  [remark]
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }
        /// <summary>
        ///  [consumption_id]
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }
        /// <summary>
        ///  [member_card_id]
        /// </summary>
        [TableMapping(FieldName = "member_card_id")]
        public int MemberCardId { get; set; }
        /// <summary>
        ///  [member_id]
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public int MemberId { get; set; }
        /// <summary>
        ///  [creditor_id]
        /// </summary>
        [TableMapping(FieldName = "creditor_id")]
        public int CreditorId { get; set; }
        /// <summary>
        ///  [fixed_ticket_number]
        /// </summary>
        [TableMapping(FieldName = "fixed_ticket_number")]
        public uint FixedTicketNumber { get; set; }
        /// <summary>
        ///  [is_member_credit]
        /// </summary>
        [TableMapping(FieldName = "is_member_credit")]
        public int IsMemberCredit { get; set; }
        /// <summary>
        ///  [created_by]
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        ///  [created_on]
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        ///  [payment_type_id]
        /// </summary>
        [TableMapping(FieldName = "payment_type_id")]
        public int PaymentTypeId { get; set; }
        /// <summary>
        ///  [is_invoice]
        /// </summary>
        [TableMapping(FieldName = "is_invoice")]
        public int IsInvoice { get; set; }
        /// <summary>
        ///  [status_code]
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        /// <summary>
        ///  [authorizer]
        /// </summary>
        [TableMapping(FieldName = "authorizer")]
        public int Authorizer { get; set; }
        /// <summary>
        ///  [sale_income]
        /// </summary>
        [TableMapping(FieldName = "sale_income")]
        public decimal SaleIncome
        {
            // The getter applies tommmmmde to _saleIncome; the setter below stores the assigned
            // value unchanged.
            get
            {
                return _saleIncome.tommmmmde();
            }
            set
            {
                _saleIncome = value;
            }
        }
        /// <summary>
        ///  [ticket_id]
        /// </summary>
        [TableMapping(FieldName = "ticket_id")]
        public int TicketId { get; set; }
        /// <summary>
        ///  [is_from_online]
        /// </summary>
        [TableMapping(FieldName = "is_from_online")]
        public int IsFromOnline { get; set; }
        /// <summary>
        ///  [ticket_pattern]
        /// </summary>
        [TableMapping(FieldName = "ticket_pattern")]
        public int TicketPattern { get; set; }
        /// <summary>
        ///  [online_pay_order_id]
        /// </summary>
        [TableMapping(FieldName = "online_pay_order_id")]
        public int OnlinePayOrderId { get; set; }
        /// <summary>
        ///  [credit_user_name]
        /// </summary>
        [TableMapping(FieldName = "credit_user_name")]
        public string CreditUserName { get; set; }
        /// <summary>
        ///  [credit_customer_name]
        /// </summary>
        [TableMapping(FieldName = "credit_customer_name")]
        public string CreditCustomerName { get; set; }
        /// <summary>
        ///  [credit_detail_id]
        /// </summary>
        [TableMapping(FieldName = "credit_detail_id")]
        public int CreditDetailId { get; set; }
        /// <summary>
        ///  [principal_amount]
        /// </summary>
        [TableMapping(FieldName = "principal_amount")]
        public decimal PrincipalAmount
        {
            // PrincipalAmount is read through tommmmmde; the assigned value is reachable as
            // GetEncodeAmount("principal_amount").
            get
            {
                return _principalAmount.tommmmmde();
            }
            set
            {
                _principalAmount = value;
            }
        }

        /// <summary>
        /// Unlike every other property here, this one carries no TableMapping attribute, so the
        /// attribute does not tie it to a column.
        /// </summary>
        public int IsDeposit { get; set; }
        #endregion
        #region 属性
        /// <summary>
        /// These four fields are read by their property getters through tommmmmde, and by
        /// GetEncodeAmount without it.
        /// </summary>
        private decimal _paymentMoney; //支付金额
        private decimal _actuallyPayMoney; //实付金额
        private decimal _saleIncome; //营业收入
        private decimal _principalAmount;//财务本金
        #endregion
        /// <summary>
        /// This returns one of the four backing fields, chosen by exact, case-sensitive column
        /// name, without the tommmmmde step. For example, "sale_income" returns _saleIncome as
        /// assigned, while "SaleIncome" or "change_money" falls to the default.
        /// </summary>
        public decimal GetEncodeAmount(string fname)
        {
            switch (fname)
            {
                case "payment_money":
                    return _paymentMoney;
                case "actually_pay_money":
                    return _actuallyPayMoney;
                case "sale_income":
                    return _saleIncome;
                case "principal_amount":
                    return _principalAmount;
                default:
                    // Any other name, including null, yields -1. A field that truly holds -1 gives
                    // the same result.
                    return -1;
            }
        }
    }
}
