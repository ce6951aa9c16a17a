/*
 * Stores synced handover shift settings locally: SaveSyncData copies each incoming item to an
 * entity and creates or updates the rows, DeleteAll empties the table, and both then drop the
 * cached entries.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 交接班配置
    /// </summary>
    [SyncDataHandle("HandoverShift")]
    [SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.HANDOVER_SHIFT)]
    public class SyncHandoverShiftHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            var db = new CommonBusiness().GetDb();
            await db.Deleteable<BiHandoverShiftInfo>().ExecuteCommandAsync();
            this.ClearCache();
        }

        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BiHandoverShiftInfo>();
        }

        public async Task SaveSyncData(object data)
        {
            // Only a non-empty list of the sync model is saved; anything else is ignored.
            if (!(data is List<SyncHandoverShiftVModel> vm) || vm == null || vm.IsNullOrEmpty()) return;
            await new CommonBusiness().CreateOrUpdateAsync(vm.Select(a => ObjectCopyUtil.CopyFrom<SyncHandoverShiftVModel, BiHandoverShiftInfo>(a)).ToList());
            // The cache is dropped after the write so later reads pick up the new settings.
            this.ClearCache();
        }
    }
}
