/*
 * Mirrors the synced printer-ticket output map into the local BiPrinterTicketOutMapInfo table.
 * DeleteAll empties that table and SaveSyncData inserts or updates a received list, and each then
 * drops the table's cached copy so later reads go back to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalvoLin.Api.Extend;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("PrinterTicketOutMap")]
    [SyncDataType(SyncDataType.小票打印机输出方案关联)]
    public class SyncPrinterTicketOutMapHandle : ISyncDataHandle
    {

        public async Task DeleteAll()
        {
            var commonBuss = new CommonBusiness();

            // Deleteable has no Where clause here, so every row of the table is removed.
            await commonBuss.GetDb().Deleteable<BiPrinterTicketOutMapInfo>().ExecuteCommandAsync();

            this.ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiPrinterTicketOutMapInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            var saveData = data as List<SyncPrinterTicketOutMapVModel>;
            // A payload of any other type casts to null and is ignored, as is an empty list, and
            // the cache is then left as it was.
            if (saveData == null || saveData.IsNullOrEmpty())
                return;

            var commonBuss = new CommonBusiness();

            await commonBuss.CreateOrUpdateAsync(saveData.Select(b => b.CopyFrom<SyncPrinterTicketOutMapVModel, BiPrinterTicketOutMapInfo>()).ToList());

            // Reached only if the write did not throw, so a failed save keeps the old cached data.
            this.ClearCache();
        }
    }
}
