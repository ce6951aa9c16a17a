/*
 * Gathers one consumption record and its related child records into one object for saving to the
 * order tables. The child records cover payments, dining orders, timers, ticket mappings, member
 * trades, online-order links, credit repayments and their payments, online pays and refunds,
 * stock-out lines, coupon details, ordered dishes with authorizers and request mappings, and cross
 * sold-out dish records. Each list property starts as an empty list, so items can be added without
 * a null check, although a setter can still assign null. Only Consumption starts as null, and
 * IsEmpty reads that single field.
 */
namespace DALLALIN.RMS.DTO
{
    using System.Collections.Generic;
    using DALLALIN.RMS.DTO.DataModel;

    /// <summary>
    /// 保存数据到点单主表的model汇总
    /// </summary>
    public class UploadOrderTableData
    {
        /// <summary>
        ///  消费单记录
        /// </summary>
        public ConsumptionInfo Consumption { get; set; }

        /// <summary>
        /// Judges emptiness by Consumption alone and ignores every list. A bundle whose Consumption
        /// is null counts as empty even if OrderDishes holds items, while one with a Consumption
        /// and all lists empty does not count as empty.
        /// </summary>
        public bool IsEmpty()
        {
            // A freshly constructed instance returns true here, since Consumption has no
            // initializer while each list does.
            return Consumption == null;
        }

        /// <summary>
        ///  消费单现金及其他付款方式明细
        /// </summary>
        public List<ConsumptionPaymentInfo> ConsumptionPayments { get; set; } = new List<ConsumptionPaymentInfo>();

        /// <summary>
        ///  点单记录
        /// </summary>
        public List<DiningOrderInfo> DiningOrders { get; set; } = new List<DiningOrderInfo>();
        /// <summary>
        ///  计时明细
        /// </summary>
        public List<DiningOrderTimerInfo> DiningOrderTimers { get; set; } = new List<DiningOrderTimerInfo>();
        /// <summary>
        ///  消费明细与关联小票的映射记录
        /// </summary>
        public List<ConsumptionPaymentTicketMappingInfo> ConsumptionPaymentTicketMappings { get; set; } = new List<ConsumptionPaymentTicketMappingInfo>();
        /// <summary>
        /// 会员交易记录（消费取现或充值）
        /// </summary>
        public List<ConsumptionMemberTradeInfo> ConsumptionMemberTrades { get; set; } = new List<ConsumptionMemberTradeInfo>();
        /// <summary>
        /// 线上订单关联
        /// </summary>
        public List<OnlineOrderMappingInfo> OnlineOrderMappings { get; set; } = new List<OnlineOrderMappingInfo>();
        /// <summary>
        ///  挂账消费单
        /// </summary>
        public List<RepaymentConsumptionInfo> RepaymentConsumptions { get; set; } = new List<RepaymentConsumptionInfo>();
        /// <summary>
        ///  挂账消费： 付款记录单
        /// </summary>
        public List<RepaymentConsumptionPayInfo> RepaymentConsumptionPays { get; set; } = new List<RepaymentConsumptionPayInfo>();
        /// <summary>
        ///  消费记录单和第三方平台支付流水关联表
        /// </summary>
        public List<ConsumptionOnlinePayInfo> ConsumptionOnlinePays { get; set; } = new List<ConsumptionOnlinePayInfo>();
        /// <summary>
        ///  当面退款记录
        /// </summary>
        public List<ConsumptionOnlinePayRefundInfo> ConsumptionOnlinePayRefunds { get; set; } = new List<ConsumptionOnlinePayRefundInfo>();
        /// <summary>
        ///  销售出库清单
        /// </summary>
        public List<ConsumptionImsBomInfo> ConsumptionImsBoms { get; set; } = new List<ConsumptionImsBomInfo>();
        /// <summary>
        ///  优惠券消费详情
        /// </summary>
        public List<ConsumptionCouponDetailInfo> ConsumptionCouponDetails { get; set; } = new List<ConsumptionCouponDetailInfo>();

        /// <summary>
        ///  已点菜品信息
        /// </summary>
        public List<OrderDishInfo> OrderDishes { get; set; } = new List<OrderDishInfo>();
        /// <summary>
        ///  菜品操作授权人记录
        /// </summary>
        public List<OrderDishOperationAuthorizerInfo> OrderDishOperationAuthorizers { get; set; } = new List<OrderDishOperationAuthorizerInfo>();
        /// <summary>
        ///  菜品请求做法映射关系
        /// </summary>
        public List<OrderDishRequestMappingInfo> OrderDishRequestMappings { get; set; } = new List<OrderDishRequestMappingInfo>();
        /// <summary>
        ///  交叉沽清门店自营菜品
        /// </summary>
        public List<CrossOrderDishInfo> CrossOrderDishes { get; set; } = new List<CrossOrderDishInfo>();
        /// <summary>
        ///  交叉沽清KDS菜品
        /// </summary>
        public List<KdsCrossOrderDishInfo> KdsCrossOrderDishes { get; set; } = new List<KdsCrossOrderDishInfo>();
    }
}
