using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 客户类型
/// </summary>
public enum CreditCustomerType
{
    /// <summary>
    /// 全部
    /// </summary>
    [Description("全部")]
    All = 0,

    /// <summary>
    /// 个人
    /// </summary>
    [Description("个人")]
    Person = 1,

    /// <summary>
    /// 企业
    /// </summary>
    [Description("企业")]
    Company = 2,
}
