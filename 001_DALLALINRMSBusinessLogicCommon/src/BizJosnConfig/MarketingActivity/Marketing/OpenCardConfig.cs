using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MarketingActivity.Marketing
{
    /// <summary>
    /// 会员活动 具有下级层级机制条件的配置
    /// </summary>
    public class OpenCardRewardConfig
    {
        /// <summary>
        /// 赠送优惠券
        /// </summary>
        public List<GiveCouponConfig> GiveCoupons {  get; set; }=new();
 
        /// <summary>
        /// 每次消费赠送几倍积分
        /// </summary>
        public int GiveScore { get; set; }

    }
    /// <summary>
    /// 会员活动 购买者权益配置
    /// </summary>
    public class OpenCardOtherConfig
    {
        /// <summary>
        /// 是否开启短信通知
        /// </summary>
        public bool IsSendSMS {  get; set; }
        /// <summary>
        /// 是否开启公众号通知
        /// </summary>
        public bool IsSendWechat { get; set; }

        /// <summary>
        /// 到期前几天通知
        /// </summary>
        public int SendAdvanceDay { get; set; }

    }

    /// <summary>
    /// 会员活动 所送即所得规则配置配置
    /// </summary>
    public class SmartStoredValueRewardConfig
    {

        /// <summary>
        /// 合计消费
        /// </summary>
        public decimal ConsumeAmount { get; set; }

        /// <summary>
        /// 计算订单支付额方式
        /// 订单实付款/订单应付款/(订单应付款-储值支付的金额)
        /// </summary>
       public ConsumePayType ConsumePayType { get; set; }= ConsumePayType.OrderNeedPayAmount;
        /// <summary>
        /// 是否开启阶梯购订单免单
        /// </summary>
       public bool IsMultipleFreeOrder { get; set; }
        /// <summary>
        /// 多阶梯购时N倍免单
        /// </summary>
       public int FreeOrderMultiple { get; set; }
        /// <summary>
        /// 储值消费训则类型
        /// 扣除个位数/消费转存储值
        /// </summary>
       public StoredValueAdjustType AdjustType { get; set; }= StoredValueAdjustType.UnitsDigit;

        /// <summary>
        /// 阶梯充值配置
        /// </summary>
        public List<SmartStoredValueRuleTapPosition> TapPositions { get; set; } = new();

        /// <summary>
        /// 是否开启阶梯充值
        /// </summary>
        public  bool  IsTapPositions { get; set; }

        /// <summary>
        /// 阶梯充值实体
        /// </summary>
        public class SmartStoredValueRuleTapPosition
        {
            /// <summary>
            /// 充值档位ID
            /// </summary>
            public int TapPositionId { get; set; }
            /// <summary>
            /// 消费倍数 计算方式剩余个位小于等于0/等于触发倍数
            /// </summary>
            public decimal ConsumeMultiple { get; set; }
            /// <summary>
            /// 赠送余额比例
            /// </summary>
            public decimal GiveAmountRatio { get; set; }
            /// <summary>
            /// 赠送积分比例
            /// </summary>
            public decimal GiveScoreRatio { get; set; }
            /// <summary>
            /// 赠送优惠券
            /// </summary>
            public List<GiveCouponConfig> GiveCoupons {get;set;}
        }
    }

}
