namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 密码编码类型
    /// </summary>
    public enum PasswordEncodeType
    {
        /// <summary>
        /// 不设密码
        /// </summary>
        None = 0,

        /// <summary>
        /// DALLALIN.RMS
        /// </summary>
        V1 = 1,

        /// <summary>
        /// RAMS
        /// </summary>
        V2 = 2
    }
}
