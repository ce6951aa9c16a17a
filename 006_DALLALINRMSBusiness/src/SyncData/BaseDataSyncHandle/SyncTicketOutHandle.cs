/*
 * Synchronises ticket-out records (headers, item details and takeout details) into the local
 * database and keeps the in-memory cache in line with it. SaveSyncData upserts the incoming
 * headers, wipes the existing detail and takeout rows that belong to those headers, then stores
 * the incoming detail rows, so each synced header ends up with exactly the details in the payload.
 * DeleteAll empties all three tables. Both paths finish by calling ClearCache so later reads
 * reload from the database.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System;
using System.Linq;
using System.Threading.Tasks;
using SqlSugar;
using Flurl.Http;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 出品单信息
    /// </summary>
    [SyncDataHandle("TicketOut"), SyncDataType(SyncDataType.TicketOut)]
    public class SyncTicketOutHandle : ISyncDataHandle
    {
        /// <summary>
        /// Headers, details and takeout details are deleted as separate statements outside a
        /// transaction.
        /// </summary>
        public async Task DeleteAll()
        {
            var sugar = new CommonBusiness().GetDb();
            await sugar.Deleteable<BiTicketOutInfo>().ExecuteCommandAsync();

            await sugar.Deleteable<BiTicketOutDetailInfo>().ExecuteCommandAsync();

            await sugar.Deleteable<BiTicketOutDetailTakeoutInfo>().ExecuteCommandAsync();

            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiTicketOutInfo>(false);
            DataCache.Instance.RemoveCache<BiTicketOutDetailInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // Anything other than a SyncTicketOutVModel with at least one master is ignored
            // without error, so details sent without masters are never stored.
            if (data is SyncTicketOutVModel syncData && syncData != null && !syncData.Masters.IsNullOrEmpty())
            {
                var _sugarClient = new CommonBusiness().GetDb();
                //开启事务
                var unitOfWork = _sugarClient.CreateContext(_sugarClient.Ado.IsNoTran());
                try
                {
                    await _sugarClient.Storageable<BiTicketOutInfo>(syncData.Masters.Select(b => b.CopyFrom<SyncTicketOutDataModel, BiTicketOutInfo>()).ToList()).ExecuteCommandAsync();

                    //删除之前的数据
                    var ticketOutIds = syncData.Masters.Select(b => b.TicketOutId).ToList();
                    // Detail replacement is keyed on the header ids: for masters with TicketOutId
                    // 5 and 7, both statements filter on IN (5,7). Deleting before the inserts
                    // below means lines removed upstream do not linger.
                    var delNosql = $"DELETE FROM bi_ticket_out_detail WHERE ticket_out_id IN ({string.Join(",", ticketOutIds)});" + $"DELETE FROM bi_ticket_out_detail_takeout WHERE ticket_out_id IN ({string.Join(",", ticketOutIds)});";
                    await _sugarClient.Ado.ExecuteCommandAsync(delNosql);

                    // If the payload has no details, the delete above still stands and the header
                    // is left with none.
                    if (!syncData.Details.IsNullOrEmpty())
                        await _sugarClient.Storageable<BiTicketOutDetailInfo>(syncData.Details.Select(b => b.CopyFrom<SyncTicketOutDetailDataModel, BiTicketOutDetailInfo>()).ToList()).ExecuteCommandAsync();
                    if (!syncData.TakeoutDetails.IsNullOrEmpty())
                        await _sugarClient.Storageable<BiTicketOutDetailTakeoutInfo>(syncData.TakeoutDetails.Select(b => b.CopyFrom<SyncTicketOutDetailTakeoutDataModel, BiTicketOutDetailTakeoutInfo>()).ToList()).ExecuteCommandAsync();

                    unitOfWork.Commit();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("数据同步错误！", ex);
                    throw;
                }
                finally
                {
                    unitOfWork?.Dispose();
                }
                // Reached only when no exception escaped, because the catch block rethrows.
                ClearCache();
            }
        }
    }
}
