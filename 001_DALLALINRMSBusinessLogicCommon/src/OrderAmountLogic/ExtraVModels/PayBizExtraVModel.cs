using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 订单关联业务相关的Extra信息
    /// </summary>
    public class PayBizExtraVModel
    {
        /// <summary>
        /// 储值卡支付详情
        /// </summary>
        public List<CardAfterTradeExtraVModel> CardTradeExtraInfo { get; set; }

        /// <summary>
        /// 赠送卡支付详情
        /// </summary>
        public List<CardAfterTradeExtraVModel> GiftCardTradeExtrInfo { get; set; }

        /// <summary>
        /// 积分兑换支付信息
        /// </summary>
        public List<ScorePayExtraVModel> ScorePayInfo { get; set; }

        /// <summary>
        /// 挂账支付信息
        /// </summary>
        public List<CreditExtraVModel> CreditTradeExtraInfo { get; set; }

        /// <summary>
        /// 快团团支付信息
        /// </summary>
        public List<GroupCouponTradeExtraVModel> GroupCouponTradeExtraInfo { get; set; }

        /// <summary>
        /// 快团团核销回调数据(for余额计算不需要)
        /// </summary>
        public List<ThirdCouponReconciledExtraVModel> ThirdCouponReconciledInfo { get; set; }

        /// <summary>
        /// erp平台优惠券支付信息
        /// </summary>
        public CouponPayExtraVModel CouponExtraInfo { get; set; }

        /// <summary>
        ///第三方平台优惠券支付信息
        /// </summary>
        public ThirdGroupCouponPayExtraVModel ThridGroupCouponExtraInfo { get; set; }
    }
}
