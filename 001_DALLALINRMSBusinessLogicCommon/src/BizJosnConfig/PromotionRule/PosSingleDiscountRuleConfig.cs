/*
 * Holds how a POS single-item discount rule shares with or excludes other activities, coupons and
 * member activities.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

public class PosSingleDiscountRuleConfig
{
    /// <summary>
    /// 活动共享类型
    /// </summary>
    public ShareExcludeType ActivityShareType { get; set; }

    /// <summary>
    /// 卡券共享类型
    /// </summary>
    public ShareExcludeType CouponShareType { get; set; }

    /// <summary>
    /// 会员活动共享类型
    /// </summary>
    public ShareExcludeType MemberActivityShareType { get; set; }
}
