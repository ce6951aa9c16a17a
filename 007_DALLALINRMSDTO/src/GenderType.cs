namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 性别
    /// </summary>
    public enum GenderType
    {
        /// <summary>
        /// 男
        /// </summary>
        Male = 1,

        /// <summary>
        /// 女
        /// </summary>
        Female = 2
    }
}
