/*
 * Notification kinds, grouped by thousands: 1000s new orders, 2000s failures or exceptions, 3000s
 * quota and expiry warnings.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.NotifyMsg;

/// <summary>
/// 消息通知类型
/// </summary>
public enum NotifyMsgType
{
    [Description("外卖订单")]
    TakeoutOrder = 1000,
    [Description("扫码点餐")]
    WctOrder = 1001,
    [Description("团购订单")]
    GroupOrder = 1002,

    /// <summary>
    /// 打印失败
    /// </summary>
    [Description("打印失败")]
    PrintError = 2000,

    /// <summary>
    /// Takeout cancellations sit in the 2000 block with the failures, not with takeout orders at
    /// 1000.
    /// </summary>
    [Description("外卖退单")]
    TakeoutCancel = 2001,

    [Description("重复支付")]
    DuplicatePay = 2002,

    [Description("退款失败")]
    RefundMoneyError = 2003,

    /// <summary>
    /// 门店过期告警
    /// </summary>
    [Description("门店过期告警")]
    ShopExpiredWarn = 3000,

    /// <summary>
    /// Quota warnings share the 3000 block with expiry warnings.
    /// </summary>
    [Description("短信数量额度告警")]
    SmsQuatoStockWarn = 3001,

    [Description("三方外卖额度告警")]
    ThridTakeoutQuatoStockWarn = 3002,
    /// <summary>
    /// 小程序增值模块到期告警
    /// </summary>
    [Description("小程序增值模块到期告警")]
    MiniAdvancedModuleExpiredWarn = 3003
}
