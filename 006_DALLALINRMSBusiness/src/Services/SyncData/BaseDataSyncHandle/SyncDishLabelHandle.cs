/*
 * Keeps the local dish label table in step with synced data. SaveSyncData copies each incoming
 * SyncDishLabelVModel into a BiDishLabelInfo and creates or updates it, and DeleteAll empties the
 * table. Both then drop the cached BiDishLabelInfo data so that later reads do not use stale
 * entries.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle(_key: "DishLabel")]
    [SyncDataType(SyncDataType.DishLabel)]
    public class SyncDishLabelHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiDishLabelInfo>().ExecuteCommandAsync();

            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDishLabelInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // A payload of any other type, a null one or an empty list returns at once, leaving
            // both the database and the cache untouched.
            if (data is not List<SyncDishLabelVModel> syncDishLabels || syncDishLabels.IsNullOrEmpty())
                return;

            var dishLabels = syncDishLabels.Select(b => b.CopyFrom<SyncDishLabelVModel, BiDishLabelInfo>()).ToList();

            await new CommonBusiness().CreateOrUpdateAsync(dishLabels);

            ClearCache();
        }
    }
}
