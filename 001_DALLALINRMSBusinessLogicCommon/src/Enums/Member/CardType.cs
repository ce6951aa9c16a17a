namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 70 and 80 differ from MemberCardType, where the member card is 1 and the gift card is 2.
    /// </summary>
    public enum CardType
    {
        /// <summary>
        /// 会员卡
        /// </summary>
        MemberCard = 70,

        /// <summary>
        /// 礼品卡
        /// </summary>
        GiftCard = 80
    }
}
