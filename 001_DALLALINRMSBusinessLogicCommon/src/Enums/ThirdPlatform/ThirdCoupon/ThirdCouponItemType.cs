/*
 * Item kind codes: dishes are 1 and dish types are 2; 0 has no name.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponItemType
    {
        Dish = 1,
        DishType = 2,
    }
}
