/*
 * Syncs package dish rows into BiDishPackageInfo. DeleteAll deletes the whole table and then
 * clears the cache. SaveSyncData casts its object argument to List<SyncDishPackageVModel>, copies
 * each item into a BiDishPackageInfo and creates or updates them as one batch. The cache is
 * cleared only when something was written.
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
    /// 套餐菜品同步实现类
    /// </summary>
    [SyncDataHandle("DishPackage")]
    [SyncDataType(global::DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.DishPackage)]
    public class SyncDishPackageHandle : ISyncDataHandle
    {
        /// <summary>
        /// 删除所有数据
        /// </summary>
        public async Task DeleteAll()
        {
            // Empties the BiDishPackageInfo table, because the delete carries no condition.
            await new CommonBusiness().GetDb().Deleteable<BiDishPackageInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        /// <summary>
        /// 清缓存
        /// </summary>
        public void ClearCache()
        {
            //清缓存
            DataCache.Instance.RemoveCache<BiDishPackageInfo>(false);
        }

        /// <summary>
        /// 保存同步数据
        /// </summary>
        /// <param name="data"></param>
        public async Task SaveSyncData(object data)
        {
            var models = data as List<SyncDishPackageVModel>;
            // Null, wrongly typed or empty input falls through without any database call.
            if (models?.IsNullOrEmpty() == false)
            {
                await new CommonBusiness().CreateOrUpdateAsync(models.Select(b => b.CopyFrom<SyncDishPackageVModel, BiDishPackageInfo>()).ToList());
                // Skipped if CreateOrUpdateAsync throws, since the exception leaves the method
                // before this line.
                ClearCache();
            }
        }
    }
}
