namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 会员登录类型
    /// </summary>
    public enum MemberLoginType
    {
        /// <summary>
        /// 默认
        /// </summary>
        None = 0,

        /// <summary>
        /// 手动输入
        /// </summary>
        Search = 1,

        /// <summary>
        /// 读卡器读取
        /// </summary>
        ReadCard = 2,

        /// <summary>
        /// 点餐扫码
        /// </summary>
        ScanOrderDish = 3,

        /// <summary>
        /// 会员码
        /// </summary>
        MemberCode = 4,

        /// <summary>
        /// 券码
        /// </summary>
        CouponCode = 5

    }
}
