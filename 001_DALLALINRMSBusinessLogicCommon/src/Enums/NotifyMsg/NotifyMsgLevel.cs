namespace DALLALIN.RMS.BusinessLogicCommon.Enums.NotifyMsg;

/// <summary>
/// 消息设置类型
/// </summary>
public enum NotifyMsgLevel
{
    /// <summary>
    /// 门店通知消息
    /// </summary>
    Shop = 1,

    /// <summary>
    /// 设备通知消息
    /// </summary>
    Device = 2,

    /// <summary>
    /// 员工推送消息
    /// </summary>
    Staff = 3

}
