/*
 * Applies synced holiday data to the local store. SaveSyncData converts SyncHolidaysVModel items
 * into BiHolidaysInfo entities and creates or updates them, and DeleteAll empties the
 * BiHolidaysInfo table. Each path then removes the BiHolidaysInfo cache entry.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 节假日同步
    /// </summary>
    [SyncDataHandle("Holidays")]
    [Services.SyncData.BaseDataSyncHandle.SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.Holidays)]
    public class SyncHolidaysHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiHolidaysInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        /// <summary>
        /// Removes only the BiHolidaysInfo entry in DataCache; no other cached type is touched.
        /// </summary>
        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiHolidaysInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            var modelList = data as List<SyncHolidaysVModel>;
            // Null, wrong-typed or empty input leaves both the table and the cache unchanged.
            if (modelList != null && !modelList.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(modelList.Select(b => ObjectCopyUtil.CopyFrom<SyncHolidaysVModel, BiHolidaysInfo>(b)).ToList());
                ClearCache();
            }
        }
    }
}
