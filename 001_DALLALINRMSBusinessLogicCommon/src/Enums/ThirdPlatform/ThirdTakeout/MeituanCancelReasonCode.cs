/*
 * Lists cancellation reason codes for Meituan takeout orders, each member with an explicit integer
 * value and a Chinese Description text.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeout
{
    /// <summary>
    /// 取消原因码
    /// </summary>
    public enum MeituanCancelReasonCode
    {
        /// <summary>
        /// Values are explicit and grouped by thousands (1xxx, 2xxx), so keep them as given; an
        /// unlisted integer still casts to this type but matches no named member.
        /// </summary>
        [Description("超时未确认")]
        TimeoutConfirm = 1001,

        [Description("在线支付订单15分钟未支付")]
        UnpaidOver15Minutes = 1002,

        [Description("在线支付中取消")]
        CancelWhenPaying = 1101,

        [Description("商家确认前取消")]
        CancelBeforeConfirm = 1102,

        [Description("用户退款取消")]
        CancelByRefund = 1103,

        [Description("用户下错单")]
        CustomerWrongOrder = 1201,

        [Description("用户测试订单")]
        CustomerTest = 1202,

        [Description("重复订单")]
        DuplicateOrder = 1203,

        /// <summary>
        /// Same Description text as OtherReason (1301) and OtherReasonByApp (2007), so the
        /// description alone cannot tell these three codes apart.
        /// </summary>
        [Description("其他原因")]
        OtherReasonByCustomerService = 1204,

        [Description("其他原因")]
        OtherReason = 1301,

        [Description("商家超时接单")]
        TimeoutAccept = 2001,

        [Description("非顾客原因修改订单")]
        ModifyOrder = 2002,

        [Description("非顾客原因取消订单")]
        CancelOrder = 2003,

        [Description("配送延迟")]
        DeliveryDealy = 2004,

        [Description("售后投诉")]
        AfterSalesComplaint = 2005,

        [Description("用户要求取消")]
        UserRequestCancel = 2006,

        [Description("其他原因")]
        OtherReasonByApp = 2007,

        [Description("店铺太忙")]
        StoreBusy = 2008,

        [Description("菜品已售完")]
        ProductSaleout = 2009,

        [Description("地址无法配送")]
        AddressCannotDelivered = 2010,

        [Description("店铺已打烊")]
        StoreClose = 2011,

        [Description("联系不上用户")]
        UnableContactUser = 2012,

        /// <summary>
        /// Shares the Description text of DuplicateOrder (1203); only the numeric value
        /// distinguishes the two.
        /// </summary>
        [Description("重复订单")]
        DuplicateOrderByApp = 2013,

        [Description("配送员取餐慢")]
        DeliverymanPickupSlow = 2014,

        [Description("配送员送餐慢")]
        DeliverymanDeliveryingSlow = 2015,

        [Description("配送员丢餐、少餐、餐洒")]
        DeliverymanMealMissOrFewer = 2016,
    }
}
