/*
 * Synchronises restaurant receipt-format records into the local BmTicketStyleInfo table and drops
 * their cached copy after each change.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System;
using System.Linq;
using System.Threading.Tasks;
using SqlSugar;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 餐厅小票格式
    /// </summary>
    [SyncDataHandle("TicketStyles"), SyncDataType(SyncDataType.TicketStyles)]
    public class SyncTicketStyleHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            var db = new CommonBusiness().GetDb();
            await db.Deleteable<BmTicketStyleInfo>().ExecuteCommandAsync();

            // The cache is cleared after the delete so readers do not keep serving removed styles.
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BmTicketStyleInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // A null, empty or differently typed payload is skipped.
            if (data is List<SyncTicketStyleVModel> syncData && syncData != null && !syncData.IsNullOrEmpty())
            {
                // Each incoming style is mapped and created or updated; stored styles missing from
                // the list are left in place, so removals need DeleteAll.
                await new CommonBusiness().CreateOrUpdateAsync<BmTicketStyleInfo>(syncData.Select(b => b.CopyFrom<SyncTicketStyleVModel, BmTicketStyleInfo>()).ToList());
                ClearCache();
            }
        }
    }
}
