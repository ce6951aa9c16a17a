namespace DALLALIN.RMS.DTO
{
    using System;
    using Evt.Framework.Common;

    /// <summary>
    /// Row in the takeout management list, combining order, takeout and delivery fields.
    /// </summary>
    [Serializable]
    public class TakeoutManageViewModel
    {
        /// <summary>
        /// (外带Id)订单Id
        /// </summary>
        public int OnlineOrderId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNum { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 期待到达时间
        /// </summary>
        public DateTime ExpectedArrival { get; set; }
        /// <summary>
        /// 配送员Id
        /// </summary>
        public int DeliverymanId { get; set; }
        /// <summary>
        /// 配送员
        /// </summary>
        public string Deliveryman { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string UserRemark { get; set; }

        /// <summary>
        /// 是否自取
        /// </summary>
        public bool SelfTaken { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int PayWay { get; set; }

        /// <summary>
        /// 是否开发票
        /// </summary>
        public bool RequireInvoice { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public TakeoutOrderStatus OrderStatus { get; set; }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool UserRequireCancel { get; set; }

        /// <summary>
        /// 配送时间
        /// </summary>
        public DateTime MerchantShippedTime { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime MerchantCompletableTime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 订单来源
        /// </summary>
        public OnlineOrderSourceType BookOrderType { get; set; }

        /// <summary>
        /// 点餐单Id
        /// </summary>
        public long DiningOrderId { get; set; }
    }
}
