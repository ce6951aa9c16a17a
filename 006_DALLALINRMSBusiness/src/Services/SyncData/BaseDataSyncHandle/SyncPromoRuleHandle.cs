/*
 * Keeps the local MemPromotionRuleInfo table in step with synced promotion rules. DeleteAll wipes
 * the table and SaveSyncData converts the received view models to entities and creates or updates
 * them, and both finish by removing that entity's entry from DataCache.
 */
using DALLALIN.RMS.Business.Dals;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalvoLin.Api.Extend;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("PromoRules")]
    [SyncDataType(SyncDataType.活动赠送规则)]
    public class SyncPromoRuleHandle : ISyncDataHandle
    {

        public async Task DeleteAll()
        {
            var commonBuss = new CommonBusiness();

            // With no filter, this deletes all promotion rule rows.
            await commonBuss.GetDb().Deleteable<MemPromotionRuleInfo>().ExecuteCommandAsync();

            this.ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<MemPromotionRuleInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            var saveData = data as List<SyncPromoRuleVModel>;
            // Null, a list of another type or an empty list ends the call with no write and no
            // cache clear.
            if (saveData == null || saveData.IsNullOrEmpty())
                return;

            var commonBuss = new CommonBusiness();

            // Each SyncPromoRuleVModel is copied into a new MemPromotionRuleInfo before the batch
            // is saved in one call.
            await commonBuss.CreateOrUpdateAsync(saveData.Select(b => b.CopyFrom<SyncPromoRuleVModel, MemPromotionRuleInfo>()).ToList());

            this.ClearCache();
        }
    }
}
