using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 会员余额账户类型
/// </summary>
public enum BalanceAccountType
{
    /// <summary>
    /// 余额
    /// </summary>
    [Description("本金")]
    SelfAccount = 1,
    /// <summary>
    /// 赠送
    /// </summary>
    [Description("赠送")]
    GiveAccount = 2,
    /// <summary>
    /// 冻结余额
    /// </summary>
    [Description("冻结本金")]
    FrozenSelfAccount = 3,
    /// <summary>
    /// 冻结赠送
    /// </summary>
    [Description("冻结赠送")]
    FrozenGiveAccount = 4,
}
