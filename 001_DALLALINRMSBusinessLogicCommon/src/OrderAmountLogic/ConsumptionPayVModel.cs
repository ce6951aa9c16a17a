using MessagePack;
using Newtonsoft.Json;
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 消费支付数据模型
    /// </summary>
    [Mapster.GenerateMapper]
    public class ConsumptionPayVModel
    {
        /// <summary>
        /// 支付数据
        /// </summary>
        public ConsumptionPayData Pay { get; set; }
        /// <summary>
        /// 退款数据
        /// </summary>
        public List<ConsumptionPayRefundData> Refunds { get; set; }
    }
}
