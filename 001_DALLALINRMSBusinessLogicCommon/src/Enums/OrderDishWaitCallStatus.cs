namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单叫起状态
/// </summary>
public enum OrderDishWaitCallStatus
{
    /// <summary>
    /// 无叫起
    /// </summary>
    None = 0,

    /// <summary>
    /// 待叫起
    /// </summary>
    WaitCall = 1,

    /// <summary>
    /// 部分已叫起
    /// </summary>
    PartCalled = 2,

    /// <summary>
    /// 全部已叫起
    /// </summary>
    AllCalled = 3
}
