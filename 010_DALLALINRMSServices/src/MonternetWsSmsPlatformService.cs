/*
 * Sends text messages as a URL-encoded form post and interprets the single value that comes back.
 * Empty entries are dropped from the phone list, and the operation name is added to the gateway
 * address when it is missing. If the reply is XML it is unwrapped first, then the value is classed
 * as either an error code or a message id.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.SMS;
using System;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 梦网短信网关（wmgw 服务的 MongateCsSpSendSmsNew 操作，表单方式提交）。
    /// 应答为一个字符串：1 到 3 位的负数为错误码，其余为信息编号。
    /// </summary>
    public class MonternetWsSmsPlatformService : BaseSmsPlatFormService
    {
        public MonternetWsSmsPlatformService(SmsConfigKeyValueCollect smsSetting) : base(smsSetting)
        {
        }

        protected override SmsCallBackDTO Send(string phones, string content)
        {
            var mobiles = phones.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Trimming the slash first keeps the suffix check correct; for example, a gateway
            // ending in "/svc/" becomes ".../svc/MongateCsSpSendSmsNew".
            string url = GatewayUrl.TrimEnd('/');
            if (!url.EndsWith("/MongateCsSpSendSmsNew", StringComparison.OrdinalIgnoreCase))
            {
                url += "/MongateCsSpSendSmsNew";
            }
            string body = "userId=" + HttpUtility.UrlEncode(LoginName)
                + "&password=" + HttpUtility.UrlEncode(LoginPwd)
                + "&pszMobis=" + HttpUtility.UrlEncode(string.Join(",", mobiles))
                + "&pszMsg=" + HttpUtility.UrlEncode(content)
                + "&iMobiCount=" + mobiles.Length
                + "&pszSubPort=*";
            string response = Post(url, "application/x-www-form-urlencoded", body);
            string value = ReadValue(response);
            int code;
            if (string.IsNullOrEmpty(value))
            {
                return Fail("-200", "短信接口无应答内容");
            }
            // Only short negative numbers count as errors: "-12" or "-123" fails with that code,
            // while "123456789" or a longer negative string is taken as a message id.
            if (value.Length <= 4 && int.TryParse(value, out code) && code < 0)
            {
                return Fail(value, "短信接口返回错误：" + value);
            }
            return Success(value, "0");
        }

        /// <summary>
        /// 应答是 &lt;string&gt;值&lt;/string&gt; 的 XML，也兼容直接返回值
        /// </summary>
        private static string ReadValue(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                return string.Empty;
            }
            string text = response.Trim();
            // A reply that starts with < is parsed as XML, and a malformed one throws out of Send.
            if (text.StartsWith("<"))
            {
                var root = XDocument.Parse(text).Root;
                return root == null ? string.Empty : root.Value.Trim();
            }
            return text;
        }
    }
}
