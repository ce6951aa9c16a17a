using System;

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// One time window of a fixed-price scheme, linked by FixedPriceStrategyId. BeginTime and
    /// EndTime are TimeSpan offsets within a day. Nothing here orders them, so a window that
    /// crosses midnight depends on how callers compare them. Ids are unsigned, so they cannot hold
    /// negative values.
    /// </summary>
    [Serializable]
    public class BiFixedPriceSchemeTimespanModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public TimeSpan BeginTime { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public uint CreatedBy { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 机构
        /// </summary>
        public uint CreatedOrg { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public TimeSpan EndTime { get; set; }
        /// <summary>
        /// 方案给id
        /// </summary>
        public uint FixedPriceStrategyId { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public uint Id { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public uint ModifiedBy { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// 状态码
        /// </summary>
        public sbyte StatusCode { get; set; }
    }
}
