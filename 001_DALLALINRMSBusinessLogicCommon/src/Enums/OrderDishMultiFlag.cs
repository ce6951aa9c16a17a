namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 多份（组合）标志
/// </summary>
public enum OrderDishMultiFlag
{
    /// <summary>
    /// 非组合
    /// </summary>
    None = 0,

    /// <summary>
    /// 组合主项
    /// </summary>
    Main = 1,

    /// <summary>
    /// 组合子项
    /// </summary>
    Child = 2
}
