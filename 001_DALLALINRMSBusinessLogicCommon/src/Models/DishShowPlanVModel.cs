/*
 * Describes a dish show plan as its display categories. Each category lists its dishes twice: as a
 * set of ids and as ordered entries with sort values. ParentId links categories into a hierarchy.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

public class DishShowPlanVModel
{
    public long PlanId { get; set; }

    public List<DishShowTypeVModel> ShowTypes { get; set; }
}

public class DishShowTypeVModel
{
    public long ShowTypeId { get; set; }

    public string ShowTypeName { get; set; }

    public int Sort { get; set; }

    /// <summary>
    /// Gives membership lookup by dish id. Dishes carries the per-dish Sort used for ordering
    /// within the category.
    /// </summary>
    public HashSet<long> DishIds { get; set; }

    public List<DishShowTypeDishMapVModel> Dishes { get; set; }

    public long ParentId { get; set; }
}

public class DishShowTypeDishMapVModel
{
    public long DishId { get; set; }

    public int Sort { get; set; }
}
