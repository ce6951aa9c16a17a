namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 结算模式
    /// </summary>
    public enum SettleMode : short
    {
        /// <summary>
        /// Backed by short, so values must fit sixteen bits; Restaurant is the non-snack mode.
        /// </summary>
        Restaurant = 1,

        /// <summary>
        /// 堂食
        /// </summary>
        SnackDining = 2,

        /// <summary>
        /// 外卖
        /// </summary>
        SnackSendDish = 3,

        /// <summary>
        /// 快餐一步完成
        /// </summary>
        SnackAutoSettle = 4
    }
}
