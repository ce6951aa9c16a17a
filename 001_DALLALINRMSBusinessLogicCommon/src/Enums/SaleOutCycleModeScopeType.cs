using System;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// Here TimeSpan is 2, whereas in SaleOutTotalModeScopeType it is 3. Do not convert between
    /// these enums by raw number.
    /// </summary>
    public enum SaleOutCycleModeScopeType
    {
        /// <summary>
        /// 当前日
        /// </summary>
        CurrentDate =1,
        /// <summary>
        /// 时间段
        /// </summary>
        TimeSpan =2
    }
}
