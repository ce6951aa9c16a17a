using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 挂账交易类型
/// </summary>
public enum CreditTransactionType
{
    /// <summary>
    /// 全部
    /// </summary>
    [Description("全部")]
    All = 0,

    /// <summary>
    /// 挂账消费
    /// </summary>
    [Description("挂账消费")]
    Credit = 1,

    /// <summary>
    /// 挂账还款
    /// </summary>
    [Description("挂账还款")]
    Repayment = 2,

    /// <summary>
    /// 撤销挂账
    /// </summary>
    [Description("撤销挂账")]
    CreditReverse = 3,

    /// <summary>
    /// 撤销还款
    /// </summary>
    [Description("撤销还款")]
    RepaymentReverse = 4,
}
