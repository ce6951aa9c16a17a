using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 会员充值短信用到的参数
    public class MemberRechargeSmsDTO : BaseMemberSmsDTO
    {
    }
}
