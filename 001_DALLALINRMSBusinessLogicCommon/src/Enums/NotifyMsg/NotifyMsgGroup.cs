namespace DALLALIN.RMS.BusinessLogicCommon.Enums.NotifyMsg;

/// <summary>
/// 消息通知组
/// </summary>
public enum NotifyMsgGroup
{
    /// <summary>
    /// 订单消息组
    /// </summary>
    Order = 1,

    /// <summary>
    /// 业务消息组
    /// </summary>
    Business = 2,



    /// <summary>
    /// Notify has no summary. The groups run 1 to 3, and 0 names no group.
    /// </summary>
    Notify = 3
}
