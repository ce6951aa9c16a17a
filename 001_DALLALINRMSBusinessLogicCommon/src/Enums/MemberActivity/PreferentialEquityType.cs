namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 优惠特权类型
    /// </summary>
    public enum PreferentialEquityType
    {
        /// <summary>
        /// 无特权
        /// </summary>
        NoPreferential = 0,
        /// <summary>
        /// 统一折扣
        /// </summary>
        UniformDiscount = 1,
        /// <summary>
        /// 优惠菜品
        /// </summary>
        DishPreferential = 2
    }
}
