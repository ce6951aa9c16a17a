/*
 * Dish scope for a discount coupon: All (1), Asc (2) or Desc (3).
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 折扣券优惠菜品类型
    /// </summary>
    public enum DiscountGoodType
    {
        All = 1,
        Asc = 2,
        Desc = 3
    }
}
