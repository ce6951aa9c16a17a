/*
 * Holds the shared part of SMS gateway senders. The constructor reads the gateway URL, login name
 * and password from the SMS settings. SendSms checks the gateway and the message, then hands the
 * recipients and content to the provider's Send override. A provider can use Post for HTTP
 * requests that time out after TimeOut milliseconds, and Success or Fail to build the callback
 * result.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.SMS;
using System;
using System.Net;
using System.Text;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 短信平台发送接口的公共部分：从短信设置读取接口地址、登录名和密码，由各供应商实现具体的发送调用。
    /// </summary>
    public abstract class BaseSmsPlatFormService
    {
        /// <summary>
        /// 接口调用超时（毫秒）
        /// </summary>
        protected const int TimeOut = 30000;

        protected BaseSmsPlatFormService(SmsConfigKeyValueCollect smsSetting)
        {
            // Only the URL is trimmed, so stray whitespace in the setting cannot break the request
            // address; the login name and password are kept exactly as stored.
            GatewayUrl = (smsSetting["sms_gateway_url"] ?? string.Empty).Trim();
            LoginName = smsSetting["sms_login_name"] ?? string.Empty;
            LoginPwd = smsSetting["sms_login_pwd"] ?? string.Empty;
        }

        /// <summary>
        /// 接口地址
        /// </summary>
        protected string GatewayUrl { get; set; }

        /// <summary>
        /// 接口登录名
        /// </summary>
        protected string LoginName { get; private set; }

        /// <summary>
        /// 接口登录密码
        /// </summary>
        protected string LoginPwd { get; private set; }

        /// <summary>
        /// 发送一条短信；Recipient 为逗号分隔的号码，SendContent 为短信内容
        /// </summary>
        public SmsCallBackDTO SendSms(SmsQuequeInfo sms)
        {
            // A missing gateway is reported as code -1 before the message is looked at, so an
            // unconfigured setting fails every message the same way.
            if (string.IsNullOrWhiteSpace(GatewayUrl))
            {
                return Fail("-1", "未设置短信接口地址");
            }
            // A null message, blank recipients or blank content give code -2, and the provider is
            // never called.
            if (sms == null || string.IsNullOrWhiteSpace(sms.Recipient) || string.IsNullOrWhiteSpace(sms.SendContent))
            {
                return Fail("-2", "短信号码或内容为空");
            }
            return Send(sms.Recipient, sms.SendContent);
        }

        /// <summary>
        /// 调用供应商接口发送
        /// </summary>
        protected abstract SmsCallBackDTO Send(string phones, string content);

        /// <summary>
        /// POST 请求，返回应答内容
        /// </summary>
        protected string Post(string url, string contentType, string body, string soapAction = null)
        {
            // A fresh client is created per call; the nested SmsWebClient applies TimeOut to each
            // request it creates.
            using (var client = new SmsWebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = contentType;
                // The SOAPAction header is added only when the caller passes an action, for
                // SOAP-style gateways.
                if (soapAction != null)
                {
                    client.Headers["SOAPAction"] = soapAction;
                }
                return client.UploadString(url, "POST", body);
            }
        }

        protected static SmsCallBackDTO Success(string msgId, string status)
        {
            // SendTime is stamped when the result is built, after the provider call has returned.
            return new SmsCallBackDTO { Fla = true, MsgId = msgId, Status = status, SendTime = RMSDateTime.Now };
        }

        protected static SmsCallBackDTO Fail(string errCode, string errDes)
        {
            return new SmsCallBackDTO { Fla = false, ErrCode = errCode, ErrDes = errDes, SendTime = RMSDateTime.Now };
        }

        private class SmsWebClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                // WebClient has no timeout setting of its own, so the timeout is set on each
                // underlying request instead.
                request.Timeout = TimeOut;
                return request;
            }
        }
    }
}
