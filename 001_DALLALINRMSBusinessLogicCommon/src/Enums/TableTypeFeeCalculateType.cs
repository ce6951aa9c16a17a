namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// How a table fee is computed: fixed per table, per person, a percentage of the bill, or by
    /// time used. Rate and TimeCharges need different inputs than the first two.
    /// </summary>
    public enum TableTypeFeeCalculateType
    {
        /// <summary>
        /// 按桌
        /// </summary>
        Const = 1,
        /// <summary>
        /// 按人
        /// </summary>
        PerPerson = 2,
        /// <summary>
        /// 百分比
        /// </summary>
        Rate = 3,
        /// <summary>
        /// 按时长计价
        /// </summary>
        TimeCharges = 4,
        MinTimeDrawInAdvance = 5,
    }
}
