/*
 * Applies synced kitchen display plan data to the local database and drops the matching cache.
 * SaveSyncData upserts the master plans, deletes the existing detail and map rows of those plans,
 * then stores the incoming ones, all in one unit of work. DeleteAll empties all three tables, and
 * both end with ClearCache.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 同步厨显方案设置
    /// </summary>
    [SyncDataHandle("DishShowPlan")]
    [SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.INFO_SHOWPLAN)]
    public class SyncDishShowPlanHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            var db = new CommonBusiness().GetDb();
            // Removes every row of the three plan tables, with no filter.
            await db.Deleteable<BmDishShowPlanInfo>().ExecuteCommandAsync();
            await db.Deleteable<BmDishShowPlanDetailInfo>().ExecuteCommandAsync();
            await db.Deleteable<BmDishShowPlanDetailMapInfo>().ExecuteCommandAsync();
            this.ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BmDishShowPlanInfo>();
            DataCache.Instance.RemoveCache<BmDishShowPlanDetailInfo>();
            DataCache.Instance.RemoveCache<BmDishShowPlanDetailMapInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            // Nothing is saved when the data is not this model or has no master plans, even if
            // details are present.
            if (!(data is SyncDishShowPlanVModel vm) || vm == null || vm.Masters.IsNullOrEmpty()) return;
            var db = new CommonBusiness().GetDb();
            using (var uow = db.CreateContext(db.Ado.IsNoTran()))
            {
                try
                {
                    // Master plans are inserted or updated rather than replaced, so plans missing
                    // from this sync stay in the table.
                    await db.Storageable(vm.Masters.Select(a => ObjectCopyUtil.CopyFrom<SyncDishShowDataModel, BmDishShowPlanInfo>(a)).ToList()).ExecuteCommandAsync();
                    var resources = vm.Masters.Select(a => a.PlanId).ToList();
                    // Plan ids are joined into the list, e.g. ids 3 and 7 give IN (3,7), so only
                    // those plans lose their old details and maps.
                    var sql = $@"
DELETE FROM bm_dish_show_plan_detail WHERE plan_id IN ({String.Join(",", resources)});
DELETE FROM bm_dish_show_plan_detail_map WHERE plan_id IN ({String.Join(",", resources)});
";
                    await db.Ado.ExecuteCommandAsync(sql);

                    if (!vm.Details.IsNullOrEmpty())
                        await db.Storageable(vm.Details.Select(a => ObjectCopyUtil.CopyFrom<SyncDishShowDetailDataModel, BmDishShowPlanDetailInfo>(a)).ToList()).ExecuteCommandAsync();
                    if (!vm.DetailMaps.IsNullOrEmpty())
                        await db.Storageable(vm.DetailMaps.Select(a => ObjectCopyUtil.CopyFrom<SyncDishShowDetailMapDataModel, BmDishShowPlanDetailMapInfo>(a)).ToList()).ExecuteCommandAsync();

                    uow.Commit();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("数据同步错误！", ex);
                    throw;
                }
            }

            // Reached only when the save did not throw, because the catch rethrows.
            this.ClearCache();
        }
    }
}
