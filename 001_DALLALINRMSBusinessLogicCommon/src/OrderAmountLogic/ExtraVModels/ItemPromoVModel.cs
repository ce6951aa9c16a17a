using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// Per-item share of a deduction or promotion. Id and ParentId identify the order line and its
    /// parent line, so child dishes can be matched to the package they belong to; PromoValue holds
    /// the rule's own value for patching, not an amount.
    /// </summary>
    public class ItemPromoVModel
    {
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Num { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PromoAmount { get; set; }

        /// <summary>
        /// 记入营收金额
        /// </summary>
        public decimal ItemAmount { get; set; }

        /// <summary>
        /// 优惠值（根据规则需求，patch用）
        /// </summary>
        public decimal PromoValue { get; set; }

        /// <summary>
        /// 明细项的ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 父明细ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// 明细类型
        /// </summary>
        public OrderDishItemType ItemType { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 明细属性
        /// </summary>
        public OrderDishProperty ItemProperty { get; set; }

        /// <summary>
        ///是否为 付费券
        /// </summary>
        public bool IsPayCoupon { get; set; }
    }
}
