namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 阶梯计费循环规则（ServiceTimeTieredPriceConfig.CircularRule）
/// </summary>
public enum ServiceTimeCycleType
{
    /// <summary>
    /// 按当前计费时段循环，不按天重新计阶梯
    /// </summary>
    CurrentRangeCycle = 0
}
