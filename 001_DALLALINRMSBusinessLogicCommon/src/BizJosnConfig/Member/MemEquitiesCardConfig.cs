using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member
{
    /// <summary>
    /// 权益卡适用范围配置
    /// </summary>
    public class MemEquitiesCardScopeConfig
    {
        /// <summary>
        /// 全部会员开关
        /// </summary>
        public bool IsAllMember { get; set; } = false;

        /// <summary>
        /// 会员卡类型
        /// </summary>
        public List<MemCardType> CardTypes { get; set; } = [];

        /// <summary>
        /// 适用门店开关
        /// </summary>
        public bool IsAllShop { get; set; }

        /// <summary>
        /// 适用机构
        /// </summary>
        public List<long> OrgIds { get; set; } = [];

        /// <summary>
        /// 销售渠道
        /// </summary>
        public List<ChannelType> Channels { get; set; } = [];

        /// <summary>
        /// 支持线上续费
        /// </summary>
        public bool IsOnlineRenew { get; set; } = false;

        /// <summary>
        /// 截止有效期前
        /// </summary>
        public int OnlineRenewLimitLastDay { get; set; }

        /// <summary>
        /// 限制销售份数
        /// </summary>
        public bool IsLimitSaleNum { get; set; } = false;

        /// <summary>
        /// 限制份数
        /// </summary>
        public int LimitSaleNum { get; set; } = 0;
    }

    /// <summary>
    /// 权益卡赠送规则.
    /// </summary>
    public class MemEquitiesCardRewardConfig
    {
        /// <summary>
        /// 是否开启营销活动
        /// </summary>
        public bool IsActivity { get; set; } = false;

        /// <summary>
        /// 购卡奖励
        /// </summary>
        public OpenCardReward OpenCard { get; set; } = new OpenCardReward();

        /// <summary>
        /// 续期奖励
        /// </summary>
        public RenewalReward Renewal { get; set; } = new RenewalReward();

        /// <summary>
        /// 周期赠送
        /// </summary>
        public PeriodicityReward Periodicity { get; set; } = new PeriodicityReward();

        /// <summary>
        /// 购卡奖励配置.
        /// </summary>
        public class OpenCardReward
        {
            /// <summary>
            /// 赠送开关
            /// </summary>
            public bool IsGiveScore { get; set; } = false;

            /// <summary>
            /// 赠送积分
            /// </summary>
            public int GiveScore { get; set; } = 0;

            /// <summary>
            /// 是否赠送优惠券
            /// </summary>
            public bool IsGiveCoupon { get; set; } = false;

            /// <summary>
            /// 优惠券列表
            /// </summary>
            public List<GiveCouponConfig> GiveCoupons { get; set; } = [];

            /// <summary>
            /// 赠送类型
            /// </summary>
            public CouponGiveType GiveType { get; set; } = CouponGiveType.SingleUse;

            /// <summary>
            /// 赠送时间
            /// </summary>
            public TimeSpan GiveTime { get; set; }

            /// <summary>
            /// 赠送周期
            /// </summary>
            public MemCycleType Cycle { get; set; } = MemCycleType.EveryDay;

            /// <summary>
            /// 赠送周期-周几
            /// </summary>
            public List<int> WeekDays { get; set; } = [];

            /// <summary>
            /// 赠送周期-月几号
            /// </summary>
            public List<int> MonthDays { get; set; } = [];

            /// <summary>
            /// 每个周期赠送几次
            /// </summary>
            public int PeriodsNum { get; set; }
        }

        /// <summary>
        /// 续期奖励配置.
        /// </summary>
        public class RenewalReward
        {
            /// <summary>
            /// 是否赠送积分
            /// </summary>
            public bool IsGiveScore { get; set; } = false;

            /// <summary>
            /// 赠送积分
            /// </summary>
            public int GiveScore { get; set; } = 0;

            /// <summary>
            /// 是否赠送优惠券
            /// </summary>
            public bool IsGiveCoupon { get; set; } = false;

            /// <summary>
            /// 优惠券列表
            /// </summary>
            public List<GiveCouponConfig> GiveCoupons { get; set; } = [];
        }

        /// <summary>
        /// 周期赠送配置.
        /// </summary>
        public class PeriodicityReward
        {
            /// <summary>
            /// 是否周期赠送
            /// </summary>
            public bool IsPeriodicityReward { get; set; }

            /// <summary>
            /// 赠送时间
            /// </summary>
            public TimeSpan GiveTime { get; set; }

            /// <summary>
            /// 赠送周期
            /// </summary>
            public MemCycleType Cycle { get; set; } = MemCycleType.EveryDay;

            /// <summary>
            /// 赠送周期-周几
            /// </summary>
            public List<int> WeekDays { get; set; } = [];

            /// <summary>
            /// 赠送周期-月几号
            /// </summary>
            public List<int> MonthDays { get; set; } = [];

            /// <summary>
            /// 优惠券列表
            /// </summary>
            public List<GiveCouponConfig> GiveCoupons { get; set; } = [];

            /// <summary>
            /// 每个周期赠送几次
            /// </summary>
            public int PeriodsNum { get; set; }
        }
    }

    /// <summary>
    /// 权益卡购还本送联动配置.
    /// </summary>
    public class MemEquitiesCardScoreConfig
    {
        /// <summary>
        /// 开启权益卡积分抵现开关
        /// </summary>
        public bool IsOpenScore { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumeAmount { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        public int GiveScore { get; set; }
    }

    /// <summary>
    /// 权益卡档位销售配置.
    /// </summary>
    public class MemEquitiesCardSaleConfig
    {
        /// <summary>
        /// 销售档位
        /// </summary>
        public List<SaleGearPosition> Positions { get; set; } = [];

        /// <summary>
        /// 销售档位实体
        /// </summary>
        public class SaleGearPosition
        {
            /// <summary>
            /// 是否推荐档位
            /// </summary>
            public bool IsRec { get; set; } = false;

            /// <summary>
            /// 档位Id
            /// </summary>
            public int GearPositionId { get; set; }

            /// <summary>
            /// 档位名称
            /// </summary>
            public string GearPositionName { get; set; } = null!;

            /// <summary>
            /// 有效天数
            /// </summary>
            public int Days { get; set; }

            /// <summary>
            /// 划线价
            /// </summary>
            public decimal OriginalPrice { get; set; } = 0M;

            /// <summary>
            /// 现价
            /// </summary>
            public decimal SalePrice { get; set; } = 0M;

            /// <summary>
            /// 是否开启活动价
            /// </summary>
            public bool IsOpenActivity { get; set; } = false;

            /// <summary>
            /// 首购买价
            /// </summary>
            public bool IsFirstPrice { get; set; } = false;

            /// <summary>
            /// 首购价
            /// </summary>
            public decimal FirstPrice { get; set; } = 0M;

            /// <summary>
            /// 续购价
            /// </summary>
            public bool IsRenewalPrice { get; set; } = false;

            /// <summary>
            /// 续购价
            /// </summary>
            public decimal RenewalPrice { get; set; } = 0M;

            /// <summary>
            /// 折算共享优惠
            /// </summary>
            public bool IsDiscountPrice { get; set; } = false;

            /// <summary>
            /// 折算折扣
            /// </summary>
            public decimal DiscountPrice { get; set; } = 0M;
        }
    }
}
