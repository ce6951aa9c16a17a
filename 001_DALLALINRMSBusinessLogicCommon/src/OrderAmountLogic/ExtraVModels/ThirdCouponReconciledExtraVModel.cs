namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 第三方平台团购券核销对账记录信息
    /// </summary>
    public class ThirdCouponReconciledExtraVModel
    {
        /// <summary>
        /// 核销记录明细表id
        /// </summary>
        public long VerifyRecordDetailId { get; set; }

        /// <summary>
        /// 券码
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// 平台佣金
        /// </summary>
        public decimal PlatformCommissionAmount { get; set; }
    }
}
