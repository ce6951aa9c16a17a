using System;
namespace DALLALIN.RMS.DTO.DataModel
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;

    /// <summary>
    ///  [consumption_history]
    /// </summary>
    [System.Serializable()]
    [TableMapping(TableName = "consumption_history")]
    public class ConsumptionHistoryInfo : Model
    {
        #region Properties
        /// <summary>
        ///  [consumption_id]
        /// </summary>
        [TableMapping(FieldName = "consumption_id", PrimaryKey = true)]
        public long ConsumptionId { get; set; }
        /// <summary>
        ///  [serial_number]
        /// </summary>
        [TableMapping(FieldName = "serial_number")]
        public string SerialNumber { get; set; }
        /// <summary>
        ///  [settlement_log_id]
        /// </summary>
        [TableMapping(FieldName = "settlement_log_id")]
        public long SettlementLogId { get; set; }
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
        ///  [money]
        /// </summary>
        [TableMapping(FieldName = "money")]
        public decimal Money { get; set; }
        /// <summary>
        ///  [discount]
        /// </summary>
        [TableMapping(FieldName = "discount")]
        public decimal Discount { get; set; }
        /// <summary>
        ///  [is_use_member_discount]
        /// </summary>
        [TableMapping(FieldName = "is_use_member_discount")]
        public int IsUseMemberDiscount { get; set; }
        /// <summary>
        ///  [score]
        /// </summary>
        [TableMapping(FieldName = "score")]
        public int Score { get; set; }
        /// <summary>
        ///  [discount_amount]
        /// </summary>
        [TableMapping(FieldName = "discount_amount")]
        public decimal DiscountAmount { get; set; }
        /// <summary>
        ///  [small_amount]
        /// </summary>
        [TableMapping(FieldName = "small_amount")]
        public decimal SmallAmount { get; set; }
        /// <summary>
        ///  [change_money]
        /// </summary>
        [TableMapping(FieldName = "change_money")]
        public decimal ChangeMoney { get; set; }
        /// <summary>
        ///  [need_pay_amount]
        /// </summary>
        [TableMapping(FieldName = "need_pay_amount")]
        public decimal NeedPayAmount { get; set; }
        /// <summary>
        ///  [minimum_charge]
        /// </summary>
        [TableMapping(FieldName = "minimum_charge")]
        public decimal MinimumCharge { get; set; }
        /// <summary>
        ///  [source_fill_minimum_charge]
        /// </summary>
        [TableMapping(FieldName = "source_fill_minimum_charge")]
        public decimal SourceFillMinimumCharge { get; set; }
        /// <summary>
        ///  [fill_minimum_charge]
        /// </summary>
        [TableMapping(FieldName = "fill_minimum_charge")]
        public decimal FillMinimumCharge { get; set; }
        /// <summary>
        ///  [print_count]
        /// </summary>
        [TableMapping(FieldName = "print_count")]
        public int PrintCount { get; set; }
        /// <summary>
        ///  [original_pay_money]
        /// </summary>
        [TableMapping(FieldName = "original_pay_money")]
        public decimal OriginalPayMoney { get; set; }
        /// <summary>
        ///  [source_service_fee]
        /// </summary>
        [TableMapping(FieldName = "source_service_fee")]
        public decimal SourceServiceFee { get; set; }
        /// <summary>
        ///  [service_fee]
        /// </summary>
        [TableMapping(FieldName = "service_fee")]
        public decimal ServiceFee { get; set; }
        /// <summary>
        ///  [invoice_money]
        /// </summary>
        [TableMapping(FieldName = "invoice_money")]
        public decimal InvoiceMoney { get; set; }
        /// <summary>
        ///  [manual_cut_money]
        /// </summary>
        [TableMapping(FieldName = "manual_cut_money")]
        public decimal ManualCutMoney { get; set; }
        /// <summary>
        ///  [is_free_service_fee]
        /// </summary>
        [TableMapping(FieldName = "is_free_service_fee")]
        public int IsFreeServiceFee { get; set; }
        /// <summary>
        ///  [is_free_min_charge]
        /// </summary>
        [TableMapping(FieldName = "is_free_min_charge")]
        public int IsFreeMinCharge { get; set; }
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
        ///  [status_code]
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        /// <summary>
        ///  [business_date]
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }
        /// <summary>
        ///  [order_property]
        /// </summary>
        [TableMapping(FieldName = "order_property")]
        public int OrderProperty { get; set; }
        /// <summary>
        ///  [terminal_id]
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public int TerminalId { get; set; }
        /// <summary>
        ///  [cut_authorizer]
        /// </summary>
        [TableMapping(FieldName = "cut_authorizer")]
        public int CutAuthorizer { get; set; }
        /// <summary>
        ///  [is_empty_consumption]
        /// </summary>
        [TableMapping(FieldName = "is_empty_consumption")]
        public int IsEmptyConsumption { get; set; }
        /// <summary>
        ///  [is_has_free_dish]
        /// </summary>
        [TableMapping(FieldName = "is_has_free_dish")]
        public int IsHasFreeDish { get; set; }
        /// <summary>
        ///  [is_has_return_dish]
        /// </summary>
        [TableMapping(FieldName = "is_has_return_dish")]
        public int IsHasReturnDish { get; set; }
        /// <summary>
        ///  [re_settle_count]
        /// </summary>
        [TableMapping(FieldName = "re_settle_count")]
        public int ReSettleCount { get; set; }
        /// <summary>
        ///  [sync_status]
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        /// <summary>
        ///  [dish_sale_amount]
        /// </summary>
        [TableMapping(FieldName = "dish_sale_amount")]
        public decimal DishSaleAmount { get; set; }
        /// <summary>
        ///  [dish_org_sale_amount]
        /// </summary>
        [TableMapping(FieldName = "dish_org_sale_amount")]
        public decimal DishOrgSaleAmount { get; set; }
        /// <summary>
        ///  [consumption_amount]
        /// </summary>
        [TableMapping(FieldName = "consumption_amount")]
        public decimal ConsumptionAmount { get; set; }
        /// <summary>
        ///  [present_amount]
        /// </summary>
        [TableMapping(FieldName = "present_amount")]
        public decimal PresentAmount { get; set; }
        /// <summary>
        ///  [special_preferential_amount]
        /// </summary>
        [TableMapping(FieldName = "special_preferential_amount")]
        public decimal SpecialPreferentialAmount { get; set; }
        /// <summary>
        ///  [member_preferential_amount]
        /// </summary>
        [TableMapping(FieldName = "member_preferential_amount")]
        public decimal MemberPreferentialAmount { get; set; }
        /// <summary>
        ///  [preferential_amount]
        /// </summary>
        [TableMapping(FieldName = "preferential_amount")]
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        ///  [people_num]
        /// </summary>
        [TableMapping(FieldName = "people_num")]
        public int PeopleNum { get; set; }
        /// <summary>
        ///  [order_num]
        /// </summary>
        [TableMapping(FieldName = "order_num")]
        public int OrderNum { get; set; }
        /// <summary>
        ///  [other_preferential_amount]
        /// </summary>
        [TableMapping(FieldName = "other_preferential_amount")]
        public decimal OtherPreferentialAmount { get; set; }
        /// <summary>
        ///  [sale_income]
        /// </summary>
        [TableMapping(FieldName = "sale_income")]
        public decimal SaleIncome { get; set; }
        /// <summary>
        ///  [business_timespan_id]
        /// </summary>
        [TableMapping(FieldName = "business_timespan_id")]
        public int BusinessTimespanId { get; set; }
        /// <summary>
        ///  [return_dish_amount]
        /// </summary>
        [TableMapping(FieldName = "return_dish_amount")]
        public decimal ReturnDishAmount { get; set; }
        /// <summary>
        ///  [consumption_status]
        /// </summary>
        [TableMapping(FieldName = "consumption_status")]
        public int ConsumptionStatus { get; set; }
        /// <summary>
        ///  [bill_date]
        /// </summary>
        [TableMapping(FieldName = "bill_date")]
        public DateTime BillDate { get; set; }
        /// <summary>
        ///  [discount_scheme_id]
        /// </summary>
        [TableMapping(FieldName = "discount_scheme_id")]
        public int DiscountSchemeId { get; set; }
        /// <summary>
        ///  [discount_desc]
        /// </summary>
        [TableMapping(FieldName = "discount_desc")]
        public string DiscountDesc { get; set; }
        /// <summary>
        ///  [full_cut_amount]
        /// </summary>
        [TableMapping(FieldName = "full_cut_amount")]
        public decimal FullCutAmount { get; set; }
        /// <summary>
        ///  [full_cut_activity_id]
        /// </summary>
        [TableMapping(FieldName = "full_cut_activity_id")]
        public int FullCutActivityId { get; set; }
        /// <summary>
        ///  [no_score]
        /// </summary>
        [TableMapping(FieldName = "no_score")]
        public int NoScore { get; set; }
        /// <summary>
        ///  [invoice_remark]
        /// </summary>
        [TableMapping(FieldName = "invoice_remark")]
        public string InvoiceRemark { get; set; }
        #endregion
    }
}
