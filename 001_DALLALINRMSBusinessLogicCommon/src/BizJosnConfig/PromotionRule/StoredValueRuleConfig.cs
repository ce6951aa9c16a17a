using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

/// <summary>
/// 储值活动规则配置
/// </summary>
public class StoredValueRuleConfig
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

    /// <summary>
    /// Share setting against group purchase, kept beside the activity, coupon and member-activity
    /// settings.
    /// </summary>
    public ShareExcludeType GroupPurchaseType { get; set; }
}
