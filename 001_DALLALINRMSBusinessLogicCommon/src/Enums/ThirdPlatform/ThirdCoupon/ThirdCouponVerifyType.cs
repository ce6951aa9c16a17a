/*
 * Verify = 1 and Revoke = 2 name the two coupon verification operations.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponVerifyType
    {
        Verify = 1,
        Revoke = 2,
    }
}
