/*
 * A static entry point that forwards each call unchanged to a static helper on PromoBaseVModel,
 * adding no logic of its own. The special-price promotion uses ShareByRate to spread a package
 * main item's discount over its children. The remaining methods expose discount calculation,
 * package-main handling and leftover-amount filling for items or fees.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

public static class PromoAmountSharer
{
    /// <summary>
    /// The rate is the share of the remaining amount to discount. The special-price caller passes
    /// discount / (origin amount − amount already applied).
    /// </summary>
    public static List<ItemPromoVModel> ShareByRate(decimal rate, Dictionary<long, decimal> hasPromoMaps, decimal totalPromoAmount, decimal itemNum, IEnumerable<OrderItemData> items)
    {
        return PromoBaseVModel.ItemCalcPromoAmount(rate, hasPromoMaps, totalPromoAmount, itemNum, items);
    }

    /// <summary>
    /// By default discountItemNum is 0 and checkSubItem is true.
    /// </summary>
    public static List<ItemPromoVModel> CalcDiscountPromo(OrderItemData productItem, Dictionary<long, decimal> hasPromoMaps, decimal discount, decimal discountItemNum = 0m, bool checkSubItem = true)
    {
        return PromoBaseVModel.ItemCalcPromoValue(productItem, hasPromoMaps, discount, discountItemNum, checkSubItem);
    }

    public static List<ItemPromoVModel> CalcDiscountPromo(OrderItemData productItem, Dictionary<long, decimal> hasPromoMaps, IEnumerable<OrderItemData> canDiscountItems, decimal discount, decimal discountItemNum = 0m)
    {
        return PromoBaseVModel.ItemCalcPromoValue(productItem, hasPromoMaps, canDiscountItems, discount, discountItemNum);
    }

    public static void HandlePackageMainPromo(List<OrderItemData> orderItems, decimal promoValue, List<ItemPromoVModel> itemPromos, Dictionary<long, decimal> hasPromoMaps, decimal itemNum = 0m)
    {
        PromoBaseVModel.NotShareDirectlyToItem(orderItems, promoValue, itemPromos, hasPromoMaps, itemNum);
    }

    /// <summary>
    /// leftShareAmount is passed by ref, so the helper can change the caller's remaining amount.
    /// </summary>
    public static void FillShareAmountForItems(List<OrderItemData>? totalItems, Dictionary<long, decimal> hasPromoMaps, ref decimal leftShareAmount, List<ItemPromoVModel> itemPromos, bool clearPromoOnNoShare)
    {
        PromoBaseVModel.ShareItemsLeftAmount(totalItems, hasPromoMaps, ref leftShareAmount, itemPromos, clearPromoOnNoShare);
    }

    /// <summary>
    /// This is the fee counterpart of the item method. It reaches an overload of
    /// ShareItemsLeftAmount that takes OrderFeeData.
    /// </summary>
    public static void FillShareAmountForFees(List<OrderFeeData>? totalItems, Dictionary<long, decimal> hasPromoMaps, ref decimal leftShareAmount, List<ItemPromoVModel> itemPromos, bool clearPromoOnNoShare)
    {
        PromoBaseVModel.ShareItemsLeftAmount(totalItems, hasPromoMaps, ref leftShareAmount, itemPromos, clearPromoOnNoShare);
    }
}
