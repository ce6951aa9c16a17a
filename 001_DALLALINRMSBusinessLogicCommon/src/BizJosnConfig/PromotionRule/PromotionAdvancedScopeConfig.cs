namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule
{
    /// <summary>
    /// 优惠智能推荐
    /// </summary>
    public class PromotionAdvancedScopeConfig
    {
        /// <summary>
        /// 是否是所有门店  true:所有门店 false:指定门店
        /// </summary>
        public bool IsAllShop { get; set; }
        /// <summary>
        /// 门店ID组
        /// </summary>
        public List<long> OrgIds { get; set; }
    }
}
