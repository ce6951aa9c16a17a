/*
 * Handles synced payment pattern records: DeleteAll empties the BiPaymentPatternInfo table and
 * SaveSyncData writes incoming records, and both end by calling ClearCache so cached
 * BiPaymentPatternInfo data is dropped after the table changes.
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
    /// 结算方式
    /// </summary>
    [SyncDataHandle("PaymentPattern")]
    [SyncDataType(DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.PaymentPattern)]
    public class SyncPaymentPatternHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            // No condition is given, so every BiPaymentPatternInfo row is deleted.
            await new CommonBusiness().GetDb().Deleteable<BiPaymentPatternInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiPaymentPatternInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // Anything other than a non-empty List<SyncPaymentPatternVModel>, including null, is
            // ignored and leaves the cache untouched.
            if (data is List<SyncPaymentPatternVModel> dataList
                && !dataList.IsNullOrEmpty())
            {
                await new CommonBusiness().CreateOrUpdateAsync(dataList.Select(b => b.CopyFrom<SyncPaymentPatternVModel, BiPaymentPatternInfo>()).ToList());
                ClearCache();
            }
        }
    }
}
