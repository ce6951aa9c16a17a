using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 确认校验方式
/// </summary>
public enum CreditCheckType
{
    /// <summary>
    /// 密码
    /// </summary>
    [Description("密码")]
    Password = 1,

    /// <summary>
    /// 短信
    /// </summary>
    [Description("短信")]
    SMS = 2,
}
