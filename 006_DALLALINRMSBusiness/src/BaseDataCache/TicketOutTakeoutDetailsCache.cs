
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 单据外带信息
    /// </summary>
    public class TicketOutTakeoutDetailsCache : BaseDefaultTableCache<BiTicketOutDetailTakeoutInfo>
    {
    }
}
