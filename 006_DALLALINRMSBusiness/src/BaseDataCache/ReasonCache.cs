/*
 * Caches reason records, loading only rows with StatusCode 1 and IsEnable 1 through
 * CommonBusiness.Query.
 */
using DALLALIN.RMS.Business.Dals;

namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 原因配置缓存
/// </summary>
public class ReasonCache: BaseDefaultTableCache<BiReasonInfo>
{
    protected override List<BiReasonInfo> QueryFromDb()
    {
        return new CommonBusiness().Query<BiReasonInfo>(t => t.StatusCode == 1 && t.IsEnable == 1);
    }
}
