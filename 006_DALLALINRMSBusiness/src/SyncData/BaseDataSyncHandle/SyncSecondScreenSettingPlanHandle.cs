/*
 * Handles second-screen plan sync data. A batch of SyncSecondScreenSettingPlanVModel items is
 * copied into BiSecondScreenSettingPlanInfo entities and written through CommonBusiness, while
 * DeleteAll empties the table. Both paths end by evicting the matching cache entry.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

/// <summary>
/// 副屏配置-计划
/// </summary>
[SyncDataHandle("SecondScreenSettingPlan")]
[SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.副屏配置_计划)]
public class SyncSecondScreenSettingPlanHandle : ISyncDataHandle
{

    public async Task DeleteAll()
    {
        await new CommonBusiness().GetDb()
             .Deleteable<BiSecondScreenSettingPlanInfo>()
             .ExecuteCommandAsync();
        // This runs only after the delete has been awaited, so the cache is dropped once the rows
        // are gone.
        this.ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiSecondScreenSettingPlanInfo>();
    }

    public async Task SaveSyncData(object data)
    {
        // A list of the wrong type, or an empty one, skips both the write and the cache eviction.
        if (data is List<SyncSecondScreenSettingPlanVModel> syncList && !syncList.IsNullOrEmpty())
        {
            var dataList = syncList.Select(t => t.CopyFrom<SyncSecondScreenSettingPlanVModel, BiSecondScreenSettingPlanInfo>()).ToList();

            await new CommonBusiness().CreateOrUpdateAsync<BiSecondScreenSettingPlanInfo>(dataList);
            this.ClearCache();
        }
    }
}
