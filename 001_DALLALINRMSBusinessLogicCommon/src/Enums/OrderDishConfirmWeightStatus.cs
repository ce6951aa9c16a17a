namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单确认重量状态
/// </summary>
public enum OrderDishConfirmWeightStatus
{
    /// <summary>
    /// 无需确认重量
    /// </summary>
    None = 0,

    /// <summary>
    /// 待确认重量
    /// </summary>
    ConfirmWeight = 1,

    /// <summary>
    /// 部分已确认
    /// </summary>
    PartConfirmWeight = 2,

    /// <summary>
    /// 全部已确认
    /// </summary>
    AllConfirmWeight = 3
}
