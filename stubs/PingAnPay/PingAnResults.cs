// Stand-in for the PingAn SDK's request and result classes (see PingAnPayApi).
namespace PingAnPay
{
    /// <summary>
    /// ord_status values of an order.
    /// </summary>
    public enum PayStatus
    {
        Paying = 0,
        Success = 1,
        PayFail = 4,
        Abnormal = 9
    }

    public class ApiResponse<T>
    {
        public bool Successful { get; set; }

        public string msg { get; set; }

        public T BusinessData { get; set; }
    }

    public class PayOrderResult
    {
        public PayStatus status { get; set; }

        public string trade_no { get; set; }

        public string trade_result { get; set; }
    }

    public class PayStatusResult
    {
        public PayStatus status { get; set; }

        public string trade_no { get; set; }

        public string trade_result { get; set; }
    }

    public class PayCancelResult
    {
        public PayStatus ord_status { get; set; }

        public string ord_no { get; set; }
    }

    public class PayRefundResult
    {
        public string ord_no { get; set; }

        public string trade_result { get; set; }
    }

    public class AuthToOpenIdResult
    {
        public string openid { get; set; }
    }

    public class PayRefundParam
    {
        public string out_no { get; set; }

        public int refund_amount { get; set; }

        public string refund_ord_name { get; set; }

        public string refund_out_no { get; set; }

        public string remark { get; set; }

        public string shop_pass { get; set; }

        public string tml_token { get; set; }

        public string trade_account { get; set; }

        public string trade_no { get; set; }

        public string trade_result { get; set; }
    }

    public class PingAnException : Exception
    {
        public PingAnException(string message) : base(message)
        {
        }
    }
}
