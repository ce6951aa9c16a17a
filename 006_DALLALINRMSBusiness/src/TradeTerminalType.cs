namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// POS端支付终端
    /// </summary>
    public enum TradeTerminalType
    {
        /// <summary>
        /// 艾博科技刷卡机
        /// </summary>
        IBoxPay = 1,
    }
}
