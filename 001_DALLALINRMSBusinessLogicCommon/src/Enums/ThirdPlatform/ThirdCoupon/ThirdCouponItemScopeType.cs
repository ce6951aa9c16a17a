/*
 * Item scope codes run from 1 to 3; the zero default matches none of them.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponItemScopeType
    {
        All = 1,
        IncludeSingle = 2,
        IncludeMulti = 3
    }
}
