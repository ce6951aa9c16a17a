/*
 * Saves ShopConfig sync batches as BiShopConfigInfo rows through CreateOrUpdateAsync and can
 * delete all such rows. Each write path finishes by evicting the BiShopConfigInfo cache.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

/// <summary>
/// 门店套餐表
/// </summary>
[SyncDataHandle("ShopConfig")]
[SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.门店套餐)]
public class SyncShopConfigHandle : ISyncDataHandle
{

    /// <summary>
    /// The handler has no fields, and each call reaches the database through a new CommonBusiness.
    /// </summary>
    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb()
             .Deleteable<BiShopConfigInfo>()
             .ExecuteCommandAsync();
        this.ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiShopConfigInfo>();
    }

    public async Task SaveSyncData(object data)
    {
        // An empty batch, or a list of another type, leaves both the table and the cache
        // untouched.
        if (data is List<SyncShopConfigVModel> syncList && !syncList.IsNullOrEmpty())
        {
            var dataList = syncList.Select(t => t.CopyFrom<SyncShopConfigVModel, BiShopConfigInfo>()).ToList();

            await new CommonBusiness().CreateOrUpdateAsync<BiShopConfigInfo>(dataList);
            this.ClearCache();
        }
    }
}
