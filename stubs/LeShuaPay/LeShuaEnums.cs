// Stand-in for the LeShua SDK's enumerations. The callers name one value in several ways; every name they
// use stands here for its gateway value.
namespace LeShuaPay
{
    public enum PayWay
    {
        Alipay = 1,
        微信支付成功 = 2
    }

    /// <summary>
    /// status: 0 ordered, 2 paid, 6 closed, 8 failed, 10 refunding, 11 refunded.
    /// </summary>
    public enum PayStatus
    {
        ORDERED = 0,
        初始 = ORDERED,
        PAID = 2,
        成功 = PAID,
        PAYERROR = 6,
        失效 = PAYERROR,
        PAYFAIL = 8,
        失败 = PAYFAIL,
        REFUNDING = 10,
        退款失败 = REFUNDING,
        REFUND = 11,
        退款成功 = REFUND
    }
}
