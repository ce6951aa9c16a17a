/*
 * Applies synced dish request type map data to the BiDishRequestTypeMapInfo table. SaveSyncData
 * maps each view model to an entity and writes them in one call, and DeleteAll removes every row.
 * Both call ClearCache only once their database write has been awaited.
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
    [SyncDataHandle("DishRequestTypeMap")]
    [SyncDataType(SyncDataType.DishRequestTypeMap)]
    public class SyncDishRequestTypeMapHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiDishRequestTypeMapInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDishRequestTypeMapInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            if (data is List<SyncDishRequestTypeMapVModel> list && !list.IsNullOrEmpty())
            {
                // If CreateOrUpdateAsync throws, ClearCache is skipped and the old cache stays.
                await new CommonBusiness().CreateOrUpdateAsync(list.Select(b => ObjectCopyUtil.CopyFrom<SyncDishRequestTypeMapVModel, BiDishRequestTypeMapInfo>(b)).ToList());
                ClearCache();
            }
        }
    }
}
