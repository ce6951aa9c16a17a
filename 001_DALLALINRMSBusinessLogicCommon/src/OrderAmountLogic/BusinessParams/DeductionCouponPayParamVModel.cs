/*
 * Payment parameters for paying with a deduction coupon: the coupon's details and how many coupons
 * are used.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class DeductionCouponPayParamVModel : BasePayParamVModel
    {
        public DeductionCouponVModel CouponInfo { get; set; }
        public int UsedCouponNum { get; set; }
    }
}
