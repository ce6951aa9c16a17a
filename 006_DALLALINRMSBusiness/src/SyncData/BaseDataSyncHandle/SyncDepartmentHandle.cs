/*
 * Handles synced department data: SaveSyncData upserts a list of department records, and DeleteAll
 * clears the table. Each change is followed by dropping the cached department table.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("Department")]
    [SyncDataType(SyncDataType.Department)]
    public class SyncDepartmentHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            // Removes every department row, not only synced ones.
            await new CommonBusiness().GetDb().Deleteable<BiDepartmentInfo>()
                .ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDepartmentInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            var viewModels = data as List<SyncDepartmentVModel>;
            // A null, empty or wrongly typed payload does nothing, and the cache is kept.
            if (viewModels != null && !viewModels.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(viewModels.Select(p => ObjectCopyUtil.CopyFrom<SyncDepartmentVModel, BiDepartmentInfo>(p)).ToList());
                ClearCache();
            }
        }
    }
}
