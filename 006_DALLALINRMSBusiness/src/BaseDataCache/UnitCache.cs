
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 单位缓存
    /// </summary>
    public class UnitCache : BaseDefaultTableCache<BiUnitInfo>
    {
    }
}
