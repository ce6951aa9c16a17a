using System;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 对接数据
    /// </summary>
    [Serializable]
    public class AlneToData
    {
        /// <summary>
        /// 验证信息
        /// </summary>
        public Auth Auth { get; set; }

        /// <summary>
        /// 交易数据
        /// </summary>
        public Trans[] Trans { get; set; }
    }
    /// <summary>
    /// 校验数据
    /// </summary>
    [Serializable]
    public class Auth
    {
        /// <summary>
        /// 签名
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        /// 随机数
        /// </summary>
        public string Nonce { get; set; }
    }
    /// <summary>
    /// 交易数据
    /// </summary>
    [Serializable]
    public class Trans
    {
        /// <summary>
        /// 门店编码
        /// </summary>
        public string StoreCode { get; set; }

        /// <summary>
        /// 收银机编码
        /// </summary>
        public string PosCode { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        public string TransID { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 交易金额
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 交易时间
        /// </summary>
        public string TransDate { get; set; }
    }
}
