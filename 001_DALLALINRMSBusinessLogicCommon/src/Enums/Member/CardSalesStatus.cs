using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 卡销售状态
/// </summary>
public enum CardSalesStatus
{
    /// <summary>
    /// 待售
    /// </summary>
    [Description("待售")]
    SalePending = 1,

    /// <summary>
    /// 已售
    /// </summary>
    [Description("已售")]
    BeSold = 2,

    /// <summary>
    /// 已作废
    /// </summary>
    [Description("已作废")]
    Invalidated = 3,

    /// <summary>
    /// 已挂失
    /// </summary>
    [Description("已挂失")]
    Lost = 4

}
