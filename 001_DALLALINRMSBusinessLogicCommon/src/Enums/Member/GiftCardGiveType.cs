namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 赠送方式
/// </summary>
public enum GiftCardGiveType
{
    /// <summary>
    /// 固定金额
    /// </summary>
    Fixed = 1,
    /// <summary>
    /// 按比例赠送
    /// </summary>
    Ratio = 2
}
