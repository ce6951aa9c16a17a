// Stand-in for the Alipay open platform SDK (Aop.Api.DefaultAopClient): the Alipay gateway is not reached from
// this system, so every request is answered with code 40004 (business failed: the payment is not made).
// Only a test may set another answer through AnswerCode.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Aop.Api
{
    public class DefaultAopClient : IAopClient
    {
        private const string SuccessCode = "10000";
        private const string FailedCode = "40004";

        private readonly string _appId;
        private int _timeout = 100000;

        /// <summary>
        /// The code every request is answered with; 40004 unless a test sets another.
        /// </summary>
        public static string AnswerCode { get; set; } = FailedCode;

        public DefaultAopClient(string serverUrl, string appId, string privateKeyPem, string format, string version, string signType, string alipayPublicKey, string charset)
        {
            _appId = appId;
        }

        public void SetTimeout(int timeout)
        {
            _timeout = timeout;
        }

        public T Execute<T>(IAopRequest<T> request) where T : AopResponse, new()
        {
            var bizContent = string.IsNullOrWhiteSpace(request.BizContent) ? new JObject() : JObject.Parse(request.BizContent);
            var response = new T();
            response.Code = AnswerCode;
            if (AnswerCode == SuccessCode)
            {
                response.Msg = "Success";
            }
            else
            {
                response.Msg = "Business Failed";
                response.SubCode = "ACQ.SYSTEM_ERROR";
                response.SubMsg = "支付失败：本机未接入支付宝网关";
            }
            response.Answer(bizContent, AnswerCode == SuccessCode, _appId);
            response.Body = JsonConvert.SerializeObject(new Dictionary<string, object> { [request.GetApiName().Replace('.', '_') + "_response"] = response });
            return response;
        }
    }
}
