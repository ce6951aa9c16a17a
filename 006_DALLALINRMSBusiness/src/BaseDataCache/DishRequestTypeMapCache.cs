
/*
 * Table cache for BiDishRequestTypeMapInfo rows that adds nothing to the base cache behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishRequestTypeMapCache : BaseDefaultTableCache<BiDishRequestTypeMapInfo>
    {
    }
}
