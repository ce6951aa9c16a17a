/*
 * Reports whether one dish spec can be sold, and at which price and menu. When it cannot, reason
 * pairs are listed.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

public class DishSpecSaleResult
{
    /// <summary>
    /// Only code in the same assembly can assign Spec.
    /// </summary>
    public DishSpecModel Spec { get; internal set; }

    public bool CanSale { get; set; }

    public decimal SalePrice { get; set; }

    public long MenuId { get; set; }

    public string MenuName { get; set; }

    /// <summary>
    /// 出售状态为false时，不能出售的原因
    /// </summary>
    public List<Tuple<string, string>> DisabledSaleDesc { get; set; }

    public bool UsedTimespan { get; set; }
}
