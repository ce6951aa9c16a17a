
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 交接班班次缓存
    /// 缓存数据：当前门店该门店所属企业下交班班次
    /// </summary>
    public class HandoverShiftCache : BaseDefaultTableCache<BiHandoverShiftInfo>
    {
    }
}
