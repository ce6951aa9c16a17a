namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 优惠券使用互斥类型
/// </summary>
public enum TicketUsingMutexType
{
    /// <summary>
    /// 无限制
    /// </summary>
    None = 0,
    /// <summary>
    /// 不与所有其他优惠券同时使用
    /// </summary>
    OtherAll = 1,
    /// <summary>
    /// 有特定的优惠券可以同时使用(其他的不兼容)
    /// </summary>
    OtherPartial = 2,
}
