/*
 * Usage rule codes: Uniform = 1 and Individual = 2; zero has no name.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponUsageRuleType
    {
        Uniform = 1,
        Individual = 2,
    }
}
