namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 充值赠送类型
    /// </summary>
    public	enum RechargeGiveType
    {
        /// <summary>
        /// 赠储
        /// </summary>
        GiveAmount = 1,
        /// <summary>
        /// 赠积分
        /// </summary>
        GiveScore = 2,
        /// <summary>
        /// 赠券
        /// </summary>
        GiveCoupon = 3
    }
}
