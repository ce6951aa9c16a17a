/*
 * Stores synced dish package replacement records locally: SaveSyncData copies each incoming view
 * model into a BiDishPackageReplaceInfo and writes the batch, and DeleteAll clears the table. Both
 * drop the cached rows only after the database call finishes.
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
    [SyncDataHandle("DishPackageReplace")]
    [SyncDataType(SyncDataType.DishPackageReplace)]
    public class SyncDishPackageReplaceHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            // Deleteable with no filter targets every row of the table.
            await new CommonBusiness().GetDb().Deleteable<BiDishPackageReplaceInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDishPackageReplaceInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // Null, empty or differently typed data is ignored and leaves the cache as it is.
            if (data is List<SyncDishPackageReplaceVModel> list && !list.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(list.Select(b => ObjectCopyUtil.CopyFrom<SyncDishPackageReplaceVModel, BiDishPackageReplaceInfo>(b)).ToList());
                ClearCache();
            }
        }
    }
}
