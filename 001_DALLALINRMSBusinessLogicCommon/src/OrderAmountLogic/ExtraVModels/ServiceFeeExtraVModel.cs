using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 服务费信息
    /// </summary>
    public class ServiceFeeExtraVModel
    {
        /// <summary>
        /// 服务费明细
        /// </summary>
        public List<ServiceFeeExtraVModelDetail> FeeList { get; set; }
    }

    /// <summary>
    /// 服务费明细
    /// </summary>
    public class ServiceFeeExtraVModelDetail
    {
        /// <summary>
        /// 服务费名称
        /// </summary>
        public string FeeName { get; set; }

        /// <summary>
        /// 服务费应收
        /// </summary>
        public decimal OriginAmount { get; set; }

        /// <summary>
        /// 服务费优惠
        /// </summary>
        public decimal PromoAmount { get; set; }

        /// <summary>
        ///服务费实收
        /// </summary>
        public decimal ActualAmount { get; set; }

        /// <summary>
        /// 支付优惠金额
        /// </summary>
        public decimal PayPromoAmount { get; set; }
        
        /// <summary>
        /// 服务费的营收额
        /// </summary>
        public decimal IncomeAmount { get; set; }

        /// <summary>
        /// 手动服务费类型
        /// </summary>
        public int FeeType { get; set; }

        /// <summary>
        /// 服务费类型
        /// </summary>
        public int ServiceFeeType { get; set; }
    }
}
