/*
 * Holds a coupon's trial result: its dates, status and sort index, plus its basic, time, scope and
 * preferential configs. It also builds a readable usage-rule text from the scope and preferential
 * configs. UseRuleDescription is recomputed on every read and is ignored by both Newtonsoft and
 * System.Text.Json, so it never appears in serialized payloads.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon
{
    /// <summary>
    /// 优惠券的试算结果
    /// </summary>
    public class DeductionCouponVModel
    {
        /// <summary>
        /// 优惠券Id
        /// </summary>
        public long DeductionCouponId { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string CouponName { get; set; }

        /// <summary>
        /// 优惠券类型
        /// </summary>
        public int CouponType { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 结束天数
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 基本配置
        /// </summary>
        public DeductionCouponBasicConfig BasicConfig { get; set; }

        /// <summary>
        /// 有效时间配置
        /// </summary>
        public DeductionCouponTimeConfig TimeConfig { get; set; }

        /// <summary>
        /// 适用范围配置
        /// </summary>
        public DeductionCouponScopeRuleConfig ScopeConfig { get; set; }

        /// <summary>
        /// 优惠规则配置
        /// </summary>
        public DeductionCouponPreferentialRuleConfig PreferentialConfig { get; set; }

        /// <summary>
        /// 券当前状态
        /// </summary>
        public int CouponStatus { get; set; }

        /// <summary>
        /// 排序用索引
        /// </summary>
        public int SortIndex { get; set; }

        /// <summary>
        /// 使用规则
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]  
        [System.Text.Json.Serialization.JsonIgnore]            
        public string UseRuleDescription
        {
            // ScopeConfig and PreferentialConfig are read without null checks, so both must be set
            // before this getter is used.
            get
            {
                // Parts are collected in a fixed order: scope first, then the threshold rule, then
                // the sharing restriction.
                var ruleList = new List<string>();

                // Exactly one scope phrase is always added: all dishes or specified dishes.
                if (this.ScopeConfig.IsAllDish)
                {
                    ruleList.Add("所有菜品生效");
                }
                else ruleList.Add("指定菜品生效");

                // Each threshold type puts SatisfyAmount into its own text, and the per-order
                // limit suffix is added only when OrderLimitMaxNum is above zero. For example,
                // OrderSatisfy with SatisfyAmount 100 and OrderLimitMaxNum 2 gives
                // 订单金额满￥100元可使用，每单限2张. With OrderLimitMaxNum 0, the suffix is left off. A
                // preferential type not listed here adds no threshold phrase.
                switch (this.PreferentialConfig.PreferentialType)
                {
                    case DeductionCouponPreferentialType.NoThreshold:
                        ruleList.Add("无门槛");
                        break;
                    case DeductionCouponPreferentialType.OrderSatisfy:
                        ruleList.Add($"订单金额满￥{this.PreferentialConfig.SatisfyAmount}元可使用{(this.PreferentialConfig.OrderLimitMaxNum > 0 ? $"，每单限{this.PreferentialConfig.OrderLimitMaxNum}张" : "")}");
                        break;
                    case DeductionCouponPreferentialType.AmountSatisfy:
                        ruleList.Add($"订单金额每满￥{this.PreferentialConfig.SatisfyAmount}元可使用{(this.PreferentialConfig.OrderLimitMaxNum > 0 ? $"，每单限{this.PreferentialConfig.OrderLimitMaxNum}张" : "")}");
                        break;
                    case DeductionCouponPreferentialType.DishOrderSatisfy:
                        ruleList.Add($"适配菜品金额满￥{this.PreferentialConfig.SatisfyAmount}元可使用{(this.PreferentialConfig.OrderLimitMaxNum > 0 ? $"，每单限{this.PreferentialConfig.OrderLimitMaxNum}张" : "")}");
                        break;
                    case DeductionCouponPreferentialType.DishAmountSatisfy:
                        ruleList.Add($"适配菜品金额每满￥{this.PreferentialConfig.SatisfyAmount}元可使用{(this.PreferentialConfig.OrderLimitMaxNum > 0 ? $"，每单限{this.PreferentialConfig.OrderLimitMaxNum}张" : "")}");
                        break;
                }

                // Only a coupon that cannot be shared adds a restriction phrase; shareable coupons
                // say nothing about sharing.
                if (!this.PreferentialConfig.IsOtherDiscountShare)
                {
                    ruleList.Add("不可与其它优惠同享");
                }

                // Parts are joined with a full-width semicolon. For example, a shareable all-dish
                // coupon with no threshold reads 所有菜品生效；无门槛.
                return string.Join("；", ruleList);
            }
        }
    }
}
