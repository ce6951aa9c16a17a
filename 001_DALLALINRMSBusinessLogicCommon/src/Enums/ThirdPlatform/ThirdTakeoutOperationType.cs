using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 外卖操作类型
    /// </summary>
    public enum ThirdTakeoutOperationType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        [Description("未知")]
        Unknown = 0,

        /// <summary>
        /// 新订单创建
        /// </summary>
        [Description("创建订单")]
        CreateOrder = 1,

        /// <summary>
        /// 接单
        /// </summary>
        [Description("接单")]
        AcceptOrder = 2,

        /// <summary>
        /// 拒单
        /// </summary>
        [Description("拒单")]
        RejectOrder = 3,

        /// <summary>
        /// 开始制作
        /// </summary>
        [Description("开始制作")]
        StartCooking = 4,

        /// <summary>
        /// 制作完成
        /// </summary>
        [Description("制作完成")]
        CompleteCooking = 5,

        /// <summary>
        /// 确认出餐准备完成
        /// </summary>
        [Description("确认出餐")]
        ConfirmMealReady = 6,

        /// <summary>
        /// 开始配送
        /// </summary>
        [Description("开始配送")]
        StartDelivery = 7,

        /// <summary>
        /// 完成配送
        /// </summary>
        [Description("配送完成")]
        CompleteDelivery = 8,

        /// <summary>
        /// 取消订单
        /// </summary>
        [Description("取消订单")]
        CancelOrder = 9,

        /// <summary>
        /// 申请退单
        /// </summary>
        [Description("申请退款")]
        ApplyRefund = 10,


        /// <summary>
        /// 同意退单
        /// </summary>
        [Description("同意退单")]
        AgreeRefund = 11,


        /// <summary>
        /// 拒绝退单
        /// </summary>
        [Description("拒绝退单")]
        RejectRefund = 12,


        /// <summary>
        /// This value has no summary of its own; its label reads as cancelling a refund request.
        /// Codes run from 0 (unknown) to 15 without gaps.
        /// </summary>
        [Description("取消退款申请")]
        RefundCancel = 13,
         /// <summary>
        /// 退款完成
        /// </summary>
        [Description("退款完成")]
        RefundCompleted = 14,
        /// <summary>
        /// 订单完成
        /// </summary>
        [Description("订单完成")]
        OrderCompleted = 15

    }
}
