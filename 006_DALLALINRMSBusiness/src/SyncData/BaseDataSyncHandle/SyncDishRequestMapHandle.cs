/*
 * Keeps the local BiDishRequestMapInfo table in step with synced dish request map data. Incoming
 * view models are copied into entities and saved as one batch, or the whole table is emptied, and
 * in each case the entity's cache is cleared after the awaited database write.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("DishRequestMap")]
    [SyncDataType(SyncDataType.DishRequestMap)]
    public class SyncDishRequestMapHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiDishRequestMapInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDishRequestMapInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // Only a non-empty List of SyncDishRequestMapVModel is saved; anything else is a
            // no-op.
            if (data is List<SyncDishRequestMapVModel> list && !list.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(list.Select(b => ObjectCopyUtil.CopyFrom<SyncDishRequestMapVModel, BiDishRequestMapInfo>(b)).ToList());
                ClearCache();
            }
        }
    }
}
