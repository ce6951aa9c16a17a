/*
 * Sends text messages through a SOAP service by building an rpc/encoded envelope by hand and
 * reading a numeric code from the reply. The seven arguments are XML-escaped and placed in order
 * as in0 to in6. The reply's out element, or the whole reply when there is none, is then searched
 * with regular expressions for the code, msgId and msg tags.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.SMS;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 三三得九（iems）短信接口：SmsInterface 服务的 clusterSend 操作（SOAP rpc/encoded，参数 in0..in6）。
    /// 应答 out 为一段 XML，其中 code 为 1000 表示发送成功。
    /// </summary>
    public class IemsWsSmsPlatformService : BaseSmsPlatFormService
    {
        /// <summary>
        /// 服务命名空间，未设置接口地址时也作为接口地址
        /// </summary>
        private const string ServiceNamespace = "http://ws.iems.net.cn/GeneralSMS/ws/SmsInterface";

        /// <summary>
        /// With no gateway address configured, requests are posted to the namespace URI itself.
        /// </summary>
        public IemsWsSmsPlatformService(SmsConfigKeyValueCollect smsSetting) : base(smsSetting)
        {
            if (string.IsNullOrWhiteSpace(GatewayUrl))
            {
                GatewayUrl = ServiceNamespace;
            }
        }

        protected override SmsCallBackDTO Send(string phones, string content)
        {
            // in0 用户名，in1 密码，in2 发送方，in3 接收号码，in4 内容，in5 定时发送时间（空为立即），in6 语音标志
            string[] args = { LoginName, LoginPwd, string.Empty, phones, content, string.Empty, "0|0|0|0" };
            // The index gives the element name, so the order of args decides which value lands in
            // which parameter; for example, phones at index 3 becomes in3.
            string parameters = string.Concat(args.Select((v, i) => $"<in{i} xsi:type=\"xsd:string\">{SecurityElement.Escape(v)}</in{i}>"));
            string envelope =
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\""
                + " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\""
                + " xmlns:ws=\"" + ServiceNamespace + "\">"
                + "<soapenv:Body><ws:clusterSend soapenv:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">"
                + parameters
                + "</ws:clusterSend></soapenv:Body></soapenv:Envelope>";
            string response = Post(GatewayUrl, "text/xml; charset=utf-8", envelope, "\"\"");

            // The answer's out element carries the result XML as text.
            var outElement = XDocument.Parse(response).Descendants().FirstOrDefault(e => e.Name.LocalName == "out");
            // Value returns the element text with entities decoded, so the tag patterns below can
            // match a result that the reply carried as escaped text.
            string result = outElement == null ? response : outElement.Value;
            var code = Regex.Match(result, @"<code>\s*(-?\d+)\s*</code>");
            if (!code.Success)
            {
                // A reply without a code tag is reported with the locally chosen code -200 and the
                // raw text.
                return Fail("-200", "短信接口应答无法识别：" + result);
            }
            if (code.Groups[1].Value == "1000")
            {
                var msgId = Regex.Match(result, @"<msgId>\s*([^<]*)</msgId>", RegexOptions.IgnoreCase);
                // A success keeps the msgId when one is present and an empty id otherwise; for
                // example, <code>1000</code><msgId> 42 </msgId> gives id 42 and code 1000.
                return Success(msgId.Success ? msgId.Groups[1].Value.Trim() : string.Empty, code.Groups[1].Value);
            }
            var msg = Regex.Match(result, @"<msg>\s*([^<]*)</msg>", RegexOptions.IgnoreCase);
            return Fail(code.Groups[1].Value, msg.Success ? msg.Groups[1].Value.Trim() : result);
        }
    }
}
