/*
 * Caches published service fee plan rows; clearing its related caches also removes the
 * ServiceFeePlanVModel cache, using the same onlyLocal scope.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 服务费计算下发方案
/// </summary>
public class ServiceFeePlanPublishedCache: BaseDefaultTableCache<BmServiceFeePlanPublishedInfo>
{
    /// <summary>
    /// 移除关联缓存
    /// </summary>
    protected override void RemoveRelatedCache(bool onlyLocal)
    {
        CacheManager.RemoveCache<ServiceFeePlanVModel>(onlyLocal);
    }
}
