namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 云端下发的支付宝收款配置
    /// </summary>
    public class AlipaySetting
    {
        /// <summary>
        /// 支付通道(MchRegisterChannelType)
        /// </summary>
        public int PayChannel { get; set; }

        /// <summary>
        /// 支付宝应用ID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 支付宝应用私钥
        /// </summary>
        public string AppSecret { get; set; }

        /// <summary>
        /// 服务商ID
        /// </summary>
        public string SysServiceProviderId { get; set; }

        /// <summary>
        /// 密钥解密用的盐
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        /// 第三方通道配置
        /// </summary>
        public PingAnPayConfig PingAnPayConfig { get; set; }
    }
}
