
/*
 * Table cache for BmDishShowPlanDetailInfo rows that adds nothing to the base cache behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishShowPlanDetailCache : BaseDefaultTableCache<BmDishShowPlanDetailInfo>
    {
    }
}
