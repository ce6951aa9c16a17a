using System;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// Here TimeSpan is 3 because Forever takes 2, which differs from the cycle-mode enum.
    /// </summary>
    public enum SaleOutTotalModeScopeType
    {
        /// <summary>
        /// 当前日零点起
        /// </summary>
        CurrentDate =1,
        /// <summary>
        /// 永久
        /// </summary>
        Forever =2,

        /// <summary>
        /// 时间段
        /// </summary>
        TimeSpan =3
    }
}
