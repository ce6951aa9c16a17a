namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// The Desc attribute text is the display label for each trade type.
    /// </summary>
    public enum TradeType
    {
        [Desc("支付")]
        Pay,
        [Desc("撤销支付")]
        CancelPay
    }
}
