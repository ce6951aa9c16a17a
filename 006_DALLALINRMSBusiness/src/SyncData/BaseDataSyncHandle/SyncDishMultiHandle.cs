/*
 * Mirrors the dish handler for the multi-mapping table BiDishMultiMapInfo. DeleteAll empties the
 * table and SaveSyncData converts each SyncDishMultiVModel to a BiDishMultiMapInfo and hands the
 * whole list to CreateOrUpdateAsync. Either change is followed by dropping the BiDishMultiMapInfo
 * cache.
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
    /// 做法映射
    /// </summary>
    [SyncDataHandle("DishMulti")]
    [SyncDataType(global::DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.DishMulti)]
    public class SyncDishMultiHandle : ISyncDataHandle
    {
        /// <summary>
        /// 删除所有数据
        /// </summary>
        public async Task DeleteAll()
        {
            // With no condition attached, every BiDishMultiMapInfo row is deleted.
            await new CommonBusiness().GetDb().Deleteable<BiDishMultiMapInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        /// <summary>
        /// 清缓存
        /// </summary>
        public void ClearCache()
        {
            //清缓存
            DataCache.Instance.RemoveCache<BiDishMultiMapInfo>(false);
        }

        /// <summary>
        /// 保存同步数据
        /// </summary>
        /// <param name="data"></param>
        public async Task SaveSyncData(object data)
        {
            // A payload of any other type yields null here rather than an exception.
            var models = data as List<SyncDishMultiVModel>;
            // The null-conditional gives null for a missing list, and null == false is false, so
            // only a non-empty list gets through.
            if (models?.IsNullOrEmpty() == false)
            {
                await new CommonBusiness().CreateOrUpdateAsync(models.Select(b => b.CopyFrom<SyncDishMultiVModel, BiDishMultiMapInfo>()).ToList());
                ClearCache();
            }
        }
    }
}
