/*
 * Brings different payment-channel results into one set of statuses. The eleven base statuses take
 * implicit values, from Fail at 0 through Other at 10. The names that follow are aliases that
 * share those values, so each alias compares equal to its base member, and Enum.Parse of an alias
 * name gives the base value.
 */
namespace DALLALIN.RMS.DTO
{
    public enum OnlinePayResultStatus
    {
        /// <summary>
        /// 支付失败
        /// </summary>
        Fail = 0,

        /// <summary>
        /// 支付成功
        /// </summary>
        Success,

        /// <summary>
        /// 重新轮询
        /// </summary>
        Retring,

        /// <summary>
        /// 商户号验证问题
        /// </summary>
        IDCError,
        /// <summary>
        ///网络问题
        /// </summary>
        NetError,

        /// <summary>
        /// 交易结果未知，需再查询
        /// </summary>
        Unknown,

        /// <summary>
        /// 交易处理中（等待用户付款）
        /// </summary>
        Paying,

        /// <summary>
        /// 订单已关闭、撤销或失效，确定未付款
        /// </summary>
        Closed,

        /// <summary>
        /// 不支持的操作
        /// </summary>
        NotSupport,

        /// <summary>
        /// 异步支付
        /// </summary>
        AsyncPay,

        /// <summary>
        /// 其他错误
        /// </summary>
        Other,

        // 各支付通道使用的其他名称
        SUCCESS = Success,
        /// <summary>
        /// Because aliases share a value, a switch can hold only one case label per value. Calling
        /// ToString on such a value may return either name.
        /// </summary>
        OK = Success,
        PaySuccess = Success,
        支付成功 = Success,
        FAIL = Fail,
        Failed = Fail,
        Failure = Fail,
        PayFail = Fail,
        PayError = Fail,
        Error = Fail,
        SendFailed = Fail,
        NoRetry = Fail,
        Retry = Retring,
        UnKnow = Unknown,
        Unknow = Unknown,
        UnknownResult = Unknown,
        TheOutcomeIsUnknown = Unknown,
        /// <summary>
        /// MaybeSuccess, Exception and TimeOut equal Unknown (5), not Success or Fail.
        /// </summary>
        MaybeSuccess = Unknown,
        Exception = Unknown,
        TimeOut = Unknown,
        QueryRetry = Unknown,
        QueryUnKnowStatus = Unknown,
        IsPaying = Paying,
        UserPaying = Paying,
        Ing = Paying,
        Wait = Paying,
        Query = Paying,
        IsLoop = Paying,
        /// <summary>
        /// PaySuccessWaiting and PayOrOrderSuccess equal Paying (6), not Success (1).
        /// </summary>
        PaySuccessWaiting = Paying,
        PayOrOrderSuccess = Paying,
        Cancel = Closed,
        Invalid = Closed,
        SureUnPaid = Closed
    }
}
