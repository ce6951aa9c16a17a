namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 团购券交易类型（GroupCouponTradeExtraVModel.BizType）
    /// </summary>
    public enum ThirdPlatformGroupCouponVerifyBizType
    {
        /// <summary>
        /// 核销（扣款）
        /// </summary>
        VerifyGroupCoupoon = 1,

        /// <summary>
        /// 撤销核销（退款）
        /// </summary>
        RevokeGroupCoupoon = 2
    }
}
