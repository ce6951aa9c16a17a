/*
 * Runs item then fee amount calculation, and appends the order's comma-separated exception flags
 * to a list the caller owns.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public partial class OrderModel
{
    /// <summary>
    /// 计算菜品和收费项目金额（优惠已写入明细后）
    /// </summary>
    internal void CalcOrderAmount()
    {
        CalcItemsAmount();
        CalcOrderFeesAmount();
    }

    /// <summary>
    /// 汇总订单异常标记
    /// </summary>
    internal void AddExceptionFlag(List<string> exceptionFlag)
    {
        if (!string.IsNullOrWhiteSpace(Order.ExceptionFlag))
        {
            // Empty segments are dropped; entries are not trimmed or deduplicated.
            exceptionFlag.AddRange(Order.ExceptionFlag.Split([','], StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
