/*
 * Caches ticket-out detail rows. On removal it also drops the assembled ticket view-model cache,
 * because those models embed these details.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 单据明细
    /// </summary>
    public class TicketOutDetailCache : BaseDefaultTableCache<BiTicketOutDetailInfo>
    {
        /// <summary>
        /// 移除相关缓存
        /// </summary>
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<TicketOutVModel>(onlyLocal);
        }
    }
}
