namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 退菜类型
/// </summary>
public enum OrderDishReturnType
{
    /// <summary>
    /// 退菜
    /// </summary>
    Return = 1,

    /// <summary>
    /// 取消点菜
    /// </summary>
    Cancel = 2
}
