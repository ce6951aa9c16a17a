/*
 * Turns synced role records into BiRoleInfo rows, saves them and can also empty the table. After
 * any write, it evicts the BiRoleInfo cache so later reads do not see stale roles.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;

/// <summary>
/// 角色信息
/// </summary>
[SyncDataHandle("Role")]
[SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.角色信息)]
public class SyncRoleHandle : ISyncDataHandle
{

    public async Task DeleteAll()
    {
        // Deletes every BiRoleInfo row, because no filter is applied.
        await new CommonBusiness().GetDb()
             .Deleteable<BiRoleInfo>()
             .ExecuteCommandAsync();
        this.ClearCache();
    }

    public void ClearCache()
    {
        DataCache.Instance.RemoveCache<BiRoleInfo>();
    }

    public async Task SaveSyncData(object data)
    {
        // Null, an empty list or any object that is not a List<SyncRoleVModel> is ignored, with no
        // error.
        if (data is List<SyncRoleVModel> syncList && !syncList.IsNullOrEmpty())
        {
            var dataList = syncList.Select(t => t.CopyFrom<SyncRoleVModel, BiRoleInfo>()).ToList();

            await new CommonBusiness().CreateOrUpdateAsync<BiRoleInfo>(dataList);
            this.ClearCache();
        }
    }
}
