using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 订单交易记录状态
/// </summary>
public enum CreditOrderRecordStatus
{
    /// <summary>
    /// 挂账消费
    /// </summary>
    [Description("挂账消费")]
    Credit = 1,

    /// <summary>
    /// 撤销挂账
    /// </summary>
    [Description("撤销挂账")]
    Reverse = 2,
}
