/*
 * Keeps the BiReasonInfo table in step with synced reason data: SaveSyncData converts each
 * SyncReasonVModel with CopyFrom and passes the list to CreateOrUpdateAsync, DeleteAll empties the
 * table, and each path ends with ClearCache.
 */
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using System.Runtime;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 原因
    /// </summary>
    [SyncDataHandle("Reason")]
    [SyncDataType(DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.Reason)]
    public class SyncReasonHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiReasonInfo>().ExecuteCommandAsync();
            // The cache is cleared only after the delete has been awaited, so the next cached read
            // reloads from the emptied table.
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiReasonInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // A list of another element type, or a null or empty list, does nothing.
            if (data is List<SyncReasonVModel> dataList
                && !dataList.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(dataList.Select(b => b.CopyFrom<SyncReasonVModel, BiReasonInfo>()).ToList());
                ClearCache();
            }
        }
    }
}
