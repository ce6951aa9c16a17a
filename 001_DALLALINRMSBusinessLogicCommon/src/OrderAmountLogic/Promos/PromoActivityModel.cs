/*
 * Holds one promotion activity as stored in the database. Identity, naming, status and validity
 * dates are plain values, while each configuration section is kept as a raw JSON string. The doc
 * comments name the typed config class each string is bound to, such as TimeConfig or
 * RewardConfig; the class itself does no parsing.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 在数据库中定义的活动
    /// </summary>
    public class PromoActivityModel
    {
        public long ActivityId { get; set; }

        public long EquitiesCardId { get; set; }

        /// <summary>
        /// Category, type and status are stored as raw integers, with no enum conversion in this
        /// class.
        /// </summary>
        public int ActivityCategory { get; set; }

        public int ActivityType { get; set; }

        public string ActivityName { get; set; }
        /// <summary>
        /// 活动编码，可根据需求使用，与业务无关；辅助查询条件，由集团生成
        /// </summary>
        public string ActivitySerial { get; set; }

        public string ActivityTitle { get; set; }

        public string ActivityShowTag { get; set; }

        public long ActivityGroupId { get; set; }

        public string ActivityDescription { get; set; }

        public int ActivityStatus { get; set; }

        public DateTime BeginDate { get; set; }

        public DateTime EndDate {  get; set; }

        /* 接下来配置是用来承载json数据，定义有序就没什么用了 */
        /// <summary>
        /// 绑定 <see cref="BasicConfig"/>
        /// </summary>
        public string BasicConfig { get; set; }
        /// <summary>
        /// 绑定 <see cref="TimeConfig"/>
        /// </summary>
        public string TimeConfig { get; set; }
        /// <summary>
        /// 绑定 <see cref="PromotionScopeConfig"/>
        /// </summary>
        public string ScopeConfig { get; set; }
        /// <summary>
        /// 绑定 <see cref="RuleConfig"/>
        /// </summary>
        public string RuleConfig { get; set; }
        /// <summary>
        /// 绑定 <see cref="ParticipationRuleConfig"/>
        /// </summary>
        public string ParticipationRuleConfig { get; set; }
        /// <summary>
        /// 绑定 <see cref="RewardConfig"/>
        /// </summary>
        public string RewardConfig { get; set; }
        /// <summary>
        /// 绑定 <see cref="ShareConfig"/>
        /// </summary>
        public string ShareConfig { get; set; }
        /// <summary>
        /// Unlike the sections above, these two strings name no typed class they bind to.
        /// </summary>
        public string ThemeDecorationConfig { get; set; }
        public string OtherConfig { get; set; }

        public DateTime ModifiedOn { get; set; }

        public long CreatedOrg {  get; set; }
    }
}
