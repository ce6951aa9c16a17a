namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 赠送类型
/// </summary>
public enum FreeDishType
{
    /// <summary>
    /// 非赠送
    /// </summary>
    None = 0,

    /// <summary>
    /// 赠送
    /// </summary>
    Present = 1,
    TicketPart = 3,
}
