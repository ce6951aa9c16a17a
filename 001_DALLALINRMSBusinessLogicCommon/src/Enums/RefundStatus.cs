namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单退款状态枚举
/// </summary>
public enum RefundStatus
{
    /// <summary>
    /// 退款单已创建（待审核，已提交请求）
    /// </summary>
    Start = 1,

    /// <summary>
    /// 退款请求失败
    /// </summary>
    Fail = 2,

    /// <summary>
    /// 退款请求成功
    /// </summary>
    Success = 3,
}
