/*
 * Builds display plans from three cached tables instead of a query. Each plan with StatusCode 1
 * becomes a DishShowPlanVModel. Its sub-types take their dishes from the detail map rows for the
 * same plan and type. Its top-level types (ParentId 0) hold no dishes of their own and gather
 * their children's. The cache is null when any of the three source tables is empty.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache;

public class DishShowPlanVModelCache: BaseDefaultTableCache<DishShowPlanVModel>
{
  protected override List<DishShowPlanVModel>? QueryFromDb()
  {
    if (DataCache.Instance.DishShowPlans.IsNullOrEmpty() || DataCache.Instance.DishShowPlanDetails.IsNullOrEmpty() ||
        DataCache.Instance.DishShowPlanDetailMaps.IsNullOrEmpty())
        return null;
    return DataCache.Instance.DishShowPlans.Where(c => c.StatusCode == 1).Select(c =>
    {
        // smallTypes is a lazy query, so it is rebuilt each time it is enumerated: twice per
        // top-level type and once more for ShowTypes, producing new objects each time.
        var smallTypes = DataCache.Instance.DishShowPlanDetails.Where(d => d.PlanId == c.PlanId && d.ParentId > 0)
            .Select(d =>
            {
                // Matching on both type id and plan id keeps the same type id in another plan from
                // adding its dishes here.
                var dishShowTypeMaps = DataCache.Instance.DishShowPlanDetailMaps
                    .Where(x => x.DishShowTypeId == d.DishShowTypeId && x.PlanId == c.PlanId);
                return new DishShowTypeVModel
                {
                    ShowTypeId = d.DishShowTypeId,
                    ShowTypeName = d.DishShowTypeName,
                    Sort = d.SortIndex,
                    ParentId = d.ParentId,
                    DishIds = dishShowTypeMaps.Select(x => x.DishId).ToHashSet(),
                    Dishes = dishShowTypeMaps.Select(x => new DishShowTypeDishMapVModel
                    {
                        DishId = x.DishId,
                        Sort = x.SortIndex
                    }).ToList()
                };
            });

        // 菜品分类
        var dishTypes = DataCache.Instance.DishShowPlanDetails.Where(d => d.PlanId == c.PlanId && d.ParentId == 0)
            .Select(d => new DishShowTypeVModel
            {
                ShowTypeId = d.DishShowTypeId,
                ShowTypeName = d.DishShowTypeName,
                Sort = d.SortIndex,
                ParentId = d.ParentId,
                DishIds = smallTypes.Where(x => x.ParentId == d.DishShowTypeId).SelectMany(x => x.DishIds).ToHashSet(),
                Dishes = smallTypes.Where(x => x.ParentId == d.DishShowTypeId).SelectMany(x => x.Dishes).ToList()
            });
        // Top-level types come first in ShowTypes. A parent's DishIds is the union of its
        // children's: children with {1,2} and {2,3} give {1,2,3}. Dishes concatenates the
        // children's lists into four entries, with dish 2 twice.
        var planInfo = new DishShowPlanVModel
        {
            PlanId = c.PlanId,
            ShowTypes = [..dishTypes, ..smallTypes]
        };

        return planInfo;
    }).ToList();
  }
}
