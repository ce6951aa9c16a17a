namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 沽清对象类型
/// </summary>
public enum SaleoutObjectType
{
    /// <summary>
    /// 菜品
    /// </summary>
    Dish = 1,

    /// <summary>
    /// 规格
    /// </summary>
    Spec = 2
}
