using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 账单抹零信息
/// </summary>
public class ConsumptionRoundoffVModel
{
    /// <summary>
    /// 原始金额
    /// </summary>
    public decimal OriginAmount { get; set; }
    /// <summary>
    /// 抹零后的金额
    /// </summary>
    public decimal RoundoffAmount { get; set; }
    /// <summary>
    /// 抹零规则
    /// </summary>
    public AutoRoundOffRule Rule { get; set; }
}
