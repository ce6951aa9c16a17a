/*
 * Stores synced printer records by converting each item to the printer table type, creating or
 * updating the rows, and then dropping the printer cache. DeleteAll empties the table and the
 * cache.
 */
using SqlSugar;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 打印机
    /// </summary>
    [SyncDataHandle("Printer")]
    [SyncDataType(SyncDataType.Printer)]
    public class SyncPrinterHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BiPrinterInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiPrinterInfo>(false);  
        }

        public async Task SaveSyncData(object data)
        {
            // A null list, an empty list or any other type is ignored, with no write and no cache
            // clear.
            if(data is List<SyncPrinterVModel> model && model != null && !model.IsNullOrEmpty())
            {
                var BiApp = new CommonBusiness();
                await BiApp.CreateOrUpdateAsync(model.Select(b => b.CopyFrom<BiPrinterInfo>()).ToList());
                // Runs only after the write finishes, so the next read reloads the updated rows.
                ClearCache();
            }
        }
    }
}
