/*
 * Declares an internal class StaffUserBiz whose only member is a public parameterless constructor.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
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
