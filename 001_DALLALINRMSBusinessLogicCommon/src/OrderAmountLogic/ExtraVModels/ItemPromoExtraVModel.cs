namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// Promotion applied to an item. Type (PromoReplaceType) selects how TargetId is read: 1 means
    /// an activity code, 2 a coupon template id, 3 a payment id and 4 a service fee id.
    /// </summary>
    public class ItemPromoExtraVModel
    {
        /// <summary>
        ///活动名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 类型,1是活动，2是优惠券，3是支付优惠分摊，4是服务费收入分摊
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 活动编码/优惠券模板id
        /// </summary>
        public long TargetId { get; set; }
    }
}
