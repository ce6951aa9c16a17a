namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// A password is checked for POS payment (1) or POS login (2). 0 names no scene.
/// </summary>
public enum MemberVerifyPwdScene
{
    /// <summary>
    /// pos支付
    /// </summary>
    PosConsume = 1,
    /// <summary>
    /// pos登录
    /// </summary>
    PosLogin = 2
}
