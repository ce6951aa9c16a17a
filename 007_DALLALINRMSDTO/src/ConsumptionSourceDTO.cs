using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 消费单据 DTO
    /// </summary>
    [Serializable]
    public class ConsumptionSourceDTO
    {
        /// <summary>
        /// Lists start out empty so serializers and callers can add to them without null checks.
        /// ConsumptionInfo and MainOrder stay null until they are set.
        /// </summary>
        public ConsumptionSourceDTO()
        {
            Payments = new List<ConsumptionPaymentInfo>();
            Orders = new List<DiningOrder>();
            ListMemberTrade = new List<ConsumptionMemberTradeInfo>();
        }

        /// <summary>
        /// 支付流水
        /// </summary>
        public List<ConsumptionPaymentInfo> Payments { get; set; }

        /// <summary>
        /// 消费单据
        /// </summary>
        public ConsumptionInfo ConsumptionInfo { get; set; }

        /// <summary>
        /// 主单
        /// </summary>
        public DiningOrder MainOrder { get; set; }

        /// <summary>
        /// 子单
        /// </summary>
        public List<DiningOrder> Orders { get; set; }

        /// <summary>
        /// 消费会员信息
        /// </summary>
        public List<ConsumptionMemberTradeInfo> ListMemberTrade { get; set; }
    }

    /// <summary>
    /// 第三方DTO-消费单据
    /// </summary>
    public class ConsumptionExternalDTO
    {
        /// <summary>
        /// 支付流水
        /// </summary>
        public List<ConsumptionPaymentInfo> Payments { get; set; }

        /// <summary>
        /// 消费单据
        /// </summary>
        public List<ConsumptionInfo> Consumptions { get; set; }

        /// <summary>
        /// 所有分台订单一表头
        /// </summary>
        public List<DiningOrderInfo> Orders { get; set; }

        /// <summary>
        /// 消费订单的所欲菜品列表
        /// </summary>
        public List<OrderDishInfo> OrderDishes { get; set; }

        /// <summary>
        /// 消费时间  
        /// </summary>
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 消费订单的所欲菜品列表(优化查询)
        /// </summary>
        public System.Data.DataTable OrderDishesData { get; set; }
    }

    /// <summary>
    /// 结账返回结果
    /// </summary>
    public class SettleResult
    {

        /// <summary>
        /// 主订单Id
        /// </summary>
        public long MainOrderId { get; set; }

        /// <summary>
        /// 消费单据Id
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 是否需要打印厨打单
        /// </summary>
        public bool IsKitchenPrint { get; set; }

        /// <summary>
        /// 厨打单数据
        /// </summary>
        public List<LocalPrintReturnResult> KitchenPrintData { get; set; }

        /// <summary>
        /// 积分信息
        /// </summary>
        public ConsumptionScoreInfo ScoreInfo { get; set; }
    }
}
