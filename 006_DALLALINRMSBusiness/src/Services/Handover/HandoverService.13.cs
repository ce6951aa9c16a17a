using DALLALIN.RMS.Business.Apis.Handover;
using DALLALIN.RMS.Models.ParamModel.Handover;
using static DALLALIN.RMS.Models.Enums.NoteEnum;
using DALLALIN.RMS.Models.ResponseModel.Handover;
using DALLALIN.RMS.Models.Entitys;
using DALLALIN.RMS.Models.Data;
using DALLALIN.RMS.Models.ViewModels.Handover;
using SqlSugar;
using DALLALIN.RMS.DBConn;

namespace DALLALIN.RMS.Business.Services.Handover
{
    /// <summary>
    /// 交接服务类
    /// </summary>
    public partial class HandoverService : BaseService
    {

    }
}
