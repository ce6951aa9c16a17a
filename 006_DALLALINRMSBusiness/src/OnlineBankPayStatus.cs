namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 线上虚拟支付数据访问类
    /// 虚拟支付
    /// </summary> 
    public enum OnlineBankPayStatus
    {
        /// <summary>
        /// 支付中
        /// </summary>
        Paying = 1,

        /// <summary>
        /// 支付失败
        /// </summary>
        Fail = 2,

        /// <summary>
        /// 支付成功
        /// </summary>
        Success = 3,

        /// <summary>
        /// 取消支付
        /// </summary>
        Cancel = 4
    }
}
