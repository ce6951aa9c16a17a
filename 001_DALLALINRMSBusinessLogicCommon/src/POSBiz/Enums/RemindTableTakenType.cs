namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 台位提醒类型
    /// </summary>
    public enum RemindTableTakenType
    {
        /// <summary>
        /// 定时提醒
        /// </summary>
        SolidRemind = 1,
        /// <summary>
        /// 超时提醒
        /// </summary>
        MinutesRemind = 2,
    }
}
