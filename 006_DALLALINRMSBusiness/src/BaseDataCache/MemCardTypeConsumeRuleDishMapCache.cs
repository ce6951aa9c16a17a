
/*
 * Caches card type consume rule dish map rows with the default base behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemCardTypeConsumeRuleDishMapCache : BaseDefaultTableCache<MemCardTypeConsumeRuleDishMapInfo>
    {
    }
}
