namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// Minimum charge basis: Const is per table; PerPerson multiplies by the headcount.
    /// </summary>
    public enum TableTypeMinimumChargeType
    {
        /// <summary>
        /// 按桌
        /// </summary>
        Const = 1,
        /// <summary>
        /// 按人
        /// </summary>
        PerPerson = 2
    }
}
