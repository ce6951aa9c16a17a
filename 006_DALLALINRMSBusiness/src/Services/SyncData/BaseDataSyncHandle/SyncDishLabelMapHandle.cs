/*
 * Keeps the local dish label map table in step with synced data, in the same way as the dish label
 * handler. SaveSyncData converts each SyncDishLabelMapVModel into a BiDishLabelMapInfo and creates
 * or updates it, and DeleteAll clears the table. Both steps end by removing the cached
 * BiDishLabelMapInfo data.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle(_key: "DishLabelMap")]
    [SyncDataType(SyncDataType.DishLabelMap)]
    public class SyncDishLabelMapHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiDishLabelMapInfo>().ExecuteCommandAsync();

            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDishLabelMapInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // A mismatched payload type, null or an empty list does nothing: no write and no cache
            // removal.
            if (data is not List<SyncDishLabelMapVModel> syncDishLabelMaps || syncDishLabelMaps.IsNullOrEmpty())
                return;

            var dishLabelMaps = syncDishLabelMaps.Select(b => b.CopyFrom<SyncDishLabelMapVModel, BiDishLabelMapInfo>())
                                                 .ToList();

            await new CommonBusiness().CreateOrUpdateAsync(dishLabelMaps);

            // The cache is cleared only after the write completes, so a reload picks up the new
            // rows.
            ClearCache();
        }
    }
}
