namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 会员价提示类型
/// </summary>
public enum MemberPromoTipType
{
    /// <summary>
    /// 有会员价活动但不可用，按原价
    /// </summary>
    HasOrigin = 1,

    /// <summary>
    /// 有可用的会员价活动
    /// </summary>
    HasMemberPrice = 2
}
