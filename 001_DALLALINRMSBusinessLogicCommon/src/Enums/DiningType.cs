namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// 就餐方式
    /// </summary>
    public enum DiningType
    {
        /// <summary>
        /// 堂食
        /// </summary>
        DineIn = 1,

        /// <summary>
        /// 外卖
        /// </summary>
        Takeout = 3
    }
}
