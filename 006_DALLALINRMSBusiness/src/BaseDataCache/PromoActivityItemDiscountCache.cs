/*
 * Produces the item-discount promotion list from DataCache's in-memory activities instead of the
 * database. When either MemPromoActivities or MemPromoActivityDishes is null or empty, null is
 * returned.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class PromoActivityItemDiscountCache : BaseDefaultTableCache<PromoActivityItemDiscountVModel>
    {
        protected override List<PromoActivityItemDiscountVModel> QueryFromDb()
        {
            if (!DataCache.Instance.MemPromoActivities.IsNullOrEmpty() && !DataCache.Instance.MemPromoActivityDishes.IsNullOrEmpty())
            {
                // Selects type 2001005 activities with ActivityStatus 1 and StatusCode 1 whose
                // date range includes RMSDateTime.Now at either boundary. Each is copied via
                // ObjectCopyUtil into PromoActivityModel inside a new view model. The most
                // recently modified come first, and the count is limited to 100.
                return DataCache.Instance.MemPromoActivities
                .Where(b => b.ActivityType == 2001005 && b.ActivityStatus == 1 && b.StatusCode == 1 && b.BeginDate <= RMSDateTime.Now && b.EndDate >= RMSDateTime.Now)
                .Select(b =>
                {
                    PromoActivityItemDiscountVModel pam = new PromoActivityItemDiscountVModel();
                    pam.Activity = ObjectCopyUtil.CopyFrom<DALLALIN.RMS.Models.Entitys.MemPromotionActivityInfo, PromoActivityModel>(b);
                    return pam;
                }).OrderByDescending(t => t.Activity.ModifiedOn).ToList().Take(100).ToList();
            }
            return null;
        }
    }
}
