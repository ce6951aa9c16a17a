/*
 * Deletes, loads and saves pre-order menu records through CommonBusiness. Each write opens a
 * context on the database client, takes the PreOrderMenu business lock, does its check and change,
 * and commits. Only after the context closes does it clear the cached PreOrderMenuVModel data, so
 * later reads rebuild it from the saved rows.
 */
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using SqlSugar;
using System;
using System.Threading.Tasks;
using static DALLALIN.RMS.Business.Dals.LockBusiness;
using static DALLALIN.RMS.Common.Configs.RMSConstConfig;

namespace DALLALIN.RMS.Business.Services
{
    public class PreOrderMenuService : BaseService
    {
        public async Task DeleteAsync(long selectedId)
        {
            var commonBusiness = new CommonBusiness();
            var db = commonBusiness.GetDb();
            // CreateContext is told whether the connection has no open transaction yet, so a new
            // transaction starts only when the caller has not already begun one.
            using (var context = db.CreateContext(db.Ado.IsNoTran()))
            {
                LockBusiness.LockForBusiness(db, LockBusiness.LockBusinessType.PreOrderMenu);
                await commonBusiness.DeleteByIdAsync<PosPreorderMenuInfo>(selectedId).ConfigureAwait(false);
                context.Commit();
            }
            // This runs after the using block, so the cache is cleared only once the delete has
            // committed; a thrown exception leaves the cache as it was.
            DataCache.Instance.RemoveCache<PreOrderMenuVModel>();
        }

        /// <summary>
        /// Returns the lookup task without awaiting it, so the caller awaits the record.
        /// </summary>
        public Task<PosPreorderMenuInfo> GetById(long selectedId)
        {
            var commonBusiness = new CommonBusiness();
            var entity = commonBusiness.GetByIdAsync<PosPreorderMenuInfo>(selectedId);

            return entity;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="model">实体类</param>
        public async Task SaveAsync(PosPreorderMenuInfo model)
        {
            if (model == null)
            {
                throw new MessageException("参数错误");
            }
            if (model.MenuName.IsNullOrWhiteSpace())
            {
                throw new MessageException("排菜单名称不能为空");
            }
            var commonBusiness = new CommonBusiness();
            var db = commonBusiness.GetDb();
            using (var context = db.CreateContext(db.Ado.IsNoTran()))
            {
                LockBusiness.LockForBusiness(db, LockBusiness.LockBusinessType.PreOrderMenu);
                // The name check skips the record's own Id, so saving a row under its current name
                // passes. For example, saving Id 42 as Lunch fails only if some other row, such as
                // Id 7, already has Lunch.
                var names = await commonBusiness.ExistsAsync<PosPreorderMenuInfo>(t => t.MenuName.Equals(model.MenuName) && t.Id != model.Id).ConfigureAwait(false);
                if (names)
                {
                    throw new MessageException($"排菜单名称[{model.MenuName}]已存在");
                }
                // Every save resets the record to enabled and not synced, and overwrites its shop,
                // brand and organization from the current shop configuration, whatever the caller
                // sent.
                model.StatusCode = RMSConstConfig.MagStatusCode.启用.ToInt();
                model.SyncStatus = RMSConstConfig.SyncStatus.未同步.ToInt();
                model.ShopCode = ShopConfig.Instance.ShopCode;
                model.ShopName = ShopConfig.Instance.ShopName;
                model.BrandId = ShopConfig.Instance.BrandId;
                model.OrgId = ShopConfig.Instance.OrgId;
                model.ModifiedOn = RMSDateTime.Now;
                // An Id of 0 marks a new record, which gets a creation time and a snowflake Id
                // before insert. Otherwise the row is updated and CreatedOn stays as the model
                // carries it.
                if (model.Id == 0)
                {
                    model.CreatedOn = RMSDateTime.Now;
                    model.Id = SnowFlakeUtil.GetId();
                    await commonBusiness.CreateAsync(model).ConfigureAwait(false);
                }
                else
                {
                    await commonBusiness.UpdateAsync(model).ConfigureAwait(false);
                }
                context.Commit();
            }

            DataCache.Instance.RemoveCache<PreOrderMenuVModel>();
        }
    }
}
