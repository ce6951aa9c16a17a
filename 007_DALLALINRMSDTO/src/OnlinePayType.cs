namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 线上支付交易记录（online_pay_trade_log.pay_platform / pay_type）的支付平台，
    /// 编号同线上支付记录的支付平台：0支付宝 1微信 2聚合支付宝 3聚合（微信）
    /// </summary>
    public enum OnlinePayType
    {
        /// <summary>
        /// 微信
        /// </summary>
        Wechat = 1,
        /// <summary>
        /// 聚合支付宝
        /// </summary>
        JHFAlipay = 2,
        /// <summary>
        /// 聚合支付
        /// </summary>
        JHF = 3
    }
}
