/*
 * Carries one detail row that ties a PlanId to a named type entry, with a sort position and a
 * ParentId link; no field is checked or derived here.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncDishShowDetailDataModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long PlanId { get; set; }
        public long DishShowTypeId { get; set; }
        public string DishShowTypeName { get; set; }
        public int SortIndex { get; set; }
        public long ParentId { get; set; }
        public int CreatedSource { get; set; }
    }
}
