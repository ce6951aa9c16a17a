using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;

    /// <summary>
    ///  [consumption_payment_history]
    /// </summary>
    [System.Serializable()]
    [TableMapping(TableName = "consumption_payment_history")]
    public class ConsumptionPaymentHistoryInfo : Model
    {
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
        public decimal PaymentMoney { get; set; }
        /// <summary>
        ///  [actually_pay_money]
        /// </summary>
        [TableMapping(FieldName = "actually_pay_money")]
        public decimal ActuallyPayMoney { get; set; }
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
        ///  [sale_income]
        /// </summary>
        [TableMapping(FieldName = "sale_income")]
        public decimal SaleIncome { get; set; }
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
        public decimal PrincipalAmount { get; set; }
        #endregion
    }
}
