using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Zero means all roles, so an unset value reads as All rather than none; the others are single
    /// roles, not combinable flags.
    /// </summary>
    public enum RoleFlag
    {
        /// <summary>
        ///  全部
        /// </summary>
        [EnumDescription("全部")]
        All = 0,

        /// <summary>
        ///  采购
        /// </summary>
        [EnumDescription("采购")]
        Purchase = 1,

        /// <summary>
        /// 领料
        /// </summary>
        [EnumDescription("领料")]
        Picking = 2,

        /// <summary>
        ///  送餐
        /// </summary>
        [EnumDescription("送餐")]
        SendFood = 3,

        /// <summary>
        /// 业务员
        /// </summary>
        [EnumDescription("业务员")]
        SalesMan = 4
    }
}
