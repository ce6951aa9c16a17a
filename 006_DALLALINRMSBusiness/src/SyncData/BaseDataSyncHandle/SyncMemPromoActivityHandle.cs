/*
 * Syncs promotion activities and their dish maps. SaveSyncData upserts the master rows, deletes
 * the existing map rows for those activity ids, and stores the incoming maps in a single unit of
 * work, then clears both caches. DeleteAll empties both tables. Map rows of activities that are
 * not in the payload are left alone.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

[SyncDataHandle("MemPromoActivity")]
[SyncDataType(DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.PromotionActivity)]
public class SyncMemPromoActivityHandle : ISyncDataHandle
{
    public async Task DeleteAll()
    {
        SqlSugarClient sugarClient = new CommonBusiness().GetDb();
        await sugarClient.Deleteable<MemPromotionActivityInfo>().ExecuteCommandAsync();
        await sugarClient.Deleteable<MemPromotionActivityDishMapInfo>().ExecuteCommandAsync();
        // 移除所有缓存
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<MemPromotionActivityInfo>(false);
        DataCache.Instance.RemoveCache<MemPromotionActivityDishMapInfo>(false);
    }

    public async Task SaveSyncData(object data)
    {
        SyncMemPromoActivityVModel model = data as SyncMemPromoActivityVModel;
        // A payload with no masters returns early, so maps sent without masters are never saved.
        if (model == null || model is null || model.Masters.IsNullOrEmpty()) return;

        SqlSugarClient db = new CommonBusiness().GetDb();

        //同步时直接覆盖
        using (SugarUnitOfWork uow = db.CreateContext(db.Ado.IsNoTran()))
        {
            try
            {
                // Storageable inserts or updates each row, depending on whether its key already
                // exists.
                await db.Storageable(
                    model.Masters
                    .Select(c => c.CopyFrom<MemPromotionActivityInfo>())
                    .ToList()
                ).ExecuteCommandAsync();


                //先删明细表中ID对应的数据
                List<long> activityIds = model.Masters.Select(c => c.ActivityId).ToList();

                // With ids 5 and 9 this becomes IN (5,9). The list is never empty here, because
                // Masters was checked above.
                string deleteSql = $"DELETE FROM mem_promotion_activity_dish_map WHERE activity_id IN ({string.Join(",", activityIds)})";
                await db.Ado.ExecuteCommandAsync(deleteSql);

                // An activity sent with no maps ends up with no map rows, because its old rows
                // were already deleted.
                if (!model.Maps.IsNullOrEmpty())
                {
                    await db.Storageable(
                        model.Maps
                        .Select(c => c.CopyFrom<MemPromotionActivityDishMapInfo>())
                        .ToList()
                        ).ExecuteCommandAsync();
                }

                uow.Commit();
            }
            catch (Exception ex)
            {
                LogUtil.Error("数据同步错误！", ex);
                // Rethrowing skips Commit and the cache clear below, so the cached data stays as
                // it was on failure.
                throw;
            }
        }
        //移除所有缓存
        ClearCache();
    }
}
