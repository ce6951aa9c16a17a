namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 会员设置类型
    /// </summary>
    public enum MemberSettingType
    {
        /// <summary>
        /// 业务设置
        /// </summary>
        BusinessSetting = 1,

    }
}
