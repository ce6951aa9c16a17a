using System.Collections.Generic;
using DALLALIN.RMS.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// Flags and ids carried with a consumption; the three print flags default to true, so a
    /// payload that omits them still prints.
    /// </summary>
    public class ConsumptionBizExtraVModel
    {
        /// <summary>
        /// 打印结算单
        /// </summary>
        public bool PrintSettleBill { get; set; } = true;

        /// <summary>
        /// 打印厨房单
        /// </summary>
        public bool KitBillPrint { get; set; } = true;

        /// <summary>
        /// 打印台账
        /// </summary>
        public bool TableBillPrint { get; set; } = true;

        /// <summary>
        /// 订单结算是否已经创建发票
        /// </summary>
        public bool InvoiceAfterSettle { get; set; }

        /// <summary>
        /// Ids of orders grouped with this one; may be null when no grouping was recorded, so
        /// callers check before iterating.
        /// </summary>
        public List<long> GroupOrderIds { get; set; }

        /// <summary>
        /// 是否有撤销过自动抹零,需要消费使用优惠券支付
        /// </summary>
        public bool HasRevokeAutoRoundOff { get; set; }

        /// <summary>
        /// 快团团优惠券交易流水号
        /// </summary>
        public List<string> CouponTradeNos { get; set; }
    }
}
