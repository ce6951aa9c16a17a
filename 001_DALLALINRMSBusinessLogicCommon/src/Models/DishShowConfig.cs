/*
 * Holds the two dish show plan ids for POS and Wct.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

public class DishShowConfig
{
    public long PosDishShowPlanId { get; set; }

    public long WctDishShowPlanId { get; set; }
}
