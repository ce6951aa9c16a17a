namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 周期限售模式
/// </summary>
public enum DishSaleoutCycleMode
{
    /// <summary>
    /// 按天循环
    /// </summary>
    Cycles = 1,

    /// <summary>
    /// 按餐段循环
    /// </summary>
    Meal = 2
}
