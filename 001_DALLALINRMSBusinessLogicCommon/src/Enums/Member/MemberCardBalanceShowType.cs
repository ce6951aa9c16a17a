namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 会员卡余额展示类型
    /// </summary>
    public enum MemberCardBalanceShowType
    {
        /// <summary>
        /// 总卡余额
        /// </summary>
        TotalBalance = 1,
        /// <summary>
        /// 门店卡余额
        /// </summary>
        ShopBalance = 2
    }
}
