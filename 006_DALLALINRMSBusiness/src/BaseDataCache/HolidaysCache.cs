
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 节假日设置缓存
    /// 缓存数据：门店所属企业所设定的节假日信息
    /// </summary>
    public class HolidaysCache : BaseDefaultTableCache<BiHolidaysInfo>
    {
    }
}
