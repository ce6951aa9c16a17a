/*
 * Handles shop-archive sync data by copying SyncShopArchiveVModel items into BiShopArchiveInfo
 * entities, passing them to CreateOrUpdateAsync and then evicting the BiShopArchiveInfo cache.
 * DeleteAll clears the table and the cache in the same way.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

/// <summary>
/// 门店档案
/// </summary>
[SyncDataHandle("ShopArchives")]
[SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.门店档案)]
public class SyncShopArchiveHandle : ISyncDataHandle
{

    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb()
             .Deleteable<BiShopArchiveInfo>()
             .ExecuteCommandAsync();
        this.ClearCache();
    }

    public async Task SaveSyncData(object data)
    {
        if (data is List<SyncShopArchiveVModel> syncList && !syncList.IsNullOrEmpty())
        {
            // Each incoming item is converted with CopyFrom, and ToList runs that mapping once,
            // before the write.
            var dataList = syncList.Select(t => t.CopyFrom<SyncShopArchiveVModel, BiShopArchiveInfo>()).ToList();

            await new CommonBusiness().CreateOrUpdateAsync<BiShopArchiveInfo>(dataList);
            // If the write throws, this step is skipped and the old cache stays in place.
            this.ClearCache();
        }
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiShopArchiveInfo>();
    }
}
