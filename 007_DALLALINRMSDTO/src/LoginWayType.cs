namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 登陆方式
    /// </summary>
    public enum LoginWayType
    {
        /// <summary>
        /// None is -1, so zero is already the account login.
        /// </summary>
        None = -1,
        /// <summary>
        /// 账户登陆
        /// </summary>
        Account = 0,

        /// <summary>
        /// 刷卡登陆
        /// </summary>
        Card,

        /// <summary>
        /// 账户&刷卡登陆
        /// </summary>
        AccountAndCard
    }
}
