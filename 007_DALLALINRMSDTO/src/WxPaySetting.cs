namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 云端下发的微信收款配置
    /// </summary>
    public class WxPaySetting
    {
        /// <summary>
        /// 支付通道 1微信官方 4第三方通道
        /// </summary>
        public int PayChannel { get; set; }

        /// <summary>
        /// 公众号ID
        /// </summary>
        public string APPID { get; set; }

        /// <summary>
        /// 子商户公众号ID
        /// </summary>
        public string SUBAPPID { get; set; }

        /// <summary>
        /// 商户号
        /// </summary>
        public string MCHID { get; set; }

        /// <summary>
        /// 子商户号
        /// </summary>
        public string SUBMCHID { get; set; }

        /// <summary>
        /// 商户支付密钥
        /// </summary>
        public string KEY { get; set; }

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
