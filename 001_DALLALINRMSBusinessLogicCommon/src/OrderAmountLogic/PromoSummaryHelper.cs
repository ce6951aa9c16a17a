/*
 * Builds display rows for the POS page's top promotion summary from the order's dish promotions,
 * each carrying a tag, a name and an amount. BuildOrderDishPromoSummary maps every promo through
 * BuildPromoSummaryItem, which splits manual entries from activities by ActivityId. For three
 * activity promo codes, IsEquityActivity then checks whether the converted promo carries an equity
 * card.
 */
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
///     优惠摘要构建助手（POS 页面顶部优惠统计）
/// </summary>
public static class OrderPromoSummaryHelper
{
    /// <summary>
    ///     构建优惠摘要列表
    /// </summary>
    public static List<OrderPromoSummaryVModel> BuildOrderDishPromoSummary(ConsumptionLogic? orderLogic)
    {
        // A null logic or a null summary becomes an empty list, which is returned at once.
        var promos = orderLogic?.GetOrderDishPromoSummary() ?? new List<ConsumptionPromoData>();
        if (promos.Count == 0)
        {
            return new List<OrderPromoSummaryVModel>();
        }

        return promos.Select(p => BuildPromoSummaryItem(orderLogic, p)).ToList();
    }

    private static OrderPromoSummaryVModel BuildPromoSummaryItem(ConsumptionLogic? orderLogic, ConsumptionPromoData promo)
    {
        // An id below this threshold, such as 5, is tagged 手动 and shows PromoName; 100000000000 or
        // more falls through to the activity tags with ActivityName.
        if (promo.ActivityId < 100000000000L)
        {
            return new OrderPromoSummaryVModel
            {
                TagName = "手动",
                DisplayName = promo.PromoName,
                TotalPromoAmount = promo.TotalPromoAmount
            };
        }

        return new OrderPromoSummaryVModel
        {
            TagName = IsEquityActivity(orderLogic, promo) ? "权益活动" : "活动", DisplayName = promo.ActivityName, TotalPromoAmount = promo.TotalPromoAmount
        };
    }

    /// <summary>
    ///     判断是否为权益活动
    /// </summary>
    private static bool IsEquityActivity(ConsumptionLogic? orderLogic, ConsumptionPromoData promo)
    {
        if (orderLogic == null)
        {
            return false;
        }

        var promoCode = promo.PromoCode;
        // Only full-reduce, whole-discount and category-discount codes can be equity activities;
        // any other code stays plain 活动.
        if (promoCode != PromotionCode.ACTIVITE_FULL_REDUCE &&
            promoCode != PromotionCode.ACTIVITE_WHOLE_DISCOUNT &&
            promoCode != PromotionCode.ACTIVITE_CATEGORY_DISCOUNT)
        {
            return false;
        }

        var promoVM = orderLogic.CastToPromoVM(promo);
        // A null conversion or an EquitiesCardId of 0 or less gives false.
        return promoVM?.EquitiesCardId > 0;
    }
}

/// <summary>
///     订单优惠摘要项（POS 顶部优惠统计）
/// </summary>
public class OrderPromoSummaryVModel
{
    /// <summary>
    ///     标签名：手动/活动/权益活动
    /// </summary>
    public string? TagName
    {
        get;
        set;
    }

    /// <summary>
    ///     显示名称
    /// </summary>
    public string? DisplayName
    {
        get;
        set;
    }

    /// <summary>
    ///     总优惠金额
    /// </summary>
    public decimal TotalPromoAmount
    {
        get;
        set;
    }
}
