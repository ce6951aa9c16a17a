/*
 * Applies synced request items to the BiRequestInfo table, either wiping it through DeleteAll or
 * writing a converted batch through SaveSyncData, and removes cached BiRequestInfo data after
 * either change.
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
    /// 点单项目
    /// </summary>
    [SyncDataHandle("Request")]
    [SyncDataType(DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.Request)]
    public class SyncRequestHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiRequestInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiRequestInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            if (data is List<SyncRequestVModel> dataList
                && !dataList.IsNullOrEmpty())
            {
                // Each item is copied into a new BiRequestInfo, and the whole batch goes to
                // CreateOrUpdateAsync in one call on a fresh CommonBusiness instance.
                await new CommonBusiness().CreateOrUpdateAsync(dataList.Select(b => b.CopyFrom<SyncRequestVModel, BiRequestInfo>()).ToList());
                ClearCache();
            }
        }
    }
}
