namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Over is 99, leaving a gap after 2.
    /// </summary>
    public enum DiningOrderStatus
    {
        /// <summary>
        /// 点单中
        /// </summary>
        Take = 1,

        /// <summary>
        /// 预结中
        /// </summary>
        Bill = 2,

        /// <summary>
        /// 已结账
        /// </summary>
        Over = 99,
        Returned = 4,
        Canceled = 3,
    }
}
