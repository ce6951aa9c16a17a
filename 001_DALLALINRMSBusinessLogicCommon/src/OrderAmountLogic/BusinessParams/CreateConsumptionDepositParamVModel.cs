using System;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 用于主动生成对账的订单押金
    /// </summary>
    public class CreateConsumptionDepositParamVModel
    {
        /// <summary>
        /// Id of the deposit order that this deposit is reconciled against.
        /// </summary>
        public long DepositOrderId { get; set; }
        /// <summary>
        /// 押金流水订单流水号
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// 付款产生的模拟支付 付款方式名称
        /// </summary>
        public string PaymentName { get; set; }
        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// 剩余价格
        /// </summary>
        public decimal RemainAmount { get; set; }
        /// <summary>
        /// Customer contact details are stored with the deposit as given.
        /// </summary>
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        /// <summary>
        /// 押金类型
        /// </summary>
        public DepositType DepositType { get; set; }
        /// <summary>
        /// Operator who creates the deposit. No authorizer is carried for this action.
        /// </summary>
        public long OperatorId { get; set; }
        public string OperatorName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime DepositCreateTime { get; set; }
        /// <summary>
        /// 预订id
        /// </summary>
        public long BookingOrderId { get; set; }
    }
}
