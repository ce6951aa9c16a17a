/*
 * Chooses the order rows a promo applies to. The simple overload keeps dish rows that are not
 * returned and, by default, drops package child rows. The config overload starts from that list
 * and then either removes excluded dishes and categories when the promo covers all dishes, or
 * keeps only the included dishes and categories when it does not. Dishes are matched on a
 * "DataId_SpecId" key, and categories on ItemTypeId. The results are lazy LINQ queries over the
 * input.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public static class PromoScopeResolver
    {

        /// <summary>
        /// 简单菜品范围解析：返回整单中未退的菜品
        /// </summary>
        public static IEnumerable<OrderItemData> ResolveDishItems(IEnumerable<OrderItemData> orderItems, bool excludeChildPackage = true)
        {
            // Only Dish rows with IsReturn equal to 0 are kept.
            var items = orderItems
                .Where(e => e.ItemType == OrderDishItemType.Dish && e.IsReturn == 0);
            if (excludeChildPackage)
            {
                items = items.Where(e => e.PackageFlag != OrderDishPackageFlag.Child);
            }
            return items;
        }

        /// <summary>
        /// 复杂菜品范围解析：根据活动配置（指定菜品/指定类别/整单/排除）解析范围
        /// </summary>
        public static IEnumerable<OrderItemData> ResolveDishItems(
            IEnumerable<OrderItemData> orderItems,
            List<PromoActivityDetailModel> dishConfigs,
            bool isAllDish)
        {
            // Called with the default, so package child rows never reach either branch below.
            var normalDishes = ResolveDishItems(orderItems);

            //  防止传入为空报错
            dishConfigs ??= [];

            if (isAllDish)
            {
                // In all-dish mode, DataType 3 rows exclude single dishes and DataType 2 rows
                // exclude categories. A config with DataId 12 and SpecId 3 forms "12_3" and
                // removes the item with ItemId 12 and SpecId 3.
                var excludeDishIds = dishConfigs
                    .Where(e => e.DataType == 3)
                    .Select(e => $"{e.DataId}_{e.SpecId}")
                    .ToHashSet();
                var excludeTypeIds = dishConfigs
                    .Where(e => e.DataType == 2)
                    .Select(e => e.DataId)
                    .ToList();

                // With no config rows, every dish from the simple resolve is kept.
                return normalDishes.Where(d => !excludeDishIds.Contains($"{d.ItemId}_{d.SpecId}") && !excludeTypeIds.Contains(d.ItemTypeId));
            }
            else
            {
                // Otherwise, DataType 4 rows include dishes and DataType 1 rows include
                // categories. With no config rows, nothing is selected.
                var includeDishIds = dishConfigs
                    .Where(e => e.DataType == 4)
                    .Select(e => $"{e.DataId}_{e.SpecId}")
                    .ToHashSet();

                var includeTypeIds = dishConfigs
                    .Where(e => e.DataType == 1)
                    .Select(e => e.DataId)
                    .ToList();

                return normalDishes.Where(d =>
                    includeDishIds.Contains($"{d.ItemId}_{d.SpecId}") || includeTypeIds.Contains(d.ItemTypeId));
            }
        }
    }
}
