/*
 * Represents a row of the order_dish table as a serializable Model that also implements
 * IOrderDishData, with each mapped property tied to its column through TableMapping and
 * order_dish_id as the primary key. Twenty-three monetary columns keep their value in a private
 * backing field. For these, the setter stores the value unchanged, the getter returns it passed
 * through the decimal extension tommmmmde, and GetEncodeAmount returns the stored field directly
 * when given the column name. The other 44 mapped columns are plain auto-properties that return
 * what was assigned. DishTypeId carries no TableMapping, so it is not among the attributed
 * columns.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 订单菜式
    /// </summary>
    [TableMapping(TableName = "order_dish")]
    [Serializable]
    public class OrderDishInfo : Model, IOrderDishData
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "order_dish";

        #region prvivate 字段

        /// <summary>
        /// 特价
        /// </summary>
        private decimal _specialPrice;
        /// <summary>
        /// 特价
        /// </summary>
        private decimal _specialAmount;
        /// <summary>
        /// 赠送金额
        /// </summary>
        private decimal _presentAmount;
        /// <summary>
        /// 特价优惠金额
        /// </summary>
        private decimal _specialPreferentialAmount;
        /// <summary>
        /// 常规折扣金额
        /// </summary>
        private decimal _normalDiscountAmount;
        /// <summary>
        /// 会员价
        /// </summary>
        private decimal _memberPrice;
        /// <summary>
        /// 会员优惠金额
        /// </summary>
        private decimal _memberPreferentialAmount;
        /// <summary>
        /// 会员折扣金额
        /// </summary>
        private decimal _memberDiscountAmount;
        /// <summary>
        /// 会员金额
        /// </summary>
        private decimal _memberAmount;
        /// <summary>
        /// 菜品单位估清数量
        /// </summary>
        private decimal _dishSaleAmount;
        /// <summary>
        /// 菜市原价
        /// </summary>
        private decimal _dishPriceOrg;
        /// <summary>
        /// 菜品价格
        /// </summary>
        private decimal _dishPrice;
        /// <summary>
        /// 做法价格
        /// </summary>
        private decimal _actualCookingPrice;
        /// <summary>
        /// 订单折扣百分比
        /// </summary>
        private decimal _bargainedPreferentialAmount;
        /// <summary>
        /// 折后金额
        /// </summary>
        private decimal _afterDiscountAmount;
        /// <summary>
        /// 折后价
        /// </summary>
        private decimal _afterDiscountPrice;
        /// <summary>
        /// 做法价固定价格
        /// </summary>
        private decimal _cookingPrice;
        /// <summary>
        /// 折扣金额
        /// </summary>
        private decimal _discountAmount;
        /// <summary>
        /// 菜品估清数量
        /// </summary>
        private decimal _dishOrgSaleAmount;
        /// <summary>
        /// 售价
        /// </summary>
        private decimal _salePrice;
        /// <summary>
        /// 实收金额
        /// </summary>
        private decimal _actualIncome;
        /// <summary>
        /// 应收金额
        /// </summary>
        private decimal _falseIncome;
        /// <summary>
        /// 服务费
        /// </summary>
        private decimal _serviceFee;
        #endregion

        /// <summary>
        /// Looks up a monetary value by its column name and returns the raw backing field,
        /// bypassing the tommmmmde call that the matching property getter makes. For example, after
        /// DishPrice = 38m, GetEncodeAmount("dish_price") returns 38, whereas reading DishPrice
        /// returns 38m.tommmmmde(). The 23 accepted names are exactly the FieldName strings of the
        /// backing-field properties. Mapped decimal columns kept as auto-properties, such as
        /// dish_num, discount or other_preferential_amount, are not recognised.
        /// </summary>
        public decimal GetEncodeAmount(string fname)
        {
            // A switch on string uses ordinal, case-sensitive equality, so "Dish_Price" or "
            // dish_price" does not match, and a null fname matches no case and reaches default
            // without throwing.
            switch (fname)
            {
                // Each case string must stay identical to the FieldName on its property. If a
                // column is renamed in the attribute alone, this case keeps the old name and
                // lookups by the new name fall through to -1.
                case "special_price":
                    return this._specialPrice;
                case "special_amount":
                    return this._specialAmount;
                case "present_amount":
                    return this._presentAmount;
                case "special_preferential_amount":
                    return this._specialPreferentialAmount;
                case "normal_discount_amount":
                    return this._normalDiscountAmount;
                case "member_price":
                    return this._memberPrice;
                case "member_preferential_amount":
                    return this._memberPreferentialAmount;
                case "member_discount_amount":
                    return this._memberDiscountAmount;
                case "member_amount":
                    return this._memberAmount;
                case "dish_sale_amount":
                    return this._dishSaleAmount;
                case "dish_price_org":
                    return this._dishPriceOrg;
                case "dish_price":
                    return this._dishPrice;
                case "actual_cooking_price":
                    return this._actualCookingPrice;
                case "bargained_preferential_amount":
                    return this._bargainedPreferentialAmount;
                case "after_discount_amount":
                    return this._afterDiscountAmount;
                case "after_discount_price":
                    return this._afterDiscountPrice;
                case "cooking_price":
                    return this._cookingPrice;
                case "discount_amount":
                    return this._discountAmount;
                case "dish_org_sale_amount":
                    return this._dishOrgSaleAmount;
                case "sale_price":
                    return this._salePrice;
                case "actual_income":
                    return this._actualIncome;
                case "false_income":
                    return this._falseIncome;
                case "service_fee":
                    return this._serviceFee;
                // Any unmatched name yields -1. Because a backing field can itself be set to -1,
                // the return value alone does not distinguish an unknown name from a stored -1.
                default:
                    return new decimal(-1);
            }
        }

        #region Public Property

        /// <summary>
        /// 特价
        /// </summary>
        [TableMapping(FieldName = "special_price")]
        public decimal SpecialPrice
        {
            // The getter passes the stored field through tommmmmde on every read instead of
            // caching a converted value. This property and the other 22 backing-field properties
            // all share this shape.
            get
            {
                return this._specialPrice.tommmmmde();
            }
            // The setter stores the value as given, with no sign or range check, so zero and
            // negative amounts are accepted. Because tommmmmde is not applied on the way in,
            // copying DishPrice from one instance to another stores 38m.tommmmmde() in the target
            // field, whereas GetEncodeAmount on the source gives 38.
            set
            {
                this._specialPrice = value;
            }
        }

        /// <summary>
        /// 特价
        /// </summary>
        [TableMapping(FieldName = "special_amount")]
        public decimal SpecialAmount
        {
            // This property reads and writes _specialAmount only, mapped to special_amount. It is
            // independent of SpecialPrice, and no code in this class derives one from the other.
            get
            {
                return this._specialAmount.tommmmmde();
            }
            set
            {
                this._specialAmount = value;
            }
        }

        /// <summary>
        /// 赠送金额
        /// </summary>
        [TableMapping(FieldName = "present_amount")]
        public decimal PresentAmount
        {
            // The single-line accessors behave exactly like the expanded SpecialPrice form:
            // tommmmmde applies on read, and the value is stored unchanged on write.
            get { return this._presentAmount.tommmmmde(); }
            set { this._presentAmount = value; }
        }
        /// <summary>
        /// 特价优惠金额
        /// </summary>
        [TableMapping(FieldName = "special_preferential_amount")]
        public decimal SpecialPreferentialAmount
        {
            get
            {
                return this._specialPreferentialAmount.tommmmmde();
            }
            set
            {
                this._specialPreferentialAmount = value;
            }
        }
        /// <summary>
        /// 常规折扣金额
        /// </summary>
        [TableMapping(FieldName = "normal_discount_amount")]
        public decimal NormalDiscountAmount
        {
            // Only the amount has a backing field. The rate NormalDiscount, like Discount and
            // MemberDiscount, is a plain auto-property, so GetEncodeAmount("normal_discount")
            // returns -1, while "normal_discount_amount" returns _normalDiscountAmount.
            get { return this._normalDiscountAmount.tommmmmde(); }
            set { this._normalDiscountAmount = value; }
        }
        /// <summary>
        /// 会员价
        /// </summary>
        [TableMapping(FieldName = "member_price")]
        public decimal MemberPrice
        {
            // MemberPrice and MemberAmount live in separate fields, so assigning a new price
            // leaves the stored amount as it was.
            get { return this._memberPrice.tommmmmde(); }
            set { this._memberPrice = value; }
        }
        /// <summary>
        /// 会员优惠金额
        /// </summary>
        [TableMapping(FieldName = "member_preferential_amount")]
        public decimal MemberPreferentialAmount
        {
            get
            {
                return this._memberPreferentialAmount.tommmmmde();
            }
            set
            {
                this._memberPreferentialAmount = value;
            }
        }
        /// <summary>
        /// 会员折扣金额
        /// </summary>
        [TableMapping(FieldName = "member_discount_amount")]
        public decimal MemberDiscountAmount
        {
            get { return this._memberDiscountAmount.tommmmmde(); }
            set { this._memberDiscountAmount = value; }
        }
        /// <summary>
        /// 会员金额
        /// </summary>
        [TableMapping(FieldName = "member_amount")]
        public decimal MemberAmount
        {
            get
            {
                return this._memberAmount.tommmmmde();
            }
            set
            {
                this._memberAmount = value;
            }
        }
        /// <summary>
        /// 菜品单位估清数量
        /// </summary>
        [TableMapping(FieldName = "dish_sale_amount")]
        public decimal DishSaleAmount
        {
            // This value is handled like the money fields, through tommmmmde on read and the
            // "dish_sale_amount" case in GetEncodeAmount, even though DishNum, the quantity
            // column, is a plain auto-property.
            get { return this._dishSaleAmount.tommmmmde(); }
            set { this._dishSaleAmount = value; }
        }
        /// <summary>
        /// 菜市原价
        /// </summary>
        [TableMapping(FieldName = "dish_price_org")]
        public decimal DishPriceOrg
        {
            // DishPriceOrg and DishPrice go through tommmmmde, but DishPriceAdd is an
            // auto-property. A sum such as DishPrice + DishPriceAdd therefore combines a tommmmmde
            // result with a raw stored value.
            get { return this._dishPriceOrg.tommmmmde(); }
            set { this._dishPriceOrg = value; }
        }
        /// <summary>
        /// 菜品价格
        /// </summary>
        [TableMapping(FieldName = "dish_price")]
        public decimal DishPrice
        {
            get
            {
                return this._dishPrice.tommmmmde();
            }
            set
            {
                this._dishPrice = value;
            }
        }
        /// <summary>
        /// 做法价格
        /// </summary>
        [TableMapping(FieldName = "actual_cooking_price")]
        public decimal ActualCookingPrice
        {
            // ActualCookingPrice and CookingPrice use separate fields and separate column names,
            // so setting one leaves the other unchanged.
            get { return this._actualCookingPrice.tommmmmde(); }
            set { this._actualCookingPrice = value; }
        }
        /// <summary>
        /// 订单折扣百分比
        /// </summary>
        [TableMapping(FieldName = "bargained_preferential_amount")]
        public decimal BargainedPreferentialAmount
        {
            get
            {
                return this._bargainedPreferentialAmount.tommmmmde();
            }
            set
            {
                this._bargainedPreferentialAmount = value;
            }
        }
        /// <summary>
        /// 折后金额
        /// </summary>
        [TableMapping(FieldName = "after_discount_amount")]
        public decimal AfterDiscountAmount
        {
            // Amounts such as this one are not computed here from price, quantity or discount.
            // Whatever the caller assigns is stored, so any consistency between them depends on
            // the code that sets them.
            get { return this._afterDiscountAmount.tommmmmde(); }
            set { this._afterDiscountAmount = value; }
        }
        /// <summary>
        /// 折后价
        /// </summary>
        [TableMapping(FieldName = "after_discount_price")]
        public decimal AfterDiscountPrice
        {
            get { return this._afterDiscountPrice.tommmmmde(); }
            set { this._afterDiscountPrice = value; }
        }
        /// <summary>
        /// 做法价固定价格
        /// </summary>
        [TableMapping(FieldName = "cooking_price")]
        public decimal CookingPrice
        {
            get
            {
                return this._cookingPrice.tommmmmde();
            }
            set
            {
                this._cookingPrice = value;
            }
        }
        /// <summary>
        /// 折扣金额
        /// </summary>
        [TableMapping(FieldName = "discount_amount")]
        public decimal DiscountAmount
        {
            // Unlike DiscountAmount and the other preferential amounts, OtherPreferentialAmount
            // has no backing field, does not pass through tommmmmde and cannot be reached through
            // GetEncodeAmount.
            get { return this._discountAmount.tommmmmde(); }
            set { this._discountAmount = value; }
        }
        /// <summary>
        /// 菜品估清数量
        /// </summary>
        [TableMapping(FieldName = "dish_org_sale_amount")]
        public decimal DishOrgSaleAmount
        {
            // This property reads _dishOrgSaleAmount, a different field from _dishSaleAmount;
            // their GetEncodeAmount names are "dish_org_sale_amount" and "dish_sale_amount"
            // respectively.
            get
            {
                return this._dishOrgSaleAmount.tommmmmde();
            }
            set
            {
                this._dishOrgSaleAmount = value;
            }
        }
        /// <summary>
        /// 售价
        /// </summary>
        [TableMapping(FieldName = "sale_price")]
        public decimal SalePrice
        {
            get { return this._salePrice.tommmmmde(); }
            set { this._salePrice = value; }
        }
        /// <summary>
        /// 实收金额
        /// </summary>
        [TableMapping(FieldName = "actual_income")]
        public decimal ActualIncome
        {
            // ActualIncome and FalseIncome are independent fields, and nothing in this class
            // relates or bounds one against the other.
            get { return this._actualIncome.tommmmmde(); }
            set { this._actualIncome = value; }
        }
        /// <summary>
        /// 应收金额
        /// </summary>
        [TableMapping(FieldName = "false_income")]
        public decimal FalseIncome
        {
            get { return this._falseIncome.tommmmmde(); }
            set { this._falseIncome = value; }
        }
        /// <summary>
        /// 服务费
        /// </summary>
        [TableMapping(FieldName = "service_fee")]
        public decimal ServiceFee
        {
            // ServiceFee is the last of the 23 backing-field properties. A new amount column that
            // needs the same behaviour requires three things: a private field, a property of this
            // shape and a GetEncodeAmount case using the identical column string.
            get { return this._serviceFee.tommmmmde(); }
            set { this._serviceFee = value; }
        }

        /// <summary>
        /// 订单菜式ID
        /// </summary>
        [TableMapping(FieldName = "order_dish_id", PrimaryKey = true)]
        public long OrderDishId { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        [TableMapping(FieldName = "dish_name")]
        public string DishName { get; set; }

        /// <summary>
        /// 所属订单ID
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }

        /// <summary>
        /// 折扣百分比
        /// </summary>
        [TableMapping(FieldName = "discount")]
        public decimal Discount { get; set; }

        /// <summary>
        /// 会员折扣百分比
        /// </summary>
        [TableMapping(FieldName = "member_discount")]
        public decimal MemberDiscount { get; set; }

        /// <summary>
        /// 常规折扣百分比
        /// </summary>
        [TableMapping(FieldName = "normal_discount")]
        public decimal NormalDiscount { get; set; }

        /// <summary>
        /// 属于的菜式ID，针对做法菜式
        /// </summary>
        [TableMapping(FieldName = "belong_order_dish_id")]
        public long BelongOrderDishId { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        [TableMapping(FieldName = "dish_num")]
        public decimal DishNum { get; set; }

        /// <summary>
        /// 宴会份数
        /// </summary>
        [TableMapping(FieldName = "banquet_num")]
        public int BanquetNum { get; set; }

        /// <summary>
        /// 套餐ID
        /// </summary>
        [TableMapping(FieldName = "package_dish_id")]
        public int PackageDishId { get; set; }

        /// <summary>
        /// 套餐所属替换菜式ID
        /// </summary>
        [TableMapping(FieldName = "replace_package_dish_id")]
        public int ReplacePackageDishId { get; set; }

        /// <summary>
        /// 是否免费赠送菜,1赠送菜 0不是赠送菜
        /// </summary>
        [TableMapping(FieldName = "is_free_dish")]
        public int IsFreeDish { get; set; }

        /// <summary>
        /// （退菜后）新产生的单品ID
        /// </summary>
        [TableMapping(FieldName = "return_order_dish_id")]
        public long ReturnOrderDishId { get; set; }

        /// <summary>
        /// 是否退菜
        /// </summary>
        [TableMapping(FieldName = "order_dish_status")]
        public int OrderDishStatus { get; set; }

        /// <summary>
        /// 菜品已退数量
        /// </summary>
        [TableMapping(FieldName = "dish_return_count")]
        public decimal DishReturnCount { get; set; }

        /// <summary>
        /// 菜品加价
        /// </summary>
        [TableMapping(FieldName = "dish_price_add")]
        public decimal DishPriceAdd { get; set; }

        /// <summary>
        /// 菜品规格ID
        /// </summary>
        [TableMapping(FieldName = "dish_portions_id")]
        public int DishPortionsId { get; set; }

        /// <summary>
        /// 1需要确认称重 0不需要确认称重
        /// </summary>
        [TableMapping(FieldName = "is_confirm_weight")]
        public int IsConfirmWeight { get; set; }

        /// <summary>
        /// 出品排序号
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        /// <summary>
        /// 是否优先出品
        /// </summary>
        [TableMapping(FieldName = "is_take_out")]
        public int IsTakeOut { get; set; }

        /// <summary>
        /// 提醒时间，为空表示不提醒
        /// </summary>
        [TableMapping(FieldName = "dish_reminder_date")]
        public DateTime DishReminderDate { get; set; }

        /// <summary>
        /// 服务员
        /// </summary>
        [TableMapping(FieldName = "waiter")]
        public int Waiter { get; set; }

        /// <summary>
        /// 泡饭种类标记
        /// </summary>
        [TableMapping(FieldName = "tea_type")]
        public int TeaType { get; set; }

        /// <summary>
        /// 菜品产生时间
        /// </summary>
        [TableMapping(FieldName = "order_date")]
        public DateTime OrderDate { get; set; }

        /// <summary>
        /// 厨房备注次数
        /// </summary>
        [TableMapping(FieldName = "kitchen_remark")]
        public int KitchenRemark { get; set; }

        /// <summary>
        /// 数据创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 数据创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 0正常1退单2转单3删除
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 订单菜式价格类型 0其它1菜单价2会员价3特价
        /// </summary>
        [TableMapping(FieldName = "price_type")]
        public int PriceType { get; set; }

        /// <summary>
        /// 菜品优惠券ID
        /// </summary>
        [TableMapping(FieldName = "price_offer_id")]
        public int PriceOfferId { get; set; }

        /// <summary>
        /// 会员优惠券ID
        /// </summary>
        [TableMapping(FieldName = "member_coupon_offer_id")]
        public int MemberCouponOfferId { get; set; }

        /// <summary>
        /// 折扣类型 0无折扣1常规折扣
        /// </summary>
        [TableMapping(FieldName = "discount_type")]
        public int DiscountType { get; set; }

        /// <summary>
        /// 称重份数
        /// </summary>
        [TableMapping(FieldName = "weight_copies")]
        public int WeightCopies { get; set; }

        /// <summary>
        /// 订单优惠券ID
        /// </summary>
        [TableMapping(FieldName = "coupon_offer_id")]
        public int CouponOfferId { get; set; }

        /// <summary>
        /// 菜品属性
        /// </summary>
        [TableMapping(FieldName = "dish_property")]
        public int DishProperty { get; set; }

        /// <summary>
        /// 订单流水id
        /// </summary>
        [TableMapping(FieldName = "dining_order_log_id")]
        public long DiningOrderLogId { get; set; }

        /// <summary>
        /// 是否是翻台后的菜式
        /// </summary>
        [TableMapping(FieldName = "is_after_resettle")]
        public int IsAfterResettle { get; set; }

        /// <summary>
        /// 折扣方案ID
        /// </summary>
        [TableMapping(FieldName = "discount_scheme_id")]
        public int DiscountSchemeId { get; set; }

        /// <summary>
        /// 其它优惠金额
        /// </summary>
        [TableMapping(FieldName = "other_preferential_amount")]
        public decimal OtherPreferentialAmount { get; set; }

        /// <summary>
        /// 线上订单菜品ID
        /// </summary>
        [TableMapping(FieldName = "online_order_dish_id")]
        public int OnlineOrderDishId { get; set; }

        /// <summary>
        /// 线上订单ID
        /// </summary>
        [TableMapping(FieldName = "online_order_id")]
        public int OnlineOrderId { get; set; }

        /// <summary>
        /// 扩展条目ID
        /// </summary>
        [TableMapping(FieldName = "extend_item_id")]
        public long ExtendItemId { get; set; }

        /// <summary>
        /// 菜品类型ID(扩展字段使用)
        /// </summary>
        [TableMapping(FieldName = "extend_item_type")]
        public int ExtendItemType { get; set; }

        /// <summary>
        /// 菜品类型(该字段表示订单该菜式的类型，这个类型是存在运行时、且会不时被修改 不是表中字段)
        /// </summary>
        public int DishTypeId { get; set; }
        #endregion
    }
}
