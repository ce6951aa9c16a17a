/*
 * Receives synced spec records as an untyped object, converts each to a BiSpecInfo entity, saves
 * the batch through CommonBusiness and then drops the cached BiSpecInfo data; DeleteAll empties
 * the table and clears the cache the same way.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

[SyncDataHandle("Spec")]
[DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle.SyncDataType(SyncDataType.BaseSpec)]
public class SyncSpecHandle : ISyncDataHandle
{
    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb().Deleteable<BiSpecInfo>()
            .ExecuteCommandAsync();
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiSpecInfo>(false);
    }

    public async Task SaveSyncData(object data)
    {
        // Any other payload type, including null, returns silently, so nothing is written and the
        // cache is left as it was.
        if (data is not List<SyncSpecVModel> syncData)
            return;

        if (syncData.IsNullOrEmpty()) return;

        var commonBusiness = new CommonBusiness();

        await commonBusiness.CreateOrUpdateAsync(syncData.Select(b => ObjectCopyUtil.CopyFrom<SyncSpecVModel, BiSpecInfo>(b)).ToList());
        ClearCache();
    }
}
