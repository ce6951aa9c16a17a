using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
// 预定短信用到的参数
    public class ReservationSmsDTO : BaseReservationSmsDTO
    {
    }
}
