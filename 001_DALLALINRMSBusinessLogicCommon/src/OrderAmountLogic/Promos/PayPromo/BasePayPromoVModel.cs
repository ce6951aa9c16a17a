/*
 * Adapts a consumption payment record to the promotion model: id and names come from PayData,
 * while activity type and equities card are fixed at zero. It is never auto-used and passes every
 * scope check.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo;

public abstract class BasePayPromoVModel : PromoBaseVModel
{
    public ConsumptionPayData PayData { get; set; }

    /// <summary>
    /// PayData must be set before Id, ActivityTypeName or Name are read, since each one
    /// dereferences it.
    /// </summary>
    public override long Id => PayData.CouponId;

    public override string ActivityTypeName => PayData.CouponName;

    public override int ActivityType => 0;

    public override string Name => PayData.PaymentSubName;

    public override long EquitiesCardId => 0;

    /// <summary>
    /// 支付优惠的唯一标识由创建时赋值
    /// </summary>
    public override string UniqueId { get; set; }
    public override bool IsAutoUse(ChannelType channelType)
    {
        return false;
    }

    /// <summary>
    /// Only order items and order fees qualify; any other item kind, or null, returns false.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (item is OrderItemData)
        {
            return true;
        }
        if (item is OrderFeeData)
        {
            return true;
        }
        return false;
    }

    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
    {
        return true;
    }
}
