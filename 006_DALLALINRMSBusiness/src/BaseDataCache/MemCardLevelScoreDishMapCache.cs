
/*
 * Caches member card level score dish map rows using the default base behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemCardLevelScoreDishMapCache : BaseDefaultTableCache<MemCardLevelScoreDishMapInfo>
    {
    }
}
