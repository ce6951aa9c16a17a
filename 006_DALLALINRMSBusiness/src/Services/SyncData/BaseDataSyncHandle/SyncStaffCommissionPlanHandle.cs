/*
 * Keeps the staff commission plan table in step with incoming sync data. SaveSyncData copies each
 * view model into a BmStaffCommissionPlanInfo entity and creates or updates the whole list in one
 * call. DeleteAll empties the table. Both then call ClearCache so that the cached copy is dropped
 * only after the database changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

[SyncDataHandle("StaffCommissionPlan")]
[SyncDataType(SyncDataType.SyncStaffCommissionPlan)]
public class SyncStaffCommissionPlanHandle : ISyncDataHandle
{
    /// <summary>
    /// 删除所有员工提成方案
    /// </summary>
    /// <returns></returns>
    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb().Deleteable<BmStaffCommissionPlanInfo>().ExecuteCommandAsync();
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BmStaffCommissionPlanInfo>(false);
    }

    public async Task SaveSyncData(object data)
    {
        // Any payload that is not this list type, is null or is empty is ignored, leaving both
        // table and cache untouched.
        if (data is List<SyncStaffCommissionPlanVModel> list && list.IsNullOrEmpty() == false)
        {
            var items = new CommonBusiness();
            await items.CreateOrUpdateAsync(list.Select(b => ObjectCopyUtil.CopyFrom<SyncStaffCommissionPlanVModel, BmStaffCommissionPlanInfo>(b)).ToList());
            ClearCache();
        }
    }
}
