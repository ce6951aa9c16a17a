/*
 * Mirrors staff role-map records from a sync payload into BiStaffRoleMapInfo rows, either by bulk
 * delete or by converting and saving a typed list, and invalidates the matching cache after each
 * change.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

[SyncDataHandle("StaffRoleMap")]
[DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle.SyncDataType(SyncDataType.BaseStaffRoleMap)]
public class SyncStaffRoleMapHandle : ISyncDataHandle
{
    public async Task DeleteAll()
    {
        // Deleteable with no Where condition removes every row in the table, not a subset.
        await new CommonBusiness().GetDb().Deleteable<BiStaffRoleMapInfo>()
            .ExecuteCommandAsync();
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiStaffRoleMapInfo>(false);
    }

    public async Task SaveSyncData(object data)
    {
        if (data is not List<SyncStaffRoleMapVModel> syncData)
            return;

        // An empty list returns before any database call and leaves the cache untouched.
        if (syncData.IsNullOrEmpty()) return;

        var commonBusiness = new CommonBusiness();

        await commonBusiness.CreateOrUpdateAsync(syncData.Select(b => ObjectCopyUtil.CopyFrom<SyncStaffRoleMapVModel, BiStaffRoleMapInfo>(b)).ToList());
        ClearCache();
    }
}
