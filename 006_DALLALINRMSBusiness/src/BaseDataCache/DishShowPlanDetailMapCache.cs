
/*
 * Table cache for BmDishShowPlanDetailMapInfo rows that adds nothing to the base cache behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishShowPlanDetailMapCache: BaseDefaultTableCache<BmDishShowPlanDetailMapInfo>
    {
    }
}
