namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 会员周期类型
    /// </summary>
    public enum MemCycleType
    {
        /// <summary>
        /// 每天                  
        /// </summary>
        EveryDay = 1,
        /// <summary>
        /// 每周
        /// </summary>
        EveryWeek = 2,
        /// <summary>
        /// 每月
        /// </summary>
        EveryMonth = 3
    }
}
