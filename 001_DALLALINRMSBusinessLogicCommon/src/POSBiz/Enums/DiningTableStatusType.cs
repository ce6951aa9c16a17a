using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 桌态类型
    /// </summary>
    public enum DiningTableStatusType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        None = 0,
        /// <summary>
        /// 空台
        /// </summary>
        [Description("空台")]
        Empty = 1,

        /// <summary>
        /// 已下单
        /// </summary>
        [Description("已下单")]
        HasOrdered = 2,

        /// <summary>
        /// 预结
        /// </summary>
        [Description("预结")]
        Bill = 3,

        /// <summary>
        /// 待结账
        /// </summary>
        [Description("待结账")]
        WaitCheckout = 5,

        /// <summary>
        /// 脏台
        /// </summary>
        [Description("脏台")]
        CheckedOut = 4,

        /// <summary>
        /// 有预订
        /// </summary>
        [Description("有预订")]
        Reservation = 6,

        /// <summary>
        /// 是否未称重[冗余]
        /// </summary>
        [Description("未称重")]
        NotConfirmWeight = 8,

        /// <summary>
        /// 已称重
        /// </summary>
        [Description("已称重")]
        HasConfirmWeight = 9,

        /// <summary>
        /// 未下单[冗余]
        /// </summary>
        [Description("未下单")]
        HasShopCartItem = 10,

        /// <summary>
        /// 有等叫
        /// </summary>
        [Description("有等叫")]
        WaitCall = 11,

        /// <summary>
        /// 餐上齐
        /// </summary>
        [Description("餐上齐")]
        DishUpQi = 12,

        /// <summary>
        /// 部分付
        /// </summary>
        [Description("部分付")]
        PartialPayment = 13,

        /// <summary>
        /// 钱收齐
        /// </summary>
        [Description("钱收齐")]
        CollectAllMoney = 14,

        /// <summary>
        /// 有会员
        /// </summary>
        [Description("有会员")]
        IsMember = 15,


        /// <summary>
        /// 计时中
        /// </summary>
        [Description("计时中")]
        TimingProgress = 16,

        /// <summary>
        /// 已超时
        /// </summary>
        [Description("已超时")]
        Timeout = 17,
    }
}
