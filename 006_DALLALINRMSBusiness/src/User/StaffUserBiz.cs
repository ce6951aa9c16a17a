using DALLALIN.RMS.DTO.API.Request;
using DALLALIN.RMS.Business.Infrastructure.DbUtil;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Extensions;
using DALLALIN.RMS.DTO.API.Response;
using System.Data.Common;

namespace DALLALIN.RMS.Business.User
{
    class StaffUserBiz
    {
        public StaffUserBiz()
        {
        }
    }
}
