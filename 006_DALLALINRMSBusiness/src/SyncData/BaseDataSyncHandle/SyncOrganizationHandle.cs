/*
 * Keeps the local organization table in step with synced organization records. When the record for
 * this shop's own OrgId has a name, that name is also stored as the shop_name system setting. Each
 * write path ends by dropping the organization cache.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle {
    /// <summary>
    /// 组织机构同步
    /// </summary>
    [SyncDataHandle("Organization")]
    [SyncDataType(SyncDataType.BiOrganization)]
    public class SyncOrganizationHandle : ISyncDataHandle {
        /// <summary>
        /// 删除
        /// </summary>
        public async Task DeleteAll() {
            var db = new CommonBusiness().GetDb();
            // 清空组织机构信息
            await db.Deleteable<BiOrganizationInfo>().ExecuteCommandAsync();
            ClearCache();
        }

        public void ClearCache() {
            DataCache.Instance.RemoveCache<BiOrganizationInfo>(false);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public async Task SaveSyncData(object data) {
            // Input of any other type, or an empty list, changes nothing.
            if (data is not List<SyncOrganizationVModel> syncData || syncData.IsNullOrEmpty()) return;
            var dbBusiness = new CommonBusiness();
            await dbBusiness.CreateOrUpdateAsync(syncData.Select(b => ObjectCopyUtil.CopyFrom<SyncOrganizationVModel, BiOrganizationInfo>(b)).ToList());

            // Only the record matching this shop's configured OrgId matters here. A blank name
            // leaves the stored shop_name as it was.
            var model = syncData.Find(b => b.OrganizationId == ShopConfig.Instance.OrgId);
            if (model != null && !model.OrganizationName.IsNullOrWhiteSpace()) {
                ShopConfig.Instance.SaveSystemConfig(new SystemConfigInfo {
                    Key = "shop_name",
                    Value = model.OrganizationName
                });
            }

            // Runs after both the upsert and the config save, so later reads reload fresh rows.
            ClearCache();
        }
    }
}
