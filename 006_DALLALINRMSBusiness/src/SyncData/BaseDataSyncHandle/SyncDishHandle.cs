/*
 * Keeps the local BiDishInfo table in step with synced dish data. It either wipes the table or
 * writes a batch of SyncDishVModel records copied into BiDishInfo entities, and both paths clear
 * the cache afterwards.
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
    /// 菜品同步实现类
    /// </summary>
    [SyncDataHandle("Dish")]
    [SyncDataType(global::DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.Dish)]
    public class SyncDishHandle : ISyncDataHandle
    {
        /// <summary>
        /// 删除所有数据
        /// </summary>
        public async Task DeleteAll()
        {
            // A SqlSugar Deleteable with no Where clause removes every row of the BiDishInfo
            // table.
            await new CommonBusiness().GetDb().Deleteable<BiDishInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        /// <summary>
        /// 清缓存
        /// </summary>
        public void ClearCache()
        {
            //清缓存
            DataCache.Instance.RemoveCache<BiDishInfo>(false);
        }

        /// <summary>
        /// 保存同步数据
        /// </summary>
        /// <param name="data"></param>
        public async Task SaveSyncData(object data)
        {
            var models = data as List<SyncDishVModel>;
            // Input that is null, is not a List<SyncDishVModel> (the cast then gives null), or is
            // empty skips both the write and the cache clear.
            if (models?.IsNullOrEmpty() == false)
            {
                await new CommonBusiness().CreateOrUpdateAsync(models.Select(b => b.CopyFrom<SyncDishVModel, BiDishInfo>()).ToList());
                // This runs only after the write has completed, so if the write throws, the cache
                // is left untouched.
                ClearCache();
            }
        }
    }
}
