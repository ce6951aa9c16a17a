using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 会员积分调整，会员积分兑换短信用到的参数
    public class MemberScoreSmsDTO : BaseMemberSmsDTO
    {
    }
}
