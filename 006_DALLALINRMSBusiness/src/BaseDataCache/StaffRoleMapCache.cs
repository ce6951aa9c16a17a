
/*
 * Adds nothing to the base table cache for BiStaffRoleMapInfo rows.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class StaffRoleMapCache : BaseDefaultTableCache<BiStaffRoleMapInfo>
    {
    }
}
