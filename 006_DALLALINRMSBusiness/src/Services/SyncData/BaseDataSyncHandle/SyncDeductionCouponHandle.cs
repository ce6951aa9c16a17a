/*
 * Stores deduction coupons received from data sync into a coupon table and its dish-map table, or
 * wipes both tables. SaveSyncData upserts the coupons, deletes and then rewrites the dish rows of
 * those coupons, commits, and clears the cache. DeleteAll removes every row of both tables and
 * then clears the cache, so the next cached read comes from the database.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 数据同步-抵扣券数据处理
    /// </summary>
    [SyncDataHandle("DeductionCoupon")]
    [SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.DeductionCoupon)]
    public class SyncDeductionCouponHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            var db = new CommonBusiness().GetDb();

            //主表
            await db.Deleteable<MemDeductionCouponInfo>().ExecuteCommandAsync();

            //明细
            await db.Deleteable<MemDeductionCouponDishMapInfo>().ExecuteCommandAsync();

            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<MemDeductionCouponInfo>();
            DataCache.Instance.RemoveCache<MemDeductionCouponDishMapInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            // A payload that is not a SyncDeductionCouponVModel, or one with no Masters, leaves
            // the tables and the cache untouched.
            var synvModel = data as SyncDeductionCouponVModel;

            if (synvModel != null && synvModel is not null
                && !synvModel.Masters.IsNullOrEmpty())
            {
                var db = new CommonBusiness().GetDb();

                using (var deductionCouponTransaction = db.CreateContext(db.Ado.IsNoTran()))
                {
                    try
                    {
                        // Each coupon is copied into a MemDeductionCouponInfo; Storageable inserts
                        // new rows and updates existing ones.
                        await db.Storageable(synvModel.Masters.Select(b => ObjectCopyUtil.CopyFrom<SyncDeductionCouponDataModel, MemDeductionCouponInfo>(b)).ToList()).ExecuteCommandAsync();

                        var ids = synvModel.Masters.Select(b => b.DeductionCouponId).ToList();
                        // With coupon ids 5 and 9 the statement ends in IN (5,9), so only the dish
                        // rows of these coupons are removed before the new set is stored.
                        var delSql = $"\r\nDELETE FROM mem_deduction_coupon_dish_map WHERE deduction_coupon_id IN ({string.Join(",", ids)});\r\n";
                        await db.Ado.ExecuteCommandAsync(delSql);

                        // If Dishes is empty, the listed coupons are left with no dish rows.
                        if (!synvModel.Dishes.IsNullOrEmpty())
                        {
                            await db.Storageable(synvModel.Dishes.Select(b => ObjectCopyUtil.CopyFrom<SyncDeductionCouponDishDataModel, MemDeductionCouponDishMapInfo>(b)).ToList()).ExecuteCommandAsync();
                        }

                        deductionCouponTransaction.Commit();//提交事务
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("数据同步错误！", ex);
                        // Rethrown after logging, so Commit and ClearCache are not reached.
                        throw;
                    }
                }

                // Runs only after a successful commit and drops both cached lists.
                ClearCache();
                db = null;
            }
        }

    }
}
