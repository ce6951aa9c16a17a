/*
 * Applies synced floor data to the local store. SaveSyncData copies each SyncFloorVModel into a
 * BiFloorInfo entity and creates or updates the resulting list, while DeleteAll deletes the whole
 * floor table. Both then clear the cached floor data.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 楼层同步
    /// </summary>
    [SyncDataHandle("Floor")]
    [Services.SyncData.BaseDataSyncHandle.SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.Floor)]
    public class SyncFloorHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiFloorInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public void ClearCache()
        {
           DataCache.Instance.RemoveCache<BiFloorInfo>();
        }

        /// <summary>
        /// The data must be exactly a List&lt;SyncFloorVModel&gt;; anything else makes the cast
        /// return null and the method does nothing.
        /// </summary>
        public async Task SaveSyncData(object data)
        {
            var modelList = data as List<SyncFloorVModel>;
            if (modelList != null && !modelList.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(modelList.Select(b => ObjectCopyUtil.CopyFrom<SyncFloorVModel, BiFloorInfo>(b)).ToList());
                // The cache is not cleared if CreateOrUpdateAsync throws.
                ClearCache();
            }
        }
    }
}
