// Stand-in for Aop.Api.AopResponse: the common part of every Alipay gateway answer (see DefaultAopClient).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Aop.Api
{
    public abstract class AopResponse
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("msg")]
        public string Msg { get; set; }

        [JsonProperty("sub_code")]
        public string SubCode { get; set; }

        [JsonProperty("sub_msg")]
        public string SubMsg { get; set; }

        [JsonIgnore]
        public string Body { get; set; }

        [JsonIgnore]
        public bool IsError => !string.IsNullOrEmpty(SubCode);

        /// <summary>
        /// Fills the fields of this answer from the request's biz_content.
        /// </summary>
        internal abstract void Answer(JObject bizContent, bool successful, string appId);
    }
}
