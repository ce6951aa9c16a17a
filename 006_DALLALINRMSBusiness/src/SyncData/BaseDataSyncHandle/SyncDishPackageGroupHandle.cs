/*
 * Handles package-group sync for BiDishPackageGroupInfo. Callers can clear the table through
 * DeleteAll or pass a List<SyncDishPackageGroupVModel> to SaveSyncData. Each item is copied
 * field-wise into an entity, all entities are sent to CreateOrUpdateAsync in one call, and the
 * cache for that entity type is removed once the database work is done.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 套餐分类同步实现类
    /// </summary>
    [SyncDataHandle("DishPackageGroup")]
    [SyncDataType(global::DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.DishPackageGroup)]
    public class SyncDishPackageGroupHandle : ISyncDataHandle
    {
        /// <summary>
        /// 删除所有数据
        /// </summary>
        public async Task DeleteAll()
        {
            // Deletes all package-group rows, since no filter is applied.
            await new CommonBusiness().GetDb().Deleteable<BiDishPackageGroupInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        /// <summary>
        /// 清缓存
        /// </summary>
        public void ClearCache()
        {
            //清缓存
            DataCache.Instance.RemoveCache<BiDishPackageGroupInfo>(false);
        }

        /// <summary>
        /// 保存同步数据
        /// </summary>
        /// <param name="data"></param>
        public async Task SaveSyncData(object data)
        {
            var models = data as List<SyncDishPackageGroupVModel>;
            // For example, an empty list or a list of another element type leaves the table and
            // the cache unchanged.
            if (models?.IsNullOrEmpty() == false)
            {
                // ToList materialises the copies before the call, so each model is converted
                // exactly once.
                await new CommonBusiness().CreateOrUpdateAsync(models.Select(b => b.CopyFrom<SyncDishPackageGroupVModel, BiDishPackageGroupInfo>()).ToList());
                ClearCache();
            }
        }
    }
}
