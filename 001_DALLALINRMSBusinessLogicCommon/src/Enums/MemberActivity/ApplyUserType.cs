namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 充值活动-参与人类型类型-适用用户
    /// </summary>
    public enum ApplyUserType
    {
        /// <summary>
        /// 全部用户
        /// </summary>
        AllUser = 0,

        /// <summary>
        /// 会员
        /// </summary>
        AllMember = 1,

        /// <summary>
        /// 指定会员
        /// </summary>
        PartMember = 2,

        /// <summary>
        /// 非会员
        /// </summary>
        Nonmember = 3
    }
}
