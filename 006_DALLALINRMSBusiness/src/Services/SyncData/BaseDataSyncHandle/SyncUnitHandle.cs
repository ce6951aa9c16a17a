/*
 * Applies synced unit records to the BiUnitInfo table. Received view models are copied field by
 * field into entities and upserted together. DeleteAll clears the whole table. Every write is
 * followed by ClearCache, which drops the cached unit data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

[SyncDataHandle("Unit")]
[SyncDataType(SyncDataType.SyncUnit)]
public class SyncUnitHandle : ISyncDataHandle
{
    /// <summary>
    /// 删除所有单位
    /// </summary>
    /// <returns></returns>
    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb().Deleteable<BiUnitInfo>().ExecuteCommandAsync();
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiUnitInfo>(false);
    }

    public async Task SaveSyncData(object data)
    {
        // Only a non-empty List of SyncUnitVModel is saved; anything else does nothing.
        if (data is List<SyncUnitVModel> list && list.IsNullOrEmpty() == false)
        {
            var items = new CommonBusiness();
            await items.CreateOrUpdateAsync(list.Select(b => ObjectCopyUtil.CopyFrom<SyncUnitVModel, BiUnitInfo>(b)).ToList());
            ClearCache();
        }
    }
}
