using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 挂账消费短信用到的参数
    public class CreditConsumptionSmsDTO : BaseCreditSmsDTO
    {

    }
}
