/*
 * Applies synced dish type data to the local store. SaveSyncData converts a list of sync models
 * into BiDishTypeInfo entities with ObjectCopyUtil.CopyFrom and creates or updates them, while
 * DeleteAll empties that table. Each write then removes the cached BiDishTypeInfo data.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 菜品类型同步
    /// </summary>
    [SyncDataHandle("DishType")]
    [Services.SyncData.BaseDataSyncHandle.SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.DishType)]
    public class SyncDishTypeHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiDishTypeInfo>().ExecuteCommandAsync();
            // The cache is cleared only after the delete completes; if the delete throws, the
            // cache is left as it was.
            ClearCache();
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiDishTypeInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            var modelList = data as List<SyncDishTypeVModel>;
            // The `as` cast yields null for any other type, so input of the wrong type is silently
            // ignored.
            if (modelList != null && !modelList.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(modelList.Select(b => ObjectCopyUtil.CopyFrom<SyncDishTypeVModel, BiDishTypeInfo>(b)).ToList());
                ClearCache();
            }
        }
    }
}
