using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 物理卡销售方式
/// </summary>
public enum PhysicalCardSalesType
{
    /// <summary>
    /// POS后台
    /// </summary>
    [Description("Pos")]
    Pos = 1,
}
