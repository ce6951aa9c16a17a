/*
 * Handles staff data from a sync: SaveSyncData maps each SyncStaffVModel to a BiStaffInfo and
 * writes the list through CommonBusiness, while DeleteAll empties the table; both then evict the
 * cached BiStaffInfo data.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

[SyncDataHandle("Staff")]
[DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle.SyncDataType(SyncDataType.BaseStaffInfo)]
public class SyncStaffHandle : ISyncDataHandle
{
    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb().Deleteable<BiStaffInfo>()
            .ExecuteCommandAsync();
        // The cache is removed after the database change, so later cache reads are rebuilt from
        // the emptied table and do not return the deleted rows.
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiStaffInfo>(false);
    }

    public async Task SaveSyncData(object data)
    {
        if (data is not List<SyncStaffVModel> syncData)
            return;

        if (syncData.IsNullOrEmpty()) return;

        var commonBusiness = new CommonBusiness();

        await commonBusiness.CreateOrUpdateAsync(syncData.Select(b => ObjectCopyUtil.CopyFrom<SyncStaffVModel, BiStaffInfo>(b)).ToList());
        ClearCache();
    }
}
