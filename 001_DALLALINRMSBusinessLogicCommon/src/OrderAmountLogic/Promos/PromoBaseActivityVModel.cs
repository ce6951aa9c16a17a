/*
 * Gives promotion-activity models typed reward and scope settings by parsing the activity's reward
 * and scope config JSON the first time each is read, then keeping the result. Type, name and
 * activity type are read from the underlying Activity. The relation overrides mark these
 * activities as shared with other activities, system promos and pickup coupons. Default priority
 * is 10 when there is no equities card and 1 otherwise.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

/// <summary>
/// 促销活动基类
/// </summary>
public abstract class PromoBaseActivityVModel<TRewardConfig, TScopeConfig> : PromoBaseActivityDataVModel
{
    #region --字段属性--

    /// <summary>
    /// 活动奖励配置模型
    /// </summary>
    private TRewardConfig rewardConfig;

    /// <summary>
    /// 适用范围配置模型
    /// </summary>
    private TScopeConfig scopeConfig;

    /// <summary>
    /// 获取奖励配置(首次访问时由活动的奖励配置反序列化得到)
    /// </summary>
    public TRewardConfig RewardConfig
    {
        get
        {
            // A null field means not yet parsed, so a config that deserializes to null is parsed
            // again on every read.
            if (this.rewardConfig == null)
            {
                // Activity must be set before the first read; after that the cached object is
                // returned, so later changes to Activity.RewardConfig are not seen.
                this.rewardConfig = SystemJsonConvert.Deserialize<TRewardConfig>(this.Activity.RewardConfig);
            }
            return this.rewardConfig;
        }
    }

    /// <summary>
    /// 获取范围配置(首次访问时由活动的范围配置反序列化得到)
    /// </summary>
    public TScopeConfig ScopeConfig
    {
        get
        {
            if (this.scopeConfig == null)
            {
                // Parsed separately from the reward config, so reading one property never parses
                // the other.
                this.scopeConfig = SystemJsonConvert.Deserialize<TScopeConfig>(this.Activity.ScopeConfig);
            }
            return this.scopeConfig;
        }
    }

    #endregion

    #region --类型信息--

    /// <summary>
    /// 当前促销策略的具体细分类型(与Type区分, Type是大类, PType是活动类型)
    /// </summary>
    public override OrderPromoType CurrentPromoType => OrderPromoType.PromoActivity;

    /// <summary>
    /// 活动与活动关系
    /// </summary>
    public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Shared;

    /// <summary>
    /// 活动与励销关系
    /// </summary>
    public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;

    /// <summary>
    /// 活动与提货券关系
    /// </summary>
    public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;

    /// <summary>
    /// 活动类型（数类型）
    /// </summary>
    public override int ActivityType => this.Activity.ActivityType;

    /// <summary>
    /// 文本-活动类型名称（文本类型）
    /// </summary>
    public override string ActivityTypeName => ((Enums.MemberActivity.PromotionActivityType)this.Activity.ActivityType).GetDescription();

    /// <summary>
    /// 活动名称
    /// </summary>
    public override string Name => this.Activity.ActivityName;

    /// <summary>
    /// 优惠活动类型（订单类型)
    /// </summary>
    public override OrderPromoType PType => OrderPromoType.PromoActivity;

    /// <summary>
    /// 优惠促销唯一ID(接口前端写值, 后端不用维护)
    /// </summary>
    public override string UniqueId { get => "PROMO_ACTIVITY"; set { } }

    /// <summary>
    /// 默认排序(无权益卡时为10, 否则为1)
    /// </summary>
    public override int DefaultPriority => this.EquitiesCardId <= 0 ? 10 : 1;
    #endregion

}
