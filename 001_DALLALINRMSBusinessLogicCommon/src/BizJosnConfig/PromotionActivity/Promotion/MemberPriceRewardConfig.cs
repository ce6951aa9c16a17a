using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

/// <summary>
/// 优惠折扣设置配置类
/// </summary>
public class MemberPriceRewardConfig
{
    /// <summary>
    /// 优惠等级集合
    /// </summary>
    public List<MemberPriceCardLevelRewardConfig> CardLevelRewardConfigs { get; set; }

    /// <summary>
    /// Reward for one card level, like the member-day one but with no points multiplier.
    /// </summary>
    public class MemberPriceCardLevelRewardConfig
    {
        /// <summary>
        /// 卡等级ID
        /// </summary>
        public long CardLevelId { get; set; }
        /// <summary>
        /// 优惠权益
        /// </summary>
        public PreferentialEquityType EquityType { get; set; }
        /// <summary>
        /// 折扣优惠
        /// 折扣范围：0.01-10
        /// </summary>
        public decimal Discount { get; set; }
    }

    /// <summary>
    /// 限制菜品，允许下单的数量
    /// </summary>
    public bool IsLimitDishCount { get; set; }

    /// <summary>
    /// 限制菜品数量，为0显示不填数值框
    /// </summary>
    public int LimitDishCount { get; set; }

    /// <summary>
    /// 付款计价方式枚举
    /// 1-每次到店
    /// </summary>
    public PaymentLimitType PaymentLimitType { get; set; }

    /// <summary>
    /// 共享设置
    /// 共享权益-所有优惠活动（优惠券、活动）
    /// 共享与排斥类型（不共享：1）
    /// </summary>
    public ShareExcludeType CouponShareType { get; set; } = ShareExcludeType.NoShare;

    /// <summary>
    /// 共享设置
    /// 共享权益-所有优惠活动（优惠券、活动）
    /// 共享与排斥类型（不共享：1）
    /// </summary>
    public ShareExcludeType ActivityShareType { get; set; } = ShareExcludeType.NoShare;

    /// <summary>
    /// 全等级
    /// True-当前活动使用全部等级
    /// False-当前活动使用部分等级
    /// 默认值：True
    /// </summary>
    public bool IsAllLevel { get; set; } = true;
}
