/*
 * Handles synced dining table data: SaveSyncData upserts a list of table records, and DeleteAll
 * clears the table. Each change is followed by dropping the cached dining table data.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("DiningTable")]
    [SyncDataType(SyncDataType.DiningTable)]
    public class SyncDiningTableHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            // Removes every dining table row, not only synced ones.
            await new CommonBusiness().GetDb().Deleteable<BiDiningTableInfo>()
                .ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDiningTableInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            var viewModels = data as List<SyncDiningTableVModel>;
            // A null, empty or wrongly typed payload does nothing, and the cache is kept.
            if (viewModels != null && !viewModels.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(viewModels.Select(p => ObjectCopyUtil.CopyFrom<SyncDiningTableVModel, BiDiningTableInfo>(p)).ToList());
                ClearCache();
            }
        }
    }
}
