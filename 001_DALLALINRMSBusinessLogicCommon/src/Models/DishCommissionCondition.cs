namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// None is 0, so an unset or default value means no commission condition.
    /// </summary>
    public enum DishCommissionCondition
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 超部分
        /// </summary>
        ExceedPart = 1,
        /// <summary>
        /// 超全部
        /// </summary>
        ExceedAll = 2,
    }
}
