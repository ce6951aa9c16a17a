/*
 * Coupon status codes fall in bands: None = 0, then 1–2, 11–13 and 21.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponStatus
    {
        None = 0,
        Online = 1,
        Offline = 2,
        Upcoming = 11,
        Hide = 12,
        Unsellable = 13,
        Ban = 21
    }
}
