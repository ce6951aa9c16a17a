using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member
{
    /// <summary>
    /// 会员卡基础信息配置
    /// </summary>
    public class MemCardTypeBasicConfig
    {
        /// <summary>
        /// 是否全部门店
        /// </summary>
        public bool IsAllShop { get; set; }
        /// <summary>
        /// 机构数据
        /// </summary>
        public List<long> OrgIds { get; set; } = [];
        /// <summary>
        /// 是否统一会员卡面图片
        /// </summary>
        public bool IsUnityFaceImage { get; set; } = true;
        /// <summary>
        /// 会员卡面图片Url
        /// </summary>
        public string? FaceImageUrl { get; set; }
        /// <summary>
        /// 门店案户端图标Url
        /// </summary>
        public string? ShopIcon { get; set; }
        /// <summary>
        /// 升降级方案
        /// </summary>
        public UpgradeDemoteType UpgradeDemoteType { get; set; }
    }

    /// <summary>
    /// 不统一会员卡面图片配置
    /// </summary>
    public class CardLevelFaceImageConfig
    {
        /// <summary>
        /// 会员卡类型等级Id
        /// </summary>
        public long CardLevelId { get; set; }
        /// <summary>
        /// 会员自定义卡面图片Url
        /// </summary>
        public string FaceImageUrl { get; set; } = null!;
    }

    /// <summary>
    /// 会员卡消费规则配置
    /// </summary>
    public class MemConsumeRuleBasicConfig
    {
        /// <summary>
        /// 机构数据
        /// </summary>
        public List<long> OrgIds { get; set; } = null!;
        /// <summary>
        /// 会员卡扣费顺序
        /// </summary>
        public MemCardDeductionOrder DeductionOrder { get; set; }
        /// <summary>
        /// 是否自定义赠送的本金和赠送的余额的扣费占比(不为0时使用)
        /// </summary>
        public bool IsUserDefinedDeductionRatio { get; set; }
        /// <summary>
        /// 自定义占比本金
        /// </summary>
        public decimal SelfAmountRatio { get; set; }
        /// <summary>
        /// 自定义占比赠送额
        /// </summary>
        public decimal GiveAmountRatio { get; set; }
    }

    /// <summary>
    /// Recharge and per-order spending limits for a card. LimitAmount, and which of the two limit
    /// types applies, only take effect when IsThatDayRechargeConsumeLimit is set, and DishCount
    /// only when IsDishLimit is set. Nothing here checks or clamps these values.
    /// </summary>
    public class MemConsumeRuleConsumeConfig
    {
        /// <summary>
        /// 储值当天消费是否限制
        /// </summary>
        public bool IsThatDayRechargeConsumeLimit { get; set; }
        /// <summary>
        /// 储值当天消费限制
        /// </summary>
        public RechargeConsumeLimitType RechargeConsumeLimitType { get; set; }
        /// <summary>
        /// 储值后指定时间后才可消费
        /// </summary>
        public ConsumeLimitType ConsumeLimitType { get; set; }
        /// <summary>
        /// 储值限制金额
        /// </summary>
        public decimal LimitAmount { get; set; }
        /// <summary>
        /// 单笔消费菜品数
        /// </summary>
        public bool IsDishLimit { get; set; }
        /// <summary>
        /// 是否排除菜品数
        /// </summary>
        public bool IsExcludeDish { get; set; }
        /// <summary>
        /// 菜品数
        /// </summary>
        public int DishCount { get; set; }
    }

    /// <summary>
    /// 会员卡消费规则进阶配置
    /// </summary>
    public class MemConsumeRuleAdvancedConfig
    {
        /// <summary>
        /// 是否开启小额免密支付
        /// </summary>
        public bool IsPwdFree { get; set; }
        /// <summary>
        /// 小额免密支付金额
        /// </summary>
        public decimal PwdFreeAmount { get; set; }
    }

    /// <summary>
    /// 积分设置
    /// </summary>
    public class MemCardTypeScoreConfig
    {
        /// <summary>
        /// 获取积分方式
        /// </summary>
        public ConsumeGiveScoreType GiveScoreType { get; set; } = ConsumeGiveScoreType.OrderAmount;
        /// <summary>
        /// 是否全部等级
        /// </summary>
        public bool IsAllLevel { get; set; } = false;
        /// <summary>
        /// 积分清零规则
        /// </summary>
        public ScoreCleanType ScoreCleanType { get; set; } = ScoreCleanType.NoClean;
        /// <summary>
        /// 是否优惠券共享积分
        /// </summary>
        public bool IsCouponShare { get; set; } = false;
        /// <summary>
        /// 指定日期几天后清零
        /// </summary>
        public int CleanDay { get; set; } = 0;
        /// <summary>
        /// 固定日期清零规则
        /// </summary>
        public FixedDateType FixedDateType { get; set; } = FixedDateType.EveryYearLastDay;
        /// <summary>
        /// 固定时长清零规则
        /// </summary>
        public FixedDurationType FixedDurationType { get; set; } = FixedDurationType.OneYear;
    }
}
