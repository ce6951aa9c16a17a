using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 会员卡抵扣顺序
/// </summary>
public enum MemCardDeductionOrder
{
    /// <summary>
    /// 无限制
    /// </summary>
    None = 0,
    /// <summary>
    /// 先扣本金
    /// </summary>
    [Description("先扣本金余额")]
    SelfBalanceFirst = 1,
    /// <summary>
    /// 按比例扣本金和赠送
    /// </summary>
    [Description("按比例本金和赠送")]
    EqualProportion = 2,
    /// <summary>
    /// GiveBalanceFirst (3) is the reverse of SelfBalanceFirst (1). None = 0 means no ordering
    /// rule.
    /// </summary>
    [Description("先扣赠送金额")]
    GiveBalanceFirst = 3
}
