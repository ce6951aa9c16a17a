/*
 * Syncs card levels together with their score-dish map rows. DeleteAll empties both tables.
 * SaveSyncData stores the master rows with Storageable, deletes the existing map rows for the
 * incoming card-level ids, and then stores the new map rows, all inside one unit of work that is
 * committed at the end. Both paths clear the cached copies of both entity types.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 会员卡类型等级
    /// </summary>
    [SyncDataHandle("CardLevel")]
    [SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.CardLevel)]
    public class SyncCardLevelHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            SqlSugarClient db = new CommonBusiness().GetDb();
            await db.Deleteable<MemCardLevelInfo>().ExecuteCommandAsync();
            // Map rows are emptied as well, so no mapping is left for a deleted level.
            await db.Deleteable<MemCardLevelScoreDishMapInfo>().ExecuteCommandAsync();
            ClearCache();
        }
        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<MemCardLevelInfo>(false);
            DataCache.Instance.RemoveCache<MemCardLevelScoreDishMapInfo>(false);
        }
        public async Task SaveSyncData(object data)
        {
            // A model is needed that has at least one master; DishDetails sent without any Masters
            // are ignored.
            if (data is SyncCardLevelVModel dataModel && dataModel is not null && dataModel?.Masters.IsNullOrEmpty() == false)
            {
                SqlSugarClient db = new CommonBusiness().GetDb();
                // Commit is reached only when every step below succeeds; if an exception is
                // thrown, the context is disposed without it.
                using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
                {
                    try
                    {
                        await db.Storageable(dataModel.Masters.Select(b => ObjectCopyUtil.CopyFrom<SyncCardLevelDataModel, MemCardLevelInfo>(b)).ToList()).ExecuteCommandAsync();

                        var cardLevelIds = dataModel.Masters.Select(b=>b.CardLevelId).ToList();
                        // The ids are joined into a comma list, so levels 3 and 7 give IN (3,7).
                        // Masters is non-empty here, so the list always has at least one id.
                        string sql = $"DELETE FROM mem_card_level_score_dish_map WHERE card_level_id IN ({String.Join(",", cardLevelIds)})";
                        // Old mappings for these levels are removed before the new ones are
                        // stored, so mappings dropped at the source do not remain. Levels not in
                        // this batch keep their rows.
                        await db.Ado.ExecuteCommandAsync(sql);

                        // With no dish details, the synced levels end up with no map rows.
                        if (dataModel.DishDetails.IsNullOrEmpty() == false)
                        {
                            await db.Storageable(dataModel.DishDetails.Select(b => ObjectCopyUtil.CopyFrom<SyncCardLevelScoreDishMapDataModel, MemCardLevelScoreDishMapInfo>(b)).ToList()).ExecuteCommandAsync();
                        }
                        unitOfWork.Commit();

                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("数据同步错误！", ex);
                        // The error is logged and rethrown, so the caller sees the failure and the
                        // ClearCache call below is skipped.
                        throw;
                    }
                }


                // Runs after the unit of work has been disposed, so both caches are dropped only
                // after a committed save.
                ClearCache();
            }
        }
    }
}
