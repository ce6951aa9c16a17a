namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// 门店线上外卖单设置
    /// </summary>
    public class ShopTakeoutConfigVModel
    {
        /// <summary>
        /// 线上外卖订单配置
        /// </summary>
        public bool IsEnableAutoAccept { get; set; }

        /// <summary>
        /// 线上外卖订单配置
        /// </summary>
        public int AutoAcceptRule { get; set; }

        /// <summary>
        /// 线上外卖订单配置 自动接单规则
        /// </summary>
        public decimal ManualAcceptOrderAmount { get; set; }

        /// <summary>
        /// 线上外卖订单配置 自动接单规则 
        /// </summary>
        public bool IsDishSaleoutOrOffManualAccept { get; set; }

        /// <summary>
        /// 线上外卖订单配置 自动接单规则 
        /// </summary>
        public bool IsInstantOrderAutoAcceptWhenPosOffline { get; set; }

        /// <summary>
        /// 线上外卖订单配置 自动接单规则 
        /// </summary>
        public bool IsBookOrderAutoAcceptWhenPosOffline { get; set; }

        /// <summary>
        /// 线上外卖订单配置 接单后打印外卖订单时间规则
        /// </summary>
        public int BookAndSelfPickupOrderPrintTimeRule { get; set; } = 1;

        /// <summary>
        /// 线上外卖订单配置 预约单打印时间（分钟）
        /// </summary>
        public int BoookOrderPrintBeforeDeliveryMinutes { get; set; }

        /// <summary>
        /// 线上外卖订单配置 自提单打印时间（分钟）
        /// </summary>
        public int SlefPickupOrderPrintBeforePickupMinutes { get; set; }

        /// <summary>
        /// 线上外卖订单配置 结账后打印退款单
        /// </summary>
        public bool OrderRefundAutoPrint { get; set; }

        /// <summary>
        /// 线上外卖订单配置 菜品拆开配送
        /// </summary>
        public bool IsPckageDishSplit { get; set; }

        /// <summary>
        /// 线上外卖订单配置 美团周边礼包配送方式
        /// </summary>
        public bool IsMeituanGiftSplit { get; set; }

        /// <summary>
        /// 线上外卖订单配置 同步饿百退款开票
        /// </summary>
        public bool IsSyncElmInvoice { get; set; }
    }
}
