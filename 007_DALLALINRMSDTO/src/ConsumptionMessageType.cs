namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 消费推送消息类别
    /// </summary>
    public enum ConsumptionMessageType
    {
        /// <summary>
        /// 支付
        /// </summary>
        Payment = 1,

        /// <summary>
        /// 服务
        /// </summary>
        Service = 2,
        KitchenMessage = 3,
        OrganMessage = 4,
    }
}
