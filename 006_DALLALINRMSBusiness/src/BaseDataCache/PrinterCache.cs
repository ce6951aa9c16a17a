
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 打印机缓存
    /// </summary>
    public class PrinterCache : BaseDefaultTableCache<BiPrinterInfo>
    {
    }
}
