/*
 * Caches ticket-out rows. Removing this cache also removes the detail, takeout-detail and
 * assembled view-model caches, and the same onlyLocal flag is passed to each.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 单据信息
    /// </summary>
    public class TicketOutCache : BaseDefaultTableCache<BiTicketOutInfo>
    {

        /// <summary>
        /// 移除相关缓存
        /// </summary>
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<BiTicketOutDetailInfo>(onlyLocal);
            CacheManager.RemoveCache<TicketOutVModel>(onlyLocal);
            CacheManager.RemoveCache<BiTicketOutDetailTakeoutInfo>(onlyLocal);
        }
    }
}
