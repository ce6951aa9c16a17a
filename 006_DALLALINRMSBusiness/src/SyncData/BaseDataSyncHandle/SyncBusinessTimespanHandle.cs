/*
 * Syncs restaurant business timespan rows: DeleteAll removes every BiBusinessTimespanInfo row, and
 * SaveSyncData converts incoming view models into that entity and passes them to
 * CreateOrUpdateAsync. Each path then calls ClearCache, so the cached entries are dropped after
 * the database has changed.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 餐厅营业时间段
    /// </summary>
    [SyncDataHandle("BusinessTimespan")]
    [SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.BusinessTimespanInfo)]
    public class SyncBusinessTimespanHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiBusinessTimespanInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public async Task SaveSyncData(object data)
        {
            // Input of any other type, a null, or an empty list is skipped silently; no rows are
            // written and the cache is kept.
            if (data is List<SyncBusinessTimespanVModel> villageDataModel && villageDataModel?.IsNullOrEmpty() == false)
            {
                CommonBusiness business = new CommonBusiness();
                // The conversion runs per item through ObjectCopyUtil, and all converted entities
                // are saved in one call.
                await business.CreateOrUpdateAsync(villageDataModel.Select(b => ObjectCopyUtil.CopyFrom<SyncBusinessTimespanVModel, BiBusinessTimespanInfo>(b)).ToList());
                ClearCache();
            }
        }
        /// <summary>
        /// 清除缓存
        /// </summary>
        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiBusinessTimespanInfo>(false);
        }
    }
}
