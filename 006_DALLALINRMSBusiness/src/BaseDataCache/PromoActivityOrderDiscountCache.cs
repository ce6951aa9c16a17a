/*
 * Builds the cached list of order-discount promotions from in-memory activity data. It keeps only
 * OrderDiscount activities that are enabled, have StatusCode 1, and whose begin and end dates
 * include RMSDateTime.Now at query time. Each match is copied into a PromoActivityModel.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 订单折扣活动
/// </summary>
public class PromoActivityOrderDiscountCache: BaseDefaultTableCache<PromoActivityOrderDiscountVModel>
{
    protected override List<PromoActivityOrderDiscountVModel> QueryFromDb()
    {
        // Returns null unless both the activity list and the activity dish list hold data.
        if(!DataCache.Instance.MemPromoActivities.IsNullOrEmpty() && !DataCache.Instance.MemPromoActivityDishes.IsNullOrEmpty())
        {
            // Sorting newest ModifiedOn first happens before Take(100), so 120 matches leave the
            // 100 most recently modified.
            return DataCache.Instance.MemPromoActivities.
                Where(b => b.ActivityType == (int)PromoActivityType.OrderDiscount && b.ActivityStatus == (int)PromoActivityState.Enable && b.StatusCode == 1 &&
                           b.BeginDate <= RMSDateTime.Now && b.EndDate >= RMSDateTime.Now)
                .Select(b => new PromoActivityOrderDiscountVModel
                {
                    Activity = ObjectCopyUtil.CopyFrom<MemPromotionActivityInfo, PromoActivityModel>(b),
                })
                .OrderByDescending(t => t.Activity.ModifiedOn)
                .ToList()
                .Take(100) // 设置上限
                .ToList();
        }
        return null;
    }
}
