/*
 * Builds the cached list of special-price promotions from in-memory activity data. It keeps only
 * SpecialPrice activities that are enabled, have StatusCode 1, and whose date window includes
 * RMSDateTime.Now at query time. Each match is copied into a PromoActivityModel.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 特价活动
/// </summary>
public class PromoActivitySpecialCache: BaseDefaultTableCache<PromoActivitySpecialVModel>
{
    protected override List<PromoActivitySpecialVModel> QueryFromDb()
    {
        // Sorting newest first happens before the 100-item cap is applied.
        if(!DataCache.Instance.MemPromoActivities.IsNullOrEmpty() && !DataCache.Instance.MemPromoActivityDishes.IsNullOrEmpty())
        {
            return DataCache.Instance.MemPromoActivities.
                Where(b => b.ActivityType == (int)PromoActivityType.SpecialPrice && b.ActivityStatus == (int)PromoActivityState.Enable && b.StatusCode == 1 &&
                           b.BeginDate <= RMSDateTime.Now && b.EndDate >= RMSDateTime.Now)
                .Select(b => new PromoActivitySpecialVModel
                {
                    Activity = ObjectCopyUtil.CopyFrom<MemPromotionActivityInfo, PromoActivityModel>(b),
                })
                .OrderByDescending(t => t.Activity.ModifiedOn)
                .ToList()
                .Take(100) // 设置上限
                .ToList();
        }
        // Unlike the member-price and order-discount caches, this one yields an empty list instead
        // of null when source data is missing.
        return new List<PromoActivitySpecialVModel>();
    }
}
