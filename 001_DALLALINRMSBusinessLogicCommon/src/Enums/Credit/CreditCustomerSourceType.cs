using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 客户来源类型
/// </summary>
public enum CreditCustomerSourceType
{
    /// <summary>
    /// 全部
    /// </summary>
    [Description("全部")]
    All = 0,

    /// <summary>
    /// 门店自建
    /// </summary>
    [Description("门店自建")]
    Shop = 1,
}
