/*
 * Syncs dish spec map data into the BiDishSpecMapInfo table and invalidates its cache afterwards.
 * SaveSyncData and DeleteAll each await their database call before ClearCache runs.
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
    [SyncDataHandle("DishSpecMap")]
    [SyncDataType(SyncDataType.DishSpecMap)]
    public class SyncDishSpecMapHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            // Runs with no filter, so every stored spec map row is removed before the cache is
            // cleared.
            await new CommonBusiness().GetDb().Deleteable<BiDishSpecMapInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDishSpecMapInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // A null or empty list, or any other type, skips both the save and the cache clear.
            if (data is List<SyncDishSpecMapVModel> list && !list.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(list.Select(b => ObjectCopyUtil.CopyFrom<SyncDishSpecMapVModel, BiDishSpecMapInfo>(b)).ToList());
                ClearCache();
            }
        }
    }
}
