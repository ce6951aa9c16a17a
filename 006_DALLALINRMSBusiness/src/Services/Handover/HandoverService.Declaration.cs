using static DALLALIN.RMS.Models.Enums.NoteEnum;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.Handover
{
    /// <summary>
    /// 交接服务类
    /// </summary>
    public partial class HandoverService : BaseService
    {

    }
}
