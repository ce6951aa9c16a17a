/*
 * Maps one row of the consumption table to properties through TableMapping attributes;
 * RMS_MAIN_TABLE repeats the table name as a constant. Most columns are plain auto-properties that
 * return exactly what was assigned, including other amounts such as ServiceFee and ManualCutMoney.
 * Thirteen money columns are different: each keeps its value in a private field, the setter stores
 * the assigned value untouched, and the getter passes it through the tommmmmde extension on every
 * read. GetEncodeAmount reads those thirteen fields directly by column name, so it returns the
 * assigned value without the tommmmmde step.
 */
using System;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;

    /// <summary>
    ///  [consumption]
    /// </summary>
    [System.Serializable()]
    [TableMapping(TableName = "consumption")]
    public class ConsumptionInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "consumption";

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
        ///  [sale_income]
        /// </summary>
        [TableMapping(FieldName = "sale_income")]
        public decimal SaleIncome
        {
            // Every read calls tommmmmde on _saleIncome, so the property never hands back the
            // field itself. If x is assigned and then read, the result is x.tommmmmde(), which
            // equals x only when that call leaves its input unchanged.
            get
            {
                return _saleIncome.tommmmmde();
            }
            // The setter does no conversion, so the value assigned by a caller or the data layer
            // is exactly what GetEncodeAmount("sale_income") returns later.
            set
            {
                _saleIncome = value;
            }
        }
        /// <summary>
        ///  [need_pay_amount]
        /// </summary>
        [TableMapping(FieldName = "need_pay_amount")]
        public decimal NeedPayAmount
        {
            // This uses the same pattern as SaleIncome: the read goes through tommmmmde. The
            // stored value is still available as GetEncodeAmount("need_pay_amount").
            get
            {
                return _needPayAmount.tommmmmde();
            }
            // The value is stored as given; no rounding or checks happen on write.
            set
            {
                _needPayAmount = value;
            }
        }
        /// <summary>
        ///  [consumption_amount]
        /// </summary>
        [TableMapping(FieldName = "consumption_amount")]
        public decimal ConsumptionAmount
        {
            // The getter applies tommmmmde on each access, so two reads with no assignment between
            // them run the call twice on the same stored value.
            get
            {
                return _consumptionAmount.tommmmmde();
            }
            set
            {
                _consumptionAmount = value;
            }
        }
        /// <summary>
        ///  [preferential_amount]
        /// </summary>
        [TableMapping(FieldName = "preferential_amount")]
        public decimal PreferentialAmount
        {
            // Reads go through tommmmmde; GetEncodeAmount("preferential_amount") returns
            // _preferentialAmount without it.
            get
            {
                return _preferentialAmount.tommmmmde();
            }
            set
            {
                _preferentialAmount = value;
            }
        }
        /// <summary>
        ///  [present_amount]
        /// </summary>
        [TableMapping(FieldName = "present_amount")]
        public decimal PresentAmount
        {
            // PresentAmount follows the same getter rule; its case label in GetEncodeAmount is
            // "present_amount".
            get
            {
                return _presentAmount.tommmmmde();
            }
            set
            {
                _presentAmount = value;
            }
        }
        /// <summary>
        ///  [special_preferential_amount]
        /// </summary>
        [TableMapping(FieldName = "special_preferential_amount")]
        public decimal SpecialPreferentialAmount
        {
            // The getter transforms _specialPreferentialAmount through tommmmmde; the setter below
            // keeps the assigned value unchanged.
            get
            {
                return _specialPreferentialAmount.tommmmmde();
            }
            set
            {
                _specialPreferentialAmount = value;
            }
        }
        /// <summary>
        ///  [member_preferential_amount]
        /// </summary>
        [TableMapping(FieldName = "member_preferential_amount")]
        public decimal MemberPreferentialAmount
        {
            // This member discount amount is read through tommmmmde; the stored value is reachable
            // under the key "member_preferential_amount".
            get
            {
                return _memberPreferentialAmount.tommmmmde();
            }
            set
            {
                _memberPreferentialAmount = value;
            }
        }
        /// <summary>
        ///  [dish_sale_amount]
        /// </summary>
        [TableMapping(FieldName = "dish_sale_amount")]
        public decimal DishSaleAmount
        {
            // DishSaleAmount reads through tommmmmde on each get, and its setter stores the
            // assigned value as is.
            get
            {
                return _dishSaleAmount.tommmmmde();
            }
            set
            {
                _dishSaleAmount = value;
            }
        }
        /// <summary>
        ///  [discount_amount]
        /// </summary>
        [TableMapping(FieldName = "discount_amount")]
        public decimal DiscountAmount
        {
            // The getter applies tommmmmde; GetEncodeAmount("discount_amount") gives the stored
            // _discountAmount.
            get
            {
                return _discountAmount.tommmmmde();
            }
            set
            {
                _discountAmount = value;
            }
        }
        /// <summary>
        ///  [dish_org_sale_amount]
        /// </summary>
        [TableMapping(FieldName = "dish_org_sale_amount")]
        public decimal DishOrgSaleAmount
        {
            // DishOrgSaleAmount uses the same get and set split as the other backed amounts, keyed
            // "dish_org_sale_amount" in GetEncodeAmount.
            get
            {
                return _dishOrgSaleAmount.tommmmmde();
            }
            set
            {
                _dishOrgSaleAmount = value;
            }
        }
        /// <summary>
        ///  [original_pay_money]
        /// </summary>
        [TableMapping(FieldName = "original_pay_money")]
        public decimal OriginalPayMoney
        {
            // OriginalPayMoney is read through tommmmmde, while
            // GetEncodeAmount("original_pay_money") returns the unconverted field.
            get
            {
                return _originalPayMoney.tommmmmde();
            }
            set
            {
                _originalPayMoney = value;
            }
        }
        /// <summary>
        ///  [money]
        /// </summary>
        [TableMapping(FieldName = "money")]
        public decimal Money
        {
            // Money is read through tommmmmde; its GetEncodeAmount key is the bare column name
            // "money".
            get
            {
                return _money.tommmmmde();
            }
            set
            {
                _money = value;
            }
        }
        /// <summary>
        ///  [invoice_money]
        /// </summary>
        [TableMapping(FieldName = "invoice_money")]
        public decimal InvoiceMoney
        {
            // InvoiceMoney is the last of the thirteen backed amounts; it has the same get and set
            // behaviour, keyed "invoice_money".
            get
            {
                return _invoiceMoney.tommmmmde();
            }
            set
            {
                _invoiceMoney = value;
            }
        }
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
        ///  [return_dish_amount]
        /// </summary>
        [TableMapping(FieldName = "return_dish_amount")]
        public decimal ReturnDishAmount { get; set; }
        /// <summary>
        ///  [business_timespan_id]
        /// </summary>
        [TableMapping(FieldName = "business_timespan_id")]
        public int BusinessTimespanId { get; set; }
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
        #region 属性
        /// <summary>
        /// These private fields hold what the matching property setters received. Only
        /// GetEncodeAmount returns them without applying tommmmmde.
        /// </summary>
        private decimal _saleIncome;//营业收入
        private decimal _needPayAmount;//应付金额
        private decimal _consumptionAmount;//消费金额
        private decimal _preferentialAmount;//优惠金额
        private decimal _presentAmount;//赠送金额
        private decimal _specialPreferentialAmount;//特殊优惠金额
        private decimal _memberPreferentialAmount;//会员优惠金额
        private decimal _dishSaleAmount;//菜肴销售额
        private decimal _discountAmount;//折扣金额
        private decimal _dishOrgSaleAmount;//原价金额
        private decimal _originalPayMoney;//原始结算金额
        private decimal _money;//餐饮消费（财务主账）
        /// <summary>
        /// Each field here has exactly one case in GetEncodeAmount and exactly one property whose
        /// getter reads it.
        /// </summary>
        private decimal _invoiceMoney;//发票金额
        #endregion
        /// <summary>
        /// This returns the backing field of a money column, chosen by its exact snake_case column
        /// name (the same string as the property's TableMapping FieldName), and skips the tommmmmde
        /// step the getters add. For example, "money" returns _money as it was assigned.
        /// </summary>
        public decimal GetEncodeAmount(string fname)
        {
            // Matching is ordinal and case-sensitive. "Money" or "SaleIncome" does not match any
            // case, and neither does an unbacked column such as "service_fee"; all of these fall
            // to the default.
            switch (fname)
            {
                case "need_pay_amount":
                    return _needPayAmount;
                case "consumption_amount":
                    return _consumptionAmount;
                case "preferential_amount":
                    return _preferentialAmount;
                case "special_preferential_amount":
                    return _specialPreferentialAmount;
                case "present_amount":
                    return _presentAmount;
                case "member_preferential_amount":
                    return _memberPreferentialAmount;
                case "dish_sale_amount":
                    return _dishSaleAmount;
                case "discount_amount":
                    return _discountAmount;
                case "dish_org_sale_amount":
                    return _dishOrgSaleAmount;
                case "sale_income":
                    return _saleIncome;
                case "original_pay_money":
                    return _originalPayMoney;
                case "money":
                    return _money;
                case "invoice_money":
                    return _invoiceMoney;
                default:
                    // The result is -1 for an unlisted name (null included, since a null string
                    // goes to default) and also for a listed field that actually holds -1. The
                    // return value alone cannot tell these two cases apart.
                    return -1;
            }
        }
    }
}
