namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 票券可兑换菜品的范围条件（同活动的菜品过滤：按菜类或按菜品+份量，允许或排除）
/// </summary>
public class TicketExchangeDishFilter
{
    /// <summary>
    /// 条件类型：1 菜类，2 菜品
    /// </summary>
    public int ItemType { get; set; }

    /// <summary>
    /// 菜类Id或菜品Id
    /// </summary>
    public long ItemId { get; set; }

    /// <summary>
    /// 规格（份量）Id，按菜品时有效
    /// </summary>
    public int UnitId { get; set; }

    /// <summary>
    /// 是否排除：1 排除，0 允许
    /// </summary>
    public int IsFiltered { get; set; }
}
