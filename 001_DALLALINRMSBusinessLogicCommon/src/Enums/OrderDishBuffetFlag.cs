namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 自助模式标志
/// </summary>
public enum OrderDishBuffetFlag
{
    /// <summary>
    /// 非自助
    /// </summary>
    None = 0,

    /// <summary>
    /// 自助主项
    /// </summary>
    Main = 1,

    /// <summary>
    /// 自助子项
    /// </summary>
    Child = 2
}
