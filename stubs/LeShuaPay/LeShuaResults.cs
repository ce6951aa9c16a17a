// Stand-in for the LeShua SDK's result classes (see LeShuaPayApi).
namespace LeShuaPay
{
    public abstract class LeShuaResult
    {
        public bool BusinessSuccessful { get; set; }

        public string error_msg { get; set; }

        public PayStatus status { get; set; }
    }

    public class BarcodePayResult : LeShuaResult
    {
        public string leshua_order_id { get; set; }
    }

    public class QueryStatusResult : LeShuaResult
    {
        public string leshua_order_id { get; set; }
    }

    public class CloseOrderResult : LeShuaResult
    {
        public string leshua_order_id { get; set; }
    }

    public class RefundResult : LeShuaResult
    {
        public string leshua_refund_id { get; set; }
    }

    public class QueryRefundResult : LeShuaResult
    {
        public string leshua_refund_id { get; set; }
    }
}
