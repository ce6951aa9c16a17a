/*
 * Stores synced service-fee plans and their detail rows in the published tables. DeleteAll empties
 * both tables. SaveSyncData upserts the master plans, deletes the existing details of those plans
 * and stores the new ones in one transaction, then clears both caches once it commits.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalvoLin.Api.Extend;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("ServiceFeePlan")]
    [SyncDataType(SyncDataType.服务费方案)]
    public class SyncServiceFeePlanHandle : ISyncDataHandle
    {

        public async Task DeleteAll()
        {
            var db = new CommonBusiness().GetDb();

            await db.Deleteable<BmServiceFeePlanPublishedInfo>().ExecuteCommandAsync();

            // The two deletes run one after the other, outside any transaction.
            await db.Deleteable<BmServiceFeePlanDetailPublishedInfo>().ExecuteCommandAsync();

            this.ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BmServiceFeePlanPublishedInfo>();
            DataCache.Instance.RemoveCache<BmServiceFeePlanDetailPublishedInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            var saveData = data as SyncServiceFeePlanVModel;
            // Nothing is saved when the payload is not a SyncServiceFeePlanVModel or has no
            // masters, even if it carries details.
            if (saveData == null || saveData == null || saveData.Masters.IsNullOrEmpty())
                return;

            var commonBuss = new CommonBusiness();
            SqlSugarClient db = commonBuss.GetDb();

            // The context begins a transaction only when none is open yet, and disposing it
            // without Commit rolls the writes back.
            using (var tran = db.CreateContext(db.Ado.IsNoTran()))
            {
                try
                {
                    // Storageable inserts or updates each plan by its primary key.
                    await db.Storageable(saveData.Masters.Select(b => b.CopyFrom<SyncServiceFeePlanDataModel, BmServiceFeePlanPublishedInfo>()).ToList()).ExecuteCommandAsync();

                    // 删除明细信息
                    var planIds = saveData.Masters.Select(b => b.PlanId).ToList();
                    // Old details of every synced plan are cleared first so rows dropped upstream
                    // do not survive; PlanIds 3 and 7 give "IN (3,7)". Details of other plans
                    // stay.
                    await db.Ado.ExecuteCommandAsync($@"DELETE FROM bm_service_fee_plan_detail_published WHERE plan_id IN ({string.Join(",", planIds)})");

                    // When no details are sent, the synced plans end up with none.
                    if (!saveData.Details.IsNullOrEmpty())
                        await db.Storageable(saveData.Details.Select(b => b.CopyFrom<SyncServiceFeePlanDetailDataModel, BmServiceFeePlanDetailPublishedInfo>()).ToList()).ExecuteCommandAsync();
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("数据同步错误！", ex);
                    // The error is logged and rethrown, so Commit and the cache clear are skipped.
                    throw;
                }
            }

            this.ClearCache();
        }
    }
}
