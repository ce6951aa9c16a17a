/*
 * Names a promotion activity by its id and name, and gives its PromotionCode type.
 */
using Mapster;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

[GenerateMapper]
public class DishPromoActivityVModel
{
    public long Id { get; set; }

    public string Name { get; set; }

    public PromotionCode PromoCode { get; set; }
}
