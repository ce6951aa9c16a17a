
/*
 * Adds nothing to the base table cache for SystemConfigInfo rows.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class SystemConfigCache : BaseDefaultTableCache<SystemConfigInfo>
    {
    }
}
