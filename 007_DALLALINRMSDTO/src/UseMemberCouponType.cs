/*
 * Chooses how member coupons apply; Auto is 0, the default.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum UseMemberCouponType
    {
        Auto,
        UseCoupon,
        CancelCoupon,
    }

}
