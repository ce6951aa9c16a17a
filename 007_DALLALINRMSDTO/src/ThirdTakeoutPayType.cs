using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// PayOnline follows implicitly and takes the value 2.
    /// </summary>
    public enum ThirdTakeoutPayType
    {
        /// <summary>
        /// 货到付款
        /// </summary>
        PayCOD = 1,
        /// <summary>
        /// 在线支付
        /// </summary>
        PayOnline
    }
}
