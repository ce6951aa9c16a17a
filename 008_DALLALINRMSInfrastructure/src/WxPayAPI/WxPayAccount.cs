/*
 * Holds one merchant's settings as plain mutable properties: app and merchant IDs, the payment
 * key, the client certificate file and its password, and the sub-merchant and sub-app IDs.
 */
namespace DALLALIN.RMS.Infrastructure.WxPayAPI
{
    /// <summary>
    /// 微信账户信息
    /// </summary>
    public class WxPayAccount
    {
        /// <summary>
        /// Copies each argument into the matching property. certPwd comes before certPath in the
        /// parameter list, so positional callers must keep that order.
        /// </summary>
        public static WxPayAccount Get(string appId,string mchId,string key,
            string certPwd,string certPath,string subMchId,string subAppId)
        {
            return new WxPayAccount()
            {
                APPID = appId,
                MCHID = mchId,
                KEY = key,  
                SSLCERT_PATH = certPath,  
                SSLCERT_PASSWORD = certPwd,
                SUBMCHID = subMchId,
                SUBAPPID = subAppId
            };
        }

        public string APPID { get; set; }

        /// <summary>
        ///  MCHID：商户号（必须配置，开户邮件中可查看）
        /// </summary>
        public string MCHID { get; set; }

        /// <summary>
        /// KEY：商户支付密钥，参考开户邮件设置（必须配置，登录商户平台自行设置）
        /// 设置地址：https://pay.weixin.qq.com/index.php/account/api_cert
        /// </summary>
        public string KEY { get; set; }
        
        public string SSLCERT_PASSWORD { get; set; }

        public string SSLCERT_PATH { get; set; }

        public string SUBMCHID { get; set; }

        public string SUBAPPID { get; set; }
    }
}
