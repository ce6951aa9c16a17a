/*
 * Smart stored-value adjustment rule, working at the units, tens or hundreds digit.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 充值活动-智能储值调整规则
    /// </summary>
    public enum StoredValueAdjustType
    {
        UnitsDigit = 1,

        TensDigit = 2,

        HundredsDigit = 3
    }
}
