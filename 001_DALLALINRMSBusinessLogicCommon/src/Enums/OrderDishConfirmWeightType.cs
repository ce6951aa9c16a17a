namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 菜品确认重量状态
/// </summary>
public enum OrderDishConfirmWeightType
{
    /// <summary>
    /// 无需确认重量
    /// </summary>
    NotNeedConfirmWeight = 0,

    /// <summary>
    /// 待确认重量
    /// </summary>
    WaitConfirmWeigh = 1,

    /// <summary>
    /// 已确认重量
    /// </summary>
    HasConfirmWeigh = 2,

    /// <summary>
    /// 需手工确认重量
    /// </summary>
    NeedManualConfirmWeight = 3
}
