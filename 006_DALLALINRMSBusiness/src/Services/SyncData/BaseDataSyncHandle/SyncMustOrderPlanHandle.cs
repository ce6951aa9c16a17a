/*
 * Saves synced must-order plans and their details into two published tables, then drops the cache
 * for both tables so later reads don't use stale rows. SaveSyncData upserts the plans, replaces
 * each plan's details in one unit of work, and clears the cache only after a successful commit.
 * DeleteAll empties both tables and clears the cache.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

/// <summary>
/// 同步必点菜方案
/// </summary>
[SyncDataHandle("MustOrderPlan")]
[SyncDataType(SyncDataType.必点菜方案)]
public class SyncMustOrderPlanHandle : ISyncDataHandle
{
    public async Task DeleteAll()
    {
        SqlSugarClient? db = new CommonBusiness().GetDb();
        await db.Deleteable<BmMustOrderPlanPublishedInfo>().ExecuteCommandAsync();
        await db.Deleteable<BmMustOrderPlanDetailPublishedInfo>().ExecuteCommandAsync();
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BmMustOrderPlanPublishedInfo>(false);
        DataCache.Instance.RemoveCache<BmMustOrderPlanDetailPublishedInfo>(false);
    }

    public async Task SaveSyncData(object? data)
    {
        SyncMustOrderPlanVModel? model = data as SyncMustOrderPlanVModel;
        // Details are never saved without at least one master.
        if (model == null || model.Masters.IsNullOrEmpty())
            return;

        SqlSugarClient? db = new CommonBusiness().GetDb();
        using (SugarUnitOfWork uow = db.CreateContext(db.Ado.IsNoTran()))
        {
            try
            {
                await db.Storageable(model.Masters.Select(b => ObjectCopyUtil.CopyFrom<SyncMustOrderPlanDataModel, BmMustOrderPlanPublishedInfo>(b)).ToList()).ExecuteCommandAsync();

                //清空方案明细
                List<long>? planIds = model.Masters.Select(b => b.PlanId).ToList();
                // For plan ids 3 and 7 this builds "IN (3,7)"; the list is never empty here,
                // because masters were checked. Deleting first means details missing from the sync
                // are removed.
                string? deleteSql = $"DELETE FROM bm_must_order_plan_detail_published WHERE plan_id IN ({string.Join(",", planIds)})";
                await db.Ado.ExecuteCommandAsync(deleteSql);

                if (!model.Details.IsNullOrEmpty())
                {
                    // Storageable inserts or updates rows by primary key.
                    await db.Storageable(model.Details.Select(b => ObjectCopyUtil.CopyFrom<SyncMustOrderPlanDetailDataModel, BmMustOrderPlanDetailPublishedInfo>(b)).ToList()).ExecuteCommandAsync();
                }

                uow.Commit();
            }
            catch (Exception ex)
            {
                LogUtil.Error("数据同步错误！", ex);
                // Rethrowing without committing leaves the cache uncleared.
                throw;
            }
        }

        ClearCache();
    }
}
