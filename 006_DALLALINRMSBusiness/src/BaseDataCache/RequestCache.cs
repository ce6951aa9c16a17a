
namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 要求信息
/// </summary>
public class RequestCache : BaseDefaultTableCache<BiRequestInfo>
{
}
