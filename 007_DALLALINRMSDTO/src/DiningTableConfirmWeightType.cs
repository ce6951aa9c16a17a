namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// None is zero and separate from the explicit no-weighing value 1.
    /// </summary>
    public enum DiningTableConfirmWeightType
    {
        None = 0,
        /// <summary>
        /// 不需要称重
        /// </summary>
        NotNeedConfirmWeight = 1,

        /// <summary>
        /// 等待称重
        /// </summary>
        WaitConfirmWeight = 2,

        /// <summary>
        /// 已经确认称重
        /// </summary>
        HasConfirmWeight = 3
    }
}
