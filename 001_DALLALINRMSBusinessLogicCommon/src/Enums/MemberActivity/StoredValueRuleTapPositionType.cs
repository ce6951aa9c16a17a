namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 充值活动储值规则档位类型设置
    /// </summary>
    public enum StoredValueRuleTapPositionType
    {
        /// <summary>
        /// None = 0 has no summary. Ratio is the custom tier, per its summary.
        /// </summary>
        None = 0,
        /// <summary>
        /// 固定档位
        /// </summary>
        Fixed = 1,
        /// <summary>
        /// 自定义档位
        /// </summary>
        Ratio = 2
    }
}
