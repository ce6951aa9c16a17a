/*
 * Receives synced card-type consume rules and stores them with their dish mappings in one
 * transaction, or wipes both tables. SaveSyncData upserts the rule rows, deletes every dish
 * mapping of those rules, then inserts the incoming mappings, so each rule's mapping set is
 * replaced as a whole. Both SaveSyncData and DeleteAll end by dropping the two cached tables.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using SqlSugar;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    [SyncDataHandle("CardTypeConsumeRule")]
    [SyncDataType(SyncDataType.CardTypeConsumeRule)]
    public class SyncCardTypeConsumeRuleHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            var db = new CommonBusiness().GetDb();
            await db.Deleteable<MemCardTypeConsumeRuleInfo>().ExecuteCommandAsync();
            await db.Deleteable<MemCardTypeConsumeRuleDishMapInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<MemCardTypeConsumeRuleInfo>(false);
            DataCache.Instance.RemoveCache<MemCardTypeConsumeRuleDishMapInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // A payload of any other type, or one with no rules, leaves tables and cache
            // untouched.
            var ruleViewModel=data as SyncCardTypeConsumeRuleVModel;
            if (ruleViewModel == null)
                return;
            if(ruleViewModel.Masters.IsNullOrEmpty())
                return;
            var db = new CommonBusiness().GetDb();
            //事务
            using (var tran = db.CreateContext(db.Ado.IsNoTran()))
            {
                try
                {
                    // Rule rows are inserted or updated by key, copied field by field from the
                    // sync models.
                    await db.Storageable<MemCardTypeConsumeRuleInfo>(ruleViewModel.Masters.Select(p => ObjectCopyUtil.CopyFrom<SyncCardTypeConsumeRuleDataModel, MemCardTypeConsumeRuleInfo>(p)).ToList()).ExecuteCommandAsync();
                    //先删除，后新增，策略明细永远是全量
                    List<long> ruleIdList = ruleViewModel.Masters.Select(p => p.Id).ToList();
                    // Masters is non-empty here, so the IN list is never empty; for rule ids 5 and
                    // 9 it becomes IN (5,9).
                    string clearDetailSql=@$"DELETE FROM mem_card_type_consume_rule_dish_map WHERE consume_rule_id IN ({string.Join(",",ruleIdList)})";
                    await db.Ado.ExecuteCommandAsync(clearDetailSql);
                    //插入
                    if (!ruleViewModel.DishDetails.IsNullOrEmpty())
                    {
                        // With no incoming details the rules simply end up with no dish mappings.
                        await db.Storageable<MemCardTypeConsumeRuleDishMapInfo>(ruleViewModel.DishDetails.Select(p => ObjectCopyUtil.CopyFrom<SyncCardTypeConsumeRuleDishMapDataModel, MemCardTypeConsumeRuleDishMapInfo>(p)).ToList()).ExecuteCommandAsync();
                    }
                    // Commit is reached only after the upsert, delete and insert all succeed.
                    tran.Commit();
                }
                catch (Exception e)
                {
                    LogUtil.Error("数据同步错误！",e);
                    // Rethrowing skips ClearCache, so the cache is dropped only after a successful
                    // save.
                    throw;
                }
            }
            ClearCache();
        }
    }
}
