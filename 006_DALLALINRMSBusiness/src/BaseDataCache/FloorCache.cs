
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 门店楼层缓存
    /// 缓存数据：门店该企业下的所有楼层信息
    /// </summary>
    public class FloorCache : BaseDefaultTableCache<BiFloorInfo>
    {
    }
}
