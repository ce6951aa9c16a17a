using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 枚举TimeCharge类型
    /// </summary>
    public enum TimeChargeType
    {
        /// <summary>
        /// 时段
        /// </summary>
        [EnumDescription("时段收费")]
        TimeRange = 1,
        /// <summary>
        /// 阶梯
        /// </summary>
        [EnumDescription("阶梯收费")]
        Bench = 1 << 1,
        /// <summary>
        /// 包段
        /// </summary>
        [EnumDescription("包段收费")]
        Package = 3,
        ReverseCalculateConsumption = 4,
        
    }
}
