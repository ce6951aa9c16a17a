namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 明细优惠记录的类型（ItemPromoExtraVModel.Type）
    /// </summary>
    public enum PromoReplaceType
    {
        /// <summary>
        /// 活动
        /// </summary>
        Activity = 1,

        /// <summary>
        /// 优惠券
        /// </summary>
        Coupon = 2,

        /// <summary>
        /// 支付优惠分摊
        /// </summary>
        Payment = 3,

        /// <summary>
        /// 服务费收入分摊
        /// </summary>
        ServiceFee = 4
    }
}
