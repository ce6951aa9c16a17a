/*
 * Holds everything one change to a consumption touched: the consumption itself, plus lists of
 * changed orders, fees, pays, coupons and items. Promotions are split into changed, added and
 * deleted lists, and new items are kept apart from changed ones.
 */
using Mapster;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public class ConsumptionChangeDataResult
{
    public ConsumptionData ChangedConsumption { get; set; }

    public List<OrderData> ChangedOrders { get; set; }

    public List<OrderFeeData> ChangedOrderFees { get; set; }

    /// <summary>
    /// 支付项
    /// </summary>
    public List<ConsumptionPayData> ChangedPays { get; set; }

    public List<PayCouponData> ChangedCoupons { get; set; }

    public List<OrderItemData> ChangedItems { get; set; }

    public List<OrderItemData> AddedItems { get; set; }

    public List<ConsumptionPromoData> ChangedPromos { get; set; }

    public List<ConsumptionPromoData> AddedPromos { get; set; }

    public List<ConsumptionPromoData> DeletePromos { get; set; }
}
