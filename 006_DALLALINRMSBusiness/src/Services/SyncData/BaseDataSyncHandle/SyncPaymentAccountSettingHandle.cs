/*
 * Applies synced payment account settings to three tables. Master settings are stored first. Floor
 * and terminal rows for the same setting ids are then deleted, and the new floor and terminal
 * mappings are stored, all in one unit of work. The cached copies of all three tables are dropped
 * afterwards. DeleteAll empties every table and its cache.
 */
using System.Linq.Expressions;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 支付宝/微信支付参数配置
    /// </summary>
    [SyncDataHandle("PayAccountSetting")]
    [SyncDataType(SyncDataType.PayAccountSetting)]
    public class SyncPaymentAccountSettingHandle : ISyncDataHandle
    {
        /// <summary>
        /// Clears the cache after the deletes so later reads reload the now-empty tables instead of
        /// serving removed rows.
        /// </summary>
        public async Task DeleteAll()
        {
                var db = new CommonBusiness().GetDb();
                await db.Deleteable<BiPaymentAccountOrgSettingInfo>().ExecuteCommandAsync();
                await db.Deleteable<BiPaymentAccountOrgSettingFloorInfo>().ExecuteCommandAsync();
                await db.Deleteable<BiPaymentAccountOrgSettingTerminalInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiPaymentAccountOrgSettingInfo>(false);
            DataCache.Instance.RemoveCache<BiPaymentAccountOrgSettingFloorInfo>(false);
            DataCache.Instance.RemoveCache<BiPaymentAccountOrgSettingTerminalInfo>(false);
        }

        public async Task SaveSyncData(object data)
        {
            // Input of another type, or a model with no masters, causes no write at all, even if
            // floor or device maps are present.
            if (data is SyncPaymentAccountSettingVModel model && model != null && !model.Masters.IsNullOrEmpty())
            {
                var BiApp = new CommonBusiness().GetDb();
                // The writes below are grouped in this unit of work, and Commit is reached only if
                // every one of them succeeds.
                using (var uow = BiApp.CreateContext(BiApp.Ado.IsNoTran()))
                {
                    try
                    {
                        //插入
                        await BiApp.Storageable(model.Masters.Select(b => b.CopyFrom<BiPaymentAccountOrgSettingInfo>()).ToList()).ExecuteCommandAsync();
                        // These ids fill both IN lists; for example, ids 3 and 7 give "IN (3,7)".
                        // The old mappings are removed before the new ones are stored, so mappings
                        // dropped upstream do not linger.
                        var settingIds = model.Masters.Select(b => b.SettingId).ToList();
                        //删除旧的数据
                        var sql = $"DELETE FROM bi_payment_account_org_setting_floor WHERE setting_id IN ({string.Join(",", settingIds)});\r\nDELETE FROM bi_payment_account_org_setting_terminal WHERE setting_id IN ({string.Join(",", settingIds)});\r\n";
                        await BiApp.Ado.ExecuteCommandAsync(sql);

                        // Both maps are optional; when one is empty, its setting ids end up with
                        // no rows in that table, because of the delete above.
                        if (!model.FloorMap.IsNullOrEmpty())
                        {
                            await BiApp.Storageable(model.FloorMap.Select(b => b.CopyFrom<BiPaymentAccountOrgSettingFloorInfo>()).ToList()).ExecuteCommandAsync();
                        }
                        if (!model.DeviceMap.IsNullOrEmpty())
                        {
                            await BiApp.Storageable(model.DeviceMap.Select(b => b.CopyFrom<BiPaymentAccountOrgSettingTerminalInfo>()).ToList()).ExecuteCommandAsync();
                        }
                        uow.Commit();
                    }
                    catch (Exception e)
                    {
                        // The exception is rethrown after logging, so the caller sees the failure
                        // and the cache is not cleared.
                        LogUtil.Error($"数据同步错误！", e);
                        throw;
                    }
                }
                ClearCache();
            }
        }
    }
}
