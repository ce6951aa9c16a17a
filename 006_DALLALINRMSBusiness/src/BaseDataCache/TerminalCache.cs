
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 机构终端集合
    /// </summary>
    public class TerminalCache : BaseDefaultTableCache<BiTerminalInfo>
    {
    }
}
