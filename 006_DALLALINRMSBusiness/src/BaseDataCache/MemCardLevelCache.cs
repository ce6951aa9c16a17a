
/*
 * Caches member card level rows with the inherited default table behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemCardLevelCache : BaseDefaultTableCache<MemCardLevelInfo>
    {
    }
}
