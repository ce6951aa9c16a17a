namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 关联标志（子菜随主菜）
/// </summary>
public enum OrderDishCohereFlag
{
    /// <summary>
    /// 无关联
    /// </summary>
    None = 0,

    /// <summary>
    /// 关联主菜
    /// </summary>
    Main = 1,

    /// <summary>
    /// 关联子菜
    /// </summary>
    Child = 2
}
