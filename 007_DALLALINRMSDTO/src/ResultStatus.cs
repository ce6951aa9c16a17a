namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 请求结果状态
    /// </summary>
    public enum ResultStatus
    {
        /// <summary>
        /// 系统错误
        /// </summary>
        Error = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 失败
        /// </summary>
        Failed = 2,

        /// <summary>
        /// 登录失败
        /// </summary>
        Login = 3
    }

}
