/*
 * Holds one extra payment-method flag: whether the group-coupon type is bound.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    public class PaymentPatternBizExtraVModel
    {
        /// <summary>
        /// 团购券类型是否绑定
        /// </summary>
        public bool GroupCouponIsBind { get; set; }
    }
}
