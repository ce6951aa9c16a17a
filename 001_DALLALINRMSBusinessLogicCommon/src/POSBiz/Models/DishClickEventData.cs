/*
 * Pairs a clicked dish with a quantity and a group-coupon flag that defaults to false.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

public class DishClickEventData
{
    public DishPriceModel Dish { get; set; }

    public decimal Num { get; set; }

    public bool IsGroupCouponOrderDish { get; set; } = false;
}
