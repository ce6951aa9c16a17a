// Stand-in for the JHFPay SDK's enumerations. The callers name one value in several ways; every name they
// use stands here for its gateway value.
namespace JHFPay
{
    public enum PayWay
    {
        Alipay = 1,
        AliPay = Alipay,
        WxPay = 2,
        WECHAT = WxPay
    }

    /// <summary>
    /// order_status: 1 paying, 2 failed, 3 paid, 4 refunded (closed), 5 refunding, 6 refund done, 7 refund not done.
    /// </summary>
    public enum OrderStaus
    {
        Waitting = 1,
        Wating = Waitting,
        WAIT_FOR_PAY = Waitting,
        处理中 = Waitting,
        Failed = 2,
        FAIL = Failed,
        交易失败 = Failed,
        Finished = 3,
        Success = Finished,
        SUCCESS = Finished,
        交易完成 = Finished,
        Refund = 4,
        Closed = Refund,
        CANCEL = Refund,
        交易关闭 = Refund,
        RefundWaitting = 5,
        Refunding = RefundWaitting,
        REFUNDING = RefundWaitting,
        退款中 = RefundWaitting,
        RefundSuccess = 6,
        PartialRefund = RefundSuccess,
        REFUND = RefundSuccess,
        退款部分完成 = RefundSuccess,
        PartRefund = 7,
        Other = PartRefund,
        REFUNDFAIL = PartRefund,
        退款失败 = PartRefund
    }
}
