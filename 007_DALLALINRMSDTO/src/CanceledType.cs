using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Normal is zero and has no caption, unlike the cancel reasons.
    /// </summary>
    public enum CanceledType
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 用户取消
        /// </summary>
        [EnumDescription("用户取消")]
        CustomerCanceled = 1,

        /// <summary>
        /// 商家取消
        /// </summary>
        [EnumDescription("商家取消")]
        MerchantCanceled = 2,

        /// <summary>
        /// 过期取消
        /// </summary>
        [EnumDescription("过期取消")]
        SystemCanceled = 3
    }
}
