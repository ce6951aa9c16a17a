/*
 * Assembles must order plan view models by pairing each currently valid plan with copies of its
 * detail rows, with the newest modification first. Validity is checked against the current time
 * only when this list is built.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Common;
using System.Collections.Generic;
using System.Linq;


namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 必点方案模型缓存
    /// </summary>
    public class MustOrderPlanVModelCache : BaseDefaultTableCache<MustOrderPlanVModel>
    {
        protected override List<MustOrderPlanVModel> QueryFromDb()
        {
            if (!DataCache.Instance.MustOrderPlans.IsNullOrEmpty() && !DataCache.Instance.MustOrderPlanDetails.IsNullOrEmpty())
            {
               // A plan is kept if IsAllDays is 1, or if IsAllDays is 0 and now lies within
               // ValidBeginDate..ValidEndDate inclusive. A plan whose end equals now is still
               // kept, and any other IsAllDays value excludes the plan.
               return DataCache.Instance.MustOrderPlans.Where(b => b.IsAllDays == 1 ||
                    (b.IsAllDays == 0 && b.ValidBeginDate <= RMSDateTime.Now && b.ValidEndDate >= RMSDateTime.Now))
                .Select(b => new MustOrderPlanVModel
                {
                    MustOrderPlan = b.CopyFrom<BmMustOrderPlanPublishedInfo, MustOrderPlanModel>(),
                    MustOrderPlanDetails = DataCache.Instance.MustOrderPlanDetails.Where(d => d.PlanId == b.PlanId)
                                                                                 .Select(d => d.CopyFrom<BmMustOrderPlanDetailPublishedInfo, MustOrderPlanDetailsModel>()).ToList()
                })
                .OrderByDescending(b => b.MustOrderPlan.ModifiedOn).ToList();
            }
            else
            {
                // If either plans or details are empty, this returns null rather than an empty
                // list, even when plans exist.
                return null;
            }
        }
    }
}
