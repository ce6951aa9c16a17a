namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 第三方收款通道（平安、聚禾付、银联）的账户配置
    /// </summary>
    public class PingAnPayConfig
    {
        /// <summary>
        /// 商户标识
        /// </summary>
        public string OpenId { get; set; }

        /// <summary>
        /// 商户密钥
        /// </summary>
        public string OpenKey { get; set; }

        /// <summary>
        /// 加密保存的私钥
        /// </summary>
        public string Secret { get; set; }

        /// <summary>
        /// 支付方式标识
        /// </summary>
        public string PmtTag { get; set; }

        /// <summary>
        /// 退款用的管理员密码
        /// </summary>
        public string ManagerPwd { get; set; }
    }
}
