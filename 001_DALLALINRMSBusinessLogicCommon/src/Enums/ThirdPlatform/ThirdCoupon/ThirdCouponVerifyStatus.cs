/*
 * Verification outcome codes run from 1 to 3, starting with Pending; zero has no name.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponVerifyStatus
    {
        Pending = 1,
        Success = 2,
        Fail = 3
    }
}
