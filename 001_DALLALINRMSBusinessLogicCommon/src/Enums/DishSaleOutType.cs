namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 沽清类型
/// </summary>
public enum DishSaleOutType
{
    /// <summary>
    /// 不循环：按总量限售，-1 表示不限
    /// </summary>
    None = 1,

    /// <summary>
    /// 周期限售
    /// </summary>
    Times = 2
}
