
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 员工提成方案
    /// </summary>
    public class StaffCommissionPlanCache : BaseDefaultTableCache<BmStaffCommissionPlanInfo>
    {
    }
}
