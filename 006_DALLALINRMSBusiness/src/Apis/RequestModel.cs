using DALLALIN.RMS.Common;
using System;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 请求模型
    /// </summary>
    public class RequestModel
    {
        /// <summary>
        /// 店铺KEY
        /// </summary>
        public string shop_key { get; set; }
        /// <summary>
        /// 调用的接口名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string version { get; set; } = "1.0";

        /// <summary>
        /// 格式
        /// </summary>
        public string format { get; set; } = "json";

        /// <summary>
        /// 时间戳
        /// </summary>
        public DateTime timestamp { get; set; } = RMSDateTime.Now;

        /// <summary>
        /// 请求数据
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string sign { get; set; }
    }
}
