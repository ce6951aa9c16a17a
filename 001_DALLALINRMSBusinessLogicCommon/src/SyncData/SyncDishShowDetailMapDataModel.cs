/*
 * Links a DishId to a DishShowTypeId within one plan and org, with a sort position; the class only
 * stores values.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncDishShowDetailMapDataModel
    {
        public long Id { get; set; }
        public long PlanId { get; set; }
        public long OrgId { get; set; }
        public long DishShowTypeId { get; set; }
        public long DishId { get; set; }
        public int SortIndex { get; set; }
        public int CreatedSource { get; set; }
    }
}
