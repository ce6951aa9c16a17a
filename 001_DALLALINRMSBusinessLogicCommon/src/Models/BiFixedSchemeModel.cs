namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    using System;

    /// <summary>
    /// 定时价方案
    /// </summary>
    [Serializable]
    public class BiFixedSchemeModel
    {
        /// <summary>
        /// 审核状态
        /// </summary>
        public int? AuditStatus { get; set; }

        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? AuditTime { get; set; }

        /// <summary>
        /// 审核人主键
        /// </summary>
        public uint? AuditorId { get; set; }

        /// <summary>
        /// created_by
        /// </summary>
        public uint CreatedBy { get; set; }

        /// <summary>
        /// created_on
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// created_org
        /// </summary>
        public uint CreatedOrg { get; set; }

        /// <summary>
        /// description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// enterprise_brand_id
        /// </summary>
        public uint EnterpriseBrandId { get; set; }

        /// <summary>
        /// fixed_price_strategy_id
        /// </summary>
        public uint FixedPriceStrategyId { get; set; }

        /// <summary>
        /// is_all_shop
        /// </summary>
        public int IsAllShop { get; set; }

        /// <summary>
        /// is_enable
        /// </summary>
        public int IsEnable { get; set; }

        /// <summary>
        /// modified_by
        /// </summary>
        public uint? ModifiedBy { get; set; }

        /// <summary>
        /// modified_on
        /// </summary>
        public DateTime? ModifiedOn { get; set; }

        /// <summary>
        /// 期限筛选
        /// </summary>
        public string PeriodFilter { get; set; }

        /// <summary>
        /// statusCode
        /// </summary>
        public sbyte StatusCode { get; set; }

        /// <summary>
        /// 方案名称
        /// </summary>
        public string StrategyName { get; set; }

        /// <summary>
        /// 方案编号
        /// </summary>
        public string StrategySerial { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        public int? SyncStatus { get; set; }

        /// <summary>
        /// 用餐时间段
        /// </summary>
        public int UsePeriod { get; set; }

        /// <summary>
        /// 有效开始时间
        /// </summary>
        public DateTime ValidBeginDate { get; set; }

        /// <summary>
        /// 有效结束时间
        /// </summary>
        public DateTime ValidEndDate { get; set; }
    }
}
