// Stand-in for the JHFPay SDK's result classes (see JHFPayApi). A result can be used at once or awaited.
using System.Runtime.CompilerServices;

namespace JHFPay
{
    /// <summary>
    /// The result types share status and response fields. GetAwaiter lets a caller await a result,
    /// which completes at once with the result itself.
    /// </summary>
    public abstract class JHFPayResult<T> where T : JHFPayResult<T>
    {
        public bool BusinessSuccessful { get; set; }

        public string resp_code { get; set; }

        public string resp_msg { get; set; }

        public string result_msg { get; set; }

        public OrderStaus status { get; set; }

        public TaskAwaiter<T> GetAwaiter()
        {
            return Task.FromResult((T)this).GetAwaiter();
        }
    }

    public class BarcodePayOrderResult : JHFPayResult<BarcodePayOrderResult>
    {
        public string order_no { get; set; }
    }

    public class QueryOrderResult : JHFPayResult<QueryOrderResult>
    {
        public string order_no { get; set; }
    }

    public class CloseOrderResult : JHFPayResult<CloseOrderResult>
    {
        public string order_no { get; set; }
    }

    public class RefundResult : JHFPayResult<RefundResult>
    {
        public string refund_no { get; set; }
    }

    public class QueryRefundOrderResult : JHFPayResult<QueryRefundOrderResult>
    {
        public string refund_no { get; set; }
    }

    public class QueryOpenidResult : JHFPayResult<QueryOpenidResult>
    {
        public string openid { get; set; }

        public string sub_openid { get; set; }
    }
}
