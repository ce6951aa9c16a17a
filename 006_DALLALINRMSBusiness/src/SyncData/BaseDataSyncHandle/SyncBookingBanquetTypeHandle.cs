/*
 * Syncs banquet booking type rows: DeleteAll removes every BoBookingBanquetTypeInfo row, and
 * SaveSyncData converts an incoming list of view models into that entity and passes them to
 * CreateOrUpdateAsync. Both paths end by calling ClearCache, so the cached copy of the entity is
 * dropped only after the database work has finished.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    /// <summary>
    /// 预定宴会类型
    /// </summary>
    [SyncDataHandle("BookingBanquetType")]
    [SyncDataType(BusinessLogicCommon.SyncData.SyncDataType.BookingBanquetType)]
    public class SyncBookingBanquetTypeHandle : ISyncDataHandle
    {
        public async Task DeleteAll()
        {
            await new CommonBusiness().GetDb().Deleteable<BoBookingBanquetTypeInfo>().ExecuteCommandAsync();
            // Called after the awaited delete, so the cache is not rebuilt from rows the delete
            // has not yet removed.
            ClearCache();
        }

        public async Task SaveSyncData(object data)
        {
            // Input of any other type, a null, or an empty list is ignored without error and
            // leaves the cache untouched.
            if (data is List<SyncBookingBanquetTypeVModel> villageDataModel && villageDataModel?.IsNullOrEmpty() == false)
            {
                CommonBusiness business = new CommonBusiness();
                // Each view model is converted through ObjectCopyUtil, and the whole list goes to
                // CreateOrUpdateAsync in a single call.
                await business.CreateOrUpdateAsync(villageDataModel.Select(b => ObjectCopyUtil.CopyFrom<SyncBookingBanquetTypeVModel, BoBookingBanquetTypeInfo>(b)).ToList());
                ClearCache();
            }
        }
        /// <summary>
        /// 清除缓存
        /// </summary>
        public void ClearCache()
        {
            DataCache.Instance.RemoveCache<BoBookingBanquetTypeInfo>(false);
        }
    }
}
