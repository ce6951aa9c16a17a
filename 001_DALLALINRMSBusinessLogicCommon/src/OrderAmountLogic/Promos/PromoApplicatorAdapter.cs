namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

/// <summary>
/// 优惠应用器适配器模型
/// 用于将新的优惠应用器系统桥接到现有的优惠模型体系
/// </summary>
public class PromoApplicatorAdapter : PromoBaseVModel
{
    private readonly IPromoApplicator _applicator;

    /// <summary>
    /// 初始化优惠应用器适配器
    /// </summary>
    /// <param name="applicator">优惠应用器</param>
    public PromoApplicatorAdapter(IPromoApplicator applicator)
    {
        this._applicator = applicator;
    }

    /// <summary>
    /// 默认优先级
    /// </summary>
    public override int DefaultPriority => 1;

    /// <summary>
    /// 活动/优惠唯一标识
    /// </summary>
    public override long Id => this._applicator.Id;

    /// <summary>
    /// 唯一标记
    /// </summary>
    public override string UniqueId { get; set; }

    /// <summary>
    /// 活动类型名称
    /// </summary>
    public override string ActivityTypeName => this._applicator.Name;

    /// <summary>
    /// 活动类型
    /// </summary>
    public override int ActivityType => 0;

    /// <summary>
    /// 优惠名称
    /// </summary>
    public override string Name => this._applicator.Name;

    /// <summary>
    /// 优惠代码
    /// </summary>
    public override PromotionCode PromoCode => PromotionCode.ACTIVITE_SINGLE_DISCOUNT;

    /// <summary>
    /// 订单优惠类型
    /// </summary>
    public override OrderPromoType CurrentPromoType => this._applicator.CurrentPromoType;

    /// <summary>
    /// 会员优惠关系类型
    /// </summary>
    public override PromoRelationType MemberPromoRelationType => PromoRelationType.Stackable;

    /// <summary>
    /// 优惠券关系类型
    /// </summary>
    public override PromoRelationType CouponPromoRelationType => PromoRelationType.Stackable;

    /// <summary>
    /// 活动关系类型
    /// </summary>
    public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Stackable;

    /// <summary>
    /// 系统优惠关系类型
    /// </summary>
    public override PromoRelationType SystemPromoRelationType => PromoRelationType.Stackable;

    /// <summary>
    /// 储值卡优惠券关系类型
    /// </summary>
    public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Stackable;

    /// <summary>
    /// 权益卡Id
    /// </summary>
    public override long EquitiesCardId => 0;

    /// <summary>
    /// 优惠类型
    /// </summary>
    public override OrderPromoType PType => this._applicator.CurrentPromoType;

    /// <summary>
    /// 检查是否可以应用优惠
    /// </summary>
    /// <param name="context">优惠应用上下文</param>
    /// <param name="state">当前优惠状态</param>
    /// <returns>是否可以应用</returns>
    public override bool CanApply(PromoContext context, PromoState state)
    {
        // 委托给内部应用器的检查方法
        return this._applicator.CanApply(context, state);
    }

    /// <summary>
    /// 检查订单商品是否可应用优惠
    /// </summary>
    /// <param name="order">订单信息</param>
    /// <param name="item">商品</param>
    /// <returns>是否可以</returns>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        // 适配器级别的商品级别检查，通常直接返回true
        // 实际的限制逻辑在应用器内部处理
        return true;
    }

    /// <summary>
    /// 按范围检查是否可应用
    /// </summary>
    /// <param name="order">订单信息</param>
    /// <param name="memberPayStatus">会员支付状态</param>
    /// <param name="cardInfo">会员卡信息</param>
    /// <param name="holidays">节假日</param>
    /// <returns>是否可以</returns>
    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel? cardInfo, List<DateTime> holidays)
    {
        // 适配器级别的范围检查，通常直接返回true
        // 实际的范围检查在应用器内部的CanApply方法中处理
        return true;
    }

    /// <summary>
    /// 默认是否自动使用
    /// </summary>
    /// <param name="channelType">渠道类型</param>
    /// <returns>是否自动使用</returns>
    public override bool IsAutoUse(ChannelType channelType)
    {
        return true;
    }

    /// <summary>
    /// 应用优惠
    /// </summary>
    /// <param name="context">优惠应用上下文</param>
    /// <param name="state">当前优惠状态</param>
    internal override void Apply(PromoContext context, PromoState state)
    {
        base.Apply(context, state);

        var result = this._applicator.Apply(context, state);
        // A null result counts as a failure. The applicator's own reason is used when it gives
        // one.
        if (result == null || !result.Success)
        {
            this.NotUseReason = result?.NotUseReason ?? "不满足使用条件";
            return;
        }

        this.NotUseReason = string.Empty;

        if (result.PromoItems != null && result.PromoItems.Count > 0)
        {
            var itemPromos = new List<ItemPromoVModel>(result.PromoItems);
            // Assigning replaces, rather than appends to, any items recorded earlier for this
            // adapter.
            state.PromoItemMaps[this] = itemPromos;

            foreach (var itemPromo in itemPromos)
            {
                // Null entries are kept in PromoItemMaps but are not bound to any product.
                if (itemPromo != null)
                {
                    if (!state.ProductPromoMaps.TryGetValue(itemPromo.Id, out var promoModels))
                    {
                        promoModels = [];
                        state.ProductPromoMaps[itemPromo.Id] = promoModels;
                    }

                    promoModels.Add(this);
                }
            }
        }
    }
}
