using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.BarcodePay
{
    /// <summary>
    /// 支付服务
    /// </summary>
    public interface IPayService
    {
        /// <summary>
        /// 易付宝交换服务商户号
        /// </summary>
        string JHFMerchantCode { get; }

        /// <summary>
        /// 易付宝交换服务商户秘钥
        /// </summary>
        string JHFMerchantCodeMd5 { get; }

        /// <summary>
        /// 通过条码进行在线支付
        /// </summary>
        /// <param name="model">在线支付模型</param>
        Task<OnlinePayResult> BarCodePay(BarCodePayModel model);

        /// <summary>
        /// 轮询支付结果
        /// </summary>
        /// <param name="outTradeNo">收款单号</param>
        /// <returns>支付查询结果</returns>
        Task<OnlinePayResult> LoopQuery(string outTradeNo);

        /// <summary>
        /// 在线支付退款
        /// </summary>
        /// <param name="outTradeNo">收款单号</param>
        /// <param name="outRefundNo">退款单号</param>
        /// <param name="refundAmount">退款金额</param>
        /// <param name="totalAmount">收款单总金额</param>
        /// <returns>退款支付结果</returns>
        Task<OnlinePayResult> RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount);

        /// <summary>
        /// 在线支付退款单结果查询
        /// </summary>
        /// <param name="outTradeNo">收款单号</param>
        /// <param name="outRequestNo">退款单号</param>
        /// <returns>退款单结果查询结果</returns>
        Task<OnlinePayResult> RefundPayQuery(string outTradeNo, string outRequestNo);
    }
}
