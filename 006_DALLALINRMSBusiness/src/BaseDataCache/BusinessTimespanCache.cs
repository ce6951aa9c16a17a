
/*
 * Caches business timespan rows using the default table loading and removal.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class BusinessTimespanCache : BaseDefaultTableCache<BiBusinessTimespanInfo>
    {
    }
}
