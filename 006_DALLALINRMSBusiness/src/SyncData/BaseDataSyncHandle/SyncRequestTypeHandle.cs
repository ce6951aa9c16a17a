/*
 * Syncs request type categories into the BiRequestTypeInfo table; the attributes tie the class to
 * the RequestType sync type, and DeleteAll and SaveSyncData each call ClearCache once the database
 * write has been awaited.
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
    /// 点单项目分类
    /// </summary>
    [SyncDataHandle("RequestType")]
    [SyncDataType(DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.RequestType)]
    public class SyncRequestTypeHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiRequestTypeInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiRequestTypeInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // The pattern check both casts the payload and rejects other types; an empty list
            // skips the write and the cache clear.
            if (data is List<SyncRequestTypeVModel> dataList
                && !dataList.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(dataList.Select(b => b.CopyFrom<SyncRequestTypeVModel, BiRequestTypeInfo>()).ToList());
                // If CreateOrUpdateAsync throws, this line is not reached and the cache stays as
                // it was.
                ClearCache();
            }
        }
    }
}
