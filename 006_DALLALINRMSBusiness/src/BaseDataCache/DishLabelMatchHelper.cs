/*
 * Builds dish groupings from the cached label tables. One method turns each label of type 3 that
 * has mapped dishes into a DishShowTypeVModel, ordered by SortIndex. The other returns the dish
 * ids mapped to one label. Both read map rows through CacheManager and return an empty result
 * rather than null when a needed cache is empty.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public static class DishLabelMatchHelper
    {
        public static List<DishShowTypeVModel> GetOrderLabelDishTypes()
        {
            var shownTypes = new List<DishShowTypeVModel>();
            var dishLabelMaps = CacheManager.GetCacheData<BiDishLabelMapInfo>() ?? [];
            if (dishLabelMaps.IsNullOrEmpty())
            {
                return shownTypes;
            }

            var dishLabels = CacheManager.GetCacheData<BiDishLabelInfo>() ?? [];
            if (dishLabels.IsNullOrEmpty())
            {
                return shownTypes;
            }

            // Grouping once makes each label lookup in the loop a dictionary hit, and repeated
            // rows collapse in the HashSet: rows (5,100), (5,100), (5,101) give label 5 →
            // {100,101}.
            var labelMaps = dishLabelMaps
                .GroupBy(x => x.LabelId)
                .ToDictionary(x => x.Key, x => x.Select(t => t.DishId).ToHashSet());
            // Labels with no map rows are skipped, so the result can hold fewer entries than there
            // are type-3 labels.
            foreach (var label in dishLabels.Where(x => x.LabelType == 3).OrderBy(x => x.SortIndex))
            {
                if (labelMaps.TryGetValue(label.LabelId, out var dishIds) && dishIds.Count > 0)
                {
                    shownTypes.Add(new DishShowTypeVModel
                    {
                        ShowTypeId = label.LabelId,
                        ShowTypeName = label.LabelName,
                        Sort = label.SortIndex,
                        DishIds = dishIds
                    });
                }
            }

            return shownTypes;
        }

        public static HashSet<long> GetLabelDishIds(long labelId)
        {
            var dishLabelMaps = CacheManager.GetCacheData<BiDishLabelMapInfo>() ?? [];
            if (dishLabelMaps.IsNullOrEmpty())
            {
                return [];
            }

            // Scans every map row on each call; a label id with no rows yields an empty set.
            return dishLabelMaps.Where(x => x.LabelId == labelId)
                .Select(x => x.DishId).ToHashSet();
        }
    }
}
