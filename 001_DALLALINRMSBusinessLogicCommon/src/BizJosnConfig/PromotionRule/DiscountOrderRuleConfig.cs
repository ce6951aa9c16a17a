using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

/// <summary>
/// 订单优惠规则：各优惠类型的计算顺序、分组与组间关系
/// </summary>
public class DiscountOrderRuleConfig
{
    /// <summary>
    /// 优惠计算顺序（界面设置）
    /// </summary>
    public List<DiscountOrderConfig> DiscountOrders { get; set; } = new List<DiscountOrderConfig>();

    /// <summary>
    /// 优惠分组与关系，为 null 时只设置组号
    /// </summary>
    public PromoGroupRelationConfig GroupRelation { get; set; }

    /// <summary>
    /// 一种优惠类型的优先级与分组
    /// </summary>
    public class DiscountOrderConfig
    {
        public DiscountOrderConfig()
        {
        }

        /// <summary>
        /// 默认优先级规则：按优惠范围、类别、类型给出优先级
        /// </summary>
        public DiscountOrderConfig(PromoScopeEnums scope, PromoCateEnums cate, PromoTypeEnums type, int priority)
        {
            Scope = scope;
            Cate = cate;
            Type = type;
            Priority = priority;
        }

        /// <summary>
        /// 优惠类型
        /// </summary>
        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// 优先级，0 表示未设置
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 所属分组，0 表示不分组
        /// </summary>
        public long GroupId { get; set; }

        /// <summary>
        /// 组内策略，为空时沿用分组设置
        /// </summary>
        public GroupIntraPolicy? IntraPolicy { get; set; }

        /// <summary>
        /// 优惠范围
        /// </summary>
        public PromoScopeEnums Scope { get; set; }

        /// <summary>
        /// 优惠类别
        /// </summary>
        public PromoCateEnums Cate { get; set; }

        /// <summary>
        /// 优惠细分类型
        /// </summary>
        public PromoTypeEnums Type { get; set; }
    }
}

/// <summary>
/// 折扣规则作用范围
/// </summary>
public class DiscountOrderScopeConfig
{
    /// <summary>
    /// 是否是所有门店  true:所有门店 false:指定门店
    /// </summary>
    public bool IsAllShop { get; set; }

    /// <summary>
    /// 门店ID组
    /// </summary>
    public List<long> OrgIds { get; set; }
}

/// <summary>
/// 优惠范围
/// </summary>
public enum PromoScopeEnums
{
    /// <summary>
    /// 会员券
    /// </summary>
    MemberCoupon = 1,

    /// <summary>
    /// 活动
    /// </summary>
    Activity = 2,

    /// <summary>
    /// 组合优惠
    /// </summary>
    Combine = 3,

    /// <summary>
    /// 会员
    /// </summary>
    VIP = 4
}

/// <summary>
/// 优惠类别
/// </summary>
public enum PromoCateEnums
{
    /// <summary>
    /// 会员券
    /// </summary>
    MemberCoupon = 1,

    /// <summary>
    /// 活动
    /// </summary>
    Activity = 2,

    /// <summary>
    /// 组合优惠
    /// </summary>
    Combine = 3,

    /// <summary>
    /// 会员赠菜
    /// </summary>
    VipFreeDish = 4,

    /// <summary>
    /// 普通会员优惠
    /// </summary>
    NormalVIP = 5
}

/// <summary>
/// 优惠细分类型
/// </summary>
public enum PromoTypeEnums
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 会员等级优惠
    /// </summary>
    LeveVIP = 1
}
