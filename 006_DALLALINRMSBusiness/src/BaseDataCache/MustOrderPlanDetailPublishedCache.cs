
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// Published must-order plan details, loaded with the default query.
    /// </summary>
    public class MustOrderPlanDetailPublishedCache : BaseDefaultTableCache<BmMustOrderPlanDetailPublishedInfo>
    {
    }
}
