using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 在线支付状态(客户端使用)
    /// </summary>
    public enum OnlinePayStatus
    {
        /// <summary>
        /// 无需支付
        /// </summary>
        [EnumDescription("不需要支付")]
        NotNeedPay = -1,

        /// <summary>
        /// 正在支付
        /// </summary>
        [EnumDescription("正在支付")]
        On = 0,

        /// <summary>
        /// 支付成功
        /// </summary>
        [EnumDescription("支付成功")]
        Done
    }
}
