using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// Values 1 to 17 run without gaps, then jump to 31 to 38. Values 18 to 30 are unused, so any new
/// member must pick an explicit value.
/// </summary>
public enum ReasonTypeEnum
{
    /// <summary>
    /// 退菜原因
    /// </summary>
    [Description("退菜原因")]
    ReturnDish =1,
    /// <summary>
    /// 赠送原因
    /// </summary>
    [Description("赠送原因")]
    Present =2,
    /// <summary>
    /// 折扣原因
    /// </summary>
    [Description("折扣原因")]
    Discount = 3,

    /// <summary>
    /// 预订取消原因
    /// </summary>
    [Description("预订取消原因")]
    BookCancel = 4,

    /// <summary>
    /// 反结账原因
    /// </summary>
    [Description("反结账原因")]
    AntiPayment = 5,

    /// <summary>
    /// 变价原因
    /// </summary>
    [Description("变价原因")]
    ChangePrice = 6,

    /// <summary>
    /// 反日结，
    /// </summary>
    [Description("反日结原因")]
    AntiDaySettlement = 7,

    /// <summary>
    /// 会员余额调整，
    /// </summary>
    [Description("余额调整原因")]
    RechargeAdjust = 8,

    /// <summary>
    /// 会员卡状态调整，
    /// </summary>
    [Description("卡状态调整原因")]
    StatusAdjust = 9,

    /// <summary>
    /// 会员退卡
    /// </summary>
    [Description("退卡原因")]
    BackCard = 10,

    /// <summary>
    /// 会员退款
    /// </summary>
    [Description("退款原因")]
    Refundment = 11,

    /// <summary>
    /// 取消外卖
    /// </summary>
    [Description("取消外卖原因")]
    CancelTakeReason = 12,


    /// <summary>
    /// 拒收外卖
    /// </summary>
    [Description("拒收原因")]
    RejectReason = 13,

    /// <summary>
    /// 免单原因
    /// </summary>
    [Description("免单原因")]
    FreeOrder = 14,

    /// <summary>
    /// 作废原因
    /// </summary>
    [Description("作废原因")]
    CancelOrderReason = 15,

    /// <summary>
    /// 订单备注
    /// </summary>
    [Description("订单备注")]
    OrderRemark = 16,

    /// <summary>
    /// 修改服务费
    /// </summary>
    [Description("修改服务费原因")]
    ChangeServiceFeeReason = 17,

    /// <summary>
    /// 退单原因
    /// </summary>
    [Description("退单原因")]
    ReturnOrder =31,

    /// <summary>
    /// 盘点差异原因
    /// </summary>
    [Description("盘点差异原因")]
    CheckDiff = 32,

    /// <summary>
    /// 报损原因
    /// </summary>
    [Description("报损原因")]
    Lose = 33,

    /// <summary>
    /// 台桌备注
    /// </summary>
    [Description("桌台备注")]
    TableRemark = 34,

    /// <summary>
    /// 单品折扣理由
    /// </summary>
    [Description("单品折扣理由")]
    ItemDiscount =35,

    /// <summary>
    /// 整单折扣理由
    /// </summary>
    [Description("整单折扣理由")]
    OrderDiscount =36,

    /// <summary>
    /// 单品常用通知语
    /// </summary>
    [Description("常用单品通知")]
    ItemNotice =37,

    /// <summary>
    /// 订单常用通知语
    /// </summary>
    [Description("常用整单通知")]
    OrderNotice =38,


}
