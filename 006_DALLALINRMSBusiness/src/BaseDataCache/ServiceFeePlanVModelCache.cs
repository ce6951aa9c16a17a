/*
 * Combines the in-memory published fee plans and their detail rows into one view model per enabled
 * plan, ordered newest ModifiedOn first.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 服务费计算下发方案
/// </summary>
public class ServiceFeePlanVModelCache: BaseDefaultTableCache<ServiceFeePlanVModel>
{
    /// <summary>
    /// 从db中获取数据
    /// </summary>
    /// <returns></returns>
    protected override List<ServiceFeePlanVModel> QueryFromDb()
    {
        // Returns null when no plans are loaded.
        if(DataCache.Instance.ServiceFeePlans.IsNullOrEmpty()) return null;
        return DataCache.Instance.ServiceFeePlans.Where(b => b.IsEnable == 1).Select(b =>
        {
            // Details are matched by PlanId, so a plan with three detail rows gets three copied
            // detail models, and a plan with none gets an empty list.
            return new ServiceFeePlanVModel
            {
                ServiceFeePlan = ObjectCopyUtil.CopyFrom<BmServiceFeePlanPublishedInfo, ServiceFeePlanModel>(b),
                ServiceFeePlanDetails = DataCache.Instance.ServiceFeePlanDetails.Where(t =>t.PlanId == b.PlanId).Select(t => ObjectCopyUtil.CopyFrom<BmServiceFeePlanDetailPublishedInfo, ServiceFeePlanDetailsModel>(t)).ToList()
            };
        }).OrderByDescending(t => t.ServiceFeePlan.ModifiedOn).ToList();
    }
}
