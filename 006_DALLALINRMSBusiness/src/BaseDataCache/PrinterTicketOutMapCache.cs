
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 打印机打印类型缓存
    /// </summary>
    public class PrinterTicketOutMapCache : BaseDefaultTableCache<BiPrinterTicketOutMapInfo>
    {
    }
}
