namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 优惠券优惠方式
/// </summary>
public enum ShareExcludeType
{
    /// <summary>
    /// 叠加优惠
    /// </summary>
    Superposition = 1,
    /// <summary>
    /// 共享优惠
    /// </summary>
    Share = 2,
    /// <summary>
    /// 不共享
    /// </summary>
    NoShare = 3
}
