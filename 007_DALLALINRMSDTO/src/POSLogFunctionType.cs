using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// pos日志功能类型
    /// </summary>
    public enum POSLogFunctionType
    {
        /// <summary>
        /// 开台
        /// </summary>
        [EnumDescription("开台")]
        Bill = 1,

        /// <summary>
        /// 点单
        /// </summary>
        [EnumDescription("点单")]
        Dish = 5,

        /// <summary>
        /// 结算
        /// </summary>
        [EnumDescription("结算")]
        Payment = 10,

        /// <summary>
        /// 外卖
        /// </summary>
        [EnumDescription("外卖")]
        TakeOut = 15,

        /// <summary>
        /// 沽清
        /// </summary>
        [EnumDescription("沽清")]
        SaleOut = 20,

        /// <summary>
        /// 日结
        /// </summary>
        [EnumDescription("日结")]
        Daysettlement = 25,

        /// <summary>
        /// 反结账
        /// </summary>
        [EnumDescription("反结账")]
        RePayment = 30,

        /// <summary>
        /// 交班
        /// </summary>
        [EnumDescription("交班")]
        ShiftExchange = 35,

        /// <summary>
        /// 预订
        /// </summary>
        [EnumDescription("预订")]
        Reservation = 40,

        /// <summary>
        /// 登录/登出
        /// </summary>
        [EnumDescription("登录/登出")]
        UserLoginout = 45,

        /// <summary>
        /// 其它
        /// </summary>
        [EnumDescription("其它")]
        Other = 50,
    }
}
