
/*
 * Table cache for BiDishRequestMapInfo rows that adds nothing to the base cache behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishRequestMapCache : BaseDefaultTableCache<BiDishRequestMapInfo>
    {
    }
}
