/*
 * Classifies SMS by contact group, send status, message type and category, with display
 * descriptions on most members. Contact groups run from 0 to 6 and message types from 0 to 11,
 * each type tied to a business event such as recharge, booking or credit repayment. The categories
 * alone carry no descriptions.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// 短信联系人群组类型
    /// </summary>
    public enum SmsContactGroupType
    {
        /// <summary>
        /// Value 0 is a named system group here, not an empty choice.
        /// </summary>
        [EnumDescription("系统群组")]
        None = 0,
        [EnumDescription("会员")]
        Member = 1,
        [EnumDescription("挂账客户")]
        CreditCustomer = 2,
        [EnumDescription("供应商")]
        Supplier = 3,
        [EnumDescription("员工")]
        Staff = 4,
        [EnumDescription("来电客户")]
        Caller = 5,
        [EnumDescription("预订客户")]
        BookCustomer = 6,
    }

    /// <summary>
    /// 短信发送状态
    /// </summary>
    public enum SmsSendStatusType
    {
        /// <summary>
        /// Numbering starts at 1, so a default 0 status matches no member.
        /// </summary>
        [EnumDescription("未发送")]
        NotSend = 1,
        [EnumDescription("发送成功")]
        Success = 2,
        [EnumDescription("发送失败")]
        Fail = 3,
    }

    /// <summary>
    /// 短信类型
    /// </summary>
    public enum SmsType
    {
        [EnumDescription("")]
        None = 0,
        [EnumDescription("普通短信")]
        Normal = 1,
        [EnumDescription("会员充值短信")]
        MemberRecharge = 2,
        [EnumDescription("会员消费短信")]
        MemberConsumption = 3,
        [EnumDescription("会员积分短信")]
        MemberScore = 4,
        [EnumDescription("预订短信")]
        Reservation = 5,
        [EnumDescription("预抵短信")]
        ReservationArrive = 6,
        [EnumDescription("挂账消费短信")]
        CreditConsumption = 7,
        [EnumDescription("挂账还款短信")]
        CreditRepayment = 8,
        [EnumDescription("营业短信")]
        DayBusiness = 9,
        [EnumDescription("来电短信")]
        Call = 10,
        /// <summary>
        /// Verification code message, value 11; it has no configured template.
        /// </summary>
        [EnumDescription("验证码短信")]
        VerificationCode = 11,
        /// <summary>
        /// Same as VerificationCode.
        /// </summary>
        Verification = VerificationCode,
    }

    /// <summary>
    /// Category values 1 to 3 carry no description attribute, unlike the other enums here.
    /// </summary>
    public enum SmsTypeCategory
    {
        Sms = 1,
        Variables = 2,
        BusinessAfter = 3,
    }
}
