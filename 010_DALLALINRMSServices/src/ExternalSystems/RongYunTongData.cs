/*
 * Defines the order payload sent to one payment interface and the generic wrappers its answer is
 * read into. The order takes every field through its constructor and keeps each one as a string,
 * including the fee in cents. The answer is an outer object holding a result of code, message,
 * data and signature, whose types the caller chooses.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// [融韵通]统一下单数据（序列化为 JSON 后加密提交；属性名即提交的字段名）
    /// </summary>
    public class RongYunTong_Data
    {
        /// <summary>
        /// This is the only constructor, so every instance starts with all eight fields set from
        /// arguments, with no defaults and no checks.
        /// </summary>
        public RongYunTong_Data(string store_name, string body, string out_trade_no, string source, string total_fee, string notify_url, string refund_notify_url, string pay_type)
        {
            this.store_name = store_name;
            this.body = body;
            this.out_trade_no = out_trade_no;
            this.source = source;
            this.total_fee = total_fee;
            this.notify_url = notify_url;
            this.refund_notify_url = refund_notify_url;
            this.pay_type = pay_type;
        }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string store_name { get; set; }

        /// <summary>
        /// 内容（菜品名称，逗号分隔）
        /// </summary>
        public string body { get; set; }

        /// <summary>
        /// 主订单号，全局唯一
        /// </summary>
        public string out_trade_no { get; set; }

        /// <summary>
        /// 订单来源
        /// </summary>
        public string source { get; set; }

        /// <summary>
        /// 实收金额（分）
        /// </summary>
        public string total_fee { get; set; }

        /// <summary>
        /// 支付成功回调地址
        /// </summary>
        public string notify_url { get; set; }

        /// <summary>
        /// 退款成功回调地址
        /// </summary>
        public string refund_notify_url { get; set; }

        /// <summary>
        /// 支付方式（名称:金额，逗号分隔）
        /// </summary>
        public string pay_type { get; set; }
    }

    /// <summary>
    /// [融韵通]接口应答外层
    /// </summary>
    public class RongYunTong_response<T>
    {
        /// <summary>
        /// Wraps the inner result under a property named result, matching the outer layer of the
        /// answer.
        /// </summary>
        public RongYunTong_response(T result)
        {
            this.result = result;
        }

        public T result { get; set; }
    }

    /// <summary>
    /// [融韵通]接口应答结果；code 为 "10000" 表示成功
    /// </summary>
    public class RongYunTong_response_result<TCode, TMsg, TData, TSign>
    {
        /// <summary>
        /// The type parameters let the caller choose how code, msg, data and sign are read; for
        /// example, a string code can be compared with "10000".
        /// </summary>
        public RongYunTong_response_result(TCode code, TMsg msg, TData data, TSign sign)
        {
            this.code = code;
            this.msg = msg;
            this.data = data;
            this.sign = sign;
        }

        public TCode code { get; set; }

        public TMsg msg { get; set; }

        public TData data { get; set; }

        public TSign sign { get; set; }
    }
}
