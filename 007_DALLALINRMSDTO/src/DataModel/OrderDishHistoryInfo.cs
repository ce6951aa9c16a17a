/*
 * Represents one row of the order_dish_history table as a serializable object derived from Model.
 * Each public auto-property carries a TableMapping attribute that names its column, and
 * order_dish_id is flagged PrimaryKey = true. The 67 mapped columns match OrderDishInfo's mapped
 * columns by name and type. Here, though, every one is a plain auto-property, so monetary values
 * are stored and returned exactly as assigned, with no tommmmmde call on read and no
 * GetEncodeAmount lookup. Unlike OrderDishInfo, it has no RMS_MAIN_TABLE constant and no unmapped
 * DishTypeId, and it does not implement IOrderDishData.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// The table name is a plain string literal that nothing ties to OrderDishInfo.RMS_MAIN_TABLE
    /// or to any other constant, so renaming the table means editing this attribute by hand.
    /// </summary>
    [TableMapping(TableName = "order_dish_history")]
    [Serializable]
    public class OrderDishHistoryInfo : Model
    {
        /// <summary>
        /// This is the only property flagged PrimaryKey = true. Like DiningOrderId,
        /// BelongOrderDishId, ReturnOrderDishId, DiningOrderLogId and ExtendItemId, it is a long,
        /// while DishId and the other ids are int.
        /// </summary>
        [TableMapping(FieldName = "order_dish_id", PrimaryKey = true)]
        public long OrderDishId { get; set; }

        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        [TableMapping(FieldName = "dish_name")]
        public string DishName { get; set; }

        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }

        [TableMapping(FieldName = "discount")]
        public decimal Discount { get; set; }

        [TableMapping(FieldName = "member_discount")]
        public decimal MemberDiscount { get; set; }

        [TableMapping(FieldName = "normal_discount")]
        public decimal NormalDiscount { get; set; }

        [TableMapping(FieldName = "belong_order_dish_id")]
        public long BelongOrderDishId { get; set; }

        /// <summary>
        /// The quantity is a decimal, so fractional counts such as 0.5 can be held, whereas
        /// BanquetNum next to it is an int and holds whole numbers only.
        /// </summary>
        [TableMapping(FieldName = "dish_num")]
        public decimal DishNum { get; set; }

        [TableMapping(FieldName = "banquet_num")]
        public int BanquetNum { get; set; }

        /// <summary>
        /// cooking_price is the first of the 23 columns that OrderDishInfo keeps in private fields
        /// and reads through tommmmmde; here they are ordinary auto-properties. decimal keeps
        /// base-10 values exact, so assigning 0.1m + 0.2m stores exactly 0.3.
        /// </summary>
        [TableMapping(FieldName = "cooking_price")]
        public decimal CookingPrice { get; set; }

        [TableMapping(FieldName = "actual_cooking_price")]
        public decimal ActualCookingPrice { get; set; }

        [TableMapping(FieldName = "dish_price")]
        public decimal DishPrice { get; set; }

        [TableMapping(FieldName = "package_dish_id")]
        public int PackageDishId { get; set; }

        [TableMapping(FieldName = "replace_package_dish_id")]
        public int ReplacePackageDishId { get; set; }

        /// <summary>
        /// Flags such as this one, IsConfirmWeight, IsTakeOut and IsAfterResettle are ints rather
        /// than bools, so any integer is accepted; nothing in this class limits them to 0 or 1.
        /// </summary>
        [TableMapping(FieldName = "is_free_dish")]
        public int IsFreeDish { get; set; }

        [TableMapping(FieldName = "return_order_dish_id")]
        public long ReturnOrderDishId { get; set; }

        [TableMapping(FieldName = "order_dish_status")]
        public int OrderDishStatus { get; set; }

        [TableMapping(FieldName = "dish_return_count")]
        public decimal DishReturnCount { get; set; }

        [TableMapping(FieldName = "dish_price_org")]
        public decimal DishPriceOrg { get; set; }

        [TableMapping(FieldName = "dish_price_add")]
        public decimal DishPriceAdd { get; set; }

        [TableMapping(FieldName = "dish_portions_id")]
        public int DishPortionsId { get; set; }

        [TableMapping(FieldName = "is_confirm_weight")]
        public int IsConfirmWeight { get; set; }

        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        [TableMapping(FieldName = "is_take_out")]
        public int IsTakeOut { get; set; }

        /// <summary>
        /// DateTime is a non-nullable value type, so this property cannot hold null. An instance
        /// whose date has not been assigned reads DateTime.MinValue, and how an empty column
        /// becomes a value here depends on the data-access layer.
        /// </summary>
        [TableMapping(FieldName = "dish_reminder_date")]
        public DateTime DishReminderDate { get; set; }

        [TableMapping(FieldName = "waiter")]
        public int Waiter { get; set; }

        [TableMapping(FieldName = "tea_type")]
        public int TeaType { get; set; }

        [TableMapping(FieldName = "order_date")]
        public DateTime OrderDate { get; set; }

        [TableMapping(FieldName = "kitchen_remark")]
        public int KitchenRemark { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// StatusCode, PriceType and DiscountType are bare ints with no enum or range check in this
        /// class, so any code value can be assigned and stored.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        [TableMapping(FieldName = "price_type")]
        public int PriceType { get; set; }

        [TableMapping(FieldName = "price_offer_id")]
        public int PriceOfferId { get; set; }

        [TableMapping(FieldName = "member_coupon_offer_id")]
        public int MemberCouponOfferId { get; set; }

        [TableMapping(FieldName = "discount_type")]
        public int DiscountType { get; set; }

        [TableMapping(FieldName = "weight_copies")]
        public int WeightCopies { get; set; }

        [TableMapping(FieldName = "coupon_offer_id")]
        public int CouponOfferId { get; set; }

        [TableMapping(FieldName = "dish_sale_amount")]
        public decimal DishSaleAmount { get; set; }

        [TableMapping(FieldName = "dish_org_sale_amount")]
        public decimal DishOrgSaleAmount { get; set; }

        [TableMapping(FieldName = "dish_property")]
        public int DishProperty { get; set; }

        [TableMapping(FieldName = "dining_order_log_id")]
        public long DiningOrderLogId { get; set; }

        [TableMapping(FieldName = "is_after_resettle")]
        public int IsAfterResettle { get; set; }

        [TableMapping(FieldName = "member_discount_amount")]
        public decimal MemberDiscountAmount { get; set; }

        [TableMapping(FieldName = "normal_discount_amount")]
        public decimal NormalDiscountAmount { get; set; }

        [TableMapping(FieldName = "special_price")]
        public decimal SpecialPrice { get; set; }

        [TableMapping(FieldName = "special_amount")]
        public decimal SpecialAmount { get; set; }

        [TableMapping(FieldName = "member_price")]
        public decimal MemberPrice { get; set; }

        [TableMapping(FieldName = "member_amount")]
        public decimal MemberAmount { get; set; }

        [TableMapping(FieldName = "after_discount_price")]
        public decimal AfterDiscountPrice { get; set; }

        [TableMapping(FieldName = "after_discount_amount")]
        public decimal AfterDiscountAmount { get; set; }

        [TableMapping(FieldName = "discount_amount")]
        public decimal DiscountAmount { get; set; }

        [TableMapping(FieldName = "present_amount")]
        public decimal PresentAmount { get; set; }

        [TableMapping(FieldName = "special_preferential_amount")]
        public decimal SpecialPreferentialAmount { get; set; }

        [TableMapping(FieldName = "member_preferential_amount")]
        public decimal MemberPreferentialAmount { get; set; }

        [TableMapping(FieldName = "sale_price")]
        public decimal SalePrice { get; set; }

        [TableMapping(FieldName = "discount_scheme_id")]
        public int DiscountSchemeId { get; set; }

        [TableMapping(FieldName = "bargained_preferential_amount")]
        public decimal BargainedPreferentialAmount { get; set; }

        [TableMapping(FieldName = "other_preferential_amount")]
        public decimal OtherPreferentialAmount { get; set; }

        [TableMapping(FieldName = "online_order_dish_id")]
        public int OnlineOrderDishId { get; set; }

        [TableMapping(FieldName = "online_order_id")]
        public int OnlineOrderId { get; set; }

        [TableMapping(FieldName = "actual_income")]
        public decimal ActualIncome { get; set; }

        [TableMapping(FieldName = "false_income")]
        public decimal FalseIncome { get; set; }

        [TableMapping(FieldName = "service_fee")]
        public decimal ServiceFee { get; set; }

        /// <summary>
        /// ExtendItemId (long) and ExtendItemType (int) are independent properties; setting one
        /// neither changes nor checks the other.
        /// </summary>
        [TableMapping(FieldName = "extend_item_id")]
        public long ExtendItemId { get; set; }

        [TableMapping(FieldName = "extend_item_type")]
        public int ExtendItemType { get; set; }
    }
}
