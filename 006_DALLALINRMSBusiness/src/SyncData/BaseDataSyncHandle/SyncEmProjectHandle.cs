/*
 * Applies synced EmProject data to the local store. SaveSyncData maps incoming SyncEmProjectVModel
 * items to EmProjectInfo entities and creates or updates them, and DeleteAll removes every
 * EmProjectInfo row. After either write, the EmProjectInfo entry in DataCache is removed.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("EmProject")]
    [Services.SyncData.BaseDataSyncHandle.SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.EmProject)]
    public class SyncEmProjectHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<EmProjectInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<EmProjectInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            var modelList = data as List<SyncEmProjectVModel>;
            // A failed cast or an empty list skips both the save and the cache clear.
            if (modelList != null && !modelList.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(modelList.Select(b => ObjectCopyUtil.CopyFrom<SyncEmProjectVModel, EmProjectInfo>(b)).ToList());
                // The cache is cleared after the save completes, so later reads load the new rows.
                ClearCache();
            }
        }
    }
}
