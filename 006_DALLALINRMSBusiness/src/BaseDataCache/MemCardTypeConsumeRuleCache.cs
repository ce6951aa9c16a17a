/*
 * Caches card type consume rule rows with the inherited default table behaviour.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Setting;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemCardTypeConsumeRuleCache : BaseDefaultTableCache<MemCardTypeConsumeRuleInfo>
    {
    }
}
