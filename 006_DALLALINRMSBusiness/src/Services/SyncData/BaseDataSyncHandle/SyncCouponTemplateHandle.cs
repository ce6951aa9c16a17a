/*
 * Stores coupon templates received from data sync into a master table and its dish-map detail
 * table, and can also wipe both tables. SaveSyncData upserts the masters, replaces the dish rows
 * of those templates, commits, then clears the cache. DeleteAll deletes every row of both tables
 * and then clears the cache, so later cached reads load from the database again.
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
    /// 数据同步-优惠券模板数据处理
    /// </summary>
    [SyncDataHandle("CouponTemplates")]
    [SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.CouponTemplate)]
    public class SyncCouponTemplateHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            var db = new CommonBusiness().GetDb();

            //主表
            await db.Deleteable<MemCouponTemplateRecordInfo>().ExecuteCommandAsync();

            //明细
            await db.Deleteable<MemCouponTemplateDishMapInfo>().ExecuteCommandAsync();

            ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<MemCouponTemplateRecordInfo>();
            DataCache.Instance.RemoveCache<MemCouponTemplateDishMapInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            // A payload of any other type becomes null, and the method then does nothing; the same
            // happens when Masters is null or empty.
            var synvModel = data as SyncCouponTemplateVModel;

            if (synvModel != null && synvModel is not null
                && !synvModel.Masters.IsNullOrEmpty())
            {
                var db = new CommonBusiness().GetDb();
                using (var couponTemplateTransaction = db.CreateContext(db.Ado.IsNoTran()))
                {
                    try
                    {
                        // Storageable inserts templates whose key is not yet stored and updates
                        // those already present.
                        await db.Storageable(synvModel.Masters.Select(b => ObjectCopyUtil.CopyFrom<SyncCouponTemplateRecordDataModel, MemCouponTemplateRecordInfo>(b)).ToList()).ExecuteCommandAsync();

                        var ids = synvModel.Masters.Select(b => b.CouponTemplateRecordId).ToList();
                        // For masters with ids 3 and 7 this deletes rows WHERE
                        // coupon_template_record_id IN (3,7), so dish maps dropped upstream do not
                        // linger.
                        var delSql = @$"DELETE FROM mem_coupon_template_dish_map WHERE coupon_template_record_id IN ({string.Join(",", ids)})";
                        await db.Ado.ExecuteCommandAsync(delSql);

                        // With no DishDetails, the affected templates end up with no dish rows at
                        // all.
                        if (!synvModel.DishDetails.IsNullOrEmpty())
                        {
                            await db.Storageable(synvModel.DishDetails.Select(b => ObjectCopyUtil.CopyFrom<SyncCouponTemplateDetailDataModel, MemCouponTemplateDishMapInfo>(b)).ToList()).ExecuteCommandAsync();
                        }

                        couponTemplateTransaction.Commit();//提交事务
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("数据同步错误！", ex);
                        // Rethrowing skips Commit and the cache clearing below.
                        throw;
                    }
                }

                ClearCache();
                db = null;
            }
        }

    }
}
