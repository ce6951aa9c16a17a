/*
 * Keeps the local payment account table in step with synced records, with a full wipe in DeleteAll
 * and an upsert in SaveSyncData. Both drop the payment account cache once the table has changed.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle {
    /// <summary>
    /// 支付账户同步
    /// </summary>
    [SyncDataHandle("PaymentAccount")]
    [SyncDataType(SyncDataType.BiPaymentAccount)]
    public class SyncPaymentAccountHandle : ISyncDataHandle {
        /// <summary>
        /// 删除
        /// </summary>
        public async Task DeleteAll() {
            var db = new CommonBusiness().GetDb();
            // 清空支付账户信息
            await db.Deleteable<BiPaymentAccountInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache() {
            DataCache.Instance.RemoveCache<BiPaymentAccountInfo>(false);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public async Task SaveSyncData(object data) {
            // Only a non-empty list of SyncPaymentAccountVModel is stored; anything else returns
            // with no change.
            if (data is not List<SyncPaymentAccountVModel> syncData || syncData.IsNullOrEmpty()) return;
            var dbBusiness = new CommonBusiness();
            // Each synced item is copied into a BiPaymentAccountInfo and saved by
            // create-or-update.
            await dbBusiness.CreateOrUpdateAsync(syncData.Select(b => ObjectCopyUtil.CopyFrom<SyncPaymentAccountVModel, BiPaymentAccountInfo>(b)).ToList());
            ClearCache();
        }
    }
}
