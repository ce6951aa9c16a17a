using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 挂账还款短信用到的参数
    public class CreditRepaymentSmsDTO : BaseCreditSmsDTO
    {
    }
}
