/*
 * Copies selected dish and default-spec fields from a list of DishPriceModel entries into flat
 * batch sale-out rows, one row per entry, in input order.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

public class BatchSaleoutDishModel
{
    public long DishId { get; set; }

    public string DishName { get; set; }

    public long SpecId { get; set; }

    public string SpecName { get; set; }

    public int IsFeedingDish { get; set; }

    public static List<BatchSaleoutDishModel> FromDishPriceModels(List<DishPriceModel> dishes)
    {
        // A null list gives an empty list instead of throwing. Entries whose Dish or DefaultSpec
        // is null are not checked here and would fail inside the Select.
        if (dishes == null)
        {
            return [];
        }

        return dishes.Select(b => new BatchSaleoutDishModel
        {
            DishId = b.Dish.DishId,
            DishName = b.Dish.DishName,
            SpecId = b.DefaultSpec.SpecId,
            SpecName = b.DefaultSpec.SpecName,
            IsFeedingDish = b.Dish.IsFeedingDish
        }).ToList();
    }
}
