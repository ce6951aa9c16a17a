/*
 * Member-day dish scope: include or exclude by dish type, or include or exclude specific dishes.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 会员日菜品范围类型
    /// </summary>
    public enum DishDataType
    {
        DishType = 1,

        ExcludeDishType = 2,

        ExcludeDish = 3,

        Dish = 4
    }
}
