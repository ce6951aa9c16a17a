
namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 要求类型
/// </summary>
public class RequestTypeCache : BaseDefaultTableCache<BiRequestTypeInfo>
{
}
