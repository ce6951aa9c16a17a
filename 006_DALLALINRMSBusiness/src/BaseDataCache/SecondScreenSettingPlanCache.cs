
namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 次屏广告菜品计划
/// </summary>
public class SecondScreenSettingPlanCache : BaseDefaultTableCache<BiSecondScreenSettingPlanInfo>
{

}
