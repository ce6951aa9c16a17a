/*
 * Pairs a timed menu with its dish-price rows. MenuModel holds sell dates, weekdays, days, time
 * spans and channels as strings. Each MenuDishModel carries the same DishTimeMenuId plus a dish,
 * spec and price for that menu.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

public class DishTimeMenuVModel
{
    public MenuModel Menu { get; set; }

    public List<MenuDishModel> Dishes { get; set; }
}

public class MenuModel
{
    public long DishTimeMenuId { get; set; }

    public string DishTimeMenuSerail { get; set; }

    public string DishTimeMenuName { get; set; }

    public int IsEnable { get; set; }

    public int IsCustomPrice { get; set; }

    public DateTime SellBeginDate { get; set; }

    public DateTime SellEndDate { get; set; }

    public string SellWeeks { get; set; }

    public int IsAllSellDays { get; set; }

    public string SellDays { get; set; }

    public string SellTimespans { get; set; }

    public string SellSaleChannels { get; set; }

    public string ExtraConfigJson { get; set; }
}

public class MenuDishModel
{
    public long DishTimeMenuId { get; set; }

    public long DishId { get; set; }

    public long SpecId { get; set; }

    /// <summary>
    /// Price for this dish spec within this menu, keyed by DishTimeMenuId, DishId and SpecId.
    /// </summary>
    public decimal DishPrice { get; set; }
}
