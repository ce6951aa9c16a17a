namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 消费赠送积分比较金额方式 1-订单金额 2-实付金额
/// </summary>
public enum ConsumeGiveScoreType
{
    /// <summary>
    /// Per the summary, 1 compares against the order amount and 2 against the paid amount.
    /// </summary>
    OrderAmount =1,
    PayAmount = 2,
}
