/*
 * Coupon kinds: Voucher = 1 and Package = 2, each labelled by its Description attribute.
 */
using System.ComponentModel;
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponType
    {
        [Description("代金券")]
        Voucher = 1,
        [Description("套餐券")]
        Package = 2,
    }
}
