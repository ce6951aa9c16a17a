/*
 * Keeps one process-wide sale-out session and forwards calls to it, doing nothing or returning an
 * empty list when there is none. BeginAsync ends any earlier session, loads the new one, then
 * publishes it, and End detaches and disposes it. BuildDishSaleoutResult merges per-spec checks
 * into one dish result.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Saleout
{
    public static class SaleoutStateManager
    {
        private static readonly object locker = new();

        public static SaleoutStateContext Current { get; private set; }

        public static async Task<SaleoutStateContext> BeginAsync(SaleoutContextScope scope, SaleoutDataLoader loader)
        {
            // 先结束上一次会话
            End();

            var ctx = new SaleoutStateContext(scope, loader);
            // Refreshing before publishing means Current never holds an unloaded context; if the
            // refresh throws, Current stays null.
            await ctx.RefreshSaleoutAsync();

            lock (locker)
            {
                Current = ctx;
            }

            return ctx;
        }

        public static async Task RefreshAsync()
        {
            // Read once into a local, so a concurrent End cannot null it between the check and the
            // call.
            var ctx = Current;
            if (ctx != null)
                await ctx.RefreshSaleoutAsync();
        }

        public static void Recalculate(IEnumerable<OrderItemData> shopCartItems)
        {
            Current?.Recalculate(shopCartItems);
        }

        public static void SetTemporaryItems(string key, IEnumerable<OrderItemData> items, IEnumerable<string>? replacedGroupUniFlags = null)
        {
            Current?.SetTemporaryItems(key, items, replacedGroupUniFlags);
        }

        public static void ClearTemporaryItems(string key)
        {
            Current?.ClearTemporaryItems(key);
        }

        public static List<SaleOutVModel> GetCurrentSaleouts()
        {
            return Current?.GetCurrentSaleouts() ?? [];
        }

        public static SaleoutCheckResult BuildDishSaleoutResult(DishPriceModel dish, Func<long, long, SaleoutCheckResult> checkSpec)
        {
            // A dish with no specs counts as sold out with zero left.
            if (dish?.Specs == null || dish.Specs.Count == 0)
            {
                return new SaleoutCheckResult
                {
                    IsSaleout = true,
                    LeftNum = 0m
                };
            }

            var specResults = dish.Specs
                .Select(c => checkSpec(dish.Dish.DishId, c.SpecId))
                .Where(c => c.Saleout != null)
                .ToList();

            // If any spec's check lacks sale-out data the result is Empty; for example, three
            // specs with two returning Saleout give Empty.
            if (specResults.Count == 0 || dish.Specs.Count > specResults.Count)
                return SaleoutCheckResult.Empty;

            // Sold out only when every spec is. LeftNum is -1 if any spec has -1, otherwise the
            // largest count, so 2 and 5 give 5.
            return new SaleoutCheckResult
            {
                IsSaleout = specResults.All(c => c.IsSaleout),
                LeftNum = specResults.Any(c => c.LeftNum == -1m)
                    ? -1m
                    : specResults.Max(c => c.LeftNum),
                Saleout = specResults.FirstOrDefault(c => c.Saleout != null)?.Saleout
            };
        }

        public static void End()
        {
            SaleoutStateContext ctx;
            // Current is taken and cleared under the lock but disposed outside it.
            lock (locker)
            {
                ctx = Current;
                Current = null;
            }
            ctx?.Dispose();
        }
    }
}
