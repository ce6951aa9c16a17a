using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 订单关联费用业务相关的Extra信息
    /// </summary>
    public class OrderFeeBizExtraVModel
    {
        /// <summary>
        /// 改价原因Id
        /// </summary>
        public long ChangeAmountReasonId { get; set; }
        /// <summary>
        /// 改价原因名称
        /// 用于标识特殊处理的原因类型
        /// </summary>
        public string ChangeAmountReason { get; set; }

        /// <summary>
        /// 改价授权人Id
        /// </summary>
        public long ChangeAmountAuthId { get; set; }

        /// <summary>
        /// 改价授权人
        /// </summary>
        public string ChangeAmountAuth { get; set; }

        /// <summary>
        /// 原始宴会预付金，用于计算差额以便处理订金单
        /// </summary>
        public decimal OriginPrepareAmount { get; set; }

        /// <summary>
        /// 预付金退款记录
        /// </summary>
        public List<PrepareRefundRecordVModel> PrepareRefundRecords { get; set; }

        /// <summary>
        /// 券折抵金额
        /// </summary>
        public decimal DeductionCouponAmount { get; set; }
    }

    /// <summary>
    /// 预付金退款记录
    /// </summary>
    public class PrepareRefundRecordVModel
    {
        /// <summary>
        /// Amount of prepaid money refunded in one refund.
        /// </summary>
        public decimal RefundPrepareAmount { get; set; }
        /// <summary>
        /// When this refund happened; records build up in order so the total refunded can be
        /// rebuilt against OriginPrepareAmount.
        /// </summary>
        public DateTime Time { get; set; }
    }
}
