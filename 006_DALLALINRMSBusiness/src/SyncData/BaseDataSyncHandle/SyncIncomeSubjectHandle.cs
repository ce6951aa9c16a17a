/*
 * Syncs income subject records into BiIncomeSubjectInfo. SaveSyncData copies each incoming view
 * model into an entity and creates or updates it, while DeleteAll empties the table. Both then
 * drop the cached copy so later reads load from the database again.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using SqlSugar;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

[SyncDataHandle("IncomeSubject")]
[SyncDataType(DALLALIN.RMS.BusinessLogicCommon.SyncData.SyncDataType.IncomeSubject)]
public class SyncIncomeSubjectHandle : ISyncDataHandle
{
    public async Task DeleteAll()
    {
        SqlSugarClient sugarClient = new CommonBusiness().GetDb();

        await sugarClient.Deleteable<BiIncomeSubjectInfo>().ExecuteCommandAsync();

        // 移除所有缓存
        ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiIncomeSubjectInfo>(false);

    }

    public async Task SaveSyncData(object data)
    {
        List<SyncIncomeSubjectVModel> items = data as List<SyncIncomeSubjectVModel>;
        // If the payload is not this list type, or the list is empty, the method returns without
        // touching the database or the cache.
        if (items is null || items.IsNullOrEmpty()) return;
        var models = items.Select(c => c.CopyFrom<BiIncomeSubjectInfo>())
            .ToList();
        var bll = new CommonBusiness();
        await bll.CreateOrUpdateAsync<BiIncomeSubjectInfo>(models);
        // 移除所有缓存
        ClearCache();
    }
}
