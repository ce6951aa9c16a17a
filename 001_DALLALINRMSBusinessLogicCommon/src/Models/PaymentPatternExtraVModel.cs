#region using

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// 支付方式额外字段配置
    /// </summary>
    public class PaymentPatternExtraVModel
    {
        /// <summary>
        /// 实收规则:0-无;1-整数;2-按比例
        /// </summary>
        public int RealIncomeRule { get; set; }

        /// <summary>
        /// "实收比率，根据实收规则取比率的小数"
        /// </summary>
        public decimal RealIncomeRatio { get; set; }

        /// <summary>
        /// 会员赠送金额是否实收；可选值：1 - 否，实收按会员实际支付金额;0 - 是
        /// </summary>
        public int MemberGifPayIncomeRule { get; set; }

        /// <summary>
        /// 发票付
        /// </summary>
        public int InvoiceRule { get; set; }

        /// <summary>
        /// 是否允许积分抵扣支付
        /// </summary>
        public int IsAllowScore { get; set; }

        /// <summary>
        /// 是否允许钱箱存取
        /// </summary>
        public int IsAllowCashbox { get; set; }

        /// <summary>
        /// 积分是否来自优惠券抵用金（如果IsAllowScore为true，可在前台才会看到此字段
        /// </summary>
        public bool ScorePayIsCouponShare { get; set; }
    }
}
