
namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 门店档案
/// </summary>
public class ShopArchiveCache : BaseDefaultTableCache<BiShopArchiveInfo>
{
}
