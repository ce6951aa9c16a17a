using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

/// <summary>
/// 系统优惠基类
/// </summary>
public abstract class PromoBaseSystemVModel : PromoBaseVModel
{
    /// <summary>
    /// 优惠值
    /// </summary>
    public decimal PromoValue { get; set; }

    /// <summary>
    /// 系统手工优惠是否强制使用
    /// </summary>
    public bool ForceUse { get; set; }

    #region --类型信息--

    /// <summary>
    /// 当前促销策略的具体细分类型(与Type区分, Type是大类, PType是活动类型)
    /// </summary>
    public override OrderPromoType CurrentPromoType => OrderPromoType.System;

    /// <summary>
    /// 会员与系统优惠 互斥
    /// </summary>
    public override PromoRelationType MemberPromoRelationType => PromoRelationType.Mutex;

    /// <summary>
    /// 系统优惠 与 系统优惠 共享
    /// </summary>
    public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;

    /// <summary>
    /// 系统优惠 与 活动 互斥
    /// </summary>
    public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Mutex;

    /// <summary>
    /// 系统优惠 与 优惠券 互斥
    /// </summary>
    public override PromoRelationType CouponPromoRelationType => PromoRelationType.Mutex;

    /// <summary>
    /// 系统优惠 与 提货券 互斥
    /// </summary>
    public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Mutex;

    /// <summary>
    /// 权益卡ID
    /// </summary>
    public override long EquitiesCardId => 0;

    /// <summary>
    /// 系统优惠默认都是自动使用的
    /// </summary>
    public override bool IsAutoUse(ChannelType channelType)
    {
        // Manual system discounts ignore the channel and are always applied. They are mutually
        // exclusive with member, campaign, coupon and voucher discounts, so applying one rules
        // those out.
        return true;
    }

    /// <summary>
    /// 优惠活动类型（订单类型)
    /// </summary>
    public override OrderPromoType PType => OrderPromoType.Manual;
    #endregion
}
