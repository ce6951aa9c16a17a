/*
 * Deduction rule codes start at 1, so the default value 0 has no name.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponDeductionRuleType
    {
        Amount = 1,
        Item = 2
    }
}
