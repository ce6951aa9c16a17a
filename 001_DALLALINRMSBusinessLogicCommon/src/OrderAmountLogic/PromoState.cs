/*
 * Holds the shared state of a promotion calculation: product-to-promo and promo-to-item maps, plus
 * running per-item totals of applied discount amount and quantity that RecordApplied accumulates
 * and the getters read back.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public class PromoState
{
    /// <summary>
    /// 商品 -> 可用优惠列表 （由组装阶段填入）
    /// </summary>
    public Dictionary<long, List<PromoBaseVModel>> ProductPromoMaps { get; } = new();

    /// <summary>
    /// 优惠 -> 命中商品列表 （由组装阶段填入）
    /// </summary>
    public Dictionary<PromoBaseVModel, List<ItemPromoVModel>> PromoItemMaps { get; } = new();

    /// <summary>
    /// 已累计的优惠金额 (itemId -> amount)
    /// 包含全场券总额分配的优惠金额
    /// </summary>
    public Dictionary<long, decimal> ItemAppliedAmount { get; } = new();

    /// <summary>
    /// 已分配名额(数量)总和
    /// </summary>
    public Dictionary<long, decimal> ItemAppliedNum { get; } = new();

    /// <summary>
    /// Items with nothing recorded yet read as 0 rather than throwing.
    /// </summary>
    public decimal GetAppliedAmount(long itemId)
        => ItemAppliedAmount.GetValueOrDefault(itemId, 0m);

    public decimal GetAppliedNum(long itemId)
        => ItemAppliedNum.GetValueOrDefault(itemId, 0m);

    public void RecordApplied(List<ItemPromoVModel> promoItems)
    {
        // A null or empty list records nothing.
        if (promoItems == null || promoItems.Count == 0) return;
        foreach (var pi in promoItems)
        {
            if (pi == null) continue;
            // Amounts add up across calls; two entries for item 5 with amounts 3 and 2 leave a
            // total of 5.
            ItemAppliedAmount[pi.Id] = ItemAppliedAmount.GetValueOrDefault(pi.Id) + pi.PromoAmount;
            // Only positive quantities are counted, so zero or negative Num leaves the quantity
            // total unchanged.
            if (pi.Num > 0)
                ItemAppliedNum[pi.Id] = ItemAppliedNum.GetValueOrDefault(pi.Id) + pi.Num;
        }
    }
}
