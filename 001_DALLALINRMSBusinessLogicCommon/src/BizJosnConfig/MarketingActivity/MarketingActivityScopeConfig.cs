using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MarketingActivity
{
    /// <summary>
    /// 会员活动使用范围配置
    /// </summary>
    public class MarketingActivityScopeConfig
    {
        /// <summary>
        /// 是否全部门店
        /// </summary>
        public bool IsAllShop { get; set; }
        /// <summary>
        /// 销售渠道 PreferenceSalesChannel
        /// </summary>
        public List<string> Channels { get; set; } = [];
        /// <summary>
        /// 会员卡ID
        /// </summary>
        public List<long> CardTypeIds { get; set; } = [];
        /// <summary>
        /// 门店OrgID集合
        /// </summary>
        public List<long> OrgIds { get; set; } = [];
    }
}
