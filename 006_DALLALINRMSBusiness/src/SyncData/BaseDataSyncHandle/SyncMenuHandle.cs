/*
 * Mirrors menu time-period plans and their dish details from sync data into the local published
 * tables. DeleteAll empties both tables. SaveSyncData upserts the plans, replaces every detail row
 * of the received plans with the received details, and commits these as one unit. Both end with
 * ClearCache so cached copies are dropped after the database changes.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;
using System;
using System.Linq;
using System.Threading.Tasks;
namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle {
    /// <summary>
    /// 菜单时段方案同步
    /// </summary>
    [SyncDataHandle("Menu")]
    [SyncDataType(SyncDataType.BmDishTimeMenu)]
    public class SyncMenuHandle : ISyncDataHandle {
        /// <summary>
        /// 删除
        /// </summary>
        public async Task DeleteAll() {
            var db = new CommonBusiness().GetDb();
            // 清空菜单时段方案信息
            await db.Deleteable<BmDishTimeMenuPublishedInfo>().ExecuteCommandAsync();
            // 清空菜单时段方案明细信息
            await db.Deleteable<BmDishTimeMenuDetailPublishedInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache() {
            DataCache.Instance.RemoveCache<BmDishTimeMenuPublishedInfo>(false);
            DataCache.Instance.RemoveCache<BmDishTimeMenuDetailPublishedInfo>(false);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public async Task SaveSyncData(object data) {
            // Anything other than a SyncMenuVModel with at least one master returns early, so
            // details sent without masters are ignored.
            if (data is not SyncMenuVModel syncData || syncData == null || syncData.Masters.IsNullOrEmpty()) return;
            var db = new CommonBusiness().GetDb();
            // A transaction starts only when the connection has none open, so the upsert, delete
            // and detail writes commit together.
            var uow = db.CreateContext(db.Ado.IsNoTran());
            try {
                var list = syncData.Masters.Select(b => ObjectCopyUtil.CopyFrom<SyncMenuDataModel, BmDishTimeMenuPublishedInfo>(b)).ToList();
                await db.Storageable(list).ExecuteCommandAsync();
                // 删除原来的明细数据
                var ids = syncData.Masters.Select(b => b.DishTimeMenuId).ToList();
                // Masters are non-empty here, so the IN list always has entries; ids 3 and 7 give
                // IN (3,7). Deleting before the insert removes details that are absent from the
                // new set.
                var sql = "DELETE FROM bm_dish_time_menu_detail_published WHERE dish_time_menu_id IN (" + string.Join(",", ids) + ")";
                await db.Ado.ExecuteCommandAsync(sql);

                if (!syncData.DishDetails.IsNullOrEmpty()) {
                    await db.Storageable(syncData.DishDetails.Select(b => ObjectCopyUtil.CopyFrom<SyncMenuDishDetailDataModel, BmDishTimeMenuDetailPublishedInfo>(b))
                        .ToList()).ExecuteCommandAsync();
                }
                uow.Commit();
            }
            catch (Exception ex) {
                LogUtil.Error($@"数据同步错误！", ex);
                throw;
            }
            finally {
                uow?.Dispose();
            }
            // This runs only after a successful commit, because failures are logged and rethrown
            // above.
            ClearCache();
            db = null;
        }
    }
}
