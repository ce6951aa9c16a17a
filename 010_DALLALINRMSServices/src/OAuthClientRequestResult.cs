namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 饿了么开放平台接口返回结果
    /// </summary>
    public class OAuthClientRequestResult
    {
        /// <summary>
        /// 请求ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 协议版本
        /// </summary>
        public string nop { get; set; }

        /// <summary>
        /// 业务数据（JSON）
        /// </summary>
        public object result { get; set; }

        /// <summary>
        /// 错误信息，成功时为空
        /// </summary>
        public OAuthClientRequestErrorResult error { get; set; }
    }

    /// <summary>
    /// 饿了么开放平台接口错误信息
    /// </summary>
    public class OAuthClientRequestErrorResult
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string message { get; set; }
    }
}
