namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 消费定金和预付款业务扩展类
    /// </summary>
    public class ConsumptionDepositBizExtraVModel
    {
        /// <summary>
        /// 转预付款时定金被全额退款,直接取消订单的提示信息
        /// </summary>
        public string FullRefundError { get; set; }
    }
}
