
/*
 * Table cache for BiDishMultiMapInfo rows that adds nothing to the base cache behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishMultiMapCache : BaseDefaultTableCache<BiDishMultiMapInfo>
    {
    }
}
