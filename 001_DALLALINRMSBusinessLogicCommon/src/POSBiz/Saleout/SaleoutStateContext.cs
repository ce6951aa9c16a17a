/*
 * Tracks sale-out limits for a point-of-sale order: it loads the sale-out list through the
 * supplied loader, then derives a current view by subtracting the quantities already taken by
 * shopping-cart items and by keyed batches of temporary items. Every change to the cart or the
 * temporary batches runs RebuildCurrentView, which recomputes the current list, refreshes the
 * dish, feeding and request lookups, and bumps Version. CheckDish, CheckFeeding and CheckCooking
 * then answer queries from those lookups. RefreshSaleoutAsync must complete before checks see
 * loaded data, because until then the lists are empty.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Saleout;

public sealed class SaleoutStateContext : IDisposable
{
    private readonly SaleoutDataLoader loader;
    /// <summary>
    /// The list as last returned by the loader; rebuilds read it but only RefreshSaleoutAsync and
    /// Dispose reassign it.
    /// </summary>
    private List<SaleOutVModel> originalSaleouts = new();
    private List<SaleOutVModel> currentSaleouts = new();
    private Dictionary<string, SaleOutVModel> dishSaleoutMaps = new();
    private Dictionary<string, SaleOutVModel> feedingSaleoutMaps = new();
    private Dictionary<long, SaleOutVModel> requestSaleoutMaps = new();
    private List<OrderItemData> currentShopCartItems = new();
    /// <summary>
    /// Temporary item batches per caller key; they are counted together with the cart on each
    /// rebuild.
    /// </summary>
    private readonly Dictionary<string, List<OrderItemData>> temporaryItemMaps = new();
    /// <summary>
    /// Per key, the GroupUniFlag values whose cart items are left out of the count while that key's
    /// batch is set.
    /// </summary>
    private readonly Dictionary<string, HashSet<string>> replacedGroupUniFlagMaps = new();

    public SaleoutStateContext(SaleoutContextScope scope, SaleoutDataLoader loader)
    {
        Scope = scope;
        this.loader = loader ?? throw new ArgumentNullException(nameof(loader));
    }

    public SaleoutContextScope Scope { get; }
    /// <summary>
    /// Increases by one on every rebuild, so a changed value means the current view and lookups
    /// were recomputed.
    /// </summary>
    public long Version { get; private set; }
    public IReadOnlyList<SaleOutVModel> OriginalSaleouts
    {
        get
        {
            return originalSaleouts;
        }
    }

    public IReadOnlyList<SaleOutVModel> CurrentSaleouts { get { return currentSaleouts; } }

    public async Task RefreshSaleoutAsync()
    {
        var refreshedSaleouts = await loader();
        // A null result from the loader becomes an empty list.
        originalSaleouts = refreshedSaleouts ?? new();
        // Resets the cart to empty but keeps any temporary batches, which still count in the
        // rebuilt view.
        Recalculate(Array.Empty<OrderItemData>());
    }

    public void Recalculate(IEnumerable<OrderItemData> shopCartItems)
    {
        // Null items are dropped; a null sequence counts as an empty cart.
        currentShopCartItems = shopCartItems?.Where(item => item != null).ToList() ?? new List<OrderItemData>();
        RebuildCurrentView();
    }

    public void SetTemporaryItems(string key, IEnumerable<OrderItemData> items, IEnumerable<string> replacedGroupUniFlags = null)
    {
        // A blank key is ignored and no rebuild happens.
        if (string.IsNullOrWhiteSpace(key))
        {
            return;
        }

        if (items == null)
        {
            // Passing null items deletes the batch and its replaced flags for that key.
            temporaryItemMaps.Remove(key);
            replacedGroupUniFlagMaps.Remove(key);
        }
        else
        {
            temporaryItemMaps[key] = items.Where(item => item != null).ToList();
            if (replacedGroupUniFlags != null && replacedGroupUniFlags.Any())
            {
                // Blank flags are filtered out, so a sequence of only blank flags stores an empty
                // set that excludes nothing.
                replacedGroupUniFlagMaps[key] = replacedGroupUniFlags.Where(flag => !string.IsNullOrWhiteSpace(flag)).ToHashSet();
            }
            else
            {
                replacedGroupUniFlagMaps.Remove(key);
            }
        }

        RebuildCurrentView();
    }

    public void ClearTemporaryItems(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return;
        }

        // The rebuild runs only when a batch was actually stored under the key.
        var removed = temporaryItemMaps.Remove(key);
        replacedGroupUniFlagMaps.Remove(key);
        if (removed)
        {
            RebuildCurrentView();
        }
    }

    private void RebuildCurrentView()
    {
        var currentOrderItems = new List<OrderItemData>();

        // Each rebuild replaces currentSaleouts with the result of DeepCloneByEmit over
        // originalSaleouts, and the subtractions below act on that result.
        currentSaleouts = ObjectCopyUtil.DeepCloneByEmit(originalSaleouts) ?? new List<SaleOutVModel>();
        // The flags from all keys are merged into one set, so a flag replaced by any batch hides
        // the matching cart items.
        var allExcludedFlags = replacedGroupUniFlagMaps.Values
            .Where(m => m != null)
            .SelectMany(m => m)
            .ToHashSet();

        // Only cart items are filtered by the replaced flags; temporary items are never filtered.
        currentOrderItems.AddRange(ExpandOrderItems(currentShopCartItems.Where(item => !allExcludedFlags.Contains(item.GroupUniFlag)), true));

        currentOrderItems.AddRange(ExpandOrderItems(temporaryItemMaps.Values.SelectMany(items => items), false));
        // An Id found both in the cart and in a batch is counted once, and the cart entry is kept
        // because it was added first.
        currentOrderItems = currentOrderItems.DistinctBy(item => item.Id).ToList();

        SubstractDishSaleoutNum(currentOrderItems.Where(item => item.ItemType == OrderDishItemType.Dish));
        SubstractFeedingSaleoutNum(currentOrderItems.Where(item => item.ItemType == OrderDishItemType.Feeding));
        SubstractCookingSaleoutNum(currentOrderItems.Where(item => item.ItemType == OrderDishItemType.PackingBox));
        BuildLookupCaches();
        Version++;
    }

    public SaleoutCheckResult CheckDish(long dishId, long specId, decimal orderNum = 0)
    {
        return CheckSaleout(dishSaleoutMaps, BuildDishKey(dishId, specId), orderNum);
    }

    public SaleoutCheckResult CheckFeeding(long dishId, long specId, decimal orderNum = 0)
    {
        return CheckSaleout(feedingSaleoutMaps, BuildDishKey(dishId, specId), orderNum);
    }

    /// <summary>
    /// Returns true whenever a Requests entry exists for the id, whatever its quantity; ids of zero
    /// or below return false.
    /// </summary>
    public bool CheckCooking(long requestId)
    {
        if (requestId <= 0 || !requestSaleoutMaps.TryGetValue(requestId, out var saleout) || saleout == null)
        {
            return false;
        }

        return true;
    }

    public List<SaleOutVModel> GetCurrentSaleouts()
    {
        return currentSaleouts;
    }

    public void Dispose()
    {
        // Clears every collection and drops the references to the reassignable ones.
        originalSaleouts?.Clear();
        currentSaleouts?.Clear();
        dishSaleoutMaps?.Clear();
        feedingSaleoutMaps?.Clear();
        requestSaleoutMaps?.Clear();
        currentShopCartItems?.Clear();
        temporaryItemMaps?.Clear();
        replacedGroupUniFlagMaps?.Clear();

        originalSaleouts = null;
        currentSaleouts = null;
        dishSaleoutMaps = null;
        feedingSaleoutMaps = null;
        requestSaleoutMaps = null;
        currentShopCartItems = null;
    }

    private void SubstractDishSaleoutNum(IEnumerable<OrderItemData> dishes)
    {
        TryRemoveOnDishInCurrentSaleout(currentSaleouts.Where(x => x.ItemType == DishSaleOutItemType.Dish), dishes);
    }

    private void SubstractFeedingSaleoutNum(IEnumerable<OrderItemData> feedings)
    {
        TryRemoveOnDishInCurrentSaleout(currentSaleouts.Where(x => x.ItemType == DishSaleOutItemType.Feeding), feedings);
    }

    private void SubstractCookingSaleoutNum(IEnumerable<OrderItemData> requests)
    {
        TryRemoveOnDishInCurrentSaleout(currentSaleouts.Where(x => x.ItemType == DishSaleOutItemType.Dish), requests);
    }

    /// <summary>
    /// Each order item subtracts its ItemNum from the first sale-out with the same dish and spec;
    /// items with no match are skipped, and several items can reduce the same entry.
    /// </summary>
    private static void TryRemoveOnDishInCurrentSaleout(IEnumerable<SaleOutVModel> saleouts, IEnumerable<OrderItemData> orderItems)
    {
        if (saleouts == null || saleouts.Count() == 0 || orderItems == null || !orderItems.Any())
        {
            return;
        }

        var flatSaleouts = saleouts?.ToList();
        foreach (var item in orderItems)
        {
            var matchedSaleout = flatSaleouts.FirstOrDefault(x => x.DishId == item.ItemId && x.SpecId == item.SpecId);

            matchedSaleout?.SubstractNum(DateTime.Now, item.ItemNum, false);
        }
    }

    /// <summary>
    /// Flattens items with their feed and box children, deduplicating by Id within this call. The
    /// cart pass skips items whose IsShopCart is false. A parent of another type is not added, but
    /// its children are still examined.
    /// </summary>
    private static List<OrderItemData> ExpandOrderItems(IEnumerable<OrderItemData> items, bool shopCartOnly)
    {
        var result = new List<OrderItemData>();
        if (items == null)
        {
            return result;
        }

        var idSet = new HashSet<long>();
        foreach (var item in items)
        {
            if (item == null)
            {
                continue;
            }

            if (shopCartOnly && !item.IsShopCart)
            {
                continue;
            }

            if (item.ItemType == OrderDishItemType.Dish || item.ItemType == OrderDishItemType.Feeding || item.ItemType == OrderDishItemType.PackingBox)
            {
                if (idSet.Add(item.Id))
                {
                    result.Add(item);
                }
            }

            if (item.FeedItems != null && item.FeedItems.Count > 0)
            {
                foreach (var child in item.FeedItems)
                {
                    if (child == null)
                    {
                        continue;
                    }

                    // Only feeding children of FeedItems are taken, while box children below are
                    // taken whatever their type.
                    if (child.ItemType == OrderDishItemType.Feeding && idSet.Add(child.Id))
                    {
                        result.Add(child);
                    }
                }
            }

            if (item.BoxItems != null && item.BoxItems.Count > 0)
            {
                foreach (var child in item.BoxItems)
                {
                    if (child == null)
                    {
                        continue;
                    }

                    if (idSet.Add(child.Id))
                    {
                        result.Add(child);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// When several entries share a key, the first in list order wins. For example, dish 12 with
    /// spec 3 maps under the key "12_3".
    /// </summary>
    private void BuildLookupCaches()
    {
        dishSaleoutMaps = currentSaleouts
            .Where(x => x.ItemType == DishSaleOutItemType.Dish)
            .GroupBy(x => BuildDishKey(x.DishId, x.SpecId))
            .ToDictionary(g => g.Key, g => g.FirstOrDefault());

        feedingSaleoutMaps = currentSaleouts
            .Where(x => x.ItemType == DishSaleOutItemType.Feeding)
            .GroupBy(x => BuildDishKey(x.DishId, x.SpecId))
            .ToDictionary(g => g.Key, g => g.FirstOrDefault());

        // Request entries with a RequestId of zero or below are left out, which is why
        // CheckCooking rejects such ids.
        requestSaleoutMaps = currentSaleouts
            .Where(x => x.ItemType == DishSaleOutItemType.Requests && x.RequestId > 0)
            .GroupBy(x => x.RequestId)
            .ToDictionary(g => g.Key, g => g.FirstOrDefault());
    }

    private static SaleoutCheckResult CheckSaleout(Dictionary<string, SaleOutVModel> lookups, string key, decimal orderNum)
    {
        // A missing key returns SaleoutCheckResult.Empty rather than a sale-out result.
        if (lookups == null || !lookups.TryGetValue(key, out var saleout) || saleout == null)
        {
            return SaleoutCheckResult.Empty;
        }

        // With no quantity it asks IsSaleout. With a positive quantity it calls SubstractNum
        // passing true, whereas the rebuild passes false. Either way the tuple gives the sale-out
        // flag and the remaining number.
        var checkResult = orderNum <= 0
            ? saleout.IsSaleout(DateTime.Now)
            : saleout.SubstractNum(DateTime.Now, orderNum, true);

        return new SaleoutCheckResult
        {
            IsSaleout = checkResult.Item1,
            LeftNum = checkResult.Item2,
            Saleout = saleout
        };
    }

    private static string BuildDishKey(long dishId, long specId)
    {
        return $"{dishId}_{specId}";
    }
}
