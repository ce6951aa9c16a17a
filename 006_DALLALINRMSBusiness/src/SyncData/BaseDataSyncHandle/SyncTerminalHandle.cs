/*
 * Applies terminal sync data to the BiTerminalInfo table and its cache; SaveSyncData converts each
 * SyncTerminalVModel with ObjectCopyUtil and saves the list, and DeleteAll empties the table.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

[SyncDataHandle("Terminal")]
[DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle.SyncDataType(SyncDataType.BaseTerminal)]
public class SyncTerminalHandle : ISyncDataHandle
{
    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb().Deleteable<BiTerminalInfo>()
            .ExecuteCommandAsync();
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiTerminalInfo>(false);
    }

    public async Task SaveSyncData(object data)
    {
        if (data is not List<SyncTerminalVModel> syncData)
            return;

        if (syncData.IsNullOrEmpty()) return;

        var commonBusiness = new CommonBusiness();

        // The whole list is converted before the single save call, so every entity reaches
        // CreateOrUpdateAsync in one batch.
        await commonBusiness.CreateOrUpdateAsync(syncData.Select(b => ObjectCopyUtil.CopyFrom<SyncTerminalVModel, BiTerminalInfo>(b)).ToList());
        ClearCache();
    }
}
