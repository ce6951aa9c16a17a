namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台单类型
    /// </summary>
    public enum TableBillControlType
    {
        /// <summary>
        /// POS
        /// </summary>
        POS = 1,
        /// <summary>
        /// 厨打
        /// </summary>
        Kit =2
    }
}
