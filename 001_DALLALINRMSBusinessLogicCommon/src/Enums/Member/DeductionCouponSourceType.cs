namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 抵用券来源类型
    /// </summary>
    public enum DeductionCouponSourceType
    {
        /// <summary>
        /// 自身发放
        /// </summary>
        Oneself = 1
    }
}
